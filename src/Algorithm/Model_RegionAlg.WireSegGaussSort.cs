/*
 * Finds one wire segment inside an inspection region and returns it as a smoothed XLD contour,
 * with an error code and message. Lines are found with Gaussian line detection using sigma and
 * thresholds derived from wire width and contrast. They are then split into pieces and filtered by
 * two contour features, the second being an angle window around a reference angle.
 * select_shortest_path then chooses a chain of contours, which must come within the allowed gap of
 * both reference edges. Finally nearby pieces are merged, and the longest result is smoothed.
 */
using System.Collections.Generic;
using HalconDotNet;
namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        /// <summary>
        /// Returns ErrCode 0 on success, -1 for bad input, and 12 when the wire is missing or
        /// broken. On every non-zero return, o_WireSeg is left as the empty object made at the
        /// start, and every local iconic object has been disposed.
        /// </summary>
        public static void HTV_WireSeg_Inspect_guass_sort(HObject ho_i_Image, HObject ho_i_InspectReg,
       HObject ho_i_RefReg, HObject ho_i_RefEdges, out HObject ho_o_WireSeg, HTuple hv_i_RefPhi,
       HTuple hv_i_WireWidth, HTuple hv_i_WireContrast, HTuple hv_i_Transition, HTuple hv_i_SelMetric,
       HTuple hv_i_SelMax, HTuple hv_i_SelMin, HTuple hv_i_RegStartRow, HTuple hv_i_RegStartCol,
       HTuple hv_i_MaxWireGap, HTuple hv_i_RegEndRow, HTuple hv_i_RegEndCol, HTuple hv_i_LinePhiDiff,
       out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Stack for temporary objects 
            HObject[] OTemp = new HObject[20];

            // Local iconic variables 
            HObject ho_ImageReduced, ho_Lines1, ho_Lines2, ho_Lines3;
            HObject ho_SelLines, ho_SelLinesArea;
            HObject ho_FirstRefEdge, ho_SecondRefEdge, ho_Connection, ho_SelectedContours;
            HObject ho_Contour;

            // Local control variables 

            HTuple hv_ImgCount = null, hv_RegCount = null;
            HTuple hv_StartRow = new HTuple(), hv_StartCol = new HTuple();
            HTuple hv_EndRow = new HTuple(), hv_EndCol = new HTuple();
            HTuple hv_SigmaArray = null, hv_LowerArray = null, hv_UpperArray = null;
            HTuple hv_Area = null, hv_Row = null, hv_Column = null;
            HTuple hv_PhiWindowMin = new HTuple();
            HTuple hv_PhiWindowMax = new HTuple(), hv_DirectionPos = null, hv_DirectionMask = new HTuple();
            HTuple hv_DirectionIndex = new HTuple(), hv_SelLineNum = new HTuple();
            HTuple hv_ChooseCount = null, hv_ChooseNumber = null, hv_EndDist1 = new HTuple();
            HTuple hv_EndDist2 = new HTuple(), hv_BeginDist1 = new HTuple();
            HTuple hv_DistanceMax = new HTuple(), hv_DistanceMinArray = new HTuple();
            HTuple hv_BeginDist2 = new HTuple(), hv_RowBegin = new HTuple();
            HTuple hv_ColBegin = new HTuple(), hv_RowEnd = new HTuple();
            HTuple hv_ColEnd = new HTuple(), hv_Nr = new HTuple(), hv_Nc = new HTuple();
            HTuple hv_Dist = new HTuple(), hv_Length = new HTuple();
            HTuple hv_Max = new HTuple(), hv_Indices = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_WireSeg);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Lines1);
            HOperatorSet.GenEmptyObj(out ho_Lines2);
            HOperatorSet.GenEmptyObj(out ho_Lines3);
            HOperatorSet.GenEmptyObj(out ho_SelLines);
            HOperatorSet.GenEmptyObj(out ho_SelLinesArea);
            HOperatorSet.GenEmptyObj(out ho_FirstRefEdge);
            HOperatorSet.GenEmptyObj(out ho_SecondRefEdge);
            HOperatorSet.GenEmptyObj(out ho_Connection);
            HOperatorSet.GenEmptyObj(out ho_SelectedContours);
            HOperatorSet.GenEmptyObj(out ho_Contour);
            // Dispose and regenerate so that o_WireSeg is a fresh empty object, which every early
            // return hands back unchanged.
            ho_o_WireSeg.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_WireSeg);


            //This procedure trying to extract lines by method of lines gauss
            //input parameters examination and initialization

            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            //input checking

            HOperatorSet.CountObj(ho_i_Image, out hv_ImgCount);
            // An image tuple with no objects cannot be processed, so the method returns -1 before
            // any operator touches it.
            if ((int)(new HTuple(hv_ImgCount.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is empty!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }
            HOperatorSet.CountObj(ho_i_InspectReg, out hv_RegCount);
            // The inspect region is required because it becomes the image domain below.
            if ((int)(new HTuple(hv_RegCount.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "inspect region is empty!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }
            // Width must be present and at least 1, since it feeds the sigma calculation for line
            // detection.
            if ((int)((new HTuple(new HTuple(hv_i_WireWidth.TupleLength()).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_WireWidth.TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "inspect coef i_LineWidth must be above zero!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }
            // The test rejects an empty contrast tuple or any value below 10. The stored message
            // text is independent of that numeric limit.
            if ((int)((new HTuple(new HTuple(hv_i_WireContrast.TupleLength()).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_WireContrast.TupleLess(10)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "inspect coef i_LineContrast must be above 20!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }

            //init local control var

            hv_StartRow = hv_i_RegStartRow.Clone();
            // The start point is passed to select_shortest_path together with the reference region
            // centre.
            hv_StartCol = hv_i_RegStartCol.Clone();
            hv_EndRow = hv_i_RegEndRow.Clone();
            hv_EndCol = hv_i_RegEndCol.Clone();

            //reduce domain

            ho_ImageReduced.Dispose();
            // Restricting the domain makes LinesGauss search only inside the inspect region.
            HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_ImageReduced);

            //lines gauss

            calculate_lines_gauss_parameters(hv_i_WireWidth, hv_i_WireContrast, out hv_SigmaArray,
                out hv_LowerArray, out hv_UpperArray);
            // Transition "all" runs detection twice, once for dark bars and once for light bars.
            // Any other value is passed straight through as the light/dark mode.
            if ((int)(new HTuple(hv_i_Transition.TupleEqual("all"))) != 0)
            {
                ho_Lines1.Dispose();
                HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines1, hv_SigmaArray, hv_LowerArray,
                    hv_UpperArray, "dark", "true", "bar-shaped", "true");
                ho_Lines2.Dispose();
                HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines2, hv_SigmaArray, hv_LowerArray,
                    hv_UpperArray, "light", "true", "bar-shaped", "true");
                {
                    HObject ExpTmpOutVar_0;
                    // Merges both polarities into Lines1 so the rest of the method handles one set
                    // of contours.
                    HOperatorSet.ConcatObj(ho_Lines1, ho_Lines2, out ExpTmpOutVar_0);
                    ho_Lines1.Dispose();
                    ho_Lines1 = ExpTmpOutVar_0;
                }
            }
            else
            {
                ho_Lines1.Dispose();
                // Here i_Transition must be a value LinesGauss accepts for its light/dark
                // parameter.
                HOperatorSet.LinesGauss(ho_ImageReduced, out ho_Lines1, hv_SigmaArray, hv_LowerArray,
                    hv_UpperArray, hv_i_Transition, "true", "bar-shaped", "true");
            }

            ho_Lines3.Dispose();
            // Splits each detected line into line and circle segments, so curved or kinked
            // detections become separate pieces that the direction filter can judge one by one.
            HOperatorSet.SegmentContoursXld(ho_Lines1, out ho_Lines3, "lines_circles",
                4, 2, 1);

            // Finds which selection metric names "direction"; hv_DirectionIndex is -1 when none
            // does, and the window below is then left empty.
            HOperatorSet.TupleStrstr(hv_i_SelMetric, "direction", out hv_DirectionPos);
            HOperatorSet.TupleGreaterEqualElem(hv_DirectionPos, 0, out hv_DirectionMask);
            HOperatorSet.TupleFind(hv_DirectionMask, 1, out hv_DirectionIndex);
            if ((int)(new HTuple(hv_DirectionIndex.TupleGreaterEqual(0))) != 0)
            {
                // The window is the reference angle plus the min and max offsets stored at the
                // direction entry. For example, RefPhi 0.5, SelMin -0.2 and SelMax 0.2 give a
                // window from 0.3 to 0.7.
                hv_PhiWindowMin = hv_i_RefPhi + hv_i_SelMin.TupleSelect(hv_DirectionIndex);
                hv_PhiWindowMax = hv_i_RefPhi + hv_i_SelMax.TupleSelect(hv_DirectionIndex);
            }
            ho_SelLines.Dispose();
            // First filter: metric, min and max at index 0. SelMetric, SelMin and SelMax therefore
            // need at least one entry each.
            HOperatorSet.SelectContoursXld(ho_Lines3, out ho_SelLines, hv_i_SelMetric.TupleSelect(
                0), hv_i_SelMin.TupleSelect(0), hv_i_SelMax.TupleSelect(0), -0.5, 0.5);
            ho_SelLinesArea.Dispose();
            // Second filter: metric at index 1 with the angle window. If no metric contained
            // "direction", both window bounds are still empty tuples at this point.
            HOperatorSet.SelectContoursXld(ho_SelLines, out ho_SelLinesArea, hv_i_SelMetric.TupleSelect(
                1), hv_PhiWindowMin, hv_PhiWindowMax, -0.5, 0.5);

            HOperatorSet.CountObj(ho_SelLinesArea, out hv_SelLineNum);
            // No contour surviving both filters counts as an absent or broken wire.
            if ((int)(new HTuple(hv_SelLineNum.TupleLess(1))) != 0)
            {
                hv_o_ErrCode = 12;
                hv_o_ErrStr = "broken line or absent line!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }

            //select closest contour

            HOperatorSet.AreaCenter(ho_i_RefReg, out hv_Area, out hv_Row, out hv_Column);
            ho_Contour.Dispose();
            // The reference region centre, the start point and the gap limit guide
            // select_shortest_path in picking contours from the filtered set.
            select_shortest_path(ho_SelLinesArea, ho_i_RefEdges, out ho_Contour, hv_Row,
                hv_Column, hv_StartRow, hv_StartCol, hv_i_MaxWireGap);

            // The number of chosen contours also sets the index of the last fitted line used
            // below.
            HOperatorSet.CountObj(ho_Contour, out hv_ChooseCount);

            if ((int)(new HTuple(hv_ChooseCount.TupleGreater(0))) != 0)
            {
                ho_FirstRefEdge.Dispose();
                // RefEdges needs at least two objects; object 1 is checked against the first
                // chosen contour and object 2 against the last.
                HOperatorSet.SelectObj(ho_i_RefEdges, out ho_FirstRefEdge, 1);
                ho_SecondRefEdge.Dispose();
                HOperatorSet.SelectObj(ho_i_RefEdges, out ho_SecondRefEdge, 2);

                //fit contour line and get distance

                HOperatorSet.FitLineContourXld(ho_Contour, "huber", -1, 0, 5, 2, out hv_RowBegin,
                    out hv_ColBegin, out hv_RowEnd, out hv_ColEnd, out hv_Nr, out hv_Nc,
                    out hv_Dist);
                // The line fit above produces one begin/end point pair per contour, in contour
                // order. Index 0 is therefore the first contour, and index ChooseCount-1 is the
                // last.
                hv_DistanceMinArray = new HTuple();

                //distance ref line1 to fit line startpoint

                HOperatorSet.DistancePc(ho_FirstRefEdge, hv_RowBegin.TupleSelect(0), hv_ColBegin.TupleSelect(
                    0), out hv_BeginDist1, out hv_DistanceMax);

                //distance ref line1 to fit line endpoint

                HOperatorSet.DistancePc(ho_FirstRefEdge, hv_RowEnd.TupleSelect(0), hv_ColEnd.TupleSelect(
                    0), out hv_EndDist1, out hv_DistanceMax);

                //distance ref line2 to fit line startpoint

                HOperatorSet.DistancePc(ho_SecondRefEdge, hv_RowBegin.TupleSelect(hv_ChooseCount - 1),
                    hv_ColBegin.TupleSelect(hv_ChooseCount - 1), out hv_BeginDist2, out hv_DistanceMax);

                //distance ref line2 to fit line endpoint

                HOperatorSet.DistancePc(ho_SecondRefEdge, hv_RowEnd.TupleSelect(hv_ChooseCount - 1),
                    hv_ColEnd.TupleSelect(hv_ChooseCount - 1), out hv_EndDist2, out hv_DistanceMax);
                // Each edge keeps the nearer of the two fitted endpoints. With begin 3 and end 40
                // to edge 1, and begin 30 and end 8 to edge 2, the array is [3, 8].
                hv_DistanceMinArray = hv_DistanceMinArray.TupleConcat(hv_BeginDist1.TupleMin2(
                    hv_EndDist1)).TupleConcat(hv_BeginDist2.TupleMin2(hv_EndDist2));
                // Flags each edge whose nearest endpoint is farther than MaxWireGap. With [3, 8]
                // and a gap of 5, the flags are [0, 1].
                HOperatorSet.TupleGreaterElem(hv_DistanceMinArray, hv_i_MaxWireGap, out hv_ChooseNumber);
                // A sum above zero means the wire fails to reach at least one reference edge, so
                // it is reported as broken.
                if ((int)(hv_ChooseNumber.TupleSum()) != 0)
                {
                    hv_o_ErrCode = 12;
                    hv_o_ErrStr = "broken line!";
                    ho_ImageReduced.Dispose();
                    ho_Lines1.Dispose();
                    ho_Lines2.Dispose();
                    ho_Lines3.Dispose();
                    ho_SelLines.Dispose();
                    ho_SelLinesArea.Dispose();
                    ho_FirstRefEdge.Dispose();
                    ho_SecondRefEdge.Dispose();
                    ho_Connection.Dispose();
                    ho_SelectedContours.Dispose();
                    ho_Contour.Dispose();

                    return;
                }
            }
            else
            {
                // select_shortest_path returned nothing, so there is no wire to measure.
                hv_o_ErrCode = 12;
                hv_o_ErrStr = "broken line or absent line!";
                ho_ImageReduced.Dispose();
                ho_Lines1.Dispose();
                ho_Lines2.Dispose();
                ho_Lines3.Dispose();
                ho_SelLines.Dispose();
                ho_SelLinesArea.Dispose();
                ho_FirstRefEdge.Dispose();
                ho_SecondRefEdge.Dispose();
                ho_Connection.Dispose();
                ho_SelectedContours.Dispose();
                ho_Contour.Dispose();

                return;
            }
            ho_Connection.Dispose();
            // Joins chosen contours whose ends lie within MaxWireGap, so short breaks inside the
            // wire do not split the result.
            HOperatorSet.UnionAdjacentContoursXld(ho_Contour, out ho_Connection, hv_i_MaxWireGap,
                2, "attr_keep");
            HOperatorSet.LengthXld(ho_Connection, out hv_Length);
            // The longest merged contour is taken as the wire.
            HOperatorSet.TupleMax(hv_Length, out hv_Max);
            // TupleFind returns every index equal to the maximum, so contours tied for longest are
            // all selected.
            HOperatorSet.TupleFind(hv_Length, hv_Max, out hv_Indices);
            ho_SelectedContours.Dispose();
            // Adding 1 converts the 0-based tuple index into SelectObj's 1-based object index.
            HOperatorSet.SelectObj(ho_Connection, out ho_SelectedContours, hv_Indices + 1);
            ho_o_WireSeg.Dispose();
            // Smoothing over 21 points removes small zigzags left by detection and merging.
            HOperatorSet.SmoothContoursXld(ho_SelectedContours, out ho_o_WireSeg,
                21);
            // Reached only after the wire was found and both reference edges passed the gap check.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "extract lines finished!";


            // Local objects are released here as on every early return; o_WireSeg stays owned by
            // the caller.
            ho_ImageReduced.Dispose();
            ho_Lines1.Dispose();
            ho_Lines2.Dispose();
            ho_Lines3.Dispose();
            ho_SelLines.Dispose();
            ho_SelLinesArea.Dispose();
            ho_FirstRefEdge.Dispose();
            ho_SecondRefEdge.Dispose();
            ho_Connection.Dispose();
            ho_SelectedContours.Dispose();
            ho_Contour.Dispose();

            return;
        }

    }
}
