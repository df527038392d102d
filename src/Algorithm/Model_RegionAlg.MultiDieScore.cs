/*
 * Reads every die's image set, picks one golden image and one IC-finding image per die, and finds
 * each target region's best model match to get a score and a rigid pose. A die's images are read
 * by parallel HDevThreads that are joined before the next die starts. A second pass then walks the
 * dies in the same order, so index j of every output lines up with index i of hvec_i_ImageFiles.
 * For each die and target, each model is searched inside its mapped, dilated match region. The
 * best pose gives a matrix back to the model origin and places the inspection regions on the
 * image.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm {
    public partial class Model_RegionAlg {
        /// <summary>
        /// hvec_i_ImageFiles holds one tuple of image paths per die. hv_i_FindIcImgIdx and
        /// hv_i_IcGoldenImgIdx are 1-based positions in each tuple. Model ID n is paired with the
        /// n-th object of ho_i_MatchRegs. hv_i_ModelType 0 selects NCC matching and any other value
        /// selects shape matching. ho_i_InspectRegs is placed on the image through a pose built
        /// from the origin, so it is relative to the model origin.
        /// </summary>
        public static void get_goldenImage_path_score_multiDie(HObject ho_i_TarRegs, HObject ho_i_MatchRegs,
  HObject ho_i_InspectRegs, out HObject ho_o_IcGoldenImgs, out HObjectVector hvec_o_IcInspectRegs,
  HTupleVector hvec_i_ImageFiles, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat,
  HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_DilationSize, HTuple hv_i_MatchNum,
  HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx,
  out HTupleVector hvec_o_MatchScore, out HTupleVector hvec_o_HomMat2DToImage, out HTuple hv_o_ImagePath,
  out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr) {



            // Every image-reading HDevThread below is created against this context, which stays
            // open until the method returns or throws.
            using (HDevThreadContext parallelizationContext = new HDevThreadContext()) {
                HDevThread devThread;

                // Local iconic variables 

                HObject ho_EmptyObject, ho_EmptyImage, ho_GoldenImgsConcat, ho_FindIcImgsConcat;
                // Each HObject is disposed before it is reassigned, so the HALCON object it held
                // before is released and not leaked.
                HObject ho_ImageConcat = null, ho_GoldenImg = null, ho_FindIcImg = null;
                HObject ho_EmptyRegion = null, ho_AffineRegs = null, ho_InspectRegs = null;
                HObject ho_TarRegion = null, ho_MatchRegion = null, ho_InspectRegsAffine = null;
                HObject ho_MatchRegionAffine = null, ho_MatchRegionDilation = null, ho_ImageReduced = null;
                HObject ho_InspectRegsToImage = null;

                // Local iconic vector variables

                HObjectVector hvec_EmptyVec = new HObjectVector(1);
                // hvec_Images has two levels: the outer index is the die and the inner index is
                // the image position in that die's path tuple.
                HObjectVector hvec_Images = new HObjectVector(2);
                HObjectVector hvec_ImagesOfDie = new HObjectVector(1);
                HObjectVector hvec_ImagesSelected = new HObjectVector(1);

                // Local control variables 

                HTuple hv_i = null, hv_ImagePathes = new HTuple();
                HTuple hv_k = new HTuple(), hv_ThreadIDs = new HTuple();
                HTuple hv_numTar = null, hv_ScoreInit = null;
                HTuple hv_numModel = null, hv_j = null;
                HTuple hv_ImgErrCode = new HTuple(), hv_ImgErrStr = new HTuple();
                HTuple hv_MatchScore = new HTuple(), hv_m = new HTuple();
                HTuple hv_MaxScore = new HTuple(), hv_MatchRow = new HTuple();
                HTuple hv_MatchColumn = new HTuple(), hv_MatchAngle = new HTuple();
                HTuple hv_n = new HTuple(), hv_HomMat2D = new HTuple();
                HTuple hv_MapResult = new HTuple(), hv_ErrCode = new HTuple();
                HTuple hv_ErrStr = new HTuple(), hv_rows_min = new HTuple();
                HTuple hv_cols_min = new HTuple(), hv_Row = new HTuple();
                HTuple hv_Column = new HTuple(), hv_Angle = new HTuple();
                HTuple hv_Score = new HTuple(), hv_HomMat2DToImg = new HTuple();
                HTuple hv_HomMat2DInspect = new HTuple();

                // Local control vector variables

                HTupleVector hvec_ThreadIDs = new HTupleVector(1);
                // Per die, this holds one 2D matrix per target region, at index target number
                // minus one.
                HTupleVector hvec_HomMat2DToImage = new HTupleVector(1);

                // Initialize local and output iconic variables 
                HOperatorSet.GenEmptyObj(out ho_o_IcGoldenImgs);
                HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                HOperatorSet.GenEmptyObj(out ho_EmptyImage);
                HOperatorSet.GenEmptyObj(out ho_GoldenImgsConcat);
                HOperatorSet.GenEmptyObj(out ho_FindIcImgsConcat);
                HOperatorSet.GenEmptyObj(out ho_ImageConcat);
                HOperatorSet.GenEmptyObj(out ho_GoldenImg);
                HOperatorSet.GenEmptyObj(out ho_FindIcImg);
                HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
                HOperatorSet.GenEmptyObj(out ho_AffineRegs);
                HOperatorSet.GenEmptyObj(out ho_InspectRegs);
                HOperatorSet.GenEmptyObj(out ho_TarRegion);
                HOperatorSet.GenEmptyObj(out ho_MatchRegion);
                HOperatorSet.GenEmptyObj(out ho_InspectRegsAffine);
                HOperatorSet.GenEmptyObj(out ho_MatchRegionAffine);
                HOperatorSet.GenEmptyObj(out ho_MatchRegionDilation);
                HOperatorSet.GenEmptyObj(out ho_ImageReduced);
                HOperatorSet.GenEmptyObj(out ho_InspectRegsToImage);
                hvec_o_IcInspectRegs = new HObjectVector(1);
                try {
                    // These values are replaced with 0 and a success text only when every step
                    // completes; a HALCON failure leaves the method by rethrowing, not through
                    // these outputs.
                    hv_o_ErrCode = -2;
                    hv_o_ErrStr = "initializing";
                    ho_EmptyObject.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
                        // The helper disposes the temporary vectors it is given when its block
                        // ends, and Take keeps the returned vector out of that disposal.
                        hvec_EmptyVec = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObject))));
                    }
                    ho_o_IcGoldenImgs.Dispose();
                    ho_o_IcGoldenImgs = ho_EmptyObject.CopyObj(1, -1);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
                        // The output starts with one empty entry at index 0, so a caller gets a
                        // one-element vector even when no dies are given; the first die overwrites
                        // it.
                        hvec_o_IcInspectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObject))));
                    }
                    // The score output also starts with one empty tuple at index 0, which die 0
                    // overwrites.
                    hvec_o_MatchScore = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    // The outer level is the die and the inner level is the target region, each
                    // with an empty placeholder at index 0.
                    hvec_o_HomMat2DToImage = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                    hv_o_ImagePath = new HTuple();
                    ho_EmptyImage.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_EmptyImage);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
                        hvec_Images = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyImage)))));
                    }
                    ho_GoldenImgsConcat.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_GoldenImgsConcat);
                    ho_FindIcImgsConcat.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_FindIcImgsConcat);
                    // The loop runs inclusively from 0 to the die count minus one; for example, 3
                    // dies give i = 0, 1, 2, and with no dies the body never runs.
                    HTuple end_val32 = new HTuple(((HVector)hvec_i_ImageFiles).Length) - 1;
                    HTuple step_val32 = 1;
                    for (hv_i = 0; hv_i.Continue(end_val32, step_val32); hv_i = hv_i.TupleAdd(step_val32)) {
                        // This is die i's tuple of paths, one path per image.
                        hv_ImagePathes = hvec_i_ImageFiles[(int)hv_i].T.Clone();
                        ho_ImageConcat.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_ImageConcat);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
                            // The per-die vector is reset so this die's result cannot hold images
                            // from the previous die; thread k = 0 overwrites the placeholder at
                            // index 0.
                            hvec_ImagesOfDie = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyImage))));
                        }
                        hvec_ThreadIDs = new HTupleVector(1);
                        // All threads of this die share this variable through their closures, so
                        // if several reads fail, only one of the exceptions is kept.
                        HalconException readError = null;
                        // One thread is started per path, with k as a 0-based path index.
                        for (hv_k = 0; (int)hv_k <= (int)(new HTuple(hv_ImagePathes.TupleLength()) - 1); hv_k = (int)hv_k + 1) {
                            // The callback takes the path from control input slot 0 and stores the
                            // image in iconic output slot 0; the trailing 1, 1 declare one control
                            // input and one iconic output.
                            devThread = new HDevThread(parallelizationContext, new HDevThread.ProcCallback((HDevThread devThreadCB) => {
                                try {
                                    HTuple hv_ImagePath = devThreadCB.GetInputCtrlParamTuple(0);
                                    HObject ho_Image;
                                    HOperatorSet.ReadImage(out ho_Image, hv_ImagePath);
                                    devThreadCB.StoreOutputIconicParamObject(0, ho_Image);
                                    devThreadCB.Exit();
                                    // The thread context is exited and disposed on both success
                                    // and failure; a failure is rethrown at once when the procedure
                                    // ran as a direct call, otherwise it is rethrown after the join.
                                    devThreadCB.Dispose();
                                }
                                catch (HalconException HDevExpDefaultException) {
                                    bool directCall = devThreadCB.IsDirectCall();
                                    readError = HDevExpDefaultException;
                                    devThreadCB.Exit();
                                    devThreadCB.Dispose();
                                    if (directCall)
                                        throw HDevExpDefaultException;
                                }
                            }), 1, 1);
                            devThread.SetInputCtrlParamTuple(0, hv_ImagePathes.TupleSelect(hv_k));
                            HTuple hv_ParIndex = new HTuple(hv_k);
                            // Binding with index k puts the image of path k at position k, so the
                            // image order follows the path order whichever thread finishes first.
                            devThread.BindOutputIconicParamVector(0, false, hvec_ImagesOfDie, hv_ParIndex);
                            HTuple hv_ThreadID;
                            devThread.ParStart(out hv_ThreadID);
                            // Thread IDs are stored by image index; hvec_ThreadIDs is cleared for
                            // every die, so only this die's threads are joined.
                            hvec_ThreadIDs[(int)hv_k].T = hv_ThreadID;
                        }
                        // The collected IDs cover only this die's threads, because the vector was
                        // recreated above.
                        hv_ThreadIDs = hvec_ThreadIDs.ConvertVectorToTuple();
                        // The images are used only after all of this die's threads have been
                        // joined; selecting earlier could hit the placeholder or a missing entry.
                        HDevThread.ParJoin(hv_ThreadIDs);
                        // The stored read failure is raised after the join, so the outer catch
                        // disposes the locals and passes it on.
                        if (readError != null)
                            throw readError;
                        {
                            HObject ExpTmpOutVar_0;
                            // The index is 1-based, so hv_i_FindIcImgIdx = 1 takes the image of
                            // the first path. One image is appended per die, so object i+1 of the
                            // concatenation belongs to die i.
                            HOperatorSet.ConcatObj(ho_FindIcImgsConcat, hvec_ImagesOfDie[(int)(hv_i_FindIcImgIdx - 1)].O,
                                out ExpTmpOutVar_0);
                            ho_FindIcImgsConcat.Dispose();
                            ho_FindIcImgsConcat = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // The golden image is chosen the same way, giving one golden image per
                            // die in die order.
                            HOperatorSet.ConcatObj(ho_GoldenImgsConcat, hvec_ImagesOfDie[(int)(hv_i_IcGoldenImgIdx - 1)].O,
                                out ExpTmpOutVar_0);
                            ho_GoldenImgsConcat.Dispose();
                            ho_GoldenImgsConcat = ExpTmpOutVar_0;
                        }
                        // hv_o_ImagePath ends with exactly one golden-image path per die, aligned
                        // with ho_o_IcGoldenImgs.
                        hv_o_ImagePath = hv_o_ImagePath.TupleConcat(
                            hv_ImagePathes.TupleSelect(hv_i_IcGoldenImgIdx - 1));
                        // Die i's full image set is kept at index i for the matching pass below.
                        hvec_Images[(int)hv_i] = hvec_ImagesOfDie.Clone();
                    }
                    ho_o_IcGoldenImgs.Dispose();
                    ho_o_IcGoldenImgs = ho_GoldenImgsConcat.CopyObj(1, -1);
                    // The number of target regions sets the inner loop bound and the length of
                    // each die's score tuple.
                    HOperatorSet.CountObj(ho_i_TarRegs, out hv_numTar);
                    HOperatorSet.TupleGenConst(hv_numTar, 0, out hv_ScoreInit);
                    // The number of models is the number of IDs, and each model n is searched
                    // inside match region n.
                    hv_numModel = new HTuple(hv_i_ModelID.TupleLength());
                    HTuple end_val57 = new HTuple(((HVector)hvec_i_ImageFiles).Length) - 1;
                    HTuple step_val57 = 1;
                    for (hv_j = 0; hv_j.Continue(end_val57, step_val57); hv_j = hv_j.TupleAdd(step_val57)) {
                        ho_GoldenImg.Dispose();
                        // SelectObj counts from 1, so die j's golden and IC-finding images sit at
                        // position j+1.
                        HOperatorSet.SelectObj(ho_GoldenImgsConcat, out ho_GoldenImg, hv_j + 1);
                        ho_FindIcImg.Dispose();
                        HOperatorSet.SelectObj(ho_FindIcImgsConcat, out ho_FindIcImg, hv_j + 1);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
                            hvec_ImagesSelected = dh.Take(hvec_Images[(int)hv_j]);
                        }
                        ho_ImageConcat.Dispose();
                        // The die's image set is flattened into one object tuple for the mapping
                        // step.
                        HTV_Vector_to_ObjectConcat_1d(hvec_ImagesSelected, out ho_ImageConcat, out hv_ImgErrCode,
                            out hv_ImgErrStr);
                        ho_EmptyRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
                        ho_AffineRegs.Dispose();
                        // AffineRegs collects the placed inspection regions of all targets of this
                        // die and restarts empty for every die.
                        ho_AffineRegs = ho_EmptyRegion.CopyObj(1, -1);
                        ho_InspectRegs.Dispose();
                        ho_InspectRegs = ho_EmptyRegion.CopyObj(1, -1);
                        hv_MatchScore = new HTuple();
                        // The placeholder at index 0 is overwritten by target m = 1.
                        hvec_HomMat2DToImage = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                        HTuple end_val72 = hv_numTar;
                        HTuple step_val72 = 1;
                        // m runs from 1 to hv_numTar inclusive; with no targets the loop is
                        // skipped, the score tuple stays empty and AffineRegs stays empty.
                        for (hv_m = 1; hv_m.Continue(end_val72, step_val72); hv_m = hv_m.TupleAdd(step_val72)) {
                            ho_TarRegion.Dispose();
                            HOperatorSet.SelectObj(ho_i_TarRegs, out ho_TarRegion, hv_m);
                            // These defaults remain when no model yields a better score: score 0,
                            // position -1, -1 and angle 0.
                            hv_MaxScore = 0;
                            hv_MatchRow = -1;
                            hv_MatchColumn = -1;
                            hv_MatchAngle = 0;
                            HTuple end_val76 = hv_numModel;
                            HTuple step_val76 = 1;
                            // Models are tried in order, and a later model replaces the current
                            // best only with a strictly greater score, so on a tie the earlier
                            // model's pose is kept.
                            for (hv_n = 1; hv_n.Continue(end_val76, step_val76); hv_n = hv_n.TupleAdd(step_val76)) {
                                ho_MatchRegion.Dispose();
                                HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_n);
                                // The mapping depends on the target region and the die's images,
                                // not on n. Its HomMat2D moves the match region into this die
                                // before the search.
                                HTV_confirm_mapping_matrix(ho_ImageConcat, ho_TarRegion, hv_i_ModelPath,
                                    hv_i_RecipePath, hv_i_IcOnWhat, out hv_HomMat2D, out hv_MapResult,
                                    out hv_ErrCode, out hv_ErrStr);
                                // When the mapping reports a nonzero error code, this model is
                                // skipped for the target; if that happens for all models, the
                                // defaults above are kept.
                                if ((int)(new HTuple(hv_ErrCode.TupleEqual(0))) != 0) {
                                    ho_InspectRegsAffine.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegsAffine,
                                        hv_HomMat2D, "nearest_neighbor");
                                    ho_MatchRegionAffine.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_MatchRegion, out ho_MatchRegionAffine,
                                        hv_HomMat2D, "nearest_neighbor");
                                    ho_MatchRegionDilation.Dispose();
                                    // The mapped match region is grown by hv_i_DilationSize to
                                    // form the search area.
                                    HTV_region_dilation(ho_MatchRegionAffine, out ho_MatchRegionDilation,
                                        hv_i_DilationSize, out hv_rows_min, out hv_cols_min);
                                    ho_ImageReduced.Dispose();
                                    // Reducing the IC-finding image's domain to that area limits
                                    // the model search to it.
                                    HOperatorSet.ReduceDomain(ho_FindIcImg, ho_MatchRegionDilation, out ho_ImageReduced);
                                    //get pattern match score
                                    if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0) {
                                        // Matches scoring below 0.2 are not returned, so an output
                                        // score of 0 means no model reached that level; 0.5 is the
                                        // allowed overlap, and 0 levels lets the model's own
                                        // pyramid count apply.
                                        HOperatorSet.FindNccModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(hv_n - 1),
                                            hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_i_MatchNum, 0.5, "true", 0,
                                            out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                    }
                                    else {
                                        // Same limits as the NCC search, with least-squares
                                        // subpixel refinement and a greediness of 0.9.
                                        HOperatorSet.FindShapeModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(hv_n - 1),
                                            hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_i_MatchNum, 0.5, "least_squares",
                                            0, 0.9, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                    }
                                    // Only the first score returned is compared to the maximum
                                    // when several matches are found, and only that first row,
                                    // column and angle are kept.
                                    if ((int)((new HTuple((new HTuple(hv_Score.TupleLength())).TupleGreater(
                                        0))).TupleAnd(new HTuple(hv_Score.TupleGreater(hv_MaxScore)))) != 0) {
                                        hv_MaxScore = hv_Score.TupleSelect(0);
                                        hv_MatchRow = hv_Row.TupleSelect(0);
                                        hv_MatchColumn = hv_Column.TupleSelect(0);
                                        hv_MatchAngle = hv_Angle.TupleSelect(0);
                                    }
                                }
                            }
                            // One score is appended per target, so die j's score tuple has
                            // hv_numTar entries in target order.
                            hv_MatchScore = hv_MatchScore.TupleConcat(hv_MaxScore);
                            // The matrix maps the found pose onto the origin. With the defaults
                            // (row -1, column -1, angle 0), it is a pure shift by +1 row and +1
                            // column.
                            HOperatorSet.VectorAngleToRigid(hv_MatchRow, hv_MatchColumn, hv_MatchAngle, 0, 0, 0,
                                out hv_HomMat2DToImg);
                            hvec_HomMat2DToImage[(int)(hv_m - 1)] = new HTupleVector(hv_HomMat2DToImg).Clone();
                            // This is the opposite direction, from the origin to the found pose;
                            // with the defaults, it shifts by -1 row and -1 column.
                            HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_MatchRow, hv_MatchColumn, hv_MatchAngle,
                                out hv_HomMat2DInspect);
                            ho_InspectRegsToImage.Dispose();
                            // The inspection regions are moved from model-origin coordinates onto
                            // the found IC in the image.
                            HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegsToImage,
                                hv_HomMat2DInspect, "nearest_neighbor");
                            {
                                HObject ExpTmpOutVar_0;
                                // Targets are appended in order, so with k inspection regions,
                                // target m's copies take positions (m-1)*k+1 to m*k.
                                HOperatorSet.ConcatObj(ho_AffineRegs, ho_InspectRegsToImage, out ExpTmpOutVar_0);
                                ho_AffineRegs.Dispose();
                                ho_AffineRegs = ExpTmpOutVar_0;
                            }
                        }
                        // Die j's placed regions, scores and matrices are stored at index j,
                        // replacing the placeholder when j is 0.
                        hvec_o_IcInspectRegs[(int)hv_j] = new HObjectVector(ho_AffineRegs.CopyObj(1, -1));
                        hvec_o_MatchScore[(int)hv_j] = new HTupleVector(hv_MatchScore).Clone();
                        hvec_o_HomMat2DToImage[(int)hv_j] = hvec_HomMat2DToImage.Clone();
                    }
                    // This success code is set only after every die has been processed.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "get golden image path and score success!";
                    // Only locals are released here; ho_o_IcGoldenImgs and the output vectors go
                    // back to the caller, who then owns them.
                    ho_EmptyObject.Dispose();
                    ho_EmptyImage.Dispose();
                    ho_GoldenImgsConcat.Dispose();
                    ho_FindIcImgsConcat.Dispose();
                    ho_ImageConcat.Dispose();
                    ho_GoldenImg.Dispose();
                    ho_FindIcImg.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_AffineRegs.Dispose();
                    ho_InspectRegs.Dispose();
                    ho_TarRegion.Dispose();
                    ho_MatchRegion.Dispose();
                    ho_InspectRegsAffine.Dispose();
                    ho_MatchRegionAffine.Dispose();
                    ho_MatchRegionDilation.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_InspectRegsToImage.Dispose();
                    hvec_EmptyVec.Dispose();
                    hvec_Images.Dispose();
                    hvec_ImagesOfDie.Dispose();
                    hvec_ImagesSelected.Dispose();
                    return;
                }
                catch (HalconException HDevExpDefaultException1) {
                    // On any HALCON failure the same locals are released before the exception is
                    // passed on, so the caller never sees error code 0 on this path.
                    ho_EmptyObject.Dispose();
                    ho_EmptyImage.Dispose();
                    ho_GoldenImgsConcat.Dispose();
                    ho_FindIcImgsConcat.Dispose();
                    ho_ImageConcat.Dispose();
                    ho_GoldenImg.Dispose();
                    ho_FindIcImg.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_AffineRegs.Dispose();
                    ho_InspectRegs.Dispose();
                    ho_TarRegion.Dispose();
                    ho_MatchRegion.Dispose();
                    ho_InspectRegsAffine.Dispose();
                    ho_MatchRegionAffine.Dispose();
                    ho_MatchRegionDilation.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_InspectRegsToImage.Dispose();
                    hvec_EmptyVec.Dispose();
                    hvec_Images.Dispose();
                    hvec_ImagesOfDie.Dispose();
                    hvec_ImagesSelected.Dispose();

                    throw HDevExpDefaultException1;
                }
            }
        }
    }
}
