/*
 * Two static steps of an inspection recipe are defined here. HTV_ics_combine_result regroups
 * per-object IC results. Objects that share a name other than "None" are gathered into one output
 * slot, each at its rank within that name, and "None" objects keep the slot of their own index.
 * HTV_confirm_mapping_matrix builds a 2D homogeneous matrix for the target named by i_PosTo: the
 * identity, a frame found with taught NCC or shape models, or an IC position matched inside the
 * region of the frame it sits on. Both methods set ErrCode/ErrStr to -2 at the start and to 0 on
 * success, and on a HalconException they dispose their iconic temporaries and rethrow.
 */
using HalconDotNet;
using System.Linq;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Object i runs from 0 to i_icObjNum-1 and indexes every per-object input vector. The IC
        /// name of object i is element 3 of hvec_i_IcInspectParas[0][i][2]. Types, image indices
        /// and regions come out as [slot][rank] vectors. Values and references come out as
        /// four-level vectors whose first two levels are also [slot][rank].
        /// </summary>
        public static void HTV_ics_combine_result(HObjectVector hvec_i_ResultRegsIc, out HObjectVector hvec_o_ResultRegsIc, HTuple hv_i_icObjNum, HTupleVector hvec_i_IcInspectParas, HTupleVector hvec_i_DefectTypeIc, HTupleVector hvec_i_DefectImgIdxIc, HTupleVector hvec_i_DefectValueIc, HTupleVector hvec_i_RefValueIc, out HTupleVector hvec_o_DefectTypeIc, out HTupleVector hvec_o_DefectImgIdxIc, out HTupleVector hvec_o_DefectValueIc, out HTupleVector hvec_o_RefValueIc, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_ResultDefectRegion;
            // Holds a clone of the current object's region vector, replaced on each pass of the
            // routing loop and disposed both at the end and in the catch.
            HObjectVector hvec_TmpRegion = new HObjectVector(1);
            // Local control variables 

            HTuple hv_IcNames = null, hv_i = null;
            HTuple hv_IcInspectPara = new HTuple(), hv_IC = new HTuple();
            HTuple hv_newIcNames = null, hv_newIcNames_COPY_INP_TMP = null;
            HTuple hv_Index = null, hv_newIc = new HTuple();
            HTuple hv_IdxInIc = null, hv_indices2 = new HTuple();
            HTuple hv_index = new HTuple(), hv_newIcIdx = new HTuple();
            HTuple hv_idxInIc = new HTuple();
            HTupleVector hvec_oriDefectTypeIc = new HTupleVector(1), hvec_oriDefectImgIdxIc = new HTupleVector(1);
            HTupleVector hvec_oriDefectValueIc = new HTupleVector(3), hvec_oriRefIc = new HTupleVector(3);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ResultDefectRegion);
            hvec_o_ResultRegsIc = new HObjectVector(2);

            try
            {
                // Each output starts as a nested vector of the depth it is indexed with below. It
                // has a single empty tuple at its first leaf, so the caller receives a well-formed
                // vector even when no object is written.
                hvec_o_DefectTypeIc = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdxIc = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectValueIc = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                hvec_o_RefValueIc = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                ho_ResultDefectRegion.Dispose();
                HOperatorSet.GenEmptyObj(out ho_ResultDefectRegion);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The region output likewise starts with one empty region at [0][0]. dh.Take
                    // keeps that vector alive after the helper disposes the temporaries it
                    // tracked.
                    hvec_o_ResultRegsIc = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_ResultDefectRegion)))));
                }
                // On the normal path this -2 status is replaced by 0 at the end. A HalconException
                // leaves through the catch, not through these codes.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //******
                hv_IcNames = new HTuple();
                // The first pass collects one name per object in object order, so IcNames[i]
                // belongs to object i. With i_icObjNum of 0 the end value is -1, Continue fails at
                // once, and every later loop also runs zero times.
                HTuple end_val14 = hv_i_icObjNum - 1;
                HTuple step_val14 = 1;
                for (hv_i = 0; hv_i.Continue(end_val14, step_val14); hv_i = hv_i.TupleAdd(step_val14))
                {
                    // The name read from this parameter tuple decides the grouping. "None" marks
                    // an object that is not merged with any other.
                    hv_IcInspectPara = hvec_i_IcInspectParas[0][(int)hv_i][2].T.Clone();
                    hv_IC = hv_IcInspectPara[3];
                    hv_IcNames = hv_IcNames.TupleConcat(hv_IC);
                }
                // This builds the distinct names other than "None". Each pass takes the head of
                // the remaining copy, keeps it unless it is "None", and removes that value from
                // the copy. The loop breaks once the copy is empty, and |IcNames| passes are
                // enough because each pass removes at least one element. Example:
                // ["A","None","A","B"] yields "A" and "B" once each after three passes.
                hv_newIcNames = new HTuple();
                hv_newIcNames_COPY_INP_TMP = hv_IcNames.Clone();
                for (hv_Index = 0; (int)hv_Index <= (int)(new HTuple(hv_IcNames.TupleLength()) - 1); hv_Index = (int)hv_Index + 1)
                {
                    hv_newIc = hv_newIcNames_COPY_INP_TMP[0];
                    // "None" is consumed by the difference below without being kept, so it never
                    // becomes a group name.
                    if ((int)(new HTuple(hv_newIc.TupleNotEqual("None"))) != 0)
                    {
                        hv_newIcNames = hv_newIcNames.TupleConcat(hv_newIc);
                    }
                    HOperatorSet.TupleDifference(hv_newIcNames_COPY_INP_TMP, hv_newIc, out hv_newIcNames_COPY_INP_TMP);
                    if ((int)(new HTuple(hv_newIcNames_COPY_INP_TMP.TupleEqual(new HTuple()))) != 0)
                    {
                        break;
                    }
                }
                //每个IC在同名IC组中的序号
                hv_IdxInIc = new HTuple();
                for (hv_i = 0; (int)hv_i <= (int)(new HTuple(hv_newIcNames.TupleLength()) - 1); hv_i = (int)hv_i + 1)
                {
                    hv_IC = hv_newIcNames.TupleSelect(hv_i);
                    // The name comes from IcNames itself, so the find returns at least one index,
                    // and its -1 result for a missing value does not occur here.
                    HOperatorSet.TupleFind(hv_IcNames, hv_IC, out hv_indices2);
                    for (hv_index = 0; (int)hv_index <= (int)(new HTuple(hv_indices2.TupleLength()) - 1); hv_index = (int)hv_index + 1)
                    {
                        // The position inside indices2 is the rank, so the first object with a
                        // name gets 0, the second gets 1, and so on.
                        hv_IdxInIc[hv_indices2.TupleSelect(hv_index)] = hv_index;
                    }
                }
                // The second pass routes each object's inputs into the output vectors, using the
                // name and rank computed above.
                HTuple end_val41 = hv_i_icObjNum - 1;
                HTuple step_val41 = 1;
                for (hv_i = 0; hv_i.Continue(end_val41, step_val41); hv_i = hv_i.TupleAdd(step_val41))
                {
                    hv_IC = hv_IcNames.TupleSelect(hv_i);
                    hvec_oriDefectTypeIc = hvec_i_DefectTypeIc[(int)hv_i];
                    hvec_oriDefectImgIdxIc = hvec_i_DefectImgIdxIc[(int)hv_i];
                    hvec_oriDefectValueIc = hvec_i_DefectValueIc[(int)hv_i];
                    hvec_oriRefIc = hvec_i_RefValueIc[(int)hv_i];
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // The region vector of object i is cloned for each object. dh.Take keeps
                        // the clone alive beyond the helper's scope.
                        hvec_TmpRegion = dh.Take(hvec_i_ResultRegsIc[(int)hv_i].Clone());
                    }
                    // A "None" object is copied whole into output slot i, indexed by its own
                    // object number and not by a group position.
                    if ((int)(new HTuple(hv_IC.TupleEqual("None"))) != 0)
                    {
                        hvec_o_DefectTypeIc[(int)hv_i] = hvec_oriDefectTypeIc.Clone();
                        hvec_o_DefectImgIdxIc[(int)hv_i] = hvec_oriDefectImgIdxIc.Clone();
                        hvec_o_DefectValueIc[(int)hv_i] = hvec_oriDefectValueIc.Clone();
                        hvec_o_RefValueIc[(int)hv_i] = hvec_oriRefIc.Clone();
                        hvec_o_ResultRegsIc[(int)hv_i] = hvec_TmpRegion.Clone();
                    }
                    else
                    {
                        // The group slot g is the position of the name in newIcNames. Only the [0]
                        // sub-vector of the object's inputs is placed at [g][rank]. In the
                        // example, objects 0 and 2 fill [g_A][0] and [g_A][1], and object 3 fills
                        // [g_B][0].
                        HOperatorSet.TupleFind(hv_newIcNames, hv_IC, out hv_newIcIdx);
                        hv_idxInIc = hv_IdxInIc.TupleSelect(hv_i);
                        hvec_o_DefectTypeIc[(int)hv_newIcIdx][(int)hv_idxInIc] = hvec_oriDefectTypeIc[0];
                        hvec_o_DefectImgIdxIc[(int)hv_newIcIdx][(int)hv_idxInIc] = hvec_oriDefectImgIdxIc[0];
                        hvec_o_DefectValueIc[(int)hv_newIcIdx][(int)hv_idxInIc] = hvec_oriDefectValueIc[0];
                        hvec_o_RefValueIc[(int)hv_newIcIdx][(int)hv_idxInIc] = hvec_oriRefIc[0];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // The region element is handed over through dh.Take, so it outlives
                            // the helper that wraps this assignment.
                            hvec_o_ResultRegsIc[(int)hv_newIcIdx][(int)hv_idxInIc] = dh.Take(hvec_TmpRegion[0]);
                        }
                    }
                }
                // This status is reached only after every object has been routed.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "combine ic result suceess";
                ho_ResultDefectRegion.Dispose();
                hvec_TmpRegion.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_ResultDefectRegion.Dispose();
                hvec_TmpRegion.Dispose();
                throw HDevExpDefaultException;
            }
        }

        // Chapter: Matching / Shape-Based
        // Short Description: Confirm the calculation of mapping matrix from teaching data.
        public static void HTV_confirm_mapping_matrix(HObject ho_i_Imgs, HObject ho_i_SearchReg, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_PosTo, out HTuple hv_o_HomMat2D, out HTuple hv_o_frameLocPara, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HObject ho_MulAreaRegion = null, ho_MulFrameRegion = null;
            // The six iconic locals are created as empty objects before the try. Every return
            // path, and the catch, disposes all of them.
            HObject ho_Tmp_templat_Img = null, ho_PosMatchRegion = null;
            HObject ho_InspectReg = null, ho_ModifyDimerRegs = null;

            // Local control variables 

            HTuple hv_IsString = null, hv_IsFrame = null;
            HTuple hv_IsIdentity = null, hv_IsIC = null;
            // hv_TeachingPath starts as i_ModelPath + i_PosTo. In the IC branch it is rebuilt from
            // the OnWhat folder.
            HTuple hv_TeachingPath = null, hv_o_HomMat2D_tmp = new HTuple();
            HTuple hv_FilePath = new HTuple(), hv_FileExists = new HTuple();
            HTuple hv_Image_Index = new HTuple(), hv_Model_Type = new HTuple();
            HTuple hv_Files = new HTuple(), hv_PosModel = new HTuple();
            HTuple hv_ModelID = new HTuple(), hv_i = new HTuple();
            HTuple hv_TmpModelID = new HTuple(), hv_RecipeXMLPath = new HTuple();
            HTuple hv_MinMatchScore = new HTuple(), hv_AngleStart = new HTuple();
            HTuple hv_AngleExt = new HTuple(), hv_MatchNum = new HTuple();
            HTuple hv_DilationSize = new HTuple(), hv_HomVectorToPose = new HTuple();
            HTuple hv_LocErrCode = new HTuple(), hv_LocErrStr = new HTuple();
            HTuple hv_PosImage_Index = new HTuple(), hv_PosModel_Type = new HTuple();
            HTuple hv_PosModelID = new HTuple(), hv_On_What = new HTuple();
            HTuple hv_PosDilationSize = new HTuple(), hv_PosMinMatchScore = new HTuple();
            HTuple hv_PosAngleStart = new HTuple(), hv_PosAngleExt = new HTuple();
            HTuple hv_PosMatchNum = new HTuple(), hv_FrameHomMat2D = new HTuple();
            HTuple hv_DilationCode = new HTuple(), hv_DilationInfo = new HTuple();
            HTuple hv_PosLocPara = new HTuple(), hv_PosLocHomMat2D = new HTuple();
            HTuple hv_PosLocErrCode = new HTuple(), hv_PosLocErrStr = new HTuple();
            HTupleVector hvec_inspectPara = new HTupleVector(2);
            HTupleVector hvec_LocationFramePara = new HTupleVector(3);
            HTupleVector hvec_ParaVector = new HTupleVector(2);

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_MulAreaRegion);
            HOperatorSet.GenEmptyObj(out ho_MulFrameRegion);
            HOperatorSet.GenEmptyObj(out ho_Tmp_templat_Img);
            HOperatorSet.GenEmptyObj(out ho_PosMatchRegion);
            HOperatorSet.GenEmptyObj(out ho_InspectReg);
            HOperatorSet.GenEmptyObj(out ho_ModifyDimerRegs);
            try
            {
                //*
                //**这个函数用于来确定POS/IND/GRID之间的映射关系矩阵，输入参数是待匹配的图像，待匹配的区域，以及图像之间要匹配的位置信息；
                //Parameters: 
                //*    i_Imgs 待匹配的图像
                //*    i_SearchReg 待匹配的区域
                //*    i_ModelPath 模板教导数据路径，教导时候存储的路径，会存储有模板数据等信息
                //*    i_RecipePath 配方数据路径，配方文件夹内的存储的用于检测的数据信息
                //*    i_PosTo POS/IND/GRID 来确定要返回哪类的信息
                //*
                //*    o_HomMat2D 返回映射关系矩阵
                //*    o_ErrCode 返回异常信息
                //*    o_ErrStr 返回异常描述信息
                //*
                hv_o_ErrCode = -2;
                // Codes used by this method: -1 for a rejected argument, 1 for an unmatched
                // i_PosTo or a failed location, and 0 for success. -2 is only the starting value.
                hv_o_ErrStr = "initializing!";
                //初始化返回值
                hv_o_HomMat2D = new HTuple();
                // The matrix starts as six -2 entries and frameLocPara as three -2 entries.
                // Callers receive these sentinels on the -1 returns and when i_PosTo matches no
                // branch.
                hv_o_HomMat2D[0] = -2;
                hv_o_HomMat2D[1] = -2;
                hv_o_HomMat2D[2] = -2;
                hv_o_HomMat2D[3] = -2;
                hv_o_HomMat2D[4] = -2;
                hv_o_HomMat2D[5] = -2;
                hv_o_frameLocPara = new HTuple();
                hv_o_frameLocPara[0] = -2;
                hv_o_frameLocPara[1] = -2;
                hv_o_frameLocPara[2] = -2;
                //判断输入i_ModelPath参数必须是字符串且输入内容不能为空
                HOperatorSet.TupleIsString(hv_i_ModelPath, out hv_IsString);
                if ((int)(new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(new HTuple(hv_i_ModelPath.TupleLength()
                    ).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_ModelPath must be a string and the para |i_ModelPath| must greater than 0";
                    // Each early return disposes all six iconic locals first, because they were
                    // allocated before the try body began.
                    ho_MulAreaRegion.Dispose();
                    ho_MulFrameRegion.Dispose();
                    ho_Tmp_templat_Img.Dispose();
                    ho_PosMatchRegion.Dispose();
                    ho_InspectReg.Dispose();
                    ho_ModifyDimerRegs.Dispose();

                    return;
                }
                //判断输入i_PosTo参数必须是字符串且输入内容不能为空
                HOperatorSet.TupleIsString(hv_i_PosTo, out hv_IsString);
                // The same check is applied to i_PosTo, which names both the teaching folder and
                // the recipe folder used below.
                if ((int)(new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(new HTuple(hv_i_PosTo.TupleLength()
                    ).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_PosTo must be a string and the para |i_PosTo| must greater than 0";
                    ho_MulAreaRegion.Dispose();
                    ho_MulFrameRegion.Dispose();
                    ho_Tmp_templat_Img.Dispose();
                    ho_PosMatchRegion.Dispose();
                    ho_InspectReg.Dispose();
                    ho_ModifyDimerRegs.Dispose();

                    return;
                }
                // The patterns match anywhere in i_PosTo, so names such as "Frame1" or "IC2"
                // select their branch. The if-chain tests Identity first, then Frame, then IC, so
                // a name that matches more than one pattern takes the first.
                HOperatorSet.TupleRegexpTest(hv_i_PosTo, "Frame(.*)", out hv_IsFrame);
                HOperatorSet.TupleRegexpTest(hv_i_PosTo, "Identity", out hv_IsIdentity);
                HOperatorSet.TupleRegexpTest(hv_i_PosTo, "IC(.*)", out hv_IsIC);
                //**************
                hv_TeachingPath = hv_i_ModelPath + hv_i_PosTo + "/";
                // In the Identity case no file is read: the output is the unit matrix and
                // frameLocPara is (0,0,0).
                if ((int)(hv_IsIdentity) != 0)
                {
                    //返回单位阵
                    HOperatorSet.HomMat2dIdentity(out hv_o_HomMat2D_tmp);
                    hv_o_HomMat2D = hv_o_HomMat2D_tmp.Clone();
                    hv_o_frameLocPara = new HTuple();
                    hv_o_frameLocPara[0] = 0;
                    hv_o_frameLocPara[1] = 0;
                    hv_o_frameLocPara[2] = 0;
                }
                else if ((int)(hv_IsFrame) != 0)
                {
                    // The match and frame regions are optional. A missing file becomes an empty
                    // region, so the location call still receives an object.
                    hv_FilePath = hv_TeachingPath + "Match_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_FileExists);
                    if ((int)(hv_FileExists) != 0)
                    {
                        ho_MulAreaRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_MulAreaRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_MulAreaRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_MulAreaRegion);
                    }
                    hv_FilePath = hv_TeachingPath + "FrameRegion.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_FileExists);
                    if ((int)(hv_FileExists) != 0)
                    {
                        ho_MulFrameRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_MulFrameRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_MulFrameRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_MulFrameRegion);
                    }
                    //获取目标图像区域索引
                    hv_FilePath = hv_TeachingPath + "Image_Index.tup";
                    // Image_Index.tup and Model_Type.tup have no existence check. If either file
                    // is missing, ReadTuple raises a HalconException, which the catch rethrows.
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_Image_Index);
                    //获取模板类型
                    hv_FilePath = hv_TeachingPath + "Model_Type.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_Model_Type);
                    //获取文件夹内的所有的文件，提取其中的所有的量测点模板
                    HOperatorSet.ListFiles(hv_TeachingPath, "files", out hv_Files);
                    HOperatorSet.TupleRegexpSelect(hv_Files, "PosModel.*", out hv_PosModel);
                    hv_ModelID = new HTuple();
                    for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_PosModel.TupleLength())) - 1); hv_i = (int)hv_i + 1)
                    {
                        hv_FilePath = hv_PosModel.TupleSelect(hv_i);
                        if ((int)(new HTuple(hv_Model_Type.TupleEqual("ncc"))) != 0)
                        {
                            HOperatorSet.ReadNccModel(hv_FilePath, out hv_TmpModelID);
                            hv_ModelID = hv_ModelID.TupleConcat(hv_TmpModelID);
                        }
                        else if ((int)(new HTuple(hv_Model_Type.TupleEqual("shape"))) != 0)
                        {
                            HOperatorSet.ReadShapeModel(hv_FilePath, out hv_TmpModelID);
                            hv_ModelID = hv_ModelID.TupleConcat(hv_TmpModelID);
                        }
                    }//endfor的多模板读取
                    // Locate parameters come from the recipe folder under the same i_PosTo name,
                    // not from the teaching folder. Only the first FrameLocateParameter entry is
                    // used.
                    hv_RecipeXMLPath = hv_i_RecipePath + hv_i_PosTo + "/FrameRecipe.xml";
                    fread_xml_to_vector(hv_RecipeXMLPath, out hvec_inspectPara);
                    get_subvector_param(hvec_inspectPara, "FrameLocateParameter", "/FrameLocateParameter", out hvec_LocationFramePara);
                    hvec_ParaVector = hvec_LocationFramePara[0];
                    get_vector_param_value(hvec_ParaVector, "MinMatchScore", out hv_MinMatchScore);
                    get_vector_param_value(hvec_ParaVector, "AngleStart", out hv_AngleStart);
                    get_vector_param_value(hvec_ParaVector, "AngleExt", out hv_AngleExt);
                    get_vector_param_value(hvec_ParaVector, "MatchNum", out hv_MatchNum);
                    get_vector_param_value(hvec_ParaVector, "DilationSize", out hv_DilationSize);
                    //获取转换的当前对应的单张图像
                    ho_Tmp_templat_Img.Dispose();
                    // Image_Index[0] picks the taught image out of i_Imgs. SelectObj counts
                    // objects from 1.
                    HOperatorSet.SelectObj(ho_i_Imgs, out ho_Tmp_templat_Img, hv_Image_Index.TupleSelect(0));
                    //计算出待检测图像在教导图像上的投影关系
                    HTV_multi_match_region_location_frame(ho_Tmp_templat_Img, ho_i_SearchReg, ho_MulAreaRegion, ho_MulFrameRegion, 
                        hv_Model_Type, hv_ModelID, hv_DilationSize, hv_MinMatchScore, hv_AngleStart, hv_AngleExt, hv_MatchNum, out hv_o_frameLocPara, out hv_o_HomMat2D, out hv_HomVectorToPose, out hv_LocErrCode, 
                        out hv_LocErrStr);
                    if ((int)(new HTuple(hv_LocErrCode.TupleNotEqual(0))) != 0)
                    {
                        // PRITAVEL_clear_model receives the handles and the type on both the
                        // failure and the success path, so the models read above are handed back
                        // before leaving this branch.
                        PRITAVEL_clear_model(hv_ModelID, hv_Model_Type);
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "Pos location is fail!";
                        ho_MulAreaRegion.Dispose();
                        ho_MulFrameRegion.Dispose();
                        ho_Tmp_templat_Img.Dispose();
                        ho_PosMatchRegion.Dispose();
                        ho_InspectReg.Dispose();
                        ho_ModifyDimerRegs.Dispose();

                        return;
                    }
                    PRITAVEL_clear_model(hv_ModelID, hv_Model_Type);
                }
                else if ((int)(hv_IsIC) != 0)
                {
                    // In the IC branch Match_Region.reg is read without an existence check, unlike
                    // the frame files. It is later mapped by the frame's matrix, so it is stored
                    // in taught coordinates.
                    hv_FilePath = hv_TeachingPath + "Match_Region.reg";
                    ho_PosMatchRegion.Dispose();
                    HOperatorSet.ReadRegion(out ho_PosMatchRegion, hv_FilePath);
                    //获取教导数据时使用的图像的序号
                    hv_FilePath = hv_TeachingPath + "Image_Index.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_PosImage_Index);
                    //获取模板类型
                    hv_FilePath = hv_TeachingPath + "Model_Type.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_PosModel_Type);
                    // The IC uses a single PosModel.dat. If its type is neither "ncc" nor "shape",
                    // PosModelID stays the empty tuple it was declared with.
                    hv_FilePath = hv_TeachingPath + "PosModel.dat";
                    if ((int)(new HTuple(hv_PosModel_Type.TupleEqual("ncc"))) != 0)
                    {
                        //NCC模板的读取
                        HOperatorSet.ReadNccModel(hv_FilePath, out hv_PosModelID);
                    }
                    else if ((int)(new HTuple(hv_PosModel_Type.TupleEqual("shape"))) != 0)
                    {
                        //Shape模板的读取
                        HOperatorSet.ReadShapeModel(hv_FilePath, out hv_PosModelID);
                    }
                    // OnWhat.tup names the folder of the frame that carries this IC. The frame's
                    // teaching data and recipe are then read from i_ModelPath + OnWhat and
                    // i_RecipePath + OnWhat.
                    hv_FilePath = hv_TeachingPath + "OnWhat.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_On_What);
                    //检测用到的配方xml
                    hv_RecipeXMLPath = hv_i_RecipePath + hv_i_PosTo + "/IcRecipe.xml";
                    fread_xml_to_vector(hv_RecipeXMLPath, out hvec_inspectPara);
                    get_subvector_param(hvec_inspectPara, "GoldenModelInspectParameter", "/GoldenModelInspectParameter", out hvec_LocationFramePara);
                    //参数获取
                    hvec_ParaVector = hvec_LocationFramePara[0];
                    get_vector_param_value(hvec_ParaVector, "DilationSize", out hv_PosDilationSize);
                    //匹配得分
                    get_vector_param_value(hvec_ParaVector, "MinMatchScore", out hv_PosMinMatchScore);
                    //旋转角度基点
                    get_vector_param_value(hvec_ParaVector, "AngleStart", out hv_PosAngleStart);
                    //旋转角度范围
                    get_vector_param_value(hvec_ParaVector, "AngleExt", out hv_PosAngleExt);
                    //匹配数量
                    get_vector_param_value(hvec_ParaVector, "MatchNum", out hv_PosMatchNum);
                    //针对OnWhat来获取这个文件夹的教导的数据
                    hv_TeachingPath = hv_i_ModelPath + hv_On_What + "/";
                    hv_FilePath = hv_TeachingPath + "Match_Region.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_FileExists);
                    if ((int)(hv_FileExists) != 0)
                    {
                        ho_MulAreaRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_MulAreaRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_MulAreaRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_MulAreaRegion);
                    }
                    //
                    hv_FilePath = hv_TeachingPath + "FrameRegion.reg";
                    HOperatorSet.FileExists(hv_FilePath, out hv_FileExists);
                    if ((int)(hv_FileExists) != 0)
                    {
                        ho_MulFrameRegion.Dispose();
                        HOperatorSet.ReadRegion(out ho_MulFrameRegion, hv_FilePath);
                    }
                    else
                    {
                        ho_MulFrameRegion.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_MulFrameRegion);
                    }
                    //
                    //获取目标图像区域索引
                    hv_FilePath = hv_TeachingPath + "Image_Index.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_Image_Index);
                    //获取模板类型
                    hv_FilePath = hv_TeachingPath + "Model_Type.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_Model_Type);
                    //
                    //读取匹配区域的所有的子模板文件，根据上面的文件类型来读取Model到hv_ModelID中
                    HOperatorSet.ListFiles(hv_TeachingPath, "files", out hv_Files);
                    HOperatorSet.TupleRegexpSelect(hv_Files, "PosModel.*", out hv_PosModel);
                    hv_ModelID = new HTuple();
                    for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_PosModel.TupleLength())) - 1); hv_i = (int)hv_i + 1)
                    {
                        hv_FilePath = hv_PosModel.TupleSelect(hv_i);
                        if ((int)(new HTuple(hv_Model_Type.TupleEqual("ncc"))) != 0)
                        {
                            //NCC模板的读取
                            HOperatorSet.ReadNccModel(hv_FilePath, out hv_TmpModelID);
                            hv_ModelID = hv_ModelID.TupleConcat(hv_TmpModelID);
                        }
                        else if ((int)(new HTuple(hv_Model_Type.TupleEqual("shape"))) != 0)
                        {
                            //Shape模板的读取
                            HOperatorSet.ReadShapeModel(hv_FilePath, out hv_TmpModelID);
                            hv_ModelID = hv_ModelID.TupleConcat(hv_TmpModelID);
                        }
                    }
                    // The frame recipe is read from the OnWhat folder, so the frame is located
                    // with its own locate parameters, not the IC's.
                    hv_RecipeXMLPath = hv_i_RecipePath + hv_On_What + "/FrameRecipe.xml";
                    fread_xml_to_vector(hv_RecipeXMLPath, out hvec_inspectPara);
                    get_subvector_param(hvec_inspectPara, "FrameLocateParameter", "/FrameLocateParameter", out hvec_LocationFramePara);
                    hvec_ParaVector = hvec_LocationFramePara[0];
                    get_vector_param_value(hvec_ParaVector, "MinMatchScore", out hv_MinMatchScore);
                    get_vector_param_value(hvec_ParaVector, "AngleStart", out hv_AngleStart);
                    get_vector_param_value(hvec_ParaVector, "AngleExt", out hv_AngleExt);
                    get_vector_param_value(hvec_ParaVector, "MatchNum", out hv_MatchNum);
                    get_vector_param_value(hvec_ParaVector, "DilationSize", out hv_DilationSize);
                    //获取转换的当前对应的单张图像
                    ho_Tmp_templat_Img.Dispose();
                    HOperatorSet.SelectObj(ho_i_Imgs, out ho_Tmp_templat_Img, hv_Image_Index.TupleSelect(0));
                    // Here the frame matrix goes into FrameHomMat2D rather than the output,
                    // because the output matrix comes from the IC match. frameLocPara still
                    // receives the frame result.
                    HTV_multi_match_region_location_frame(ho_Tmp_templat_Img, ho_i_SearchReg, ho_MulAreaRegion, ho_MulFrameRegion, 
                        hv_Model_Type, hv_ModelID, hv_DilationSize, hv_MinMatchScore, hv_AngleStart, hv_AngleExt, hv_MatchNum, out hv_o_frameLocPara, out hv_FrameHomMat2D, out hv_HomVectorToPose, out hv_LocErrCode, 
                        out hv_LocErrStr);
                    if ((int)(new HTuple(hv_LocErrCode.TupleEqual(0))) != 0)
                    {
                        //****************
                        ho_InspectReg.Dispose();
                        // The taught IC region is carried into the current image by the frame's
                        // matrix. It is then dilated by PosDilationSize before matching. The
                        // dilation code and info are not checked.
                        HOperatorSet.AffineTransRegion(ho_PosMatchRegion, out ho_InspectReg, hv_FrameHomMat2D, "nearest_neighbor");
                        //****************
                        //用膨胀处理后的区域作为匹配区域
                        ho_ModifyDimerRegs.Dispose();
                        HTV_region_dilation(ho_InspectReg, out ho_ModifyDimerRegs, hv_PosDilationSize, out hv_DilationCode, 
                            out hv_DilationInfo);
                        //量测点匹配
                        ho_Tmp_templat_Img.Dispose();
                        // The IC has its own image index, separate from the frame's, so its match
                        // may run on a different image of i_Imgs.
                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_Tmp_templat_Img, hv_PosImage_Index.TupleSelect(0));
                        HTV_Loc_Match(ho_Tmp_templat_Img, ho_ModifyDimerRegs, hv_PosModel_Type, hv_PosModelID, hv_PosMinMatchScore, 
                            hv_PosAngleStart, hv_PosAngleExt, hv_PosMatchNum, out hv_PosLocPara, out hv_PosLocHomMat2D, out hv_PosLocErrCode, 
                            out hv_PosLocErrStr);
                        if ((int)(new HTuple(hv_PosLocErrCode.TupleEqual(0))) != 0)
                        {
                            // PosLocPara is passed as row, column and angle. VectorAngleToRigid
                            // from (0,0,0) to these values rotates by that angle about the origin
                            // and then shifts to (row, column), so the point (0,0) maps to the
                            // located position. For example, (100, 200, 0) gives a pure shift of
                            // 100 rows and 200 columns.
                            HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_PosLocPara.TupleSelect(0), hv_PosLocPara.TupleSelect(
                                1), hv_PosLocPara.TupleSelect(2), out hv_o_HomMat2D);
                        }
                        else
                        {
                            // When the IC match fails, both the frame models and the IC model are
                            // passed to PRITAVEL_clear_model before returning code 1.
                            PRITAVEL_clear_model(hv_ModelID, hv_Model_Type);
                            PRITAVEL_clear_model(hv_PosModelID, hv_PosModel_Type);
                            hv_o_ErrCode = 1;
                            hv_o_ErrStr = "Pos location is fail!";
                            ho_MulAreaRegion.Dispose();
                            ho_MulFrameRegion.Dispose();
                            ho_Tmp_templat_Img.Dispose();
                            ho_PosMatchRegion.Dispose();
                            ho_InspectReg.Dispose();
                            ho_ModifyDimerRegs.Dispose();

                            return;
                        }
                    }
                    else
                    {
                        // When the frame location fails, the IC match is skipped. The same cleanup
                        // and code 1 follow as for a failed IC match.
                        PRITAVEL_clear_model(hv_ModelID, hv_Model_Type);
                        PRITAVEL_clear_model(hv_PosModelID, hv_PosModel_Type);
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "Pos location is fail!";
                        ho_MulAreaRegion.Dispose();
                        ho_MulFrameRegion.Dispose();
                        ho_Tmp_templat_Img.Dispose();
                        ho_PosMatchRegion.Dispose();
                        ho_InspectReg.Dispose();
                        ho_ModifyDimerRegs.Dispose();

                        return;
                    }
                    //
                    PRITAVEL_clear_model(hv_ModelID, hv_Model_Type);
                    PRITAVEL_clear_model(hv_PosModelID, hv_PosModel_Type);
                }
                else
                {
                    // An i_PosTo that matches none of the three patterns returns code 1, with both
                    // outputs still at their -2 sentinels.
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "i_PosTo is not illegal!";
                    ho_MulAreaRegion.Dispose();
                    ho_MulFrameRegion.Dispose();
                    ho_Tmp_templat_Img.Dispose();
                    ho_PosMatchRegion.Dispose();
                    ho_InspectReg.Dispose();
                    ho_ModifyDimerRegs.Dispose();

                    return;
                }
                // Only the three handled branches reach this status. Each failure inside them has
                // already returned.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "get mapping matrix successful!";
                ho_MulAreaRegion.Dispose(); ho_MulFrameRegion.Dispose(); ho_Tmp_templat_Img.Dispose();
                ho_PosMatchRegion.Dispose(); ho_InspectReg.Dispose(); ho_ModifyDimerRegs.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HalconException the iconic locals are disposed and the exception is
                // rethrown, so the out codes are not set by this path.
                ho_MulAreaRegion.Dispose(); ho_MulFrameRegion.Dispose(); ho_Tmp_templat_Img.Dispose();
                ho_PosMatchRegion.Dispose(); ho_InspectReg.Dispose(); ho_ModifyDimerRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
