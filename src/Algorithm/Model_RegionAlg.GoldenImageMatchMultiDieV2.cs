/*
 * Builds golden mean and standard-deviation images from sets of sample images, one pair per die or
 * one pair pooled over all dies. Each set's files are read on reader threads. Then, per die and
 * per set, the best NCC or shape match over all models is searched inside a widened match region
 * of the set's search image. A sample whose best score beats MinScore is aligned, cropped to the
 * inspection box and added to running sums, square sums and a channel stack. Mean and std come
 * from those sums, optionally refined, and are painted into copies of the input images.
 */
using HalconDotNet;
using System.Linq;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns one mean and one std image per die in multi-model mode, or a single pair when
        /// dies are pooled. FindIcImgIdx and IcGoldenImgIdx are 1-based positions inside each image
        /// set: the first picks the image searched for the model, the second the image that is
        /// averaged. ModelType 0 selects NCC matching and any other value selects shape matching.
        /// ModelID and MatchRegs are walked in step, so model k uses the k-th match region. ErrCode
        /// is -1 when too few samples pass and 0 on success; Halcon errors are rethrown.
        /// </summary>
        public static void HTV_CreateGoldenImage_Match_Recipe_MultiDie_V2(HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
            HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, out HObject ho_o_MeanImage, out HObject ho_o_StdImage,
            HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt,
            HTuple hv_i_MinScore, HTuple hv_i_MultiModelMode, HTupleVector hvec_i_ImageFiles, HTuple hv_i_ModelPath,
            HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx,
            HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrString)
        {
            // The thread context is shared by all reader threads started below and is released
            // when the using block ends.
            using (HDevThreadContext context = new HDevThreadContext())
            {
                HDevThread devThread;

                // Local iconic variables 

                HObject ho_GrayImages, ho_GoldenImages, ho_FindIcImages;
                HObject ho_ImageConcat = null;
                HObject ho_MeanImageAll, ho_StdImageAll, ho_SumImages, ho_SqSumImages;
                HObject ho_TarReg = null, ho_FindIcImage = null, ho_SumImage = null;
                HObject ho_SqSumImage = null, ho_ImageSum = null, ho_ImageSqSum = null;
                HObject ho_AffineImages = null, ho_GoldenImage = null, ho_MatchReg = null;
                HObject ho_RegionAffineTrans = null, ho_MatchRegAffine = null, ho_RegionDilation = null;
                HObject ho_ImageReduced = null, ho_ImageAffineTrans = null, ho_ImageAffineReduced = null;
                HObject ho_ImagePart = null, ho_ImageConvert = null, ho_ImageMult = null;
                HObject ho_ImageChannels = null, ho_SumImageAll = null, ho_SqSumImageAll = null;
                HObject ho_MeanImage = null, ho_SqMeanImage = null, ho_MeanSqImage = null;
                HObject ho_VarImage = null, ho_StdImage = null, ho_RankImage = null;
                HObject ho_RankChannels = null, ho_RankMean = null, ho_StdScaled = null;
                HObject ho_UpperImage = null, ho_LowerImage = null, ho_MeanByte = null;
                HObject ho_HighImage = null, ho_LowImage = null, ho_CountImage = null;
                HObject ho_CountSum = null, ho_UpperPart = null, ho_LowerPart = null;
                HObject ho_HighPart = null, ho_LowPart = null, ho_TrainImage = null;
                HObject ho_TrainPart = null, ho_RegionUpper = null, ho_RegionLower = null;
                HObject ho_RegionOut1 = null, ho_RegionHigh = null, ho_RegionLow = null;
                HObject ho_RegionOut2 = null, ho_RegionOut = null, ho_ConnectedRegions = null;
                HObject ho_SelectedRegions = null, ho_RegionUnion = null, ho_RegionMask = null;
                HObject ho_BinImage = null, ho_MaskReal = null, ho_TrainReal = null;
                HObject ho_MaskedImage = null, ho_MaskedSq = null, ho_LowCountRegion = null;
                HObject ho_CountValidBin = null, ho_CountValidMask = null, ho_CountMasked = null;
                HObject ho_CountInvalidBin = null, ho_CountInvalidMask = null, ho_MeanMasked = null;
                HObject ho_SqMeanMasked = null, ho_MeanRefined = null, ho_SqMeanRefined = null;
                HObject ho_VarRefined = null;

                // hvec_GrayImages has two levels: index s holds the images read from set s, one
                // per file, in file order.
                HObjectVector hvec_GrayImages = new HObjectVector(2);
                HObjectVector hvec_ReadImages = new HObjectVector(1);
                // hvec_AffineImages holds, per 0-based die index, the aligned samples accepted for
                // that die; hvec_DieChannels holds that die's snapshot of the channel stack.
                HObjectVector hvec_AffineImages = new HObjectVector(1);
                HObjectVector hvec_DieChannels = new HObjectVector(1);
                HObjectVector hvec_ImageSet = new HObjectVector(1);

                // Local control variables 

                HTuple hv_SetIndex = null, hv_ImageFiles = new HTuple();
                HTuple hv_FileIndex = new HTuple(), hv_ThreadIDs = new HTuple();
                // hv_Row1 to hv_Column2 hold the inspection bounding box once it is computed, and
                // they are reused for every crop and tile.
                HTuple hv_ChannelCount = null, hv_Row1 = null, hv_Column1 = null;
                HTuple hv_Row2 = null, hv_Column2 = null, hv_Width = null, hv_Height = null;
                HTuple hv_ImageWidth = null, hv_ImageHeight = null, hv_TarRegsNum = null;
                // hv_TrainCount holds one accepted-sample count per die; in pooled mode element 0
                // is later overwritten with the total.
                HTuple hv_TrainCount = null, hv_ModelNum = null, hv_DieIndex = null;
                HTuple hv_ImageIndex = new HTuple(), hv_ConcatIndex = new HTuple();
                HTuple hv_ConcatLength = new HTuple(), hv_MatchScore = new HTuple();
                HTuple hv_MatchRow = new HTuple(), hv_MatchCol = new HTuple();
                HTuple hv_MatchAngle = new HTuple(), hv_NumMatches = new HTuple();
                HTuple hv_ModelIndex = new HTuple(), hv_AffineParam = new HTuple();
                HTuple hv_AffineMinIX = new HTuple(), hv_IsOutOfRange = new HTuple();
                HTuple hv_IsOutOfRange2 = new HTuple(), hv_DilErrCode = new HTuple();
                HTuple hv_DilErrStr = new HTuple(), hv_Row = new HTuple();
                HTuple hv_Column = new HTuple(), hv_Angle = new HTuple();
                HTuple hv_Score = new HTuple(), hv_HomMat2D = new HTuple();
                // hv_DieCount is the number of result pairs generated: the number of dies in
                // multi-model mode, 1 when pooled.
                HTuple hv_DieCount = new HTuple(), hv_TrainSetCount = new HTuple();
                HTuple hv_DieIdx = new HTuple(), hv_ChannelNum = new HTuple();
                HTuple hv_RankIndex = new HTuple(), hv_TrainIndex = new HTuple();
                HTuple hv_DefectNum = new HTuple(), hv_Min = new HTuple();
                HTuple hv_Max = new HTuple(), hv_Range = new HTuple();
                HTuple hv_CountThresh = new HTuple();
                // Collects the IDs of one set's reader threads so they can be joined together.
                HTupleVector hvec_ThreadIDs = new HTupleVector(1);
                // Initialize local and output iconic variables 
                HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                HOperatorSet.GenEmptyObj(out ho_GrayImages);
                HOperatorSet.GenEmptyObj(out ho_GoldenImages);
                HOperatorSet.GenEmptyObj(out ho_FindIcImages);
                HOperatorSet.GenEmptyObj(out ho_ImageConcat);
                HOperatorSet.GenEmptyObj(out ho_MeanImageAll);
                HOperatorSet.GenEmptyObj(out ho_StdImageAll);
                HOperatorSet.GenEmptyObj(out ho_SumImages);
                HOperatorSet.GenEmptyObj(out ho_SqSumImages);
                HOperatorSet.GenEmptyObj(out ho_TarReg);
                HOperatorSet.GenEmptyObj(out ho_FindIcImage);
                HOperatorSet.GenEmptyObj(out ho_SumImage);
                HOperatorSet.GenEmptyObj(out ho_SqSumImage);
                HOperatorSet.GenEmptyObj(out ho_ImageSum);
                HOperatorSet.GenEmptyObj(out ho_ImageSqSum);
                HOperatorSet.GenEmptyObj(out ho_AffineImages);
                HOperatorSet.GenEmptyObj(out ho_GoldenImage);
                HOperatorSet.GenEmptyObj(out ho_MatchReg);
                HOperatorSet.GenEmptyObj(out ho_RegionAffineTrans);
                HOperatorSet.GenEmptyObj(out ho_MatchRegAffine);
                HOperatorSet.GenEmptyObj(out ho_RegionDilation);
                HOperatorSet.GenEmptyObj(out ho_ImageReduced);
                HOperatorSet.GenEmptyObj(out ho_ImageAffineTrans);
                HOperatorSet.GenEmptyObj(out ho_ImageAffineReduced);
                HOperatorSet.GenEmptyObj(out ho_ImagePart);
                HOperatorSet.GenEmptyObj(out ho_ImageConvert);
                HOperatorSet.GenEmptyObj(out ho_ImageMult);
                HOperatorSet.GenEmptyObj(out ho_ImageChannels);
                HOperatorSet.GenEmptyObj(out ho_SumImageAll);
                HOperatorSet.GenEmptyObj(out ho_SqSumImageAll);
                HOperatorSet.GenEmptyObj(out ho_MeanImage);
                HOperatorSet.GenEmptyObj(out ho_SqMeanImage);
                HOperatorSet.GenEmptyObj(out ho_MeanSqImage);
                HOperatorSet.GenEmptyObj(out ho_VarImage);
                HOperatorSet.GenEmptyObj(out ho_StdImage);
                HOperatorSet.GenEmptyObj(out ho_RankImage);
                HOperatorSet.GenEmptyObj(out ho_RankChannels);
                HOperatorSet.GenEmptyObj(out ho_RankMean);
                HOperatorSet.GenEmptyObj(out ho_StdScaled);
                HOperatorSet.GenEmptyObj(out ho_UpperImage);
                HOperatorSet.GenEmptyObj(out ho_LowerImage);
                HOperatorSet.GenEmptyObj(out ho_MeanByte);
                HOperatorSet.GenEmptyObj(out ho_HighImage);
                HOperatorSet.GenEmptyObj(out ho_LowImage);
                HOperatorSet.GenEmptyObj(out ho_CountImage);
                HOperatorSet.GenEmptyObj(out ho_CountSum);
                HOperatorSet.GenEmptyObj(out ho_UpperPart);
                HOperatorSet.GenEmptyObj(out ho_LowerPart);
                HOperatorSet.GenEmptyObj(out ho_HighPart);
                HOperatorSet.GenEmptyObj(out ho_LowPart);
                HOperatorSet.GenEmptyObj(out ho_TrainImage);
                HOperatorSet.GenEmptyObj(out ho_TrainPart);
                HOperatorSet.GenEmptyObj(out ho_RegionUpper);
                HOperatorSet.GenEmptyObj(out ho_RegionLower);
                HOperatorSet.GenEmptyObj(out ho_RegionOut1);
                HOperatorSet.GenEmptyObj(out ho_RegionHigh);
                HOperatorSet.GenEmptyObj(out ho_RegionLow);
                HOperatorSet.GenEmptyObj(out ho_RegionOut2);
                HOperatorSet.GenEmptyObj(out ho_RegionOut);
                HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
                HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
                HOperatorSet.GenEmptyObj(out ho_RegionUnion);
                HOperatorSet.GenEmptyObj(out ho_RegionMask);
                HOperatorSet.GenEmptyObj(out ho_BinImage);
                HOperatorSet.GenEmptyObj(out ho_MaskReal);
                HOperatorSet.GenEmptyObj(out ho_TrainReal);
                HOperatorSet.GenEmptyObj(out ho_MaskedImage);
                HOperatorSet.GenEmptyObj(out ho_MaskedSq);
                HOperatorSet.GenEmptyObj(out ho_LowCountRegion);
                HOperatorSet.GenEmptyObj(out ho_CountValidBin);
                HOperatorSet.GenEmptyObj(out ho_CountValidMask);
                HOperatorSet.GenEmptyObj(out ho_CountMasked);
                HOperatorSet.GenEmptyObj(out ho_CountInvalidBin);
                HOperatorSet.GenEmptyObj(out ho_CountInvalidMask);
                HOperatorSet.GenEmptyObj(out ho_MeanMasked);
                HOperatorSet.GenEmptyObj(out ho_SqMeanMasked);
                HOperatorSet.GenEmptyObj(out ho_MeanRefined);
                HOperatorSet.GenEmptyObj(out ho_SqMeanRefined);
                HOperatorSet.GenEmptyObj(out ho_VarRefined);
                try
                {

                    // Each normal exit below overwrites this code: -1 when a training set is too
                    // small, 0 on success.
                    hv_o_ErrCode = -2;
                    hv_o_ErrString = "initializing";

                    //读多images
                    ho_GrayImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_GrayImages);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Seeds the two-level vector with one empty object at [0][0]; each set's
                        // entry is replaced after its files are read.
                        hvec_GrayImages = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_GrayImages)))));
                    }

                    ho_GoldenImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_GoldenImages);
                    ho_FindIcImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_FindIcImages);

                    HalconException readError = null;
                    // Sets are numbered from 0 to Length-1 here, while the die loop further down
                    // numbers them from 1.
                    HTuple end_val_Set = new HTuple(hvec_i_ImageFiles.Length) - 1;
                    HTuple step_val_Set = 1;
                    for (hv_SetIndex = 0; hv_SetIndex.Continue(end_val_Set, step_val_Set); hv_SetIndex = hv_SetIndex.TupleAdd(step_val_Set))
                    {
                        // hv_ImageFiles holds the file names of one set, and each file becomes one
                        // image of that set.
                        hv_ImageFiles = hvec_i_ImageFiles[(int)hv_SetIndex].T.Clone();
                        ho_ImageConcat.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_ImageConcat);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // The read vector starts with one empty entry; each reader thread's
                            // result is bound into the index equal to its file's position.
                            hvec_ReadImages = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_GrayImages))));
                        }
                        hvec_ThreadIDs = new HTupleVector(1);

                        // One reader thread is started per file name of the set, and all of them
                        // are started before the join below.
                        for (hv_FileIndex = 0; (int)hv_FileIndex <= (int)(new HTuple(hv_ImageFiles.TupleLength()) - 1); hv_FileIndex = (int)hv_FileIndex + 1)
                        {
                            // The callback has one input control parameter, the file name, and one
                            // output iconic parameter, the image read from it.
                            devThread = new HDevThread(context,
                                (HDevThread.ProcCallback)delegate (HDevThread devThreadCB)
                                {
                                    try
                                    {
                                        HTuple cbhv_FileName = devThreadCB.GetInputCtrlParamTuple(0);
                                        HObject cbho_Image;
                                        HOperatorSet.ReadImage(out cbho_Image, cbhv_FileName);
                                        // The image is handed to output slot 0, which the binding
                                        // below routes into hvec_ReadImages.
                                        devThreadCB.StoreOutputIconicParamObject(0, cbho_Image);
                                        devThreadCB.Exit();
                                        devThreadCB.Dispose();
                                    }
                                    catch (HalconException cbExc)
                                    {
                                        // A thread that runs directly in the caller rethrows a
                                        // read error. A thread that runs in parallel records the
                                        // error, which is rethrown after the join.
                                        bool isDirectCall = devThreadCB.IsDirectCall();
                                        // readError is one variable captured by every callback, so
                                        // when several reads fail only one recorded exception
                                        // reaches the caller.
                                        readError = cbExc;
                                        devThreadCB.Exit();
                                        devThreadCB.Dispose();
                                        if (isDirectCall)
                                            throw cbExc;
                                    }
                                }, 1, 1);

                            // Passes the FileIndex-th name of the set as input 0 of the thread.
                            devThread.SetInputCtrlParamTuple(0, hv_ImageFiles.TupleSelect(hv_FileIndex));
                            HTuple hv_ParIndex = new HTuple(hv_FileIndex);
                            // The result lands in hvec_ReadImages at FileIndex, so image order
                            // matches file order whichever thread ends first.
                            devThread.BindOutputIconicParamVector(0, false, hvec_ReadImages, hv_ParIndex);

                            HTuple hv_ThreadID;
                            // Starts the thread and returns its ID for the join.
                            devThread.ParStart(out hv_ThreadID);
                            hvec_ThreadIDs[(int)hv_FileIndex].T = hv_ThreadID;
                        }

                        hv_ThreadIDs = hvec_ThreadIDs.ConvertVectorToTuple();
                        // Blocks until every thread of this set has finished; only then are the
                        // read images and readError settled.
                        HDevThread.ParJoin(hv_ThreadIDs);
                        // A failure from any parallel read is thrown here, before a missing image
                        // could be indexed; the catch block below disposes everything and rethrows
                        // it.
                        if (readError != null)
                            throw readError;
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            HObject ExpTmpOutVar_0;
                            // FindIcImgIdx is 1-based. With a value of 2, the second file of every
                            // set goes into FindIcImages, which ends up with one image per set, in
                            // set order.
                            HOperatorSet.ConcatObj(ho_FindIcImages, hvec_ReadImages[(int)(hv_i_FindIcImgIdx - 1)].O, out ExpTmpOutVar_0);
                            ho_FindIcImages.Dispose();
                            ho_FindIcImages = ExpTmpOutVar_0;
                        }
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            HObject ExpTmpOutVar_0;
                            // IcGoldenImgIdx picks each set's golden image in the same way; the
                            // search image and the averaged image may be the same file or
                            // different ones.
                            HOperatorSet.ConcatObj(ho_GoldenImages, hvec_ReadImages[(int)(hv_i_IcGoldenImgIdx - 1)].O, out ExpTmpOutVar_0);
                            ho_GoldenImages.Dispose();
                            ho_GoldenImages = ExpTmpOutVar_0;
                        }
                        // Stores the whole set under its index, so that the die loop can pass all
                        // of its images to the mapping step.
                        hvec_GrayImages[(int)hv_SetIndex] = hvec_ReadImages.Clone();
                    }
                    ho_MeanImageAll.Dispose();
                    // Copies of the input mean and std images with the inspection regions painted
                    // to 0; each result is painted into these copies before it is appended to the
                    // outputs.
                    HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_MeanImageAll, out ho_MeanImageAll,
                         0, "fill");
                    ho_StdImageAll.Dispose();
                    HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_StdImageAll, out ho_StdImageAll,
                        0, "fill");
                    // ChannelCount is zeroed once here. In pooled mode it is never reset, so the
                    // channel stack spans every die.
                    hv_ChannelCount = 0;
                    // The bounding box of InspectRegs fixes the size of every crop, accumulator
                    // and rank stack below. Width and Height count both end pixels, so rows 100 to
                    // 299 give a height of 200.
                    HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                        out hv_Row2, out hv_Column2);
                    hv_Width = hv_Column2 - hv_Column1 + 1;
                    hv_Height = hv_Row2 - hv_Row1 + 1;
                    // The full-frame size is used when tiling box-sized results back into image
                    // coordinates.
                    HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_ImageWidth, out hv_ImageHeight);
                    ho_o_MeanImage.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                    ho_o_StdImage.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                    ho_SumImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_SumImages);
                    ho_SqSumImages.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_SqSumImages);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_AffineImages = dh.Take(dh.Add(new HObjectVector(1)));
                    }
                    HOperatorSet.CountObj(ho_i_TarRegs, out hv_TarRegsNum);
                    // Creates one zero count per die; for example, three target regions give
                    // [0,0,0].
                    HOperatorSet.TupleGenConst(hv_TarRegsNum, 0, out hv_TrainCount);

                    // Every sample is tried against this number of models.
                    hv_ModelNum = new HTuple(hv_i_ModelID.TupleLength());
                    HTuple end_val_Die = hv_TarRegsNum;
                    HTuple step_val_Die = 1;
                    // Dies are numbered from 1 so the index can be passed straight to SelectObj.
                    for (hv_DieIndex = 1; hv_DieIndex.Continue(end_val_Die, step_val_Die); hv_DieIndex = hv_DieIndex.TupleAdd(step_val_Die))
                    {
                        ho_TarReg.Dispose();
                        HOperatorSet.SelectObj(ho_i_TarRegs, out ho_TarReg, hv_DieIndex);
                        ho_ImageSum.Dispose();
                        // This die's box-sized real accumulators for the sum and the sum of
                        // squares start at 0.
                        HOperatorSet.GenImageConst(out ho_ImageSum, "real", hv_Width, hv_Height);
                        ho_ImageSqSum.Dispose();
                        HOperatorSet.GenImageConst(out ho_ImageSqSum, "real", hv_Width, hv_Height);

                        ho_AffineImages.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_AffineImages);
                        // In multi-model mode each die stacks only its own samples.
                        if ((int)hv_i_MultiModelMode != 0)
                        {
                            // Restarting at 0 makes this die's first accepted sample begin a new
                            // channel stack instead of appending to the previous die's.
                            hv_ChannelCount = 0;
                        }

                        HTuple end_val_Img = new HTuple(hvec_i_ImageFiles.Length);
                        HTuple step_val_Img = 1;
                        // Each set supplies at most one sample per die. ImageIndex runs from 1 to
                        // the number of sets, matching the set order of GoldenImages and
                        // FindIcImages.
                        for (hv_ImageIndex = 1; hv_ImageIndex.Continue(end_val_Img, step_val_Img); hv_ImageIndex = hv_ImageIndex.TupleAdd(step_val_Img))
                        {
                            ho_GoldenImage.Dispose();
                            HOperatorSet.SelectObj(ho_GoldenImages, out ho_GoldenImage, hv_ImageIndex);
                            ho_FindIcImage.Dispose();
                            HOperatorSet.SelectObj(ho_FindIcImages, out ho_FindIcImage, hv_ImageIndex);

                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ImageSet = dh.Take(hvec_GrayImages[(int)(hv_ImageIndex - 1)]);
                            }

                            ho_ImageConcat.Dispose();
                            // Flattens all images of the set into one object tuple for
                            // HTV_confirm_mapping_matrix.
                            HTV_Vector_to_ObjectConcat_1d(hvec_ImageSet, out ho_ImageConcat,
                                out hv_ConcatIndex, out hv_ConcatLength);
                            // The best-match state for this sample starts at score 0 with no valid
                            // position, and only a model result with a higher score replaces it.
                            // NumMatches 1 asks each search for a single instance.
                            hv_MatchScore = 0;
                            hv_MatchRow = -1;
                            hv_MatchCol = -1;
                            hv_MatchAngle = 0;
                            hv_NumMatches = 1;

                            HTuple end_val_Model = hv_ModelNum;
                            HTuple step_val_Model = 1;
                            for (hv_ModelIndex = 1; hv_ModelIndex.Continue(end_val_Model, step_val_Model); hv_ModelIndex = hv_ModelIndex.TupleAdd(step_val_Model))
                            {
                                ho_MatchReg.Dispose();
                                HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchReg, hv_ModelIndex);
                                // The mapping step receives all images of the set and this die's
                                // target region. Its AffineParam is applied below to the match
                                // region, and only an IsOutOfRange of 0 lets the search run.
                                HTV_confirm_mapping_matrix(ho_ImageConcat, ho_TarReg, hv_i_ModelPath,
                                    hv_i_RecipePath, hv_i_IcOnWhat, out hv_AffineParam, out hv_AffineMinIX,
                                    out hv_IsOutOfRange, out hv_IsOutOfRange2);

                                // If no model gets past this test, MatchScore stays 0 and the
                                // acceptance check below fails for any MinScore of 0 or more.
                                if ((int)(new HTuple(hv_IsOutOfRange.TupleEqual(0))) != 0)
                                {
                                    ho_RegionAffineTrans.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_RegionAffineTrans,
                                        hv_AffineParam, "nearest_neighbor");
                                    ho_MatchRegAffine.Dispose();
                                    // The match region is moved by AffineParam and widened by 60
                                    // through HTV_region_dilation to form the search area.
                                    HOperatorSet.AffineTransRegion(ho_MatchReg, out ho_MatchRegAffine, hv_AffineParam,
                                        "nearest_neighbor");
                                    ho_RegionDilation.Dispose();
                                    HTV_region_dilation(ho_MatchRegAffine, out ho_RegionDilation, 60, out hv_DilErrCode,
                                        out hv_DilErrStr);
                                    ho_ImageReduced.Dispose();
                                    // Restricting the domain makes the matcher search only inside
                                    // the widened area of the search image.
                                    HOperatorSet.ReduceDomain(ho_FindIcImage, ho_RegionDilation, out ho_ImageReduced);

                                    if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                                    {
                                        // The search settings are fixed: a floor score of 0.2 and
                                        // overlap 0.5. The caller's MinScore is applied only
                                        // afterwards, to the best score over all models.
                                        HOperatorSet.FindNccModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(
                                            hv_ModelIndex - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches,
                                            0.5, "true", 0, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                                    }
                                    else
                                    {
                                        // Shape matching uses least-squares subpixel refinement
                                        // and greediness 0.9, with the same 0.2 floor.
                                        HOperatorSet.FindShapeModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(
                                            hv_ModelIndex - 1), hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_NumMatches,
                                            0.5, "least_squares", 0, 0.9, out hv_Row, out hv_Column, out hv_Angle,
                                            out hv_Score);
                                    }
                                    // The comparison is strict, so when two models tie, the one
                                    // tried first is kept. An empty Score means no match and
                                    // leaves the best unchanged.
                                    if ((int)((new HTuple((new HTuple(hv_Score.TupleLength())).TupleGreater(
                                        0))).TupleAnd(new HTuple(hv_Score.TupleGreater(hv_MatchScore)))) != 0)
                                    {
                                        hv_MatchScore = hv_Score.Clone();
                                        hv_MatchRow = hv_Row.Clone();
                                        hv_MatchCol = hv_Column.Clone();
                                        hv_MatchAngle = hv_Angle.Clone();
                                    }
                                }
                            }
                            // Acceptance is strict: with MinScore 0.7, a best score of 0.7 is
                            // rejected and a best score of 0.71 is accepted.
                            if ((int)(new HTuple(hv_MatchScore.TupleGreater(hv_i_MinScore))) != 0)
                            {
                                if ((object)hv_TrainCount == null)
                                    hv_TrainCount = new HTuple();
                                // Increments this die's count; DieIndex is 1-based, so die 2
                                // updates element 1.
                                hv_TrainCount[hv_DieIndex - 1] = hv_TrainCount.TupleSelect(hv_DieIndex - 1) + 1;

                                // The rigid transform maps the matched point and angle onto row 0,
                                // column 0 and angle 0, bringing every accepted golden image into
                                // one common frame. A match at (512, 640) with angle 0.1 moves
                                // that point to the origin and rotates by -0.1.
                                HOperatorSet.VectorAngleToRigid(hv_MatchRow, hv_MatchCol, hv_MatchAngle, 0, 0, 0, out hv_HomMat2D);
                                ho_ImageAffineTrans.Dispose();
                                HOperatorSet.AffineTransImage(ho_GoldenImage, out ho_ImageAffineTrans, hv_HomMat2D,
                                    "nearest_neighbor", "false");
                                ho_ImageAffineReduced.Dispose();
                                // The domain-reduced copy is the one the refine pass reads back
                                // later.
                                HOperatorSet.ReduceDomain(ho_ImageAffineTrans, ho_i_InspectRegs, out ho_ImageAffineReduced);

                                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                                    out hv_Row2, out hv_Column2);
                                ho_ImagePart.Dispose();
                                // Crops the same box from every sample, so pixel (r, c) of each
                                // crop refers to the same aligned position.
                                HOperatorSet.CropRectangle1(ho_ImageAffineTrans, out ho_ImagePart, hv_Row1,
                                    hv_Column1, hv_Row2, hv_Column2);

                                ho_ImageConvert.Dispose();
                                // Real pixels hold sums and squares far above the byte range; a
                                // single pixel of 200 already squares to 40000.
                                HOperatorSet.ConvertImageType(ho_ImagePart, out ho_ImageConvert, "real");

                                {
                                    HObject ExpTmpOutVar_0;
                                    // Keeps a running sum per pixel; samples of 100, 110 and 120
                                    // bring it to 330.
                                    HOperatorSet.AddImage(ho_ImageSum, ho_ImageConvert, out ExpTmpOutVar_0,
                                        1, 0);
                                    ho_ImageSum.Dispose();
                                    ho_ImageSum = ExpTmpOutVar_0;
                                }
                                ho_ImageMult.Dispose();
                                HOperatorSet.MultImage(ho_ImageConvert, ho_ImageConvert, out ho_ImageMult, 1,
                                    0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    // Keeps a running sum of squares; the same samples give 10000
                                    // + 12100 + 14400 = 36500.
                                    HOperatorSet.AddImage(ho_ImageSqSum, ho_ImageMult, out ExpTmpOutVar_0, 1,
                                        0);
                                    ho_ImageSqSum.Dispose();
                                    ho_ImageSqSum = ExpTmpOutVar_0;
                                }
                                {
                                    HObject ExpTmpOutVar_0;
                                    // AffineImages keeps this die's aligned samples in acceptance
                                    // order, and the refine pass walks them with indices 1 to
                                    // TrainCount.
                                    HOperatorSet.ConcatObj(ho_AffineImages, ho_ImageAffineReduced, out ExpTmpOutVar_0);
                                    ho_AffineImages.Dispose();
                                    ho_AffineImages = ExpTmpOutVar_0;
                                }
                                // ImageChannels stacks every accepted crop, one channel per
                                // sample: of this die in multi-model mode, of every die when
                                // pooled. The rank filter below works over them.
                                if ((int)(new HTuple(hv_ChannelCount.TupleLess(1))) != 0)
                                {
                                    ho_ImageChannels.Dispose();
                                    HOperatorSet.CopyObj(ho_ImageConvert, out ho_ImageChannels, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_ImageChannels, ho_ImageConvert, out ExpTmpOutVar_0
                                        );
                                    ho_ImageChannels.Dispose();
                                    ho_ImageChannels = ExpTmpOutVar_0;
                                }
                                // ChannelCount counts stacked channels, not dies or sets; in
                                // pooled mode it keeps rising across dies.
                                hv_ChannelCount = hv_ChannelCount + 1;
                            }
                        }
                        ho_SumImage.Dispose();
                        // Places the box-sized sum into a full-frame image of ImageWidth by
                        // ImageHeight, with its top-left corner at (Row1, Column1). A box starting
                        // at row 100, column 50 lands there.
                        HOperatorSet.TileImagesOffset(ho_ImageSum, out ho_SumImage, hv_Row1, hv_Column1,
                            -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                        ho_SqSumImage.Dispose();
                        HOperatorSet.TileImagesOffset(ho_ImageSqSum, out ho_SqSumImage, hv_Row1,
                            hv_Column1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                        {
                            HObject ExpTmpOutVar_0;
                            // SumImages and SqSumImages gain exactly one image per die, in die
                            // order. A die with no accepted samples still adds zero images, so
                            // object k always belongs to die k.
                            HOperatorSet.ConcatObj(ho_SumImages, ho_SumImage, out ExpTmpOutVar_0);
                            ho_SumImages.Dispose();
                            ho_SumImages = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_SqSumImages, ho_SqSumImage, out ExpTmpOutVar_0);
                            ho_SqSumImages.Dispose();
                            ho_SqSumImages = ExpTmpOutVar_0;
                        }

                        // Stores snapshots of this die's aligned samples and channel stack at the
                        // 0-based die index. In pooled mode the channel snapshot also holds the
                        // earlier dies' channels.
                        hvec_AffineImages[(int)(hv_DieIndex - 1)] = new HObjectVector(ho_AffineImages.CopyObj(1, -1));
                        hvec_DieChannels[(int)(hv_DieIndex - 1)] = new HObjectVector(ho_ImageChannels.CopyObj(1, -1));
                    }
                    // Multi-model mode builds one result per die; otherwise all dies are merged
                    // into a single result.
                    if ((int)hv_i_MultiModelMode != 0)
                    {
                        hv_DieCount = hv_TarRegsNum.Clone();
                    }
                    else
                    {
                        // Pooled mode checks only the total. Counts [4, 3, 5] give 12, which
                        // passes a MinTrainSet of 10 even though no single die reaches it.
                        HOperatorSet.TupleSum(hv_TrainCount, out hv_TrainSetCount);
                        if ((int)(new HTuple(hv_TrainSetCount.TupleLess(hv_i_MinTrainSet))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrString = "Training set not enough";

                            // On this early exit the local objects are disposed, and
                            // ho_o_MeanImage and ho_o_StdImage remain the empty objects created
                            // above.
                            ho_GrayImages.Dispose();
                            ho_GoldenImages.Dispose();
                            ho_FindIcImages.Dispose();
                            ho_ImageConcat.Dispose();
                            ho_MeanImageAll.Dispose();
                            ho_StdImageAll.Dispose();
                            ho_SumImages.Dispose();
                            ho_SqSumImages.Dispose();
                            ho_TarReg.Dispose();
                            ho_FindIcImage.Dispose();
                            ho_SumImage.Dispose();
                            ho_SqSumImage.Dispose();
                            ho_ImageSum.Dispose();
                            ho_ImageSqSum.Dispose();
                            ho_AffineImages.Dispose();
                            ho_GoldenImage.Dispose();
                            ho_MatchReg.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_MatchRegAffine.Dispose();
                            ho_RegionDilation.Dispose();
                            ho_ImageReduced.Dispose();
                            ho_ImageAffineTrans.Dispose();
                            ho_ImageAffineReduced.Dispose();
                            ho_ImagePart.Dispose();
                            ho_ImageConvert.Dispose();
                            ho_ImageMult.Dispose();
                            ho_ImageChannels.Dispose();
                            ho_SumImageAll.Dispose();
                            ho_SqSumImageAll.Dispose();
                            ho_MeanImage.Dispose();
                            ho_SqMeanImage.Dispose();
                            ho_MeanSqImage.Dispose();
                            ho_VarImage.Dispose();
                            ho_StdImage.Dispose();
                            ho_RankImage.Dispose();
                            ho_RankChannels.Dispose();
                            ho_RankMean.Dispose();
                            ho_StdScaled.Dispose();
                            ho_UpperImage.Dispose();
                            ho_LowerImage.Dispose();
                            ho_MeanByte.Dispose();
                            ho_HighImage.Dispose();
                            ho_LowImage.Dispose();
                            ho_CountImage.Dispose();
                            ho_CountSum.Dispose();
                            ho_UpperPart.Dispose();
                            ho_LowerPart.Dispose();
                            ho_HighPart.Dispose();
                            ho_LowPart.Dispose();
                            ho_TrainImage.Dispose();
                            ho_TrainPart.Dispose();
                            ho_RegionUpper.Dispose();
                            ho_RegionLower.Dispose();
                            ho_RegionOut1.Dispose();
                            ho_RegionHigh.Dispose();
                            ho_RegionLow.Dispose();
                            ho_RegionOut2.Dispose();
                            ho_RegionOut.Dispose();
                            ho_ConnectedRegions.Dispose();
                            ho_SelectedRegions.Dispose();
                            ho_RegionUnion.Dispose();
                            ho_RegionMask.Dispose();
                            ho_BinImage.Dispose();
                            ho_MaskReal.Dispose();
                            ho_TrainReal.Dispose();
                            ho_MaskedImage.Dispose();
                            ho_MaskedSq.Dispose();
                            ho_LowCountRegion.Dispose();
                            ho_CountValidBin.Dispose();
                            ho_CountValidMask.Dispose();
                            ho_CountMasked.Dispose();
                            ho_CountInvalidBin.Dispose();
                            ho_CountInvalidMask.Dispose();
                            ho_MeanMasked.Dispose();
                            ho_SqMeanMasked.Dispose();
                            ho_MeanRefined.Dispose();
                            ho_SqMeanRefined.Dispose();
                            ho_VarRefined.Dispose();
                            hvec_GrayImages.Dispose();
                            hvec_ReadImages.Dispose();
                            hvec_AffineImages.Dispose();
                            hvec_DieChannels.Dispose();
                            hvec_ImageSet.Dispose();

                            return;
                        }

                        if ((object)hv_TrainCount == null)
                            hv_TrainCount = new HTuple();
                        // Element 0 now holds the pooled total, so in the example above the
                        // generation loop divides by 12. The other elements are not read again.
                        hv_TrainCount[0] = hv_TrainSetCount;
                        ho_AffineImages.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_AffineImages);
                        ho_SumImageAll.Dispose();
                        // These accumulators are full-frame because each die's sums were already
                        // tiled to full size, so they can be added pixel by pixel.
                        HOperatorSet.GenImageConst(out ho_SumImageAll, "real", hv_ImageWidth, hv_ImageHeight);
                        ho_SqSumImageAll.Dispose();
                        HOperatorSet.GenImageConst(out ho_SqSumImageAll, "real", hv_ImageWidth, hv_ImageHeight);

                        HTuple end_val_Sum = hv_TarRegsNum - 1;
                        HTuple step_val_Sum = 1;
                        for (hv_DieIdx = 0; hv_DieIdx.Continue(end_val_Sum, step_val_Sum); hv_DieIdx = hv_DieIdx.TupleAdd(step_val_Sum))
                        {
                            ho_SumImage.Dispose();
                            HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_DieIdx + 1);
                            ho_SqSumImage.Dispose();
                            HOperatorSet.SelectObj(ho_SqSumImages, out ho_SqSumImage, hv_DieIdx + 1);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumImageAll, ho_SumImage, out ExpTmpOutVar_0, 1,
                                    0);
                                ho_SumImageAll.Dispose();
                                ho_SumImageAll = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SqSumImageAll, ho_SqSumImage, out ExpTmpOutVar_0,
                                    1, 0);
                                ho_SqSumImageAll.Dispose();
                                ho_SqSumImageAll = ExpTmpOutVar_0;
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                HObject ExpTmpOutVar_0;
                                // Concatenates all dies' aligned samples in die order; in the
                                // example this gives 12 objects, the same number as the pooled
                                // count.
                                HOperatorSet.ConcatObj(ho_AffineImages, hvec_AffineImages[(int)hv_DieIdx].O, out ExpTmpOutVar_0);
                                ho_AffineImages.Dispose();
                                ho_AffineImages = ExpTmpOutVar_0;
                            }
                        }
                        ho_SumImages.Dispose();
                        // From here on, SumImages and SqSumImages hold one object each, so
                        // selecting object 1 below picks the pooled sums.
                        HOperatorSet.CopyObj(ho_SumImageAll, out ho_SumImages, 1, 1);
                        ho_SqSumImages.Dispose();
                        HOperatorSet.CopyObj(ho_SqSumImageAll, out ho_SqSumImages, 1, 1);
                        hvec_AffineImages[0] = new HObjectVector(ho_AffineImages.CopyObj(1, -1));

                        // Pooled mode generates a single result pair.
                        hv_DieCount = 1;
                    }
                    // Loops over 0-based die indices, indexing TrainCount, SumImages and
                    // hvec_AffineImages in step.
                    HTuple end_val_Gen = hv_DieCount - 1;
                    HTuple step_val_Gen = 1;
                    for (hv_DieIdx = 0; hv_DieIdx.Continue(end_val_Gen, step_val_Gen); hv_DieIdx = hv_DieIdx.TupleAdd(step_val_Gen))
                    {

                        // In multi-model mode, a die below MinTrainSet ends the whole call with
                        // -1, and the results already appended for earlier dies stay in the two
                        // outputs.
                        if ((int)(new HTuple(((hv_TrainCount.TupleSelect(hv_DieIdx))).TupleLess(
                            hv_i_MinTrainSet))) != 0)
                        {

                            hv_o_ErrCode = -1;
                            hv_o_ErrString = "Training set not enough";

                            ho_GrayImages.Dispose();
                            ho_GoldenImages.Dispose();
                            ho_FindIcImages.Dispose();
                            ho_ImageConcat.Dispose();
                            ho_MeanImageAll.Dispose();
                            ho_StdImageAll.Dispose();
                            ho_SumImages.Dispose();
                            ho_SqSumImages.Dispose();
                            ho_TarReg.Dispose();
                            ho_FindIcImage.Dispose();
                            ho_SumImage.Dispose();
                            ho_SqSumImage.Dispose();
                            ho_ImageSum.Dispose();
                            ho_ImageSqSum.Dispose();
                            ho_AffineImages.Dispose();
                            ho_GoldenImage.Dispose();
                            ho_MatchReg.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_MatchRegAffine.Dispose();
                            ho_RegionDilation.Dispose();
                            ho_ImageReduced.Dispose();
                            ho_ImageAffineTrans.Dispose();
                            ho_ImageAffineReduced.Dispose();
                            ho_ImagePart.Dispose();
                            ho_ImageConvert.Dispose();
                            ho_ImageMult.Dispose();
                            ho_ImageChannels.Dispose();
                            ho_SumImageAll.Dispose();
                            ho_SqSumImageAll.Dispose();
                            ho_MeanImage.Dispose();
                            ho_SqMeanImage.Dispose();
                            ho_MeanSqImage.Dispose();
                            ho_VarImage.Dispose();
                            ho_StdImage.Dispose();
                            ho_RankImage.Dispose();
                            ho_RankChannels.Dispose();
                            ho_RankMean.Dispose();
                            ho_StdScaled.Dispose();
                            ho_UpperImage.Dispose();
                            ho_LowerImage.Dispose();
                            ho_MeanByte.Dispose();
                            ho_HighImage.Dispose();
                            ho_LowImage.Dispose();
                            ho_CountImage.Dispose();
                            ho_CountSum.Dispose();
                            ho_UpperPart.Dispose();
                            ho_LowerPart.Dispose();
                            ho_HighPart.Dispose();
                            ho_LowPart.Dispose();
                            ho_TrainImage.Dispose();
                            ho_TrainPart.Dispose();
                            ho_RegionUpper.Dispose();
                            ho_RegionLower.Dispose();
                            ho_RegionOut1.Dispose();
                            ho_RegionHigh.Dispose();
                            ho_RegionLow.Dispose();
                            ho_RegionOut2.Dispose();
                            ho_RegionOut.Dispose();
                            ho_ConnectedRegions.Dispose();
                            ho_SelectedRegions.Dispose();
                            ho_RegionUnion.Dispose();
                            ho_RegionMask.Dispose();
                            ho_BinImage.Dispose();
                            ho_MaskReal.Dispose();
                            ho_TrainReal.Dispose();
                            ho_MaskedImage.Dispose();
                            ho_MaskedSq.Dispose();
                            ho_LowCountRegion.Dispose();
                            ho_CountValidBin.Dispose();
                            ho_CountValidMask.Dispose();
                            ho_CountMasked.Dispose();
                            ho_CountInvalidBin.Dispose();
                            ho_CountInvalidMask.Dispose();
                            ho_MeanMasked.Dispose();
                            ho_SqMeanMasked.Dispose();
                            ho_MeanRefined.Dispose();
                            ho_SqMeanRefined.Dispose();
                            ho_VarRefined.Dispose();
                            hvec_GrayImages.Dispose();
                            hvec_ReadImages.Dispose();
                            hvec_AffineImages.Dispose();
                            hvec_DieChannels.Dispose();
                            hvec_ImageSet.Dispose();

                            return;
                        }


                        ho_SumImage.Dispose();
                        HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_DieIdx + 1);
                        ho_SqSumImage.Dispose();
                        HOperatorSet.SelectObj(ho_SqSumImages, out ho_SqSumImage, hv_DieIdx + 1);
                        ho_MeanImage.Dispose();
                        // The mean is the sum divided by the count; a sum of 330 from three
                        // samples gives 110.
                        HOperatorSet.ScaleImage(ho_SumImage, out ho_MeanImage, 1.0 / (hv_TrainCount.TupleSelect(
                            hv_DieIdx)), 0);
                        ho_SqMeanImage.Dispose();
                        // The mean of squares follows the same way: 36500 / 3 ≈ 12166.7.
                        HOperatorSet.ScaleImage(ho_SqSumImage, out ho_SqMeanImage, 1.0 / (hv_TrainCount.TupleSelect(
                            hv_DieIdx)), 0);
                        ho_MeanSqImage.Dispose();
                        HOperatorSet.MultImage(ho_MeanImage, ho_MeanImage, out ho_MeanSqImage, 1, 0);
                        ho_VarImage.Dispose();
                        // Variance is the mean of squares minus the squared mean: 12166.7 − 12100
                        // ≈ 66.7. The square root below gives a population standard deviation of
                        // about 8.16.
                        HOperatorSet.SubImage(ho_SqMeanImage, ho_MeanSqImage, out ho_VarImage, 1, 0);
                        ho_StdImage.Dispose();
                        HOperatorSet.SqrtImage(ho_VarImage, out ho_StdImage);
                        // The refine pass replaces the plain mean with a rank-trimmed mean, then
                        // recomputes mean and spread with outlier blobs masked out of each sample.
                        if ((int)(hv_i_IsRefine) != 0)
                        {
                            if ((int)hv_i_MultiModelMode != 0)
                            {
                                ho_ImageChannels.Dispose();
                                // Multi-model mode takes this die's own channel stack; in pooled
                                // mode the stack left over from the die loop already holds every
                                // die's channels.
                                ho_ImageChannels = hvec_DieChannels[(int)hv_DieIdx].O.CopyObj(1, -1);
                            }
                            HOperatorSet.CountChannels(ho_ImageChannels, out hv_ChannelNum);
                            // With more than 5 channels, the two ranks at each end of every
                            // pixel's sorted values are left out. With 5 or fewer, every rank is
                            // kept, so the mean below equals the plain mean of the channels.
                            if ((int)(new HTuple(hv_ChannelNum.TupleGreater(5))) != 0)
                            {
                                // With 8 channels, RankIndex runs from 2 to 5 and takes ranks 3 to
                                // 6, so 4 of the 8 values per pixel are averaged.
                                HTuple end_val_Rank = hv_ChannelNum - 3;
                                HTuple step_val_Rank = 1;
                                for (hv_RankIndex = 2; hv_RankIndex.Continue(end_val_Rank, step_val_Rank); hv_RankIndex = hv_RankIndex.TupleAdd(step_val_Rank))
                                {
                                    ho_RankImage.Dispose();
                                    HOperatorSet.RankN(ho_ImageChannels, out ho_RankImage, hv_RankIndex + 1);
                                    // The first rank taken, at RankIndex 2, starts the stack, and
                                    // later ranks are appended as channels.
                                    if ((int)(new HTuple(hv_RankIndex.TupleLess(3))) != 0)
                                    {
                                        ho_RankChannels.Dispose();
                                        HOperatorSet.CopyObj(ho_RankImage, out ho_RankChannels, 1, 1);
                                    }
                                    else
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.AppendChannel(ho_RankChannels, ho_RankImage, out ExpTmpOutVar_0
                                            );
                                        ho_RankChannels.Dispose();
                                        ho_RankChannels = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            else
                            {
                                HTuple end_val_Rank = hv_ChannelNum - 1;
                                HTuple step_val_Rank = 1;
                                // Takes ranks 1 to ChannelNum, one per channel.
                                for (hv_RankIndex = 0; hv_RankIndex.Continue(end_val_Rank, step_val_Rank); hv_RankIndex = hv_RankIndex.TupleAdd(step_val_Rank))
                                {
                                    ho_RankImage.Dispose();
                                    HOperatorSet.RankN(ho_ImageChannels, out ho_RankImage, hv_RankIndex + 1);
                                    if ((int)(new HTuple(hv_RankIndex.TupleLess(1))) != 0)
                                    {
                                        ho_RankChannels.Dispose();
                                        HOperatorSet.CopyObj(ho_RankImage, out ho_RankChannels, 1, 1);
                                    }
                                    else
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.AppendChannel(ho_RankChannels, ho_RankImage, out ExpTmpOutVar_0
                                            );
                                        ho_RankChannels.Dispose();
                                        ho_RankChannels = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            ho_RankMean.Dispose();
                            // Averages the kept ranks per pixel into a box-sized trimmed mean.
                            HOperatorSet.MeanN(ho_RankChannels, out ho_RankMean);
                            ho_MeanImage.Dispose();
                            // Tiling back to full frame aligns the trimmed mean with StdImage,
                            // which still comes from the plain statistics.
                            HOperatorSet.TileImagesOffset(ho_RankMean, out ho_MeanImage, hv_Row1,
                                hv_Column1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                            ho_StdScaled.Dispose();
                            // The band half-width is RefineThresh times the plain std; with std 10
                            // and RefineThresh 3 it is 30.
                            HOperatorSet.ScaleImage(ho_StdImage, out ho_StdScaled, hv_i_RefineThresh,
                                0);
                            ho_UpperImage.Dispose();
                            // The upper and lower limits are stored as byte images; a mean of 100
                            // gives 130 and 70.
                            HOperatorSet.AddImage(ho_MeanImage, ho_StdScaled, out ho_UpperImage,
                                1, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConvertImageType(ho_UpperImage, out ExpTmpOutVar_0, "byte");
                                ho_UpperImage.Dispose();
                                ho_UpperImage = ExpTmpOutVar_0;
                            }
                            ho_LowerImage.Dispose();
                            HOperatorSet.SubImage(ho_MeanImage, ho_StdScaled, out ho_LowerImage,
                                1, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConvertImageType(ho_LowerImage, out ExpTmpOutVar_0, "byte");
                                ho_LowerImage.Dispose();
                                ho_LowerImage = ExpTmpOutVar_0;
                            }
                            ho_MeanByte.Dispose();
                            HOperatorSet.ConvertImageType(ho_MeanImage, out ho_MeanByte, "byte");
                            ho_HighImage.Dispose();
                            // A second band is derived from the mean alone, at 1.5 and 0.5 times
                            // the byte mean; a mean of 100 gives 150 and 50.
                            HOperatorSet.ScaleImage(ho_MeanByte, out ho_HighImage, 1.5, 0);
                            ho_LowImage.Dispose();
                            HOperatorSet.ScaleImage(ho_MeanByte, out ho_LowImage, 0.5, 0);
                            ho_CountSum.Dispose();
                            // Box-sized accumulators for the masked sum, the masked sum of squares
                            // and the per-pixel count of samples that survive masking. ImageSum
                            // and ImageSqSum are reused and restart at 0.
                            HOperatorSet.GenImageConst(out ho_CountSum, "real", hv_Width, hv_Height);
                            ho_ImageSum.Dispose();
                            HOperatorSet.GenImageConst(out ho_ImageSum, "real", hv_Width, hv_Height);
                            ho_ImageSqSum.Dispose();
                            HOperatorSet.GenImageConst(out ho_ImageSqSum, "real", hv_Width, hv_Height);
                            ho_UpperPart.Dispose();
                            // All four limit images are cropped to the same box as the samples, so
                            // they compare pixel for pixel.
                            HOperatorSet.CropRectangle1(ho_UpperImage, out ho_UpperPart, hv_Row1,
                                hv_Column1, hv_Row2, hv_Column2);
                            ho_LowerPart.Dispose();
                            HOperatorSet.CropRectangle1(ho_LowerImage, out ho_LowerPart, hv_Row1, hv_Column1,
                                hv_Row2, hv_Column2);
                            ho_HighPart.Dispose();
                            HOperatorSet.CropRectangle1(ho_HighImage, out ho_HighPart, hv_Row1, hv_Column1,
                                hv_Row2, hv_Column2);
                            ho_LowPart.Dispose();
                            HOperatorSet.CropRectangle1(ho_LowImage, out ho_LowPart, hv_Row1, hv_Column1,
                                hv_Row2, hv_Column2);
                            ho_AffineImages.Dispose();
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                // The refine pass reads the aligned samples of this die, or of all
                                // dies in pooled mode; there are as many as TrainCount holds for
                                // this index.
                                ho_AffineImages = hvec_AffineImages[(int)hv_DieIdx].O.CopyObj(1, -1);
                            }

                            HTuple end_val_Train = hv_TrainCount.TupleSelect(hv_DieIdx);
                            HTuple step_val_Train = 1;
                            // Runs one pass per aligned sample, from 1 to the count.
                            for (hv_TrainIndex = 1; hv_TrainIndex.Continue(end_val_Train, step_val_Train); hv_TrainIndex = hv_TrainIndex.TupleAdd(step_val_Train))
                            {
                                ho_TrainImage.Dispose();
                                HOperatorSet.SelectObj(ho_AffineImages, out ho_TrainImage, hv_TrainIndex);
                                ho_TrainPart.Dispose();
                                // Crops the sample to the box exactly as during accumulation.
                                HOperatorSet.CropRectangle1(ho_TrainImage, out ho_TrainPart, hv_Row1,
                                    hv_Column1, hv_Row2, hv_Column2);
                                ho_RegionUpper.Dispose();
                                // DynThreshold with offset 1 flags pixels at least 1 above the
                                // upper limit ("light") or at least 1 below the lower limit
                                // ("dark"). With limits 130 and 70, a pixel of 131 or of 69 is
                                // flagged.
                                HOperatorSet.DynThreshold(ho_TrainPart, ho_UpperPart, out ho_RegionUpper,
                                    1, "light");
                                ho_RegionLower.Dispose();
                                HOperatorSet.DynThreshold(ho_TrainPart, ho_LowerPart, out ho_RegionLower,
                                    1, "dark");
                                ho_RegionOut1.Dispose();
                                HOperatorSet.Union2(ho_RegionUpper, ho_RegionLower, out ho_RegionOut1);
                                ho_RegionHigh.Dispose();
                                // Applies the same test against 1.5 and 0.5 times the mean, so a
                                // pixel counts as an outlier when it leaves either band.
                                HOperatorSet.DynThreshold(ho_TrainPart, ho_HighPart, out ho_RegionHigh,
                                    1, "light");
                                ho_RegionLow.Dispose();
                                HOperatorSet.DynThreshold(ho_TrainPart, ho_LowPart, out ho_RegionLow,
                                    1, "dark");
                                ho_RegionOut2.Dispose();
                                HOperatorSet.Union2(ho_RegionHigh, ho_RegionLow, out ho_RegionOut2);
                                ho_RegionOut.Dispose();
                                HOperatorSet.Union2(ho_RegionOut1, ho_RegionOut2, out ho_RegionOut);
                                ho_ConnectedRegions.Dispose();
                                HOperatorSet.Connection(ho_RegionOut, out ho_ConnectedRegions);
                                ho_SelectedRegions.Dispose();
                                // Only connected components of 2 to 9999 pixels count.
                                // Single-pixel hits are ignored, and so is any component larger
                                // than 9999 pixels.
                                HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SelectedRegions, "area", "and",
                                    2, 9999);
                                HOperatorSet.CountObj(ho_SelectedRegions, out hv_DefectNum);

                                if ((int)hv_DefectNum != 0)
                                {
                                    ho_RegionUnion.Dispose();
                                    HOperatorSet.Union1(ho_SelectedRegions, out ho_RegionUnion);
                                    ho_RegionMask.Dispose();
                                    // Dilating the union by radius 3.5 also masks a margin around
                                    // each blob.
                                    HOperatorSet.DilationCircle(ho_RegionUnion, out ho_RegionMask,
                                        3.5);
                                }
                                else
                                {
                                    ho_RegionMask.Dispose();
                                    // When nothing is flagged the mask is empty, so the whole
                                    // sample contributes.
                                    HOperatorSet.GenEmptyRegion(out ho_RegionMask);
                                }
                                ho_BinImage.Dispose();
                                // Masked pixels become 0 and all others 1 in a box-sized image.
                                // The regions came from the cropped sample, so their coordinates
                                // already match the crop.
                                HOperatorSet.RegionToBin(ho_RegionMask, out ho_BinImage, 0, 1,
                                    hv_Width, hv_Height);
                                ho_MaskReal.Dispose();
                                HOperatorSet.ConvertImageType(ho_BinImage, out ho_MaskReal, "real");
                                ho_TrainReal.Dispose();
                                HOperatorSet.ConvertImageType(ho_TrainPart, out ho_TrainReal, "real");
                                ho_MaskedImage.Dispose();
                                // Multiplying by the mask removes flagged pixels from the sum and,
                                // through the square below, from the sum of squares.
                                HOperatorSet.MultImage(ho_MaskReal, ho_TrainReal, out ho_MaskedImage, 1,
                                    0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AddImage(ho_ImageSum, ho_MaskedImage, out ExpTmpOutVar_0,
                                        1, 0);
                                    ho_ImageSum.Dispose();
                                    ho_ImageSum = ExpTmpOutVar_0;
                                }
                                ho_MaskedSq.Dispose();
                                HOperatorSet.MultImage(ho_MaskedImage, ho_MaskedImage, out ho_MaskedSq, 1,
                                    0);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AddImage(ho_ImageSqSum, ho_MaskedSq, out ExpTmpOutVar_0,
                                        1, 0);
                                    ho_ImageSqSum.Dispose();
                                    ho_ImageSqSum = ExpTmpOutVar_0;
                                }
                                {
                                    HObject ExpTmpOutVar_0;
                                    // CountSum counts how many samples contributed at each pixel;
                                    // 10 samples with 3 masked at a pixel leave 7.
                                    HOperatorSet.AddImage(ho_CountSum, ho_MaskReal, out ExpTmpOutVar_0,
                                        1, 0);
                                    ho_CountSum.Dispose();
                                    ho_CountSum = ExpTmpOutVar_0;
                                }
                            }
                            ho_SumImage.Dispose();
                            // The three box-sized accumulators are tiled back to full frame to
                            // match MeanImage and SqMeanImage.
                            HOperatorSet.TileImagesOffset(ho_ImageSum, out ho_SumImage, hv_Row1,
                                hv_Column1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                            ho_SqSumImage.Dispose();
                            HOperatorSet.TileImagesOffset(ho_ImageSqSum, out ho_SqSumImage, hv_Row1,
                                hv_Column1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                            ho_CountImage.Dispose();
                            HOperatorSet.TileImagesOffset(ho_CountSum, out ho_CountImage, hv_Row1,
                                hv_Column1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                            // Max is the largest surviving count over the inspection regions,
                            // since percent 0 takes the true extremes. It is normally the sample
                            // count at pixels that no sample masked.
                            HOperatorSet.MinMaxGray(ho_i_InspectRegs, ho_CountImage, 0, out hv_Min,
                                out hv_Max, out hv_Range);
                            // A pixel needs more than half the best count to be recomputed. With
                            // Max 10 the threshold is 6, so 7 surviving samples qualify and 6 do
                            // not.
                            hv_CountThresh = (hv_Max / 2) + 1;
                            ho_LowCountRegion.Dispose();
                            // LowCountRegion covers pixels whose count lies between 0 and the
                            // threshold inclusive; these pixels keep the earlier mean and mean of
                            // squares.
                            HOperatorSet.Threshold(ho_CountImage, out ho_LowCountRegion, 0, hv_CountThresh);
                            ho_CountValidBin.Dispose();
                            // Keeps the count only outside LowCountRegion, with mask value 1 there
                            // and 0 inside.
                            HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_CountValidBin, 0, 1, hv_ImageWidth,
                                hv_ImageHeight);
                            ho_CountValidMask.Dispose();
                            HOperatorSet.ConvertImageType(ho_CountValidBin, out ho_CountValidMask, "real");
                            ho_CountMasked.Dispose();
                            HOperatorSet.MultImage(ho_CountValidMask, ho_CountImage, out ho_CountMasked,
                                1, 0);
                            ho_CountInvalidBin.Dispose();
                            // Builds the inverse mask, 1 inside LowCountRegion and 0 elsewhere,
                            // which selects where the earlier values stay.
                            HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_CountInvalidBin, 1, 0,
                                hv_ImageWidth, hv_ImageHeight);
                            ho_CountInvalidMask.Dispose();
                            HOperatorSet.ConvertImageType(ho_CountInvalidBin, out ho_CountInvalidMask,
                                "real");
                            ho_MeanMasked.Dispose();
                            HOperatorSet.MultImage(ho_CountInvalidMask, ho_MeanImage, out ho_MeanMasked,
                                1, 0);
                            ho_SqMeanMasked.Dispose();
                            HOperatorSet.MultImage(ho_CountInvalidMask, ho_SqMeanImage, out ho_SqMeanMasked,
                                1, 0);
                            ho_MeanRefined.Dispose();
                            // Computes the refined mean and mean of squares from surviving
                            // samples; a sum of 770 over 7 samples gives 110. The terms added
                            // below cover complementary pixels: CountMasked is 0 inside
                            // LowCountRegion, and MeanMasked is 0 outside it.
                            HOperatorSet.DivImage(ho_SumImage, ho_CountMasked, out ho_MeanRefined,
                                1, 0);
                            ho_SqMeanRefined.Dispose();
                            HOperatorSet.DivImage(ho_SqSumImage, ho_CountMasked, out ho_SqMeanRefined,
                                1, 0);
                            ho_MeanImage.Dispose();
                            // Merges both parts into the new mean: refined values outside
                            // LowCountRegion, the earlier trimmed mean inside it. The mean of
                            // squares is merged the same way below.
                            HOperatorSet.AddImage(ho_MeanMasked, ho_MeanRefined, out ho_MeanImage,
                                1, 0);
                            ho_SqMeanImage.Dispose();
                            HOperatorSet.AddImage(ho_SqMeanMasked, ho_SqMeanRefined, out ho_SqMeanImage,
                                1, 0);
                            ho_MeanSqImage.Dispose();
                            HOperatorSet.MultImage(ho_MeanImage, ho_MeanImage, out ho_MeanSqImage,
                                1, 0);
                            ho_VarRefined.Dispose();
                            // Recomputes variance and std from the merged images, replacing the
                            // plain StdImage.
                            HOperatorSet.SubImage(ho_SqMeanImage, ho_MeanSqImage, out ho_VarRefined, 1,
                                0);
                            ho_StdImage.Dispose();
                            HOperatorSet.SqrtImage(ho_VarRefined, out ho_StdImage);

                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // Stores the mean as a byte image; the std image stays real.
                            HOperatorSet.ConvertImageType(ho_MeanImage, out ExpTmpOutVar_0, "byte");
                            ho_MeanImage.Dispose();
                            ho_MeanImage = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // PaintGray writes MeanImage's gray values over its domain into
                            // MeanImageAll, whose inspection area was zeroed earlier. MeanImageAll
                            // is carried from die to die, so each die paints into the image left
                            // by the one before.
                            HOperatorSet.PaintGray(ho_MeanImage, ho_MeanImageAll, out ExpTmpOutVar_0);
                            ho_MeanImageAll.Dispose();
                            ho_MeanImageAll = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.PaintGray(ho_StdImage, ho_StdImageAll, out ExpTmpOutVar_0);
                            ho_StdImageAll.Dispose();
                            ho_StdImageAll = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // Each generated result appends one mean and one std image, so each
                            // output holds DieCount images in die order.
                            HOperatorSet.ConcatObj(ho_o_MeanImage, ho_MeanImageAll, out ExpTmpOutVar_0);
                            ho_o_MeanImage.Dispose();
                            ho_o_MeanImage = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_o_StdImage, ho_StdImageAll, out ExpTmpOutVar_0);
                            ho_o_StdImage.Dispose();
                            ho_o_StdImage = ExpTmpOutVar_0;
                        }

                    }

                    // Reached only when every generated result passed its count check.
                    hv_o_ErrCode = 0;
                    hv_o_ErrString = "Gen GoldenImage Success";


                }


                catch (HalconException HDevExpDefaultException)
                {
                    // On a Halcon error, every local object and vector is disposed and the
                    // exception is rethrown, so no error code is returned in that case.
                    ho_GrayImages.Dispose();
                    ho_GoldenImages.Dispose();
                    ho_FindIcImages.Dispose();
                    ho_ImageConcat.Dispose();
                    ho_MeanImageAll.Dispose();
                    ho_StdImageAll.Dispose();
                    ho_SumImages.Dispose();
                    ho_SqSumImages.Dispose();
                    ho_TarReg.Dispose();
                    ho_FindIcImage.Dispose();
                    ho_SumImage.Dispose();
                    ho_SqSumImage.Dispose();
                    ho_ImageSum.Dispose();
                    ho_ImageSqSum.Dispose();
                    ho_AffineImages.Dispose();
                    ho_GoldenImage.Dispose();
                    ho_MatchReg.Dispose();
                    ho_RegionAffineTrans.Dispose();
                    ho_MatchRegAffine.Dispose();
                    ho_RegionDilation.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ImageAffineTrans.Dispose();
                    ho_ImageAffineReduced.Dispose();
                    ho_ImagePart.Dispose();
                    ho_ImageConvert.Dispose();
                    ho_ImageMult.Dispose();
                    ho_ImageChannels.Dispose();
                    ho_SumImageAll.Dispose();
                    ho_SqSumImageAll.Dispose();
                    ho_MeanImage.Dispose();
                    ho_SqMeanImage.Dispose();
                    ho_MeanSqImage.Dispose();
                    ho_VarImage.Dispose();
                    ho_StdImage.Dispose();
                    ho_RankImage.Dispose();
                    ho_RankChannels.Dispose();
                    ho_RankMean.Dispose();
                    ho_StdScaled.Dispose();
                    ho_UpperImage.Dispose();
                    ho_LowerImage.Dispose();
                    ho_MeanByte.Dispose();
                    ho_HighImage.Dispose();
                    ho_LowImage.Dispose();
                    ho_CountImage.Dispose();
                    ho_CountSum.Dispose();
                    ho_UpperPart.Dispose();
                    ho_LowerPart.Dispose();
                    ho_HighPart.Dispose();
                    ho_LowPart.Dispose();
                    ho_TrainImage.Dispose();
                    ho_TrainPart.Dispose();
                    ho_RegionUpper.Dispose();
                    ho_RegionLower.Dispose();
                    ho_RegionOut1.Dispose();
                    ho_RegionHigh.Dispose();
                    ho_RegionLow.Dispose();
                    ho_RegionOut2.Dispose();
                    ho_RegionOut.Dispose();
                    ho_ConnectedRegions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_RegionUnion.Dispose();
                    ho_RegionMask.Dispose();
                    ho_BinImage.Dispose();
                    ho_MaskReal.Dispose();
                    ho_TrainReal.Dispose();
                    ho_MaskedImage.Dispose();
                    ho_MaskedSq.Dispose();
                    ho_LowCountRegion.Dispose();
                    ho_CountValidBin.Dispose();
                    ho_CountValidMask.Dispose();
                    ho_CountMasked.Dispose();
                    ho_CountInvalidBin.Dispose();
                    ho_CountInvalidMask.Dispose();
                    ho_MeanMasked.Dispose();
                    ho_SqMeanMasked.Dispose();
                    ho_MeanRefined.Dispose();
                    ho_SqMeanRefined.Dispose();
                    ho_VarRefined.Dispose();
                    hvec_GrayImages.Dispose();
                    hvec_ReadImages.Dispose();
                    hvec_AffineImages.Dispose();
                    hvec_DieChannels.Dispose();
                    hvec_ImageSet.Dispose();

                    throw HDevExpDefaultException;

                }
                // A normal exit disposes every local, leaving only ho_o_MeanImage and
                // ho_o_StdImage for the caller.
                ho_GrayImages.Dispose();
                ho_GoldenImages.Dispose();
                ho_FindIcImages.Dispose();
                ho_ImageConcat.Dispose();
                ho_MeanImageAll.Dispose();
                ho_StdImageAll.Dispose();
                ho_SumImages.Dispose();
                ho_SqSumImages.Dispose();
                ho_TarReg.Dispose();
                ho_FindIcImage.Dispose();
                ho_SumImage.Dispose();
                ho_SqSumImage.Dispose();
                ho_ImageSum.Dispose();
                ho_ImageSqSum.Dispose();
                ho_AffineImages.Dispose();
                ho_GoldenImage.Dispose();
                ho_MatchReg.Dispose();
                ho_RegionAffineTrans.Dispose();
                ho_MatchRegAffine.Dispose();
                ho_RegionDilation.Dispose();
                ho_ImageReduced.Dispose();
                ho_ImageAffineTrans.Dispose();
                ho_ImageAffineReduced.Dispose();
                ho_ImagePart.Dispose();
                ho_ImageConvert.Dispose();
                ho_ImageMult.Dispose();
                ho_ImageChannels.Dispose();
                ho_SumImageAll.Dispose();
                ho_SqSumImageAll.Dispose();
                ho_MeanImage.Dispose();
                ho_SqMeanImage.Dispose();
                ho_MeanSqImage.Dispose();
                ho_VarImage.Dispose();
                ho_StdImage.Dispose();
                ho_RankImage.Dispose();
                ho_RankChannels.Dispose();
                ho_RankMean.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_HighImage.Dispose();
                ho_LowImage.Dispose();
                ho_CountImage.Dispose();
                ho_CountSum.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_HighPart.Dispose();
                ho_LowPart.Dispose();
                ho_TrainImage.Dispose();
                ho_TrainPart.Dispose();
                ho_RegionUpper.Dispose();
                ho_RegionLower.Dispose();
                ho_RegionOut1.Dispose();
                ho_RegionHigh.Dispose();
                ho_RegionLow.Dispose();
                ho_RegionOut2.Dispose();
                ho_RegionOut.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions.Dispose();
                ho_RegionUnion.Dispose();
                ho_RegionMask.Dispose();
                ho_BinImage.Dispose();
                ho_MaskReal.Dispose();
                ho_TrainReal.Dispose();
                ho_MaskedImage.Dispose();
                ho_MaskedSq.Dispose();
                ho_LowCountRegion.Dispose();
                ho_CountValidBin.Dispose();
                ho_CountValidMask.Dispose();
                ho_CountMasked.Dispose();
                ho_CountInvalidBin.Dispose();
                ho_CountInvalidMask.Dispose();
                ho_MeanMasked.Dispose();
                ho_SqMeanMasked.Dispose();
                ho_MeanRefined.Dispose();
                ho_SqMeanRefined.Dispose();
                ho_VarRefined.Dispose();
                hvec_GrayImages.Dispose();
                hvec_ReadImages.Dispose();
                hvec_AffineImages.Dispose();
                hvec_DieChannels.Dispose();
                hvec_ImageSet.Dispose();

                return;
            }
        }
    }
}
