/*
 * Checks how DetermineTwoDuctsAlignment reports the vertical and horizontal edge alignments of two
 * ducts, given a base vector and the two ducts. The Align helper takes that vector from the first
 * duct's connector nearest the second duct's start, so most tests build it the same way a fitting
 * connection would. One test passes a vector of its own instead. Each test builds a fresh Model
 * and compares the reported Alignments in the order they are returned.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using WelviVio.Public;
using WelviVio.Revit;
using Xunit;

namespace WelviVio.Tests
{
    public class AlignmentTests
    {
        /// <summary>As ConnectDuctsByFitting does: the base vector is A's connector facing B.</summary>
        private static DetermineTwoDuctsAlignment Align(Duct a, Duct b)
        {
            // For A running from X -10 to -1 and B starting at X 1, the connector at X -1 is the
            // nearer one.
            Connector connA = new HYPiping<Duct>(a).GetCloseConnector(new HYPiping<Duct>(b).StartConnector.Origin);
            return new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ, a, b);
        }

        [Fact]
        public void CollinearEqualDucts_AlignEveryWay()
        {
            Model m = new Model();
            DetermineTwoDuctsAlignment alignment = Align(m.Duct(-10, 0, -1, 0), m.Duct(1, 0, 10, 0));

            Assert.Equal(new[] { Alignments.Top, Alignments.Bottom, Alignments.VerticalMiddle }, alignment.GetVerticalAlignmentsByTwoDucts().ToArray());
            Assert.Equal(new[] { Alignments.Left, Alignments.Right, Alignments.HorizontalMiddle }, alignment.GetHorizontalAlignmentsByTwoDucts().ToArray());
        }

        // B is 0.6 wide and 0.3 high beside A (1 by 0.5 at Z 3); A's width axis points to +Y.
        [Theory]
        [InlineData(-0.2, 2.9, Alignments.Top, Alignments.Left)]     // bottoms level, -Y edges level
        [InlineData(0.2, 3.1, Alignments.Bottom, Alignments.Right)]  // tops level, +Y edges level
        public void OffsetParallelDucts_AlignOnlyWhereEdgesMeet(double y, double z, Alignments vertical, Alignments horizontal)
        {
            Model m = new Model();
            // With z 2.9 and height 0.3, B's bottom is 2.9 - 0.15 = 2.75, the same as A's 3 -
            // 0.25; with y -0.2 and width 0.6, its -Y edge is -0.5, the same as A's.
            DetermineTwoDuctsAlignment alignment = Align(m.Duct(-10, 0, -1, 0), m.Duct(1, y, 10, y, 0.6, 0.3, z));

            Assert.Equal(new[] { vertical }, alignment.GetVerticalAlignmentsByTwoDucts().ToArray());
            Assert.Equal(new[] { horizontal }, alignment.GetHorizontalAlignmentsByTwoDucts().ToArray());
        }

        // The second branch starts on A's side face, its bottom a millionth of a foot above A's:
        // that still counts as level.
        [Theory]
        [InlineData(1, 2.9)]
        [InlineData(0.5, 2.900001)]
        public void PerpendicularBranchWithBottomLevel_IsTopAlignedOnly(double y, double z)
        {
            Model m = new Model();
            DetermineTwoDuctsAlignment alignment = Align(m.Duct(-10, 0, -1, 0), m.Duct(0, y, 0, 10, 0.6, 0.3, z));

            Assert.Equal(new[] { Alignments.Top }, alignment.GetVerticalAlignmentsByTwoDucts().ToArray());
            Assert.Empty(alignment.GetHorizontalAlignmentsByTwoDucts().ToArray());
        }

        [Fact]
        public void BaseVectorOffConnectorAxis_ReportsNoAlignment()
        {
            Model m = new Model();
            // BasisZ is square to both ducts, which run along X, so it is not the axis of A's
            // connector facing B.
            DetermineTwoDuctsAlignment alignment = new DetermineTwoDuctsAlignment(XYZ.BasisZ, m.Duct(-10, 0, -1, 0), m.Duct(1, 0, 10, 0));

            Assert.Empty(alignment.GetVerticalAlignmentsByTwoDucts());
            Assert.Empty(alignment.GetHorizontalAlignmentsByTwoDucts());
        }

        [Fact]
        public void RoundDucts_UseTheirDiameter()
        {
            Model m = new Model();
            // Both round ducts sit at Z 3. At diameter 0.5 their tops, bottoms and centres all
            // meet; at 0.3 the branch top is 3.15 against 3.25, so only the centres meet.
            DetermineTwoDuctsAlignment centred = Align(m.RoundDuct(-10, 0, -1, 0, 0.5), m.RoundDuct(0, 1, 0, 10, 0.5));
            DetermineTwoDuctsAlignment smaller = Align(m.RoundDuct(-10, 0, -1, 0, 0.5), m.RoundDuct(0, 1, 0, 10, 0.3));

            Assert.Equal(new[] { Alignments.Top, Alignments.Bottom, Alignments.VerticalMiddle }, centred.GetVerticalAlignmentsByTwoDucts().ToArray());
            Assert.Equal(new[] { Alignments.VerticalMiddle }, smaller.GetVerticalAlignmentsByTwoDucts().ToArray());
        }
    }
}
