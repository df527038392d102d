/*
 * Locates bond positions inside inspection regions and returns their centres, angles and outline
 * shapes, with a status code. HTV_Bond_Region_Location runs HTV_Loc_Match once per region, unpacks
 * the (row, col, angle) triplets, orders them with HTV_Arrange_Pos and draws a circle or ellipse
 * at each position. HTV_Clockwise_Sort_Points_Angles orders points by their angle around a centre,
 * starting at a chosen point. HTV_Gen_Bond_threshold segments one bond with HTV_Bond_Threshold and
 * takes its centre from a fitted inner circle or smallest rotated rectangle. Error codes share one
 * convention: negative aborts, positive is a partial failure, zero is success.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        /// <summary>
        /// Regions, per-region bond counts and per-region start angles are matched by index, so
        /// hv_i_BondNum and hv_i_AngleStart need at least as many entries as hv_i_InspectRegs has
        /// objects; model, score and angle extent are shared by all regions.
        /// </summary>
        public static void HTV_Bond_Region_Location(HObject ho_i_Image, HObject ho_i_InspectRegs,
            out HObject ho_o_BondContours, HTuple hv_i_BondNum,
            HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_Score, HTuple hv_i_AngleStart,
            HTuple hv_i_AngleExt, HTuple hv_i_BondSize, out HTuple hv_o_BondLocFlags, out HTuple hv_o_BondRows,
            out HTuple hv_o_BondCols, out HTuple hv_o_BondAngles, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_BondRegion, ho_BondCircle;

            // Local control variables 

            HTuple hv_num = null, hv_Index = null, hv_BondNum = new HTuple();
            HTuple hv_LocPara = new HTuple(), hv_Scores = new HTuple();
            HTuple hv_ErrorCode = new HTuple();
            HTuple hv_ErrorStr = new HTuple(), hv_Flag = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Col = new HTuple(), hv_Angle = new HTuple();
            HTuple hv_Indices = new HTuple(), hv_RowsTemp = new HTuple();
            HTuple hv_ColsTemp = new HTuple(), hv_AnglesTemp = new HTuple();
            HTuple hv_Rows = new HTuple(), hv_Cols = new HTuple();
            HTuple hv_Index2 = new HTuple();
            HTuple hv_FirstFailIdx = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContours);
            HOperatorSet.GenEmptyObj(out ho_BondRegion);
            HOperatorSet.GenEmptyObj(out ho_BondCircle);
            try
            {
                // The output starts empty; shapes are added only in the drawing loop after every
                // region has been matched.
                ho_o_BondContours.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_BondContours);

                // Every return path below overwrites this -2, so it is only seen if HTV_Loc_Match
                // or a later call throws.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                hv_o_BondRows = new HTuple();
                hv_o_BondCols = new HTuple();
                hv_o_BondAngles = new HTuple();
                hv_o_BondLocFlags = new HTuple();
                HTuple hv_RowAll = new HTuple(); HTuple hv_ColAll = new HTuple();
                HTuple hv_AngleAll = new HTuple();

                HOperatorSet.CountObj(ho_i_InspectRegs, out hv_num);
                HTuple end_val12 = hv_num - 1;
                HTuple step_val12 = 1;
                // hv_Index is 0-based for tuple selection, while SelectObj takes 1-based object
                // indices, hence the +1.
                for (hv_Index = 0; hv_Index.Continue(end_val12, step_val12); hv_Index = hv_Index.TupleAdd(step_val12))
                {
                    ho_BondRegion.Dispose();
                    HOperatorSet.SelectObj(ho_i_InspectRegs, out ho_BondRegion, hv_Index + 1);
                    hv_BondNum = hv_i_BondNum.TupleSelect(hv_Index);
                    HTV_Loc_Match(ho_i_Image, ho_BondRegion, hv_i_ModelType, hv_i_ModelID, hv_i_Score,
                        hv_i_AngleStart.TupleSelect(hv_Index), hv_i_AngleExt, hv_BondNum, out hv_LocPara,
                        out hv_Scores, out hv_ErrorCode, out hv_ErrorStr);
                    // A negative code from the matcher stops the whole call with -1; rows, cols,
                    // angles and flags from earlier regions stay in the outputs, and the contour
                    // output stays empty.
                    if ((int)(new HTuple(hv_ErrorCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = hv_ErrorStr.Clone();
                        ho_BondRegion.Dispose();
                        ho_BondCircle.Dispose();

                        return;
                    }
                    // Every -2 entry is removed from the result, which leaves only the flat (row,
                    // col, angle) triplets.
                    HOperatorSet.TupleFind(hv_LocPara, -2, out hv_Flag);
                    HOperatorSet.TupleRemove(hv_LocPara, hv_Flag, out hv_LocPara);
                    // Number of triplets minus one, computed before the branch so both branches
                    // use it; for example 9 values after removal give 9/3-1 = 2, so indices 0, 1
                    // and 2 are read.
                    HTuple end_val33 = (new HTuple(hv_LocPara.TupleLength()) / 3) - 1;
                    HTuple step_val33 = 1;
                    // A positive code marks the region as failed with flag 1, but whatever
                    // positions remain are still unpacked and added, the same as in the success
                    // branch.
                    if ((int)(new HTuple(hv_ErrorCode.TupleGreater(0))) != 0)
                    {
                        hv_o_BondLocFlags = hv_o_BondLocFlags.TupleConcat(1);
                        hv_Row = new HTuple();
                        hv_Col = new HTuple();
                        hv_Angle = new HTuple();
                        for (hv_Indices = 0; hv_Indices.Continue(end_val33, step_val33); hv_Indices = hv_Indices.TupleAdd(step_val33))
                        {
                            // Triplet i sits at offsets 3i, 3i+1 and 3i+2.
                            hv_RowsTemp = hv_LocPara.TupleSelect(hv_Indices * 3);
                            hv_ColsTemp = hv_LocPara.TupleSelect(hv_Indices * 3 + 1);
                            hv_AnglesTemp = hv_LocPara.TupleSelect(hv_Indices * 3 + 2);

                            hv_Row = hv_Row.TupleConcat(hv_RowsTemp);
                            hv_Col = hv_Col.TupleConcat(hv_ColsTemp);
                            hv_Angle = hv_Angle.TupleConcat(hv_AnglesTemp);


                        }

                        // HTV_Arrange_Pos gives the rows and columns in the match order, so the
                        // angles appended below stay paired with them.
                        HTV_Arrange_Pos(hv_i_ModelID, hv_i_ModelType, hv_Row, hv_Col, hv_Angle,
                            out hv_Rows, out hv_Cols);
                        // Results of all regions are concatenated flat, so one flag per region
                        // does not line up index for index with the positions when a region holds
                        // several bonds.
                        hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_Rows);
                        hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_Cols);
                        hv_o_BondAngles = hv_o_BondAngles.TupleConcat(hv_Angle);
                    }
                    else
                    {
                        // A zero code from the matcher records this region as located, with flag
                        // 0.
                        hv_o_BondLocFlags = hv_o_BondLocFlags.TupleConcat(0);
                        hv_Row = new HTuple();
                        hv_Col = new HTuple();
                        hv_Angle = new HTuple();
                        for (hv_Indices = 0; hv_Indices.Continue(end_val33, step_val33); hv_Indices = hv_Indices.TupleAdd(step_val33))
                        {
                            hv_RowsTemp = hv_LocPara.TupleSelect(hv_Indices * 3);
                            hv_ColsTemp = hv_LocPara.TupleSelect(hv_Indices * 3 + 1);
                            hv_AnglesTemp = hv_LocPara.TupleSelect(hv_Indices * 3 + 2);

                            hv_Row = hv_Row.TupleConcat(hv_RowsTemp);
                            hv_Col = hv_Col.TupleConcat(hv_ColsTemp);
                            hv_Angle = hv_Angle.TupleConcat(hv_AnglesTemp);



                        }

                        // Same unpacking and ordering as the failure branch; only the flag
                        // differs.
                        HTV_Arrange_Pos(hv_i_ModelID, hv_i_ModelType, hv_Row, hv_Col, hv_Angle, out hv_Rows, out hv_Cols);
                        hv_o_BondRows = hv_o_BondRows.TupleConcat(hv_Rows);
                        hv_o_BondCols = hv_o_BondCols.TupleConcat(hv_Cols);
                        hv_o_BondAngles = hv_o_BondAngles.TupleConcat(hv_Angle);
                    }
                }
                hv_Index2 = 0;
                // One shape is drawn for each concatenated position, across all regions.
                HTuple end_val65 = new HTuple(hv_o_BondRows.TupleLength()) - 1;
                HTuple step_val65 = 1;
                for (hv_Index2 = 0; hv_Index2.Continue(end_val65, step_val65); hv_Index2 = hv_Index2.TupleAdd(step_val65))
                {
                    // A single bond size is taken as a circle radius, and the angle is ignored.
                    if ((int)(new HTuple((new HTuple(hv_i_BondSize.TupleLength())).TupleEqual(1))) != 0)
                    {
                        ho_BondCircle.Dispose();
                        HOperatorSet.GenCircle(out ho_BondCircle, hv_o_BondRows.TupleSelect(hv_Index2),
                            hv_o_BondCols.TupleSelect(hv_Index2), hv_i_BondSize);
                    }
                    else
                    {
                        // Two sizes give an ellipse rotated by the bond's angle, with BondSize[0]
                        // and BondSize[1] as its two radii.
                        ho_BondCircle.Dispose();
                        HOperatorSet.GenEllipse(out ho_BondCircle, hv_o_BondRows.TupleSelect(hv_Index2),
                            hv_o_BondCols.TupleSelect(hv_Index2), hv_o_BondAngles.TupleSelect(hv_Index2),
                            hv_i_BondSize.TupleSelect(0), hv_i_BondSize.TupleSelect(1));
                    }
                    // ConcatObj builds a new object, so the old tuple is disposed before the
                    // reference is replaced.
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_o_BondContours, ho_BondCircle, out ExpTmpOutVar_0);
                    ho_o_BondContours.Dispose();
                    ho_o_BondContours = ExpTmpOutVar_0;
                }
                // TupleFindFirst returns -1 when no flag is 1; for flags [0,1,0] it returns 1, so
                // the result is code 1 while all positions and shapes stay in the outputs.
                HOperatorSet.TupleFindFirst(hv_o_BondLocFlags, 1, out hv_FirstFailIdx);
                if ((int)(new HTuple(hv_FirstFailIdx.TupleGreaterEqual(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Fail to Locate one or more bond";
                    ho_BondRegion.Dispose();
                    ho_BondCircle.Dispose();

                    return;
                }
                // Reached only when every region was matched with code zero.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location success";
                ho_BondRegion.Dispose();
                ho_BondCircle.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Only the local objects are released before the exception is passed on unchanged.
                ho_BondRegion.Dispose();
                ho_BondCircle.Dispose();
                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Orders points by their polar angle around a centre, beginning at the point with index
        /// hv_i_StartIndex. The sort index is returned along with the reordered rows, cols and
        /// angles, so callers can apply the same order to other tuples.
        /// </summary>
        public static void HTV_Clockwise_Sort_Points_Angles(HTuple hv_i_RefCoreRow,
            HTuple hv_i_RefCoreCol, HTuple hv_i_Rows, HTuple hv_i_Cols, HTuple hv_i_Angles,
            HTuple hv_i_StartIndex, HTuple hv_i_ClockwiseFlag, out HTuple hv_o_Rows, out HTuple hv_o_Cols,
            out HTuple hv_o_Angles, out HTuple hv_o_SortIndex)
        {




            // Local control variables 


            HTuple hv_AverRow = new HTuple(), hv_AverCol = new HTuple();
            HTuple hv_Idx = new HTuple(), hv_StartRow = new HTuple();
            HTuple hv_StartCol = new HTuple(), hv_StartAngle = new HTuple();
            HTuple hv_Angle1 = new HTuple(), hv_Angle = new HTuple();
            HTuple hv_Distance = new HTuple(), hv_Radians = new HTuple();
            HTuple hv_Distances = new HTuple();
            // Initialize local and output iconic variables 
            hv_o_Rows = new HTuple();
            hv_o_Cols = new HTuple();
            hv_o_Angles = new HTuple();
            hv_o_SortIndex = new HTuple();
            // The mean of all input points is the default centre, and it is always the centre used
            // to measure the start direction.
            hv_AverRow = 0;
            hv_AverCol = 0;
            for (hv_Idx = 0; (int)hv_Idx <= (int)((new HTuple(hv_i_Rows.TupleLength())) - 1); hv_Idx = (int)hv_Idx + 1)
            {
                hv_AverRow = hv_AverRow + hv_i_Rows.TupleSelect(hv_Idx);
                hv_AverCol = hv_AverCol + hv_i_Cols.TupleSelect(hv_Idx);
            }
            hv_AverRow = hv_AverRow / (new HTuple(hv_i_Rows.TupleLength()));
            hv_AverCol = hv_AverCol / (new HTuple(hv_i_Rows.TupleLength()));
            hv_StartRow = hv_i_Rows.TupleSelect(hv_i_StartIndex);
            hv_StartCol = hv_i_Cols.TupleSelect(hv_i_StartIndex);
            // AngleLx gives the direction from the centre to the start point in radians, in the
            // range -pi to pi, measured against the horizontal axis.
            HOperatorSet.AngleLx(hv_AverRow, hv_AverCol, hv_StartRow, hv_StartCol, out hv_StartAngle);
            // The 0.01 degree offset places the start point just past the reference angle, so it
            // sorts first: with the clockwise flag its own value becomes -180+0.01 = -179.99, the
            // smallest possible value.
            if ((int)(new HTuple(hv_i_ClockwiseFlag.TupleEqual(1))) != 0)
            {
                //Clockwise
                hv_StartAngle = hv_StartAngle.TupleDeg() - 0.01;
            }
            else
            {
                //Anti_clockwise
                hv_StartAngle = hv_StartAngle.TupleDeg() + 0.01;
            }

            hv_Angle1 = new HTuple();
            hv_Angle = new HTuple();

            hv_Distances = new HTuple();

            // When both reference values are 0, the mean centre is kept; otherwise the given core
            // replaces it for the per-point angles, while the start angle above stays based on the
            // mean.
            if (
                (int)((new HTuple(hv_i_RefCoreRow.TupleEqual(0))).TupleAnd(new HTuple(hv_i_RefCoreCol.TupleEqual(0)))) != 0
                )
            {

            }
            else
            {
                hv_AverRow = hv_i_RefCoreRow.Clone();
                hv_AverCol = hv_i_RefCoreCol.Clone();
            }
            for (hv_Idx = 0; (int)hv_Idx <= (int)((new HTuple(hv_i_Rows.TupleLength())) - 1); hv_Idx = (int)hv_Idx + 1)
            {

                // Each point's direction is measured from the chosen centre; the distances are
                // gathered alongside it.
                HOperatorSet.AngleLx(hv_AverRow, hv_AverCol, hv_i_Rows.TupleSelect(hv_Idx), hv_i_Cols.TupleSelect(
                    hv_Idx), out hv_Radians);
                HOperatorSet.DistancePp(hv_AverRow, hv_AverCol, hv_i_Rows.TupleSelect(hv_Idx),
                    hv_i_Cols.TupleSelect(hv_Idx), out hv_Distance);
                // -180 and +180 degrees are the same direction, so both are set to +180 to give
                // one key.
                if ((int)((new HTuple(hv_Radians.TupleEqual((new HTuple(180)).TupleRad()))).TupleOr(
                    new HTuple(hv_Radians.TupleEqual((new HTuple(-180)).TupleRad())))) != 0)
                {
                    hv_Radians = (new HTuple(180)).TupleRad();
                }
                // Angles above the reference map to -180 plus their offset, and angles at or below
                // it wrap to 180 minus their deficit. For example, a reference of 29.99 gives the
                // start point at 30 the key -179.99, 90 the key -119.99 and 0 the key 150.01.
                if ((int)(new HTuple(hv_Radians.TupleDeg().TupleGreater(hv_StartAngle))) != 0)
                {
                    if (hv_Angle1 == null)
                        hv_Angle1 = new HTuple();
                    hv_Angle1[hv_Idx] = (new HTuple(-180)) + (hv_Radians.TupleDeg() - hv_StartAngle);
                }
                else
                {
                    if (hv_Angle1 == null)
                        hv_Angle1 = new HTuple();
                    hv_Angle1[hv_Idx] = 180 + (hv_Radians.TupleDeg() - hv_StartAngle);
                }
                if (hv_Distances == null)
                    hv_Distances = new HTuple();
                hv_Distances[hv_Idx] = hv_Distance;
            }
            if ((int)(new HTuple(hv_i_ClockwiseFlag.TupleEqual(1))) != 0)
            {
                // An ascending sort walks from the start point through increasing angle, wrapping
                // once.
                HOperatorSet.TupleSortIndex(hv_Angle1, out hv_o_SortIndex);
                hv_o_Rows = hv_i_Rows.TupleSelect(hv_o_SortIndex);
                hv_o_Cols = hv_i_Cols.TupleSelect(hv_o_SortIndex);
                hv_o_Angles = hv_i_Angles.TupleSelect(hv_o_SortIndex);
            }
            else
            {
                // In the anti-clockwise case the start point gets 180-0.01 = 179.99, the largest
                // key, so reversing the ascending order puts it first and walks the angles
                // downward.
                HOperatorSet.TupleSortIndex(hv_Angle1, out hv_o_SortIndex);
                HOperatorSet.TupleInverse(hv_o_SortIndex, out hv_o_SortIndex);
                hv_o_Rows = hv_i_Rows.TupleSelect(hv_o_SortIndex);
                hv_o_Cols = hv_i_Cols.TupleSelect(hv_o_SortIndex);
                hv_o_Angles = hv_i_Angles.TupleSelect(hv_o_SortIndex);


            }
            return;
        }

        /// <summary>
        /// Segments one bond in the selected image by grey threshold and returns its centre. The
        /// contour output holds the thresholded region itself, not the fitted circle or rectangle.
        /// </summary>
        public static void HTV_Gen_Bond_threshold(HObject ho_i_Imgs, HObject ho_i_InspectReg,
            out HObject ho_o_BondContour, HTuple hv_i_ImgIdx, HTuple hv_i_BallSize,
            HTuple hv_i_ThreshGray, HTuple hv_i_ClosingSize, out HTuple hv_o_BondRow, out HTuple hv_o_BondCol,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_EmptyRegion, ho_CheckImage, ho_BondRegion;
            HObject ho_RegionErosion, ho_RegularionDil, ho_BondReg;
            HObject ho_ShapeBondTmp = null, ho_BondRect = null;

            // Local control variables 

            HTuple hv_num = new HTuple(), hv_RegNum = new HTuple();
            HTuple hv_ErrorCode = new HTuple(), hv_ErrorStr = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_Phi = new HTuple(), hv_Length1 = new HTuple();
            HTuple hv_Length2 = new HTuple();
            HTuple hv_BondRow = new HTuple(), hv_BondCol = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_CheckImage);
            HOperatorSet.GenEmptyObj(out ho_BondRegion);
            HOperatorSet.GenEmptyObj(out ho_RegionErosion);
            HOperatorSet.GenEmptyObj(out ho_RegularionDil);
            HOperatorSet.GenEmptyObj(out ho_BondReg);
            HOperatorSet.GenEmptyObj(out ho_ShapeBondTmp);
            HOperatorSet.GenEmptyObj(out ho_BondRect);
            try
            {
                //检查输入检查域
                //检查了检查域是否为空
                ho_EmptyRegion.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_EmptyRegion);
                ho_o_BondContour.Dispose();
                // The output contour starts as a copy of an empty region, so every early return
                // hands back an empty region and empty coordinates.
                ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);

                hv_o_BondRow = new HTuple();
                hv_o_BondCol = new HTuple();

                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                HOperatorSet.CountObj(ho_i_Imgs, out hv_num);

                // An empty image set and a region set with no objects are each rejected with -1
                // before any processing.
                if ((int)(new HTuple(hv_num.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_EmptyRegion.Dispose();
                    ho_CheckImage.Dispose();
                    ho_BondRegion.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_RegularionDil.Dispose();
                    ho_BondReg.Dispose();
                    ho_ShapeBondTmp.Dispose();
                    ho_BondRect.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_RegNum);
                if ((int)(new HTuple(hv_RegNum.TupleLess(1))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Bond inspect region empty";
                    ho_EmptyRegion.Dispose();
                    ho_CheckImage.Dispose();
                    ho_BondRegion.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_RegularionDil.Dispose();
                    ho_BondReg.Dispose();
                    ho_ShapeBondTmp.Dispose();
                    ho_BondRect.Dispose();

                    return;
                }
                // Ball size needs at least one entry, and a negative first entry is rejected; a
                // zero first entry passes this test.
                if ((int)((new HTuple(hv_i_BallSize.TupleLength())).TupleLess(1).TupleOr(
                    new HTuple(hv_i_BallSize.TupleSelect(0).TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_BallSize must greater than 0";
                    ho_EmptyRegion.Dispose();
                    ho_CheckImage.Dispose();
                    ho_BondRegion.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_RegularionDil.Dispose();
                    ho_BondReg.Dispose();
                    ho_ShapeBondTmp.Dispose();
                    ho_BondRect.Dispose();

                    return;
                }
                ho_CheckImage.Dispose();
                // hv_i_ImgIdx is passed directly to SelectObj and is therefore a 1-based object
                // index.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_CheckImage, hv_i_ImgIdx);
                ho_BondRegion.Dispose();
                HTV_Bond_Threshold(ho_CheckImage, ho_i_InspectReg, out ho_BondRegion, hv_i_ThreshGray,
                    hv_i_ClosingSize, out hv_ErrorCode, out hv_ErrorStr);
                // A negative threshold result is passed on as -1 with the callee's message.
                if ((int)(new HTuple(hv_ErrorCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_ErrorStr.Clone();
                    ho_EmptyRegion.Dispose();
                    ho_CheckImage.Dispose();
                    ho_BondRegion.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_RegularionDil.Dispose();
                    ho_BondReg.Dispose();
                    ho_ShapeBondTmp.Dispose();
                    ho_BondRect.Dispose();

                    return;
                }
                ho_ShapeBondTmp.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_ShapeBondTmp);

                // A single ball size value means a round bond, and any longer size tuple takes the
                // rectangle branch.
                if ((int)((new HTuple(hv_i_BallSize.TupleLength())).TupleEqual(1)) != 0)
                {
                    //如果球的大小定义只有一位数，即球的形状为圆
                    ho_RegularionDil.Dispose();
                    // The region is dilated by 3.5 before InnerCircle, and the centre of the
                    // largest inscribed circle becomes the bond position; the third InnerCircle
                    // output is the radius despite its name.
                    HOperatorSet.DilationCircle(ho_BondRegion, out ho_RegularionDil, 3.5);
                    HOperatorSet.InnerCircle(ho_RegularionDil, out hv_Row, out hv_Column, out hv_Phi);
                    ho_BondReg.Dispose();
                    HOperatorSet.GenCircle(out ho_BondReg, hv_Row, hv_Column, hv_Phi);

                    hv_BondRow = hv_Row.Clone();
                    hv_BondCol = hv_Column.Clone();
                }
                else
                {
                    //其他情况是椭圆
                    ho_RegionErosion.Dispose();
                    // The region is eroded by 1.5 before fitting, and the centre of the smallest
                    // enclosing rotated rectangle becomes the bond position.
                    HOperatorSet.ErosionCircle(ho_BondRegion, out ho_RegionErosion, 1.5);
                    HOperatorSet.SmallestRectangle2(ho_RegionErosion, out hv_Row, out hv_Column, out hv_Phi, out hv_Length1, out hv_Length2);
                    ho_BondRect.Dispose();
                    HOperatorSet.GenRectangle2(out ho_BondRect, hv_Row, hv_Column, hv_Phi,
                        hv_Length1, hv_Length2);

                    hv_BondRow = hv_Row.Clone();
                    hv_BondCol = hv_Column.Clone();
                }
                // A positive threshold code leaves the contour empty and the row and col outputs
                // empty, even though a centre was computed above.
                if ((int)(new HTuple(hv_ErrorCode.TupleGreater(0))) != 0)
                {
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_ShapeBondTmp.CopyObj(1, -1);
                }
                else if ((int)(new HTuple(hv_ErrorCode.TupleEqual(0))) != 0)
                {
                    // Only a zero threshold code publishes the centre and the thresholded region.
                    hv_o_BondRow = hv_BondRow.Clone();
                    hv_o_BondCol = hv_BondCol.Clone();
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_BondRegion.CopyObj(1, -1);
                }
                // The final code is 0 for both the zero and the positive threshold result; callers
                // can tell them apart only by the empty outputs.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location is successful";
                ho_EmptyRegion.Dispose();
                ho_CheckImage.Dispose();
                ho_BondRegion.Dispose();
                ho_RegionErosion.Dispose();
                ho_RegularionDil.Dispose();
                ho_BondReg.Dispose();
                ho_ShapeBondTmp.Dispose();
                ho_BondRect.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // All local objects are released before the HALCON exception is passed on
                // unchanged.
                ho_EmptyRegion.Dispose();
                ho_CheckImage.Dispose();
                ho_BondRegion.Dispose();
                ho_RegionErosion.Dispose();
                ho_RegularionDil.Dispose();
                ho_BondReg.Dispose();
                ho_ShapeBondTmp.Dispose();
                ho_BondRect.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
