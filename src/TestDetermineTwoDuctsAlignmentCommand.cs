/*
 * Lets the user pick two ducts, then shows one message for each alignment that
 * DetermineTwoDuctsAlignment reports between them and a closing message at the end.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio.Revit;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WelviVio.Public
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class TestDetermineTwoDuctsAlignmentCommand : HYNoTranExternalCommand
    {
        /// <summary>
        /// 重写并过滤相关视图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FilterProcess()
        {
            FilterViewType.Add(ViewType.ThreeD);
            FilterViewType.Add(ViewType.Section);

            base.FilterProcess();
        }

        /// <summary>
        /// 重写Execute函数，外部命令的主要实现部分
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Result HYExecute()
        {
            ISelectionFilter ductFilter = new DuctFilter();
            Reference refer = Sel.PickObject(ObjectType.Element, ductFilter, "请拾取第一个风管");
            Reference refer2 = Sel.PickObject(ObjectType.Element, ductFilter, "请拾取第二个风管");

            // An element that is not a Duct gives null here.
            Duct duct = Doc.GetElement(refer) as Duct;
            Duct duct2 = Doc.GetElement(refer2) as Duct;

            HYPiping<Duct> forA = new HYPiping<Duct>(duct);
            HYPiping<Duct> forB = new HYPiping<Duct>(duct2);
            // Repeats the connector lookup the constructor makes for duct A, so the base vector
            // built from it is taken from the same connector's axis.
            Connector connA = forA.GetCloseConnector(forB.StartConnector.Origin, false);

            // The reversed axis makes InitDirections take its second branch, so the width
            // direction becomes -BasisX of that connector.
            DetermineTwoDuctsAlignment alignment = new DetermineTwoDuctsAlignment(-connA.CoordinateSystem.BasisZ, duct, duct2);

            // Each property is read once, so several messages can appear, or none when the frame
            // could not be built.
            if (alignment.IsTopAlign)
            {
                MessageBox.Show("顶部对齐");
            }
            if (alignment.IsBottomAlign)
            {
                MessageBox.Show("底部对齐");
            }
            if (alignment.IsVerticalMiddleAlign)
            {
                MessageBox.Show("垂直中心对齐");
            }
            if (alignment.IsLeftAlign)
            {
                MessageBox.Show("左边对齐");
            }
            if (alignment.IsRightAlign)
            {
                MessageBox.Show("右边对齐");
            }
            if (alignment.IsHorizontalMiddleAlign)
            {
                MessageBox.Show("水平中心对齐");
            }

            MessageBox.Show("模块脚本执行完毕");
            // Reports success after the messages, whichever alignments were found.
            return Result.Succeeded;
        }
    }
}
