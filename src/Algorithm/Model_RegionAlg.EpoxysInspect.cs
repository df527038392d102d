/*
 * Runs an epoxy (dispensing) inspection over a number of dispensing objects and collects, per
 * object, the epoxy regions, failing regions, defect types, image indices, defect values and
 * reference areas. Every output is first filled with empty placeholders, one per object. Then each
 * object's search region and background region are taken from its object vector, and its image
 * index is read from the parameters. An index of -1 skips inspection and reports every
 * search-region piece as failing. Any other index gets an alignment matrix from
 * HTV_Gen_HomMat_onWhat, gathers thresholds, reference points and areas from the object's
 * parameter list, and hands them to HTV_Epoxy_Inspect_Threshold; a negative alignment error ends
 * the run with that code.
 */
using System.Linq;

using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// HTV_epoxys_inspect：点胶检测
        /// </summary>
        /// <param name="ho_i_Imgs">点胶侦图像(vector插槽索引[0]|局膜插槽索引[1])</param>
        /// <param name="hvec_i_EpoxyObjs">各点胶对象</param>
        /// <param name="hvec_o_Epoxys">各点胶产品区域</param>
        /// <param name="hvec_o_FailRegs">缺陷区域</param>
        /// <param name="hv_i_ObjNum">点胶对象数量</param>
        /// <param name="hvec_i_ObjOnWhatName">点胶对象定位基准名</param>
        /// <param name="hvec_i_RefHomMatMod2Img">全局坐标仿射矩阵</param>
        /// <param name="hvec_i_EpoxyInspectParas">点胶对象检测参数组[[Select,Select]|[[对象匹配图像组],[Threshold(Epoxy,bk)]|[[Extra,Thr_Min,Thr_Max,Enable_flag,IsCopper]]]]</param>
        /// <param name="hvec_o_DefectTypes">检测结果类型</param>
        /// <param name="hvec_o_DefectValue">检测值描述</param>
        /// <param name="hvec_o_DefectImgIdx">缺陷成像单元索引</param>
        /// <param name="hvec_o_RefValue">检测描述参考描述值</param>
        /// <param name="hv_o_ErrCode">错误码</param>
        /// <param name="hv_o_ErrStr">错误描述</param>
        public static void HTV_epoxys_inspect(HObject ho_i_Imgs,             //点胶侦图像(vector插槽索引[0]|局膜插槽索引[1])
            HObjectVector hvec_i_EpoxyObjs, out HObjectVector hvec_o_Epoxys,//各点胶产品区域
            out HObjectVector hvec_o_FailRegs, HTuple hv_i_ObjNum,          //缺陷区域
            HTupleVector hvec_i_ObjOnWhatName,                      //点胶对象定位基准名
            HTupleVector hvec_i_RefHomMatMod2Img,                   //全局坐标仿射矩阵
            HTupleVector hvec_i_EpoxyInspectParas,                  //点胶对象检测参数组[[Select,Select]|[[对象匹配图像组],[Threshold(Epoxy,bk)]|[[Extra,Thr_Min,Thr_Max,Enable_flag,IsCopper]]]]
            out HTupleVector hvec_o_DefectTypes,                    //检测结果类型
            out HTupleVector hvec_o_DefectValue,                    //检测值描述
            out HTupleVector hvec_o_DefectImgIdx,                   //缺陷成像单元索引
            out HTupleVector hvec_o_RefValue,                       //检测描述参考描述值
            out HTuple hv_o_ErrCode,                                //错误码
            out HTuple hv_o_ErrStr)                                 //错误描述
        {

            // Working objects start as empty objects so each can be disposed before every reuse
            // and on every exit path, including the catch block.
            HObject ho_EmptyObj = null;
            HObject ho_Search_Region = null, ho_Bking_Region = null;
            HObject ho_Epoxys_i = null, ho_SelectedObj = null, ho_SelectedImg = null;
            HObjectVector hvec_Region = new HObjectVector(1);
            HObjectVector hvec_inspect_region_i = new HObjectVector(1);
            HTuple hv_i = null, hv_ImgIdx = new HTuple(), hv_NumObj_Region = new HTuple();
            HTuple hv_j = new HTuple(), hv_OnWhatName = new HTuple();
            HTuple hv_RefObjNames = new HTuple(), hv_refHomMatMod2Img = new HTuple();
            HTuple hv_Err = new HTuple(), hv_Err_str = new HTuple();
            HTuple hv_BatchRefPoint_x = new HTuple(), hv_BatchRefPoint_y = new HTuple();
            HTuple hv_BatchArea_pix = new HTuple(), hv_BatchArea_mm = new HTuple();
            HTuple hv_Temp_i = new HTuple(), hv_Thr = new HTuple();
            HTuple hv_RefPoint_x_i = new HTuple(), hv_RefPoint_y_i = new HTuple();
            HTuple hv_Area_i = new HTuple(), hv_Area_mm_i = new HTuple();
            HTuple hv_ErrCode_i = new HTuple(), hv_ErrStr_i = new HTuple();
            // The integer given to each vector constructor is its nesting depth, so a depth-3
            // vector such as hvec_DefectValue_i is indexed as region, then value item, then value.
            HTupleVector hvec_ThrValues = new HTupleVector(3), hvec_DefectTypes = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx = new HTupleVector(1), hvec_DefectValue_i = new HTupleVector(3);
            HTupleVector hvec_onWhat = new HTupleVector(1), hvec_imgParas_j = new HTupleVector(2);
            HTupleVector hvec_Thran_j = new HTupleVector(1), hvec_RefValue_i = new HTupleVector(3);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_Search_Region);
            HOperatorSet.GenEmptyObj(out ho_Bking_Region);
            HOperatorSet.GenEmptyObj(out ho_Epoxys_i);
            HOperatorSet.GenEmptyObj(out ho_SelectedObj);
            HOperatorSet.GenEmptyObj(out ho_SelectedImg);
            // The outputs are assigned before the try block. Unlike the outputs seeded below,
            // hvec_o_DefectValue gets no slot 0 here, so with an object count of 0 it stays an
            // empty depth-4 vector.
            hvec_o_Epoxys = new HObjectVector(1);
            hvec_o_FailRegs = new HObjectVector(2);
            hvec_o_DefectValue = new HTupleVector(4);
            try
            {

                // Each of these outputs gets one empty entry at index 0, so even an object count
                // of 0 hands the caller a vector of the right depth with one empty slot.
                hvec_o_DefectTypes = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_RefValue = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));
                //初始化参数
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // HDevDisposeHelper disposes everything registered with Add when the using
                    // block ends, and Take withdraws the result from that list so it survives.
                    // Failing regions are depth 2: one list of regions per object.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2))
                                                                        .Insert(0, 
                                                                        dh.Add(new HObjectVector(1))
                                                                        .Insert(0, dh.Add(new HObjectVector(ho_EmptyObj)))));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_Epoxys = dh.Take(dh.Add(new HObjectVector(1))
                                                                        .Insert(0,
                                                                        dh.Add(new HObjectVector(ho_EmptyObj))));
                }
                // Continue keeps looping while hv_i <= hv_i_ObjNum-1, so a count of 0 or less runs
                // no pass. Filling slots 0 to ObjNum-1 here means an early return later leaves
                // uninspected objects with empty results instead of missing slots.
                for (hv_i = 0; hv_i.Continue(hv_i_ObjNum-1, 1); hv_i = hv_i.TupleAdd(1))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_o_FailRegs[(int)hv_i] = dh.Take(dh.Add(new HObjectVector(1))
                                                                        .Insert(0,
                                                                        dh.Add(new HObjectVector(ho_EmptyObj))));
                    }
                    // CopyObj(1,-1) copies every object of ho_EmptyObj into a new handle, so the
                    // slot does not share the handle that is disposed at the end.
                    hvec_o_Epoxys[(int)hv_i] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                    hvec_o_DefectTypes[(int)hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectImgIdx[(int)hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectValue[(int)hv_i] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                    hvec_o_RefValue[(int)hv_i] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }
                //errCode初始为-2
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                // Built once as an empty depth-3 structure and passed unchanged to every
                // HTV_Epoxy_Inspect_Threshold call.
                hvec_ThrValues = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                HTuple end_val57 = hv_i_ObjNum - 1;
                HTuple step_val57 = 1;
                for (hv_i = 0; hv_i.Continue(end_val57, step_val57); hv_i = hv_i.TupleAdd(step_val57))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Each object vector holds the search region at slot 0 and the background
                        // region at slot 1.
                        hvec_Region = hvec_i_EpoxyObjs.At((int)hv_i).Clone();
                    }
                    ho_Search_Region.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // The search region can hold several regions; both branches count them and
                        // report each one separately.
                        ho_Search_Region = hvec_Region[0].O.CopyObj(1, -1);
                    }
                    ho_Bking_Region.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_Bking_Region = hvec_Region[1].O.CopyObj(1, -1);
                    }
                    // Entry paras[0][0][i] is the object's header: item 0 is the image index and
                    // item 1 is the name of the object it is positioned on.
                    hv_ImgIdx = hvec_i_EpoxyInspectParas[0][0][(int)hv_i][0].T.Clone();
                    // Reference values are rebuilt for each object; a -1 object reports none.
                    hvec_RefValue_i = new HTupleVector(3);
                    //未指定图像(量测中Source指定analysis)
                    if ((int)(new HTuple(hv_ImgIdx.TupleEqual(-1))) != 0)
                    {
                        // When no image is given, no thresholding runs and the epoxy region stays
                        // empty. Each search-region piece is reported with type 32, image index -1
                        // and the value pair [[-1],[-1]], and the piece itself becomes its failing
                        // region.
                        HOperatorSet.CountObj(ho_Search_Region, out hv_NumObj_Region);
                        ho_Epoxys_i.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_Epoxys_i);
                        hvec_DefectTypes = new HTupleVector(1);
                        hvec_DefectImgIdx = new HTupleVector(1);
                        hvec_DefectValue_i = new HTupleVector(3);
                        hvec_inspect_region_i.Dispose();
                        hvec_inspect_region_i = new HObjectVector(1);
                        for (hv_j = 0; hv_j.Continue(hv_NumObj_Region-1, 1); hv_j = hv_j.TupleAdd(1))
                        {
                            hvec_DefectTypes[(int)hv_j] = new HTupleVector(new HTuple(32));
                            hvec_DefectImgIdx[(int)hv_j] = new HTupleVector(hv_ImgIdx).Clone();
                            hvec_DefectValue_i[(int)hv_j] = (new HTupleVector(2)).Insert(0, (new HTupleVector(1)).Insert(0, (new HTupleVector(new HTuple(-1))))).Insert(1, (new HTupleVector(1)).Insert(0, (new HTupleVector(new HTuple(-1)))));
                            ho_SelectedObj.Dispose();
                            // SelectObj counts from 1, hence hv_j+1. The selection is copied so
                            // that disposing ho_SelectedObj on the next pass leaves the stored
                            // slot intact.
                            HOperatorSet.SelectObj(ho_Search_Region, out ho_SelectedObj, hv_j+1);
                            hvec_inspect_region_i[(int)hv_j] = new HObjectVector(ho_SelectedObj.CopyObj(1, -1));
                        }
                    }
                    else
                    {
                        //获取基准名称
                        hv_OnWhatName = hvec_i_EpoxyInspectParas[0][0][(int)hv_i][1].T.Clone();
                        hvec_onWhat = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                        // All reference-object names are flattened into one tuple and passed with
                        // the wanted name and the global matrices. The call returns the matrix to
                        // use for this object, plus an error code.
                        hv_RefObjNames = hvec_i_ObjOnWhatName.ConvertVectorToTuple();
                        HTV_Gen_HomMat_onWhat(hv_OnWhatName, hv_RefObjNames, hvec_onWhat, hvec_i_RefHomMatMod2Img,
                            out hv_refHomMatMod2Img, out hv_Err, out hv_Err_str);
                        // A negative code ends the whole run. Objects before hv_i keep their final
                        // results, while this and later objects keep the empty placeholders, and
                        // the callee's code and text are passed through.
                        if ((int)(new HTuple(hv_Err.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = hv_Err.Clone();
                            hv_o_ErrStr = hv_Err_str.Clone();
                            ho_EmptyObj.Dispose();
                            ho_Search_Region.Dispose();
                            ho_Bking_Region.Dispose();
                            ho_Epoxys_i.Dispose();
                            ho_SelectedObj.Dispose();
                            ho_SelectedImg.Dispose();

                            hvec_Region.Dispose();
                            hvec_inspect_region_i.Dispose();

                            return;
                        }

                        ho_SelectedImg.Dispose();
                        // hv_ImgIdx goes straight to SelectObj, which counts from 1, so an index
                        // of 1 picks the first image in ho_i_Imgs.
                        HOperatorSet.SelectObj(ho_i_Imgs, out ho_SelectedImg, hv_ImgIdx);

                        //检测项循环
                        hvec_imgParas_j = hvec_i_EpoxyInspectParas[1][(int)hv_i];
                        hvec_Thran_j = new HTupleVector(1);
                        hv_BatchRefPoint_x = new HTuple();
                        hv_BatchRefPoint_y = new HTuple();
                        hv_BatchArea_pix = new HTuple();
                        hv_BatchArea_mm = new HTuple();
                        HTuple end_val167 = new HTuple(hvec_imgParas_j.Length) - 1;
                        HTuple step_val167 = 1;
                        // Thresholds stay as one vector entry per item, while reference points and
                        // areas are concatenated into flat tuples in item order. For example, two
                        // items with pixel areas 120 and 95 give hv_BatchArea_pix = [120, 95].
                        for (hv_Temp_i = 0; hv_Temp_i.Continue(end_val167, step_val167); hv_Temp_i = hv_Temp_i.TupleAdd(step_val167))
                        {
                            hv_Thr = hvec_imgParas_j[(int)hv_Temp_i][0].T.Clone();
                            hv_RefPoint_x_i = hvec_imgParas_j[(int)hv_Temp_i][1].T.Clone();
                            hv_RefPoint_y_i = hvec_imgParas_j[(int)hv_Temp_i][2].T.Clone();
                            hv_Area_i = hvec_imgParas_j[(int)hv_Temp_i][3].T.Clone();
                            hv_Area_mm_i = hvec_imgParas_j[(int)hv_Temp_i][4].T.Clone();
                            hvec_Thran_j[(int)hv_Temp_i] = new HTupleVector(hv_Thr).Clone();
                            hv_BatchRefPoint_x = hv_BatchRefPoint_x.TupleConcat(hv_RefPoint_x_i);
                            hv_BatchRefPoint_y = hv_BatchRefPoint_y.TupleConcat(hv_RefPoint_y_i);
                            hv_BatchArea_pix = hv_BatchArea_pix.TupleConcat(hv_Area_i);
                            hv_BatchArea_mm = hv_BatchArea_mm.TupleConcat(hv_Area_mm_i);
                        }
                        HOperatorSet.CountObj(ho_Search_Region, out hv_NumObj_Region);
                        // Reference values are matched by position: search-region piece k takes
                        // the k-th concatenated pixel and mm area. This needs at least as many
                        // items as pieces.
                        for (hv_Temp_i = 0; hv_Temp_i.Continue(hv_NumObj_Region-1, 1); hv_Temp_i = hv_Temp_i.TupleAdd(1))
                        {
                            hvec_RefValue_i[(int)hv_Temp_i][0] = (new HTupleVector(1)).Insert(0, new HTupleVector(
                                new HTuple(hv_BatchArea_pix.TupleSelect(hv_Temp_i))));
                            hvec_RefValue_i[(int)hv_Temp_i][1] = (new HTupleVector(1)).Insert(0, new HTupleVector(
                                new HTuple(hv_BatchArea_mm.TupleSelect(hv_Temp_i))));
                        }
                        // The out arguments of the next call replace these handles, so the
                        // previous ones are freed first.
                        ho_Epoxys_i.Dispose(); hvec_inspect_region_i.Dispose();
                        // Thresholding runs on the selected image with the aligned search and
                        // background regions. It returns the epoxy region, the failing regions per
                        // piece, and defect types, image indices and values shaped like the -1
                        // branch's.
                        HTV_Epoxy_Inspect_Threshold(ho_SelectedImg, ho_Search_Region, ho_Bking_Region, out ho_Epoxys_i,
                            out hvec_inspect_region_i, hv_refHomMatMod2Img, hvec_Thran_j, hv_BatchRefPoint_x, hv_BatchRefPoint_y,
                            hv_BatchArea_pix, hv_BatchArea_mm, hvec_ThrValues, hv_ImgIdx, out hvec_DefectTypes,
                            out hvec_DefectImgIdx, out hvec_DefectValue_i, out hv_ErrCode_i, out hv_ErrStr_i);
                    }

                    //输出
                    hvec_o_FailRegs[(int)hv_i] = hvec_inspect_region_i.Clone();
                    hvec_o_Epoxys[(int)hv_i] = new HObjectVector(ho_Epoxys_i.CopyObj(1, -1));
                    hvec_o_DefectTypes[(int)hv_i] = hvec_DefectTypes.Clone();
                    hvec_o_DefectImgIdx[(int)hv_i] = hvec_DefectImgIdx.Clone();
                    hvec_o_DefectValue[(int)hv_i] = hvec_DefectValue_i.Clone();
                    hvec_o_RefValue[(int)hv_i] = hvec_RefValue_i.Clone();
                }
                // Code 0 is set only after every object has passed the alignment step.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "epoxys inspect successful";
                // Local objects and vectors are freed on success. The outputs hold their own
                // copies, so freeing the locals does not affect them.
                ho_EmptyObj.Dispose();
                ho_Search_Region.Dispose();
                ho_Bking_Region.Dispose();
                ho_Epoxys_i.Dispose();
                ho_SelectedObj.Dispose();
                ho_SelectedImg.Dispose();

                hvec_Region.Dispose();
                hvec_inspect_region_i.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the same locals are freed and the exception is rethrown, so
                // the caller receives no partly filled outputs.
                ho_EmptyObj.Dispose();
                ho_Search_Region.Dispose();
                ho_Bking_Region.Dispose();
                ho_Epoxys_i.Dispose();
                ho_SelectedObj.Dispose();
                ho_SelectedImg.Dispose();

                hvec_Region.Dispose();
                hvec_inspect_region_i.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
