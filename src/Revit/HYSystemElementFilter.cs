/*
 * Finds duct fittings in the document. Collecting them before and after an operation and passing
 * both lists to GetNewDuctFitting yields a fitting the operation added.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace WelviVio.Revit
{
    /// <summary>
    /// 系统构件过滤
    /// </summary>
    public class HYSystemElementFilter
    {
        private readonly Document _doc;

        public HYSystemElementFilter(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// 项目中所有风管管件
        /// </summary>
        public IList<Element> GetAllDuctFitting()
        {
            return new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_DuctFitting).ToElements();
        }

        /// <summary>
        /// after中有而before中没有的风管管件
        /// </summary>
        public Element GetNewDuctFitting(IList<Element> before, IList<Element> after)
        {
            // Elements are compared by id. The result is the first new one in after's order, or
            // null when nothing was added.
            return after.FirstOrDefault(e => !before.Any(b => b.Id.Equals(e.Id)));
        }
    }
}
