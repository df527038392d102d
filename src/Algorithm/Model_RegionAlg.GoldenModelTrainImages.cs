/*
 * Builds training statistics for a golden-template model, lists per-channel image file names for
 * one FOV, and dispatches golden-image matching to a single-die or multi-die helper. The outputs
 * line up with the inputs: the nested file vector from the FOV method matches the image-file input
 * of the path-and-score method. That method's golden images, per-image score tuples and per-match
 * matrices have the nesting the training method reads. Each method sets its error code to -2 while
 * running and to 0 on success. The FOV method also returns -1 with a message on bad input. On a
 * HALCON exception, each method releases its local objects and rethrows.
 */
using System.Linq;
using System.Threading.Tasks;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        ////函数：生成训练图片数量以及训练图片本身
        public static void HTV_get_goldenModel_TrainImages(HObject ho_i_GoldenIcImages, HObject ho_i_MeanImageAll,
             HObject ho_i_InspectRegs, out HObject ho_o_ImgSum, out HObject ho_o_Img2Sum,
             out HObject ho_o_ImgArr, out HObject ho_o_MutiImage, HTupleVector hvec_i_MatchScore,
             HTupleVector hvec_i_HomMat2DToImage, HTuple hv_i_MinScore,
             out HTuple hv_o_TrainSetNum, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_AreaSumImage, ho_AreaSquareImages;
            // For each golden image J, the method reads a parallel score tuple and matrix vector.
            // Every match whose score beats the threshold is warped and then feeds a sum, a sum of
            // squares, one channel of a stacked image, and one entry of an image array.
            HObject ho_IcGoldenImg = null, ho_TransSubImgR = null, ho_TransSubImg = null;
            HObject ho_CropSubImg = null, ho_CropSubImgReal = null, ho_ImageMult = null;

            // Local control variables 
            HTuple hv_MutiCount = null;
            HTuple hv_Row1 = null, hv_Column1 = null, hv_Row2 = null, hv_Column2 = null;
            HTuple hv_Width = null, hv_Height = null;
            HTuple hv_ImgWidth = null, hv_ImgHeight = null;
            HTuple hv_IcGoldenImgNum = null, hv_J = null;
            HTuple hv_Score = new HTuple(), hv_I = new HTuple();
            HTuple hv_HomMat2D = new HTuple();
            HTupleVector hvec_HomMat2D = new HTupleVector(1);

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_ImgSum);
            HOperatorSet.GenEmptyObj(out ho_o_Img2Sum);
            HOperatorSet.GenEmptyObj(out ho_o_ImgArr);
            HOperatorSet.GenEmptyObj(out ho_o_MutiImage);
            HOperatorSet.GenEmptyObj(out ho_AreaSumImage);
            HOperatorSet.GenEmptyObj(out ho_AreaSquareImages);
            HOperatorSet.GenEmptyObj(out ho_IcGoldenImg);
            HOperatorSet.GenEmptyObj(out ho_TransSubImgR);
            HOperatorSet.GenEmptyObj(out ho_TransSubImg);
            HOperatorSet.GenEmptyObj(out ho_CropSubImg);
            HOperatorSet.GenEmptyObj(out ho_CropSubImgReal);
            HOperatorSet.GenEmptyObj(out ho_ImageMult);
            try
            {
                // Stays -2 until both loops finish; an exception rethrows before any success code
                // is written.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //
                ho_o_ImgSum.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_ImgSum);
                ho_o_Img2Sum.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Img2Sum);
                ho_o_ImgArr.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_ImgArr);
                ho_o_MutiImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_MutiImage);
                hv_o_TrainSetNum = 0;
                // Counts accepted crops so that the first one starts the stacked image and later
                // ones append to it; it ends equal to hv_o_TrainSetNum.
                hv_MutiCount = 0;

                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                    out hv_Row2, out hv_Column2);
                // The bounds are inclusive, hence the +1: columns 10 to 19 give a width of 10.
                hv_Width = (hv_Column2 - hv_Column1) + 1;
                hv_Height = (hv_Row2 - hv_Row1) + 1;
                // Only the size of the mean image is used, as the canvas size for the tiled sum
                // outputs.
                HOperatorSet.GetImageSize(ho_i_MeanImageAll, out hv_ImgWidth, out hv_ImgHeight);

                //获取当前侧面的训练集合 的数目
                HOperatorSet.CountObj(ho_i_GoldenIcImages, out hv_IcGoldenImgNum);

                //初始化
                ho_AreaSumImage.Dispose();
                // The accumulators are real-typed so that sums and squares do not saturate: a byte
                // pixel of 200 squares to 40000.
                HOperatorSet.GenImageConst(out ho_AreaSumImage, "real", hv_Width, hv_Height);
                ho_AreaSquareImages.Dispose();
                HOperatorSet.GenImageConst(out ho_AreaSquareImages, "real", hv_Width, hv_Height);
                //将训练图片从   ho_i_GoldenIcImages   获取
                for (hv_J = 0; hv_J.Continue(hv_IcGoldenImgNum - 1, 1); hv_J = hv_J.TupleAdd(1))
                {
                    ho_IcGoldenImg.Dispose();
                    // SelectObj is 1-based while the input vectors are 0-based, hence J + 1.
                    HOperatorSet.SelectObj(ho_i_GoldenIcImages, out ho_IcGoldenImg, hv_J + 1);
                    //从对应的图片数量副本去除对应的转换矩阵
                    hvec_HomMat2D = hvec_i_HomMat2DToImage[(int)hv_J];
                    hv_Score = hvec_i_MatchScore[(int)hv_J].T.Clone();

                    for (hv_I = 0; (int)hv_I <= (int)((new HTuple(hv_Score.TupleLength())) - 1); hv_I = (int)hv_I + 1)
                    {
                        hv_HomMat2D = hvec_HomMat2D[(int)hv_I].T.Clone();
                        ho_TransSubImgR.Dispose();
                        // With adapt-size "false", the warped image keeps the input size, so the
                        // inspect regions and their bounding box are applied in the warped
                        // coordinates.
                        HOperatorSet.AffineTransImage(ho_IcGoldenImg, out ho_TransSubImgR, hv_HomMat2D,
                            "constant", "false");
                        // The comparison is strict: with a threshold of 0.7, a score of 0.7 is
                        // rejected and 0.71 is accepted.
                        if ((int)(new HTuple(hv_Score.TupleSelect(hv_I).TupleGreater(hv_i_MinScore))) != 0)
                        {
                            hv_o_TrainSetNum = hv_o_TrainSetNum + 1;
                            ho_TransSubImg.Dispose();
                            //裁剪到灰度变换的区域
                            HOperatorSet.ReduceDomain(ho_TransSubImgR, ho_i_InspectRegs, out ho_TransSubImg);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConcatObj(ho_o_ImgArr, ho_TransSubImg, out ExpTmpOutVar_0);
                                ho_o_ImgArr.Dispose();
                                ho_o_ImgArr = ExpTmpOutVar_0;
                            }

                            // This is the same box as before the loops. These values are also the
                            // offsets used when tiling after the inner loop.
                            HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_Row1, out hv_Column1,
                                out hv_Row2, out hv_Column2);
                            ho_CropSubImg.Dispose();
                            HOperatorSet.CropRectangle1(ho_TransSubImgR, out ho_CropSubImg, hv_Row1, hv_Column1,
                                hv_Row2, hv_Column2);

                            //float
                            ho_CropSubImgReal.Dispose();
                            // The crop is converted to real to match the accumulators it is added
                            // to.
                            HOperatorSet.ConvertImageType(ho_CropSubImg, out ho_CropSubImgReal, "real");
                            {
                                HObject ExpTmpOutVar_0;
                                // This is the running per-pixel sum with factor 1 and offset 0;
                                // accepted values 10, 12 and 14 at one pixel give 36.
                                HOperatorSet.AddImage(ho_AreaSumImage, ho_CropSubImgReal, out ExpTmpOutVar_0,
                                    1.0, 0);
                                ho_AreaSumImage.Dispose();
                                ho_AreaSumImage = ExpTmpOutVar_0;
                            }
                            ho_ImageMult.Dispose();
                            // Each pixel is squared; the same values add 100 + 144 + 196 = 440.
                            // With TrainSetNum 3, that yields a mean of 12 and a variance of 440/3
                            // - 144 ≈ 2.67.
                            HOperatorSet.MultImage(ho_CropSubImgReal, ho_CropSubImgReal, out ho_ImageMult,
                                1.0, 0);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AddImage(ho_AreaSquareImages, ho_ImageMult, out ExpTmpOutVar_0, 1.0, 0);
                                ho_AreaSquareImages.Dispose();
                                ho_AreaSquareImages = ExpTmpOutVar_0;
                            }
                            // The first accepted crop starts the stack as a copy, and each later
                            // crop appends one more channel. Three accepted matches therefore give
                            // a three-channel, box-sized image.
                            if ((int)(new HTuple(hv_MutiCount.TupleLess(1))) != 0)
                            {
                                ho_o_MutiImage.Dispose();
                                HOperatorSet.CopyObj(ho_CropSubImgReal, out ho_o_MutiImage, 1, 1);
                            }
                            else
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.AppendChannel(ho_o_MutiImage, ho_CropSubImgReal, out ExpTmpOutVar_0);
                                ho_o_MutiImage.Dispose();
                                ho_o_MutiImage = ExpTmpOutVar_0;
                            }
                            hv_MutiCount += 1;
                        }
                    }
                    // This runs after every golden image, so the last pass holds the totals over
                    // all of them. The box-sized sums are placed on a canvas the size of the mean
                    // image, at the box's top-left corner; -1 takes each input image whole.
                    ho_o_ImgSum.Dispose();
                    HOperatorSet.TileImagesOffset(ho_AreaSumImage, out ho_o_ImgSum, hv_Row1,
                        hv_Column1, -1, -1, -1, -1, hv_ImgWidth, hv_ImgHeight);
                    ho_o_Img2Sum.Dispose();
                    HOperatorSet.TileImagesOffset(ho_AreaSquareImages, out ho_o_Img2Sum, hv_Row1, hv_Column1,
                        -1, -1, -1, -1, hv_ImgWidth, hv_ImgHeight);
                }
                // Success is reported even when no match was accepted; in that case TrainSetNum is
                // 0 and ImgArr and MutiImage are empty.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "get golden images ok";
                ho_AreaSumImage.Dispose();
                ho_AreaSquareImages.Dispose();
                ho_IcGoldenImg.Dispose();
                ho_TransSubImgR.Dispose();
                ho_TransSubImg.Dispose();
                ho_CropSubImg.Dispose();
                ho_CropSubImgReal.Dispose();
                ho_ImageMult.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Locals are released before the HALCON exception is rethrown unchanged.
                ho_AreaSumImage.Dispose();
                ho_AreaSquareImages.Dispose();
                ho_IcGoldenImg.Dispose();
                ho_TransSubImgR.Dispose();
                ho_TransSubImg.Dispose();
                ho_CropSubImg.Dispose();
                ho_CropSubImgReal.Dispose();
                ho_ImageMult.Dispose();

                throw HDevExpDefaultException;
            }
        }

        ////函数：得到训练的样本
        public static void HTV_Fov_ImageFiles_Frome_GoldenImgs(HTuple hv_i_ImageFilesPath, HTuple hv_i_FovName, out HTupleVector hvec_o_ImageFiles,out HTuple hv_o_ErrCode,out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_TestImage = null;

            // Local control variables 
            HTuple hv_SubDirs = null, hv_SubDirsMatch = null;
            // One output entry is produced per image file found under the input path, each a tuple
            // of per-channel file names derived from that path. The FOV folder names serve only to
            // validate hv_i_FovName; the recursive listing covers the whole input path.
            HTuple hv_FovNameIdx = null, hv_TestImages = null;
            HTuple hv_ChannelFiles = null, hv_Index = null;
            HTuple hv_NoGoldenPath = new HTuple(), hv_ChannelNum = new HTuple();
            HTuple hv_ChannelIdx = new HTuple(), hv_TaskFile = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_TestImage);
            try
            {
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //
                hvec_o_ImageFiles = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                HOperatorSet.ListFiles(hv_i_ImageFilesPath, "directories", out hv_SubDirs);
                HOperatorSet.TupleRegexpSelect(hv_SubDirs, "-Fov_*", out hv_SubDirs);
                // The escaped pattern is Fov_(.*) followed by a literal backslash. The greedy
                // capture is the text after Fov_ up to the last backslash in each directory path.
                HOperatorSet.TupleRegexpMatch(hv_SubDirs, "Fov_(.*)\\\\", out hv_SubDirsMatch);

                // If no directory yields a FOV name, the method returns -1, leaving the vector
                // with its single empty entry.
                if ((int)(new HTuple(hv_SubDirsMatch.TupleLength())).TupleEqual(0) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "imageFile format is error";
                    ho_TestImage.Dispose();

                    return;
                }
                // TupleFind gives -1 when the name is absent, which the next test reports as an
                // illegal FOV name.
                HOperatorSet.TupleFind(hv_SubDirsMatch, hv_i_FovName, out hv_FovNameIdx);
                if ((int)(hv_FovNameIdx.TupleLess(0)) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "fovName is illegal";
                    ho_TestImage.Dispose();

                    return;
                }

                list_image_files(hv_i_ImageFilesPath, new HTuple(".bmp").TupleConcat(".tiff").TupleConcat(".tif").TupleConcat(".jpg").TupleConcat(".jpeg").TupleConcat(".png"), "recursive", out hv_TestImages);

                hv_ChannelFiles = new HTuple();
                for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_TestImages.TupleLength())) - 1); hv_Index = (int)hv_Index + 1)
                {
                    // Removes the golden folder segment for this FOV; for FOV A,
                    // root/GoldenImgs/A/x/TaskImg.tiff becomes root/x/TaskImg.tiff.
                    HOperatorSet.TupleRegexpReplace(hv_TestImages.TupleSelect(hv_Index), "GoldenImgs/" + hv_i_FovName + "/", "", out hv_NoGoldenPath);
                    //通道数由第一张图片决定
                    if ((int)(new HTuple(hv_Index.TupleEqual(0))) != 0)
                    {
                        ho_TestImage.Dispose();
                        HOperatorSet.ReadImage(out ho_TestImage, hv_TestImages.TupleSelect(hv_Index));
                        HOperatorSet.CountChannels(ho_TestImage, out hv_ChannelNum);
                    }
                    hv_ChannelFiles = new HTuple();
                    // Produces one name per channel, counted from 0. With three channels,
                    // root/x/TaskImg.tiff becomes root/x/Task0.tiff, Task1.tiff and Task2.tiff. A
                    // path without TaskImg.tiff is repeated unchanged once per channel.
                    for (hv_ChannelIdx = 0; hv_ChannelIdx.Continue(hv_ChannelNum - 1, 1); hv_ChannelIdx = hv_ChannelIdx.TupleAdd(1))
                    {
                        HOperatorSet.TupleRegexpReplace(hv_NoGoldenPath, "TaskImg.tiff", "Task" + hv_ChannelIdx + ".tiff", out hv_TaskFile);
                        hv_ChannelFiles = hv_ChannelFiles.TupleConcat(hv_TaskFile);
                    }
                    // Entry Index corresponds to the Index-th listed file, overwriting the initial
                    // empty entry at 0.
                    hvec_o_ImageFiles[(int)hv_Index] = new HTupleVector(hv_ChannelFiles).Clone();
                }

                hv_o_ErrCode = 0;
                hv_o_ErrStr = "get imgefile to vector is OK!";
                ho_TestImage.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_TestImage.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Sets every output to an empty default, then delegates to a helper. The multi-die helper
        /// runs when hv_i_TarRegs holds more than one region. The single-die helper runs otherwise,
        /// including when there are none. All matching parameters pass through unchanged. The
        /// helper's out values replace the defaults, and the error code becomes 0 once it returns
        /// without an exception.
        /// </summary>
        public static void HTV_get_goldenMoldeImage_Path_Score(HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, out HObject ho_o_IcGoldenImgs, out HObjectVector hvec_o_IcInspectRegs, HTupleVector hvec_i_ImageFiles, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_DilationSize, HTuple hv_i_MatchNum, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx, out HTupleVector hvec_o_MatchScore, out HTupleVector hvec_o_HomMat2DToImage, out HTuple hv_o_ImagePath, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_IcGoldenImgs;
            HObjectVector hvec_IcInspectRegs = new HObjectVector(1);

            // Local control variables 
            HTuple hv_Number = null;
            HTuple hv_SubErrCode = new HTuple(), hv_SubErrStr = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_IcGoldenImgs);
            HOperatorSet.GenEmptyObj(out ho_IcGoldenImgs);
            hvec_o_IcInspectRegs = new HObjectVector(1);
            try
            {
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //
                ho_IcGoldenImgs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_IcGoldenImgs);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The dispose helper releases the temporary vectors built in this expression.
                    // Take exempts the final one-element vector, holding the empty object, from
                    // that release.
                    hvec_IcInspectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_IcGoldenImgs))));
                }
                ho_o_IcGoldenImgs.Dispose();
                // CopyObj(1, -1) copies all objects from the first onward, so the output gets its
                // own empty object instead of sharing the local one.
                ho_o_IcGoldenImgs = ho_IcGoldenImgs.CopyObj(1, -1);

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_IcInspectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_IcGoldenImgs))));
                }
                // The defaults are a one-level score vector and a two-level matrix vector: per
                // golden image, then per match. This is the nesting the training method indexes.
                hvec_o_MatchScore = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_HomMat2DToImage = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hv_o_ImagePath = new HTuple();
                HOperatorSet.CountObj(ho_i_TarRegs, out hv_Number);
                // More than one target region selects the multi-die path; one or zero regions take
                // the single-die path.
                if ((int)(hv_Number.TupleGreater(1)) != 0)
                {
                    // The defaults are disposed first because the helper's out parameters
                    // overwrite these references.
                    ho_o_IcGoldenImgs.Dispose();
                    hvec_o_IcInspectRegs.Dispose();
                    get_goldenImage_path_score_multiDie(ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_IcGoldenImgs, out hvec_o_IcInspectRegs, hvec_i_ImageFiles, hv_i_ModelPath,
                        hv_i_RecipePath, hv_i_IcOnWhat, hv_i_ModelType, hv_i_ModelID, hv_i_DilationSize,
                        hv_i_MatchNum, hv_i_AngleStart, hv_i_AngleExt, hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx,
                        out hvec_o_MatchScore, out hvec_o_HomMat2DToImage, out hv_o_ImagePath, out hv_SubErrCode, out hv_SubErrStr);
                }
                else
                {
                    ho_o_IcGoldenImgs.Dispose();
                    hvec_o_IcInspectRegs.Dispose();
                    get_goldenImage_path_score_singleDie(ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_IcGoldenImgs, out hvec_o_IcInspectRegs, hvec_i_ImageFiles, hv_i_ModelPath,
                        hv_i_RecipePath, hv_i_IcOnWhat, hv_i_ModelType, hv_i_ModelID, hv_i_DilationSize,
                        hv_i_MatchNum, hv_i_AngleStart, hv_i_AngleExt, hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx,
                        out hvec_o_MatchScore, out hvec_o_HomMat2DToImage, out hv_o_ImagePath, out hv_SubErrCode, out hv_SubErrStr);
                }
                // This is reached only if the chosen helper returned without throwing.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "get golden image path and score success!";
                ho_IcGoldenImgs.Dispose();
                hvec_IcInspectRegs.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_IcGoldenImgs.Dispose();
                hvec_IcInspectRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
