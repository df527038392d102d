/*
 * Runs one unit's whole inspection chain on a set of images and turns the areas the inspected
 * items cover into one region to cut around. The entry method runs frame location, then ICs,
 * epoxy, bonds and wires, feeding each step the 2D transformation matrices that earlier steps
 * produced. It then merges the dilated IC, epoxy, bond and wire areas into one region, using a
 * helper that dilates each vector entry. A separate helper picks one frame or IC matrix by name,
 * from a name list that holds all frame names before all IC names. Each step reports a code and a
 * message, where a negative code means failure.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
    /// <summary>
    /// Inspects every item class of one unit and returns the merged, dilated region of the IC,
    /// epoxy, bond and wire areas as ho_o_RejectReg, together with the frame and IC matrices.
    /// hv_i_InspectItemNum must hold at least five counts, in the order frame, IC, epoxy, bond,
    /// wire. A negative sub-step code does not stop the chain: all six steps run, and the codes are
    /// compared only at the end. A HalconException from any step disposes the locals and is
    /// rethrown.
    /// </summary>
    public static void SELBEMEX_AOI_Inspect_Gen_CutReg_Unit(HObject ho_i_Imgs, HObject ho_i_SearchReg,
          HObjectVector hvec_i_FrameObjs, HObjectVector hvec_i_IcObjs, HObjectVector hvec_i_EpoxyObjs,
          HObjectVector hvec_i_BondObjs, HObjectVector hvec_i_WireObjs, out HObject ho_o_RejectReg,
          HTuple hv_i_InspectItemNum, HTupleVector hvec_i_InspectItemName, HTupleVector hvec_i_FrameInspectParas,
          HTupleVector hvec_i_IcInspectParas, HTupleVector hvec_i_EpoxyInspectParas, HTupleVector hvec_i_BondInspectParas,
          HTupleVector hvec_i_WireInspectParas, HTupleVector hvec_i_CutRegionParas, out HTupleVector hvec_o_FrameHomMat2D,
          out HTupleVector hvec_o_IcHomMat2D, out HTuple hv_o_DefectType, out HTuple hv_o_ErrCode,
          out HTuple hv_o_ErrStr)
    
    {
        HObject ho_AvoidReg;
        // These vectors start empty only so that each can be disposed before the out argument of
        // the step that fills it replaces it.
        HObjectVector hvec_FrameFailRegs = new HObjectVector(2);
        HObjectVector hvec_IcFailRegs = new HObjectVector(2);
        HObjectVector hvec_IcInspectRegs = new HObjectVector(1);
        HObjectVector hvec_EpoxyRegs = new HObjectVector(1);
        HObjectVector hvec_EpoxyFailRegs = new HObjectVector(2);
        HObjectVector hvec_BondRegs = new HObjectVector(1);
        HObjectVector hvec_BondPadRegs = new HObjectVector(1);
        HObjectVector hvec_BondPadRejectRegs = new HObjectVector(1);
        HObjectVector hvec_BondFailRegs = new HObjectVector(2);
        HObjectVector hvec_WireContours = new HObjectVector(1);
        HObjectVector hvec_WireFailRegs = new HObjectVector(2);
        HObjectVector hvec_RejectRegs = new HObjectVector(1);

        // Local control variables 
        HTuple hv_o_AvoidReg = null, hv_i = null;
        HTuple hv_InspectFrameNum = null, hv_InspectIcNum = null;
        HTuple hv_InspectEpoxyNum = null, hv_InspectBondNum = null, hv_InspectWireNum = null;
        HTuple hv_FrameErrCode = null, hv_FrameErrStr = null;
        HTuple hv_IcErrCode = null, hv_IcErrStr = null;
        HTuple hv_EpoxyErrCode = null, hv_EpoxyErrStr = null;
        HTuple hv_BondErrCode = null, hv_BondErrStr = null;
        HTuple hv_WireErrCode = null, hv_WireErrStr = null;
        HTuple hv_CutErrCode = null, hv_CutErrStr = null;
        // Per-item defect value placeholders; the epoxy and wire vectors are replaced later by the
        // out arguments of their steps.
        HTupleVector hvec_FrameDefectValue = new HTupleVector(4);
        HTupleVector hvec_IcDefectValue = new HTupleVector(4);
        HTupleVector hvec_EpoxyDefectValue = new HTupleVector(4);
        HTupleVector hvec_BondDefectValue = new HTupleVector(4);
        HTupleVector hvec_WireDefectValue = new HTupleVector(4);
        HTupleVector hvec_FrameLocateParas = new HTupleVector(1);
        HTupleVector hvec_FrameHomMat2D = new HTupleVector(1);
        HTupleVector hvec_FrameDefectType = new HTupleVector(2);
        HTupleVector hvec_FrameDefectData = new HTupleVector(3);
        HTupleVector hvec_FrameDefectImgIdx = new HTupleVector(2);
        HTupleVector hvec_FrameDefectInfo = new HTupleVector(3);
        HTupleVector hvec_IcHomMat2D = new HTupleVector(1);
        HTupleVector hvec_IcDefectType = new HTupleVector(2);
        HTupleVector hvec_IcDefectData = new HTupleVector(4);
        HTupleVector hvec_IcDefectImgIdx = new HTupleVector(2);
        HTupleVector hvec_IcDefectInfo = new HTupleVector(4);
        HTupleVector hvec_EpoxyDefectType = new HTupleVector(2);
        HTupleVector hvec_EpoxyDefectImgIdx = new HTupleVector(2);
        HTupleVector hvec_EpoxyDefectInfo = new HTupleVector(4);
        HTupleVector hvec_BallType = new HTupleVector(1);
        HTupleVector hvec_BondDefectType = new HTupleVector(2);
        HTupleVector hvec_BondDefectData = new HTupleVector(4);
        HTupleVector hvec_BondDefectImgIdx = new HTupleVector(2);
        HTupleVector hvec_BondDefectInfo = new HTupleVector(4);
        HTupleVector hvec_WireDefectType = new HTupleVector(2);
        HTupleVector hvec_WireDefectImgIdx = new HTupleVector(2);
        HTupleVector hvec_WireDefectInfo = new HTupleVector(4);
        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_o_RejectReg);
        HOperatorSet.GenEmptyObj(out ho_AvoidReg);
        try
        {

            // Outputs get placeholder values first; code -2 with "initializing" stays only until
            // all steps have run, when it is overwritten.
            hvec_o_FrameHomMat2D = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hvec_o_IcHomMat2D = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hv_o_DefectType = new HTuple();
            hv_o_AvoidReg = new HTuple();
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            hvec_FrameDefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
            // The loop bound is the frame count minus one, so a count of 0 gives -1: the loop body
            // is skipped and only the single empty entry built above remains.
            HTuple end_val117 = (hv_i_InspectItemNum.TupleSelect(0)) - 1;
            HTuple step_val117 = 1;
            for (hv_i = 0; hv_i.Continue(end_val117, step_val117); hv_i = hv_i.TupleAdd(step_val117))
            {
                // Each frame entry is seeded with four slots: a -2 followed by three empty tuples.
                hvec_FrameDefectValue[(int)(hv_i)] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(2, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(3, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            }
            hvec_IcDefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
            HTuple end_val124 = (hv_i_InspectItemNum.TupleSelect(1)) - 1;
            HTuple step_val124 = 1;
            for (hv_i = 0; hv_i.Continue(end_val124, step_val124); hv_i = hv_i.TupleAdd(step_val124))
            {
                // Each IC entry is seeded with five slots: -2, the pair (-2, -2), -2, and two
                // empty tuples.
                hvec_IcDefectValue[(int)(hv_i)] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2).TupleConcat(-2)))).Insert(2, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(3, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(4, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            }
            hvec_EpoxyDefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
            HTuple end_val131 = (hv_i_InspectItemNum.TupleSelect(2)) - 1;
            HTuple step_val131 = 1;
            for (hv_i = 0; hv_i.Continue(end_val131, step_val131); hv_i = hv_i.TupleAdd(step_val131))
            {
                // Epoxy entries hold just one empty tuple each; the bond and wire loops below do
                // the same.
                hvec_EpoxyDefectValue[(int)(hv_i)] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            }
            hvec_BondDefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
            HTuple end_val140 = (hv_i_InspectItemNum.TupleSelect(3)) - 1;
            HTuple step_val140 = 1;
            for (hv_i = 0; hv_i.Continue(end_val140, step_val140); hv_i = hv_i.TupleAdd(step_val140))
            {
                hvec_BondDefectValue[(int)(hv_i)] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            }
            hvec_WireDefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
            HTuple end_val147 = (hv_i_InspectItemNum.TupleSelect(4)) - 1;
            HTuple step_val147 = 1;
            for (hv_i = 0; hv_i.Continue(end_val147, step_val147); hv_i = hv_i.TupleAdd(step_val147))
            {
                hvec_WireDefectValue[(int)(hv_i)] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            }
            // Reset inside the try, so ho_o_RejectReg holds an empty object until the final copy
            // replaces it.
            ho_o_RejectReg.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_RejectReg);
            hv_InspectFrameNum = hv_i_InspectItemNum[0];
            hvec_FrameFailRegs.Dispose();
            // Frame location must come first: its frame matrices feed the IC, bond and wire steps,
            // and its locate parameters feed the IC step.
            HTV_frames_locate(ho_i_Imgs, ho_i_SearchReg, hvec_i_FrameObjs, out hvec_FrameFailRegs,
              hv_InspectFrameNum, hvec_i_FrameInspectParas, out hvec_FrameLocateParas, out hvec_FrameHomMat2D,
              out hvec_FrameDefectType, out hvec_FrameDefectData, out hvec_FrameDefectImgIdx,
              out hvec_FrameDefectInfo, out hv_FrameErrCode, out hv_FrameErrStr);
            // Cloned so the returned vector does not depend on the local vector that later steps
            // keep reading.
            hvec_o_FrameHomMat2D = hvec_FrameHomMat2D.Clone();
            hv_InspectIcNum = hv_i_InspectItemNum[1];
            hvec_IcFailRegs.Dispose();
            hvec_IcInspectRegs.Dispose();
            // IC inspection places ICs with the frame matrices. Its inspect regions become the IC
            // part of the cut region, and its IC matrices feed the epoxy, bond and wire steps.
            HTV_ics_inspect(ho_i_Imgs, hvec_i_IcObjs, out hvec_IcFailRegs, out hvec_IcInspectRegs,
                hv_InspectIcNum, hvec_i_InspectItemName, hvec_FrameHomMat2D, hvec_FrameLocateParas,
                hvec_i_IcInspectParas, out hvec_IcHomMat2D, out hvec_IcDefectType,
                out hvec_IcDefectData, out hvec_IcDefectImgIdx, out hvec_IcDefectInfo,
                out hv_IcErrCode, out hv_IcErrStr);
            hvec_o_IcHomMat2D = hvec_IcHomMat2D.Clone();
            hv_InspectEpoxyNum = hv_i_InspectItemNum[2];
            hvec_EpoxyRegs.Dispose();
            hvec_EpoxyFailRegs.Dispose();
            // Epoxy is placed with the IC matrices only, and the epoxy regions it returns become
            // the epoxy part of the cut region.
            HTV_epoxys_inspect(ho_i_Imgs, hvec_i_EpoxyObjs, out hvec_EpoxyRegs, out hvec_EpoxyFailRegs,
                hv_InspectEpoxyNum, hvec_i_InspectItemName, hvec_IcHomMat2D, hvec_i_EpoxyInspectParas,
                out hvec_EpoxyDefectType, out hvec_EpoxyDefectValue, out hvec_EpoxyDefectImgIdx,
                out hvec_EpoxyDefectInfo, out hv_EpoxyErrCode, out hv_EpoxyErrStr);
            hv_InspectBondNum = hv_i_InspectItemNum[3];
            hvec_BondRegs.Dispose();
            hvec_BondPadRegs.Dispose();
            hvec_BondPadRejectRegs.Dispose();
            hvec_BondFailRegs.Dispose();
            // Bond inspection takes both the frame and the IC matrices, and returns the bond
            // regions and ball types that the wire step reads.
            HTV_bonds_inspect(ho_i_Imgs, hvec_i_BondObjs, out hvec_BondRegs, out hvec_BondPadRegs, out hvec_BondPadRejectRegs,
                out hvec_BondFailRegs, hv_InspectBondNum, hvec_i_InspectItemName, hvec_FrameHomMat2D,
                hvec_IcHomMat2D, hvec_i_BondInspectParas, out hvec_BallType,
                out hvec_BondDefectType, out hvec_BondDefectData, out hvec_BondDefectImgIdx,
                out hvec_BondDefectInfo, out hv_BondErrCode, out hv_BondErrStr);
            // The wire count is also used below to decide whether a negative wire code is
            // reported.
            hv_InspectWireNum = hv_i_InspectItemNum[4];
            hvec_WireContours.Dispose();
            hvec_WireFailRegs.Dispose();
            // The wire step takes the bond regions produced by the bond step and its ball
            // types, so bonds must be inspected before wires.
            HTV_wires_inspect(ho_i_Imgs, hvec_i_WireObjs, hvec_BondRegs, out hvec_WireContours, out hvec_WireFailRegs,
                hv_InspectWireNum, hvec_i_InspectItemName, hvec_FrameHomMat2D, hvec_IcHomMat2D,
                hvec_i_WireInspectParas, hvec_BallType, out hvec_WireDefectType, out hvec_WireDefectValue,
                out hvec_WireDefectImgIdx, out hvec_WireDefectInfo, out hv_WireErrCode,
                out hv_WireErrStr);
            ho_AvoidReg.Dispose();
            hvec_RejectRegs.Dispose();
            // The cut region is built only from the IC inspect regions, epoxy regions, bond
            // regions and wire contours. hvec_i_CutRegionParas supplies their four dilation size
            // tuples.
            HTV_gen_inspect_cutReg(hvec_IcInspectRegs, hvec_EpoxyRegs, hvec_BondRegs, hvec_WireContours,
                out ho_AvoidReg, out hvec_RejectRegs, hvec_i_CutRegionParas, out hv_CutErrCode,
                out hv_CutErrStr);
            // The error code of the first sub-step that returned a negative code is passed on to
            // the caller. Without wires the wire step's -1 for missing bond balls is no error.
            ho_o_RejectReg.Dispose();
            //downsample_reject_region
            ho_o_RejectReg = ho_AvoidReg.CopyObj(1, -1);
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "inspect all items suceessful";
            // Example: frame code 0, IC code -1 and cut code -3 report the IC code and message,
            // because only the first negative code in the order frame, IC, epoxy, bond, wire, cut
            // is kept.
            if ((int)(new HTuple(hv_FrameErrCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = hv_FrameErrCode.Clone();
                hv_o_ErrStr = hv_FrameErrStr.Clone();
            }
            else if ((int)(new HTuple(hv_IcErrCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = hv_IcErrCode.Clone();
                hv_o_ErrStr = hv_IcErrStr.Clone();
            }
            else if ((int)(new HTuple(hv_EpoxyErrCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = hv_EpoxyErrCode.Clone();
                hv_o_ErrStr = hv_EpoxyErrStr.Clone();
            }
            else if ((int)(new HTuple(hv_BondErrCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = hv_BondErrCode.Clone();
                hv_o_ErrStr = hv_BondErrStr.Clone();
            }
            else if ((int)((new HTuple(hv_InspectWireNum.TupleGreater(0))).TupleAnd(
                new HTuple(hv_WireErrCode.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = hv_WireErrCode.Clone();
                hv_o_ErrStr = hv_WireErrStr.Clone();
            }
            else if ((int)(new HTuple(hv_CutErrCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = hv_CutErrCode.Clone();
                hv_o_ErrStr = hv_CutErrStr.Clone();
            }

            // Every local iconic vector is released on the success path; the returned region is a
            // separate copy.
            ho_AvoidReg.Dispose();
            hvec_FrameFailRegs.Dispose();
            hvec_IcFailRegs.Dispose();
            hvec_IcInspectRegs.Dispose();
            hvec_EpoxyRegs.Dispose();
            hvec_EpoxyFailRegs.Dispose();
            hvec_BondRegs.Dispose();
            hvec_BondPadRegs.Dispose();
            hvec_BondPadRejectRegs.Dispose();
            hvec_BondFailRegs.Dispose();
            hvec_WireContours.Dispose();
            hvec_WireFailRegs.Dispose();
            hvec_RejectRegs.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            // Same disposal as on success, then the HALCON error is rethrown unchanged. The out
            // parameters keep whatever they held when the step threw.
            ho_AvoidReg.Dispose();
            hvec_FrameFailRegs.Dispose();
            hvec_IcFailRegs.Dispose();
            hvec_IcInspectRegs.Dispose();
            hvec_EpoxyRegs.Dispose();
            hvec_EpoxyFailRegs.Dispose();
            hvec_BondRegs.Dispose();
            hvec_BondPadRegs.Dispose();
            hvec_BondPadRejectRegs.Dispose();
            hvec_BondFailRegs.Dispose();
            hvec_WireContours.Dispose();
            hvec_WireFailRegs.Dispose();
            hvec_RejectRegs.Dispose();

            throw HDevExpDefaultException;
        }
    }

    // Chapter: AOI / Registration
    // Short Description: 根据指定字符串要求生成单应性矩阵
    public static void HTV_Gen_HomMat_onWhat(HTuple hv_i_RegOnWhat, HTuple hv_i_RegOnWhatName,
        HTupleVector hvec_i_RefHomMatMod2ImgFrmae, HTupleVector hvec_i_RefHomMatMod2ImgIc,
        out HTuple hv_o_DstHomMat2D, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {

        // Local control variables 
        HTuple hv_i = null, hv_InspectType = null;
        // The two counts are the lengths of the matrix vectors, not read from the name list.
        HTuple hv_InspectFrameNum = null, hv_InspectIcNum = null;
        HTuple hv_CurrentHomMat2d = new HTuple(), hv_CurrentRegOnWhat = new HTuple();
        HTuple end_val13 = null;
        HTuple step_val13 = null;
        HTuple end_val34 = null;
        HTuple step_val34 = null;
        // Initialize local and output iconic variables 
        hv_o_DstHomMat2D = new HTuple();
        // A HALCON 2D homogeneous matrix has six values, and all six start as -2. If no name
        // matches, this placeholder is returned while the code below is still set to 0.
        hv_o_DstHomMat2D[0] = -2;
        hv_o_DstHomMat2D[1] = -2;
        hv_o_DstHomMat2D[2] = -2;
        hv_o_DstHomMat2D[3] = -2;
        hv_o_DstHomMat2D[4] = -2;
        hv_o_DstHomMat2D[5] = -2;
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "initializing";
        //
        //根据检测要求匹配需要的矩阵，比如backlight就匹配基板的矩阵
        if ((int)(new HTuple(new HTuple(hv_i_RegOnWhatName.TupleLength()).TupleEqual(
            0))) != 0)
        {
            // An empty name list returns code -1 with the placeholder matrix, and no search is
            // made.
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "no mapping matrix";
        }
        else
        {
            // The pattern "Frame*" means "Fram" followed by any number of "e", and the first match
            // in the name must equal "Frame". So "Frame1" selects the frame branch, while a name
            // without "Fram" (for example "Ic1"), or whose first match is "Fram" or "Framee", falls
            // through to the IC search.
            HOperatorSet.TupleRegexpMatch(hv_i_RegOnWhat, "Frame*", out hv_InspectType
                );
            // Names are laid out as all frame names followed by all IC names, so the frame vector
            // length tells where the IC names begin.
            hv_InspectFrameNum = new HTuple(hvec_i_RefHomMatMod2ImgFrmae.Length);
            hv_InspectIcNum = new HTuple(hvec_i_RefHomMatMod2ImgIc.Length);
            //
            if ((int)(new HTuple(hv_InspectType.TupleEqual("Frame"))) != 0)
            {
                //当前名称为Frame
                end_val13 = hv_InspectFrameNum - 1;
                step_val13 = 1;
                for (hv_i = 0; hv_i.Continue(end_val13, step_val13); hv_i = hv_i.TupleAdd(step_val13))
                {
                    // Frame matrix i pairs with name position i, and the loop stops at the first
                    // equal name.
                    hv_CurrentHomMat2d = hvec_i_RefHomMatMod2ImgFrmae[(int)hv_i].T.Clone();
                    hv_CurrentRegOnWhat = hv_i_RegOnWhatName.TupleSelect(hv_i);
                    if ((int)(new HTuple(hv_CurrentRegOnWhat.TupleEqual(hv_i_RegOnWhat))) != 0)
                    {
                        hv_o_DstHomMat2D = hv_CurrentHomMat2d.Clone();
                        break;
                    }
                }
            }
            else
            {
                end_val34 = hv_InspectIcNum - 1;
                step_val34 = 1;
                for (hv_i = 0; hv_i.Continue(end_val34, step_val34); hv_i = hv_i.TupleAdd(step_val34))
                {
                    hv_CurrentHomMat2d = hvec_i_RefHomMatMod2ImgIc[(int)hv_i].T.Clone();
                    // IC names start right after the frame names, so IC matrix i pairs with name
                    // position frame count + i. Example: names Frame1, Ic1, Ic2, with one frame
                    // matrix and two IC matrices. Asking for Ic2 checks position 1, then position
                    // 2, and returns IC matrix 1. The name list must reach every position that is
                    // visited.
                    hv_CurrentRegOnWhat = hv_i_RegOnWhatName.TupleSelect(hv_InspectFrameNum + hv_i);
                    if ((int)(new HTuple(hv_CurrentRegOnWhat.TupleEqual(hv_i_RegOnWhat))) != 0)
                    {
                        hv_o_DstHomMat2D = hv_CurrentHomMat2d.Clone();
                        break;
                    }
                }
            }
            // Code 0 is set whether or not a name matched.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "match matrix success";
        }
        return;
    }

    // Chapter: AOI / Registration
    // Short Description: 切图处理
    public static void HTV_gen_inspect_cutReg(HObjectVector hvec_i_IcInspectRegs, HObjectVector hvec_i_EpoxyRegs,
        HObjectVector hvec_i_BondRegs, HObjectVector hvec_i_WireContours, out HObject ho_o_AvoidReg,
        out HObjectVector hvec_o_RejectRegs, HTupleVector hvec_i_CutRegionParas, out HTuple hv_o_ErrCode,
        out HTuple hv_o_ErrStr)
    {



        // Local iconic variables 

        HObject ho_IcInspectReg = null, ho_EpoxyReg = null;
        HObject ho_BondReg = null, ho_WireRegs = null, ho_TempReg = null;
        // Local control variables 
        HTuple hv_IcDilationSize = null, hv_EpoxyDilationSize = null;
        HTuple hv_BondDilationSize = null, hv_WireDilationSize = null;
        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_o_AvoidReg);
        HOperatorSet.GenEmptyObj(out ho_IcInspectReg);
        HOperatorSet.GenEmptyObj(out ho_EpoxyReg);
        HOperatorSet.GenEmptyObj(out ho_BondReg);
        HOperatorSet.GenEmptyObj(out ho_WireRegs);
        HOperatorSet.GenEmptyObj(out ho_TempReg);
        hvec_o_RejectRegs = new HObjectVector(1);
        try
        {
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //*downsample_reject_region
            ho_TempReg.Dispose();
            HOperatorSet.GenEmptyObj(out ho_TempReg);

            // Both outputs get empty values first, so the early return on a bad parameter count
            // still yields an empty avoid region and a one-entry vector holding an empty object.
            ho_o_AvoidReg.Dispose();
            ho_o_AvoidReg = ho_TempReg.CopyObj(1, -1);
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                hvec_o_RejectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempReg))));
            }
            // Exactly four parameter vectors are needed, read in the order IC, epoxy, bond, wire.
            if ((int)(new HTuple(new HTuple(hvec_i_CutRegionParas.Length).TupleNotEqual(
                4))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_CutRegionParas is error ";
                ho_IcInspectReg.Dispose();
                ho_EpoxyReg.Dispose();
                ho_BondReg.Dispose();
                ho_WireRegs.Dispose();
                ho_TempReg.Dispose();

                return;
            }
            // Each value is a tuple of dilation sizes, one per entry of the matching region
            // vector, because the dilation helper selects its size by entry index.
            hv_IcDilationSize = hvec_i_CutRegionParas[0].T.Clone();
            hv_EpoxyDilationSize = hvec_i_CutRegionParas[1].T.Clone();
            hv_BondDilationSize = hvec_i_CutRegionParas[2].T.Clone();
            hv_WireDilationSize = hvec_i_CutRegionParas[3].T.Clone();
            ho_IcInspectReg.Dispose();
            HTV_dilation_reject_region(hvec_i_IcInspectRegs, out ho_IcInspectReg, hv_IcDilationSize);
            ho_EpoxyReg.Dispose();
            HTV_dilation_reject_region(hvec_i_EpoxyRegs, out ho_EpoxyReg, hv_EpoxyDilationSize);
            ho_BondReg.Dispose();
            HTV_dilation_reject_region(hvec_i_BondRegs, out ho_BondReg, hv_BondDilationSize);
            ho_WireRegs.Dispose();
            // Wires arrive as contours rather than regions, so they go through a separate helper
            // with the fourth size tuple.
            PRITAVEL_dilation_reject_contour(hvec_i_WireContours, out ho_WireRegs, hv_WireDilationSize);
            ho_TempReg.Dispose();
            // TempReg is emptied before collecting. Each ConcatObj below writes to a fresh object
            // and then releases the old one, so no intermediate handle is left behind.
            HOperatorSet.GenEmptyObj(out ho_TempReg);
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_TempReg, ho_IcInspectReg, out ExpTmpOutVar_0);
                ho_TempReg.Dispose();
                ho_TempReg = ExpTmpOutVar_0;
            }
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_TempReg, ho_EpoxyReg, out ExpTmpOutVar_0);
                ho_TempReg.Dispose();
                ho_TempReg = ExpTmpOutVar_0;
            }
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_TempReg, ho_BondReg, out ExpTmpOutVar_0);
                ho_TempReg.Dispose();
                ho_TempReg = ExpTmpOutVar_0;
            }
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_TempReg, ho_WireRegs, out ExpTmpOutVar_0);
                ho_TempReg.Dispose();
                ho_TempReg = ExpTmpOutVar_0;
            }
            ho_o_AvoidReg.Dispose();
            // Union1 merges all the collected regions into one region. Overlaps count once, and
            // empty regions add nothing.
            HOperatorSet.Union1(ho_TempReg, out ho_o_AvoidReg);
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // The per-category vector keeps the four results apart, in the order IC, epoxy,
                // bond, wire. The dispose helper releases the intermediate vectors, while Take
                // keeps the returned one alive.
                hvec_o_RejectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_IcInspectReg))).Insert(1, dh.Add(new HObjectVector(ho_EpoxyReg))).Insert(2, dh.Add(new HObjectVector(ho_BondReg))).Insert(3, dh.Add(new HObjectVector(ho_WireRegs))));
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "frames edit successful";
            ho_IcInspectReg.Dispose();
            ho_EpoxyReg.Dispose();
            ho_BondReg.Dispose();
            ho_WireRegs.Dispose();
            ho_TempReg.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            ho_IcInspectReg.Dispose();
            ho_EpoxyReg.Dispose();
            ho_BondReg.Dispose();
            ho_WireRegs.Dispose();
            ho_TempReg.Dispose();

            throw HDevExpDefaultException;
        }
    }

    // Chapter: AOI / Registration
    // Short Description: 切图的分检测内容处理
    public static void HTV_dilation_reject_region(HObjectVector hvec_i_RejectRegs, out HObject ho_o_DilateReg,
        HTuple hv_i_DilationSize)
    {




        // Local iconic variables 

        HObject ho_TempReg = null, ho_CurrentRegs = null, ho_DilateReg = null;
        // Local control variables 
        HTuple hv_j = null, hv_RegNum = null, hv_CurRegNum = new HTuple();
        HTuple end_val23 = null;
        HTuple step_val23 = null;
        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_o_DilateReg);
        HOperatorSet.GenEmptyObj(out ho_TempReg);
        HOperatorSet.GenEmptyObj(out ho_CurrentRegs);
        HOperatorSet.GenEmptyObj(out ho_DilateReg);
        try
        {
            ho_TempReg.Dispose();
            HOperatorSet.GenEmptyObj(out ho_TempReg);

            // Starts from an empty object tuple, so the concatenation below adds only the results
            // of each entry.
            ho_o_DilateReg.Dispose();
            ho_o_DilateReg = ho_TempReg.CopyObj(1, -1);
            hv_RegNum = new HTuple(hvec_i_RejectRegs.Length);
            end_val23 = hv_RegNum - 1;
            step_val23 = 1;
            for (hv_j = 0; hv_j.Continue(end_val23, step_val23); hv_j = hv_j.TupleAdd(step_val23))
            {

                ho_CurrentRegs.Dispose();
                // The entry is copied so that it can be disposed on the next pass without touching
                // the input vector.
                ho_CurrentRegs = hvec_i_RejectRegs[(int)hv_j].O.CopyObj(1, -1);
                //当前的禁止区域不为空
                HOperatorSet.CountObj(ho_CurrentRegs, out hv_CurRegNum);
                // Empty entries, and entries whose size is 0, each add an empty region instead of
                // being dropped. Example: sizes (5, 0) over two non-empty entries give the first
                // entry dilated by a circle of radius 5, followed by one empty region.
                if ((int)(hv_CurRegNum) != 0)
                {
                    // The size at position j is read only for a non-empty entry, so the size tuple
                    // must reach every position that holds objects.
                    if ((int)(new HTuple(hv_i_DilationSize.TupleSelect(hv_j).TupleNotEqual(
                        0))) != 0)
                    {
                        ho_DilateReg.Dispose();
                        // DilationCircle grows every region in the entry by the given radius and
                        // returns one region for each input region.
                        HOperatorSet.DilationCircle(ho_CurrentRegs, out ho_DilateReg, hv_i_DilationSize.TupleSelect(
                            hv_j));
                    }
                    else
                    {
                        ho_DilateReg.Dispose();
                        HOperatorSet.GenEmptyRegion(out ho_DilateReg);
                    }
                }
                else
                {
                    ho_DilateReg.Dispose();
                    HOperatorSet.GenEmptyRegion(out ho_DilateReg);
                }
                {
                    HObject ExpTmpOutVar_0;
                    // Results are appended in entry order.
                    HOperatorSet.ConcatObj(ho_o_DilateReg, ho_DilateReg, out ExpTmpOutVar_0);
                    ho_o_DilateReg.Dispose();
                    ho_o_DilateReg = ExpTmpOutVar_0;
                }
            }
            ho_TempReg.Dispose();
            ho_CurrentRegs.Dispose();
            ho_DilateReg.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            ho_TempReg.Dispose();
            ho_CurrentRegs.Dispose();
            ho_DilateReg.Dispose();

            throw HDevExpDefaultException;
        }
    }

    }
}
