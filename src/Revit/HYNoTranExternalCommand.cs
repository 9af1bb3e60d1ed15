/*
 * Runs a command's body only in allowed view types. Execute stores the active document and
 * selection in Doc and Sel and calls FilterProcess to decide. It then either shows a message box
 * and returns Cancelled, or returns whatever HYExecute returns. Subclasses add allowed types to
 * FilterViewType and do their work in HYExecute; if the list is left empty, every view is refused.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using WelviVio.Controls;

namespace WelviVio.Revit
{
    /// <summary>
    /// 不开启事务的外部命令基类：只在FilterViewType中的视图里执行HYExecute
    /// </summary>
    public abstract class HYNoTranExternalCommand : IExternalCommand
    {
        /// <summary>
        /// Only FilterProcess assigns this, so an override that skips it keeps the previous run's
        /// value, which is false at first.
        /// </summary>
        private bool _isViewAllowed;

        protected Document Doc { get; private set; }
        protected Selection Sel { get; private set; }

        /// <summary>
        /// 允许执行命令的视图类型
        /// </summary>
        protected List<ViewType> FilterViewType { get; } = new List<ViewType>();

        /// <summary>
        /// 过滤视图：当前视图类型须在FilterViewType中
        /// </summary>
        public virtual void FilterProcess()
        {
            _isViewAllowed = FilterViewType.Contains(Doc.ActiveView.ViewType);
        }

        public abstract Result HYExecute();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Doc must be set before FilterProcess, which reads Doc.ActiveView.
            Doc = commandData.Application.ActiveUIDocument.Document;
            Sel = commandData.Application.ActiveUIDocument.Selection;
            FilterProcess();
            if (!_isViewAllowed)
            {
                HYMessageBox.Show("当前视图不能执行此命令，请切换视图");
                return Result.Cancelled;
            }
            return HYExecute();
        }
    }
}
