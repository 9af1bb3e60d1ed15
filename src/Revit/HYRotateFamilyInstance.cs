/*
 * Thin wrappers over ElementTransformUtils that rotate, mirror or move one element by its id. Each
 * changes the model, so a transaction must be open.
 */
using Autodesk.Revit.DB;
using System;

namespace WelviVio.Revit
{
    /// <summary>
    /// 族实例及管段的旋转、镜像、移动
    /// </summary>
    public class HYRotateFamilyInstance
    {
        /// <summary>
        /// 绕过点的轴旋转族实例，角度为度
        /// </summary>
        public void RotateElem(FamilyInstance fi, XYZ point, XYZ axis, double angle)
        {
            // The axis line runs one axis length from point, and degrees become radians before
            // turning by the right-hand rule; for example, 90 becomes π/2.
            Line axisLine = Line.CreateBound(point, point + axis);
            ElementTransformUtils.RotateElement(fi.Document, fi.Id, axisLine, angle * Math.PI / 180);
        }

        /// <summary>
        /// 以v1、v2张成且过点的平面镜像出族实例的副本
        /// </summary>
        public void MirrorFamilyInstance(FamilyInstance fi, XYZ v1, XYZ v2, XYZ point)
        {
            // v1 and v2 must span a plane, so parallel vectors give no mirror plane.
            ElementTransformUtils.MirrorElement(fi.Document, fi.Id, Plane.CreateByOriginAndBasis(point, v1, v2));
        }

        /// <summary>
        /// 按向量移动族实例
        /// </summary>
        public void MoveFamilyInstance(FamilyInstance fi, XYZ vector)
        {
            ElementTransformUtils.MoveElement(fi.Document, fi.Id, vector);
        }

        /// <summary>
        /// 移动管段后移回原位，使拆分后的管段重新生成
        /// </summary>
        public void MovePiping(Element piping)
        {
            // The element moves one unit up and straight back, so its position is unchanged.
            ElementTransformUtils.MoveElement(piping.Document, piping.Id, XYZ.BasisZ);
            ElementTransformUtils.MoveElement(piping.Document, piping.Id, -XYZ.BasisZ);
        }
    }
}
