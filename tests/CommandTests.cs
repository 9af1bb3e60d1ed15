/*
 * Runs the alignment-test command end to end. Picks are fed through standard input, which the stub
 * selection reads, and every message box the command shows is answered and its text recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using WelviVio.Public;
using Xunit;

namespace WelviVio.Tests
{
    public class CommandTests
    {
        private static Result Run(Model m, string picks, out List<string> boxes)
        {
            Console.SetIn(new StringReader(picks));
            string message = "";
            // Needs a value before the lambda, because C# does not count an assignment inside a
            // lambda as definite.
            Result result = Result.Failed;
            ExternalCommandData data = new ExternalCommandData(new UIApplication(new UIDocument(m.Doc)));
            boxes = Model.AnswerMessageBoxes(() =>
                result = new TestDetermineTwoDuctsAlignmentCommand().Execute(data, ref message, new ElementSet()));
            return result;
        }

        [Fact]
        public void PickedDucts_ShowOneBoxPerAlignmentThenDone()
        {
            Model m = new Model();
            Duct a = m.Duct(-10, 0, -1, 0);
            Duct b = m.Duct(1, 0.2, 10, 0.2, 0.6);

            // The level is no duct: DuctFilter refuses it and the pick is asked again.
            Result result = Run(m, m.Level.Id + "\n" + a.Id + "\n" + b.Id + "\n", out List<string> boxes);

            Assert.Equal(Result.Succeeded, result);
            // The command looks along -BasisZ, so B's +Y edge is its left edge.
            Assert.Equal(new[] { "顶部对齐", "底部对齐", "垂直中心对齐", "左边对齐", "模块脚本执行完毕" }, boxes);
        }

        [Fact]
        public void PlanView_IsRefusedBeforeAnyPick()
        {
            Model m = new Model();
            m.Doc.ActiveView = new View(ViewType.FloorPlan, m.Level);

            // Input is empty, so any pick would be cancelled at once; the single box shows that
            // the view check runs first.
            Result result = Run(m, "", out List<string> boxes);

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new[] { "当前视图不能执行此命令，请切换视图" }, boxes);
        }
    }
}
