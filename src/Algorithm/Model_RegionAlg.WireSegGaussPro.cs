/*
 * Finds a single bond wire as a smoothed XLD contour inside an inspection region. It checks the
 * inputs, then extracts bar-shaped lines with LinesGauss; in double-line mode it first runs gray
 * morphology on a cropped copy of the image and shifts the results back into full-image
 * coordinates. The lines are split into straight segments and filtered twice by the caller's
 * selection metrics. PRITAVEL_select_shortest_path then picks a chain of segments. Each chosen
 * segment's fitted line is compared in angle with the reference line from the reg start point to
 * the reg end point. The result is reported through an error code and text rather than by
 * throwing, except for HALCON errors.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Result codes: -1 for rejected input, 12 when no line or path is found, 13 when a path
        /// segment leans too far from the reference line, and 0 when ho_o_WireSeg holds the joined,
        /// smoothed wire. For every code except 0, ho_o_WireSeg is the empty object created at the
        /// start of the try block.
        /// </summary>
        public static void PRITAVEL_WireSeg_Inspect_guass_pro(HObject ho_i_Image, HObject ho_i_InspectReg,
            HObject ho_i_StartReg, HObject ho_i_RefEdges, out HObject ho_o_WireSeg, HTuple hv_i_RefPhi,
            HTuple hv_i_WireWidth, HTuple hv_i_WireContrast, HTuple hv_i_Transition, HTuple hv_i_SelMetric,
            HTuple hv_i_SelMax, HTuple hv_i_SelMin, HTuple hv_i_LinePhiDiff, HTuple hv_i_MaxWireGap,
            HTuple hv_i_DoubleLinesFlag, HTuple hv_i_DoubleLinesType, HTuple hv_i_MorphSize, HTuple hv_i_regStartRow,
            HTuple hv_i_regStartCol, HTuple hv_i_regEndRow, HTuple hv_i_regEndCol, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {
            
            // Local iconic variables 

            HObject ho_InspectRegDilated, ho_ImageCropped, ho_MorphImage, ho_RegionMoved;
            HObject ho_ImageReduced, ho_Lines1, ho_Lines, ho_SingleLine;
            HObject ho_SingleXLD, ho_ConnectedLines, ho_SelectedLines, ho_UnionLines;
            HObject ho_ConnectedLinesSeg;

            // Local control variables 

            HTuple hv_ImgCount = null, hv_RegCount = null;
            HTuple hv_Area = null, hv_Row = null, hv_Col = null, hv_RegStartRow = null;
            HTuple hv_RegStartCol = null;
            HTuple hv_Sigma = null;
            HTuple hv_Low = null, hv_High = null, hv_DirectionPos = null;
            HTuple hv_DirectionMask = null, hv_DirectionIndex = null;
            HTuple hv_lineNum = null;
            HTuple hv_RegEndRow = new HTuple(), hv_RegEndCol = new HTuple();
            HTuple hv_CropRow1 = null, hv_CropCol1 = null, hv_CropRow2 = null;
            HTuple hv_CropCol2 = null;
            HTuple hv_PhiMin = new HTuple(), hv_PhiMax = new HTuple();
            HTuple hv_SelLineNum = null, hv_PathSegNum = null;
            HTuple hv_LineRowEnd = null, hv_LineRowBegin = new HTuple(), hv_LineColBegin = new HTuple();
            HTuple hv_LineColEnd = null, hv_LineNr = null, hv_LineNc = null, hv_LineDist = null;
            HTuple hv_AngleDiffs = null, hv_AngleDiff = null;
            HTuple hv_i = new HTuple(), hv_Row1 = new HTuple();
            HTuple hv_Column1 = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_WireSeg);
            HOperatorSet.GenEmptyObj(out ho_InspectRegDilated);
            HOperatorSet.GenEmptyObj(out ho_ImageCropped);
            HOperatorSet.GenEmptyObj(out ho_MorphImage);
            HOperatorSet.GenEmptyObj(out ho_RegionMoved);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Lines1);
            HOperatorSet.GenEmptyObj(out ho_Lines);
            HOperatorSet.GenEmptyObj(out ho_SingleLine);
            HOperatorSet.GenEmptyObj(out ho_SingleXLD);
            HOperatorSet.GenEmptyObj(out ho_ConnectedLines);
            HOperatorSet.GenEmptyObj(out ho_SelectedLines);
            HOperatorSet.GenEmptyObj(out ho_UnionLines);
            HOperatorSet.GenEmptyObj(out ho_ConnectedLinesSeg);

            try
            {
                // The output is reset to an empty object here, so every early return below hands
                // back an empty wire contour.
                ho_o_WireSeg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_WireSeg);
                // -2 is only a starting value; each return path below replaces it with -1, 12, 13
                // or 0.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // An image tuple that holds no object is rejected before any operator touches it.
                HOperatorSet.CountObj(ho_i_Image, out hv_ImgCount);
                if ((int)(new HTuple(hv_ImgCount.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is empty!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_RegCount);
                if ((int)(new HTuple(hv_RegCount.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect region is empty!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                // The width must be given and be at least 1, so a value such as 0.5 or an empty
                // tuple is rejected with -1.
                if ((int)((new HTuple((new HTuple(hv_i_WireWidth.TupleLength())).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_WireWidth.TupleLess(1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect coef i_LineWidth must be above zero!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                // A contrast below 10, or an empty tuple, is rejected here.
                if ((int)((new HTuple((new HTuple(hv_i_WireContrast.TupleLength())).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_WireContrast.TupleLess(10)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect coef i_LineContrast must be above 20!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                // Only the centre row and column of the start region are used later, as inputs to
                // the shortest-path search.
                HOperatorSet.AreaCenter(ho_i_StartReg, out hv_Area, out hv_Row, out hv_Col);
                // These four clones hold the reg start and end row/column inputs. They are used
                // as the endpoints of the reference line in the path search and the angle check.
                hv_RegStartRow = hv_i_regStartRow.Clone();
                hv_RegStartCol = hv_i_regStartCol.Clone();
                hv_RegEndRow = hv_i_regEndRow.Clone();
                hv_RegEndCol = hv_i_regEndCol.Clone();
                // Double-line mode merges the two parallel edges of a wire into one bar by gray
                // morphology before line extraction.
                if ((int)hv_i_DoubleLinesFlag != 0)
                {
                    ho_InspectRegDilated.Dispose();
                    // The region is widened by the MorphSize rectangle before cropping, so the
                    // crop has extra pixels around the region's border for the gray morphology to
                    // use.
                    HOperatorSet.DilationRectangle1(ho_i_InspectReg, out ho_InspectRegDilated, hv_i_MorphSize,
                        hv_i_MorphSize);
                    // SmallestRectangle1 returns the top row, left column, bottom row and right
                    // column. So hv_CropRow1 is the top row offset and hv_CropCol1 is the
                    // left column offset of the crop.
                    HOperatorSet.SmallestRectangle1(ho_InspectRegDilated, out hv_CropRow1, out hv_CropCol1,
                        out hv_CropRow2, out hv_CropCol2);
                    ho_ImageCropped.Dispose();
                    HOperatorSet.CropRectangle1(ho_i_Image, out ho_ImageCropped, hv_CropRow1, hv_CropCol1,
                        hv_CropRow2, hv_CropCol2);
                    // Closing fills dark structures smaller than the rectangle, so
                    // light_dark_light pairs become one light bar. Opening handles every other
                    // type value by removing small light structures between dark lines.
                    if ((int)(new HTuple(hv_i_DoubleLinesType.TupleEqual("light_dark_light"))) != 0)
                    {
                        ho_MorphImage.Dispose();
                        HOperatorSet.GrayClosingRect(ho_ImageCropped, out ho_MorphImage, hv_i_MorphSize,
                            hv_i_MorphSize);
                    }
                    else
                    {
                        ho_MorphImage.Dispose();
                        HOperatorSet.GrayOpeningRect(ho_ImageCropped, out ho_MorphImage, hv_i_MorphSize,
                            hv_i_MorphSize);
                    }
                    ho_RegionMoved.Dispose();
                    // The inspect region is shifted by the crop's top-left offset, so it lines up
                    // with the cropped image, whose origin is (0,0).
                    HOperatorSet.MoveRegion(ho_i_InspectReg, out ho_RegionMoved, -hv_CropRow1, -hv_CropCol1);
                    ho_ImageReduced.Dispose();
                    HOperatorSet.ReduceDomain(ho_MorphImage, ho_RegionMoved, out ho_ImageReduced);
                    // Sigma and the two hysteresis thresholds are derived by the helper from the
                    // wire width and contrast, and are shared by both branches.
                    calculate_lines_gauss_parameters(hv_i_WireWidth, hv_i_WireContrast, out hv_Sigma,
                        out hv_Low, out hv_High);
                    // "all" runs LinesGauss once for dark lines and once for light lines, then
                    // concatenates both sets into ho_Lines1.
                    if ((int)(new HTuple(hv_i_Transition.TupleEqual("all"))) != 0)
                    {
                        ho_Lines1.Dispose();
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines1, hv_Sigma, hv_Low,
                            hv_High, "dark", "true", "bar-shaped", "true");
                        ho_Lines.Dispose();
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines, hv_Sigma, hv_Low,
                            hv_High, "light", "true", "bar-shaped", "true");
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_Lines1, ho_Lines, out ExpTmpOutVar_0);
                            ho_Lines1.Dispose();
                            ho_Lines1 = ExpTmpOutVar_0;
                        }
                    }
                    else
                    {
                        ho_Lines1.Dispose();
                        // With a single given polarity, this call passes "false" as its last
                        // argument, unlike the other LinesGauss calls in this method, which pass
                        // "true".
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines1, hv_Sigma, hv_Low,
                            hv_High, hv_i_Transition, "true", "bar-shaped", "false");
                    }
                    // ho_Lines is emptied and rebuilt from ho_Lines1, so both branches hand
                    // ho_Lines to the segmentation step in full-image coordinates.
                    ho_Lines.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_Lines);
                    HOperatorSet.CountObj(ho_Lines1, out hv_lineNum);
                    // SelectObj counts objects from 1, so the loop runs from 1 to lineNum
                    // inclusive; with no lines found it does not run.
                    for (hv_i = 1; hv_i.Continue(hv_lineNum, 1); hv_i = hv_i.TupleAdd(1))
                    {
                        ho_SingleLine.Dispose();
                        HOperatorSet.SelectObj(ho_Lines1, out ho_SingleLine, hv_i);
                        HOperatorSet.GetContourXld(ho_SingleLine, out hv_Row1, out hv_Column1);
                        // Adding the crop offset maps crop coordinates back to the full image:
                        // with a crop corner of (100, 250), a point at (12, 30) becomes (112,
                        // 280).
                        hv_Row1 = hv_Row1 + hv_CropRow1;
                        hv_Column1 = hv_Column1 + hv_CropCol1;
                        ho_SingleXLD.Dispose();
                        // The rebuilt polygon keeps only the shifted points; the per-point
                        // attributes that LinesGauss attached to the original contour are not
                        // carried over.
                        HOperatorSet.GenContourPolygonXld(out ho_SingleXLD, hv_Row1, hv_Column1);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_Lines, ho_SingleXLD, out ExpTmpOutVar_0);
                            ho_Lines.Dispose();
                            ho_Lines = ExpTmpOutVar_0;
                        }
                    }
                }
                else
                {
                    ho_ImageReduced.Dispose();
                    // Without double-line mode, ReduceDomain keeps the full image's coordinate
                    // system, so no offset correction is needed afterwards.
                    HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_ImageReduced);
                    calculate_lines_gauss_parameters(hv_i_WireWidth, hv_i_WireContrast, out hv_Sigma,
                        out hv_Low, out hv_High);
                    if ((int)(new HTuple(hv_i_Transition.TupleEqual("all"))) != 0)
                    {
                        ho_Lines.Dispose();
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines, hv_Sigma, hv_Low,
                            hv_High, "dark", "true", "bar-shaped", "true");
                        ho_Lines1.Dispose();
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines1, hv_Sigma, hv_Low,
                            hv_High, "light", "true", "bar-shaped", "true");
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_Lines, ho_Lines1, out ExpTmpOutVar_0);
                            ho_Lines.Dispose();
                            ho_Lines = ExpTmpOutVar_0;
                        }
                    }
                    else
                    {
                        ho_Lines.Dispose();
                        HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines, hv_Sigma, hv_Low,
                            hv_High, hv_i_Transition, "true", "bar-shaped", "true");
                    }
                }
                ho_ConnectedLines.Dispose();
                // Each extracted contour is split into straight line pieces, so the filters and
                // line fits below work on straight segments rather than curved contours.
                HOperatorSet.SegmentContoursXld(ho_Lines, out ho_ConnectedLines, "lines", 2, 1, 1);
                // The three steps below find which entries of i_SelMetric contain "direction":
                // TupleStrstr gives -1 where the text is absent, the mask marks positions of 0 or
                // more, and TupleFind returns their indices or -1.
                HOperatorSet.TupleStrstr(hv_i_SelMetric, "direction", out hv_DirectionPos);
                HOperatorSet.TupleGreaterEqualElem(hv_DirectionPos, 0, out hv_DirectionMask);
                HOperatorSet.TupleFind(hv_DirectionMask, 1, out hv_DirectionIndex);
                // For a direction metric, the bounds are taken relative to the reference angle:
                // RefPhi 0.5 with bounds -0.2 and 0.2 gives a range from 0.3 to 0.7. If no metric
                // contains "direction", PhiMin and PhiMax stay empty tuples.
                if ((int)(new HTuple(hv_DirectionIndex.TupleGreaterEqual(0))) != 0)
                {
                    hv_PhiMin = hv_i_RefPhi + (hv_i_SelMin.TupleSelect(hv_DirectionIndex));
                    hv_PhiMax = hv_i_RefPhi + (hv_i_SelMax.TupleSelect(hv_DirectionIndex));
                }
                ho_SelectedLines.Dispose();
                // The first filter uses metric 0 with its own min and max taken directly from the
                // inputs.
                HOperatorSet.SelectContoursXld(ho_ConnectedLines, out ho_SelectedLines, hv_i_SelMetric.TupleSelect(
                    0), hv_i_SelMin.TupleSelect(0), hv_i_SelMax.TupleSelect(0), -0.5, 0.5);
                ho_UnionLines.Dispose();
                // The second filter applies metric 1 to what survived the first, with the range
                // computed from RefPhi.
                HOperatorSet.SelectContoursXld(ho_SelectedLines, out ho_UnionLines, hv_i_SelMetric.TupleSelect(
                    1), hv_PhiMin, hv_PhiMax, -0.5, 0.5);
                HOperatorSet.CountObj(ho_UnionLines, out hv_SelLineNum);
                // If neither filter leaves a segment, the wire counts as broken or absent and the
                // path search is skipped.
                if ((int)(new HTuple(hv_SelLineNum.TupleLess(1))) != 0)
                {
                    hv_o_ErrCode = 12;
                    hv_o_ErrStr = "broken line or absent line!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                ho_ConnectedLinesSeg.Dispose();
                // The helper gets the filtered segments, the reference edges, the start region
                // centre, the reference line endpoints, the gap limit, the width and RefPhi, and
                // returns the chosen segments in ho_ConnectedLinesSeg.
                PRITAVEL_select_shortest_path(ho_UnionLines, ho_i_RefEdges, out ho_ConnectedLinesSeg, hv_Row,
                    hv_Col, hv_RegStartRow, hv_RegStartCol, hv_RegEndRow, hv_RegEndCol, hv_i_MaxWireGap,
                    hv_i_WireWidth, hv_i_RefPhi);
                HOperatorSet.CountObj(ho_ConnectedLinesSeg, out hv_PathSegNum);
                if ((int)(new HTuple(hv_PathSegNum.TupleGreater(0))) != 0)
                {
                    // A Huber-weighted fit over all points, with no end clipping, 5 iterations and
                    // clipping factor 2, yields one begin and end point per path segment. Those
                    // points feed the angle test.
                    HOperatorSet.FitLineContourXld(ho_ConnectedLinesSeg, "huber", -1, 0, 5, 2,
                        out hv_LineRowBegin, out hv_LineColBegin, out hv_LineRowEnd, out hv_LineColEnd, out hv_LineNr, out hv_LineNc,
                        out hv_LineDist);
                    hv_AngleDiffs = new HTuple();
                    // The loop runs from 0 to PathSegNum-1, one AngleLl result per fitted segment,
                    // measured against the line from the reg start point to the reg end point.
                    for (hv_i = 0; hv_i.Continue(hv_PathSegNum - 1, 1); hv_i = hv_i.TupleAdd(1))
                    {
                        HOperatorSet.AngleLl(hv_RegStartRow, hv_RegStartCol, hv_RegEndRow, hv_RegEndCol,
                            hv_LineRowBegin.TupleSelect(hv_i), hv_LineColBegin.TupleSelect(hv_i), hv_LineRowEnd.TupleSelect(hv_i),
                            hv_LineColEnd.TupleSelect(hv_i), out hv_AngleDiff);
                        // A difference above 1 radian is treated as a segment fitted in the
                        // opposite direction and folded by pi. For example, 3.0 becomes
                        // -(3.1416-3.0) = -0.1416, and -3.0 becomes 3.1416-3.0 = 0.1416, so
                        // antiparallel segments count as nearly aligned.
                        if ((int)(new HTuple(((hv_AngleDiff.TupleAbs())).TupleGreater(1))) != 0)
                        {
                            if ((int)(new HTuple(hv_AngleDiff.TupleGreater(0))) != 0)
                            {
                                hv_AngleDiff = -((new HTuple(180)).TupleRad() - hv_AngleDiff);
                            }
                            else
                            {
                                hv_AngleDiff = (new HTuple(180)).TupleRad() + hv_AngleDiff;
                            }
                        }
                        hv_AngleDiffs = hv_AngleDiffs.TupleConcat(hv_AngleDiff);
                    }
                    // The largest absolute deviation among all segments decides the result.
                    // i_LinePhiDiff is therefore compared in radians, and a single tilted segment
                    // is enough to fail with 13.
                    if ((int)(new HTuple(((hv_AngleDiffs.TupleAbs())).TupleMax()).TupleGreater(hv_i_LinePhiDiff)) != 0)
                    {
                        hv_o_ErrCode = 13;
                        hv_o_ErrStr = "curve line!";

                        ho_InspectRegDilated.Dispose();
                        ho_ImageCropped.Dispose();
                        ho_MorphImage.Dispose();
                        ho_RegionMoved.Dispose();
                        ho_ImageReduced.Dispose();
                        ho_Lines1.Dispose();
                        ho_Lines.Dispose();
                        ho_SingleLine.Dispose();
                        ho_SingleXLD.Dispose();
                        ho_ConnectedLines.Dispose();
                        ho_SelectedLines.Dispose();
                        ho_UnionLines.Dispose();
                        ho_ConnectedLinesSeg.Dispose();

                        return;
                    }
                }
                else
                {
                    // The path search found no segment even though candidates existed, which is
                    // reported with the same code 12 as finding no lines at all.
                    hv_o_ErrCode = 12;
                    hv_o_ErrStr = "broken line or absent line!";

                    ho_InspectRegDilated.Dispose();
                    ho_ImageCropped.Dispose();
                    ho_MorphImage.Dispose();
                    ho_RegionMoved.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines.Dispose();
                    ho_SingleLine.Dispose();
                    ho_SingleXLD.Dispose();
                    ho_ConnectedLines.Dispose();
                    ho_SelectedLines.Dispose();
                    ho_UnionLines.Dispose();
                    ho_ConnectedLinesSeg.Dispose();

                    return;
                }
                ho_UnionLines.Dispose();
                // Path segments whose endpoints are within i_MaxWireGap of each other are joined
                // into longer contours, keeping their attributes.
                HOperatorSet.UnionAdjacentContoursXld(ho_ConnectedLinesSeg, out ho_UnionLines,
                    hv_i_MaxWireGap, 2, "attr_keep");
                ho_o_WireSeg.Dispose();
                // The joined contours are smoothed over 21 points to give the final wire shape in
                // ho_o_WireSeg.
                HOperatorSet.SmoothContoursXld(ho_UnionLines, out ho_o_WireSeg, 21);
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "extract lines finished!";

                ho_InspectRegDilated.Dispose();
                ho_ImageCropped.Dispose();
                ho_MorphImage.Dispose();
                ho_RegionMoved.Dispose();
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines.Dispose();
                ho_SingleLine.Dispose();
                ho_SingleXLD.Dispose();
                ho_ConnectedLines.Dispose();
                ho_SelectedLines.Dispose();
                ho_UnionLines.Dispose();
                ho_ConnectedLinesSeg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error, the local iconic objects are disposed before the exception is
                // rethrown; the output objects are not reset on this path.
                ho_InspectRegDilated.Dispose();
                ho_ImageCropped.Dispose();
                ho_MorphImage.Dispose();
                ho_RegionMoved.Dispose();
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines.Dispose();
                ho_SingleLine.Dispose();
                ho_SingleXLD.Dispose();
                ho_ConnectedLines.Dispose();
                ho_SelectedLines.Dispose();
                ho_UnionLines.Dispose();
                ho_ConnectedLinesSeg.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
