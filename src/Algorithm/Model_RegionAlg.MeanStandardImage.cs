/*
 * Builds a per-pixel reference mean image and standard-deviation image for the inspection regions
 * from training statistics, and pastes them into full-size copies of the given overall mean and
 * std images. The basic path divides the accumulated pixel sums and squared sums by the training
 * count, then takes variance as mean of squares minus squared mean. With refinement on, each
 * training image is checked against two tolerance bands. Pixels that fall outside a band in an
 * image are masked out of that image's contribution. Mean and std are then recomputed from the
 * images that stayed inside, wherever enough of them remain. The outcome is reported through an
 * error code and message, and HALCON exceptions are rethrown after all temporaries are disposed.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Expects hv_i_ImgSum and hv_i_Img2Sum to hold per-pixel sums of the training images and
        /// of their squares over hv_i_TrainSetNum images. hv_i_ImgArr must hold at least that many
        /// images at full image size, because they are indexed from 1 and cropped to the region's
        /// bounding box. hv_i_MutiImage is tiled at the bounding-box corner, so it is expected to
        /// match the box size.
        /// </summary>
        public static void HTV_gen_mean_standard_image(HObject ho_i_MutiImage, HObject ho_i_InspectRegs,
    HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll, HObject ho_i_ImgSum, HObject ho_i_Img2Sum,
    HObject ho_i_ImgArr, out HObject ho_o_MeanImage, out HObject ho_o_StdImage, HTuple hv_i_TrainSetNum,
    HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh, out HTuple hv_o_ErrCode,
    out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_unionMeanImage, ho_unionStdImage, ho_ImageSubMean, ho_ImageSubMean2;
            HObject ho_ImageMeanPow, ho_VarianImage, ho_StdImage, ho_Img, ho_ImgBelt, ho_MeanImage3;
            HObject ho_StdScaled, ho_UpperImage, ho_LowerImage, ho_MeanByte, ho_MeanUpper, ho_MeanLower;
            HObject ho_CountImageCrop, ho_SumImageCrop, ho_SumSqImageCrop;
            HObject ho_UpperPart, ho_LowerPart, ho_MeanUpperPart, ho_MeanLowerPart;
            HObject ho_TrainImg, ho_TrainImgPart, ho_RegionLight1, ho_RegionDark1;
            HObject ho_RegionUnion1, ho_RegionLight2, ho_RegionDark2, ho_RegionUnion2;
            HObject ho_RegionUnion3, ho_ConnectRegion, ho_ErrRegion, ho_ErrRegionUnion, ho_DilRegion;
            HObject ho_BinImage, ho_BinImageReal, ho_TrainImageReal, ho_ValidImage, ho_ValidImageSq;
            HObject ho_SumImage, ho_SumSqImage, ho_CountImage, ho_LowNumRegion;
            HObject ho_HighNumBin, ho_HighNumMask, ho_HighNumImage, ho_LowNumBin, ho_LowNumMask;
            HObject ho_OldMean, ho_OldMeanSquare, ho_NewMean, ho_NewMeanSquare, ho_NewVarian;
            // Local control variables 

            HTuple hv_i = new HTuple(), hv_j = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            HTuple hv_ImageWidth = new HTuple(), hv_ImageHeight = new HTuple();
            HTuple hv_NumberN = new HTuple();
            HTuple hv_Min = new HTuple(), hv_Max = new HTuple(), hv_Range = new HTuple();
            HTuple hv_Threshold = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_o_StdImage);

            // Every temporary starts as an empty object, so each Dispose call on the exit paths is
            // valid even when the step that fills it never ran.
            HOperatorSet.GenEmptyObj(out ho_unionMeanImage);
            HOperatorSet.GenEmptyObj(out ho_unionStdImage);
            HOperatorSet.GenEmptyObj(out ho_ImageSubMean);
            HOperatorSet.GenEmptyObj(out ho_ImageSubMean2);
            HOperatorSet.GenEmptyObj(out ho_ImageMeanPow);
            HOperatorSet.GenEmptyObj(out ho_VarianImage);
            HOperatorSet.GenEmptyObj(out ho_StdImage);
            HOperatorSet.GenEmptyObj(out ho_Img);
            HOperatorSet.GenEmptyObj(out ho_ImgBelt);
            HOperatorSet.GenEmptyObj(out ho_MeanImage3);
            HOperatorSet.GenEmptyObj(out ho_StdScaled);
            HOperatorSet.GenEmptyObj(out ho_UpperImage);
            HOperatorSet.GenEmptyObj(out ho_LowerImage);
            HOperatorSet.GenEmptyObj(out ho_MeanByte);
            HOperatorSet.GenEmptyObj(out ho_MeanUpper);
            HOperatorSet.GenEmptyObj(out ho_MeanLower);
            HOperatorSet.GenEmptyObj(out ho_CountImageCrop);
            HOperatorSet.GenEmptyObj(out ho_SumImageCrop);
            HOperatorSet.GenEmptyObj(out ho_SumSqImageCrop);
            HOperatorSet.GenEmptyObj(out ho_UpperPart);
            HOperatorSet.GenEmptyObj(out ho_LowerPart);
            HOperatorSet.GenEmptyObj(out ho_MeanUpperPart);
            HOperatorSet.GenEmptyObj(out ho_MeanLowerPart);
            HOperatorSet.GenEmptyObj(out ho_TrainImg);
            HOperatorSet.GenEmptyObj(out ho_TrainImgPart);
            HOperatorSet.GenEmptyObj(out ho_RegionLight1);
            HOperatorSet.GenEmptyObj(out ho_RegionDark1);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion1);
            HOperatorSet.GenEmptyObj(out ho_RegionLight2);
            HOperatorSet.GenEmptyObj(out ho_RegionDark2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion2);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion3);
            HOperatorSet.GenEmptyObj(out ho_ConnectRegion);
            HOperatorSet.GenEmptyObj(out ho_ErrRegion);
            HOperatorSet.GenEmptyObj(out ho_ErrRegionUnion);
            HOperatorSet.GenEmptyObj(out ho_DilRegion);
            HOperatorSet.GenEmptyObj(out ho_BinImage);
            HOperatorSet.GenEmptyObj(out ho_BinImageReal);
            HOperatorSet.GenEmptyObj(out ho_TrainImageReal);
            HOperatorSet.GenEmptyObj(out ho_ValidImage);
            HOperatorSet.GenEmptyObj(out ho_ValidImageSq);
            HOperatorSet.GenEmptyObj(out ho_SumImage);
            HOperatorSet.GenEmptyObj(out ho_SumSqImage);
            HOperatorSet.GenEmptyObj(out ho_CountImage);
            HOperatorSet.GenEmptyObj(out ho_LowNumRegion);
            HOperatorSet.GenEmptyObj(out ho_HighNumBin);
            HOperatorSet.GenEmptyObj(out ho_HighNumMask);
            HOperatorSet.GenEmptyObj(out ho_HighNumImage);
            HOperatorSet.GenEmptyObj(out ho_LowNumBin);
            HOperatorSet.GenEmptyObj(out ho_LowNumMask);
            HOperatorSet.GenEmptyObj(out ho_OldMean);
            HOperatorSet.GenEmptyObj(out ho_OldMeanSquare);
            HOperatorSet.GenEmptyObj(out ho_NewMean);
            HOperatorSet.GenEmptyObj(out ho_NewMeanSquare);
            HOperatorSet.GenEmptyObj(out ho_NewVarian);
            try
            {
                // The result codes in use are -1 for too few training images and 0 for success;
                // each normal return below overwrites this initial pair.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // The outputs are reset to empty so that the ConcatObj calls at the end leave
                // exactly one image in each.
                ho_o_MeanImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
                ho_o_StdImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_StdImage);
                // The counts are summed first, so a tuple of several counts is judged by its
                // total.
                HOperatorSet.TupleSum(hv_i_TrainSetNum, out HTuple tuplesum);
                if ((int)(new HTuple(tuplesum.TupleLess(hv_i_MinTrainSet))) != 0)
                {
                    //训练集太少
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Training set not enough";


                    // There is no finally block, so each exit path disposes every temporary
                    // itself; a new temporary has to be added to all three disposal lists.
                    ho_unionMeanImage.Dispose();
                    ho_unionStdImage.Dispose();
                    ho_ImageSubMean.Dispose();
                    ho_ImageSubMean2.Dispose();
                    ho_ImageMeanPow.Dispose();
                    ho_VarianImage.Dispose();
                    ho_StdImage.Dispose();
                    ho_Img.Dispose();
                    ho_ImgBelt.Dispose();
                    ho_MeanImage3.Dispose();
                    ho_StdScaled.Dispose();
                    ho_UpperImage.Dispose();
                    ho_LowerImage.Dispose();
                    ho_MeanByte.Dispose();
                    ho_MeanUpper.Dispose();
                    ho_MeanLower.Dispose();
                    ho_CountImageCrop.Dispose();
                    ho_SumImageCrop.Dispose();
                    ho_SumSqImageCrop.Dispose();
                    ho_UpperPart.Dispose();
                    ho_LowerPart.Dispose();
                    ho_MeanUpperPart.Dispose();
                    ho_MeanLowerPart.Dispose();
                    ho_TrainImg.Dispose();
                    ho_TrainImgPart.Dispose();
                    ho_RegionLight1.Dispose();
                    ho_RegionDark1.Dispose();
                    ho_RegionUnion1.Dispose();
                    ho_RegionLight2.Dispose();
                    ho_RegionDark2.Dispose();
                    ho_RegionUnion2.Dispose();
                    ho_RegionUnion3.Dispose();
                    ho_ConnectRegion.Dispose();
                    ho_ErrRegion.Dispose();
                    ho_ErrRegionUnion.Dispose();
                    ho_DilRegion.Dispose();
                    ho_BinImage.Dispose();
                    ho_BinImageReal.Dispose();
                    ho_TrainImageReal.Dispose();
                    ho_ValidImage.Dispose();
                    ho_ValidImageSq.Dispose();
                    ho_SumImage.Dispose();
                    ho_SumSqImage.Dispose();
                    ho_CountImage.Dispose();
                    ho_LowNumRegion.Dispose();
                    ho_HighNumBin.Dispose();
                    ho_HighNumMask.Dispose();
                    ho_HighNumImage.Dispose();
                    ho_LowNumBin.Dispose();
                    ho_LowNumMask.Dispose();
                    ho_OldMean.Dispose();
                    ho_OldMeanSquare.Dispose();
                    ho_NewMean.Dispose();
                    ho_NewMeanSquare.Dispose();
                    ho_NewVarian.Dispose();

                    return;
                }

                // This compares the count tuple itself with the minimum rather than its sum.
                if ((int)(new HTuple(hv_i_TrainSetNum.TupleLess(hv_i_MinTrainSet))) != 0)
                {
                    //训练集太少，有效度检测异常
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Training set not enough";

                    ho_unionMeanImage.Dispose();
                    ho_unionStdImage.Dispose();
                    ho_ImageSubMean.Dispose();
                    ho_ImageSubMean2.Dispose();
                    ho_ImageMeanPow.Dispose();
                    ho_VarianImage.Dispose();
                    ho_StdImage.Dispose();
                    ho_Img.Dispose();
                    ho_ImgBelt.Dispose();
                    ho_MeanImage3.Dispose();
                    ho_StdScaled.Dispose();
                    ho_UpperImage.Dispose();
                    ho_LowerImage.Dispose();
                    ho_MeanByte.Dispose();
                    ho_MeanUpper.Dispose();
                    ho_MeanLower.Dispose();
                    ho_CountImageCrop.Dispose();
                    ho_SumImageCrop.Dispose();
                    ho_SumSqImageCrop.Dispose();
                    ho_UpperPart.Dispose();
                    ho_LowerPart.Dispose();
                    ho_MeanUpperPart.Dispose();
                    ho_MeanLowerPart.Dispose();
                    ho_TrainImg.Dispose();
                    ho_TrainImgPart.Dispose();
                    ho_RegionLight1.Dispose();
                    ho_RegionDark1.Dispose();
                    ho_RegionUnion1.Dispose();
                    ho_RegionLight2.Dispose();
                    ho_RegionDark2.Dispose();
                    ho_RegionUnion2.Dispose();
                    ho_RegionUnion3.Dispose();
                    ho_ConnectRegion.Dispose();
                    ho_ErrRegion.Dispose();
                    ho_ErrRegionUnion.Dispose();
                    ho_DilRegion.Dispose();
                    ho_BinImage.Dispose();
                    ho_BinImageReal.Dispose();
                    ho_TrainImageReal.Dispose();
                    ho_ValidImage.Dispose();
                    ho_ValidImageSq.Dispose();
                    ho_SumImage.Dispose();
                    ho_SumSqImage.Dispose();
                    ho_CountImage.Dispose();
                    ho_LowNumRegion.Dispose();
                    ho_HighNumBin.Dispose();
                    ho_HighNumMask.Dispose();
                    ho_HighNumImage.Dispose();
                    ho_LowNumBin.Dispose();
                    ho_LowNumMask.Dispose();
                    ho_OldMean.Dispose();
                    ho_OldMeanSquare.Dispose();
                    ho_NewMean.Dispose();
                    ho_NewMeanSquare.Dispose();
                    ho_NewVarian.Dispose();

                    return;
                }
                //调整最小矩形
                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out HTuple tuplerow1, out HTuple tuplecol1,
                    out HTuple tuplerow2, out HTuple tuplecol2);

                // SmallestRectangle1 returns inclusive corners, hence the +1: columns 100 to 199
                // give a width of 100.
                hv_Width = tuplecol2 - tuplecol1 + 1;
                hv_Height = tuplerow2 - tuplerow1 + 1;

                //图像大小
                HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_ImageWidth, out hv_ImageHeight);

                //填充区域生成填充灰度值图
                ho_unionMeanImage.Dispose();
                // This yields a copy of the overall mean image with the inspection regions painted
                // 0; the computed mean is pasted back into it at the end.
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_MeanImageAll, out ho_unionMeanImage,
                    0, "fill");

                ho_unionStdImage.Dispose();
                // The same zeroed copy is made of the overall std image to receive the computed
                // std.
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_StdImageAll, out ho_unionStdImage,
                     0.0, "fill");
                //和像素的均值

                ho_ImageSubMean.Dispose();
                // The numerator 1.0 keeps the division real: with 4 training images the factor is
                // 0.25, where integer HTuple division would give 0.
                HOperatorSet.ScaleImage(ho_i_ImgSum, out ho_ImageSubMean, 1.0 / hv_i_TrainSetNum,
                    0);
                ho_ImageSubMean2.Dispose();
                HOperatorSet.ScaleImage(ho_i_Img2Sum, out ho_ImageSubMean2, 1.0 / hv_i_TrainSetNum,
                    0);
                //计算均值和方差
                ho_ImageMeanPow.Dispose();
                // Variance is E[x²] − E[x]². With 4 images and pixel sums 400 and 40400, the mean
                // is 100 and the mean of squares is 10100, so the variance is 10100 − 10000 = 100.
                HOperatorSet.MultImage(ho_ImageSubMean, ho_ImageSubMean, out ho_ImageMeanPow, 1,
                    0);

                ho_VarianImage.Dispose();
                HOperatorSet.SubImage(ho_ImageSubMean2, ho_ImageMeanPow, out ho_VarianImage, 1,
                    0);
                //最后的均值图和方差图
                ho_StdImage.Dispose();
                // The square root turns that variance of 100 into a std of 10. This is the result
                // when refinement is off.
                HOperatorSet.SqrtImage(ho_VarianImage, out ho_StdImage);

                // Refinement replaces the mean with a channel mean of hv_i_MutiImage. It then
                // flags outliers in each training image against std and relative bands, and
                // recomputes the statistics from the unflagged samples.
                if ((int)(hv_i_IsRefine) != 0)
                {
                    HOperatorSet.CountChannels(ho_i_MutiImage, out HTuple tuplechannelnum);
                    // Above 5 channels, the two lowest and two highest per-pixel ranks are dropped
                    // before averaging, which gives a trimmed mean that ignores extreme channel
                    // values.
                    if ((int)(new HTuple(tuplechannelnum.TupleGreater(5))) != 0)
                    {
                        // The loop runs i = 2 to channels − 3 and takes ranks i + 1. With 7
                        // channels this covers ranks 3, 4 and 5.
                        for (hv_i = 2; hv_i.Continue(tuplechannelnum - 3, 1); hv_i = hv_i.TupleAdd(1))
                        {
                            ho_Img.Dispose();
                            // RankN sorts each pixel's values across all channels and returns the
                            // value with the given rank, so each pass yields one rank image, not
                            // one input channel.
                            HOperatorSet.RankN(ho_i_MutiImage, out ho_Img, hv_i + 1);
                            // The first pass (i = 2) starts the multichannel image; later passes
                            // append to it.
                            if ((int)(new HTuple(hv_i.TupleLess(3))) != 0)
                            {
                                ho_ImgBelt.Dispose();
                                HOperatorSet.CopyObj(ho_Img, out ho_ImgBelt, 1, 1);
                            }
                            else
                            {
                                //将一个图像追加到另一个图像上
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_ImgBelt, ho_Img, out ExpTmpOutVar_0);
                                    ho_ImgBelt.Dispose();
                                    ho_ImgBelt = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With 5 or fewer channels, every rank 1 to n is kept, so the average
                        // below equals the plain channel mean.
                        for (hv_i = 0; hv_i.Continue(tuplechannelnum - 1, 1); hv_i = hv_i.TupleAdd(1))
                        {
                            ho_Img.Dispose();
                            HOperatorSet.RankN(ho_i_MutiImage, out ho_Img, hv_i + 1);
                            if ((int)(new HTuple(hv_i.TupleLess(1))) != 0)
                            {
                                ho_ImgBelt.Dispose();
                                HOperatorSet.CopyObj(ho_Img, out ho_ImgBelt, 1, 1);
                            }
                            else
                            {
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.AppendChannel(ho_ImgBelt, ho_Img, out ExpTmpOutVar_0);
                                    ho_ImgBelt.Dispose();
                                    ho_ImgBelt = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }
                    //求各通道均值
                    ho_MeanImage3.Dispose();
                    // MeanN averages across the collected channels per pixel.
                    HOperatorSet.MeanN(ho_ImgBelt, out ho_MeanImage3);

                    ho_ImageSubMean.Dispose();
                    // The channel mean is placed at the bounding-box corner inside a full-size
                    // image and replaces the sum-based mean. ImageSubMean2 keeps the sum-based
                    // mean of squares.
                    HOperatorSet.TileImagesOffset(ho_MeanImage3, out ho_ImageSubMean, tuplerow1, tuplecol1,
                        -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                    ho_StdScaled.Dispose();
                    // UpperImage and LowerImage form the band mean ± hv_i_RefineThresh·std. With mean
                    // 150, std 10 and a factor of 3, the band is 120..180.
                    HOperatorSet.ScaleImage(ho_StdImage, out ho_StdScaled, hv_i_RefineThresh, 0);
                    ho_UpperImage.Dispose();
                    HOperatorSet.AddImage(ho_ImageSubMean, ho_StdScaled, out ho_UpperImage, 1.0,
                        0);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConvertImageType(ho_UpperImage, out ExpTmpOutVar_0, "byte");
                        ho_UpperImage.Dispose();
                        ho_UpperImage = ExpTmpOutVar_0;
                    }
                    ho_LowerImage.Dispose();
                    HOperatorSet.SubImage(ho_ImageSubMean, ho_StdScaled, out ho_LowerImage, 1.0,
                        0);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConvertImageType(ho_LowerImage, out ExpTmpOutVar_0, "byte");
                        ho_LowerImage.Dispose();
                        ho_LowerImage = ExpTmpOutVar_0;
                    }
                    ho_MeanByte.Dispose();
                    // A byte copy of the mean is the base for the relative band.
                    HOperatorSet.ConvertImageType(ho_ImageSubMean, out ho_MeanByte, "byte");
                    ho_MeanUpper.Dispose();
                    // On the byte image, scaling gives 1.5× and 0.5× of the mean: a mean of 100
                    // yields a band of 50 to 150.
                    HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanUpper, 1.5, 0);
                    ho_MeanLower.Dispose();
                    HOperatorSet.ScaleImage(ho_MeanByte, out ho_MeanLower, 0.5, 0);
                    ho_CountImageCrop.Dispose();
                    // These three crop-sized real images accumulate, per pixel, the sum, the sum
                    // of squares and the number of training images that were not flagged.
                    HOperatorSet.GenImageConst(out ho_CountImageCrop, "real", hv_Width, hv_Height);
                    ho_SumImageCrop.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumImageCrop, "real", hv_Width, hv_Height);
                    ho_SumSqImageCrop.Dispose();
                    HOperatorSet.GenImageConst(out ho_SumSqImageCrop, "real", hv_Width, hv_Height);
                    ho_UpperPart.Dispose();
                    // All band images are cropped to the same bounding box as the training images
                    // so that they line up pixel for pixel.
                    HOperatorSet.CropRectangle1(ho_UpperImage, out ho_UpperPart, tuplerow1, tuplecol1,
                        tuplerow2, tuplecol2);
                    ho_LowerPart.Dispose();
                    HOperatorSet.CropRectangle1(ho_LowerImage, out ho_LowerPart, tuplerow1, tuplecol1,
                        tuplerow2, tuplecol2);
                    ho_MeanUpperPart.Dispose();
                    HOperatorSet.CropRectangle1(ho_MeanUpper, out ho_MeanUpperPart, tuplerow1,
                        tuplecol1, tuplerow2, tuplecol2);
                    ho_MeanLowerPart.Dispose();
                    HOperatorSet.CropRectangle1(ho_MeanLower, out ho_MeanLowerPart, tuplerow1,
                        tuplecol1, tuplerow2, tuplecol2);

                    // SelectObj indexing is 1-based, so j runs from 1 to hv_i_TrainSetNum
                    // inclusive.
                    for (hv_j = 1; hv_j.Continue(hv_i_TrainSetNum, 1); hv_j = hv_j.TupleAdd(1))
                    {
                        //选择第j个
                        ho_TrainImg.Dispose();
                        HOperatorSet.SelectObj(ho_i_ImgArr, out ho_TrainImg, hv_j);
                        ho_TrainImgPart.Dispose();
                        HOperatorSet.CropRectangle1(ho_TrainImg, out ho_TrainImgPart, tuplerow1, tuplecol1,
                            tuplerow2, tuplecol2);
                        ho_RegionLight1.Dispose();
                        // With offset 1, "light" selects pixels at or above upper + 1 and "dark"
                        // pixels at or below lower − 1. With an upper limit of 180, a pixel of 181
                        // is flagged and 180 is not.
                        HOperatorSet.DynThreshold(ho_TrainImgPart, ho_UpperPart, out ho_RegionLight1,
                            1, "light");
                        ho_RegionDark1.Dispose();
                        HOperatorSet.DynThreshold(ho_TrainImgPart, ho_LowerPart, out ho_RegionDark1,
                            1, "dark");
                        ho_RegionUnion1.Dispose();
                        HOperatorSet.Union2(ho_RegionLight1, ho_RegionDark1, out ho_RegionUnion1);
                        ho_RegionLight2.Dispose();
                        // The second band flags pixels more than 50% brighter or darker than the
                        // mean, independent of the std.
                        HOperatorSet.DynThreshold(ho_TrainImgPart, ho_MeanUpperPart, out ho_RegionLight2,
                            1, "light");
                        ho_RegionDark2.Dispose();
                        HOperatorSet.DynThreshold(ho_TrainImgPart, ho_MeanLowerPart, out ho_RegionDark2,
                            1, "dark");
                        ho_RegionUnion2.Dispose();
                        HOperatorSet.Union2(ho_RegionLight2, ho_RegionDark2, out ho_RegionUnion2);

                        //区域合并
                        ho_RegionUnion3.Dispose();
                        HOperatorSet.Union2(ho_RegionUnion1, ho_RegionUnion2, out ho_RegionUnion3);

                        //连通
                        ho_ConnectRegion.Dispose();
                        HOperatorSet.Connection(ho_RegionUnion3, out ho_ConnectRegion);
                        //区域过滤
                        ho_ErrRegion.Dispose();
                        // Only connected components of 2 to 9999 pixels count as errors, so
                        // isolated single pixels and components larger than 9999 pixels are
                        // ignored.
                        HOperatorSet.SelectShape(ho_ConnectRegion, out ho_ErrRegion, "area", "and", 2,
                            9999);
                        HOperatorSet.CountObj(ho_ErrRegion, out hv_NumberN);
                        if ((int)(new HTuple(hv_NumberN.TupleNotEqual(0))) != 0)
                        {
                            ho_ErrRegionUnion.Dispose();
                            HOperatorSet.Union1(ho_ErrRegion, out ho_ErrRegionUnion);
                            //区域膨胀
                            ho_DilRegion.Dispose();
                            // Dilating by radius 3.5 also excludes the pixels surrounding each
                            // error.
                            HOperatorSet.DilationCircle(ho_ErrRegionUnion, out ho_DilRegion, 3.5);
                        }
                        else
                        {
                            ho_DilRegion.Dispose();
                            // With no error, an empty region makes the whole mask below 1, so
                            // every pixel of this image is used.
                            HOperatorSet.GenEmptyRegion(out ho_DilRegion);
                        }

                        ho_BinImage.Dispose();
                        // Foreground 0 and background 1 invert the region: pixels inside the
                        // dilated error area become 0 and all others 1, so the result is a
                        // validity mask.
                        HOperatorSet.RegionToBin(ho_DilRegion, out ho_BinImage, 0, 1, hv_Width, hv_Height);
                        ho_BinImageReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_BinImage, out ho_BinImageReal, "real");
                        ho_TrainImageReal.Dispose();
                        HOperatorSet.ConvertImageType(ho_TrainImgPart, out ho_TrainImageReal, "real");
                        ho_ValidImage.Dispose();
                        // Multiplying by the mask zeroes flagged pixels, so they add nothing to
                        // the sum or the sum of squares.
                        HOperatorSet.MultImage(ho_BinImageReal, ho_TrainImageReal, out ho_ValidImage,
                            1, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumImageCrop, ho_ValidImage, out ExpTmpOutVar_0,
                                1, 0);
                            ho_SumImageCrop.Dispose();
                            ho_SumImageCrop = ExpTmpOutVar_0;
                        }
                        ho_ValidImageSq.Dispose();
                        HOperatorSet.MultImage(ho_ValidImage, ho_ValidImage, out ho_ValidImageSq,
                            1, 0);
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.AddImage(ho_SumSqImageCrop, ho_ValidImageSq, out ExpTmpOutVar_0,
                                1, 0);
                            ho_SumSqImageCrop.Dispose();
                            ho_SumSqImageCrop = ExpTmpOutVar_0;
                        }

                        {
                            HObject ExpTmpOutVar_0;
                            // Adding the mask counts each pixel's valid samples: 10 images with a
                            // pixel flagged in 2 of them leave a count of 8.
                            HOperatorSet.AddImage(ho_CountImageCrop, ho_BinImageReal, out ExpTmpOutVar_0,
                                1, 0);
                            ho_CountImageCrop.Dispose();
                            ho_CountImageCrop = ExpTmpOutVar_0;
                        }
                    }
                    ho_SumImage.Dispose();
                    // The crop-sized accumulators are placed back at the bounding-box offset at
                    // full image size so they line up with the mean images.
                    HOperatorSet.TileImagesOffset(ho_SumImageCrop, out ho_SumImage, tuplerow1, tuplecol1,
                        -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                    ho_SumSqImage.Dispose();
                    HOperatorSet.TileImagesOffset(ho_SumSqImageCrop, out ho_SumSqImage, tuplerow1,
                        tuplecol1, -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);
                    ho_CountImage.Dispose();
                    HOperatorSet.TileImagesOffset(ho_CountImageCrop, out ho_CountImage, tuplerow1, tuplecol1,
                        -1, -1, -1, -1, hv_ImageWidth, hv_ImageHeight);

                    // Percent 0 returns the plain minimum and maximum valid count over the
                    // inspection regions.
                    HOperatorSet.MinMaxGray(ho_i_InspectRegs, ho_CountImage, 0, out hv_Min,
                        out hv_Max, out hv_Range);

                    // The cut-off is half the largest count plus one: a maximum of 10 gives 6.
                    hv_Threshold = hv_Max / 2 + 1;
                    ho_LowNumRegion.Dispose();
                    // LowNumRegion holds the pixels whose valid count is 0 up to the cut-off. Too
                    // few samples remain there for the recomputed statistics, so they keep the
                    // earlier values.
                    HOperatorSet.Threshold(ho_CountImage, out ho_LowNumRegion, 0, hv_Threshold);
                    ho_HighNumBin.Dispose();
                    // Foreground 0 and background 1 give a mask of 1 outside LowNumRegion.
                    // Multiplied with the count, this keeps the count only where it exceeds the
                    // cut-off.
                    HOperatorSet.RegionToBin(ho_LowNumRegion, out ho_HighNumBin, 0, 1, hv_ImageWidth,
                        hv_ImageHeight);
                    ho_HighNumMask.Dispose();
                    HOperatorSet.ConvertImageType(ho_HighNumBin, out ho_HighNumMask, "real");
                    ho_HighNumImage.Dispose();
                    HOperatorSet.MultImage(ho_HighNumMask, ho_CountImage, out ho_HighNumImage,
                        1, 0);
                    ho_LowNumBin.Dispose();
                    // The reverse values give a mask of 1 inside LowNumRegion, which selects the
                    // pixels that keep the earlier statistics.
                    HOperatorSet.RegionToBin(ho_LowNumRegion, out ho_LowNumBin, 1, 0, hv_ImageWidth,
                        hv_ImageHeight);
                    ho_LowNumMask.Dispose();
                    HOperatorSet.ConvertImageType(ho_LowNumBin, out ho_LowNumMask, "real");
                    ho_OldMean.Dispose();
                    // For low-count pixels, the mean is the channel mean from hv_i_MutiImage, and
                    // the mean of squares below is the sum-based value from hv_i_Img2Sum.
                    HOperatorSet.MultImage(ho_LowNumMask, ho_ImageSubMean, out ho_OldMean, 1.0,
                        0);
                    ho_OldMeanSquare.Dispose();
                    HOperatorSet.MultImage(ho_LowNumMask, ho_ImageSubMean2, out ho_OldMeanSquare,
                        1.0, 0);
                    ho_NewMean.Dispose();
                    // For high-count pixels, the mean and the mean of squares are averaged only
                    // over the training images that were not flagged there.
                    HOperatorSet.DivImage(ho_SumImage, ho_HighNumImage, out ho_NewMean, 1.0, 0);
                    ho_NewMeanSquare.Dispose();
                    HOperatorSet.DivImage(ho_SumSqImage, ho_HighNumImage, out ho_NewMeanSquare, 1.0,
                        0);
                    ho_ImageSubMean.Dispose();
                    // The two masked parts are added, so each pixel takes its statistics from one
                    // of the two sources, chosen by its count.
                    HOperatorSet.AddImage(ho_OldMean, ho_NewMean, out ho_ImageSubMean, 1.0,
                        0);
                    ho_ImageSubMean2.Dispose();
                    HOperatorSet.AddImage(ho_OldMeanSquare, ho_NewMeanSquare, out ho_ImageSubMean2,
                        1.0, 0);
                    //Calculate new variance
                    ho_ImageMeanPow.Dispose();
                    // Variance again is E[x²] − E[x]². With 8 valid samples, a sum of 800 and a
                    // squared sum of 80200, the mean is 100 and the mean of squares is 10025, so
                    // the variance is 25 and the std is 5.
                    HOperatorSet.MultImage(ho_ImageSubMean, ho_ImageSubMean, out ho_ImageMeanPow, 1.0, 0);
                    ho_NewVarian.Dispose();
                    HOperatorSet.SubImage(ho_ImageSubMean2, ho_ImageMeanPow, out ho_NewVarian, 1.0, 0);
                    ho_StdImage.Dispose();
                    HOperatorSet.SqrtImage(ho_NewVarian, out ho_StdImage);
                }
                {
                    HObject ExpTmpOutVar_0;
                    // The mean is stored as byte, while the std stays real.
                    HOperatorSet.ConvertImageType(ho_ImageSubMean, out ExpTmpOutVar_0, "byte");
                    ho_ImageSubMean.Dispose();
                    ho_ImageSubMean = ExpTmpOutVar_0;
                }
                {
                    HObject ExpTmpOutVar_0;
                    // PaintGray writes the computed mean values into the copy of the overall mean
                    // image whose inspection regions were zeroed earlier.
                    HOperatorSet.PaintGray(ho_ImageSubMean, ho_unionMeanImage, out ExpTmpOutVar_0);
                    ho_unionMeanImage.Dispose();
                    ho_unionMeanImage = ExpTmpOutVar_0;
                }
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.PaintGray(ho_StdImage, ho_unionStdImage, out ExpTmpOutVar_0);
                    ho_unionStdImage.Dispose();
                    ho_unionStdImage = ExpTmpOutVar_0;
                }
                {
                    HObject ExpTmpOutVar_0;
                    // The output starts empty, so the concatenation leaves the single painted mean
                    // image in it; the std output below works the same way.
                    HOperatorSet.ConcatObj(ho_o_MeanImage, ho_unionMeanImage, out ExpTmpOutVar_0);
                    ho_o_MeanImage.Dispose();
                    ho_o_MeanImage = ExpTmpOutVar_0;
                }
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_o_StdImage, ho_unionStdImage, out ExpTmpOutVar_0);
                    ho_o_StdImage.Dispose();
                    ho_o_StdImage = ExpTmpOutVar_0;
                }

                // Code 0 and this message mark success; the temporaries are then released before
                // returning.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "generate mean and standard image success!";



                ho_unionMeanImage.Dispose();
                ho_unionStdImage.Dispose();
                ho_ImageSubMean.Dispose();
                ho_ImageSubMean2.Dispose();
                ho_ImageMeanPow.Dispose();
                ho_VarianImage.Dispose();
                ho_StdImage.Dispose();
                ho_Img.Dispose();
                ho_ImgBelt.Dispose();
                ho_MeanImage3.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanUpper.Dispose();
                ho_MeanLower.Dispose();
                ho_CountImageCrop.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanUpperPart.Dispose();
                ho_MeanLowerPart.Dispose();
                ho_TrainImg.Dispose();
                ho_TrainImgPart.Dispose();
                ho_RegionLight1.Dispose();
                ho_RegionDark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_RegionLight2.Dispose();
                ho_RegionDark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion3.Dispose();
                ho_ConnectRegion.Dispose();
                ho_ErrRegion.Dispose();
                ho_ErrRegionUnion.Dispose();
                ho_DilRegion.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_TrainImageReal.Dispose();
                ho_ValidImage.Dispose();
                ho_ValidImageSq.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_CountImage.Dispose();
                ho_LowNumRegion.Dispose();
                ho_HighNumBin.Dispose();
                ho_HighNumMask.Dispose();
                ho_HighNumImage.Dispose();
                ho_LowNumBin.Dispose();
                ho_LowNumMask.Dispose();
                ho_OldMean.Dispose();
                ho_OldMeanSquare.Dispose();
                ho_NewMean.Dispose();
                ho_NewMeanSquare.Dispose();
                ho_NewVarian.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On any HALCON error, every temporary is released before the exception is passed
                // on. The output images stay as they were when the error occurred.
                ho_unionMeanImage.Dispose();
                ho_unionStdImage.Dispose();
                ho_ImageSubMean.Dispose();
                ho_ImageSubMean2.Dispose();
                ho_ImageMeanPow.Dispose();
                ho_VarianImage.Dispose();
                ho_StdImage.Dispose();
                ho_Img.Dispose();
                ho_ImgBelt.Dispose();
                ho_MeanImage3.Dispose();
                ho_StdScaled.Dispose();
                ho_UpperImage.Dispose();
                ho_LowerImage.Dispose();
                ho_MeanByte.Dispose();
                ho_MeanUpper.Dispose();
                ho_MeanLower.Dispose();
                ho_CountImageCrop.Dispose();
                ho_SumImageCrop.Dispose();
                ho_SumSqImageCrop.Dispose();
                ho_UpperPart.Dispose();
                ho_LowerPart.Dispose();
                ho_MeanUpperPart.Dispose();
                ho_MeanLowerPart.Dispose();
                ho_TrainImg.Dispose();
                ho_TrainImgPart.Dispose();
                ho_RegionLight1.Dispose();
                ho_RegionDark1.Dispose();
                ho_RegionUnion1.Dispose();
                ho_RegionLight2.Dispose();
                ho_RegionDark2.Dispose();
                ho_RegionUnion2.Dispose();
                ho_RegionUnion3.Dispose();
                ho_ConnectRegion.Dispose();
                ho_ErrRegion.Dispose();
                ho_ErrRegionUnion.Dispose();
                ho_DilRegion.Dispose();
                ho_BinImage.Dispose();
                ho_BinImageReal.Dispose();
                ho_TrainImageReal.Dispose();
                ho_ValidImage.Dispose();
                ho_ValidImageSq.Dispose();
                ho_SumImage.Dispose();
                ho_SumSqImage.Dispose();
                ho_CountImage.Dispose();
                ho_LowNumRegion.Dispose();
                ho_HighNumBin.Dispose();
                ho_HighNumMask.Dispose();
                ho_HighNumImage.Dispose();
                ho_LowNumBin.Dispose();
                ho_LowNumMask.Dispose();
                ho_OldMean.Dispose();
                ho_OldMeanSquare.Dispose();
                ho_NewMean.Dispose();
                ho_NewMeanSquare.Dispose();
                ho_NewVarian.Dispose();

                // The exception is rethrown unchanged, so callers see the HALCON error rather than
                // an error code.
                throw HDevExpDefaultException;
            }
        }


    }
}
