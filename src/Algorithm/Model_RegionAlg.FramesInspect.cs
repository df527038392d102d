/*
 * Runs frame, peg and bridge inspections for each of hv_i_ObjNum objects and collects the results
 * into output vectors indexed by object: fail regions, defect types, image indexes, defect values
 * and reference values. For each object the main loop reads three enable flags, three image
 * indexes and the parameter tuples for each check from hvec_i_FrameInspectParas. It then calls
 * HTV_Frame_Inspect, PRITAVEL_PegRack_Inspect and PRITAVEL_Bridge_Inspect in that fixed order,
 * each on the image chosen for that check. The three checks share one set of parameter locals and
 * one accumulating fail region, so each branch loads its own parameters before its call.
 * get_subvector_param is a separate helper that cuts a keyed vector into slices between matching
 * start and end keys.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        // Short Description: The function realize the whole frame inspection. 
        public static void HTV_frames_inspect(HObject ho_i_Imgs, HObjectVector hvec_i_FrameObjs,
                                              HObject ho_i_RejectReg, out HObjectVector hvec_o_FailRegs,
                                              HTuple hv_i_ObjNum,
                                              HTupleVector hvec_i_FrameInspectParas, HTupleVector hvec_i_HomMatMod2Img, out HTupleVector hvec_o_DefectTypes,
                                              out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx,
                                              out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_EmptyReg = null;
            // FailReg collects every fail region of the current object. The three Show1 objects
            // are copies of the frame, peg and bridge regions taken from entries 2, 3 and 4 of
            // that object's frame vector.
            HObject ho_FailReg = null, ho_FrameShow1 = null;
            HObject ho_PegShow1 = null, ho_BridgeShow1 = null, ho_FrameReg = null;
            HObject ho_Img = null, ho_PegReg = null, ho_BridgeReg = null;
            // Local control variables 
            HObjectVector hvec_FrameObjss = new HObjectVector(1);

            // DefectType and FailImgIdxs are rebuilt for each object and grow by one value for
            // each check that runs, so their length equals the number of checks that ran, from 0
            // to 3.
            HTuple hv_DefectType = null, hv_FailImgIdxs = new HTuple();
            HTuple hv_ind = null, hv_FrameCheckEnable = new HTuple();
            HTuple hv_PegCheckEnable = new HTuple(), hv_BridgeCheckEnable = new HTuple();
            HTuple hv_Operators = new HTuple(), hv_Method = new HTuple();
            HTuple hv_AbsTh = new HTuple(), hv_RelTh = new HTuple();
            HTuple hv_AreaTh = new HTuple(), hv_CloseSize = new HTuple();
            HTuple hv_MinLength = new HTuple(), hv_MinWidth = new HTuple();
            HTuple hv_MinArea = new HTuple(), hv_FrameCheckPara = new HTuple();
            HTuple hv_PegCheckPara = new HTuple(), hv_BridgeCheckPara = new HTuple();
            HTuple hv_HomMatMod2Img = new HTuple(), hv_MatExist = new HTuple();
            HTuple hv_iiDefectType = new HTuple(), hv_iiDefectImgIdx = new HTuple();
            HTuple hv_iiErrCode = new HTuple(), hv_iiErrStr = new HTuple();
            HTuple hv_ImageIndexs = new HTuple(), hv_ThreshPara = new HTuple();
            // Unlike the tuples above, DefectValue and RefValue use fixed slots 0, 1 and 2 for
            // frame, peg and bridge. Every slot is written for each object, whether or not its
            // check runs.
            HTupleVector hvec_DefectValue = new HTupleVector(2), hvec_RefValue = new HTupleVector(2);
            HTupleVector hvec_CheckPara = new HTupleVector(1), hvec_iiDefectValue = new HTupleVector(1);
            HTuple hv_SelOperation = new HTuple(), hv_MethodInner = new HTuple();
            HTuple hv_AbsThInner = new HTuple(), hv_RelThInner = new HTuple();
            HTuple hv_AreaThInner = new HTuple();


            // Every iconic local starts as an empty object, so the disposal lists at the end and
            // in the catch block can run on any path, including when the loop never executes.
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_FailReg);
            HOperatorSet.GenEmptyObj(out ho_FrameShow1);
            HOperatorSet.GenEmptyObj(out ho_PegShow1);
            HOperatorSet.GenEmptyObj(out ho_BridgeShow1);
            HOperatorSet.GenEmptyObj(out ho_FrameReg);
            HOperatorSet.GenEmptyObj(out ho_Img);
            HOperatorSet.GenEmptyObj(out ho_PegReg);
            HOperatorSet.GenEmptyObj(out ho_BridgeReg);

            hvec_o_FailRegs = new HObjectVector(2);
            try
            {
                // Each output starts with one empty entry at index 0, which is what the caller
                // receives when hv_i_ObjNum is 0 or less. DefectTypes and DefectImgIdx nest as
                // [object][0]; DefectValue and RefValue nest as [object][check slot][value].
                hvec_o_DefectTypes = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_o_DefectValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                hvec_o_RefValue = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyReg);
                // Initial All FailRegs To Empty
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // FailRegs nests as [object][0], holding one region object per object index;
                    // index 0 starts as the empty region.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyReg)))));
                }

                // Runs once for each object index from 0 to hv_i_ObjNum - 1, giving FailRegs,
                // DefectTypes and DefectImgIdx an empty entry at each index. DefectValue and
                // RefValue get their entries only in the main loop below.
                for (hv_ind = 0; hv_ind.Continue(hv_i_ObjNum - 1, 1); hv_ind = hv_ind.TupleAdd(1))
                {
                    // Refresh Init the DefectTypes
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_o_FailRegs[hv_ind] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyReg))));
                    }
                    hvec_o_DefectTypes[hv_ind] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                    hvec_o_DefectImgIdx[hv_ind] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));

                }

                // This value is overwritten with 0 only after the main loop finishes; a
                // HalconException leaves the method through the rethrow instead.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";


                // Main loop. For each object, the frame, peg and bridge checks each either run,
                // report their whole region as failed, or are skipped, and the results are written
                // at this object's index at the end of the body.
                for (hv_ind = 0; hv_ind.Continue(hv_i_ObjNum - 1, 1); hv_ind = hv_ind.TupleAdd(1))
                {
                    // FailReg and DefectValue are reset for every object, so no region or value
                    // carries over from the previous object.
                    ho_FailReg.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_FailReg);
                    hv_DefectType = new HTuple();
                    hv_FailImgIdxs = new HTuple();
                    hvec_DefectValue = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                    // Precondition: this object's entry holds at least five objects, because
                    // indices 2 to 4 are read from it.
                    hvec_FrameObjss = hvec_i_FrameObjs.At(hv_ind).Clone();
                    ho_FrameShow1.Dispose();
                    HOperatorSet.CopyObj(hvec_FrameObjss[2].O, out ho_FrameShow1, 1, -1);
                    ho_PegShow1.Dispose();
                    HOperatorSet.CopyObj(hvec_FrameObjss[3].O, out ho_PegShow1, 1, -1);
                    ho_BridgeShow1.Dispose();
                    HOperatorSet.CopyObj(hvec_FrameObjss[4].O, out ho_BridgeShow1, 1, -1);
                    //parameter for whole frame
                    hv_FrameCheckEnable = new HTuple(hvec_i_FrameInspectParas[0][hv_ind][3].T);
                    // Element 3 of this object's general parameters holds three flags in the order
                    // frame, peg, bridge. A check runs only when its flag equals 1.
                    hv_PegCheckEnable = hv_FrameCheckEnable[1];
                    hv_BridgeCheckEnable = hv_FrameCheckEnable[2];
                    // The frame flag is extracted last because this assignment replaces the whole
                    // tuple that the two assignments above read the peg and bridge flags from.
                    hv_FrameCheckEnable = hv_FrameCheckEnable[0];
                    // Element 4 holds one image index per check, in the same order. An index of -1
                    // makes that check report its entire region as failed without reading an
                    // image.
                    hv_ImageIndexs = new HTuple(hvec_i_FrameInspectParas[0][hv_ind][4].T);
                    //parameter transform between matrix
                    hv_HomMatMod2Img = new HTuple(hvec_i_HomMatMod2Img[hv_ind].T);
                    // The transform is judged by the sum of its elements. A sum equal to -12 sets
                    // MatExist to -1, which turns all three checks off for this object regardless
                    // of their flags.
                    HOperatorSet.TupleSum(hv_HomMatMod2Img, out hv_MatExist);
                    if ((int)(new HTuple(hv_MatExist.TupleEqual(-12))) != 0)
                    {
                        hv_MatExist = -1;
                    }
                    else
                    {
                        hv_MatExist = 1;
                    }
                    // The frame check runs only when both its flag and MatExist equal 1.
                    if ((int)(new HTuple(hv_FrameCheckEnable.TupleEqual(1)).TupleAnd(new HTuple(hv_MatExist.TupleEqual(1)))) != 0)
                    {
                        // The frame parameter tuple is read as ten values: operator mode, method,
                        // absolute threshold, relative threshold, area threshold, close size, min
                        // length, min width, min area and selection operation.
                        hv_FrameCheckPara = new HTuple(hvec_i_FrameInspectParas[1][hv_ind][1].T);
                        hv_Operators = hv_FrameCheckPara[0];
                        // Operator mode 0 places each of the four threshold values in its own
                        // entry after the mode, giving a five-entry parameter vector.
                        if ((int)(new HTuple(hv_Operators.TupleEqual(0))) != 0)
                        {
                            hv_Method = hv_FrameCheckPara[1];
                            hv_AbsTh = hv_FrameCheckPara[2];
                            hv_RelTh = hv_FrameCheckPara[3];
                            hv_AreaTh = hv_FrameCheckPara[4];
                            hv_CloseSize = hv_FrameCheckPara[5];
                            hv_MinLength = hv_FrameCheckPara[6];
                            hv_MinWidth = hv_FrameCheckPara[7];
                            hv_MinArea = hv_FrameCheckPara[8];
                            hv_SelOperation = hv_FrameCheckPara[9];
                            // The close size, min length, min width, min area and sel operation
                            // values (elements 5 to 9) are passed to the inspect routine separately
                            // rather than inside this vector.
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_Method)).Insert(2, new HTupleVector(hv_AbsTh)).Insert(3, new HTupleVector(hv_RelTh)).Insert(4, new HTupleVector(hv_AreaTh));
                        }

                        else if ((int)(new HTuple(hv_Operators.TupleEqual(1))) != 0)
                        {
                            // Operator mode 1 packs the method and the absolute threshold together
                            // into entry 1, giving four entries. For example, values (1, m, a, r,
                            // t, ...) become [1], [m, a], [r], [t].
                            hv_MethodInner = hv_FrameCheckPara[1];
                            hv_AbsThInner = hv_FrameCheckPara[2];
                            hv_RelThInner = hv_FrameCheckPara[3];
                            hv_AreaThInner = hv_FrameCheckPara[4];
                            hv_CloseSize = hv_FrameCheckPara[5];
                            hv_MinLength = hv_FrameCheckPara[6];
                            hv_MinWidth = hv_FrameCheckPara[7];
                            hv_MinArea = hv_FrameCheckPara[8];
                            hv_SelOperation = hv_FrameCheckPara[9];
                            hv_ThreshPara = new HTuple();
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_MethodInner);
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_AbsThInner);
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_ThreshPara)).Insert(2, new HTupleVector(hv_RelThInner)).Insert(3, new HTupleVector(hv_AreaThInner));
                        }
                        // Image index -1: the whole frame region is reported as the fail region,
                        // with defect type 32, image index -1 and a zero defect value, and no
                        // inspection routine is called.
                        if ((int)(new HTuple(hv_ImageIndexs.TupleSelect(0).TupleEqual(-1))) != 0)
                        {
                            ho_FrameReg.Dispose();
                            HOperatorSet.CopyObj(ho_FrameShow1, out ho_FrameReg, 1, -1);
                            hv_iiDefectType = 32;
                            hv_iiDefectImgIdx = hv_ImageIndexs[0];
                            hvec_iiDefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                        else
                        {
                            ho_Img.Dispose();
                            // select_obj counts from 1, so the stored index is used as a 1-based
                            // position in ho_i_Imgs.
                            HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImageIndexs.TupleSelect(0));
                            ho_FrameReg.Dispose();
                            // Fills FrameReg, this check's defect type and image index, and its
                            // value vector, which are appended to the object's results below.
                            HTV_Frame_Inspect(ho_Img, ho_FrameShow1, ho_i_RejectReg, out ho_FrameReg, hv_HomMatMod2Img,
                                hvec_CheckPara, hv_CloseSize, hv_MinLength, hv_MinWidth,
                                hv_MinArea, hv_SelOperation, hv_ImageIndexs.TupleSelect(0), out hv_iiDefectType, out hv_iiDefectImgIdx,
                                out hvec_iiDefectValue, out hv_iiErrCode, out hv_iiErrStr);
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // ConcatObj builds a new object, so the old FailReg is disposed and
                            // replaced. After all three checks, FailReg holds up to three regions
                            // in frame, peg, bridge order.
                            HOperatorSet.ConcatObj(ho_FailReg, ho_FrameReg, out ExpTmpOutVar_0);
                            ho_FailReg.Dispose();
                            ho_FailReg = ExpTmpOutVar_0;
                        }
                        // Values are appended in run order, not by slot. If the frame check is off
                        // while peg and bridge run, DefectType has two values and the first
                        // belongs to peg, while DefectValue slot 0 holds zeros.
                        hv_DefectType = hv_DefectType.TupleConcat(hv_iiDefectType);
                        hv_FailImgIdxs = hv_FailImgIdxs.TupleConcat(hv_iiDefectImgIdx);
                        // Slot 0 is reserved for the frame check.
                        hvec_DefectValue[0] = hvec_iiDefectValue.Clone();

                        // The reference value records element 8 (MinArea) of that check's
                        // parameters, padded with two zeros to match the three-element defect value.
                        hvec_RefValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(hv_MinArea)).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }
                    else
                    {
                        // A skipped check gets zeros as its defect value and -2 as its first
                        // reference value, in place of the min area that a check which runs stores
                        // there.
                        hvec_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        hvec_RefValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }

                    // The peg check follows the same flow as the frame check. It reads its
                    // parameters from element 2 of the per-check set and its image from index 1,
                    // and fills slot 1.
                    if ((int)(new HTuple(hv_PegCheckEnable.TupleEqual(1)).TupleAnd(new HTuple(hv_MatExist.TupleEqual(1)))) != 0)
                    {
                        hv_PegCheckPara = new HTuple(hvec_i_FrameInspectParas[1][hv_ind][2].T);
                        hv_Operators = hv_PegCheckPara[0];

                        if ((int)(new HTuple(hv_Operators.TupleEqual(0))) != 0)
                        {
                            hv_Method = hv_PegCheckPara[1];
                            hv_AbsTh = hv_PegCheckPara[2];
                            hv_RelTh = hv_PegCheckPara[3];
                            hv_AreaTh = hv_PegCheckPara[4];
                            hv_CloseSize = hv_PegCheckPara[5];
                            hv_MinLength = hv_PegCheckPara[6];
                            hv_MinWidth = hv_PegCheckPara[7];
                            hv_MinArea = hv_PegCheckPara[8];
                            hv_SelOperation = hv_PegCheckPara[9];
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_Method)).Insert(2, new HTupleVector(hv_AbsTh)).Insert(3, new HTupleVector(hv_RelTh)).Insert(4, new HTupleVector(hv_AreaTh));
                        }

                        else if ((int)(new HTuple(hv_Operators.TupleEqual(1))) != 0)
                        {
                            hv_MethodInner = hv_PegCheckPara[1];
                            hv_AbsThInner = hv_PegCheckPara[2];
                            hv_RelThInner = hv_PegCheckPara[3];
                            hv_AreaThInner = hv_PegCheckPara[4];
                            hv_CloseSize = hv_PegCheckPara[5];
                            hv_MinLength = hv_PegCheckPara[6];
                            hv_MinWidth = hv_PegCheckPara[7];
                            hv_MinArea = hv_PegCheckPara[8];
                            hv_SelOperation = hv_PegCheckPara[9];
                            hv_ThreshPara = new HTuple();
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_MethodInner);
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_AbsThInner);
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_ThreshPara)).Insert(2, new HTupleVector(hv_RelThInner)).Insert(3, new HTupleVector(hv_AreaThInner));
                        }
                        // Image index -1 reports the whole peg region as failed, with type 32 and
                        // a zero value.
                        if ((int)(new HTuple(hv_ImageIndexs.TupleSelect(1).TupleEqual(-1))) != 0)
                        {
                            ho_PegReg.Dispose();
                            HOperatorSet.CopyObj(ho_PegShow1, out ho_PegReg, 1, -1);
                            hv_iiDefectType = 32;
                            hv_iiDefectImgIdx = hv_ImageIndexs[1];
                            hvec_iiDefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                        else
                        {
                            ho_Img.Dispose();
                            HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImageIndexs.TupleSelect(1));
                            ho_PegReg.Dispose();
                            // The peg routine takes the same argument layout as the frame routine.
                            PRITAVEL_PegRack_Inspect(ho_Img, ho_PegShow1, ho_i_RejectReg, out ho_PegReg, hv_HomMatMod2Img,
                                hvec_CheckPara, hv_CloseSize, hv_MinLength, hv_MinWidth,
                                hv_MinArea, hv_SelOperation, hv_ImageIndexs.TupleSelect(1), out hv_iiDefectType, out hv_iiDefectImgIdx,
                                out hvec_iiDefectValue, out hv_iiErrCode, out hv_iiErrStr);
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // The peg result is appended after any frame region.
                            HOperatorSet.ConcatObj(ho_FailReg, ho_PegReg, out ExpTmpOutVar_0);
                            ho_FailReg.Dispose();
                            ho_FailReg = ExpTmpOutVar_0;
                        }

                        hv_DefectType = hv_DefectType.TupleConcat(hv_iiDefectType);
                        hv_FailImgIdxs = hv_FailImgIdxs.TupleConcat(hv_iiDefectImgIdx);
                        // Slot 1 is the peg slot.
                        hvec_DefectValue[1] = hvec_iiDefectValue.Clone();

                        hvec_RefValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(hv_MinArea)).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }
                    else
                    {
                        // A skipped peg check gets zero values and a -2 reference marker.
                        hvec_DefectValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        hvec_RefValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }

                    // The bridge check reads its parameters from element 3 of the per-check set
                    // and its image from index 2, and writes its results into slot 2.
                    if ((int)(new HTuple(hv_BridgeCheckEnable.TupleEqual(1)).TupleAnd(new HTuple(hv_MatExist.TupleEqual(1)))) != 0)
                    {
                        hv_BridgeCheckPara = new HTuple(hvec_i_FrameInspectParas[1][hv_ind][3].T);
                        hv_Operators = hv_BridgeCheckPara[0];
                        if ((int)(new HTuple(hv_Operators.TupleEqual(0))) != 0)
                        {
                            hv_Method = hv_BridgeCheckPara[1];
                            hv_AbsTh = hv_BridgeCheckPara[2];
                            hv_RelTh = hv_BridgeCheckPara[3];
                            hv_AreaTh = hv_BridgeCheckPara[4];
                            hv_CloseSize = hv_BridgeCheckPara[5];
                            hv_MinLength = hv_BridgeCheckPara[6];
                            hv_MinWidth = hv_BridgeCheckPara[7];
                            hv_MinArea = hv_BridgeCheckPara[8];
                            hv_SelOperation = hv_BridgeCheckPara[9];
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_Method)).Insert(2, new HTupleVector(hv_AbsTh)).Insert(3, new HTupleVector(hv_RelTh)).Insert(4, new HTupleVector(hv_AreaTh));
                        }

                        else if ((int)(new HTuple(hv_Operators.TupleEqual(1))) != 0)
                        {
                            hv_MethodInner = hv_BridgeCheckPara[1];
                            hv_AbsThInner = hv_BridgeCheckPara[2];
                            hv_RelThInner = hv_BridgeCheckPara[3];
                            hv_AreaThInner = hv_BridgeCheckPara[4];
                            hv_CloseSize = hv_BridgeCheckPara[5];
                            hv_MinLength = hv_BridgeCheckPara[6];
                            hv_MinWidth = hv_BridgeCheckPara[7];
                            hv_MinArea = hv_BridgeCheckPara[8];
                            hv_SelOperation = hv_BridgeCheckPara[9];
                            hv_ThreshPara = new HTuple();
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_MethodInner);
                            hv_ThreshPara = hv_ThreshPara.TupleConcat(hv_AbsThInner);
                            hvec_CheckPara = new HTupleVector(1).Insert(0, new HTupleVector(hv_Operators)).Insert(1, new HTupleVector(hv_ThreshPara)).Insert(2, new HTupleVector(hv_RelThInner)).Insert(3, new HTupleVector(hv_AreaThInner));
                        }
                        // Image index -1 reports the whole bridge region as failed, with type 32
                        // and a zero value.
                        if ((int)(new HTuple(hv_ImageIndexs.TupleSelect(2).TupleEqual(-1))) != 0)
                        {
                            ho_BridgeReg.Dispose();
                            HOperatorSet.CopyObj(ho_BridgeShow1, out ho_BridgeReg, 1, -1);
                            hv_iiDefectType = 32;
                            hv_iiDefectImgIdx = hv_ImageIndexs[2];
                            hvec_iiDefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                        else
                        {
                            ho_Img.Dispose();
                            HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img, hv_ImageIndexs.TupleSelect(2));
                            ho_BridgeReg.Dispose();
                            // The bridge routine takes the same argument layout as the other two
                            // routines.
                            PRITAVEL_Bridge_Inspect(ho_Img, ho_BridgeShow1, ho_i_RejectReg, out ho_BridgeReg, hv_HomMatMod2Img,
                                hvec_CheckPara, hv_CloseSize, hv_MinLength, hv_MinWidth,
                                hv_MinArea, hv_SelOperation, hv_ImageIndexs.TupleSelect(2), out hv_iiDefectType, out hv_iiDefectImgIdx,
                                out hvec_iiDefectValue, out hv_iiErrCode, out hv_iiErrStr);
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            // The bridge region comes last in the object's fail region.
                            HOperatorSet.ConcatObj(ho_FailReg, ho_BridgeReg, out ExpTmpOutVar_0);
                            ho_FailReg.Dispose();
                            ho_FailReg = ExpTmpOutVar_0;
                        }

                        hv_DefectType = hv_DefectType.TupleConcat(hv_iiDefectType);
                        hv_FailImgIdxs = hv_FailImgIdxs.TupleConcat(hv_iiDefectImgIdx);
                        // Slot 2 is the bridge slot.
                        hvec_DefectValue[2] = hvec_iiDefectValue.Clone();

                        hvec_RefValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(hv_MinArea)).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }
                    else
                    {
                        // A skipped bridge check gets zero values and a -2 reference marker.
                        hvec_DefectValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        hvec_RefValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                    }

                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Stores the combined fail region, which is empty when no check ran. Take
                        // keeps the stored vector out of the helper's disposal when the using
                        // block ends.
                        hvec_o_FailRegs[hv_ind] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_FailReg))));
                    }
                    // DefectTypes and DefectImgIdx receive this object's tuples in run order.
                    hvec_o_DefectTypes[hv_ind] = new HTupleVector(1).Insert(0, new HTupleVector(hv_DefectType));
                    hvec_o_DefectImgIdx[hv_ind] = new HTupleVector(1).Insert(0, new HTupleVector(hv_FailImgIdxs));
                    // Clones are stored because the local vectors are written again for the next
                    // object; RefValue in particular is updated in place, slot by slot.
                    hvec_o_DefectValue[hv_ind] = hvec_DefectValue.Clone();
                    hvec_o_RefValue[hv_ind] = hvec_RefValue.Clone();
                }
                // Success is reported only after every object has been processed.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "frames inspect successful";
                ho_EmptyReg.Dispose();
                ho_FailReg.Dispose();
                ho_FrameShow1.Dispose();
                ho_PegShow1.Dispose();
                ho_BridgeShow1.Dispose();
                ho_FrameReg.Dispose();
                ho_Img.Dispose();
                ho_PegReg.Dispose();
                ho_BridgeReg.Dispose();
                hvec_FrameObjss.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HalconException the same locals are released and the exception is rethrown,
                // so the caller receives no output values.
                ho_EmptyReg.Dispose();
                ho_FailReg.Dispose();
                ho_FrameShow1.Dispose();
                ho_PegShow1.Dispose();
                ho_BridgeShow1.Dispose();
                ho_FrameReg.Dispose();
                ho_Img.Dispose();
                ho_PegReg.Dispose();
                ho_BridgeReg.Dispose();
                hvec_FrameObjss.Dispose();
                throw HDevExpDefaultException;
            }
        }

        // Short Description: Auxiliary function, used to get key params. 
        public static void get_subvector_param(HTupleVector hvec_Vector, HTuple hv_startKey,
                                               HTuple hv_endKey, out HTupleVector hvec_subVector)
        {
            // Local control variables 

            HTuple hv_Vlen = null, hv_vectorKey = null, hv_len = null;
            // Cuts hvec_Vector into slices, one for each start/end key pair. The key of each entry
            // is its first tuple, and the j-th occurrence of the start key pairs with the j-th
            // occurrence of the end key. Each slice holds the entries from the start key up to,
            // but not including, the end key.
            HTuple hv_i = null, hv_startIndexs = null, hv_endIndexs = null;
            HTuple hv_j = null, hv_M = null, hv_k = null;
            HTupleVector hvec_temp = new HTupleVector(2);
            // The result nests as [slice][entry][tuple]. It keeps a single empty slice when the
            // function returns early.
            hvec_subVector = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));

            // Initial hvec_subVector
            hv_vectorKey = new HTuple();
            // Vlen is the last valid entry index, so the loop below visits every entry.
            hv_Vlen = (new HTuple(hvec_Vector.Length)) - 1;
            for (hv_i = 0; hv_i.Continue(hv_Vlen, 1); hv_i = hv_i.TupleAdd(1))
            {
                // Key positions match entry indices only when the first tuple of each entry holds
                // exactly one value.
                hv_vectorKey = hv_vectorKey.TupleConcat(hvec_Vector[hv_i][0].T);
            }
            hv_len = new HTuple();
            // tuple_find returns every position of the key, or -1 when the key is absent.
            hv_startIndexs = hv_vectorKey.TupleFind(hv_startKey);
            hv_endIndexs = hv_vectorKey.TupleFind(hv_endKey);
            // If either key is missing, the function returns with the empty result.
            if ((int)((new HTuple(hv_startIndexs.TupleLess(0))).TupleOr(new HTuple(hv_endIndexs.TupleLess(
                0)))) != 0)
            {
                return;
            }
            // Unequal numbers of start and end keys cannot be paired, so the result stays empty.
            if ((int)(new HTuple((new HTuple(hv_startIndexs.TupleLength())).TupleNotEqual(new HTuple(hv_endIndexs.TupleLength())))) != 0)
            {
                return;
            }
            // Occurrences are paired by order: the first start with the first end, the second with
            // the second, and so on.
            for (hv_j = 0; (int)hv_j <= (int)((new HTuple(hv_startIndexs.TupleLength())) - 1); hv_j = hv_j + 1)
            {
                hvec_temp = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                // Example: keys [S, a, b, E] give start 0 and end 3, so M is 3 and entries 0, 1
                // and 2 are copied; the end-key entry is left out. When M is 0 or negative, the
                // inner loop does nothing and the slice keeps one empty entry.
                hv_M = (hv_endIndexs.TupleSelect(hv_j)) - (hv_startIndexs.TupleSelect(hv_j));
                for (hv_k = 0; hv_k.Continue(hv_M - 1, 1); hv_k = hv_k.TupleAdd(1))
                {
                    // Entries are placed from index 0 in the slice, shifted down by the start
                    // position.
                    hvec_temp[hv_k] = hvec_Vector[hv_k + (hv_startIndexs.TupleSelect(hv_j))];
                }
                // A clone is stored because hvec_temp is rebuilt for the next pair.
                hvec_subVector[hv_j] = hvec_temp.Clone();
            }
        }
    }
}
