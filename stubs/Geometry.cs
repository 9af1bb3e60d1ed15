// Stand-in for Revit's API: the geometry types (XYZ, Line, Transform, Plane) that the add-in calls.
// Revit cannot run here; this computes the geometry for real. Lengths are in feet, angles in radians.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);

        public XYZ Add(XYZ other) => this + other;
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ o) => (this - o).GetLength();

        /// <summary>A zero vector stays zero.</summary>
        public XYZ Normalize()
        {
            double length = GetLength();
            return length < 1e-12 ? Zero : this / length;
        }

        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);

        /// <summary>Each coordinate may differ by the tolerance.</summary>
        public bool IsAlmostEqualTo(XYZ o, double tolerance) =>
            Math.Abs(X - o.X) <= tolerance && Math.Abs(Y - o.Y) <= tolerance && Math.Abs(Z - o.Z) <= tolerance;

        public override string ToString() => $"({X:0.###}, {Y:0.###}, {Z:0.###})";
    }

    public abstract class Curve
    {
    }

    public class Line : Curve
    {
        private Line(XYZ origin, XYZ end)
        {
            Origin = origin;
            End = end;
        }

        public XYZ Origin { get; }
        public XYZ Direction => (End - Origin).Normalize();
        internal XYZ End { get; }

        /// <summary>
        /// Any two points are accepted here, even equal ones, which leave Direction as the zero
        /// vector; Revit throws when the points are closer than its short-curve tolerance.
        /// </summary>
        public static Line CreateBound(XYZ start, XYZ end) => new Line(start, end);
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, origin + direction.Normalize());

        /// <summary>
        /// For an unbound line, end 1 here is the origin plus the unit direction, whereas Revit
        /// throws because an unbound curve has no end points.
        /// </summary>
        public XYZ GetEndPoint(int index) => index == 0 ? Origin : End;
    }

    public class Plane
    {
        private Plane(XYZ origin, XYZ normal) { Origin = origin; Normal = normal; }

        public XYZ Origin { get; }
        public XYZ Normal { get; }

        /// <summary>
        /// Any two vectors are accepted here, and only their normalized cross product is kept;
        /// Revit requires perpendicular unit basis vectors and throws otherwise.
        /// </summary>
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) =>
            new Plane(origin, basisX.CrossProduct(basisY).Normalize());
    }

    public class Transform
    {
        internal Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ;
        }

        public XYZ Origin { get; }
        public XYZ BasisX { get; }
        public XYZ BasisY { get; }
        public XYZ BasisZ { get; }

        internal static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        internal XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        internal XYZ OfPoint(XYZ p) => Origin + OfVector(p);

        /// <summary>This transform applied after <paramref name="inner"/>.</summary>
        internal Transform Multiply(Transform inner) =>
            new Transform(OfPoint(inner.Origin), OfVector(inner.BasisX), OfVector(inner.BasisY), OfVector(inner.BasisZ));

        internal static Transform CreateTranslation(XYZ v) => new Transform(v, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by the right-hand rule about the axis through the point.</summary>
        internal static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rotate = v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle)
                + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            return new Transform(point - rotate(point), rotate(XYZ.BasisX), rotate(XYZ.BasisY), rotate(XYZ.BasisZ));
        }

        internal static Transform CreateReflection(Plane plane)
        {
            XYZ n = plane.Normal;
            Func<XYZ, XYZ> reflect = v => v - n * (2 * n.DotProduct(v));
            return new Transform(n * (2 * n.DotProduct(plane.Origin)), reflect(XYZ.BasisX), reflect(XYZ.BasisY), reflect(XYZ.BasisZ));
        }
    }
}
