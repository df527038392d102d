/*
 * Finds bond or ball positions in inspection images with HALCON and turns them into regions and
 * center coordinates. HTV_Gen_Ball_UserRegion picks the model folders that match the user's
 * selectors and reads their models and recipes. It maps each model region into the current image
 * through an affine transform and hands every sub-region to a threshold, measure or model-matching
 * locator, chosen by its bond type; the model-matching route reuses HTV_Gen_Bond_model. The
 * collected centers become circles of one fixed radius. HTV_imageIndex_mapping separately
 * translates source image indices, through a key-to-task table, into one-based positions in the
 * current task list.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Locates bonds inside ho_i_InspectReg on one selected image and returns their region plus
        /// row and column centers. Error codes are -2 while running, -1 for an empty input or a
        /// negative locator code, and 0 otherwise. A positive locator code still ends with code 0
        /// and the located region copied out, but the row and column outputs stay empty; only a
        /// locator code of exactly 0 fills them.
        /// </summary>
        public static void HTV_Gen_Bond_model(HObject ho_i_Imgs, HObject ho_i_ModelImg,
            HObject ho_i_InspectReg, out HObject ho_o_BondContour, HTuple hv_i_ImgIdx,
            HTuple hv_i_BondNum, HTuple hv_i_ModelType, HTuple hv_i_ModelID,
            HTuple hv_i_Score, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt,
            HTuple hv_i_BondSize, HTuple hv_i_IsBondRegRefine, HTuple hv_i_AddNum,
            HTuple hv_i_OverLap, HTuple hv_i_MinHistScore, out HTuple hv_o_BondRows,
            out HTuple hv_o_BondCols, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_EmptyObj, ho_CheckImage, ho_Bond_Contours;
            HObject ho_Bond_Reg = null;

            // Local control variables 

            HTuple hv_InspectRegNum = null, hv_ImgNum = null;
            HTuple hv_ModelImgNum = null;
            HTuple hv_BondRows = new HTuple(), hv_BondCols = new HTuple();
            HTuple hv_ErrCode = new HTuple(), hv_ErrStr = new HTuple();
            HTuple hv_BondAngle = new HTuple();
            // Initialize local and output iconic variables 

            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_CheckImage);
            HOperatorSet.GenEmptyObj(out ho_Bond_Reg);
            HOperatorSet.GenEmptyObj(out ho_Bond_Contours);
            try
            {
                // The output is recreated as a fresh empty copy, so every early return hands the
                // caller a valid, disposable, empty object rather than nothing.
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ho_EmptyObj.CopyObj(1, -1);
                hv_o_BondRows = new HTuple();
                hv_o_BondCols = new HTuple();
                // -2 marks a run that has not yet reached a decision; each return path below
                // overwrites it.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                // Each of the three inputs is counted first. If any count is zero, the method sets
                // -1 with a message naming that input, releases its locals and returns, and the
                // contour output stays empty.
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_InspectRegNum);
                if ((int)(new HTuple(hv_InspectRegNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond region is empty";
                    ho_EmptyObj.Dispose();
                    ho_CheckImage.Dispose();
                    ho_Bond_Reg.Dispose();
                    ho_Bond_Contours.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_Imgs, out hv_ImgNum);
                if ((int)(new HTuple(hv_ImgNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond Image is empty";
                    ho_EmptyObj.Dispose();
                    ho_CheckImage.Dispose();
                    ho_Bond_Reg.Dispose();
                    ho_Bond_Contours.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_ModelImg, out hv_ModelImgNum);
                if ((int)(new HTuple(hv_ModelImgNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond ModelImgNum is empty";
                    ho_EmptyObj.Dispose();
                    ho_CheckImage.Dispose();
                    ho_Bond_Reg.Dispose();
                    ho_Bond_Contours.Dispose();

                    return;
                }
                ho_CheckImage.Dispose();
                // HALCON object indices start at 1, so hv_i_ImgIdx = 2 selects the second image in
                // ho_i_Imgs. An index past the end raises a HalconException, which the catch below
                // rethrows.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_CheckImage, hv_i_ImgIdx);
                // A nonzero flag chooses the refining locator, which also receives the model
                // image, overlap, add count and minimum histogram score. Zero chooses the plain
                // locator, which returns angles as well; those angles are not used here.
                if ((int)(hv_i_IsBondRegRefine) != 0)
                {
                    ho_Bond_Reg.Dispose();
                    HTV_Bond_Location_Refine(ho_CheckImage, ho_i_ModelImg, ho_i_InspectReg, out ho_Bond_Reg,
                        hv_i_BondNum, hv_i_ModelType, hv_i_ModelID, hv_i_Score, hv_i_OverLap, hv_i_AngleStart,
                        hv_i_AngleExt, hv_i_BondSize, hv_i_AddNum, hv_i_MinHistScore, out hv_BondRows,
                        out hv_BondCols, out hv_ErrCode, out hv_ErrStr);
                }
                else
                {
                    ho_Bond_Reg.Dispose();
                    HTV_Bond_Location(ho_CheckImage, ho_i_InspectReg, out ho_Bond_Reg, hv_i_BondNum,
                        hv_i_ModelType, hv_i_ModelID, hv_i_Score, hv_i_AngleStart, hv_i_AngleExt, hv_i_BondSize,
                        out hv_BondAngle, out hv_BondRows, out hv_BondCols, out hv_ErrCode, out hv_ErrStr);
                }
                // A negative locator code is passed on as -1 together with the locator's own
                // message, and no coordinates are returned.
                if ((int)(new HTuple(hv_ErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_ErrStr.Clone();
                    ho_EmptyObj.Dispose();
                    ho_CheckImage.Dispose();
                    ho_Bond_Reg.Dispose();
                    ho_Bond_Contours.Dispose();

                    return;
                }
                ho_Bond_Contours.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_Bond_Contours);
                // The located region is copied in both branches. Only the branch for code 0 also
                // clones the rows and columns, so a positive code gives a region without
                // coordinates.
                if ((int)(new HTuple(hv_ErrCode.TupleGreater(0))) != 0)
                {
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_Bond_Reg.CopyObj(1, -1);
                }
                else
                {
                    hv_o_BondRows = hv_BondRows.Clone();
                    hv_o_BondCols = hv_BondCols.Clone();
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_Bond_Reg.CopyObj(1, -1);
                }
                // Every path that gets this far reports success, whichever of the two branches
                // above ran.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Regions gen success ";
                ho_EmptyObj.Dispose();
                ho_CheckImage.Dispose();
                ho_Bond_Reg.Dispose();
                ho_Bond_Contours.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Locals are released before the exception is rethrown so that a HALCON failure
                // does not strand their native memory. The output contour is left to the caller.
                ho_EmptyObj.Dispose();
                ho_CheckImage.Dispose();
                ho_Bond_Reg.Dispose();
                ho_Bond_Contours.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Builds circular ball regions for the model folders that match hv_i_UserBallBelongTo. For
        /// each folder it loads the model and recipe, maps the model regions into the image,
        /// locates a bond in each region by its configured type, and draws a circle of radius
        /// hv_i_BallSize at every center found. The centers are also returned in hv_o_BallRows and
        /// hv_o_BallCols, in folder order and then region order.
        /// </summary>
        public static void HTV_Gen_Ball_UserRegion(HObject ho_i_Imgs, HObject ho_i_DieReg,
            out HObject ho_o_UserBallRegions, HTuple hv_i_UserBallBelongTo, HTuple hv_i_ModelPath,
            HTuple hv_i_RecipePath, HTuple hv_i_BallSize, out HTuple hv_o_BallRows,
            out HTuple hv_o_BallCols, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_ModelRegion = null, ho_UserModelImage = null;
            HObject ho_AffineModelReg = null, ho_SelectedReg = null;
            HObject ho_BondContour = null, ho_User_Ball_Region = null;
            // Per-model object lists: slot 0 holds the model region, which may contain several
            // regions. When the model is not a metrology model, slot 3 holds the match model
            // image.
            HObjectVector hvec_BondModelObjs = new HObjectVector(2);
            HObjectVector hvec_ModelObj = new HObjectVector(1);

            // Local control variables 

            HTuple hv_ModelFolders = null, hv_UserBallBelongCount = null;
            HTuple hv_ModelPathDirs = null, hv_modelPathFiles = null;
            HTuple hv_modelOriFiles = null, hv_userIdx = null;
            HTuple hv_BelongTo = new HTuple(), hv_SelectedFiles = new HTuple();
            HTuple hv_ModelPathList = null, hv_readModelStatus = null;
            HTuple hv_ReadModelErrStr = null, hv_RecipePathList = null;
            HTuple hv_readRecipeStatus = null, hv_ReadRecipeErrStr = null;
            HTuple hv_modelIdx = null;
            HTuple hv_MappingParam = new HTuple(), hv_AffineTrans = new HTuple();
            HTuple hv_hasModelRegion = new HTuple(), hv_mappingErrCode = new HTuple();
            HTuple hv_mappingErrStr = new HTuple(), hv_inspectType = new HTuple();
            HTuple hv_MetrologyType = new HTuple(), hv_MetrologyHandle = new HTuple();
            HTuple hv_MatchModelType = new HTuple(), hv_ModelID = new HTuple();
            HTuple hv_RegNum = new HTuple(), hv_BondRows = new HTuple();
            HTuple hv_BondCols = new HTuple(), hv_regIdx = new HTuple();
            HTuple hv_BondType = new HTuple(), hv_ImgIdx = new HTuple();
            HTuple hv_ThreshBallSize = new HTuple(), hv_ThreshGray = new HTuple();
            HTuple hv_ClosingSize = new HTuple(), hv_RegBondRows = new HTuple();
            HTuple hv_RegBondCols = new HTuple(), hv_thresErrCode = new HTuple();
            HTuple hv_thresErrStr = new HTuple(), hv_BondOverSizeFactor = new HTuple();
            HTuple hv_BondUnderSizeFactor = new HTuple(), hv_IsPreJudge = new HTuple();
            HTuple hv_SegRegAreaFactor = new HTuple(), hv_measureErrCode = new HTuple();
            HTuple hv_measureErrStr = new HTuple(), hv_BondNum = new HTuple();
            HTuple hv_Score = new HTuple(), hv_AngleStart = new HTuple();
            HTuple hv_AngleExt = new HTuple(), hv_BondSize = new HTuple();
            HTuple hv_IsBondRegRefine = new HTuple(), hv_AddNum = new HTuple();
            HTuple hv_OverLap = new HTuple(), hv_MinHistScore = new HTuple();
            HTuple hv_modelErrCode = new HTuple(), hv_modelErrStr = new HTuple();
            // Nested tuple vectors carry the read model data (hvec_BondModel), the per-region
            // parameters (hvec_BondParam), their combination (hvec_BondRecipe), and the current
            // model's and region's slices.
            HTupleVector hvec_BondModel = new HTupleVector(2);
            HTupleVector hvec_BondParam = new HTupleVector(3);
            HTupleVector hvec_BondRecipe = new HTupleVector(4);
            HTupleVector hvec_ModelRecipe = new HTupleVector(1);
            HTupleVector hvec_RegionParams = new HTupleVector(2);
            HTupleVector hvec_RegParam = new HTupleVector(1);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_UserBallRegions);
            HOperatorSet.GenEmptyObj(out ho_ModelRegion);
            HOperatorSet.GenEmptyObj(out ho_UserModelImage);
            HOperatorSet.GenEmptyObj(out ho_AffineModelReg);
            HOperatorSet.GenEmptyObj(out ho_SelectedReg);
            HOperatorSet.GenEmptyObj(out ho_BondContour);
            HOperatorSet.GenEmptyObj(out ho_User_Ball_Region);
            try
            {
                ho_o_UserBallRegions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_UserBallRegions);
                hv_o_BallRows = new HTuple();
                hv_o_BallCols = new HTuple();
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                hv_ModelFolders = new HTuple();
                // Each element of hv_i_UserBallBelongTo is treated as a regular expression that
                // selects model folders.
                hv_UserBallBelongCount = new HTuple(hv_i_UserBallBelongTo.TupleLength()
                    );
                //get model path and Recipe Path
                HOperatorSet.ListFiles(hv_i_ModelPath, "directories", out hv_ModelPathDirs);
                // Keeps only the part of each directory path from "Models" onward; entries without
                // it become empty strings. The replace then removes "Models" plus any slashes
                // after it, so ".../Models/Foo/" becomes "Foo/".
                HOperatorSet.TupleRegexpMatch(hv_ModelPathDirs, "Models.*", out hv_modelPathFiles
                    );
                HOperatorSet.TupleRegexpReplace(hv_modelPathFiles, "Models/" + "*", "", out hv_modelOriFiles
                    );
                HTuple end_val0 = hv_UserBallBelongCount - 1;
                HTuple step_val0 = 1;
                // Each selector adds every folder name it matches. A folder matched by two
                // selectors is added twice, and its model is then read and processed twice.
                for (hv_userIdx = 0; hv_userIdx.Continue(end_val0, step_val0); hv_userIdx = hv_userIdx.TupleAdd(step_val0))
                {
                    hv_BelongTo = hv_i_UserBallBelongTo.TupleSelect(hv_userIdx);
                    HOperatorSet.TupleRegexpSelect(hv_modelOriFiles, hv_BelongTo, out hv_SelectedFiles);
                    hv_ModelFolders = hv_ModelFolders.TupleConcat(hv_SelectedFiles);
                }
                // A string plus a tuple prefixes every element, so "root/" + ["A/","B/"] gives
                // ["root/A/","root/B/"]. hv_i_ModelPath therefore has to end with a separator for
                // the paths to be valid, and the same applies to the recipe path below.
                hv_ModelPathList = hv_i_ModelPath + hv_ModelFolders;
                hvec_BondModelObjs.Dispose();
                HTV_read_bond_model(out hvec_BondModelObjs, hv_ModelPathList, out hvec_BondModel,
                    out hv_readModelStatus, out hv_ReadModelErrStr);
                hv_RecipePathList = hv_i_RecipePath + hv_ModelFolders;
                HTV_read_bond_recipe(hv_RecipePathList, out hvec_BondParam, out hv_readRecipeStatus,
                    out hv_ReadRecipeErrStr);
                // The combined recipe puts the model vectors under slot 0, wrapped one level
                // deeper, and the parameter vectors under slot 1. As a result, [0][0][i] is model
                // i's recipe and [1][i] is model i's list of region parameters.
                hvec_BondRecipe = new HTupleVector(4).Insert(0,
                    new HTupleVector(3).Insert(0, hvec_BondModel)).Insert(1, hvec_BondParam);
                // The loop runs once per matched folder, the same count as the entries held in the
                // model vectors.
                HTuple end_val1 = (new HTuple(hv_ModelFolders.TupleLength())) - 1;
                HTuple step_val1 = 1;
                for (hv_modelIdx = 0; hv_modelIdx.Continue(end_val1, step_val1); hv_modelIdx = hv_modelIdx.TupleAdd(step_val1))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Clones model i's object list so the per-model reads below do not touch
                        // the loaded vector, which is disposed only at the end.
                        hvec_ModelObj = hvec_BondModelObjs.At(hv_modelIdx.I).Clone();
                    }
                    ho_ModelRegion.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_ModelRegion = hvec_ModelObj[0].O.CopyObj(1, -1);
                    }
                    // Slot 0 of the model recipe is the mapping parameter, and slot 1 is the
                    // inspect type that chooses between metrology data and match-model data.
                    hvec_ModelRecipe = hvec_BondRecipe[0][0][hv_modelIdx.I];
                    hv_MappingParam = hvec_ModelRecipe[0].T.Clone();
                    // The affine transform from the model to the current image comes from this
                    // call. If it returns any nonzero code, the whole model is skipped, and it
                    // adds no centers and frees no handle.
                    HTV_confirm_mapping_matrix(ho_i_Imgs, ho_i_DieReg, hv_i_ModelPath, hv_i_RecipePath,
                        hv_MappingParam, out hv_AffineTrans, out hv_hasModelRegion, out hv_mappingErrCode,
                        out hv_mappingErrStr);
                    if ((int)(new HTuple(hv_mappingErrCode.TupleEqual(0))) != 0)
                    {
                        hv_inspectType = hvec_ModelRecipe[1].T.Clone();
                        // inspectType 1 means slots 2 and 3 of the model recipe are a metrology
                        // type and handle. Any other value means a match model type and model ID,
                        // plus a model image in the object slot 3.
                        if ((int)(new HTuple(hv_inspectType.TupleEqual(1))) != 0)
                        {
                            hv_MetrologyType = hvec_ModelRecipe[2].T.Clone();
                            hv_MetrologyHandle = hvec_ModelRecipe[3].T.Clone();
                        }
                        else
                        {
                            ho_UserModelImage.Dispose();
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                ho_UserModelImage = hvec_ModelObj[3].O.CopyObj(1, -1);
                            }
                            hv_MatchModelType = hvec_ModelRecipe[2].T.Clone();
                            hv_ModelID = hvec_ModelRecipe[3].T.Clone();
                        }
                        // Region parameters are indexed in the same order as the regions in the
                        // model region. Parameter list k therefore has to describe region k+1 of
                        // ho_AffineModelReg.
                        hvec_RegionParams = hvec_BondRecipe[1][hv_modelIdx.I];
                        ho_AffineModelReg.Dispose();
                        // Nearest-neighbor mapping moves each model region into image coordinates
                        // and keeps the number and order of regions, which the index pairing below
                        // relies on.
                        HOperatorSet.AffineTransRegion(ho_ModelRegion, out ho_AffineModelReg,
                            hv_AffineTrans, "nearest_neighbor");
                        HOperatorSet.CountObj(ho_AffineModelReg, out hv_RegNum);
                        hv_BondRows = new HTuple();
                        hv_BondCols = new HTuple();
                        HTuple end_val2 = hv_RegNum - 1;
                        HTuple step_val2 = 1;
                        for (hv_regIdx = 0; hv_regIdx.Continue(end_val2, step_val2); hv_regIdx = hv_regIdx.TupleAdd(step_val2))
                        {
                            ho_SelectedReg.Dispose();
                            // The loop index is zero-based, but SelectObj is one-based, hence the
                            // +1.
                            HOperatorSet.SelectObj(ho_AffineModelReg, out ho_SelectedReg, hv_regIdx + 1);
                            hvec_RegParam = hvec_RegionParams[hv_regIdx.I];
                            hv_BondType = hvec_RegParam[0].T.Clone();
                            // Slot 0 of each region's parameter list picks the locator. Type 0
                            // thresholds using slots 1–4. Type 1 measures with the model's
                            // metrology type and handle using slots 1–6. Type 2 runs model-based
                            // bond location using slots 1–10 together with the match model image
                            // and ID. Slot 1 is the image index in every case.
                            switch (hv_BondType.I)
                            {
                                case 0:
                                    hv_ImgIdx = hvec_RegParam[1].T.Clone();
                                    hv_ThreshBallSize = hvec_RegParam[2].T.Clone();
                                    hv_ThreshGray = hvec_RegParam[3].T.Clone();
                                    hv_ClosingSize = hvec_RegParam[4].T.Clone();
                                    ho_BondContour.Dispose();
                                    HTV_Gen_Bond_threshold(ho_i_Imgs, ho_SelectedReg, out ho_BondContour,
                                        hv_ImgIdx, hv_ThreshBallSize, hv_ThreshGray, hv_ClosingSize, out hv_RegBondRows,
                                        out hv_RegBondCols, out hv_thresErrCode, out hv_thresErrStr);
                                    break;
                                case 1:
                                    hv_ImgIdx = hvec_RegParam[1].T.Clone();
                                    hv_BondOverSizeFactor = hvec_RegParam[2].T.Clone();
                                    hv_BondUnderSizeFactor = hvec_RegParam[3].T.Clone();
                                    hv_IsPreJudge = hvec_RegParam[4].T.Clone();
                                    hv_ThreshGray = hvec_RegParam[5].T.Clone();
                                    hv_SegRegAreaFactor = hvec_RegParam[6].T.Clone();
                                    ho_BondContour.Dispose();
                                    // The affine transform and region index are passed along with
                                    // the metrology handle so the measurement can be related to
                                    // this model region.
                                    PRITAVEL_Gen_Bond_measure(ho_i_Imgs, ho_SelectedReg, out ho_BondContour,
                                        hv_AffineTrans, hv_regIdx, hv_ImgIdx, hv_MetrologyType, hv_MetrologyHandle,
                                        hv_IsPreJudge, hv_ThreshGray, hv_SegRegAreaFactor, out hv_RegBondRows,
                                        out hv_RegBondCols, out hv_measureErrCode, out hv_measureErrStr);
                                    break;
                                case 2:
                                    hv_ImgIdx = hvec_RegParam[1].T.Clone();
                                    hv_BondNum = hvec_RegParam[2].T.Clone();
                                    hv_Score = hvec_RegParam[3].T.Clone();
                                    hv_AngleStart = hvec_RegParam[4].T.Clone();
                                    hv_AngleExt = hvec_RegParam[5].T.Clone();
                                    hv_BondSize = hvec_RegParam[6].T.Clone();
                                    hv_IsBondRegRefine = hvec_RegParam[7].T.Clone();
                                    hv_AddNum = hvec_RegParam[8].T.Clone();
                                    hv_OverLap = hvec_RegParam[9].T.Clone();
                                    hv_MinHistScore = hvec_RegParam[10].T.Clone();
                                    ho_BondContour.Dispose();
                                    // Recursion into the single-region bond locator. The model
                                    // image and match model come from this model's recipe, not
                                    // from the region's parameters.
                                    HTV_Gen_Bond_model(ho_i_Imgs, ho_UserModelImage, ho_SelectedReg,
                                        out ho_BondContour, hv_ImgIdx, hv_BondNum, hv_MatchModelType, hv_ModelID,
                                        hv_Score, hv_AngleStart, hv_AngleExt, hv_BondSize, hv_IsBondRegRefine,
                                        hv_AddNum, hv_OverLap, hv_MinHistScore, out hv_RegBondRows,
                                        out hv_RegBondCols, out hv_modelErrCode, out hv_modelErrStr);
                                    break;
                            }
                            // Centers from each region are appended in region order, so a region
                            // that finds two bonds adds two consecutive entries.
                            hv_BondRows = hv_BondRows.TupleConcat(hv_RegBondRows);
                            hv_BondCols = hv_BondCols.TupleConcat(hv_RegBondCols);
                        }
                        // Each model's centers are appended to the outputs only after all of its
                        // regions have been processed.
                        hv_o_BallRows = hv_o_BallRows.TupleConcat(hv_BondRows);
                        hv_o_BallCols = hv_o_BallCols.TupleConcat(hv_BondCols);
                        // Frees what the recipe loaded for this model, using the same inspect-type
                        // test as the loading branch: the metrology model when the type is 1,
                        // otherwise the match model.
                        if ((int)(new HTuple(hv_inspectType.TupleEqual(1))) != 0)
                        {
                            HOperatorSet.ClearMetrologyModel(hv_MetrologyHandle);
                        }
                        else
                        {
                            PRITAVEL_clear_model(hv_ModelID, hv_MatchModelType);
                        }
                    }
                }
                // Draws one circle per collected center, with hv_i_BallSize as the radius. If no
                // centers were found, the output region stays empty, yet the method still reports
                // code 0.
                for (hv_userIdx = 0; (int)hv_userIdx <= (int)((new HTuple(hv_o_BallRows.TupleLength()
                    )) - 1); hv_userIdx = (int)hv_userIdx + 1)
                {
                    ho_User_Ball_Region.Dispose();
                    HOperatorSet.GenCircle(out ho_User_Ball_Region, hv_o_BallRows.TupleSelect(
                        hv_userIdx), hv_o_BallCols.TupleSelect(hv_userIdx), hv_i_BallSize);
                    {
                        HObject ExpTmpOutVar_0;
                        // ConcatObj returns a new object, so the result goes into a temporary
                        // variable, the old accumulator is disposed, and the temporary takes its
                        // place. This avoids leaking the previous collection.
                        HOperatorSet.ConcatObj(ho_o_UserBallRegions, ho_User_Ball_Region,
                            out ExpTmpOutVar_0);
                        ho_o_UserBallRegions.Dispose();
                        ho_o_UserBallRegions = ExpTmpOutVar_0;
                    }
                }
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Success to gen use ball region!";
                ho_ModelRegion.Dispose();
                ho_UserModelImage.Dispose();
                ho_AffineModelReg.Dispose();
                ho_SelectedReg.Dispose();
                ho_BondContour.Dispose();
                ho_User_Ball_Region.Dispose();
                // The loaded model object vectors are released only here, after every model has
                // been processed, because each iteration cloned from them.
                hvec_BondModelObjs.Dispose();
                hvec_ModelObj.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Same cleanup as the success path, so a HALCON failure in any locator or file
                // operation does not leak the locals before the exception propagates.
                ho_ModelRegion.Dispose();
                ho_UserModelImage.Dispose();
                ho_AffineModelReg.Dispose();
                ho_SelectedReg.Dispose();
                ho_BondContour.Dispose();
                ho_User_Ball_Region.Dispose();
                hvec_BondModelObjs.Dispose();
                hvec_ModelObj.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Maps each source image index to a one-based position in hv_i_CurTaskName. Each index is
        /// first looked up in hv_i_KeyIndex, then the task at the same position in hv_i_ValueTask
        /// is looked up. For example, with source [3], keys [1,3], tasks ["A","B"] and current
        /// ["B","C"], 3 is found at position 1, its task is "B", "B" is at position 0, and the
        /// result is 1.
        /// </summary>
        public static void HTV_imageIndex_mapping(HTuple hv_i_SrcImgIndex, HTuple hv_i_CurTaskName,
            HTuple hv_i_KeyIndex, HTuple hv_i_ValueTask, out HTuple hv_o_DstImgIndex,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local control variables 

            HTuple hv_index = new HTuple(), hv_taskIndex = new HTuple();
            HTuple hv_taskName = new HTuple(), hv_dstIndex = new HTuple();

            // Initialize local and output iconic variables 
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //返回目标图像索引，支持多对一
            hv_o_DstImgIndex = new HTuple();
            for (hv_index = 0; (int)hv_index <= (int)((new HTuple(hv_i_SrcImgIndex.TupleLength()
                )) - 1); hv_index = (int)hv_index + 1)
            {
                //返回当前索引在查找页面的位置 -1--没找到
                HOperatorSet.TupleFind(hv_i_KeyIndex, hv_i_SrcImgIndex.TupleSelect(
                    hv_index), out hv_taskIndex);
                // A source index missing from the key list stops the mapping with -1. Indices
                // already mapped stay in hv_o_DstImgIndex, so a caller must check the code before
                // using it.
                if ((int)(new HTuple(hv_taskIndex.TupleEqual(-1))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "failed";
                    return;
                }
                hv_taskName = hv_i_ValueTask.TupleSelect(hv_taskIndex);
                //返回当前task在task列表page页面的位置 -1--没找到(相机采集页面肯定有这个值 -2--默认值)
                HOperatorSet.TupleFind(hv_i_CurTaskName, hv_taskName, out hv_taskIndex);
                // A task name absent from the current list does not fail the mapping. It becomes
                // -2, so the stored index comes out as -1.
                if ((int)(new HTuple(hv_taskIndex.TupleEqual(-1))) != 0)
                {
                    hv_taskIndex = -2;
                }
                // TupleFind positions are zero-based, and the +1 turns them into the one-based
                // indices that SelectObj expects elsewhere in this class.
                hv_dstIndex = hv_taskIndex + 1;
                hv_o_DstImgIndex = hv_o_DstImgIndex.TupleConcat(hv_dstIndex);
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "success";
            return;
        }
    }
}
