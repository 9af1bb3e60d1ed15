/*
 * Joins selected ducts with a placed duct fitting: a tee for three ducts or a cross for four. Each
 * public entry point checks the selection and, when one element was picked twice, splits it at its
 * crossing with another duct. It then works out how the branches align in the vertical and
 * horizontal directions and maps that to one of nine cases that pick the family and whether to
 * mirror it. The fitting is placed at the main duct's end, rotated and moved onto the duct axes,
 * then sized and connected inside a sub-transaction that the finally block rolls back unless it
 * committed. Every entry point reports failure by returning false, with a reason in connMsg when
 * one was set.
 */
#region 引用
using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using WelviVio.LIB;
using WelviVio.Revit;
using System.Linq;
#endregion
namespace WelviVio.Public
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments and the Revit document reached
    /// through them, so one instance can serve any number of calls.
    /// </summary>
    public class ConnectDuctsByFitting
    {
        /// <summary>
        /// 烟筒三通连接(不设置尺寸连接)
        /// </summary>
        /// <param name="ducts">风管集合</param>
        /// <param name="xyzs">点击位置集合</param>
        /// <param name="fittingName">管件族名称</param>
        /// <param name="connMsg">异常信息</param>
        /// <param name="alignType">对齐方式</param>
        /// <param name="isRotate">是否旋转尺寸</param>
        /// <returns></returns>
        public bool IsConnecteddByRoundAngleTee(IList<Duct> ducts, IList<XYZ> xyzs, string fittingName,
            ref string connMsg, int alignType = 1, bool isRotate = false)
        {
            // Stays null until sizing starts, so the finally block only rolls back the sizing
            // step; placing and rotating run before it and are not undone there.
            SubTransaction subTransaction = null;
            Document doc = null;
            try
            {
                // Besides checking counts and geometry, this fills doc from the first duct; every
                // later step that creates or splits elements uses that document.
                if (!IsEnoughDucts(ducts, xyzs, ref doc, ref connMsg)) //检查是否符合烟筒三通参数要求
                {
                    return false;
                }
                //作图线方法：
                //PL-1-4-2、PL-12-二通-版本2
                //PL-1记录用于判定管件与各方向管段对齐方式的值
                List<Alignments> listAlignment;
                // listDuct starts as the caller's list itself and is replaced only when the main
                // duct has to be split, so in the unsplit case indices 0–2 are the caller's
                // selection order.
                IList<Duct> listDuct = ducts;
                //如果左右两个管段重合则需要检查其值，再通过FFY做一条线分为两段
                if (ducts[0].UniqueId == ducts[1].UniqueId)
                {
                    // Alignment is taken from the unsplit selection before splitting, because
                    // after the split index 0 and 1 refer to new pieces. If this returns null, the
                    // Count check below throws and the catch turns it into false.
                    listAlignment = DetermineDuctsAlignment_YShapeTee(ducts, ref connMsg);
                    // The result comes back as near piece, far piece, then the original ducts[2],
                    // ordered by the first click point, so index 0 stays the main-duct side that
                    // was clicked.
                    listDuct = GetSeparateRightDuctAndBottomDuct(ducts, doc, xyzs, ref connMsg);
                    if (listDuct == null)
                    {
                        return false;
                    }
                }
                else
                {
                    listAlignment = DetermineDuctsAlignment(listDuct, ref connMsg);
                }
                // The nine-case mapping needs exactly one vertical and one horizontal alignment;
                // any other count means no usable case.
                if (listAlignment.Count != 2)
                {
                    connMsg = "没有找到对齐方式";
                    return false;
                }
                //获取分割后的三根管段
                HYPiping<Duct> ductA = new HYPiping<Duct>(listDuct[0]);
                HYPiping<Duct> ductB = new HYPiping<Duct>(listDuct[1]);
                HYPiping<Duct> ductC = new HYPiping<Duct>(listDuct[2]);
                //计算三通的接口方向
                Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);
                // Each connector is the end of its duct nearest the start of the other: connA is
                // ductA's end toward ductC, while connB (ductC) and connC (ductB) are the ends
                // toward ductA. The names do not follow the duct letters, and later calls depend
                // on this order.
                Connector connB = ductC.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connC = ductB.GetCloseConnector(ductA.StartConnector.Origin);
                // Only free duct ends are joined; if any chosen end already has a connection, the
                // user is told directly by a message box and connMsg is left unchanged.
                if (connA.IsConnected || connC.IsConnected || connB.IsConnected)
                {
                    HYMessageBox.Show("与管段的连接暂只支持干管为独立管段！");
                    return false;
                }
                //根据对齐方式分九种
                NineAlignments nineAlignments = GetNineAlignments(listAlignment);

                //烟筒三通做竖直方向对齐时，三向都向下的情况，要使用镜像的三通管件
                string teeFittingName = "HY100_烟筒三通_桥架风管_送风";
                // The family name here is fixed, so the alignment case only decides mirroring,
                // through the direction test in JudgeAlignByThreeDucts.
                bool isMirror = JudgeAlignByThreeDucts(listDuct, nineAlignments);
                //放置风管管件
                FamilyInstance fiTee = PlaceFitting(doc, listDuct, teeFittingName, isMirror, ref connMsg);
                if (fiTee == null)
                {
                    connMsg = "没有三通配件";
                    return false;
                }
                //旋转元素
                RotateElementToAlignAllDucts(fiTee, connA, connC, connB, doc);
                //修改大小及连接
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                List<Connector> listConn = new List<Connector>() { connA, connC, connB };
                // The list order ductA, ductB, ductC matters only through the pairing by direction
                // inside ModifyTeeSizeConnect; alignType and isRotate go straight through to the
                // size formulas there.
                ModifyTeeSizeConnect(listConn, fiTee, alignType, isRotate);
                subTransaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from any step ends in false; the exception text is not kept, so
                // connMsg holds only what an earlier step wrote.
                ex.ToString();
                return false;
            }
            finally
            {
                // A sub-transaction that was started but not committed, because sizing or
                // connecting threw, is rolled back here; a committed one is left alone.
                if (subTransaction != null)
                {
                    var status = subTransaction.GetStatus();
                    if (status != TransactionStatus.Committed)
                        subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// 烟筒三通连接(有方便族类型选择)
        /// </summary>
        /// <param name="ducts">风管类型</param>
        /// <param name="xyzs">实际点击的点集合</param>
        /// <param name="fittingName">管件族名称</param>
        /// <param name="connMsg">错误信息</param>
        /// <param name="alignType">对齐方式</param>
        /// <param name="isDefault">是否为默认族类型连接</param>
        /// <param name="isRotate">是否旋转尺寸</param>
        /// <returns></returns>
        public bool IsConnecteddByRoundAngleTee(IList<Duct> ducts, IList<XYZ> xyzs, string fittingName,
            ref string connMsg, out FamilyInstance fi, int alignType = 1, bool isDefault = false, bool isRotate = false)
        {
            SubTransaction subTransaction = null;
            Document doc = null;
            // Assigned first so every early return leaves the out value null; it becomes the
            // placed fitting only after sizing succeeds.
            fi = null;
            try
            {
                if (!IsEnoughDucts(ducts, xyzs, ref doc, ref connMsg)) //检查是否符合烟筒三通参数要求
                {
                    return false;
                }
                //作图线方法：
                //PL-1-4-2、PL-12-二通-版本2
                //PL-1记录用于判定管件与各方向管段对齐方式的值
                List<Alignments> listAlignment;
                IList<Duct> listDuct = ducts;
                //如果左右两个管段重合则需要检查其值，再通过FFY做一条线分为两段
                if (ducts[0].UniqueId == ducts[1].UniqueId)
                {
                    listAlignment = DetermineDuctsAlignment_YShapeTee(ducts, ref connMsg);
                    listDuct = GetSeparateRightDuctAndBottomDuct(ducts, doc, xyzs, ref connMsg);
                    if (listDuct == null)
                    {
                        return false;
                    }
                }
                else
                {
                    listAlignment = DetermineDuctsAlignment(listDuct, ref connMsg);
                }
                if (listAlignment.Count != 2)
                {
                    connMsg = "没有找到对齐方式";
                    return false;
                }
                //获取分割后的三根管段
                HYPiping<Duct> ductA = new HYPiping<Duct>(listDuct[0]);
                HYPiping<Duct> ductB = new HYPiping<Duct>(listDuct[1]);
                HYPiping<Duct> ductC = new HYPiping<Duct>(listDuct[2]);
                //计算三通的接口方向
                Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);
                Connector connB = ductC.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connC = ductB.GetCloseConnector(ductA.StartConnector.Origin);
                if (connA.IsConnected || connC.IsConnected || connB.IsConnected)
                {
                    HYMessageBox.Show("与管段的连接暂只支持干管为独立管段！");
                    return false;
                }
                //根据对齐方式分九种
                NineAlignments nineAlignments = GetNineAlignments(listAlignment);

                //烟筒三通做竖直方向对齐时，三向都向下的情况，要使用镜像的三通管件
                string teeFittingName = "HY100_烟筒三通_桥架风管_送风";
                bool isMirror = JudgeAlignByThreeDucts(listDuct, nineAlignments);
                //放置风管管件
                FamilyInstance fiTee = PlaceFitting(doc, listDuct, teeFittingName, isMirror, ref connMsg, isDefault);
                if (fiTee == null)
                {
                    connMsg = "没有三通配件";
                    return false;
                }
                //旋转元素
                RotateElementToAlignAllDucts(fiTee, connA, connC, connB, doc);
                //修改大小及连接
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                List<Connector> listConn = new List<Connector>() { connA, connC, connB };
                ModifyTeeSizeConnect(listConn, fiTee, alignType, isRotate);
                // The fitting is handed out before Commit, so if Commit itself throws the out
                // value is already set although the method returns false.
                fi = fiTee;
                subTransaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            finally
            {
                if (subTransaction != null)
                {
                    var status = subTransaction.GetStatus();
                    if (status != TransactionStatus.Committed)
                        subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// 尺寸连接（点击方式，连接只支持干管为独立管段！所以干管可以大于支管和等于支管）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="xyzs"></param>
        /// <param name="listName"></param>
        /// <param name="connMsg"></param>
        /// <returns></returns>
        public bool IsConnecteddByRoundAngleTee(IList<Duct> ducts, IList<XYZ> xyzs, List<string> listName, ref string connMsg)
        {
            SubTransaction subTransaction = null;
            Document doc = null;
            try
            {
                if (!IsEnoughDucts(ducts, xyzs, ref doc, ref connMsg)) //检查是否符合烟筒三通参数要求
                {
                    return false;
                }
                //作图线方法：
                //PL-1-4-2、PL-12-二通-版本2
                //PL-1记录用于判定管件与各方向管段对齐方式的值
                List<Alignments> listAlignment;
                IList<Duct> listDuct = ducts;
                //如果左右两个管段重合则需要检查其值，再通过FFY做一条线分为两段
                if (ducts[0].UniqueId == ducts[1].UniqueId)
                {
                    listAlignment = DetermineDuctsAlignment_YShapeTee(ducts, ref connMsg);
                    listDuct = GetSeparateRightDuctAndBottomDuct(ducts, doc, xyzs, ref connMsg);
                    if (listDuct == null)
                    {
                        return false;
                    }
                }
                else
                {
                    listAlignment = DetermineDuctsAlignment(listDuct, ref connMsg);
                }
                if (listAlignment.Count != 2)
                {
                    connMsg = "没有找到对齐方式";
                    return false;
                }
                //获取分割后的三根管段
                HYPiping<Duct> ductA = new HYPiping<Duct>(listDuct[0]);
                HYPiping<Duct> ductB = new HYPiping<Duct>(listDuct[1]);
                HYPiping<Duct> ductC = new HYPiping<Duct>(listDuct[2]);
                //计算三通的接口方向
                Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);
                Connector connB = ductC.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connC = ductB.GetCloseConnector(ductA.StartConnector.Origin);
                if (connA.IsConnected || connC.IsConnected || connB.IsConnected)
                {
                    HYMessageBox.Show("与管段的连接暂只支持干管为独立管段！");
                    return false;
                }
                //根据对齐方式分九种
                NineAlignments nineAlignments = GetNineAlignments(listAlignment);
                //根据对齐方式获取族名称及是否镜像
                string fittingName = "";
                // Unlike the fixed-name overloads, both the family name and the mirror flag come
                // from the alignment case and listName, which must hold nine names in the order
                // that JudgeStraightAndMirror indexes.
                bool isMirror = JudgeStraightAndMirror(listDuct, listName, nineAlignments, ref fittingName);
                //放置风管管件
                FamilyInstance fiTee = PlaceFitting(doc, listDuct, fittingName, isMirror, ref connMsg);
                if (fiTee == null)
                {
                    connMsg = "没有三通配件";
                    return false;
                }
                //旋转元素
                RotateElementToAlignAllDucts(fiTee, connA, connC, connB, doc);
                //修改大小及连接
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                List<Connector> listConn = new List<Connector>() { connA, connC, connB };
                // This overload sizes each fitting connector directly from its duct and moves the
                // fitting onto the first duct's axis, rather than setting the named H, W and
                // Height parameters.
                ModifySizeAndConnect(listConn, fiTee);
                subTransaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            finally
            {
                if (subTransaction != null)
                {
                    var status = subTransaction.GetStatus();
                    if (status != TransactionStatus.Committed)
                        subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// Y型三通尺寸连接
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="xyzs"></param>
        /// <param name="listName"></param>
        /// <param name="connMsg"></param>
        /// <returns></returns>
        public bool IsConnecteddByYShapeTee(IList<Duct> ducts, IList<XYZ> xyzs, List<string> listName, ref string connMsg)
        {
            SubTransaction subTransaction = null;
            Document doc = null;
            try
            {
                // The Y-shaped checks reject a main duct that equals either branch but allow the
                // two branches to be one element, which is the case split below.
                if (!IsEnoughDucts_YShapeTee(ducts, xyzs, ref doc, ref connMsg)) //检查是否符合烟筒三通参数要求
                {
                    return false;
                }
                //作图线方法：
                //PL-1-4-2、PL-12-二通-版本2
                //PL-1记录用于判定管件与各方向管段对齐方式的值
                List<Alignments> listAlignment;
                IList<Duct> listDuct = ducts;
                //如果左右两个管段重合则需要检查其值，再通过FFY做一条线分为两段
                if (ducts[1].UniqueId == ducts[2].UniqueId)
                {
                    listAlignment = DetermineDuctsAlignment_YShapeTee(ducts, ref connMsg);
                    listDuct = GetSeparateBottomDuctAndTopDuct(ducts, doc, xyzs, ref connMsg);
                    if (listDuct == null)
                    {
                        return false;
                    }
                }
                else
                {
                    // The unsplit Y case measures the second branch against the first one in the
                    // direction opposite to connA's X basis, not against the main duct.
                    listAlignment = DetermineDuctsAlignment2(listDuct, ref connMsg);
                }
                if (listAlignment.Count != 2)
                {
                    connMsg = "没有找到对齐方式";
                    return false;
                }
                //获取分割后的三根管段
                HYPiping<Duct> ductA = new HYPiping<Duct>(listDuct[0]);
                HYPiping<Duct> ductB = new HYPiping<Duct>(listDuct[1]);
                HYPiping<Duct> ductC = new HYPiping<Duct>(listDuct[2]);
                //计算三通的接口方向
                Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);
                Connector connB = ductC.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connC = ductB.GetCloseConnector(ductA.StartConnector.Origin);
                if (connA.IsConnected || connC.IsConnected || connB.IsConnected)
                {
                    HYMessageBox.Show("与管段的连接暂只支持干管为独立管段！");
                    return false;
                }
                //根据对齐方式分九种
                NineAlignments nineAlignments = GetNineAlignments(listAlignment);
                //根据对齐方式及统筹顺序获取族名称
                string fittingName = GetFittingNameByAlignment(listName, nineAlignments);
                //放置风管管件
                FamilyInstance fiTee = PlaceFitting(doc, listDuct, fittingName, false, ref connMsg);
                if (fiTee == null)
                {
                    connMsg = "没有三通配件";
                    return false;
                }
                //旋转元素
                RotateElementToAlignAllDucts(fiTee, connA, connC, connB, doc);
                //修改大小及连接
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                List<Connector> listConn = new List<Connector>() { connA, connC, connB };
                ModifySizeAndConnect(listConn, fiTee);
                subTransaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            finally
            {
                if (subTransaction != null)
                {
                    var status = subTransaction.GetStatus();
                    if (status != TransactionStatus.Committed)
                        subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// 四通尺寸连接
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="xyzs"></param>
        /// <param name="listName"></param>
        /// <param name="connMsg"></param>
        /// <returns></returns>
        public bool IsConnecteddByCross(IList<Duct> ducts, IList<XYZ> xyzs, List<string> listName, ref string connMsg)
        {
            SubTransaction subTransaction = null;
            Document doc = null;
            try
            {
                // A cross needs four ducts and four click points; the main duct may repeat at
                // indices 0 and 1 and the second run at indices 2 and 3.
                if (!IsEnoughDucts_Cross(ducts, xyzs, ref doc, ref connMsg)) //检查是否符合四通参数要求
                {
                    return false;
                }
                //作图线方法：
                //PL-1-4-2、PL-12-二通-版本2
                //PL-1记录用于判定管件与各方向管段对齐方式的值
                List<Alignments> listAlignment;
                IList<Duct> listDuct = ducts;
                //如果左右两个管段重合则需要检查其值，再通过FFY做一条线分为两段
                if (ducts[0].UniqueId == ducts[1].UniqueId || ducts[2].UniqueId == ducts[3].UniqueId)
                {
                    listAlignment = DetermineDuctsAlignment3(ducts, ref connMsg);
                    listDuct = GetSeparateLeftDuctTopDuctAndLeftDuctBottomDuct(ducts, doc, xyzs, ref connMsg);
                    if (listDuct == null)
                    {
                        return false;
                    }
                }
                else
                {
                    listAlignment = DetermineDuctsAlignment4(listDuct, ref connMsg);
                }
                if (listAlignment.Count != 2)
                {
                    connMsg = "没有找到对齐方式";
                    return false;
                }
                //获取分割后的四根管段
                HYPiping<Duct> ductA = new HYPiping<Duct>(listDuct[0]);
                HYPiping<Duct> ductB = new HYPiping<Duct>(listDuct[1]);
                HYPiping<Duct> ductC = new HYPiping<Duct>(listDuct[2]);
                // The fourth duct's end is taken toward the start of ductA, like connB and connC,
                // and is joined only in the sizing step.
                HYPiping<Duct> ductD = new HYPiping<Duct>(listDuct[3]);
                //计算四通的接口方向
                Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);
                Connector connB = ductC.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connC = ductB.GetCloseConnector(ductA.StartConnector.Origin);
                Connector connD = ductD.GetCloseConnector(ductA.StartConnector.Origin);
                if (connA.IsConnected || connC.IsConnected || connB.IsConnected || connD.IsConnected)
                {
                    HYMessageBox.Show("与管段的连接暂只支持干管为独立管段！");
                    return false;
                }
                //根据对齐方式分九种
                NineAlignments nineAlignments = GetNineAlignments(listAlignment);
                //根据对齐方式及统筹顺序获取族名称
                string fittingName = GetFittingNameByAlignment(listName, nineAlignments);
                //放置风管管件
                FamilyInstance fiTee = PlaceFitting(doc, listDuct, fittingName, false, ref connMsg);
                if (fiTee == null)
                {
                    connMsg = "没有三通配件";
                    return false;
                }
                //旋转元素
                RotateElementToAlignAllDucts(fiTee, connA, connC, connB, doc);
                //修改大小及连接
                subTransaction = new SubTransaction(doc);
                subTransaction.Start();
                // ModifySizeAndConnect pairs each duct end with the fitting connector facing it,
                // so adding connD here is enough to join the fourth duct.
                List<Connector> listConn = new List<Connector>() { connA, connC, connB, connD };
                ModifySizeAndConnect(listConn, fiTee);
                subTransaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            finally
            {
                if (subTransaction != null)
                {
                    var status = subTransaction.GetStatus();
                    if (status != TransactionStatus.Committed)
                        subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// 修改三向的高宽
        /// </summary>
        /// <param name="listConn">三向接头集合</param>
        /// <param name="fi">三通</param>
        /// <param name="alignType">0代表相等风管下边缘对齐、1代表相等风管中心对齐、2代表相等风管上边缘对齐</param>
        /// <param name="isRotate">是否旋转尺寸</param>
        public void ModifyTeeSizeConnect(List<Connector> listConn, FamilyInstance fi, int alignType, bool isRotate = false)
        {
            //获取管件接口与风管接口的对应关系，按管件接口Id排序
            Dictionary<Connector, Connector> dicConn = GetTheSameBasisZConnector(fi, listConn);

            // The fitting family is expected to expose these nine named parameters; the branches
            // below write them from the duct sizes matched to connectors 1, 2 and 3.
            Parameter param_h = fi.GetParameter("H");
            Parameter param_w = fi.GetParameter("W");
            Parameter param_h1 = fi.GetParameter("H1");
            Parameter param_w1 = fi.GetParameter("W1");
            Parameter param_h2 = fi.GetParameter("H2");
            Parameter param_w2 = fi.GetParameter("W2");
            Parameter param_Height = fi.GetParameter("Height");
            Parameter param_Height1 = fi.GetParameter("Height1");
            Parameter param_Height2 = fi.GetParameter("Height2");
            // The main duct's size is read from the duct end paired with fitting connector 1.
            // Both need a match for connector Id 1, or reading Value fails and the whole
            // connection returns false.
            double mainWidth = dicConn.FirstOrDefault(o => o.Key.Id == 1).Value.Width;
            double mainHeight = dicConn.FirstOrDefault(o => o.Key.Id == 1).Value.Height;
            // These stay 0 when alignType is outside 0–2, since no branch assigns them in that
            // case.
            double height = 0;
            double height1 = 0;
            double height2 = 0;

            // Duct connectors in dicConn's order, so listValue[0] is the duct matched to the
            // fitting's lowest connector Id. The branch below holds when the family name contains
            // "正通" and the fitting's facing × hand axis is neither +Z nor −Z, meaning its local up
            // is not vertical.
            List<Connector> listValue = new List<Connector>(dicConn.Values);
            //只要是正三通的族不能用限制法
            if (fi.Symbol.Family.Name.Contains("正通") && 
                !fi.FacingOrientation.CrossProduct(fi.HandOrientation).IsAlmostEqualTo(XYZ.BasisZ, 0.001) && 
                !fi.FacingOrientation.CrossProduct(fi.HandOrientation).IsAlmostEqualTo(-XYZ.BasisZ, 0.001))
            {
                // H and W are written only when all three ends matched a fitting connector; with
                // fewer matches the listValue[1] and [2] reads below throw and the caller returns
                // false.
                if (dicConn.Count == 3)
                {
                    param_h.Set(listValue[0].Height);
                    param_w.Set(listValue[0].Width);
                }
                // Both Height and Height1 sit at half the width of connector 1's duct. For
                // example, a width of 0.8 ft gives height = height1 = 0.4.
                height = mainWidth / 2;
                height1 = mainWidth / 2;

                // alignType picks the branch height offset. With mainHeight = 0.5 and a branch
                // height of 0.3: 0 (bottom) gives 0.15, 1 (centre) gives 0.25, 2 (top) gives
                // 0.5 − 0.15 = 0.35. Any other value leaves height2 at 0.
                if (alignType == 0)
                {
                    height2 = listValue[1].Height / 2;
                }
                else if (alignType == 1)
                {
                    height2 = mainHeight / 2;
                }
                else if (alignType == 2)
                {
                    height2 = mainHeight - listValue[1].Height / 2;
                }

                param_Height.Set(height);
                param_Height1.Set(height1);
                param_Height2.Set(height2);
                param_h1.Set(listValue[1].Height);
                param_w1.Set(listValue[1].Width);

                // isRotate swaps which duct dimension goes into H2 and W2. A 0.4 × 0.25 branch
                // gives H2 = 0.4 and W2 = 0.25 when rotated, and the reverse when not.
                if (isRotate)
                {
                    param_h2.Set(listValue[2].Width);
                    param_w2.Set(listValue[2].Height);
                }
                else
                {
                    param_h2.Set(listValue[2].Height);
                    param_w2.Set(listValue[2].Width);
                }
            }
            else
            {
                // In this branch width and height go into the opposite parameters from the branch
                // above, so H takes the main duct's width and W its height.
                if (dicConn.Count == 3)
                {
                    param_h.Set(listValue[0].Width);
                    param_w.Set(listValue[0].Height);
                }

                // Offsets are measured along mainHeight. For example, with mainHeight = 0.5 and
                // branch heights 0.3 and 0.2, alignType 0 gives height = 0.35 and height1 = 0.4,
                // and alignType 2 gives height = 0.15 and height1 = 0.1. height2 is always half of
                // mainWidth.
                if (alignType == 0)
                {
                    height = mainHeight - listValue[1].Height / 2;
                    height1 = mainHeight - listValue[2].Height / 2;
                    height2 = mainWidth / 2;
                }
                else if (alignType == 1)
                {
                    height = mainHeight / 2;
                    height1 = mainHeight / 2;
                    height2 = mainWidth / 2;
                }
                else if (alignType == 2)
                {
                    height = listValue[1].Height / 2;
                    height1 = listValue[2].Height / 2;
                    height2 = mainWidth / 2;
                }
                param_Height.Set(height);
                param_Height1.Set(height1);
                param_Height2.Set(height2);
                param_h1.Set(listValue[1].Width);
                param_w1.Set(listValue[1].Height);

                // As above, isRotate swaps the second branch's dimensions, here against this
                // branch's default of width into H2.
                if (isRotate)
                {
                    param_h2.Set(listValue[2].Height);
                    param_w2.Set(listValue[2].Width);
                }
                else
                {
                    param_h2.Set(listValue[2].Width);
                    param_w2.Set(listValue[2].Height);
                }
            }
            // Sets the fitting's offset from the Z of the duct end paired with connector 1; it
            // must follow sizing so that Regenerate sees both changes together.
            SetFittingParaOffset(dicConn, ref fi);
            // Regenerating updates the fitting's connector origins and directions to the new
            // sizes, which the pairing test and origin copy below read.
            fi.Document.Regenerate();
            //连接三通的三拐
            foreach (KeyValuePair<Connector, Connector> item in dicConn)
            {
                Connector key = item.Key;
                Connector value = item.Value;
                // Only pairs whose directions are exactly opposite are joined; a pair that drifted
                // during sizing is skipped and stays unconnected without an error.
                if (value.CoordinateSystem.BasisZ.IsAlmostEqualTo(-key.CoordinateSystem.BasisZ))
                {
                    // The duct end is moved onto the fitting connector before ConnectTo, so the
                    // duct stretches or shrinks to close any gap left after sizing.
                    value.Origin = key.Origin;
                    key.ConnectTo(value);
                }
            }
        }
        /// <summary>
        /// 获取管件与风管方向相对的接口
        /// </summary>
        /// <param name="fi"></param>
        /// <param name="listConn"></param>
        /// <returns></returns>
        private Dictionary<Connector, Connector> GetTheSameBasisZConnector(FamilyInstance fi, List<Connector> listConn)
        {
            // Maps fitting connector to duct connector. A duct end matches a fitting connector
            // that points straight back at it, that is, one whose Z axis equals the duct end's Z
            // reversed.
            Dictionary<Connector, Connector> dicRet = new Dictionary<Connector, Connector>(); //返回管件和风管重合接口
            if (fi != null)
            {
                ConnectorSet conns = fi.MEPModel.ConnectorManager.Connectors;
                foreach (Connector item in listConn)
                {
                    XYZ val = -item.CoordinateSystem.BasisZ;
                    foreach (Connector conn in conns)
                    {
                        // Every fitting connector facing a duct end is added. If one fitting
                        // connector faces two duct ends, the second Add throws ArgumentException,
                        // and the entry point then returns false.
                        if (conn != null && conn.CoordinateSystem.BasisZ.IsAlmostEqualTo(val))
                        {
                            dicRet.Add(conn, item);
                        }
                    }
                }
            }
            // Reordered by fitting connector Id, so lookups such as Id == 1 and the index-based
            // reads in ModifyTeeSizeConnect refer to fixed connectors of the family.
            dicRet = dicRet.OrderBy(o => o.Key.Id).ToDictionary(k => k.Key, v => v.Value);
            return dicRet;
        }
        /// <summary>
        /// 根据要连接管道的位置设置三通相对标高的偏移参数
        /// </summary>
        /// <param name="dicConn"></param>
        /// <param name="fi"></param>
        /// <returns></returns>
        public static void SetFittingParaOffset(Dictionary<Connector, Connector> dicConn, ref FamilyInstance fi)
        {
            //获取第一个管件接口对应的风管接口点
            XYZ leftTopPoint = dicConn.FirstOrDefault(o => o.Key.Id == 1).Value.Origin;
            // A built-in parameter selected by numeric value; when the instance lacks it, nothing
            // is set and the fitting keeps its placed height.
            Parameter para = fi.GetParameter((BuiltInParameter)(-1001364));
            // Reads another built-in parameter as an element id and treats the element as a Level;
            // its elevation is the base for the offset.
            double elevation = (fi.Document.GetElement(fi.GetParameter((BuiltInParameter)(-1002062))
                .AsElementId()) as Level).Elevation;
            if (para != null)
            {
                // The offset is measured from that level. A duct end at Z = 12.5 ft on a level at
                // 10 ft gives 2.5 ft.
                para.Set(leftTopPoint.Z - elevation);
            }
        }

        /// <summary>
        /// 放置管件，必要时做镜像
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ducts"></param>
        /// <param name="fittingName"></param>
        /// <param name="isMirror"></param>
        /// <param name="connMsg"></param>
        /// <returns></returns>
        private FamilyInstance PlaceFitting(Document doc, IList<Duct> ducts, string fittingName, bool isMirror, ref string connMsg)
        {
            // Used by every five-argument call. It always looks the type up by name, loading the
            // family file if needed, and creates the instance without a level.
            string msg = "";
            //载入族
            FamilySymbol fs = GetFamilySymbol(fittingName, doc, ref msg);
            if (fs == null)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    connMsg = msg; return null;
                }
                else
                {
                    connMsg = "没有此三通管件在项目中且没有族库里存在该族类型！";
                    return null;
                }
            }

            // The fitting is inserted at ductA's end nearest ductC, the same point used as connA
            // by the callers, so later rotation turns it about the main duct's end.
            HYPiping<Duct> hypA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> hypC = new HYPiping<Duct>(ducts[2]);
            Connector connA = hypA.GetCloseConnector(hypC.StartConnector.Origin);
            SubTransaction tran = new SubTransaction(doc);
            tran.Start();
            // The type is activated before NewFamilyInstance, since placing an instance of an
            // inactive family type is not allowed.
            WelviVio.Revit.UnifiedModified.ActivateFamilySymbol(fs);
            FamilyInstance fi = doc.Create.NewFamilyInstance(connA.Origin, fs, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            // Regenerating before mirroring gives GetMirrorTee connector positions for the newly
            // placed instance.
            doc.Regenerate();
            if (isMirror)
            {
                //镜像方法
                fi = GetMirrorTee(fi);
            }
            tran.Commit();

            return fi;
        }
        /// <summary>
        /// 放置管件（可直接使用风管类型的布管系统配置族），必要时做镜像
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ducts"></param>
        /// <param name="fittingName"></param>
        /// <param name="isMirror"></param>
        ///<param name="isDefault">是否直接使用风管族类型</param>
        /// <returns></returns>
        private FamilyInstance PlaceFitting(Document doc, IList<Duct> ducts, string fittingName, bool isMirror, ref string connMsg, bool isDefault = false, bool isUseDuctTool = false)
        {
            string msg = "";
            FamilySymbol fs = null;
            FamilyInstance fi = null;
            // By default the type comes from the family file by name; with isDefault it is read
            // from the first duct's type instead, and fittingName is not used.
            if (!isDefault)
            {
                //载入族
                fs = GetFamilySymbol(fittingName, doc, ref msg);
            }
            else
            {
                if (!isUseDuctTool)
                {
                    // Takes rule 0 of the Junctions group (or of the Crosses group when
                    // isUseDuctTool is set) in the first duct's routing preferences; a part that
                    // is not a FamilySymbol gives the error just below.
                    fs = doc.GetElementById(ducts[0].DuctType.RoutingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Junctions, 0)
                    .MEPPartId) as FamilySymbol;
                }
                else
                {
                    fs = doc.GetElementById(ducts[0].DuctType.RoutingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Crosses, 0)
                    .MEPPartId) as FamilySymbol;
                }
                if (fs == null)
                {
                    connMsg = "风管附件族类型出错";
                    return fi;
                }
            }
            // Reached only by name lookup; an empty msg means GetFamilySymbol found no type
            // without giving a reason, as when LoadFamily produced no family.
            if (fs == null)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    connMsg = msg; return null;
                }
                else
                {
                    connMsg = "没有此三通管件在项目中且没有族库里存在该族类型！";
                    return null;
                }
            }

            //创建HYPiping
            HYPiping<Duct> hypA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> hypC = new HYPiping<Duct>(ducts[2]);
            Connector connA = hypA.GetCloseConnector(hypC.StartConnector.Origin);
            SubTransaction tran = new SubTransaction(doc); //new the SubTransaction Class
            tran.Start(); //when start the SubTransaction, also document start the transaction
            WelviVio.Revit.UnifiedModified.ActivateFamilySymbol(fs);
            // The level nearest the insertion point, starting from the active view's level,
            // becomes the instance's host level.
            Level level = HYRevitTools.GetLevelClose(doc.ActiveView.GenLevel, connA.Origin, doc);
            fi = doc.Create.NewFamilyInstance(connA.Origin, fs, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            doc.Regenerate();
            if (isMirror)
            {
                //镜像方法
                fi = GetMirrorTee(fi);
            }
            tran.Commit();

            return fi;
        }
        /// <summary>
        /// 判断是否一个方向是三向都是垂直的，如果是返回true，
        /// 仅限于竖直方向的对齐方式！！！
        /// </summary>
        /// <param name="ducts">三个风管集合</param>
        /// <param name="nineAlignments">九种对齐方式</param>
        /// <returns></returns>
        private bool JudgeAlignByThreeDucts(IList<Duct> ducts, NineAlignments nineAlignments)
        {
            // Takes the same pair of ends the callers use: ductA's end toward ductC and ductC's
            // end toward ductA.
            HYPiping<Duct> sDuct = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> otherDuct = new HYPiping<Duct>(ducts[2]);
            Connector conn1 = sDuct.GetCloseConnector(otherDuct.StartConnector.Origin);
            Connector conn2 = otherDuct.GetCloseConnector(sDuct.StartConnector.Origin);
            // True when ductC's end points along ductA end's X axis. This is the condition the
            // callers treat as needing a mirrored tee.
            return conn2.CoordinateSystem.BasisZ.IsAlmostEqualTo(conn1.CoordinateSystem.BasisX);
        }
        /// <summary>
        /// 根据对齐方式及统筹顺序获取族名称
        /// </summary>
        /// <param name="listName">族名称集合</param>
        /// <param name="nineAlignments">对齐方式</param>
        /// <returns></returns>
        private string GetFittingNameByAlignment(List<string> listName, NineAlignments nineAlignments)
        {
            string fittingName = ""; //烟筒三通名称
            // listName order is TopLeft, TopRight, TopMiddle, BottomLeft, BottomRight,
            // BottomMiddle, MiddleLeft, MiddleRight, MiddleMiddle. A list shorter than the chosen
            // index throws, and None leaves the name empty.
            switch (nineAlignments)
            {
                case NineAlignments.TopLeft:
                    fittingName = listName[0];
                    break;
                case NineAlignments.TopRight:
                    fittingName = listName[1];
                    break;
                case NineAlignments.TopMiddle:
                    fittingName = listName[2];
                    break;
                case NineAlignments.BottomLeft:
                    fittingName = listName[3];
                    break;
                case NineAlignments.BottomRight:
                    fittingName = listName[4];
                    break;
                case NineAlignments.BottomMiddle:
                    fittingName = listName[5];
                    break;
                case NineAlignments.MiddleLeft:
                    fittingName = listName[6];
                    break;
                case NineAlignments.MiddleRight:
                    fittingName = listName[7];
                    break;
                case NineAlignments.MiddleMiddle:
                    fittingName = listName[8];
                    break;
                default:
                    break;
            }
            return fittingName;
        }
        /// <summary>
        /// 修改管件各接口尺寸并连接
        /// </summary>
        /// <param name="listConn">风管接口集合</param>
        /// <param name="fi">管件</param>
        public void ModifySizeAndConnect(List<Connector> listConn, FamilyInstance fi)
        {
            // Counts the ends processed so that only the first duct in listConn moves the fitting;
            // later ducts are sized and connected where the fitting already sits.
            int count = 0;
            foreach (Connector conn in listConn)
            {
                // The fitting connector must point opposite to the duct end. If none does, the
                // null result makes the next line throw and the entry point rolls back and returns
                // false.
                Connector fittingConn = GetConnectorByTheSameVector(fi, -conn.CoordinateSystem.BasisZ);
                fittingConn.Width = conn.Width;
                fittingConn.Height = conn.Height;
                if (count == 0)
                {
                    //第一根风管对齐：把管件移动到风管轴线上
                    XYZ movePoint = new HYLine(Line.CreateUnbound(conn.Origin, conn.CoordinateSystem.BasisZ)).GetProject(fittingConn.Origin) - fittingConn.Origin;
                    // The offset is the fitting connector's projection onto the first duct's
                    // unbounded axis, minus its position. A connector 0.1 ft off the axis moves
                    // the whole fitting 0.1 ft back onto it.
                    ElementTransformUtils.MoveElement(fi.Document, fi.Id, movePoint);
                    count++;
                }
                // Connects without moving the duct end, so later ducts rely on rotation and the
                // first move having already put their fitting connectors on their axes.
                conn.ConnectTo(fittingConn);
            }
        }
        /// <summary>
        /// 获取管件上与指定方向相同的接口
        /// </summary>
        /// <param name="fi">管件</param>
        /// <param name="vector">方向</param>
        /// <returns></returns>
        public Connector GetConnectorByTheSameVector(FamilyInstance fi, XYZ vector)
        {
            // Scans every connector and keeps overwriting result, so when several match the
            // direction the last one in iteration order wins; no match returns null.
            ConnectorSetIterator iterator = null;
            Connector result = null;
            if (fi != null)
            {
                iterator = fi.MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (iterator.MoveNext())
                {
                    Connector conn = iterator.Current as Connector;
                    if (conn != null && conn.CoordinateSystem.BasisZ.IsAlmostEqualTo(vector))
                    {
                        result = conn;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 检查用户选择的元素是否符合烟筒三通
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool IsEnoughDucts(IList<Duct> ducts, IList<XYZ> xyzs, ref Document doc, ref string msg)
        {
            // A tee needs exactly three ducts and three click points, one click per duct, since
            // HYPiping is built from each duct with its click point.
            if (ducts.Count != 3 || xyzs.Count != 3)
            {
                msg = "选择的元素数量不符合三通";
                return false; //选择的风管数量出错
            }
            doc = ducts[0].Document;
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0], xyzs[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1], xyzs[1]);
            HYPiping<Duct> ductC = new HYPiping<Duct>(ducts[2], xyzs[2]);
            // Only all three being one element, main equal to second branch, or the two branches
            // equal are rejected; main equal to first branch passes, and the callers split that
            // case.
            if (ductA.Piping.Id.Equals(ductB.Piping.Id) && ductA.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能选择同一段风管";
                return false; //选择的风管是同一段
            }
            if (ductA.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能同时选择干管的左右两段";
                return false;
            }
            if (ductB.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能同时选择两段支管";
                return false;
            }
            // ductA must pass IsVertical against the second branch and IsParallel against the
            // first branch, in that order, or the check fails with the matching message.
            if (!ductA.IsVertical(ducts[2]))
            {
                msg = "必须点击干管的左右两段！";
                return false;
            }
            if (!ductA.IsParallel(ducts[1]))
            {
                msg = "必须点击与干管左右两段的平行排水管段！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查用户选择的元素是否符合复线Y型三通，
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool IsEnoughDucts_YShapeTee(IList<Duct> ducts, IList<XYZ> xyzs, ref Document doc, ref string msg)
        {
            // Same count rule as the plain tee, but the repeat rules differ: here main equal to
            // first branch is rejected and the two branches may be one element.
            if (ducts.Count != 3 || xyzs.Count != 3)
            {
                msg = "选择的元素数量不符合三通";
                return false; //选择的风管数量出错
            }
            doc = ducts[0].Document;
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0], xyzs[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1], xyzs[1]);
            HYPiping<Duct> ductC = new HYPiping<Duct>(ducts[2], xyzs[2]);
            if (ductA.Piping.Id.Equals(ductB.Piping.Id) && ductA.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能选择同一段风管";
                return false; //选择的风管是同一段
            }
            if (ductA.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能同时选择干管的左右两段";
                return false;
            }
            // Both branches must pass the IsVertical check against the main duct, unlike the plain
            // tee, which requires the first branch to be parallel.
            if (ductA.Piping.Id.Equals(ductB.Piping.Id))
            {
                msg = "不能同时选择干管的上面段和第一段支管";
                return false;
            }
            if (!ductA.IsVertical(ducts[2]))
            {
                msg = "必须点击干管的左右两段！";
                return false;
            }
            if (!ductA.IsVertical(ducts[1]))
            {
                msg = "必须点击干管的上面两段！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查用户选择的元素是否符合四通
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool IsEnoughDucts_Cross(IList<Duct> ducts, IList<XYZ> xyzs, ref Document doc, ref string msg)
        {
            // A cross needs four ducts and four click points; the count message reuses the tee
            // wording.
            if (ducts.Count != 4 || xyzs.Count != 4)
            {
                msg = "选择的元素数量不符合三通";
                return false; //选择的风管数量出错
            }
            doc = ducts[0].Document;
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0], xyzs[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1], xyzs[1]);
            HYPiping<Duct> ductC = new HYPiping<Duct>(ducts[2], xyzs[2]);
            HYPiping<Duct> ductD = new HYPiping<Duct>(ducts[3], xyzs[3]);
            // Rejects any pairing of index 0 or 1 with index 2 or 3, leaving 0 = 1 and 2 = 3 as
            // the only allowed repeats, which the cross caller then splits.
            if (ductA.Piping.Id.Equals(ductB.Piping.Id) && ductA.Piping.Id.Equals(ductC.Piping.Id) && ductA.Piping.Id.Equals(ductD.Piping.Id))
            {
                msg = "不能选择同一段风管";
                return false; //选择的风管是同一段
            }
            if (ductA.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能同时选择干管的左右两段";
                return false;
            }
            if (ductA.Piping.Id.Equals(ductD.Piping.Id))
            {
                msg = "不能同时选择第一段支管的左右两段";
                return false;
            }
            if (ductB.Piping.Id.Equals(ductC.Piping.Id))
            {
                msg = "不能同时选择两段支管";
                return false;
            }
            if (ductB.Piping.Id.Equals(ductD.Piping.Id))
            {
                msg = "不能同时选择第二段支管的左右两段";
                return false;
            }
            if (!ductA.IsVertical(ducts[2]))
            {
                msg = "必须点击干管的左右两段！";
                return false;
            }
            if (!ductA.IsVertical(ducts[3]))
            {
                msg = "必须点击第一段支管的左右两段！";
                return false;
            }
            if (!ductA.IsParallel(ducts[1]))
            {
                msg = "必须点击与干管左右两段的平行排水管段！";
                return false;
            }
            if (!ductC.IsParallel(ducts[3]))
            {
                msg = "必须点击与第一段支管左右两段的平行排水管段！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 拆分右边风管和下面风管
        /// </summary>
        /// <param name="ducts">风管集合</param>
        /// <param name="doc">文档</param>
        /// <param name="xyzs">点击的点集合</param>
        /// <param name="msg">异常信息</param>
        /// <returns></returns>
        private IList<Duct> GetSeparateRightDuctAndBottomDuct(IList<Duct> ducts, Document doc,
            IList<XYZ> xyzs, ref string msg)
        {
            // Splits the main duct where the second branch's line crosses it, ordering the pieces
            // by the main duct's click point.
            IList<Duct> newDuctList = GetSeparteLeftTopBottomDuct(ducts[0], ducts[2], xyzs[0], doc, ref msg);
            if (newDuctList == null)
            {
                return null;
            }
            List<Duct> listDuct = new List<Duct>();
            listDuct.Add(newDuctList[0]);
            listDuct.Add(newDuctList[1]);
            listDuct.Add(ducts[2]);
            return listDuct;
        }
        /// <summary>
        /// 拆分上边风管和下面风管
        /// </summary>
        /// <param name="ducts">风管集合</param>
        /// <param name="doc">文档</param>
        /// <param name="xyzs">点击的点集合</param>
        /// <param name="msg">异常信息</param>
        /// <returns></returns>
        private IList<Duct> GetSeparateBottomDuctAndTopDuct(IList<Duct> ducts, Document doc,
            IList<XYZ> xyzs, ref string msg)
        {
            // Splits ducts[2] where the main duct's line crosses it and orders the pieces by the
            // second click point, which belongs to the first branch.
            IList<Duct> newDuctList = GetSeparteLeftTopBottomDuct(ducts[2], ducts[0], xyzs[1], doc, ref msg);
            if (newDuctList == null)
            {
                return null;
            }
            List<Duct> listDuct = new List<Duct>();
            listDuct.Add(ducts[0]);
            listDuct.Add(newDuctList[0]);
            listDuct.Add(newDuctList[1]);
            return listDuct;
        }
        /// <summary>
        /// 拆分左边上边风管下边风管
        /// </summary>
        /// <param name="ducts">风管集合</param>
        /// <param name="doc">文档</param>
        /// <param name="xyzs">点击的点集合</param>
        /// <param name="msg">异常信息</param>
        /// <returns></returns>
        private IList<Duct> GetSeparateLeftDuctTopDuctAndLeftDuctBottomDuct(IList<Duct> ducts, Document doc,
            IList<XYZ> xyzs, ref string msg)
        {
            // When both pairs repeat, the first run is split by ducts[3], and then ducts[3] is
            // split by the first piece of that first split.
            if (ducts[0].UniqueId == ducts[1].UniqueId && ducts[2].UniqueId == ducts[3].UniqueId)
            {
                IList<Duct> ducts1 = GetSeparteLeftTopBottomDuct(ducts[0], ducts[3], xyzs[0], doc, ref msg);
                if (ducts1 == null)
                {
                    return null;
                }
                // The second split reuses ducts[3]; this relies on the ducts list still holding
                // that element after the first split.
                IList<Duct> ducts2 = GetSeparteLeftTopBottomDuct(ducts[3], ducts1[0], xyzs[2], doc, ref msg);
                if (ducts2 == null)
                {
                    return null;
                }
                List<Duct> listDuct = new List<Duct>();
                listDuct.Add(ducts1[0]);
                listDuct.Add(ducts1[1]);
                listDuct.Add(ducts2[0]);
                listDuct.Add(ducts2[1]);
                return listDuct;
            }
            else if (ducts[0].UniqueId == ducts[1].UniqueId && ducts[2].UniqueId != ducts[3].UniqueId)
            {
                IList<Duct> ducts1 = GetSeparteLeftTopBottomDuct(ducts[0], ducts[3], xyzs[0], doc, ref msg);
                if (ducts1 == null)
                {
                    return null;
                }
                List<Duct> listDuct = new List<Duct>();
                listDuct.Add(ducts1[0]);
                listDuct.Add(ducts1[1]);
                listDuct.Add(ducts[2]);
                listDuct.Add(ducts[3]);
                return listDuct;
            }
            else if (ducts[0].UniqueId != ducts[1].UniqueId && ducts[2].UniqueId == ducts[3].UniqueId)
            {
                IList<Duct> ducts2 = GetSeparteLeftTopBottomDuct(ducts[3], ducts[0], xyzs[2], doc, ref msg);
                if (ducts2 == null)
                {
                    return null;
                }
                List<Duct> listDuct = new List<Duct>();
                listDuct.Add(ducts[0]);
                listDuct.Add(ducts[1]);
                listDuct.Add(ducts2[0]);
                listDuct.Add(ducts2[1]);
                return listDuct;
            }
            // Reached when neither pair repeats, a case the cross caller never sends here since it
            // only splits when a pair repeats.
            return null;
        }
        /// <summary>
        /// 获取一个垂直合并度管段拆分成左右或上下两根管段
        /// </summary>
        /// <param name="duct1">被拆分的垂直管段</param>
        /// <param name="duct2">作为划分线的管段</param>
        /// <param name="xyz">duct1点击的点</param>
        /// <param name="doc">项目文档</param>
        /// <param name="msg">异常信息</param>
        /// <returns></returns>
        private IList<Duct> GetSeparteLeftTopBottomDuct(Duct duct1, Duct duct2, XYZ xyz, Document doc, ref string msg)
        {
            // duct1 is the element cut, and duct2 only supplies the cutting line between its two
            // end connectors.
            HYPiping<Duct> ductLine1 = new HYPiping<Duct>(duct1);
            HYPiping<Duct> ductB = new HYPiping<Duct>(duct2);
            XYZ point = HYRevitTools.GetDLineP(ductB.StartConnector.Origin, ductB.EndConnector.Origin,
                ductLine1.StartConnector.Origin, ductLine1.EndConnector.Origin);
            // A null point means the two duct lines give no intersection, so nothing is split and
            // the caller stops with this message.
            if (point == null)
            {
                msg = "没有找到交点";
                return null;
            }
            HYRotateFamilyInstance connectorHelper = new HYRotateFamilyInstance();
            // Splitting returns two pieces, each of which is then passed through MovePiping before
            // the pieces are ordered.
            IList<Duct> ducts = ductLine1.Separate(point);
                    connectorHelper.MovePiping(ducts[0]); //移动骨架线段位置
                    connectorHelper.MovePiping(ducts[1]);
            // The piece nearer the click comes first, so index 0 of the result is always the side
            // the user pointed at.
            return GetCorrectDuctsList(ducts, xyz);
        }
        /// <summary>
        /// 允许有相同或不相同的风管两拆分（只计算接口方向）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private List<Alignments> DetermineDuctsAlignment(IList<Duct> ducts, ref string msg)
        {
            // The reference direction is ductA's end facing the first branch; both vertical
            // comparisons use it, so alignment is judged across the main duct's end direction.
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1]);
            Connector connA = ductA.GetCloseConnector(ductB.StartConnector.Origin);

            //竖直方向对齐（上下，0顶，1-中心，2-底），
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment1 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ,
                ducts[0], ducts[1]);
            List<Alignments> listZ1 = DetermineTwoDuctsAlignment1.GetVerticalAlignmentsByTwoDucts();
            if (listZ1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐"; //管段A与之前竖直干管的对齐分析
                return null;
            }
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment2 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ,
                ducts[0], ducts[2]);
            List<Alignments> listZ2 = DetermineTwoDuctsAlignment2.GetVerticalAlignmentsByTwoDucts();
            if (listZ2.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐"; //管段B与之前竖直干管的对齐分析
                return null;
            }
            // Both branches must share a vertical alignment with the main duct. For example, {Top,
            // VerticalMiddle} and {Top} give {Top}, while {Top} and {Bottom} give nothing and
            // fail.
            List<Alignments> listAlignmentZ = listZ1.Intersect(listZ2).ToList(); //获取交集
            if (listAlignmentZ.Count <= 0)
            {
                msg = "支管应与干管的居顶、对中、顶齐之一";
                return null; //支管A、B对齐方式的交集必须存在！
            }
            else if (listAlignmentZ.Count > 1)
            {
                // More than one shared alignment collapses to VerticalMiddle; {Top, Bottom,
                // VerticalMiddle} becomes {VerticalMiddle}.
                listAlignmentZ.Clear();
                listAlignmentZ.Add(Alignments.VerticalMiddle);
            }
            //水平方向对齐（左右，0右，1-中心，2-左），
            List<Alignments> listH1 = DetermineTwoDuctsAlignment1.GetHorizontalAlignmentsByTwoDucts();
            // Horizontal alignment comes only from the main duct against the first branch; the
            // second branch is not consulted horizontally.
            if (listH1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐"; //管段A与之前竖直干管的对齐分析
                return null;
            }
            if (listH1.Count > 1)
            {
                listH1.Clear();
                listH1.Add(Alignments.HorizontalMiddle);
            }
            // Appends the horizontal value after the vertical one, so index 0 is vertical and
            // index 1 horizontal, the order GetNineAlignments reads.
            listAlignmentZ = listAlignmentZ.Union(listH1).ToList();
            return listAlignmentZ;
        }
        /// <summary>
        /// 直管三拆分（只计算接口方向）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private List<Alignments> DetermineDuctsAlignment2(IList<Duct> ducts, ref string msg)
        {
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1]);
            Connector connA = ductA.GetCloseConnector(ductB.StartConnector.Origin);

            //竖直方向对齐（上下，0顶，1-中心，2-底），
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment1 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ, ducts[0], ducts[1]);
            List<Alignments> listZ1 = DetermineTwoDuctsAlignment1.GetVerticalAlignmentsByTwoDucts();
            if (listZ1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }

            // The second comparison is branch-to-branch and uses −X of connA as its reference, so
            // the first branch also sets the frame for the second.
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment2 = new DetermineTwoDuctsAlignment(-connA.CoordinateSystem.BasisX, ducts[1], ducts[2]);
            List<Alignments> listZ2 = DetermineTwoDuctsAlignment2.GetVerticalAlignmentsByTwoDucts();
            if (listZ2.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            List<Alignments> listAlignmentZ = listZ1.Intersect(listZ2).ToList(); //获取交集
            if (listAlignmentZ.Count <= 0)
            {
                msg = "支管应与干管的居顶、对中、顶齐之一";
                return null;
            }
            else if (listAlignmentZ.Count > 1)
            {
                listAlignmentZ.Clear();
                listAlignmentZ.Add(Alignments.VerticalMiddle);
            }
            //水平方向对齐（左右，0右，1-中心，2-左），
            List<Alignments> listH2 = DetermineTwoDuctsAlignment2.GetHorizontalAlignmentsByTwoDucts();
            // The horizontal result here is from the branch-to-branch comparison, not from the
            // main duct.
            if (listH2.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            if (listH2.Count > 1)
            {
                listH2.Clear();
                listH2.Add(Alignments.HorizontalMiddle);
            }
            listAlignmentZ = listAlignmentZ.Union(listH2).ToList();
            return listAlignmentZ;
        }
        /// <summary>
        /// 复线三通的Y型三通（只计算接口方向）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private List<Alignments> DetermineDuctsAlignment_YShapeTee(IList<Duct> ducts, ref string msg)
        {
            // Compares only the main duct with the second branch, because in the split case index
            // 1 is the same element as index 0 or 2.
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> ductC = new HYPiping<Duct>(ducts[2]);
            Connector connA = ductA.GetCloseConnector(ductC.StartConnector.Origin);

            //竖直方向对齐（上下，0顶，1-中心，2-底），
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment1 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ,
                ducts[0], ducts[2]);
            List<Alignments> listZ1 = DetermineTwoDuctsAlignment1.GetVerticalAlignmentsByTwoDucts();
            if (listZ1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            if (listZ1.Count > 1)
            {
                listZ1.Clear();
                listZ1.Add(Alignments.VerticalMiddle);
            }
            //水平方向对齐（左右，0右，1-中心，2-左），
            List<Alignments> listH1 = new List<Alignments>() { Alignments.HorizontalMiddle };
            // Horizontal is fixed to HorizontalMiddle, so a split selection always resolves to one
            // of the three Middle cases in its column.
            return listZ1.Union(listH1).ToList();
        }
        /// <summary>
        /// 拆分四通双线（只计算接口方向）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private List<Alignments> DetermineDuctsAlignment3(IList<Duct> ducts, ref string msg)
        {
            // Both pairs repeat: the left half is analysed like a Y tee with index 3 as the
            // branch, since 1 and 2 repeat 0 and 3.
            if (ducts[0].UniqueId == ducts[1].UniqueId && ducts[2].UniqueId == ducts[3].UniqueId)
            {
                List<Duct> duct = new List<Duct>() { ducts[0], ducts[1], ducts[3] }; //处理左边
                return DetermineDuctsAlignment_YShapeTee(duct, ref msg);
            }
            else if (ducts[0].UniqueId == ducts[1].UniqueId && ducts[2].UniqueId != ducts[3].UniqueId)
            {
                // Only the main run repeats, so the two distinct second-run ducts go to the
                // branch-to-branch analysis.
                List<Duct> duct = new List<Duct>() { ducts[0], ducts[2], ducts[3] };
                return DetermineDuctsAlignment2(duct, ref msg);
            }
            else if (ducts[0].UniqueId != ducts[1].UniqueId && ducts[2].UniqueId == ducts[3].UniqueId)
            {
                // Only the second run repeats, so index 3 stands in for it and the plain tee
                // analysis compares it with the main duct.
                List<Duct> duct = new List<Duct>() { ducts[0], ducts[1], ducts[3] };
                return DetermineDuctsAlignment(duct, ref msg);
            }
            // No repeated pair gives null, which the caller's Count check turns into an exception
            // and a false result.
            return null;
        }
        /// <summary>
        /// 四通的对齐方式判断（只计算接口方向）
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private List<Alignments> DetermineDuctsAlignment4(IList<Duct> ducts, ref string msg)
        {
            HYPiping<Duct> ductA = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> ductB = new HYPiping<Duct>(ducts[1]);
            Connector connA = ductA.GetCloseConnector(ductB.StartConnector.Origin);

            //竖直方向对齐（上下，0顶，1-中心，2-底），
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment1 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ,
                ducts[0], ducts[1]);
            List<Alignments> listZ1 = DetermineTwoDuctsAlignment1.GetVerticalAlignmentsByTwoDucts();
            if (listZ1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment2 = new DetermineTwoDuctsAlignment(connA.CoordinateSystem.BasisZ,
                ducts[0], ducts[2]);
            List<Alignments> listZ2 = DetermineTwoDuctsAlignment2.GetVerticalAlignmentsByTwoDucts();
            if (listZ2.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            // The vertical alignment must hold for main against each branch; a third comparison
            // between the two second-run ducts narrows it further below.
            List<Alignments> listAlignmentZ = listZ1.Intersect(listZ2).ToList(); //获取交集
            if (listAlignmentZ.Count <= 0)
            {
                msg = "支管应与干管的居顶、对中、顶齐之一";
                return null;
            }
            // The second-run pair is compared with −X of connA as reference, the same frame
            // DetermineDuctsAlignment2 uses for a branch pair.
            DetermineTwoDuctsAlignment DetermineTwoDuctsAlignment3 = new DetermineTwoDuctsAlignment(-connA.CoordinateSystem.BasisX,
                ducts[2], ducts[3]);
            List<Alignments> listZ3 = DetermineTwoDuctsAlignment3.GetVerticalAlignmentsByTwoDucts();
            if (listZ3.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            listAlignmentZ = listAlignmentZ.Intersect(listZ3).ToList(); //获取交集
            if (listAlignmentZ.Count <= 0)
            {
                msg = "支管应与干管的居顶、对中、顶齐之一";
                return null;
            }
            else if (listAlignmentZ.Count > 1)
            {
                listAlignmentZ.Clear();
                listAlignmentZ.Add(Alignments.VerticalMiddle);
            }
            //水平方向对齐（左右，0右，1-中心，2-左），
            List<Alignments> listH1 = DetermineTwoDuctsAlignment1.GetHorizontalAlignmentsByTwoDucts();
            if (listH1.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            List<Alignments> listH3 = DetermineTwoDuctsAlignment3.GetHorizontalAlignmentsByTwoDucts();
            if (listH3.Count <= 0)
            {
                msg = "仅支持正三通的竖直方向对齐";
                return null;
            }
            // Horizontal alignment must agree between the main-to-first-branch and second-run
            // comparisons; several shared values collapse to HorizontalMiddle.
            listH1 = listH1.Intersect(listH3).ToList(); //获取交集
            if (listH1.Count <= 0)
            {
                msg = "支管应与干管的居右、左右之一平行";
                return null;
            }
            else if (listH1.Count > 1)
            {
                listH1.Clear();
                listH1.Add(Alignments.HorizontalMiddle);
            }
            listAlignmentZ = listAlignmentZ.Union(listH1).ToList();
            return listAlignmentZ;
        }
        /// <summary>
        /// 获取对齐方式由两个对齐方式决定
        /// </summary>
        /// <param name="listAlignment"></param>
        /// <returns></returns>
        private NineAlignments GetNineAlignments(List<Alignments> listAlignment)
        {
            if (listAlignment.Count != 2)
            {
                return NineAlignments.None;
            }

            // Relies on the vertical-then-horizontal order produced by the Union calls; a list in
            // the other order falls through to None.
            Alignments z = listAlignment[0];
            Alignments h = listAlignment[1];
            if (z == Alignments.Top)
            {
                if (h == Alignments.Left)
                {
                    return NineAlignments.TopLeft;
                }
                else if (h == Alignments.Right)
                {
                    return NineAlignments.TopRight;
                }
                else if (h == Alignments.HorizontalMiddle)
                {
                    return NineAlignments.TopMiddle;
                }
            }
            else if (z == Alignments.Bottom)
            {
                if (h == Alignments.Left)
                {
                    return NineAlignments.BottomLeft;
                }
                else if (h == Alignments.Right)
                {
                    return NineAlignments.BottomRight;
                }
                else if (h == Alignments.HorizontalMiddle)
                {
                    return NineAlignments.BottomMiddle;
                }
            }
            else if (z == Alignments.VerticalMiddle)
            {
                if (h == Alignments.Left)
                {
                    return NineAlignments.MiddleLeft;
                }
                else if (h == Alignments.Right)
                {
                    return NineAlignments.MiddleRight;
                }
                else if (h == Alignments.HorizontalMiddle)
                {
                    return NineAlignments.MiddleMiddle;
                }
            }
            // Reached when either value is not one the table expects, as with two vertical values
            // in the list.
            return NineAlignments.None;
        }
        /// <summary>
        /// 竖直方向对齐分析获取族名称及是否镜像
        /// </summary>
        /// <param name="ducts"></param>
        /// <param name="listName"></param>
        /// <param name="nineAlignments"></param>
        /// <param name="fittingName"></param>
        /// <returns></returns>
        private bool JudgeStraightAndMirror(IList<Duct> ducts, List<string> listName, NineAlignments nineAlignments, ref string fittingName)
        {
            HYPiping<Duct> sDuct = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> otherDuct = new HYPiping<Duct>(ducts[2]);
            Connector conn1 = sDuct.GetCloseConnector(otherDuct.StartConnector.Origin);
            Connector conn2 = otherDuct.GetCloseConnector(sDuct.StartConnector.Origin);
            // The same direction test as JudgeAlignByThreeDucts; here it also picks the family
            // name.
            bool isMirror = conn2.CoordinateSystem.BasisZ.IsAlmostEqualTo(conn1.CoordinateSystem.BasisX);
            switch (nineAlignments)
            {
                // When mirrored, the left and right names swap (0↔1, 3↔4, 6↔7) because mirroring
                // flips the side. TopLeft with mirroring uses listName[1] and returns true.
                case NineAlignments.TopLeft:
                    //往下则换成镜像
                    if (isMirror)
                    {
                        fittingName = listName[1];
                        return true;
                    }
                    fittingName = listName[0];
                    return false;
                case NineAlignments.TopRight:
                    if (isMirror)
                    {
                        fittingName = listName[0];
                        return true;
                    }
                    fittingName = listName[1];
                    return false;
                // Middle cases have no left/right partner, so the same name is used and only the
                // mirror flag changes.
                case NineAlignments.TopMiddle:
                    fittingName = listName[2];
                    return isMirror;
                case NineAlignments.BottomLeft:
                    if (isMirror)
                    {
                        fittingName = listName[4];
                        return true;
                    }
                    fittingName = listName[3];
                    return false;
                case NineAlignments.BottomRight:
                    if (isMirror)
                    {
                        fittingName = listName[3];
                        return true;
                    }
                    fittingName = listName[4];
                    return false;
                case NineAlignments.BottomMiddle:
                    fittingName = listName[5];
                    return isMirror;
                case NineAlignments.MiddleLeft:
                    if (isMirror)
                    {
                        fittingName = listName[7];
                        return true;
                    }
                    fittingName = listName[6];
                    return false;
                case NineAlignments.MiddleRight:
                    if (isMirror)
                    {
                        fittingName = listName[6];
                        return true;
                    }
                    fittingName = listName[7];
                    return false;
                case NineAlignments.MiddleMiddle:
                    fittingName = listName[8];
                    return isMirror;
                default:
                    return false;
            }
        }
        /// <summary>
        /// 三通管件的镜像方法
        /// </summary>
        /// <param name="teeFi"></param>
        /// <returns></returns>
        public FamilyInstance GetMirrorTee(FamilyInstance teeFi)
        {
            // Mirroring creates a new element rather than changing teeFi, so the method must find
            // that element and return it in place of the original.
            Document doc = teeFi.Document;
            HYSystemElementFilter filter = new HYSystemElementFilter(doc);
            HYRotateFamilyInstance connectorHelper = new HYRotateFamilyInstance();

            // The before-and-after lists of duct fittings are compared to find the new instance,
            // so they must be taken around the mirror and regenerate with no other fitting created
            // in between.
            IList<Element> hvacElementsBefore = filter.GetAllDuctFitting();
            //镜像
            Connector connMain = new ConnectHelper().GetTeeMainConnector(teeFi);
            // The mirror plane passes through the main connector's origin and is spanned by its Z
            // and Y axes, so the copy keeps the main end in place and flips the branch side.
            connectorHelper.MirrorFamilyInstance(teeFi, connMain.CoordinateSystem.BasisZ, connMain.CoordinateSystem.BasisY, connMain.Origin);
            doc.Regenerate();
            //比较新旧族的Id获取新族
            IList<Element> hvacElementsAfter = filter.GetAllDuctFitting();
            // The element in the after list but not the before list is taken as the mirrored copy;
            // the cast yields null if it is not a family instance.
            FamilyInstance newFi = filter.GetNewDuctFitting(hvacElementsBefore, hvacElementsAfter) as FamilyInstance;
            // The original is deleted, so callers must use the returned instance, as PlaceFitting
            // does by reassigning fi.
            doc.DeleteElement(teeFi);
            return newFi;
        }
        /// <summary>
        /// 根据基本向量旋转元素,待优化，个别情况下还是不准确
        /// </summary>
        /// <param name="connDuct">第三个风管连接口</param>
        /// <param name="ele">三通族</param>
        /// <param name="connTee">被旋转过的连接器</param>
        public void RotateElementByBaseVactor(Connector connDuct, Element ele, Connector connTee)
        {
            // The fitting connector must face opposite to the duct end, so the target direction is
            // the duct end's Z reversed.
            XYZ basisDuct = -connDuct.CoordinateSystem.BasisZ;
            XYZ basisOld = connTee.CoordinateSystem.BasisZ; //原先的方向
            // The rotation axis is perpendicular to both the current and target directions.
            XYZ axis = basisOld.CrossProduct(basisDuct).Normalize(); //获取垂直的轴向
            // Parallel or opposite directions give a zero cross product, so world Z is used
            // instead; for opposite directions this turns the fitting half a turn about Z.
            if (axis.IsAlmostEqualTo(XYZ.Zero))
            {
                axis = XYZ.BasisZ;
            }
            // The signed angle from the current to the target direction on the plane normal to the
            // axis, passed straight to RotateElement as the rotation angle.
            double fAngle = HYRevitTools.GetAngleOnPlaneTo(basisOld, basisDuct, axis); //当前平面向量转向所需要的角度
            //获取旋转轴向坐标点
            XYZ point = (ele.Location as LocationPoint).Point;
            //根据法向量创建直线
            Line axisLine = Line.CreateBound(point, point.Add(axis));
            //旋转主管并且重新获取连接口
            ElementTransformUtils.RotateElement(ele.Document, ele.Id, axisLine, fAngle);
            //重新设置三通的点（旋转后，三通位置会偏离支管的其余方向），弊端是对于水平或垂直方向的管会不准确
            new HYRotateFamilyInstance().MoveFamilyInstance(ele as FamilyInstance, XYZ.BasisY);

            // After rotating and moving, the out connector is looked up again by direction so its
            // updated origin is used below.
            connTee = new ConnectHelper().GetTeeOutConnector(ele as FamilyInstance, -basisDuct);
            //获取三通主管方向的空间向量及点坐标
            HYLine cLine = new HYLine(Line.CreateUnbound(connDuct.Origin, -basisDuct));
            //确定两个向量平行且在同一条直线上
            if (!cLine.IsPointOnLine(connTee.Origin))
            {
                //得到投影点的差值并根据差值移动三通
                XYZ movePoint = cLine.GetProject(connTee.Origin) - connTee.Origin;
                ElementTransformUtils.MoveElement(ele.Document, ele.Id, movePoint);
            }
        }
        /// <summary>
        /// 根据连通管的矢量进行旋转
        /// </summary>
        /// <param name="teeFi"></param>
        /// <param name="connA"></param>
        /// <param name="connB"></param>
        /// <param name="connC"></param>
        /// <param name="doc"></param>
        public void RotateElementToAlignAllDucts(FamilyInstance teeFi, Connector connA, Connector connB, Connector connC, Document doc)
        {
            //主方向对齐：
            ConnectHelper connectHelper = new ConnectHelper();
            // Main connector first, so the later side lookup sees the fitting already turned
            // toward the main duct.
            Connector connMain = connectHelper.GetTeeMainConnector(teeFi);
            RotateElementByBaseVactor(connA, teeFi, connMain); //connA，第三个风管连接口
                                                               //获取支管连接口
            Connector connSide = connectHelper.GetTeeOutConnector(teeFi, connC.CoordinateSystem.BasisZ);
            // No side connector matching that direction means rotating the main end alone did not
            // line up the branch, so the fitting is turned about the main axis as a second step.
            if (connSide == null)
            {
                connSide = RotateElementUseOtherBasis(teeFi, connC, connectHelper, connMain);
            }
            //校正三通的点，旋转后，三通位置会偏离支管的其他方向，弊端是对于水平或垂直方向的对齐不准确
            if (connSide != null)
            {
                //获取三通主管方向的空间向量及点坐标
                HYLine cLine = new HYLine(Line.CreateUnbound(connC.Origin, connC.CoordinateSystem.BasisZ));
                //确定两个向量平行且在同一条直线上
                if (!cLine.IsPointOnLine(connSide.Origin))
                {
                    //得到投影点的差值并根据差值移动三通
                    XYZ movePoint = cLine.GetProject(connSide.Origin) - connSide.Origin;
                    ElementTransformUtils.MoveElement(doc, teeFi.Id, movePoint);
                }
            }
        }
        /// <summary>
        /// 正三通的一个管为垂直状态，主管绕Z轴旋转之后无法对齐其他两个风管
        /// 使用另外一个风管作为主管进行旋转得到支管的连通口
        /// </summary>
        /// <param name="fi"></param>
        /// <param name="connBranch"></param>
        /// <param name="connectHelper"></param>
        /// <param name="connMain"></param>
        /// <returns></returns>
        private Connector RotateElementUseOtherBasis(FamilyInstance fi, Connector connBranch, ConnectHelper connectHelper, Connector connMain)
        {
            // Rotating about the main connector's own axis keeps the main end aligned while
            // turning the side outlet.
            XYZ axis = connMain.CoordinateSystem.BasisZ;
            Connector connSide = connectHelper.GetTeeSideConnector(fi, axis);
            //获取连接点
            XYZ sideDir = connSide.CoordinateSystem.BasisZ;
            XYZ branchDir = connBranch.CoordinateSystem.BasisZ * -1;
            // Angle from the side outlet to the reversed branch direction, measured about the main
            // axis.
            double angle = HYRevitTools.GetTwoVectorAngle(sideDir, branchDir, axis);
            HYRotateFamilyInstance rotateHelper = new HYRotateFamilyInstance();
            // RotateElem takes degrees, so the radian angle is converted: π/2 becomes 90.
            rotateHelper.RotateElem(fi, connMain.Origin, axis, angle * 180 / Math.PI);
            return connSide;
        }
        /// <summary>
        /// 获取族类型，项目中没有则从族库载入
        /// </summary>
        /// <param name="fsName"></param>
        /// <param name="doc"></param>
        /// <param name="loadMsg"></param>
        /// <returns></returns>
        public FamilySymbol GetFamilySymbol(string fsName, Document doc, ref string loadMsg)
        {
            FamilySymbol fs = null;
            // An empty name fails at once with a message, before any lookup or file access.
            if (string.IsNullOrEmpty(fsName))
            {
                loadMsg = "类型名称是空或unll！";
                return fs;
            }
            //先根据族类型名称获取族类型
            fs = HYRevitTools.GetFamilySymbol(fsName, doc);
            //如果没有则从文件夹载入
            if (fs == null)
            {
                // Family files are looked up at Product.FamilyLocation, then the version folder,
                // then "风口", then the name plus ".rfa".
                string strPath = Path.Combine(Product.FamilyLocation, RevitVersion.Version, "风口",
                    fsName + ".rfa");
                //存在该族文件夹中
                if (!File.Exists(strPath))
                {
                    loadMsg = "没有此三通管件在项目中且没有族库里存在该族类型！";
                    return fs;
                }
                //载入族
                SubTransaction tran = new SubTransaction(doc);
                tran.Start();
                Family family = null;
                // Loading runs in its own sub-transaction; Commit follows only after the symbol is
                // looked up again.
                doc.LoadFamily(strPath, out family);
                if (family == null)
                {
                    // The load is rolled back and null returned with loadMsg untouched, so
                    // PlaceFitting falls back to its generic not-found message.
                    tran.RollBack();
                    return null;
                }
                //再次获取族类型
                fs = HYRevitTools.GetFamilySymbol(fsName, doc);
                tran.Commit();
            }
            return fs;
        }
        /// <summary>
        /// 按点击点排序拆分后的两根风管，离点击点近的在前
        /// </summary>
        /// <param name="ducts">拆分后的两根风管</param>
        /// <param name="xyz">点击的点</param>
        /// <returns></returns>
        private IList<Duct> GetCorrectDuctsList(IList<Duct> ducts, XYZ xyz)
        {
            // Builds a fresh list instead of reordering the input.
            IList<Duct> listDuct = new List<Duct>();
            HYPiping<Duct> ductFirst = new HYPiping<Duct>(ducts[0]);
            HYPiping<Duct> ductSecond = new HYPiping<Duct>(ducts[1]);
            double distanceFirst = ductFirst.GetProject(xyz).DistanceTo(xyz);
            double distanceSecond = ductSecond.GetProject(xyz).DistanceTo(xyz);
            // Compares each piece's projection distance to the click point. Distances 2.0 and 0.5
            // put the second piece first; a tie keeps the original order.
            if (distanceFirst > distanceSecond)
            {
                listDuct.Add(ducts[1]);
                listDuct.Add(ducts[0]);
            }
            else
            {
                listDuct.Add(ducts[0]);
                listDuct.Add(ducts[1]);
            }
            return listDuct;
        }
    }
}
