/*
 * Inspects a single stud or ball bond by fitting its outline with a HALCON metrology model and
 * checking the measured size against a reference size. HTV_Bond_Inspect_measure rejects a sentinel
 * mapping matrix or an empty metrology model and then calls HTV_Apply_Measurement for the outline.
 * With pre-judgment on, a gray-threshold check inside the mapped reference shape can overturn a
 * fitted outline, and for circles it can seed a second fit. Both routines share
 * HTV_Apply_Measurement. The result is defect type 0 (pass), 10 (size out of range) or 22 (no
 * usable outline). HTV_Bond_Measure wraps HTV_Apply_Measurement and reduces its error code to 1, 0
 * or -1 with a message.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns defect type, image index, measured value and the [under, over] reference pair
        /// for the bond at hv_i_MeasureIndex. Every exit disposes all local iconic objects. A
        /// HALCON error disposes them and is thrown again, so the caller sees no error code in that
        /// case. The measured radius is judged against the reference radius from the metrology
        /// model times the two size factors.
        /// </summary>
        public static void HTV_Bond_Inspect_measure(HObject ho_i_Imgs, HObject ho_i_BondInspectReg,
                                            out HObject ho_o_BondContour, out HObject ho_o_FailReg,
                                            HTuple hv_i_HomMatMod2Img, HTuple hv_i_MeasureIndex,
                                            HTuple hv_i_ImgIdx, HTuple hv_i_MeasureType, HTuple hv_i_MetrologyHandle,
                                            HTuple hv_i_BondOverSizeFactor, HTuple hv_i_BondUnderSizeFactor, HTuple hv_i_isPreJudge,
                                            HTuple hv_i_ThreshGray, HTuple hv_i_SegRegAreaFactor, 
                                            out HTuple hv_o_DefectType, out HTuple hv_o_DefectImgIdx,
                                            out HTupleVector hvec_o_DefectValue,out HTupleVector hvec_o_RefValue,
                                            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HObject ho_EmptyObject, ho_ObjectSelected, ho_TransContourOuter, ho_EmptyRegion;
            // All local iconic objects are created empty up front, so each exit path can dispose
            // all of them whichever branch ran.
            HObject ho_RegCircle = null, ho_ImageReduced = null, ho_Regions = null;
            HObject ho_RegionsOuter = null, ho_RegDilateCir = null, ho_RegDifference = null;
            HObject ho_Union = null, ho_ImageReducedUnion = null, ho_RegEllipse = null;

            // Local control variables 
            HTuple hv_HomMatSum = null, hv_Indices = null, hv_Num = null;
            // Filled from the metrology object's "object_params". For a circle this is row, column
            // and radius; for an ellipse it is row, column, phi, radius1 and radius2, all in model
            // coordinates.
            HTuple hv_BondDirverParam = null;
            HTuple hv_Mea_OutLine_Type = null, hv_Mea_OutLine_Para = null;
            HTuple hv_ErrCodeTemp = null, hv_ErrStrTemp = null;
            HTuple hv_MeasureType = null;
            // Branch-specific values start as empty tuples. For measure types 1 and 2 no branch
            // fills the bond radius or measured radius here.
            HTuple hv_BondDriver_Row = new HTuple(), hv_BondDriver_Col = new HTuple();
            HTuple hv_BondDriver_Radius = new HTuple();
            HTuple hv_BondDriver_RowTrans = new HTuple(), hv_BondDriver_ColTrans = new HTuple();
            HTuple hv_Mea_Row = new HTuple(), hv_Mea_Column = new HTuple(), hv_Mea_Radius = new HTuple();
            HTuple hv_ThreshMin = new HTuple(), hv_ThreshMax = new HTuple();
            HTuple hv_CircleArea = new HTuple(), hv_CircleRow = new HTuple(), hv_CircleCol = new HTuple();
            HTuple hv_SegArea = new HTuple(), hv_SegRow = new HTuple(), hv_SegCol = new HTuple();
            HTuple hv_AreaRatio = new HTuple(), hv_SegAreaOuter = new HTuple();
            HTuple hv_DilateRadius = new HTuple();
            HTuple hv_Inner_Row = new HTuple(), hv_Inner_Col = new HTuple(), hv_Inner_Radius = new HTuple();
            HTuple hv_Mea_MetrologyHandle = new HTuple();
            HTuple hv_Mea_Length1 = new HTuple(), hv_Mea_Length2 = new HTuple(), hv_Mea_Transition = new HTuple();
            HTuple hv_Mea_MeasureThreshold = new HTuple(), hv_Mea_Radius_Param = new HTuple();
            HTuple hv_Mea_MeasureSelect = new HTuple(), hv_Mea_DistanceThreshold = new HTuple();
            HTuple hv_Mea_Index = new HTuple(), hv_Mea_Result = new HTuple();
            HTuple hv_Exception = new HTuple();
            HTuple hv_BondDriver_Phi = new HTuple(), hv_BondDriver_Radius1 = new HTuple();
            HTuple hv_BondDriver_Radius2 = new HTuple();
            HTuple hv_Mea_Ell_phi = new HTuple(), hv_Mea_Ell_lenA = new HTuple(), hv_Mea_Ell_lenB = new HTuple();

            //*  实现stud bond、ball bond等的测量；  
            //* 
            //here we need to check whether there are any oversize and uncover defect
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            HOperatorSet.GenEmptyObj(out ho_o_FailReg);
            HOperatorSet.GenEmptyObj(out ho_EmptyObject);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
            HOperatorSet.GenEmptyObj(out ho_TransContourOuter);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_RegCircle);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_RegionsOuter);
            HOperatorSet.GenEmptyObj(out ho_RegDilateCir);
            HOperatorSet.GenEmptyObj(out ho_RegDifference);
            HOperatorSet.GenEmptyObj(out ho_Union);
            HOperatorSet.GenEmptyObj(out ho_ImageReducedUnion);
            HOperatorSet.GenEmptyObj(out ho_RegEllipse);
            //
            //
            try
            {
                // Defaults handed back if no later branch overwrites them: a single -2 as defect
                // value and (-2, -2) as the reference pair.
                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                hvec_o_DefectValue = new HTupleVector(1);
                hvec_o_DefectValue=hvec_o_DefectValue.Insert(0, new HTupleVector(new HTuple(-2)));
                hvec_o_RefValue = new HTupleVector(1);
                hvec_o_RefValue = hvec_o_RefValue.Insert(0, new HTupleVector(new HTuple(-2).TupleConcat(-2)));

                //
                //初始化计算空区域
                ho_EmptyObject.Dispose();
                // The fail region and bond contour start as copies of an empty region, so the
                // early returns hand back empty regions rather than leftover objects.
                HOperatorSet.GenEmptyRegion(out ho_EmptyObject);
                ho_o_FailReg.Dispose();
                ho_o_FailReg = ho_EmptyObject.CopyObj(1, -1);
                //
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ho_EmptyObject.CopyObj(1, -1);
                //

                //设置返回值默认错误；
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";

                // The 2D mapping matrix is rejected only when its entries sum to exactly -12. Any
                // other sum passes, so this checks for one sentinel input and does not test the
                // matrix itself.
                HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_HomMatSum);
                if ((int)(new HTuple(hv_HomMatSum.TupleEqual(-12))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "mapping matrix is invalid!";
                    // HObjects hold unmanaged HALCON memory, so each local is disposed before
                    // returning. The output objects are left for the caller.
                    ho_EmptyObject.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_TransContourOuter.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_RegCircle.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Regions.Dispose();
                    ho_RegionsOuter.Dispose();
                    ho_RegDilateCir.Dispose();
                    ho_RegDifference.Dispose();
                    ho_Union.Dispose();
                    ho_ImageReducedUnion.Dispose();
                    ho_RegEllipse.Dispose();
                    return;
                }
                //
                HOperatorSet.GetMetrologyObjectIndices(hv_i_MetrologyHandle, out hv_Indices);
                hv_Num = new HTuple(hv_Indices.TupleLength());
                if ((int)(new HTuple(hv_Num.TupleEqual(0))) != 0)
                {
                    //stud bond区域已经提前处理为“空”；
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond region is empty";
                    ho_EmptyObject.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_TransContourOuter.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_RegCircle.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Regions.Dispose();
                    ho_RegionsOuter.Dispose();
                    ho_RegDilateCir.Dispose();
                    ho_RegDifference.Dispose();
                    ho_Union.Dispose();
                    ho_ImageReducedUnion.Dispose();
                    ho_RegEllipse.Dispose();
                    return;
                }
                //*

                HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "object_params",
                    out hv_BondDirverParam);
                //
                ho_ObjectSelected.Dispose();
                // HALCON object indices start at 1, so hv_i_ImgIdx picks the image from ho_i_Imgs
                // counted from 1.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_ObjectSelected, hv_i_ImgIdx);
                //
                ho_TransContourOuter.Dispose();
                // Fits the bond outline on the selected image. hv_Mea_OutLine_Type comes back 0
                // when an outline was found, and the later checks read that value.
                // hv_Mea_OutLine_Para holds its geometry.
                HTV_Apply_Measurement(ho_ObjectSelected, ho_i_BondInspectReg, out ho_TransContourOuter,
                                                    hv_i_MetrologyHandle, hv_i_HomMatMod2Img, hv_i_MeasureIndex,
                                                    hv_i_MeasureType, out hv_Mea_OutLine_Type, out hv_Mea_OutLine_Para,
                                                    out hv_ErrCodeTemp, out hv_ErrStrTemp);
                // Only negative codes from the measurement abort here with -1. Zero or positive
                // codes carry on to the size judgment.
                if ((int)(new HTuple(hv_ErrCodeTemp.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_ErrStrTemp.Clone();
                    ho_EmptyObject.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_TransContourOuter.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_RegCircle.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Regions.Dispose();
                    ho_RegionsOuter.Dispose();
                    ho_RegDilateCir.Dispose();
                    ho_RegDifference.Dispose();
                    ho_Union.Dispose();
                    ho_ImageReducedUnion.Dispose();
                    ho_RegEllipse.Dispose();
                    return;
                }
                // Serves two uses: an emptiness test against the difference region, and an empty
                // bond contour for failing bonds.
                ho_EmptyRegion.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_EmptyRegion);

                // The measure type is picked per metrology object. TupleSelect counts from 0,
                // unlike SelectObj above. The .I conversion needs an integer value.
                hv_MeasureType = hv_i_MeasureType.TupleSelect(hv_i_MeasureIndex);
                switch (hv_MeasureType.I)
                {
                    // Types 1 and 2 add nothing here; the later judgment uses only the outline
                    // type returned by the measurement.
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        // Circle case: only the reference center is mapped into the image. The
                        // reference radius is used as stored, both for the pre-judgment circle and
                        // for the size limits.
                        hv_BondDriver_Row = hv_BondDirverParam[0];
                        hv_BondDriver_Col = hv_BondDirverParam[1];
                        hv_BondDriver_Radius = hv_BondDirverParam[2];
                        HOperatorSet.AffineTransPoint2d(hv_i_HomMatMod2Img, hv_BondDriver_Row, hv_BondDriver_Col,
                            out hv_BondDriver_RowTrans, out hv_BondDriver_ColTrans);
                        hv_Mea_Row = hv_Mea_OutLine_Para[0];
                        hv_Mea_Column = hv_Mea_OutLine_Para[1];
                        hv_Mea_Radius = hv_Mea_OutLine_Para[2];
                        // Pre-judgment runs only when enabled and the measurement reported an
                        // outline. It may turn a found outline into a failure or replace it with a
                        // second fit.
                        if ((int)hv_i_isPreJudge != 0)
                        {
                            if ((int)(new HTuple(hv_Mea_OutLine_Type.TupleEqual(0))) != 0)
                            {
                                hv_ThreshMin = hv_i_ThreshGray[0];
                                hv_ThreshMax = hv_i_ThreshGray[1];
                                ho_RegCircle.Dispose();
                                // The reference circle at the mapped center defines where the
                                // gray-value check is done.
                                HOperatorSet.GenCircle(out ho_RegCircle, hv_BondDriver_RowTrans, hv_BondDriver_ColTrans, hv_BondDriver_Radius);
                                ho_ImageReduced.Dispose();
                                HOperatorSet.ReduceDomain(ho_i_Imgs, ho_RegCircle, out ho_ImageReduced);
                                ho_Regions.Dispose();
                                HOperatorSet.Threshold(ho_ImageReduced, out ho_Regions, hv_ThreshMin, hv_ThreshMax);
                                HOperatorSet.AreaCenter(ho_RegCircle, out hv_CircleArea, out hv_CircleRow, out hv_CircleCol);
                                HOperatorSet.AreaCenter(ho_Regions, out hv_SegArea, out hv_SegRow, out hv_SegCol);
                                // Fraction of the reference circle whose gray values fall in
                                // [ThreshMin, ThreshMax]. For example, radius 20 gives about 1257
                                // pixels; 1000 segmented pixels give 0.8. With a factor of 0.6
                                // that is above 0.6 and the bond is failed as type 1.
                                hv_AreaRatio = hv_SegArea * 1d / hv_CircleArea;
                                if ((int)(new HTuple(hv_AreaRatio.TupleGreater(hv_i_SegRegAreaFactor))) != 0)
                                {
                                    hv_Mea_OutLine_Type = 1;
                                }
                                else if ((int)(new HTuple(hv_AreaRatio.TupleGreater(hv_i_SegRegAreaFactor / 2))) != 0)
                                {
                                    ho_ImageReduced.Dispose();
                                    HOperatorSet.ReduceDomain(ho_i_Imgs, ho_TransContourOuter, out ho_ImageReduced);
                                    ho_RegionsOuter.Dispose();
                                    HOperatorSet.Threshold(ho_ImageReduced, out ho_RegionsOuter, hv_ThreshMin, hv_ThreshMax);
                                    HOperatorSet.AreaCenter(ho_RegionsOuter, out hv_SegAreaOuter, out hv_SegRow, out hv_SegCol);
                                    // The re-measure runs only when the thresholded area inside
                                    // the measured outline exceeds half the thresholded area
                                    // inside the reference circle. Otherwise the first fit stands.
                                    if ((int)(new HTuple(hv_SegAreaOuter.TupleGreater(hv_SegArea / 2))) != 0)
                                    {
                                        // Growing the segmented pixels by half the reference
                                        // radius and removing them from the circle leaves the part
                                        // of the circle far from those pixels. Its inscribed
                                        // circle gives a new seed center for the second fit.
                                        hv_DilateRadius = hv_BondDriver_Radius / 2;
                                        ho_RegDilateCir.Dispose();
                                        HOperatorSet.DilationCircle(ho_Regions, out ho_RegDilateCir, hv_DilateRadius);
                                        ho_RegDifference.Dispose();
                                        HOperatorSet.Difference(ho_RegCircle, ho_RegDilateCir, out ho_RegDifference);
                                        // If the grown region covers the whole circle, the
                                        // undilated region is subtracted instead, so InnerCircle
                                        // still has pixels to work on.
                                        if ((int)(new HTuple(ho_RegDifference.TestEqualObj(ho_EmptyRegion))) != 0)
                                        {
                                            ho_RegDifference.Dispose();
                                            HOperatorSet.Difference(ho_RegCircle, ho_Regions, out ho_RegDifference);
                                            HOperatorSet.InnerCircle(ho_RegDifference, out hv_Inner_Row, out hv_Inner_Col, out hv_Inner_Radius);
                                        }
                                        else
                                        {
                                            HOperatorSet.InnerCircle(ho_RegDifference, out hv_Inner_Row, out hv_Inner_Col, out hv_Inner_Radius);
                                        }
                                        // A temporary metrology model is built for the second fit.
                                        // It copies the original object's measure settings but
                                        // centers the circle on the inscribed-circle seed.
                                        HOperatorSet.CreateMetrologyModel(out hv_Mea_MetrologyHandle);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "measure_length1", out hv_Mea_Length1);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "measure_length2", out hv_Mea_Length2);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "measure_transition", out hv_Mea_Transition);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "measure_threshold", out hv_Mea_MeasureThreshold);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "radius", out hv_Mea_Radius_Param);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "measure_select", out hv_Mea_MeasureSelect);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "distance_threshold", out hv_Mea_DistanceThreshold);
                                        // The circle uses the reference radius, smoothing sigma 1,
                                        // a measure distance of 1.5 times measure_length2 and a
                                        // minimum score of 0.5. Measure select and distance
                                        // threshold are copied from the original object next.
                                        HOperatorSet.AddMetrologyObjectCircleMeasure(hv_Mea_MetrologyHandle, hv_Inner_Row, hv_Inner_Col,
                                            hv_Mea_Radius_Param, hv_Mea_Length1, hv_Mea_Length2, 1, hv_Mea_MeasureThreshold,
                                            new HTuple("measure_transition").TupleConcat("measure_distance").TupleConcat("min_score"),
                                            hv_Mea_Transition.TupleConcat(1.5 * hv_Mea_Length2).TupleConcat(0.5), out hv_Mea_Index);
                                        HOperatorSet.SetMetrologyObjectParam(hv_Mea_MetrologyHandle, hv_Mea_Index, "measure_select", hv_Mea_MeasureSelect);
                                        HOperatorSet.SetMetrologyObjectParam(hv_Mea_MetrologyHandle, hv_Mea_Index, "distance_threshold", hv_Mea_DistanceThreshold);
                                        ho_Union.Dispose();
                                        // All inspection regions are merged into one so
                                        // ReduceDomain gets a single domain to measure in.
                                        HOperatorSet.Union1(ho_i_BondInspectReg, out ho_Union);
                                        ho_ImageReducedUnion.Dispose();
                                        HOperatorSet.ReduceDomain(ho_i_Imgs, ho_Union, out ho_ImageReducedUnion);
                                        // A HALCON error during the second fit is caught and
                                        // turned into an empty result. That empty result is then
                                        // judged as "no outline" below and does not abort the
                                        // inspection.
                                        try
                                        {
                                            HOperatorSet.ApplyMetrologyModel(ho_ImageReducedUnion, hv_Mea_MetrologyHandle);
                                            HOperatorSet.GetMetrologyObjectResult(hv_Mea_MetrologyHandle, hv_Mea_Index, "all",
                                                "result_type", "all_param", out hv_Mea_Result);
                                        }
                                        catch (HalconException HDevExpDefaultException1)
                                        {
                                            HDevExpDefaultException1.ToHTuple(out hv_Exception);
                                            hv_Mea_Result = new HTuple();
                                        }
                                        // The temporary model is cleared before the result is read
                                        // back, so its handle does not outlive this branch.
                                        HOperatorSet.ClearMetrologyModel(hv_Mea_MetrologyHandle);
                                        // A fitted circle's "all_param" result is row, column and
                                        // radius. Fewer than three values means no circle was
                                        // fitted. If more values come back, only the first three
                                        // are used.
                                        if ((int)(new HTuple(new HTuple(hv_Mea_Result.TupleLength()).TupleLess(3))) != 0)
                                        {
                                            hv_Mea_OutLine_Type = 1;
                                        }
                                        else
                                        {
                                            hv_Mea_OutLine_Type = 0;
                                            ho_TransContourOuter.Dispose();
                                            // The re-fitted circle replaces the measured outline
                                            // and its row, column and radius, so the size check
                                            // and the passing contour use the second fit.
                                            HOperatorSet.GenCircle(out ho_TransContourOuter, hv_Mea_Result.TupleSelect(0),
                                                hv_Mea_Result.TupleSelect(1), hv_Mea_Result.TupleSelect(2));
                                            hv_Mea_Row = hv_Mea_Result[0];
                                            hv_Mea_Column = hv_Mea_Result[1];
                                            hv_Mea_Radius = hv_Mea_Result[2];
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 4:
                        // Ellipse case: only the center is mapped. Phi and both radii are used as
                        // stored, and the reference radius is their mean. For example, 30 and 20
                        // give 25.
                        hv_BondDriver_Row = hv_BondDirverParam[0];
                        hv_BondDriver_Col = hv_BondDirverParam[1];
                        hv_BondDriver_Phi = hv_BondDirverParam[2];
                        hv_BondDriver_Radius1 = hv_BondDirverParam[3];
                        hv_BondDriver_Radius2 = hv_BondDirverParam[4];
                        hv_BondDriver_Radius = (hv_BondDriver_Radius1 + hv_BondDriver_Radius2) / 2;
                        HOperatorSet.AffineTransPoint2d(hv_i_HomMatMod2Img, hv_BondDriver_Row, hv_BondDriver_Col,
                            out hv_BondDriver_RowTrans, out hv_BondDriver_ColTrans);
                        hv_Mea_Row = hv_Mea_OutLine_Para[0];
                        hv_Mea_Column = hv_Mea_OutLine_Para[1];
                        hv_Mea_Ell_phi = hv_Mea_OutLine_Para[2];
                        hv_Mea_Ell_lenA = hv_Mea_OutLine_Para[3];
                        hv_Mea_Ell_lenB = hv_Mea_OutLine_Para[4];
                        // The size check uses the mean of the two measured lengths, compared with
                        // the mean reference radius.
                        hv_Mea_Radius = (hv_Mea_Ell_lenA + hv_Mea_Ell_lenB) / 2;
                        // For ellipses the pre-judgment can only fail the bond. There is no middle
                        // band and no second fit.
                        if ((int)hv_i_isPreJudge != 0)
                        {
                            if ((int)(new HTuple(hv_Mea_OutLine_Type.TupleEqual(0))) != 0)
                            {
                                hv_ThreshMin = hv_i_ThreshGray[0];
                                hv_ThreshMax = hv_i_ThreshGray[1];
                                ho_RegEllipse.Dispose();
                                HOperatorSet.GenEllipse(out ho_RegEllipse, hv_BondDriver_RowTrans, hv_BondDriver_ColTrans,
                                    hv_BondDriver_Phi, hv_BondDriver_Radius1, hv_BondDriver_Radius2);
                                ho_ImageReduced.Dispose();
                                HOperatorSet.ReduceDomain(ho_i_Imgs, ho_RegEllipse, out ho_ImageReduced);
                                ho_Regions.Dispose();
                                HOperatorSet.Threshold(ho_ImageReduced, out ho_Regions, hv_ThreshMin, hv_ThreshMax);
                                HOperatorSet.AreaCenter(ho_RegEllipse, out hv_CircleArea, out hv_CircleRow, out hv_CircleCol);
                                HOperatorSet.AreaCenter(ho_Regions, out hv_SegArea, out hv_SegRow, out hv_SegCol);
                                // Same ratio as in the circle case, but taken against the
                                // reference ellipse area.
                                hv_AreaRatio = hv_SegArea * 1d / hv_CircleArea;
                                if ((int)(new HTuple(hv_AreaRatio.TupleGreater(hv_i_SegRegAreaFactor))) != 0)
                                {
                                    hv_Mea_OutLine_Type = 1;
                                }
                            }
                        }
                        break;
                }
                ////
                hvec_o_RefValue = new HTupleVector(1);
                hvec_o_RefValue = hvec_o_RefValue.Insert(0, new HTupleVector((hv_BondDriver_Radius * hv_i_BondUnderSizeFactor).TupleConcat(
                    hv_BondDriver_Radius * hv_i_BondOverSizeFactor)));
                // A positive outline type means no usable outline. The bond becomes defect 22 with
                // value -1, the whole inspection region is marked as failing, and the contour is
                // left empty.
                if ((int)(new HTuple(hv_Mea_OutLine_Type.TupleGreater(0))) != 0)
                {
                    hv_o_DefectType = 22;
                    hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                    hvec_o_DefectValue = new HTupleVector(1);
                    hvec_o_DefectValue = hvec_o_DefectValue.Insert(0, new HTupleVector(new HTuple(-1)));
                    //
                    ho_o_FailReg.Dispose();
                    ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                }
                else if ((int)(new HTuple(hv_Mea_OutLine_Type.TupleEqual(0))) != 0)
                {
                    // Size check with the same limits as the reference pair. With [16, 24], a
                    // measured radius of 25 or 15 becomes defect 10 with the measured radius as
                    // its value; 20 passes.
                    if ((int)(new HTuple(hv_Mea_Radius.TupleGreater(hv_BondDriver_Radius * hv_i_BondOverSizeFactor))) != 0)
                    {
                        hv_o_DefectType = 10;
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1);
                        hvec_o_DefectValue = hvec_o_DefectValue.Insert(0, new HTupleVector(hv_Mea_Radius));
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                    }
                    else if ((int)(new HTuple(hv_Mea_Radius.TupleLess(hv_BondDriver_Radius * hv_i_BondUnderSizeFactor))) != 0)
                    {
                        hv_o_DefectType = 10;
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1);
                        hvec_o_DefectValue = hvec_o_DefectValue.Insert(0, new HTupleVector(hv_Mea_Radius));
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                    }
                    else
                    {
                        // A passing bond reports type 0 and its radius. The measured outline is
                        // used for both the fail region and the contour output.
                        hv_o_DefectType = 0;
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1);
                        hvec_o_DefectValue = hvec_o_DefectValue.Insert(0, new HTupleVector(hv_Mea_Radius));
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_TransContourOuter.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_TransContourOuter.CopyObj(1, -1);
                    }
                }
                // Any positive defect type returns error code 1. Reaching the end with type 0
                // gives code 0.
                if ((int)(new HTuple(hv_o_DefectType.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Fail to one  Bond";
                    ho_EmptyObject.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_TransContourOuter.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_RegCircle.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Regions.Dispose();
                    ho_RegionsOuter.Dispose();
                    ho_RegDilateCir.Dispose();
                    ho_RegDifference.Dispose();
                    ho_Union.Dispose();
                    ho_ImageReducedUnion.Dispose();
                    ho_RegEllipse.Dispose();
                    return;
                }
                //
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location is successful";
                ho_EmptyObject.Dispose();
                ho_ObjectSelected.Dispose();
                ho_TransContourOuter.Dispose();
                ho_EmptyRegion.Dispose();
                ho_RegCircle.Dispose();
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionsOuter.Dispose();
                ho_RegDilateCir.Dispose();
                ho_RegDifference.Dispose();
                ho_Union.Dispose();
                ho_ImageReducedUnion.Dispose();
                ho_RegEllipse.Dispose();
                //
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_EmptyObject.Dispose();
                ho_ObjectSelected.Dispose();
                ho_TransContourOuter.Dispose();
                ho_EmptyRegion.Dispose();
                ho_RegCircle.Dispose();
                ho_ImageReduced.Dispose();
                ho_Regions.Dispose();
                ho_RegionsOuter.Dispose();
                ho_RegDilateCir.Dispose();
                ho_RegDifference.Dispose();
                ho_Union.Dispose();
                ho_ImageReducedUnion.Dispose();
                ho_RegEllipse.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Runs one bond measurement without size judgment and returns the contours, the measure
        /// result and the bond parameters from HTV_Apply_Measurement.
        /// </summary>
        public static void HTV_Bond_Measure(HObject ho_i_Image, HObject ho_i_BondRegs, out HObject ho_o_BondContours,
                                            HTuple hv_i_MetrologyHandle, HTuple hv_i_HomMatMod2Img,
                                            HTuple hv_i_MeasureType, HTuple hv_i_RefBondParas,
                                            out HTuple hv_o_MeasureResult, out HTuple hv_o_BondParas,
                                            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            HTuple hv_ErrCodeTemp = null, hv_ErrStrTemp = null;

            // The output object is created, disposed and created again, then disposed once more
            // before the call fills it.
            HOperatorSet.GenEmptyObj(out ho_o_BondContours);
            ho_o_BondContours.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_BondContours);

            //测量初始化

           hv_o_MeasureResult = new HTuple();
           hv_o_BondParas = new HTuple();
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            //
            ho_o_BondContours.Dispose();
            // hv_i_MeasureType is passed where HTV_Bond_Inspect_measure passes the measure index,
            // and the reference bond parameters where it passes the measure type.
            HTV_Apply_Measurement(ho_i_Image, ho_i_BondRegs, out ho_o_BondContours, hv_i_MetrologyHandle,
                                            hv_i_HomMatMod2Img, hv_i_MeasureType, hv_i_RefBondParas,
                                            out hv_o_MeasureResult, out hv_o_BondParas, out hv_ErrCodeTemp,
                                            out hv_ErrStrTemp);
            //
            if ((int)(new HTuple(hv_ErrCodeTemp.TupleGreater(0))) != 0)
            {
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "Fail to measure one bondreg" + hv_ErrStrTemp;
            }
            else if ((int)(new HTuple(hv_ErrCodeTemp.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Success to measure bondreg" + hv_ErrStrTemp;
            }
            else
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Fail to apply measurement" + hv_ErrStrTemp;
            }

            return;
        }
    }
}
