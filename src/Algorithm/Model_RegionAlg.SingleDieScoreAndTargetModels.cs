/*
 * Locates trained match models in batches of images and maps the inspect regions onto them. It
 * also builds the match models and the golden mean and deviation images for a locate-type recipe.
 * get_goldenImage_path_score_singleDie reads each batch's files on parallel HALCON threads and
 * picks the search image and the golden image by 1-based index. It confirms a mapping matrix,
 * searches each dilated match region with NCC or shape matching, and keeps the highest-scoring
 * pose per batch. That pose gives a rigid matrix to the origin and an inverse that moves the
 * inspect regions into the image, stored per batch slot. HTV_GenModels_TargetInspect_Recipe and
 * its _V2 twin build one model per match region, pass them to a single- or multi-die golden image
 * routine chosen by the target region count, and can rebuild the models on the first mean image;
 * _V2 takes the file list as a tuple vector and calls the _V2 routines.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// 对定位类工序进行参数调整的计算,选择参数调整的图片计算建模结果
        /// </summary>
        /// <param name="ho_o_IcGoldenImgs">返回的识别对应模板图像的的IC图像</param>
        /// <param name="hvec_o_IcInspectRegs">返回的直接进行自动变换后的检测框</param>
        /// <param name="hvec_i_ImageFiles">算法参数调试时分批读取的待筛选图片列表</param>
        /// <param name="hv_i_ModelPath">临时模型存储路径</param>
        /// <param name="hv_i_RecipePath">配方路径</param>
        /// <param name="hv_i_IcOnWhat">定位类别 0:why 1:wafer</param>
        /// <param name="hv_i_ModelType">模型类型 0:ncc 1:shape</param>
        /// <param name="hv_i_ModelID">模板模型列表 tuple</param>
        /// <param name="hv_i_DilationSize">model图像膨胀</param>
        /// <param name="hv_i_MatchNum">模型检测数量</param>
        /// <param name="hv_i_AngleStart">模型检测角度起始</param>
        /// <param name="hv_i_AngleExt">模型检测角度范围</param>
        /// <param name="hv_i_FindIcImgIdx">需要想找的芯圈的索引</param>
        /// <param name="hv_i_IcGoldenImgIdx">识别对应的模板图像的索引 选择需要的IC作为模板图像</param>
        /// <param name="hvec_o_MatchScore">匹配得分</param>
        /// <param name="hvec_o_HomMat2DToImage">自动变换矩阵</param>
        /// <param name="hv_o_ImagePath">识别对应模板图像的路径</param>
        /// <param name="hv_o_ErrCode">错误码</param>
        /// <param name="hv_o_ErrStr">错误描述</param>
        public static void get_goldenImage_path_score_singleDie(HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, 
            out HObject ho_o_IcGoldenImgs, out HObjectVector hvec_o_IcInspectRegs, HTupleVector hvec_i_ImageFiles, 
            HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_ModelType, HTuple hv_i_ModelID, 
            HTuple hv_i_DilationSize, HTuple hv_i_MatchNum, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, 
            HTuple hv_i_FindIcImgIdx, HTuple hv_i_IcGoldenImgIdx, out HTupleVector hvec_o_MatchScore, out HTupleVector hvec_o_HomMat2DToImage, out HTuple hv_o_ImagePath, 
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // The thread context owns the HDevThread objects started below for the parallel image
            // reads; the using block ends it whether the method returns or throws.
            using (HDevThreadContext context = new HDevThreadContext())
            {
                HDevThread devThread;

                // Local iconic variables 

                HObject ho_Image = null, ho_ImageAll = null, ho_Image_Gray = null;
                HObject ho_GoldenImage = null, ho_TarRegion = null, ho_InspectReg_Matched = null;
                HObject ho_TarRegion_matched = null, ho_MatchRegionDilation = null;
                HObject ho_ImageReduced = null, ho_InspectRegsToImage = null;
                // hvec_images receives one image per path of the current batch, at the same index
                // as the path.
                HObjectVector hvec_image = new HObjectVector(1), hvec_images = new HObjectVector(1);

                // Local control variables 

                HTuple hv_Number = null, hv_ImageFiles_Index_Tuple = null;
                HTuple hv_Length = null, hv_Index = null;
                HTuple hv_image = new HTuple(), hv_i = new HTuple();
                HTuple hv_Len1 = new HTuple(), hv_AreaAll = new HTuple(), hv_PointOrder = new HTuple();
                HTuple hv_MatchScore_Max = new HTuple();
                HTuple hv_MatchRow_Diff = new HTuple(), hv_MatchCol_Diff = new HTuple(), hv_RotationAngle_Diff = new HTuple();
                HTuple hv_BestScores = new HTuple(), hv_ModelIndex = new HTuple();
                HTuple hv_HomMat2D = new HTuple(), hv_HomMat2DInvert = new HTuple();
                HTuple hv_Status = new HTuple(), hv_StatusStr = new HTuple();
                HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
                HTuple hv_MatchRow = new HTuple();
                HTuple hv_MatchCol = new HTuple(), hv_MatchRotationAngle = new HTuple();
                HTuple hv_Score = new HTuple();
                HTuple hv_HomMat2D_max = new HTuple(), hv_Tmp = new HTuple();
                HTupleVector hvec_ThreadIds = new HTupleVector(1);
                HTupleVector hvec_HomMat2DToImage = new HTupleVector(1);


                // Initialize local and output iconic variables 
                HOperatorSet.GenEmptyObj(out ho_o_IcGoldenImgs);

                HOperatorSet.GenEmptyObj(out ho_Image);
                HOperatorSet.GenEmptyObj(out ho_ImageAll);
                HOperatorSet.GenEmptyObj(out ho_Image_Gray);
                HOperatorSet.GenEmptyObj(out ho_GoldenImage);
                HOperatorSet.GenEmptyObj(out ho_TarRegion);
                HOperatorSet.GenEmptyObj(out ho_InspectReg_Matched);
                HOperatorSet.GenEmptyObj(out ho_TarRegion_matched);
                HOperatorSet.GenEmptyObj(out ho_MatchRegionDilation);
                HOperatorSet.GenEmptyObj(out ho_ImageReduced);
                HOperatorSet.GenEmptyObj(out ho_InspectRegsToImage);
                hvec_o_IcInspectRegs = new HObjectVector(1);
                // The error code starts at -2 with an initializing message and is set to 0 only
                // after every batch has been processed; a HALCON error disposes the locals and is
                // rethrown.
                try
                {
                    // Initialize
                    hv_o_ErrCode = new HTuple(-2);
                    hv_o_ErrStr = "initializing";
                    ho_Image.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_Image);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_image = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Image))));
                    }
                    ho_o_IcGoldenImgs.Dispose();
                    // The golden image output starts as an empty object, so concatenating each
                    // batch's golden image yields exactly one image per batch, the k-th (1-based)
                    // belonging to batch k-1.
                    ho_o_IcGoldenImgs = ho_Image.CopyObj(1, -1);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Slot 0 of the inspect-region output starts with the empty object; the
                        // first batch overwrites it and every later batch writes its own slot
                        // hv_Index.
                        hvec_o_IcInspectRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Image))));
                    }

                    // The score and matrix outputs get a placeholder at index 0 with the same
                    // per-batch layout; the matrix output has two levels, each batch slot holding
                    // a one-element vector that contains one matrix.
                    hvec_o_MatchScore = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hv_o_ImagePath = new HTuple();
                    hvec_o_HomMat2DToImage = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));

                    HOperatorSet.CountObj(ho_i_TarRegs, out hv_Number);
                    HOperatorSet.TupleGenConst(hv_Number, 0, out hv_ImageFiles_Index_Tuple);
                    // hv_Length is the number of model handles; the model loop below visits
                    // indices 1..hv_Length and selects the match region with the same index, so
                    // ho_i_MatchRegs is expected to hold a region for every model, in the same
                    // order.
                    hv_Length = new HTuple(hv_i_ModelID.TupleLength());

                    // Each element of hvec_i_ImageFiles is one batch, a tuple of image paths read
                    // together; with three batches the loop runs hv_Index 0, 1 and 2, and each
                    // output slot of that index is filled once.
                    HTuple end_val43 = new HTuple(((HVector)hvec_i_ImageFiles).Length) - 1;
                    HTuple step_val43 = 1;
                    hv_Index = 0;
                    for (; hv_Index.Continue(end_val43, step_val43); hv_Index = hv_Index.TupleAdd(step_val43))
                    {
                        //读取待识别图像
                        hv_image = hvec_i_ImageFiles[(int)hv_Index].T.Clone();
                        // The concatenated image and the image vector are reset per batch so that
                        // images from the previous batch cannot carry over into this one.
                        ho_ImageAll.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_ImageAll);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_images = dh.Take(dh.Add(new HObjectVector(1)));
                        }
                        // Thread ids are collected per batch so the join below waits only for this
                        // batch's reads.
                        hvec_ThreadIds = new HTupleVector(1);
                        HalconException readError = null;

                        // One HALCON thread is started per path in the batch; with four paths,
                        // paths 0 to 3 are read concurrently.
                        for (hv_i = 0; (int)hv_i <= (int)(new HTuple(hv_image.TupleLength()) - 1); hv_i = (int)hv_i + 1)
                        {
                            // The delegate reads the path given as input control parameter 0 and
                            // stores the image as output iconic parameter 0, then exits and
                            // disposes its own thread object.
                            devThread = new HDevThread(context, delegate (HDevThread devThreadCB)
                            {
                                try
                                {
                                    HObject T;
                                    HTuple target = devThreadCB.GetInputCtrlParamTuple(0);
                                    HOperatorSet.ReadImage(out T, target);
                                    devThreadCB.StoreOutputIconicParamObject(0, T);
                                    devThreadCB.Exit();
                                    devThreadCB.Dispose();
                                }
                                catch (HalconException HDevExpDefaultException1)
                                {
                                    // On a read failure the thread still exits and disposes
                                    // itself. A direct call rethrows at once; a parallel thread
                                    // records the error, which is rethrown after the join.
                                    bool isDirectCall = devThreadCB.IsDirectCall();
                                    readError = HDevExpDefaultException1;
                                    devThreadCB.Exit();
                                    devThreadCB.Dispose();
                                    if (isDirectCall)
                                        throw HDevExpDefaultException1;
                                }
                            }, 1, 1);
                            // The path is set before ParStart, so each thread reads only the file
                            // at its own index hv_i.
                            devThread.SetInputCtrlParamTuple(0, hv_image.TupleSelect(hv_i));

                            HTuple hv_VecIdx = new HTuple();
                            hv_VecIdx[0] = hv_i;
                            // Binding output 0 to slot hv_i of hvec_images places each image at
                            // the index of its path, so image order matches path order however the
                            // threads finish.
                            devThread.BindOutputIconicParamVector(0, false, hvec_images, hv_VecIdx);
                            HTuple hv_ThreadId;
                            devThread.ParStart(out hv_ThreadId);

                            hvec_ThreadIds[(int)hv_i].T = hv_ThreadId;
                        }

                        hv_Len1 = hvec_ThreadIds.ConvertVectorToTuple();
                        // ParJoin blocks until every read of the batch has finished; only after it
                        // are hvec_images complete and readError final.
                        HDevThread.ParJoin(hv_Len1);
                        if (readError != null)
                            throw readError;
                        ho_ImageAll.Dispose();
                        //变换检测框(定位识别)
                        HTV_Vector_to_ObjectConcat_1d(hvec_images, out ho_ImageAll, out hv_AreaAll, out hv_PointOrder);
                        ho_Image_Gray.Dispose();
                        // SelectObj counts from 1: hv_i_FindIcImgIdx picks the image searched for
                        // matches and hv_i_IcGoldenImgIdx the golden image. With paths [a, b, c]
                        // and golden index 2, image b is appended and path b is reported.
                        HOperatorSet.SelectObj(ho_ImageAll, out ho_Image_Gray, hv_i_FindIcImgIdx);
                        ho_GoldenImage.Dispose();
                        HOperatorSet.SelectObj(ho_ImageAll, out ho_GoldenImage, hv_i_IcGoldenImgIdx);
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_IcGoldenImgs, ho_GoldenImage, out ExpTmpOutVar_0);
                        ho_o_IcGoldenImgs.Dispose();
                        ho_o_IcGoldenImgs = ExpTmpOutVar_0;

                        // Tuple selection counts from 0, hence the -1 so the reported path matches
                        // the golden image chosen by SelectObj; one path is appended per batch.
                        hv_o_ImagePath = hv_o_ImagePath.TupleConcat(hv_image.TupleSelect(hv_i_IcGoldenImgIdx - 1));

                        // The best pose starts at score 0, position (-1, -1) and angle 0; if no
                        // model is found, these defaults still feed the matrices below and the
                        // inspect regions end up shifted by (-1, -1).
                        hv_MatchScore_Max = 0;
                        hv_MatchRow_Diff = -1;
                        hv_MatchCol_Diff = -1;
                        hv_RotationAngle_Diff = 0;
                        hv_BestScores = new HTuple();
                        hvec_HomMat2DToImage = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));

                        HTuple end_val108 = hv_Length;
                        HTuple step_val108 = 1;
                        hv_ModelIndex = 1;
                        for (; hv_ModelIndex.Continue(end_val108, step_val108); hv_ModelIndex = hv_ModelIndex.TupleAdd(step_val108))
                        {
                            ho_TarRegion.Dispose();
                            // The match region with the same 1-based index as the model handle
                            // bounds the search area for that model.
                            HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_TarRegion, hv_ModelIndex);
                            // The mapping matrix is found from all images of the batch and the
                            // target regions; a status other than 0 skips the search for this
                            // model, leaving the best pose untouched.
                            HTV_confirm_mapping_matrix(ho_ImageAll, ho_i_TarRegs, hv_i_ModelPath, hv_i_RecipePath, 
                                hv_i_IcOnWhat, out hv_HomMat2D, out hv_HomMat2DInvert, out hv_Status, out hv_StatusStr);

                            if ((int)(new HTuple(hv_Status.TupleEqual(0))) != 0)
                            {
                                ho_InspectReg_Matched.Dispose();
                                HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectReg_Matched, hv_HomMat2D, 
                                    "nearest_neighbor");
                                ho_TarRegion_matched.Dispose();
                                // The match region is moved into image coordinates with
                                // hv_HomMat2D and then grown by hv_i_DilationSize before
                                // searching; the width and height outputs are not used here.
                                HOperatorSet.AffineTransRegion(ho_TarRegion, out ho_TarRegion_matched, hv_HomMat2D, 
                                    "nearest_neighbor");
                                ho_MatchRegionDilation.Dispose();
                                HTV_region_dilation(ho_TarRegion_matched, out ho_MatchRegionDilation, hv_i_DilationSize, 
                                    out hv_Width, out hv_Height);
                                ho_ImageReduced.Dispose();
                                // ReduceDomain keeps the image's coordinate frame, so the row and
                                // column found below are already in full-image coordinates of the
                                // image chosen by hv_i_FindIcImgIdx.
                                HOperatorSet.ReduceDomain(ho_Image_Gray, ho_MatchRegionDilation, out ho_ImageReduced);

                                //直接找model
                                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                                {
                                    // The model tuple is 0-based while hv_ModelIndex is 1-based. Both
                                    // search calls use a minimum score of 0.2 and a maximum
                                    // overlap of 0.5, with the pyramid levels taken from the model
                                    // (0).
                                    HOperatorSet.FindNccModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(hv_ModelIndex - 1), 
                                        hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_i_MatchNum, 0.5, "true", 0, out hv_MatchRow, 
                                        out hv_MatchCol, out hv_MatchRotationAngle, out hv_Score);
                                }
                                else
                                {
                                    // The shape search refines positions by least squares and uses
                                    // a greediness of 0.9.
                                    HOperatorSet.FindShapeModel(ho_ImageReduced, hv_i_ModelID.TupleSelect(hv_ModelIndex - 1), 
                                        hv_i_AngleStart, hv_i_AngleExt, 0.2, hv_i_MatchNum, 0.5, "least_squares", 
                                        0, 0.9, out hv_MatchRow, out hv_MatchCol, out hv_MatchRotationAngle, out hv_Score);
                                }

                                // A result is taken only if something was found and it beats the
                                // best so far. The comparison is strict, so on a tie the earlier
                                // model keeps its pose. Of several matches only the first, best
                                // one is kept.
                                if ((int)(new HTuple(new HTuple(hv_Score.TupleLength()).TupleGreater(0)).TupleAnd(
                                    new HTuple(hv_Score.TupleGreater(hv_MatchScore_Max)))) != 0)
                                {
                                    // Example: model 1 scores 0.7 at (500, 300) and model 2 scores
                                    // 0.85 at (502, 298); model 2's pose replaces model 1's, and a
                                    // later score of 0.85 would not.
                                    hv_MatchScore_Max = hv_Score.TupleSelect(0);
                                    hv_MatchRow_Diff = hv_MatchRow.TupleSelect(0);
                                    hv_MatchCol_Diff = hv_MatchCol.TupleSelect(0);
                                    hv_RotationAngle_Diff = hv_MatchRotationAngle.TupleSelect(0);
                                }
                            }
                        }

                        // This holds only the best score for this batch. hv_BestScores is reset for every
                        // batch.
                        hv_BestScores = hv_BestScores.TupleConcat(hv_MatchScore_Max);
                        //求出模板匹配完的附加搜索偏量
                        HOperatorSet.VectorAngleToRigid(hv_MatchRow_Diff, hv_MatchCol_Diff, hv_RotationAngle_Diff, 
                            0, 0, 0, out hv_HomMat2D_max);
                        // The best pose is mapped onto the origin with zero angle; for a match at
                        // (500, 300) with angle 0 the matrix translates by (-500, -300). It is the
                        // only entry of this batch's matrix vector.
                        hvec_HomMat2DToImage[0] = new HTupleVector(hv_HomMat2D_max).Clone();
                        //求出反变换  label和模型位置对齐
                        HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_MatchRow_Diff, hv_MatchCol_Diff, hv_RotationAngle_Diff, 
                            out hv_Tmp);
                        // The inverse rigid matrix carries the origin onto the match pose, so
                        // inspect regions given relative to the model origin land on the match:
                        // with a match at (500, 300) and angle 0, a region at (10, 20) moves to
                        // (510, 320).
                        ho_InspectRegsToImage.Dispose();
                        HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_InspectRegsToImage, hv_Tmp, 
                            "nearest_neighbor");
                        // The inspect regions are copied into the slot, so later disposals of
                        // ho_InspectRegsToImage do not touch the output.
                        hvec_o_IcInspectRegs[(int)hv_Index] = new HObjectVector(ho_InspectRegsToImage.CopyObj(1, -1));
                        // The batch's slot holds a one-element score tuple, the best score of this
                        // batch or 0 if nothing was found.
                        hvec_o_MatchScore[(int)hv_Index] = new HTupleVector(hv_BestScores).Clone();
                        hvec_o_HomMat2DToImage[(int)hv_Index] = hvec_HomMat2DToImage.Clone();
                    }
                    // Success is reported only after the loop has filled a slot for every batch.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "get golden image path and score success!";
                    ho_Image.Dispose();
                    ho_ImageAll.Dispose();
                    ho_Image_Gray.Dispose();
                    ho_GoldenImage.Dispose();
                    ho_TarRegion.Dispose();
                    ho_InspectReg_Matched.Dispose();
                    ho_TarRegion_matched.Dispose();
                    ho_MatchRegionDilation.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_InspectRegsToImage.Dispose();
                    hvec_image.Dispose();
                    hvec_images.Dispose();

                    return;
                }
                catch (HalconException HDevExpDefaultException)
                {
                    // On a HALCON error the same locals as on the success path are disposed before
                    // the exception is passed on.
                    ho_Image.Dispose();
                    ho_ImageAll.Dispose();
                    ho_Image_Gray.Dispose();
                    ho_GoldenImage.Dispose();
                    ho_TarRegion.Dispose();
                    ho_InspectReg_Matched.Dispose();
                    ho_TarRegion_matched.Dispose();
                    ho_MatchRegionDilation.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_InspectRegsToImage.Dispose();
                    hvec_image.Dispose();
                    hvec_images.Dispose();

                    throw HDevExpDefaultException;
                }
            }
        }


        /// <summary>
        /// 建立定位类工序的模型HTuple(新配方标准流程)
        /// </summary>
        /// <param name="ho_i_Image">模板图像</param>
        /// <param name="ho_i_MeanImageAll">全部模板图像(跨域原图像)的均值图像</param>
        /// <param name="ho_i_StdImageAll">全部模板图像(跨域原图像)的方差图像</param>
        /// <param name="ho_i_TarRegs">标定线框</param>
        /// <param name="ho_i_MatchRegs">匹配线框</param>
        /// <param name="ho_i_InspectRegs">检测线框</param>
        /// <param name="ho_i_RejectRegs">不检测线框</param>
        /// <param name="ho_i_SubRegs">副检测线框</param>
        /// <param name="hv_i_ImageFiles">算法参数调试时分批读取的待筛选图片列表</param>
        /// <param name="hv_i_ModelPath">模型保存的临时文件路径</param>
        /// <param name="hv_i_RecipePath">配方路径</param>
        /// <param name="hv_i_IcOnWhat">定位类别 0:why 1:wafer</param>
        /// <param name="hv_i_ModelType">模型类型 0:shape 1:ncc</param>
        /// <param name="hv_o_ModelID">生成的模板模型列表</param>
        /// <param name="hv_i_FindIcImgIdx">需要找的芯圈索引</param>
        /// <param name="hv_i_IcGoldenImgIdx">确认框变换映射的图像序号(模板图像序号)，framework程序中默认写为1</param>
        /// <param name="ho_o_MeanImage">输出均值图成为模板图并建model</param>
        /// <param name="ho_o_StdImage">输出方差图以获得阈值</param>
        /// <param name="hv_i_MultiModelMode">多模型模式</param>
        /// <param name="hv_i_MinTrainSet">最小训练集</param>
        /// <param name="hv_i_IsRefine">是否重生成金模板</param>
        /// <param name="hv_i_RefineThresh">减小变异的区域系数</param>
        /// <param name="hv_i_IsGoldenMatchModel">是否后处理生成MatchModel</param>
        /// <param name="hv_o_ErrCode">错误码</param>
        /// <param name="hv_o_ErrStr">错误描述</param>
        public static void HTV_GenModels_TargetInspect_Recipe(HObject ho_i_Image, HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
            HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, HObject ho_i_RejectRegs, HObject ho_i_SubRegs,
            out HObject ho_o_MeanImage, out HObject ho_o_StdImage, HTuple hv_i_ImageFiles, HTuple hv_i_ModelPath,
            HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_ModelType, HTuple hv_i_MultiModelMode, HTuple hv_i_FindIcImgIdx,
            HTuple hv_i_IcGoldenImgIdx, HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh, HTuple hv_i_IsGoldenMatchModel,
            out HTuple hv_o_ModelID, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_Image = null, ho_MatchRegion = null, ho_Image_Gray_ForMatch = null;

            // Local control variables 

            HTuple hv_Templates_Number = null, hv_AngleStart = new HTuple();
            // The angle start and extent are shared by model creation and by the golden image
            // routine, so both work over the same rotation range.
            HTuple hv_AngleExt = new HTuple(), hv_MatchScoreMin = new HTuple();
            HTuple hv_i = null, hv_ModelID = new HTuple(), hv_DieNum = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_o_StdImage);
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_MatchRegion);
            HOperatorSet.GenEmptyObj(out ho_Image_Gray_ForMatch);
            try
            {
                // Initialize
                hv_o_ErrCode = new HTuple(-2);
                hv_o_ErrStr = "initializing";

                // One model is built per match region, so model handle k in the output belongs to
                // match region k (1-based).
                HOperatorSet.CountObj(ho_i_MatchRegs, out hv_Templates_Number);

                hv_o_ModelID = new HTuple();

                // Model type 0 is searched within -15 to +15 degrees (an extent of 30); any other
                // type covers a full turn from -180 degrees; the minimum score is 0.6 either way.
                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                {
                    hv_AngleStart = -new HTuple(15).TupleRad();
                    hv_AngleExt = new HTuple(30).TupleRad();
                    hv_MatchScoreMin = 0.6;
                }
                else
                {
                    hv_AngleStart = -new HTuple(180).TupleRad();
                    hv_AngleExt = new HTuple(360).TupleRad();
                    hv_MatchScoreMin = 0.6;
                }

                HTuple end_val31 = hv_Templates_Number;
                HTuple step_val31 = 1;
                hv_i = 1;
                for (; hv_i.Continue(end_val31, step_val31); hv_i = hv_i.TupleAdd(step_val31))
                {
                    ho_MatchRegion.Dispose();
                    HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_i);
                    //建模型参数
                    HTV_create_model_recipe(ho_i_Image, ho_MatchRegion, hv_i_ModelType, hv_AngleStart, hv_AngleExt,
                        out hv_ModelID);
                    // Handles are appended in region order, keeping handle k paired with match
                    // region k for the golden image routine.
                    hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_ModelID);
                }

                // More than one target region selects the multi-die golden image routine; zero or
                // one selects the single-die routine. With four target regions the multi-die path
                // runs.
                HOperatorSet.CountObj(ho_i_TarRegs, out hv_DieNum);

                if ((int)(new HTuple(hv_DieNum.TupleGreater(1))) != 0)
                {
                    // The empty placeholder outputs are released because the called routine
                    // assigns new mean and deviation images.
                    ho_o_MeanImage.Dispose(); ho_o_StdImage.Dispose();
                    // The error code and string this method returns are the ones set by the golden
                    // image routine; the optional rebuild below does not change them.
                    HTV_CreateGoldenImage_Match_Recipe_MultiDie(ho_i_MeanImageAll, ho_i_StdImageAll, ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_MeanImage, out ho_o_StdImage, hv_i_ModelType, hv_o_ModelID, hv_AngleStart, hv_AngleExt, hv_MatchScoreMin,
                        hv_i_MultiModelMode, hv_i_ImageFiles, hv_i_ModelPath, hv_i_RecipePath, hv_i_IcOnWhat,
                        hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx, hv_i_MinTrainSet, hv_i_IsRefine, hv_i_RefineThresh, out hv_o_ErrCode, out hv_o_ErrStr);
                }
                else
                {
                    ho_o_MeanImage.Dispose(); ho_o_StdImage.Dispose();
                    HTV_CreateGoldenImage_Match_Recipe(ho_i_MeanImageAll, ho_i_StdImageAll, ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_MeanImage, out ho_o_StdImage, hv_i_ModelType, hv_o_ModelID, hv_AngleStart, hv_AngleExt, hv_MatchScoreMin,
                        hv_i_MultiModelMode, hv_i_ImageFiles, hv_i_ModelPath, hv_i_RecipePath, hv_i_IcOnWhat,
                        hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx, hv_i_MinTrainSet, hv_i_IsRefine, hv_i_RefineThresh, out hv_o_ErrCode, out hv_o_ErrStr);
                }

                // When set, the models built on ho_i_Image are cleared and replaced by models
                // built on the first mean image, so the returned handles refer only to the rebuilt
                // models.
                if ((int)(hv_i_IsGoldenMatchModel) != 0)
                {
                    //在gm均值图基础上再生成match特征model
                    ho_Image.Dispose();
                    // Only the first mean image is used; it is converted to byte before the models
                    // are created on it.
                    HOperatorSet.SelectObj(ho_o_MeanImage, out ho_Image, 1);
                    ho_Image_Gray_ForMatch.Dispose();
                    HOperatorSet.ConvertImageType(ho_Image, out ho_Image_Gray_ForMatch, "byte");
                    // The old handles are cleared before the tuple is reset, so they are released
                    // rather than just dropped from the output.
                    HTV_clear_model_recipe(hv_o_ModelID, hv_i_ModelType);

                    hv_o_ModelID = new HTuple();

                    // The rebuild walks the same match regions in the same order with the same
                    // angles, so handle k still pairs with region k.
                    HTuple end_val59 = hv_Templates_Number;
                    HTuple step_val59 = 1;
                    hv_i = 1;
                    for (; hv_i.Continue(end_val59, step_val59); hv_i = hv_i.TupleAdd(step_val59))
                    {
                        ho_MatchRegion.Dispose();
                        HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_i);
                        //生成match模板
                        HTV_create_model_recipe(ho_Image_Gray_ForMatch, ho_MatchRegion, hv_i_ModelType, hv_AngleStart, hv_AngleExt,
                            out hv_ModelID);
                        hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_ModelID);
                    }
                }

                // The local objects are disposed on both the success and the error path; the
                // outputs stay with the caller.
                ho_Image.Dispose(); ho_MatchRegion.Dispose(); ho_Image_Gray_ForMatch.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_Image.Dispose(); ho_MatchRegion.Dispose(); ho_Image_Gray_ForMatch.Dispose();
                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// 建立定位类工序的模型HTuple
        /// </summary>
        /// <param name="ho_i_Image">模板图像</param>
        /// <param name="ho_i_MeanImageAll">全部模板图像(跨域原图像)的均值图像</param>
        /// <param name="ho_i_StdImageAll">全部模板图像(跨域原图像)的方差图像</param>
        /// <param name="ho_i_TarRegs">标定线框</param>
        /// <param name="ho_i_MatchRegs">匹配线框</param>
        /// <param name="ho_i_InspectRegs">检测线框</param>
        /// <param name="ho_i_RejectRegs">不检测线框</param>
        /// <param name="ho_i_SubRegs">副检测线框</param>
        /// <param name="hvec_i_ImageFiles">算法参数调试时分批读取的待筛选图片列表</param>
        /// <param name="hv_i_ModelPath">模型保存的临时文件路径</param>
        /// <param name="hv_i_RecipePath">配方路径</param>
        /// <param name="hv_i_IcOnWhat">定位类别 0:why 1:wafer</param>
        /// <param name="hv_i_ModelType">模型类型 0:shape 1:ncc</param>
        /// <param name="hv_o_ModelID">生成的模板模型列表</param>
        /// <param name="hv_i_FindIcImgIdx">需要找的芯圈索引</param>
        /// <param name="hv_i_IcGoldenImgIdx">确认框变换映射的图像序号(模板图像序号)，framework程序中默认写为1</param>
        /// <param name="ho_o_MeanImage">输出均值图成为模板图并建model</param>
        /// <param name="ho_o_StdImage">输出方差图以获得阈值</param>
        /// <param name="hv_i_MultiModelMode">多模型模式</param>
        /// <param name="hv_i_MinTrainSet">最小训练集</param>
        /// <param name="hv_i_IsRefine">是否重生成金模板</param>
        /// <param name="hv_i_RefineThresh">减小变异的区域系数</param>
        /// <param name="hv_i_IsGoldenMatchModel">是否后处理生成MatchModel</param>
        /// <param name="hv_o_ErrCode">错误码</param>
        /// <param name="hv_o_ErrStr">错误描述</param>
        public static void HTV_GenModels_TargetInspect_Recipe_V2(HObject ho_i_Image, HObject ho_i_MeanImageAll, HObject ho_i_StdImageAll,
            HObject ho_i_TarRegs, HObject ho_i_MatchRegs, HObject ho_i_InspectRegs, HObject ho_i_RejectRegs, HObject ho_i_SubRegs,
            out HObject ho_o_MeanImage, out HObject ho_o_StdImage, HTupleVector hvec_i_ImageFiles, HTuple hv_i_ModelPath,
            HTuple hv_i_RecipePath, HTuple hv_i_IcOnWhat, HTuple hv_i_ModelType, HTuple hv_i_MultiModelMode, HTuple hv_i_FindIcImgIdx,
            HTuple hv_i_IcGoldenImgIdx, HTuple hv_i_MinTrainSet, HTuple hv_i_IsRefine, HTuple hv_i_RefineThresh, HTuple hv_i_IsGoldenMatchModel,
            out HTuple hv_o_ModelID, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HObject ho_Image = null, ho_MatchRegion = null, ho_Image_Gray_ForMatch = null;

            // Local control variables 

            HTuple hv_Templates_Number = null, hv_AngleStart = new HTuple();
            HTuple hv_AngleExt = new HTuple(), hv_MatchScoreMin = new HTuple();
            HTuple hv_i = null, hv_ModelID = new HTuple(), hv_DieNum = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MeanImage);
            HOperatorSet.GenEmptyObj(out ho_o_StdImage);
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_MatchRegion);
            HOperatorSet.GenEmptyObj(out ho_Image_Gray_ForMatch);
            try
            {
                // Initialize
                hv_o_ErrCode = new HTuple(-2);
                hv_o_ErrStr = "initializing";

                // As in the tuple-based method, one model is built per match region and handle k
                // pairs with match region k.
                HOperatorSet.CountObj(ho_i_MatchRegs, out hv_Templates_Number);

                hv_o_ModelID = new HTuple();

                // Type 0 uses a narrow range of -15 to +15 degrees, any other type a full turn;
                // the minimum score passed on is 0.6 in both cases.
                if ((int)(new HTuple(hv_i_ModelType.TupleEqual(0))) != 0)
                {
                    hv_AngleStart = -new HTuple(15).TupleRad();
                    hv_AngleExt = new HTuple(30).TupleRad();
                    hv_MatchScoreMin = 0.6;
                }
                else
                {
                    hv_AngleStart = -new HTuple(180).TupleRad();
                    hv_AngleExt = new HTuple(360).TupleRad();
                    hv_MatchScoreMin = 0.6;
                }

                HTuple end_val31 = hv_Templates_Number;
                HTuple step_val31 = 1;
                hv_i = 1;
                for (; hv_i.Continue(end_val31, step_val31); hv_i = hv_i.TupleAdd(step_val31))
                {
                    ho_MatchRegion.Dispose();
                    HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_i);
                    //建模型参数
                    HTV_create_model_recipe(ho_i_Image, ho_MatchRegion, hv_i_ModelType, hv_AngleStart, hv_AngleExt,
                        out hv_ModelID);
                    hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_ModelID);
                }

                HOperatorSet.CountObj(ho_i_TarRegs, out hv_DieNum);

                // Here too a count above one picks the multi-die routine, but the _V2 routines
                // receive the files as a vector of batches instead of a flat tuple.
                if ((int)(new HTuple(hv_DieNum.TupleGreater(1))) != 0)
                {
                    ho_o_MeanImage.Dispose(); ho_o_StdImage.Dispose();
                    // The returned error code and string come from this _V2 golden image routine
                    // and are left unchanged by the optional rebuild.
                    HTV_CreateGoldenImage_Match_Recipe_MultiDie_V2(ho_i_MeanImageAll, ho_i_StdImageAll, ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_MeanImage, out ho_o_StdImage, hv_i_ModelType, hv_o_ModelID, hv_AngleStart, hv_AngleExt, hv_MatchScoreMin,
                        hv_i_MultiModelMode, hvec_i_ImageFiles, hv_i_ModelPath, hv_i_RecipePath, hv_i_IcOnWhat,
                        hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx, hv_i_MinTrainSet, hv_i_IsRefine, hv_i_RefineThresh, out hv_o_ErrCode, out hv_o_ErrStr);
                }
                else
                {
                    ho_o_MeanImage.Dispose(); ho_o_StdImage.Dispose();
                    HTV_CreateGoldenImage_Match_Recipe_V2(ho_i_MeanImageAll, ho_i_StdImageAll, ho_i_TarRegs, ho_i_MatchRegs, ho_i_InspectRegs,
                        out ho_o_MeanImage, out ho_o_StdImage, hv_i_ModelType, hv_o_ModelID, hv_AngleStart, hv_AngleExt, hv_MatchScoreMin,
                        hv_i_MultiModelMode, hvec_i_ImageFiles, hv_i_ModelPath, hv_i_RecipePath, hv_i_IcOnWhat,
                        hv_i_FindIcImgIdx, hv_i_IcGoldenImgIdx, hv_i_MinTrainSet, hv_i_IsRefine, hv_i_RefineThresh, out hv_o_ErrCode, out hv_o_ErrStr);
                }

                // When set, the models are rebuilt on the first mean image after the earlier
                // handles have been cleared, as in the tuple-based method.
                if ((int)(hv_i_IsGoldenMatchModel) != 0)
                {
                    //在gm均值图基础上再生成match特征model
                    ho_Image.Dispose();
                    // The first mean image is converted to byte before new models are created from
                    // it.
                    HOperatorSet.SelectObj(ho_o_MeanImage, out ho_Image, 1);
                    ho_Image_Gray_ForMatch.Dispose();
                    HOperatorSet.ConvertImageType(ho_Image, out ho_Image_Gray_ForMatch, "byte");
                    HTV_clear_model_recipe(hv_o_ModelID, hv_i_ModelType);

                    hv_o_ModelID = new HTuple();

                    HTuple end_val59 = hv_Templates_Number;
                    HTuple step_val59 = 1;
                    hv_i = 1;
                    for (; hv_i.Continue(end_val59, step_val59); hv_i = hv_i.TupleAdd(step_val59))
                    {
                        ho_MatchRegion.Dispose();
                        HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_MatchRegion, hv_i);
                        //生成match模板
                        HTV_create_model_recipe(ho_Image_Gray_ForMatch, ho_MatchRegion, hv_i_ModelType, hv_AngleStart, hv_AngleExt,
                            out hv_ModelID);
                        // The rebuilt handles are appended in region order, replacing the cleared
                        // ones one for one.
                        hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_ModelID);
                    }
                }

                // The local objects are released before returning; the mean image, deviation image
                // and model handles are handed to the caller.
                ho_Image.Dispose(); ho_MatchRegion.Dispose(); ho_Image_Gray_ForMatch.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_Image.Dispose(); ho_MatchRegion.Dispose(); ho_Image_Gray_ForMatch.Dispose();
                throw HDevExpDefaultException;
            }
        }
    }
}
