/*
 * Checks ConnectDuctsByFitting on the stub model. IsConnecteddByRoundAngleTee either picks or
 * loads a tee family, then places, sizes and joins it to the picked main pieces and branch, or
 * refuses the pick with a message and makes no fitting. GetFamilySymbol finds a family type by
 * name, in the document or in the family library. xUnit builds a new instance for each test, so
 * each test gets its own Model, connector object and click list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using WelviVio.LIB;
using WelviVio.Public;
using Xunit;

namespace WelviVio.Tests
{
    /// <summary>Main pieces along X at Y 0, a branch along +Y, all 1 wide and 0.5 high at Z 3.</summary>
    public class TeeTests
    {
        private const string SmokeTee = "HY100_烟筒三通_桥架风管_送风";
        private readonly Model _m = new Model();
        private readonly ConnectDuctsByFitting _connect = new ConnectDuctsByFitting();
        /// <summary>
        /// One click on each duct's axis at Z 3, in the order left piece, right piece, branch,
        /// matching the duct lists passed in.
        /// </summary>
        private readonly List<XYZ> _clicks = new List<XYZ> { new XYZ(-5, 0, 3), new XYZ(5, 0, 3), new XYZ(0, 5, 3) };

        private static double Value(FamilyInstance fi, string name) => fi.GetParameter(name).AsDouble();

        [Fact]
        public void SmokeTee_IsLoadedFromTheLibrarySizedAndJoined()
        {
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10, 0.8);
            string msg = "";

            // An empty family name leads to the library's smoke tee, as the asserts below show;
            // msg is shown if the call fails.
            Assert.True(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks, "", ref msg), msg);

            FamilyInstance tee = Assert.Single(_m.Fittings());
            Assert.Equal(SmokeTee, tee.Symbol.Family.Name);
            // The tee's connector ids 1, 2 and 3 go to the left piece, the right piece and the
            // branch, in that order.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { left, right, branch }.Select(d => Model.JoinedTo(tee, d).Id));
            foreach (Connector conn in tee.MEPModel.ConnectorManager.Connectors)
            {
                Assert.True(conn.AllRefs.Cast<Connector>().Single().Origin.IsAlmostEqualTo(conn.Origin));
            }
            // This cast is INSTANCE_FREE_HOST_OFFSET_PARAM of the stub enum: the tee sits at the
            // ducts' Z 3 above the level at 0.
            Assert.Equal(3, tee.GetParameter((BuiltInParameter)(-1001364)).AsDouble(), 9);
            // alignType 1: the main's width and height go to H and W swapped, the offsets to its centre.
            Assert.Equal(new[] { 1, 0.5, 1, 0.5, 0.8, 0.5, 0.25, 0.25, 0.5 },
                new[] { "H", "W", "H1", "W1", "H2", "W2", "Height", "Height1", "Height2" }.Select(p => Value(tee, p)));
        }

        [Fact]
        public void SmokeTee_OnAMainClickedTwice_SplitsItAtTheBranch()
        {
            Duct main = _m.Duct(-10, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10, 0.8);
            string msg = "";
            // The click on the +X side puts that piece first: the tee is mirrored and turned to face it.
            List<XYZ> clicks = new List<XYZ> { new XYZ(5, 0, 3), new XYZ(-5, 0, 3), new XYZ(0, 5, 3) };

            // The same duct is passed as both main pieces, which makes the call split it; the
            // branch is third.
            Assert.True(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { main, main, branch }, clicks, "", ref msg, 2, true), msg);

            List<Duct> pieces = new FilteredElementCollector(_m.Doc).OfClass(typeof(Duct)).Cast<Duct>().Where(d => d.Id != branch.Id).ToList();
            // Splitting the one main leaves exactly two ducts besides the branch.
            Assert.Equal(2, pieces.Count);
            FamilyInstance tee = Assert.Single(_m.Fittings());
            Duct first = pieces.Single(d => Model.JoinedTo(tee, d).Id == 1);
            // The piece on connector 1 has the first click on its axis, so the clicked side comes
            // first.
            Assert.True(new WelviVio.Revit.HYPiping<Duct>(first).GetProject(clicks[0]).IsAlmostEqualTo(clicks[0]));
            Assert.Equal(3, Model.JoinedTo(tee, branch).Id);
            // isRotate writes the branch's width and height unswapped.
            Assert.Equal(new[] { 0.5, 0.8 }, new[] { "H2", "W2" }.Select(p => Value(tee, p)));
        }

        [Fact]
        public void SmokeTee_ByDefault_TakesTheJunctionOfTheDuctTypesRoutingPreferences()
        {
            string library = Path.Combine(Product.FamilyLocation, RevitVersion.Version, "风口", SmokeTee + ".rfa");
            // The library tee's text is loaded under a different family name, so the asserts can
            // tell this copy from the library one.
            FamilySymbol junction = _m.LoadFamily("默认三通", File.ReadAllText(library));
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10);
            // All three ducts share the model's one rectangular type, so this rule covers the
            // right piece and the branch too.
            left.DuctType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Junctions, new RoutingPreferenceRule(junction.Id, ""));
            string msg = "";

            Assert.True(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks, "", ref msg, out FamilyInstance fi, 1, true), msg);

            Assert.Same(Assert.Single(_m.Fittings()), fi);
            Assert.Equal("默认三通", fi.Symbol.Family.Name);
            Assert.Equal(3, Model.JoinedTo(fi, branch).Id);
        }

        [Fact]
        public void TeeByNames_MirrorsTheSwappedFamilyForABranchOnTheOtherSide()
        {
            // Nine names, with only the one at index 7 loaded, so the chosen family shows which
            // list entry was used.
            List<string> names = Enumerable.Range(0, 9).Select(i => "三通" + i).ToList();
            _m.LoadFamily(names[7], Model.Tee);
            // The right piece is 0.6 wide with its -Y edge on the left piece's: middle-left aligned.
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, -0.2, 10, -0.2, 0.6), branch = _m.Duct(0, -1, 0, -10);
            string msg = "";

            Assert.True(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks, names, ref msg), msg);

            FamilyInstance tee = Assert.Single(_m.Fittings());
            Assert.Equal(names[7], tee.Symbol.Family.Name);
            // A mirrored copy keeps the family's Z up, where turning the tee over would not.
            Assert.True(Model.JoinedTo(tee, left).CoordinateSystem.BasisY.IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Equal(3, Model.JoinedTo(tee, branch).Id);
            // The connector joined to the right piece takes that piece's 0.6 width.
            Assert.Equal(0.6, Model.JoinedTo(tee, right).Width);
        }

        [Fact]
        public void GetFamilySymbol_FindsLoadsOrExplains()
        {
            string msg = "";
            Assert.Null(_connect.GetFamilySymbol("", _m.Doc, ref msg));
            Assert.Equal("类型名称是空或unll！", msg);
            Assert.Null(_connect.GetFamilySymbol("没有的三通", _m.Doc, ref msg));
            Assert.Equal("没有此三通管件在项目中且没有族库里存在该族类型！", msg);

            FamilySymbol loaded = _connect.GetFamilySymbol(SmokeTee, _m.Doc, ref msg);
            Assert.Equal(SmokeTee, loaded.Family.Name);
            // The second call returns the same object, found in the document rather than loaded
            // again.
            Assert.Same(loaded, _connect.GetFamilySymbol(SmokeTee, _m.Doc, ref msg));
        }

        // Ducts: 0 left, 1 right, 2 branch, 3 a branch on the other side, 4 a duct parallel to the main.
        [Theory]
        [InlineData(new[] { 0, 1 }, "选择的元素数量不符合三通")]
        [InlineData(new[] { 0, 0, 0 }, "不能选择同一段风管")]
        [InlineData(new[] { 0, 1, 0 }, "不能同时选择干管的左右两段")]
        [InlineData(new[] { 0, 2, 2 }, "不能同时选择两段支管")]
        [InlineData(new[] { 0, 1, 4 }, "必须点击干管的左右两段！")]
        [InlineData(new[] { 0, 3, 2 }, "必须点击与干管左右两段的平行排水管段！")]
        public void SmokeTee_RefusesAWrongPick(int[] picks, string expected)
        {
            // Indexed as in the comment above; duct 4 lies at Y 20, parallel to the main but off
            // its line.
            Duct[] ducts = { _m.Duct(-10, 0, -1, 0), _m.Duct(1, 0, 10, 0), _m.Duct(0, 1, 0, 10), _m.Duct(0, -1, 0, -10), _m.Duct(-10, 20, -1, 20) };
            string msg = "";

            // Only as many clicks as picks are passed, so a two-duct pick also gets two clicks.
            Assert.False(_connect.IsConnecteddByRoundAngleTee(picks.Select(i => ducts[i]).ToList(), _clicks.Take(picks.Length).ToList(), "", ref msg));
            Assert.Equal(expected, msg);
            Assert.Empty(_m.Fittings());
        }

        [Fact]
        public void SmokeTee_RefusesABranchAboveTheMain()
        {
            // At Z 4 the branch's bottom is 3.75, above the main's top at 3.25.
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10, z: 4);
            string msg = "";

            Assert.False(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks, "", ref msg));
            Assert.Equal("仅支持正三通的竖直方向对齐", msg);
        }

        [Fact]
        public void SmokeTee_RefusesAMainAlreadyConnected()
        {
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10);
            // Starts at X -1, the end of the left piece, so the next line joins the left piece's
            // end to it.
            Duct other = _m.Duct(-1, 0, -1, 5);
            new WelviVio.Revit.HYPiping<Duct>(left).EndConnector.ConnectTo(new WelviVio.Revit.HYPiping<Duct>(other).StartConnector);
            string msg = "";
            bool connected = true;

            List<string> boxes = Model.AnswerMessageBoxes(() =>
                connected = _connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks, "", ref msg));

            Assert.False(connected);
            Assert.Equal(new[] { "与管段的连接暂只支持干管为独立管段！" }, boxes);
            Assert.Empty(_m.Fittings());
        }

        [Fact]
        public void TeeByNames_RefusesWhenNoFamilyHasTheName()
        {
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), branch = _m.Duct(0, 1, 0, 10);
            string msg = "";

            Assert.False(_connect.IsConnecteddByRoundAngleTee(new List<Duct> { left, right, branch }, _clicks,
                Enumerable.Repeat("没有的三通", 9).ToList(), ref msg));
            Assert.Equal("没有三通配件", msg);
        }
    }
}
