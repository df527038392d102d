/*
 * Rewrites the image-index fields of recipe inspection parameters so they point at the images of
 * the current task list, and separately builds four strip regions around a reference region for
 * epoxy inspection. The mapping routine checks the image count and task names against a task-name
 * map whose entries pair an image index (element 0) with a task name (element 1). It returns early
 * when the current names equal the map in order. Otherwise it passes each parameter group's index
 * tuple through HTV_imageIndex_mapping and writes the result into cloned output vectors, and the
 * first negative error code from that call stops the run and is passed out. The epoxy routine does
 * not depend on the mapping and works from the smallest rotated rectangle around its reference
 * region.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Takes per-group item counts from hv_i_InspectItemNum: position 0 for frame, 1 for IC, 2
        /// for epoxy, 3 for bond and 4 for wire, and the around-ball loop also reads position 3.
        /// The outputs start as clones of the inputs, so an early return leaves them as copies,
        /// while a failure partway through leaves the entries written before it already remapped.
        /// hv_o_ErrCode is 0 on success and negative on failure, with a message in hv_o_ErrStr.
        /// HALCON exceptions are rethrown after the two working objects are released.
        /// </summary>
        public static void SELBEMEX_AOI_ImgIndex_Mapping(
            HObject ho_i_Imgs, HObjectVector hvec_i_BondObjs, HObjectVector hvec_i_WireObjs,
            HTuple hv_i_InspectItemNum, HTuple hv_i_CurTaskName, HTupleVector hvec_i_TaskNameMap,
            HTupleVector hvec_i_FrameInspectParas, HTupleVector hvec_i_IcInspectParas, HTupleVector hvec_i_EpoxyInspectParas,
            HTupleVector hvec_i_BondInspectParas, HTupleVector hvec_i_WireInspectParas, HTupleVector hvec_i_AroundBallParas,
            out HTupleVector hvec_o_FrameInspectParas, out HTupleVector hvec_o_IcInspectParas, out HTupleVector hvec_o_EpoxyInspectParas,
             out HTupleVector hvec_o_BondInspectParas, out HTupleVector hvec_o_WireInspectParas, out HTupleVector hvec_o_AroundBallParas,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_BondObj = null, ho_WireObj = null;

            // Local control variables 

            HTuple hv_i_CountObj = new HTuple(), hv_tmp_index = new HTuple();
            HTuple hv_isAll = new HTuple(), hv_mapTaskNames = new HTuple();
            HTuple hv_mapImgIndices = new HTuple();
            HTuple hv_i = new HTuple(), hv_FrameInspectItemNum = new HTuple();
            HTuple hv_j = new HTuple(), hv_srcImgIndex = new HTuple();
            HTuple hv_tmp_MapName = new HTuple(), hv_dstImgIndex = new HTuple();
            HTuple hv_curFrameIndex = new HTuple();
            HTuple hv_resultErrCode = new HTuple(), hv_resultErrMsg = new HTuple();
            HTuple hv_j_start = new HTuple(), hv_j_end = new HTuple();
            HTuple hv_IcInspectItemNum = new HTuple();
            HTuple hv_curIcIndex = new HTuple();
            HTuple hv_EpoxyInspectItemNum = new HTuple(), hv_curEpoxyIndex = new HTuple();
            HTuple hv_BondInspectItemNum = new HTuple();
            HTuple hv_Bond_cnt = new HTuple(), hv_m = new HTuple();
            HTuple hv_curBondIndex = new HTuple();
            HTuple hv_WireInspectItemNum = new HTuple(), hv_tmp_hv_WireInspectParasLeadNoList = new HTuple();
            HTuple hv_tmp_hv_WireInspectParasLeadNoListSum = new HTuple();
            HTuple hv_Wire_cnt = new HTuple();
            HTupleVector hv_tmp_hv_WireInspectParas = new HTupleVector(2);
            HTuple hv_Wire_Sum = new HTuple(), hv_n = new HTuple(), hv_tmp_hv_WireInspectParasLeadNoList_n = new HTuple();
            HTuple hv_wire_idx = new HTuple(), hv_curWireIndex = new HTuple();
            HTuple hv_Around_InspectItemNum = new HTuple();
            HTuple hv_IsInspect = new HTuple(), hv_IsBallShiftInspect = new HTuple();
            HTupleVector hv_tmp_hv_AroundBallParas = new HTupleVector(2);
            HTuple hv_curAroundIndex = new HTuple();
            HTuple hv_IsTailInspect = new HTuple(), hv_IsSurfaceInspect = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_BondObj);
            HOperatorSet.GenEmptyObj(out ho_WireObj);
            // -2 marks a run that has not reached a verdict; every return path below overwrites
            // it.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            // Cloning keeps the caller's vectors unchanged; only these copies are written below,
            // while every loop reads its source indices from the inputs.
            hvec_o_FrameInspectParas = hvec_i_FrameInspectParas.Clone();
            hvec_o_IcInspectParas = hvec_i_IcInspectParas.Clone();
            hvec_o_EpoxyInspectParas = hvec_i_EpoxyInspectParas.Clone();
            hvec_o_BondInspectParas = hvec_i_BondInspectParas.Clone();
            hvec_o_WireInspectParas = hvec_i_WireInspectParas.Clone();
            hvec_o_AroundBallParas = hvec_i_AroundBallParas.Clone();
            // Everything from the checks through the last group runs inside one try, so a HALCON
            // error reaches the catch, which releases the working objects.
            try
            {
                //Check
                HOperatorSet.CountObj(ho_i_Imgs, out hv_i_CountObj);
                // One image is required per current task name; for example, three images with two
                // task names fail here with -1.
                if ((int)(new HTuple(hv_i_CountObj.TupleNotEqual(new HTuple(hv_i_CurTaskName.TupleLength())))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input images not match TaskName";
                    ho_BondObj.Dispose();
                    ho_WireObj.Dispose();

                    return;
                }
                // The current task list may be a subset of the map but never longer than it.
                if ((int)(new HTuple(new HTuple(hv_i_CurTaskName.TupleLength()).TupleGreater(
                    new HTuple(((HTupleVector)hvec_i_TaskNameMap).Length)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the length of CurTaskName is greater than TaskNameMap";
                    ho_BondObj.Dispose();
                    ho_WireObj.Dispose();

                    return;
                }
                // When both lists have the same length, the name at each position is compared with
                // the task name at element 1 of the map entry at that position, and the first
                // mismatch clears hv_isAll and falls through to the full remapping.
                if ((int)(new HTuple(new HTuple(hv_i_CurTaskName.TupleLength()).TupleEqual(
                    new HTuple(((HTupleVector)hvec_i_TaskNameMap).Length)))) != 0)
                {
                    hv_isAll = 1;
                    for (hv_i = 0; (int)hv_i <= (int)((new HTuple(((HTupleVector)hvec_i_TaskNameMap).Length)) - 1); hv_i = (int)hv_i + 1)
                    {
                        if ((int)(new HTuple(hv_i_CurTaskName.TupleSelect(hv_i).TupleNotEqual(
                            hvec_i_TaskNameMap[hv_i].T.TupleSelect(1)))) != 0)
                        {
                            hv_isAll = 0;
                            break;
                        }
                    }
                    // An identical task list in the same order needs no remapping, so success is
                    // returned with outputs that are plain copies of the inputs.
                    if ((int)(hv_isAll.TupleEqual(1)) != 0)
                    {
                        hv_o_ErrCode = 0;
                        hv_o_ErrStr = "success";
                        ho_BondObj.Dispose();
                        ho_WireObj.Dispose();

                        return;
                    }
                }
                // Splits the map into two parallel tuples, so the image index and task name of map
                // entry i sit at position i of each; HTV_imageIndex_mapping receives both.
                hv_mapImgIndices = new HTuple();
                hv_mapTaskNames = new HTuple();
                for (hv_i = 0; (int)hv_i <= (int)((new HTuple(((HTupleVector)hvec_i_TaskNameMap).Length)) - 1); hv_i = (int)hv_i + 1)
                {
                    hv_mapImgIndices = hv_mapImgIndices.TupleConcat((hvec_i_TaskNameMap[hv_i].T.TupleSelect(
                        0)));
                    hv_mapTaskNames = hv_mapTaskNames.TupleConcat((hvec_i_TaskNameMap[hv_i].T.TupleSelect(
                        1)));
                }
                // Each current task name must appear in the map; TupleFind yields -1 only when the
                // name is absent, and the first missing name aborts the run with -1.
                for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_i_CurTaskName.TupleLength())) - 1); hv_i = (int)hv_i + 1)
                {
                    HOperatorSet.TupleFind(hv_mapTaskNames, hv_i_CurTaskName.TupleSelect(hv_i),
                        out hv_tmp_index);
                    if ((int)(new HTuple(hv_tmp_index.TupleEqual(-1))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "the CurTaskName not finded";
                        ho_BondObj.Dispose();
                        ho_WireObj.Dispose();

                        return;
                    }
                }


                ////FrameInspection
                hv_FrameInspectItemNum = hv_i_InspectItemNum.TupleSelect(0);
                // Each frame item keeps image indices in slot 0 and map names in slot 4, and both
                // are joined into one tuple so that a single mapping call handles them.
                for (hv_j = 0; (int)hv_j <= (int)(hv_FrameInspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    hv_srcImgIndex = hvec_i_FrameInspectParas[0][hv_j][0].T.Clone();
                    hv_tmp_MapName = hvec_i_FrameInspectParas[0][hv_j][4].T.Clone();
                    hv_tmp_index = new HTuple();
                    hv_tmp_index = hv_tmp_index.TupleConcat(hv_srcImgIndex);
                    hv_tmp_index = hv_tmp_index.TupleConcat(hv_tmp_MapName);
                    ////index mapping function
                    HTV_imageIndex_mapping(hv_tmp_index, hv_i_CurTaskName, hv_mapImgIndices,
                        hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                    // A negative code from the mapping call is copied out unchanged and ends the
                    // whole run; every group below repeats this pattern.
                    if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = hv_resultErrCode.Clone();
                        hv_o_ErrStr = hv_resultErrMsg.Clone();

                        ho_BondObj.Dispose();
                        ho_WireObj.Dispose();

                        return;
                    }
                    // Splits the mapped tuple at the length of the source indices. With two source
                    // indices and three map names, mapped elements 0 and 1 return to slot 0 and
                    // elements 2 to 4 go to slot 4.
                    hv_j_start = 0;
                    hv_j_end = (new HTuple(hv_srcImgIndex.TupleLength())) - 1;
                    hv_curFrameIndex = hv_dstImgIndex.TupleSelectRange(hv_j_start, hv_j_end);
                    hvec_o_FrameInspectParas[0][hv_j][0] = new HTupleVector(hv_curFrameIndex).Clone();
                    hv_j_start = new HTuple(hv_srcImgIndex.TupleLength());
                    hv_j_end = (new HTuple(hv_srcImgIndex.TupleLength())) + (new HTuple(hv_tmp_MapName.TupleLength())) - 1;
                    hv_curFrameIndex = hv_dstImgIndex.TupleSelectRange(hv_j_start, hv_j_end);
                    hvec_o_FrameInspectParas[0][hv_j][4] = new HTupleVector(hv_curFrameIndex).Clone();
                }
                ////Ic Inspection
                hv_IcInspectItemNum = hv_i_InspectItemNum.TupleSelect(1);
                // IC items hold their image indices in slot 1 of the item at [0][j].
                for (hv_j = 0; (int)hv_j <= (int)(hv_IcInspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    hv_srcImgIndex = hvec_i_IcInspectParas[0][hv_j][1].T.Clone();
                    ////index mapping function
                    HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                        hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                    if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = hv_resultErrCode.Clone();
                        hv_o_ErrStr = hv_resultErrMsg.Clone();

                        ho_BondObj.Dispose();
                        ho_WireObj.Dispose();

                        return;
                    }
                    hv_curIcIndex = hv_dstImgIndex.Clone();
                    hvec_o_IcInspectParas[0][hv_j][1] = new HTupleVector(hv_curIcIndex).Clone();
                }
                ////Epoxy Inspection
                hv_EpoxyInspectItemNum = hv_i_InspectItemNum.TupleSelect(2);
                // Epoxy items sit one level deeper, at [0][0][j], with their image indices in slot
                // 0.
                for (hv_j = 0; (int)hv_j <= (int)(hv_EpoxyInspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    hv_srcImgIndex = hvec_i_EpoxyInspectParas[0][0][hv_j][0].T.Clone();
                    ////index mapping function
                    HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                        hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                    if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = hv_resultErrCode.Clone();
                        hv_o_ErrStr = hv_resultErrMsg.Clone();

                        ho_BondObj.Dispose();
                        ho_WireObj.Dispose();

                        return;
                    }
                    hv_curEpoxyIndex = hv_dstImgIndex.Clone();
                    hvec_o_EpoxyInspectParas[0][0][hv_j][0] = new HTupleVector(hv_curEpoxyIndex).Clone();
                }
                ////Bond Inspection
                hv_BondInspectItemNum = hv_i_InspectItemNum.TupleSelect(3);
                // For bond item j, the number of objects in hvec_i_BondObjs[j][0] decides how many
                // parameter entries under [1][j] are remapped; the copied object is used only for
                // this count.
                for (hv_j = 0; (int)hv_j <= (int)(hv_BondInspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    // Releases the previous item's copy before CopyObj overwrites the handle.
                    ho_BondObj.Dispose();
                    HOperatorSet.CopyObj(hvec_i_BondObjs[hv_j][0].O, out ho_BondObj, 1, -1);
                    HOperatorSet.CountObj(ho_BondObj, out hv_Bond_cnt);
                    for (hv_m = 0; (int)hv_m <= (int)(hv_Bond_cnt - 1); hv_m = (int)hv_m + 1)
                    {
                        // Entry m of bond item j keeps its image indices in slot 1.
                        hv_srcImgIndex = hvec_i_BondInspectParas[1][hv_j][hv_m][1].T.Clone();
                        ////index mapping function
                        HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                            hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                        if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = hv_resultErrCode.Clone();
                            hv_o_ErrStr = hv_resultErrMsg.Clone();

                            ho_BondObj.Dispose();
                            ho_WireObj.Dispose();

                            return;
                        }
                        hv_curBondIndex = hv_dstImgIndex.Clone();
                        hvec_o_BondInspectParas[1][hv_j][hv_m][1] = new HTupleVector(hv_curBondIndex).Clone();
                    }
                }
                ////Wire Inspection
                hv_WireInspectItemNum = hv_i_InspectItemNum.TupleSelect(4);
                // Wire parameters of item j are stored flat under [1][j]. Each wire owns a run of
                // consecutive entries, and the lead-number list at [0][0][j][3] gives the length
                // of each run.
                for (hv_j = 0; (int)hv_j <= (int)(hv_WireInspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    hv_tmp_hv_WireInspectParasLeadNoList = hvec_i_WireInspectParas[0][0][hv_j][3].T.Clone();
                    HOperatorSet.TupleSum(hv_tmp_hv_WireInspectParasLeadNoList, out hv_tmp_hv_WireInspectParasLeadNoListSum);
                    hv_tmp_hv_WireInspectParas = hvec_i_WireInspectParas[1][hv_j];
                    ho_WireObj.Dispose();
                    HOperatorSet.CopyObj(hvec_i_WireObjs[hv_j][0].O, out ho_WireObj, 1, -1);
                    // The wire object count sets how many runs are walked, so the lead-number list
                    // needs at least that many elements.
                    HOperatorSet.CountObj(ho_WireObj, out hv_Wire_cnt);
                    // hv_Wire_Sum is the flat offset of the current wire's first entry. For a list
                    // of 2 and 3, wire 1 covers entries 0 and 1, then the offset becomes 2 and
                    // wire 2 covers entries 2, 3 and 4.
                    hv_Wire_Sum = 0;
                    for (hv_n = 1; (int)hv_n <= (int)(hv_Wire_cnt); hv_n = (int)hv_n + 1)
                    {
                        hv_tmp_hv_WireInspectParasLeadNoList_n = hv_tmp_hv_WireInspectParasLeadNoList.TupleSelect(
                            hv_n - 1);
                        for (hv_wire_idx = 1; (int)hv_wire_idx <= (int)(hv_tmp_hv_WireInspectParasLeadNoList_n); hv_wire_idx = (int)hv_wire_idx + 1)
                        {
                            // Both counters are 1-based, hence the -1 when offset plus counter is
                            // turned into a flat entry index; slot 1 of each entry holds its image
                            // indices.
                            hv_srcImgIndex = hv_tmp_hv_WireInspectParas[(int)(hv_Wire_Sum + hv_wire_idx - 1)][1].
                                T.Clone();
                            ////index mapping function
                            HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                                hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                            if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                            {
                                hv_o_ErrCode = hv_resultErrCode.Clone();
                                hv_o_ErrStr = hv_resultErrMsg.Clone();
                                ho_BondObj.Dispose();
                                ho_WireObj.Dispose();

                                return;
                            }
                            hv_curWireIndex = hv_dstImgIndex.Clone();
                            hvec_o_WireInspectParas[1][hv_j][(int)(hv_Wire_Sum + hv_wire_idx - 1)][1] = new HTupleVector(hv_curWireIndex).Clone();
                        }
                        // Moves the offset past the run just processed, so the next wire starts
                        // right after it.
                        hv_Wire_Sum = hv_Wire_Sum + hv_tmp_hv_WireInspectParasLeadNoList_n;
                    }
                }
                ////AroundBall
                hv_Around_InspectItemNum = hv_i_InspectItemNum.TupleSelect(3);
                // Around-ball item j holds a master switch at [0][0] and three sections at 1, 2
                // and 3. Each section has its own switch at position 0 and its image indices at
                // position 2, and nothing is remapped while the master switch is 0.
                for (hv_j = 0; (int)hv_j <= (int)(hv_Around_InspectItemNum - 1); hv_j = (int)hv_j + 1)
                {
                    hv_tmp_hv_AroundBallParas = hvec_i_AroundBallParas[hv_j];
                    hv_IsInspect = hv_tmp_hv_AroundBallParas[0][0].T.Clone();
                    if ((int)(hv_IsInspect) != 0)
                    {
                        hv_IsBallShiftInspect = hv_tmp_hv_AroundBallParas[1][0].T.Clone();
                        // Section 1, the ball-shift check, is remapped only when its switch is
                        // non-zero; otherwise its index stays as it was cloned.
                        if ((int)(hv_IsBallShiftInspect) != 0)
                        {
                            hv_srcImgIndex = hv_tmp_hv_AroundBallParas[1][2].T.Clone();
                            ////index mapping function
                            HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                                hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                            if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                            {
                                hv_o_ErrCode = hv_resultErrCode.Clone();
                                hv_o_ErrStr = hv_resultErrMsg.Clone();

                                ho_BondObj.Dispose();
                                ho_WireObj.Dispose();

                                return;
                            }
                            hv_curAroundIndex = hv_dstImgIndex.Clone();
                            hvec_o_AroundBallParas[hv_j][1][2] = new HTupleVector(hv_curAroundIndex).Clone();
                        }
                        // Section 2, the tail check, follows the same rule: remap only when its
                        // switch is set.
                        hv_IsTailInspect = hv_tmp_hv_AroundBallParas[2][0].T.Clone();
                        if ((int)(hv_IsTailInspect) != 0)
                        {
                            hv_srcImgIndex = hv_tmp_hv_AroundBallParas[2][2].T.Clone();
                            ////index mapping function
                            HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                                hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                            if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                            {
                                hv_o_ErrCode = hv_resultErrCode.Clone();
                                hv_o_ErrStr = hv_resultErrMsg.Clone();

                                ho_BondObj.Dispose();
                                ho_WireObj.Dispose();

                                return;
                            }
                            hv_curAroundIndex = hv_dstImgIndex.Clone();
                            hvec_o_AroundBallParas[hv_j][2][2] = new HTupleVector(hv_curAroundIndex).Clone();
                        }
                        // Section 3, the surface check, is the last section handled for each item.
                        hv_IsSurfaceInspect = hv_tmp_hv_AroundBallParas[3][0].T.Clone();
                        if ((int)(hv_IsSurfaceInspect) != 0)
                        {
                            hv_srcImgIndex = hv_tmp_hv_AroundBallParas[3][2].T.Clone();
                            ////index mapping function
                            HTV_imageIndex_mapping(hv_srcImgIndex, hv_i_CurTaskName, hv_mapImgIndices,
                                hv_mapTaskNames, out hv_dstImgIndex, out hv_resultErrCode, out hv_resultErrMsg);
                            if ((int)(new HTuple(hv_resultErrCode.TupleLess(0))) != 0)
                            {
                                hv_o_ErrCode = hv_resultErrCode.Clone();
                                hv_o_ErrStr = hv_resultErrMsg.Clone();

                                ho_BondObj.Dispose();
                                ho_WireObj.Dispose();

                                return;
                            }
                            hv_curAroundIndex = hv_dstImgIndex.Clone();
                            hvec_o_AroundBallParas[hv_j][3][2] = new HTupleVector(hv_curAroundIndex).Clone();
                        }
                    }
                }
                // Reached only after every group has been remapped without a negative code.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "success";
                ho_BondObj.Dispose();
                ho_WireObj.Dispose();


                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Releases the two working objects so the exception does not leave them allocated,
                // then passes the HALCON error to the caller.
                ho_BondObj.Dispose();
                ho_WireObj.Dispose();


                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Builds four rotated rectangles outside the reference region's smallest enclosing rotated
        /// rectangle, one per side, and concatenates them in the order top, right, bottom, left.
        /// Each strip is centred hv_i_EpoxyHigh/2 + hv_i_EpoxyOffset outside the midpoint of its
        /// side, so with an offset of 0 its inner edge touches the side. hv_i_EpoxyLenExpand
        /// lengthens the strip past both ends of its side. There is no try block, so operator
        /// errors propagate, and the normal exit sets hv_o_ErrCode to 0.
        /// </summary>
        public static void  HTV_Gen_Epoxy_InspectReg(HObject ho_i_RefRegion, out HObject ho_o_EpoxyRegs, 
             HTuple hv_i_EpoxyHigh, HTuple hv_i_EpoxyLenExpand, HTuple hv_i_EpoxyOffset,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_Horizontal_Up_Rec, ho_Horizontal_Down_Rec;
            HObject ho_Vertial_Right_Rec, ho_Vertial_Left_Rec;

            // Local control variables 

            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_Phi = new HTuple(), hv_Length1 = new HTuple();
            HTuple hv_Length2 = new HTuple(), hv_CosPhi = new HTuple();
            HTuple hv_SinPhi = new HTuple(), hv_tmp_ori_X = new HTuple();
            HTuple hv_tmp_ori_Y = new HTuple(), hv_tmp_upleft_X = new HTuple();
            HTuple hv_tmp_upleft_Y = new HTuple(), hv_tmp_upright_X = new HTuple();
            HTuple hv_tmp_upright_Y = new HTuple(), hv_tmp_downright_X = new HTuple();
            HTuple hv_tmp_downright_Y = new HTuple(), hv_tmp_downleft_X = new HTuple();
            HTuple hv_tmp_downleft_Y = new HTuple(), hv_upright_X = new HTuple();
            HTuple hv_upright_Y = new HTuple(), hv_downright_X = new HTuple();
            HTuple hv_downright_Y = new HTuple(), hv_downleft_X = new HTuple();
            HTuple hv_downleft_Y = new HTuple(), hv_EpoxyHigh_Half = new HTuple();
            HTuple hv_tmp_Dis = new HTuple();
            HTuple hv_Epoxy1OffsetX = new HTuple(), hv_Epoxy1OffsetY = new HTuple();
            HTuple hv_Epoxy1X = new HTuple();
            HTuple hv_Epoxy1Y = new HTuple(), hv_Epoxy1Angle = new HTuple();
            HTuple hv_Epoxy1Dis = new HTuple(), hv_tmp_Length1_1 = new HTuple();
            HTuple hv_tmp_Length2_1 = new HTuple();
            HTuple hv_Epoxy2OffsetX = new HTuple(), hv_Epoxy2OffsetY = new HTuple();
            HTuple hv_Epoxy2X = new HTuple(), hv_Epoxy2Y = new HTuple();
            HTuple hv_Epoxy2Angle = new HTuple(), hv_Epoxy2Dis = new HTuple();
            HTuple hv_tmp_Length1_2 = new HTuple(), hv_tmp_Length2_2 = new HTuple();
            HTuple hv_Epoxy3OffsetX = new HTuple(), hv_Epoxy3OffsetY = new HTuple();
            HTuple hv_Epoxy3X = new HTuple();
            HTuple hv_Epoxy3Y = new HTuple(), hv_Epoxy3Angle = new HTuple();
            HTuple hv_Epoxy3Dis = new HTuple(), hv_tmp_Length1_3 = new HTuple();
            HTuple hv_tmp_Length2_3 = new HTuple();
            HTuple hv_Epoxy4OffsetX = new HTuple(), hv_Epoxy4OffsetY = new HTuple();
            HTuple hv_Epoxy4X = new HTuple(), hv_Epoxy4Y = new HTuple();
            HTuple hv_Epoxy4Angle = new HTuple(), hv_Epoxy4Dis = new HTuple();
            HTuple hv_tmp_Length1_4 = new HTuple(), hv_tmp_Length2_4 = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_EpoxyRegs);
            HOperatorSet.GenEmptyObj(out ho_Horizontal_Up_Rec);
            HOperatorSet.GenEmptyObj(out ho_Horizontal_Down_Rec);
            HOperatorSet.GenEmptyObj(out ho_Vertial_Right_Rec);
            HOperatorSet.GenEmptyObj(out ho_Vertial_Left_Rec);
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            ho_o_EpoxyRegs.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_EpoxyRegs);
            ////esitmation 4 pint of original point's postion in different index
            HOperatorSet.SmallestRectangle2(ho_i_RefRegion, out hv_Row, out hv_Column, out hv_Phi,
                out hv_Length1, out hv_Length2);
            HOperatorSet.TupleCos(hv_Phi, out hv_CosPhi);
            HOperatorSet.TupleSin(hv_Phi, out hv_SinPhi);
            // Rotates the local corner (-Length1, +Length2) by Phi. The tmp_ori, tmp_upright,
            // tmp_downright and tmp_downleft values are rotated x/y offsets, while the corner
            // coordinates built from them keep the row in _X and the column in _Y. The rotated y
            // offset is subtracted from Row because image rows grow downward. Example: Phi 0,
            // Length1 50, Length2 20 and centre (100, 200) give an upper-left corner at row 80,
            // column 150.
            hv_tmp_ori_X = (((-hv_Length1) * hv_CosPhi) - (hv_Length2 * hv_SinPhi));
            hv_tmp_ori_Y = (((-hv_Length1) * hv_SinPhi) + (hv_Length2 * hv_CosPhi));
            hv_tmp_upleft_X = hv_Row - hv_tmp_ori_Y;
            hv_tmp_upleft_Y = hv_Column + hv_tmp_ori_X;
            // The upper-right corner uses local (+Length1, +Length2), which gives row 80, column
            // 250 in the example.
            hv_tmp_upright_X = (hv_Length1 * hv_CosPhi) - (hv_Length2 * hv_SinPhi);
            hv_tmp_upright_Y = (hv_Length1 * hv_SinPhi) + (hv_Length2 * hv_CosPhi);
            hv_upright_X = hv_Row - hv_tmp_upright_Y;
            hv_upright_Y = hv_Column + hv_tmp_upright_X;
            // The lower-right corner uses (+Length1, -Length2), which gives row 120, column 250 in
            // the example.
            hv_tmp_downright_X = (hv_Length1 * hv_CosPhi) + (hv_Length2 * hv_SinPhi);
            hv_tmp_downright_Y = (hv_Length1 * hv_SinPhi) - (hv_Length2 * hv_CosPhi);
            hv_downright_X = hv_Row - hv_tmp_downright_Y;
            hv_downright_Y = hv_Column + hv_tmp_downright_X;
            // The lower-left corner uses (-Length1, -Length2), which gives row 120, column 150 in
            // the example.
            hv_tmp_downleft_X = ((-hv_Length1) * hv_CosPhi) + (hv_Length2 * hv_SinPhi);
            hv_tmp_downleft_Y = ((-hv_Length1) * hv_SinPhi) - (hv_Length2 * hv_CosPhi);
            hv_downleft_X = hv_Row - hv_tmp_downleft_Y;
            hv_downleft_Y = hv_Column + hv_tmp_downleft_X;
            hv_EpoxyHigh_Half = hv_i_EpoxyHigh / 2;
            // Distance d from a side's midpoint to its strip's centre line. With EpoxyHigh 20 and
            // EpoxyOffset 3, d is 13, so the strip spans from 3 to 23 pixels outside the side.
            hv_tmp_Dis = hv_EpoxyHigh_Half + hv_i_EpoxyOffset;
            // The offset (-d·cos Phi, -d·sin Phi) in (row, column) is the outward normal of the
            // top side; at Phi 0 it moves the centre d rows up, for example from row 80 to row 67.
            hv_Epoxy1OffsetX = (-hv_tmp_Dis) * hv_CosPhi;
            hv_Epoxy1OffsetY = (-hv_tmp_Dis) * hv_SinPhi;
            hv_Epoxy1X = ((hv_tmp_upleft_X + hv_upright_X) / 2) + hv_Epoxy1OffsetX;
            hv_Epoxy1Y = ((hv_tmp_upleft_Y + hv_upright_Y) / 2) + hv_Epoxy1OffsetY;
            // The strip takes the direction of the side itself, from upper-left to upper-right.
            HOperatorSet.LineOrientation(hv_tmp_upleft_X, hv_tmp_upleft_Y, hv_upright_X,
                hv_upright_Y, out hv_Epoxy1Angle);
            HOperatorSet.DistancePp(hv_tmp_upleft_X, hv_tmp_upleft_Y, hv_upright_X, hv_upright_Y,
                out hv_Epoxy1Dis);
            // The half-lengths are side/2 + LenExpand and EpoxyHigh/2, with the larger one passed
            // as Length1; for example, a 100-pixel side, LenExpand 5 and EpoxyHigh 20 give 55 and
            // 10.
            hv_tmp_Length1_1 = ((hv_Epoxy1Dis / 2) + hv_i_EpoxyLenExpand).TupleMax2(hv_EpoxyHigh_Half);
            hv_tmp_Length2_1 = ((hv_Epoxy1Dis / 2) + hv_i_EpoxyLenExpand).TupleMin2(hv_EpoxyHigh_Half);
            ho_Horizontal_Up_Rec.Dispose();
            HOperatorSet.GenRectangle2(out ho_Horizontal_Up_Rec, hv_Epoxy1X, hv_Epoxy1Y,
                hv_Epoxy1Angle, hv_tmp_Length1_1, hv_tmp_Length2_1);
            {
                // ConcatObj produces a new object, so the old collection is released and the
                // handle replaced; the top strip becomes the first element of ho_o_EpoxyRegs.
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_o_EpoxyRegs, ho_Horizontal_Up_Rec, out ExpTmpOutVar_0);
                ho_o_EpoxyRegs.Dispose();
                ho_o_EpoxyRegs = ExpTmpOutVar_0;
            }
            // The right side runs from upper-right to lower-right, and its outward normal (-d·sin
            // Phi, d·cos Phi) shifts the centre d columns to the right at Phi 0.
            hv_Epoxy2OffsetX = (-hv_tmp_Dis) * hv_SinPhi;
            hv_Epoxy2OffsetY = hv_tmp_Dis * hv_CosPhi;
            hv_Epoxy2X = ((hv_upright_X + hv_downright_X) / 2) + hv_Epoxy2OffsetX;
            hv_Epoxy2Y = ((hv_upright_Y + hv_downright_Y) / 2) + hv_Epoxy2OffsetY;
            HOperatorSet.LineOrientation(hv_upright_X, hv_upright_Y, hv_downright_X,
                hv_downright_Y, out hv_Epoxy2Angle);
            HOperatorSet.DistancePp(hv_upright_X, hv_upright_Y, hv_downright_X, hv_downright_Y,
                out hv_Epoxy2Dis);
            // The same max/min ordering applies here; the example rectangle's right side is 40
            // pixels long, so LenExpand 5 and EpoxyHigh 20 give 25 and 10.
            hv_tmp_Length1_2 = ((hv_Epoxy2Dis / 2) + hv_i_EpoxyLenExpand).TupleMax2(hv_EpoxyHigh_Half);
            hv_tmp_Length2_2 = ((hv_Epoxy2Dis / 2) + hv_i_EpoxyLenExpand).TupleMin2(hv_EpoxyHigh_Half);
            ho_Vertial_Right_Rec.Dispose();
            HOperatorSet.GenRectangle2(out ho_Vertial_Right_Rec, hv_Epoxy2X, hv_Epoxy2Y,
                hv_Epoxy2Angle, hv_tmp_Length1_2, hv_tmp_Length2_2);
            {
                HObject ExpTmpOutVar_0;
                // The right strip becomes the second element.
                HOperatorSet.ConcatObj(ho_o_EpoxyRegs, ho_Vertial_Right_Rec, out ExpTmpOutVar_0);
                ho_o_EpoxyRegs.Dispose();
                ho_o_EpoxyRegs = ExpTmpOutVar_0;
            }
            // The bottom side runs from lower-right to lower-left and uses the opposite of the top
            // normal, which moves the centre d rows down at Phi 0.
            hv_Epoxy3OffsetX = hv_tmp_Dis * hv_CosPhi;
            hv_Epoxy3OffsetY = hv_tmp_Dis * hv_SinPhi;
            hv_Epoxy3X = ((hv_downright_X + hv_downleft_X) / 2) + hv_Epoxy3OffsetX;
            hv_Epoxy3Y = ((hv_downright_Y + hv_downleft_Y) / 2) + hv_Epoxy3OffsetY;
            // LineOrientation returns an angle in (-pi/2, pi/2] regardless of the direction in
            // which the side is traversed, so this strip lines up with the top one.
            HOperatorSet.LineOrientation(hv_downright_X, hv_downright_Y, hv_downleft_X,
                hv_downleft_Y, out hv_Epoxy3Angle);
            HOperatorSet.DistancePp(hv_downright_X, hv_downright_Y, hv_downleft_X, hv_downleft_Y,
                out hv_Epoxy3Dis);
            hv_tmp_Length1_3 = ((hv_Epoxy3Dis / 2) + hv_i_EpoxyLenExpand).TupleMax2(hv_EpoxyHigh_Half);
            hv_tmp_Length2_3 = ((hv_Epoxy3Dis / 2) + hv_i_EpoxyLenExpand).TupleMin2(hv_EpoxyHigh_Half);
            ho_Horizontal_Down_Rec.Dispose();
            HOperatorSet.GenRectangle2(out ho_Horizontal_Down_Rec, hv_Epoxy3X, hv_Epoxy3Y,
                hv_Epoxy3Angle, hv_tmp_Length1_3, hv_tmp_Length2_3);
            {
                HObject ExpTmpOutVar_0;
                // The bottom strip becomes the third element.
                HOperatorSet.ConcatObj(ho_o_EpoxyRegs, ho_Horizontal_Down_Rec, out ExpTmpOutVar_0);
                ho_o_EpoxyRegs.Dispose();
                ho_o_EpoxyRegs = ExpTmpOutVar_0;
            }
            // The left side runs from lower-left back to upper-left and uses the opposite of the
            // right normal, which moves the centre d columns to the left at Phi 0.
            hv_Epoxy4OffsetX = hv_tmp_Dis * hv_SinPhi;
            hv_Epoxy4OffsetY = (-hv_tmp_Dis) * hv_CosPhi;
            hv_Epoxy4X = ((hv_downleft_X + hv_tmp_upleft_X) / 2) + hv_Epoxy4OffsetX;
            hv_Epoxy4Y = ((hv_downleft_Y + hv_tmp_upleft_Y) / 2) + hv_Epoxy4OffsetY;
            HOperatorSet.LineOrientation(hv_downleft_X, hv_downleft_Y, hv_tmp_upleft_X,
                hv_tmp_upleft_Y, out hv_Epoxy4Angle);
            HOperatorSet.DistancePp(hv_downleft_X, hv_downleft_Y, hv_tmp_upleft_X, hv_tmp_upleft_Y,
                out hv_Epoxy4Dis);
            hv_tmp_Length1_4 = ((hv_Epoxy4Dis / 2) + hv_i_EpoxyLenExpand).TupleMax2(hv_EpoxyHigh_Half);
            hv_tmp_Length2_4 = ((hv_Epoxy4Dis / 2) + hv_i_EpoxyLenExpand).TupleMin2(hv_EpoxyHigh_Half);
            ho_Vertial_Left_Rec.Dispose();
            HOperatorSet.GenRectangle2(out ho_Vertial_Left_Rec, hv_Epoxy4X, hv_Epoxy4Y,
                hv_Epoxy4Angle, hv_tmp_Length1_4, hv_tmp_Length2_4);
            {
                HObject ExpTmpOutVar_0;
                // The left strip becomes the fourth and last element.
                HOperatorSet.ConcatObj(ho_o_EpoxyRegs, ho_Vertial_Left_Rec, out ExpTmpOutVar_0);
                ho_o_EpoxyRegs.Dispose();
                ho_o_EpoxyRegs = ExpTmpOutVar_0;
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "gen epoxyregs success";
            // Releases the four intermediate rectangles; only the concatenated collection goes
            // back to the caller.
            ho_Horizontal_Up_Rec.Dispose();
            ho_Horizontal_Down_Rec.Dispose();
            ho_Vertial_Right_Rec.Dispose();
            ho_Vertial_Left_Rec.Dispose();
        }
    }
}
