/*
 * Checks the duct-joining commands for Y-shaped tees and crosses against a test model, covering
 * successful joins and refused picks. Each test loads a fitting family into the model under the
 * ninth name, draws ducts, and passes them with matching click points to the command. On success,
 * the tests count fittings and ducts and check that every picked duct is joined to its own
 * connection on the fitting. On refusal, the command returns false and the tests compare the
 * message it writes back.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using WelviVio.Public;
using Xunit;

namespace WelviVio.Tests
{
    /// <summary>Runs along X at Y 0, crossing pieces along Y, all 1 wide and 0.5 high at Z 3.</summary>
    public class YTeeAndCrossTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from an empty model.
        /// </summary>
        private readonly Model _m = new Model();
        private readonly ConnectDuctsByFitting _connect = new ConnectDuctsByFitting();
        // Every alignment here is middle-middle, the ninth name.
        private readonly List<string> _names = Enumerable.Range(0, 9).Select(i => "管件" + i).ToList();

        /// <summary>
        /// Turns coordinate pairs into points at Z 3; integer division drops a trailing odd value,
        /// so Clicks(0, -5, -5, 0) gives (0, -5, 3) and (-5, 0, 3).
        /// </summary>
        private static List<XYZ> Clicks(params double[] xy) =>
            Enumerable.Range(0, xy.Length / 2).Select(i => new XYZ(xy[2 * i], xy[2 * i + 1], 3)).ToList();

        private List<Duct> Ducts() => new FilteredElementCollector(_m.Doc).OfClass(typeof(Duct)).Cast<Duct>().ToList();

        /// <summary>
        /// Passes only when each duct maps to a different element through Model.JoinedTo, so two
        /// ducts landing on the same element fail the count.
        /// </summary>
        private void AssertJoinedToAll(FamilyInstance fitting, IEnumerable<Duct> ducts)
        {
            Assert.Equal(ducts.Count(), ducts.Select(d => Model.JoinedTo(fitting, d).Id).Distinct().Count());
        }

        [Fact]
        public void YShapeTee_JoinsTheStemAndBothRunPieces()
        {
            _m.LoadFamily(_names[8], Model.Tee.Replace("0.5 0 0 1 0 0", "0 -0.5 0 0 -1 0"));
            // The fifth argument gives the right piece a width of 0.8, which the test reads back
            // from the fitting later.
            Duct stem = _m.Duct(0, -10, 0, -1), left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0, 0.8);
            string msg = "";

            // Clicks follow the duct order (stem, left, right), and msg is the failure text if the
            // command refuses.
            Assert.True(_connect.IsConnecteddByYShapeTee(new List<Duct> { stem, left, right }, Clicks(0, -5, -5, 0, 5, 0), _names, ref msg), msg);

            // Assert.Single fails unless exactly one fitting was placed, and then returns it.
            FamilyInstance tee = Assert.Single(_m.Fittings());
            AssertJoinedToAll(tee, new[] { stem, left, right });
            Assert.Equal(0.8, Model.JoinedTo(tee, right).Width);
            // The first duct moves the fitting onto its axis.
            Assert.Equal(0, Model.JoinedTo(tee, stem).Origin.X, 9);
        }

        [Fact]
        public void YShapeTee_OnARunClickedTwice_SplitsItAtTheStem()
        {
            _m.LoadFamily(_names[8], Model.Tee.Replace("0.5 0 0 1 0 0", "0 -0.5 0 0 -1 0"));
            // One run from X -10 to 10 is passed twice, with a click on each side of the stem.
            Duct stem = _m.Duct(0, -10, 0, -1), run = _m.Duct(-10, 0, 10, 0);
            string msg = "";

            Assert.True(_connect.IsConnecteddByYShapeTee(new List<Duct> { stem, run, run }, Clicks(0, -5, -5, 0, 5, 0), _names, ref msg), msg);

            // The stem plus the two halves of the split run make three ducts.
            Assert.Equal(3, Ducts().Count);
            AssertJoinedToAll(Assert.Single(_m.Fittings()), Ducts());
        }

        // Ducts: 0 stem, 1 and 2 run pieces, 3 a duct parallel to the stem.
        [Theory]
        [InlineData(new[] { 0, 1 }, "选择的元素数量不符合三通")]
        [InlineData(new[] { 0, 0, 0 }, "不能选择同一段风管")]
        [InlineData(new[] { 0, 1, 0 }, "不能同时选择干管的左右两段")]
        [InlineData(new[] { 0, 0, 1 }, "不能同时选择干管的上面段和第一段支管")]
        [InlineData(new[] { 0, 1, 3 }, "必须点击干管的左右两段！")]
        [InlineData(new[] { 0, 3, 1 }, "必须点击干管的上面两段！")]
        public void YShapeTee_RefusesAWrongPick(int[] picks, string expected)
        {
            // Duct 3 runs at X 5, parallel to the stem but off its axis.
            Duct[] ducts = { _m.Duct(0, -10, 0, -1), _m.Duct(-10, 0, -1, 0), _m.Duct(1, 0, 10, 0), _m.Duct(5, -10, 5, -1) };
            string msg = "";

            // Take keeps the click count equal to the pick count, so the two-pick case gets two
            // clicks.
            Assert.False(_connect.IsConnecteddByYShapeTee(picks.Select(i => ducts[i]).ToList(), Clicks(0, -5, -5, 0, 5, 0).Take(picks.Length).ToList(), _names, ref msg));
            Assert.Equal(expected, msg);
        }

        [Fact]
        public void Cross_JoinsBothMainPiecesAndBothCrossingPieces()
        {
            _m.LoadFamily(_names[8], Model.Cross);
            // The lower crossing piece is 0.6 wide, which is checked on the fitting below.
            Duct left = _m.Duct(-10, 0, -1, 0), right = _m.Duct(1, 0, 10, 0), up = _m.Duct(0, 1, 0, 10), down = _m.Duct(0, -1, 0, -10, 0.6);
            string msg = "";

            Assert.True(_connect.IsConnecteddByCross(new List<Duct> { left, right, up, down }, Clicks(-5, 0, 5, 0, 0, 5, 0, -5), _names, ref msg), msg);

            FamilyInstance cross = Assert.Single(_m.Fittings());
            AssertJoinedToAll(cross, new[] { left, right, up, down });
            Assert.Equal(0.6, Model.JoinedTo(cross, down).Width);
        }

        // 0 the main run, 1 and 2 its pieces, 3 the crossing run, 4 and 5 its pieces.
        [Theory]
        [InlineData(0, 0, 3, 3)]
        [InlineData(0, 0, 4, 5)]
        [InlineData(1, 2, 3, 3)]
        public void Cross_OnARunClickedTwice_SplitsIt(int a, int b, int c, int d)
        {
            _m.LoadFamily(_names[8], Model.Cross);
            // Only the slots that a and c pick are drawn, and the rest stay null. For example, a 0
            // and c 4 draws the whole main run in slot 0 and the crossing pieces in slots 4 and 5.
            // The whole crossing run is drawn from Y 10 down to -10.
            Duct[] ducts = { a == 0 ? _m.Duct(-10, 0, 10, 0) : null, a == 1 ? _m.Duct(-10, 0, -1, 0) : null, a == 1 ? _m.Duct(1, 0, 10, 0) : null,
                c == 3 ? _m.Duct(0, 10, 0, -10) : null, c == 4 ? _m.Duct(0, 1, 0, 10) : null, c == 4 ? _m.Duct(0, -1, 0, -10) : null };
            string msg = "";

            Assert.True(_connect.IsConnecteddByCross(new List<Duct> { ducts[a], ducts[b], ducts[c], ducts[d] }, Clicks(-5, 0, 5, 0, 0, 5, 0, -5), _names, ref msg), msg);

            // Any run picked twice is split in two, so four ducts remain in every case.
            Assert.Equal(4, Ducts().Count);
            AssertJoinedToAll(Assert.Single(_m.Fittings()), Ducts());
        }

        // Ducts: 0 left, 1 right, 2 up, 3 down, 4 parallel to the main, 5 another crossing duct, 6 a riser.
        [Theory]
        [InlineData(new[] { 0, 1, 2 }, "选择的元素数量不符合三通")]
        [InlineData(new[] { 0, 0, 0, 0 }, "不能选择同一段风管")]
        [InlineData(new[] { 0, 1, 0, 3 }, "不能同时选择干管的左右两段")]
        [InlineData(new[] { 0, 1, 2, 0 }, "不能同时选择第一段支管的左右两段")]
        [InlineData(new[] { 0, 2, 2, 3 }, "不能同时选择两段支管")]
        [InlineData(new[] { 0, 1, 2, 1 }, "不能同时选择第二段支管的左右两段")]
        [InlineData(new[] { 0, 1, 4, 3 }, "必须点击干管的左右两段！")]
        [InlineData(new[] { 0, 1, 2, 4 }, "必须点击第一段支管的左右两段！")]
        [InlineData(new[] { 0, 5, 2, 3 }, "必须点击与干管左右两段的平行排水管段！")]
        [InlineData(new[] { 0, 1, 2, 6 }, "必须点击与第一段支管左右两段的平行排水管段！")]
        public void Cross_RefusesAWrongPick(int[] picks, string expected)
        {
            // A vertical duct at X 0, Y -1 from Z 3 to 10, using the type of an extra duct drawn
            // at Y 20 to 21, which stays in the model.
            Duct riser = Duct.Create(_m.Doc, _m.Duct(0, 20, 0, 21).DuctType.Id, _m.Level.Id, new XYZ(0, -1, 3), new XYZ(0, -1, 10));
            Duct[] ducts = { _m.Duct(-10, 0, -1, 0), _m.Duct(1, 0, 10, 0), _m.Duct(0, 1, 0, 10), _m.Duct(0, -1, 0, -10),
                _m.Duct(-10, 20, -1, 20), _m.Duct(5, 1, 5, 10), riser };
            string msg = "";

            // The clicks are trimmed to the number of picks, just as in the tee refusal test.
            Assert.False(_connect.IsConnecteddByCross(picks.Select(i => ducts[i]).ToList(), Clicks(-5, 0, 5, 0, 0, 5, 0, -5).Take(picks.Length).ToList(), _names, ref msg));
            Assert.Equal(expected, msg);
        }
    }
}
