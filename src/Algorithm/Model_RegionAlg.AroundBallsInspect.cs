/*
 * Runs a three-stage inspection of the area around bonded balls for several objects, and gathers
 * failure regions, defect type codes, image indices, measured values and reference values for each
 * object and each ball. All outputs are first shaped as empty nested vectors. A total ball count
 * then gates the work, and each object passes through the bond, neck and pad stages in that fixed
 * order. The stages share local state: the bond stage can replace the ball region and produce the
 * bond contour, inspection region and pad contour; the neck stage reads the possibly replaced ball
 * and yields a neck region; the pad stage reads all of these. Each stage routine also takes the
 * object's value vector and returns an updated one, so later stages build on earlier writes, and
 * after the stages each ball's three zone results are merged.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Inspects the bond, neck and pad zones around every ball of each object, one object at a
        /// time. Outputs are indexed by object and then by ball. ErrCode is -1 when no ball exists
        /// at all, 1 when any defect type was collected, and 0 otherwise. A HalconException frees
        /// the locals and is rethrown.
        /// </summary>
        public static void HTV_aroundBalls_inspect(HObject ho_i_Imgs, HObjectVector hvec_i_RealBalls,
            HObjectVector hvec_i_WireContours, HObjectVector hvec_i_RefPads, HObjectVector hvec_i_RefRejectPads,
            HObject ho_i_RejectReg, out HObjectVector hvec_o_FailRegs, out HObjectVector hvec_o_BondContours,
            out HObjectVector hvec_o_PadContours, HTuple hv_i_ObjNum, HTupleVector hvec_i_AroundBallRegInspectParas,
            HTupleVector hvec_i_DefectValue, out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx,
            out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_EmptyObj, ho_EmptyRegion, ho_AllBalls;
            // Working regions for the current object. ho_Ball starts as a copy of the object's
            // balls and, after bond method 0, holds the refined bond contour instead.
            // ho_BondContour, ho_BondInspectReg and ho_PadContour carry bond-stage results forward
            // to the pad stage, and ho_Img holds the single image chosen by each stage's image
            // index.
            HObject ho_Ball = null, ho_RefPad = null;
            HObject ho_RefRejectPad = null, ho_Img = null;
            HObject ho_BondContour = null, ho_BondInspectReg = null;
            HObject ho_PadContour = null, ho_NeckReg = null;
            HObject ho_PadContourUnion = null, ho_NeckRegUnion = null;
            // Scratch objects for the per-ball merge at the end of each object. Both are disposed
            // and rebuilt for every ball, so no region from one ball leaks into the next ball's
            // merged result.
            HObject ho_PadNeckUnion = null, ho_FailRegs_BondNeck = null;
            HObject ho_FailRegs_All = null;

            // Local iconic vector variables 

            HObjectVector hvec_FailRegs_Bond = new HObjectVector(1);
            HObjectVector hvec_FailRegs_Neck = new HObjectVector(1);
            HObjectVector hvec_FailRegs_Pad = new HObjectVector(1);
            // Merged failure regions for the current object, one entry per ball. It is rebuilt for
            // each object and cloned into hvec_o_FailRegs at the end of the object loop.
            HObjectVector hvec_FailRegs = new HObjectVector(1);

            // Local control variables 

            HTuple hv_i = null, hv_ConcatErrCode = null, hv_ConcatErrStr = null;
            HTuple hv_AllBallNum = null, hv_BallNum = new HTuple();
            HTuple hv_AroundBallInspect = new HTuple(), hv_BondInspect = new HTuple();
            HTuple hv_j = new HTuple(), hv_Method = new HTuple();
            // The number in each BondPara and NeckPara name equals its column in that stage's
            // parameter row, e.g. BondPara7 is row 1, column 7. The pad-stage names do not follow
            // this rule, because their columns depend on the pad method.
            HTuple hv_ImgIdx_Bond = new HTuple(), hv_BondPara3 = new HTuple();
            HTuple hv_BondPara4 = new HTuple(), hv_BondPara5 = new HTuple();
            HTuple hv_BondPara6 = new HTuple(), hv_BondPara7 = new HTuple();
            HTuple hv_BondPara8 = new HTuple(), hv_BondPara9 = new HTuple();
            HTuple hv_BondPara10 = new HTuple(), hv_BondPara11 = new HTuple();
            HTuple hv_BondPara12 = new HTuple(), hv_BondPara13 = new HTuple();
            HTuple hv_BondPara14 = new HTuple(), hv_BallShiftRatioThr = new HTuple();
            HTuple hv_BondErrCode = new HTuple(), hv_BondErrStr = new HTuple();
            HTuple hv_NeckInspect = new HTuple(), hv_NeckMethod = new HTuple();
            HTuple hv_ImgIdx_Neck = new HTuple(), hv_NeckPara3 = new HTuple();
            HTuple hv_NeckPara4 = new HTuple(), hv_NeckPara5 = new HTuple();
            HTuple hv_NeckPara6 = new HTuple(), hv_NeckPara7 = new HTuple();
            HTuple hv_NeckPara8 = new HTuple(), hv_NeckPara9 = new HTuple();
            HTuple hv_NeckPara10 = new HTuple(), hv_NeckPara11 = new HTuple();
            HTuple hv_NeckPara12 = new HTuple(), hv_NeckPara13 = new HTuple();
            HTuple hv_NeckErrCode = new HTuple(), hv_NeckErrStr = new HTuple();
            HTuple hv_PadInspect = new HTuple(), hv_ImgIdx_Pad = new HTuple();
            // Pad-stage parameters. The Adative set belongs to pad method 0 and the Global set to
            // pad method 1. PadPara1 to PadPara5 exist in both, but they start one column earlier
            // for method 1.
            HTuple hv_AdativePara1 = new HTuple(), hv_AdativePara2 = new HTuple();
            HTuple hv_AdativePara3 = new HTuple(), hv_AdativePara4 = new HTuple();
            HTuple hv_AdativePara5 = new HTuple(), hv_PadPara1 = new HTuple();
            HTuple hv_PadPara2 = new HTuple(), hv_PadPara3 = new HTuple();
            HTuple hv_PadPara4 = new HTuple(), hv_PadPara5 = new HTuple();
            HTuple hv_PadErrCode = new HTuple(), hv_PadErrStr = new HTuple();
            HTuple hv_GlobalPara1 = new HTuple(), hv_GlobalPara2 = new HTuple();
            HTuple hv_GlobalPara3 = new HTuple(), hv_GlobalPara4 = new HTuple();
            // AllDefectTypes is the flat list of every defect type code of every ball of every
            // object. DefectTypeSum is its sum, and it alone decides the final result code.
            HTuple hv_AllDefectTypes = null, hv_FlattenErrCode = null;
            HTuple hv_FlattenErrStr = null, hv_DefectTypeSum = null;

            // Local control vector variables 

            HTupleVector hvec_InspectParas = new HTupleVector(2);
            // DefectValue and RefValue are indexed by ball, then by zone slot, then by entry. This
            // method writes slot 1 for bond, slot 2 for neck and slot 3 for pad. The bond and neck
            // slots hold one entry each, and the pad slot holds three.
            HTupleVector hvec_DefectValue = new HTupleVector(3);
            // Per-zone defect types and image indices, indexed by ball. Each entry is a tuple, so
            // a zone can report several codes for one ball, or none.
            HTupleVector hvec_DefectTypes_Bond = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx_Bond = new HTupleVector(1);
            HTupleVector hvec_RefValue = new HTupleVector(3);
            HTupleVector hvec_DefectTypes_Neck = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx_Neck = new HTupleVector(1);
            HTupleVector hvec_DefectTypes_Pad = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx_Pad = new HTupleVector(1);
            // Merged types and image indices for each ball of the current object, built by
            // concatenating the three zone tuples in the same order for both.
            HTupleVector hvec_DefectTypes = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx = new HTupleVector(1);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_AllBalls);
            HOperatorSet.GenEmptyObj(out ho_Ball);
            HOperatorSet.GenEmptyObj(out ho_RefPad);
            HOperatorSet.GenEmptyObj(out ho_RefRejectPad);
            HOperatorSet.GenEmptyObj(out ho_Img);
            HOperatorSet.GenEmptyObj(out ho_BondContour);
            HOperatorSet.GenEmptyObj(out ho_BondInspectReg);
            HOperatorSet.GenEmptyObj(out ho_PadContour);
            HOperatorSet.GenEmptyObj(out ho_NeckReg);
            HOperatorSet.GenEmptyObj(out ho_PadContourUnion);
            HOperatorSet.GenEmptyObj(out ho_NeckRegUnion);
            HOperatorSet.GenEmptyObj(out ho_PadNeckUnion);
            HOperatorSet.GenEmptyObj(out ho_FailRegs_BondNeck);
            // Every local holds an empty object before the try, so each Dispose call in the three
            // exit paths acts on a valid handle even if the first HALCON call fails.
            HOperatorSet.GenEmptyObj(out ho_FailRegs_All);
            // The outputs are created before the try block, so every out parameter holds a value
            // before any HALCON call can throw.
            hvec_o_FailRegs = new HObjectVector(2);
            hvec_o_BondContours = new HObjectVector(1);
            hvec_o_PadContours = new HObjectVector(1);
            try
            {
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                ho_EmptyRegion.Dispose();
                // GenEmptyRegion yields one region of zero area, while GenEmptyObj yields a tuple
                // with no objects at all. Only ho_EmptyObj is used as filler below, so a disabled
                // zone adds no object to the ConcatObj merge.
                HOperatorSet.GenEmptyRegion(out ho_EmptyRegion);
                //**初始化输出变量
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Starts with a single empty entry. If hv_i_ObjNum is below 1, the loop below
                    // never runs and this lone empty slot is what callers receive.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObj)))));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // PadContours gets the same single empty starting slot. Unlike FailRegs, it is
                    // one level shallower: one object tuple per object, with no per-ball split.
                    hvec_o_PadContours = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObj))));
                }
                // The number given to each HTupleVector constructor is its nesting depth. Types
                // and image indices nest object, ball, tuple. Values and reference values nest
                // object, ball, zone, entry, tuple, so a pad value is addressed as
                // [object][ball][3][entry].
                hvec_o_DefectTypes = new HTupleVector(2).
                    Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdx = new HTupleVector(2).
                    Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectValue = new HTupleVector(4).
                    Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                hvec_o_RefValue = new HTupleVector(4).
                    Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                // Bond contours start as copies of the balls. An object's entry is replaced only
                // when bond method 0 runs for it.
                hvec_o_BondContours = hvec_i_RealBalls.Clone();
                //初始化数组
                HTuple end_val_Init = hv_i_ObjNum - 1;
                HTuple step_val_Init = 1;
                for (hv_i = 0; hv_i.Continue(end_val_Init, step_val_Init); hv_i = hv_i.TupleAdd(step_val_Init))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Each object starts with one empty ball slot for failures, types, image
                        // indices and values. RefValue is not pre-filled here; each object's entry
                        // is written only at the end of the object loop.
                        hvec_o_FailRegs[hv_i] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObj))));
                    }
                    // CopyObj(1, -1) copies every object from the first to the last. The stored
                    // entry therefore owns its own handle and stays valid after the local it came
                    // from is disposed.
                    hvec_o_PadContours[hv_i] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                    hvec_o_DefectTypes[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectImgIdx[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectValue[hv_i] = new HTupleVector(3).Insert(0, new HTupleVector(2).
                        Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }
                // This placeholder is overwritten before each return below.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                ho_AllBalls.Dispose();
                HTV_Vector_to_ObjectConcat_1d(hvec_i_RealBalls, out ho_AllBalls, out hv_ConcatErrCode,
                    out hv_ConcatErrStr);
                // Counts the balls of all objects together. A total of zero ends the call with -1
                // and leaves the empty outputs prepared above.
                HOperatorSet.CountObj(ho_AllBalls, out hv_AllBallNum);
                // TupleEqual yields 1 or 0 as an HTuple, which is cast to int for the C# test. The
                // same pattern reads every flag and skip marker below.
                if ((int)(new HTuple(hv_AllBallNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_RealBalls is empty";
                    // 释放资源
                    ho_EmptyObj.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_AllBalls.Dispose();
                    ho_Ball.Dispose();
                    ho_RefPad.Dispose();
                    ho_RefRejectPad.Dispose();
                    ho_Img.Dispose();
                    ho_BondContour.Dispose();
                    ho_BondInspectReg.Dispose();
                    ho_PadContour.Dispose();
                    ho_NeckReg.Dispose();
                    ho_PadContourUnion.Dispose();
                    ho_NeckRegUnion.Dispose();
                    ho_PadNeckUnion.Dispose();
                    ho_FailRegs_BondNeck.Dispose();
                    ho_FailRegs_All.Dispose();
                    // The per-zone vectors are freed here as well. At this point they still hold
                    // only what their constructors created.
                    hvec_FailRegs_Bond.Dispose();
                    hvec_FailRegs_Neck.Dispose();
                    hvec_FailRegs_Pad.Dispose();
                    hvec_FailRegs.Dispose();
                    return;
                }
                // Runs over hv_i_ObjNum rather than the counted total. Every per-object input
                // vector must therefore hold at least hv_i_ObjNum entries.
                HTuple end_val_Obj = hv_i_ObjNum - 1;
                HTuple step_val_Obj = 1;
                for (hv_i = 0; hv_i.Continue(end_val_Obj, step_val_Obj); hv_i = hv_i.TupleAdd(step_val_Obj))
                {
                    //**第i个对象的球、参考Pad和剔除Pad
                    ho_Ball.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // The .O accessor reads the object stored at this leaf. Copying it means
                        // that disposing ho_Ball, whether for the next object or after the bond
                        // stage, frees only the local copy and not the object in the caller's
                        // vector.
                        ho_Ball = hvec_i_RealBalls[hv_i].O.CopyObj(1, -1);
                    }
                    // Counted before the bond stage may replace ho_Ball. Every per-ball loop for
                    // this object runs j from 0 to BallNum - 1 using this count.
                    HOperatorSet.CountObj(ho_Ball, out hv_BallNum);
                    ho_RefPad.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_RefPad = hvec_i_RefPads[hv_i].O.CopyObj(1, -1);
                    }
                    ho_RefRejectPad.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_RefRejectPad = hvec_i_RefRejectPads[hv_i].O.CopyObj(1, -1);
                    }
                    // Unless the bond stage refines them, the pad stage takes this object's balls
                    // and reference pads less the reject pads, not an earlier object's regions.
                    ho_BondContour.Dispose();
                    ho_BondContour = ho_Ball.CopyObj(1, -1);
                    ho_BondInspectReg.Dispose();
                    // Example: if the reject pad overlaps none of the reference pad, the
                    // inspection region is the reference pad unchanged.
                    HOperatorSet.Difference(ho_RefPad, ho_RefRejectPad, out ho_BondInspectReg);
                    ho_PadContour.Dispose();
                    // PadContour starts empty, and only bond method 0 fills it. When that method
                    // does not run, the object's pad contour output stays the empty entry prepared
                    // before the loop, or becomes the neck region alone if neck method 0 runs.
                    HOperatorSet.GenEmptyObj(out ho_PadContour);
                    //**设置参数
                    hvec_InspectParas = hvec_i_AroundBallRegInspectParas[hv_i];
                    // The object's incoming values are the starting point. The stages overwrite
                    // zone slots of this vector and its final state is cloned into the output, so
                    // a slot that neither this method nor a stage routine writes keeps the value
                    // the caller gave.
                    hvec_DefectValue = hvec_i_DefectValue[hv_i];
                    // RefValue starts empty for each object, so no reference value carries over
                    // from the previous object. Its slots exist only where a stage branch writes
                    // them.
                    hvec_RefValue = new HTupleVector(3);
                    // 读取参数
                    hv_AroundBallInspect = hvec_InspectParas[0][0].T.Clone();
                    // When this is zero, all three zones are skipped and the else branch at the
                    // end fills neutral results.
                    if ((int)(hv_AroundBallInspect) != 0)
                    {
                        //**bond检测
                        hv_BondInspect = hvec_InspectParas[1][0].T.Clone();
                        if ((int)(hv_BondInspect) != 0)
                        {
                            // An image index of -1 marks bond inspection as skipped. Each ball is
                            // then reported as a failure covering the whole ball, with type 32,
                            // image index -1 and value -2.
                            if ((int)(new HTuple(hvec_InspectParas[1][2].T.TupleEqual(-1))) != 0)
                            {
                                // With BallNum - 1 as the end value, an object with no balls
                                // writes no bond entries at all. The same holds for every per-ball
                                // loop of that object, including the merge.
                                HTuple end_val_BondSkip = hv_BallNum - 1;
                                HTuple step_val_BondSkip = 1;
                                for (hv_j = 0; hv_j.Continue(end_val_BondSkip, step_val_BondSkip); hv_j = hv_j.TupleAdd(step_val_BondSkip))
                                {
                                    // CopyObj(1, -1) takes every ball of the object. With three
                                    // balls, each of the three slots therefore holds all three
                                    // regions rather than only ball j.
                                    hvec_FailRegs_Bond[hv_j] = new HObjectVector(ho_Ball.CopyObj(1, -1));
                                    hvec_DefectTypes_Bond[hv_j] = new HTupleVector(new HTuple(32));
                                    hvec_DefectImgIdx_Bond[hv_j] = new HTupleVector(new HTuple(-1));
                                    hvec_DefectValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                    hvec_RefValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                }
                            }
                            else
                            {
                                // Column 1 selects the algorithm. The .I accessor converts the
                                // tuple to an int for the switch.
                                hv_Method = hvec_InspectParas[1][1].T.Clone();
                                // Only method 0 is handled. Any other value leaves the bond
                                // vectors as they already were.
                                switch (hv_Method.I)
                                {
                                    case 0:
                                        hv_ImgIdx_Bond = hvec_InspectParas[1][2].T.Clone();
                                        ho_Img.Dispose();
                                        // SelectObj counts from 1, so a usable image index is 1 or
                                        // more. This is why -1 can serve as the skip marker.
                                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx_Bond);
                                        // Columns 3 to 14 are passed on to the routine unchanged
                                        // and in order; this method gives them no meaning of its
                                        // own.
                                        hv_BondPara3 = hvec_InspectParas[1][3].T.Clone();
                                        hv_BondPara4 = hvec_InspectParas[1][4].T.Clone();
                                        hv_BondPara5 = hvec_InspectParas[1][5].T.Clone();
                                        hv_BondPara6 = hvec_InspectParas[1][6].T.Clone();
                                        hv_BondPara7 = hvec_InspectParas[1][7].T.Clone();
                                        hv_BondPara8 = hvec_InspectParas[1][8].T.Clone();
                                        hv_BondPara9 = hvec_InspectParas[1][9].T.Clone();
                                        hv_BondPara10 = hvec_InspectParas[1][10].T.Clone();
                                        hv_BondPara11 = hvec_InspectParas[1][11].T.Clone();
                                        hv_BondPara12 = hvec_InspectParas[1][12].T.Clone();
                                        hv_BondPara13 = hvec_InspectParas[1][13].T.Clone();
                                        hv_BondPara14 = hvec_InspectParas[1][14].T.Clone();
                                        // Parameter 15 feeds the inspection and is also stored as
                                        // each ball's bond reference value below.
                                        hv_BallShiftRatioThr = hvec_InspectParas[1][15].T.Clone();
                                        HTuple end_val_Bond = hv_BallNum - 1;
                                        HTuple step_val_Bond = 1;
                                        for (hv_j = 0; hv_j.Continue(end_val_Bond, step_val_Bond); hv_j = hv_j.TupleAdd(step_val_Bond))
                                        {
                                            // Every ball receives the same threshold as its bond
                                            // reference, in entry 0 of zone slot 1.
                                            hvec_RefValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(hv_BallShiftRatioThr));
                                        }
                                        // The previous vector and handles are freed before the
                                        // call because the out parameters replace these variables.
                                        // Without this step, the old objects would stay allocated
                                        // with nothing referring to them.
                                        hvec_FailRegs_Bond.Dispose();
                                        ho_BondContour.Dispose(); ho_BondInspectReg.Dispose(); ho_PadContour.Dispose();
                                        // hvec_DefectValue goes in and comes back out. The
                                        // returned vector replaces the local one, so the neck and
                                        // pad stages build on the values written here.
                                        HTV_AroundBallSeg_Inspect_MatchMeasure(ho_Img, ho_Ball, ho_RefPad,
                                            out hvec_FailRegs_Bond, out ho_BondContour, out ho_BondInspectReg,
                                            out ho_PadContour, hv_BondPara3, hv_BondPara4, hv_BondPara5,
                                            hv_BondPara6, hv_BondPara7, hv_BondPara8, hv_BondPara9, hv_BondPara10,
                                            hv_BondPara11, hv_BondPara12, hv_BondPara13, hv_BondPara14, hv_BallShiftRatioThr,
                                            hv_ImgIdx_Bond, hvec_DefectValue, out hvec_DefectTypes_Bond,
                                            out hvec_DefectValue, out hvec_DefectImgIdx_Bond, out hv_BondErrCode,
                                            out hv_BondErrStr);
                                        hvec_o_BondContours[hv_i] = new HObjectVector(ho_BondContour.CopyObj(1, -1));
                                        // The pad contour output set here is replaced again by the
                                        // pad-plus-neck union if neck method 0 runs for this
                                        // object.
                                        hvec_o_PadContours[hv_i] = new HObjectVector(ho_PadContour.CopyObj(1, -1));
                                        {
                                            HObject ho_RegDiff;
                                            // Removes the reference reject pad from the bond
                                            // inspection region. The pad stage later inspects this
                                            // reduced region, so the reject pad is left out there.
                                            HOperatorSet.Difference(ho_BondInspectReg, ho_RefRejectPad, out ho_RegDiff);
                                            ho_BondInspectReg.Dispose();
                                            ho_BondInspectReg = ho_RegDiff;
                                        }
                                        // From here on the refined bond contour stands in for the
                                        // ball. The neck stage and its skip branch therefore
                                        // depend on the bond stage running first. BallNum is not
                                        // recounted.
                                        ho_Ball.Dispose();
                                        ho_Ball = ho_BondContour.CopyObj(1, -1);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A disabled zone leaves an empty failure region and no defect types.
                            // A skipped zone instead records type 32, and only the skip path
                            // reports the ball itself as failing.
                            HTuple end_val_BondOff = hv_BallNum - 1;
                            HTuple step_val_BondOff = 1;
                            for (hv_j = 0; hv_j.Continue(end_val_BondOff, step_val_BondOff); hv_j = hv_j.TupleAdd(step_val_BondOff))
                            {
                                hvec_FailRegs_Bond[hv_j] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                                hvec_DefectTypes_Bond[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectImgIdx_Bond[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                hvec_RefValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            }
                        }
                        //**线颈检测
                        hv_NeckInspect = hvec_InspectParas[2][0].T.Clone();
                        if ((int)(hv_NeckInspect) != 0)
                        {
                            // A column 2 value of -1 marks the neck zone as skipped. Each ball is
                            // then handled as in the bond skip, with type 32, image index -1 and
                            // value -2.
                            if ((int)(new HTuple(hvec_InspectParas[2][2].T.TupleEqual(-1))) != 0)
                            {
                                // NeckReg is cleared so the pad stage never excludes a neck region
                                // left over from an earlier object.
                                ho_NeckReg.Dispose();
                                HOperatorSet.GenEmptyObj(out ho_NeckReg);
                                HTuple end_val_NeckSkip = hv_BallNum - 1;
                                HTuple step_val_NeckSkip = 1;
                                for (hv_j = 0; hv_j.Continue(end_val_NeckSkip, step_val_NeckSkip); hv_j = hv_j.TupleAdd(step_val_NeckSkip))
                                {
                                    // When bond method 0 ran, ho_Ball is the bond contour here
                                    // rather than the input ball.
                                    hvec_FailRegs_Neck[hv_j] = new HObjectVector(ho_Ball.CopyObj(1, -1));
                                    hvec_DefectTypes_Neck[hv_j] = new HTupleVector(new HTuple(32));
                                    hvec_DefectImgIdx_Neck[hv_j] = new HTupleVector(new HTuple(-1));
                                    hvec_DefectValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                    hvec_RefValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                }
                            }
                            else
                            {
                                // Only method 0 is handled here too. Any other value leaves the
                                // neck vectors and ho_NeckReg as they were before this object.
                                hv_NeckMethod = hvec_InspectParas[2][1].T.Clone();
                                switch (hv_NeckMethod.I)
                                {
                                    case 0:
                                        hv_ImgIdx_Neck = hvec_InspectParas[2][2].T.Clone();
                                        ho_Img.Dispose();
                                        // The neck image is selected independently of the bond
                                        // image, so the two stages may read different images of
                                        // ho_i_Imgs.
                                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx_Neck);
                                        // Columns 3 to 13 of the neck row are passed on to the
                                        // routine. Column 12 also becomes the neck reference value
                                        // for each ball.
                                        hv_NeckPara3 = hvec_InspectParas[2][3].T.Clone();
                                        hv_NeckPara4 = hvec_InspectParas[2][4].T.Clone();
                                        hv_NeckPara5 = hvec_InspectParas[2][5].T.Clone();
                                        hv_NeckPara6 = hvec_InspectParas[2][6].T.Clone();
                                        hv_NeckPara7 = hvec_InspectParas[2][7].T.Clone();
                                        hv_NeckPara8 = hvec_InspectParas[2][8].T.Clone();
                                        hv_NeckPara9 = hvec_InspectParas[2][9].T.Clone();
                                        hv_NeckPara10 = hvec_InspectParas[2][10].T.Clone();
                                        hv_NeckPara11 = hvec_InspectParas[2][11].T.Clone();
                                        hv_NeckPara12 = hvec_InspectParas[2][12].T.Clone();
                                        hv_NeckPara13 = hvec_InspectParas[2][13].T.Clone();
                                        HTuple end_val_Neck = hv_BallNum - 1;
                                        HTuple step_val_Neck = 1;
                                        for (hv_j = 0; hv_j.Continue(end_val_Neck, step_val_Neck); hv_j = hv_j.TupleAdd(step_val_Neck))
                                        {
                                            // Neck parameter 12 is recorded as each ball's neck
                                            // reference value.
                                            hvec_RefValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(hv_NeckPara12));
                                        }
                                        // These are freed before the call for the same reason as
                                        // in the bond stage: the out parameters replace both
                                        // variables.
                                        hvec_FailRegs_Neck.Dispose();
                                        ho_NeckReg.Dispose();
                                        // NeckPara7 is passed before NeckPara6. This order must
                                        // stay aligned with the callee's parameter list.
                                        HTV_AroundBallSeg_Inspect_LineGauss(ho_Img, ho_Ball, hvec_i_WireContours,
                                            ho_i_RejectReg, out hvec_FailRegs_Neck, out ho_NeckReg, hv_BallNum,
                                            hv_NeckPara3, hv_NeckPara4, hv_NeckPara5, hv_NeckPara7, hv_NeckPara6,
                                            hv_NeckPara8, hv_NeckPara9, hv_NeckPara10, hv_NeckPara11, hv_NeckPara12,
                                            hv_ImgIdx_Neck, hv_NeckPara13, hvec_DefectValue, out hvec_DefectTypes_Neck,
                                            out hvec_DefectValue, out hvec_DefectImgIdx_Neck, out hv_NeckErrCode,
                                            out hv_NeckErrStr);
                                        ho_PadContourUnion.Dispose();
                                        // Merges the pad contour from the bond stage with the neck
                                        // region into one region. The result replaces this
                                        // object's pad contour output.
                                        HOperatorSet.Union1(ho_PadContour, out ho_PadContourUnion);
                                        ho_NeckRegUnion.Dispose();
                                        // Union1 merges all regions of a tuple into one. If
                                        // NeckReg holds no objects, the final union equals the
                                        // merged pad contour alone.
                                        HOperatorSet.Union1(ho_NeckReg, out ho_NeckRegUnion);
                                        ho_PadNeckUnion.Dispose();
                                        HOperatorSet.Union2(ho_PadContourUnion, ho_NeckRegUnion, out ho_PadNeckUnion);
                                        hvec_o_PadContours[hv_i] = new HObjectVector(ho_PadNeckUnion.CopyObj(1, -1));
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // The disabled neck stage also clears NeckReg, so the pad stage is
                            // handed an empty neck region for this object.
                            ho_NeckReg.Dispose();
                            HOperatorSet.GenEmptyObj(out ho_NeckReg);
                            HTuple end_val_NeckOff = hv_BallNum - 1;
                            HTuple step_val_NeckOff = 1;
                            for (hv_j = 0; hv_j.Continue(end_val_NeckOff, step_val_NeckOff); hv_j = hv_j.TupleAdd(step_val_NeckOff))
                            {
                                hvec_FailRegs_Neck[hv_j] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                                hvec_DefectTypes_Neck[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectImgIdx_Neck[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                                hvec_RefValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            }
                        }
                        //**Pad检测
                        hv_PadInspect = hvec_InspectParas[3][0].T.Clone();
                        if ((int)(hv_PadInspect) != 0)
                        {
                            // A skipped pad zone records type 32 and image index -1 but, unlike
                            // bond and neck, an empty failure region. Its value triplet is 0, 0, 0
                            // and its reference triplet is -2, 0, 0.
                            if ((int)(new HTuple(hvec_InspectParas[3][2].T.TupleEqual(-1))) != 0)
                            {
                                HTuple end_val_PadSkip = hv_BallNum - 1;
                                HTuple step_val_PadSkip = 1;
                                for (hv_j = 0; hv_j.Continue(end_val_PadSkip, step_val_PadSkip); hv_j = hv_j.TupleAdd(step_val_PadSkip))
                                {
                                    hvec_FailRegs_Pad[hv_j] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                                    hvec_DefectTypes_Pad[hv_j] = new HTupleVector(new HTuple(32));
                                    hvec_DefectImgIdx_Pad[hv_j] = new HTupleVector(new HTuple(-1));
                                    // The values 0, 0, 0 fill the three pad entries. The skip and
                                    // disabled paths write identical value and reference triplets
                                    // and differ only in their types and image indices.
                                    hvec_DefectValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                    hvec_RefValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                }
                            }
                            else
                            {
                                hv_Method = hvec_InspectParas[3][1].T.Clone();
                                //进入不同的检测方法
                                switch (hv_Method.I)
                                {
                                    case 0:
                                        hv_ImgIdx_Pad = hvec_InspectParas[3][2].T.Clone();
                                        ho_Img.Dispose();
                                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx_Pad);
                                        // Method 0 reads columns 3 to 7 as its five adaptive
                                        // settings and columns 8 to 12 as the shared pad settings.
                                        hv_AdativePara1 = hvec_InspectParas[3][3].T.Clone();
                                        hv_AdativePara2 = hvec_InspectParas[3][4].T.Clone();
                                        hv_AdativePara3 = hvec_InspectParas[3][5].T.Clone();
                                        hv_AdativePara4 = hvec_InspectParas[3][6].T.Clone();
                                        hv_AdativePara5 = hvec_InspectParas[3][7].T.Clone();
                                        hv_PadPara1 = hvec_InspectParas[3][8].T.Clone();
                                        hv_PadPara2 = hvec_InspectParas[3][9].T.Clone();
                                        hv_PadPara3 = hvec_InspectParas[3][10].T.Clone();
                                        hv_PadPara4 = hvec_InspectParas[3][11].T.Clone();
                                        hv_PadPara5 = hvec_InspectParas[3][12].T.Clone();
                                        HTuple end_val_Adative = hv_BallNum - 1;
                                        HTuple step_val_Adative = 1;
                                        for (hv_j = 0; hv_j.Continue(end_val_Adative, step_val_Adative); hv_j = hv_j.TupleAdd(step_val_Adative))
                                        {
                                            // Pad parameter 4 (index 11 in this layout) becomes
                                            // reference value 0, and slots 1 and 2 are fixed at 0.
                                            hvec_RefValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(hv_PadPara4)).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                        }
                                        // Freed before the call because the routine returns a new
                                        // failure vector through its out parameter.
                                        hvec_FailRegs_Pad.Dispose();
                                        // Reads the bond inspection region with the reject pad
                                        // removed, the bond contour and the neck region. Both
                                        // earlier stages must have run for this object before this
                                        // call.
                                        HTV_ArondBallSeg_Inspect_Adative(ho_Img, ho_BondInspectReg, ho_BondContour,
                                            ho_i_RejectReg, ho_NeckReg, out hvec_FailRegs_Pad, hv_BallNum,
                                            hv_AdativePara1, hv_AdativePara2, hv_AdativePara3, hv_AdativePara4,
                                            hv_AdativePara5, hv_PadPara1, hv_PadPara2, hv_PadPara3, hv_PadPara4,
                                            hv_PadPara5, hv_ImgIdx_Pad, hvec_DefectValue, out hvec_DefectTypes_Pad,
                                            out hvec_DefectValue, out hvec_DefectImgIdx_Pad, out hv_PadErrCode,
                                            out hv_PadErrStr);
                                        break;
                                    case 1:
                                        hv_ImgIdx_Pad = hvec_InspectParas[3][2].T.Clone();
                                        ho_Img.Dispose();
                                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx_Pad);
                                        // Method 1 reads columns 3 to 6 as its four global
                                        // settings and columns 7 to 11 as the shared pad settings.
                                        hv_GlobalPara1 = hvec_InspectParas[3][3].T.Clone();
                                        hv_GlobalPara2 = hvec_InspectParas[3][4].T.Clone();
                                        hv_GlobalPara3 = hvec_InspectParas[3][5].T.Clone();
                                        hv_GlobalPara4 = hvec_InspectParas[3][6].T.Clone();
                                        hv_PadPara1 = hvec_InspectParas[3][7].T.Clone();
                                        hv_PadPara2 = hvec_InspectParas[3][8].T.Clone();
                                        hv_PadPara3 = hvec_InspectParas[3][9].T.Clone();
                                        hv_PadPara4 = hvec_InspectParas[3][10].T.Clone();
                                        hv_PadPara5 = hvec_InspectParas[3][11].T.Clone();
                                        HTuple end_val_Global = hv_BallNum - 1;
                                        HTuple step_val_Global = 1;
                                        for (hv_j = 0; hv_j.Continue(end_val_Global, step_val_Global); hv_j = hv_j.TupleAdd(step_val_Global))
                                        {
                                            // Here pad parameter 4 comes from index 10, because
                                            // the global layout is one entry shorter.
                                            hvec_RefValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(hv_PadPara4)).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                        }
                                        hvec_FailRegs_Pad.Dispose();
                                        // Receives the same region inputs, ball count and shared
                                        // pad settings as the adaptive routine; only the four
                                        // method settings differ.
                                        HTV_AroundBallSeg_Inspect_Global(ho_Img, ho_BondInspectReg, ho_BondContour,
                                            ho_i_RejectReg, ho_NeckReg, out hvec_FailRegs_Pad, hv_BallNum,
                                            hv_GlobalPara1, hv_GlobalPara2, hv_GlobalPara3, hv_GlobalPara4,
                                            hv_PadPara1, hv_PadPara2, hv_PadPara3, hv_PadPara4, hv_PadPara5,
                                            hv_ImgIdx_Pad, hvec_DefectValue, out hvec_DefectTypes_Pad,
                                            out hvec_DefectValue, out hvec_DefectImgIdx_Pad, out hv_PadErrCode,
                                            out hv_PadErrStr);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // With the pad stage disabled, every ball gets an empty failure
                            // region, no types and no image indices. Values and references take
                            // the same triplets as in the skip path.
                            HTuple end_val_PadOff = hv_BallNum - 1;
                            HTuple step_val_PadOff = 1;
                            for (hv_j = 0; hv_j.Continue(end_val_PadOff, step_val_PadOff); hv_j = hv_j.TupleAdd(step_val_PadOff))
                            {
                                hvec_FailRegs_Pad[hv_j] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                                hvec_DefectTypes_Pad[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectImgIdx_Pad[hv_j] = new HTupleVector(new HTuple());
                                hvec_DefectValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                hvec_RefValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                            }
                        }
                        //**合并bond、线颈和Pad的结果
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // A fresh vector per object keeps the previous object's failure
                            // regions out of this one.
                            hvec_FailRegs = dh.Add(new HObjectVector(1));
                        }
                        // New type and image-index vectors are made per object for the same reason
                        // as the failure vector above.
                        hvec_DefectTypes = new HTupleVector(1);
                        hvec_DefectImgIdx = new HTupleVector(1);
                        HTuple end_val_Merge = hv_BallNum - 1;
                        HTuple step_val_Merge = 1;
                        // Runs over the count taken before the bond stage. Each zone vector must
                        // therefore hold BallNum entries, which comes from a zone branch above
                        // writing entries 0 to BallNum - 1 or from a routine returning the vector.
                        for (hv_j = 0; hv_j.Continue(end_val_Merge, step_val_Merge); hv_j = hv_j.TupleAdd(step_val_Merge))
                        {
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                ho_FailRegs_BondNeck.Dispose();
                                // Joins the three zones' failure regions for ball j into one
                                // object tuple. An empty zone adds nothing.
                                HOperatorSet.ConcatObj(hvec_FailRegs_Bond[hv_j].O, hvec_FailRegs_Neck[hv_j].O, out ho_FailRegs_BondNeck);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                ho_FailRegs_All.Dispose();
                                // Pad regions come first in the merged tuple, followed by bond and
                                // then neck. The types and image indices below run bond, neck,
                                // pad, so region order does not follow type order.
                                HOperatorSet.ConcatObj(hvec_FailRegs_Pad[hv_j].O, ho_FailRegs_BondNeck, out ho_FailRegs_All);
                            }
                            hvec_FailRegs[hv_j] = new HObjectVector(ho_FailRegs_All.CopyObj(1, -1));
                            // Types and image indices are both concatenated bond, neck, pad. This
                            // keeps them aligned position by position for each ball.
                            hvec_DefectTypes[hv_j] = new HTupleVector(hvec_DefectTypes_Bond[hv_j].T.TupleConcat(hvec_DefectTypes_Neck[hv_j].T).TupleConcat(hvec_DefectTypes_Pad[hv_j].T));
                            // Example: bond types [32], neck [] and pad [5] give types [32, 5].
                            // Image indices [-1], [] and [2] give [-1, 2], so position k of one
                            // tuple matches position k of the other.
                            hvec_DefectImgIdx[hv_j] = new HTupleVector(hvec_DefectImgIdx_Bond[hv_j].T.TupleConcat(hvec_DefectImgIdx_Neck[hv_j].T).TupleConcat(hvec_DefectImgIdx_Pad[hv_j].T));
                        }
                    }
                    else
                    {
                        // With the master switch off, every ball gets empty regions and types.
                        // Values and reference values are reset to -2 for bond and neck, with
                        // value triplet 0, 0, 0 and reference triplet -2, 0, 0 for pad.
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_FailRegs = dh.Add(new HObjectVector(1));
                        }
                        // Fresh per-object vectors here too, filled below with one empty entry per
                        // ball.
                        hvec_DefectTypes = new HTupleVector(1);
                        hvec_DefectImgIdx = new HTupleVector(1);
                        HTuple end_val_Off = hv_BallNum - 1;
                        HTuple step_val_Off = 1;
                        for (hv_j = 0; hv_j.Continue(end_val_Off, step_val_Off); hv_j = hv_j.TupleAdd(step_val_Off))
                        {
                            hvec_FailRegs[hv_j] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                            hvec_DefectTypes[hv_j] = new HTupleVector(new HTuple());
                            hvec_DefectImgIdx[hv_j] = new HTupleVector(new HTuple());
                            hvec_DefectValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            hvec_DefectValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            hvec_DefectValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                            hvec_RefValue[hv_j][1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            hvec_RefValue[hv_j][2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                            hvec_RefValue[hv_j][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                    }
                    // Clones are stored because the locals are reused and overwritten for the next
                    // object.
                    hvec_o_FailRegs[hv_i] = hvec_FailRegs.Clone();
                    hvec_o_DefectTypes[hv_i] = hvec_DefectTypes.Clone();
                    // The value vector cloned here is the one returned by the last stage routine
                    // that ran, or else the object's input vector with the slots written by the
                    // branches above.
                    hvec_o_DefectValue[hv_i] = hvec_DefectValue.Clone();
                    hvec_o_DefectImgIdx[hv_i] = hvec_DefectImgIdx.Clone();
                    hvec_o_RefValue[hv_i] = hvec_RefValue.Clone();
                }
                // The overall result is decided by defect types alone. Failure regions and values
                // do not enter the error code.
                HTV_Vector_to_Tuple_2d(hvec_o_DefectTypes, out hv_AllDefectTypes, out hv_FlattenErrCode,
                   out hv_FlattenErrStr);
                HOperatorSet.TupleSum(hv_AllDefectTypes, out hv_DefectTypeSum);
                // The defect type codes of all balls of all objects are summed, and any positive
                // sum yields 1. For example, one ball with type 32 and all others empty gives 32,
                // which gives ErrCode 1.
                if ((int)(new HTuple(hv_DefectTypeSum.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "aroundBond has defcet";
                }
                else
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Success to inspect aroundBond";
                }
                // 释放资源
                ho_EmptyObj.Dispose();
                ho_EmptyRegion.Dispose();
                ho_AllBalls.Dispose();
                ho_Ball.Dispose();
                ho_RefPad.Dispose();
                ho_RefRejectPad.Dispose();
                ho_Img.Dispose();
                ho_BondContour.Dispose();
                ho_BondInspectReg.Dispose();
                ho_PadContour.Dispose();
                ho_NeckReg.Dispose();
                ho_PadContourUnion.Dispose();
                ho_NeckRegUnion.Dispose();
                ho_PadNeckUnion.Dispose();
                ho_FailRegs_BondNeck.Dispose();
                ho_FailRegs_All.Dispose();
                hvec_FailRegs_Bond.Dispose();
                hvec_FailRegs_Neck.Dispose();
                hvec_FailRegs_Pad.Dispose();
                hvec_FailRegs.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Only the locals are freed before rethrowing. The outputs keep whatever had been
                // written up to the failure.
                ho_EmptyObj.Dispose();
                ho_EmptyRegion.Dispose();
                ho_AllBalls.Dispose();
                ho_Ball.Dispose();
                ho_RefPad.Dispose();
                ho_RefRejectPad.Dispose();
                ho_Img.Dispose();
                ho_BondContour.Dispose();
                ho_BondInspectReg.Dispose();
                ho_PadContour.Dispose();
                ho_NeckReg.Dispose();
                ho_PadContourUnion.Dispose();
                ho_NeckRegUnion.Dispose();
                ho_PadNeckUnion.Dispose();
                ho_FailRegs_BondNeck.Dispose();
                ho_FailRegs_All.Dispose();
                hvec_FailRegs_Bond.Dispose();
                hvec_FailRegs_Neck.Dispose();
                hvec_FailRegs_Pad.Dispose();
                hvec_FailRegs.Dispose();

                // The caught exception object is thrown again, so callers receive the HALCON error
                // that stopped the inspection.
                throw HDevExpDefaultException;
            }
        }
    }
}
