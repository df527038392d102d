/*
 * Template matching, frame dirt checks and peg-rack checks for the Model_RegionAlg class, all
 * built on HALCON operators. HTV_Loc_Match finds a model inside a search region and packs each
 * pose as a row, column, angle triple. HTV_Frame_Inspect and HTV_PegRack_Inspect call the
 * lower-level routines, read back their status values and merge the found regions into one
 * fail-region output. HTV_Frame_Surface_ExistRejectReg maps model regions into the image, removes
 * reject areas, thresholds what remains and keeps blobs. All of them share one error-code
 * convention: -2 while initializing, -1 on failure, 0 for a clean or successful result, and 1 for
 * a defect or a partial match.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        #region Match

        /// <param name="hv_i_ModelType">"ncc" or "shape"</param>
        /// <param name="hv_i_ModelID"> 1 x n</param>
        /// <param name="hv_i_MatchNum">if matcheNum is 1, it return the best one</param>
        /// <param name="hv_o_LocPara"> 1x(3 * MatchNum) [combo(match poses)]</param>
        public static void HTV_Loc_Match(HObject ho_i_Image, HObject ho_i_SearchReg,
    HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_Score, HTuple hv_i_AngleStart,
    HTuple hv_i_AngleExt, HTuple hv_i_MatchNum, out HTuple hv_o_LocPara, out HTuple hv_o_Score,
    out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_ImageReduced;

            // Local control variables 

            HTuple hv_ImageNum = null, hv_SearchRegNum = null;
            // A local copy of the model ID, so the checks and find calls below never touch the
            // caller's tuple.
            HTuple hv_ModelID_COPY_INP_TMP = new HTuple(hv_i_ModelID);

            // The pose tuples start empty. The find operators overwrite them, and the early
            // returns leave them unused.
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_Angle = new HTuple(), hv_RowDiff = new HTuple();
            HTuple hv_ColumnDiff = new HTuple(), hv_TupleIndex = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            // The score output is set before the try block, so it is assigned even on the early
            // returns.
            hv_o_Score = new HTuple();

            // *****************************************************************
            // HTV_Loc_Match()
            // *****************************************************************
            //
            try
            {
                // 
                // 初始化
                // 
                hv_o_ErrCode = -2;
                // If anything below throws, these -2/"initializing" values are what the failed
                // call left behind. The catch block rethrows without changing them.
                hv_o_ErrStr = "initializing";
                //提前分配输出
                HOperatorSet.TupleGenConst((new HTuple(3)) * hv_i_MatchNum, -2, out hv_o_LocPara);
                // 
                // 初始化检查
                // 
                //检查输入的图像对象是否为空
                HOperatorSet.CountObj(ho_i_Image, out hv_ImageNum);
                // No input image objects means nothing to search, so the method returns -1 before
                // any HALCON search runs.
                if ((int)(new HTuple(hv_ImageNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_ImageReduced.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_SearchReg, out hv_SearchRegNum);
                // The search region must contain at least one object. ReduceDomain below uses it
                // as the search area.
                if ((int)(new HTuple(hv_SearchRegNum.TupleLess(1))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "search region is empty";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // Only emptiness is checked here. An unknown type string passes this check and is
                // rejected after ReduceDomain.
                if ((int)(new HTuple(((new HTuple(hv_i_ModelType.TupleLength()))).TupleEqual(
                    0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ModelType is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // The model ID must be non-empty and not below 0.
                if ((int)((new HTuple(((new HTuple(hv_ModelID_COPY_INP_TMP.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_ModelID_COPY_INP_TMP.TupleLess(0))))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_ModelID is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // The minimum score must be non-empty and lie within 0 to 1, which is the range
                // the HALCON find operators accept.
                if ((int)(((((new HTuple(((new HTuple(hv_i_Score.TupleLength()))).TupleEqual(0))).TupleOr(new HTuple(hv_i_Score.TupleLess(0)))))).TupleOr(
                    new HTuple(hv_i_Score.TupleGreater(1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_Score is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // The start angle and the angle extent below are only checked for presence, not
                // for range.
                if ((int)(new HTuple(((new HTuple(hv_i_AngleStart.TupleLength()))).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_AngleStart is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }

                if ((int)(new HTuple(((new HTuple(hv_i_AngleExt.TupleLength()))).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_AngleExt is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }

                // A MatchNum of 0 passes this check. In that case the preallocated pose tuple is
                // empty and the final copy loop runs zero times, so LocPara comes back empty while
                // o_Score holds whatever the find operator returned.
                if ((int)((new HTuple(((new HTuple(hv_i_MatchNum.TupleLength())).TupleEqual(
                    0))).TupleOr(new HTuple(hv_i_MatchNum.TupleLess(0))))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_MatchNum is illegal";
                    ho_ImageReduced.Dispose();

                    return;
                }
                ho_ImageReduced.Dispose();
                // Restricting the image domain to the search region makes the find operators look
                // only inside that region.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_i_SearchReg, out ho_ImageReduced);

                if ((int)(new HTuple(hv_i_ModelType.TupleEqual("ncc"))) != 0)
                {
                    // NCC search uses max overlap 0.5, subpixel "true" and 0 pyramid levels, which
                    // HALCON reads as the levels stored in the model.
                    HOperatorSet.FindNccModel(ho_ImageReduced, hv_ModelID_COPY_INP_TMP, hv_i_AngleStart,
                        hv_i_AngleExt, hv_i_Score, hv_i_MatchNum, 0.5, "true", 0, out hv_Row,
                        out hv_Column, out hv_Angle, out hv_o_Score);
                }
                else if ((int)(new HTuple(hv_i_ModelType.TupleEqual("shape"))) != 0)
                {
                    // Shape search uses max overlap 0.5, least-squares subpixel refinement, 0
                    // pyramid levels (the model's own) and greediness 0.9.
                    HOperatorSet.FindShapeModel(ho_ImageReduced, hv_ModelID_COPY_INP_TMP, hv_i_AngleStart,
                        hv_i_AngleExt, hv_i_Score, hv_i_MatchNum, 0.5, "least_squares", 0,
                        0.9, out hv_Row, out hv_Column, out hv_Angle, out hv_o_Score);
                }
                else
                {
                    // Any type other than "ncc" or "shape" lands here, after ReduceDomain has
                    // already run. The reduced image is disposed before returning.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "unsupported model type!";
                    ho_ImageReduced.Dispose();

                    return;
                }
                //
                if ((int)(new HTuple(((new HTuple(hv_o_Score.TupleLength()))).TupleLess(hv_i_MatchNum))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "one or more target matching is fail";
                    //获取相关的匹配坐标 对应业务为2点相应的实际与图象坐标
                    for (hv_TupleIndex = 0; hv_TupleIndex < (new HTuple(hv_Row.TupleLength())); hv_TupleIndex = (int)hv_TupleIndex + 1)
                    {
                        if (hv_o_LocPara == null)
                            hv_o_LocPara = new HTuple();
                        hv_o_LocPara[(hv_TupleIndex * 3) + 0] = (((hv_Row.TupleSelect(hv_TupleIndex))));
                        if (hv_o_LocPara == null)
                            hv_o_LocPara = new HTuple();
                        hv_o_LocPara[(hv_TupleIndex * 3) + 1] = (((hv_Column.TupleSelect(hv_TupleIndex))));
                        if (hv_o_LocPara == null)
                            hv_o_LocPara = new HTuple();
                        hv_o_LocPara[(hv_TupleIndex * 3) + 2] = (((hv_Angle.TupleSelect(hv_TupleIndex))));
                    }
                    ho_ImageReduced.Dispose();

                    return;
                }
                // All MatchNum matches were found, so indexes 0 to MatchNum - 1 are valid in the
                // row, column and angle tuples.
                for (hv_TupleIndex = 0; hv_TupleIndex <= (hv_i_MatchNum - 1); hv_TupleIndex = (int)hv_TupleIndex + 1)
                {
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(hv_TupleIndex * 3) + 0] = (((hv_Row.TupleSelect(hv_TupleIndex))));
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(hv_TupleIndex * 3) + 1] = (((hv_Column.TupleSelect(hv_TupleIndex))));
                    if (hv_o_LocPara == null)
                        hv_o_LocPara = new HTuple();
                    hv_o_LocPara[(hv_TupleIndex * 3) + 2] = (((hv_Angle.TupleSelect(hv_TupleIndex))));
                }

                // Code 0 is reached only when the number of scores is at least MatchNum.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "model match successful";
                ho_ImageReduced.Dispose();
                return;
            }
            catch (HalconException)
            {
                ho_ImageReduced.Dispose();
                throw;
            }
        }
        #endregion

        #region Inspect
        /// <param name="hv_i_SelOperation">7</param>
        public static void HTV_Frame_Inspect(HObject ho_i_Image, HObject ho_i_InspectReg,
    HObject ho_i_RegjectReg, out HObject ho_o_FailRegs, HTuple hv_i_HomMatMod2Img, HTupleVector hvec_i_RegSegParas,
    HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea,
    HTuple hv_i_SelOperation, HTuple hv_i_ImgIdx, out HTuple hv_o_DefectType, out HTuple hv_o_DefectImgIdx,
    out HTupleVector hvec_o_DefectValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_RectiveSurface, ho_Union_DirtyFrame;


            // Local control variables 

            HTuple hv_DirtyFrame_Status = null, hv_DirtyFrame_ErrStr = null;
            // AreaCenter fills these only when a defect is found.
            HTuple hv_Col = new HTuple(), hv_Row = new HTuple(), hv_Area = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_RectiveSurface);
            HOperatorSet.GenEmptyObj(out ho_Union_DirtyFrame);
            // *****************************************************************
            // * HTV_Frame_Inspect()
            // *****************************************************************
            // * Description: 脏污检测
            // * Input Parameters:
            // *		 ho_i_Image: 支架图像.
            // *		 ho_i_InspectReg: 支架域.
            // *		 ho_i_RegjectReg: 剔除域.
            // *		 hv_i_HomMatMod2Img: ModelCoord2ImageCoord 单应矩阵
            // * Output Parameters:
            // *      ho_o_FailRegs:  缺陷区域
            // *      hv_o_DefectType: 缺陷类型
            // *		 hvec_o_DefectValue: 缺陷数值
            // *		 hv_o_ErrCode: 错误编码，0: 成功; <0: 失败.
            // *      hv_o_ErrStr: 错误描述
            // *****************************************************************
            // 
            try
            {
                // The fail-region output is recreated empty, so a caller never sees regions from
                // an earlier call.
                ho_o_FailRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                // The default defect value is a single -2 entry. It is still the output when the
                // surface routine reports a negative status.
                hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                // 
                // 初始化
                // 
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                ho_RectiveSurface.Dispose();
                // All segmentation is delegated to HTV_Region_Surface_Inspect. This method only
                // reads its status sign: negative is an error, positive means dirt, zero means
                // clean.
                HTV_Region_Surface_Inspect(ho_i_Image, ho_i_InspectReg, ho_i_RegjectReg, out ho_RectiveSurface, hv_i_HomMatMod2Img,
                    hvec_i_RegSegParas, hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, out hv_DirtyFrame_Status,
                    out hv_DirtyFrame_ErrStr);
                if ((int)(new HTuple(hv_DirtyFrame_Status.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    // The sub-routine's message is prefixed with "Frame Region ". No defect type
                    // or image index is added on this path.
                    hv_o_ErrStr = "Frame Region " + hv_DirtyFrame_ErrStr;
                }
                else if ((int)(new HTuple(hv_DirtyFrame_Status.TupleGreater(0))) != 0)
                {
                    // Each dirty frame adds one defect type 30 entry, paired with the image index
                    // passed in, so the two outputs stay the same length.
                    hv_o_DefectType = hv_o_DefectType.TupleConcat(30);
                    hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImgIdx);
                    ho_Union_DirtyFrame.Dispose();
                    // All dirty pieces are merged into one region, so FailRegs gains exactly one
                    // object per call no matter how many blobs were found.
                    HOperatorSet.Union1(ho_RectiveSurface, out ho_Union_DirtyFrame);
                    HObject ho_ConcatTmp;
                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_Union_DirtyFrame, out ho_ConcatTmp);
                    ho_o_FailRegs.Dispose();
                    ho_o_FailRegs = ho_ConcatTmp;

                    // AreaCenter runs on the un-merged regions, so the area, row and column tuples
                    // hold one value per blob. They are stored in vector slots 0, 1 and 2 in that
                    // order.
                    HOperatorSet.AreaCenter(ho_RectiveSurface, out hv_Area, out hv_Row, out hv_Col);
                    hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(hv_Area)).Insert(1, new HTupleVector(hv_Row)).Insert(2, new HTupleVector(hv_Col));
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Frame Region is dirty!";
                }
                else
                {
                    // A clean frame reports zeros in the same three slots, so consumers can read
                    // the area, row and column positions without checking the error code first.
                    hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Frame Region is clear!";
                }
                ho_RectiveSurface.Dispose();
                ho_Union_DirtyFrame.Dispose();

                return;
            }
            catch (HalconException)
            {
                // Both local regions are freed before the HALCON exception is passed on.
                ho_RectiveSurface.Dispose();
                ho_Union_DirtyFrame.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs a surface check and a bridging check on the same region set and merges their
        /// results. Unlike the frame methods, it has no try/catch, so a HALCON exception escapes
        /// without freeing the local region objects.
        /// </summary>
        public static void HTV_PegRack_Inspect(HObject ho_i_Image, HObject ho_i_InspectReg,
    HObject ho_i_RejectRegs, HObject ho_i_SubReg, out HObject ho_o_FailRegs, HTuple hv_i_HomMatMod2Img, HTuple hv_i_GrayThresh,
    HTuple hv_i_CloseOrOpenSize, HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize, HTuple hv_i_Contrast,
    HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea,
    HTuple hv_i_SelOperation, HTuple hv_i_LightOrDark, out HTuple hv_o_DefectType, out HTuple hv_o_ErrCode,
    out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_BridgingTragets, ho_SurfaceTragets;
            // These hold the merged results of the two checks. They are filled only when the
            // matching status is positive.
            HObject ho_BridgingTragetsUnion, ho_SurfaceTragetsUnion;

            // Local control variables 

            HTuple hv_SumMapingMatrix = null, hv_Surface_Status = null;
            HTuple hv_Surface_ErrStr = null, hv_Bridging_Status = null, hv_Bridging_ErrStr = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_BridgingTragets);
            HOperatorSet.GenEmptyObj(out ho_SurfaceTragets);
            HOperatorSet.GenEmptyObj(out ho_BridgingTragetsUnion);
            HOperatorSet.GenEmptyObj(out ho_SurfaceTragetsUnion);
            // *****************************************************************
            // HTV_PegRack_Inspect
            // *****************************************************************

            ho_o_FailRegs.Dispose();
            // FailRegs is recreated empty here. The surface branch below relies on this, because
            // concatenating onto an empty object gives just the union.
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            hv_o_DefectType = new HTuple();
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            // The matrix is summed to test it against a fixed marker value.
            HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_SumMapingMatrix);

            // A sum of -12 is taken to mean the matrix cannot be used. This returns code 1, not
            // -1, and runs neither check.
            if ((int)(new HTuple(hv_SumMapingMatrix.TupleEqual(-12))) != 0)
            {
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "mapping matrix is invalid!";
                ho_BridgingTragets.Dispose();
                ho_SurfaceTragets.Dispose();
                ho_BridgingTragetsUnion.Dispose();
                ho_SurfaceTragetsUnion.Dispose();

                return;
            }

            ho_SurfaceTragets.Dispose();
            // The surface routine takes hv_i_LightOrDark right after the close/open size, while
            // the bridging call takes it last. Keep each call in line with its own signature.
            HTV_PegRack_Surface_ExistRejectReg(ho_i_Image, ho_i_InspectReg, ho_i_RejectRegs, ho_i_SubReg, out ho_SurfaceTragets, hv_i_HomMatMod2Img,
                hv_i_GrayThresh, hv_i_CloseOrOpenSize, hv_i_LightOrDark, hv_i_AdaptiveMethod, hv_i_BlockSize, hv_i_Contrast, hv_i_CloseSize, hv_i_MinLength,
                hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, out hv_Surface_Status, out hv_Surface_ErrStr);
            // A surface failure stops the method before the bridging check runs. The sub-routine's
            // message is passed through unchanged.
            if ((int)(new HTuple(hv_Surface_Status.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = hv_Surface_ErrStr;
                ho_BridgingTragets.Dispose();
                ho_SurfaceTragets.Dispose();
                ho_BridgingTragetsUnion.Dispose();
                ho_SurfaceTragetsUnion.Dispose();

                return;
            }


            ho_BridgingTragets.Dispose();
            HTV_PegRack_Bridging_ExistRejectReg(ho_i_Image, ho_i_InspectReg, ho_i_RejectRegs, ho_i_SubReg, out ho_BridgingTragets,
                hv_i_HomMatMod2Img, hv_i_GrayThresh, hv_i_CloseOrOpenSize, hv_i_AdaptiveMethod, hv_i_BlockSize, hv_i_Contrast,
                hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, hv_i_LightOrDark, out hv_Bridging_Status,
                out hv_Bridging_ErrStr);
            // A bridging failure discards a surface result already found. FailRegs and DefectType
            // stay empty on this path.
            if ((int)(new HTuple(hv_Bridging_Status.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = hv_Bridging_ErrStr;
                ho_BridgingTragets.Dispose();
                ho_SurfaceTragets.Dispose();
                ho_BridgingTragetsUnion.Dispose();
                ho_SurfaceTragetsUnion.Dispose();

                return;
            }

            // Surface defects come first in both DefectType (31) and FailRegs. Since FailRegs is
            // empty at this point, both the concatenation and the copy that follows leave it
            // holding only the surface union.
            if ((int)(new HTuple(hv_Surface_Status.TupleGreater(0))) != 0)
            {
                ho_SurfaceTragetsUnion.Dispose();
                HOperatorSet.Union1(ho_SurfaceTragets, out ho_SurfaceTragetsUnion);
                hv_o_DefectType = hv_o_DefectType.TupleConcat(31);

                HObject ho_SurfaceConcatTmp;
                HOperatorSet.ConcatObj(ho_o_FailRegs, ho_SurfaceTragetsUnion, out ho_SurfaceConcatTmp);
                ho_o_FailRegs.Dispose();
                ho_o_FailRegs = ho_SurfaceConcatTmp;
                ho_o_FailRegs.Dispose();
                ho_o_FailRegs = ho_SurfaceTragetsUnion.CopyObj(1, -1);
            }
            // Bridging defects are appended after any surface defect. For example, if both checks
            // report defects, DefectType is [31, 29] and FailRegs holds two objects in that order.
            if ((int)(new HTuple(hv_Bridging_Status.TupleGreater(0))) != 0)
            {
                ho_BridgingTragetsUnion.Dispose();
                HOperatorSet.Union1(ho_BridgingTragets, out ho_BridgingTragetsUnion);
                hv_o_DefectType = hv_o_DefectType.TupleConcat(29);
                HObject ho_BridgingConcatTmp;
                HOperatorSet.ConcatObj(ho_o_FailRegs, ho_BridgingTragetsUnion, out ho_BridgingConcatTmp);
                ho_o_FailRegs.Dispose();
                ho_o_FailRegs = ho_BridgingConcatTmp;
            }
            // Either positive status is enough for code 1. The error text always joins both
            // sub-routine messages, surface first.
            if ((int)((new HTuple(hv_Surface_Status.TupleGreater(0))).TupleOr(new HTuple(hv_Bridging_Status.TupleGreater(
                0)))) != 0)
            {
                hv_o_ErrCode = 1;
                hv_o_ErrStr = hv_Surface_ErrStr + hv_Bridging_ErrStr;
                ho_BridgingTragets.Dispose();
                ho_SurfaceTragets.Dispose();
                ho_BridgingTragetsUnion.Dispose();
                ho_SurfaceTragetsUnion.Dispose();

                return;
            }

            // Both checks returned 0, so the result is clean. The joined status messages are still
            // returned.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = hv_Surface_ErrStr + hv_Bridging_ErrStr;
            ho_BridgingTragets.Dispose();
            ho_SurfaceTragets.Dispose();
            ho_BridgingTragetsUnion.Dispose();
            ho_SurfaceTragetsUnion.Dispose();

            return;
        }

        /// <param name="hv_i_AdaptiveMethod">"adaptive_threshold"</param>
        /// <param name="hv_i_BlockSize">32</param>
        /// <param name="hv_i_Contrast">10</param>
        /// <param name="hv_i_CloseSize">3</param>
        /// <param name="hv_i_MinLength">30</param>
        /// <param name="hv_i_MinWidth">15</param>
        /// <param name="hv_i_MinArea">100</param>
        /// <param name="hv_i_SelOperation">7</param>
        /// <param name="hv_i_LightOrDark">"dark"</param>
        public static void HTV_Frame_Surface_ExistRejectReg(HObject ho_i_Image, HObject ho_i_InspectReg,
    HObject ho_i_RejectRegs, HObject ho_i_SubReg, out HObject ho_o_Targets, HTuple hv_i_HomMatMod2Img,
    HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize, HTuple hv_i_Contrast, HTuple hv_i_CloseSize,
    HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea, HTuple hv_i_SelOperation,
    HTuple hv_i_LightOrDark, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject InspectRegion, RectiveSurface, SubRect, RejRect, UnionRejReg;
            // DetectionRegion is the image limited to the mapped inspect region. RectiveSurface
            // narrows it further by removing the reject areas.
            HObject RegDifference, DetectionRegion, DarkRegion;

            // Local control variables 
            HTuple Adaptive_Status = null, Adaptive_ErrStr = null;
            HTuple BLOB_Status = null, BLOB_ErrStr = null, Count = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            HOperatorSet.GenEmptyObj(out InspectRegion);
            HOperatorSet.GenEmptyObj(out RectiveSurface);
            HOperatorSet.GenEmptyObj(out SubRect);
            HOperatorSet.GenEmptyObj(out RejRect);
            HOperatorSet.GenEmptyObj(out UnionRejReg);
            HOperatorSet.GenEmptyObj(out RegDifference);
            HOperatorSet.GenEmptyObj(out DetectionRegion);
            HOperatorSet.GenEmptyObj(out DarkRegion);
            ho_o_Targets.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            InspectRegion.Dispose();
            // Inspect, sub and reject regions are all defined in model coordinates and are moved
            // into the image with the same matrix. Nearest-neighbor mapping keeps region pixels on
            // the integer grid.
            HOperatorSet.AffineTransRegion(ho_i_InspectReg, out InspectRegion, hv_i_HomMatMod2Img,
"nearest_neighbor");
            DetectionRegion.Dispose();
            HOperatorSet.ReduceDomain(ho_i_Image, InspectRegion, out DetectionRegion);
            SubRect.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_SubReg, out SubRect, hv_i_HomMatMod2Img, "nearest_neighbor");
            RejRect.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_RejectRegs, out RejRect, hv_i_HomMatMod2Img,
                      "nearest_neighbor");
            UnionRejReg.Dispose();
            HOperatorSet.Union1(RejRect, out UnionRejReg);
            RegDifference.Dispose();
            HOperatorSet.Difference(InspectRegion, UnionRejReg, out RegDifference);
            RectiveSurface.Dispose();
            // ReduceDomain intersects the new region with the image's current domain.
            // RegDifference already lies inside InspectRegion, so the result is just the inspect
            // area minus the reject areas.
            HOperatorSet.ReduceDomain(DetectionRegion, RegDifference, out RectiveSurface);
            DarkRegion.Dispose();
            // The threshold sees only the inspect area with reject parts removed. The light/dark
            // choice and the block and contrast settings are passed straight through.
            HTV_Adaptive_Threshold(RectiveSurface, out DarkRegion, hv_i_AdaptiveMethod, hv_i_BlockSize,
                hv_i_Contrast, hv_i_LightOrDark, out Adaptive_Status, out Adaptive_ErrStr);
            // Only a status of exactly 0 lets blob extraction run. Any other value, positive or
            // negative, ends the method with -1 and leaves ho_o_Targets empty.
            if ((int)(new HTuple(Adaptive_Status.TupleEqual(0))) != 0)
            {
                ho_o_Targets.Dispose();
                // Blob extraction receives the full mapped InspectRegion and SubRect along with
                // the dark pixels, plus the close size and the length, width and area limits.
                HTV_BLOB_Extract(DarkRegion, InspectRegion, SubRect, out ho_o_Targets, hv_i_CloseSize,
                    hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, out BLOB_Status,
                    out BLOB_ErrStr);
                HOperatorSet.CountObj(ho_o_Targets, out Count);
                // The result depends on both the blob status and the number of surviving objects.
                // Status 0 with at least one object means dirt and code 1.
                if ((int)((new HTuple(BLOB_Status.TupleEqual(0))).TupleAnd(new HTuple(Count.TupleGreaterEqual(
                    1)))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Frame-Surface is dirty";
                    InspectRegion.Dispose();
                    RectiveSurface.Dispose();
                    SubRect.Dispose();
                    RejRect.Dispose();
                    UnionRejReg.Dispose();
                    RegDifference.Dispose();
                    DetectionRegion.Dispose();
                    DarkRegion.Dispose();

                    return;
                }
                else if ((int)((new HTuple(BLOB_Status.TupleEqual(0))).TupleAnd(new HTuple(Count.TupleEqual(
                    0)))) != 0)
                {
                    // Status 0 with no objects means the surface is clean. ho_o_Targets is then an
                    // empty object.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Frame-Surface is clear";
                    InspectRegion.Dispose();
                    RectiveSurface.Dispose();
                    SubRect.Dispose();
                    RejRect.Dispose();
                    UnionRejReg.Dispose();
                    RegDifference.Dispose();
                    DetectionRegion.Dispose();
                    DarkRegion.Dispose();

                    return;
                }
                else
                {
                    // A non-zero blob status gives -1 whatever the count. ho_o_Targets keeps
                    // whatever the extraction produced, so callers should check the code first.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Fail to Frame-Surface Blob_Extract" + BLOB_ErrStr;
                    InspectRegion.Dispose();
                    RectiveSurface.Dispose();
                    SubRect.Dispose();
                    RejRect.Dispose();
                    UnionRejReg.Dispose();
                    RegDifference.Dispose();
                    DetectionRegion.Dispose();
                    DarkRegion.Dispose();

                    return;
                }
            }
            else
            {
                hv_o_ErrCode = -1;
                // The threshold routine's message is appended directly after the fixed text, with
                // no separator.
                hv_o_ErrStr = "Fail to Frame-Surface threshold" + Adaptive_ErrStr;
                InspectRegion.Dispose();
                RectiveSurface.Dispose();
                SubRect.Dispose();
                RejRect.Dispose();
                UnionRejReg.Dispose();
                RegDifference.Dispose();
                DetectionRegion.Dispose();
                DarkRegion.Dispose();

                return;
            }
        }
        #endregion
    }
}
