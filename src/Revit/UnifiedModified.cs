/*
 * Activates a family type that is not yet active; instances of an inactive type cannot be placed,
 * so this is called before placing one.
 */
using Autodesk.Revit.DB;

namespace WelviVio.Revit
{
    public static class UnifiedModified
    {
        /// <summary>
        /// 族类型未激活时激活
        /// </summary>
        public static void ActivateFamilySymbol(FamilySymbol fs)
        {
            if (!fs.IsActive)
            {
                fs.Activate();
            }
        }
    }
}
