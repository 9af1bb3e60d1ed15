/*
 * Static helpers that find a family type by family name and the nearest level at or below a point.
 * They also intersect a line with a segment and measure the angle from one vector to another about
 * an axis.
 */
using Autodesk.Revit.DB;
using System;
using System.Linq;

namespace WelviVio.Revit
{
    /// <summary>
    /// Revit常用工具
    /// </summary>
    public static class HYRevitTools
    {
        /// <summary>
        /// 按族名称获取项目中的族类型，没有则返回null
        /// </summary>
        public static FamilySymbol GetFamilySymbol(string familyName, Document doc)
        {
            // The first matching type in collector order is returned, so a family with several
            // types gives whichever comes first.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(fs => fs.Family.Name == familyName);
        }

        /// <summary>
        /// 点下方最近的标高，没有则返回给定标高
        /// </summary>
        public static Level GetLevelClose(Level level, XYZ point, Document doc)
        {
            // The 0.0001 slack lets a level at the point's own height count. Example: with levels
            // at 0 and 10, Z = 10 gives level 10, while Z = -1 finds none and returns the given
            // level.
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                .Where(l => l.Elevation <= point.Z + 0.0001).OrderBy(l => l.Elevation).LastOrDefault() ?? level;
        }

        /// <summary>
        /// 直线p1-p2与线段p3-p4的交点（异面时取公垂线在p3-p4上的垂足）；平行或交点不在p3-p4上时返回null
        /// </summary>
        public static XYZ GetDLineP(XYZ p1, XYZ p2, XYZ p3, XYZ p4)
        {
            XYZ d1 = p2 - p1;
            XYZ d2 = p4 - p3;
            XYZ r = p1 - p3;
            // These are the closest-point terms of the two lines; denom is a·c·sin² of the angle
            // between them, and the relative test treats near-parallel lines as parallel at any
            // scale.
            double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2);
            double denom = a * c - b * b;
            if (denom <= 1e-9 * a * c)
            {
                return null;
            }
            // Example: p1 (0,0,0), p2 (1,0,0), p3 (5,-2,0), p4 (5,2,0) give denom 16 and t = 8/16
            // = 0.5, so the result is (5,0,0).
            double t = (a * d2.DotProduct(r) - b * d1.DotProduct(r)) / denom;
            if (t < -1e-9 || t > 1 + 1e-9)
            {
                return null;
            }
            return p3 + d2 * t;
        }

        /// <summary>
        /// 在法向平面上从向量a转到向量b的角度（弧度，右手法则，0到2π）
        /// </summary>
        public static double GetAngleOnPlaneTo(XYZ a, XYZ b, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ pa = a - n * n.DotProduct(a);
            XYZ pb = b - n * n.DotProduct(b);
            // Both vectors are projected onto the plane, then atan2 of the signed sine and the
            // cosine is shifted into 0..2π. Example: a = X and b = Y give π/2 about +Z, or 3π/2
            // about -Z.
            double angle = Math.Atan2(n.DotProduct(pa.CrossProduct(pb)), pa.DotProduct(pb));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        /// <summary>
        /// 绕轴从向量a转到向量b的角度（弧度，右手法则）
        /// </summary>
        public static double GetTwoVectorAngle(XYZ a, XYZ b, XYZ axis)
        {
            return GetAngleOnPlaneTo(a, b, axis);
        }
    }
}
