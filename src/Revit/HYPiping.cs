/*
 * Wraps a linear MEP element and works from its location line: it finds end connectors by
 * distance, compares directions with another element, clamps points onto the segment and splits
 * the element in two. Every member rereads the line from the element, so results follow later
 * edits.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace WelviVio.Revit
{
    /// <summary>
    /// 风管、水管、桥架等线性管段
    /// </summary>
    public class HYPiping<T> where T : MEPCurve
    {
        public HYPiping(T piping)
        {
            Piping = piping;
        }

        /// <param name="point">点击管段的位置</param>
        public HYPiping(T piping, XYZ point) : this(piping)
        {
        }

        public T Piping { get; }

        private Line Line => (Line)((LocationCurve)Piping.Location).Curve;

        /// <summary>
        /// 起点接口
        /// </summary>
        public Connector StartConnector => GetCloseConnector(Line.GetEndPoint(0));

        /// <summary>
        /// 终点接口
        /// </summary>
        public Connector EndConnector => GetCloseConnector(Line.GetEndPoint(1));

        /// <summary>
        /// 离点最近（isFar时最远）的接口
        /// </summary>
        public Connector GetCloseConnector(XYZ point, bool isFar = false)
        {
            IEnumerable<Connector> conns = Piping.ConnectorManager.Connectors.Cast<Connector>();
            // Sorts the connectors by distance to point and takes the nearest, or the farthest
            // when isFar is set. Example: ends at (0,0,0) and (10,0,0) with point (2,0,0) give the
            // first end, or the second with isFar.
            return isFar ? conns.OrderBy(c => c.Origin.DistanceTo(point)).Last() : conns.OrderBy(c => c.Origin.DistanceTo(point)).First();
        }

        /// <summary>
        /// 是否平行
        /// </summary>
        public bool IsParallel(T other)
        {
            // The cross product of unit directions has the length of the angle's sine, so opposite
            // directions also count as parallel; 0.0001 allows about 0.006 degrees.
            return Line.Direction.CrossProduct(new HYPiping<T>(other).Line.Direction).GetLength() < 0.0001;
        }

        /// <summary>
        /// 是否垂直
        /// </summary>
        public bool IsVertical(T other)
        {
            // The absolute dot product of the unit directions is the cosine of the angle, so near
            // zero means perpendicular in either sense.
            return System.Math.Abs(Line.Direction.DotProduct(new HYPiping<T>(other).Line.Direction)) < 0.0001;
        }

        /// <summary>
        /// 点在管段（有界）上的最近点
        /// </summary>
        public XYZ GetProject(XYZ point)
        {
            XYZ start = Line.GetEndPoint(0);
            XYZ vector = Line.GetEndPoint(1) - start;
            // t is the fraction along start-to-end, clamped to 0..1. Example: segment
            // (0,0,0)-(10,0,0) with point (12,3,0) gives t = 1.2, clamped to 1, so the result is
            // (10,0,0).
            double t = (point - start).DotProduct(vector) / vector.DotProduct(vector);
            return start + vector * System.Math.Max(0, System.Math.Min(1, t));
        }

        /// <summary>
        /// 在点处把管段拆成两段，起点段在前
        /// </summary>
        public List<T> Separate(XYZ point)
        {
            Document doc = Piping.Document;
            XYZ start = Line.GetEndPoint(0);
            XYZ end = Line.GetEndPoint(1);
            // The copy is made in place and keeps type, level and size. The original is then cut
            // back to end at point, and the copy starts there. A transaction must be open, as for
            // any model change.
            ElementId copyId = ElementTransformUtils.CopyElement(doc, Piping.Id, XYZ.Zero).First();
            T second = (T)doc.GetElement(copyId);
            ((LocationCurve)Piping.Location).Curve = Line.CreateBound(start, point);
            ((LocationCurve)second.Location).Curve = Line.CreateBound(point, end);
            return new List<T> { Piping, second };
        }
    }
}
