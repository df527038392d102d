/*
 * Runs one metrology tool from a HALCON metrology model on an image and turns its fitted
 * parameters into a region. It also maps template start and stop regions of bond wires into image
 * coordinates, choosing per index between the mapped region and a detected one.
 * HTV_Apply_Measurement copies one object of the caller's model into a handle it owns and aligns
 * that copy with the template-to-image matrix. It measures only inside the union of the inspect
 * regions and, when HALCON reports error 9101, retries with a rebuilt circle or ellipse object.
 * HTV_affine_trans_bondreg transforms the model start and stop regions with separate matrices and
 * fills its outputs one index at a time. Both report status as an error code plus text: -2 while
 * initializing, -1 for bad input to the measurement, 1 for a failed measurement or an invalid
 * matrix, and 0 for success.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /********************
         * 名称:HTV_Apply_Measurement
         * 功能:执行单个测量工具并且生成相应的区域
         * 输入:input InspectReg; image input;measure tool
         * 输出:区域，测量用的参数，错误码
         * ******************/
        public static void HTV_Apply_Measurement(HObject ho_i_Image, HObject ho_i_InspectReg,
             out HObject ho_o_MeasureContour, HTuple hv_i_MetrologyHandle, HTuple hv_i_HomMatMod2Img,
          HTuple hv_i_MeasureIndex, HTuple hv_i_MeasureType, out HTuple hv_o_MeasureFlag,
          out HTuple hv_o_MeasurePara, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 
            HObject ho_Roi, ho_ImageReduced, ho_EmptyReg = null;
            HObject ho_MeasureReg = null;

            // Local control variables 
            HTuple hv_Len = null;
            // hv_CopyHandle holds the single-object model that this call owns. On the 9101 path it
            // is replaced by the rebuilt model, and it is cleared before a normal return.
            HTuple hv_SrcPara = new HTuple(), hv_CopyHandle = null;
            HTuple hv_NumAboveMax = null;
            HTuple hv_AboveMax = null, hv_BelowMin = null, hv_NumBelowMin = null;
            HTuple hv_Sx = null, hv_Sy = null, hv_Phi = null;
            HTuple hv_Theta = null, hv_Tx = null, hv_Ty = null;
            HTuple hv_MeasureFlag = null, hv_MeasureResults = null;
            HTuple hv_ErrCatch = new HTuple();
            HTuple hv_Length1 = new HTuple();
            HTuple hv_Length2 = new HTuple(), hv_Transition = new HTuple();
            HTuple hv_Threshold = new HTuple();
            HTuple hv_Select = new HTuple();
            HTuple hv_DistanceThreshold = new HTuple(), hv_TempHandle = new HTuple();
            HTuple hv_MeasureIndex = new HTuple(), hv_Exception = new HTuple();
            HTuple hv_C_Row = new HTuple(), hv_C_Column = new HTuple();
            HTuple hv_C_Phi = new HTuple(), hv_C_Radius1 = new HTuple();
            HTuple hv_C_Radius2 = new HTuple(), hv_MeasureTempIndex = new HTuple();
            HTuple hv_EllipseHandle = new HTuple(), hv_EllipseIndex = new HTuple();
            HTuple hv_EllipseErr = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeasureContour);
            HOperatorSet.GenEmptyObj(out ho_Roi);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_MeasureReg);
            // Any HALCON exception below disposes the local objects and is rethrown, so in that
            // case the caller gets the exception instead of an error code.
            try
            {
              
                // -2 is only the status while the checks run; every return below overwrites it
                // with -1, 1 or 0.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //output measurepara variable

                hv_o_MeasurePara = new HTuple();
                //initialize output variable data
                ho_o_MeasureContour.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_MeasureContour);
                hv_o_MeasureFlag = new HTuple();
                //Check input parameters

                HOperatorSet.CountObj(ho_i_Image, out hv_Len);
                // An empty image is rejected with -1 before any model is copied, so these early
                // returns have no metrology handle to clear.
                if ((int)(new HTuple(hv_Len.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_Len);
                // At least one inspect region is required, because the union below becomes the
                // only domain the measurement sees.
                if ((int)(new HTuple(hv_Len.TupleLess(1))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect region is empty";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;
                }
                //参数静态化校验
                if ((int)(new HTuple(new HTuple(hv_i_MetrologyHandle.TupleLength()).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_MetrologyHandle.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_MetrologyHandle is illegal";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;
                }
                // Fewer than six values cannot form the 2D homogeneous matrix that
                // HomMat2dToAffinePar needs; longer tuples pass this check.
                if ((int)(new HTuple(new HTuple(hv_i_HomMatMod2Img.TupleLength()).TupleLess(
                    6))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_HomMatMod2Img is illegal";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;
                }
                // Every entry of the type tuple must be 1 to 4, not only the one at
                // i_MeasureIndex. For example, types [1, 3, 5] fail because the 5 sets one element
                // of AboveMax and its sum becomes 1. Passing this check means both type switches
                // below always match a case.
                HOperatorSet.TupleGreaterElem(hv_i_MeasureType, 4, out hv_AboveMax);
                HOperatorSet.TupleLessElem(hv_i_MeasureType, 1, out hv_BelowMin);
                hv_NumAboveMax = hv_AboveMax.TupleSum();
                hv_NumBelowMin = hv_BelowMin.TupleSum();
                if ((int)(new HTuple(hv_NumAboveMax.TupleGreater(0))).TupleOr(new HTuple(hv_NumBelowMin.TupleGreater(
                    0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "measure tools unsupport!";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;
                }
                // Only the object at i_MeasureIndex is copied into a new model, so the later "all"
                // queries and results refer to that object alone. The caller's model is only read.
                HOperatorSet.CopyMetrologyModel(hv_i_MetrologyHandle, hv_i_MeasureIndex, out hv_CopyHandle);
                // Of the decomposed values only Tx, Ty and Phi are used, passed as the row shift,
                // column shift and rotation. Scaling and slant in the matrix therefore do not move
                // the object.
                HOperatorSet.HomMat2dToAffinePar(hv_i_HomMatMod2Img, out hv_Sx, out hv_Sy,
                    out hv_Phi, out hv_Theta, out hv_Tx, out hv_Ty);
                HOperatorSet.AlignMetrologyModel(hv_CopyHandle, hv_Tx, hv_Ty, hv_Phi);
                ho_Roi.Dispose();
                // The inspect regions are merged so that ReduceDomain gets a single domain; edges
                // outside it are not seen by the measurement.
                HOperatorSet.Union1(ho_i_InspectReg, out ho_Roi);
                ho_ImageReduced.Dispose();
                HOperatorSet.ReduceDomain(ho_i_Image, ho_Roi, out ho_ImageReduced);
                //apply measure
                hv_MeasureFlag = 0;
                try
                {
                    // Errors other than 9101 are also caught here but get no retry; the results
                    // are then read from the aligned copy as it stands.
                    HOperatorSet.ApplyMetrologyModel(ho_ImageReduced, hv_CopyHandle);
                }
                catch (HalconException HDevExpDefaultException1)
                {
                    // The first element of the exception tuple is the HALCON error number that the
                    // retry test compares with 9101.
                    HDevExpDefaultException1.ToHTuple(out hv_ErrCatch);
                    //walk around
                    if ((int)(new HTuple(hv_ErrCatch.TupleSelect(0).TupleEqual(9101))) != 0)
                    {
                        // The object's measure settings are read so that a fresh object can be
                        // built with the same settings. These reads must come before the copy is
                        // cleared below. Length, transition and threshold are set only on this
                        // path, which is why the ellipse output step requires hv_MeasureFlag to be
                        // 1 before it reuses them.
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "measure_length1",
                            out hv_Length1);
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "measure_length2",
                            out hv_Length2);
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "measure_transition",
                            out hv_Transition);
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "measure_threshold",
                            out hv_Threshold);
                        // The rebuild below takes the first three of these geometry values for a
                        // circle and the first five for an ellipse.
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "object_params",
                            out hv_SrcPara);
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "measure_select",
                            out hv_Select);
                        HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "distance_threshold",
                            out hv_DistanceThreshold);
                        // The rebuilt object goes into a fresh temporary model. For types 1 and 2
                        // nothing is added, so for them that model stays empty.
                        HOperatorSet.CreateMetrologyModel(out hv_TempHandle);
                        switch ((int)hv_i_MeasureType.TupleSelect(hv_i_MeasureIndex))
                        {
                            case 1:
                                break;

                            case 2:
                                break;

                            //7.add circle tools
                            case 3:
                                // The circle is rebuilt from its stored geometry with
                                // measure_distance set to twice measure_length2, so the measure
                                // regions sit side by side. For example, a half-width of 5 gives a
                                // spacing of 10. min_score is fixed at 0.5, and the distance
                                // threshold and edge selection are copied over from the original
                                // object.
                                HOperatorSet.AddMetrologyObjectCircleMeasure(hv_TempHandle, hv_SrcPara.TupleSelect(0),
                                    hv_SrcPara.TupleSelect(1), hv_SrcPara.TupleSelect(2), hv_Length1, hv_Length2, 1, hv_Threshold,
                                    (new HTuple("measure_transition")).TupleConcat("measure_distance").TupleConcat(
                                    "min_score"), (hv_Transition.TupleConcat((2 * hv_Length2))).TupleConcat((new HTuple(0.5)))
                                    , out hv_MeasureTempIndex);
                                HOperatorSet.SetMetrologyObjectParam(hv_TempHandle, hv_MeasureTempIndex,
                                    "distance_threshold", hv_DistanceThreshold);
                                HOperatorSet.SetMetrologyObjectParam(hv_TempHandle, hv_MeasureTempIndex,
                                    "measure_select", hv_Select);
                                hv_MeasureIndex += 3;
                                break;

                            //8.add ellipse tool

                            case 4:
                                // The ellipse uses the same rule with five geometry values (row,
                                // column, angle and two radii) and the same spacing, score and
                                // copied settings.
                                HOperatorSet.AddMetrologyObjectEllipseMeasure(hv_TempHandle, hv_SrcPara.TupleSelect(0),
                                    hv_SrcPara.TupleSelect(1), hv_SrcPara.TupleSelect(2), hv_SrcPara.TupleSelect(3), hv_SrcPara.TupleSelect(4), hv_Length1, hv_Length2, 1, hv_Threshold,
                                    (new HTuple("measure_transition")).TupleConcat("measure_distance").TupleConcat(
                                    "min_score"), (hv_Transition.TupleConcat((2 * hv_Length2))).TupleConcat((new HTuple(0.5)))
                                    , out hv_MeasureTempIndex);
                                HOperatorSet.SetMetrologyObjectParam(hv_TempHandle, hv_MeasureTempIndex,
                                    "distance_threshold", hv_DistanceThreshold);
                                HOperatorSet.SetMetrologyObjectParam(hv_TempHandle, hv_MeasureTempIndex,
                                    "measure_select", hv_Select);
                                hv_MeasureIndex += 5;
                                break;
                        }
                        try
                        {
                            // The rebuilt model is applied to the same reduced image, so its edges
                            // are also restricted to the inspect regions.
                            HOperatorSet.ApplyMetrologyModel(ho_ImageReduced, hv_TempHandle);
                        }
                        catch (HalconException HDevExpDefaultException2)
                        {
                            HDevExpDefaultException2.ToHTuple(out hv_Exception);

                            // If the rebuilt ellipse also fails with 9101, the aligned copy's
                            // ellipse geometry is saved for one more attempt. A failing circle or
                            // any other error gets no further attempt and ends up with short
                            // results.
                            if ((int)((new HTuple(hv_Exception.TupleSelect(0).TupleEqual(9101))).TupleAnd(
                                new HTuple(((hv_i_MeasureType.TupleSelect(hv_i_MeasureIndex)).TupleEqual(4))))) != 0)
                            {
                                // MODEL COPY
                                HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "row", out hv_C_Row);
                                HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "column", out hv_C_Column);
                                HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "phi", out hv_C_Phi);
                                HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "radius1", out hv_C_Radius1);
                                HOperatorSet.GetMetrologyObjectParam(hv_CopyHandle, "all", "radius2", out hv_C_Radius2);

                                hv_MeasureFlag = 1;
                            }
                        }
                        // The aligned copy is replaced by the rebuilt model, so the result query
                        // below reads whichever model was applied last. CopyMetrologyModel with
                        // "all" duplicates the temporary model, after which that handle can be
                        // cleared.
                        HOperatorSet.ClearMetrologyModel(hv_CopyHandle);
                        HOperatorSet.CopyMetrologyModel(hv_TempHandle, "all", out hv_CopyHandle);
                        HOperatorSet.ClearMetrologyModel(hv_TempHandle);
                    }
                }
                // This empty region becomes the output contour whenever a tool returns too few
                // values.
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_EmptyReg);
                // The length of the returned tuple decides below whether the fit succeeded for the
                // tool type.
                HOperatorSet.GetMetrologyObjectResult(hv_CopyHandle, "all", "all", "result_type",
                    "all_param", out hv_MeasureResults);
                //output result
                switch ((int)hv_i_MeasureType.TupleSelect(hv_i_MeasureIndex))
                {
                    // Type 1 needs at least four result values. On failure the parameters become
                    // four -1 values and the flag becomes 1. On success the values pass through
                    // unchanged and no shape is drawn, so the contour stays the empty object
                    // created at the start.
                    case 1:
                        if ((int)(new HTuple(new HTuple(hv_MeasureResults.TupleLength()).TupleLess(
                            4))) != 0)
                        {
                            hv_o_MeasureFlag = 1;
                            hv_MeasureResults = new HTuple();
                            hv_MeasureResults[0] = -1;
                            hv_MeasureResults[1] = -1;
                            hv_MeasureResults[2] = -1;
                            hv_MeasureResults[3] = -1;
                            ho_MeasureReg.Dispose();
                            ho_MeasureReg = ho_EmptyReg.CopyObj(1, -1);

                        }
                        else
                        {
                            hv_o_MeasureFlag = 0;
                        }
                        // The parameters are handed out as a clone of the local tuple.
                        hv_o_MeasurePara = hv_MeasureResults.Clone();

                        ho_o_MeasureContour.Dispose();
                        ho_o_MeasureContour = ho_MeasureReg.CopyObj(1, -1);
                        break;

                    //2.one bond

                    case 2:
                        // Type 2 needs five values, read as row, column, angle and the two
                        // half-lengths of a rotated rectangle. For example, [100, 200, 0, 30, 10]
                        // gives a rectangle centred at row 100, column 200 that reaches 30 pixels
                        // each way along the angle and 10 across it.
                        if ((int)(new HTuple(new HTuple(hv_MeasureResults.TupleLength()).TupleLess(
                            5))) != 0)
                        {
                            hv_o_MeasureFlag = 1;
                            hv_MeasureResults = new HTuple();
                            hv_MeasureResults[0] = -1;
                            hv_MeasureResults[1] = -1;
                            hv_MeasureResults[2] = -1;
                            hv_MeasureResults[3] = -1;
                            hv_MeasureResults[4] = -1;
                            ho_MeasureReg.Dispose();
                            ho_MeasureReg = ho_EmptyReg.CopyObj(1, -1);
                        }
                        else
                        {
                            hv_o_MeasureFlag = 0;
                            ho_MeasureReg.Dispose();
                            HOperatorSet.GenRectangle2(out ho_MeasureReg, hv_MeasureResults.TupleSelect(
                                0), hv_MeasureResults.TupleSelect(1), hv_MeasureResults.TupleSelect(2),
                                hv_MeasureResults.TupleSelect(3), hv_MeasureResults.TupleSelect(4));
                        }
                        hv_o_MeasurePara = hv_MeasureResults.Clone();
                        ho_o_MeasureContour.Dispose();
                        ho_o_MeasureContour = ho_MeasureReg.CopyObj(1, -1);
                        break;
                    //3.circle measure tools

                    case 3:
                        // Type 3 needs three values, used as row, column and radius for GenCircle;
                        // otherwise three -1 values are returned.
                        if ((int)(new HTuple(new HTuple(hv_MeasureResults.TupleLength()).TupleLess(
                             3))) != 0)
                        {
                            hv_o_MeasureFlag = 1;
                            hv_MeasureResults = new HTuple();
                            hv_MeasureResults[0] = -1;
                            hv_MeasureResults[1] = -1;
                            hv_MeasureResults[2] = -1;
                            ho_MeasureReg.Dispose();
                            ho_MeasureReg = ho_EmptyReg.CopyObj(1, -1);
                        }
                        else
                        {
                            hv_o_MeasureFlag = 0;
                            ho_MeasureReg.Dispose();
                            HOperatorSet.GenCircle(out ho_MeasureReg, hv_MeasureResults.TupleSelect(0), hv_MeasureResults.TupleSelect(
                                1), hv_MeasureResults.TupleSelect(2));
                        }
                        hv_o_MeasurePara = hv_MeasureResults.Clone();
                        ho_o_MeasureContour.Dispose();
                        ho_o_MeasureContour = ho_MeasureReg.CopyObj(1, -1);

                        break;

                    //4.ellipse measure tools

                    case 4:
                        // A third ellipse attempt runs only when the earlier retry saved geometry
                        // and the current results are still short. It builds a fresh model from
                        // the saved row, column, angle and radii with the same measure settings
                        // but a min_score of 0.55.
                        if ((int)((new HTuple(hv_MeasureFlag.TupleEqual(1))).TupleAnd(new HTuple(new HTuple(
                            hv_MeasureResults.TupleLength()).TupleLess(5)))) != 0)
                        {
                            //用保存的椭圆参数重新建立测量工具
                            HOperatorSet.CreateMetrologyModel(out hv_EllipseHandle);
                            HOperatorSet.AddMetrologyObjectEllipseMeasure(hv_EllipseHandle, hv_C_Row, hv_C_Column,
                                hv_C_Phi, hv_C_Radius1, hv_C_Radius2, hv_Length1, hv_Length2, 1, hv_Threshold,
                                (new HTuple("measure_transition")).TupleConcat("measure_distance").TupleConcat(
                                "min_score"), (hv_Transition.TupleConcat((2 * hv_Length2))).TupleConcat((new HTuple(0.55)))
                                , out hv_EllipseIndex);
                            // Any HALCON error in this attempt empties the results, so the length
                            // check below then marks a failure instead of the error leaving the
                            // method.
                            try
                            {
                                HOperatorSet.ApplyMetrologyModel(ho_ImageReduced, hv_EllipseHandle);
                                HOperatorSet.GetMetrologyObjectResult(hv_EllipseHandle, hv_EllipseIndex,
                                    "all", "result_type", "all_param", out hv_MeasureResults);
                            }
                            catch (HalconException HDevExpDefaultException3)
                            {
                                HDevExpDefaultException3.ToHTuple(out hv_EllipseErr);
                                hv_MeasureResults = new HTuple();
                            }
                            // The catch does not rethrow, so this handle is cleared whether or not
                            // the third attempt succeeded.
                            HOperatorSet.ClearMetrologyModel(hv_EllipseHandle);
                        }
                        //conditional judgement (in case no elicit get after computation)
                        if ((int)(new HTuple(new HTuple(hv_MeasureResults.TupleLength()).TupleLess(
                            5))) != 0)
                        {
                            hv_o_MeasureFlag = 1;
                            hv_MeasureResults = new HTuple();
                            hv_MeasureResults[0] = -1;
                            hv_MeasureResults[1] = -1;
                            hv_MeasureResults[2] = -1;
                            hv_MeasureResults[3] = -1;
                            hv_MeasureResults[4] = -1;
                            ho_MeasureReg.Dispose();
                            ho_MeasureReg = ho_EmptyReg.CopyObj(1, -1);
                        }
                        else
                        {
                            hv_o_MeasureFlag = 0;
                            ho_MeasureReg.Dispose();
                            HOperatorSet.GenEllipse(out ho_MeasureReg, hv_MeasureResults.TupleSelect(0), hv_MeasureResults.TupleSelect(
                                1), hv_MeasureResults.TupleSelect(2), hv_MeasureResults.TupleSelect(3
                                ), hv_MeasureResults.TupleSelect(4));
                        }
                        hv_o_MeasurePara = hv_MeasureResults.Clone();
                        ho_o_MeasureContour.Dispose();
                        ho_o_MeasureContour = ho_MeasureReg.CopyObj(1, -1);
                        break;

                }
                // The model owned by this call is cleared here once the results have been copied
                // out; the status below depends only on the output flag.
                HOperatorSet.ClearMetrologyModel(hv_CopyHandle);


                // A flag of 1 from any tool type maps to code 1 with the same text, while the
                // parameters carry the -1 placeholders.
                if ((int)(new HTuple(hv_o_MeasureFlag.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = " failed to one bond measure!";
                    ho_Roi.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_EmptyReg.Dispose();
                    ho_MeasureReg.Dispose();

                    return;

                }
                else
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "measure successful";
                }

                ho_Roi.Dispose();
                ho_ImageReduced.Dispose();
                ho_EmptyReg.Dispose();
                ho_MeasureReg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Only the local objects are released before the exception propagates to the
                // caller.
                ho_Roi.Dispose();
                ho_ImageReduced.Dispose();
                ho_EmptyReg.Dispose();
                ho_MeasureReg.Dispose();


                throw HDevExpDefaultException;
            }
        }
         /********************
         * 名称：HTV_affine_trans_bondreg
         * 功能：根据映射关系生成焊线起始区域和终止区域
         * i_ModelStartRegs-模板起始区域
         * i_ModelStopRegs-模板终止区域
         * i_RealStartReg-动态起始区域
         * i_RealStopReg-动态终止区域
         * o_LineStartRegs-输出起始点
         * o_LineStopRegs-输出终止点
         * i_HomMatMod2ImgStart-模板与起始点映射关系
         * i_HomMatMod2ImgStop-模板与终止点映射关系
         * i_IsUseStartReg-是否选用起始点图
         * i_IsUseStopReg-是否选用终止点图
         * ******************/
        public static void HTV_affine_trans_bondreg(HObject ho_i_ModelStartRegs,
      HObject ho_i_ModelStopRegs, HObject ho_i_RealStartReg, HObject ho_i_RealStopReg,
      out HObject ho_o_LineStartRegs, out HObject ho_o_LineStopRegs, HTuple hv_i_HomMatMod2ImgStart,
      HTuple hv_i_HomMatMod2ImgStop, HTuple hv_i_IsUseStartReg, HTuple hv_i_IsUseStopReg,
      out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_TransStart, ho_TransStop, ho_TransSingleStart = null;
            HObject ho_TransSingleStop = null;
            HObject ho_SingleRegStart = null, ho_SingleRegStop = null;

            // Local control variables 

            HTuple hv_StartSum = null, hv_StopSum = null, hv_Number = null;
            HTuple hv_j = null, hv_AreaStart = new HTuple(), hv_AreaStop = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_LineStartRegs);
            HOperatorSet.GenEmptyObj(out ho_o_LineStopRegs);
            HOperatorSet.GenEmptyObj(out ho_TransStart);
            HOperatorSet.GenEmptyObj(out ho_TransStop);
            HOperatorSet.GenEmptyObj(out ho_TransSingleStart);
            HOperatorSet.GenEmptyObj(out ho_TransSingleStop);
            HOperatorSet.GenEmptyObj(out ho_SingleRegStart);
            HOperatorSet.GenEmptyObj(out ho_SingleRegStop);

            // The outputs are recreated empty, so the regions appended below start from nothing.
            ho_o_LineStartRegs.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_LineStartRegs);
            ho_o_LineStopRegs.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_LineStopRegs);
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            //判定矩阵是否无效
            HOperatorSet.TupleSum(hv_i_HomMatMod2ImgStart, out hv_StartSum);
            HOperatorSet.TupleSum(hv_i_HomMatMod2ImgStop, out hv_StopSum);
            // A matrix whose six values sum to -12, such as six -2 values, is treated as invalid
            // for either the start or the stop mapping.
            if ((int)((new HTuple(hv_StartSum.TupleEqual(-12))).TupleOr(new HTuple(hv_StopSum.TupleEqual(
                -12)))) != 0)
            {
                // This return happens before any transform, leaving both outputs empty with code
                // 1.
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "mapping matrix is invalid!";
                ho_TransStart.Dispose();
                ho_TransStop.Dispose();
                ho_TransSingleStart.Dispose();
                ho_TransSingleStop.Dispose();
                ho_SingleRegStart.Dispose();
                ho_SingleRegStop.Dispose();

                return;
            }
            //转换线颜色区域
            ho_TransStart.Dispose();
            // All model start regions are mapped with the start matrix and all stop regions with
            // the stop matrix, using nearest-neighbor interpolation.
            HOperatorSet.AffineTransRegion(ho_i_ModelStartRegs, out ho_TransStart, hv_i_HomMatMod2ImgStart,
                "nearest_neighbor");
            ho_TransStop.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_ModelStopRegs, out ho_TransStop, hv_i_HomMatMod2ImgStop,
                "nearest_neighbor");
            // The loop count comes only from the model start regions. The model stop regions, and
            // any real region set in use, must hold an object at every index up to it. With zero
            // model start regions the loop does not run, and both outputs stay empty even when a
            // use flag is set.
            HOperatorSet.CountObj(ho_i_ModelStartRegs, out hv_Number);
            for (hv_j = 0; hv_j.Continue(hv_Number - 1, 1); hv_j = (int)hv_j + 1)
            {
                //查看某一单独区域

                ho_TransSingleStart.Dispose();
                // HALCON object indices start at 1, hence j + 1 for the zero-based loop counter.
                HOperatorSet.SelectObj(ho_TransStart, out ho_TransSingleStart, hv_j + 1);
                ho_TransSingleStop.Dispose();
                HOperatorSet.SelectObj(ho_TransStop, out ho_TransSingleStop, hv_j + 1);
                // With the start flag set, the whole transformed start set replaces the output on
                // each pass. The result is the full mapped set regardless of the index, and the
                // real start regions are ignored.
                if ((int)(hv_i_IsUseStartReg) != 0)
                {
                    ho_o_LineStartRegs.Dispose();
                    ho_o_LineStartRegs = ho_TransStart.CopyObj(1, -1);
                }
                else
                {
                    // Otherwise the detected region at the same index is used unless its area is
                    // 0, in which case the mapped model region fills the slot. For example, with
                    // three regions where only the second detected one is empty, the output is
                    // real 1, mapped 2, real 3, keeping one region per index in order.
                    HOperatorSet.SelectObj(ho_i_RealStartReg, out ho_SingleRegStart, hv_j + 1);
                    HOperatorSet.AreaCenter(ho_SingleRegStart, out hv_AreaStart, out hv_Row, out hv_Column);
                    if ((int)(new HTuple(hv_AreaStart.TupleEqual(0))) != 0)
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_LineStartRegs, ho_TransSingleStart, out ExpTmpOutVar_0);
                        ho_o_LineStartRegs.Dispose();
                        ho_o_LineStartRegs = ExpTmpOutVar_0;
                    }
                    else
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_LineStartRegs, ho_SingleRegStart, out ExpTmpOutVar_0);
                        ho_o_LineStartRegs.Dispose();
                        ho_o_LineStartRegs = ExpTmpOutVar_0;
                    }
                }
                // Stop regions follow the same rule with the stop flag, the mapped stop regions
                // and the detected stop regions.
                if ((int)(hv_i_IsUseStopReg) != 0)
                {
                    ho_o_LineStopRegs.Dispose();
                    ho_o_LineStopRegs = ho_TransStop.CopyObj(1, -1);
                }
                else
                {
                    ho_SingleRegStop.Dispose();
                    HOperatorSet.SelectObj(ho_i_RealStopReg, out ho_SingleRegStop, hv_j + 1);
                    HOperatorSet.AreaCenter(ho_SingleRegStop, out hv_AreaStop, out hv_Row, out hv_Column);
                    if ((int)(new HTuple(hv_AreaStop.TupleEqual(0))) != 0)
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_LineStopRegs, ho_TransSingleStop, out ExpTmpOutVar_0);
                        ho_o_LineStopRegs.Dispose();
                        ho_o_LineStopRegs = ExpTmpOutVar_0;
                    }
                    else
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_LineStopRegs, ho_SingleRegStop, out ExpTmpOutVar_0);
                        ho_o_LineStopRegs.Dispose();
                        ho_o_LineStopRegs = ExpTmpOutVar_0;
                    }
                }
            }
            // Code 0 is reported whichever source supplied the regions, including when a use flag
            // made the real regions irrelevant.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "confirm bondRegs successful!";


            ho_TransStart.Dispose();
            ho_TransStop.Dispose();
            ho_TransSingleStart.Dispose();
            ho_TransSingleStop.Dispose();
            ho_SingleRegStart.Dispose();
            ho_SingleRegStop.Dispose();

            return;
        }
    }
}
