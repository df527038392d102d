/*
 * Checks whether a thin line-like structure runs out of a reference region in a given direction
 * inside an inspection region, and measures its length in pixels. A band is built along a ray from
 * the center of the reference region's smallest rotated rectangle and clipped to the inspection
 * region; once inputs pass validation, this band is returned as the output region. Gaussian line
 * extraction inside the band yields contours, which are split into straight segments and filtered
 * by a feature the caller chooses. If any segment ends closer to the reference region than the
 * allowed gap, the band is gray-thresholded, and the pixels along a ray toward that tail give the
 * length. Error codes are -1 for bad input, 0 for no tail and 1 for a tail found, and HALCON
 * errors are rethrown after the temporaries are disposed.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        /// <summary>
        /// i_RefDirection is used as an angle in radians through sin and cos. i_GrayThresh must
        /// hold a lower and an upper gray value. Only the first element of i_Transition,
        /// i_SelMetric, i_SelMin and i_SelMax is read.
        /// </summary>
        public static void HTV_Tail_Inspect_gauss(
HObject ho_i_Image, HObject ho_i_InspectReg, HObject ho_i_RefBall, out HObject ho_o_TailReg, HTuple hv_i_RefDirection,
    HTuple hv_i_LineWidth, HTuple hv_i_LineContrast, HTuple hv_i_Transition, HTuple hv_i_SelMetric, HTuple hv_i_SelMin,
    HTuple hv_i_SelMax, HTuple hv_i_LineGap, HTuple hv_i_GrayThresh, out HTuple hv_o_TailLength, out HTuple hv_o_ErrCode,
    out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_esLine, ho_esLine2, ho_RegionDilation;
            HObject ho_ddLine2, ho_BandImage, ho_TailImage = null;
            HObject ho_TailGrayReg, ho_RawLines = null, ho_LightLines = null;
            HObject ho_Lines = null, ho_Contours = null;
            HObject ho_TailRegion = null;


            // Local control variables 

            HTuple hv_cur_status = null, hv_number = null;
            HTuple hv_RefRow = null, hv_RefCol = null, hv_RefPhi = null;
            HTuple hv_RefLength1 = null, hv_RefLength2 = null, hv_RefDistance = null;
            HTuple hv_Sigma = null, hv_Low = null, hv_High = null;
            HTuple hv_Area = null, hv_Row = null, hv_Column = null;
            HTuple hv_DistMax = null, hv_i = null, hv_RowBegin = null;
            HTuple hv_ColBegin = null, hv_Nr = null, hv_Nc = null;
            HTuple hv_RowEnd = null, hv_ColEnd = null, hv_Dist = null;
            HTuple hv_Dist1 = null, hv_Dist2 = null, hv_Dist12 = null;
            HTuple hv_AllDist = null, hv_AngleLx = null, hv_TailLineArea = null;
            HTuple hv_TailLineRow = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_esLine);
            HOperatorSet.GenEmptyObj(out ho_esLine2);
            HOperatorSet.GenEmptyObj(out ho_RegionDilation);
            HOperatorSet.GenEmptyObj(out ho_ddLine2);
            HOperatorSet.GenEmptyObj(out ho_BandImage);
            HOperatorSet.GenEmptyObj(out ho_TailImage);
            HOperatorSet.GenEmptyObj(out ho_TailGrayReg);
            HOperatorSet.GenEmptyObj(out ho_RawLines);
            HOperatorSet.GenEmptyObj(out ho_LightLines);
            HOperatorSet.GenEmptyObj(out ho_Lines);
            HOperatorSet.GenEmptyObj(out ho_Contours);
            HOperatorSet.GenEmptyObj(out ho_o_TailReg);
            HOperatorSet.GenEmptyObj(out ho_TailRegion);
            hv_o_ErrStr = new HTuple();
            try
            {
                // -2 is only a starting value, since every normal return overwrites it with -1, 0
                // or 1.
                hv_o_ErrCode = -2;
                hv_cur_status = "Initializing";
                hv_o_TailLength = 0;
                ho_o_TailReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_TailReg);
                // The validation exits below return -1 with an empty output region and a tail
                // length of 0, and hv_o_ErrStr stays an empty tuple on these paths.
                HOperatorSet.CountObj(ho_i_Image, out hv_number);
                if ((int)(new HTuple(hv_number.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_cur_status = "input image is empty!";
                    // Each exit disposes every temporary but not ho_o_TailReg, which is handed to
                    // the caller.
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_number);
                if ((int)(new HTuple(hv_number.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_cur_status = "inspect region is empty!";
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                // LineWidth must be present and at least 1, because it sets both dilation radii
                // and feeds the line-extraction parameters.
                if ((int)(new HTuple(((new HTuple(hv_i_LineWidth.TupleLength())).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_LineWidth.TupleLess(1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_cur_status = "inspect coef i_LineWidth must be above zero!";
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                // LineContrast must be present and at least 1 before it is turned into extraction
                // thresholds.
                if ((int)(new HTuple(((new HTuple(hv_i_LineContrast.TupleLength())).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_LineContrast.TupleLess(1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_cur_status = "inspect coef i_LineContrast must be above 1!";
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                // Exactly two values are required, because they become the lower and upper bounds
                // of Threshold in the tail branch.
                if ((int)(new HTuple(new HTuple(hv_i_GrayThresh.TupleLength()).TupleNotEqual(2))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_cur_status = "inspect coef i_GrayThresh is error!";
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                // Only RefLength1, the larger half-length of the rectangle, sets the search reach
                // at three times its value, so a half-length of 10 gives a 30-pixel ray.
                HOperatorSet.SmallestRectangle2(ho_i_RefBall, out hv_RefRow, out hv_RefCol,
                    out hv_RefPhi, out hv_RefLength1, out hv_RefLength2);
                hv_RefDistance = hv_RefLength1 * 3;
                ho_esLine.Dispose();
                // The row offset is subtracted because image rows grow downward. With a 30-pixel
                // ray, a direction of 0 ends at (RefRow, RefCol + 30) and pi/2 ends at (RefRow -
                // 30, RefCol).
                HOperatorSet.GenRegionLine(out ho_esLine, hv_RefRow, hv_RefCol, hv_RefRow - (hv_RefDistance * (hv_i_RefDirection.TupleSin()
                    )), hv_RefCol + (hv_RefDistance * (hv_i_RefDirection.TupleCos())));
                
                ho_RegionDilation.Dispose();
                // For an integer width of 8 the radius is 8/2 + 1 = 5, which makes the band
                // somewhat wider than the expected line.
                HOperatorSet.DilationCircle(ho_esLine, out ho_RegionDilation, (hv_i_LineWidth / 2) + 1);
                
                ho_esLine2.Dispose();
                // Clipping keeps the search inside the area the caller allows.
                HOperatorSet.Intersection(ho_RegionDilation, ho_i_InspectReg, out ho_esLine2);

                HObject WidenedBand;
                // The clipped band is grown again by width/4 + 1, which is 3 for a width of 8, and
                // clipped a second time below. This widens the band sideways while it still never
                // leaves the inspection region.
                HOperatorSet.DilationCircle(ho_esLine2, out WidenedBand, (hv_i_LineWidth / 4) + 1);

                ho_esLine2.Dispose(); //dispose last results
                ho_esLine2 = WidenedBand;

                ho_ddLine2.Dispose();
                HOperatorSet.Intersection(ho_esLine2, ho_i_InspectReg, out ho_ddLine2);
                ho_o_TailReg.Dispose();
                // A copy is handed out so the output survives the disposal of ho_ddLine2 at every
                // exit. From here on the caller receives this band on all normal returns, even
                // when no tail is found.
                ho_o_TailReg = ho_ddLine2.CopyObj(1, -1);
                ho_BandImage.Dispose();
                // Restricting the domain means line extraction only sees pixels inside the band,
                // so lines elsewhere in the image are ignored.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_ddLine2, out ho_BandImage);
                // Sigma and the two hysteresis thresholds for LinesGauss are derived from the
                // expected width and contrast.
                calculate_lines_gauss_parameters(hv_i_LineWidth, hv_i_LineContrast, out hv_Sigma,
                    out hv_Low, out hv_High);
                // The value "all" runs extraction for dark and for light lines and merges both
                // results. Any other value is passed straight to LinesGauss as the line polarity.
                if ((int)(new HTuple(hv_i_Transition.TupleSelect(0).TupleEqual("all"))) != 0)
                {
                    ho_RawLines.Dispose();
                    HOperatorSet.LinesGauss(ho_BandImage, out ho_RawLines, hv_Sigma,
                        hv_Low, hv_High, "dark", "true", "bar-shaped", "true");
                    ho_LightLines.Dispose();
                    HOperatorSet.LinesGauss(ho_BandImage, out ho_LightLines, hv_Sigma,
                        hv_Low, hv_High, "light", "true", "bar-shaped", "true");

                    HObject ConcatObj;
                    // The merged tuple replaces ho_RawLines, so only the old handle is
                    // disposed here. The dark and light results are now held in ConcatObj.
                    HOperatorSet.ConcatObj(ho_RawLines, ho_LightLines, out ConcatObj);
                    ho_RawLines.Dispose();
                    ho_RawLines = ConcatObj;
                }
                else
                {
                    ho_RawLines.Dispose();
                    HOperatorSet.LinesGauss(ho_BandImage, out ho_RawLines, hv_Sigma,
                        hv_Low, hv_High, hv_i_Transition.TupleSelect(0), "true", "bar-shaped", "true");
                }
                ho_Lines.Dispose();
                // Each extracted contour is split into straight pieces, with smoothing 2 and a
                // maximum deviation of 1 pixel, so curved or kinked detections become separate
                // segments that can be fitted as lines.
                HOperatorSet.SegmentContoursXld(ho_RawLines, out ho_Lines, "lines", 2, 1,
                    1);
                ho_Contours.Dispose();
                // Segments are kept when the chosen feature lies between SelMin and SelMax. The
                // -0.5 to 0.5 range only matters for features that use it.
                HOperatorSet.SelectContoursXld(ho_Lines, out ho_Contours, hv_i_SelMetric.TupleSelect(
                    0), hv_i_SelMin.TupleSelect(0), hv_i_SelMax.TupleSelect(0), -0.5, 0.5);
                HOperatorSet.CountObj(ho_Contours, out hv_number);
                // With no segment left there is no tail, so the code is 0 and the length 0, while
                // the band stays as the output region.
                if ((int)(new HTuple(hv_number.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "No Tail or No defect area!";

                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                hv_RowBegin = new HTuple();
                hv_ColBegin = new HTuple();
                hv_Nr = new HTuple();
                hv_Nc = new HTuple();
                hv_RowEnd = new HTuple();
                hv_ColEnd = new HTuple();
                hv_Dist = new HTuple();
                hv_AllDist = new HTuple();
                // i runs from 0 to number - 1, with one pass per selected segment.
                HTuple end_val149 = hv_number - 1;
                HTuple step_val149 = 1;
                for (hv_i = 0; hv_i.Continue(end_val149, step_val149); hv_i = hv_i.TupleAdd(step_val149))
                {
                    // The fit returns begin and end points for all contours at once, and only the
                    // i-th entries are used in this pass.
                    HOperatorSet.FitLineContourXld(ho_Contours, "huber", -1, 0, 5, 2, out hv_RowBegin,
                        out hv_ColBegin, out hv_RowEnd, out hv_ColEnd, out hv_Nr,
                        out hv_Nc, out hv_Dist);
                    // DistancePr gives the minimum and the maximum distance from a point to the
                    // reference region, and only the minimum is kept.
                    HOperatorSet.DistancePr(ho_i_RefBall, hv_RowBegin.TupleSelect(hv_i), hv_ColBegin.TupleSelect(
                        hv_i), out hv_Dist1, out hv_DistMax);
                    HOperatorSet.DistancePr(ho_i_RefBall, hv_RowEnd.TupleSelect(hv_i), hv_ColEnd.TupleSelect(
                        hv_i), out hv_Dist2, out hv_DistMax);
                    // The nearer endpoint counts, so a segment whose begin is 12 and whose end is
                    // 40 pixels from the region gets a distance of 12.
                    hv_Dist12 = hv_Dist1.TupleMin2(hv_Dist2);
                    hv_AllDist = hv_AllDist.TupleConcat(hv_Dist12);
                }
                // A tail is declared when the closest segment lies within i_LineGap. With a gap of
                // 15 the 12 above qualifies, while 20 would fall through to the no-tail return.
                if ((int)(new HTuple(((hv_AllDist.TupleMin())).TupleLess(hv_i_LineGap))) != 0)
                {
                    ho_TailImage.Dispose();
                    HOperatorSet.ReduceDomain(ho_i_Image, ho_ddLine2, out ho_TailImage);

                    ho_TailGrayReg.Dispose();
                    // Band pixels whose gray value lies within GrayThresh[0] to GrayThresh[1] form
                    // the tail candidate.
                    HOperatorSet.Threshold(ho_TailImage, out ho_TailGrayReg, hv_i_GrayThresh.TupleSelect(0),
                        hv_i_GrayThresh.TupleSelect(1));

                    HObject OpeningCircle;
                    // Opening with radius 1 removes specks and bridges narrower than the circle,
                    // and the dilation by 1 that follows grows what remains back by about a pixel.
                    HOperatorSet.OpeningCircle(ho_TailGrayReg, out OpeningCircle, 1);
                    ho_TailGrayReg.Dispose();
                    ho_TailGrayReg = OpeningCircle;

                    HObject DilationCircle;
                    HOperatorSet.DilationCircle(ho_TailGrayReg, out DilationCircle, 1);
                    ho_TailGrayReg.Dispose();
                    ho_TailGrayReg = DilationCircle;

                    // Threshold yields a single region, so the first centroid is the centroid of
                    // all tail pixels.
                    HOperatorSet.AreaCenter(ho_TailGrayReg, out hv_Area, out hv_Row, out hv_Column);
                    // AngleLx gives the angle of the line from the reference center to that
                    // centroid. The new ray below therefore points at the tail actually found
                    // rather than at the nominal direction.
                    HOperatorSet.AngleLx(hv_RefRow, hv_RefCol, hv_Row.TupleSelect(0), hv_Column.TupleSelect(
                        0), out hv_AngleLx);
                    ho_esLine.Dispose();
                    // The ray keeps the same 3 × RefLength1 length as the search ray, so the
                    // measured length cannot exceed the pixel count of this line.
                    HOperatorSet.GenRegionLine(out ho_esLine, hv_RefRow, hv_RefCol, hv_RefRow - (hv_RefDistance * (hv_AngleLx.TupleSin()
                        )), hv_RefCol + (hv_RefDistance * (hv_AngleLx.TupleCos())));

                    HObject Intersection;
                    HOperatorSet.Intersection(ho_TailGrayReg, ho_esLine, out Intersection);
                    ho_esLine.Dispose();
                    ho_esLine = Intersection;


                    // The tail length is the number of ray pixels that fall inside the tail
                    // region. For example, 17 overlapping pixels give 17, and a diagonal run is
                    // counted in pixel steps rather than Euclidean length.
                    HOperatorSet.AreaCenter(ho_esLine, out hv_TailLineArea, out hv_TailLineRow,
                        out _);
                    hv_o_TailLength = hv_TailLineArea.Clone();
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Tail is exist!";
                    ho_esLine.Dispose();
                    ho_esLine2.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ddLine2.Dispose();
                    ho_BandImage.Dispose();
                    ho_TailImage.Dispose();
                    ho_TailGrayReg.Dispose();
                    ho_RawLines.Dispose();
                    ho_LightLines.Dispose();
                    ho_Lines.Dispose();
                    ho_Contours.Dispose();
                    ho_TailRegion.Dispose();

                    return;
                }
                // No segment came within the gap, so the band remains the output, the length is 0
                // and the code is 0.
                ho_TailRegion.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_TailRegion);
                hv_o_TailLength = 0;
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "No Tail or No defect area!";
                ho_esLine.Dispose();
                ho_esLine2.Dispose();
                ho_RegionDilation.Dispose();
                ho_ddLine2.Dispose();
                ho_BandImage.Dispose();
                ho_TailImage.Dispose();
                ho_TailGrayReg.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Contours.Dispose();
                ho_TailRegion.Dispose();


                return;

            }
            catch (HalconException HDevExpDefaultException)
            {
                // The temporaries are released before the HALCON exception is rethrown to the
                // caller.
                ho_esLine.Dispose();
                ho_esLine2.Dispose();
                ho_RegionDilation.Dispose();
                ho_ddLine2.Dispose();
                ho_BandImage.Dispose();
                ho_TailImage.Dispose();
                ho_TailGrayReg.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Contours.Dispose();
                ho_TailRegion.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }
}
