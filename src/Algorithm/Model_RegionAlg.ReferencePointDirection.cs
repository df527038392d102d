/*
 * Derives reference geometry for a chain of inspection regions using HALCON operators.
 * obtain_reference_point_direction fits a rotated rectangle to one region. It keeps whichever
 * rectangle axis lies closer to the direction from a reference point to the rectangle center, then
 * returns that axis angle, its start and end points, and skeleton contours of the sides through
 * those ends. For region k, the end point is written at index k-1, and the call for region k+1
 * reads index (k+1)-2, so a caller chaining regions must supply region k's end points before
 * handling region k+1. affine_transformation_matrix turns two region centers and their reference
 * counterparts into a similarity transform and a direction angle.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Fits a smallest rotated rectangle to i_InspectReg and orients it. Regidx is 1-based:
        /// region 1 uses the center of i_StartReg as its reference point, and later regions use the
        /// stored end point of the region before. o_RegPhi is the chosen axis angle in radians,
        /// o_RegStartRow/Col is the axis end nearer i_StartReg's center, o_RefEndRow/Col holds the
        /// far end at index Regidx-1, and o_RefEdges holds contours of the sides through both ends.
        /// </summary>
        public static void obtain_reference_point_direction(HObject ho_i_InspectReg, HObject ho_i_StartReg, out HObject ho_o_RefEdges, HTuple hv_i_Regidx, HTuple hv_i_RefEndRow, HTuple hv_i_RefEndCol, out HTuple hv_o_RefEndRow, out HTuple hv_o_RefEndCol, out HTuple hv_o_RegStartRow, out HTuple hv_o_RegStartCol, out HTuple hv_o_RegPhi)
        {
            // Local iconic variables 

            HObject ho_RectContour = null;
            HObject ho_SideRegions = null, ho_SideLine = null, ho_ResultRegion = null;
            HObject ho_SkeletonRegion = null, ho_StartCut = null;
            HObject ho_StartEdges = null, ho_EndCut = null, ho_EndEdges = null;


            // Local control variables 

            HTuple hv_RefRow = null, hv_RefCol = null, hv_InspectTRow = null;
            HTuple hv_InspectTCol = null, hv_InspectPhi = null, hv_Length1 = null, hv_Length2 = null;
            HTuple hv_Phi = null, hv_RegPhi1 = null, hv_RegPhi2 = null, hv_RegLength1 = null;
            HTuple hv_RegLength2 = null, hv_Row1 = null, hv_Col1 = null;
            HTuple hv_Row2 = null, hv_Col2 = null, hv_RowTemp = null;
            HTuple hv_ColTemp = null, hv_EndRow = null, hv_EndCol = null;
            HTuple hv_Distance1 = null, hv_Distance2 = null, hv_RegStartColTemp = null;
            HTuple hv_RegStartRowTemp = null, hv_Number = null, hv_Sel = null;
            HTuple hv_i = null, hv_Area = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_RefEdges);
            HOperatorSet.GenEmptyObj(out ho_RectContour);
            HOperatorSet.GenEmptyObj(out ho_SideRegions);
            HOperatorSet.GenEmptyObj(out ho_SideLine);
            HOperatorSet.GenEmptyObj(out ho_ResultRegion);
            HOperatorSet.GenEmptyObj(out ho_SkeletonRegion);
            HOperatorSet.GenEmptyObj(out ho_StartCut);
            HOperatorSet.GenEmptyObj(out ho_StartEdges);
            HOperatorSet.GenEmptyObj(out ho_EndCut);
            HOperatorSet.GenEmptyObj(out ho_EndEdges);
            hv_o_RefEndRow = new HTuple();
            hv_o_RefEndCol = new HTuple();

            // InspectPhi lies in (-90°, 90°], and Length1/Length2 are half lengths along and
            // across that angle.
            HOperatorSet.SmallestRectangle2(ho_i_InspectReg, out hv_InspectTRow, out hv_InspectTCol,
                out hv_InspectPhi, out hv_Length1, out hv_Length2);

            if ((int)(new HTuple(hv_i_Regidx.TupleEqual(1))) != 0)
            {
                HOperatorSet.AreaCenter(ho_i_StartReg, out hv_Area, out hv_RefRow, out hv_RefCol);
            }
            else
            {
                // Example: Regidx = 3 reads index 1, which is where the call for region 2 stored
                // its end point (2 - 1). The input tuples must hold at least Regidx-1 entries.
                hv_RefRow = hv_i_RefEndRow.TupleSelect(hv_i_Regidx - 2);
                hv_RefCol = hv_i_RefEndCol.TupleSelect(hv_i_Regidx - 2);
            }
            // Phi is the direction from the reference point to the rectangle center; whichever
            // rectangle axis is closer to it becomes the region's main axis.
            HOperatorSet.LineOrientation(hv_RefRow, hv_RefCol, hv_InspectTRow, hv_InspectTCol,
                   out hv_Phi);
            // RegPhi1 and RegPhi2 measure how far the rectangle's own axis and its perpendicular
            // deviate from Phi. Values above 90° are folded once with |x - 180°| because an axis
            // has no sign. Example: InspectPhi = 30° and Phi = -170° give 200° → 20° for the own
            // axis and 290° → 110° for the perpendicular, so the own axis is kept.
            hv_RegPhi1 = (hv_InspectPhi - hv_Phi).TupleAbs();
            hv_RegPhi2 = (hv_InspectPhi + (new HTuple(90)).TupleRad() - hv_Phi).TupleAbs();
            if ((int)(new HTuple(hv_RegPhi1.TupleGreater((new HTuple(90)).TupleRad()))) != 0)
            {
                hv_RegPhi1 = (hv_RegPhi1 - (new HTuple(180)).TupleRad()).TupleAbs();
            }
            if ((int)(new HTuple(hv_RegPhi2.TupleGreater((new HTuple(90)).TupleRad()))) != 0)
            {
                hv_RegPhi2 = (hv_RegPhi2 - (new HTuple(180)).TupleRad()).TupleAbs();
            }
            // Example: InspectPhi = 0° and Phi = 80° give RegPhi1 = 80° and RegPhi2 = 10°. The
            // perpendicular wins, the angle becomes 90°, and the two half lengths swap so
            // RegLength1 always runs along the chosen axis.
            if ((int)(new HTuple(hv_RegPhi1.TupleLess(hv_RegPhi2))) != 0)
            {
                hv_RegPhi1 = hv_InspectPhi.Clone();
                hv_RegLength1 = hv_Length1.Clone();
                hv_RegLength2 = hv_Length2.Clone();
            }
            else
            {
                hv_RegPhi1 = hv_InspectPhi + (new HTuple(90)).TupleRad();
                // Wraps the angle back into (-90°, 90°]; for example, 30° + 90° = 120° becomes
                // -60°.
                if ((int)(new HTuple(hv_RegPhi1.TupleGreater((new HTuple(90)).TupleRad()))) != 0)
                {
                    hv_RegPhi1 = hv_RegPhi1 - (new HTuple(180)).TupleRad();
                }
                hv_RegLength1 = hv_Length2.Clone();
                hv_RegLength2 = hv_Length1.Clone();
            }
            hv_o_RegPhi = hv_RegPhi1.Clone();
            // Ends of the main axis at ±RegLength1 from the center. Rows use sin(-phi) because
            // image rows grow downward while HALCON angles turn counterclockwise.
            hv_Row1 = hv_InspectTRow + (hv_RegLength1 * (-hv_RegPhi1).TupleSin());
            hv_Col1 = hv_InspectTCol + (hv_RegLength1 * (-hv_RegPhi1).TupleCos());
            hv_Row2 = hv_InspectTRow - (hv_RegLength1 * (-hv_RegPhi1).TupleSin());
            hv_Col2 = hv_InspectTCol - (hv_RegLength1 * (-hv_RegPhi1).TupleCos());
            // Start and end are decided by i_StartReg's center for every Regidx, not by the
            // reference point used above. The axis end nearer that center becomes the start and
            // the other becomes the end point; on a tie, the second end is taken as the start.
            HOperatorSet.AreaCenter(ho_i_StartReg, out hv_Area, out hv_RowTemp, out hv_ColTemp);
            HOperatorSet.DistancePp(hv_Row1, hv_Col1, hv_RowTemp, hv_ColTemp, out hv_Distance1);
            HOperatorSet.DistancePp(hv_Row2, hv_Col2, hv_RowTemp, hv_ColTemp, out hv_Distance2);
            if ((int)(new HTuple(hv_Distance1.TupleLess(hv_Distance2))) != 0)
            {
                hv_RegStartRowTemp = hv_Row1.Clone();
                hv_RegStartColTemp = hv_Col1.Clone();
                hv_EndRow = hv_Row2.Clone();
                hv_EndCol = hv_Col2.Clone();
            }
            else
            {
                hv_RegStartRowTemp = hv_Row2.Clone();
                hv_RegStartColTemp = hv_Col2.Clone();
                hv_EndRow = hv_Row1.Clone();
                hv_EndCol = hv_Col1.Clone();
            }
            //***以下内容为获取参考边的edges
            ho_o_RefEdges.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_RefEdges);
            ho_RectContour.Dispose();
            HOperatorSet.GenRectangle2ContourXld(out ho_RectContour, hv_InspectTRow, hv_InspectTCol,
                hv_RegPhi1, hv_RegLength1, hv_RegLength2);
            // Corner offsets of the rectangle, with half length RegLength1 along the axis and
            // RegLength2 across it. Each corner is the center row minus RCol and the center column
            // plus RRow. In axis terms this puts corners 1, 3, 5 and 7 at (-L1,-L2), (+L1,-L2),
            // (+L1,+L2) and (-L1,+L2).
            HOperatorSet.TupleCos(hv_RegPhi1, out HTuple hv_Cos);
            HOperatorSet.TupleSin(hv_RegPhi1, out HTuple hv_Sin);
            HTuple hv_RRow1 = -hv_RegLength1 * hv_Cos - hv_RegLength2 * hv_Sin;
            HTuple hv_RCol1 = -hv_RegLength1 * hv_Sin + hv_RegLength2 * hv_Cos;
            HTuple hv_RRow2 = hv_InspectTRow - hv_RCol1;
            HTuple hv_RCol2 = hv_InspectTCol + hv_RRow1;
            HTuple hv_RRow3 = hv_RegLength1 * hv_Cos - hv_RegLength2 * hv_Sin;
            HTuple hv_RCol3 = hv_RegLength1 * hv_Sin + hv_RegLength2 * hv_Cos;
            HTuple hv_RRow4 = hv_InspectTRow - hv_RCol3;
            HTuple hv_RCol4 = hv_InspectTCol + hv_RRow3;
            HTuple hv_RRow5 = hv_RegLength1 * hv_Cos + hv_RegLength2 * hv_Sin;
            HTuple hv_RCol5 = hv_RegLength1 * hv_Sin - hv_RegLength2 * hv_Cos;
            HTuple hv_RRow6 = hv_InspectTRow - hv_RCol5;
            HTuple hv_RCol6 = hv_InspectTCol + hv_RRow5;
            HTuple hv_RRow7 = -hv_RegLength1 * hv_Cos + hv_RegLength2 * hv_Sin;
            HTuple hv_RCol7 = -hv_RegLength1 * hv_Sin - hv_RegLength2 * hv_Cos;
            HTuple hv_RRow8 = hv_InspectTRow - hv_RCol7;
            HTuple hv_RCol8 = hv_InspectTCol + hv_RRow7;
            ho_SideRegions.Dispose();
            HOperatorSet.GenEmptyObj(out ho_SideRegions);
            ho_SideLine.Dispose();
            // The four lines are sides 1-3 and 5-7 along the axis, and sides 3-5 and 7-1 across
            // its ends. The axis end points computed earlier lie at the midpoints of the two cross
            // sides.
            HOperatorSet.GenRegionLine(out ho_SideLine, hv_InspectTRow - hv_RCol1,
                hv_InspectTCol + hv_RRow1, hv_InspectTRow - hv_RCol3, hv_InspectTCol + hv_RRow3);
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_SideRegions, ho_SideLine, out ExpTmpOutVar_0
                    );
                ho_SideRegions.Dispose();
                ho_SideRegions = ExpTmpOutVar_0;
            }
            ho_SideLine.Dispose();
            HOperatorSet.GenRegionLine(out ho_SideLine, hv_InspectTRow - hv_RCol3,
                hv_InspectTCol + hv_RRow3, hv_InspectTRow - hv_RCol5, hv_InspectTCol + hv_RRow5);
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_SideRegions, ho_SideLine, out ExpTmpOutVar_0
                    );
                ho_SideRegions.Dispose();
                ho_SideRegions = ExpTmpOutVar_0;
            }
            ho_SideLine.Dispose();
            HOperatorSet.GenRegionLine(out ho_SideLine, hv_InspectTRow - hv_RCol5,
                hv_InspectTCol + hv_RRow5, hv_InspectTRow - hv_RCol7, hv_InspectTCol + hv_RRow7);
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_SideRegions, ho_SideLine, out ExpTmpOutVar_0
                    );
                ho_SideRegions.Dispose();
                ho_SideRegions = ExpTmpOutVar_0;
            }
            ho_SideLine.Dispose();
            HOperatorSet.GenRegionLine(out ho_SideLine, hv_InspectTRow - hv_RCol7,
                hv_InspectTCol + hv_RRow7, hv_InspectTRow - hv_RCol1, hv_InspectTCol + hv_RRow1);
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_SideRegions, ho_SideLine, out ExpTmpOutVar_0
                    );
                ho_SideRegions.Dispose();
                ho_SideRegions = ExpTmpOutVar_0;
            }
            {
                HObject ExpTmpOutVar_0;
                // Thickens each side line into a band of radius 3.5 pixels so TestRegionPoint
                // still hits the axis end points after line rasterization. When RegLength2 is at
                // most about 3.5, a band along the axis also contains the point, and the later
                // side in loop order replaces the earlier match.
                HOperatorSet.DilationCircle(ho_SideRegions, out ExpTmpOutVar_0, 3.5);
                ho_SideRegions.Dispose();
                ho_SideRegions = ExpTmpOutVar_0;
            }
            // Number is 4 here: one object per side, in the order they were concatenated.
            HOperatorSet.CountObj(ho_SideRegions, out hv_Number);
            // This loop picks out the side that holds the start point (StartEdges) and the side that
            // holds the end point (EndEdges). A side that is never matched leaves its variable as an
            // empty object.
            for (hv_i = 1; hv_i.Continue(hv_Number, 1); hv_i = hv_i.TupleAdd(1))
            {
                ho_ResultRegion.Dispose();
                HOperatorSet.SelectObj(ho_SideRegions, out ho_ResultRegion, hv_i);
                HOperatorSet.TestRegionPoint(ho_ResultRegion, hv_RegStartRowTemp, hv_RegStartColTemp, out hv_Sel);
                if ((int)(hv_Sel) != 0)
                {
                    ho_SkeletonRegion.Dispose();
                    // The skeleton reduces the dilated band back to a one-pixel centerline before
                    // it is turned into XLD contours.
                    HOperatorSet.Skeleton(ho_ResultRegion, out ho_SkeletonRegion);
                    ho_StartCut.Dispose();
                    HOperatorSet.GenContoursSkeletonXld(ho_SkeletonRegion, out ho_StartCut, 1, "filter");
                    ho_StartEdges.Dispose();
                    // CopyObj(1, -1) copies every contour in the tuple. This keeps the result
                    // apart from StartCut, which is disposed and regenerated.
                    ho_StartEdges = ho_StartCut.CopyObj(1, -1);
                }
                HOperatorSet.TestRegionPoint(ho_ResultRegion, hv_EndRow, hv_EndCol, out hv_Sel);
                if ((int)(hv_Sel) != 0)
                {
                    ho_SkeletonRegion.Dispose();
                    HOperatorSet.Skeleton(ho_ResultRegion, out ho_SkeletonRegion);
                    ho_EndCut.Dispose();
                    HOperatorSet.GenContoursSkeletonXld(ho_SkeletonRegion, out ho_EndCut, 1, "filter");
                    ho_EndEdges.Dispose();
                    ho_EndEdges = ho_EndCut.CopyObj(1, -1);
                }
            }
            ho_o_RefEdges.Dispose();
            // If no side contained a point, both parts are empty and so is o_RefEdges. Otherwise,
            // start-side contours come before end-side contours.
            HOperatorSet.ConcatObj(ho_StartEdges, ho_EndEdges, out ho_o_RefEdges);

            //***以下内容为获取参考边的端点和起始点
            if (hv_o_RefEndRow == null)
                hv_o_RefEndRow = new HTuple();
            // o_RefEndRow was created empty, so only index Regidx-1 is set here; entries of
            // i_RefEndRow are not carried over into it.
            hv_o_RefEndRow[hv_i_Regidx - 1] = hv_EndRow;
            if (hv_o_RefEndCol == null)
                hv_o_RefEndCol = new HTuple();
            hv_o_RefEndCol[hv_i_Regidx - 1] = hv_EndCol;
            hv_o_RegStartRow = hv_RegStartRowTemp.Clone();
            hv_o_RegStartCol = hv_RegStartColTemp.Clone();

            // Only locals are disposed; o_RefEdges is returned to the caller, who owns it and must
            // dispose it.
            ho_RectContour.Dispose();
            ho_SideRegions.Dispose();
            ho_SideLine.Dispose();
            ho_ResultRegion.Dispose();
            ho_SkeletonRegion.Dispose();
            ho_StartCut.Dispose();
            ho_StartEdges.Dispose();
            ho_EndCut.Dispose();
            ho_EndEdges.Dispose();


            return;
        }

        /// <summary>
        /// Computes a similarity transform (rotation, uniform scale, translation) that maps the
        /// centers of i_RefStartReg and i_RefStopReg onto the centers of i_StartReg and i_StopReg.
        /// o_RefDirection is the angle of the line from the current start center to the current
        /// stop center. Two point pairs fully determine a similarity, so the result maps both
        /// reference centers exactly onto their targets.
        /// </summary>
        public static void affine_transformation_matrix(HObject ho_i_StartReg, HObject ho_i_StopReg, HObject ho_i_RefStartReg, HObject ho_i_RefStopReg,
            out HTuple hv_o_HomMat2D, out HTuple hv_o_RefDirection)
        {




            // Local control variables 

            HTuple hv_StartArea = null, hv_StartRow = null, hv_StartCol = null;
            HTuple hv_StopArea = null, hv_StopRow = null, hv_StopCol = null;
            HTuple hv_Rows = null, hv_Cols = null;
            HTuple hv_RefRows = null, hv_RefCols = null;

            HOperatorSet.AreaCenter(ho_i_StartReg, out hv_StartArea, out hv_StartRow, out hv_StartCol);
            HOperatorSet.AreaCenter(ho_i_StopReg, out hv_StopArea, out hv_StopRow, out hv_StopCol);
            // The direction comes from the current start and stop centers, not from the reference
            // pair.
            HOperatorSet.LineOrientation(hv_StartRow, hv_StartCol, hv_StopRow, hv_StopCol, out hv_o_RefDirection);

            // Rows and Cols hold the current centers in start-then-stop order. The reference
            // tuples below use the same order, so VectorToSimilarity pairs start with start and
            // stop with stop.
            hv_Rows = new HTuple();
            hv_Rows = hv_Rows.TupleConcat(hv_StartRow);
            hv_Rows = hv_Rows.TupleConcat(hv_StopRow);
            hv_Cols = new HTuple();
            hv_Cols = hv_Cols.TupleConcat(hv_StartCol);
            hv_Cols = hv_Cols.TupleConcat(hv_StopCol);
            // The area and center variables are reused for the reference regions once their first
            // values have been copied into Rows and Cols.
            HOperatorSet.AreaCenter(ho_i_RefStartReg, out hv_StartArea, out hv_StartRow, out hv_StartCol);
            HOperatorSet.AreaCenter(ho_i_RefStopReg, out hv_StopArea, out hv_StopRow, out hv_StopCol);
            hv_RefRows = new HTuple();
            hv_RefRows = hv_RefRows.TupleConcat(hv_StartRow);
            hv_RefRows = hv_RefRows.TupleConcat(hv_StopRow);
            hv_RefCols = new HTuple();
            hv_RefCols = hv_RefCols.TupleConcat(hv_StartCol);
            hv_RefCols = hv_RefCols.TupleConcat(hv_StopCol);
            // Reference points are the source and current points the target, so applying
            // o_HomMat2D moves reference geometry onto the current image positions.
            HOperatorSet.VectorToSimilarity(hv_RefRows, hv_RefCols,
                hv_Rows, hv_Cols, out hv_o_HomMat2D);

            return;
        }

    }
}
