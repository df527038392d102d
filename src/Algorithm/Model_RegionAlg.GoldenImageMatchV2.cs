/*
 * Builds golden mean and standard-deviation images for inspection from sets of sample images. For
 * each training region, every image set is read in parallel, and one chosen image is searched with
 * each NCC or shape model inside its mapped match region. When the best score beats the minimum, a
 * second chosen image is moved into the matched model frame, and its inspect-box crop is added to
 * running sums of values and of squares. The sums are then merged or kept per region, turned into
 * mean and deviation, optionally refined by masking out outlier samples, and painted into copies
 * of the input mean and std images.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns ErrCode 0 on success and -1 with "Training set not enough" when accepted images
        /// fall below i_MinTrainSet. HALCON errors, including failed image reads, leave as
        /// exceptions. Each entry of i_ModelID is paired by position with the same-numbered object
        /// of i_MatchRegs. i_FindIcImgIdx and i_IcGoldenImgIdx are 1-based positions inside one
        /// image set. With i_MultiModelMode nonzero, the outputs hold one mean and std image per
        /// training region; otherwise they hold one of each.
        /// </summary>
        public static void HTV_CreateGoldenImage_Match_Recipe_V2(HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
      HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs,
      out HObject ho_o_MeanImage, out HObject ho_o_StdImage, HTuple hv_i_ModelType, HTuple hv_i_ModelID,
      HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_MinScore, HTuple hv_i_MultiModelMode,
      HTupleVector hvec_i_ImageFiles, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath,
      HTuple hv_i_IcOnWhat, HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx, HTuple hv_i_MinTrainSet,
      HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrString )
        {
            // The context owns the parallel read threads started below. Every thread started in
            // one image set is joined before that set's images are used.
            using (HDevThreadContext context = new HDevThreadContext())
            {
                HDevThread taskOwnerOfReadImage;
                HObject[] OTemp = new HObject[20];

                // Initialize local and output iconic variables 
                HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                HOperatorSet.GenEmptyObj(out HObject ho_FindImage);
                HOperatorSet.GenEmptyObj(out HObject ho_MeanOutImage);
                HOperatorSet.GenEmptyObj(out HObject ho_StdOutImage);
                HOperatorSet.GenEmptyObj(out HObject ho_MeanObts);
                HOperatorSet.GenEmptyObj(out HObject ho_PowObts);
                HOperatorSet.GenEmptyObj(out HObject ho_TrainingRegion);
                HOperatorSet.GenEmptyObj(out HObject ho_SumTile);
                HOperatorSet.GenEmptyObj(out HObject ho_PowSumTile);
                HOperatorSet.GenEmptyObj(out HObject ho_GoldenTileImage);
                HOperatorSet.GenEmptyObj(out HObject ho_GoldenPowTileImage);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageConcat);
                HOperatorSet.GenEmptyObj(out HObject ho_ReadImages);
                HOperatorSet.GenEmptyObj(out HObject ho_GoldenImage);
                HOperatorSet.GenEmptyObj(out HObject ho_MatchRegion);
                HOperatorSet.GenEmptyObj(out HObject ho_InspectRegion);
                HOperatorSet.GenEmptyObj(out HObject ho_MatchRegionAffineTrans);
                HOperatorSet.GenEmptyObj(out HObject ho_MatchRegionDilation);
                HOperatorSet.GenEmptyObj(out HObject ho_MatchImageReduced);
                HOperatorSet.GenEmptyObj(out HObject ho_MatchImage);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageReduced);
                HOperatorSet.GenEmptyObj(out HObject ho_Image1CropDomain);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageConverted);
                HOperatorSet.GenEmptyObj(out HObject ho_PowerImage);
                HOperatorSet.GenEmptyObj(out HObject ho_ObtImage);
                HOperatorSet.GenEmptyObj(out HObject ho_MeanObtsSum);
                HOperatorSet.GenEmptyObj(out HObject ho_PowObtsSum);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageMean);
                HOperatorSet.GenEmptyObj(out HObject ho_ImagePowMean);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageMeanPow);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageVariance);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageDeviation);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankN);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankValid);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankMean);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageScaled);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankAdd);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankSub);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageMeanByte);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageMeanUpper);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageMeanLower);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidCountImage);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidCountTile);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankAddCrop);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageRankSubCrop);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageUpperCrop);
                HOperatorSet.GenEmptyObj(out HObject ho_ImageLowerCrop);
                HOperatorSet.GenEmptyObj(out HObject ho_TrainImage);
                HOperatorSet.GenEmptyObj(out HObject ho_TrainImageCrop);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionLight);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionDark);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionRankUnion);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionUpper);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionLower);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionRangeUnion);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionUnion);
                HOperatorSet.GenEmptyObj(out HObject ho_ConnectedRegions);
                HOperatorSet.GenEmptyObj(out HObject ho_SelectedRegions);
                HOperatorSet.GenEmptyObj(out HObject ho_SelectedUnion);
                HOperatorSet.GenEmptyObj(out HObject ho_RegionDilation);
                HOperatorSet.GenEmptyObj(out HObject ho_BinImageRegion);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidMask);
                HOperatorSet.GenEmptyObj(out HObject ho_TrainImageReal);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidImage);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidImagePow);
                HOperatorSet.GenEmptyObj(out HObject ho_FewValidRegion);
                HOperatorSet.GenEmptyObj(out HObject ho_EnoughValidBin);
                HOperatorSet.GenEmptyObj(out HObject ho_EnoughValidMask);
                HOperatorSet.GenEmptyObj(out HObject ho_ValidCountMasked);
                HOperatorSet.GenEmptyObj(out HObject ho_FewValidBin);
                HOperatorSet.GenEmptyObj(out HObject ho_FewValidMask);
                HOperatorSet.GenEmptyObj(out HObject ho_FewValidMean);
                HOperatorSet.GenEmptyObj(out HObject ho_FewValidPowMean);
                HOperatorSet.GenEmptyObj(out HObject ho_RefinedMean);
                HOperatorSet.GenEmptyObj(out HObject ho_RefinedPowMean);
                HOperatorSet.GenEmptyObj(out HObject ho_RefinedVariance);

                // hvec_TrainImages keeps, per training region, the accepted golden images moved
                // into the model frame with their domain cut to the inspect regions; the refine
                // step reads them back by region index.
                HObjectVector hvec_TrainImages = new HObjectVector(1);
                HObjectVector hvec_ReadImages = new HObjectVector(1);
                HTupleVector hvec_ThreadHandles = new HTupleVector(1);

                // Local control variables 
                HTuple hv_AssignCounter = new HTuple();
                HTuple hv_InspectRegsY1 = new HTuple(), hv_InspectRegsX1 = new HTuple();
                HTuple hv_InspectRegsY2 = new HTuple(), hv_InspectRegsX2 = new HTuple();
                HTuple hv_InspectRegsWidth = new HTuple(), hv_InspectRegsHeight = new HTuple();
                HTuple hv_ImageWidth = new HTuple(), hv_ImageHeight = new HTuple();
                HTuple hv_NumberTrainingReg = new HTuple(), hv_AssignCounterTrainModel = new HTuple();
                HTuple hv_ModelNum = new HTuple(), hv_TrainRegIndex = new HTuple();
                HTuple hv_ImageCounter = new HTuple(), hv_ImageFiles = new HTuple();
                HTuple hv_LoopCounter = new HTuple(), hv_ThreadHandles = new HTuple();
                HTuple hv_BestScore = new HTuple(), hv_RowMatchReg = new HTuple();
                HTuple hv_ColumnMatchReg = new HTuple(), hv_PhiMatchReg = new HTuple();
                HTuple hv_NumMatches = new HTuple(), hv_ModelIndex = new HTuple();
                HTuple hv_IcMapMatHom2D = new HTuple(), hv_IcOffset = new HTuple();
                HTuple hv_MapErrCode = new HTuple(), hv_MapErrStr = new HTuple();
                HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
                HTuple hv_Angle = new HTuple(), hv_Score = new HTuple();
                HTuple hv_HomMat2DRotate = new HTuple(), hv_ModelLoopNum = new HTuple();
                HTuple hv_TrainSum = new HTuple(), hv_Index = new HTuple();
                HTuple hv_ChannelCount = new HTuple(), hv_RankIndex = new HTuple();
                HTuple hv_TrainIndex = new HTuple(), hv_NumberSelected = new HTuple();
                HTuple hv_MinCount = new HTuple(), hv_MaxCount = new HTuple();
                HTuple hv_RangeCount = new HTuple(), hv_CountThresh = new HTuple();

                //***************************************************************
                //Start 
                //***************************************************************

                try
                {
                    // -2 marks work in progress. Only the return paths below replace it, with -1
                    // for too few training images or 0 for success.
                    hv_o_ErrCode = -2;
                    hv_o_ErrString = "initializing";

                    //***************************************************************
                    //Set New InspectRegion
                    //***************************************************************
                    ho_MeanOutImage.Dispose();
                    // New images, not the inputs, carry the input mean and std values with the
                    // inspect regions set to 0. The computed mean and deviation are painted into
                    // them at the end, so a pixel keeps its input value only where the painted
                    // image has no domain.
                    HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_MeanImageAll, out ho_MeanOutImage,
                        0, "fill");
                    ho_StdOutImage.Dispose();
                    HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_StdImageAll, out ho_StdOutImage,
                        0.0, "fill");

                    hv_AssignCounter = 0;

                    // The bounding box of the inspect regions fixes the size of every accumulator
                    // tile and the offset used to place tiles back in the full frame. For example,
                    // X1 = 100 and X2 = 299 give a width of 200.
                    HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_InspectRegsY1, out hv_InspectRegsX1,
                        out hv_InspectRegsY2, out hv_InspectRegsX2);
                    hv_InspectRegsWidth = hv_InspectRegsX2 - hv_InspectRegsX1 + 1;
                    hv_InspectRegsHeight = hv_InspectRegsY2 - hv_InspectRegsY1 + 1;
                    // The full-frame size of the input mean image is the canvas size for every
                    // TileImagesOffset call, so sums, counts and the painted outputs line up pixel
                    // for pixel with the inputs.
                    HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_ImageWidth, out hv_ImageHeight);

                    ho_o_MeanImage.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                    ho_o_StdImage.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                    ho_MeanObts.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_MeanObts);
                    ho_PowObts.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_PowObts);

                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_TrainImages = dh.Add(new HObjectVector(1));
                    }

                    //***************************************************************
                    //Start For for train model
                    //***************************************************************
                    HOperatorSet.CountObj(ho_i_TarRegs, out hv_NumberTrainingReg);
                    // One counter per training region, all starting at 0, records how many image
                    // sets passed the score test for that region. With 3 regions it starts as [0,
                    // 0, 0].
                    HOperatorSet.TupleGenConst(hv_NumberTrainingReg, 0, out hv_AssignCounterTrainModel);

                    // One match pass runs per model handle, so i_MatchRegs must supply at least
                    // that many objects for SelectObj to find a region for each model.
                    hv_ModelNum = new HTuple(hv_i_ModelID.TupleLength());

                    HTuple hv_EndValReg = hv_NumberTrainingReg;
                    HTuple hv_StepValReg = 1;
                    // The loop is 1-based because SelectObj counts objects from 1. With no
                    // training regions no sums are built, and in merged mode the total of 0 then
                    // fails the training-set check whenever i_MinTrainSet is above 0.
                    for (hv_TrainRegIndex = 1; hv_TrainRegIndex.Continue(hv_EndValReg, hv_StepValReg); hv_TrainRegIndex = hv_TrainRegIndex.TupleAdd(hv_StepValReg))
                    {
                        ho_TrainingRegion.Dispose();
                        HOperatorSet.SelectObj(ho_i_TarRegs, out ho_TrainingRegion, hv_TrainRegIndex);

                        ho_GoldenTileImage.Dispose();
                        // These are real-typed tiles of the inspect-box size, created with 0 gray
                        // values, so each region's sums of values and of squares start from zero.
                        HOperatorSet.GenImageConst(out ho_GoldenTileImage, "real", hv_InspectRegsWidth,
                            hv_InspectRegsHeight);

                        ho_GoldenPowTileImage.Dispose();
                        HOperatorSet.GenImageConst(out ho_GoldenPowTileImage, "real", hv_InspectRegsWidth,
                            hv_InspectRegsHeight);

                        // ImageConcat is rebuilt per training region. A copy of it is stored in
                        // hvec_TrainImages after the image loop, because this variable is disposed
                        // and reused for the next region.
                        ho_ImageConcat.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_ImageConcat);

                        //***************************************************************
                        //Train Model with multiple images
                        //***************************************************************
                        HTuple hv_EndValImg = new HTuple(hvec_i_ImageFiles.Length) - 1;
                        HTuple hv_StepValImg = 1;
                        for (hv_ImageCounter = 0; hv_ImageCounter.Continue(hv_EndValImg, hv_StepValImg); hv_ImageCounter = hv_ImageCounter.TupleAdd(hv_StepValImg))
                        {
                            hv_ImageFiles = hvec_i_ImageFiles[(int)hv_ImageCounter].T.Clone();
                            ho_ReadImages.Dispose();
                            HOperatorSet.GenEmptyObj(out ho_ReadImages);
                            using (HDevDisposeHelper dh1 = new HDevDisposeHelper())
                            {
                                // Take removes the new vector from the helper, so it is not
                                // disposed when the using block ends and can receive the thread
                                // outputs.
                                hvec_ReadImages = dh1.Take(dh1.Add(new HObjectVector(1)));
                            }
                            hvec_ThreadHandles = new HTupleVector(1);
                            // The delegates capture this local, so every read thread of this set
                            // writes into the same variable. If several reads fail, only the last
                            // error written is rethrown.
                            HalconException readError = null;

                            //***************************************
                            //Read Image in Parallel
                            //***************************************
                            for (hv_LoopCounter = 0; (int)hv_LoopCounter <= (int)((new HTuple(hv_ImageFiles.TupleLength())) - 1); hv_LoopCounter = (int)hv_LoopCounter + 1)
                            {
                                // Each thread reads the single file named by its input parameter
                                // and stores the image as its output. On a failed read it records
                                // the error instead of losing it inside the thread.
                                taskOwnerOfReadImage = new HDevThread(context, delegate (HDevThread devThreadCB)
                                {
                                    try
                                    {
                                        HTuple inCtrlParam;
                                        HObject ho_ParallelImage;

                                        inCtrlParam = devThreadCB.GetInputCtrlParamTuple(0);

                                        HOperatorSet.ReadImage(out ho_ParallelImage, inCtrlParam);

                                        devThreadCB.StoreOutputIconicParamObject(0, ho_ParallelImage);
                                        devThreadCB.Exit();
                                        devThreadCB.Dispose();
                                    }
                                    catch (HalconException HDevEx)
                                    {
                                        // A direct (non-parallel) call rethrows read errors. A
                                        // parallel thread records them, and they are rethrown
                                        // after the join.
                                        bool toBeRePropagated = devThreadCB.IsDirectCall();
                                        readError = HDevEx;
                                        devThreadCB.Exit();
                                        devThreadCB.Dispose();
                                        if (toBeRePropagated)
                                            throw HDevEx;
                                    }
                                }, 1, 1);

                                // Each thread gets exactly one file name, selected by the current
                                // loop position.
                                taskOwnerOfReadImage.SetInputCtrlParamTuple(0, hv_ImageFiles.TupleSelect(hv_LoopCounter));

                                HTuple voStart = new HTuple(); voStart[0] = hv_LoopCounter;

                                // Binding the output to slot LoopCounter of hvec_ReadImages keeps
                                // the images in file-name order, whatever order the threads finish
                                // in.
                                taskOwnerOfReadImage.BindOutputIconicParamVector(0, false,
                                    hvec_ReadImages, voStart);

                                // The handle is kept so that all threads of this set can be joined
                                // together once every read has been started.
                                taskOwnerOfReadImage.ParStart(out HTuple outThreadHandle);
                                hvec_ThreadHandles[(int)hv_LoopCounter].T = outThreadHandle;
                            }
                            hv_ThreadHandles = hvec_ThreadHandles.ConvertVectorToTuple();
                            // ParJoin waits for every read of the set. The recorded error is
                            // rethrown only after that, so no thread is still writing into
                            // hvec_ReadImages when the exception leaves.
                            HDevThread.ParJoin(hv_ThreadHandles);
                            if (readError != null)
                                throw readError;

                            //***************************************
                            //Read Image in Parallel End
                            //***************************************

                            ho_ReadImages.Dispose();
                            // The per-thread vector becomes one object tuple here, so that the
                            // find and golden images can be picked with 1-based SelectObj indices.
                            HTV_Vector_to_ObjectConcat_1d(hvec_ReadImages, out ho_ReadImages,
                                out _, out _);

                            ho_FindImage.Dispose();
                            // The search image and the training image are chosen separately. One
                            // image of the set can be used to locate the part while a different
                            // one supplies the golden pixels.
                            HOperatorSet.SelectObj(ho_ReadImages, out ho_FindImage, hv_i_FindIcImgIdx);

                            ho_GoldenImage.Dispose();
                            // This image is later moved by the found pose and accumulated. Only
                            // its pixels reach the mean and std outputs.
                            HOperatorSet.SelectObj(ho_ReadImages, out ho_GoldenImage, hv_i_IcGoldenImgIdx);

                            // The match state is reset for every image set. A best score of 0
                            // means that no search result has been kept yet. NumMatches 1 makes
                            // each search return at most one instance.
                            hv_BestScore = 0;
                            hv_RowMatchReg = -1;
                            hv_ColumnMatchReg = -1;
                            hv_PhiMatchReg = 0;
                            hv_NumMatches = 1;

                            //***************************************************************
                            //Start For for Match Model
                            //***************************************************************
                            HTuple hv_EndValModel = hv_ModelNum;
                            HTuple hv_StepValModel = 1;
                            // Every model is tried in turn, and only the highest-scoring result
                            // across all models is kept for this image set.
                            for (hv_ModelIndex = 1; hv_ModelIndex.Continue(hv_EndValModel, hv_StepValModel); hv_ModelIndex = hv_ModelIndex.TupleAdd(hv_StepValModel))
                            {
                                ho_MatchRegion.Dispose();
                                HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_ModelIndex);

                                // The mapping matrix returned here moves the stored match region
                                // into this image set's coordinates. A nonzero MapErrCode skips
                                // the model for this set.
                                HTV_confirm_mapping_matrix(ho_ReadImages, ho_TrainingRegion, hv_i_ModelPath,
                                  hv_i_RecipePath, hv_i_IcOnWhat, out hv_IcMapMatHom2D, out hv_IcOffset,
                                  out hv_MapErrCode, out hv_MapErrStr);

                                // Matching for this model runs only when the mapping error code
                                // is 0. Otherwise the model is skipped and the best score is
                                // unchanged.
                                if ((int)(new HTuple(hv_MapErrCode.TupleEqual(0))) != 0)
                                {
                                    ho_InspectRegion.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegion, hv_IcMapMatHom2D,
                                        "nearest_neighbor");

                                    ho_MatchRegionAffineTrans.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_MatchRegion, out ho_MatchRegionAffineTrans,
                                        hv_IcMapMatHom2D, "nearest_neighbor");

                                    ho_MatchRegionDilation.Dispose();
                                    // The mapped match region is passed with a size of 60 to the
                                    // helper to form the search domain. ReduceDomain then
                                    // restricts the search to that area of the find image.
                                    HTV_region_dilation(ho_MatchRegionAffineTrans, out ho_MatchRegionDilation,
                                        60, out _, out _);

                                    ho_MatchImageReduced.Dispose();
                                    HOperatorSet.ReduceDomain(ho_FindImage, ho_MatchRegionDilation,
                                        out ho_MatchImageReduced);

                                    // ModelType 0 selects NCC matching; any other value selects
                                    // shape matching. The model handle is taken at ModelIndex - 1
                                    // because the loop counts from 1 while tuple positions count
                                    // from 0.
                                    if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                                    {
                                        // The parameters are a minimum score of 0.2, one match, an
                                        // overlap of 0.5 and subpixel refinement. Pyramid level 0
                                        // uses the levels stored in the model.
                                        HOperatorSet.FindNccModel(ho_MatchImageReduced, hv_i_ModelID.TupleSelect(
                                                hv_ModelIndex - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches, 0.5,
                                            "true", 0, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                    }
                                    else
                                    {
                                        // The shape search uses the same score, match count and
                                        // overlap as the NCC search, with least-squares subpixel
                                        // refinement and a greediness of 0.9.
                                        HOperatorSet.FindShapeModel(ho_MatchImageReduced, hv_i_ModelID.TupleSelect(
                                                hv_ModelIndex - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches, 0.5,
                                            "least_squares", 0, 0.9, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                    }

                                    // An empty score tuple, meaning nothing was found, never
                                    // replaces the stored result. A later model must score
                                    // strictly higher to win, so on a tie the earlier model is
                                    // kept.
                                    if ((int)(new HTuple(new HTuple(hv_Score.TupleLength()).TupleGreater(0)).TupleAnd(
                                            new HTuple(hv_Score.TupleGreater(hv_BestScore)))) != 0)
                                    {
                                        //store the max score
                                        hv_BestScore = hv_Score.Clone();
                                        hv_RowMatchReg = hv_Row.Clone();
                                        hv_ColumnMatchReg = hv_Column.Clone();
                                        hv_PhiMatchReg = hv_Angle.Clone();
                                    }
                                }
                            }
                            //***************************************************************
                            //Match Model END
                            //***************************************************************

                            //***************************************************************
                            //Apply model
                            //***************************************************************
                            if ((int)(new HTuple(hv_BestScore.TupleGreater(hv_i_MinScore))) != 0)
                            {
                                // The score test is strict, and the best score starts at 0. When
                                // no model found anything, the set is therefore rejected for any
                                // i_MinScore of 0 or more. An accepted set adds 1 to this region's
                                // counter.
                                hv_AssignCounterTrainModel[hv_TrainRegIndex - 1] = hv_AssignCounterTrainModel.TupleSelect(
                                    hv_TrainRegIndex - 1) + 1;

                                // The rigid transform moves the found position to row 0, column 0
                                // and undoes the found angle. This puts every accepted golden
                                // image in one model-relative frame, and the inspect regions are
                                // read in that frame.
                                HOperatorSet.VectorAngleToRigid(hv_RowMatchReg, hv_ColumnMatchReg,
                                    hv_PhiMatchReg, 0, 0, 0, out hv_HomMat2DRotate);

                                ho_MatchImage.Dispose();
                                // "false" keeps the output the size of the input image. Content
                                // moved outside that frame, for example to negative coordinates,
                                // is cut off.
                                HOperatorSet.AffineTransImage(ho_GoldenImage, out ho_MatchImage, hv_HomMat2DRotate,
                                    "nearest_neighbor", "false");

                                ho_ImageReduced.Dispose();
                                // The domain-reduced image is stored in ImageConcat, and the
                                // refine step re-crops and thresholds it one sample at a time.
                                HOperatorSet.ReduceDomain(ho_MatchImage, ho_i_InspectRegs, out ho_ImageReduced);

                                //get region from die region
                                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_InspectRegsY1,
                                    out hv_InspectRegsX1, out hv_InspectRegsY2, out hv_InspectRegsX2);

                                //golden image
                                ho_Image1CropDomain.Dispose();
                                // Cropping the bounding box gives a tile of exactly the
                                // accumulator size, starting at row 0, column 0, so it can be
                                // added directly.
                                HOperatorSet.CropRectangle1(ho_MatchImage, out ho_Image1CropDomain, hv_InspectRegsY1,
                                    hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);

                                ho_ImageConverted.Dispose();
                                // Real pixels keep sums and squares beyond the byte range. A
                                // single squared value of 200 is already 40000.
                                HOperatorSet.ConvertImageType(ho_Image1CropDomain, out ho_ImageConverted, "real");

                                {
                                    HObject ExpTmpOutVar_0;
                                    // This is the running sum of values for this training region.
                                    // Its mean is later sum / count, for example (10 + 20 + 30) /
                                    // 3 = 20.
                                    HOperatorSet.AddImage(ho_GoldenTileImage, ho_ImageConverted, out ExpTmpOutVar_0, 1.0, 0);
                                    ho_GoldenTileImage.Dispose();
                                    ho_GoldenTileImage = ExpTmpOutVar_0;
                                }
                                ho_PowerImage.Dispose();
                                // The running sum of squares feeds the variance formula E[x²] −
                                // E[x]²: for 10, 20 and 30 the sum is 1400, and 1400 / 3 − 20² ≈
                                // 66.7.
                                HOperatorSet.MultImage(ho_ImageConverted, ho_ImageConverted, out ho_PowerImage,
                                    1.0, 0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AddImage(ho_GoldenPowTileImage, ho_PowerImage, out ExpTmpOutVar_0, 1.0, 0);
                                    ho_GoldenPowTileImage.Dispose();
                                    ho_GoldenPowTileImage = ExpTmpOutVar_0;
                                }

                                {
                                    HObject ExpTmpOutVar_0;
                                    // The accepted images keep the order in which they were
                                    // accepted, so position TrainIndex in the refine loop refers
                                    // to the same sample as the running sums.
                                    HOperatorSet.ConcatObj(ho_ImageConcat, ho_ImageReduced, out ExpTmpOutVar_0);
                                    ho_ImageConcat.Dispose();
                                    ho_ImageConcat = ExpTmpOutVar_0;
                                }
                                //one channel per accepted image, for the rank filter of the refine step
                                if ((int)(new HTuple(hv_AssignCounter.TupleLess(1))) != 0)
                                {
                                    ho_ObtImage.Dispose();
                                    // AssignCounter counts accepted images across all training
                                    // regions and image sets. The first accepted crop starts
                                    // ObtImage, and each later one becomes an extra channel, so
                                    // ObtImage ends with one channel per accepted image overall.
                                    HOperatorSet.CopyObj(ho_ImageConverted, out ho_ObtImage, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_ObtImage, ho_ImageConverted, out ExpTmpOutVar_0);
                                    ho_ObtImage.Dispose();
                                    ho_ObtImage = ExpTmpOutVar_0;
                                }

                                // This counter is only used to decide between starting and
                                // extending ObtImage. Per-region totals are kept in
                                // AssignCounterTrainModel.
                                hv_AssignCounter += 1;
                            }

                            //***************************************
                            //Apply model END
                            //***************************************

                        }//End For Loop

                        //***************************************************************
                        //Pro-Concating GoldenImage
                        //***************************************************************
                        ho_SumTile.Dispose();
                        // The box-sized sum tile is placed at the bounding-box corner inside a
                        // full-frame canvas. The -1 arguments request no cropping, so sums can be
                        // merged and painted in full-frame coordinates.
                        HOperatorSet.TileImagesOffset(ho_GoldenTileImage, out ho_SumTile,
                            hv_InspectRegsY1, hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                        ho_PowSumTile.Dispose();
                        HOperatorSet.TileImagesOffset(ho_GoldenPowTileImage, out ho_PowSumTile,
                            hv_InspectRegsY1, hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                        {
                            HObject ExpTmpOutVar_0;
                            // MeanObts and PowObts gain one full-frame sum image per training
                            // region, in region order, so later code selects region i at object
                            // index i + 1.
                            HOperatorSet.ConcatObj(ho_MeanObts, ho_SumTile, out ExpTmpOutVar_0);
                            ho_MeanObts.Dispose();
                            ho_MeanObts = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_PowObts, ho_PowSumTile, out ExpTmpOutVar_0);
                            ho_PowObts.Dispose();
                            ho_PowObts = ExpTmpOutVar_0;
                        }
                        // A copy is stored because ImageConcat is disposed and rebuilt for the
                        // next region.
                        hvec_TrainImages[(int)(hv_TrainRegIndex - 1)] = new HObjectVector(ho_ImageConcat.CopyObj(1, -1));
                    }

                    //***************************************************************
                    //Merge training regions
                    //***************************************************************
                    if ((int)hv_i_MultiModelMode != 0)
                    {
                        // In multi-model mode each training region yields its own output pair, so
                        // one pass of the output loop runs per region.
                        hv_ModelLoopNum = hv_NumberTrainingReg.Clone();
                    }
                    else
                    {
                        // In merged mode the accepted counts of all regions are added. The whole
                        // method fails early if this total is below i_MinTrainSet, before any
                        // output is built.
                        HOperatorSet.TupleSum(hv_AssignCounterTrainModel, out hv_TrainSum);
                        if ((int)(new HTuple(hv_TrainSum.TupleLess(hv_i_MinTrainSet))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrString = "Training set not enough";
                            return;
                        }
                        // Slot 0 now holds the merged total, because the output loop below reads
                        // its divisor and its sample count from that position.
                        hv_AssignCounterTrainModel[0] = hv_TrainSum;

                        ho_ImageConcat.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_ImageConcat);
                        ho_MeanObtsSum.Dispose();
                        // The merged accumulators are zeroed full-frame real images, because the
                        // per-region sums being added are already placed in full-frame
                        // coordinates.
                        HOperatorSet.GenImageConst(out ho_MeanObtsSum, "real", hv_ImageWidth, hv_ImageHeight);
                        ho_PowObtsSum.Dispose();
                        HOperatorSet.GenImageConst(out ho_PowObtsSum, "real", hv_ImageWidth, hv_ImageHeight);

                        HTuple hv_EndValMerge = hv_NumberTrainingReg - 1;
                        HTuple hv_StepValMerge = 1;
                        // The sums of all regions are added and their stored training images are
                        // concatenated in region order. The concatenation order matches the merged
                        // total used as the refine loop's sample count.
                        for (hv_Index = 0; hv_Index.Continue(hv_EndValMerge, hv_StepValMerge); hv_Index = hv_Index.TupleAdd(hv_StepValMerge))
                        {
                            ho_SumTile.Dispose();
                            HOperatorSet.SelectObj(ho_MeanObts, out ho_SumTile, hv_Index + 1);
                            ho_PowSumTile.Dispose();
                            HOperatorSet.SelectObj(ho_PowObts, out ho_PowSumTile, hv_Index + 1);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_MeanObtsSum, ho_SumTile, out ExpTmpOutVar_0, 1.0, 0);
                                ho_MeanObtsSum.Dispose();
                                ho_MeanObtsSum = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_PowObtsSum, ho_PowSumTile, out ExpTmpOutVar_0, 1.0, 0);
                                ho_PowObtsSum.Dispose();
                                ho_PowObtsSum = ExpTmpOutVar_0;
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConcatObj(ho_ImageConcat, hvec_TrainImages[(int)hv_Index].O, out ExpTmpOutVar_0);
                                ho_ImageConcat.Dispose();
                                ho_ImageConcat = ExpTmpOutVar_0;
                            }
                        }
                        ho_MeanObts.Dispose();
                        // After merging, MeanObts and PowObts hold a single object each, so output
                        // index 0 selects the merged sums.
                        HOperatorSet.CopyObj(ho_MeanObtsSum, out ho_MeanObts, 1, 1);
                        ho_PowObts.Dispose();
                        HOperatorSet.CopyObj(ho_PowObtsSum, out ho_PowObts, 1, 1);
                        hvec_TrainImages[0] = new HObjectVector(ho_ImageConcat.CopyObj(1, -1));
                        // One output pass runs in merged mode, using slot 0 of the counters and of
                        // hvec_TrainImages.
                        hv_ModelLoopNum = 1;
                    }

                    //***************************************************************
                    //Gen Mean and Std Images
                    //***************************************************************
                    HTuple hv_EndValOut = hv_ModelLoopNum - 1;
                    HTuple hv_StepValOut = 1;
                    // Each pass builds one mean and deviation pair and appends it to the outputs.
                    for (hv_Index = 0; hv_Index.Continue(hv_EndValOut, hv_StepValOut); hv_Index = hv_Index.TupleAdd(hv_StepValOut))
                    {
                        if ((int)(new HTuple(hv_AssignCounterTrainModel.TupleSelect(hv_Index).TupleLess(hv_i_MinTrainSet))) != 0)
                        {
                            // In multi-model mode a region below i_MinTrainSet stops the method
                            // with -1. Output images already appended for earlier regions stay in
                            // the out parameters.
                            hv_o_ErrCode = -1;
                            hv_o_ErrString = "Training set not enough";
                            return;
                        }
                        ho_SumTile.Dispose();
                        HOperatorSet.SelectObj(ho_MeanObts, out ho_SumTile, hv_Index + 1);
                        ho_PowSumTile.Dispose();
                        HOperatorSet.SelectObj(ho_PowObts, out ho_PowSumTile, hv_Index + 1);
                        ho_ImageMean.Dispose();
                        // Dividing by this region's accepted count turns the sums into the
                        // per-pixel mean and mean of squares. The counter is an integer, and 1.0 /
                        // n keeps the scale real.
                        HOperatorSet.ScaleImage(ho_SumTile, out ho_ImageMean, 1.0 / hv_AssignCounterTrainModel.TupleSelect(hv_Index), 0);
                        ho_ImagePowMean.Dispose();
                        HOperatorSet.ScaleImage(ho_PowSumTile, out ho_ImagePowMean, 1.0 / hv_AssignCounterTrainModel.TupleSelect(hv_Index), 0);
                        ho_ImageMeanPow.Dispose();
                        HOperatorSet.MultImage(ho_ImageMean, ho_ImageMean, out ho_ImageMeanPow, 1.0, 0);
                        ho_ImageVariance.Dispose();
                        // Variance is computed as the mean of squares minus the squared mean, and
                        // the square root of it gives the per-pixel deviation.
                        HOperatorSet.SubImage(ho_ImagePowMean, ho_ImageMeanPow, out ho_ImageVariance, 1.0, 0);
                        ho_ImageDeviation.Dispose();
                        HOperatorSet.SqrtImage(ho_ImageVariance, out ho_ImageDeviation);

                        //***************************************************************
                        //Refine by excluding outliers
                        //***************************************************************
                        if ((int)hv_i_IsRefine != 0)
                        {
                            // ObtImage holds every accepted crop across all regions as channels,
                            // so the channel count is the total number of accepted images, not
                            // this region's count.
                            HOperatorSet.CountChannels(ho_ObtImage, out hv_ChannelCount);
                            if ((int)(new HTuple(hv_ChannelCount.TupleGreater(5))) != 0)
                            {
                                // With more than 5 channels, the loop keeps ranks 3 through C − 2
                                // and drops the two lowest and two highest ranks. For C = 8 it
                                // keeps ranks 3 to 6, so values 1, 2, 3, 4, 5, 6, 7 and 100 give a
                                // trimmed mean of 4.5.
                                HTuple hv_EndValRank = hv_ChannelCount - 3;
                                HTuple hv_StepValRank = 1;
                                for (hv_RankIndex = 2; hv_RankIndex.Continue(hv_EndValRank, hv_StepValRank); hv_RankIndex = hv_RankIndex.TupleAdd(hv_StepValRank))
                                {
                                    ho_ImageRankN.Dispose();
                                    HOperatorSet.RankN(ho_ObtImage, out ho_ImageRankN, hv_RankIndex + 1);
                                    if ((int)(new HTuple(hv_RankIndex.TupleLess(3))) != 0)
                                    {
                                        ho_ImageRankValid.Dispose();
                                        HOperatorSet.CopyObj(ho_ImageRankN, out ho_ImageRankValid, 1, 1);
                                    }
                                    else
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.AppendChannel(ho_ImageRankValid, ho_ImageRankN, out ExpTmpOutVar_0);
                                        ho_ImageRankValid.Dispose();
                                        ho_ImageRankValid = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            else
                            {
                                // With 5 or fewer channels every rank from 1 to C is kept, so the
                                // result below is the plain per-pixel mean of all accepted crops.
                                HTuple hv_EndValRank = hv_ChannelCount - 1;
                                HTuple hv_StepValRank = 1;
                                for (hv_RankIndex = 0; hv_RankIndex.Continue(hv_EndValRank, hv_StepValRank); hv_RankIndex = hv_RankIndex.TupleAdd(hv_StepValRank))
                                {
                                    ho_ImageRankN.Dispose();
                                    HOperatorSet.RankN(ho_ObtImage, out ho_ImageRankN, hv_RankIndex + 1);
                                    if ((int)(new HTuple(hv_RankIndex.TupleLess(1))) != 0)
                                    {
                                        ho_ImageRankValid.Dispose();
                                        HOperatorSet.CopyObj(ho_ImageRankN, out ho_ImageRankValid, 1, 1);
                                    }
                                    else
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.AppendChannel(ho_ImageRankValid, ho_ImageRankN, out ExpTmpOutVar_0);
                                        ho_ImageRankValid.Dispose();
                                        ho_ImageRankValid = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            ho_ImageRankMean.Dispose();
                            // MeanN averages the kept rank channels per pixel, giving a trimmed
                            // mean at the inspect-box size.
                            HOperatorSet.MeanN(ho_ImageRankValid, out ho_ImageRankMean);
                            ho_ImageMean.Dispose();
                            // The trimmed mean is placed back in the full frame and replaces the
                            // mean computed from the sums. The mean of squares is still the
                            // untrimmed one.
                            HOperatorSet.TileImagesOffset(ho_ImageRankMean, out ho_ImageMean, hv_InspectRegsY1,
                                hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                            ho_ImageScaled.Dispose();
                            // The deviation scaled by i_RefineThresh sets a band around the
                            // trimmed mean. With a mean of 100, a deviation of 10 and a threshold
                            // of 3, the band runs from 70 to 130.
                            HOperatorSet.ScaleImage(ho_ImageDeviation, out ho_ImageScaled, hv_i_RefineThresh, 0);
                            ho_ImageRankAdd.Dispose();
                            HOperatorSet.AddImage(ho_ImageMean, ho_ImageScaled, out ho_ImageRankAdd, 1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                // The band limits are compared as byte images against the byte
                                // training crops in DynThreshold.
                                HOperatorSet.ConvertImageType(ho_ImageRankAdd, out ExpTmpOutVar_0, "byte");
                                ho_ImageRankAdd.Dispose();
                                ho_ImageRankAdd = ExpTmpOutVar_0;
                            }
                            ho_ImageRankSub.Dispose();
                            HOperatorSet.SubImage(ho_ImageMean, ho_ImageScaled, out ho_ImageRankSub, 1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConvertImageType(ho_ImageRankSub, out ExpTmpOutVar_0, "byte");
                                ho_ImageRankSub.Dispose();
                                ho_ImageRankSub = ExpTmpOutVar_0;
                            }
                            ho_ImageMeanByte.Dispose();
                            HOperatorSet.ConvertImageType(ho_ImageMean, out ho_ImageMeanByte, "byte");
                            ho_ImageMeanUpper.Dispose();
                            // A second band depends only on the mean: 50% to 150% of it, so a mean
                            // of 100 gives 50 to 150.
                            HOperatorSet.ScaleImage(ho_ImageMeanByte, out ho_ImageMeanUpper, 1.5, 0);
                            ho_ImageMeanLower.Dispose();
                            HOperatorSet.ScaleImage(ho_ImageMeanByte, out ho_ImageMeanLower, 0.5, 0);

                            ho_ValidCountTile.Dispose();
                            // The tiles are zeroed again so the refined pass builds fresh sums and
                            // a per-pixel count of kept samples.
                            HOperatorSet.GenImageConst(out ho_ValidCountTile, "real", hv_InspectRegsWidth, hv_InspectRegsHeight);
                            ho_GoldenTileImage.Dispose();
                            HOperatorSet.GenImageConst(out ho_GoldenTileImage, "real", hv_InspectRegsWidth, hv_InspectRegsHeight);
                            ho_GoldenPowTileImage.Dispose();
                            HOperatorSet.GenImageConst(out ho_GoldenPowTileImage, "real", hv_InspectRegsWidth, hv_InspectRegsHeight);

                            // The four band limits are cropped to the inspect box so they align
                            // with each training crop.
                            ho_ImageRankAddCrop.Dispose();
                            HOperatorSet.CropRectangle1(ho_ImageRankAdd, out ho_ImageRankAddCrop, hv_InspectRegsY1,
                                hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);
                            ho_ImageRankSubCrop.Dispose();
                            HOperatorSet.CropRectangle1(ho_ImageRankSub, out ho_ImageRankSubCrop, hv_InspectRegsY1,
                                hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);
                            ho_ImageUpperCrop.Dispose();
                            HOperatorSet.CropRectangle1(ho_ImageMeanUpper, out ho_ImageUpperCrop, hv_InspectRegsY1,
                                hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);
                            ho_ImageLowerCrop.Dispose();
                            HOperatorSet.CropRectangle1(ho_ImageMeanLower, out ho_ImageLowerCrop, hv_InspectRegsY1,
                                hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);

                            ho_ImageConcat.Dispose();
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                // The stored accepted images of this output index are loaded.
                                // Their count equals the divisor used above, and the loop below
                                // visits each one.
                                ho_ImageConcat = hvec_TrainImages[(int)hv_Index].O.CopyObj(1, -1);
                            }

                            HTuple hv_EndValTrain = hv_AssignCounterTrainModel.TupleSelect(hv_Index);
                            HTuple hv_StepValTrain = 1;
                            // Each sample contributes only at pixels outside its own outlier
                            // areas. Both the sums and the per-pixel count of kept samples grow
                            // together.
                            for (hv_TrainIndex = 1; hv_TrainIndex.Continue(hv_EndValTrain, hv_StepValTrain); hv_TrainIndex = hv_TrainIndex.TupleAdd(hv_StepValTrain))
                            {
                                ho_TrainImage.Dispose();
                                HOperatorSet.SelectObj(ho_ImageConcat, out ho_TrainImage, hv_TrainIndex);
                                ho_TrainImageCrop.Dispose();
                                HOperatorSet.CropRectangle1(ho_TrainImage, out ho_TrainImageCrop, hv_InspectRegsY1,
                                    hv_InspectRegsX1, hv_InspectRegsY2, hv_InspectRegsX2);
                                ho_RegionLight.Dispose();
                                // The offset is 1, so "light" flags pixels at least one level
                                // above the upper limit and "dark" flags pixels at least one level
                                // below the lower limit. With an upper limit of 130, a value of
                                // 131 is flagged and 130 is not.
                                HOperatorSet.DynThreshold(ho_TrainImageCrop, ho_ImageRankAddCrop, out ho_RegionLight, 1, "light");
                                ho_RegionDark.Dispose();
                                HOperatorSet.DynThreshold(ho_TrainImageCrop, ho_ImageRankSubCrop, out ho_RegionDark, 1, "dark");
                                ho_RegionRankUnion.Dispose();
                                HOperatorSet.Union2(ho_RegionLight, ho_RegionDark, out ho_RegionRankUnion);
                                ho_RegionUpper.Dispose();
                                // The ratio band is tested the same way, and a pixel outside
                                // either band is counted as an outlier.
                                HOperatorSet.DynThreshold(ho_TrainImageCrop, ho_ImageUpperCrop, out ho_RegionUpper, 1, "light");
                                ho_RegionLower.Dispose();
                                HOperatorSet.DynThreshold(ho_TrainImageCrop, ho_ImageLowerCrop, out ho_RegionLower, 1, "dark");
                                ho_RegionRangeUnion.Dispose();
                                HOperatorSet.Union2(ho_RegionUpper, ho_RegionLower, out ho_RegionRangeUnion);
                                ho_RegionUnion.Dispose();
                                HOperatorSet.Union2(ho_RegionRankUnion, ho_RegionRangeUnion, out ho_RegionUnion);
                                ho_ConnectedRegions.Dispose();
                                HOperatorSet.Connection(ho_RegionUnion, out ho_ConnectedRegions);
                                ho_SelectedRegions.Dispose();
                                // Only connected outlier areas of 2 to 9999 pixels are excluded.
                                // Single-pixel hits and larger areas stay in the sums.
                                HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SelectedRegions, "area", "and", 2, 9999);
                                HOperatorSet.CountObj(ho_SelectedRegions, out hv_NumberSelected);
                                if ((int)hv_NumberSelected != 0)
                                {
                                    ho_SelectedUnion.Dispose();
                                    HOperatorSet.Union1(ho_SelectedRegions, out ho_SelectedUnion);
                                    ho_RegionDilation.Dispose();
                                    // Growing each kept outlier area with a circle of radius 3.5
                                    // also excludes the pixels around it.
                                    HOperatorSet.DilationCircle(ho_SelectedUnion, out ho_RegionDilation, 3.5);
                                }
                                else
                                {
                                    ho_RegionDilation.Dispose();
                                    HOperatorSet.GenEmptyRegion(out ho_RegionDilation);
                                }
                                ho_BinImageRegion.Dispose();
                                // The foreground is written as 0 and the background as 1, so the
                                // mask is 0 on excluded pixels and 1 on kept ones, at the size of
                                // the inspect box.
                                HOperatorSet.RegionToBin(ho_RegionDilation, out ho_BinImageRegion, 0, 1,
                                    hv_InspectRegsWidth, hv_InspectRegsHeight);
                                ho_ValidMask.Dispose();
                                HOperatorSet.ConvertImageType(ho_BinImageRegion, out ho_ValidMask, "real");
                                ho_TrainImageReal.Dispose();
                                HOperatorSet.ConvertImageType(ho_TrainImageCrop, out ho_TrainImageReal, "real");
                                ho_ValidImage.Dispose();
                                // Multiplying by the mask zeroes excluded pixels, so they add
                                // nothing to the sum or to the sum of squares.
                                HOperatorSet.MultImage(ho_ValidMask, ho_TrainImageReal, out ho_ValidImage, 1.0, 0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AddImage(ho_GoldenTileImage, ho_ValidImage, out ExpTmpOutVar_0, 1.0, 0);
                                    ho_GoldenTileImage.Dispose();
                                    ho_GoldenTileImage = ExpTmpOutVar_0;
                                }
                                ho_ValidImagePow.Dispose();
                                HOperatorSet.MultImage(ho_ValidImage, ho_ValidImage, out ho_ValidImagePow, 1.0, 0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AddImage(ho_GoldenPowTileImage, ho_ValidImagePow, out ExpTmpOutVar_0, 1.0, 0);
                                    ho_GoldenPowTileImage.Dispose();
                                    ho_GoldenPowTileImage = ExpTmpOutVar_0;
                                }
                                {
                                    HObject ExpTmpOutVar_0;
                                    // Adding the mask counts, per pixel, how many samples were
                                    // kept. This count is the divisor of the refined mean.
                                    HOperatorSet.AddImage(ho_ValidCountTile, ho_ValidMask, out ExpTmpOutVar_0, 1.0, 0);
                                    ho_ValidCountTile.Dispose();
                                    ho_ValidCountTile = ExpTmpOutVar_0;
                                }
                            }
                            ho_SumTile.Dispose();
                            // The refined sums and counts are placed in the full frame at the
                            // bounding-box corner, like the first-pass sums.
                            HOperatorSet.TileImagesOffset(ho_GoldenTileImage, out ho_SumTile, hv_InspectRegsY1,
                                hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                            ho_PowSumTile.Dispose();
                            HOperatorSet.TileImagesOffset(ho_GoldenPowTileImage, out ho_PowSumTile, hv_InspectRegsY1,
                                hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                            ho_ValidCountImage.Dispose();
                            HOperatorSet.TileImagesOffset(ho_ValidCountTile, out ho_ValidCountImage, hv_InspectRegsY1,
                                hv_InspectRegsX1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                            // Percent 0 gives the true minimum and maximum kept count inside the
                            // inspect regions.
                            HOperatorSet.MinMaxGray(ho_i_InspectRegs, ho_ValidCountImage, 0, out hv_MinCount,
                                out hv_MaxCount, out hv_RangeCount);
                            // Pixels with at most half the best count plus one kept samples are
                            // treated as having few samples. A maximum of 10 gives a threshold of
                            // 6.
                            hv_CountThresh = hv_MaxCount / 2 + 1;
                            ho_FewValidRegion.Dispose();
                            // Pixels with few kept samples, including any with none, form
                            // FewValidRegion.
                            HOperatorSet.Threshold(ho_ValidCountImage, out ho_FewValidRegion, 0, hv_CountThresh);
                            ho_EnoughValidBin.Dispose();
                            // This mask is 0 inside the few-sample region and 1 elsewhere.
                            // Multiplying it with the counts keeps the counts only where enough
                            // samples remain.
                            HOperatorSet.RegionToBin(ho_FewValidRegion, out ho_EnoughValidBin, 0, 1, hv_ImageWidth, hv_ImageHeight);
                            ho_EnoughValidMask.Dispose();
                            HOperatorSet.ConvertImageType(ho_EnoughValidBin, out ho_EnoughValidMask, "real");
                            ho_ValidCountMasked.Dispose();
                            HOperatorSet.MultImage(ho_EnoughValidMask, ho_ValidCountImage, out ho_ValidCountMasked, 1.0, 0);
                            ho_FewValidBin.Dispose();
                            // The inverse mask is 1 inside the few-sample region, where the
                            // trimmed mean and untrimmed mean of squares are kept instead of the
                            // refined values.
                            HOperatorSet.RegionToBin(ho_FewValidRegion, out ho_FewValidBin, 1, 0, hv_ImageWidth, hv_ImageHeight);
                            ho_FewValidMask.Dispose();
                            HOperatorSet.ConvertImageType(ho_FewValidBin, out ho_FewValidMask, "real");
                            ho_FewValidMean.Dispose();
                            // In the few-sample region the refined values are replaced by these
                            // earlier estimates.
                            HOperatorSet.MultImage(ho_FewValidMask, ho_ImageMean, out ho_FewValidMean, 1.0, 0);
                            ho_FewValidPowMean.Dispose();
                            HOperatorSet.MultImage(ho_FewValidMask, ho_ImagePowMean, out ho_FewValidPowMean, 1.0, 0);
                            ho_RefinedMean.Dispose();
                            // Outside the few-sample region the refined mean is the sum of kept
                            // samples over their count. For example, 9 kept samples summing to 900
                            // give 100.
                            HOperatorSet.DivImage(ho_SumTile, ho_ValidCountMasked, out ho_RefinedMean, 1.0, 0);
                            ho_RefinedPowMean.Dispose();
                            HOperatorSet.DivImage(ho_PowSumTile, ho_ValidCountMasked, out ho_RefinedPowMean, 1.0, 0);
                            ho_ImageMean.Dispose();
                            // The mean combines the earlier estimate in the few-sample region with
                            // the refined value elsewhere. The mean of squares is combined the
                            // same way before the deviation is recomputed.
                            HOperatorSet.AddImage(ho_FewValidMean, ho_RefinedMean, out ho_ImageMean, 1.0, 0);
                            ho_ImagePowMean.Dispose();
                            HOperatorSet.AddImage(ho_FewValidPowMean, ho_RefinedPowMean, out ho_ImagePowMean, 1.0, 0);
                            ho_ImageMeanPow.Dispose();
                            HOperatorSet.MultImage(ho_ImageMean, ho_ImageMean, out ho_ImageMeanPow, 1.0, 0);
                            ho_RefinedVariance.Dispose();
                            // The deviation is recomputed from the combined means with the same
                            // E[x²] − E[x]² formula as the first pass.
                            HOperatorSet.SubImage(ho_ImagePowMean, ho_ImageMeanPow, out ho_RefinedVariance, 1.0, 0);
                            ho_ImageDeviation.Dispose();
                            HOperatorSet.SqrtImage(ho_RefinedVariance, out ho_ImageDeviation);
                        }

                        {
                            HObject ExpTmpOutVar_0;
                            // Only the mean becomes byte; the deviation stays real when it is
                            // painted.
                            HOperatorSet.ConvertImageType(ho_ImageMean, out ExpTmpOutVar_0, "byte");
                            ho_ImageMean.Dispose();
                            ho_ImageMean = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // PaintGray copies the mean's gray values within its domain into the
                            // prepared output copy, which is reused and overwritten on every pass.
                            HOperatorSet.PaintGray(ho_ImageMean, ho_MeanOutImage, out ExpTmpOutVar_0);
                            ho_MeanOutImage.Dispose();
                            ho_MeanOutImage = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.PaintGray(ho_ImageDeviation, ho_StdOutImage, out ExpTmpOutVar_0);
                            ho_StdOutImage.Dispose();
                            ho_StdOutImage = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // Each pass appends its current images, so the outputs hold one object
                            // per training region in multi-model mode, or one in merged mode.
                            HOperatorSet.ConcatObj(ho_o_MeanImage, ho_MeanOutImage, out ExpTmpOutVar_0);
                            ho_o_MeanImage.Dispose();
                            ho_o_MeanImage = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_o_StdImage, ho_StdOutImage, out ExpTmpOutVar_0);
                            ho_o_StdImage.Dispose();
                            ho_o_StdImage = ExpTmpOutVar_0;
                        }
                    }

                    // Success is reported only after every output pass has passed the training-set
                    // check.
                    hv_o_ErrCode = 0;
                    hv_o_ErrString = "Gen GoldenImage Success";
                    return;
                }
                finally
                {
                    //***************************************************************
                    //Release Variables
                    //***************************************************************
                    ho_FindImage.Dispose();
                    ho_MeanOutImage.Dispose();
                    ho_StdOutImage.Dispose();
                    ho_MeanObts.Dispose();
                    ho_PowObts.Dispose();
                    ho_TrainingRegion.Dispose();
                    ho_SumTile.Dispose();
                    ho_PowSumTile.Dispose();
                    ho_GoldenTileImage.Dispose();
                    ho_GoldenPowTileImage.Dispose();
                    ho_ImageConcat.Dispose();
                    ho_ReadImages.Dispose();
                    ho_GoldenImage.Dispose();
                    ho_MatchRegion.Dispose();
                    ho_InspectRegion.Dispose();
                    ho_MatchRegionAffineTrans.Dispose();
                    ho_MatchRegionDilation.Dispose();
                    ho_MatchImageReduced.Dispose();
                    ho_MatchImage.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_Image1CropDomain.Dispose();
                    ho_ImageConverted.Dispose();
                    ho_PowerImage.Dispose();
                    ho_ObtImage.Dispose();
                    ho_MeanObtsSum.Dispose();
                    ho_PowObtsSum.Dispose();
                    ho_ImageMean.Dispose();
                    ho_ImagePowMean.Dispose();
                    ho_ImageMeanPow.Dispose();
                    ho_ImageVariance.Dispose();
                    ho_ImageDeviation.Dispose();
                    ho_ImageRankN.Dispose();
                    ho_ImageRankValid.Dispose();
                    ho_ImageRankMean.Dispose();
                    ho_ImageScaled.Dispose();
                    ho_ImageRankAdd.Dispose();
                    ho_ImageRankSub.Dispose();
                    ho_ImageMeanByte.Dispose();
                    ho_ImageMeanUpper.Dispose();
                    ho_ImageMeanLower.Dispose();
                    ho_ValidCountImage.Dispose();
                    ho_ValidCountTile.Dispose();
                    ho_ImageRankAddCrop.Dispose();
                    ho_ImageRankSubCrop.Dispose();
                    ho_ImageUpperCrop.Dispose();
                    ho_ImageLowerCrop.Dispose();
                    ho_TrainImage.Dispose();
                    ho_TrainImageCrop.Dispose();
                    ho_RegionLight.Dispose();
                    ho_RegionDark.Dispose();
                    ho_RegionRankUnion.Dispose();
                    ho_RegionUpper.Dispose();
                    ho_RegionLower.Dispose();
                    ho_RegionRangeUnion.Dispose();
                    ho_RegionUnion.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_SelectedUnion.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_BinImageRegion.Dispose();
                    ho_ValidMask.Dispose();
                    ho_TrainImageReal.Dispose();
                    ho_ValidImage.Dispose();
                    ho_ValidImagePow.Dispose();
                    ho_FewValidRegion.Dispose();
                    ho_EnoughValidBin.Dispose();
                    ho_EnoughValidMask.Dispose();
                    ho_ValidCountMasked.Dispose();
                    ho_FewValidBin.Dispose();
                    ho_FewValidMask.Dispose();
                    ho_FewValidMean.Dispose();
                    ho_FewValidPowMean.Dispose();
                    ho_RefinedMean.Dispose();
                    ho_RefinedPowMean.Dispose();
                    ho_RefinedVariance.Dispose();
                    hvec_TrainImages.Dispose();
                    hvec_ReadImages.Dispose();
                }
            }
        }
    }
}
