/*
 * Builds reference mean and standard deviation images from a list of image files. For each target
 * region, every file is read, each model is searched in a mapped and widened match area, and the
 * best pose above the minimum score shifts the golden channel so the match point lands on the
 * origin. Accepted samples are cropped to the inspection rectangle and summed with their squares,
 * then kept per target or pooled into one set. Mean and deviation come from these sums, optionally
 * refined by rank trimming and outlier removal, and are painted into the inspection region of
 * copies of the full-image inputs.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// 在多幅图像中匹配定位目标后，生成金样均值图像和标准差图像
        /// </summary>
        /// <param name="ho_i_MeanImageAll"> 切换过白平后的平均值图像（对应WL）</param>
        /// <param name="ho_i_StdImageAll">切换过白平后的标准差图像（对应WL）</param>
        /// <param name="ho_i_TarRegs">定位目标尺寸</param>
        /// <param name="ho_i_MatchRegs">和目标形状对应的匹配域</param>
        /// <param name="ho_i_InspectRegs">用作评估的最大区域</param>
        /// <param name="ho_o_MeanImage">生成的参考均值图像</param>
        /// <param name="ho_o_StdImage">生成的参考标准差图像</param>
        /// <param name="hv_i_ModelType">模板类型</param>
        /// <param name="hv_i_ModelID">模板识别码</param>
        /// <param name="hv_i_AngleStart">起始角度</param>
        /// <param name="hv_i_AngleExt">角度跨度</param>
        /// <param name="hv_i_MinScore">最小得分阈值</param>
        /// <param name="hv_i_MultiModelMode">多目标定位的产生方式</param>
        /// <param name="hv_i_ImageFiles">图片名</param>
        /// <param name="hv_i_ModelPath">模板.reg文件父路径</param>
        /// <param name="hv_i_RecipePath">映射标定文件父路径</param>
        /// <param name="hv_i_IcOnWhat">IC是亮色上还是暗色上</param>
        /// <param name="hv_i_FindIcImgIdx">定位用通道</param>
        /// <param name="hv_i_IcGoldenImgIdx">IC金样通道</param>
        /// <param name="hv_i_MinTrainSet">最小生图集</param>
        /// <param name="hv_i_IsRefine">是否精对齐</param>
        /// <param name="hv_i_RefineThresh">精对齐亮暗区分阈值</param>
        /// <param name="hv_o_ErrCode">错误代码</param>
        /// <param name="hv_o_ErrString">错误信息</param>
        public static void HTV_CreateGoldenImage_Match_Recipe(HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
     HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, out HObject ho_o_MeanImage,
     out HObject ho_o_StdImage, HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_AngleStart,
     HTuple hv_i_AngleExt, HTuple hv_i_MinScore, HTuple hv_i_MultiModelMode, HTuple hv_i_ImageFiles,
     HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_FindIcImgIdx,
     HTuple hv_i_IcGoldenImgIdx, HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh,
     out HTuple hv_o_ErrCode, out HTuple hv_o_ErrString)
        {
            // Local iconic variables 
            HObject ho_FindImage = null, ho_MeanOutImage = null, ho_StdOutImage = null;
            HObject ho_SumImages = null, ho_SumSqImages = null, ho_TarRegion = null;
            HObject ho_SumImage = null, ho_SumSqImage = null;
            HObject ho_SumImageCrop = null, ho_SumSqImageCrop = null, ho_Imgs = null;
            HObject ho_Image = null, ho_Channels = null, ho_GoldenImage = null, ho_MatchRegion = null;
            HObject ho_InspectRegTrans = null, ho_MatchRegTrans = null, ho_RegionDilation = null;
            HObject ho_LocImage = null, ho_LocateImage = null, ho_LocateImageReduced = null;
            HObject ho_Im = null, ho_ImReal = null, ho_ImSquare = null, ho_MultiCh = null;
            HObject ho_SumImageAll = null, ho_SumSqImageAll = null, ho_iModMean = null;
            HObject ho_iModMeanSq = null, ho_MeanSquare = null, ho_VarImage = null;
            HObject ho_stdMImage = null, ho_RankImage = null, ho_RankImages = null, ho_MeanN = null;
            HObject ho_StdScaled = null, ho_UpperImage = null, ho_LowerImage = null;
            HObject ho_MeanByte = null, ho_MeanHigh = null, ho_MeanLow = null;
            HObject ho_CountTile = null, ho_ValidCount = null;
            HObject ho_UpperPart = null, ho_LowerPart = null, ho_MeanHighPart = null, ho_MeanLowPart = null;
            HObject ho_tr = null, ho_tr_crop = null, ho_Light1 = null, ho_Dark1 = null;
            HObject ho_RegionUnion1 = null, ho_Light2 = null, ho_Dark2 = null;
            HObject ho_RegionUnion2 = null, ho_RegionUnion = null, ho_Cconnect = null;
            HObject ho_AreaRegion = null, ho_CUnion = null, ho_tr_dilation = null;
            HObject ho_BinImage = null, ho_BinImageReal = null, ho_tr_real = null;
            HObject ho_tr_masked = null, ho_tr_square = null, ho_LowCountRegion = null;
            HObject ho_HighCountMask = null, ho_HighCountMaskReal = null, ho_HighCountImage = null, ho_LowCountMask = null;
            HObject ho_LowCountMaskReal = null, ho_KeepMean = null, ho_KeepSqr = null;
            HObject ho_RefMean = null, ho_RefSqr = null, ho_RefVar = null;
            // Holds one object tuple per target: the aligned, inspection-reduced golden images
            // accepted for that target. In pooled mode, slot 0 is overwritten with all targets'
            // images, so that slot k always matches the k-th output set.
            HObjectVector ho_ImgsVec = new HObjectVector(1);
            // Local control variables 
            HTuple hv_SampleCount = new HTuple();
            HTuple hv_Row1 = new HTuple(), hv_Column1 = new HTuple();
            HTuple hv_Row2 = new HTuple(), hv_Column2 = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            HTuple hv_IW = new HTuple(), hv_IH = new HTuple();
            HTuple hv_TarNum = new HTuple(), hv_TrainNum = new HTuple();
            HTuple hv_ModelNum = new HTuple(), hv_i = new HTuple(), hv_FileIdx = new HTuple();
            HTuple hv_BestScore = new HTuple(), hv_BestRow = new HTuple();
            HTuple hv_BestColumn = new HTuple(), hv_BestAngle = new HTuple();
            HTuple hv_NumMatches = new HTuple(), hv_j = new HTuple();
            HTuple hv_HomMat2D = new HTuple(), hv_MapResult = new HTuple();
            HTuple hv_MapErrCode = new HTuple(), hv_MapErrString = new HTuple();
            HTuple hv_DilErrCode = new HTuple(), hv_DilErrString = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_Angle = new HTuple(), hv_Score = new HTuple();
            HTuple hv_AlignHomMat2D = new HTuple(), hv_Multi_Train_Num = new HTuple();
            HTuple hv_TrainSum = new HTuple(), hv_k = new HTuple();
            HTuple hv_Count = new HTuple(), hv_n = new HTuple(), hv_t = new HTuple();
            HTuple hv_AreaNum = new HTuple(), hv_Min = new HTuple();
            HTuple hv_Max = new HTuple(), hv_Range = new HTuple();
            // CountThresh splits pixels by how many samples were kept for them in the refine pass:
            // at or below it, the earlier mean is kept; above it, the mean over kept samples is
            // used.
            HTuple hv_CountThresh = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_o_StdImage);
            HOperatorSet.GenEmptyObj(out ho_FindImage);
            HOperatorSet.GenEmptyObj(out ho_MeanOutImage);
            HOperatorSet.GenEmptyObj(out ho_StdOutImage);
            HOperatorSet.GenEmptyObj(out ho_SumImages);
            HOperatorSet.GenEmptyObj(out ho_SumSqImages);
            HOperatorSet.GenEmptyObj(out ho_TarRegion);
            HOperatorSet.GenEmptyObj(out ho_SumImage);
            HOperatorSet.GenEmptyObj(out ho_SumSqImage);
            HOperatorSet.GenEmptyObj(out ho_SumImageCrop);
            HOperatorSet.GenEmptyObj(out ho_SumSqImageCrop);
            HOperatorSet.GenEmptyObj(out ho_Imgs);
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_Channels);
            HOperatorSet.GenEmptyObj(out ho_GoldenImage);
            HOperatorSet.GenEmptyObj(out ho_MatchRegion);
            HOperatorSet.GenEmptyObj(out ho_InspectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_MatchRegTrans);
            HOperatorSet.GenEmptyObj(out ho_RegionDilation);
            HOperatorSet.GenEmptyObj(out ho_LocImage);
            HOperatorSet.GenEmptyObj(out ho_LocateImage);
            HOperatorSet.GenEmptyObj(out ho_LocateImageReduced);
            HOperatorSet.GenEmptyObj(out ho_Im);
            HOperatorSet.GenEmptyObj(out ho_ImReal);
            HOperatorSet.GenEmptyObj(out ho_ImSquare);
            HOperatorSet.GenEmptyObj(out ho_MultiCh);
            HOperatorSet.GenEmptyObj(out ho_SumImageAll);
            HOperatorSet.GenEmptyObj(out ho_SumSqImageAll);
            HOperatorSet.GenEmptyObj(out ho_iModMean);
            HOperatorSet.GenEmptyObj(out ho_iModMeanSq);
            HOperatorSet.GenEmptyObj(out ho_MeanSquare);
            HOperatorSet.GenEmptyObj(out ho_VarImage);
            HOperatorSet.GenEmptyObj(out ho_stdMImage);
            HOperatorSet.GenEmptyObj(out ho_RankImage);
            HOperatorSet.GenEmptyObj(out ho_RankImages);
            HOperatorSet.GenEmptyObj(out ho_MeanN);
            HOperatorSet.GenEmptyObj(out ho_StdScaled);
            HOperatorSet.GenEmptyObj(out ho_UpperImage);
            HOperatorSet.GenEmptyObj(out ho_LowerImage);
            HOperatorSet.GenEmptyObj(out ho_MeanByte);
            HOperatorSet.GenEmptyObj(out ho_MeanHigh);
            HOperatorSet.GenEmptyObj(out ho_MeanLow);
            HOperatorSet.GenEmptyObj(out ho_CountTile);
            HOperatorSet.GenEmptyObj(out ho_ValidCount);
            HOperatorSet.GenEmptyObj(out ho_UpperPart);
            HOperatorSet.GenEmptyObj(out ho_LowerPart);
            HOperatorSet.GenEmptyObj(out ho_MeanHighPart);
            HOperatorSet.GenEmptyObj(out ho_MeanLowPart);
            HOperatorSet.GenEmptyObj(out ho_tr);
            HOperatorSet.GenEmptyObj(out ho_tr_crop);
            HOperatorSet.GenEmptyObj(out ho_Light1);
            HOperatorSet.GenEmptyObj(out ho_Dark1);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion1);
            HOperatorSet.GenEmptyObj(out ho_Light2);
            HOperatorSet.GenEmptyObj(out ho_Dark2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion);
            HOperatorSet.GenEmptyObj(out ho_Cconnect);
            HOperatorSet.GenEmptyObj(out ho_AreaRegion);
            HOperatorSet.GenEmptyObj(out ho_CUnion);
            HOperatorSet.GenEmptyObj(out ho_tr_dilation);
            HOperatorSet.GenEmptyObj(out ho_BinImage);
            HOperatorSet.GenEmptyObj(out ho_BinImageReal);
            HOperatorSet.GenEmptyObj(out ho_tr_real);
            HOperatorSet.GenEmptyObj(out ho_tr_masked);
            HOperatorSet.GenEmptyObj(out ho_tr_square);
            HOperatorSet.GenEmptyObj(out ho_LowCountRegion);
            HOperatorSet.GenEmptyObj(out ho_HighCountMask);
            HOperatorSet.GenEmptyObj(out ho_HighCountMaskReal);
            HOperatorSet.GenEmptyObj(out ho_HighCountImage);
            HOperatorSet.GenEmptyObj(out ho_LowCountMask);
            HOperatorSet.GenEmptyObj(out ho_LowCountMaskReal);
            HOperatorSet.GenEmptyObj(out ho_KeepMean);
            HOperatorSet.GenEmptyObj(out ho_KeepSqr);
            HOperatorSet.GenEmptyObj(out ho_RefMean);
            HOperatorSet.GenEmptyObj(out ho_RefSqr);
            HOperatorSet.GenEmptyObj(out ho_RefVar);
            try
            {
                // Every normal return overwrites this with 0 for success or -1 for a training set
                // that is too small.
                hv_o_ErrCode = -2;
                hv_o_ErrString = "initializing";
                ho_MeanOutImage.Dispose();
                // Fills the inspection region with gray value 0 in a copy of the full mean image.
                // Pixels outside the region keep the full-image mean, and the computed mean is
                // later painted over the zeroed region.
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_MeanImageAll, out ho_MeanOutImage, 0,
                    "fill");
                ho_StdOutImage.Dispose();
                // The same base copy, built from the full deviation image. ho_StdOutImage holds
                // the deviation output base from here on.
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_StdImageAll, out ho_StdOutImage,
                    0.0, "fill");
                // Counts accepted samples over all targets and files and is never reset per
                // target, so ho_MultiCh ends with one channel per accepted sample of every target.
                hv_SampleCount = 0;
                //检测区域的外接矩形和整幅图像尺寸
                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                    out hv_Row2, out hv_Column2);
                hv_Width = hv_Column2 - hv_Column1 + 1;
                hv_Height = hv_Row2 - hv_Row1 + 1;
                // The full image size is used when crops are tiled back into whole images, so all
                // sums share the coordinates of the input mean image.
                HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_IW, out hv_IH);
                ho_o_MeanImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                ho_o_StdImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                ho_SumImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_SumImages);
                ho_SumSqImages.Dispose();
                HOperatorSet.GenEmptyObj(out ho_SumSqImages);
                // One accepted-sample counter per target, all starting at zero. With three target
                // regions TrainNum is [0, 0, 0] before the loops.
                HOperatorSet.CountObj(ho_i_TarRegs, out hv_TarNum);
                HOperatorSet.TupleGenConst(hv_TarNum, 0, out hv_TrainNum);
                // ho_i_MatchRegs and hv_i_ModelID are indexed together by j below, so the j-th
                // match region belongs to the j-th model handle.
                hv_ModelNum = new HTuple(hv_i_ModelID.TupleLength()
                    );
                HTuple end_val_tar = hv_TarNum;
                HTuple step_val_tar = 1;
                // Targets are counted from 1 because SelectObj indexes objects from 1, while
                // tuples such as TrainNum are indexed from 0, hence the i - 1 offsets.
                for (hv_i = 1; hv_i.Continue(end_val_tar, step_val_tar); hv_i = hv_i.TupleAdd(step_val_tar))
                {
                    ho_TarRegion.Dispose();
                    HOperatorSet.SelectObj(ho_i_TarRegs, out ho_TarRegion, hv_i);
                    ho_SumImageCrop.Dispose();
                    // Fresh zero-valued real accumulators of the crop size are made for each
                    // target, so each target's sums hold only its own samples.
                    HOperatorSet.GenImageConst(out ho_SumImageCrop, "real", hv_Width, hv_Height);
                    ho_SumSqImageCrop.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumSqImageCrop, "real", hv_Width, hv_Height);
                    ho_Imgs.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_Imgs);
                    // The file loop sits inside the target loop, so every file is read and matched
                    // again for each target region.
                    HTuple end_val_file = new HTuple(hv_i_ImageFiles.TupleLength());
                    HTuple step_val_file = 1;
                    for (hv_FileIdx = 1; hv_FileIdx.Continue(end_val_file, step_val_file); hv_FileIdx = hv_FileIdx.TupleAdd(step_val_file))
                    {
                        //模板匹配
                        ho_Image.Dispose();
                        // TupleSelect is 0-based while FileIdx starts at 1, hence the - 1.
                        HOperatorSet.ReadImage(out ho_Image, hv_i_ImageFiles.TupleSelect(hv_FileIdx - 1));
                        ho_Channels.Dispose();
                        // The split channels are passed to the mapping step; the two AccessChannel
                        // calls below take their channels from the original multichannel image.
                        HOperatorSet.ImageToChannels(ho_Image, out ho_Channels);
                        //提取该图像用于定位的照明通道
                        ho_FindImage.Dispose();
                        // Two channels are taken from the same file: one for model search, one
                        // whose gray values are averaged. The indices follow AccessChannel, which
                        // counts channels from 1.
                        HOperatorSet.AccessChannel(ho_Image, out ho_FindImage, hv_i_FindIcImgIdx);
                        ho_GoldenImage.Dispose();
                        HOperatorSet.AccessChannel(ho_Image, out ho_GoldenImage, hv_i_IcGoldenImgIdx);
                        // The best score starts at 0, so only a match with a positive score can
                        // replace it. The row and column start at -1 and the pose is never used
                        // unless the score check below passes.
                        hv_BestScore = 0;
                        hv_BestRow = -1;
                        hv_BestColumn = -1;
                        hv_BestAngle = 0;
                        // Each model search asks for a single instance, so Row, Column, Angle and
                        // Score hold at most one value per model.
                        hv_NumMatches = 1;
                        HTuple end_val_model = new HTuple(hv_ModelNum);
                        HTuple step_val_model = 1;
                        // Models are tried in turn on the same image; only the best-scoring pose
                        // across all of them is kept for this file.
                        for (hv_j = 1; hv_j.Continue(end_val_model, step_val_model); hv_j = hv_j.TupleAdd(step_val_model))
                        {
                            ho_MatchRegion.Dispose();
                            HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_j);
                            //由配方映射标定文件确定映射矩阵
                            HTV_confirm_mapping_matrix(ho_Channels, ho_TarRegion, hv_i_ModelPath,
                                hv_i_RecipePath, hv_i_IcOnWhat, out hv_HomMat2D, out hv_MapResult,
                                out hv_MapErrCode, out hv_MapErrString);
                            // A model is searched only when the mapping matrix for this image was
                            // found. If no model gets a mapping, BestScore stays 0 and the file is
                            // skipped for this target.
                            if ((int)(new HTuple(hv_MapErrCode.TupleEqual(0))) != 0)
                            {
                                ho_InspectRegTrans.Dispose();
                                HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegTrans, hv_HomMat2D,
                                    "nearest_neighbor");
                                ho_MatchRegTrans.Dispose();
                                // The match region of model j is moved into the image with the
                                // mapped matrix before widening.
                                HOperatorSet.AffineTransRegion(ho_MatchRegion, out ho_MatchRegTrans, hv_HomMat2D, "nearest_neighbor");
                                ho_RegionDilation.Dispose();
                                // The transformed match region is widened by the helper with
                                // argument 60, and the search below is confined to that widened
                                // area of the locating channel.
                                HTV_region_dilation(ho_MatchRegTrans, out ho_RegionDilation, 60, out hv_DilErrCode,
                                    out hv_DilErrString);
                                ho_LocImage.Dispose();
                                // Reducing the domain limits the model search to the widened area,
                                // so a match elsewhere in the image is not returned.
                                HOperatorSet.ReduceDomain(ho_FindImage, ho_RegionDilation, out ho_LocImage);
                                // Model type 0 selects the correlation-based matcher; any other
                                // value selects the shape-based matcher, and the handle must be of
                                // the matching kind.
                                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                                {
                                    // Minimum score 0.2, one match, overlap 0.5, subpixel "true",
                                    // and pyramid levels 0, which means the level count stored
                                    // with the model is used.
                                    HOperatorSet.FindNccModel(ho_LocImage, hv_i_ModelID.TupleSelect(hv_j - 1), hv_i_AngleStart,
                                        hv_i_AngleExt, 0.2, hv_NumMatches, 0.5, "true", 0, out hv_Row, out hv_Column,
                                        out hv_Angle, out hv_Score);
                                }
                                else
                                {
                                    // Same score, match count and overlap as the correlation
                                    // branch, with least-squares subpixel refinement and
                                    // greediness 0.9.
                                    HOperatorSet.FindShapeModel(ho_LocImage, hv_i_ModelID.TupleSelect(hv_j - 1), hv_i_AngleStart,
                                        hv_i_AngleExt, 0.2, hv_NumMatches, 0.5, "least_squares", 0, 0.9, out hv_Row,
                                        out hv_Column, out hv_Angle, out hv_Score);
                                }
                                //保留得分最高的匹配结果
                                if ((int)((new HTuple((new HTuple(hv_Score.TupleLength()
                                    )).TupleGreater(0))).TupleAnd(new HTuple(hv_Score.TupleGreater(hv_BestScore
                                    )))) != 0)
                                {
                                    hv_BestScore = hv_Score.Clone();
                                    hv_BestRow = hv_Row.Clone();
                                    hv_BestColumn = hv_Column.Clone();
                                    hv_BestAngle = hv_Angle.Clone();
                                }
                            }
                        }
                        // Strictly greater than the threshold: with MinScore 0.6, a best score of
                        // exactly 0.6 rejects the file for this target, and a file with no mapped
                        // model keeps BestScore 0.
                        if ((int)(new HTuple(hv_BestScore.TupleGreater(hv_i_MinScore))) != 0)
                        {
                            // TrainNum counts accepted files per target; it later becomes the
                            // divisor for the mean and the loop bound for the refine pass.
                            hv_TrainNum[hv_i - 1] = hv_TrainNum.TupleSelect(hv_i - 1) + 1;
                            //把金样通道对齐到模板位置
                            HOperatorSet.VectorAngleToRigid(hv_BestRow, hv_BestColumn, hv_BestAngle,
                                0, 0, 0, out hv_AlignHomMat2D);
                            ho_LocateImage.Dispose();
                            // Nearest-neighbour sampling keeps original gray values, and "false"
                            // keeps the input image size. The inspection region is then read in
                            // coordinates where the match point is the origin.
                            HOperatorSet.AffineTransImage(ho_GoldenImage, out ho_LocateImage, hv_AlignHomMat2D,
                                "nearest_neighbor", "false");
                            ho_LocateImageReduced.Dispose();
                            HOperatorSet.ReduceDomain(ho_LocateImage, ho_i_InspectRegs, out ho_LocateImageReduced);
                            // Recomputed from the same inspection region, so the rectangle equals
                            // the one found before the loops.
                            HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                                out hv_Row2, out hv_Column2);
                            ho_Im.Dispose();
                            // Cropping every sample to the same rectangle lines its pixels up with
                            // the Width x Height accumulators.
                            HOperatorSet.CropRectangle1(ho_LocateImage, out ho_Im, hv_Row1, hv_Column1, hv_Row2,
                                hv_Column2);
                            ho_ImReal.Dispose();
                            // Real type keeps sums and squares from overflowing the byte range; a
                            // single pixel of 200 already squares to 40000.
                            HOperatorSet.ConvertImageType(ho_Im, out ho_ImReal, "real");
                            {
                                HObject ExpTmpOutVar_0;
                                // Sum and sum of squares are enough to get mean and variance later
                                // as E[x²] − E[x]² without keeping every sample in memory.
                                HOperatorSet.AddImage(ho_SumImageCrop, ho_ImReal, out ExpTmpOutVar_0, 1, 0);
                                ho_SumImageCrop.Dispose();
                                ho_SumImageCrop = ExpTmpOutVar_0;
                            }
                            ho_ImSquare.Dispose();
                            HOperatorSet.MultImage(ho_ImReal, ho_ImReal, out ho_ImSquare, 1, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumSqImageCrop, ho_ImSquare, out ExpTmpOutVar_0, 1, 0);
                                ho_SumSqImageCrop.Dispose();
                                ho_SumSqImageCrop = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                // The full-size, inspection-reduced aligned image is also kept,
                                // because the refine pass must revisit each sample pixel by pixel.
                                HOperatorSet.ConcatObj(ho_Imgs, ho_LocateImageReduced, out ExpTmpOutVar_0);
                                ho_Imgs.Dispose();
                                ho_Imgs = ExpTmpOutVar_0;
                            }
                            // The first accepted sample of the whole run creates the multichannel
                            // stack; each later sample, from any target, adds one channel.
                            if ((int)(new HTuple(hv_SampleCount.TupleLess(1))) != 0)
                            {
                                ho_MultiCh.Dispose();
                                HOperatorSet.CopyObj(ho_ImReal, out ho_MultiCh, 1, 1);
                            }
                            else
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AppendChannel(ho_MultiCh, ho_ImReal, out ExpTmpOutVar_0);
                                ho_MultiCh.Dispose();
                                ho_MultiCh = ExpTmpOutVar_0;
                            }
                            hv_SampleCount = hv_SampleCount + 1;
                        }
                    }
                    ho_SumImage.Dispose();
                    // Tiling places the crop back at its rectangle offset inside an image of the
                    // full size, so sums from different targets line up pixel for pixel. The -1
                    // arguments use the whole crop.
                    HOperatorSet.TileImagesOffset(ho_SumImageCrop, out ho_SumImage, hv_Row1, hv_Column1,
                        -1, -1, -1, -1, hv_IW, hv_IH);
                    ho_SumSqImage.Dispose();
                    HOperatorSet.TileImagesOffset(ho_SumSqImageCrop, out ho_SumSqImage, hv_Row1, hv_Column1,
                        -1, -1, -1, -1, hv_IW, hv_IH);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_SumImages, ho_SumImage, out ExpTmpOutVar_0);
                        ho_SumImages.Dispose();
                        ho_SumImages = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_SumSqImages, ho_SumSqImage, out ExpTmpOutVar_0);
                        ho_SumSqImages.Dispose();
                        ho_SumSqImages = ExpTmpOutVar_0;
                    }
                    // A copy is stored because ho_Imgs is disposed and rebuilt for the next
                    // target.
                    ho_ImgsVec[(int)(hv_i - 1)] = new HObjectVector(ho_Imgs.CopyObj(1, -1));
                }
                // A nonzero mode keeps one output set per target; zero pools every target's
                // samples into a single set.
                if ((int)(hv_i_MultiModelMode) != 0)
                {
                    hv_Multi_Train_Num = hv_TarNum.Clone();
                }
                else
                {
                    // Pooled mode checks the total number of accepted samples over all targets
                    // against the minimum.
                    HOperatorSet.TupleSum(hv_TrainNum, out hv_TrainSum);
                    if ((int)(new HTuple(hv_TrainSum.TupleLess(hv_i_MinTrainSet))) != 0)
                    {
                        // On this early exit the outputs are the empty objects created above, so
                        // the caller gets no images together with code -1.
                        hv_o_ErrCode = -1;
                        hv_o_ErrString = "Training set not enough";
                        ho_FindImage.Dispose();
                        ho_MeanOutImage.Dispose();
                        ho_StdOutImage.Dispose();
                        ho_SumImages.Dispose();
                        ho_SumSqImages.Dispose();
                        ho_TarRegion.Dispose();
                        ho_SumImage.Dispose();
                        ho_SumSqImage.Dispose();
                        ho_SumImageCrop.Dispose();
                        ho_SumSqImageCrop.Dispose();
                        ho_Imgs.Dispose();
                        ho_Image.Dispose();
                        ho_Channels.Dispose();
                        ho_GoldenImage.Dispose();
                        ho_MatchRegion.Dispose();
                        ho_InspectRegTrans.Dispose();
                        ho_MatchRegTrans.Dispose();
                        ho_RegionDilation.Dispose();
                        ho_LocImage.Dispose();
                        ho_LocateImage.Dispose();
                        ho_LocateImageReduced.Dispose();
                        ho_Im.Dispose();
                        ho_ImReal.Dispose();
                        ho_ImSquare.Dispose();
                        ho_MultiCh.Dispose();
                        ho_SumImageAll.Dispose();
                        ho_SumSqImageAll.Dispose();
                        ho_iModMean.Dispose();
                        ho_iModMeanSq.Dispose();
                        ho_MeanSquare.Dispose();
                        ho_VarImage.Dispose();
                        ho_stdMImage.Dispose();
                        ho_RankImage.Dispose();
                        ho_RankImages.Dispose();
                        ho_MeanN.Dispose();
                        ho_StdScaled.Dispose();
                        ho_UpperImage.Dispose();
                        ho_LowerImage.Dispose();
                        ho_MeanByte.Dispose();
                        ho_MeanHigh.Dispose();
                        ho_MeanLow.Dispose();
                        ho_CountTile.Dispose();
                        ho_ValidCount.Dispose();
                        ho_UpperPart.Dispose();
                        ho_LowerPart.Dispose();
                        ho_MeanHighPart.Dispose();
                        ho_MeanLowPart.Dispose();
                        ho_tr.Dispose();
                        ho_tr_crop.Dispose();
                        ho_Light1.Dispose();
                        ho_Dark1.Dispose();
                        ho_RegionUnion1.Dispose();
                        ho_Light2.Dispose();
                        ho_Dark2.Dispose();
                        ho_RegionUnion2.Dispose();
                        ho_RegionUnion.Dispose();
                        ho_Cconnect.Dispose();
                        ho_AreaRegion.Dispose();
                        ho_CUnion.Dispose();
                        ho_tr_dilation.Dispose();
                        ho_BinImage.Dispose();
                        ho_BinImageReal.Dispose();
                        ho_tr_real.Dispose();
                        ho_tr_masked.Dispose();
                        ho_tr_square.Dispose();
                        ho_LowCountRegion.Dispose();
                        ho_HighCountMask.Dispose();
                        ho_HighCountMaskReal.Dispose();
                        ho_HighCountImage.Dispose();
                        ho_LowCountMask.Dispose();
                        ho_LowCountMaskReal.Dispose();
                        ho_KeepMean.Dispose();
                        ho_KeepSqr.Dispose();
                        ho_RefMean.Dispose();
                        ho_RefSqr.Dispose();
                        ho_RefVar.Dispose();
                        ho_ImgsVec.Dispose();

                        // Every local iconic object has been released before returning.
                        return;
                    }
                    // The pooled count goes into slot 0 so that the single pass of the output loop
                    // divides by the total number of samples.
                    hv_TrainNum[0] = hv_TrainSum;
                    ho_Imgs.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_Imgs);
                    //用训练集取平均值
                    ho_SumImageAll.Dispose();
                    // Full-size zero accumulators receive every target's tiled sums; targets share
                    // the same offset, so the addition is per pixel.
                    HOperatorSet.GenImageConst(out ho_SumImageAll, "real", hv_IW, hv_IH);
                    ho_SumSqImageAll.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumSqImageAll, "real", hv_IW, hv_IH);
                    HTuple end_val_sum = hv_TarNum - 1;
                    HTuple step_val_sum = 1;
                    // k runs from 0 for the vector index, and SelectObj needs k + 1.
                    for (hv_k = 0; hv_k.Continue(end_val_sum, step_val_sum); hv_k = hv_k.TupleAdd(step_val_sum))
                    {
                        ho_SumImage.Dispose();
                        HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_k + 1);
                        ho_SumSqImage.Dispose();
                        HOperatorSet.SelectObj(ho_SumSqImages, out ho_SumSqImage, hv_k + 1);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumImageAll, ho_SumImage, out ExpTmpOutVar_0, 1, 0);
                            ho_SumImageAll.Dispose();
                            ho_SumImageAll = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumSqImageAll, ho_SumSqImage, out ExpTmpOutVar_0, 1, 0);
                            ho_SumSqImageAll.Dispose();
                            ho_SumSqImageAll = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // The images of all targets are chained so the refine pass of the
                            // pooled set visits every accepted sample.
                            HOperatorSet.ConcatObj(ho_Imgs, ho_ImgsVec[(int)hv_k].O, out ExpTmpOutVar_0);
                            ho_Imgs.Dispose();
                            ho_Imgs = ExpTmpOutVar_0;
                        }
                    }
                    ho_SumImages.Dispose();
                    // SumImages now holds a single pooled image, so the output loop's only pass
                    // selects it with index 1.
                    HOperatorSet.CopyObj(ho_SumImageAll, out ho_SumImages, 1, 1);
                    ho_SumSqImages.Dispose();
                    HOperatorSet.CopyObj(ho_SumSqImageAll, out ho_SumSqImages, 1, 1);
                    ho_ImgsVec[0] = new HObjectVector(ho_Imgs.CopyObj(1, -1));
                    hv_Multi_Train_Num = 1;
                }
                // One pass per output set: TarNum passes in per-target mode, one pass in pooled
                // mode.
                HTuple end_val_gen = hv_Multi_Train_Num - 1;
                HTuple step_val_gen = 1;
                for (hv_k = 0; hv_k.Continue(end_val_gen, step_val_gen); hv_k = hv_k.TupleAdd(step_val_gen))
                {
                    // In per-target mode, a single target below the minimum aborts the whole call
                    // with no output. In pooled mode this repeats the earlier total check with the
                    // same result.
                    if ((int)(new HTuple(((hv_TrainNum.TupleSelect(hv_k))).TupleLess(hv_i_MinTrainSet
                        ))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrString = "Training set not enough";
                        // Same cleanup as the pooled-mode exit above.
                        ho_FindImage.Dispose();
                        ho_MeanOutImage.Dispose();
                        ho_StdOutImage.Dispose();
                        ho_SumImages.Dispose();
                        ho_SumSqImages.Dispose();
                        ho_TarRegion.Dispose();
                        ho_SumImage.Dispose();
                        ho_SumSqImage.Dispose();
                        ho_SumImageCrop.Dispose();
                        ho_SumSqImageCrop.Dispose();
                        ho_Imgs.Dispose();
                        ho_Image.Dispose();
                        ho_Channels.Dispose();
                        ho_GoldenImage.Dispose();
                        ho_MatchRegion.Dispose();
                        ho_InspectRegTrans.Dispose();
                        ho_MatchRegTrans.Dispose();
                        ho_RegionDilation.Dispose();
                        ho_LocImage.Dispose();
                        ho_LocateImage.Dispose();
                        ho_LocateImageReduced.Dispose();
                        ho_Im.Dispose();
                        ho_ImReal.Dispose();
                        ho_ImSquare.Dispose();
                        ho_MultiCh.Dispose();
                        ho_SumImageAll.Dispose();
                        ho_SumSqImageAll.Dispose();
                        ho_iModMean.Dispose();
                        ho_iModMeanSq.Dispose();
                        ho_MeanSquare.Dispose();
                        ho_VarImage.Dispose();
                        ho_stdMImage.Dispose();
                        ho_RankImage.Dispose();
                        ho_RankImages.Dispose();
                        ho_MeanN.Dispose();
                        ho_StdScaled.Dispose();
                        ho_UpperImage.Dispose();
                        ho_LowerImage.Dispose();
                        ho_MeanByte.Dispose();
                        ho_MeanHigh.Dispose();
                        ho_MeanLow.Dispose();
                        ho_CountTile.Dispose();
                        ho_ValidCount.Dispose();
                        ho_UpperPart.Dispose();
                        ho_LowerPart.Dispose();
                        ho_MeanHighPart.Dispose();
                        ho_MeanLowPart.Dispose();
                        ho_tr.Dispose();
                        ho_tr_crop.Dispose();
                        ho_Light1.Dispose();
                        ho_Dark1.Dispose();
                        ho_RegionUnion1.Dispose();
                        ho_Light2.Dispose();
                        ho_Dark2.Dispose();
                        ho_RegionUnion2.Dispose();
                        ho_RegionUnion.Dispose();
                        ho_Cconnect.Dispose();
                        ho_AreaRegion.Dispose();
                        ho_CUnion.Dispose();
                        ho_tr_dilation.Dispose();
                        ho_BinImage.Dispose();
                        ho_BinImageReal.Dispose();
                        ho_tr_real.Dispose();
                        ho_tr_masked.Dispose();
                        ho_tr_square.Dispose();
                        ho_LowCountRegion.Dispose();
                        ho_HighCountMask.Dispose();
                        ho_HighCountMaskReal.Dispose();
                        ho_HighCountImage.Dispose();
                        ho_LowCountMask.Dispose();
                        ho_LowCountMaskReal.Dispose();
                        ho_KeepMean.Dispose();
                        ho_KeepSqr.Dispose();
                        ho_RefMean.Dispose();
                        ho_RefSqr.Dispose();
                        ho_RefVar.Dispose();
                        ho_ImgsVec.Dispose();

                        // Every local iconic object has been released before returning.
                        return;
                    }
                    ho_SumImage.Dispose();
                    // Selects the k-th target's tiled sums, or the pooled sums when there is one
                    // set.
                    HOperatorSet.SelectObj(ho_SumImages, out ho_SumImage, hv_k + 1);
                    ho_SumSqImage.Dispose();
                    HOperatorSet.SelectObj(ho_SumSqImages, out ho_SumSqImage, hv_k + 1);
                    //均值与标准差
                    ho_iModMean.Dispose();
                    // Mean = sum / N with N = TrainNum[k]. For three samples 10, 12 and 14 at a
                    // pixel, the sum 36 gives mean 12.
                    HOperatorSet.ScaleImage(ho_SumImage, out ho_iModMean, 1.0 / (hv_TrainNum.TupleSelect(
                        hv_k)), 0);
                    ho_iModMeanSq.Dispose();
                    // Mean of squares for the same samples: (100 + 144 + 196) / 3 ≈ 146.67.
                    HOperatorSet.ScaleImage(ho_SumSqImage, out ho_iModMeanSq, 1.0 / (hv_TrainNum.TupleSelect(
                        hv_k)), 0);
                    ho_MeanSquare.Dispose();
                    HOperatorSet.MultImage(ho_iModMean, ho_iModMean, out ho_MeanSquare, 1, 0);
                    ho_VarImage.Dispose();
                    // Variance as mean of squares minus squared mean: 146.67 − 144 = 2.67, so the
                    // deviation below is about 1.63.
                    HOperatorSet.SubImage(ho_iModMeanSq, ho_MeanSquare, out ho_VarImage, 1, 0);
                    ho_stdMImage.Dispose();
                    HOperatorSet.SqrtImage(ho_VarImage, out ho_stdMImage);
                    // The refine pass replaces the plain mean and deviation with values that
                    // resist outlier samples.
                    if ((int)(hv_i_IsRefine) != 0)
                    {
                        //去掉最大最小值后求平均
                        HOperatorSet.CountChannels(ho_MultiCh, out hv_Count);
                        // With more than five samples, ranks 3 through Count − 2 are kept,
                        // dropping the two lowest and two highest values per pixel. For Count 8, n
                        // runs 2 to 5, keeping ranks 3 to 6.
                        if ((int)(new HTuple(hv_Count.TupleGreater(5))) != 0)
                        {
                            HTuple end_val_rank = hv_Count - 3;
                            HTuple step_val_rank = 1;
                            for (hv_n = 2; hv_n.Continue(end_val_rank, step_val_rank); hv_n = hv_n.TupleAdd(step_val_rank))
                            {
                                ho_RankImage.Dispose();
                                // RankN picks, per pixel, the value of the given rank among all
                                // channels, counting from 1 at the smallest.
                                HOperatorSet.RankN(ho_MultiCh, out ho_RankImage, hv_n + 1);
                                // n starts at 2 here, so the first pass creates ho_RankImages and
                                // later passes append to it.
                                if ((int)(new HTuple(hv_n.TupleLess(3))) != 0)
                                {
                                    ho_RankImages.Dispose();
                                    HOperatorSet.CopyObj(ho_RankImage, out ho_RankImages, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_RankImages, ho_RankImage, out ExpTmpOutVar_0);
                                    ho_RankImages.Dispose();
                                    ho_RankImages = ExpTmpOutVar_0;
                                }
                            }
                        }
                        else
                        {
                            // With five or fewer samples, every rank is taken, so the mean below
                            // equals the plain mean of all samples.
                            HTuple end_val_rank = hv_Count - 1;
                            HTuple step_val_rank = 1;
                            for (hv_n = 0; hv_n.Continue(end_val_rank, step_val_rank); hv_n = hv_n.TupleAdd(step_val_rank))
                            {
                                ho_RankImage.Dispose();
                                HOperatorSet.RankN(ho_MultiCh, out ho_RankImage, hv_n + 1);
                                if ((int)(new HTuple(hv_n.TupleLess(1))) != 0)
                                {
                                    ho_RankImages.Dispose();
                                    HOperatorSet.CopyObj(ho_RankImage, out ho_RankImages, 1, 1);
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_RankImages, ho_RankImage, out ExpTmpOutVar_0);
                                    ho_RankImages.Dispose();
                                    ho_RankImages = ExpTmpOutVar_0;
                                }
                            }
                        }
                        ho_MeanN.Dispose();
                        // Averaging the kept rank channels per pixel gives the trimmed mean on the
                        // crop grid.
                        HOperatorSet.MeanN(ho_RankImages, out ho_MeanN);
                        ho_iModMean.Dispose();
                        // Tiled back to full size, the trimmed mean replaces the plain mean as the
                        // centre of the bands built below.
                        HOperatorSet.TileImagesOffset(ho_MeanN, out ho_iModMean, hv_Row1, hv_Column1,
                            -1, -1, -1, -1, hv_IW, hv_IH);
                        //亮暗阈值图像
                        ho_StdScaled.Dispose();
                        // Band half-width is the deviation times RefineThresh. A mean of 120,
                        // deviation 4 and threshold 3 give an upper band of 132 and a lower band
                        // of 108.
                        HOperatorSet.ScaleImage(ho_stdMImage, out ho_StdScaled, hv_i_RefineThresh,
                            0);
                        ho_UpperImage.Dispose();
                        HOperatorSet.AddImage(ho_iModMean, ho_StdScaled, out ho_UpperImage, 1, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            // Both band images are converted to byte, as is the mean below, before
                            // the per-sample comparisons.
                            HOperatorSet.ConvertImageType(ho_UpperImage, out ExpTmpOutVar_0, "byte");
                            ho_UpperImage.Dispose();
                            ho_UpperImage = ExpTmpOutVar_0;
                        }
                        ho_LowerImage.Dispose();
                        HOperatorSet.SubImage(ho_iModMean, ho_StdScaled, out ho_LowerImage, 1, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConvertImageType(ho_LowerImage, out ExpTmpOutVar_0, "byte");
                            ho_LowerImage.Dispose();
                            ho_LowerImage = ExpTmpOutVar_0;
                        }
                        ho_MeanByte.Dispose();
                        HOperatorSet.ConvertImageType(ho_iModMean, out ho_MeanByte, "byte");
                        ho_MeanHigh.Dispose();
                        // A second, relative band at 1.5 and 0.5 times the mean: a mean of 120
                        // gives 180 and 60.
                        HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanHigh, 1.5, 0);
                        ho_MeanLow.Dispose();
                        HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanLow, 0.5, 0);
                        ho_ValidCount.Dispose();
                        // Fresh crop-size accumulators for the refine pass: kept values, their
                        // squares, and per-pixel kept counts.
                        HOperatorSet.GenImageConst(out ho_ValidCount, "real", hv_Width, hv_Height);
                        ho_SumImageCrop.Dispose();
                        HOperatorSet.GenImageConst(out ho_SumImageCrop, "real", hv_Width, hv_Height);
                        ho_SumSqImageCrop.Dispose();
                        HOperatorSet.GenImageConst(out ho_SumSqImageCrop, "real", hv_Width, hv_Height);
                        ho_UpperPart.Dispose();
                        // The four bound images are cropped with the same rectangle as the
                        // samples, so each comparison is pixel-aligned.
                        HOperatorSet.CropRectangle1(ho_UpperImage, out ho_UpperPart, hv_Row1, hv_Column1,
                            hv_Row2, hv_Column2);
                        ho_LowerPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_LowerImage, out ho_LowerPart, hv_Row1, hv_Column1,
                            hv_Row2, hv_Column2);
                        ho_MeanHighPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_MeanHigh, out ho_MeanHighPart, hv_Row1, hv_Column1,
                            hv_Row2, hv_Column2);
                        ho_MeanLowPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_MeanLow, out ho_MeanLowPart, hv_Row1, hv_Column1,
                            hv_Row2, hv_Column2);
                        ho_Imgs.Dispose();
                        // A working copy of this set's images; there are exactly TrainNum[k] of
                        // them, per target or pooled.
                        ho_Imgs = ho_ImgsVec[(int)hv_k].O.CopyObj(1, -1);
                        //逐幅剔除过亮过暗的像素后重新累加
                        HTuple end_val_train = hv_TrainNum.TupleSelect(hv_k);
                        HTuple step_val_train = 1;
                        // Each sample is compared with both bands, and the pixels it keeps are
                        // added to the new sums.
                        for (hv_t = 1; hv_t.Continue(end_val_train, step_val_train); hv_t = hv_t.TupleAdd(step_val_train))
                        {
                            ho_tr.Dispose();
                            HOperatorSet.SelectObj(ho_Imgs, out ho_tr, hv_t);
                            ho_tr_crop.Dispose();
                            HOperatorSet.CropRectangle1(ho_tr, out ho_tr_crop, hv_Row1, hv_Column1,
                                hv_Row2, hv_Column2);
                            ho_Light1.Dispose();
                            // Light marks pixels at least 1 above the upper band and dark marks
                            // pixels at least 1 below the lower band. With an upper band of 132, a
                            // value of 133 is marked and 132 is kept.
                            HOperatorSet.DynThreshold(ho_tr_crop, ho_UpperPart, out ho_Light1, 1, "light");
                            ho_Dark1.Dispose();
                            HOperatorSet.DynThreshold(ho_tr_crop, ho_LowerPart, out ho_Dark1, 1, "dark");
                            ho_RegionUnion1.Dispose();
                            HOperatorSet.Union2(ho_Light1, ho_Dark1, out ho_RegionUnion1);
                            ho_Light2.Dispose();
                            // The same test against the relative band: a pixel outside either band
                            // is marked as an outlier.
                            HOperatorSet.DynThreshold(ho_tr_crop, ho_MeanHighPart, out ho_Light2, 1, "light");
                            ho_Dark2.Dispose();
                            HOperatorSet.DynThreshold(ho_tr_crop, ho_MeanLowPart, out ho_Dark2, 1, "dark");
                            ho_RegionUnion2.Dispose();
                            HOperatorSet.Union2(ho_Light2, ho_Dark2, out ho_RegionUnion2);
                            ho_RegionUnion.Dispose();
                            HOperatorSet.Union2(ho_RegionUnion1, ho_RegionUnion2, out ho_RegionUnion);
                            ho_Cconnect.Dispose();
                            HOperatorSet.Connection(ho_RegionUnion, out ho_Cconnect);
                            ho_AreaRegion.Dispose();
                            // Only outlier components of 2 to 9999 pixels are removed; isolated
                            // single pixels and components of 10000 or more pixels stay in the
                            // sums.
                            HOperatorSet.SelectShape(ho_Cconnect, out ho_AreaRegion, "area", "and",
                                2, 9999);
                            HOperatorSet.CountObj(ho_AreaRegion, out hv_AreaNum);
                            if ((int)(hv_AreaNum) != 0)
                            {
                                ho_CUnion.Dispose();
                                HOperatorSet.Union1(ho_AreaRegion, out ho_CUnion);
                                ho_tr_dilation.Dispose();
                                // Widening by a 3.5 circle also removes the pixels bordering each
                                // outlier component.
                                HOperatorSet.DilationCircle(ho_CUnion, out ho_tr_dilation, 3.5);
                            }
                            else
                            {
                                ho_tr_dilation.Dispose();
                                HOperatorSet.GenEmptyRegion(out ho_tr_dilation);
                            }
                            ho_BinImage.Dispose();
                            // The region's pixels become 0 and all others 1, giving a keep mask of
                            // the crop size. Regions were found on the crop, so their coordinates
                            // match.
                            HOperatorSet.RegionToBin(ho_tr_dilation, out ho_BinImage, 0, 1, hv_Width,
                                hv_Height);
                            ho_BinImageReal.Dispose();
                            HOperatorSet.ConvertImageType(ho_BinImage, out ho_BinImageReal, "real");
                            ho_tr_real.Dispose();
                            HOperatorSet.ConvertImageType(ho_tr_crop, out ho_tr_real, "real");
                            ho_tr_masked.Dispose();
                            // Removed pixels become 0 and add nothing to the sums or the squares.
                            HOperatorSet.MultImage(ho_BinImageReal, ho_tr_real, out ho_tr_masked, 1, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumImageCrop, ho_tr_masked, out ExpTmpOutVar_0, 1, 0);
                                ho_SumImageCrop.Dispose();
                                ho_SumImageCrop = ExpTmpOutVar_0;
                            }
                            ho_tr_square.Dispose();
                            HOperatorSet.MultImage(ho_tr_masked, ho_tr_masked, out ho_tr_square, 1, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_SumSqImageCrop, ho_tr_square, out ExpTmpOutVar_0, 1, 0);
                                ho_SumSqImageCrop.Dispose();
                                ho_SumSqImageCrop = ExpTmpOutVar_0;
                            }
                            {
                                HObject ExpTmpOutVar_0;
                                // ValidCount counts, per pixel, the samples in which it was kept:
                                // ten samples with a pixel marked in three give 7.
                                HOperatorSet.AddImage(ho_ValidCount, ho_BinImageReal, out ExpTmpOutVar_0, 1, 0);
                                ho_ValidCount.Dispose();
                                ho_ValidCount = ExpTmpOutVar_0;
                            }
                        }
                        ho_SumImage.Dispose();
                        HOperatorSet.TileImagesOffset(ho_SumImageCrop, out ho_SumImage, hv_Row1, hv_Column1,
                            -1, -1, -1, -1, hv_IW, hv_IH);
                        ho_SumSqImage.Dispose();
                        HOperatorSet.TileImagesOffset(ho_SumSqImageCrop, out ho_SumSqImage, hv_Row1, hv_Column1,
                            -1, -1, -1, -1, hv_IW, hv_IH);
                        ho_CountTile.Dispose();
                        // The count image is tiled at the same offset as the sums, so division
                        // below is pixel-aligned.
                        HOperatorSet.TileImagesOffset(ho_ValidCount, out ho_CountTile, hv_Row1, hv_Column1,
                            -1, -1, -1, -1, hv_IW, hv_IH);
                        // Percent 0 yields the true minimum and maximum of the kept counts inside
                        // the inspection region.
                        HOperatorSet.MinMaxGray(ho_i_InspectRegs, ho_CountTile, 0, out hv_Min,
                            out hv_Max, out hv_Range);
                        // Threshold is half the largest kept count plus one: Max 10 gives 6, Max 7
                        // gives 4.5.
                        hv_CountThresh = (hv_Max / 2) + 1;
                        ho_LowCountRegion.Dispose();
                        // Pixels whose kept count lies from 0 to CountThresh, inclusive, form the
                        // low-count region.
                        HOperatorSet.Threshold(ho_CountTile, out ho_LowCountRegion, 0, hv_CountThresh);
                        ho_HighCountMask.Dispose();
                        // Built from the low-count region with 0 inside and 1 outside, so this
                        // mask is 1 where the count is above the threshold.
                        HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_HighCountMask, 0, 1, hv_IW, hv_IH);
                        ho_HighCountMaskReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_HighCountMask, out ho_HighCountMaskReal, "real");
                        ho_HighCountImage.Dispose();
                        // Kept counts where they exceed the threshold and 0 elsewhere; this is the
                        // divisor for the refined sums.
                        HOperatorSet.MultImage(ho_HighCountMaskReal, ho_CountTile, out ho_HighCountImage, 1, 0);
                        ho_LowCountMask.Dispose();
                        // The opposite mask: 1 inside the low-count region and 0 outside.
                        HOperatorSet.RegionToBin(ho_LowCountRegion, out ho_LowCountMask, 1, 0, hv_IW, hv_IH);
                        ho_LowCountMaskReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_LowCountMask, out ho_LowCountMaskReal, "real");
                        ho_KeepMean.Dispose();
                        // Low-count pixels keep the earlier trimmed mean and the plain mean of
                        // squares; above the threshold these products are 0.
                        HOperatorSet.MultImage(ho_LowCountMaskReal, ho_iModMean, out ho_KeepMean, 1, 0);
                        ho_KeepSqr.Dispose();
                        HOperatorSet.MultImage(ho_LowCountMaskReal, ho_iModMeanSq, out ho_KeepSqr, 1, 0);
                        ho_RefMean.Dispose();
                        // Above the threshold, mean over kept samples: a count of 7 with a kept
                        // sum of 840 gives 120.
                        HOperatorSet.DivImage(ho_SumImage, ho_HighCountImage, out ho_RefMean, 1, 0);
                        ho_RefSqr.Dispose();
                        HOperatorSet.DivImage(ho_SumSqImage, ho_HighCountImage, out ho_RefSqr, 1, 0);
                        ho_iModMean.Dispose();
                        // Above the threshold, KeepMean is 0 there, so the refined mean is the
                        // kept-sample mean.
                        HOperatorSet.AddImage(ho_KeepMean, ho_RefMean, out ho_iModMean, 1, 0);
                        ho_iModMeanSq.Dispose();
                        HOperatorSet.AddImage(ho_KeepSqr, ho_RefSqr, out ho_iModMeanSq, 1, 0);
                        ho_MeanSquare.Dispose();
                        HOperatorSet.MultImage(ho_iModMean, ho_iModMean, out ho_MeanSquare, 1, 0);
                        ho_RefVar.Dispose();
                        // The deviation is recomputed from the combined mean and mean of squares,
                        // with the same E[x²] − E[x]² rule as before.
                        HOperatorSet.SubImage(ho_iModMeanSq, ho_MeanSquare, out ho_RefVar, 1, 0);
                        ho_stdMImage.Dispose();
                        HOperatorSet.SqrtImage(ho_RefVar, out ho_stdMImage);
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // The mean output is stored as byte; the deviation is left in real type.
                        HOperatorSet.ConvertImageType(ho_iModMean, out ExpTmpOutVar_0, "byte");
                        ho_iModMean.Dispose();
                        ho_iModMean = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // The paint covers only the inspection region, so pixels outside it keep
                        // the base copy values.
                        HOperatorSet.ReduceDomain(ho_iModMean, ho_i_InspectRegs, out ExpTmpOutVar_0);
                        ho_iModMean.Dispose();
                        ho_iModMean = ExpTmpOutVar_0;
                        HOperatorSet.PaintGray(ho_iModMean, ho_MeanOutImage, out ExpTmpOutVar_0);
                        ho_MeanOutImage.Dispose();
                        ho_MeanOutImage = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // Only the inspection region of the deviation is painted into the
                        // deviation base copy.
                        HOperatorSet.ReduceDomain(ho_stdMImage, ho_i_InspectRegs, out ExpTmpOutVar_0);
                        ho_stdMImage.Dispose();
                        ho_stdMImage = ExpTmpOutVar_0;
                        HOperatorSet.PaintGray(ho_stdMImage, ho_StdOutImage, out ExpTmpOutVar_0);
                        ho_StdOutImage.Dispose();
                        ho_StdOutImage = ExpTmpOutVar_0;
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // Each pass appends one image to each output, in target order in
                        // per-target mode. The base copies are not reset between passes, and each
                        // pass repaints the same inspection region.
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
                // Reached only after every output set passed its training-set check.
                hv_o_ErrCode = 0;
                hv_o_ErrString = "Gen GoldenImage Success";
                // Locals are released here; the two output tuples are handed to the caller, who
                // must dispose them.
                ho_FindImage.Dispose();
                ho_MeanOutImage.Dispose();
                ho_StdOutImage.Dispose();
                ho_SumImages.Dispose();
                ho_SumSqImages.Dispose();
                ho_TarRegion.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_Imgs.Dispose();
                ho_Image.Dispose();
                ho_Channels.Dispose();
                ho_GoldenImage.Dispose();
                ho_MatchRegion.Dispose();
                ho_InspectRegTrans.Dispose();
                ho_MatchRegTrans.Dispose();
                ho_RegionDilation.Dispose();
                ho_LocImage.Dispose();
                ho_LocateImage.Dispose();
                ho_LocateImageReduced.Dispose();
                ho_Im.Dispose();
                ho_ImReal.Dispose();
                ho_ImSquare.Dispose();
                ho_MultiCh.Dispose();
                ho_SumImageAll.Dispose();
                ho_SumSqImageAll.Dispose();
                ho_iModMean.Dispose();
                ho_iModMeanSq.Dispose();
                ho_MeanSquare.Dispose();
                ho_VarImage.Dispose();
                ho_stdMImage.Dispose();
                ho_RankImage.Dispose();
                ho_RankImages.Dispose();
                ho_MeanN.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanHigh.Dispose();
                ho_MeanLow.Dispose();
                ho_CountTile.Dispose();
                ho_ValidCount.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanHighPart.Dispose();
                ho_MeanLowPart.Dispose();
                ho_tr.Dispose();
                ho_tr_crop.Dispose();
                ho_Light1.Dispose();
                ho_Dark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_Light2.Dispose();
                ho_Dark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion.Dispose();
                ho_Cconnect.Dispose();
                ho_AreaRegion.Dispose();
                ho_CUnion.Dispose();
                ho_tr_dilation.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_tr_real.Dispose();
                ho_tr_masked.Dispose();
                ho_tr_square.Dispose();
                ho_LowCountRegion.Dispose();
                ho_HighCountMask.Dispose();
                ho_HighCountMaskReal.Dispose();
                ho_HighCountImage.Dispose();
                ho_LowCountMask.Dispose();
                ho_LowCountMaskReal.Dispose();
                ho_KeepMean.Dispose();
                ho_KeepSqr.Dispose();
                ho_RefMean.Dispose();
                ho_RefSqr.Dispose();
                ho_RefVar.Dispose();
                // The vector holding each set's aligned images is released with the other locals.
                ho_ImgsVec.Dispose();

                // The error code and error string were set just above, as this path requires.
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error, every local object is released before the exception
                // propagates; the output objects are not disposed here.
                ho_FindImage.Dispose();
                ho_MeanOutImage.Dispose();
                ho_StdOutImage.Dispose();
                ho_SumImages.Dispose();
                ho_SumSqImages.Dispose();
                ho_TarRegion.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_Imgs.Dispose();
                ho_Image.Dispose();
                ho_Channels.Dispose();
                ho_GoldenImage.Dispose();
                ho_MatchRegion.Dispose();
                ho_InspectRegTrans.Dispose();
                ho_MatchRegTrans.Dispose();
                ho_RegionDilation.Dispose();
                ho_LocImage.Dispose();
                ho_LocateImage.Dispose();
                ho_LocateImageReduced.Dispose();
                ho_Im.Dispose();
                ho_ImReal.Dispose();
                ho_ImSquare.Dispose();
                ho_MultiCh.Dispose();
                ho_SumImageAll.Dispose();
                ho_SumSqImageAll.Dispose();
                ho_iModMean.Dispose();
                ho_iModMeanSq.Dispose();
                ho_MeanSquare.Dispose();
                ho_VarImage.Dispose();
                ho_stdMImage.Dispose();
                ho_RankImage.Dispose();
                ho_RankImages.Dispose();
                ho_MeanN.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanHigh.Dispose();
                ho_MeanLow.Dispose();
                ho_CountTile.Dispose();
                ho_ValidCount.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanHighPart.Dispose();
                ho_MeanLowPart.Dispose();
                ho_tr.Dispose();
                ho_tr_crop.Dispose();
                ho_Light1.Dispose();
                ho_Dark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_Light2.Dispose();
                ho_Dark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion.Dispose();
                ho_Cconnect.Dispose();
                ho_AreaRegion.Dispose();
                ho_CUnion.Dispose();
                ho_tr_dilation.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_tr_real.Dispose();
                ho_tr_masked.Dispose();
                ho_tr_square.Dispose();
                ho_LowCountRegion.Dispose();
                ho_HighCountMask.Dispose();
                ho_HighCountMaskReal.Dispose();
                ho_HighCountImage.Dispose();
                ho_LowCountMask.Dispose();
                ho_LowCountMaskReal.Dispose();
                ho_KeepMean.Dispose();
                ho_KeepSqr.Dispose();
                ho_RefMean.Dispose();
                ho_RefSqr.Dispose();
                ho_RefVar.Dispose();
                ho_ImgsVec.Dispose();

                // The caught exception is rethrown, so the caller gets the HALCON error rather
                // than an error code.
                throw HDevExpDefaultException;
            }
        }
    }
}
