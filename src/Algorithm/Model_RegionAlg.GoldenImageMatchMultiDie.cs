/*
 * Builds per-pixel golden mean and standard-deviation images for an inspection area from
 * multi-channel training images in which several dies are marked by target regions. Each file is
 * read once and split into a search channel, a golden channel and the full channel stack. For each
 * target region, every image is then located with NCC or shape models, its golden channel is moved
 * into the model frame, and the crop of the inspection bounding box is added to sum and
 * sum-of-squares accumulators. In multi-model mode the sums stay per region; otherwise they are
 * pooled into one model. They become mean and deviation images, may be refined by outlier
 * rejection, and are pasted into copies of the supplied full-size images.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Produces one mean image and one std image per model in ho_o_MeanImage and ho_o_StdImage,
        /// in model order. ho_i_MatchRegs is indexed in step with hv_i_ModelID, so match region j
        /// belongs to model handle j-1. hv_i_ModelType 0 selects NCC search and any other value
        /// selects shape search. hv_o_ErrCode is 0 on success, and -1 with "Training set not
        /// enough" when a model has fewer than hv_i_MinTrainSet accepted crops. HALCON errors are
        /// rethrown after every local object is released.
        /// </summary>
        public static void HTV_CreateGoldenImage_Match_Recipe_MultiDie(
            HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll, HObject ho_i_TarRegs,
            HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, out HObject ho_o_MeanImage,
            out HObject ho_o_StdImage, HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_AngleStart,
            HTuple hv_i_AngleExt, HTuple hv_i_MinScore, HTuple hv_i_MultiModelMode,
            HTuple hv_i_ImageFiles, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat,
            HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx, HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine,
            HTuple hv_i_RefineThresh, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrString)
        {
            // Local iconic variables 

            HObject ho_AllImages, ho_AllGoldenImages, ho_AllFindImages;
            HObject ho_Image = null, ho_ImageChannel = null;
            HObject ho_MeanImage, ho_StdImage, ho_SumImages, ho_SumSqImages;
            HObject ho_TarReg = null, ho_SumImage = null, ho_SumSqImage = null;
            HObject ho_SumImageCrop = null, ho_SumSqImageCrop = null, ho_TrainImages = null;
            HObject ho_GoldenImage = null, ho_MultiImage = null, ho_Channels = null;
            HObject ho_MatchReg = null, ho_InspectRegTrans = null, ho_MatchRegTrans = null;
            HObject ho_MatchRegDilation = null, ho_ImageReduced = null, ho_ImageAffine = null;
            HObject ho_ImageAffineReduced = null, ho_ImagePart = null, ho_ImagePartReal = null;
            HObject ho_ImagePartSq = null, ho_MultiChannelImage = null, ho_SumImageAll = null;
            HObject ho_SumSqImageAll = null, ho_Mean = null, ho_MeanSq = null;
            HObject ho_MeanSquare = null, ho_Variance = null, ho_Std = null;
            HObject ho_RankImage = null, ho_RankImages = null, ho_MeanRank = null;
            HObject ho_StdScaled = null, ho_UpperImage = null, ho_LowerImage = null;
            HObject ho_MeanByte = null, ho_MeanUpper = null, ho_MeanLower = null;
            HObject ho_CountImage = null, ho_CountImageCrop = null, ho_UpperPart = null;
            HObject ho_LowerPart = null, ho_MeanUpperPart = null, ho_MeanLowerPart = null;
            HObject ho_TrainImage = null, ho_TrainImagePart = null, ho_RegionLight1 = null;
            HObject ho_RegionDark1 = null, ho_RegionUnion1 = null, ho_RegionLight2 = null;
            HObject ho_RegionDark2 = null, ho_RegionUnion2 = null, ho_RegionUnion3 = null;
            HObject ho_ConnectedRegions = null, ho_SelectedRegions = null, ho_RegionUnion4 = null;
            HObject ho_RegionDilation = null, ho_BinImage = null, ho_BinImageReal = null;
            HObject ho_TrainImageReal = null, ho_ValidImage = null, ho_ValidImageSq = null;
            HObject ho_LowCountRegion = null, ho_HighCountMask = null, ho_HighCountMaskReal = null;
            HObject ho_HighCountImage = null, ho_LowCountMask = null, ho_LowCountMaskReal = null;
            HObject ho_MeanKeep = null, ho_MeanSqKeep = null, ho_MeanRefine = null;
            HObject ho_MeanSqRefine = null, ho_VarianceRefine = null;
            // Slot k-1 of these vectors receives the accepted reduced golden images and the
            // stacked crops of target region k. The per-model loop later reads them back by model
            // index, and in pooled mode slot 0 of the training vector is overwritten with the
            // pooled list.
            HObjectVector hvec_TrainImages = new HObjectVector(1);
            HObjectVector hvec_MultiChannelImages = new HObjectVector(1);

            // Local control variables 

            HTuple hv_Index = new HTuple(), hv_J_ImageFile_Count = new HTuple();
            HTuple hv_Row1 = new HTuple(), hv_Column1 = new HTuple();
            HTuple hv_Row2 = new HTuple(), hv_Column2 = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            HTuple hv_Width1 = new HTuple(), hv_Height1 = new HTuple();
            HTuple hv_NumTarRegs = new HTuple(), hv_IsOkRegs = new HTuple();
            HTuple hv_NumRegs = new HTuple(), hv_k = new HTuple();
            HTuple hv_j = new HTuple(), hv_Score_best = new HTuple();
            HTuple hv_Row_best = new HTuple(), hv_Column_best = new HTuple();
            HTuple hv_Angle_best = new HTuple(), hv_NumMatches = new HTuple();
            HTuple hv_j2 = new HTuple(), hv_HomMat2D = new HTuple();
            HTuple hv_MeanErrors = new HTuple(), hv_isOK = new HTuple();
            HTuple hv_ErrCode = new HTuple(), hv_DilErrCode = new HTuple();
            HTuple hv_DilErrStr = new HTuple(), hv_Row = new HTuple();
            HTuple hv_Column = new HTuple(), hv_Angle = new HTuple();
            HTuple hv_Score = new HTuple(), hv_HomMat2D_best = new HTuple();
            HTuple hv_NumModels = new HTuple(), hv_TrainSum = new HTuple();
            HTuple hv_Index1 = new HTuple(), hv_Channels = new HTuple();
            HTuple hv_Rank = new HTuple(), hv_t = new HTuple();
            HTuple hv_NumSelected = new HTuple(), hv_Min = new HTuple();
            HTuple hv_Max = new HTuple(), hv_Range = new HTuple();
            HTuple hv_CountThresh = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_o_StdImage);
            HOperatorSet.GenEmptyObj(out ho_AllImages);
            HOperatorSet.GenEmptyObj(out ho_AllGoldenImages);
            HOperatorSet.GenEmptyObj(out ho_AllFindImages);
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_ImageChannel);
            HOperatorSet.GenEmptyObj(out ho_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_StdImage);
            HOperatorSet.GenEmptyObj(out ho_SumImages);
            HOperatorSet.GenEmptyObj(out ho_SumSqImages);
            HOperatorSet.GenEmptyObj(out ho_TarReg);
            HOperatorSet.GenEmptyObj(out ho_SumImage);
            HOperatorSet.GenEmptyObj(out ho_SumSqImage);
            HOperatorSet.GenEmptyObj(out ho_SumImageCrop);
            HOperatorSet.GenEmptyObj(out ho_SumSqImageCrop);
            HOperatorSet.GenEmptyObj(out ho_TrainImages);
            HOperatorSet.GenEmptyObj(out ho_GoldenImage);
            HOperatorSet.GenEmptyObj(out ho_MultiImage);
            HOperatorSet.GenEmptyObj(out ho_Channels);
            HOperatorSet.GenEmptyObj(out ho_MatchReg);
            HOperatorSet.GenEmptyObj(out ho_InspectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_MatchRegTrans);
            HOperatorSet.GenEmptyObj(out ho_MatchRegDilation);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_ImageAffine);
            HOperatorSet.GenEmptyObj(out ho_ImageAffineReduced);
            HOperatorSet.GenEmptyObj(out ho_ImagePart);
            HOperatorSet.GenEmptyObj(out ho_ImagePartReal);
            HOperatorSet.GenEmptyObj(out ho_ImagePartSq);
            HOperatorSet.GenEmptyObj(out ho_MultiChannelImage);
            HOperatorSet.GenEmptyObj(out ho_SumImageAll);
            HOperatorSet.GenEmptyObj(out ho_SumSqImageAll);
            HOperatorSet.GenEmptyObj(out ho_Mean);
            HOperatorSet.GenEmptyObj(out ho_MeanSq);
            HOperatorSet.GenEmptyObj(out ho_MeanSquare);
            HOperatorSet.GenEmptyObj(out ho_Variance);
            HOperatorSet.GenEmptyObj(out ho_Std);
            HOperatorSet.GenEmptyObj(out ho_RankImage);
            HOperatorSet.GenEmptyObj(out ho_RankImages);
            HOperatorSet.GenEmptyObj(out ho_MeanRank);
            HOperatorSet.GenEmptyObj(out ho_StdScaled);
            HOperatorSet.GenEmptyObj(out ho_UpperImage);
            HOperatorSet.GenEmptyObj(out ho_LowerImage);
            HOperatorSet.GenEmptyObj(out ho_MeanByte);
            HOperatorSet.GenEmptyObj(out ho_MeanUpper);
            HOperatorSet.GenEmptyObj(out ho_MeanLower);
            HOperatorSet.GenEmptyObj(out ho_CountImage);
            HOperatorSet.GenEmptyObj(out ho_CountImageCrop);
            HOperatorSet.GenEmptyObj(out ho_UpperPart);
            HOperatorSet.GenEmptyObj(out ho_LowerPart);
            HOperatorSet.GenEmptyObj(out ho_MeanUpperPart);
            HOperatorSet.GenEmptyObj(out ho_MeanLowerPart);
            HOperatorSet.GenEmptyObj(out ho_TrainImage);
            HOperatorSet.GenEmptyObj(out ho_TrainImagePart);
            HOperatorSet.GenEmptyObj(out ho_RegionLight1);
            HOperatorSet.GenEmptyObj(out ho_RegionDark1);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion1);
            HOperatorSet.GenEmptyObj(out ho_RegionLight2);
            HOperatorSet.GenEmptyObj(out ho_RegionDark2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion3);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
            HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion4);
            HOperatorSet.GenEmptyObj(out ho_RegionDilation);
            HOperatorSet.GenEmptyObj(out ho_BinImage);
            HOperatorSet.GenEmptyObj(out ho_BinImageReal);
            HOperatorSet.GenEmptyObj(out ho_TrainImageReal);
            HOperatorSet.GenEmptyObj(out ho_ValidImage);
            HOperatorSet.GenEmptyObj(out ho_ValidImageSq);
            HOperatorSet.GenEmptyObj(out ho_LowCountRegion);
            HOperatorSet.GenEmptyObj(out ho_HighCountMask);
            HOperatorSet.GenEmptyObj(out ho_HighCountMaskReal);
            HOperatorSet.GenEmptyObj(out ho_HighCountImage);
            HOperatorSet.GenEmptyObj(out ho_LowCountMask);
            HOperatorSet.GenEmptyObj(out ho_LowCountMaskReal);
            HOperatorSet.GenEmptyObj(out ho_MeanKeep);
            HOperatorSet.GenEmptyObj(out ho_MeanSqKeep);
            HOperatorSet.GenEmptyObj(out ho_MeanRefine);
            HOperatorSet.GenEmptyObj(out ho_MeanSqRefine);
            HOperatorSet.GenEmptyObj(out ho_VarianceRefine);
            try
            {
                // Every normal return overwrites these two values, with -1 or 0, so a caller never
                // receives -2 from a completed call; an exception leaves through the rethrow
                // instead.
                hv_o_ErrCode = -2;
                hv_o_ErrString = "initializing";
                // The three lists are rebuilt in file order, so entry j in each one comes from the
                // same file. The matching loop relies on this when it selects entry j from all
                // three lists for one image.
                ho_AllImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_AllImages);
                ho_AllGoldenImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_AllGoldenImages);
                ho_AllFindImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_AllFindImages);
                for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_i_ImageFiles.TupleLength()
                    )) - 1); hv_Index = (int)hv_Index + 1)
                {
                    ho_Image.Dispose();
                    // hv_Index runs from 0, matching the 0-based TupleSelect. An empty file list
                    // leaves all three lists empty, so no image is ever accepted.
                    HOperatorSet.ReadImage(out ho_Image, hv_i_ImageFiles.TupleSelect(hv_Index));
                    //
                    ho_ImageChannel.Dispose();
                    // hv_i_FindIcImgIdx picks the channel that the models search in, and
                    // hv_i_IcGoldenImgIdx picks the channel whose gray values feed the statistics.
                    // The code allows both to name the same channel.
                    HOperatorSet.AccessChannel(ho_Image, out ho_ImageChannel, hv_i_FindIcImgIdx);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_AllFindImages, ho_ImageChannel, out ExpTmpOutVar_0);
                        ho_AllFindImages.Dispose();
                        ho_AllFindImages = ExpTmpOutVar_0;
                    }
                    ho_ImageChannel.Dispose();
                    HOperatorSet.AccessChannel(ho_Image, out ho_ImageChannel, hv_i_IcGoldenImgIdx);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_AllGoldenImages, ho_ImageChannel, out ExpTmpOutVar_0);
                        ho_AllGoldenImages.Dispose();
                        ho_AllGoldenImages = ExpTmpOutVar_0;
                    }
                    //
                    {
                        HObject ExpTmpOutVar_0;
                        // The full multi-channel image is kept as well, because
                        // HTV_confirm_mapping_matrix later receives all of its channels.
                        HOperatorSet.ConcatObj(ho_AllImages, ho_Image, out ExpTmpOutVar_0);
                        ho_AllImages.Dispose();
                        ho_AllImages = ExpTmpOutVar_0;
                    }
                }
                //
                ho_MeanImage.Dispose();
                // A copy of the supplied mean image has the inspection regions filled with 0, and
                // the std copy is filled with 0.0 there. Pixels outside the inspection area keep
                // the supplied values, while the inspection area is blank until the computed
                // statistics are painted over it.
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_MeanImageAll, out ho_MeanImage,
                    0, "fill");
                ho_StdImage.Dispose();
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_StdImageAll, out ho_StdImage,
                    0.0, "fill");
                // This counter is set to 0 before all target regions, and in multi-model mode again
                // for each one. The multi-channel stack below therefore gains one channel for every
                // accepted crop of the region, or of every region when pooled.
                hv_J_ImageFile_Count = 0;
                // The bounding box of all inspection regions sets the size of every crop
                // accumulator. For example, rows 100..199 and columns 50..349 give Height 100 and
                // Width 300. Row1 and Column1 later serve as the offset that pastes each crop back
                // into a full-size image.
                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                    out hv_Row2, out hv_Column2);
                hv_Width = (hv_Column2 - hv_Column1) + 1;
                hv_Height = (hv_Row2 - hv_Row1) + 1;
                // Width1 and Height1 are the size of the supplied mean image. They are the canvas
                // size for every full-size sum, count and mean image built below.
                HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_Width1, out hv_Height1);
                // The outputs start empty and gain exactly one image for each model that passes
                // the training-count check in the final loop.
                ho_o_MeanImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                ho_o_StdImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                ho_SumImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_SumImages);
                ho_SumSqImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_SumSqImages);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The training-image vector is reset to an empty one before any target region
                    // is processed.
                    hvec_TrainImages = dh.Take(dh.Add(new HObjectVector(1)));
                }
                // IsOkRegs counts, for each target region, how many images had a best match above
                // hv_i_MinScore; it starts as NumTarRegs zeros. NumRegs is the number of model
                // handles, and every one of them is tried on every image.
                HOperatorSet.CountObj(ho_i_TarRegs, out hv_NumTarRegs);
                HOperatorSet.TupleGenConst(hv_NumTarRegs, 0, out hv_IsOkRegs);
                {
                    HTuple ExpTmpLocalVar_NumRegs = new HTuple(hv_i_ModelID.TupleLength());
                    hv_NumRegs = ExpTmpLocalVar_NumRegs;
                }
                HTuple end_val_k = hv_NumTarRegs;
                HTuple step_val_k = 1;
                // Target regions are processed 1-based in the order of ho_i_TarRegs. Each region
                // gets fresh real-valued accumulators of the bounding-box size and an empty
                // training list, so its sums never mix with another region's.
                for (hv_k = 1; hv_k.Continue(end_val_k, step_val_k); hv_k = hv_k.TupleAdd(step_val_k))
                {
                    ho_TarReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_TarRegs, out ho_TarReg, hv_k);
                    ho_SumImageCrop.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumImageCrop, "real", hv_Width, hv_Height);
                    ho_SumSqImageCrop.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumSqImageCrop, "real", hv_Width, hv_Height);
                    ho_TrainImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_TrainImages);
                    if ((int)hv_i_MultiModelMode != 0)
                    {
                        hv_J_ImageFile_Count = 0;
                    }
                    // Every image is visited for every target region, so the number of matching
                    // calls is regions × images × models.
                    for (hv_j = 1; (int)hv_j <= (int)(new HTuple(hv_i_ImageFiles.TupleLength())); hv_j = (int)hv_j + 1)
                    {
                        ho_GoldenImage.Dispose();
                        // Index j selects the golden channel, the search channel and the full
                        // stack of the same file from the three parallel lists.
                        HOperatorSet.SelectObj(ho_AllGoldenImages, out ho_GoldenImage, hv_j);
                        ho_Image.Dispose();
                        HOperatorSet.SelectObj(ho_AllFindImages, out ho_Image, hv_j);
                        ho_MultiImage.Dispose();
                        HOperatorSet.SelectObj(ho_AllImages, out ho_MultiImage, hv_j);
                        ho_Channels.Dispose();
                        HOperatorSet.ImageToChannels(ho_MultiImage, out ho_Channels);
                        // The best-match state is reset for each image. Score_best starts at 0, so
                        // an image with no match keeps 0 and fails the later MinScore test unless
                        // hv_i_MinScore is negative.
                        hv_Score_best = 0;
                        hv_Row_best = -1;
                        hv_Column_best = -1;
                        hv_Angle_best = 0;
                        // One match per search is requested, so Row, Column, Angle and Score each
                        // hold at most one value.
                        hv_NumMatches = 1;
                        HTuple end_val379 = hv_NumRegs;
                        HTuple step_val379 = 1;
                        // Each model j2 is tried with its own match region. The model with the
                        // highest score wins for this image, and only that model's pose is used
                        // afterwards.
                        for (hv_j2 = 1; hv_j2.Continue(end_val379, step_val379); hv_j2 = hv_j2.TupleAdd(step_val379))
                        {
                            ho_MatchReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchReg, hv_j2);
                            // The call receives all channels of the image and the current target
                            // region, and returns HomMat2D and isOK. Only when isOK equals 0 does
                            // the search for this model run; otherwise this model contributes
                            // nothing for this image.
                            HTV_confirm_mapping_matrix(ho_Channels, ho_TarReg, hv_i_ModelPath,
                                hv_i_RecipePath, hv_i_IcOnWhat, out hv_HomMat2D, out hv_MeanErrors,
                                out hv_isOK, out hv_ErrCode);
                            if ((int)(hv_isOK.TupleEqual(0)) != 0)
                            {
                                ho_InspectRegTrans.Dispose();
                                HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegTrans,
                                    hv_HomMat2D, "nearest_neighbor");
                                ho_MatchRegTrans.Dispose();
                                // The match region of model j2 is moved with HomMat2D and widened
                                // by HTV_region_dilation with the value 60. The search channel's
                                // domain is then cut to that area, so each model searches only
                                // near the current target region and not across the whole image.
                                HOperatorSet.AffineTransRegion(ho_MatchReg, out ho_MatchRegTrans, hv_HomMat2D,
                                    "nearest_neighbor");
                                ho_MatchRegDilation.Dispose();
                                HTV_region_dilation(ho_MatchRegTrans, out ho_MatchRegDilation, 60, out hv_DilErrCode,
                                    out hv_DilErrStr);
                                ho_ImageReduced.Dispose();
                                HOperatorSet.ReduceDomain(ho_Image, ho_MatchRegDilation, out ho_ImageReduced);
                                // Both branches use the handle at index j2-1, a fixed minimum
                                // score of 0.2, one match, a max overlap of 0.5 and a
                                // pyramid-level argument of 0. The shape search also uses
                                // least-squares subpixel refinement and greediness 0.9.
                                if ((int)((hv_i_ModelType.TupleEqual(0))) != 0)
                                {
                                    HOperatorSet.FindNccModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(
                                        hv_j2 - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches, 0.5, "true",
                                        0, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                }
                                else
                                {
                                    HOperatorSet.FindShapeModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(
                                        hv_j2 - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches, 0.5, "least_squares",
                                        0, 0.9, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                }
                                // The length check covers the case where the search returns
                                // nothing because no candidate scored above 0.2. The comparison is
                                // strict, so on a tie the earlier model keeps the win.
                                if ((int)((new HTuple((new HTuple(hv_Score.TupleLength())).TupleGreater(0))).TupleAnd(
                                    new HTuple(hv_Score.TupleGreater(hv_Score_best)))) != 0)
                                {
                                    hv_Score_best = hv_Score.Clone();
                                    hv_Row_best = hv_Row.Clone();
                                    hv_Column_best = hv_Column.Clone();
                                    hv_Angle_best = hv_Angle.Clone();
                                }
                            }
                        }
                        // For example, with hv_i_MinScore 0.7, a best score of 0.82 is accepted
                        // and 0.65 is rejected. A score exactly equal to the threshold is also
                        // rejected, because the comparison is strict.
                        if ((int)(new HTuple(hv_Score_best.TupleGreater(hv_i_MinScore))) != 0)
                        {
                            if (hv_IsOkRegs == null)
                                hv_IsOkRegs = new HTuple();
                            // The accepted count of target region k is incremented. This count
                            // later divides the sums, so it must equal the number of crops added
                            // to them, which holds because both happen only inside this branch.
                            hv_IsOkRegs[hv_k - 1] = hv_IsOkRegs.TupleSelect(
                                hv_k - 1) + 1;
                            // The rigid transform maps the found pose (row, column, angle) onto
                            // the origin with angle 0. The golden channel is thus shifted and
                            // rotated into the frame in which ho_i_InspectRegs are applied
                            // directly afterwards, so crops from different images line up pixel by
                            // pixel.
                            HOperatorSet.VectorAngleToRigid(hv_Row_best, hv_Column_best, hv_Angle_best,
                                0, 0, 0, out hv_HomMat2D_best);
                            ho_ImageAffine.Dispose();
                            HOperatorSet.AffineTransImage(ho_GoldenImage, out ho_ImageAffine, hv_HomMat2D_best,
                                "nearest_neighbor", "false");
                            ho_ImageAffineReduced.Dispose();
                            // The transformed golden image is restricted to the inspection regions
                            // and kept as a training image for the outlier pass of the refinement.
                            HOperatorSet.ReduceDomain(ho_ImageAffine, ho_i_InspectRegs, out ho_ImageAffineReduced
                                );
                            HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                                out hv_Row2, out hv_Column2);
                            ho_ImagePart.Dispose();
                            // Cropping the transformed image to the bounding box yields a
                            // Width×Height patch. It is converted to real so that the running
                            // sums, held in real images, can grow beyond the byte range.
                            HOperatorSet.CropRectangle1(ho_ImageAffine, out ho_ImagePart, hv_Row1,
                                hv_Column1, hv_Row2, hv_Column2);
                            ho_ImagePartReal.Dispose();
                            HOperatorSet.ConvertImageType(ho_ImagePart, out ho_ImagePartReal, "real");
                            {
                                HObject ExpTmpOutVar_0;
                                // Only the per-pixel sum and sum of squares are kept. The mean and
                                // variance are derived from them later as the mean of x and the
                                // mean of x squared minus the squared mean.
                                HOperatorSet.AddImage(ho_SumImageCrop, ho_ImagePartReal, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_SumImageCrop.Dispose();
                                ho_SumImageCrop = ExpTmpOutVar_0;
                            }
                            ho_ImagePartSq.Dispose();
                            HOperatorSet.MultImage(ho_ImagePartReal, ho_ImagePartReal, out ho_ImagePartSq,
                                1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumSqImageCrop, ho_ImagePartSq, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_SumSqImageCrop.Dispose();
                                ho_SumSqImageCrop = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                // Training images are appended in the same order in which images
                                // were accepted. The refinement later walks them by position from
                                // 1 to the accepted count.
                                HOperatorSet.ConcatObj(ho_TrainImages, ho_ImageAffineReduced, out ExpTmpOutVar_0
                                    );
                                ho_TrainImages.Dispose();
                                ho_TrainImages = ExpTmpOutVar_0;
                            }
                            // A counter below 1 means this is the first crop of the current stack,
                            // so a new one-channel image is started. Later crops are appended as
                            // further channels, which makes the channel count equal the number of
                            // crops in the stack.
                            if ((int)(new HTuple(hv_J_ImageFile_Count.TupleLess(1))) != 0)
                            {
                                ho_MultiChannelImage.Dispose();
                                HOperatorSet.CopyObj(ho_ImagePartReal, out ho_MultiChannelImage, 1, 1);
                            }
                            else
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AppendChannel(ho_MultiChannelImage, ho_ImagePartReal, out ExpTmpOutVar_0
                                    );
                                ho_MultiChannelImage.Dispose();
                                ho_MultiChannelImage = ExpTmpOutVar_0;
                            }
                            hv_J_ImageFile_Count = hv_J_ImageFile_Count + 1;
                        }
                    }
                    ho_SumImage.Dispose();
                    // The crop sums are pasted at offset (Row1, Column1) onto a Width1×Height1
                    // canvas. This gives one full-size sum image and one sum-of-squares image per
                    // target region, appended in region order so that index k later selects region
                    // k.
                    HOperatorSet.TileImagesOffset(ho_SumImageCrop, out ho_SumImage, hv_Row1,
                        hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                    ho_SumSqImage.Dispose();
                    HOperatorSet.TileImagesOffset(ho_SumSqImageCrop, out ho_SumSqImage, hv_Row1,
                        hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_SumImages, ho_SumImage, out ExpTmpOutVar_0
                            );
                        ho_SumImages.Dispose();
                        ho_SumImages = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_SumSqImages, ho_SumSqImage, out ExpTmpOutVar_0
                            );
                        ho_SumSqImages.Dispose();
                        ho_SumSqImages = ExpTmpOutVar_0;
                    }
                    // Copies of the region's training list and crop stack go into slot k-1. In
                    // multi-model mode, model index i therefore reads the data of target region
                    // i+1.
                    hvec_TrainImages[(int)(hv_k - 1)] = new HObjectVector(ho_TrainImages.CopyObj(1, -1));
                    hvec_MultiChannelImages[(int)(hv_k - 1)] = new HObjectVector(ho_MultiChannelImage.CopyObj(1, -1));
                }
                // In multi-model mode each target region becomes its own model. Otherwise all
                // regions are pooled below into a single model.
                if ((int)hv_i_MultiModelMode != 0)
                {
                    {
                        HTuple ExpTmpLocalVar_NumModels = hv_NumTarRegs.Clone();
                        hv_NumModels = ExpTmpLocalVar_NumModels;
                    }
                }
                else
                {
                    // Pooled mode first checks the total accepted count. For example, counts 3, 4
                    // and 2 over three regions give TrainSum 9, which passes a hv_i_MinTrainSet of
                    // 8 and fails one of 10.
                    HOperatorSet.TupleSum(hv_IsOkRegs, out hv_TrainSum);
                    if ((int)(new HTuple(hv_TrainSum.TupleLess(hv_i_MinTrainSet))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrString = "Training set not enough";
                        // All local iconic objects and both vectors are released before the -1
                        // return. The outputs are still the empty objects created before the
                        // region loop.
                        ho_AllImages.Dispose();
                        ho_AllGoldenImages.Dispose();
                        ho_AllFindImages.Dispose();
                        ho_Image.Dispose();
                        ho_ImageChannel.Dispose();
                        ho_MeanImage.Dispose();
                        ho_StdImage.Dispose();
                        ho_SumImages.Dispose();
                        ho_SumSqImages.Dispose();
                        ho_TarReg.Dispose();
                        ho_SumImage.Dispose();
                        ho_SumSqImage.Dispose();
                        ho_SumImageCrop.Dispose();
                        ho_SumSqImageCrop.Dispose();
                        ho_TrainImages.Dispose();
                        ho_GoldenImage.Dispose();
                        ho_MultiImage.Dispose();
                        ho_Channels.Dispose();
                        ho_MatchReg.Dispose();
                        ho_InspectRegTrans.Dispose();
                        ho_MatchRegTrans.Dispose();
                        ho_MatchRegDilation.Dispose();
                        ho_ImageReduced.Dispose();
                        ho_ImageAffine.Dispose();
                        ho_ImageAffineReduced.Dispose();
                        ho_ImagePart.Dispose();
                        ho_ImagePartReal.Dispose();
                        ho_ImagePartSq.Dispose();
                        ho_MultiChannelImage.Dispose();
                        ho_SumImageAll.Dispose();
                        ho_SumSqImageAll.Dispose();
                        ho_Mean.Dispose();
                        ho_MeanSq.Dispose();
                        ho_MeanSquare.Dispose();
                        ho_Variance.Dispose();
                        ho_Std.Dispose();
                        ho_RankImage.Dispose();
                        ho_RankImages.Dispose();
                        ho_MeanRank.Dispose();
                        ho_StdScaled.Dispose();
                        ho_UpperImage.Dispose();
                        ho_LowerImage.Dispose();
                        ho_MeanByte.Dispose();
                        ho_MeanUpper.Dispose();
                        ho_MeanLower.Dispose();
                        ho_CountImage.Dispose();
                        ho_CountImageCrop.Dispose();
                        ho_UpperPart.Dispose();
                        ho_LowerPart.Dispose();
                        ho_MeanUpperPart.Dispose();
                        ho_MeanLowerPart.Dispose();
                        ho_TrainImage.Dispose();
                        ho_TrainImagePart.Dispose();
                        ho_RegionLight1.Dispose();
                        ho_RegionDark1.Dispose();
                        ho_RegionUnion1.Dispose();
                        ho_RegionLight2.Dispose();
                        ho_RegionDark2.Dispose();
                        ho_RegionUnion2.Dispose();
                        ho_RegionUnion3.Dispose();
                        ho_ConnectedRegions.Dispose();
                        ho_SelectedRegions.Dispose();
                        ho_RegionUnion4.Dispose();
                        ho_RegionDilation.Dispose();
                        ho_BinImage.Dispose();
                        ho_BinImageReal.Dispose();
                        ho_TrainImageReal.Dispose();
                        ho_ValidImage.Dispose();
                        ho_ValidImageSq.Dispose();
                        ho_LowCountRegion.Dispose();
                        ho_HighCountMask.Dispose();
                        ho_HighCountMaskReal.Dispose();
                        ho_HighCountImage.Dispose();
                        ho_LowCountMask.Dispose();
                        ho_LowCountMaskReal.Dispose();
                        ho_MeanKeep.Dispose();
                        ho_MeanSqKeep.Dispose();
                        ho_MeanRefine.Dispose();
                        ho_MeanSqRefine.Dispose();
                        ho_VarianceRefine.Dispose();
                        hvec_TrainImages.Dispose();
                        hvec_MultiChannelImages.Dispose();

                        return;
                    }
                    if (hv_IsOkRegs == null)
                        hv_IsOkRegs = new HTuple();
                    // Slot 0 now holds the pooled count, so the shared per-model loop divides the
                    // pooled sums by the total number of accepted crops across all regions.
                    hv_IsOkRegs[0] = hv_TrainSum;
                    ho_TrainImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_TrainImages);
                    ho_SumImageAll.Dispose();
                    // Every region's sum was pasted at the same offset (Row1, Column1), so adding
                    // the full-size images stacks all regions' crops in one bounding box.
                    HOperatorSet.GenImageConst(out ho_SumImageAll, "real", hv_Width1, hv_Height1);
                    ho_SumSqImageAll.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumSqImageAll, "real", hv_Width1, hv_Height1);
                    HTuple end_val616 = hv_NumTarRegs - 1;
                    HTuple step_val616 = 1;
                    for (hv_Index1 = 0; hv_Index1.Continue(end_val616, step_val616); hv_Index1 = hv_Index1.TupleAdd(step_val616))
                    {
                        ho_SumImage.Dispose();
                        HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_Index1 + 1);
                        ho_SumSqImage.Dispose();
                        HOperatorSet.SelectObj(ho_SumSqImages, out ho_SumSqImage, hv_Index1 + 1);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumImageAll, ho_SumImage, out ExpTmpOutVar_0,
                                1.0, 0);
                            ho_SumImageAll.Dispose();
                            ho_SumImageAll = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumSqImageAll, ho_SumSqImage, out ExpTmpOutVar_0,
                                1.0, 0);
                            ho_SumSqImageAll.Dispose();
                            ho_SumSqImageAll = ExpTmpOutVar_0;
                        }
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            {
                                HObject ExpTmpOutVar_0;
                                // The training lists of all regions are joined in region order.
                                // Their total length equals TrainSum, the bound of the refinement
                                // loop over training images.
                                HOperatorSet.ConcatObj(ho_TrainImages, hvec_TrainImages[(int)hv_Index1].O,
                                    out ExpTmpOutVar_0);
                                ho_TrainImages.Dispose();
                                ho_TrainImages = ExpTmpOutVar_0;
                            }
                        }
                    }
                    ho_SumImages.Dispose();
                    // The per-region lists are replaced by the single pooled sum and sum of
                    // squares, so that index 1 in the model loop selects them.
                    HOperatorSet.CopyObj(ho_SumImageAll, out ho_SumImages, 1, 1);
                    ho_SumSqImages.Dispose();
                    HOperatorSet.CopyObj(ho_SumSqImageAll, out ho_SumSqImages, 1, 1);
                    hvec_TrainImages[0] = new HObjectVector(ho_TrainImages.CopyObj(1, -1));
                    {
                        HTuple ExpTmpLocalVar_NumModels = 1;
                        hv_NumModels = ExpTmpLocalVar_NumModels;
                    }
                }
                // Each model index selects its accepted count, its sums and, when refining, its
                // training list and stack. A model below hv_i_MinTrainSet stops the whole method.
                for (hv_Index1 = 0; hv_Index1.Continue(hv_NumModels - 1, 1); hv_Index1 = hv_Index1.TupleAdd(1))
                {
                    if ((int)(new HTuple(((hv_IsOkRegs.TupleSelect(hv_Index1))).TupleLess(hv_i_MinTrainSet))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrString = "Training set not enough";
                        // In multi-model mode, images of earlier models may already have been
                        // appended to the outputs when this return happens. They are left in
                        // place, and the caller sees -1 together with a partial list.
                        ho_AllImages.Dispose();
                        ho_AllGoldenImages.Dispose();
                        ho_AllFindImages.Dispose();
                        ho_Image.Dispose();
                        ho_ImageChannel.Dispose();
                        ho_MeanImage.Dispose();
                        ho_StdImage.Dispose();
                        ho_SumImages.Dispose();
                        ho_SumSqImages.Dispose();
                        ho_TarReg.Dispose();
                        ho_SumImage.Dispose();
                        ho_SumSqImage.Dispose();
                        ho_SumImageCrop.Dispose();
                        ho_SumSqImageCrop.Dispose();
                        ho_TrainImages.Dispose();
                        ho_GoldenImage.Dispose();
                        ho_MultiImage.Dispose();
                        ho_Channels.Dispose();
                        ho_MatchReg.Dispose();
                        ho_InspectRegTrans.Dispose();
                        ho_MatchRegTrans.Dispose();
                        ho_MatchRegDilation.Dispose();
                        ho_ImageReduced.Dispose();
                        ho_ImageAffine.Dispose();
                        ho_ImageAffineReduced.Dispose();
                        ho_ImagePart.Dispose();
                        ho_ImagePartReal.Dispose();
                        ho_ImagePartSq.Dispose();
                        ho_MultiChannelImage.Dispose();
                        ho_SumImageAll.Dispose();
                        ho_SumSqImageAll.Dispose();
                        ho_Mean.Dispose();
                        ho_MeanSq.Dispose();
                        ho_MeanSquare.Dispose();
                        ho_Variance.Dispose();
                        ho_Std.Dispose();
                        ho_RankImage.Dispose();
                        ho_RankImages.Dispose();
                        ho_MeanRank.Dispose();
                        ho_StdScaled.Dispose();
                        ho_UpperImage.Dispose();
                        ho_LowerImage.Dispose();
                        ho_MeanByte.Dispose();
                        ho_MeanUpper.Dispose();
                        ho_MeanLower.Dispose();
                        ho_CountImage.Dispose();
                        ho_CountImageCrop.Dispose();
                        ho_UpperPart.Dispose();
                        ho_LowerPart.Dispose();
                        ho_MeanUpperPart.Dispose();
                        ho_MeanLowerPart.Dispose();
                        ho_TrainImage.Dispose();
                        ho_TrainImagePart.Dispose();
                        ho_RegionLight1.Dispose();
                        ho_RegionDark1.Dispose();
                        ho_RegionUnion1.Dispose();
                        ho_RegionLight2.Dispose();
                        ho_RegionDark2.Dispose();
                        ho_RegionUnion2.Dispose();
                        ho_RegionUnion3.Dispose();
                        ho_ConnectedRegions.Dispose();
                        ho_SelectedRegions.Dispose();
                        ho_RegionUnion4.Dispose();
                        ho_RegionDilation.Dispose();
                        ho_BinImage.Dispose();
                        ho_BinImageReal.Dispose();
                        ho_TrainImageReal.Dispose();
                        ho_ValidImage.Dispose();
                        ho_ValidImageSq.Dispose();
                        ho_LowCountRegion.Dispose();
                        ho_HighCountMask.Dispose();
                        ho_HighCountMaskReal.Dispose();
                        ho_HighCountImage.Dispose();
                        ho_LowCountMask.Dispose();
                        ho_LowCountMaskReal.Dispose();
                        ho_MeanKeep.Dispose();
                        ho_MeanSqKeep.Dispose();
                        ho_MeanRefine.Dispose();
                        ho_MeanSqRefine.Dispose();
                        ho_VarianceRefine.Dispose();
                        hvec_TrainImages.Dispose();
                        hvec_MultiChannelImages.Dispose();

                        return;
                    }
                    //
                    ho_SumImage.Dispose();
                    HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_Index1 + 1);
                    ho_SumSqImage.Dispose();
                    HOperatorSet.SelectObj(ho_SumSqImages, out ho_SumSqImage, hv_Index1 + 1);
                    ho_Mean.Dispose();
                    // The sums are divided by the accepted count. For example, three crops with a
                    // pixel value of 10, 12 and 14 give a sum of 36 and a sum of squares of 440,
                    // so Mean is 12 and MeanSq is about 146.67.
                    HOperatorSet.ScaleImage(ho_SumImage, out ho_Mean, 1.0 / (hv_IsOkRegs.TupleSelect(
                        hv_Index1)), 0);
                    ho_MeanSq.Dispose();
                    HOperatorSet.ScaleImage(ho_SumSqImage, out ho_MeanSq, 1.0 / (hv_IsOkRegs.TupleSelect(hv_Index1)), 0);
                    //
                    ho_MeanSquare.Dispose();
                    // Continuing that example, Mean squared is 144, so Variance is about 2.67 and
                    // Std is about 1.63. Pixels outside the pasted bounding box have both sums at
                    // 0, and so have 0 mean and 0 deviation.
                    HOperatorSet.MultImage(ho_Mean, ho_Mean, out ho_MeanSquare,
                        1.0, 0);
                    ho_Variance.Dispose();
                    HOperatorSet.SubImage(ho_MeanSq, ho_MeanSquare, out ho_Variance,
                        1.0, 0);
                    ho_Std.Dispose();
                    HOperatorSet.SqrtImage(ho_Variance, out ho_Std);
                    // Refinement replaces the plain mean with a per-pixel trimmed mean. It then
                    // flags outlier pixels in each training image and recomputes the mean and
                    // deviation from the unflagged values where enough of them remain.
                    if ((int)(hv_i_IsRefine) != 0)
                    {
                        if ((int)hv_i_MultiModelMode != 0)
                        {
                            ho_MultiChannelImage.Dispose();
                            // In multi-model mode, the stack of this model's own region is used.
                            // In pooled mode, the stack left from the last region is used; the
                            // counter was never reset there, so it spans every accepted crop of
                            // every region.
                            ho_MultiChannelImage = hvec_MultiChannelImages[(int)hv_Index1].O.CopyObj(1, -1);
                        }
                        HOperatorSet.CountChannels(ho_MultiChannelImage, out hv_Channels);
                        // With more than five channels, the loop keeps ranks 3 to Channels-2,
                        // which drops the two lowest and the two highest values of each pixel. For
                        // example, 8 channels keep ranks 3..6. The first kept rank, Rank 2, starts
                        // the rank stack and the later ranks are appended to it.
                        if ((int)(new HTuple(hv_Channels.TupleGreater(5))) != 0)
                        {
                            HTuple end_val766 = hv_Channels - 3;
                            HTuple step_val766 = 1;
                            for (hv_Rank = 2; hv_Rank.Continue(end_val766, step_val766); hv_Rank = hv_Rank.TupleAdd(step_val766))
                            {
                                ho_RankImage.Dispose();
                                HOperatorSet.RankN(ho_MultiChannelImage, out ho_RankImage, hv_Rank + 1
                                    );
                                if ((int)(new HTuple(((hv_Rank.TupleSelect(0))).TupleLess(3))) != 0)
                                {
                                    ho_RankImages.Dispose();
                                    HOperatorSet.CopyObj(ho_RankImage, out ho_RankImages, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_RankImages, ho_RankImage, out ExpTmpOutVar_0
                                        );
                                    ho_RankImages.Dispose();
                                    ho_RankImages = ExpTmpOutVar_0;
                                }
                            }
                        }
                        else
                        {
                            // With five or fewer channels every rank from 1 to Channels is kept.
                            // The average over them therefore equals the plain mean of the stack,
                            // with no trimming.
                            HTuple end_val778 = hv_Channels - 1;
                            HTuple step_val778 = 1;
                            for (hv_Rank = 0; hv_Rank.Continue(end_val778, step_val778); hv_Rank = hv_Rank.TupleAdd(step_val778))
                            {
                                ho_RankImage.Dispose();
                                HOperatorSet.RankN(ho_MultiChannelImage, out ho_RankImage, hv_Rank + 1
                                    );
                                if ((int)(new HTuple(((hv_Rank.TupleSelect(0))).TupleLess(1))) != 0)
                                {
                                    ho_RankImages.Dispose();
                                    HOperatorSet.CopyObj(ho_RankImage, out ho_RankImages, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_RankImages, ho_RankImage, out ExpTmpOutVar_0
                                        );
                                    ho_RankImages.Dispose();
                                    ho_RankImages = ExpTmpOutVar_0;
                                }
                            }
                        }
                        ho_MeanRank.Dispose();
                        // The ranked values are averaged over the channels into a crop-sized mean.
                        // It is then pasted back at (Row1, Column1) on the full-size canvas and
                        // replaces Mean.
                        HOperatorSet.MeanN(ho_RankImages, out ho_MeanRank);
                        ho_Mean.Dispose();
                        HOperatorSet.TileImagesOffset(ho_MeanRank, out ho_Mean, hv_Row1,
                            hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                        ho_StdScaled.Dispose();
                        // This forms a deviation band around the trimmed mean. For example, Mean
                        // 120, Std 4 and hv_i_RefineThresh 3 give an upper image of 132 and a
                        // lower image of 108, both converted to byte.
                        HOperatorSet.ScaleImage(ho_Std, out ho_StdScaled, hv_i_RefineThresh,
                            0);
                        ho_UpperImage.Dispose();
                        HOperatorSet.AddImage(ho_Mean, ho_StdScaled, out ho_UpperImage,
                            1.0, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConvertImageType(ho_UpperImage, out ExpTmpOutVar_0, "byte");
                            ho_UpperImage.Dispose();
                            ho_UpperImage = ExpTmpOutVar_0;
                        }
                        ho_LowerImage.Dispose();
                        HOperatorSet.SubImage(ho_Mean, ho_StdScaled, out ho_LowerImage,
                            1.0, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConvertImageType(ho_LowerImage, out ExpTmpOutVar_0, "byte");
                            ho_LowerImage.Dispose();
                            ho_LowerImage = ExpTmpOutVar_0;
                        }
                        ho_MeanByte.Dispose();
                        // A second band at ±50% of the byte mean is formed. For example, a mean of
                        // 100 gives 150 and 50, while a mean of 200 gives 300, which is clipped to
                        // 255 in a byte image.
                        HOperatorSet.ConvertImageType(ho_Mean, out ho_MeanByte, "byte");
                        ho_MeanUpper.Dispose();
                        HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanUpper, 1.5, 0);
                        ho_MeanLower.Dispose();
                        HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanLower, 0.5, 0);
                        ho_CountImageCrop.Dispose();
                        // The crop accumulators are restarted from zero. They now collect only
                        // unflagged values plus a per-pixel count of how many training images
                        // contributed at each pixel.
                        HOperatorSet.GenImageConst(out ho_CountImageCrop, "real", hv_Width, hv_Height);
                        ho_SumImageCrop.Dispose();
                        HOperatorSet.GenImageConst(out ho_SumImageCrop, "real", hv_Width, hv_Height);
                        ho_SumSqImageCrop.Dispose();
                        HOperatorSet.GenImageConst(out ho_SumSqImageCrop, "real", hv_Width, hv_Height);
                        //
                        ho_UpperPart.Dispose();
                        // The band images are cropped to the same bounding box as the training
                        // crops, so DynThreshold compares pixels at matching positions.
                        HOperatorSet.CropRectangle1(ho_UpperImage, out ho_UpperPart, hv_Row1,
                            hv_Column1, hv_Row2, hv_Column2);
                        ho_LowerPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_LowerImage, out ho_LowerPart,
                            hv_Row1, hv_Column1, hv_Row2, hv_Column2);
                        ho_MeanUpperPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_MeanUpper, out ho_MeanUpperPart, hv_Row1,
                            hv_Column1, hv_Row2, hv_Column2);
                        ho_MeanLowerPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_MeanLower, out ho_MeanLowerPart, hv_Row1,
                            hv_Column1, hv_Row2, hv_Column2);

                        ho_TrainImages.Dispose();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // This model's training list is taken from its vector slot. The loop
                            // bound is the model's accepted count, which equals the length of this
                            // list.
                            ho_TrainImages = hvec_TrainImages[(int)hv_Index1].O.CopyObj(1, -1);
                        }
                        HTuple end_val835 = hv_IsOkRegs.TupleSelect(hv_Index1);
                        HTuple step_val835 = 1;
                        for (hv_t = 1; hv_t.Continue(end_val835, step_val835); hv_t = hv_t.TupleAdd(step_val835))
                        {
                            ho_TrainImage.Dispose();
                            HOperatorSet.SelectObj(ho_TrainImages, out ho_TrainImage, hv_t);
                            ho_TrainImagePart.Dispose();
                            HOperatorSet.CropRectangle1(ho_TrainImage, out ho_TrainImagePart, hv_Row1,
                                hv_Column1, hv_Row2, hv_Column2);
                            ho_RegionLight1.Dispose();
                            // A pixel is flagged light when it is at least 1 above the upper
                            // image, and dark when it is at least 1 below the lower image. For
                            // example, with an upper value of 132, a pixel at 133 is flagged and
                            // one at 132 is not.
                            HOperatorSet.DynThreshold(ho_TrainImagePart, ho_UpperPart, out ho_RegionLight1,
                                1, "light");
                            ho_RegionDark1.Dispose();
                            HOperatorSet.DynThreshold(ho_TrainImagePart, ho_LowerPart, out ho_RegionDark1,
                                1, "dark");
                            ho_RegionUnion1.Dispose();
                            HOperatorSet.Union2(ho_RegionLight1, ho_RegionDark1, out ho_RegionUnion1
                                );
                            ho_RegionLight2.Dispose();
                            // The same light and dark test is repeated against the ±50% mean band,
                            // so a pixel is also flagged when it strays far from the mean in
                            // relative terms.
                            HOperatorSet.DynThreshold(ho_TrainImagePart, ho_MeanUpperPart, out ho_RegionLight2,
                                1, "light");
                            ho_RegionDark2.Dispose();
                            HOperatorSet.DynThreshold(ho_TrainImagePart, ho_MeanLowerPart, out ho_RegionDark2,
                                1, "dark");
                            ho_RegionUnion2.Dispose();
                            HOperatorSet.Union2(ho_RegionLight2, ho_RegionDark2, out ho_RegionUnion2
                                );
                            ho_RegionUnion3.Dispose();
                            // A pixel is flagged when it fails either band; the union covers all
                            // four tests.
                            HOperatorSet.Union2(ho_RegionUnion1, ho_RegionUnion2, out ho_RegionUnion3
                                );
                            ho_ConnectedRegions.Dispose();
                            HOperatorSet.Connection(ho_RegionUnion3, out ho_ConnectedRegions);
                            ho_SelectedRegions.Dispose();
                            // Only connected blobs with an area from 2 to 9999 pixels are kept.
                            // Single-pixel blobs and larger blobs are therefore not treated as
                            // outliers.
                            HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SelectedRegions, "area",
                                "and", 2, 9999);
                            HOperatorSet.CountObj(ho_SelectedRegions, out hv_NumSelected);
                            if ((int)(new HTuple(hv_NumSelected.TupleNotEqual(0))) != 0)
                            {
                                ho_RegionUnion4.Dispose();
                                HOperatorSet.Union1(ho_SelectedRegions, out ho_RegionUnion4);
                                ho_RegionDilation.Dispose();
                                // The kept blobs are grown by a circle of radius 3.5, so pixels
                                // next to a flagged blob are excluded as well.
                                HOperatorSet.DilationCircle(ho_RegionUnion4, out ho_RegionDilation,
                                    3.5);
                            }
                            else
                            {
                                ho_RegionDilation.Dispose();
                                // When nothing is flagged, an empty region is used, so every pixel
                                // of this training image counts as valid.
                                HOperatorSet.GenEmptyRegion(out ho_RegionDilation);
                            }
                            ho_BinImage.Dispose();
                            // Flagged pixels become 0 and all other pixels become 1 in a
                            // Width×Height image. It acts as a 0/1 weight for both the value sums
                            // and the count.
                            HOperatorSet.RegionToBin(ho_RegionDilation, out ho_BinImage, 0, 1, hv_Width,
                                hv_Height);
                            ho_BinImageReal.Dispose();
                            HOperatorSet.ConvertImageType(ho_BinImage, out ho_BinImageReal, "real");
                            ho_TrainImageReal.Dispose();
                            HOperatorSet.ConvertImageType(ho_TrainImagePart, out ho_TrainImageReal, "real");
                            ho_ValidImage.Dispose();
                            // Multiplying by the weight zeroes the flagged pixels. Each unflagged
                            // pixel then adds its value to the sum, its square to the sum of
                            // squares and 1 to the count.
                            HOperatorSet.MultImage(ho_BinImageReal, ho_TrainImageReal, out ho_ValidImage,
                                1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumImageCrop, ho_ValidImage, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_SumImageCrop.Dispose();
                                ho_SumImageCrop = ExpTmpOutVar_0;
                            }
                            ho_ValidImageSq.Dispose();
                            HOperatorSet.MultImage(ho_ValidImage, ho_ValidImage, out ho_ValidImageSq,
                                1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumSqImageCrop, ho_ValidImageSq, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_SumSqImageCrop.Dispose();
                                ho_SumSqImageCrop = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_CountImageCrop, ho_BinImageReal, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_CountImageCrop.Dispose();
                                ho_CountImageCrop = ExpTmpOutVar_0;
                            }
                        }
                        ho_SumImage.Dispose();
                        // The refined sums and the count are pasted back to full size at (Row1,
                        // Column1), matching the layout of Mean and MeanSq.
                        HOperatorSet.TileImagesOffset(ho_SumImageCrop, out ho_SumImage, hv_Row1,
                            hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                        ho_SumSqImage.Dispose();
                        HOperatorSet.TileImagesOffset(ho_SumSqImageCrop, out ho_SumSqImage, hv_Row1,
                            hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                        ho_CountImage.Dispose();
                        HOperatorSet.TileImagesOffset(ho_CountImageCrop, out ho_CountImage, hv_Row1,
                            hv_Column1, -1, -1, -1, -1, hv_Width1, hv_Height1);
                        // The count threshold is half of the highest count inside the inspection
                        // regions, plus 1. For example, a maximum of 10 gives 6: pixels with
                        // counts 0..6 fall in the low-count region and pixels above 6 are
                        // recomputed.
                        HOperatorSet.MinMaxGray(ho_i_InspectRegs, ho_CountImage, 0, out hv_Min,
                            out hv_Max, out hv_Range);
                        hv_CountThresh = (hv_Max / 2) + 1;
                        ho_LowCountRegion.Dispose();
                        HOperatorSet.Threshold(ho_CountImage, out ho_LowCountRegion, 0, hv_CountThresh);
                        ho_HighCountMask.Dispose();
                        // The low-count region also covers the canvas outside the crop, where the
                        // count is 0. This weight is 1 only where the count is above the
                        // threshold, and multiplying by it keeps the count just at those pixels.
                        HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_HighCountMask, 0, 1, hv_Width1,
                            hv_Height1);
                        ho_HighCountMaskReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_HighCountMask, out ho_HighCountMaskReal, "real");
                        ho_HighCountImage.Dispose();
                        HOperatorSet.MultImage(ho_HighCountMaskReal, ho_CountImage, out ho_HighCountImage,
                            1.0, 0);
                        ho_LowCountMask.Dispose();
                        // This is the complementary weight, 1 inside the low-count region and 0
                        // elsewhere. Each pixel therefore takes its final value from exactly one
                        // of the two parts added below.
                        HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_LowCountMask, 1, 0, hv_Width1,
                            hv_Height1);
                        ho_LowCountMaskReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_LowCountMask, out ho_LowCountMaskReal, "real");
                        ho_MeanKeep.Dispose();
                        // Low-count pixels keep the mean from before the outlier pass, which is
                        // the trimmed mean here, and keep the MeanSq computed from the plain sums.
                        HOperatorSet.MultImage(ho_LowCountMaskReal, ho_Mean, out ho_MeanKeep,
                            1.0, 0);
                        ho_MeanSqKeep.Dispose();
                        HOperatorSet.MultImage(ho_LowCountMaskReal, ho_MeanSq, out ho_MeanSqKeep,
                            1.0, 0);
                        ho_MeanRefine.Dispose();
                        // At high-count pixels the mean becomes the sum of unflagged values
                        // divided by their count. For example, 8 unflagged values summing to 960
                        // give 120.
                        HOperatorSet.DivImage(ho_SumImage, ho_HighCountImage, out ho_MeanRefine,
                            1.0, 0);
                        ho_MeanSqRefine.Dispose();
                        HOperatorSet.DivImage(ho_SumSqImage, ho_HighCountImage, out ho_MeanSqRefine,
                            1.0, 0);
                        ho_Mean.Dispose();
                        // The kept part and the refined part are added together. The deviation is
                        // then recomputed from the combined mean and the combined mean of squares,
                        // in the same way as for the plain statistics.
                        HOperatorSet.AddImage(ho_MeanKeep, ho_MeanRefine, out ho_Mean,
                            1.0, 0);
                        ho_MeanSq.Dispose();
                        HOperatorSet.AddImage(ho_MeanSqKeep, ho_MeanSqRefine, out ho_MeanSq,
                            1.0, 0);
                        ho_MeanSquare.Dispose();
                        HOperatorSet.MultImage(ho_Mean, ho_Mean, out ho_MeanSquare,
                            1.0, 0);
                        ho_VarianceRefine.Dispose();
                        HOperatorSet.SubImage(ho_MeanSq, ho_MeanSquare, out ho_VarianceRefine,
                            1.0, 0);
                        ho_Std.Dispose();
                        HOperatorSet.SqrtImage(ho_VarianceRefine, out ho_Std);
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // The mean is converted to byte before it is painted, while the deviation
                        // stays real.
                        HOperatorSet.ConvertImageType(ho_Mean, out ExpTmpOutVar_0, "byte");
                        ho_Mean.Dispose();
                        ho_Mean = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // ho_MeanImage and ho_StdImage keep the result of the previous model. Each
                        // later model is therefore painted over the image that already holds the
                        // earlier models' values, and a snapshot is appended for each one.
                        HOperatorSet.PaintGray(ho_Mean, ho_MeanImage, out ExpTmpOutVar_0
                            );
                        ho_MeanImage.Dispose();
                        ho_MeanImage = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.PaintGray(ho_Std, ho_StdImage, out ExpTmpOutVar_0
                            );
                        ho_StdImage.Dispose();
                        ho_StdImage = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // One mean image and one std image are appended per model, so output index
                        // i corresponds to model index i of this loop.
                        HOperatorSet.ConcatObj(ho_o_MeanImage, ho_MeanImage, out ExpTmpOutVar_0
                            );
                        ho_o_MeanImage.Dispose();
                        ho_o_MeanImage = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_StdImage, ho_StdImage, out ExpTmpOutVar_0
                            );
                        ho_o_StdImage.Dispose();
                        ho_o_StdImage = ExpTmpOutVar_0;
                    }
                }

                // Success is reported only after every model has been painted and appended. All
                // locals are then released before returning.
                hv_o_ErrCode = 0;
                hv_o_ErrString = "Gen GoldenImage Success";
                ho_AllImages.Dispose();
                ho_AllGoldenImages.Dispose();
                ho_AllFindImages.Dispose();
                ho_Image.Dispose();
                ho_ImageChannel.Dispose();
                ho_MeanImage.Dispose();
                ho_StdImage.Dispose();
                ho_SumImages.Dispose();
                ho_SumSqImages.Dispose();
                ho_TarReg.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_TrainImages.Dispose();
                ho_GoldenImage.Dispose();
                ho_MultiImage.Dispose();
                ho_Channels.Dispose();
                ho_MatchReg.Dispose();
                ho_InspectRegTrans.Dispose();
                ho_MatchRegTrans.Dispose();
                ho_MatchRegDilation.Dispose();
                ho_ImageReduced.Dispose();
                ho_ImageAffine.Dispose();
                ho_ImageAffineReduced.Dispose();
                ho_ImagePart.Dispose();
                ho_ImagePartReal.Dispose();
                ho_ImagePartSq.Dispose();
                ho_MultiChannelImage.Dispose();
                ho_SumImageAll.Dispose();
                ho_SumSqImageAll.Dispose();
                ho_Mean.Dispose();
                ho_MeanSq.Dispose();
                ho_MeanSquare.Dispose();
                ho_Variance.Dispose();
                ho_Std.Dispose();
                ho_RankImage.Dispose();
                ho_RankImages.Dispose();
                ho_MeanRank.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanUpper.Dispose();
                ho_MeanLower.Dispose();
                ho_CountImage.Dispose();
                ho_CountImageCrop.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanUpperPart.Dispose();
                ho_MeanLowerPart.Dispose();
                ho_TrainImage.Dispose();
                ho_TrainImagePart.Dispose();
                ho_RegionLight1.Dispose();
                ho_RegionDark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_RegionLight2.Dispose();
                ho_RegionDark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion3.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();
                ho_RegionUnion4.Dispose();
                ho_RegionDilation.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_TrainImageReal.Dispose();
                ho_ValidImage.Dispose();
                ho_ValidImageSq.Dispose();
                ho_LowCountRegion.Dispose();
                ho_HighCountMask.Dispose();
                ho_HighCountMaskReal.Dispose();
                ho_HighCountImage.Dispose();
                ho_LowCountMask.Dispose();
                ho_LowCountMaskReal.Dispose();
                ho_MeanKeep.Dispose();
                ho_MeanSqKeep.Dispose();
                ho_MeanRefine.Dispose();
                ho_MeanSqRefine.Dispose();
                ho_VarianceRefine.Dispose();
                hvec_TrainImages.Dispose();
                hvec_MultiChannelImages.Dispose();

                return;

            }
            catch (HalconException HDevExpDefaultException1)
            {
                // On any HALCON error, every local iconic object and both vectors are released
                // before the exception is rethrown unchanged to the caller.
                ho_AllImages.Dispose();
                ho_AllGoldenImages.Dispose();
                ho_AllFindImages.Dispose();
                ho_Image.Dispose();
                ho_ImageChannel.Dispose();
                ho_MeanImage.Dispose();
                ho_StdImage.Dispose();
                ho_SumImages.Dispose();
                ho_SumSqImages.Dispose();
                ho_TarReg.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_TrainImages.Dispose();
                ho_GoldenImage.Dispose();
                ho_MultiImage.Dispose();
                ho_Channels.Dispose();
                ho_MatchReg.Dispose();
                ho_InspectRegTrans.Dispose();
                ho_MatchRegTrans.Dispose();
                ho_MatchRegDilation.Dispose();
                ho_ImageReduced.Dispose();
                ho_ImageAffine.Dispose();
                ho_ImageAffineReduced.Dispose();
                ho_ImagePart.Dispose();
                ho_ImagePartReal.Dispose();
                ho_ImagePartSq.Dispose();
                ho_MultiChannelImage.Dispose();
                ho_SumImageAll.Dispose();
                ho_SumSqImageAll.Dispose();
                ho_Mean.Dispose();
                ho_MeanSq.Dispose();
                ho_MeanSquare.Dispose();
                ho_Variance.Dispose();
                ho_Std.Dispose();
                ho_RankImage.Dispose();
                ho_RankImages.Dispose();
                ho_MeanRank.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanUpper.Dispose();
                ho_MeanLower.Dispose();
                ho_CountImage.Dispose();
                ho_CountImageCrop.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanUpperPart.Dispose();
                ho_MeanLowerPart.Dispose();
                ho_TrainImage.Dispose();
                ho_TrainImagePart.Dispose();
                ho_RegionLight1.Dispose();
                ho_RegionDark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_RegionLight2.Dispose();
                ho_RegionDark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion3.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();
                ho_RegionUnion4.Dispose();
                ho_RegionDilation.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_TrainImageReal.Dispose();
                ho_ValidImage.Dispose();
                ho_ValidImageSq.Dispose();
                ho_LowCountRegion.Dispose();
                ho_HighCountMask.Dispose();
                ho_HighCountMaskReal.Dispose();
                ho_HighCountImage.Dispose();
                ho_LowCountMask.Dispose();
                ho_LowCountMaskReal.Dispose();
                ho_MeanKeep.Dispose();
                ho_MeanSqKeep.Dispose();
                ho_MeanRefine.Dispose();
                ho_MeanSqRefine.Dispose();
                ho_VarianceRefine.Dispose();
                hvec_TrainImages.Dispose();
                hvec_MultiChannelImages.Dispose();

                throw HDevExpDefaultException1;
            }
        }
    }
}
