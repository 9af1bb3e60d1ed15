/*
 * Treats a Revit line as unbounded, projecting points onto it and deciding that a point is on the
 * line when its projection equals it.
 */
using Autodesk.Revit.DB;

namespace WelviVio.Revit
{
    /// <summary>
    /// 直线（按无界直线计算）
    /// </summary>
    public class HYLine
    {
        private readonly Line _line;

        public HYLine(Line line)
        {
            _line = line;
        }

        /// <summary>
        /// 点在直线上的投影（垂足）
        /// </summary>
        public XYZ GetProject(XYZ point)
        {
            XYZ direction = _line.Direction;
            // Example: origin (0,0,0), direction (1,0,0) and point (3,4,0) give (3,0,0), even when
            // that lies past the line's end points.
            return _line.Origin + direction * (point - _line.Origin).DotProduct(direction);
        }

        /// <summary>
        /// 点是否在直线上
        /// </summary>
        public bool IsPointOnLine(XYZ point)
        {
            return GetProject(point).IsAlmostEqualTo(point);
        }
    }
}
