/*
 * Picks one connector out of a fitting's connector set, either by id, by facing against a
 * direction, or by being perpendicular to an axis. Each method walks the set in order, returns the
 * first match, and returns null when nothing matches.
 */
using Autodesk.Revit.DB;
using System;

namespace WelviVio.Public
{
    /// <summary>
    /// 管件接口查找
    /// </summary>
    public class ConnectHelper
    {
        /// <summary>
        /// 三通的主接口：1号接口，朝向第一根风管
        /// </summary>
        public Connector GetTeeMainConnector(FamilyInstance fi)
        {
            foreach (Connector conn in fi.MEPModel.ConnectorManager.Connectors)
            {
                // Only connector id 1 matches, whatever its position or direction.
                if (conn.Id == 1)
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// 与沿vector方向的风管端口相对的管件接口（接口方向为-vector），没有则返回null
        /// </summary>
        public Connector GetTeeOutConnector(FamilyInstance fi, XYZ vector)
        {
            foreach (Connector conn in fi.MEPModel.ConnectorManager.Connectors)
            {
                // BasisZ is a unit vector pointing out of the fitting, and the coordinates are
                // compared with a tiny tolerance, so vector must be a unit vector for any
                // connector to match.
                if (conn.CoordinateSystem.BasisZ.IsAlmostEqualTo(-vector))
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// 第一个与轴向垂直的管件接口
        /// </summary>
        public Connector GetTeeSideConnector(FamilyInstance fi, XYZ axis)
        {
            foreach (Connector conn in fi.MEPModel.ConnectorManager.Connectors)
            {
                // The axis is normalized, so its length does not matter. A dot product under
                // 0.0001 allows about 0.006 degrees off perpendicular, and when several connectors
                // qualify, the first in set order wins.
                if (Math.Abs(conn.CoordinateSystem.BasisZ.DotProduct(axis.Normalize())) < 0.0001)
                {
                    return conn;
                }
            }
            return null;
        }
    }
}
