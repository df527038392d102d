/*
 * Runs bond inspection over a batch of inspection objects and collects the results by object and
 * by region into nested HALCON vectors. The output vectors are first filled with empty
 * placeholders for each object, so every object index exists even if processing stops early. For
 * each object the code resolves a model-to-image homography from its OnWhat name and maps the
 * bond, pad and reject regions into the image frame. It then sends every bond region, with the
 * reject area removed, to a threshold, measure or model inspection helper chosen by that region's
 * defect parameters. Results for each region are gathered in local vectors that are reset for each
 * object and then copied into the outputs at that object's index.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Each object index from 0 to hv_i_ObjNum-1 is read from hvec_i_BondObjs and
        /// hvec_i_BondInspectParas, so both need at least that many entries. When the mapping
        /// lookup fails, the method returns early with hv_o_ErrCode and hv_o_ErrStr set. Any
        /// HalconException is rethrown after the local objects are disposed.
        /// </summary>
        public static void HTV_bonds_inspect(HObject ho_i_Imgs, HObjectVector hvec_i_BondObjs, out HObjectVector hvec_o_BondContours,
        out HObjectVector hvec_o_PadRegions, out HObjectVector hvec_o_PadRejectRegions, out HObjectVector hvec_o_FailRegs, HTuple hv_i_ObjNum, HTupleVector hvec_i_ObjOnWhatName,
        HTupleVector hvec_i_RefHomMatMod2ImgFrame, HTupleVector hvec_i_RefHomMatMod2ImgIc, HTupleVector hvec_i_BondInspectParas,
        out HTupleVector hvec_o_BallType, out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx,
        out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_f_FailRegs = null, ho_BondObj = null, ho_RejectObj = null;
            HObject ho_r_CurPadRegion = null, ho__PadRegion = null, ho_ModelImage = null;
            HObject ho_u_BondOnOriImg = null, ho_r_UnionRejectRegion = null;
            HObject ho__RejectRegionAffinTrans = null, ho__BondContours = null;
            HObject ho__EmptyFailReg = null, ho__CurBondRegion = null;
            HObject ho__CurFailRegion = null, ho__EmptyRegion = null;
            HObject ho__CurBondContour = null, ho__CurPadRegion = null;

            // Holds the object vector of the current object only. It is replaced by a clone at the
            // start of each outer iteration.
            HObjectVector hvec_ZthBondObjs = new HObjectVector(1);
            HObjectVector hvec_ZthFailRegs = new HObjectVector(1);
            // Local control variables 

            HTuple hv_Index = null, hv_MeasureBondNo = null, hv_MatchBondNo = null;
            HTuple hv_BondOnWhat = new HTuple(), hv_ZthBondUsedHomMatOnWhatName = new HTuple();
            HTuple hv_ZthBondHomMatMod2FrameTotal = new HTuple(), hv_ZthBondHomMatMod2FrameTotal_Err = new HTuple();
            HTuple hv_ZthBondHomMatMod2FrameTotal_Err_Str = new HTuple(), hv_HomMatSum = new HTuple();
            HTuple hv_BondInspectMethod = new HTuple(), hv_Bond_DetectionType = new HTuple();
            HTuple hv_MetrologyType = new HTuple(), hv_MetrologyHandle = new HTuple();
            HTuple hv_ModelType = new HTuple(), hv_ModelID = new HTuple();
            HTuple hv_ZthBondRegionNum = new HTuple(), hv_DetectionNum = new HTuple();
            HTuple hv_DefectType = new HTuple(), hv_DefectImgIdx = new HTuple();
            HTuple hv_InspectMethod = new HTuple(), hv_InspectImgIdx = new HTuple();
            HTuple hv_ThreshBallSize = new HTuple(), hv_ThreshGray = new HTuple();
            HTuple hv_ClosingSize = new HTuple(), hv_BondOverSizeFactor = new HTuple();
            HTuple hv_BondUnderSizeFactor = new HTuple(), hv_StatusCode = new HTuple();
            HTuple hv_StatusDescription = new HTuple(), hv_IsPreJudge = new HTuple();
            HTuple hv_SegRegAreaFactor = new HTuple(), hv_BondNum = new HTuple();
            HTuple hv_Score = new HTuple(), hv_AngleStart = new HTuple();
            HTuple hv_AngleExt = new HTuple(), hv_BondSize = new HTuple();
            HTuple hv_IsBondRegRefine = new HTuple(), hv_AddNum = new HTuple();
            HTuple hv_OverLap = new HTuple(), hv_MinHistScore = new HTuple();

            // The constructor argument is the nesting depth. hvec_DefectValue and hvec_RefValue
            // are depth 3: indexed by region, then two inner levels that come from the inspection
            // helpers.
            HTupleVector hvec_ZthBondInspectParas = new HTupleVector(1);
            HTupleVector hvec_ZthBondDefectParas = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx = new HTupleVector(1);
            HTupleVector hvec_DefectTypes = new HTupleVector(1);
            HTupleVector hvec_DefectValue = new HTupleVector(3);
            HTupleVector hvec_RefValue = new HTupleVector(3);
            HTupleVector hvec_CurDefectParas = new HTupleVector(1);
            HTupleVector hvec_CurDefectValues = new HTupleVector(1);
            HTupleVector hvec_CurRefValues = new HTupleVector(1);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_f_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_BondObj);
            HOperatorSet.GenEmptyObj(out ho_RejectObj);
            HOperatorSet.GenEmptyObj(out ho_r_CurPadRegion);
            HOperatorSet.GenEmptyObj(out ho__PadRegion);
            HOperatorSet.GenEmptyObj(out ho_ModelImage);
            HOperatorSet.GenEmptyObj(out ho_u_BondOnOriImg);
            HOperatorSet.GenEmptyObj(out ho_r_UnionRejectRegion);
            HOperatorSet.GenEmptyObj(out ho__RejectRegionAffinTrans);
            HOperatorSet.GenEmptyObj(out ho__BondContours);
            HOperatorSet.GenEmptyObj(out ho__EmptyFailReg);
            HOperatorSet.GenEmptyObj(out ho__CurBondRegion);
            HOperatorSet.GenEmptyObj(out ho__CurFailRegion);
            HOperatorSet.GenEmptyObj(out ho__EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho__CurBondContour);
            HOperatorSet.GenEmptyObj(out ho__CurPadRegion);
            // The out object vectors are given values before the try block and are rebuilt inside
            // it with their final nesting.
            hvec_o_BondContours = new HObjectVector(1);
            hvec_o_PadRegions = new HObjectVector(1);
            hvec_o_PadRejectRegions = new HObjectVector(1);
            hvec_o_FailRegs = new HObjectVector(2);
            try
            {
                // Defect types and image indices are depth 2, as [object][region]. Defect and
                // reference values are depth 4: [object][region] plus the two inner levels the
                // helpers return.
                hvec_o_DefectTypes = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                hvec_o_RefValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                
                // This empty object serves only as filler. Copies of it become the placeholder
                // entries of the output vectors.
                ho_f_FailRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_f_FailRegs);
                
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Fail regions are nested twice, as [object][region]. Contours, pad regions
                    // and reject regions below are nested once, with one object tuple per object.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_f_FailRegs)))));
                }

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_BondContours = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_f_FailRegs))));
                }

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_PadRegions = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_f_FailRegs))));
                }

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_PadRejectRegions = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_f_FailRegs))));
                }
                // Pre-fill loop. For hv_i_ObjNum = 3, indices 0, 1 and 2 each get empty entries.
                // For 0 or less the loop body never runs, and each vector keeps only the single
                // empty entry inserted above.
                HTuple end_val9 = hv_i_ObjNum - 1;
                HTuple step_val9 = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val9, step_val9); hv_Index = hv_Index.TupleAdd(step_val9))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_o_FailRegs[hv_Index] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_f_FailRegs))));
                    }
                    // CopyObj(1, -1) copies every object in the tuple, so each slot holds its own
                    // handle rather than sharing ho_f_FailRegs.
                    hvec_o_BondContours[hv_Index] = new HObjectVector(ho_f_FailRegs.CopyObj(1, -1));
                    hvec_o_PadRegions[hv_Index] = new HObjectVector(ho_f_FailRegs.CopyObj(1, -1));
                    hvec_o_PadRejectRegions[hv_Index] = new HObjectVector(ho_f_FailRegs.CopyObj(1, -1));
                    
                    hvec_o_DefectTypes[hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    
                    hvec_o_DefectValue[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                    hvec_o_RefValue[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                // Starts with one empty entry and is filled by object index in the main loop.
                hvec_o_BallType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));

                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // These are separate 1-based counters for measure objects and match objects. They
                // number the detection names in the order such objects are met.
                hv_MeasureBondNo = 1;
                hv_MatchBondNo = 1;

                HTuple end_val32 = hv_i_ObjNum - 1;
                HTuple step_val32 = 1;
                // Main loop over objects. Each iteration overwrites the placeholders at index
                // hv_Index with real results.
                for (hv_Index = 0; hv_Index.Continue(end_val32, step_val32); hv_Index = hv_Index.TupleAdd(step_val32))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_ZthBondObjs = hvec_i_BondObjs.At(hv_Index).Clone();
                    }
                    ho_BondObj.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Element 0 holds the bond regions in both object layouts described below.
                        ho_BondObj = hvec_ZthBondObjs[0].O.CopyObj(1, -1);
                    }

                    // Index [0][0][i] holds the per-object inspect parameters, and [1][i] holds
                    // the per-region defect parameters. Entry 0 is the OnWhat name, and entry 1 is
                    // the bond inspect method.
                    hvec_ZthBondInspectParas = hvec_i_BondInspectParas[0][0][hv_Index];

                    // The OnWhat name, together with the flattened name list, picks the homography
                    // for this object.
                    hv_BondOnWhat = hvec_ZthBondInspectParas[0].T.Clone();
                    // The full hvec_i_ObjOnWhatName vector is flattened and passed for every
                    // object. The OnWhat name selects which mapping applies.
                    hv_ZthBondUsedHomMatOnWhatName = hvec_i_ObjOnWhatName.ConvertVectorToTuple();

                    // The helper returns the model-to-frame matrix for this object plus an error
                    // code and message. A negative code stops the whole run.
                    HTV_Gen_HomMat_onWhat(hv_BondOnWhat, hv_ZthBondUsedHomMatOnWhatName, hvec_i_RefHomMatMod2ImgFrame,
                        hvec_i_RefHomMatMod2ImgIc, out hv_ZthBondHomMatMod2FrameTotal, out hv_ZthBondHomMatMod2FrameTotal_Err,
                        out hv_ZthBondHomMatMod2FrameTotal_Err_Str);

                    // On this early return, objects before hv_Index already hold their results,
                    // and later objects keep the empty placeholders. The error code and text are
                    // copied from the helper.
                    if ((int)(new HTuple(hv_ZthBondHomMatMod2FrameTotal_Err.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = hv_ZthBondHomMatMod2FrameTotal_Err.Clone();
                        hv_o_ErrStr = hv_ZthBondHomMatMod2FrameTotal_Err_Str.Clone();
                        ho_f_FailRegs.Dispose();
                        ho_BondObj.Dispose();
                        ho_RejectObj.Dispose();
                        ho_r_CurPadRegion.Dispose();
                        ho__PadRegion.Dispose();
                        ho_ModelImage.Dispose();
                        ho_u_BondOnOriImg.Dispose();
                        ho_r_UnionRejectRegion.Dispose();
                        ho__RejectRegionAffinTrans.Dispose();
                        ho__BondContours.Dispose();
                        ho__EmptyFailReg.Dispose();
                        ho__CurBondRegion.Dispose();
                        ho__CurFailRegion.Dispose();
                        ho__EmptyRegion.Dispose();
                        ho__CurBondContour.Dispose();
                        ho__CurPadRegion.Dispose();
                        hvec_ZthBondObjs.Dispose();
                        hvec_ZthFailRegs.Dispose();

                        return;
                    }


                    // The matrix entries are summed, and a sum of exactly -12 is reported as error
                    // code 1 with its own message before any region is mapped.
                    HOperatorSet.TupleSum(hv_ZthBondHomMatMod2FrameTotal, out hv_HomMatSum);
                    
                    if ((int)(new HTuple(hv_HomMatSum.TupleEqual(-12))) != 0)
                    {
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "mapping matrix is invalid!";
                        ho_f_FailRegs.Dispose();
                        ho_BondObj.Dispose();
                        ho_RejectObj.Dispose();
                        ho_r_CurPadRegion.Dispose();
                        ho__PadRegion.Dispose();
                        ho_ModelImage.Dispose();
                        ho_u_BondOnOriImg.Dispose();
                        ho_r_UnionRejectRegion.Dispose();
                        ho__RejectRegionAffinTrans.Dispose();
                        ho__BondContours.Dispose();
                        ho__EmptyFailReg.Dispose();
                        ho__CurBondRegion.Dispose();
                        ho__CurFailRegion.Dispose();
                        ho__EmptyRegion.Dispose();
                        ho__CurBondContour.Dispose();
                        ho__CurPadRegion.Dispose();
                        hvec_ZthBondObjs.Dispose();
                        hvec_ZthFailRegs.Dispose();

                        return;
                    }

                    // Entry 1 decides the object layout and the meaning of entries 2 and 3, as the
                    // comment below describes.
                    hv_BondInspectMethod = hvec_ZthBondInspectParas[1].T.Clone();


                    // Method 1 uses a different object layout: [0] bond regions, [1] reject
                    // regions. Any other method expects [0] bond, [1] pad, [2] reject and [3] model
                    // image. The inspect parameters at [2] and [3] also change meaning between
                    // the two branches.
                    if ((int)(new HTuple(hv_BondInspectMethod.TupleEqual(1))) != 0)
                    {
                        ho_RejectObj.Dispose();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            ho_RejectObj = hvec_ZthBondObjs[1].O.CopyObj(1, -1);
                        }

                        // The counter is a number, so concatenating it gives names such as
                        // "BondMeasure1" and "BondMeasure2". Only method-1 objects advance it.
                        hv_Bond_DetectionType = "BondMeasure" + hv_MeasureBondNo;
                        hv_MeasureBondNo = hv_MeasureBondNo + 1;
                        hv_MetrologyType = hvec_ZthBondInspectParas[2].T.Clone();
                        hv_MetrologyHandle = hvec_ZthBondInspectParas[3].T.Clone();
                    }
                    else
                    {
                        // Match objects use their own counter. Objects with methods [1, 0, 1] are
                        // named BondMeasure1, BondMatch1 and BondMeasure2.
                        hv_Bond_DetectionType = "BondMatch" + hv_MatchBondNo;
                        hv_MatchBondNo = hv_MatchBondNo + 1;

                        ho_r_CurPadRegion.Dispose();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            ho_r_CurPadRegion = hvec_ZthBondObjs[1].O.CopyObj(1, -1);
                        }

                        ho__PadRegion.Dispose();
                        // Pad regions are mapped with the same matrix as the bonds, so a pad
                        // region and a bond region with the same index stay aligned in the image
                        // frame.
                        HOperatorSet.AffineTransRegion(ho_r_CurPadRegion, out ho__PadRegion,
                            hv_ZthBondHomMatMod2FrameTotal, "nearest_neighbor");
                        ho_RejectObj.Dispose();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            ho_RejectObj = hvec_ZthBondObjs[2].O.CopyObj(1, -1);
                        }

                        ho_ModelImage.Dispose();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            ho_ModelImage = hvec_ZthBondObjs[3].O.CopyObj(1, -1);
                        }

                        // Model type and ID are read here and are used later by the model
                        // inspection case.
                        hv_ModelType = hvec_ZthBondInspectParas[2].T.Clone();
                        hv_ModelID = hvec_ZthBondInspectParas[3].T.Clone();
                    }

                    // The defect parameters of this object hold one entry per bond region, indexed
                    // by hv_DetectionNum in the inner loop.
                    hvec_ZthBondDefectParas = hvec_i_BondInspectParas[1][hv_Index];
                    ho_u_BondOnOriImg.Dispose();
                    // Bond regions go from the model frame to the image frame. Their count sets
                    // how many regions the inner loop inspects.
                    HOperatorSet.AffineTransRegion(ho_BondObj, out ho_u_BondOnOriImg, hv_ZthBondHomMatMod2FrameTotal,
                        "nearest_neighbor");
                    HOperatorSet.CountObj(ho_u_BondOnOriImg, out hv_ZthBondRegionNum);

                    ho_r_UnionRejectRegion.Dispose();
                    // The reject regions are merged into one region first, so that a single
                    // Difference per bond region removes all of them.
                    HOperatorSet.Union1(ho_RejectObj, out ho_r_UnionRejectRegion);
                    ho__RejectRegionAffinTrans.Dispose();
                    HOperatorSet.AffineTransRegion(ho_r_UnionRejectRegion, out ho__RejectRegionAffinTrans, hv_ZthBondHomMatMod2FrameTotal,
                        "nearest_neighbor");


                    // The accumulators are reset for each object so that results from the previous
                    // object cannot remain at region indices this object does not reach.
                    hvec_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_DefectTypes = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_DefectValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                    hvec_RefValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                    ho__BondContours.Dispose();
                    HOperatorSet.GenEmptyObj(out ho__BondContours);
                    ho__EmptyFailReg.Dispose();
                    HOperatorSet.GenEmptyObj(out ho__EmptyFailReg);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // A fresh vector with one empty fail region at index 0. If the object has
                        // no bond regions, this empty entry is what gets stored for it.
                        hvec_ZthFailRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho__EmptyFailReg))));
                    }
                    // Inner loop over the mapped bond regions. With zero regions it does not run,
                    // and the object's outputs keep the empty entries created above.
                    HTuple end_val106 = hv_ZthBondRegionNum - 1;
                    HTuple step_val106 = 1;
                    for (hv_DetectionNum = 0; hv_DetectionNum.Continue(end_val106, step_val106); hv_DetectionNum = hv_DetectionNum.TupleAdd(step_val106))
                    {
                        ho__CurBondRegion.Dispose();
                        // SelectObj counts from 1, so the 0-based loop index is shifted by one.
                        HOperatorSet.SelectObj(ho_u_BondOnOriImg, out ho__CurBondRegion, hv_DetectionNum + 1);
                        {
                            HObject ExpTmpOutVar_0;
                            // The reject area is removed from the bond region before any
                            // inspection sees it.
                            HOperatorSet.Difference(ho__CurBondRegion, ho__RejectRegionAffinTrans, out ExpTmpOutVar_0);
                            ho__CurBondRegion.Dispose();
                            ho__CurBondRegion = ExpTmpOutVar_0;
                        }

                        // Slot 1 of the defect parameters is the inspection image index in all
                        // three methods. The value -1 in that slot marks the region as one that is
                        // not inspected.
                        hvec_CurDefectParas = hvec_ZthBondDefectParas[hv_DetectionNum];
                        if ((int)(new HTuple(hvec_CurDefectParas[1].T.TupleEqual(-1))) != 0)
                        {
                            // A region that is not inspected is recorded with defect type 32 and
                            // image index -1. Its defect value is -1 and its whole masked bond
                            // region is the fail region, with an empty contour. No helper is
                            // called.
                            hv_DefectType = 32;
                            hv_DefectImgIdx = hvec_CurDefectParas[1].T.Clone();
                            hvec_CurDefectValues = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                            ho__CurFailRegion.Dispose();
                            ho__CurFailRegion = ho__CurBondRegion.CopyObj(1, -1);
                            ho__EmptyRegion.Dispose();
                            HOperatorSet.GenEmptyRegion(out ho__EmptyRegion);
                            ho__CurBondContour.Dispose();
                            ho__CurBondContour = ho__EmptyRegion.CopyObj(1, -1);
                        }
                        else
                        {
                            hv_InspectMethod = hvec_CurDefectParas[0].T.Clone();
                            // The integer value of slot 0 chooses the inspection helper for this
                            // region.
                            switch (hv_InspectMethod.I)
                            {
                                // Threshold layout: slot 2 is the ball size threshold, slot 3 the
                                // gray threshold, slot 4 the closing size, and slots 5 and 6 the
                                // over-size and under-size factors.
                                case 0:
                                    hv_InspectImgIdx = hvec_CurDefectParas[1].T.Clone();
                                    hv_ThreshBallSize = hvec_CurDefectParas[2].T.Clone();
                                    hv_ThreshGray = hvec_CurDefectParas[3].T.Clone();
                                    hv_ClosingSize = hvec_CurDefectParas[4].T.Clone();
                                    hv_BondOverSizeFactor = hvec_CurDefectParas[5].T.Clone();
                                    hv_BondUnderSizeFactor = hvec_CurDefectParas[6].T.Clone();
                                    // For objects with bond method 0, thresholding runs on the
                                    // matching pad region. For other objects it runs on the bond
                                    // region itself.
                                    if ((int)(new HTuple(hv_BondInspectMethod.TupleEqual(0))) != 0)
                                    {
                                        ho__CurPadRegion.Dispose();
                                        // The pad region is selected with the bond region's index,
                                        // which relies on pads and bonds having the same count and
                                        // order.
                                        HOperatorSet.SelectObj(ho__PadRegion, out ho__CurPadRegion, hv_DetectionNum + 1);
                                        {
                                            HObject ExpTmpOutVar_0;
                                            HOperatorSet.Difference(ho__CurPadRegion, ho__RejectRegionAffinTrans, out ExpTmpOutVar_0);
                                            ho__CurPadRegion.Dispose();
                                            ho__CurPadRegion = ExpTmpOutVar_0;
                                        }
                                        ho__CurBondContour.Dispose();
                                        ho__CurFailRegion.Dispose();
                                        HTV_Bond_Inspect_threshold(ho_i_Imgs, ho__CurPadRegion, out ho__CurBondContour,
                                            out ho__CurFailRegion, hv_InspectImgIdx, hv_ThreshBallSize,
                                            hv_ThreshGray, hv_ClosingSize, hv_BondOverSizeFactor,
                                            hv_BondUnderSizeFactor, out hv_DefectType, out hv_DefectImgIdx,
                                            out hvec_CurDefectValues, out hvec_CurRefValues, out hv_StatusCode,
                                            out hv_StatusDescription);
                                    }
                                    else
                                    {
                                        ho__CurBondContour.Dispose();
                                        ho__CurFailRegion.Dispose();
                                        HTV_Bond_Inspect_threshold(ho_i_Imgs, ho__CurBondRegion, out ho__CurBondContour,
                                            out ho__CurFailRegion, hv_InspectImgIdx, hv_ThreshBallSize,
                                            hv_ThreshGray, hv_ClosingSize, hv_BondOverSizeFactor,
                                            hv_BondUnderSizeFactor, out hv_DefectType, out hv_DefectImgIdx,
                                            out hvec_CurDefectValues, out hvec_CurRefValues, out hv_StatusCode,
                                            out hv_StatusDescription);
                                    }

                                    break;
                                // Measure layout: slots 2 and 3 are the size factors, slot 4 the
                                // pre-judge flag, slot 5 the gray threshold and slot 6 the segment
                                // area factor.
                                case 1:
                                    hv_InspectImgIdx = hvec_CurDefectParas[1].T.Clone();
                                    hv_BondOverSizeFactor = hvec_CurDefectParas[2].T.Clone();
                                    hv_BondUnderSizeFactor = hvec_CurDefectParas[3].T.Clone();
                                    hv_IsPreJudge = hvec_CurDefectParas[4].T.Clone();
                                    hv_ThreshGray = hvec_CurDefectParas[5].T.Clone();
                                    hv_SegRegAreaFactor = hvec_CurDefectParas[6].T.Clone();
                                    ho__CurBondContour.Dispose();
                                    ho__CurFailRegion.Dispose();
                                    // Measure inspection also receives the homography and the
                                    // region index, plus the metrology type and handle taken
                                    // from this object's method-1 parameters.
                                    HTV_Bond_Inspect_measure(ho_i_Imgs, ho__CurBondRegion, out ho__CurBondContour,
                                        out ho__CurFailRegion, hv_ZthBondHomMatMod2FrameTotal, hv_DetectionNum, hv_InspectImgIdx,
                                        hv_MetrologyType, hv_MetrologyHandle, hv_BondOverSizeFactor,
                                        hv_BondUnderSizeFactor, hv_IsPreJudge, hv_ThreshGray,
                                        hv_SegRegAreaFactor, out hv_DefectType, out hv_DefectImgIdx,
                                        out hvec_CurDefectValues, out hvec_CurRefValues, out hv_StatusCode,
                                        out hv_StatusDescription);
                                    break;
                                // Model layout reads slots 2 to 10, so a region using this method
                                // needs at least 11 parameter entries.
                                case 2:
                                    hv_InspectImgIdx = hvec_CurDefectParas[1].T.Clone();
                                    hv_BondNum = hvec_CurDefectParas[2].T.Clone();
                                    hv_Score = hvec_CurDefectParas[3].T.Clone();
                                    hv_AngleStart = hvec_CurDefectParas[4].T.Clone();
                                    hv_AngleExt = hvec_CurDefectParas[5].T.Clone();
                                    hv_BondSize = hvec_CurDefectParas[6].T.Clone();
                                    hv_IsBondRegRefine = hvec_CurDefectParas[7].T.Clone();
                                    hv_AddNum = hvec_CurDefectParas[8].T.Clone();
                                    hv_OverLap = hvec_CurDefectParas[9].T.Clone();
                                    hv_MinHistScore = hvec_CurDefectParas[10].T.Clone();
                                    ho__CurBondContour.Dispose();
                                    ho__CurFailRegion.Dispose();
                                    // Model inspection compares against this object's model image
                                    // ([3]). It uses the model type and ID taken in the non-measure
                                    // branch.
                                    HTV_Bond_Inspect_model(ho_i_Imgs, ho_ModelImage, ho__CurBondRegion, out ho__CurBondContour,
                                        out ho__CurFailRegion, hv_InspectImgIdx, hv_BondNum,
                                        hv_ModelType, hv_ModelID, hv_Score,
                                        hv_AngleStart, hv_AngleExt, hv_BondSize,
                                        hv_IsBondRegRefine, hv_AddNum, hv_OverLap, hv_MinHistScore,
                                        out hv_DefectType, out hv_DefectImgIdx, out hvec_CurDefectValues, out hvec_CurRefValues,
                                        out hv_StatusCode, out hv_StatusDescription);
                                    break;
                            }
                        }

                        // Results are stored at the region index. The helper's value vectors are
                        // wrapped one level deeper to fit the depth-3 accumulators.
                        hvec_DefectTypes[hv_DetectionNum] = new HTupleVector(hv_DefectType).Clone();
                        hvec_DefectImgIdx[hv_DetectionNum] = new HTupleVector(hv_DefectImgIdx).Clone();
                        hvec_DefectValue[hv_DetectionNum] = new HTupleVector(2).Insert(0, hvec_CurDefectValues);
                        hvec_RefValue[hv_DetectionNum] = new HTupleVector(2).Insert(0, hvec_CurRefValues);
                        {
                            HObject ExpTmpOutVar_0;
                            // Contours of all regions are appended into one object tuple, in
                            // region order, for this object.
                            HOperatorSet.ConcatObj(ho__BondContours, ho__CurBondContour, out ExpTmpOutVar_0);
                            ho__BondContours.Dispose();
                            ho__BondContours = ExpTmpOutVar_0;
                        }
                        // Region 0 overwrites the empty placeholder in hvec_ZthFailRegs, and later
                        // regions extend the vector.
                        hvec_ZthFailRegs[hv_DetectionNum] = new HObjectVector(ho__CurFailRegion.CopyObj(1, -1));
                    }
                    // The per-object results are copied into the outputs at the object index,
                    // replacing the placeholders from the pre-fill loop.
                    hvec_o_FailRegs[hv_Index] = hvec_ZthFailRegs.Clone();
                    hvec_o_BondContours[hv_Index] = new HObjectVector(ho__BondContours.CopyObj(1, -1));
                    // For bond method 0 the pad output holds the mapped pad regions. For other
                    // methods it holds the mapped bond regions, without the reject area removed.
                    if ((int)(new HTuple(hv_BondInspectMethod.TupleEqual(0))) != 0)
                    {
                        hvec_o_PadRegions[hv_Index] = new HObjectVector(ho__PadRegion.CopyObj(1, -1));
                    }
                    else
                    {
                        hvec_o_PadRegions[hv_Index] = new HObjectVector(ho_u_BondOnOriImg.CopyObj(1, -1));
                    }

                    // The reject output is the single merged reject region in the image frame.
                    hvec_o_PadRejectRegions[hv_Index] = new HObjectVector(ho__RejectRegionAffinTrans.CopyObj(1, -1));
                    hvec_o_DefectTypes[hv_Index] = hvec_DefectTypes.Clone();
                    hvec_o_DefectValue[hv_Index] = hvec_DefectValue.Clone();
                    hvec_o_DefectImgIdx[hv_Index] = hvec_DefectImgIdx.Clone();
                    hvec_o_RefValue[hv_Index] = hvec_RefValue.Clone();
                    // The ball type joins the generated detection name and the OnWhat name. An
                    // example is "BondMatch2" followed by the values of
                    // hvec_ZthBondInspectParas[0].
                    hvec_o_BallType[hv_Index] = new HTupleVector(hv_Bond_DetectionType.TupleConcat(hv_BondOnWhat));

                }

                // Success is reported only after every object has been processed.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "bonds inspect successful";

                // All local iconic variables are released before the normal return. Only the
                // copies placed in the output vectors remain.
                ho_f_FailRegs.Dispose();
                ho_BondObj.Dispose();
                ho_RejectObj.Dispose();
                ho_r_CurPadRegion.Dispose();
                ho__PadRegion.Dispose();
                ho_ModelImage.Dispose();
                ho_u_BondOnOriImg.Dispose();
                ho_r_UnionRejectRegion.Dispose();
                ho__RejectRegionAffinTrans.Dispose();
                ho__BondContours.Dispose();
                ho__EmptyFailReg.Dispose();
                ho__CurBondRegion.Dispose();
                ho__CurFailRegion.Dispose();
                ho__EmptyRegion.Dispose();
                ho__CurBondContour.Dispose();
                ho__CurPadRegion.Dispose();
                hvec_ZthBondObjs.Dispose();
                hvec_ZthFailRegs.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Locals are released on the exception path as well, then the HALCON exception
                // goes to the caller, and the out values are not delivered.
                ho_f_FailRegs.Dispose();
                ho_BondObj.Dispose();
                ho_RejectObj.Dispose();
                ho_r_CurPadRegion.Dispose();
                ho__PadRegion.Dispose();
                ho_ModelImage.Dispose();
                ho_u_BondOnOriImg.Dispose();
                ho_r_UnionRejectRegion.Dispose();
                ho__RejectRegionAffinTrans.Dispose();
                ho__BondContours.Dispose();
                ho__EmptyFailReg.Dispose();
                ho__CurBondRegion.Dispose();
                ho__CurFailRegion.Dispose();
                ho__EmptyRegion.Dispose();
                ho__CurBondContour.Dispose();
                ho__CurPadRegion.Dispose();
                hvec_ZthBondObjs.Dispose();
                hvec_ZthFailRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
