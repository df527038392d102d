/*
 * Locates frame objects and checks frame surfaces for dirt on HALCON images, and builds bond and
 * avoid regions for inspection around bonds. HTV_frames_locate walks each frame object and handles
 * it in one of two ways. If its image index is -1, the whole search region is marked as failed;
 * otherwise its template, model IDs and match parameters go to HTV_Frame_Location, and the results
 * are stored per frame. A skipped frame carries a locate matrix of six -2 values, and
 * HTV_Region_Surface_Inspect recognises that matrix by its sum of -12 before it maps the inspect
 * region into the image. HTV_Frame_Inspect wraps that surface check and turns its status into a
 * defect type, image index, area and error code.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
{

    /// <summary>
    /// Returns a copy of each bond region (its dilation by entry 2 of hvec_i_CutRegionParas is
    /// not stored) and a single avoid region from the wire contours dilated by entry 3.
    /// </summary>
    public static void HTV_gen_inspect_AroundBallReg(
                                                     //i_IcInspectRegs：不绑金线的膠體區域;
                                                     //i_EpoxyRegs：取出已绑金线膠體區域==>示意图不绑金线的贴紧区域
                                                     //i_BondRegs：膠體區域中已绑金线的区域
                                                     //i_WireContours：金线区域;
                                                     //i_CutRegionParas：DilationARound + Threshold;
                                                     //输入：三个区域（避免区域原本以Stucture2的形式进去）
                                                     HObjectVector hvec_i_IcInspectRegs, HObjectVector hvec_i_EpoxyRegs, HObjectVector hvec_i_BondRegs,
                                                     //输入：线集合区域（避免区域原本以Stucture2的形式进去
                                                     HObjectVector hvec_i_WireContours,
                                                     //输出参数
                                                     out HObjectVector hvec_o_AroundBallRegs, out HObject ho_o_AvoidReg,
                                                     //输入：剪切区域参数
                                                     HTupleVector hvec_i_CutRegionParas,
                                                     //输出：错误码错误值
                                                     out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {
        // Local iconic variables 
        HObject ho_BondRegSingle=null, ho_BondingRegionExpand1=null;
        HObject ho_AvoidRegionGCC = null;
        // Local control variables 

        HTuple hv_ExpandOffset=null, hv_ExpandOffset2=null;
        HTuple hv_i=new HTuple();
        HTuple hv_Number=new HTuple(), hv_NumberBondWire=new HTuple();
        // Every iconic local starts as an empty object, so each Dispose before a reassignment, and
        // each Dispose in the catch block, always has a valid object to release.
        HOperatorSet.GenEmptyObj(out ho_o_AvoidReg);
        HOperatorSet.GenEmptyObj(out ho_AvoidRegionGCC);
        HOperatorSet.GenEmptyObj(out ho_BondRegSingle);
        HOperatorSet.GenEmptyObj(out ho_BondingRegionExpand1);
        hvec_o_AroundBallRegs = new HObjectVector(1);
        try
        {
            // Error code -2 with "initializing" is the in-progress state. It becomes 0 only after
            // the avoid region is built, and an exception leaves by rethrow rather than through
            // these outputs.
            hv_o_ErrCode = new HTuple(-2);
            hv_o_ErrStr = new HTuple("initializing");
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.GenEmptyObj(out ExpTmpOutVar_0);
                ho_AvoidRegionGCC.Dispose();
                ho_AvoidRegionGCC = ExpTmpOutVar_0;
            }
            //集中绑金线膠體區域
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // Resets the output to a one-level vector whose entry 0 is an empty object. When
                // there are no bond regions the loop below never runs, and this single empty entry
                // is what the caller receives. Take hands the vector out before the helper
                // releases its temporaries.
                hvec_o_AroundBallRegs = dh.Take(
                    dh.Add(new HObjectVector(
                        1)).
                    Insert(0, dh.Add(new HObjectVector(ho_AvoidRegionGCC))));
            }
            ho_o_AvoidReg.Dispose();
            // The avoid output holds an empty region until the wire contours are processed. It is
            // disposed and replaced at the end.
            ho_o_AvoidReg = ho_AvoidRegionGCC.CopyObj(1, -1);

            // Entry 2 is a tuple of dilation radii indexed by bond-region number, and entry 3 is
            // the radius for the wire contours, so the parameter vector needs at least four
            // entries.
            hv_ExpandOffset = hvec_i_CutRegionParas[2].T.Clone();
            hv_ExpandOffset2 = hvec_i_CutRegionParas[3].T.Clone();

            //2020/11/20-添加避免区域:主要集中在绑线区域
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // The count of top-level bond entries drives the loop. For example, 3 entries give
                // passes 0, 1 and 2, and 0 entries skip it.
                hv_NumberBondWire = new HTuple(hvec_i_BondRegs.Length);
            }
            for (hv_i = 0; (int)hv_i <= (int)(hv_NumberBondWire - 1); hv_i = (int)hv_i + 1)
            {
                ho_BondRegSingle.Dispose();
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The entry is copied so the local can be disposed on every pass without
                    // touching the caller's vector.
                    ho_BondRegSingle = hvec_i_BondRegs[hv_i].O.CopyObj(1, -1);
                }
                //避免区域:绑金线
                HOperatorSet.CountObj(ho_BondRegSingle, out hv_Number);
                // CountObj is 0 for an empty slot, which is then not dilated and needs no radius.
                // A non-empty slot at index i needs hv_ExpandOffset to hold at least i+1 radii.
                if ((int)(new HTuple(hv_Number.TupleNotEqual(0))) != 0)
                {
                    ho_BondingRegionExpand1.Dispose();
                    // Uses radius i of the tuple. For example, radii [5, 8] dilate bond region 1
                    // with a circle of radius 8.
                    HOperatorSet.DilationCircle(ho_BondRegSingle, out ho_BondingRegionExpand1, hv_ExpandOffset.TupleSelect(
                        hv_i));
                }
                else
                {
                    ho_BondingRegionExpand1.Dispose();
                    HOperatorSet.GenEmptyRegion(out ho_BondingRegionExpand1);
                }
                // Writing index i replaces the empty placeholder at 0 on the first pass and fills
                // later indices in input order, giving one output entry per bond region.
                hvec_o_AroundBallRegs[hv_i] = new HObjectVector(ho_BondRegSingle.CopyObj(
                    1, -1));
            }
            ho_o_AvoidReg.Dispose();
            // The empty placeholder is released before the helper fills the out parameter from the
            // wire contours and radius entry 3.
            PRITAVEL_dilation_reject_contour(hvec_i_WireContours, out ho_o_AvoidReg, hv_ExpandOffset2);


            // Success is reported only after every bond region and the avoid region were produced
            // without a HALCON exception.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "frames edit successful";

            ho_AvoidRegionGCC.Dispose();
            ho_BondRegSingle.Dispose();
            ho_BondingRegionExpand1.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            // Only HalconException is caught. The temporaries are released and the exception is
            // rethrown to the caller.
            ho_AvoidRegionGCC.Dispose();
            ho_BondRegSingle.Dispose();
            ho_BondingRegionExpand1.Dispose();

            throw HDevExpDefaultException;
        }
    }


    /// <summary>
    /// Locates each of hv_i_ObjNum frame objects and fills output vectors indexed by frame number.
    /// A first pass pre-fills every slot with neutral values. A second pass either reports a frame
    /// as a type 32 failure over the whole search region, when its image index is -1, or locates it
    /// with HTV_Frame_Location. Error code 0 is set once all frames are processed, and HALCON
    /// exceptions are rethrown after the locals are disposed.
    /// </summary>
    public static void HTV_frames_locate(
    //输入图像
        HObject ho_i_Imgs,
    //检测区域
        HObject ho_i_SearchReg,
    //模板区
        HObjectVector hvec_i_FrameObjs,
    //输出区域：模板失败区域
        out HObjectVector hvec_o_FailRegs,
    //输入：检测到的模板数量
        HTuple hv_i_ObjNum,
    //输入：待检测区域参数集合:包含的参数标量
        HTupleVector hvec_i_FrameInspectParas,
    //输出DLL参数:定位参数，仿射变换矩阵，缺陷类型，缺陷度量值，缺陷图像索引，参考值
    //输出错误码、错误值
        out HTupleVector hvec_o_LocPara, out HTupleVector hvec_o_HomMatMod2Img,
        out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_DefectValue,
        out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_RefValue,
    out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {

        // Local iconic variables 

        HObject ho_EmptyReg, ho_FailReg;
        HObject ho_ImageSingle, ho_FrameTemplate;
        HObject ho_FrameVision = null;
        // 标量
        HTuple hv_i, hv_NeedLocate = new HTuple();
        HTuple hv_ImgIdxs = new HTuple(), hv_ModelType = new HTuple(), hv_ModelID = new HTuple();
        HTuple hv_DefectType = new HTuple(), hv_DefectImgIdx = new HTuple();
        //元组
        HTuple hv_LocPara = new HTuple(), hv_HomMatMod2Img = new HTuple();
        HTuple hv_MatchParas = new HTuple(), hv_Score = new HTuple(), hv_AngleStart = new HTuple();
        HTuple hv_AngleExt = new HTuple(), hv_MatchNum = new HTuple(), hv_DilationSize = new HTuple();
        HTuple hv_RefValues = new HTuple(), hv_LocErrCode = new HTuple(), hv_LocErrStr = new HTuple();
        // Per-frame defect and reference values are one-level vectors, so each can be nested under
        // [frame][0] in the three-level outputs.
        HTupleVector hvec_DefectValue=new HTupleVector(1);
        HTupleVector hvec_RefValue=new HTupleVector(1);

        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_EmptyReg);
        HOperatorSet.GenEmptyObj(out ho_FailReg);
        HOperatorSet.GenEmptyObj(out ho_FrameTemplate);
        HOperatorSet.GenEmptyObj(out ho_FrameVision);
        HOperatorSet.GenEmptyObj(out ho_ImageSingle);
        // Assigns the out parameter before the try; it is rebuilt inside.
        hvec_o_FailRegs = new HObjectVector(2);
        try
        {
            // Each output gets the nesting the caller indexes. Defect types and image indices are
            // [frame][0], the matrix and locate parameters are [frame], and defect and reference
            // values are [frame][0][k]. Each starts with a single empty entry at index 0.
            hvec_o_DefectTypes = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
            hvec_o_DefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
            hvec_o_HomMatMod2Img = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hvec_o_LocPara = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hvec_o_DefectValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
            hvec_o_RefValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));

            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.GenEmptyObj(out ExpTmpOutVar_0);
                ho_EmptyReg.Dispose();
                ho_EmptyReg = ExpTmpOutVar_0;
            }
            //先清空，再赋值
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // Fail regions use the same [frame][0] shape, with the region object as the
                // innermost entry.
                hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyReg)))));
            }


            // This pass sizes every output to hv_i_ObjNum entries with an empty fail region, empty
            // defect tuples and -2 sentinels. With hv_i_ObjNum 0 neither loop runs, the outputs
            // keep only their placeholder at index 0, and error code 0 is still returned.
            for (hv_i = 0; (int)hv_i <= (int)(hv_i_ObjNum - 1); hv_i = (int)hv_i + 1)
            {
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_FailRegs[hv_i] = dh.Take(
                        dh.Add(new HObjectVector(1)).
                        Insert(0, dh.Add(new HObjectVector(ho_EmptyReg))));
                }
                hvec_o_DefectTypes[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_DefectImgIdx[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                // Six -2 values sum to -12, the value HTV_Region_Surface_Inspect reports as an
                // invalid mapping matrix.
                hvec_o_HomMatMod2Img[hv_i] = new HTupleVector(new HTuple(-2).TupleConcat(-2)
                                         .TupleConcat(-2).TupleConcat(-2).TupleConcat(-2).TupleConcat(-2));
                // The locate-parameter sentinel holds three -2 values.
                hvec_o_LocPara[hv_i] = new HTupleVector(new HTuple(-2).TupleConcat(-2)
                                         .TupleConcat(-2));

            }
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            // hvec_i_FrameInspectParas[0][i] must hold image indices, model type and model IDs,
            // and [1][i][0] at least five match parameters, for every i below hv_i_ObjNum.
            for (hv_i = 0; (int)hv_i <= (int)(hv_i_ObjNum - 1); hv_i = (int)hv_i + 1)
            {
                //默认需要定位
                hv_NeedLocate = 1;

                // Entry [0][i] holds image indices at 0, model type at 1 and model IDs at 2.
                hv_ImgIdxs = hvec_i_FrameInspectParas[0][hv_i][0].T.Clone();//输入要检测的图像的id
                hv_ModelType = hvec_i_FrameInspectParas[0][hv_i][1].T.Clone();
                hv_ModelID = hvec_i_FrameInspectParas[0][hv_i][2].T.Clone();

                //图像ID为-1时不定位,检测区域整体作为失败区域输出
                if ((int)(new HTuple(hv_ImgIdxs.TupleEqual(-1))) != 0)
                {
                    // A skipped frame reports defect type 32, its index tuple as image index, and
                    // -1 as both defect and reference value.
                    hv_DefectType = 32;
                    hv_DefectImgIdx = hv_ImgIdxs.Clone();
                    hvec_DefectValue = (new HTupleVector(1)).Insert(0, new HTupleVector(new HTuple(
                        -1)));
                    hvec_RefValue = (new HTupleVector(1)).Insert(0, new HTupleVector(new HTuple(
                        -1)));
                    ho_FailReg.Dispose();
                    // The empty object concatenated with the search region leaves the fail region
                    // holding exactly the objects of the search region.
                    ho_FailReg = ho_EmptyReg.CopyObj(1, -1);
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_FailReg, ho_i_SearchReg, out ExpTmpOutVar_0);
                        ho_FailReg.Dispose();
                        ho_FailReg = ExpTmpOutVar_0;
                    }
                    // These are the same sentinels as the pre-fill, so a surface check fed this
                    // frame's matrix returns the invalid-matrix error.
                    hv_LocPara = new HTuple();
                    hv_LocPara[0] = -2;
                    hv_LocPara[1] = -2;
                    hv_LocPara[2] = -2;
                    hv_HomMatMod2Img = new HTuple();
                    hv_HomMatMod2Img[0] = -2;
                    hv_HomMatMod2Img[1] = -2;
                    hv_HomMatMod2Img[2] = -2;
                    hv_HomMatMod2Img[3] = -2;
                    hv_HomMatMod2Img[4] = -2;
                    hv_HomMatMod2Img[5] = -2;
                    // Clearing the flag skips the locate block, while the store step below runs
                    // for both paths.
                    hv_NeedLocate = 0;
                }
                if ((int)(new HTuple(hv_NeedLocate.TupleEqual(1))) != 0)
                {
                    ho_FrameTemplate.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Entry [i][0] is passed as the template and [i][1] as the following
                        // iconic input. Both are copied so the locals can be disposed on each
                        // pass.
                        ho_FrameTemplate = hvec_i_FrameObjs[hv_i][0].O.CopyObj(
                            1, -1);
                    }
                    ho_FrameVision.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_FrameVision = hvec_i_FrameObjs[hv_i][1].O.CopyObj(
                            1, -1);
                    }

                    //检测阈值参数
                    hv_MatchParas = hvec_i_FrameInspectParas[1][hv_i][0].T.Clone();
                    hv_Score = hv_MatchParas.TupleSelect(0);
                    hv_AngleStart = hv_MatchParas.TupleSelect(1);
                    hv_AngleExt = hv_MatchParas.TupleSelect(2);
                    hv_MatchNum = hv_MatchParas.TupleSelect(3);
                    hv_DilationSize = hv_MatchParas.TupleSelect(4);

                    //***DLL:输出的参考值元组
                    HOperatorSet.TupleGenConst(new HTuple(hv_ModelID.TupleLength()), hv_Score, out hv_RefValues);
                    hvec_RefValue = new HTupleVector(1).Insert(0, new HTupleVector(hv_RefValues));

                    ho_ImageSingle.Dispose();
                    // SelectObj uses HALCON's 1-based index, so the first image index must lie
                    // between 1 and the number of objects in ho_i_Imgs. Further indices in the
                    // tuple do not select images.
                    HOperatorSet.SelectObj(ho_i_Imgs, out ho_ImageSingle, hv_ImgIdxs.TupleSelect(
                        0));

                    ho_FailReg.Dispose();
                    // Produces the fail region, locate parameters, matrix, defect type, defect
                    // image index and defect values that are stored below for this frame.
                    HTV_Frame_Location(ho_ImageSingle, ho_i_SearchReg, ho_FrameTemplate, ho_FrameVision,
                        out ho_FailReg, hv_ModelType, hv_ModelID, hv_DilationSize, hv_Score, hv_AngleStart,
                        hv_AngleExt, hv_MatchNum, hv_ImgIdxs.TupleSelect(0), out hv_LocPara, out hv_HomMatMod2Img,
                        out hv_DefectType, out hv_DefectImgIdx, out hvec_DefectValue, out hv_LocErrCode,
                        out hv_LocErrStr);
                }
                //结果区域进行统计

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Results from either path overwrite the pre-filled slot i, with the fail
                    // region nested as [i][0].
                    hvec_o_FailRegs[hv_i] = dh.Take(dh.Add(new HObjectVector(1)).
                        Insert(0, dh.Add(new HObjectVector(ho_FailReg))));
                }
                //分类结果和结果图像的叠加
                hvec_o_DefectTypes[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(hv_DefectType));
                hvec_o_DefectImgIdx[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(hv_DefectImgIdx));
                // Defect and reference values end up at [i][0][k], matching the three-level layout
                // built at the start.
                hvec_o_DefectValue[hv_i] = new HTupleVector(2).Insert(0, hvec_DefectValue);
                hvec_o_RefValue[hv_i] = new HTupleVector(2).Insert(0, hvec_RefValue);
                hvec_o_HomMatMod2Img[hv_i] = new HTupleVector(hv_HomMatMod2Img).Clone();
                hvec_o_LocPara[hv_i] = new HTupleVector(hv_LocPara).Clone();

            }

            // Reached only after every frame was stored without a HALCON exception.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "frames locate successful";

            ho_EmptyReg.Dispose();
            ho_FailReg.Dispose();
            ho_FrameTemplate.Dispose();
            ho_FrameVision.Dispose();
            ho_ImageSingle.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            // Locals are released and the HALCON exception is rethrown, so the caller gets no
            // error code for this case.
            ho_EmptyReg.Dispose();
            ho_FailReg.Dispose();
            ho_FrameTemplate.Dispose();
            ho_FrameVision.Dispose();
            ho_ImageSingle.Dispose();

            throw HDevExpDefaultException;
        }
    }

    /// <summary>
    /// Runs HTV_Region_Surface_Inspect on one frame region and converts its status into the
    /// outputs. A negative status gives error code -1 with the check's text. A positive status
    /// gives defect type 30, the given image index, the union of the found regions as the fail
    /// region and its area as the defect value, with error code 1. Zero gives error code 0 with
    /// empty defect tuples.
    /// </summary>
    public static void HTV_Frame_Inspect(HObject ho_i_Image, HObject ho_i_InspectReg,
    //输入：待检测区域、不检区域、仿射矩阵
        HObject ho_i_RegjectReg, out HObject ho_o_FailRegs, HTuple hv_i_HomMatMod2Img,
        //输入：阈值分割图像参数
        HTupleVector hvec_i_RegSegParas, 
        //闭运算尺寸、最少长度（60）、最小宽度（6）、 最小面积、
        HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea, 
        //形状选择
        HTuple hv_i_SelOperation, //假定在Dll层次执行了分割模式比较,不传入ROI分割参数
        //DLL层次的图像索引，不在UI框中，但也应该出现在Dll的输出参数中
        HTuple hv_i_ImgIdx,
        //检测结果:DLL输出的缺陷类型、图像索引、度量值、状态码、状态值
        out HTuple hv_o_DefectType, out HTuple hv_o_DefectImgIdx, out HTuple hv_o_DefectValue,
        out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {

        // Local iconic variables 

        HObject ho_FailReg, ho_RegionFrame, ho_RegionFill;
        // 标量
        HTuple hv_Status, hv_StatusText2, hv_Area = new HTuple();
        HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
        HOperatorSet.GenEmptyObj(out ho_FailReg);
        HOperatorSet.GenEmptyObj(out ho_RegionFrame);
        HOperatorSet.GenEmptyObj(out ho_RegionFill);
        try
        {
            {
                HObject ExpTmpOutVar_0;
                HOperatorSet.GenEmptyObj(out ExpTmpOutVar_0);
                ho_FailReg.Dispose();
                ho_FailReg = ExpTmpOutVar_0;
            }

            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                ho_o_FailRegs.Dispose();
                // The fail output starts as an empty object, so a clean or failed check returns no
                // region.
                ho_o_FailRegs = ho_FailReg.CopyObj(1, -1);
            }

            hv_o_DefectType = new HTuple();
            hv_o_DefectImgIdx = new HTuple();
            // -2 remains the defect value for clean and error results; only a dirty result
            // replaces it with an area.
            hv_o_DefectValue = new HTuple(-2);
            //状态码、状态值
            hv_o_ErrCode = -2;
            //初始时,输入检测的状态码 -1：空；-2：无效；0 ~ 正常；1：脏污，2：超差
            hv_o_ErrStr = "initializing";

            ho_RegionFrame.Dispose();
            // RegionFrame receives the blobs found by the surface check, whose error code becomes
            // hv_Status: -1 for error, 0 for clear, 1 for dirty.
            HTV_Region_Surface_Inspect(ho_i_Image, ho_i_InspectReg, ho_i_RegjectReg,
                out ho_RegionFrame, hv_i_HomMatMod2Img, hvec_i_RegSegParas, hv_i_CloseSize,
                hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation,
                out hv_Status, out hv_StatusText2);
            //return into err code and err string

            if ((int)(new HTuple(hv_Status.TupleLess(0))) != 0)
            {
                // A negative status covers the sentinel matrix, an unknown segmentation mode and
                // failing threshold or blob steps.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Frame Region " + hv_StatusText2;
            }
            else if ((int)(new HTuple(hv_Status.TupleGreater(0))) != 0)
            {
                // Type 30 is appended to an empty tuple, so a dirty frame reports exactly one type
                // and one image index.
                hv_o_DefectType = hv_o_DefectType.TupleConcat(30);
                hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImgIdx);
                //合并缺陷区域
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    ho_RegionFill.Dispose();
                    // Union1 merges all blobs into one region, so the fail output has one object
                    // and the area is one value. For example, non-overlapping blobs of 40 and 25
                    // pixels give a defect value of 65.
                    HOperatorSet.Union1(ho_RegionFrame, out ho_RegionFill);
                }
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_RegionFill, out ExpTmpOutVar_0);
                    ho_o_FailRegs.Dispose();
                    ho_o_FailRegs = ExpTmpOutVar_0;
                }
                // Only the area is kept; the centre row and column are not used.
                HOperatorSet.AreaCenter(ho_RegionFill, out hv_Area, out hv_Row, out hv_Column);
                hv_o_DefectValue = hv_Area.Clone();

                hv_o_ErrCode = 1;
                hv_o_ErrStr = "Frame Region is dirty!";
            }
            else
            {
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Frame Region is clear!";
            }
            ho_FailReg.Dispose();
            ho_RegionFrame.Dispose();
            ho_RegionFill.Dispose();

            return;
        }
        catch (HalconException HDevExpDefaultException)
        {
            ho_FailReg.Dispose();
            ho_RegionFrame.Dispose();
            ho_RegionFill.Dispose();

            throw HDevExpDefaultException;
        }
    }
    /// <summary>
    /// Maps the inspect region into the image, removes the reject region, thresholds the image
    /// inside the remaining mask and extracts blobs. The region is dirty (code 1) when at least one
    /// blob remains and clear (code 0) when none does. Error code -1 covers the -12 sentinel
    /// matrix, an unknown segmentation mode and a failing threshold or blob step. Blobs are
    /// returned in ho_o_TargetRegs for the caller to merge.
    /// </summary>
    public static void HTV_Region_Surface_Inspect(HObject ho_i_Image,
        //输入：待检测区域、不检区域、仿射矩阵
        HObject ho_i_InspectReg, HObject ho_i_RejectReg, out HObject ho_o_TargetRegs,
        HTuple hv_i_HomMatMod2Img,
        //输入：阈值分割图像参数
        HTupleVector hvec_i_RegSegParas,
        //闭运算尺寸、最少长度（ExtractParas[2] = 60）、最小宽度（6）、 最小面积、
        HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea,
        //形状选择
        HTuple hv_i_SelOperation, //假定在Dll层次执行了分割模式比较,不传入ROI分割参数
        //检测结果:DLL输出的缺陷类型、图像索引、度量值、状态码、状态值
        out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {
        // Local iconic variables 

        HObject ho_TargetRegs1, ho_MaskReg;
        HObject ho_ImgReduced, ho_ThreshRegs = null, ho_RegionOR = null;
        // 标量
        HTuple hv_MatSum = new HTuple(), hv_Status = new HTuple(), hv_StatusText2 = new HTuple();
        //元组
        HTuple hv_TargetNum = new HTuple();
        HTuple hv_RegSegMode = new HTuple(), hv_InspSegThres1 = new HTuple();
        HTuple hv_InspSegThres2 = new HTuple(), hv_InspSegThres3 = new HTuple();
        HTuple hv_InspSegThres4 = new HTuple();
        // Initialize local and output iconic variables 
        HOperatorSet.GenEmptyObj(out ho_o_TargetRegs);
        HOperatorSet.GenEmptyObj(out ho_TargetRegs1);
        HOperatorSet.GenEmptyObj(out ho_MaskReg);
        HOperatorSet.GenEmptyObj(out ho_ImgReduced);
        HOperatorSet.GenEmptyObj(out ho_ThreshRegs);
        HOperatorSet.GenEmptyObj(out ho_RegionOR);
        {
            HObject ExpTmpOutVar_0;
            HOperatorSet.GenEmptyObj(out ExpTmpOutVar_0);
            ho_o_TargetRegs.Dispose();
            ho_o_TargetRegs = ExpTmpOutVar_0;
        }
        //状态码、状态值
        hv_o_ErrCode = -2;
        //初始时,输入检测的状态码 -1：空；-2：无效；0 ~ 正常；1：脏污，2：超差
        hv_o_ErrStr = "initializing";

        // A matrix of six -2 values, as written by HTV_frames_locate for skipped frames, sums to
        // -12 and returns here before any region is mapped.
        HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_MatSum);
        if ((int)(new HTuple(hv_MatSum.TupleEqual(-12))) != 0)
        {
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "mapping matrix is invalid!";

            ho_TargetRegs1.Dispose();
            ho_MaskReg.Dispose();
            ho_ImgReduced.Dispose();
            ho_ThreshRegs.Dispose();
            ho_RegionOR.Dispose();

            return;
        }
        ho_TargetRegs1.Dispose();
        // Maps the inspect region from model to image coordinates with the frame's matrix, using
        // nearest-neighbour interpolation.
        HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_TargetRegs1, hv_i_HomMatMod2Img,
            "nearest_neighbor");
        ho_MaskReg.Dispose();
        // The reject region is subtracted without transformation, so it must already be in image
        // coordinates.
        HOperatorSet.Difference(ho_TargetRegs1, ho_i_RejectReg, out ho_MaskReg);

        ho_ImgReduced.Dispose();
        // Thresholding sees only the mask, and the same mask is passed on to blob extraction.
        HOperatorSet.ReduceDomain(ho_i_Image, ho_MaskReg, out ho_ImgReduced);

        hv_RegSegMode = hvec_i_RegSegParas[0].T.Clone();

        // Mode 1 reads three parameters from entries 1 to 3, and mode 0 reads four from entries 1
        // to 4. Any other mode runs no threshold and leaves hv_Status as an empty tuple, which
        // fails the test below and is reported as a threshold failure.
        if ((int)(new HTuple(hv_RegSegMode.TupleEqual(1))) != 0)
        {
            hv_InspSegThres1 = hvec_i_RegSegParas[1].T.Clone();
            //输入的两个阈值;
            hv_InspSegThres2 = hvec_i_RegSegParas[2].T.Clone();
            hv_InspSegThres3 = hvec_i_RegSegParas[3].T.Clone();

            ho_ThreshRegs.Dispose();
            HTV_Global_Threshold(ho_ImgReduced, out ho_ThreshRegs, hv_InspSegThres1,
                hv_InspSegThres2, hv_InspSegThres3, out hv_Status, out hv_StatusText2);
        }
        else if ((int)(new HTuple(hv_RegSegMode.TupleEqual(0))) != 0)
        {
            hv_InspSegThres1 = hvec_i_RegSegParas[1].T.Clone();
            //输入的两个阈值;
            hv_InspSegThres2 = hvec_i_RegSegParas[2].T.Clone();
            hv_InspSegThres3 = hvec_i_RegSegParas[3].T.Clone();
            hv_InspSegThres4 = hvec_i_RegSegParas[4].T.Clone();

            ho_ThreshRegs.Dispose();
            HTV_Adaptive_Threshold(ho_ImgReduced, out ho_ThreshRegs, hv_InspSegThres1,
                hv_InspSegThres2, hv_InspSegThres3, hv_InspSegThres4,
                out hv_Status, out hv_StatusText2);
        }


        //区域分割的状态码

        if ((int)(new HTuple(hv_Status.TupleEqual(0))) != 0)
        {
            // The blob step gets an empty region as its third input.
            ho_RegionOR.Dispose();
            HOperatorSet.GenEmptyObj(out ho_RegionOR);
            ho_o_TargetRegs.Dispose();
            // Closing size, minimum length, width and area, and the selection operation filter the
            // threshold regions into the target blobs.
            HTV_BLOB_Extract(ho_ThreshRegs, ho_MaskReg, ho_RegionOR, out ho_o_TargetRegs,
                hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea,
                hv_i_SelOperation, out hv_Status, out hv_StatusText2);
            // The blob count decides between dirty and clear when the blob step succeeded.
            HOperatorSet.CountObj(ho_o_TargetRegs, out hv_TargetNum);
            if ((int)((new HTuple(hv_Status.TupleEqual(0))).TupleAnd(new HTuple(hv_TargetNum.TupleGreaterEqual(
                1)))) != 0)
            {
                // The found blobs stay in ho_o_TargetRegs for the caller; only the locals are
                // disposed.
                hv_o_ErrCode = 1;
                //假定出现BUG,或者缺陷区域,则认为该区域脏
                hv_o_ErrStr = "Surface is dirty";

                ho_TargetRegs1.Dispose();
                ho_MaskReg.Dispose();
                ho_ImgReduced.Dispose();
                ho_ThreshRegs.Dispose();
                ho_RegionOR.Dispose();

                return;
            }
            if ((int)((new HTuple(hv_Status.TupleEqual(0))).TupleAnd(new HTuple(hv_TargetNum.TupleEqual(
                0)))) != 0)
            {
                hv_o_ErrCode = 0;
                //并未出现缺陷,则认为该区域为干净区域
                hv_o_ErrStr = "Surface is clear";

                ho_TargetRegs1.Dispose();
                ho_MaskReg.Dispose();
                ho_ImgReduced.Dispose();
                ho_ThreshRegs.Dispose();
                ho_RegionOR.Dispose();

                return;
            }
            // A non-zero blob status lands here and then falls through to the final disposal.
            hv_o_ErrCode = -1;//报错
            hv_o_ErrStr = "Fail to Surface Blob_Extract--" + hv_StatusText2;

        }
        else
        {
            hv_o_ErrCode = -1;//报错
            // A threshold failure returns with an empty hv_o_TargetRegs, since the blob step never
            // ran.
            hv_o_ErrStr = "Fail to Surface threshold" + hv_StatusText2;

            ho_TargetRegs1.Dispose();
            ho_MaskReg.Dispose();
            ho_ImgReduced.Dispose();
            ho_ThreshRegs.Dispose();
            ho_RegionOR.Dispose();

            return;
        }

        // Reached only after a failed blob step.
        ho_TargetRegs1.Dispose();
        ho_MaskReg.Dispose();
        ho_ImgReduced.Dispose();
        ho_ThreshRegs.Dispose();
        ho_RegionOR.Dispose();

        return;
    }
}
}
