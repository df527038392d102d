/*
 * For each of hv_i_ObjNum wires, this method builds a start region set and a stop region set and
 * passes them to HTV_Wire_Inspect_MVP. Each side gets its image transform from
 * HTV_Gen_HomMat_onWhat in one of two ways: either from one named reference shared by the whole
 * side, or from one reference per ball type group listed in the wire's parameters. On the ball
 * type path, reference regions are mapped into the image group by group and then replaced by the
 * detected ball wherever that ball has area. Output vectors are filled with empty placeholders
 * before any work, so a caller sees one slot per wire on every return path. hv_o_ErrCode is -1 for
 * bad input, a negative code copied from HTV_Gen_HomMat_onWhat, or 0 on success.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// hvec_i_WireObjs and hvec_i_WireInspectParas are indexed by wire number. hvec_i_BallType
        /// and hvec_i_RealBalls are matched by position: entry k of the type list describes the
        /// detected balls in entry k of the ball vector. Every output vector gets one slot per
        /// wire, from index 0 to hv_i_ObjNum - 1.
        /// </summary>
        public static void HTV_wires_inspect(HObject ho_i_Imgs, HObjectVector hvec_i_WireObjs, HObjectVector hvec_i_RealBalls,
                                             out HObjectVector hvec_o_Wires, out HObjectVector hvec_o_FailRegs,
                                             HTuple hv_i_ObjNum, HTupleVector hvec_i_ObjOnWhatName,
                                             HTupleVector hvec_i_RefHomMatMod2ImgFrame, HTupleVector hvec_i_RefHomMatMod2ImgIc,
                                             HTupleVector hvec_i_WireInspectParas, HTupleVector hvec_i_BallType,
                                             out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_DefectValue,
                                             out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_RefValue,
                                             out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables

            HObject ho_EmptyObject, ho_UnionRealBalls;
            HObject ho_StartBalls = null, ho_StartBall = null;
            HObject ho_StopBalls = null, ho_StopBall = null;
            HObject ho_StartRegs = null, ho_StopRegs = null;
            HObject ho_StartBallsSorted = null, ho_StopBallsSorted = null;
            HObject ho_ObjectSelected = null;
            HObject ho_StartRegsSorted = null, ho_StopRegsSorted = null;
            HObject ho_StartRegsMod2Img = null, ho_StopRegsMod2Img = null;
            HObject ho_StartRegsMod2ImgSorted = null, ho_StopRegsMod2ImgSorted = null;
            HObject ho_StartRegsInspect = null, ho_StopRegsInspect = null;
            HObject ho_RegionAffineTrans = null;
            HObject ho_StartRegSelected = null, ho_StartBallSelected = null;
            HObject ho_StopRegSelected = null, ho_StopBallSelected = null;
            HObject ho_WireRegs = null, ho_Wire = null;

            // Local iconic vectors

            HObjectVector hvec_WireObj = new HObjectVector(1);
            HObjectVector hvec_FailReg = new HObjectVector(1);

            // Local control variables 

            HTuple hv_Index = null, hv_BallTypes = null;
            HTuple hv_RealBallsErrCode = null, hv_RealBallsErrStr = null;
            HTuple hv_UnionRealBallsNum = null;
            HTuple hv_StartBallNums = null, hv_StopBallNums = null;
            // hv_StartBallNums and hv_StopBallNums hold one object count per matched ball type
            // group, in the order the names appear in the wire parameters. That order is the one
            // the group-wise mapping later walks to decide which transform applies to which
            // reference region.
            HTuple hv_ObjOnWhatName = new HTuple(), hv_StartOnWhatFlag = new HTuple();
            HTuple hv_StartParas = new HTuple(), hv_StartOnWhat = new HTuple();
            HTuple hv_HomMat2D_Start = new HTuple(), hv_Errcode_HomMat2D = new HTuple();
            HTuple hv_Errstr_HomMat2D = new HTuple(), hv_TypeIdx = new HTuple();
            HTuple hv_BallTypeNum = new HTuple(), hv_BallIdx = new HTuple();
            HTuple hv_BallTypeName = new HTuple(), hv_Number = new HTuple();
            HTuple hv_StopOnWhatFlag = new HTuple(), hv_StopParas = new HTuple();
            HTuple hv_StopOnWhat = new HTuple(), hv_HomMat2D_Stop = new HTuple();
            HTuple hv_StartRegNum = new HTuple(), hv_RegIdx = new HTuple();
            HTuple hv_StartSortVec = new HTuple(), hv_StopSortVec = new HTuple();
            HTuple hv_StartSortFlag = new HTuple(), hv_StopSortFlag = new HTuple();
            HTuple hv_StartBallsNum = new HTuple(), hv_SortVecLen = new HTuple();
            HTuple hv_SortIdx = new HTuple(), hv_SelectIdx = new HTuple();
            HTuple hv_StopBallsNum = new HTuple(), hv_StartHomValid = new HTuple();
            HTuple hv_HomSum = new HTuple(), hv_StopHomValid = new HTuple();
            HTuple hv_StartRegsNum = new HTuple(), hv_RegNo = new HTuple();
            HTuple hv_FoundIdx = new HTuple(), hv_FirstIdx = new HTuple();
            HTuple hv_GroupIdx = new HTuple(), hv_LastIdx = new HTuple();
            HTuple hv_HomMat2D_StartGroup = new HTuple(), hv_ObjIdx = new HTuple();
            HTuple hv_AreaStart = new HTuple(), hv_Row = new HTuple();
            HTuple hv_Column = new HTuple(), hv_StopRegsNum = new HTuple();
            HTuple hv_HomMat2D_StopGroup = new HTuple(), hv_AreaStop = new HTuple();
            HTuple hv_InspectRegNum = new HTuple();
            HTuple hv_Errcode_Wire_Inspect_MVP = new HTuple(), hv_Errstr_Wire_Inspect_MVP = new HTuple();

            // Local control vectors

            HTupleVector hvec_HomMat2D_Start = new HTupleVector(1);
            HTupleVector hvec_HomMat2D_Stop = new HTupleVector(1);
            HTupleVector hvec_WireInspectPara = new HTupleVector(1);
            // hvec_DefectValueInit is the per-wire, per-region seed that HTV_Wire_Inspect_MVP
            // receives as input. It is also copied into the defect and reference outputs before
            // the inspection result replaces them.
            HTupleVector hvec_DefectValueInit = new HTupleVector(3);
            HTupleVector hvec_RegionInspectParas = new HTupleVector(2);
            HTupleVector hvec_DefectTypes = new HTupleVector(1);
            HTupleVector hvec_DefectImgIdx = new HTupleVector(1);
            HTupleVector hvec_DefectValue = new HTupleVector(3);
            HTupleVector hvec_RefValue = new HTupleVector(3);

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_EmptyObject);
            HOperatorSet.GenEmptyObj(out ho_UnionRealBalls);
            HOperatorSet.GenEmptyObj(out ho_StartBalls);
            HOperatorSet.GenEmptyObj(out ho_StartBall);
            HOperatorSet.GenEmptyObj(out ho_StopBalls);
            HOperatorSet.GenEmptyObj(out ho_StopBall);
            HOperatorSet.GenEmptyObj(out ho_StartRegs);
            HOperatorSet.GenEmptyObj(out ho_StopRegs);
            HOperatorSet.GenEmptyObj(out ho_StartBallsSorted);
            HOperatorSet.GenEmptyObj(out ho_StopBallsSorted);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
            HOperatorSet.GenEmptyObj(out ho_StartRegsSorted);
            HOperatorSet.GenEmptyObj(out ho_StopRegsSorted);
            HOperatorSet.GenEmptyObj(out ho_StartRegsMod2Img);
            HOperatorSet.GenEmptyObj(out ho_StopRegsMod2Img);
            HOperatorSet.GenEmptyObj(out ho_StartRegsMod2ImgSorted);
            HOperatorSet.GenEmptyObj(out ho_StopRegsMod2ImgSorted);
            HOperatorSet.GenEmptyObj(out ho_StartRegsInspect);
            HOperatorSet.GenEmptyObj(out ho_StopRegsInspect);
            HOperatorSet.GenEmptyObj(out ho_RegionAffineTrans);
            HOperatorSet.GenEmptyObj(out ho_StartRegSelected);
            HOperatorSet.GenEmptyObj(out ho_StartBallSelected);
            HOperatorSet.GenEmptyObj(out ho_StopRegSelected);
            HOperatorSet.GenEmptyObj(out ho_StopBallSelected);
            HOperatorSet.GenEmptyObj(out ho_WireRegs);
            HOperatorSet.GenEmptyObj(out ho_Wire);

            // These three outputs are created before the try block. The defect type, image index
            // and reference value outputs are created as the first step inside it, so each out
            // parameter holds a vector before any return.
            hvec_o_Wires = new HObjectVector(1);
            hvec_o_FailRegs = new HObjectVector(2);
            hvec_o_DefectValue = new HTupleVector(4);
            try
            {
                // Each placeholder nests one empty tuple inside vectors of decreasing dimension,
                // giving a slot 0 of the expected depth that the per-wire loop below can overwrite
                // by index.
                hvec_o_DefectTypes = new HTupleVector(2).Insert(0,
                                       new HTupleVector(1).Insert(0,
                                          new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdx = new HTupleVector(2).Insert(0,
                                          new HTupleVector(1).Insert(0,
                                             new HTupleVector(new HTuple())));
                hvec_o_RefValue = new HTupleVector(4).Insert(0,
                                     new HTupleVector(3).Insert(0,
                                        new HTupleVector(2).Insert(0,
                                           new HTupleVector(1).Insert(0,
                                              new HTupleVector(new HTuple())))));

                // ho_EmptyObject is regenerated so that the fail-region and wire placeholders
                // built next wrap an object with no regions.
                ho_EmptyObject.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // HDevDisposeHelper disposes the temporary vectors registered with Add when
                    // the using block ends. Take removes the outer result from that list, so only
                    // the finished nested vector survives in hvec_o_FailRegs.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0,
                                        dh.Add(new HObjectVector(1)).Insert(0,
                                           dh.Add(new HObjectVector(ho_EmptyObject)))));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_Wires = dh.Take(dh.Add(new HObjectVector(1)).Insert(0,
                                     dh.Add(new HObjectVector(ho_EmptyObject))));
                }

                // With hv_i_ObjNum = 3 the loop visits indices 0, 1 and 2. With hv_i_ObjNum = 0
                // the end value is -1 and the loop body never runs, so the outputs keep only their
                // slot 0 placeholders.
                HTuple end_val_init = hv_i_ObjNum - 1;
                HTuple step_val_init = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val_init, step_val_init); hv_Index = hv_Index.TupleAdd(step_val_init))
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_o_FailRegs[(int)hv_Index] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0,
                                                            dh.Add(new HObjectVector(ho_EmptyObject))));
                    }
                    // CopyObj(1, -1) copies all objects of ho_EmptyObject, so each wire slot holds
                    // its own empty object rather than sharing the one disposed at the end.
                    hvec_o_Wires[(int)hv_Index] = new HObjectVector(ho_EmptyObject.CopyObj(1, -1));
                    hvec_o_DefectTypes[(int)hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectImgIdx[(int)hv_Index] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    // The defect value slot for each wire is a dimension-3 vector with an empty
                    // tuple at [0][0][0]. Later the loop replaces it with the -2 seeds and then
                    // with the inspection result.
                    hvec_o_DefectValue[(int)hv_Index] = new HTupleVector(3).Insert(0,
                                                           new HTupleVector(2).Insert(0,
                                                              new HTupleVector(1).Insert(0,
                                                                 new HTupleVector(new HTuple()))));
                }

                // -2 marks the run as in progress. Every return path below overwrites it with -1,
                // a negative code from HTV_Gen_HomMat_onWhat, or 0, so -2 does not reach the
                // caller on a normal return.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // hv_BallTypes is only used for this emptiness test. The loops below read
                // hvec_i_BallType entry by entry.
                hv_BallTypes = hvec_i_BallType.ConvertVectorToTuple();
                if ((int)(new HTuple((new HTuple(hv_BallTypes.TupleLength())).TupleEqual(0))) != 0)
                {
                    // An empty ball type list ends the call at once. All locals are disposed, and
                    // the out vectors keep the per-wire empty placeholders built above.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_BallType is empty";
                    ho_EmptyObject.Dispose();
                    ho_UnionRealBalls.Dispose();
                    ho_StartBalls.Dispose();
                    ho_StartBall.Dispose();
                    ho_StopBalls.Dispose();
                    ho_StopBall.Dispose();
                    ho_StartRegs.Dispose();
                    ho_StopRegs.Dispose();
                    ho_StartBallsSorted.Dispose();
                    ho_StopBallsSorted.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_StartRegsSorted.Dispose();
                    ho_StopRegsSorted.Dispose();
                    ho_StartRegsMod2Img.Dispose();
                    ho_StopRegsMod2Img.Dispose();
                    ho_StartRegsMod2ImgSorted.Dispose();
                    ho_StopRegsMod2ImgSorted.Dispose();
                    ho_StartRegsInspect.Dispose();
                    ho_StopRegsInspect.Dispose();
                    ho_RegionAffineTrans.Dispose();
                    ho_StartRegSelected.Dispose();
                    ho_StartBallSelected.Dispose();
                    ho_StopRegSelected.Dispose();
                    ho_StopBallSelected.Dispose();
                    ho_WireRegs.Dispose();
                    ho_Wire.Dispose();
                    hvec_WireObj.Dispose();
                    hvec_FailReg.Dispose();

                    return;
                }

                // All real ball vectors are concatenated into one object only to count them. The
                // return fails with -1 when no ball object exists at all, before any wire is
                // processed.
                ho_UnionRealBalls.Dispose();
                HTV_Vector_to_ObjectConcat_1d(hvec_i_RealBalls, out ho_UnionRealBalls, out hv_RealBallsErrCode,
                    out hv_RealBallsErrStr);
                HOperatorSet.CountObj(ho_UnionRealBalls, out hv_UnionRealBallsNum);
                if ((int)(new HTuple(hv_UnionRealBallsNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_RealBalls is empty";
                    ho_EmptyObject.Dispose();
                    ho_UnionRealBalls.Dispose();
                    ho_StartBalls.Dispose();
                    ho_StartBall.Dispose();
                    ho_StopBalls.Dispose();
                    ho_StopBall.Dispose();
                    ho_StartRegs.Dispose();
                    ho_StopRegs.Dispose();
                    ho_StartBallsSorted.Dispose();
                    ho_StopBallsSorted.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_StartRegsSorted.Dispose();
                    ho_StopRegsSorted.Dispose();
                    ho_StartRegsMod2Img.Dispose();
                    ho_StopRegsMod2Img.Dispose();
                    ho_StartRegsMod2ImgSorted.Dispose();
                    ho_StopRegsMod2ImgSorted.Dispose();
                    ho_StartRegsInspect.Dispose();
                    ho_StopRegsInspect.Dispose();
                    ho_RegionAffineTrans.Dispose();
                    ho_StartRegSelected.Dispose();
                    ho_StartBallSelected.Dispose();
                    ho_StopRegSelected.Dispose();
                    ho_StopBallSelected.Dispose();
                    ho_WireRegs.Dispose();
                    ho_Wire.Dispose();
                    hvec_WireObj.Dispose();
                    hvec_FailReg.Dispose();

                    return;
                }

                // With clip_region set to false, regions moved by AffineTransRegion keep the parts
                // that fall outside the image domain instead of being cut off. The setting applies
                // to the whole HALCON system and is left as set when this method returns.
                HOperatorSet.SetSystem("clip_region", "false");

                // Both transform vectors are created once, before the wire loop, each with an
                // empty slot 0. Each wire then writes the group indices it uses.
                hvec_HomMat2D_Start = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_HomMat2D_Stop = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hv_StartBallNums = new HTuple();
                hv_StopBallNums = new HTuple();

                HTuple end_val_wire = hv_i_ObjNum - 1;
                HTuple step_val_wire = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val_wire, step_val_wire); hv_Index = hv_Index.TupleAdd(step_val_wire))
                {
                    // The group counts are cleared per wire. A wire on the named-reference path
                    // therefore leaves them empty, and the group-wise mapping loop does not run
                    // for it.
                    hv_StartBallNums = new HTuple();
                    hv_StopBallNums = new HTuple();
                    // Layout of hvec_i_WireInspectParas[0][0][wire]: [0] flags (start, stop), [1]
                    // start names, [2] stop names, [3] wire counts per group, [4]/[5] start/stop
                    // sort vectors, [6]/[7] start/stop sort flags.
                    hvec_WireInspectPara = hvec_i_WireInspectParas[0][0][(int)hv_Index];
                    // hv_ObjOnWhatName is the flat list of reference names that
                    // HTV_Gen_HomMat_onWhat receives, together with the frame and IC transform
                    // vectors, to resolve an on-what name into a 2D transform.
                    hv_ObjOnWhatName = hvec_i_ObjOnWhatName.ConvertVectorToTuple();

                    //start region
                    hv_StartOnWhatFlag = hvec_WireInspectPara[0].T[0];
                    if ((int)hv_StartOnWhatFlag != 0)
                    {
                        // On the named-reference path exactly one name is allowed. A tuple of any
                        // other length, including an empty one, aborts with -1 and "start region
                        // with err info".
                        hv_StartParas = hvec_WireInspectPara[1].T.Clone();
                        hv_StartOnWhat = hv_StartParas.Clone();
                        if ((int)(new HTuple((new HTuple(hv_StartParas.TupleLength())).TupleNotEqual(1))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "start region with err info";
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                        // One transform covers the whole start side and is stored in group slot 0.
                        // ho_StartBalls is left empty because no detected balls take part on this
                        // path.
                        HTV_Gen_HomMat_onWhat(hv_StartOnWhat, hv_ObjOnWhatName, hvec_i_RefHomMatMod2ImgFrame,
                            hvec_i_RefHomMatMod2ImgIc, out hv_HomMat2D_Start, out hv_Errcode_HomMat2D, out hv_Errstr_HomMat2D);
                        hvec_HomMat2D_Start[0] = new HTupleVector(hv_HomMat2D_Start).Clone();
                        ho_StartBalls.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_StartBalls);
                    }
                    else
                    {
                        ho_StartBalls.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_StartBalls);
                        // hv_Errcode_HomMat2D is cleared first, so an empty result after the loops
                        // means that no requested name matched any ball type entry and no
                        // transform was computed.
                        hv_StartParas = hvec_WireInspectPara[1].T.Clone();
                        hv_Errcode_HomMat2D = new HTuple();
                        // Each requested start type name becomes one group. TypeIdx is the group
                        // index used for hvec_HomMat2D_Start and hv_StartBallNums, so the order of
                        // names decides the order of groups in ho_StartBalls.
                        for (hv_TypeIdx = 0; (int)hv_TypeIdx <= (int)((new HTuple(hv_StartParas.TupleLength())) - 1); hv_TypeIdx = (int)hv_TypeIdx + 1)
                        {
                            hv_BallTypeNum = new HTuple(hvec_i_BallType.Length);
                            HTuple end_val_type = hv_BallTypeNum - 1;
                            HTuple step_val_type = 1;
                            // The ball type list is scanned from the start, and the break after a
                            // match means that only the first entry with an equal name is used. A
                            // name with no match adds no group and calls no transform.
                            for (hv_BallIdx = 0; hv_BallIdx.Continue(end_val_type, step_val_type); hv_BallIdx = hv_BallIdx.TupleAdd(step_val_type))
                            {
                                // Each ball type entry carries the type name at [0] and the
                                // on-what reference name at [1]. Entry k of the type list also
                                // selects entry k of hvec_i_RealBalls.
                                hv_BallTypeName = hvec_i_BallType[(int)hv_BallIdx].T[0];
                                if ((int)(new HTuple(hv_BallTypeName.TupleEqual(hv_StartParas.TupleSelect(hv_TypeIdx)))) != 0)
                                {
                                    hv_StartOnWhat = hvec_i_BallType[(int)hv_BallIdx].T[1];
                                    HTV_Gen_HomMat_onWhat(hv_StartOnWhat, hv_ObjOnWhatName, hvec_i_RefHomMatMod2ImgFrame,
                                        hvec_i_RefHomMatMod2ImgIc, out hv_HomMat2D_Start, out hv_Errcode_HomMat2D, out hv_Errstr_HomMat2D);
                                    hvec_HomMat2D_Start[(int)hv_TypeIdx] = new HTupleVector(hv_HomMat2D_Start).Clone();
                                    ho_StartBall.Dispose();
                                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                                    {
                                        // The detected balls of the matched type are copied, so
                                        // disposing ho_StartBall on the next match does not affect
                                        // hvec_i_RealBalls.
                                        ho_StartBall = hvec_i_RealBalls[(int)hv_BallIdx].O.CopyObj(1, -1);
                                    }
                                    HOperatorSet.CountObj(ho_StartBall, out hv_Number);
                                    if (hv_StartBallNums == null)
                                        hv_StartBallNums = new HTuple();
                                    // With two start types holding 3 and 2 balls, hv_StartBallNums
                                    // becomes [3, 2], and ho_StartBalls holds the three balls of
                                    // type 0 followed by the two of type 1.
                                    hv_StartBallNums[hv_TypeIdx] = hv_Number;
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StartBalls, ho_StartBall, out ExpTmpOutVar_0);
                                        ho_StartBalls.Dispose();
                                        ho_StartBalls = ExpTmpOutVar_0;
                                    }
                                    break;
                                }
                            }
                            // hv_Errcode_HomMat2D holds the code of the most recent transform
                            // call. A negative code stops the outer loop, and the test below then
                            // aborts the method.
                            if ((int)(new HTuple(hv_Errcode_HomMat2D.TupleLength())) != 0 && (int)(new HTuple(hv_Errcode_HomMat2D.TupleLess(0))) != 0)
                            {
                                break;
                            }
                        }
                    }
                    if ((int)(new HTuple((new HTuple(hv_Errcode_HomMat2D.TupleLength())).TupleEqual(0))) != 0)
                    {
                        // Six -2 values take the place of a 2D transform (six entries) when none
                        // was computed. Their sum, -12, is what the validity test further down
                        // looks for, and a side marked this way gets no inspection regions.
                        hvec_HomMat2D_Start[0] = new HTupleVector((((((new HTuple(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2));
                    }
                    else
                    {
                        // The loop above stops at the first failed HTV_Gen_HomMat_onWhat call, so
                        // a failure of any start name is tested here.
                        if ((int)(new HTuple(hv_Errcode_HomMat2D.TupleLess(0))) != 0)
                        {
                            // A negative code from HTV_Gen_HomMat_onWhat is passed to the caller
                            // unchanged together with its message. Wires processed earlier keep
                            // their results in the outputs.
                            hv_o_ErrCode = hv_Errcode_HomMat2D.Clone();
                            hv_o_ErrStr = hv_Errstr_HomMat2D.Clone();
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                    }

                    //stop region
                    hv_StopOnWhatFlag = hvec_WireInspectPara[0].T[1];
                    if ((int)hv_StopOnWhatFlag != 0)
                    {
                        // As on the start side, the named-reference path needs exactly one stop
                        // name. Otherwise it returns -1 with "stop region with err info".
                        hv_StopParas = hvec_WireInspectPara[2].T.Clone();
                        hv_StopOnWhat = hv_StopParas.Clone();
                        if ((int)(new HTuple((new HTuple(hv_StopParas.TupleLength())).TupleNotEqual(1))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "stop region with err info";
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                        HTV_Gen_HomMat_onWhat(hv_StopOnWhat, hv_ObjOnWhatName, hvec_i_RefHomMatMod2ImgFrame,
                            hvec_i_RefHomMatMod2ImgIc, out hv_HomMat2D_Stop, out hv_Errcode_HomMat2D, out hv_Errstr_HomMat2D);
                        hvec_HomMat2D_Stop[0] = new HTupleVector(hv_HomMat2D_Stop).Clone();
                        ho_StopBalls.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_StopBalls);
                    }
                    else
                    {
                        ho_StopBalls.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_StopBalls);
                        // Clearing the code here means a start-side code does not count for the
                        // stop side. Only stop-side transform calls decide the sentinel or the
                        // abort below.
                        hv_StopParas = hvec_WireInspectPara[2].T.Clone();
                        hv_Errcode_HomMat2D = new HTuple();
                        for (hv_TypeIdx = 0; (int)hv_TypeIdx <= (int)((new HTuple(hv_StopParas.TupleLength())) - 1); hv_TypeIdx = (int)hv_TypeIdx + 1)
                        {
                            hv_BallTypeNum = new HTuple(hvec_i_BallType.Length);
                            HTuple end_val_type = hv_BallTypeNum - 1;
                            HTuple step_val_type = 1;
                            for (hv_BallIdx = 0; hv_BallIdx.Continue(end_val_type, step_val_type); hv_BallIdx = hv_BallIdx.TupleAdd(step_val_type))
                            {
                                hv_BallTypeName = hvec_i_BallType[(int)hv_BallIdx].T[0];
                                if ((int)(new HTuple(hv_BallTypeName.TupleEqual(hv_StopParas.TupleSelect(hv_TypeIdx)))) != 0)
                                {
                                    hv_StopOnWhat = hvec_i_BallType[(int)hv_BallIdx].T[1];
                                    HTV_Gen_HomMat_onWhat(hv_StopOnWhat, hv_ObjOnWhatName, hvec_i_RefHomMatMod2ImgFrame,
                                        hvec_i_RefHomMatMod2ImgIc, out hv_HomMat2D_Stop, out hv_Errcode_HomMat2D, out hv_Errstr_HomMat2D);
                                    hvec_HomMat2D_Stop[(int)hv_TypeIdx] = new HTupleVector(hv_HomMat2D_Stop).Clone();
                                    ho_StopBall.Dispose();
                                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                                    {
                                        ho_StopBall = hvec_i_RealBalls[(int)hv_BallIdx].O.CopyObj(1, -1);
                                    }
                                    HOperatorSet.CountObj(ho_StopBall, out hv_Number);
                                    if (hv_StopBallNums == null)
                                        hv_StopBallNums = new HTuple();
                                    hv_StopBallNums[hv_TypeIdx] = hv_Number;
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StopBalls, ho_StopBall, out ExpTmpOutVar_0);
                                        ho_StopBalls.Dispose();
                                        ho_StopBalls = ExpTmpOutVar_0;
                                    }
                                    break;
                                }
                            }
                            if ((int)(new HTuple(hv_Errcode_HomMat2D.TupleLength())) != 0 && (int)(new HTuple(hv_Errcode_HomMat2D.TupleLess(0))) != 0)
                            {
                                break;
                            }
                        }
                    }
                    // If no stop type name matched, stop slot 0 gets the -12-sum sentinel, which
                    // blocks the mapping step for this wire. The stop inspection regions then stay
                    // empty.
                    if ((int)(new HTuple((new HTuple(hv_Errcode_HomMat2D.TupleLength())).TupleEqual(0))) != 0)
                    {
                        hvec_HomMat2D_Stop[0] = new HTupleVector((((((new HTuple(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2)).TupleConcat(-2));
                    }
                    else
                    {
                        if ((int)(new HTuple(hv_Errcode_HomMat2D.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = hv_Errcode_HomMat2D.Clone();
                            hv_o_ErrStr = hv_Errstr_HomMat2D.Clone();
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                    }

                    //reference regions of the wire
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // The current wire's object vector is cloned, so reading or disposing its
                        // parts does not touch the caller's hvec_i_WireObjs.
                        hvec_WireObj = hvec_i_WireObjs.At((int)hv_Index).Clone();
                    }
                    ho_StartRegs.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_StartRegs = hvec_WireObj[0].O.CopyObj(1, -1);
                    }
                    // The seed has one slot per start reference region. Each slot's [0][0] holds
                    // -2, which is the default value HTV_Wire_Inspect_MVP receives for a region
                    // before any measurement.
                    hvec_DefectValueInit = new HTupleVector(3).Insert(0,
                                              new HTupleVector(2).Insert(0,
                                                 new HTupleVector(1).Insert(0,
                                                    new HTupleVector(new HTuple()))));
                    HOperatorSet.CountObj(ho_StartRegs, out hv_StartRegNum);
                    HTuple end_val_reg = hv_StartRegNum - 1;
                    HTuple step_val_reg = 1;
                    // With two start regions, slots 0 and 1 each get a -2 tuple. The defect and
                    // reference outputs for this wire get copies of the whole seed, which stay in
                    // place if a later return ends the call before the inspection runs.
                    for (hv_RegIdx = 0; hv_RegIdx.Continue(end_val_reg, step_val_reg); hv_RegIdx = hv_RegIdx.TupleAdd(step_val_reg))
                    {
                        hvec_DefectValueInit[(int)hv_RegIdx][0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)));
                        hvec_o_DefectValue[(int)hv_Index] = hvec_DefectValueInit.Clone();
                        hvec_o_RefValue[(int)hv_Index] = hvec_DefectValueInit.Clone();
                    }
                    ho_StopRegs.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_StopRegs = hvec_WireObj[1].O.CopyObj(1, -1);
                    }

                    //sort the balls
                    ho_StartBallsSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StartBallsSorted);
                    ho_StopBallsSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StopBallsSorted);
                    hv_StartSortVec = hvec_WireInspectPara[4].T.Clone();
                    hv_StopSortVec = hvec_WireInspectPara[5].T.Clone();
                    hv_StartSortFlag = hvec_WireInspectPara[6].T.Clone();
                    hv_StopSortFlag = hvec_WireInspectPara[7].T.Clone();
                    // Sorting has no meaning on the named-reference path, where there are no
                    // detected balls, so the flags are forced off there whatever the parameters
                    // say.
                    if ((int)hv_StartOnWhatFlag != 0)
                    {
                        hv_StartSortFlag = 0;
                    }
                    if ((int)hv_StopOnWhatFlag != 0)
                    {
                        hv_StopSortFlag = 0;
                    }
                    // The sort vector needs exactly one entry per collected start ball. With 5
                    // balls and a vector of length 4 the method returns -1 with the mismatch
                    // message.
                    if ((int)hv_StartSortFlag != 0)
                    {
                        HOperatorSet.CountObj(ho_StartBalls, out hv_StartBallsNum);
                        hv_SortVecLen = new HTuple(hv_StartSortVec.TupleLength());
                        if ((int)(new HTuple(hv_StartBallsNum.TupleNotEqual(hv_SortVecLen))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "number mismatch of start region and sort_vec";
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                        HTuple end_val_sort = hv_StartBallsNum - 1;
                        HTuple step_val_sort = 1;
                        // Entry i of the sort vector is a 1-based index into ho_StartBalls. With a
                        // vector of [2, 3, 1], the sorted set is ball 2, then ball 3, then ball 1.
                        for (hv_SortIdx = 0; hv_SortIdx.Continue(end_val_sort, step_val_sort); hv_SortIdx = hv_SortIdx.TupleAdd(step_val_sort))
                        {
                            hv_SelectIdx = hv_StartSortVec.TupleSelect(hv_SortIdx);
                            ho_ObjectSelected.Dispose();
                            HOperatorSet.SelectObj(ho_StartBalls, out ho_ObjectSelected, hv_SelectIdx);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConcatObj(ho_StartBallsSorted, ho_ObjectSelected, out ExpTmpOutVar_0);
                                ho_StartBallsSorted.Dispose();
                                ho_StartBallsSorted = ExpTmpOutVar_0;
                            }
                        }
                    }
                    else
                    {
                        // Without sorting, the balls keep their group-by-group order. They are
                        // copied so that the later Dispose of ho_StartBallsSorted does not free
                        // ho_StartBalls.
                        ho_StartBallsSorted.Dispose();
                        ho_StartBallsSorted = ho_StartBalls.CopyObj(1, -1);
                    }
                    if ((int)hv_StopSortFlag != 0)
                    {
                        HOperatorSet.CountObj(ho_StopBalls, out hv_StopBallsNum);
                        hv_SortVecLen = new HTuple(hv_StopSortVec.TupleLength());
                        if ((int)(new HTuple(hv_StopBallsNum.TupleNotEqual(hv_SortVecLen))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "number mismatch of stop region and sort_vec";
                            ho_EmptyObject.Dispose();
                            ho_UnionRealBalls.Dispose();
                            ho_StartBalls.Dispose();
                            ho_StartBall.Dispose();
                            ho_StopBalls.Dispose();
                            ho_StopBall.Dispose();
                            ho_StartRegs.Dispose();
                            ho_StopRegs.Dispose();
                            ho_StartBallsSorted.Dispose();
                            ho_StopBallsSorted.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_StartRegsSorted.Dispose();
                            ho_StopRegsSorted.Dispose();
                            ho_StartRegsMod2Img.Dispose();
                            ho_StopRegsMod2Img.Dispose();
                            ho_StartRegsMod2ImgSorted.Dispose();
                            ho_StopRegsMod2ImgSorted.Dispose();
                            ho_StartRegsInspect.Dispose();
                            ho_StopRegsInspect.Dispose();
                            ho_RegionAffineTrans.Dispose();
                            ho_StartRegSelected.Dispose();
                            ho_StartBallSelected.Dispose();
                            ho_StopRegSelected.Dispose();
                            ho_StopBallSelected.Dispose();
                            ho_WireRegs.Dispose();
                            ho_Wire.Dispose();
                            hvec_WireObj.Dispose();
                            hvec_FailReg.Dispose();

                            return;
                        }
                        HTuple end_val_sort = hv_StopBallsNum - 1;
                        HTuple step_val_sort = 1;
                        for (hv_SortIdx = 0; hv_SortIdx.Continue(end_val_sort, step_val_sort); hv_SortIdx = hv_SortIdx.TupleAdd(step_val_sort))
                        {
                            hv_SelectIdx = hv_StopSortVec.TupleSelect(hv_SortIdx);
                            ho_ObjectSelected.Dispose();
                            HOperatorSet.SelectObj(ho_StopBalls, out ho_ObjectSelected, hv_SelectIdx);
                            {
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.ConcatObj(ho_StopBallsSorted, ho_ObjectSelected, out ExpTmpOutVar_0);
                                ho_StopBallsSorted.Dispose();
                                ho_StopBallsSorted = ExpTmpOutVar_0;
                            }
                        }
                    }
                    else
                    {
                        ho_StopBallsSorted.Dispose();
                        ho_StopBallsSorted = ho_StopBalls.CopyObj(1, -1);
                    }

                    //map the reference regions into the image
                    ho_StartRegsSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StartRegsSorted);
                    ho_StopRegsSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StopRegsSorted);
                    ho_StartRegsMod2Img.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StartRegsMod2Img);
                    ho_StopRegsMod2Img.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StopRegsMod2Img);
                    ho_StartRegsMod2ImgSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StartRegsMod2ImgSorted);
                    ho_StopRegsMod2ImgSorted.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StopRegsMod2ImgSorted);
                    ho_StartRegsInspect.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StartRegsInspect);
                    ho_StopRegsInspect.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_StopRegsInspect);

                    // The loop sums the transform in slot 0 of hvec_HomMat2D_Start. A sum of -12
                    // matches the sentinel and clears the flag. The stop loop below does the same
                    // for hvec_HomMat2D_Stop.
                    hv_StartHomValid = 1;
                    HTuple end_val_hs = new HTuple(hvec_HomMat2D_Start.Length);
                    HTuple step_val_hs = 1;
                    for (hv_BallIdx = 0; hv_BallIdx.Continue(end_val_hs, step_val_hs); hv_BallIdx = hv_BallIdx.TupleAdd(step_val_hs))
                    {
                        HOperatorSet.TupleSum(hvec_HomMat2D_Start[0].T, out hv_HomSum);
                        if ((int)(new HTuple(hv_HomSum.TupleEqual(-12))) != 0)
                        {
                            hv_StartHomValid = 0;
                            break;
                        }
                    }
                    hv_StopHomValid = 1;
                    HTuple end_val_hp = new HTuple(hvec_HomMat2D_Stop.Length);
                    HTuple step_val_hp = 1;
                    for (hv_BallIdx = 0; hv_BallIdx.Continue(end_val_hp, step_val_hp); hv_BallIdx = hv_BallIdx.TupleAdd(step_val_hp))
                    {
                        HOperatorSet.TupleSum(hvec_HomMat2D_Stop[0].T, out hv_HomSum);
                        if ((int)(new HTuple(hv_HomSum.TupleEqual(-12))) != 0)
                        {
                            hv_StopHomValid = 0;
                            break;
                        }
                    }

                    // Regions are mapped only when both sides have usable transforms. Otherwise
                    // the wire is still inspected, but with empty start and stop inspect regions.
                    if ((int)(hv_StartHomValid.TupleAnd(hv_StopHomValid)) != 0)
                    {
                        // On the named-reference path all start reference regions are moved by the
                        // single transform, and the result is used directly as the start inspect
                        // set.
                        if ((int)hv_StartOnWhatFlag != 0)
                        {
                            hv_HomMat2D_Start = hvec_HomMat2D_Start[0].T.Clone();
                            ho_StartRegsInspect.Dispose();
                            HOperatorSet.AffineTransRegion(ho_StartRegs, out ho_StartRegsInspect, hv_HomMat2D_Start,
                                "nearest_neighbor");
                        }
                        else
                        {
                            // This step puts the reference regions into the order of the
                            // concatenated ball list. For each position RegNo, TupleFind returns
                            // the 0-based index i where the sort vector equals RegNo, and region i
                            // + 1 is selected. With a vector of [2, 3, 1] the result is region 3,
                            // region 1, region 2.
                            if ((int)hv_StartSortFlag != 0)
                            {
                                HOperatorSet.CountObj(ho_StartRegs, out hv_StartRegsNum);
                                HTuple end_val_find = hv_StartRegsNum;
                                HTuple step_val_find = 1;
                                for (hv_RegNo = 1; hv_RegNo.Continue(end_val_find, step_val_find); hv_RegNo = hv_RegNo.TupleAdd(step_val_find))
                                {
                                    HOperatorSet.TupleFind(hv_StartSortVec, hv_RegNo, out hv_FoundIdx);
                                    ho_ObjectSelected.Dispose();
                                    HOperatorSet.SelectObj(ho_StartRegs, out ho_ObjectSelected, hv_FoundIdx + 1);
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StartRegsSorted, ho_ObjectSelected, out ExpTmpOutVar_0);
                                        ho_StartRegsSorted.Dispose();
                                        ho_StartRegsSorted = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            else
                            {
                                ho_StartRegsSorted.Dispose();
                                ho_StartRegsSorted = ho_StartRegs.CopyObj(1, -1);
                            }
                            // Positions are consumed group by group. With hv_StartBallNums = [3,
                            // 2], objects 1 to 3 are moved by the transform of group 0 and objects
                            // 4 to 5 by that of group 1, so each region takes the transform of the
                            // ball type group its position falls in.
                            hv_FirstIdx = 1;
                            for (hv_GroupIdx = 0; (int)hv_GroupIdx <= (int)((new HTuple(hv_StartBallNums.TupleLength())) - 1); hv_GroupIdx = (int)hv_GroupIdx + 1)
                            {
                                hv_LastIdx = hv_FirstIdx + hv_StartBallNums.TupleSelect(hv_GroupIdx) - 1;
                                hv_HomMat2D_StartGroup = hvec_HomMat2D_Start[(int)hv_GroupIdx].T.Clone();
                                HTuple end_val_obj = hv_LastIdx;
                                HTuple step_val_obj = 1;
                                for (hv_ObjIdx = hv_FirstIdx; hv_ObjIdx.Continue(end_val_obj, step_val_obj); hv_ObjIdx = hv_ObjIdx.TupleAdd(step_val_obj))
                                {
                                    ho_ObjectSelected.Dispose();
                                    HOperatorSet.SelectObj(ho_StartRegsSorted, out ho_ObjectSelected, hv_ObjIdx);
                                    ho_RegionAffineTrans.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_ObjectSelected, out ho_RegionAffineTrans, hv_HomMat2D_StartGroup,
                                        "nearest_neighbor");
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StartRegsMod2Img, ho_RegionAffineTrans, out ExpTmpOutVar_0);
                                        ho_StartRegsMod2Img.Dispose();
                                        ho_StartRegsMod2Img = ExpTmpOutVar_0;
                                    }
                                }
                                hv_FirstIdx = hv_LastIdx + 1;
                            }
                            // This loop returns to reference region order and pairs each region
                            // with its ball. For region RegNo it takes the mapped object at
                            // sort-vector position RegNo - 1 and the sorted ball RegNo. With [2,
                            // 3, 1], region 1 pairs with concatenated ball 2, and so on. Even when
                            // the sort flag is off, the sort vector is read here, so it needs an
                            // entry per start region.
                            HOperatorSet.CountObj(ho_StartRegs, out hv_StartRegsNum);
                            HTuple end_val_sel = hv_StartRegsNum;
                            HTuple step_val_sel = 1;
                            for (hv_RegNo = 1; hv_RegNo.Continue(end_val_sel, step_val_sel); hv_RegNo = hv_RegNo.TupleAdd(step_val_sel))
                            {
                                hv_SelectIdx = hv_StartSortVec.TupleSelect(hv_RegNo - 1);
                                ho_StartRegSelected.Dispose();
                                HOperatorSet.SelectObj(ho_StartRegsMod2Img, out ho_StartRegSelected, hv_SelectIdx);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StartRegsMod2ImgSorted, ho_StartRegSelected, out ExpTmpOutVar_0);
                                    ho_StartRegsMod2ImgSorted.Dispose();
                                    ho_StartRegsMod2ImgSorted = ExpTmpOutVar_0;
                                }
                                ho_StartBallSelected.Dispose();
                                HOperatorSet.SelectObj(ho_StartBallsSorted, out ho_StartBallSelected, hv_RegNo);
                                HOperatorSet.AreaCenter(ho_StartBallSelected, out hv_AreaStart, out hv_Row, out hv_Column);
                                // A ball with zero area, for example an empty object standing for
                                // a ball that was not found, is replaced by the mapped reference
                                // region. Otherwise the detected ball itself becomes the start
                                // inspect region.
                                if ((int)(new HTuple(hv_AreaStart.TupleEqual(0))) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StartRegsInspect, ho_StartRegSelected, out ExpTmpOutVar_0);
                                    ho_StartRegsInspect.Dispose();
                                    ho_StartRegsInspect = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StartRegsInspect, ho_StartBallSelected, out ExpTmpOutVar_0);
                                    ho_StartRegsInspect.Dispose();
                                    ho_StartRegsInspect = ExpTmpOutVar_0;
                                }
                            }
                        }
                        // The stop side repeats the start-side mapping: one transform on the
                        // named-reference path, or reordering, group-wise mapping and ball
                        // substitution driven by hv_StopSortVec and hv_StopBallNums.
                        if ((int)hv_StopOnWhatFlag != 0)
                        {
                            hv_HomMat2D_Stop = hvec_HomMat2D_Stop[0].T.Clone();
                            ho_StopRegsInspect.Dispose();
                            HOperatorSet.AffineTransRegion(ho_StopRegs, out ho_StopRegsInspect, hv_HomMat2D_Stop,
                                "nearest_neighbor");
                        }
                        else
                        {
                            if ((int)hv_StopSortFlag != 0)
                            {
                                HOperatorSet.CountObj(ho_StopRegs, out hv_StopRegsNum);
                                HTuple end_val_find = hv_StopRegsNum;
                                HTuple step_val_find = 1;
                                for (hv_RegNo = 1; hv_RegNo.Continue(end_val_find, step_val_find); hv_RegNo = hv_RegNo.TupleAdd(step_val_find))
                                {
                                    HOperatorSet.TupleFind(hv_StopSortVec, hv_RegNo, out hv_FoundIdx);
                                    ho_ObjectSelected.Dispose();
                                    HOperatorSet.SelectObj(ho_StopRegs, out ho_ObjectSelected, hv_FoundIdx + 1);
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StopRegsSorted, ho_ObjectSelected, out ExpTmpOutVar_0);
                                        ho_StopRegsSorted.Dispose();
                                        ho_StopRegsSorted = ExpTmpOutVar_0;
                                    }
                                }
                            }
                            else
                            {
                                ho_StopRegsSorted.Dispose();
                                ho_StopRegsSorted = ho_StopRegs.CopyObj(1, -1);
                            }
                            // Stop groups advance the 1-based position window in the same way.
                            // With hv_StopBallNums = [1, 4], object 1 uses stop transform 0 and
                            // objects 2 to 5 use stop transform 1.
                            hv_FirstIdx = 1;
                            for (hv_GroupIdx = 0; (int)hv_GroupIdx <= (int)((new HTuple(hv_StopBallNums.TupleLength())) - 1); hv_GroupIdx = (int)hv_GroupIdx + 1)
                            {
                                hv_LastIdx = hv_FirstIdx + hv_StopBallNums.TupleSelect(hv_GroupIdx) - 1;
                                hv_HomMat2D_StopGroup = hvec_HomMat2D_Stop[(int)hv_GroupIdx].T.Clone();
                                HTuple end_val_obj = hv_LastIdx;
                                HTuple step_val_obj = 1;
                                for (hv_ObjIdx = hv_FirstIdx; hv_ObjIdx.Continue(end_val_obj, step_val_obj); hv_ObjIdx = hv_ObjIdx.TupleAdd(step_val_obj))
                                {
                                    ho_ObjectSelected.Dispose();
                                    HOperatorSet.SelectObj(ho_StopRegsSorted, out ho_ObjectSelected, hv_ObjIdx);
                                    ho_RegionAffineTrans.Dispose();
                                    HOperatorSet.AffineTransRegion(ho_ObjectSelected, out ho_RegionAffineTrans, hv_HomMat2D_StopGroup,
                                        "nearest_neighbor");
                                    {
                                        HObject ExpTmpOutVar_0;
                                        HOperatorSet.ConcatObj(ho_StopRegsMod2Img, ho_RegionAffineTrans, out ExpTmpOutVar_0);
                                        ho_StopRegsMod2Img.Dispose();
                                        ho_StopRegsMod2Img = ExpTmpOutVar_0;
                                    }
                                }
                                hv_FirstIdx = hv_LastIdx + 1;
                            }
                            HOperatorSet.CountObj(ho_StopRegs, out hv_StopRegsNum);
                            HTuple end_val_sel = hv_StopRegsNum;
                            HTuple step_val_sel = 1;
                            for (hv_RegNo = 1; hv_RegNo.Continue(end_val_sel, step_val_sel); hv_RegNo = hv_RegNo.TupleAdd(step_val_sel))
                            {
                                hv_SelectIdx = hv_StopSortVec.TupleSelect(hv_RegNo - 1);
                                ho_StopRegSelected.Dispose();
                                HOperatorSet.SelectObj(ho_StopRegsMod2Img, out ho_StopRegSelected, hv_SelectIdx);
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StopRegsMod2ImgSorted, ho_StopRegSelected, out ExpTmpOutVar_0);
                                    ho_StopRegsMod2ImgSorted.Dispose();
                                    ho_StopRegsMod2ImgSorted = ExpTmpOutVar_0;
                                }
                                ho_StopBallSelected.Dispose();
                                HOperatorSet.SelectObj(ho_StopBallsSorted, out ho_StopBallSelected, hv_RegNo);
                                HOperatorSet.AreaCenter(ho_StopBallSelected, out hv_AreaStop, out hv_Row, out hv_Column);
                                // An empty stop ball gives way to the mapped reference region, and
                                // a stop ball with area is used as is, in the same way as for
                                // start regions.
                                if ((int)(new HTuple(hv_AreaStop.TupleEqual(0))) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StopRegsInspect, ho_StopRegSelected, out ExpTmpOutVar_0);
                                    ho_StopRegsInspect.Dispose();
                                    ho_StopRegsInspect = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_StopRegsInspect, ho_StopBallSelected, out ExpTmpOutVar_0);
                                    ho_StopRegsInspect.Dispose();
                                    ho_StopRegsInspect = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }

                    //wire inspection
                    ho_WireRegs.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_WireRegs = hvec_WireObj[2].O.CopyObj(1, -1);
                    }
                    hv_InspectRegNum = hvec_WireInspectPara[3].T.Clone();
                    hvec_RegionInspectParas = hvec_i_WireInspectParas[1][(int)hv_Index];
                    ho_Wire.Dispose();
                    // The previous wire's result objects are disposed before the call writes new
                    // ones into these out variables.
                    hvec_FailReg.Dispose();
                    // HTV_Wire_Inspect_MVP gets the mapped or substituted start and stop inspect
                    // regions and also the raw start and stop reference regions, plus the -2 seed
                    // values. It returns the wire object, fail regions, defect types, image
                    // indices, defect values and reference values for this wire.
                    HTV_Wire_Inspect_MVP(ho_i_Imgs, ho_StartRegsInspect, ho_StopRegsInspect, ho_StartRegs, ho_StopRegs,
                        ho_WireRegs, out ho_Wire, out hvec_FailReg, hv_InspectRegNum, hvec_RegionInspectParas,
                        hvec_DefectValueInit, out hvec_DefectTypes, out hvec_DefectImgIdx, out hvec_DefectValue,
                        out hvec_RefValue, out hv_Errcode_Wire_Inspect_MVP, out hv_Errstr_Wire_Inspect_MVP);
                    // The results are cloned or copied into the wire's output slot so that
                    // disposing or reusing the locals in the next iteration leaves the stored
                    // results intact.
                    hvec_o_FailRegs[(int)hv_Index] = hvec_FailReg.Clone();
                    hvec_o_Wires[(int)hv_Index] = new HObjectVector(ho_Wire.CopyObj(1, -1));
                    hvec_o_DefectTypes[(int)hv_Index] = hvec_DefectTypes.Clone();
                    hvec_o_DefectValue[(int)hv_Index] = hvec_DefectValue.Clone();
                    hvec_o_DefectImgIdx[(int)hv_Index] = hvec_DefectImgIdx.Clone();
                    hvec_o_RefValue[(int)hv_Index] = hvec_RefValue.Clone();
                }

                // Success is reported only after the last wire has been stored.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Wires inspect successful";

                // All local HALCON objects and both local object vectors are released on the
                // success path, in the same way as on each early return.
                ho_EmptyObject.Dispose();
                ho_UnionRealBalls.Dispose();
                ho_StartBalls.Dispose();
                ho_StartBall.Dispose();
                ho_StopBalls.Dispose();
                ho_StopBall.Dispose();
                ho_StartRegs.Dispose();
                ho_StopRegs.Dispose();
                ho_StartBallsSorted.Dispose();
                ho_StopBallsSorted.Dispose();
                ho_ObjectSelected.Dispose();
                ho_StartRegsSorted.Dispose();
                ho_StopRegsSorted.Dispose();
                ho_StartRegsMod2Img.Dispose();
                ho_StopRegsMod2Img.Dispose();
                ho_StartRegsMod2ImgSorted.Dispose();
                ho_StopRegsMod2ImgSorted.Dispose();
                ho_StartRegsInspect.Dispose();
                ho_StopRegsInspect.Dispose();
                ho_RegionAffineTrans.Dispose();
                ho_StartRegSelected.Dispose();
                ho_StartBallSelected.Dispose();
                ho_StopRegSelected.Dispose();
                ho_StopBallSelected.Dispose();
                ho_WireRegs.Dispose();
                ho_Wire.Dispose();
                hvec_WireObj.Dispose();
                hvec_FailReg.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_EmptyObject.Dispose();
                ho_UnionRealBalls.Dispose();
                ho_StartBalls.Dispose();
                ho_StartBall.Dispose();
                ho_StopBalls.Dispose();
                ho_StopBall.Dispose();
                ho_StartRegs.Dispose();
                ho_StopRegs.Dispose();
                ho_StartBallsSorted.Dispose();
                ho_StopBallsSorted.Dispose();
                ho_ObjectSelected.Dispose();
                ho_StartRegsSorted.Dispose();
                ho_StopRegsSorted.Dispose();
                ho_StartRegsMod2Img.Dispose();
                ho_StopRegsMod2Img.Dispose();
                ho_StartRegsMod2ImgSorted.Dispose();
                ho_StopRegsMod2ImgSorted.Dispose();
                ho_StartRegsInspect.Dispose();
                ho_StopRegsInspect.Dispose();
                ho_RegionAffineTrans.Dispose();
                ho_StartRegSelected.Dispose();
                ho_StartBallSelected.Dispose();
                ho_StopRegSelected.Dispose();
                ho_StopBallSelected.Dispose();
                ho_WireRegs.Dispose();
                ho_Wire.Dispose();
                hvec_WireObj.Dispose();
                hvec_FailReg.Dispose();

                // Rethrowing the caught object passes the HALCON error to the caller. The reported
                // stack trace then begins at this line.
                throw HDevExpDefaultException;
            }
        }
    }
}
