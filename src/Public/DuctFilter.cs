/*
 * A selection filter that lets the user pick only duct elements. AllowReference always answers
 * false, so references inside elements, such as faces or edges, cannot be picked.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;

namespace WelviVio.Public
{
    /// <summary>
    /// 只允许拾取风管
    /// </summary>
    public class DuctFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return elem is Duct;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
