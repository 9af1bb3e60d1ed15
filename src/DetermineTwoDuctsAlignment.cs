/*
 * Decides how two Revit ducts line up across their cross-sections. It reports top, bottom and
 * vertical-middle alignment for any pair, and left, right and horizontal-middle alignment only for
 * parallel ducts. The constructor first picks a connector on each duct near the other duct. It
 * then builds a width and height frame from duct A's connector and the given base vector, and from
 * that frame derives corner and edge-midpoint positions of A's profile. Each public property
 * recomputes its answer on every read by projecting a point of B's connector onto a line through
 * one of those A points and testing which way the gap points.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using WelviVio.Revit;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WelviVio.Public
{
    public class DetermineTwoDuctsAlignment
    {
        /// <summary>
        /// A风管
        /// </summary>
        private Duct _ductA;
        /// <summary>
        /// B风管
        /// </summary>
        private Duct _ductB;

        /// <summary>
        /// 基准向量
        /// </summary>
        private XYZ _baseVector;
        /// <summary>
        /// A风管Connector的宽度方向
        /// </summary>
        private XYZ _widthDirection;
        /// <summary>
        /// A风管Connector的高度方向
        /// </summary>
        private XYZ _heightDirection;
        /// <summary>
        /// A风管的邻近连接件
        /// </summary>
        private Connector _connectorA;
        /// <summary>
        /// B风管的邻近连接件
        /// </summary>
        private Connector _connectorB;
        /// <summary>
        /// 风管Connector的左下角点坐标
        /// </summary>
        private XYZ _leftBottom;
        /// <summary>
        /// 风管Connector的右下角点坐标
        /// </summary>
        private XYZ _rightBottom;
        /// <summary>
        /// 风管Connector的右上角点坐标
        /// </summary>
        private XYZ _rightTop;
        /// <summary>
        /// Connector宽度方向的中点
        /// </summary>
        private XYZ _widthMiddle;
        /// <summary>
        /// Connector高度方向的中点
        /// </summary>
        private XYZ _heightMiddle;

        /// <summary>
        /// 顶部对齐
        /// </summary>
        private bool _isTopAlign;
        /// <summary>
        /// 底部对齐
        /// </summary>
        private bool _isBottomAlign;
        /// <summary>
        /// 竖直中心对齐
        /// </summary>
        private bool _isVerticalMiddleAlign;
        /// <summary>
        /// 左边对齐
        /// </summary>
        private bool _isLeftAlign;
        /// <summary>
        /// 右边对齐
        /// </summary>
        private bool _isRightAlign;
        /// <summary>
        /// 水平中心对齐
        /// </summary>
        private bool _isHorizontalMiddleAlign;

        /// <summary>
        /// 判断B管道的顶部是否在A管道的底部
        /// </summary>
        public bool IsTopAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // _widthDirection stays null only when InitDirections rejected the base vector,
                // and then the corner points are unset too, so this guard keeps the Check methods
                // from reading null points.
                if (_widthDirection == null)
                {
                    return false;
                }
                // Parallel ducts are tested against a line along A's BasisX and accept a gap along
                // the base vector; non-parallel ducts use a line along A's axis BasisZ and accept
                // a gap along the width direction.
                if (AreParallel())
                {
                    // _isTopAlign only keeps the latest result; every read of the property
                    // recomputes it rather than returning the stored value.
                    _isTopAlign = CheckTopAlignParallel();
                }
                else
                {
                    _isTopAlign = CheckTopAlignNonParallel();
                }
                return _isTopAlign;
            }
        }

        /// <summary>
        /// 判断B管道的底部是否在A管道的顶部
        /// </summary>
        public bool IsBottomAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_widthDirection == null)
                {
                    return false;
                }
                // Same parallel/non-parallel dispatch as IsTopAlign, but the reference point is
                // the top-right corner and B's point is raised instead of lowered.
                if (AreParallel())
                {
                    _isBottomAlign = CheckBottomAlignParallel();
                }
                else
                {
                    _isBottomAlign = CheckBottomAlignNonParallel();
                }
                return _isBottomAlign;
            }
        }

        /// <summary>
        /// 判断两个风管是否是竖直中心对齐
        /// </summary>
        public bool IsVerticalMiddleAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_widthDirection == null)
                {
                    return false;
                }
                // Here the reference is the right-edge midpoint, and B's origin is tested with no
                // size offset.
                if (AreParallel())
                {
                    _isVerticalMiddleAlign = CheckVerticalMiddleAlignParallel();
                }
                else
                {
                    _isVerticalMiddleAlign = CheckVerticalMiddleAlignNonParallel();
                }
                return _isVerticalMiddleAlign;
            }

        }

        /// <summary>
        /// B管道的左边是否与A管道的右侧对齐
        /// </summary>
        public bool IsLeftAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // AreParallel is evaluated before the null test, so the parallel check runs even
                // when the frame is unset; non-parallel ducts get false from all three horizontal
                // properties.
                if (!AreParallel() || _widthDirection == null)
                {
                    return false;
                }

                _isLeftAlign = CheckLeftAlign();
                return _isLeftAlign;
            }
        }

        /// <summary>
        /// B管道的右边是否与A管道的左侧对齐
        /// </summary>
        public bool IsRightAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!AreParallel() || _widthDirection == null)
                {
                    return false;
                }

                _isRightAlign = CheckRightAlign();
                return _isRightAlign;
            }
        }

        /// <summary>
        /// 判断两个风管是否是水平中心对齐
        /// </summary>
        public bool IsHorizontalMiddleAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!AreParallel() || _widthDirection == null)
                {
                    return false;
                }

                _isHorizontalMiddleAlign = CheckHorizontalMiddleAlign();
                return _isHorizontalMiddleAlign;
            }
        }

        /// <summary>
        /// 垂直对齐解析构造函数
        /// </summary>
        /// <param name="baseVector">垂直对齐的时候的基准向量，一般是z轴方向向量</param>
        /// <param name="ductA">第一个选择的风管</param>
        /// <param name="ductB">第二个选择的风管</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DetermineTwoDuctsAlignment(XYZ baseVector, Duct ductA, Duct ductB)
        {
            _ductA = ductA;
            _ductB = ductB;
            _baseVector = baseVector;
            // Must run before CalculatePoints, because InitDirections and the corner formulas read
            // _connectorA, and the Check methods later read _connectorB.
            GetCloseConnectors();
            CalculatePoints();
        }

        /// <summary>
        /// 判断两个风管是否平行
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AreParallel()
        {
            // Asks HYPiping, wrapping duct A, whether duct B is parallel; the result is not
            // cached, so each property read repeats it.
            return new HYPiping<Duct>(_ductA).IsParallel(_ductB);
        }

        /// <summary>
        /// 判断两个风管是否垂直
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AreVertical()
        {
            return new HYPiping<Duct>(_ductA).IsVertical(_ductB);
        }

        /// <summary>
        /// 获取两个管道相互最近的Connector
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCloseConnectors()
        {
            // Each duct's connector is chosen relative to the other duct's start connector origin,
            // not relative to the other duct's chosen connector.
            HYPiping<Duct> forA = new HYPiping<Duct>(_ductA);
            HYPiping<Duct> forB = new HYPiping<Duct>(_ductB);

            //A管道上距离B管道最近的Connector
            _connectorA = forA.GetCloseConnector(forB.StartConnector.Origin, false);
            //B管道上距离A管道最近的Connector
            _connectorB = forB.GetCloseConnector(forA.StartConnector.Origin, false);
        }

        /// <summary>
        /// 获取Connector的宽度方向和高度方向
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InitDirections()
        {
            // Cleared first, so that a rejected base vector leaves the field null, which is the
            // signal the properties test.
            _widthDirection = null;

            //高度方向
            _heightDirection = _connectorA.CoordinateSystem.BasisY;

            //宽度方向
            if (!(_baseVector.Normalize().IsAlmostEqualTo(_connectorA.CoordinateSystem.BasisZ, 0.0001)))
            {
                // The normalised base vector must match A's connector axis BasisZ, or its reverse,
                // within 0.0001; a vector tilted off that axis fails here, and no points are
                // computed.
                if (!(_baseVector.Normalize().IsAlmostEqualTo(-_connectorA.CoordinateSystem.BasisZ, 0.0001)))
                {
                    return false;
                }
                else
                {
                    // Flipping BasisX together with the reversed axis keeps width, height and base
                    // vector in the same right-handed order as BasisX, BasisY and BasisZ, since -X
                    // cross Y equals -Z.
                    _widthDirection = -_connectorA.CoordinateSystem.BasisX;
                }
            }
            else
            {
                _widthDirection = _connectorA.CoordinateSystem.BasisX;
            }

            return true;
        }

        /// <summary>
        /// 求出Connector的角点和中点坐标,核心算法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculatePoints()
        {
            // If the directions fail, the corner and middle fields stay null, and every alignment
            // property then reports false.
            if (!InitDirections())
            {
                return;
            }

            // For a rectangle of width 4 and height 2, with w the width and h the height
            // direction, the points are: leftBottom = O - 2w - 1h, rightBottom = O + 2w - 1h,
            // rightTop = O + 2w + 1h, widthMiddle = O + 2w (middle of the right edge) and
            // heightMiddle = O - 1h (middle of the bottom edge). A round connector uses its radius
            // for both half-sizes, giving the points of its bounding square.
            if (_connectorA.Shape == ConnectorProfileType.Rectangular)//规格为方形
            {
                //左下角
                _leftBottom = _connectorA.Origin + _widthDirection * (-_connectorA.Width / 2) + _heightDirection * (-_connectorA.Height / 2);
                //右下角
                _rightBottom = _connectorA.Origin + _widthDirection * _connectorA.Width / 2 + _heightDirection * (-_connectorA.Height / 2);
                //右上角
                _rightTop = _connectorA.Origin + _widthDirection * _connectorA.Width / 2 + _heightDirection * (_connectorA.Height / 2);

                //中点1
                _widthMiddle = _connectorA.Origin + _widthDirection * (_connectorA.Width / 2);
                //中点2
                _heightMiddle = _connectorA.Origin + _heightDirection * (-_connectorA.Height / 2);
            }
            else//规格为圆形
            {
                //左下角
                _leftBottom = _connectorA.Origin + _widthDirection * -_connectorA.Radius + _heightDirection * -_connectorA.Radius;
                //右下角
                _rightBottom = _connectorA.Origin + _widthDirection * _connectorA.Radius + _heightDirection * -_connectorA.Radius;
                //右上角
                _rightTop = _connectorA.Origin + _widthDirection * _connectorA.Radius + _heightDirection * _connectorA.Radius;

                //中点1
                _widthMiddle = _connectorA.Origin + _widthDirection * _connectorA.Radius;
                //中点2
                _heightMiddle = _connectorA.Origin + _heightDirection * -_connectorA.Radius;
            }
        }

        /// <summary>
        /// 两个风管不平行时，判断B管道的顶部是否在A管道的底部
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckTopAlignNonParallel()
        {
            // B's extent along the height direction: its height for a rectangle, its diameter
            // otherwise.
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Height;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // The line runs along A's axis through the bottom-right corner, so the gap from B's
            // point to it is perpendicular to that axis; the gap points purely along the width
            // direction only when the point sits at the corner's height.
            Line line = Line.CreateUnbound(_rightBottom, _connectorA.CoordinateSystem.BasisZ);
            // B's point is shifted by half its own size along A's height direction, not B's; for a
            // B of height 2 it lies 1 below B's origin in A's frame.
            XYZ point = _connectorB.Origin + _heightDirection * (-size / 2);
            // The vector runs from the point to its foot on the line. When the point lies on the
            // line, this is a zero vector and is caught just below; otherwise it is normalised.
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            // 0.001 is the tolerance on unit vectors, looser than the 0.0001 zero test; both signs
            // are accepted because B's point may lie on either side of the line.
            return direction.Normalize().IsAlmostEqualTo(_widthDirection, 0.001) || direction.Normalize().IsAlmostEqualTo(-_widthDirection, 0.001);
        }

        /// <summary>
        /// 判断向量是否为零向量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsZeroVector(XYZ dir)
        {
            // A gap within 0.0001 of zero counts as zero here, which is what lets callers
            // normalise the gap afterwards without a zero-length vector.
            if (dir.IsAlmostEqualTo(XYZ.Zero, 0.0001))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 两个风管不平行时，判断B管道的底部是否在A管道的顶部
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckBottomAlignNonParallel()
        {
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Height;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // Mirror of the top test: the line passes through the top-right corner and B's point
            // is raised by half its size, so the test holds when that raised point is level with
            // A's top edge.
            Line line = Line.CreateUnbound(_rightTop, _connectorA.CoordinateSystem.BasisZ);
            XYZ point = _connectorB.Origin + _heightDirection * (size / 2);
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_widthDirection, 0.001) || direction.Normalize().IsAlmostEqualTo(-_widthDirection, 0.001);
        }

        /// <summary>
        /// 两个风管不平行时，判断两个风管的高度竖直中心线是否位于一根直线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckVerticalMiddleAlignNonParallel()
        {
            // widthMiddle has the same height coordinate as A's origin, so this holds when B's
            // origin is level with A's origin, whatever the sizes of either duct.
            Line line = Line.CreateUnbound(_widthMiddle, _connectorA.CoordinateSystem.BasisZ);
            XYZ point = _connectorB.Origin;
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_widthDirection, 0.001) || direction.Normalize().IsAlmostEqualTo(-_widthDirection, 0.001);
        }

        /// <summary>
        /// 两个风管平行时，判断B管道的顶部是否在A管道的底部
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckTopAlignParallel()
        {
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Height;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // Along A's BasisX the gap lies in the plane of BasisY and BasisZ, and it is accepted
            // only along the base vector, meaning no height component; any width offset of the
            // point runs along the line and is ignored.
            Line line = Line.CreateUnbound(_rightBottom, _connectorA.CoordinateSystem.BasisX);
            XYZ point = _connectorB.Origin + _heightDirection * (-size / 2);
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            // The gap is normalised but _baseVector is compared as passed in, so this match
            // requires a base vector of unit length.
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 两个风管平行时，判断B管道的底部是否在A管道的顶部
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckBottomAlignParallel()
        {
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Height;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // Parallel counterpart of the bottom test, using the top-right corner and B's point
            // raised by half its size.
            Line line = Line.CreateUnbound(_rightTop, _connectorA.CoordinateSystem.BasisX);
            XYZ point = _connectorB.Origin + _heightDirection * (size / 2);
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 两个风管平行时，判断两个风管的高度竖直中心线是否位于一根直线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckVerticalMiddleAlignParallel()
        {
            // Parallel counterpart of the vertical-middle test: B's origin matches when it has no
            // height offset from A's origin.
            Line line = Line.CreateUnbound(_widthMiddle, _connectorA.CoordinateSystem.BasisX);
            XYZ point = _connectorB.Origin;
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 判断B管道的左边是否与A管道的右侧对齐
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLeftAlign()
        {
            // Uses B's width, or diameter, because this offset runs across the width direction.
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Width;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // The line runs along A's height direction through the bottom-left corner, so the gap
            // is perpendicular to height and is accepted only along the base vector; the test
            // holds when B's shifted point has the same width coordinate as A's left edge.
            Line line = Line.CreateUnbound(_leftBottom, _heightDirection);
            // For a B of width 4 the point lies 2 along the negative width direction from B's
            // origin, on B's own edge on that side.
            XYZ point = _connectorB.Origin + _widthDirection * (-size / 2);
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 判断B管道的右边是否与A管道的左侧对齐
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckRightAlign()
        {
            double size = 0;

            if (_connectorB.Shape == ConnectorProfileType.Rectangular)
            {
                size = _connectorB.Width;
            }
            else
            {
                size = _connectorB.Radius * 2;
            }

            // Same test against A's right edge, with B's point moved half its width the positive
            // way.
            Line line = Line.CreateUnbound(_rightBottom, _heightDirection);
            XYZ point = _connectorB.Origin + _widthDirection * (size / 2);
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 判断两个风管是否是水平中心对齐，核心算法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckHorizontalMiddleAlign()
        {
            // heightMiddle shares the width coordinate of A's origin, so a line through it along
            // the height direction contains B's origin only when B's centre has no width offset
            // from A's centre.
            Line line = Line.CreateUnbound(_heightMiddle, _heightDirection);
            XYZ point = _connectorB.Origin;
            XYZ direction = new HYLine(line).GetProject(point) - point;

            if (IsZeroVector(direction))
            {
                return true;
            }
            return direction.Normalize().IsAlmostEqualTo(_baseVector, 0.001) || direction.Normalize().IsAlmostEqualTo(-_baseVector, 0.001);
        }

        /// <summary>
        /// 获取所有垂直方向的对齐方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Alignments> GetVerticalAlignmentsByTwoDucts()
        {
            // Properties are read in this order and each adds at most one value, so the list holds
            // up to three entries and is empty when the frame could not be built.
            List<Alignments> aligns = new List<Alignments>();
            if (IsTopAlign)
            {
                aligns.Add(Alignments.Top);
            }
            if (IsBottomAlign)
            {
                aligns.Add(Alignments.Bottom);
            }
            if (IsVerticalMiddleAlign)
            {
                aligns.Add(Alignments.VerticalMiddle);
            }

            return aligns;
        }

        /// <summary>
        /// 获取所有水平方向的对齐方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Alignments> GetHorizontalAlignmentsByTwoDucts()
        {
            // Empty for non-parallel ducts, since all three horizontal properties return false for
            // them.
            List<Alignments> aligns = new List<Alignments>();

            if (IsLeftAlign)
            {
                aligns.Add(Alignments.Left);
            }
            if (IsRightAlign)
            {
                aligns.Add(Alignments.Right);
            }
            if (IsHorizontalMiddleAlign)
            {
                aligns.Add(Alignments.HorizontalMiddle);
            }

            return aligns;
        }
    }
}
