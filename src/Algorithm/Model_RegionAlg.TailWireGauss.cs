/*
 * Detects tail wires with HALCON. HTV_TailWire_Extract_Gauss limits the image to an inspection
 * region and extracts bar-shaped lines with LinesGauss, using thresholds from
 * calculate_lines_gauss_parameters. It keeps the straight segments that pass two metric filters
 * and lie near the region's main axis, then sets o_TailWireFlag by whether any kept segment ends
 * within i_LineGap of the axis end nearest the reference point. select_shortest_path is a separate
 * helper: it chains contours, in the order fit_line_contour_sort gives, from a region start point
 * while each end-to-begin gap stays below i_LineGap. Every HObject local is created empty up front
 * and disposed on each return path.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Sets o_TailWireFlag to -1 when an input check fails, 0 when no tail wire is close
        /// enough, and 1 when one is. i_SelMetric, i_SelMin and i_SelMax need at least two entries,
        /// because entries 0 and 1 drive two chained contour filters. The first entry of
        /// i_Transition is either "all" or a single transition passed straight to LinesGauss.
        /// </summary>
        public static void HTV_TailWire_Extract_Gauss(HObject ho_i_Image, HObject ho_i_LinesReg, HTuple hv_i_RefPhi, HTuple hv_i_LineWidth, HTuple hv_i_LineContrast, HTuple hv_i_Transition, HTuple hv_i_SelMetric, HTuple hv_i_SelMin, HTuple hv_i_SelMax, HTuple hv_i_LineGap, HTuple hv_i_RefRow, HTuple hv_i_RefCol, out HTuple hv_o_TailWireFlag)
        {



            // Local iconic variables 
            HObject ho_TailWire, ho_RegionReduce, ho_ImgGauss;
            HObject ho_RawLines, ho_LightLines, ho_Lines, ho_Segment;
            HObject ho_Edges, ho_edge_cand;

            // Local control variables 
            HTuple hv_Message = null, hv_Number = null;
            HTuple hv_Number1 = null, hv_Sigma = null, hv_Low = null, hv_High = null;
            HTuple hv_IsDirection = null, hv_DirectionMask = null, hv_DirectionIndex = null;
            HTuple hv_NumEdges = null, hv_RectRow = null, hv_RectCol = null, hv_RectPhi = null;
            HTuple hv_RectLength1 = null, hv_RectLength2 = null;
            HTuple hv_RowBegin = null, hv_ColBegin = null, hv_RowEnd = null, hv_ColEnd = null;
            HTuple hv_Nr = null, hv_Nc = null, hv_Dist = null;
            HTuple hv_AxisRow1 = null, hv_AxisCol1 = null, hv_AxisRow2 = null, hv_AxisCol2 = null;
            HTuple hv_Index = null, hv_DistBegin = new HTuple(), hv_DistEnd = new HTuple();
            HTuple hv_DistMean = new HTuple(), hv_NumTailWire = null;
            HTuple hv_DistAxis1 = null, hv_DistAxis2 = null;
            HTuple hv_NearRow = new HTuple(), hv_NearCol = new HTuple();
            HTuple hv_MinDists = null, hv_TailIndex = null;
            HTuple hv_TailRowBegin = new HTuple(), hv_TailColBegin = new HTuple();
            HTuple hv_TailRowEnd = new HTuple(), hv_TailColEnd = new HTuple();
            HTuple hv_DistToBegin = new HTuple(), hv_DistToEnd = new HTuple(), hv_MinDist = new HTuple();
            // The limits are cloned because direction metrics are shifted by i_RefPhi below, and
            // the caller's tuples must not change.
            HTuple hv_SelMax_COPY_INP_TMP = hv_i_SelMax.Clone();
            HTuple hv_SelMin_COPY_INP_TMP = hv_i_SelMin.Clone();


            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_TailWire);
            HOperatorSet.GenEmptyObj(out ho_RegionReduce);
            HOperatorSet.GenEmptyObj(out ho_ImgGauss);
            HOperatorSet.GenEmptyObj(out ho_RawLines);
            HOperatorSet.GenEmptyObj(out ho_LightLines);
            HOperatorSet.GenEmptyObj(out ho_Lines);
            HOperatorSet.GenEmptyObj(out ho_Edges);
            HOperatorSet.GenEmptyObj(out ho_edge_cand);
            HOperatorSet.GenEmptyObj(out ho_Segment);
            hv_o_TailWireFlag = -2;
            hv_Message = "Initializing!";
            ho_TailWire.Dispose();
            HOperatorSet.GenEmptyObj(out ho_TailWire);
            // An image tuple with no objects stops the method at once with flag -1.
            HOperatorSet.CountObj(ho_i_Image, out hv_Number);
            if ((int)(new HTuple(hv_Number.TupleEqual(0))) != 0)
            {
                hv_o_TailWireFlag = -1;
                hv_Message = "input image is empty!";
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }
            // An empty inspection region also gives flag -1, because every later step depends on
            // its domain and its rectangle.
            HOperatorSet.CountObj(ho_i_LinesReg, out hv_Number1);
            if ((int)(new HTuple(hv_Number1.TupleEqual(0))) != 0)
            {
                hv_o_TailWireFlag = -1;
                hv_Message = "inspect region is empty!";
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }
            // The width must be present and at least 1. A width of 0.5 is rejected, so
            // calculate_lines_gauss_parameters only rescales widths between 1 and sqrt(3).
            if ((int)((new HTuple((new HTuple(hv_i_LineWidth.TupleLength())).TupleEqual(
                0))).TupleOr(new HTuple(hv_i_LineWidth.TupleLess(1)))) != 0)
            {
                hv_o_TailWireFlag = -1;
                hv_Message = "inspect coef i_LineWidth must be above zero!";
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }

            // The contrast must be present and at least 10. Smaller values return flag -1 before
            // any extraction.
            if ((int)((new HTuple((new HTuple(hv_i_LineContrast.TupleLength())).TupleEqual(
                0))).TupleOr(new HTuple(hv_i_LineContrast.TupleLess(10)))) != 0)
            {
                hv_o_TailWireFlag = -1;
                hv_Message = "inspect coef i_LineContrast must be above 20!";
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }
            ho_RegionReduce.Dispose();
            // Reducing the domain makes LinesGauss search only inside i_LinesReg, so lines outside
            // the region are never found.
            HOperatorSet.ReduceDomain(ho_i_Image, ho_i_LinesReg,
                out ho_RegionReduce);
            ho_ImgGauss.Dispose();
            HOperatorSet.GaussFilter(ho_RegionReduce, out ho_ImgGauss, 3);
            //determine gauss parameters
            calculate_lines_gauss_parameters(hv_i_LineWidth, hv_i_LineContrast + 20, out hv_Sigma,
                out hv_Low, out hv_High);
            // The thresholds come from i_LineContrast + 20. For width 5 and contrast 20, the call
            // gets contrast 40 and yields Sigma ≈ 1.443, High ≈ 5.92 and Low ≈ 1.97. With "all",
            // dark and light bars are extracted separately and then concatenated into one tuple.
            if ((int)(new HTuple(((hv_i_Transition.TupleSelect(0))).TupleEqual("all"))) != 0)
            {
                ho_RawLines.Dispose();
                // Bar-shaped lines with junction completion and width extraction. The same Sigma,
                // Low and High serve both polarities.
                HOperatorSet.LinesGauss(ho_RegionReduce, out ho_RawLines, hv_Sigma, hv_Low,
                    hv_High, "dark", "true", "bar-shaped", "true");
                ho_LightLines.Dispose();
                HOperatorSet.LinesGauss(ho_RegionReduce, out ho_LightLines, hv_Sigma, hv_Low,
                    hv_High, "light", "true", "bar-shaped", "true");
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_RawLines, ho_LightLines, out ExpTmpOutVar_0);
                    ho_RawLines.Dispose();
                    ho_RawLines = ExpTmpOutVar_0;
                }
            }
            else
            {
                ho_RawLines.Dispose();
                HOperatorSet.LinesGauss(ho_RegionReduce, out ho_RawLines, hv_Sigma, hv_Low,
                    hv_High, hv_i_Transition.TupleSelect(0), "true", "bar-shaped", "true");
            }
            ho_Lines.Dispose();
            // Splits each extracted line into straight pieces. Contours are smoothed over 2
            // points, and a piece ends where points drift more than 1 pixel from its fitted line,
            // so a curved wire becomes several short segments.
            HOperatorSet.SegmentContoursXld(ho_RawLines, out ho_Lines, "lines", 2,
                1, 1);

            // TupleStrstr gives -1 for every metric name that lacks "direction", so the mask is 1
            // only for direction metrics. TupleFind then returns their indices, or -1 when there
            // are none, which skips the shift.
            HOperatorSet.TupleStrstr(hv_i_SelMetric, "direction", out hv_IsDirection);
            HOperatorSet.TupleGreaterEqualElem(hv_IsDirection, 0, out hv_DirectionMask);
            //while metric 'direction', the SelMin/SelMax need to plus the base value
            HOperatorSet.TupleFind(hv_DirectionMask, 1, out hv_DirectionIndex);
            if ((int)(new HTuple(hv_DirectionIndex.TupleGreaterEqual(0))) != 0)
            {
                if (hv_SelMin_COPY_INP_TMP == null)
                    hv_SelMin_COPY_INP_TMP = new HTuple();
                // Direction limits are given relative to the region's orientation, so i_RefPhi is
                // added to each limit whose metric name contains "direction"; the other metrics
                // keep their absolute limits. TupleFind returns every matching index, so each
                // directional limit is shifted.
                hv_SelMin_COPY_INP_TMP[hv_DirectionIndex] = hv_i_RefPhi + hv_SelMin_COPY_INP_TMP.TupleSelect(hv_DirectionIndex);
                if (hv_SelMax_COPY_INP_TMP == null)
                    hv_SelMax_COPY_INP_TMP = new HTuple();
                hv_SelMax_COPY_INP_TMP[hv_DirectionIndex] = hv_i_RefPhi + hv_SelMax_COPY_INP_TMP.TupleSelect(hv_DirectionIndex);
            }
            ho_Edges.Dispose();
            // The first metric's lower limit is raised by 1, so a contour less than one unit
            // above SelMin is still dropped. With metric "contlength" and SelMin 10, only
            // contours of length 11 or more pass.
            HOperatorSet.SelectContoursXld(ho_Lines, out ho_Edges, hv_i_SelMetric.TupleSelect(
                0), (hv_SelMin_COPY_INP_TMP.TupleSelect(0)) + 1, hv_SelMax_COPY_INP_TMP.TupleSelect(
                0), -0.5, 0.5);
            ho_edge_cand.Dispose();
            // The second filter works on the survivors of the first, so a segment must satisfy
            // both metric ranges. This entry's limits are used as given, without the extra 1.
            HOperatorSet.SelectContoursXld(ho_Edges, out ho_edge_cand, hv_i_SelMetric.TupleSelect(
                1), hv_SelMin_COPY_INP_TMP.TupleSelect(1), hv_SelMax_COPY_INP_TMP.TupleSelect(
                1), -0.5, 0.5);
            HOperatorSet.CountObj(ho_edge_cand, out hv_NumEdges);
            // RectLength1 and RectLength2 are the half-length and half-width of the region's
            // minimal rotated rectangle. RectPhi orients its main axis.
            HOperatorSet.SmallestRectangle2(ho_i_LinesReg, out hv_RectRow, out hv_RectCol,
                out hv_RectPhi, out hv_RectLength1, out hv_RectLength2);
            // Fits one Huber line per candidate, using all points with 5 iterations and clipping
            // factor 2. Entry i of each output tuple belongs to object i+1 of edge_cand.
            HOperatorSet.FitLineContourXld(ho_edge_cand, "huber", -1, 0, 5, 2, out hv_RowBegin,
                out hv_ColBegin, out hv_RowEnd, out hv_ColEnd, out hv_Nr, out hv_Nc, out hv_Dist);
            //end points of the main axis of the inspect region
            hv_AxisRow1 = hv_RectRow + (hv_RectLength1 * ((-hv_RectPhi).TupleSin()));
            hv_AxisCol1 = hv_RectCol + (hv_RectLength1 * ((-hv_RectPhi).TupleCos()));
            hv_AxisRow2 = hv_RectRow - (hv_RectLength1 * ((-hv_RectPhi).TupleSin()));
            hv_AxisCol2 = hv_RectCol - (hv_RectLength1 * ((-hv_RectPhi).TupleCos()));
            // With no candidates, end_val is -1 and the loop body never runs, so TailWire stays
            // empty and the flag ends as 0.
            HTuple end_val49 = hv_NumEdges - 1;
            HTuple step_val49 = 1;
            for (hv_Index = 0; hv_Index.Continue(end_val49, step_val49); hv_Index = hv_Index.TupleAdd(step_val49))
            {
                ho_Segment.Dispose();
                HOperatorSet.SelectObj(ho_edge_cand, out ho_Segment, hv_Index + 1);
                // DistancePl measures to the infinite line through the two axis endpoints, so only
                // the offset across the axis counts, not the position along it.
                HOperatorSet.DistancePl(hv_RowBegin.TupleSelect(hv_Index), hv_ColBegin.TupleSelect(
                    hv_Index), hv_AxisRow1, hv_AxisCol1, hv_AxisRow2, hv_AxisCol2, out hv_DistBegin);
                HOperatorSet.DistancePl(hv_RowEnd.TupleSelect(hv_Index), hv_ColEnd.TupleSelect(
                    hv_Index), hv_AxisRow1, hv_AxisCol1, hv_AxisRow2, hv_AxisCol2, out hv_DistEnd);
                HOperatorSet.TupleMean(hv_DistBegin.TupleConcat(hv_DistEnd), out hv_DistMean);
                // A segment is kept when the mean offset of its fitted ends is below the
                // rectangle's half-width. With half-width 8, ends at 3 and 6 (mean 4.5) are kept,
                // and ends at 10 and 12 (mean 11) are dropped.
                if ((int)(new HTuple(hv_DistMean.TupleLess(hv_RectLength2))) != 0)
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_TailWire, ho_Segment, out ExpTmpOutVar_0);
                    ho_TailWire.Dispose();
                    ho_TailWire = ExpTmpOutVar_0;
                }
            }
            HOperatorSet.CountObj(ho_TailWire, out hv_NumTailWire);
            // Without any segment near the axis, the result is 0 rather than an error.
            if ((int)(new HTuple(hv_NumTailWire.TupleLess(1))) != 0)
            {
                hv_o_TailWireFlag = 0;
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }
            //Determine the axis end nearest to refrow,refcol
            HOperatorSet.DistancePp(hv_AxisRow1, hv_AxisCol1, hv_i_RefRow, hv_i_RefCol,
                out hv_DistAxis1);
            // The axis end nearer to (i_RefRow, i_RefCol) becomes the anchor for the gap test. On
            // a tie, end 2 is taken.
            HOperatorSet.DistancePp(hv_AxisRow2, hv_AxisCol2, hv_i_RefRow, hv_i_RefCol,
                out hv_DistAxis2);
            if ((int)(new HTuple(hv_DistAxis1.TupleLess(hv_DistAxis2))) != 0)
            {
                hv_NearRow = hv_AxisRow1.Clone();
                hv_NearCol = hv_AxisCol1.Clone();
            }
            else
            {
                hv_NearRow = hv_AxisRow2.Clone();
                hv_NearCol = hv_AxisCol2.Clone();
            }
            hv_MinDists = new HTuple();
            HTuple end_val99 = hv_NumTailWire - 1;
            HTuple step_val99 = 1;
            // Collects, for each kept segment, the distance from the anchor to whichever fitted
            // end lies nearer.
            for (hv_TailIndex = 0; hv_TailIndex.Continue(end_val99, step_val99); hv_TailIndex = hv_TailIndex.TupleAdd(step_val99))
            {
                // Fitting runs over all kept segments on each pass, and only the entry at
                // TailIndex is read. Its order matches the order of the concatenation above.
                HOperatorSet.FitLineContourXld(ho_TailWire, "huber", -1, 0, 5, 2, out hv_TailRowBegin,
                    out hv_TailColBegin, out hv_TailRowEnd, out hv_TailColEnd,
                    out hv_Nr, out hv_Nc, out hv_Dist);
                HOperatorSet.DistancePp(hv_NearRow, hv_NearCol, hv_TailRowBegin.TupleSelect(
                    hv_TailIndex), hv_TailColBegin.TupleSelect(hv_TailIndex), out hv_DistToBegin);
                HOperatorSet.DistancePp(hv_NearRow, hv_NearCol, hv_TailRowEnd.TupleSelect(
                    hv_TailIndex), hv_TailColEnd.TupleSelect(hv_TailIndex), out hv_DistToEnd);
                HOperatorSet.TupleMin(hv_DistToBegin.TupleConcat(hv_DistToEnd), out hv_MinDist);
                hv_MinDists = hv_MinDists.TupleConcat(hv_MinDist);
            }
            // Only the closest segment decides. With i_LineGap 15 and minimum distances [40, 12],
            // 12 < 15 gives flag 1. If every distance is at least 15, the code falls through to
            // flag 0.
            if ((int)(new HTuple((hv_MinDists.TupleMin()).TupleLess(hv_i_LineGap))) != 0)
            {
                hv_o_TailWireFlag = 1;
                ho_TailWire.Dispose();
                ho_RegionReduce.Dispose();
                ho_ImgGauss.Dispose();
                ho_RawLines.Dispose();
                ho_LightLines.Dispose();
                ho_Lines.Dispose();
                ho_Edges.Dispose();
                ho_edge_cand.Dispose();
                ho_Segment.Dispose();

                return;
            }
            // Segments exist near the axis, but none ends within i_LineGap of the anchor end.
            hv_o_TailWireFlag = 0;
            ho_TailWire.Dispose();
            ho_RegionReduce.Dispose();
            ho_ImgGauss.Dispose();
            ho_RawLines.Dispose();
            ho_LightLines.Dispose();
            ho_Lines.Dispose();
            ho_Edges.Dispose();
            ho_edge_cand.Dispose();
            ho_Segment.Dispose();

            return;
        }


        // Local procedures 
        public static void calculate_lines_gauss_parameters(HTuple hv_MaxLineWidth, HTuple hv_Contrast,
            out HTuple hv_Sigma, out HTuple hv_Low, out HTuple hv_High)
        {



            // Local control variables 

            HTuple hv_ContrastHigh = null, hv_ContrastLow = new HTuple();
            HTuple hv_HalfWidth = null, hv_ResponseMax = null;
            // The width is cloned because widths below sqrt(3) are raised in place further down.
            HTuple hv_MaxLineWidth_COPY_INP_TMP = hv_MaxLineWidth.Clone();

            //This procedure calculates suitable parameters for the
            //lines_gauss operator.
            //The parameters are calculated, such that a line of width
            //MaxLineWidth can still be extracted.
            //In addition, all lines with a lesser contrast than
            //Contrast will be suppressed.
            if ((int)(new HTuple((new HTuple(hv_MaxLineWidth_COPY_INP_TMP.TupleLength())).TupleNotEqual(
                1))) != 0)
            {
                // Wrong input raises HalconException instead of returning a flag, so callers see
                // an exception for widths that are not one positive number.
                throw new HalconException("Wrong number of values of control parameter: 1");
            }
            if ((int)((hv_MaxLineWidth_COPY_INP_TMP.TupleIsNumber()).TupleNot()) != 0)
            {
                throw new HalconException("Wrong type of control parameter: 1");
            }
            if ((int)(new HTuple(hv_MaxLineWidth_COPY_INP_TMP.TupleLessEqual(0))) != 0)
            {
                throw new HalconException("Wrong value of control parameter: 1");
            }
            // Contrast is either [high] or [high, low]. Any other length is rejected.
            if ((int)(new HTuple(((new HTuple(hv_Contrast.TupleLength())).TupleNotEqual(
                1))).TupleAnd(new HTuple((new HTuple(hv_Contrast.TupleLength())).TupleNotEqual(
                2)))) != 0)
            {
                throw new HalconException("Wrong number of values of control parameter: 2");
            }
            if ((int)(new HTuple(((hv_Contrast.TupleIsNumber())).TupleMin().TupleEqual(0))) != 0)
            {
                throw new HalconException("Wrong type of control parameter: 2");
            }
            hv_ContrastHigh = hv_Contrast.TupleSelect(0);
            if ((int)(new HTuple(hv_ContrastHigh.TupleLess(0))) != 0)
            {
                throw new HalconException("Wrong value of control parameter: 2");
            }
            if ((int)(new HTuple(((new HTuple(hv_Contrast.TupleLength())).TupleEqual(2)
                ))) != 0)
            {
                hv_ContrastLow = hv_Contrast.TupleSelect(1);
            }
            else
            {
                // A single contrast sets low to one third of high, so 40 gives a low of about
                // 13.33.
                hv_ContrastLow = hv_ContrastHigh / 3.0;
            }
            if ((int)(new HTuple(hv_ContrastLow.TupleLess(0))) != 0)
            {
                throw new HalconException("Wrong value of control parameter: 2");
            }
            // Both thresholds must be non-negative, and low may not exceed high. [10, 20] throws.
            if ((int)(new HTuple(hv_ContrastLow.TupleGreater(hv_ContrastHigh))) != 0)
            {
                throw new HalconException("Wrong value of control parameter: 2");
            }
            //Line widths below sqrt(3) are raised to sqrt(3),
            //the contrasts are scaled accordingly.
            if ((int)(new HTuple(hv_MaxLineWidth_COPY_INP_TMP.TupleLess(new HTuple(3.0).TupleSqrt()
                ))) != 0)
            {
                // Raising a thin width to sqrt(3) keeps Sigma from becoming too small, and both
                // contrasts shrink by width/sqrt(3). Width 1 with contrasts 40 and 13.33 becomes
                // about 23.09 and 7.70 at width 1.732.
                hv_ContrastLow = (hv_ContrastLow * hv_MaxLineWidth_COPY_INP_TMP) / (new HTuple(3.0).TupleSqrt()
                    );
                hv_ContrastHigh = (hv_ContrastHigh * hv_MaxLineWidth_COPY_INP_TMP) / (new HTuple(3.0).TupleSqrt()
                    );
                hv_MaxLineWidth_COPY_INP_TMP = new HTuple(3.0).TupleSqrt();
            }
            // Sigma is the half width divided by sqrt(3). Width 5 gives half width 2.5 and Sigma ≈
            // 1.443.
            hv_HalfWidth = hv_MaxLineWidth_COPY_INP_TMP / 2.0;
            hv_Sigma = hv_HalfWidth / (new HTuple(3.0).TupleSqrt());
            // This is the second-derivative response to an ideal bar of this half width, taken at
            // the bar centre. 6.283185307178 is 2*pi. The thresholds are contrast times this
            // response, taken as absolute values because the response is negative.
            hv_ResponseMax = ((new HTuple(-2.0) * hv_HalfWidth) / ((new HTuple(6.283185307178).TupleSqrt()
                ) * (hv_Sigma.TuplePow(3.0)))) * ((new HTuple(-0.5) * ((hv_HalfWidth / hv_Sigma).TuplePow(
                2.0))).TupleExp());
            // Because HalfWidth/Sigma is always sqrt(3), the exponential factor is always
            // exp(-1.5). For width 5, the response is about -0.148, so contrast 40 gives High ≈
            // 5.92 and low 13.33 gives Low ≈ 1.97.
            hv_High = (hv_ContrastHigh * hv_ResponseMax).TupleFabs();
            hv_Low = (hv_ContrastLow * hv_ResponseMax).TupleFabs();
            return;
        }
        /// <summary>
        /// Returns in o_Lines the contours that were linked, as objects of i_Lines in sorted order.
        /// i_RefEdges needs at least two objects, because its second object ends the chain.
        /// </summary>
        public static void select_shortest_path(HObject ho_i_Lines, HObject ho_i_RefEdges,
            out HObject ho_o_Lines, HTuple hv_i_RefRow, HTuple hv_i_RefCol, HTuple hv_i_RegStartRow,
            HTuple hv_i_RegStartCol, HTuple hv_i_LineGap)
        {




            // Local iconic variables 

            HObject ho_DirectedContour, ho_FirstRefEdge, ho_SecondRefEdge;
            HObject ho_Cross, ho_LinkedLine, ho_EmptyLine;

            // Local control variables 

            HTuple hv_Distance = new HTuple(), hv_RowBegin = null;
            HTuple hv_ColBegin = null, hv_SortIndices = null;
            HTuple hv_RowEnd = null, hv_ColEnd = null, hv_EdgeDistMin = new HTuple();
            HTuple hv_EdgeDistMax = new HTuple(), hv_I = null, hv_J = new HTuple();
            HTuple hv_BeginRows = null, hv_BeginCols = null, hv_EndRows = null, hv_EndCols = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Lines);
            HOperatorSet.GenEmptyObj(out ho_DirectedContour);
            HOperatorSet.GenEmptyObj(out ho_FirstRefEdge);
            HOperatorSet.GenEmptyObj(out ho_SecondRefEdge);
            HOperatorSet.GenEmptyObj(out ho_Cross);
            HOperatorSet.GenEmptyObj(out ho_LinkedLine);
            HOperatorSet.GenEmptyObj(out ho_EmptyLine);
            //This procedure chains the sorted lines, starting at the
            //region start point, as long as the gap between the end of
            //one line and the begin of the next is below i_LineGap.
            //It stops when the chain comes close to the second reference edge.
            fit_line_contour_sort(ho_i_Lines, hv_i_RefRow, hv_i_RefCol, out hv_RowBegin, out hv_ColBegin,
                out hv_RowEnd, out hv_ColEnd, out hv_SortIndices);
            ho_DirectedContour.Dispose();
            // SortIndices is used as 0-based, hence the +1. DirectedContour then holds the lines
            // in the order fit_line_contour_sort returned them.
            HOperatorSet.SelectObj(ho_i_Lines, out ho_DirectedContour, hv_SortIndices + 1);
            hv_BeginRows = new HTuple();
            // The start point is put in front as both begin and end. Index 0 stands for the region
            // start, and index k ≥ 1 matches contour k of DirectedContour, which is why SelectObj
            // below takes hv_J without +1.
            hv_BeginRows = hv_BeginRows.TupleConcat(hv_i_RegStartRow);
            hv_BeginRows = hv_BeginRows.TupleConcat(hv_RowBegin);
            hv_BeginCols = new HTuple();
            hv_BeginCols = hv_BeginCols.TupleConcat(hv_i_RegStartCol);
            hv_BeginCols = hv_BeginCols.TupleConcat(hv_ColBegin);
            hv_EndRows = new HTuple();
            hv_EndRows = hv_EndRows.TupleConcat(hv_i_RegStartRow);
            hv_EndRows = hv_EndRows.TupleConcat(hv_RowEnd);
            hv_EndCols = new HTuple();
            hv_EndCols = hv_EndCols.TupleConcat(hv_i_RegStartCol);
            hv_EndCols = hv_EndCols.TupleConcat(hv_ColEnd);
            ho_FirstRefEdge.Dispose();
            HOperatorSet.SelectObj(ho_i_RefEdges, out ho_FirstRefEdge, 1);
            ho_SecondRefEdge.Dispose();
            HOperatorSet.SelectObj(ho_i_RefEdges, out ho_SecondRefEdge, 2);
            ho_o_Lines.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Lines);
            for (hv_I = 0; (int)hv_I <= (int)((new HTuple(hv_BeginRows.TupleLength())) - 1); hv_I = (int)hv_I + 1)
            {
                for (hv_J = hv_I + 1; (int)hv_J <= (int)((new HTuple(hv_BeginRows.TupleLength())) - 1); hv_J = (int)hv_J + 1)
                {
                    ho_Cross.Dispose();
                    HOperatorSet.GenCrossContourXld(out ho_Cross, hv_EndRows.TupleSelect(hv_I), hv_EndCols.TupleSelect(
                        hv_I), 6, 0.785398);
                    ho_Cross.Dispose();
                    HOperatorSet.GenCrossContourXld(out ho_Cross, hv_BeginRows.TupleSelect(hv_J), hv_BeginCols.TupleSelect(
                        hv_J), 6, 0.785398);
                    HOperatorSet.DistancePp(hv_EndRows.TupleSelect(hv_I), hv_EndCols.TupleSelect(hv_I),
                        hv_BeginRows.TupleSelect(hv_J), hv_BeginCols.TupleSelect(hv_J), out hv_Distance);
                    if ((int)(new HTuple(hv_Distance.TupleLess(hv_i_LineGap))) != 0)
                    {
                        ho_LinkedLine.Dispose();
                        HOperatorSet.SelectObj(ho_DirectedContour, out ho_LinkedLine, hv_J);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_o_Lines, ho_LinkedLine, out ExpTmpOutVar_0);
                            ho_o_Lines.Dispose();
                            ho_o_Lines = ExpTmpOutVar_0;
                        }
                        hv_I = hv_J - 1;
                        break;
                    }
                    else
                    {
                        ho_EmptyLine.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_EmptyLine);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_o_Lines, ho_EmptyLine, out ExpTmpOutVar_0);
                            ho_o_Lines.Dispose();
                            ho_o_Lines = ExpTmpOutVar_0;
                        }
                    }
                }
                if ((int)(new HTuple(hv_J.TupleNotEqual(new HTuple(hv_BeginRows.TupleLength()))
                    )) != 0)
                {
                    // The chain also stops once the end of the newly linked line is closer to the
                    // second reference edge than 0.8 × i_LineGap, for example 8 pixels when the
                    // gap is 10.
                    HOperatorSet.DistancePc(ho_SecondRefEdge, hv_EndRows.TupleSelect(hv_J), hv_EndCols.TupleSelect(
                        hv_J), out hv_EdgeDistMin, out hv_EdgeDistMax);
                    if ((int)(new HTuple(hv_EdgeDistMin.TupleLess(hv_i_LineGap * 0.8))) != 0)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            ho_DirectedContour.Dispose();
            ho_FirstRefEdge.Dispose();
            ho_SecondRefEdge.Dispose();
            ho_Cross.Dispose();
            ho_LinkedLine.Dispose();
            ho_EmptyLine.Dispose();

            return;
        }
    }
}
