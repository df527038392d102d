/*
 * Provides three HALCON-based recipe helpers that report status through an ErrCode/ErrStr pair: -2
 * while starting, -1 for rejected input and 0 on success. The global threshold routine segments an
 * image either by one gray band or by the two outer bands, then smooths the result with a circular
 * opening. The frame-model reader walks a tuple of directory prefixes. For each prefix it loads
 * five regions plus image indices, a model type, matching-model handles and task settings into two
 * nested vectors indexed like the input. The cut-region reader loads one flat parameter tuple and
 * splits it into four consecutive groups whose sizes come from the caller's item counts.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// The method returns ErrCode -1 when i_ThreshGray has fewer than two values,
        /// i_ThresholdInorOut is neither 0 nor 1, or i_MorphSize is empty or below 1. On success
        /// o_SegImage holds the opened threshold region, which is a region rather than a gray
        /// image.
        /// </summary>
        public static void HTV_Global_Threshold(HObject ho_i_Image, out HObject ho_o_SegImage,
  HTuple hv_i_ThreshGray, HTuple hv_i_ThresholdInorOut, HTuple hv_i_MorphSize,
  out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_ThreshRegion, ho_LowRegion = null;
            HObject ho_HighRegion = null;

            // Local control variables 

            HTuple hv_ThrLowGray = new HTuple(), hv_ThrHighGray = new HTuple();
            HTuple hv_TmpLow = new HTuple(), hv_TmpHigh = new HTuple();
            HTuple hv_HighLow = new HTuple(), hv_HighHigh = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            HOperatorSet.GenEmptyObj(out ho_ThreshRegion);
            HOperatorSet.GenEmptyObj(out ho_LowRegion);
            HOperatorSet.GenEmptyObj(out ho_HighRegion);
            ho_o_SegImage.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //*根据输入的灰度值进行全局阈值分割，分为灰度值内部阈值与灰度值外部阈值；
            //**输入参数：
            //*i_Image:待分割的图像；
            //*i_ThreshGray:当i_ThresholdInorOut为0时，i_ThreshGray为阈值范围[最小灰度值，最大灰度值]；
            //**当i_ThresholdInorOut为1时，i_ThreshGray为[低区域上限灰度值，高区域下限灰度值]，分割0到低区域上限与高区域下限到255的区域；
            //:i_ThresholdInorOut:设为0时进行灰度值内部阈值分割，设为1时进行灰度值外部阈值分割；
            //:i_MorphSize:开运算的半径；
            //输出参数：
            //:o_SegImage:阈值分割后的图像；
            //:o_ErrCode:0表示正确；-1表示参数输入错误；
            //:o_ErrStr:具体错误描述；
            //*i_ThreshGray参数检查；
            //i_ThreshGray需为一个tuple长度至少为2
            if ((int)(new HTuple(hv_i_ThreshGray.TupleLength()).TupleLess(
                2)) != 0)
            {
                // Each rejection branch disposes only the three scratch regions and leaves
                // o_SegImage as the empty object created above, so callers must test ErrCode
                // rather than the region.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_ThreshGray paras illegal";
                ho_ThreshRegion.Dispose();
                ho_LowRegion.Dispose();
                ho_HighRegion.Dispose();

                return;
            }
            //*i_ThresholdInorOut参数检查；
            if ((int)((new HTuple(hv_i_ThresholdInorOut.TupleNotEqual(0))).TupleAnd(
                new HTuple(hv_i_ThresholdInorOut.TupleNotEqual(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_ThresholdInorOut paras illegal";
                ho_ThreshRegion.Dispose();
                ho_LowRegion.Dispose();
                ho_HighRegion.Dispose();

                return;
            }
            //*形态处理参数检查；
            //i_MorphSize需大于0
            if ((int)((new HTuple(new HTuple(hv_i_MorphSize.TupleLength()).TupleLess(
                1))).TupleOr(new HTuple(hv_i_MorphSize.TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_OpeningSize must greater than 0";
                ho_ThreshRegion.Dispose();
                ho_LowRegion.Dispose();
                ho_HighRegion.Dispose();

                return;
            }
            //*灰度值阈值确认；
            if ((int)(new HTuple(hv_i_ThresholdInorOut.TupleEqual(0))) != 0)
            {
                // Inner mode reads index 1 as well; the length check above requires two
                // elements, so a one-element i_ThreshGray returns ErrCode -1 before this point.
                hv_ThrLowGray = hv_i_ThreshGray[0];
                hv_ThrHighGray = hv_i_ThreshGray[1];
                ho_ThreshRegion.Dispose();
                HOperatorSet.Threshold(ho_i_Image, out ho_ThreshRegion, hv_ThrLowGray, hv_ThrHighGray);
            }
            else
            {
                // Outer mode keeps both tails of the gray range between the fixed bounds 0 and
                // 255. For example, i_ThreshGray = [60, 200] gives a low band of 0..60 and a high
                // band of 200..255, so only gray values 61 through 199 are dropped.
                hv_TmpLow = 0;
                hv_TmpHigh = hv_i_ThreshGray[0];
                hv_HighLow = hv_i_ThreshGray[1];
                hv_HighHigh = 255;
                ho_LowRegion.Dispose();
                HOperatorSet.Threshold(ho_i_Image, out ho_LowRegion, hv_TmpLow, hv_TmpHigh);
                ho_HighRegion.Dispose();
                HOperatorSet.Threshold(ho_i_Image, out ho_HighRegion, hv_HighLow, hv_HighHigh);
                ho_ThreshRegion.Dispose();
                // Merging both bands into one region lets the single opening below treat them
                // together, instead of smoothing each band on its own.
                HOperatorSet.Union2(ho_LowRegion, ho_HighRegion, out ho_ThreshRegion);

            }
            //*形态操作；
            ho_o_SegImage.Dispose();
            // Opening with a circle of radius i_MorphSize removes every part of the region that a
            // disk of that radius cannot fit inside. For example, radius 3 erases specks and
            // strips narrower than about 7 pixels, while larger areas keep their outline.
            HOperatorSet.OpeningCircle(ho_ThreshRegion, out ho_o_SegImage, hv_i_MorphSize);
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "adaptive threshold successful";
            // Only the scratch regions are released here; o_SegImage passes to the caller, who
            // must dispose it.
            ho_ThreshRegion.Dispose();
            ho_LowRegion.Dispose();
            ho_HighRegion.Dispose();

            return;
        }
        //*读取预存的上下框识别模板

        public static void HTV_read_frame_model(out HObjectVector hvec_o_FrameObjs, HTuple hv_i_FrameModelPath,
  out HTupleVector hvec_o_FrameModels, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_TmpReg;
            HObject ho_MatchRegion = null, ho_FrameRegion = null;
            HObject ho_FrameRefRegion = null, ho_PegRackRegion = null;
            HObject ho_BridgeRegion = null;
            // Local control variables 

            HTuple hv_IsString = null, hv_Exists = new HTuple();
            HTuple hv_i = null, hv_FrameRegionPath = new HTuple();
            HTuple hv_FilePath = new HTuple();

            HTuple hv_ImageIndex = new HTuple(), hv_ModelTypeStr = new HTuple();
            HTuple hv_TempModel = new HTuple(), hv_Files = new HTuple();
            HTuple hv_FilesFilter = new HTuple(), hv_j = new HTuple();
            HTuple hv_ModelPath = new HTuple(), hv_ModelID = new HTuple();
            HTuple hv_TaskEnable = new HTuple();
            HTuple hv_InspectIndex = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_TmpReg);
            HOperatorSet.GenEmptyObj(out ho_MatchRegion);
            HOperatorSet.GenEmptyObj(out ho_FrameRegion);
            HOperatorSet.GenEmptyObj(out ho_FrameRefRegion);
            HOperatorSet.GenEmptyObj(out ho_PegRackRegion);
            HOperatorSet.GenEmptyObj(out ho_BridgeRegion);
            hvec_o_FrameObjs = new HObjectVector(2);
            try
            {
                ho_TmpReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_TmpReg);

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Both outputs start as two-level placeholders holding one empty entry. A
                    // caller that receives an early return therefore still gets valid vectors. The
                    // HDevDisposeHelper frees the temporary vectors and keeps only the one passed
                    // to Take.
                    hvec_o_FrameObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0,
                        dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TmpReg)))));
                }
                // The model placeholder mirrors the region placeholder: one inner vector
                // containing a single empty tuple.
                hvec_o_FrameModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, 
                    new HTupleVector(new HTuple())));
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing!";
                //*读取上框定位模板参考文件；
                HOperatorSet.TupleIsString(hv_i_FrameModelPath, out hv_IsString);
                //
                if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(
                    new HTuple(new HTuple(hv_i_FrameModelPath.TupleLength()).TupleEqual(
                    0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_FrameModelPath must be a string and the para |i_FrameModelPath|                 must greater than 0";
                    ho_TmpReg.Dispose();
                    ho_MatchRegion.Dispose();
                    ho_FrameRegion.Dispose();
                    ho_FrameRefRegion.Dispose();
                    ho_PegRackRegion.Dispose();
                    ho_BridgeRegion.Dispose();

                    return;
                }
                hv_i = 0;
                // Iteration order ties the outputs to the input, so the vectors at index i always
                // describe i_FrameModelPath[i].
                for (; (int)hv_i <= (int)(new HTuple(hv_i_FrameModelPath.TupleLength()) - 1); hv_i = (int)hv_i + 1)
                {
                    hv_FrameRegionPath = hv_i_FrameModelPath.TupleSelect(hv_i);
                    //***读取匹配区域
                    hv_FilePath = hv_FrameRegionPath + "Match_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        ho_MatchRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_MatchRegion, hv_FilePath);
                    }
                    else
                    {
                        // A missing region file becomes an empty object rather than an error. This
                        // keeps every region at a fixed slot position for downstream code.
                        ho_MatchRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_MatchRegion);
                    }
                    //***读取上框区域
                    hv_FilePath = hv_FrameRegionPath + "FrameRegion.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        ho_FrameRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_FrameRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_FrameRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_FrameRegion);
                    }
                    //***读取参考区域
                    hv_FilePath = hv_FrameRegionPath + "Frame_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        ho_FrameRefRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_FrameRefRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_FrameRefRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_FrameRefRegion);
                    }
                    hv_FilePath = hv_FrameRegionPath + "PegRack_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        ho_PegRackRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_PegRackRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_PegRackRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_PegRackRegion);
                    }
                    hv_FilePath = hv_FrameRegionPath + "Bridge_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        ho_BridgeRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_BridgeRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_BridgeRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_BridgeRegion);
                    }
                    //***输出参考区域
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Slot order inside entry i is: 0 match region, 1 frame region, 2
                        // reference region, 3 peg-rack region, 4 bridge region. Take removes the
                        // finished vector from the helper's disposal list so that it survives the
                        // using block.
                        hvec_o_FrameObjs[hv_i] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0,
                                dh.Add(new HObjectVector(ho_MatchRegion))).Insert(1,
                                dh.Add(new HObjectVector(ho_FrameRegion))).Insert(2,
                                dh.Add(new HObjectVector(ho_FrameRefRegion))).Insert(3,
                                dh.Add(new HObjectVector(ho_PegRackRegion))).Insert(4,
                                dh.Add(new HObjectVector(ho_BridgeRegion))));
                    }
                    //*读取上框定位模板信息
                    HOperatorSet.ReadTuple(hv_FrameRegionPath + "Image_Index.tup", out hv_ImageIndex);
                    HOperatorSet.ReadTuple(hv_FrameRegionPath + "Model_Type.tup", out hv_ModelTypeStr);
                    // The model list is reset for each prefix so that handles from the previous
                    // directory are not carried into this entry.
                    hv_TempModel = new HTuple();
                    HOperatorSet.ListFiles(hv_FrameRegionPath, "files", out hv_Files);
                    // The pattern is not anchored, so any listed file whose name contains PosModel
                    // is selected. The selected entries are passed unchanged to the read
                    // operators.
                    HOperatorSet.TupleRegexpSelect(hv_Files, "PosModel.*", out hv_FilesFilter);
                    HTuple end_val62 = (new HTuple(hv_FilesFilter.TupleLength())) - 1;
                    HTuple step_val62 = 1;
                    for (hv_j = 0; hv_j.Continue(end_val62, step_val62); hv_j = hv_j.TupleAdd(step_val62))
                    {
                        hv_ModelPath = hv_FilesFilter.TupleSelect(hv_j);
                        // Only "ncc" and "shape" load anything. Any other Model_Type value leaves
                        // TempModel empty, while the files are still listed.
                        if ((int)(new HTuple(hv_ModelTypeStr.TupleEqual("ncc"))) != 0)
                        {
                            HOperatorSet.ReadNccModel(hv_ModelPath, out hv_ModelID);
                            // Handles are appended in the order ListFiles returned the files. The
                            // method keeps no reference to them, so releasing the models is left
                            // to the caller.
                            hv_TempModel = hv_TempModel.TupleConcat(hv_ModelID);
                        }
                        else if ((int)(new HTuple(hv_ModelTypeStr.TupleEqual("shape"))) != 0)
                        {
                            HOperatorSet.ReadShapeModel(hv_ModelPath, out hv_ModelID);
                            hv_TempModel = hv_TempModel.TupleConcat(hv_ModelID);
                        }
                    }
                    //*读取上框定位模板中的使能与识别区域索引信息
                    HOperatorSet.FileExists(hv_FrameRegionPath + "TaskEnable.tup", out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        HOperatorSet.ReadTuple(hv_FrameRegionPath + "TaskEnable.tup", out hv_TaskEnable);
                    }
                    else
                    {
                        // Without a TaskEnable file, three task flags default to 0.
                        hv_TaskEnable = new HTuple();
                        hv_TaskEnable[0] = 0;
                        hv_TaskEnable[1] = 0;
                        hv_TaskEnable[2] = 0;
                    }
                    HOperatorSet.FileExists(hv_FrameRegionPath + "Inspect_ImageIndex.tup", out hv_Exists);
                    if ((int)(hv_Exists) != 0)
                    {
                        HOperatorSet.ReadTuple(hv_FrameRegionPath + "Inspect_ImageIndex.tup", out hv_InspectIndex);
                    }
                    else
                    {
                        // Without an Inspect_ImageIndex file, each of the three inspection indices
                        // defaults to 1.
                        hv_InspectIndex = new HTuple();
                        hv_InspectIndex[0] = 1;
                        hv_InspectIndex[1] = 1;
                        hv_InspectIndex[2] = 1;
                    }
                    // Entry i of the model output holds: 0 image index, 1 model type string, 2
                    // model handles, 3 task enable flags, 4 inspection image indices.
                    hvec_o_FrameModels[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(hv_ImageIndex)).Insert(1,
                        new HTupleVector(hv_ModelTypeStr)).Insert(2, new HTupleVector(hv_TempModel)).Insert(3,
                        new HTupleVector(hv_TaskEnable)).Insert(4, new HTupleVector(hv_InspectIndex));
                }
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read Frame models successful!";
                ho_TmpReg.Dispose();
                ho_MatchRegion.Dispose();
                ho_FrameRegion.Dispose();
                ho_FrameRefRegion.Dispose();
                ho_PegRackRegion.Dispose();
                ho_BridgeRegion.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On error, the locals are freed before rethrowing. The outputs then hold whatever
                // entries were filled before the failing path.
                ho_TmpReg.Dispose();
                ho_MatchRegion.Dispose();
                ho_FrameRegion.Dispose();
                ho_FrameRefRegion.Dispose();
                ho_PegRackRegion.Dispose();
                ho_BridgeRegion.Dispose();
                throw HDevExpDefaultException;
            }
        }
        //*读取预存的切割区域参数

        public static void HTV_read_cutreg_model(HTuple hv_i_CutRegModelPath, HTuple hv_i_InspectItemNum,
  out HTupleVector hvec_o_CutRegModels, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local control variables 

            HTuple hv_IsString = new HTuple(), hv_FullFilePathParas = new HTuple();
            HTuple hv_Exists = new HTuple(), hv_CutRegParameters = new HTuple();
            HTuple hv_TotalParasNum = new HTuple(), hv_ParasBeginIndex = new HTuple();
            HTuple hv_ParasCount = new HTuple(), hv_ImgPardParas = new HTuple();
            HTuple hv_i = new HTuple(), hv_TempAddValue = new HTuple();
            HTuple hv_CharacterTypeCutParas = new HTuple();
            HTuple hv_InsertPadpartsCutParas = new HTuple();
            HTuple hv_WireInspectCutParas = new HTuple();
            // Initialize local and output iconic variables 
            //*函数说明：InspectItemNum 量测项对应区域个数
            hvec_o_CutRegModels = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            //*检查切割区域模板路径；
            HOperatorSet.TupleIsString(hv_i_CutRegModelPath, out hv_IsString);
            //
            if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(new HTuple(hv_i_CutRegModelPath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                // An empty path is rejected with ErrCode -1, and nothing is read from disk.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_CutRegModelPath must be a string and the para |i_CutRegModelPath|                 must greater than 0";
                return;
            }
            //****************************************************************************************************
            //**读取量测项参数
            //****************************************************************************************************
            hv_FullFilePathParas = hv_i_CutRegModelPath + "CutRegionParameters.tup";
            HOperatorSet.FileExists(hv_FullFilePathParas, out hv_Exists);
            if ((int)(hv_Exists) != 0)
            {
                HOperatorSet.ReadTuple(hv_FullFilePathParas, out hv_CutRegParameters);
            }
            else
            {
                // When the parameter file is missing, the method returns without changing the
                // status, so callers see ErrCode -2 with "initializing!" and the placeholder
                // output.
                return;
            }
            // The file must hold exactly as many values as the four counts add up to. For example,
            // i_InspectItemNum = [x, 2, 3, 1, 4] gives a total of 10, and any other file length
            // returns ErrCode -1.
            hv_TotalParasNum = (((hv_i_InspectItemNum.TupleSelect(1)) + (hv_i_InspectItemNum.TupleSelect(
                2))) + (hv_i_InspectItemNum.TupleSelect(3))) + (hv_i_InspectItemNum.TupleSelect(
                4));
            if ((int)(new HTuple(hv_CutRegParameters.TupleLength()).TupleNotEqual(hv_TotalParasNum)) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para CutRegionParameters is error ";
                return;
            }
            //****************************************************************************************************
            //**各量测项提取参数保存
            //****************************************************************************************************
            //***图像层面检测项
            hv_ParasBeginIndex = 0;
            hv_ParasCount = hv_i_InspectItemNum.TupleSelect(1);
            hv_ImgPardParas = new HTuple();
            // A count of 0 sets the end value to -1, so Continue skips the loop and the group is
            // stored as an empty tuple.
            HTuple end_val56 = hv_ParasCount - 1;
            HTuple step_val56 = 1;
            for (hv_i = 0; hv_i.Continue(end_val56, step_val56); hv_i = hv_i.TupleAdd(step_val56))
            {
                hv_TempAddValue = hv_CutRegParameters.TupleSelect(hv_i);
                hv_ImgPardParas = hv_ImgPardParas.TupleConcat(hv_TempAddValue);
            }
            // Generate tuple
            hvec_o_CutRegModels[0] = new HTupleVector(hv_ImgPardParas).Clone();

            //***Spt+SphSpt检测项
            hv_ParasBeginIndex = hv_ParasBeginIndex + hv_ParasCount;
            hv_ParasCount = hv_i_InspectItemNum.TupleSelect(2);
            hv_CharacterTypeCutParas = new HTuple();
            HTuple end_val67 = hv_ParasCount - 1;
            HTuple step_val67 = 1;
            for (hv_i = 0; hv_i.Continue(end_val67, step_val67); hv_i = hv_i.TupleAdd(step_val67))
            {
                hv_TempAddValue = hv_CutRegParameters.TupleSelect(hv_i + hv_ParasBeginIndex);
                hv_CharacterTypeCutParas = hv_CharacterTypeCutParas.TupleConcat(hv_TempAddValue);
            }
            // Generate tuple
            hvec_o_CutRegModels[1] = new HTupleVector(hv_CharacterTypeCutParas).Clone();

            //***Pad检测项
            hv_ParasBeginIndex = hv_ParasBeginIndex + hv_ParasCount;
            hv_ParasCount = hv_i_InspectItemNum.TupleSelect(3);
            hv_InsertPadpartsCutParas = new HTuple();
            HTuple end_val78 = hv_ParasCount - 1;
            HTuple step_val78 = 1;
            for (hv_i = 0; hv_i.Continue(end_val78, step_val78); hv_i = hv_i.TupleAdd(step_val78))
            {
                hv_TempAddValue = hv_CutRegParameters.TupleSelect(hv_i + hv_ParasBeginIndex);
                hv_InsertPadpartsCutParas = hv_InsertPadpartsCutParas.TupleConcat(hv_TempAddValue);
            }
            // Generate tuple
            hvec_o_CutRegModels[2] = new HTupleVector(hv_InsertPadpartsCutParas).Clone();

            //***Wire检测项
            hv_ParasBeginIndex = hv_ParasBeginIndex + hv_ParasCount;
            hv_ParasCount = hv_i_InspectItemNum.TupleSelect(4);
            hv_WireInspectCutParas = new HTuple();
            HTuple end_val89 = hv_ParasCount - 1;
            HTuple step_val89 = 1;
            for (hv_i = 0; hv_i.Continue(end_val89, step_val89); hv_i = hv_i.TupleAdd(step_val89))
            {
                hv_TempAddValue = hv_CutRegParameters.TupleSelect(hv_i + hv_ParasBeginIndex);
                hv_WireInspectCutParas = hv_WireInspectCutParas.TupleConcat(hv_TempAddValue);
            }
            // Generate tuple
            hvec_o_CutRegModels[3] = new HTupleVector(hv_WireInspectCutParas).Clone();
            // Success is reported only after all four groups are stored.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read CutRegion models successful!";
            return;
        }
    }
}
