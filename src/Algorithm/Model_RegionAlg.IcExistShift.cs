/*
 * Checks an IC in an inspection image in three independent ways: whether a gray-value blob of
 * suitable area lies in the dilated inspection region, whether a model matches in a 180° rotated
 * view of that region, and whether the region's rotated rectangle has drifted from a reference
 * pose. Each static method reports through an error code and a message: -1 for bad input or a
 * failed helper step, and 0 or 1 for the two inspection outcomes. The first two methods call
 * HTV_region_dilation, and the second also calls HTV_Loc_Match. Both of those methods dispose
 * every iconic temporary before each return.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Presence test: thresholds the image inside the dilated inspection region, smooths the
        /// blobs by an opening and then a closing, and sets code 0 if any connected blob has an
        /// area within the size limits, or 1 if none does.
        /// </summary>
        public static void HTV_Ic_Exist(HObject ho_i_Image, HObject ho_i_InspectReg, 
      HTuple hv_i_DilationSize, HTuple hv_i_ThreshGray, HTuple hv_i_LightOrDark, 
      HTuple hv_i_ClosingSize, HTuple hv_i_IcSizeTh, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_ReducedRegion, ho_ImageReduced, ho_Region1 = null;
            HObject ho_RegionOpening, ho_RegionClosing, ho_ConnectedRegions;
            HObject ho_SelectedRegions = null;

            // Local control variables 
            HTuple hv_count = null, hv_bo = null;
            HTuple hv_count_th = new HTuple(), hv_count_B = new HTuple();
            HTuple hv_area = null, hv_row = null, hv_column = null, hv_count_Ic = null;
            HTuple hv_DilationCode = null, hv_DilationStr = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ReducedRegion);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Region1);
            HOperatorSet.GenEmptyObj(out ho_RegionOpening);
            HOperatorSet.GenEmptyObj(out ho_RegionClosing);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
            HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
            // -2 is only the starting value; every path below overwrites it.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //常规防呆
            HOperatorSet.CountObj(ho_i_Image, out hv_count);
            if ((int)(new HTuple(hv_count.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is null";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            // An empty gray threshold tuple is rejected here because the bounds below are built
            // from its length.
            if ((int)(new HTuple(new HTuple(hv_i_ThreshGray.TupleLength()).TupleLess(
                1))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "paras illegal";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            // hv_count is reused here for the number of inspect regions, so it no longer holds the
            // image count.
            HOperatorSet.CountObj(ho_i_InspectReg, out hv_count);
            if ((int)(new HTuple(hv_count.TupleLess(1))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Epoxy inspect region empty";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            //常规防呆
            HOperatorSet.TupleIsString(hv_i_LightOrDark, out hv_bo);
            if ((int)(new HTuple(hv_bo.TupleEqual("false"))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_LightOrDark must be a string";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            // The same radius is used for both the opening and the closing below, so it must be at
            // least 1 pixel.
            if ((int)((new HTuple(new HTuple(hv_i_ClosingSize.TupleLength()).TupleLess(
                1))).TupleOr(new HTuple(hv_i_ClosingSize.TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_OpeningSize must greater than 0";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            // Only the first element is checked here; it becomes the minimum blob area, and an
            // optional second element becomes the maximum.
            if ((int)((new HTuple(new HTuple(hv_i_IcSizeTh.TupleLength()).TupleLess(
                1))).TupleOr(new HTuple(hv_i_IcSizeTh.TupleSelect(0).TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_EpoxySizeTh must be one integer greater than 0 at least";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            //常规防呆END
            hv_count_th = new HTuple(hv_i_ThreshGray.TupleLength());
            if ((int)(new HTuple(hv_count_th.TupleEqual(1))) != 0)
            {
                if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("light"))) != 0)
                {
                    hv_count_B = hv_i_ThreshGray.Clone();
                    hv_count = 255;
                }
                else
                {
                    hv_count_B = 0;
                    hv_count = hv_i_ThreshGray.Clone();
                }
            }
            else if ((int)(new HTuple(hv_count_th.TupleEqual(2))) != 0)
            {
                hv_count_B = hv_i_ThreshGray[0];
                hv_count = hv_i_ThreshGray[1];
            }
            // hv_area and hv_row serve as the minimum and maximum area for SelectShape, despite
            // their names.
            hv_area = hv_i_IcSizeTh[0];
            if ((int)(new HTuple(new HTuple(hv_i_IcSizeTh.TupleLength()).TupleGreater(
                1))) != 0)
            {
                hv_row = hv_i_IcSizeTh[1];
            }
            else
            {
                // GetImageSize returns width then height, so the product is the image's pixel
                // count, which acts as an open upper limit. For example, a 2048×1536 image gives a
                // maximum of 3145728.
                HOperatorSet.GetImageSize(ho_i_Image, out hv_column, out hv_row);
                hv_row = hv_column * hv_row;
            }
            ho_ReducedRegion.Dispose();
            // The threshold is applied inside the dilated region rather than the raw inspection
            // region, so a slightly displaced IC still falls within the search area.
            HTV_region_dilation(ho_i_InspectReg, out ho_ReducedRegion, hv_i_DilationSize,
                out hv_DilationCode, out hv_DilationStr);
            if ((int)(new HTuple(hv_DilationCode.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = hv_DilationStr.Clone();
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }
            ho_ImageReduced.Dispose();
            HOperatorSet.ReduceDomain(ho_i_Image, ho_ReducedRegion, out ho_ImageReduced
                );
            ho_Region1.Dispose();
            // Pixels whose gray value lies between hv_count_B and hv_count, inclusive, form a
            // single region.
            HOperatorSet.Threshold(ho_ImageReduced, out ho_Region1, hv_count_B, hv_count);
            ho_RegionOpening.Dispose();
            // The opening removes specks narrower than the circle, and the closing that follows
            // fills small gaps, so fragments do not count as separate blobs.
            HOperatorSet.OpeningCircle(ho_Region1, out ho_RegionOpening, hv_i_ClosingSize);
            ho_RegionClosing.Dispose();
            HOperatorSet.ClosingCircle(ho_RegionOpening, out ho_RegionClosing, hv_i_ClosingSize);
            ho_ConnectedRegions.Dispose();
            HOperatorSet.Connection(ho_RegionClosing, out ho_ConnectedRegions);
            ho_SelectedRegions.Dispose();
            // Both area limits are inclusive. A blob counts as the IC only if its pixel area lies
            // between the minimum and the maximum.
            HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SelectedRegions,
                "area", "and", hv_area, hv_row);

            HOperatorSet.CountObj(ho_SelectedRegions, out hv_count_Ic);
            // Any non-zero number of qualifying blobs means the IC is present.
            if ((int)(hv_count_Ic) != 0)
            {
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "ic exist";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_Region1.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();

                return;
            }

            hv_o_ErrCode = 1;
            hv_o_ErrStr = "ic does not exist!";
            ho_ReducedRegion.Dispose();
            ho_ImageReduced.Dispose();
            ho_Region1.Dispose();
            ho_RegionOpening.Dispose();
            ho_RegionClosing.Dispose();
            ho_ConnectedRegions.Dispose();
            ho_SelectedRegions.Dispose();

            return;
        }

        /// <summary>
        /// Reversal test: turns the dilated inspection region of the image by 180° about the
        /// region's centre, then runs HTV_Loc_Match inside the dilated match region. Code 0 with a
        /// pose in hv_o_LocPara means the model was found in the turned view, and 1 means the match
        /// found nothing.
        /// </summary>
        public static void HTV_Ic_Error(HObject ho_i_Image, HObject ho_i_InspectReg,
    HObject ho_i_MatchReg, HTuple hv_i_HomMatMod2Img, HTuple hv_i_DilationSize,
    HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_Score, HTuple hv_i_AngleStart,
    HTuple hv_i_AngleExt, HTuple hv_i_MatchNum, out HTuple hv_o_LocPara, out HTuple hv_o_ErrCode,
    out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_ReducedRegion, ho_ImageReduced, ho_ImageAffineTrans;
            HObject ho_ReducedMatchReg = null;

            // Local control variables 
            HTuple hv_Row = null, hv_Column = null, hv_HomMat2dIdentity = null;
            HTuple hv_HomMat2dRotate = null, hv_DilationCode = null, hv_Area = null;
            HTuple hv_MatchErrCode = null, hv_score_out = null, hv_errCode_Str = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ReducedRegion);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_ImageAffineTrans);
            HOperatorSet.GenEmptyObj(out ho_ReducedMatchReg);
            try
            {
                //Initialize output parameter
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                hv_o_LocPara = new HTuple();
                // AreaCenter returns area, row and column in that order. So hv_Row receives the
                // area, hv_Column the centre row and hv_Area the centre column, which makes the
                // rotation below pivot on the region's centre.
                HOperatorSet.AreaCenter(ho_i_InspectReg, out hv_Row, out hv_Column, out hv_Area);
                //First,let search window to upside down
                HOperatorSet.HomMat2dIdentity(out hv_HomMat2dIdentity);
                // HomMat2dRotate takes the pivot as row then column, matching the values received
                // above.
                HOperatorSet.HomMat2dRotate(hv_HomMat2dIdentity, new HTuple(180).TupleRad(),
                    hv_Column, hv_Area, out hv_HomMat2dRotate);
                ho_ReducedRegion.Dispose();
                HTV_region_dilation(ho_i_InspectReg, out ho_ReducedRegion, hv_i_DilationSize,
                    out hv_DilationCode, out hv_errCode_Str);
                if ((int)(new HTuple(hv_DilationCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "fail to dilation ic inspect region dilation";
                    ho_ReducedRegion.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ImageAffineTrans.Dispose();
                    ho_ReducedMatchReg.Dispose();

                    return;
                }
                ho_ImageReduced.Dispose();
                // Reducing the domain first means only the dilated inspection area carries image
                // data into the rotated image.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_ReducedRegion, out ho_ImageReduced );
                ho_ImageAffineTrans.Dispose();
                // "false" keeps the output image the same size as the input, and "constant"
                // selects the interpolation. Pixels outside the rotated domain do not take part in
                // the later match.
                HOperatorSet.AffineTransImage(ho_ImageReduced, out ho_ImageAffineTrans,
                    hv_HomMat2dRotate, "constant", "false");
                ho_ReducedMatchReg.Dispose();
                // The match region uses the same dilation size but is not rotated, so it must
                // describe where the model is expected to appear in the turned image.
                HTV_region_dilation(ho_i_MatchReg, out ho_ReducedMatchReg, hv_i_DilationSize,
                    out hv_DilationCode, out hv_errCode_Str);
                if ((int)(new HTuple(hv_DilationCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "fail to dilation ic match region dilation";
                    ho_ReducedRegion.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ImageAffineTrans.Dispose();
                    ho_ReducedMatchReg.Dispose();

                    return;
                }
                // The returned pose is in the coordinates of the rotated image; nothing here maps
                // it back to the original orientation.
                HTV_Loc_Match(ho_ImageAffineTrans, ho_ReducedMatchReg, hv_i_ModelType,
                    hv_i_ModelID, hv_i_Score, hv_i_AngleStart, hv_i_AngleExt, hv_i_MatchNum,
                    out hv_o_LocPara, out hv_score_out, out hv_MatchErrCode, out hv_errCode_Str);
                if ((int)(new HTuple(hv_MatchErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_errCode_Str.Clone();
                    ho_ReducedRegion.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ImageAffineTrans.Dispose();
                    ho_ReducedMatchReg.Dispose();

                    return;
                }
                // A positive code from HTV_Loc_Match means no match was found; this is reported as
                // inspection outcome 1 rather than as an error.
                if ((int)(new HTuple(hv_MatchErrCode.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "fail to reverse locate Ic !";
                    ho_ReducedRegion.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ImageAffineTrans.Dispose();
                    ho_ReducedMatchReg.Dispose();

                    return;
                }
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "succeed to reverse locate Ic";
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_ImageAffineTrans.Dispose();
                ho_ReducedMatchReg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_ReducedRegion.Dispose();
                ho_ImageReduced.Dispose();
                ho_ImageAffineTrans.Dispose();
                ho_ReducedMatchReg.Dispose();
                // Iconic objects are released before the HALCON exception is passed on to the
                // caller unchanged.
                throw HDevExpDefaultException;
            }
        }
        /// <summary>
        /// Shift test: compares the centre and angle of the smallest rotated rectangle around the
        /// IC region with the reference pose [row, col, phi]. It returns the absolute differences
        /// and two flags, the first for position and the second for angle, and sets code 1 if
        /// either flag is set.
        /// </summary>
        public static void HTV_Ic_Shift_Inspect(HObject ho_i_IcInspectReg, HTuple hv_i_RefLocPara,
    HTuple hv_i_RowDiffTh, HTuple hv_i_ColDiffTh, HTuple hv_i_AngleDiffTh, out HTuple hv_o_DiffPara,
    out HTuple hv_o_IcShiftFlag, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local control variables 
            HTuple hv_Length1 = null, hv_Length2 = null, hv_ansD_temp = null;
            HTuple hv_Row1 = null, hv_Col1 = null, hv_Phi1 = null, hv_Row0 = null;
            HTuple hv_Col0 = null, hv_Phi0 = null, hv_DiffRow = null;
            HTuple hv_DiffCol = null, hv_DiffAngle = null;
            HTuple hv_Index = null;
            // Initialize local and output iconic variables 
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //Initialize output parameter
            hv_o_DiffPara = new HTuple();
            hv_o_IcShiftFlag = new HTuple();
            // The validation checks are chained with else-if, so the first failing threshold sets
            // -1 and no measurement is made. The method still reaches the single return at the
            // end.
            if ((int)((new HTuple(new HTuple(hv_i_RowDiffTh.TupleLength()).TupleEqual(
                0))).TupleOr(new HTuple(hv_i_RowDiffTh.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_RowDiffTh is illegal";
            }
            else if ((int)((new HTuple(new HTuple(hv_i_ColDiffTh.TupleLength()).TupleEqual(
                0))).TupleOr(new HTuple(hv_i_ColDiffTh.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_ColDiffTh is illegal";
            }
            else if ((int)((new HTuple(new HTuple(hv_i_AngleDiffTh.TupleLength()).TupleEqual(
                0))).TupleOr(new HTuple(hv_i_AngleDiffTh.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_AngleDiffTh is illegal";
            }
            else
            {
                // SmallestRectangle2 gives the rectangle's centre and its angle in radians, which
                // is what the reference pose is compared against.
                HOperatorSet.SmallestRectangle2(ho_i_IcInspectReg, out hv_Row1, out hv_Col1,
                    out hv_Phi1, out hv_Length1, out hv_Length2);
                hv_Row0 = hv_i_RefLocPara[0];
                hv_Col0 = hv_i_RefLocPara[1];
                hv_Phi0 = hv_i_RefLocPara[2];
                //Calculate the rect value
                hv_DiffRow = (hv_Row0 - hv_Row1).TupleAbs();
                hv_DiffCol = (hv_Col0 - hv_Col1).TupleAbs();
                //两次极角差异统一处理，定义差值位在0到90度内
                hv_DiffAngle = (hv_Phi0 - hv_Phi1).TupleAbs();
                // A difference above 1.5 rad, about 86°, is folded to 180° minus the difference,
                // because a rectangle turned by 180° has the same outline. For example, phi values
                // of 1.5 and -1.5 give 3.0, which becomes about 0.1416.
                if ((int)(new HTuple(hv_DiffAngle.TupleAbs().TupleGreater(1.5))) != 0)
                {
                    if ((int)(new HTuple(hv_DiffAngle.TupleGreater(0))) != 0)
                    {
                        hv_DiffAngle = (new HTuple(180).TupleRad()) - hv_DiffAngle;
                    }
                    else
                    {
                        hv_DiffAngle = (new HTuple(180).TupleRad()) + hv_DiffAngle;
                    }
                }
                // Taking the smaller of d and |d − 90°| also treats a quarter turn as aligned. For
                // example, d = 1.2 rad gives |1.2 − 1.5708| = 0.3708, which is kept. For phi
                // values within ±90° the result lies between 0 and about 0.785 rad (45°).
                hv_ansD_temp = ((hv_DiffAngle - (new HTuple(90).TupleRad()))).TupleAbs();
                hv_DiffAngle = hv_DiffAngle.TupleMin2(hv_ansD_temp);
                // The output holds row difference, column difference and angle difference in
                // radians, so hv_i_AngleDiffTh is compared in radians.
                hv_o_DiffPara = hv_o_DiffPara.TupleConcat(hv_DiffRow).TupleConcat(hv_DiffCol).TupleConcat(
                    hv_DiffAngle);
                // The comparison is strict, so a difference exactly equal to its threshold is not
                // flagged. The row and column offsets share the first flag.
                if ((int)((new HTuple(hv_DiffRow.TupleGreater(hv_i_RowDiffTh))).TupleOr(
                    new HTuple(hv_DiffCol.TupleGreater(hv_i_ColDiffTh)))) != 0)
                {
                    if (hv_o_IcShiftFlag == null)
                        hv_o_IcShiftFlag = new HTuple();
                    hv_o_IcShiftFlag[0] = 1;
                }
                else
                {
                    if (hv_o_IcShiftFlag == null)
                        hv_o_IcShiftFlag = new HTuple();
                    hv_o_IcShiftFlag[0] = 0;
                }
                // The second flag is for the angle alone, so a rotated but centred IC is still
                // reported as shifted.
                if ((int)(new HTuple(hv_DiffAngle.TupleGreater(hv_i_AngleDiffTh))) != 0)
                {
                    if (hv_o_IcShiftFlag == null)
                        hv_o_IcShiftFlag = new HTuple();
                    hv_o_IcShiftFlag[1] = 1;
                }
                else
                {
                    if (hv_o_IcShiftFlag == null)
                        hv_o_IcShiftFlag = new HTuple();
                    hv_o_IcShiftFlag[1] = 0;
                }
                // TupleFindFirst returns -1 when neither flag is 1, which leads to code 0. Any set
                // flag gives code 1.
                HOperatorSet.TupleFindFirst(hv_o_IcShiftFlag, 1, out hv_Index);
                if ((int)(new HTuple(hv_Index.TupleGreaterEqual(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "ic is shift!";
                }
                else
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "ic is Ok!";
                }
            }
            return;
        }

    }
}
