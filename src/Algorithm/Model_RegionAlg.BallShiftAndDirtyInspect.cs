/*
 * Two static HALCON inspection routines for a ball inside an inspection region. The first finds or
 * takes a ball region, fits a circle or an ellipse to it with a metrology model, and rates how far
 * its center lies from the region's center. The second segments the same kind of region with an
 * adaptive threshold and reports any blobs left by blob extraction as dirt. Both report expected
 * outcomes through an error code and string rather than by throwing: 0 passes, -1 marks illegal
 * input or a failed sub-step, and a positive code marks a defect. Local iconic objects are created
 * up front and disposed on every return path, and HALCON exceptions are rethrown after the same
 * cleanup.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns ErrCode 0 for a ball in place, -1 for an illegal parameter, 14 for no ball found
        /// and 15 for a shifted ball. BallContour, BallShiftRatio and BallRadius carry the geometry
        /// used. When isBallMeasure is 0, RefBall is used as the ball and no segmentation or
        /// metrology runs.
        /// </summary>
        public static void HTV_ball_measure_lacation_shift(HObject ho_i_Image, HObject ho_i_InspectReg, HObject ho_i_RefBall, out HObject ho_o_BallContour, HTuple hv_i_isBallMeasure, HTuple hv_i_ballGrayThresh, HTuple hv_i_ballMeasureType, HTuple hv_i_ballMeasureSize, HTuple hv_i_ballMeasureGrayThr, HTuple hv_i_ballMeasureTrans, HTuple hv_i_ballShiftRatioThr, HTuple hv_i_PadSize, out HTuple hv_o_BallShiftRatio, out HTuple hv_o_BallRadius, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_ImageReduced, ho_TmpRegion_0, ho_RegionFillUp;
            HObject ho_RegionOpening, ho_ConnectedRegions, ho_SelectedRegions;
            HObject ho_TmpRegion_1;

            // Local control variables 

            HTuple hv_Area = new HTuple();
            HTuple hv_Row1 = new HTuple(), hv_Column1 = new HTuple();
            HTuple hv_Indices = new HTuple(), hv_MaxArea = new HTuple();
            HTuple hv_MetrologyHandle = new HTuple(), hv_Index = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple(), hv_Phi = new HTuple();
            HTuple hv_Length1 = new HTuple(), hv_Length2 = new HTuple();
            HTuple hv_Exception = new HTuple(), hv_MetrologyResult = new HTuple();
            // Working copies of two inputs, so that the checks and branches below read copies
            // rather than the caller's tuples.
            HTuple hv_i_ballMeasureType_COPY_INP_TMP = new HTuple(hv_i_ballMeasureType);
            HTuple hv_i_ballGrayThresh_COPY_INP_TMP = new HTuple(hv_i_ballGrayThresh);
            HTuple hv_TupleIsString = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BallContour);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_TmpRegion_0);
            HOperatorSet.GenEmptyObj(out ho_RegionFillUp);
            HOperatorSet.GenEmptyObj(out ho_RegionOpening);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
            HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
            HOperatorSet.GenEmptyObj(out ho_TmpRegion_1);
            try
            {
                ho_o_BallContour.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_o_BallContour);

                // Sentinel outputs. An early return keeps whichever of these has not been
                // overwritten; for example, BallRadius stays -1 when the metrology result is
                // unusable and the blob is used instead.
                hv_o_BallShiftRatio = -2;
                hv_o_BallRadius  = -1;
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // Threshold below reads elements 0 and 1 as the lower and upper gray bound, so
                // callers pass a pair. This check rejects an empty tuple or a negative lower
                // bound.
                if ((int)(new HTuple(((hv_i_ballGrayThresh_COPY_INP_TMP.TupleLength()
                    )).TupleEqual(0))).TupleOr(new HTuple(((hv_i_ballGrayThresh_COPY_INP_TMP.TupleSelect(
                    0))).TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ballGrayThresh is illegal";
                    ho_ImageReduced.Dispose();
                    ho_TmpRegion_0.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_TmpRegion_1.Dispose();

                    return;
                }
                // The circle branch uses the whole size tuple as the radius, and the ellipse
                // branch reads elements 0 and 1 as the two radii.
                if ((int)(new HTuple(((hv_i_ballMeasureSize.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_ballMeasureSize.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ballSize is illegal";
                    ho_ImageReduced.Dispose();
                    ho_TmpRegion_0.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_TmpRegion_1.Dispose();

                    return;
                }
                // The value is used as the metrology amplitude threshold, the minimum edge
                // contrast an edge must show to be taken.
                if ((int)(new HTuple(((hv_i_ballMeasureGrayThr.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_ballMeasureGrayThr.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ballMeasureGrayThr is illegal";
                    ho_ImageReduced.Dispose();
                    ho_TmpRegion_0.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_TmpRegion_1.Dispose();

                    return;
                }
                // The transition value is passed to the metrology model as a string parameter, so
                // a non-string or empty tuple is rejected here, before any processing.
                HOperatorSet.TupleIsString(hv_i_ballMeasureTrans, out hv_TupleIsString);
                if ((int)(new HTuple(((hv_i_ballMeasureTrans.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_TupleIsString.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ballMeasureTrans is illegal";
                    ho_ImageReduced.Dispose();
                    ho_TmpRegion_0.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_TmpRegion_1.Dispose();

                    return;
                }
                // The ratio is later multiplied by the pad size to get a pixel distance, so only a
                // non-negative value is accepted.
                if ((int)(new HTuple(((hv_i_ballShiftRatioThr.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_ballShiftRatioThr.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ballShiftRatioThr is illegal";
                    ho_ImageReduced.Dispose();
                    ho_TmpRegion_0.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_TmpRegion_1.Dispose();

                    return;
                }

                if ((int)(hv_i_isBallMeasure) != 0)
                {
                    ho_ImageReduced.Dispose();
                    // The domain is cut down to the inspection region, so the threshold only sees
                    // pixels inside it.
                    HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_ImageReduced
                        );

                    ho_TmpRegion_0.Dispose();
                    // Pixels with gray values between the lower and upper bound form the ball
                    // candidate.
                    HOperatorSet.Threshold(ho_ImageReduced, out ho_TmpRegion_0, hv_i_ballGrayThresh_COPY_INP_TMP.TupleSelect(
                        0), hv_i_ballGrayThresh_COPY_INP_TMP.TupleSelect(1));

                    ho_RegionFillUp.Dispose();
                    // Holes inside the bright or dark ball area are filled so that the blob is
                    // solid before opening.
                    HOperatorSet.FillUp(ho_TmpRegion_0, out ho_RegionFillUp);

                    ho_RegionOpening.Dispose();
                    // Opening with a circle of radius 2.5 removes thin protrusions and specks
                    // narrower than that disk before the blobs are split.
                    HOperatorSet.OpeningCircle(ho_RegionFillUp, out ho_RegionOpening, 2.5);

                    ho_ConnectedRegions.Dispose();
                    HOperatorSet.Connection(ho_RegionOpening, out ho_ConnectedRegions);
                    // Without any blob one empty region stands in, so that its area 0 is reported
                    // below as a missing ball.
                    HOperatorSet.CountObj(ho_ConnectedRegions, out HTuple hv_BlobCount);
                    if ((int)(hv_BlobCount.TupleEqual(0)) != 0)
                    {
                        ho_ConnectedRegions.Dispose();
                        HOperatorSet.GenEmptyRegion(out ho_ConnectedRegions);
                    }
                    HOperatorSet.AreaCenter(ho_ConnectedRegions, out hv_Area, out hv_Row1,
                        out hv_Column1);

                    HOperatorSet.TupleMax(hv_Area, out hv_MaxArea);

                    // If several blobs share the maximum area, TupleFind returns all their indices
                    // and only the first is used.
                    HOperatorSet.TupleFind(hv_Area, hv_MaxArea, out hv_Indices);

                    ho_SelectedRegions.Dispose();
                    // SelectObj counts objects from 1 while TupleFind returns 0-based indices,
                    // hence the +1.
                    HOperatorSet.SelectObj(ho_ConnectedRegions, out ho_SelectedRegions, hv_Indices.TupleSelect(
                        0) + 1);
                    HOperatorSet.AreaCenter(ho_SelectedRegions, out hv_Area, out hv_Row1,
                        out hv_Column1);
                    // Area 0 means no blob survived the opening, which is reported as a missing
                    // ball in the else branch.
                    if ((int)(new HTuple(hv_Area.TupleNotEqual(0))) != 0)
                    {
                        // The blob's area center (Row1, Column1) is the starting position for the
                        // fitted shape. The model is cleared in the finally block below.
                        HOperatorSet.CreateMetrologyModel(out hv_MetrologyHandle);

                        if ((int)(new HTuple(hv_i_ballMeasureType_COPY_INP_TMP.TupleEqual(
                            "circle"))) != 0)
                        {
                            // The circle radius is the ball size, the measure half-length is half
                            // of it and the half-width is 2 px. Smoothing sigma is 1 and the
                            // amplitude threshold is the given gray threshold. Measure regions are
                            // spaced 2 px apart, and fits scoring below 0.5 are rejected.
                            HOperatorSet.AddMetrologyObjectCircleMeasure(hv_MetrologyHandle,
                                hv_Row1, hv_Column1, hv_i_ballMeasureSize, hv_i_ballMeasureSize * 0.5,
                                2, 1, hv_i_ballMeasureGrayThr, (new HTuple("measure_transition").TupleConcat(
                                "measure_distance")).TupleConcat("min_score"), hv_i_ballMeasureTrans.TupleConcat(
                                new HTuple(2).TupleConcat(0.5)), out hv_Index);
                        }
                        else if ((int)(new HTuple(hv_i_ballMeasureType_COPY_INP_TMP.TupleEqual(
                            "ellipse"))) != 0)
                        {
                            // Only the orientation Phi of the smallest enclosing rectangle is
                            // used. The ellipse radii come from the size tuple, the measure
                            // half-length is half the second radius and measures are spaced 3 px
                            // apart.
                            HOperatorSet.SmallestRectangle2(ho_SelectedRegions, out hv_Row, out hv_Column,
                                out hv_Phi, out hv_Length1, out hv_Length2);
                            HOperatorSet.AddMetrologyObjectEllipseMeasure(hv_MetrologyHandle,
                                hv_Row1, hv_Column1, hv_Phi, hv_i_ballMeasureSize.TupleSelect(
                                0), hv_i_ballMeasureSize.TupleSelect(1), hv_i_ballMeasureSize.TupleSelect(
                                1) * 0.5, 2, 1, hv_i_ballMeasureGrayThr, (new HTuple("measure_transition").TupleConcat(
                                "measure_distance")).TupleConcat("min_score"), hv_i_ballMeasureTrans.TupleConcat(
                                new HTuple(3).TupleConcat(0.5)), out hv_Index);
                        }
                        // Any HALCON error while applying the model is caught below, and the
                        // handle is released in finally on every path.
                        try
                        {
                            HOperatorSet.ApplyMetrologyModel(ho_i_Image, hv_MetrologyHandle);
                            // With all_param a circle yields row, column and radius (3 values) and
                            // an ellipse yields row, column, phi and two radii (5 values). No fit,
                            // or several fitted instances, gives a different length and falls to
                            // the else branch.
                            HOperatorSet.GetMetrologyObjectResult(hv_MetrologyHandle, hv_Index,
                                "all", "result_type", "all_param", out hv_MetrologyResult);
                            if ((int)(new HTuple(((hv_MetrologyResult.TupleLength())).TupleEqual(
                                3))) != 0)
                            {
                                ho_TmpRegion_1.Dispose();
                                HOperatorSet.GenCircle(out ho_TmpRegion_1, hv_MetrologyResult.TupleSelect(
                                    0), hv_MetrologyResult.TupleSelect(1), hv_MetrologyResult.TupleSelect(2));

                                ho_o_BallContour.Dispose();
                                ho_o_BallContour = ho_TmpRegion_1.CopyObj(1, -1);
                                // For a circle the radius output is the fitted radius, element 2
                                // of the result.
                                hv_o_BallRadius = hv_MetrologyResult[2];
                            }
                            else if ((int)(new HTuple(((hv_MetrologyResult.TupleLength())).TupleEqual(
                                5))) != 0)
                            {
                                // For an ellipse the contour is the fitted ellipse and the radius
                                // output becomes the pair of fitted radii, elements 3 and 4.
                                ho_TmpRegion_1.Dispose();
                                HOperatorSet.GenEllipse(out ho_TmpRegion_1, hv_MetrologyResult.TupleSelect(
                                    0), hv_MetrologyResult.TupleSelect(1), hv_MetrologyResult.TupleSelect(2), hv_MetrologyResult.TupleSelect(
                                    3), hv_MetrologyResult.TupleSelect(4));

                                ho_o_BallContour.Dispose();
                                ho_o_BallContour = ho_TmpRegion_1.CopyObj(1, -1);

                                hv_o_BallRadius = new HTuple();
                                hv_o_BallRadius = hv_o_BallRadius.TupleConcat(hv_MetrologyResult.TupleSelect(
                                    3));
                                hv_o_BallRadius = hv_o_BallRadius.TupleConcat(hv_MetrologyResult.TupleSelect(
                                    4));
                            }
                            else
                            {
                                // No usable fit: the segmented blob itself becomes the contour and
                                // the center source for the shift check. BallRadius keeps its -1
                                // sentinel.
                                ho_TmpRegion_1.Dispose();
                                ho_TmpRegion_1 = ho_SelectedRegions.CopyObj(1, -1);
                                ho_o_BallContour.Dispose();
                                ho_o_BallContour = ho_TmpRegion_1.CopyObj(1, -1);

                            }
                        }
                        catch (HalconException HDevExpDefaultException1)
                        {
                            // The exception's first tuple element is its HALCON error number.
                            HDevExpDefaultException1.ToHTuple(out hv_Exception);
                            // Only error 9101 with the ellipse type is recovered by falling back
                            // to the blob; every other error is rethrown after the model is
                            // cleared.
                            if ((int)((new HTuple(((hv_Exception.TupleSelect(0))).TupleEqual(
                                9101))).TupleAnd(new HTuple(hv_i_ballMeasureType_COPY_INP_TMP.TupleEqual(
                                "ellipse")))) != 0)
                            {
                                ho_TmpRegion_1.Dispose();
                                ho_TmpRegion_1 = ho_SelectedRegions.CopyObj(1, -1);
                                ho_o_BallContour.Dispose();
                                ho_o_BallContour = ho_TmpRegion_1.CopyObj(1, -1);

                                if ((int)(hv_i_ballMeasureType_COPY_INP_TMP.TupleEqual(
                                    "circle")) != 0)
                                {
                                    HOperatorSet.SmallestCircle(ho_SelectedRegions, out hv_Row1,
                                        out hv_Column1, out hv_Area);
                                    hv_o_BallRadius = hv_Area.Clone();
                                }
                                else if ((int)(hv_i_ballMeasureType_COPY_INP_TMP.TupleEqual(
                                    "ellipse")) != 0)
                                {
                                    // SmallestRectangle2 gives the two half-lengths of the blob's
                                    // smallest enclosing rotated rectangle, which stand in for the
                                    // ellipse radii.
                                    HOperatorSet.SmallestRectangle2(ho_SelectedRegions, out hv_Row1,
                                        out hv_Column1, out hv_Phi, out hv_Length1, out hv_Length2);
                                    hv_o_BallRadius = new HTuple();
                                    hv_o_BallRadius = hv_o_BallRadius.TupleConcat(hv_Length1);
                                    hv_o_BallRadius = hv_o_BallRadius.TupleConcat(hv_Length2);
                                }
                            }
                            else
                            {
                                // Rethrown here, caught by the outer handler, which disposes the
                                // locals and throws again to the caller.
                                throw HDevExpDefaultException1;
                            }
                        }
                        finally
                        {
                            // The metrology handle is released whether the fit succeeded, fell
                            // back or threw.
                            HOperatorSet.ClearMetrologyModel(hv_MetrologyHandle);
                        }
                        //***计算中心偏移
                        HOperatorSet.AreaCenter(ho_i_InspectReg, out hv_Area, out hv_Row, out hv_Column);

                        // The shift is the distance between the inspection region's area center
                        // and the center of the found contour (fitted shape or blob).
                        HOperatorSet.AreaCenter(ho_TmpRegion_1, out hv_Area, out hv_Row1,
                            out hv_Column1);
                        HOperatorSet.DistancePp(hv_Row, hv_Column, hv_Row1, hv_Column1, out HTuple hv_Distance);

                        // The threshold is relative to pad size. For example, a pad size of 100
                        // and a ratio threshold of 0.2 give 20 px; a distance of 25 px gives
                        // BallShiftRatio 0.25 and ErrCode 15.
                        HTuple hv_ShiftDistThr = hv_i_PadSize * hv_i_ballShiftRatioThr;
                        hv_o_BallShiftRatio = hv_Distance / hv_i_PadSize;

                        // The ratio output is already set before this test, so the caller gets it
                        // whether the ball passes or counts as shifted.
                        if ((int)(new HTuple(hv_Distance.TupleGreater(hv_ShiftDistThr))) != 0)
                        {
                            hv_o_ErrCode = 15;
                            hv_o_ErrStr = "Ball is shift";
                            ho_ImageReduced.Dispose();
                            ho_TmpRegion_0.Dispose();
                            ho_RegionFillUp.Dispose();
                            ho_RegionOpening.Dispose();
                            ho_ConnectedRegions.Dispose();
                            ho_SelectedRegions.Dispose();
                            ho_TmpRegion_1.Dispose();

                            return;

                        }
                    }
                    else
                    {
                        // A missing ball reports the shift ratio as 1.0 together with ErrCode 14.
                        hv_o_BallShiftRatio = 1.0;
                        hv_o_ErrCode = 14;
                        hv_o_ErrStr = "Ball is not exist";
                        ho_ImageReduced.Dispose();
                        ho_TmpRegion_0.Dispose();
                        ho_RegionFillUp.Dispose();
                        ho_RegionOpening.Dispose();
                        ho_ConnectedRegions.Dispose();
                        ho_SelectedRegions.Dispose();
                        ho_TmpRegion_1.Dispose();

                        return;
                    }
                }
                else
                {
                    // Without measuring, the reference ball is the contour and its area center is
                    // compared with the inspection region's center, using the same pad-relative
                    // threshold as the measured path.
                    ho_o_BallContour.Dispose();
                    ho_o_BallContour = ho_i_RefBall.CopyObj(1, -1);


                    HOperatorSet.AreaCenter(ho_i_InspectReg, out HTuple hv_Area1, out hv_Row, out hv_Column);
                    HOperatorSet.AreaCenter(ho_i_RefBall, out HTuple hv_Area2, out hv_Row1, out hv_Column1);
                    HOperatorSet.DistancePp(hv_Row, hv_Column, hv_Row1, hv_Column1, out HTuple hv_Distance);

                    HTuple hv_ShiftDistThr = hv_i_PadSize * hv_i_ballShiftRatioThr;
                    hv_o_BallShiftRatio = hv_Distance / hv_i_PadSize;

                    if ((int)(new HTuple(hv_Distance.TupleGreater(hv_ShiftDistThr))) != 0)
                    {
                        hv_o_ErrCode = 15;
                        hv_o_ErrStr = "Ball is shift";
                        ho_ImageReduced.Dispose();
                        ho_TmpRegion_0.Dispose();
                        ho_RegionFillUp.Dispose();
                        ho_RegionOpening.Dispose();
                        ho_ConnectedRegions.Dispose();
                        ho_SelectedRegions.Dispose();
                        ho_TmpRegion_1.Dispose();

                        return;
                    }
                }

                // Reached only when the ball was found or given and its center lies within the
                // shift threshold.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Ball is ok";
                ho_ImageReduced.Dispose();
                ho_TmpRegion_0.Dispose();
                ho_RegionFillUp.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();
                ho_TmpRegion_1.Dispose();

                return;


            }

            catch (HalconException HDevExpDefaultException)
            {
                // Only the local objects are disposed here. BallContour is an output and is left
                // to the caller.
                ho_ImageReduced.Dispose();
                ho_TmpRegion_0.Dispose();
                ho_RegionFillUp.Dispose();
                ho_RegionOpening.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();
                ho_TmpRegion_1.Dispose();


                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Returns ErrCode 31 with the union of dirt blobs in FailReg and its area in DirtyArea, 0
        /// with DirtyArea 0 when no blob is found, or -1 when thresholding or blob extraction
        /// reports an error. In the -1 cases DirtyArea keeps its -2 sentinel and FailReg stays
        /// empty.
        /// </summary>
        public static void HTV_around_ball_dirty_inspect(HObject ho_i_Image, HObject ho_i_InspectReg, out HObject ho_o_FailReg, HTuple hv_i_adaptiveMethod, HTuple hv_i_blockSize, HTuple hv_i_contrast, HTuple hv_i_lightOrDark, HTuple hv_i_closeSize, HTuple hv_i_minLength, HTuple hv_i_minWidth, HTuple hv_i_minArea, HTuple hv_i_selOperation, out HTuple hv_o_DirtyArea, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_Image_ROI, ho_SegImage;
            HObject ho_ErrRegion, ho_FailRegion, ho_DirtyUnion;

            // Local control variables 

            HTuple hv_ThreshErrCode = null, hv_ThreshErrStr = null;
            HTuple hv_BlobErrCode = new HTuple(), hv_BlobErrStr = new HTuple();
            HTuple hv_DirtyBlobNum = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_FailReg);
            HOperatorSet.GenEmptyObj(out ho_Image_ROI);
            HOperatorSet.GenEmptyObj(out ho_SegImage);
            HOperatorSet.GenEmptyObj(out ho_ErrRegion);
            HOperatorSet.GenEmptyObj(out ho_FailRegion);
            HOperatorSet.GenEmptyObj(out ho_DirtyUnion);
            try
            {
                // FailReg starts as an empty object tuple, so concatenating the dirt union later
                // leaves exactly one region in it.
                ho_o_FailReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailReg);




                // Sentinel outputs, overwritten only on the pass or dirt paths.
                hv_o_DirtyArea = -2;
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                ho_Image_ROI.Dispose();
                // The image domain is reduced to the inspection region, so the segmentation and
                // blobs stay inside it.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_Image_ROI);

                ho_SegImage.Dispose();
                // The adaptive segmentation reports failure through its own error code; only code
                // 0 lets blob extraction run.
                HTV_Adaptive_Threshold(ho_Image_ROI, out ho_SegImage, hv_i_adaptiveMethod,
                    hv_i_blockSize, hv_i_contrast, hv_i_lightOrDark, out hv_ThreshErrCode, out hv_ThreshErrStr);
                if ((int)(new HTuple(hv_ThreshErrCode.TupleEqual(0))) != 0)
                {
                    ho_ErrRegion.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_ErrRegion);
                    ho_FailRegion.Dispose();
                    // An empty object is passed as the error region. The five numeric parameters
                    // set closing size, minimum length, width and area, and how the selection
                    // combines them; the blobs that remain are counted as dirt.
                    HTV_BLOB_Extract(ho_SegImage, ho_i_InspectReg, ho_ErrRegion, out ho_FailRegion,
                        hv_i_closeSize, hv_i_minLength, hv_i_minWidth, hv_i_minArea, hv_i_selOperation,
                        out hv_BlobErrCode, out hv_BlobErrStr);
                    // The blob count decides between the dirty and clear outcomes; both also
                    // require that blob extraction returned code 0.
                    HOperatorSet.CountObj(ho_FailRegion, out hv_DirtyBlobNum);
                    if ((int)((new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(new HTuple(hv_DirtyBlobNum.TupleGreaterEqual(
                        1)))) != 0)
                    {
                        ho_DirtyUnion.Dispose();
                        // All dirt blobs are merged into one region, so DirtyArea is a single
                        // total area rather than one value per blob.
                        HOperatorSet.Union1(ho_FailRegion, out ho_DirtyUnion);
                        {
                            HObject ho_ExpTmpOutVar_0;
                            // ConcatObj builds a new tuple, so the old FailReg is disposed and
                            // replaced by the result.
                            HOperatorSet.ConcatObj(ho_o_FailReg, ho_DirtyUnion, out ho_ExpTmpOutVar_0);
                            ho_o_FailReg.Dispose();
                            ho_o_FailReg = ho_ExpTmpOutVar_0;
                        }
                        HOperatorSet.AreaCenter(ho_DirtyUnion, out hv_o_DirtyArea, out hv_Row,
                            out hv_Column);
                        hv_o_ErrCode = 31;
                        hv_o_ErrStr = "around ball region is dirty";
                        ho_Image_ROI.Dispose();
                        ho_SegImage.Dispose();
                        ho_ErrRegion.Dispose();
                        ho_FailRegion.Dispose();
                        ho_DirtyUnion.Dispose();

                        return;
                    }
                    // A clean region is reported with an explicit area of 0 instead of the -2
                    // sentinel.
                    if ((int)((new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(new HTuple(hv_DirtyBlobNum.TupleEqual(
                        0)))) != 0)
                    {
                        hv_o_DirtyArea = 0;
                        hv_o_ErrCode = 0;
                        hv_o_ErrStr = "around ball region is clear";
                        ho_Image_ROI.Dispose();
                        ho_SegImage.Dispose();
                        ho_ErrRegion.Dispose();
                        ho_FailRegion.Dispose();
                        ho_DirtyUnion.Dispose();

                        return;
                    }
                    // Reached when blob extraction returned a non-zero code; its message is
                    // appended after the prefix.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Fail to Surface Blob_Extract--" + hv_BlobErrStr;
                    ho_Image_ROI.Dispose();
                    ho_SegImage.Dispose();
                    ho_ErrRegion.Dispose();
                    ho_FailRegion.Dispose();
                    ho_DirtyUnion.Dispose();

                    return;
                }
                // Reached when the adaptive threshold returned a non-zero code. Its message is
                // appended directly, with no separator.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Fail to Surface threshold" + hv_ThreshErrStr;
                ho_Image_ROI.Dispose();
                ho_SegImage.Dispose();
                ho_ErrRegion.Dispose();
                ho_FailRegion.Dispose();
                ho_DirtyUnion.Dispose();

                return;
            }

            catch (HalconException HDevExpDefaultException)
            {
                // Locals are released before the exception propagates. FailReg, as an output, is
                // left to the caller.
                ho_Image_ROI.Dispose();
                ho_SegImage.Dispose();
                ho_ErrRegion.Dispose();
                ho_FailRegion.Dispose();
                ho_DirtyUnion.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
