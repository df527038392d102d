/*
 * Inspects bond wires group by group and reports one defect code, image index, value and failure
 * region per group. For each group, the reference start and stop regions are matched to the
 * current ones to get an affine matrix. The wire search regions are moved with that matrix, and
 * each wire is segmented by one of three methods chosen by its own parameter list. If every wire
 * in the group segments without a flag, the wire contours are closed with short end stubs at the
 * start and stop regions. The fitted end lines are then checked against the end offset limits.
 * Finally the per-group codes are summed to set the overall error code and string.
 */
using HalconDotNet;
using System.Linq;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        
        /// <summary>
        /// Outputs are indexed by group (InspectIdx-1), while wire regions and wire parameter lists
        /// are indexed by the global wire number. The i_StartRegs, i_StopRegs, i_RefStartRegs and
        /// i_RefStopRegs inputs are read at the same 1-based index, so they are expected to hold
        /// matching counts. i_InspectRegNum needs at least as many entries as there are start
        /// regions, and i_WireRegs needs at least their sum. ho_o_Wires and the output vectors
        /// belong to the caller; only the local iconic objects are disposed here.
        /// </summary>
        public static void HTV_Wire_Inspect_MVP(HObject ho_i_Imgs, HObject ho_i_StartRegs, HObject ho_i_StopRegs, HObject ho_i_RefStartRegs, HObject ho_i_RefStopRegs, HObject ho_i_WireRegs, out HObject ho_o_Wires, out HObjectVector hvec_o_FailRegs, HTuple hv_i_InspectRegNum, HTupleVector hvec_i_WireInspect_Paras, HTupleVector hvec_i_DefectValue, out HTupleVector hvec_o_DefectType, out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_EmptyObject;
            HObject ho_StartReg = null, ho_StopReg = null;
            HObject ho_RefStartReg = null, ho_RefStopReg = null;
            HObject ho_Wire = null, ho_TransWireRegs = null;
            HObject ho_WireReg = null, ho_TransWireReg = null;
            HObject ho_RefEdges = null, ho_TmpWire = null;
            HObject ho_Img = null, ho_StartLine = null;
            HObject ho_StartContour = null, ho_WireContours = null;
            HObject ho_StopLine = null, ho_StopContour = null;
            HObject ho_UnionContours = null, ho_SmoothContours = null;
            HObject ho_WireRegion = null, ho_FailReg = null;

            // Local control variables 

            HTuple hv_WireOffset = null, hv_RegNum = null;
            HTuple hv_TotalInspectNum = null, hv_InspectIdx = null;
            HTuple hv_HomMat2D = new HTuple(), hv_WireAngle = new HTuple();
            HTuple hv_WireFailFlags = new HTuple(), hv_RefPointRows = new HTuple();
            HTuple hv_RefPointCols = new HTuple(), hv_WireNum = new HTuple();
            HTuple hv_WireIdx = new HTuple(), hv_RegStartRow = new HTuple();
            HTuple hv_RegStartCol = new HTuple(), hv_RegPhi = new HTuple();
            HTuple hv_RefPointRow = new HTuple(), hv_RefPointCol = new HTuple();
            HTuple hv_ImgIdx = new HTuple(), hv_WireFailFlag = new HTuple();
            HTuple hv_WireEnhanceMethod = new HTuple(), hv_ThreshGray = new HTuple();
            HTuple hv_LightOrDark = new HTuple(), hv_ClosingSize = new HTuple();
            HTuple hv_WireWidthRange = new HTuple(), hv_WireLengthRange = new HTuple();
            HTuple hv_WireAreaRange = new HTuple(), hv_EndOffsetLimit = new HTuple();
            HTuple hv_StartEndLimit = new HTuple(), hv_StopEndLimit = new HTuple();
            HTuple hv_WireErrStr = new HTuple(), hv_WireWidth = new HTuple();
            HTuple hv_WireContrast = new HTuple(), hv_Transition = new HTuple();
            HTuple hv_SelMetric = new HTuple(), hv_SelMin = new HTuple();
            HTuple hv_SelMax = new HTuple(), hv_LinePhiDiff = new HTuple();
            HTuple hv_MaxWireGap = new HTuple(), hv_IsDoubleLines = new HTuple();
            HTuple hv_DoubleLinesType = new HTuple(), hv_MiddleLineWidth = new HTuple();
            HTuple hv_FailFlagSum = new HTuple(), hv_StartRow = new HTuple();
            HTuple hv_StartColumn = new HTuple(), hv_StopRow = new HTuple();
            HTuple hv_StopColumn = new HTuple(), hv_StartRadius = new HTuple();
            HTuple hv_StopRadius = new HTuple(), hv_Distance = new HTuple();
            HTuple hv_LineRow1 = new HTuple(), hv_LineColumn1 = new HTuple();
            HTuple hv_LineRow2 = new HTuple(), hv_LineColumn2 = new HTuple();
            HTuple hv_RowBegin = new HTuple(), hv_ColBegin = new HTuple();
            HTuple hv_RowEnd = new HTuple(), hv_ColEnd = new HTuple();
            HTuple hv_Nr = new HTuple(), hv_Nc = new HTuple();
            HTuple hv_Dist = new HTuple(), hv_ContourNum = new HTuple();
            HTuple hv_StartDistance = new HTuple(), hv_StopDistance = new HTuple();
            HTuple hv_tmp_DefectType = null, hv_I = null;
            HTuple hv_Code = new HTuple(), hv_DefectSum = null;
            // Holds the parameter list of the wire being inspected. Element 0 selects the method
            // and element 1 is the image index, or -1 to skip the wire; the remaining elements
            // depend on the method.
            HTupleVector hvec_Paras = new HTupleVector(1);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Wires);
            HOperatorSet.GenEmptyObj(out ho_EmptyObject);
            HOperatorSet.GenEmptyObj(out ho_StartReg);
            HOperatorSet.GenEmptyObj(out ho_StopReg);
            HOperatorSet.GenEmptyObj(out ho_RefStartReg);
            HOperatorSet.GenEmptyObj(out ho_RefStopReg);
            HOperatorSet.GenEmptyObj(out ho_Wire);
            HOperatorSet.GenEmptyObj(out ho_TransWireRegs);
            HOperatorSet.GenEmptyObj(out ho_WireReg);
            HOperatorSet.GenEmptyObj(out ho_TransWireReg);
            HOperatorSet.GenEmptyObj(out ho_RefEdges);
            HOperatorSet.GenEmptyObj(out ho_TmpWire);
            HOperatorSet.GenEmptyObj(out ho_Img);
            HOperatorSet.GenEmptyObj(out ho_StartLine);
            HOperatorSet.GenEmptyObj(out ho_StartContour);
            HOperatorSet.GenEmptyObj(out ho_WireContours);
            HOperatorSet.GenEmptyObj(out ho_StopLine);
            HOperatorSet.GenEmptyObj(out ho_StopContour);
            HOperatorSet.GenEmptyObj(out ho_UnionContours);
            HOperatorSet.GenEmptyObj(out ho_SmoothContours);
            HOperatorSet.GenEmptyObj(out ho_WireRegion);
            HOperatorSet.GenEmptyObj(out ho_FailReg);
            hvec_o_FailRegs = new HObjectVector(1);

            try
            {
                // The output was already created above, but it is disposed and rebuilt so that the
                // try block starts from a fresh empty object.
                ho_o_Wires.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Wires);
                ho_EmptyObject.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Seeds the failure-region vector with an empty object at position 0. Each
                    // group later stores its own region at InspectIdx-1, so group 1 overwrites
                    // this seed.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObject))));
                }
                // Starts with one empty code tuple. The final summing loop reads every entry of
                // this vector, so each group must store a non-negative code for an OK result to
                // sum to 0.
                hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                // Both value outputs start as copies of the caller's defect values, and only entry
                // [group][0] is overwritten below. The other entries pass through unchanged.
                hvec_o_DefectValue = hvec_i_DefectValue.Clone();
                hvec_o_RefValue = hvec_i_DefectValue.Clone();

                // These -2 values remain only until the method returns. Every normal exit below
                // sets its own code and string.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                // Running count of wires that earlier groups have used. It is added to WireIdx to
                // address the global wire region and its parameter list.
                hv_WireOffset = 0;
                HOperatorSet.CountObj(ho_i_StartRegs, out hv_RegNum);
                HOperatorSet.TupleSum(hv_i_InspectRegNum, out hv_TotalInspectNum);
                // HTuple.Continue makes the loop inclusive, so InspectIdx runs from 1 to RegNum
                // and matches the 1-based SelectObj indices.
                for (hv_InspectIdx = 1; hv_InspectIdx.Continue(hv_RegNum, 1); hv_InspectIdx = hv_InspectIdx.TupleAdd(1))
                {
                    ho_StartReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_StartRegs, out ho_StartReg, hv_InspectIdx);
                    ho_StopReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_StopRegs, out ho_StopReg, hv_InspectIdx);
                    ho_RefStartReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_RefStartRegs, out ho_RefStartReg, hv_InspectIdx);
                    ho_RefStopReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_RefStopRegs, out ho_RefStopReg, hv_InspectIdx);

                    // The returned matrix is applied to the wire regions below, so it is expected
                    // to map the reference layout onto the current image. The angle it returns is
                    // replaced by AngleLx before it is used.
                    affine_transformation_matrix(ho_StartReg, ho_StopReg, ho_RefStartReg,
                        ho_RefStopReg, out hv_HomMat2D, out hv_WireAngle);
                    // The wire contours and transformed regions are cleared per group. Without
                    // this, the end-line fit and the failure region would include wires from
                    // earlier groups.
                    ho_Wire.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_Wire);
                    ho_TransWireRegs.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_TransWireRegs);

                    // Per-group accumulators. The fail flags are summed after the wire loop, and
                    // the reference points are passed into each call and read back per wire.
                    hv_WireFailFlags = new HTuple();
                    hv_RefPointRows = new HTuple();
                    hv_RefPointCols = new HTuple();
                    // InspectRegNum gives the number of wires per group. For example, with {3,2}
                    // group 1 uses wires 1..3 and group 2 uses wires 4..5, because WireOffset
                    // carries the running offset.
                    hv_WireNum = hv_i_InspectRegNum.TupleSelect(hv_InspectIdx - 1);

                    for (hv_WireIdx = 1; hv_WireIdx.Continue(hv_WireNum, 1); hv_WireIdx = hv_WireIdx.TupleAdd(1))
                    {
                        ho_WireReg.Dispose();
                        // SelectObj is 1-based. WireOffset + WireIdx is the global wire index,
                        // counted from the first wire of this group.
                        HOperatorSet.SelectObj(ho_i_WireRegs, out ho_WireReg, hv_WireOffset + hv_WireIdx);
                        ho_TransWireReg.Dispose();
                        // Nearest-neighbor keeps the moved search region a plain pixel region with
                        // no interpolation.
                        HOperatorSet.AffineTransRegion(ho_WireReg, out ho_TransWireReg, hv_HomMat2D,
                            "nearest_neighbor");
                        HObject ExpTmpOutVar_0;
                        // Concatenate into a temporary, dispose the old handle and then reassign.
                        // This avoids leaking the previous object, and the same pattern recurs
                        // below.
                        HOperatorSet.ConcatObj(ho_TransWireRegs, ho_TransWireReg, out ExpTmpOutVar_0);
                        ho_TransWireRegs.Dispose();
                        ho_TransWireRegs = ExpTmpOutVar_0;

                        ho_RefEdges.Dispose();
                        // The reference-point tuples are passed in and returned, so they build up
                        // across the wires of the group. The start row, start column and phi it
                        // returns feed the two Gaussian methods.
                        obtain_reference_point_direction(ho_TransWireReg, ho_StartReg, out ho_RefEdges,
                            hv_WireIdx, hv_RefPointRows, hv_RefPointCols, out hv_RefPointRows,
                            out hv_RefPointCols, out hv_RegStartRow, out hv_RegStartCol, out hv_RegPhi);
                        // Reads this wire's entry at WireIdx-1, so the returned tuples must hold
                        // at least WireIdx values.
                        hv_RefPointRow = hv_RefPointRows.TupleSelect(hv_WireIdx - 1);
                        hv_RefPointCol = hv_RefPointCols.TupleSelect(hv_WireIdx - 1);

                        // Example: with i_InspectRegNum {3,2}, wire 2 of group 2 reads list 3+2-1
                        // = 4, which is the fifth list counted from zero.
                        hvec_Paras = hvec_i_WireInspect_Paras[(int)(hv_WireOffset + hv_WireIdx - 1)];
                        if ((int)(new HTuple(hvec_Paras[1].T.TupleEqual(-1))) != 0)
                        {
                            hv_ImgIdx = hvec_Paras[1].T.Clone();
                            // A skipped wire adds the flag 999 and an empty contour. A single 999
                            // makes the group sum exceed 900, which routes the group to the
                            // code-32 branch.
                            hv_WireFailFlag = 999;
                            ho_TmpWire.Dispose();
                            HOperatorSet.GenEmptyObj(out ho_TmpWire);
                        }
                        else
                        {
                            // Only methods 0, 1 and 2 are accepted. Any other value ends the whole
                            // call with error -1.
                            hv_WireEnhanceMethod = hvec_Paras[0].T.Clone();

                            if ((int)(new HTuple(hv_WireEnhanceMethod.TupleEqual(0))) != 0)
                            {
                                // Threshold layout: 2 gray threshold, 3 light or dark, 4 closing
                                // size, 5 width range, 6 length range, 7 area range, 8 end offset
                                // limit.
                                hv_ImgIdx = hvec_Paras[1].T.Clone();
                                ho_Img.Dispose();
                                HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx);
                                hv_ThreshGray = hvec_Paras[2].T.Clone();
                                hv_LightOrDark = hvec_Paras[3].T.Clone();
                                hv_ClosingSize = hvec_Paras[4].T.Clone();
                                hv_WireWidthRange = hvec_Paras[5].T.Clone();
                                hv_WireLengthRange = hvec_Paras[6].T.Clone();
                                hv_WireAreaRange = hvec_Paras[7].T.Clone();
                                hv_EndOffsetLimit = hvec_Paras[8].T.Clone();
                                // A limit of 0 becomes 9999, and the end-line stage treats 9999 as
                                // no check. For example, 0 means the fitted line distance is never
                                // compared.
                                if ((int)(new HTuple(hv_EndOffsetLimit.TupleEqual(0))) != 0)
                                {
                                    hv_EndOffsetLimit = 9999;
                                }
                                // Only the first wire of a group sets the start limit and only the
                                // last sets the stop limit. With one wire per group, both limits
                                // come from that wire.
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(1))) != 0)
                                {
                                    hv_StartEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(hv_WireNum))) != 0)
                                {
                                    hv_StopEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                // Stores the lower bound of the length range as the group's
                                // reference value. The entry is rewritten for each wire, so the
                                // last non-skipped wire of the group sets it.
                                hvec_o_RefValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple(hv_WireLengthRange.TupleSelect(0))));

                                ho_TmpWire.Dispose();
                                // Produces this wire's contour in TmpWire and its fail flag. A
                                // flag of 0 is what lets the group reach the end-line check.
                                HTV_WireSeg_Inspect_threshold(ho_Img, ho_TransWireReg, out ho_TmpWire, hv_ThreshGray,
                                    hv_LightOrDark, hv_ClosingSize, hv_WireLengthRange, hv_WireWidthRange,
                                    hv_WireAreaRange, out hv_WireFailFlag, out hv_WireErrStr);
                            }
                            else if ((int)(new HTuple(hv_WireEnhanceMethod.TupleEqual(1))) != 0)
                            {
                                // Layout for method 1: 2 width, 3 contrast, 4 transition, 5
                                // selection metric, 6 min, 7 max, 8 line phi difference, 9 max
                                // gap, 10 end offset limit.
                                hv_ImgIdx = hvec_Paras[1].T.Clone();
                                ho_Img.Dispose();
                                HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx);
                                hv_WireWidth = hvec_Paras[2].T.Clone();
                                hv_WireContrast = hvec_Paras[3].T.Clone();
                                hv_Transition = hvec_Paras[4].T.Clone();
                                hv_SelMetric = hvec_Paras[5].T.Clone();
                                hv_SelMin = hvec_Paras[6].T.Clone();
                                hv_SelMax = hvec_Paras[7].T.Clone();
                                hv_LinePhiDiff = hvec_Paras[8].T.Clone();
                                hv_MaxWireGap = hvec_Paras[9].T.Clone();
                                hv_EndOffsetLimit = hvec_Paras[10].T.Clone();
                                if ((int)(new HTuple(hv_EndOffsetLimit.TupleEqual(0))) != 0)
                                {
                                    hv_EndOffsetLimit = 9999;
                                }
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(1))) != 0)
                                {
                                    hv_StartEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(hv_WireNum))) != 0)
                                {
                                    hv_StopEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                // For both Gaussian methods, the reference value is the maximum
                                // wire gap instead of a length bound.
                                hvec_o_RefValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                    0, new HTupleVector(hv_MaxWireGap));

                                ho_TmpWire.Dispose();
                                // SelMax is passed before SelMin here, the reverse of the order in
                                // which they are read from the list.
                                HTV_WireSeg_Inspect_guass_sort(ho_Img, ho_TransWireReg, ho_StartReg,
                                        ho_RefEdges, out ho_TmpWire, hv_RegPhi, hv_WireWidth,
                                        hv_WireContrast, hv_Transition, hv_SelMetric,
                                        hv_SelMax, hv_SelMin, hv_RegStartRow, hv_RegStartCol,
                                        hv_MaxWireGap, hv_RefPointRow, hv_RefPointCol, hv_LinePhiDiff,
                                        out hv_WireFailFlag, out hv_WireErrStr);
                            }
                            else if ((int)(new HTuple(hv_WireEnhanceMethod.TupleEqual(2))) != 0)
                            {
                                // Method 2 uses the method 1 layout up to element 9, then adds 10
                                // double-line switch, 11 double-line type and 12 middle line
                                // width. The end offset limit moves to element 13.
                                hv_ImgIdx = hvec_Paras[1].T.Clone();
                                ho_Img.Dispose();
                                HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImgIdx);
                                hv_WireWidth = hvec_Paras[2].T.Clone();
                                hv_WireContrast = hvec_Paras[3].T.Clone();
                                hv_Transition = hvec_Paras[4].T.Clone();
                                hv_SelMetric = hvec_Paras[5].T.Clone();
                                hv_SelMin = hvec_Paras[6].T.Clone();
                                hv_SelMax = hvec_Paras[7].T.Clone();
                                hv_LinePhiDiff = hvec_Paras[8].T.Clone();
                                hv_MaxWireGap = hvec_Paras[9].T.Clone();
                                hv_IsDoubleLines = hvec_Paras[10].T.Clone();
                                hv_DoubleLinesType = hvec_Paras[11].T.Clone();
                                hv_MiddleLineWidth = hvec_Paras[12].T.Clone();
                                hv_EndOffsetLimit = hvec_Paras[13].T.Clone();

                                if ((int)(new HTuple(hv_EndOffsetLimit.TupleEqual(0))) != 0)
                                {
                                    hv_EndOffsetLimit = 9999;
                                }
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(1))) != 0)
                                {
                                    hv_StartEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                if ((int)(new HTuple(hv_WireIdx.TupleEqual(hv_WireNum))) != 0)
                                {
                                    hv_StopEndLimit = hv_EndOffsetLimit.Clone();
                                }
                                hvec_o_RefValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                    0, new HTupleVector(hv_MaxWireGap));

                                ho_TmpWire.Dispose();
                                // SelMax again comes before SelMin. The reference point and start
                                // point arguments are also in a different order than in the method
                                // 1 call.
                                PRITAVEL_WireSeg_Inspect_guass_pro(ho_Img, ho_TransWireReg, ho_StartReg,
                                    ho_RefEdges, out ho_TmpWire, hv_RegPhi, hv_WireWidth,
                                    hv_WireContrast, hv_Transition, hv_SelMetric,
                                    hv_SelMax, hv_SelMin, hv_LinePhiDiff, hv_MaxWireGap,
                                    hv_IsDoubleLines, hv_DoubleLinesType, hv_MiddleLineWidth,
                                    hv_RegStartRow, hv_RegStartCol, hv_RefPointRow, hv_RefPointCol,
                                    out hv_WireFailFlag, out hv_WireErrStr);
                            }
                            else
                            {
                                // An unknown method aborts all remaining groups. Outputs already
                                // written for earlier groups stay in place, and the error code
                                // becomes -1.
                                hv_o_ErrCode = -1;
                                hv_o_ErrStr = "Parameter: WireInspectMethod is Error";
                                ho_EmptyObject.Dispose();
                                ho_StartReg.Dispose();
                                ho_StopReg.Dispose();
                                ho_RefStartReg.Dispose();
                                ho_RefStopReg.Dispose();
                                ho_Wire.Dispose();
                                ho_TransWireRegs.Dispose();
                                ho_WireReg.Dispose();
                                ho_TransWireReg.Dispose();
                                ho_RefEdges.Dispose();
                                ho_TmpWire.Dispose();
                                ho_Img.Dispose();
                                ho_StartLine.Dispose();
                                ho_StartContour.Dispose();
                                ho_WireContours.Dispose();
                                ho_StopLine.Dispose();
                                ho_StopContour.Dispose();
                                ho_UnionContours.Dispose();
                                ho_SmoothContours.Dispose();
                                ho_WireRegion.Dispose();
                                ho_FailReg.Dispose();

                                return;
                            }
                        }
                        HObject ExpTmpOutVar_1;
                        // Adds this wire's contour in wire order. The end-line stage relies on the
                        // first contour being the start wire and the last being the stop wire.
                        HOperatorSet.ConcatObj(ho_Wire, ho_TmpWire, out ExpTmpOutVar_1);
                        ho_Wire.Dispose();
                        ho_Wire = ExpTmpOutVar_1;

                        // One flag per wire, in wire order. Only their sum is used below.
                        hv_WireFailFlags = hv_WireFailFlags.TupleConcat(hv_WireFailFlag);
                    }

                    // A sum of 0 means every wire in the group was segmented without a flag.
                    HOperatorSet.TupleSum(hv_WireFailFlags, out hv_FailFlagSum);
                    // StartEndLimit and StopEndLimit are only set when the first or last wire was
                    // inspected. If those wires were skipped, the values left over from an earlier
                    // group are used.
                    if ((int)(new HTuple(hv_FailFlagSum.TupleEqual(0))) != 0)
                    {
                        // The smallest enclosing circles give a center and radius for each end
                        // region. The stubs below are placed at those circle edges.
                        HOperatorSet.SmallestCircle(ho_StartReg, out hv_StartRow, out hv_StartColumn,
                            out hv_StartRadius);
                        HOperatorSet.SmallestCircle(ho_StopReg, out hv_StopRow, out hv_StopColumn,
                            out hv_StopRadius);
                        // Recomputes the wire direction from the start center to the stop center,
                        // measured from the x axis. This value replaces the angle returned by the
                        // matrix step.
                        HOperatorSet.AngleLx(hv_StartRow, hv_StartColumn, hv_StopRow, hv_StopColumn,
                            out hv_WireAngle);
                        // The stub runs from radius-1 to radius+1 along the wire direction. This
                        // gives a segment about two pixels long that crosses the start circle's
                        // edge toward the stop region.
                        hv_Distance = hv_StartRadius + 1;
                        // Rows grow downward in image coordinates, so the sine term is subtracted.
                        // Example: an angle of 90° with radius 10 puts the stub tip 11 rows above
                        // the start center.
                        hv_LineRow1 = hv_StartRow - (hv_Distance * (hv_WireAngle.TupleSin()));
                        hv_LineColumn1 = hv_StartColumn + (hv_Distance * (hv_WireAngle.TupleCos()));
                        hv_Distance = hv_StartRadius - 1;
                        hv_LineRow2 = hv_StartRow - (hv_Distance * (hv_WireAngle.TupleSin()));
                        hv_LineColumn2 = hv_StartColumn + (hv_Distance * (hv_WireAngle.TupleCos()));
                        ho_StartLine.Dispose();
                        HOperatorSet.GenRegionLine(out ho_StartLine, hv_LineRow2, hv_LineColumn2, hv_LineRow1,
                            hv_LineColumn1);
                        ho_StartContour.Dispose();
                        // Converts the short line region into an XLD contour, so it can be joined
                        // with the wire contours.
                        HOperatorSet.GenContoursSkeletonXld(ho_StartLine, out ho_StartContour, 1, "filter");

                        ho_WireContours.Dispose();
                        // WireContours holds the wire pieces plus the start stub, and the stop
                        // stub is appended after it. It is a separate object, so ho_Wire keeps
                        // only the wire pieces for the line fit.
                        HOperatorSet.ConcatObj(ho_Wire, ho_StartContour, out ho_WireContours);
                        hv_Distance = hv_StopRadius + 1;
                        // Adding 180° turns the direction back toward the start. The stop stub
                        // therefore lies on the stop circle's edge facing the start region.
                        hv_LineRow1 = hv_StopRow - (hv_Distance * ((hv_WireAngle + ((new HTuple(180)).TupleRad())).TupleSin()));
                        hv_LineColumn1 = hv_StopColumn + (hv_Distance * ((hv_WireAngle + ((new HTuple(180)).TupleRad())).TupleCos()));
                        hv_Distance = hv_StopRadius - 1;
                        hv_LineRow2 = hv_StopRow - (hv_Distance * ((hv_WireAngle + ((new HTuple(180)).TupleRad())).TupleSin()));
                        hv_LineColumn2 = hv_StopColumn + (hv_Distance * ((hv_WireAngle + ((new HTuple(180)).TupleRad())).TupleCos()));
                        ho_StopLine.Dispose();
                        HOperatorSet.GenRegionLine(out ho_StopLine, hv_LineRow1, hv_LineColumn1, hv_LineRow2,
                            hv_LineColumn2);
                        ho_StopContour.Dispose();
                        HOperatorSet.GenContoursSkeletonXld(ho_StopLine, out ho_StopContour, 1, "filter");
                        HObject ExpTmpOutVar_2;
                        HOperatorSet.ConcatObj(ho_WireContours, ho_StopContour, out ExpTmpOutVar_2);
                        ho_WireContours.Dispose();
                        ho_WireContours = ExpTmpOutVar_2;

                        // When both limits are 9999, the end distances are not checked, and the
                        // group's contours are merged and accepted right away.
                        if ((int)((new HTuple(hv_StartEndLimit.TupleEqual(9999))).TupleAnd(new HTuple(hv_StopEndLimit.TupleEqual(
                            9999)))) != 0)
                        {
                            ho_UnionContours.Dispose();
                            // Gap limits of 999 let the stubs and wire pieces join into one
                            // contour even across wide breaks. attr_keep keeps the contour
                            // attributes.
                            HOperatorSet.UnionAdjacentContoursXld(ho_WireContours, out ho_UnionContours, 999, 999,
                                "attr_keep");
                            ho_SmoothContours.Dispose();
                            // Smooths the merged contour over 51 points to remove kinks at the
                            // joins.
                            HOperatorSet.SmoothContoursXld(ho_UnionContours, out ho_SmoothContours, 51);

                            HObject ExpTmpOutVar_3;
                            HOperatorSet.ConcatObj(ho_o_Wires, ho_SmoothContours, out ExpTmpOutVar_3);
                            ho_o_Wires.Dispose();
                            ho_o_Wires = ExpTmpOutVar_3;

                            // An accepted group gets code 0 and value 10. These are the same
                            // values written by the accepted branch below.
                            hvec_o_DefectType[(int)(hv_InspectIdx - 1)] = new HTupleVector(new HTuple(0));
                            // ImgIdx is the value left by the last wire processed in the group.
                            hvec_o_DefectImgIdx[(int)(hv_InspectIdx - 1)] = new HTupleVector(hv_ImgIdx).Clone();
                            hvec_o_DefectValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple(10)));

                            ho_WireRegion.Dispose();
                            // The region made from the smoothed contour is stored for accepted
                            // groups as well, in the same slot that failing groups fill.
                            HTV_contours_to_region(ho_SmoothContours, out ho_WireRegion, 1, out _, out _);

                            // CopyObj(1,-1) takes all objects into a new HObject for the vector.
                            // ho_WireRegion is disposed and reused for the next group.
                            hvec_o_FailRegs[(int)(hv_InspectIdx - 1)] = new HObjectVector(ho_WireRegion.CopyObj(1, -1));
                        }

                        else
                        {
                            // Fits one line per wire contour with Huber weighting over all points,
                            // five iterations and clipping factor 2. The first fit is for the
                            // start wire and the last fit is for the stop wire.
                            HOperatorSet.FitLineContourXld(ho_Wire, "huber", -1, 0, 5, 2, out hv_RowBegin,
                                out hv_ColBegin, out hv_RowEnd, out hv_ColEnd, out hv_Nr,
                                out hv_Nc, out hv_Dist);
                            HOperatorSet.CountObj(ho_Wire, out hv_ContourNum);
                            // Perpendicular distance from the start circle center to the infinite
                            // line through the first wire's fit. Example: a center at row 100 and
                            // a horizontal fit at row 105 give 5.
                            HOperatorSet.DistancePl(hv_StartRow, hv_StartColumn, hv_RowBegin.TupleSelect(
                                0), hv_ColBegin.TupleSelect(0), hv_RowEnd.TupleSelect(0), hv_ColEnd.TupleSelect(
                                0), out hv_StartDistance);

                            // ContourNum-1 selects the last fitted line, which belongs to the last
                            // contour in ho_Wire.
                            HOperatorSet.DistancePl(hv_StopRow, hv_StopColumn, hv_RowBegin.TupleSelect(
                                hv_ContourNum - 1), hv_ColBegin.TupleSelect(hv_ContourNum - 1),
                                hv_RowEnd.TupleSelect(hv_ContourNum - 1), hv_ColEnd.TupleSelect(
                                hv_ContourNum - 1), out hv_StopDistance);
                            // Continuing the example: a distance of 5 against a start limit of 3
                            // fails with code 12. A limit of 9999 on one side still effectively
                            // disables that side.
                            if ((int)((new HTuple(hv_StartDistance.TupleGreater(hv_StartEndLimit))).TupleOr(
                                new HTuple(hv_StopDistance.TupleGreater(hv_StopEndLimit)))) != 0)
                            {
                                HObject ExpTmpOutVar_4;
                                HOperatorSet.ConcatObj(ho_o_Wires, ho_Wire, out ExpTmpOutVar_4);
                                ho_o_Wires.Dispose();
                                ho_o_Wires = ExpTmpOutVar_4;

                                hvec_o_DefectType[(int)(hv_InspectIdx - 1)] = new HTupleVector(new HTuple(12));
                                hvec_o_DefectImgIdx[(int)(hv_InspectIdx - 1)] = new HTupleVector(hv_ImgIdx).Clone();
                                hvec_o_DefectValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple(-1)));

                                ho_FailReg.Dispose();
                                // For a failing group, the failure region is the union of all the
                                // group's moved search regions, not the segmented wire.
                                HOperatorSet.Union1(ho_TransWireRegs, out ho_FailReg);

                                hvec_o_FailRegs[(int)(hv_InspectIdx - 1)] = new HObjectVector(ho_FailReg.CopyObj(1, -1));
                            }

                            else
                            {
                                ho_UnionContours.Dispose();
                                HOperatorSet.UnionAdjacentContoursXld(ho_WireContours, out ho_UnionContours, 999, 999,
                                    "attr_keep");
                                ho_SmoothContours.Dispose();
                                HOperatorSet.SmoothContoursXld(ho_UnionContours, out ho_SmoothContours, 51);

                                HObject ExpTmpOutVar_5;
                                HOperatorSet.ConcatObj(ho_o_Wires, ho_SmoothContours, out ExpTmpOutVar_5);
                                ho_o_Wires.Dispose();
                                ho_o_Wires = ExpTmpOutVar_5;

                                hvec_o_DefectType[(int)(hv_InspectIdx - 1)] = new HTupleVector(new HTuple(0));
                                hvec_o_DefectImgIdx[(int)(hv_InspectIdx - 1)] = new HTupleVector(hv_ImgIdx).Clone();
                                hvec_o_DefectValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple(10)));

                                ho_WireRegion.Dispose();
                                HTV_contours_to_region(ho_SmoothContours, out ho_WireRegion, 1, out _, out _);

                                hvec_o_FailRegs[(int)(hv_InspectIdx - 1)] = new HObjectVector(ho_WireRegion.CopyObj(1, -1));
                            }
                        }
                    }
                    else if ((int)(new HTuple(hv_FailFlagSum.TupleGreater(900))) != 0)
                    {
                        HObject ExpTmpOutVar_6;
                        HOperatorSet.ConcatObj(ho_o_Wires, ho_Wire, out ExpTmpOutVar_6);
                        ho_o_Wires.Dispose();
                        ho_o_Wires = ExpTmpOutVar_6;

                        hvec_o_DefectType[(int)(hv_InspectIdx - 1)] = new HTupleVector(new HTuple(32));
                        hvec_o_DefectImgIdx[(int)(hv_InspectIdx - 1)] = new HTupleVector(hv_ImgIdx).Clone();
                        hvec_o_DefectValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                            0, new HTupleVector(new HTuple(-1)));

                        ho_FailReg.Dispose();
                        HOperatorSet.Union1(ho_TransWireRegs, out ho_FailReg);
                        hvec_o_FailRegs[(int)(hv_InspectIdx - 1)] = new HObjectVector(ho_FailReg.CopyObj(1, -1));
                    }
                    else
                    {
                        // Any other non-zero sum means at least one wire was flagged during
                        // segmentation. The raw wire contours are output with code 12.
                        HObject ExpTmpOutVar_7;
                        HOperatorSet.ConcatObj(ho_o_Wires, ho_Wire, out ExpTmpOutVar_7);
                        ho_o_Wires.Dispose();
                        ho_o_Wires = ExpTmpOutVar_7;

                        hvec_o_DefectType[(int)(hv_InspectIdx - 1)] = new HTupleVector(new HTuple(12));
                        hvec_o_DefectImgIdx[(int)(hv_InspectIdx - 1)] = new HTupleVector(hv_ImgIdx).Clone();
                        hvec_o_DefectValue[(int)(hv_InspectIdx - 1)][0] = new HTupleVector(1).Insert(
                            0, new HTupleVector(new HTuple(-1)));

                        ho_FailReg.Dispose();
                        HOperatorSet.Union1(ho_TransWireRegs, out ho_FailReg);
                        hvec_o_FailRegs[(int)(hv_InspectIdx - 1)] = new HObjectVector(ho_FailReg.CopyObj(1, -1));
                    }
                    // Moves the global wire index past this group. This keeps the next group's
                    // SelectObj and parameter index aligned.
                    hv_WireOffset = hv_WireOffset + hv_WireNum;
                }
                hv_tmp_DefectType = new HTuple();
                // Collects each group's code into one tuple. Because all codes written here are 0,
                // 12 or 32, the sum is 0 only when every group passed.
                for (hv_I = 0; hv_I.Continue((new HTuple(hvec_o_DefectType.Length)) - 1, 1); hv_I = hv_I.TupleAdd(1))
                {
                    hv_Code = hvec_o_DefectType[(int)(hv_I)].T.Clone();
                    hv_tmp_DefectType = hv_tmp_DefectType.TupleConcat(hv_Code);
                }
                HOperatorSet.TupleSum(hv_tmp_DefectType, out hv_DefectSum);

                // The OK result returns early with code 0. The same local objects are disposed on
                // every exit path.
                if ((int)(new HTuple(hv_DefectSum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Wire is OK";
                    ho_EmptyObject.Dispose();
                    ho_StartReg.Dispose();
                    ho_StopReg.Dispose();
                    ho_RefStartReg.Dispose();
                    ho_RefStopReg.Dispose();
                    ho_Wire.Dispose();
                    ho_TransWireRegs.Dispose();
                    ho_WireReg.Dispose();
                    ho_TransWireReg.Dispose();
                    ho_RefEdges.Dispose();
                    ho_TmpWire.Dispose();
                    ho_Img.Dispose();
                    ho_StartLine.Dispose();
                    ho_StartContour.Dispose();
                    ho_WireContours.Dispose();
                    ho_StopLine.Dispose();
                    ho_StopContour.Dispose();
                    ho_UnionContours.Dispose();
                    ho_SmoothContours.Dispose();
                    ho_WireRegion.Dispose();
                    ho_FailReg.Dispose();

                    return;
                }
                // Any non-zero group code gives code 1. The individual group codes stay available
                // in the output vector.
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "Wire has defect";
                ho_EmptyObject.Dispose();
                ho_StartReg.Dispose();
                ho_StopReg.Dispose();
                ho_RefStartReg.Dispose();
                ho_RefStopReg.Dispose();
                ho_Wire.Dispose();
                ho_TransWireRegs.Dispose();
                ho_WireReg.Dispose();
                ho_TransWireReg.Dispose();
                ho_RefEdges.Dispose();
                ho_TmpWire.Dispose();
                ho_Img.Dispose();
                ho_StartLine.Dispose();
                ho_StartContour.Dispose();
                ho_WireContours.Dispose();
                ho_StopLine.Dispose();
                ho_StopContour.Dispose();
                ho_UnionContours.Dispose();
                ho_SmoothContours.Dispose();
                ho_WireRegion.Dispose();
                ho_FailReg.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Local objects are freed before the HALCON exception is rethrown. The out
                // parameters are left as set at the time of the failure.
                ho_EmptyObject.Dispose();
                ho_StartReg.Dispose();
                ho_StopReg.Dispose();
                ho_RefStartReg.Dispose();
                ho_RefStopReg.Dispose();
                ho_Wire.Dispose();
                ho_TransWireRegs.Dispose();
                ho_WireReg.Dispose();
                ho_TransWireReg.Dispose();
                ho_RefEdges.Dispose();
                ho_TmpWire.Dispose();
                ho_Img.Dispose();
                ho_StartLine.Dispose();
                ho_StartContour.Dispose();
                ho_WireContours.Dispose();
                ho_StopLine.Dispose();
                ho_StopContour.Dispose();
                ho_UnionContours.Dispose();
                ho_SmoothContours.Dispose();
                ho_WireRegion.Dispose();
                ho_FailReg.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }

}
