/*
 * Finds a chain of fitted line segments that links a start point to a second reference edge, and
 * reads per-die-group inspection models and parameters from disk. PRITAVEL_select_shortest_path
 * calls fit_line_contour_sort to fit, order and orient the input contours by their distance to a
 * reference point. It then builds a directed graph whose nodes are the start point, the sorted
 * lines and the end, and runs Dijkstra's algorithm over a flat distance matrix to keep the lines
 * on the cheapest path. SELBEMEX_AOI_Read_ConfigFiles loops over die directories, calls the model
 * reader and then the recipe reader for each one, and packs their results into nested vectors
 * indexed by die group.
 */
using System.Linq;
using HalconDotNet;
namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        // Short Description: Select the shortest path 
        public static void PRITAVEL_select_shortest_path(HObject ho_i_Lines, HObject ho_i_RefEdges,
                                                       out HObject ho_o_Lines, HTuple hv_i_RefRow, HTuple hv_i_RefCol, HTuple hv_i_StartRow,
                                                       HTuple hv_i_StartCol, HTuple hv_i_EndRow, HTuple hv_i_EndCol, HTuple hv_i_LineGap,
                                                       HTuple hv_i_RefLen, HTuple hv_i_RefPhi)
        {



            // Local iconic variables 

            HObject ho_SortedLines = null, ho_Line1 = null, ho_Line2 = null;

            // Local control variables 

            HTuple hv_Indices = null, hv_LineLengths = null;
            HTuple hv_NodeLengths = null, hv_RowBeginLine = null;
            HTuple hv_ColBeginLine = null, hv_RowEndLine = null, hv_ColEndLine = null;
            HTuple hv_RowBegin = null, hv_ColBegin = null, hv_RowEnd = null, hv_ColEnd = null;
            HTuple hv_MaxDist = null, hv_NumLines = null, hv_DistsPath = null;
            HTuple hv_Row1 = null, hv_Col1 = null, hv_Dist = new HTuple();
            HTuple hv_Index = null, hv_Index2 = null;
            HTuple hv_Phi = new HTuple(), hv_Diff = new HTuple(), hv_DistMax = new HTuple();
            HTuple hv_DistsPathPlus = null, hv_IsSettled = null, hv_Predecessors = null;
            HTuple hv_IsLabeled = null, hv_Seek = new HTuple(), hv_SeekTemp = new HTuple();
            HTuple hv_ActPath = new HTuple();
            HTuple hv_exception = new HTuple(), hv_Indices_inverse = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Lines);
            HOperatorSet.GenEmptyObj(out ho_SortedLines);
            HOperatorSet.GenEmptyObj(out ho_Line1);
            HOperatorSet.GenEmptyObj(out ho_Line2);

            //************************************/
            // !!!!!!!反馈规则，无满足条件直线时，输出一个内容为0的hobject给上层判定        12

            ho_o_Lines.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Lines);

            //*********Find Indeces of split points and
            //*********add new selenoid characteristics.
            fit_line_contour_sort(ho_i_Lines, hv_i_RefRow, hv_i_RefCol, out hv_RowBegin,
                out hv_ColBegin, out hv_RowEnd, out hv_ColEnd, out hv_Indices);

            ho_SortedLines.Dispose();
            // fit_line_contour_sort returns 0-based sort positions, while SelectObj counts from 1,
            // hence the +1. From here on, sorted line k (1-based) is graph node k, which lets the
            // final SelectObj on SortedLines use node numbers directly.
            HOperatorSet.SelectObj(ho_i_Lines, out ho_SortedLines, hv_Indices + 1);

            // Contour lengths of the sorted lines become the cost of travelling along a line,
            // added when a path leaves that line's node.
            HOperatorSet.LengthXld(ho_SortedLines, out hv_LineLengths);

            hv_NodeLengths = new HTuple();
            hv_NodeLengths[0] = 0;
            hv_NodeLengths = hv_NodeLengths.TupleConcat(hv_LineLengths);
            hv_NodeLengths = hv_NodeLengths.TupleConcat(0);

            // Each node gets an entry point (begin) and an exit point (end). Start and end nodes
            // are single points, so their begin and end coordinates are equal; line nodes use the
            // oriented endpoints from fit_line_contour_sort, whose begin is the endpoint nearer
            // the reference point.
            hv_RowBeginLine = new HTuple();
            hv_RowBeginLine = hv_RowBeginLine.TupleConcat(hv_i_StartRow);
            hv_RowBeginLine = hv_RowBeginLine.TupleConcat(hv_RowBegin);
            hv_RowBeginLine = hv_RowBeginLine.TupleConcat(hv_i_EndRow);
            hv_ColBeginLine = new HTuple();
            hv_ColBeginLine = hv_ColBeginLine.TupleConcat(hv_i_StartCol);
            hv_ColBeginLine = hv_ColBeginLine.TupleConcat(hv_ColBegin);
            hv_ColBeginLine = hv_ColBeginLine.TupleConcat(hv_i_EndCol);
            hv_RowEndLine = new HTuple();
            hv_RowEndLine = hv_RowEndLine.TupleConcat(hv_i_StartRow);
            hv_RowEndLine = hv_RowEndLine.TupleConcat(hv_RowEnd);
            hv_RowEndLine = hv_RowEndLine.TupleConcat(hv_i_EndRow);
            hv_ColEndLine = new HTuple();
            hv_ColEndLine = hv_ColEndLine.TupleConcat(hv_i_StartCol);
            hv_ColEndLine = hv_ColEndLine.TupleConcat(hv_ColEnd);
            hv_ColEndLine = hv_ColEndLine.TupleConcat(hv_i_EndCol);

            // Sentinel for no edge in the distance matrix and for not yet reached in Dijkstra; any
            // real path cost must stay below 9999 or it is treated as unreachable.
            hv_MaxDist = 9999;

            //*******



            //**********Consider Shortest Path with Dijkstra-Algorithm
            hv_NumLines = new HTuple(hv_RowBeginLine.TupleLength());
            ho_o_Lines.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Lines);

            // Flat NumLines x NumLines matrix in row-major order: entry i*NumLines+j holds the
            // cost of going from node i to node j, starting at 9999 for every pair.
            HOperatorSet.TupleGenConst(hv_NumLines * hv_NumLines, hv_MaxDist, out hv_DistsPath);
            ho_Line1.Dispose();
            HOperatorSet.SelectObj(ho_i_RefEdges, out ho_Line1, 1);
            ho_Line2.Dispose();
            // The second reference edge is the target contour: a line whose exit point lies within
            // LineGap of it gets an edge to the end node.
            HOperatorSet.SelectObj(ho_i_RefEdges, out ho_Line2, 2);
            // Row 0 of the matrix is filled from the start point, which is node 0's exit.
            hv_Row1 = hv_RowEndLine[0];
            hv_Col1 = hv_ColEndLine[0];
            //Define the distance at the directly neighbored
            //Edges of the input edge. Here: n=0.
            //n is the step from the input edge
            if (hv_DistsPath == null)
                hv_DistsPath = new HTuple();
            // The start node reaches itself at zero cost.
            hv_DistsPath[0] = 0;
            HTuple end_val25 = hv_NumLines - 1;
            HTuple step_val25 = 1;
            hv_Index = 1;
            // Connect the start point to every other node, the end node included, whose entry
            // point lies closer than LineGap. No angle test is applied on this row.
            for (; hv_Index.Continue(end_val25, step_val25); hv_Index = hv_Index.TupleAdd(step_val25))
            {
                HOperatorSet.DistancePp(hv_Row1, hv_Col1, hv_RowBeginLine.TupleSelect(hv_Index),
                    hv_ColBeginLine.TupleSelect(hv_Index), out hv_Dist);
                if ((int)(new HTuple(hv_Dist.TupleLess(hv_i_LineGap))) != 0)
                {
                    if (hv_DistsPath == null)
                        hv_DistsPath = new HTuple();
                    // Gap costs are scaled by 1.1, so bridging a gap costs more than covering the
                    // same distance along a line. Example: an entry point 5 units away gives cost
                    // 5.5.
                    hv_DistsPath[hv_Index] = hv_Dist * 1.1;
                }
            }
            //+++++++++++++++++++++++++++++++++++
            //Define the distances between the edges between
            //the selseno-edge from their neighborhood (distances are not symetric)
            if (hv_DistsPath == null)
                hv_DistsPath = new HTuple();
            // Zero diagonal entry for the end node.
            hv_DistsPath[(hv_NumLines * hv_NumLines) - 1] = 0;
            HTuple end_val30 = hv_NumLines - 1;
            HTuple step_val30 = 1;
            hv_Index = 1;
            for (; hv_Index.Continue(end_val30, step_val30); hv_Index = hv_Index.TupleAdd(step_val30))
            {
                // Each outgoing edge of node Index starts from that node's exit point.
                hv_Row1 = hv_RowEndLine.TupleSelect(hv_Index);
                hv_Col1 = hv_ColEndLine.TupleSelect(hv_Index);

                if (hv_DistsPath == null)
                    hv_DistsPath = new HTuple();
                // Zero cost from each node to itself.
                hv_DistsPath[(hv_Index * hv_NumLines) + hv_Index] = 0;
                HTuple end_val36 = hv_NumLines - 2;
                HTuple step_val36 = 1;
                hv_Index2 = hv_Index + 1;
                // Edges only go to nodes later in the sort order (Index2 > Index) and stop before
                // the end node, which is handled separately below. Every edge therefore runs from
                // a lower to a higher node number, so the graph has no cycles.
                for (; hv_Index2.Continue(end_val36, step_val36); hv_Index2 = hv_Index2.TupleAdd(step_val36))
                {
                    HOperatorSet.DistancePp(hv_Row1, hv_Col1, hv_RowBeginLine.TupleSelect(hv_Index2),
                        hv_ColBeginLine.TupleSelect(hv_Index2), out hv_Dist);
                    if ((int)(new HTuple(hv_Dist.TupleLess(hv_i_LineGap))) != 0)
                    {
                        //-----condition for phi deviation?
                        HOperatorSet.LineOrientation(hv_Row1, hv_Col1, hv_RowBeginLine.TupleSelect(hv_Index2),
                            hv_ColBeginLine.TupleSelect(hv_Index2), out hv_Phi);
                        // LineOrientation gives the direction in radians of the gap from this exit
                        // point to the next entry point. The gap is accepted if that direction is
                        // within 1.0 of RefPhi or if the gap is shorter than RefLen.
                        hv_Diff = hv_Phi - hv_i_RefPhi;
                        if ((int)(new HTuple(((hv_Diff.TupleAbs())).TupleLess(1.0))).TupleOr(new HTuple(hv_Dist.TupleLess(hv_i_RefLen))) != 0)
                        {
                            if (hv_DistsPath == null)
                                hv_DistsPath = new HTuple();
                            // Edge cost is 1.1 times the gap plus the length of the line being
                            // left. Example: a gap of 10 leaving a line of length 40 gives 11 + 40
                            // = 51.
                            hv_DistsPath[(hv_Index * hv_NumLines) + hv_Index2] = (hv_Dist * 1.1) + (hv_NodeLengths.TupleSelect(hv_Index));
                        }
                    }
                }
                //----
                hv_Index2 = hv_NumLines - 1;
                // DistancePc gives the minimum and maximum distance from the exit point to the
                // target contour; only the minimum is used.
                HOperatorSet.DistancePc(ho_Line2, hv_Row1, hv_Col1, out hv_Dist, out hv_DistMax);
                if ((int)(new HTuple(hv_Dist.TupleLess(hv_i_LineGap))) != 0)
                {
                    // For the end node itself this check only ends the outer loop. Index reaches
                    // NumLines-1 only on the last pass, so no row is cut short.
                    if ((int)(new HTuple(hv_Index.TupleEqual(hv_NumLines - 1))) != 0)
                    {
                        break;
                    }

                    if (hv_DistsPath == null)
                        hv_DistsPath = new HTuple();
                    // Edge to the end node, costed like a line-to-line edge: 1.1 times the
                    // distance to the target contour plus the length of the line being left, e.g.
                    // 3.3 + 30 = 33.3.
                    hv_DistsPath[(hv_Index * hv_NumLines) + hv_Index2] = (hv_Dist * 1.1) + (hv_NodeLengths.TupleSelect(hv_Index));
                }
                //----
            }
            //++++++++
            hv_DistsPathPlus = hv_DistsPath.TupleSelectRange(0, hv_NumLines - 1);
            //++++++++
            HOperatorSet.TupleGenConst(hv_NumLines, 0, out hv_IsSettled);
            // IsLabeled is 1 where a node is directly reachable from the start and 0 elsewhere.
            // Subtracting 1 gives predecessor 0 for directly reached nodes and -1 for nodes with
            // no known path yet.
            HOperatorSet.TupleLessElem(hv_DistsPathPlus, hv_MaxDist, out hv_IsLabeled);

            hv_Predecessors = hv_IsLabeled - 1;
            if (hv_IsSettled == null)
                hv_IsSettled = new HTuple();
            // IsSettled marks nodes whose distance is final. Node 0 is final from the outset.
            hv_IsSettled[0] = 1;
            HTuple end_val51 = hv_NumLines - 1;
            HTuple step_val51 = 1;
            hv_Index = 1;
            // Each pass settles one more node, so there are at most NumLines-1 passes.
            for (; hv_Index.Continue(end_val51, step_val51); hv_Index = hv_Index.TupleAdd(step_val51))
            {
                // Pick the unsettled node with the smallest tentative distance strictly below
                // 9999; Seek stays 0 if no unsettled node is reachable.
                hv_SeekTemp = hv_MaxDist.Clone();
                hv_Seek = 0;
                HTuple end_val54 = hv_NumLines - 1;
                HTuple step_val54 = 1;
                HTuple index2 = null;
                for (index2 = 0; index2.Continue(end_val54, step_val54); index2 = index2.TupleAdd(step_val54))
                {
                    if ((int)(new HTuple((hv_IsSettled.TupleSelect(index2)).TupleEqual(0))).TupleAnd(new HTuple((hv_DistsPathPlus.TupleSelect(index2)).TupleLess(
                        hv_SeekTemp))) != 0)
                    {
                        hv_SeekTemp = hv_DistsPathPlus.TupleSelect(index2);
                        hv_Seek = index2.Clone();
                    }
                }
                if (hv_IsSettled == null)
                    hv_IsSettled = new HTuple();
                hv_IsSettled[hv_Seek] = 1;
                // Once the end node is settled, its distance and predecessor chain are final, so
                // the search stops early.
                if ((int)(new HTuple(hv_Seek.TupleEqual(hv_NumLines - 1))) != 0)
                {
                    break;
                }
                HTuple end_val63 = hv_NumLines - 1;
                HTuple step_val63 = 1;

                //------------------
                for (index2 = hv_Seek + 1; index2.Continue(end_val63, step_val63); index2 = index2.TupleAdd(step_val63))
                {
                    // Relax only edges to unsettled nodes after Seek, matching the forward-only
                    // edges built above.
                    if ((int)(new HTuple(hv_IsSettled.TupleSelect(index2).TupleEqual(0))) != 0)
                    {
                        // Cost of the edge Seek to index2, read from row Seek of the flat matrix.
                        hv_ActPath = hv_DistsPath.TupleSelect((hv_Seek * hv_NumLines) + index2);
                        if ((int)(new HTuple(hv_ActPath.TupleLess(hv_MaxDist))) != 0)
                        {
                            //avoid going backwards
                            if ((int)(new HTuple(((hv_DistsPathPlus.TupleSelect(index2))).TupleGreater((hv_DistsPathPlus.TupleSelect(
                                hv_Seek)) + hv_ActPath))) != 0)
                            {
                                if (hv_DistsPathPlus == null)
                                    hv_DistsPathPlus = new HTuple();
                                // Going through Seek is cheaper than the best known route, so
                                // store the new total and record Seek as the node before index2.
                                hv_DistsPathPlus[index2] = (hv_DistsPathPlus.TupleSelect(hv_Seek)) + hv_ActPath;
                                if (hv_Predecessors == null)
                                    hv_Predecessors = new HTuple();
                                hv_Predecessors[index2] = hv_Seek.Clone();
                            }
                        }
                    }
                }
                //------------------
            }

            //********+++SHORTEST PATH++++++
            hv_SeekTemp = new HTuple();
            // Trace the path back from the end node.
            hv_Seek = hv_NumLines - 1;
            // A predecessor of -1 means the end node was never reached. The output stays the empty
            // object created above, and exception code 12 is set locally.
            if ((int)(new HTuple(((hv_Predecessors.TupleSelect(hv_Seek))).TupleEqual(
                    -1))) != 0)
            {
                hv_exception = 12;
                ho_SortedLines.Dispose();
                ho_Line1.Dispose();
                ho_Line2.Dispose();
            }

            else
            {
                while (true)
                {
                    // Walk the predecessor chain backwards until the start node is reached; the
                    // start node itself is not collected. Each step moves to a lower node number,
                    // so the walk ends.
                    hv_Seek = hv_Predecessors.TupleSelect(hv_Seek);

                    // test defined exit
                    if ((int)(new HTuple(hv_Seek.TupleEqual(0))) != 0)
                    {
                        break;
                    }
                    // SeekTemp collects line nodes in end-to-start order. Example: predecessors
                    // end to 2, 2 to 1 and 1 to 0 give SeekTemp [2, 1].
                    hv_SeekTemp = hv_SeekTemp.TupleConcat(hv_Seek);
                }
                //save the different indexes of the lines on the path (SeekTemp)
                if ((int)(new HTuple(new HTuple(hv_SeekTemp.TupleLength()).TupleEqual(0))) != 0)
                {
                    // An empty chain means the end node was reached straight from the start point.
                    // No line lies on the path, so the empty output is kept.
                    ho_SortedLines.Dispose();
                    ho_Line1.Dispose();
                    ho_Line2.Dispose();
                }
                else
                {

                    // Reverse to start-to-end order, e.g. [2, 1] becomes [1, 2].
                    HOperatorSet.TupleInverse(hv_SeekTemp, out hv_Indices_inverse);
                    ho_o_Lines.Dispose();
                    // Node numbers equal 1-based positions in SortedLines, so they select the
                    // path's contours directly and in path order.
                    HOperatorSet.SelectObj(ho_SortedLines, out ho_o_Lines, hv_Indices_inverse);
                    ho_SortedLines.Dispose();
                    ho_Line1.Dispose();
                    ho_Line2.Dispose();
                }

            }

        }
        // Chapter: Filters / Contours
        // Short Description: Determination of the starting- and end point of a filtered polygon, fitted to a contour 
        public static void fit_line_contour_sort(HObject ho_Contours, HTuple hv_RefRow, HTuple hv_RefCol,
            out HTuple hv_RowBegin, out HTuple hv_ColBegin, out HTuple hv_RowEnd, out HTuple hv_ColEnd,
            out HTuple hv_Indices)
        {




            // Local control variables 

            HTuple hv_Rows = null, hv_Cols = null;
            HTuple hv_Rows1 = null, hv_Cols1 = null;
            HTuple hv_Nr = null, hv_Nc = null, hv_Dist = null;
            HTuple hv_Num2 = null;
            HTuple hv_RowRef = null, hv_ColRef = null;
            HTuple hv_Distances1 = null, hv_Distances12 = null;
            HTuple hv_IsGreater = null, hv_MinDist = null;
            HTuple hv_Index = null;
            // Initialize local and output iconic variables 
            hv_RowBegin = new HTuple();
            hv_ColBegin = new HTuple();
            hv_RowEnd = new HTuple();
            hv_ColEnd = new HTuple();
            // Fit one line segment per contour with Tukey weighting over all points (-1), no
            // end-point clipping, 5 iterations and clipping factor 2. Rows/Cols and Rows1/Cols1
            // are the two endpoints of each fitted segment.
            HOperatorSet.FitLineContourXld(ho_Contours, "tukey", -1, 0, 5, 2, out hv_Rows,
                out hv_Cols, out hv_Rows1, out hv_Cols1, out hv_Nr, out hv_Nc, out hv_Dist);
            hv_Num2 = new HTuple(hv_Rows.TupleLength());
            // Repeat the reference point once per contour so DistancePp can compare it
            // element-wise with every endpoint.
            HOperatorSet.TupleGenConst(hv_Num2, hv_RefRow, out hv_RowRef);
            HOperatorSet.TupleGenConst(hv_Num2, hv_RefCol, out hv_ColRef);
            HOperatorSet.DistancePp(hv_RowRef, hv_ColRef, hv_Rows, hv_Cols, out hv_Distances1);
            HOperatorSet.DistancePp(hv_RowRef, hv_ColRef, hv_Rows1, hv_Cols1, out hv_Distances12);
            // IsGreater is 1 where the first endpoint is farther from the reference than the
            // second; MinDist is the distance of the nearer endpoint.
            HOperatorSet.TupleGreaterElem(hv_Distances1, hv_Distances12, out hv_IsGreater);
            HOperatorSet.TupleMin2(hv_Distances1, hv_Distances12, out hv_MinDist);
            // Contours are sorted ascending by their nearer endpoint's distance to the reference
            // point. Example: distances [30, 10, 20] give Indices [1, 2, 0]. Indices is 0-based
            // and is also returned, so callers can reorder the contours themselves.
            HOperatorSet.TupleSortIndex(hv_MinDist, out hv_Indices);
            // Reorder the endpoint tuples and IsGreater so they line up with the sorted order.
            hv_Rows = hv_Rows.TupleSelect(hv_Indices);
            hv_Cols = hv_Cols.TupleSelect(hv_Indices);
            hv_Rows1 = hv_Rows1.TupleSelect(hv_Indices);
            hv_Cols1 = hv_Cols1.TupleSelect(hv_Indices);
            hv_IsGreater = hv_IsGreater.TupleSelect(hv_Indices);

            //additional condition on IsGreater
            //in order to prevent a 90degrees selenoid rotation
            //with underlaying cap-observer-error.

            HTuple end_val25 = hv_Num2 - 1;
            HTuple step_val25 = 1;
            hv_Index = 0;
            // With no contours Num2 is 0, the loop makes no passes and all outputs are empty
            // tuples.
            for (; hv_Index.Continue(end_val25, step_val25); hv_Index = hv_Index.TupleAdd(step_val25))
            {
                // Orient each segment so its begin is the endpoint nearer the reference point; on
                // equal distances the first endpoint stays the begin.
                if ((int)(new HTuple(hv_IsGreater.TupleSelect(hv_Index).TupleEqual(0))) != 0)
                {
                    hv_RowBegin = hv_RowBegin.TupleConcat(hv_Rows.TupleSelect(hv_Index));
                    hv_ColBegin = hv_ColBegin.TupleConcat(hv_Cols.TupleSelect(hv_Index));
                    hv_RowEnd = hv_RowEnd.TupleConcat(hv_Rows1.TupleSelect(hv_Index));
                    hv_ColEnd = hv_ColEnd.TupleConcat(hv_Cols1.TupleSelect(hv_Index));
                }
                else
                {
                    // Endpoints are swapped because the second endpoint is nearer.
                    hv_RowBegin = hv_RowBegin.TupleConcat(hv_Rows1.TupleSelect(hv_Index));
                    hv_ColBegin = hv_ColBegin.TupleConcat(hv_Cols1.TupleSelect(hv_Index));
                    hv_RowEnd = hv_RowEnd.TupleConcat(hv_Rows.TupleSelect(hv_Index));
                    hv_ColEnd = hv_ColEnd.TupleConcat(hv_Cols.TupleSelect(hv_Index));
                }
            }
            return;
        }
        /// <summary>
        /// 读局部区域检测模型
        /// </summary>
        public static void SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector hvec_o_DieGrpRegions,
            out HObjectVector hvec_o_DieGrpInspectObjs, HTuple hv_i_DieFilesPath, out HTupleVector hvec_o_DieRowColOffset,
            out HTupleVector hvec_o_TaskNameMap, out HTupleVector hvec_o_InspectItemNum,
            out HTupleVector hvec_o_InspectItemName, out HTupleVector hvec_o_DieGrpInspectParas,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            HObject ho_EmptyObject, ho_DieRegions;

            //循环读取各类文件，将检测参数保存至向量中。
            HObjectVector hvec_FrameObjs = new HObjectVector(2);
            HObjectVector hvec_IcObjs = new HObjectVector(2);
            HObjectVector hvec_EpoxyObjs = new HObjectVector(2);
            HObjectVector hvec_BondObjs = new HObjectVector(2);
            HObjectVector hvec_WireObjs = new HObjectVector(2);
            HTuple hv_DieGrpIndex = null, hv_DieFilePath = null;
            HTuple hv_ModelsPath = null, hv_RecipePath = null;
            HTuple hv_InspectItemNum = null, hv_ModelErrCode = null;
            HTuple hv_ModelErrStr = null, hv_RowColOffset = null;
            HTuple hv_RecipeErrCode = null, hv_RecipeErrStr = null;
            HTupleVector hvec_InspectItemName = new HTupleVector(1);
            HTupleVector hvec_FrameModels = new HTupleVector(2);
            HTupleVector hvec_IcModels = new HTupleVector(2);
            HTupleVector hvec_EpoxyModels = new HTupleVector(2);
            HTupleVector hvec_BondModels = new HTupleVector(2);
            HTupleVector hvec_WireModels = new HTupleVector(2);
            HTupleVector hvec_CutRegModels = new HTupleVector(1);
            HTupleVector hvec_TaskNameMap = new HTupleVector(1);
            HTupleVector hvec_FrameParas = new HTupleVector(2);
            HTupleVector hvec_IcParas = new HTupleVector(2);
            HTupleVector hvec_EpoxyParas = new HTupleVector(3);
            HTupleVector hvec_BondParas = new HTupleVector(3);
            HTupleVector hvec_WireParas = new HTupleVector(3);
            HTupleVector hvec_AroundBallParas = new HTupleVector(3);
            HTupleVector hvec_InspectParas1 = new HTupleVector(3);
            HTupleVector hvec_InspectParas2 = new HTupleVector(3);
            HTupleVector hvec_InspectParas3 = new HTupleVector(4);
            HTupleVector hvec_InspectParas4 = new HTupleVector(4);
            HTupleVector hvec_InspectParas5 = new HTupleVector(4);
            HTupleVector hvec_InspectParas6 = new HTupleVector(4);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_EmptyObject);
            HOperatorSet.GenEmptyObj(out ho_DieRegions);
            // Output vector depths are 1 for regions and 4 for inspect objects; both are reset
            // below to hold one empty placeholder at index 0.
            hvec_o_DieGrpRegions = new HObjectVector(1);
            hvec_o_DieGrpInspectObjs = new HObjectVector(4);
            try
            {
                // Status before any reading. It is replaced by -1 and the reader's message on a
                // failed read, or by 0 and Success after all groups.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                //initialize region and inspect obj

                ho_EmptyObject.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Index 0 holds an empty object, so the vectors have an entry even when no die
                    // path is given; a real group 0 overwrites it.
                    hvec_o_DieGrpRegions = dh.Take(dh.Add(new HObjectVector(1)).Insert(
                        0, dh.Add(new HObjectVector(ho_EmptyObject))));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_DieGrpInspectObjs = dh.Take(dh.Add(new HObjectVector(4)).Insert(
                        0, dh.Add(new HObjectVector(3)).Insert(0, dh.Add(new HObjectVector(2)).Insert(
                        0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
                        ho_EmptyObject)))))));
                }
                // Tuple outputs get the same treatment: nested empty vectors down to their
                // declared depth, with slot 0 ready for group 0.
                hvec_o_DieRowColOffset = new HTupleVector(1).Insert(0, new HTupleVector(
                    new HTuple()));
                hvec_o_TaskNameMap = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
                    0, new HTupleVector(new HTuple())));
                hvec_o_InspectItemNum = new HTupleVector(1).Insert(0, new HTupleVector(
                    new HTuple()));
                hvec_o_InspectItemName = new HTupleVector(2).Insert(0, new HTupleVector(
                    1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DieGrpInspectParas = new HTupleVector(6).Insert(0, new HTupleVector(
                    5).Insert(0, new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(
                    new HTuple())))))));

                // One pass per die directory in i_DieFilesPath. The group index is the position in
                // this tuple and the index into every output vector.
                HTuple end_val62 = new HTuple(hv_i_DieFilesPath.TupleLength()) - 1;
                HTuple step_val62 = 1;
                for (hv_DieGrpIndex = 0; hv_DieGrpIndex.Continue(end_val62, step_val62); hv_DieGrpIndex = hv_DieGrpIndex.TupleAdd(step_val62))
                {
                    hv_DieFilePath = hv_i_DieFilesPath.TupleSelect(hv_DieGrpIndex);
                    // Subfolder names are appended directly, so each die path must already end
                    // with a path separator; a path P ending in a backslash gives P + Models +
                    // backslash.
                    hv_ModelsPath = hv_DieFilePath + "Models" + "\\";
                    hv_RecipePath = hv_DieFilePath + "Recipe" + "\\";
                    //读region
                    hvec_FrameObjs.Dispose();
                    hvec_IcObjs.Dispose();
                    hvec_EpoxyObjs.Dispose();
                    hvec_BondObjs.Dispose();
                    hvec_WireObjs.Dispose();
                    // Reads region objects and models for every inspection category from the
                    // Models folder, together with the inspect item count and names.
                    SELBEMEX_AOI_read_all_model(out hvec_FrameObjs, out hvec_IcObjs,
                        out hvec_EpoxyObjs, out hvec_BondObjs, out hvec_WireObjs,
                        hv_ModelsPath, out hv_InspectItemNum, out hvec_InspectItemName,
                        out hvec_FrameModels, out hvec_IcModels, out hvec_EpoxyModels,
                        out hvec_BondModels, out hvec_WireModels, out hvec_CutRegModels,
                        out hv_ModelErrCode, out hv_ModelErrStr);
                    //错误判断
                    if ((int)(new HTuple(hv_ModelErrCode.TupleLess(0))) != 0)
                    {
                        // Any negative model error code aborts the whole read with code -1 and the
                        // reader's message; groups already stored stay in the outputs.
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = hv_ModelErrStr.Clone();

                        //errorCodeStr保存在hv_o_ErrStr
                        ho_EmptyObject.Dispose();
                        ho_DieRegions.Dispose();
                        hvec_FrameObjs.Dispose();
                        hvec_IcObjs.Dispose();
                        hvec_EpoxyObjs.Dispose();
                        hvec_BondObjs.Dispose();
                        hvec_WireObjs.Dispose();

                        return;
                    }

                    //读inspectPara
                    ho_DieRegions.Dispose();
                    // 读recipe，装载至算法
                    SELBEMEX_AOI_read_all_inspect_parametrer(out ho_DieRegions, hv_RecipePath, out hv_RowColOffset, out hvec_TaskNameMap, out hvec_FrameParas, out hvec_IcParas, out hvec_EpoxyParas, out hvec_BondParas, out hvec_WireParas, out hvec_AroundBallParas, out hv_RecipeErrCode, out hv_RecipeErrStr);
                    //错误判断
                    if ((int)(new HTuple(hv_RecipeErrCode.TupleLess(0))) != 0)
                    {
                        // A negative recipe error code is handled the same way.
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = hv_RecipeErrStr.Clone();

                        //errorCodeStr保存在hv_o_ErrStr
                        ho_EmptyObject.Dispose();
                        ho_DieRegions.Dispose();
                        hvec_FrameObjs.Dispose();
                        hvec_IcObjs.Dispose();
                        hvec_EpoxyObjs.Dispose();
                        hvec_BondObjs.Dispose();
                        hvec_WireObjs.Dispose();

                        return;
                    }
                    //装至hvec
                    hvec_InspectParas1 = new HTupleVector(3).Insert(0, hvec_FrameModels).Insert(1, hvec_FrameParas);
                    hvec_InspectParas2 = new HTupleVector(3).Insert(0, hvec_IcModels).Insert(1, hvec_IcParas);
                    hvec_InspectParas3 = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, hvec_EpoxyModels)).Insert(1, hvec_EpoxyParas);
                    hvec_InspectParas4 = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, hvec_BondModels)).Insert(1, hvec_BondParas);
                    hvec_InspectParas5 = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, hvec_WireModels)).Insert(1, hvec_WireParas);
                    // Cut-region models (depth 1) are wrapped twice to sit beside the depth-3
                    // around-ball parameters.
                    hvec_InspectParas6 = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, hvec_CutRegModels))).Insert(1, hvec_AroundBallParas);
                    // Group entry slots 0 to 5 hold frame, IC, epoxy, bond, wire, and cut-region
                    // with around-ball. The frame and IC bundles are wrapped to depth 4 to match
                    // the others.
                    hvec_o_DieGrpInspectParas[(int)(hv_DieGrpIndex)] = new HTupleVector(5).Insert(0, new HTupleVector(4).Insert(0, hvec_InspectParas1)).Insert(1, new HTupleVector(4).Insert(0, hvec_InspectParas2)).Insert(2, hvec_InspectParas3).Insert(3, hvec_InspectParas4).Insert(4, hvec_InspectParas5).Insert(5, hvec_InspectParas6);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Objects are stored in fixed slots 0 to 4: frame, IC, epoxy, bond and
                        // wire objects, in the order the model reader returns them. Consumers
                        // index by these positions.
                        hvec_o_DieGrpInspectObjs[(int)(hv_DieGrpIndex)] = dh.Take(
                            dh.Add(new HObjectVector(3)).Insert(0, hvec_FrameObjs).Insert(
                            1, hvec_IcObjs).Insert(2, hvec_EpoxyObjs).Insert(3, hvec_BondObjs).Insert(
                            4, hvec_WireObjs));
                    }
                    // The die regions read from the recipe are copied, so the stored region stays
                    // valid after the temporary is disposed on the next pass or on exit.
                    hvec_o_DieGrpRegions[(int)(hv_DieGrpIndex)] = new HObjectVector(ho_DieRegions.CopyObj(1, -1));
                    // The row/column offset and inspect item count are single tuples wrapped into
                    // vectors; the task-name map and item names are already vectors.
                    hvec_o_DieRowColOffset[(int)(hv_DieGrpIndex)] = new HTupleVector(hv_RowColOffset).Clone();
                    hvec_o_TaskNameMap[(int)(hv_DieGrpIndex)] = hvec_TaskNameMap.Clone();
                    hvec_o_InspectItemNum[(int)(hv_DieGrpIndex)] = new HTupleVector(hv_InspectItemNum).Clone();
                    hvec_o_InspectItemName[(int)(hv_DieGrpIndex)] = hvec_InspectItemName.Clone();
                }
                // Reached only when every group was read without a negative error code.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Success";
                ho_EmptyObject.Dispose();
                ho_DieRegions.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireObjs.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // A HALCON error releases the temporaries and is rethrown, so callers get the
                // exception rather than an error code.
                ho_EmptyObject.Dispose();
                ho_DieRegions.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireObjs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
