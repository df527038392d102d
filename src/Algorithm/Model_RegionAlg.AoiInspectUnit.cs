/*
 * Runs a full unit inspection over a set of images as a fixed chain of steps. The chain is frame
 * locating, then IC, epoxy, bond and wire inspection, then a cut region built from those results,
 * then frame size, ball, IC cut and IC combine steps, and last a selection step. The selection
 * step yields the fail regions, balls, wires, defect types, image indices, reference values and
 * the OK/NG flag. Most steps consume matrices, regions or values made by earlier ones, so the call
 * order cannot change freely. Between the calls, frame locate and frame size results are merged
 * per frame item, and bond and ball results per bond object, by the same rule. hv_i_InspectItemNum
 * supplies the item counts that size every loop and placeholder.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Parameters come in four groups: input iconic objects, output iconic objects, input
        /// control values and output control values. Element 0 of hv_i_InspectItemNum is the frame
        /// item count, 1 the IC count, 2 the epoxy count, 3 the bond count and 4 the wire count.
        /// Element 3 also sets how many ball items are inspected. Any HalconException from a step
        /// is rethrown after the local vectors are disposed.
        /// </summary>
        public static void SELBEMEX_AOI_Inspect_Unit(
                HalconDotNet.HObject ho_i_Imgs,
                HalconDotNet.HObject ho_i_SearchReg,
                HalconDotNet.HObjectVector hvec_i_FrameObjs,
                HalconDotNet.HObjectVector hvec_i_IcObjs,
                HalconDotNet.HObjectVector hvec_i_EpoxyObjs,
                HalconDotNet.HObjectVector hvec_i_BondObjs,
                HalconDotNet.HObjectVector hvec_i_WireObjs,

                out HalconDotNet.HObject ho_o_Balls,
                out HalconDotNet.HObject ho_o_Wires,
                out HalconDotNet.HObjectVector hvec_o_FailRegs,

                HalconDotNet.HTuple hv_i_InspectItemNum,
                HalconDotNet.HTupleVector hvec_i_InspectItemName,
                HalconDotNet.HTupleVector hvec_i_FrameInspectParas,
                HalconDotNet.HTupleVector hvec_i_IcInspectParas,
                HalconDotNet.HTupleVector hvec_i_EpoxyInspectParas,
                HalconDotNet.HTupleVector hvec_i_BondInspectParas,
                HalconDotNet.HTupleVector hvec_i_WireInspectParas,
                HalconDotNet.HTupleVector hvec_i_CutRegionParas,
                HalconDotNet.HTupleVector hvec_i_AroundBallParas,

                out HalconDotNet.HTuple hv_o_OKorNG,
                out HalconDotNet.HTupleVector hvec_o_DefectValueFrame,
                out HalconDotNet.HTupleVector hvec_o_DefectValueIc,
                out HalconDotNet.HTupleVector hvec_o_DefectValueEpoxy,
                out HalconDotNet.HTupleVector hvec_o_DefectValueBond,
                out HalconDotNet.HTupleVector hvec_o_DefectValueWire,
                out HalconDotNet.HTupleVector hvec_o_DefectImgIdx,
                out HalconDotNet.HTupleVector hvec_o_DefectType,
                out HalconDotNet.HTupleVector hvec_o_RefValue,
                out HalconDotNet.HTuple hv_o_ErrCode,
                out HalconDotNet.HTuple hv_o_ErrStr
            )
        {
            // Local iconic variables
            HalconDotNet.HObject ho_EmptyObj, ho_InspectCutReg, ho_EmptySeedReg;
            // Starts as null and gets an empty object before the try; in the bond loop it holds a
            // per-item copy of that item's bond objects.
            HalconDotNet.HObject ho_BondItemObjs = null;

            // Local control variables
            HObjectVector hvec_FrLocFailRegs = new HObjectVector(2);
            HObjectVector hvec_IcComb = new HObjectVector(2);
            HObjectVector hvec_Ic = new HObjectVector(1);
            HObjectVector hvec_Epoxy = new HObjectVector(1);
            HObjectVector hvec_epoxy_comb = new HObjectVector(2);
            HObjectVector hvec_Bond = new HObjectVector(1);
            HObjectVector hvec_BondPads = new HObjectVector(1);
            HObjectVector hvec_BondRejectPads = new HObjectVector(1);
            HObjectVector hvec_bond_comb = new HObjectVector(2);
            HObjectVector hvec_Wire = new HObjectVector(1);
            HObjectVector hvec_wire_comb = new HObjectVector(2);
            HObjectVector hvec_CutReg = new HObjectVector(1);
            HObjectVector hvec_FrInspFailRegs = new HObjectVector(2);
            HObjectVector hvec_FrameFailRegs = new HObjectVector(2);
            HObjectVector hvec_AroundBall = new HObjectVector(2);
            HObjectVector hvec_Ball = new HObjectVector(1);
            HObjectVector hvec_BallArea = new HObjectVector(1);
            HObjectVector hvec_BondFailRegs = new HObjectVector(2);
            HObjectVector hvec_IcCutObj = new HObjectVector(2);
            HObjectVector hvec_IcFailRegs = new HObjectVector(2);

            // hv_i is the counter of all five placeholder loops below, and hv_Index is the counter
            // of both merge loops.
            HTuple hv_i = null;
            HTuple hv_FrNum = null;
            HTuple hv_FrErrCode = null, hv_FrErrStr = null;
            HTuple hv_FrInspErrCode = null, hv_FrInspErrStr = null;
            HTuple hv_IcNum = null;
            HTuple hv_IcErrCode = null, hv_IcErrStr = null;
            HTuple hv_EpoxyNum = null;
            HTuple hv_EpoxyErrCode = null, hv_EpoxyErrStr = null;
            HTuple hv_BondNum = null;
            HTuple hv_BondErrCode = null, hv_BondErrStr = null;
            HTuple hv_WireNum = null;
            HTuple hv_WireErrCode = null, hv_WireErrStr = null;
            HTuple hv_CutErrCode = null, hv_CutErrStr = null;
            HTuple hv_Index = null;
            HTuple hv_Length = new HTuple();
            HTuple hv_BallNum = null;
            HTuple hv_BallErrCode = null, hv_BallErrStr = null;
            HTuple hv_ObjNumber = new HTuple(), hv_ObjIndex = new HTuple();
            HTuple hv_IcCutErrCode = null, hv_IcCutErrStr = null;
            HTuple hv_IcCombErrCode = null, hv_IcCombErrStr = null;
            HTuple hv_SelectErrCode = null, hv_SelectErrStr = null;

            // HTupleVector depths follow the same rule. For example, hvec_FrLocDefectValue has
            // depth 3, so hvec_FrLocDefectValue[k][0] is a depth-1 vector that fits one entry of
            // hvec_o_DefectValueFrame[k][0].
            HTupleVector hvec_FrLocPara = new HTupleVector(1);
            HTupleVector hvec_FrHomMatMod2Img = new HTupleVector(1);
            HTupleVector hvec_FrLocDefectType = new HTupleVector(2);
            HTupleVector hvec_FrLocDefectValue = new HTupleVector(3);
            HTupleVector hvec_FrLocDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_FrLocRefValue = new HTupleVector(3);
            HTupleVector hvec_IcHomMatMod2Img = new HTupleVector(1);
            HTupleVector hvec_IcDefectType = new HTupleVector(2);
            HTupleVector hvec_IcDefectValue = new HTupleVector(4);
            HTupleVector hvec_IcDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_IcRefValue = new HTupleVector(4);
            HTupleVector hvec_EpoxyDefectType = new HTupleVector(2);
            HTupleVector hvec_EpoxyDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_EpoxyRefValue = new HTupleVector(4);
            HTupleVector hvec_BallType = new HTupleVector(1);
            HTupleVector hvec_BondDefectType = new HTupleVector(2);
            HTupleVector hvec_BondDefectValue = new HTupleVector(4);
            HTupleVector hvec_BondDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_BondRefValue = new HTupleVector(4);
            HTupleVector hvec_WireDefectType = new HTupleVector(2);
            HTupleVector hvec_WireDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_WireRefValue = new HTupleVector(4);
            HTupleVector hvec_FrInspDefectType = new HTupleVector(2);
            HTupleVector hvec_FrInspDefectValue = new HTupleVector(3);
            HTupleVector hvec_FrInspDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_FrInspRefValue = new HTupleVector(3);
            HTupleVector hvec_FrameDefectType = new HTupleVector(2);
            HTupleVector hvec_FrameDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_FrameRefValue = new HTupleVector(4);
            HTupleVector hvec_BallDefectType = new HTupleVector(2);
            HTupleVector hvec_BallDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_BallRefValue = new HTupleVector(4);
            HTupleVector hvec_BondBallDefectType = new HTupleVector(2);
            HTupleVector hvec_BondBallDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_BondBallRefValue = new HTupleVector(4);
            HTupleVector hvec_IcCutDefectType = new HTupleVector(2);
            HTupleVector hvec_IcCutDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_IcCutDefectValue = new HTupleVector(4);
            HTupleVector hvec_IcAllDefectType = new HTupleVector(2);
            HTupleVector hvec_IcAllDefectImgIdx = new HTupleVector(2);
            HTupleVector hvec_IcAllRefValue = new HTupleVector(4);

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Balls);
            HOperatorSet.GenEmptyObj(out ho_o_Wires);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_InspectCutReg);
            HOperatorSet.GenEmptyObj(out ho_EmptySeedReg);
            HOperatorSet.GenEmptyObj(out ho_BondItemObjs);

            // hvec_o_FailRegs gets a placeholder here; it is rebuilt inside the try and finally
            // replaced by the selection step's output.
            hvec_o_FailRegs = new HObjectVector(3);

            try
            {
                // Left empty here; the OK/NG value comes only from the selection step at the end.
                hv_o_OKorNG = new HTuple();

                // Depth-3 placeholder with a single empty tuple at [0][0][0]; the image index
                // placeholder below has the same shape.
                hvec_o_DefectType = new HTupleVector(3).Insert(0,
                    new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                hvec_o_DefectImgIdx = new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(
                    0, new HTupleVector(1).Insert(
                        0, new HTupleVector(new HTuple()))));
                // The reference value placeholder has depth 5, one deeper than the depth-4
                // per-category reference vectors that the selection step receives.
                hvec_o_RefValue = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(
                    0, new HTupleVector(1).Insert(
                    0, new HTupleVector(new HTuple()))))));

                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                // Frame defect values: one slot per frame item, each slot a depth-3 vector whose
                // [0] holds four entries.
                hvec_o_DefectValueFrame = new HTupleVector(4).Insert(
                0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(
                            0, new HTupleVector(new HTuple())))));
                // With an item count of 0 the bound is -1 and the loop does not run, which leaves
                // only the empty slot 0 built above. A count of 2 fills slots 0 and 1.
                for (hv_i = 0; (int)hv_i <= (int)((hv_i_InspectItemNum.TupleSelect(0)) - 1); hv_i = (int)hv_i + 1)
                {
                    // Each slot gets [0][0] = {-2} and [0][1] to [0][3] empty. The frame merge
                    // loop later writes all four entries for each frame index, so this layout
                    // matches the indices used there.
                    hvec_o_DefectValueFrame[hv_i] =
                        new HTupleVector(3).Insert(0,
                            new HTupleVector(2).Insert(0,
                                new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple(-2))
                                )
                            ).Insert(
                                1, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple())
                                )
                            ).Insert(
                                2, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple())
                                )
                            ).Insert(
                                3, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple())
                                )
                            )
                        );
                }

                // IC defect values use the same depth-4 outer shape as the frame ones, sized by
                // element 1 of the counts.
                hvec_o_DefectValueIc = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));

                for (hv_i = 0; (int)hv_i <= (int)((hv_i_InspectItemNum.TupleSelect(1)) - 1); hv_i = (int)hv_i + 1)
                {
                    // IC slots carry five entries: [0][0] = {-2}, [0][1] = {-2, -2}, [0][2] =
                    // {-2}, and [0][3] and [0][4] empty.
                    hvec_o_DefectValueIc[hv_i] =
                        new HTupleVector(3).Insert(0,
                            new HTupleVector(2).Insert(0,
                                new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple(-2))
                                )
                            ).Insert(
                                1, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple(-2, -2))
                                )
                            ).Insert(
                                2, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple(-2))
                                )
                            ).Insert(
                                3, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple())
                                )
                            ).Insert(
                                4, new HTupleVector(1).Insert(0,
                                    new HTupleVector(new HTuple())
                                )
                            )
                        );
                }

                hvec_o_DefectValueEpoxy = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));
                // Epoxy, bond and wire slots hold just a single empty tuple per item, counted by
                // elements 2, 3 and 4 of hv_i_InspectItemNum.
                for (hv_i = 0; (int)hv_i <= (int)((hv_i_InspectItemNum.TupleSelect(2)) - 1); hv_i = (int)hv_i + 1)
                {
                    hvec_o_DefectValueEpoxy[hv_i] = new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple()))));
                }
                hvec_o_DefectValueBond = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));
                for (hv_i = 0; (int)hv_i <= (int)((hv_i_InspectItemNum.TupleSelect(3)) - 1); hv_i = (int)hv_i + 1)
                {
                    hvec_o_DefectValueBond[hv_i] = new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple()))));
                }
                hvec_o_DefectValueWire = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));
                for (hv_i = 0; (int)hv_i <= (int)((hv_i_InspectItemNum.TupleSelect(4)) - 1); hv_i = (int)hv_i + 1)
                {
                    hvec_o_DefectValueWire[hv_i] = new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple()))));
                }

                // The three objects are freed and recreated so each starts here as an empty
                // object; ho_EmptyObj then seeds the fail region placeholder.
                ho_o_Balls.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Balls);
                ho_o_Wires.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Wires);
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // HDevDisposeHelper disposes each temporary vector registered through Add when
                    // the using block ends. Take withdraws the finished outer vector from that
                    // cleanup, so it survives as a placeholder with one empty object at [0][0][0].
                    hvec_o_FailRegs = dh.Take(
                    dh.Add(new HObjectVector(3)).Insert(
                    0, dh.Add(
                    new HObjectVector(2)).Insert(
                    0, dh.Add(
                    new HObjectVector(1)).Insert(
                        0, dh.Add(
                            new HObjectVector(ho_EmptyObj))))));
                }

                //frame测量
                hv_FrNum = (HTuple)hv_i_InspectItemNum[0];
                // Each vector is disposed before a step hands back a new one through its out
                // parameter, so the objects it held are released explicitly and not just dropped.
                hvec_FrLocFailRegs.Dispose();
                // Locating runs first because its locate parameters and model-to-image matrices
                // serve as the reference for the IC, bond, wire and frame size steps.
                HTV_frames_locate(ho_i_Imgs, ho_i_SearchReg, hvec_i_FrameObjs,
                    out hvec_FrLocFailRegs, hv_FrNum, hvec_i_FrameInspectParas,
                    out hvec_FrLocPara, out hvec_FrHomMatMod2Img,
                    out hvec_FrLocDefectType, out hvec_FrLocDefectValue,
                    out hvec_FrLocDefectImgIdx, out hvec_FrLocRefValue,
                    out hv_FrErrCode, out hv_FrErrStr);

                //IC检查
                hv_IcNum = (HTuple)hv_i_InspectItemNum[1];
                hvec_IcComb.Dispose();
                hvec_Ic.Dispose();
                // The IC step uses the frame locate parameters and matrices from the locate step. It
                // produces hvec_IcHomMatMod2Img, which the epoxy, bond and wire steps consume.
                HTV_ics_inspect(ho_i_Imgs, hvec_i_IcObjs, out hvec_IcComb, out hvec_Ic,
                    hv_IcNum, hvec_i_InspectItemName, hvec_FrHomMatMod2Img, hvec_FrLocPara,
                    hvec_i_IcInspectParas, out hvec_IcHomMatMod2Img, out hvec_IcDefectType,
                    out hvec_IcDefectValue, out hvec_IcDefectImgIdx, out hvec_IcRefValue,
                    out hv_IcErrCode, out hv_IcErrStr);

                //Epoxy检查
                hv_EpoxyNum = (HTuple)hv_i_InspectItemNum[2];
                hvec_Epoxy.Dispose();
                hvec_epoxy_comb.Dispose();
                // Epoxy results go straight into the output hvec_o_DefectValueEpoxy, replacing the
                // placeholders built above. hvec_IcHomMatMod2Img comes from the IC step, so the IC
                // step must run first.
                HTV_epoxys_inspect(ho_i_Imgs, hvec_i_EpoxyObjs, out hvec_Epoxy, out hvec_epoxy_comb, hv_EpoxyNum, hvec_i_InspectItemName, hvec_IcHomMatMod2Img,
                    hvec_i_EpoxyInspectParas, out hvec_EpoxyDefectType,
                    out hvec_o_DefectValueEpoxy, out hvec_EpoxyDefectImgIdx, out hvec_EpoxyRefValue,
                    out hv_EpoxyErrCode, out hv_EpoxyErrStr);

                //Bond检查
                hv_BondNum = (HTuple)hv_i_InspectItemNum[3];
                hvec_Bond.Dispose();
                hvec_BondPads.Dispose();
                hvec_BondRejectPads.Dispose();
                hvec_bond_comb.Dispose();
                // Many bond outputs feed later code. hvec_Bond goes to the wire, cut region and
                // ball steps and sets the object counts of the bond merge loop. hvec_BondPads and
                // hvec_BondRejectPads go to the ball step, and hvec_bond_comb supplies bond fail
                // regions. hvec_BallType goes to the wire step, and the defect types, image
                // indices and reference values are merged with the ball results.
                HTV_bonds_inspect(ho_i_Imgs, hvec_i_BondObjs, out hvec_Bond, out hvec_BondPads,
                    out hvec_BondRejectPads, out hvec_bond_comb, hv_BondNum, hvec_i_InspectItemName,
                    hvec_FrHomMatMod2Img, hvec_IcHomMatMod2Img, hvec_i_BondInspectParas,
                    out hvec_BallType, out hvec_BondDefectType,
                    out hvec_BondDefectValue, out hvec_BondDefectImgIdx,
                    out hvec_BondRefValue, out hv_BondErrCode, out hv_BondErrStr);

                //Wire检查
                hv_WireNum = (HTuple)hv_i_InspectItemNum[4];
                hvec_Wire.Dispose();
                hvec_wire_comb.Dispose();
                // Wire inspection needs hvec_Bond and hvec_BallType, so it must follow the bond
                // step. It writes straight into hvec_o_DefectValueWire, replacing the pre-filled
                // entries.
                HTV_wires_inspect(ho_i_Imgs, hvec_i_WireObjs, hvec_Bond, out hvec_Wire,
                    out hvec_wire_comb, hv_WireNum, hvec_i_InspectItemName, hvec_FrHomMatMod2Img,
                    hvec_IcHomMatMod2Img, hvec_i_WireInspectParas, hvec_BallType,
                    out hvec_WireDefectType, out hvec_o_DefectValueWire,
                    out hvec_WireDefectImgIdx, out hvec_WireRefValue,
                    out hv_WireErrCode, out hv_WireErrStr);

                //cut region 可调 
                ho_InspectCutReg.Dispose();
                hvec_CutReg.Dispose();
                // The cut region is built from the IC, epoxy, bond and wire results. That
                // means all four inspections must finish first. Its outputs feed the frame size
                // check, the ball check and the IC cut step.
                HTV_gen_inspect_cutReg(hvec_Ic, hvec_Epoxy, hvec_Bond, hvec_Wire,
                    out ho_InspectCutReg, out hvec_CutReg, hvec_i_CutRegionParas,
                    out hv_CutErrCode, out hv_CutErrStr);

                //Frame尺寸测量
                hvec_FrInspFailRegs.Dispose();
                // This call keeps its own error code beside the locate step's. It needs
                // ho_InspectCutReg, so it must run after the cut region is built.
                HTV_frames_inspect(ho_i_Imgs, hvec_i_FrameObjs, ho_InspectCutReg, out hvec_FrInspFailRegs,
                    hv_FrNum, hvec_i_FrameInspectParas, hvec_FrHomMatMod2Img, out hvec_FrInspDefectType,
                    out hvec_FrInspDefectValue, out hvec_FrInspDefectImgIdx, out hvec_FrInspRefValue,
                    out hv_FrInspErrCode, out hv_FrInspErrStr);

                // The empty seed is regenerated as a fresh template; copies of it start every
                // frame item's fail region.
                ho_EmptySeedReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptySeedReg);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Same HDevDisposeHelper pattern as above, giving a depth-2 vector with one
                    // empty object at [0][0].
                    hvec_FrameFailRegs = dh.Take(
                    dh.Add(new HObjectVector(2)).Insert(
                    0, dh.Add(
                    new HObjectVector(1)).Insert(
                        0, dh.Add(
                            new HObjectVector(ho_EmptySeedReg)))));
                }
                // Fresh placeholders for the merged frame results; the loop below fills index
                // [k][0] of each for every frame item k.
                hvec_FrameDefectType = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_FrameDefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_FrameRefValue = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));
                // For each frame item k, merges the locate results with the frame size results
                // into single lists. The loop runs FrNum times, and not at all when FrNum is 0.
                for (hv_Index = 0; (int)hv_Index <= (int)((hv_FrNum) - 1); hv_Index = (int)hv_Index + 1)
                {
                    // Each item starts with its own copy of the empty seed so the ConcatObj calls
                    // below have an object to append to.
                    hvec_FrameFailRegs[hv_Index][0] = new HObjectVector(ho_EmptySeedReg.CopyObj(1, -1));
                    // Locate types come first, then size types; the image indices are joined in
                    // the same order so each index stays beside its type.
                    hvec_FrameDefectType[hv_Index][0] = new HTupleVector(hvec_FrLocDefectType[hv_Index][0].T.TupleConcat(hvec_FrInspDefectType[hv_Index][0].T));
                    hvec_FrameDefectImgIdx[hv_Index][0] = new HTupleVector(hvec_FrLocDefectImgIdx[hv_Index][0].T.TupleConcat(hvec_FrInspDefectImgIdx[hv_Index][0].T));
                    // The condition holds only when the joined list has more than one entry and
                    // the locate type tuple is exactly {0}; TupleEqual is false for tuples of
                    // different length. For example, locate {0} and size {3, 5} join to {0, 3, 5}
                    // of length 3, so the result becomes {3, 5}. Locate {0} with an empty size
                    // list gives length 1 and keeps {0}. Locate {2} with size {4} keeps {2, 4}.
                    HOperatorSet.TupleLength(hvec_FrameDefectType[hv_Index][0].T, out hv_Length);
                    if ((int)(new HTuple(hv_Length.TupleGreater(1)).TupleAnd(new HTuple(hvec_FrLocDefectType[hv_Index][0].T.TupleEqual(
                        0)))) != 0)
                    {
                        // Here the lone locate 0 is dropped from the types and image indices, and
                        // only the size step's fail regions are appended to the seed.
                        hvec_FrameDefectType[hv_Index][0] = hvec_FrInspDefectType[hv_Index][0];
                        hvec_FrameDefectImgIdx[hv_Index][0] = hvec_FrInspDefectImgIdx[hv_Index][0];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            HObject ho_Concat;
                            // ConcatObj yields an object tuple holding the seed's objects followed
                            // by the appended ones.
                            HOperatorSet.ConcatObj(hvec_FrameFailRegs[hv_Index][0].O, hvec_FrInspFailRegs[hv_Index][0].O, out ho_Concat);
                            hvec_FrameFailRegs[hv_Index][0].O = ho_Concat;
                            ho_Concat.Dispose();
                        }
                    }
                    else
                    {
                        // Otherwise the locate fail regions are appended first and the size
                        // regions after them, matching the order of the joined types.
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            HObject ho_Concat;
                            HOperatorSet.ConcatObj(hvec_FrameFailRegs[hv_Index][0].O, hvec_FrLocFailRegs[hv_Index][0].O, out ho_Concat);
                            hvec_FrameFailRegs[hv_Index][0].O = ho_Concat;
                            ho_Concat.Dispose();
                        }
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            HObject ho_Concat;
                            HOperatorSet.ConcatObj(hvec_FrameFailRegs[hv_Index][0].O, hvec_FrInspFailRegs[hv_Index][0].O, out ho_Concat);
                            hvec_FrameFailRegs[hv_Index][0].O = ho_Concat;
                            ho_Concat.Dispose();
                        }
                    }
                    // Entry 0 takes the locate value and entries 1 to 3 take the first three size
                    // values, shifted by one. For example, [k][0][2] receives the size step's
                    // [k][1].
                    hvec_o_DefectValueFrame[hv_Index][0][0] = hvec_FrLocDefectValue[hv_Index][0];
                    hvec_o_DefectValueFrame[hv_Index][0][1] = hvec_FrInspDefectValue[hv_Index][0];
                    hvec_o_DefectValueFrame[hv_Index][0][2] = hvec_FrInspDefectValue[hv_Index][1];
                    hvec_o_DefectValueFrame[hv_Index][0][3] = hvec_FrInspDefectValue[hv_Index][2];
                    // Reference values use the same shifted mapping into the depth-4 frame vector
                    // that the selection step receives.
                    hvec_FrameRefValue[hv_Index][0][0] = hvec_FrLocRefValue[hv_Index][0];
                    hvec_FrameRefValue[hv_Index][0][1] = hvec_FrInspRefValue[hv_Index][0];
                    hvec_FrameRefValue[hv_Index][0][2] = hvec_FrInspRefValue[hv_Index][1];
                    hvec_FrameRefValue[hv_Index][0][3] = hvec_FrInspRefValue[hv_Index][2];
                }

                //ball 检查
                hv_BallNum = (HTuple)hv_i_InspectItemNum[3];
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_AroundBall.Dispose();
                    hvec_Ball.Dispose();
                    hvec_BallArea.Dispose();
                    // Element 3 of the cut region vector is passed as the reject region of the ball
                    // inspection. This step writes hvec_o_DefectValueBond directly, replacing the
                    // placeholders built earlier. The plain bond values reach it only through
                    // hvec_BondDefectValue.
                    HTV_aroundBalls_inspect(ho_i_Imgs, hvec_Bond, hvec_Wire, hvec_BondPads, hvec_BondRejectPads,
                        hvec_CutReg[3].O, out hvec_AroundBall, out hvec_Ball, out hvec_BallArea,
                        hv_BallNum, hvec_i_AroundBallParas, hvec_BondDefectValue, out hvec_BallDefectType,
                        out hvec_o_DefectValueBond, out hvec_BallDefectImgIdx, out hvec_BallRefValue,
                        out hv_BallErrCode, out hv_BallErrStr);
                }

                // The seed is regenerated before the bond fail region template is built, as for
                // frames.
                ho_EmptySeedReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptySeedReg);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_BondFailRegs = dh.Take(
                    dh.Add(new HObjectVector(2)).Insert(
                    0, dh.Add(
                    new HObjectVector(1)).Insert(
                        0, dh.Add(
                            new HObjectVector(ho_EmptySeedReg)))));
                }
                // Placeholders for the merged bond and ball results, filled per [item][object].
                hvec_BondBallDefectType = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_BondBallDefectImgIdx = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                hvec_BondBallRefValue = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));
                // The outer loop runs over bond items and the inner loop over the objects inside
                // each item; an item with no objects adds no entries.
                for (hv_Index = 0; (int)hv_Index <= (int)(hv_BallNum - 1); hv_Index = (int)hv_Index + 1)
                {
                    ho_BondItemObjs.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // A full copy of the item's bond objects is taken, so it can be counted
                        // and then disposed at the top of the next pass.
                        ho_BondItemObjs = hvec_Bond[hv_Index].O.CopyObj(1, -1);
                    }
                    // The object count sets the inner loop bound; for example, a count of 3 gives
                    // inner indices 0, 1 and 2.
                    HOperatorSet.CountObj(ho_BondItemObjs, out hv_ObjNumber);
                    for (hv_ObjIndex = 0; (int)hv_ObjIndex <= (int)((hv_ObjNumber) - 1); hv_ObjIndex = (int)hv_ObjIndex + 1)
                    {
                        // Each bond object starts with its own copy of the empty seed as its fail
                        // region.
                        hvec_BondFailRegs[hv_Index][hv_ObjIndex] = new HObjectVector(ho_EmptySeedReg.CopyObj(1, -1));
                        // Bond types come first, then ball types, with the image indices joined in
                        // the same order.
                        hvec_BondBallDefectType[hv_Index][hv_ObjIndex] = new HTupleVector(hvec_BondDefectType[hv_Index][hv_ObjIndex].T.TupleConcat(hvec_BallDefectType[hv_Index][hv_ObjIndex].T));
                        hvec_BondBallDefectImgIdx[hv_Index][hv_ObjIndex] = new HTupleVector(hvec_BondDefectImgIdx[hv_Index][hv_ObjIndex].T.TupleConcat(hvec_BallDefectImgIdx[hv_Index][hv_ObjIndex].T));
                        // Same rule as for frames: if the joined list is longer than one and the
                        // bond type tuple is exactly {0}, only the ball results remain. For
                        // example, bond {0} and ball {7} join to {0, 7}, so the result is {7} and
                        // only the around-ball region is appended.
                        HOperatorSet.TupleLength(hvec_BondBallDefectType[hv_Index][hv_ObjIndex].T, out hv_Length);
                        if ((int)(new HTuple(hv_Length.TupleGreater(1)).TupleAnd(new HTuple(hvec_BondDefectType[hv_Index][hv_ObjIndex].T.TupleEqual(
                            0)))) != 0)
                        {
                            hvec_BondBallDefectType[hv_Index][hv_ObjIndex] = hvec_BallDefectType[hv_Index][hv_ObjIndex];
                            hvec_BondBallDefectImgIdx[hv_Index][hv_ObjIndex] = hvec_BallDefectImgIdx[hv_Index][hv_ObjIndex];
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                HObject ho_Concat;
                                HOperatorSet.ConcatObj(hvec_BondFailRegs[hv_Index][hv_ObjIndex].O, hvec_AroundBall[hv_Index][hv_ObjIndex].O, out ho_Concat);
                                hvec_BondFailRegs[hv_Index][hv_ObjIndex].O = ho_Concat;
                                ho_Concat.Dispose();
                            }
                        }
                        else
                        {
                            // Otherwise the bond comb region is appended before the around-ball
                            // region, matching the order of the joined types.
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                HObject ho_Concat;
                                HOperatorSet.ConcatObj(hvec_BondFailRegs[hv_Index][hv_ObjIndex].O, hvec_bond_comb[hv_Index][hv_ObjIndex].O, out ho_Concat);
                                hvec_BondFailRegs[hv_Index][hv_ObjIndex].O = ho_Concat;
                                ho_Concat.Dispose();
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                HObject ho_Concat;
                                HOperatorSet.ConcatObj(hvec_BondFailRegs[hv_Index][hv_ObjIndex].O, hvec_AroundBall[hv_Index][hv_ObjIndex].O, out ho_Concat);
                                hvec_BondFailRegs[hv_Index][hv_ObjIndex].O = ho_Concat;
                                ho_Concat.Dispose();
                            }
                        }
                        // Entry 0 comes from the bond step and entries 1 to 3 from the ball step,
                        // taken at the same entry positions, unlike the shifted frame mapping.
                        hvec_BondBallRefValue[hv_Index][hv_ObjIndex][0] = hvec_BondRefValue[hv_Index][hv_ObjIndex][0];
                        hvec_BondBallRefValue[hv_Index][hv_ObjIndex][1] = hvec_BallRefValue[hv_Index][hv_ObjIndex][1];
                        hvec_BondBallRefValue[hv_Index][hv_ObjIndex][2] = hvec_BallRefValue[hv_Index][hv_ObjIndex][2];
                        hvec_BondBallRefValue[hv_Index][hv_ObjIndex][3] = hvec_BallRefValue[hv_Index][hv_ObjIndex][3];
                    }
                }

                // hvec_BallArea comes from the ball step, so this step must follow it. It also
                // reuses the IC regions and comb objects from the IC step and the cut regions.
                hvec_IcCutObj.Dispose();
                HTV_ics_cut_region(hvec_Ic, hvec_IcComb, hvec_CutReg, hvec_BallArea,
                    out hvec_IcCutObj, hv_IcNum, hvec_IcDefectType, hvec_IcDefectImgIdx,
                    hvec_IcDefectValue, hvec_i_IcInspectParas, out hvec_IcCutDefectType,
                    out hvec_IcCutDefectImgIdx, out hvec_IcCutDefectValue,
                    out hv_IcCutErrCode, out hv_IcCutErrStr);

                // The combine step turns the cut IC results into IC fail regions and the final IC
                // types, image indices and reference values. Its defect value output goes straight
                // into hvec_o_DefectValueIc.
                hvec_IcFailRegs.Dispose();
                HTV_ics_combine_result(hvec_IcCutObj, out hvec_IcFailRegs, hv_IcNum, hvec_i_IcInspectParas, hvec_IcCutDefectType,
                    hvec_IcCutDefectImgIdx, hvec_IcCutDefectValue, hvec_IcRefValue,
                    out hvec_IcAllDefectType, out hvec_IcAllDefectImgIdx, out hvec_o_DefectValueIc,
                    out hvec_IcAllRefValue, out hv_IcCombErrCode, out hv_IcCombErrStr);

                // The three outputs are released just before the selection step assigns new ones
                // through its out parameters.
                hvec_o_FailRegs.Dispose();
                ho_o_Balls.Dispose();
                ho_o_Wires.Dispose();

                // The selection step receives, per category, fail regions, types, image indices
                // and reference values: merged frame, combined IC, epoxy, merged bond and ball,
                // and wire. It also gets the ball and wire objects. Epoxy and wire data enter
                // without any merge.
                HTV_Select_DieInspect_Result(hvec_FrameFailRegs, hvec_IcFailRegs, hvec_epoxy_comb, hvec_BondFailRegs, hvec_wire_comb, hvec_Ball,
                    hvec_Wire, out hvec_o_FailRegs, out ho_o_Balls, out ho_o_Wires, hv_i_InspectItemNum,
                    hvec_FrameDefectType, hvec_FrameDefectImgIdx, hvec_IcAllDefectType, hvec_IcAllDefectImgIdx,
                    hvec_EpoxyDefectType, hvec_EpoxyDefectImgIdx, hvec_BondBallDefectType, hvec_BondBallDefectImgIdx,
                    hvec_WireDefectType, hvec_WireDefectImgIdx, hvec_FrameRefValue, hvec_IcAllRefValue,
                    hvec_EpoxyRefValue, hvec_BondBallRefValue, hvec_WireRefValue,
                    out hvec_o_DefectType, out hvec_o_DefectImgIdx, out hvec_o_RefValue, out hv_o_OKorNG,
                    out hv_SelectErrCode, out hv_SelectErrStr);
                // Success is reported only after every step has returned without a
                // HalconException. The error code of the first sub-step that returned a negative
                // code is passed on instead. Without wires the wire step's -1 for missing bond
                // balls is no error; the ball step's only negative code is that one, which follows
                // from the bond step's result.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "inspect all items suceessful";
                // Codes are checked in call order, with the ball step left out. For example, IC -1
                // together with cut region -3 yields the IC code and string. Clone gives the
                // outputs their own tuples.
                if ((int)(new HTuple(hv_FrErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_FrErrCode.Clone();
                    hv_o_ErrStr = hv_FrErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_IcErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_IcErrCode.Clone();
                    hv_o_ErrStr = hv_IcErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_EpoxyErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_EpoxyErrCode.Clone();
                    hv_o_ErrStr = hv_EpoxyErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_BondErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_BondErrCode.Clone();
                    hv_o_ErrStr = hv_BondErrStr.Clone();
                }
                else if ((int)((new HTuple(hv_WireNum.TupleGreater(0))).TupleAnd(new HTuple(
                    hv_WireErrCode.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = hv_WireErrCode.Clone();
                    hv_o_ErrStr = hv_WireErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_CutErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_CutErrCode.Clone();
                    hv_o_ErrStr = hv_CutErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_FrInspErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_FrInspErrCode.Clone();
                    hv_o_ErrStr = hv_FrInspErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_IcCutErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_IcCutErrCode.Clone();
                    hv_o_ErrStr = hv_IcCutErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_IcCombErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_IcCombErrCode.Clone();
                    hv_o_ErrStr = hv_IcCombErrStr.Clone();
                }
                else if ((int)(new HTuple(hv_SelectErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_SelectErrCode.Clone();
                    hv_o_ErrStr = hv_SelectErrStr.Clone();
                }

                // Only locals are disposed here; the output objects and vectors pass to the
                // caller, which must dispose them.
                ho_EmptyObj.Dispose();
                ho_InspectCutReg.Dispose();
                ho_EmptySeedReg.Dispose();
                ho_BondItemObjs.Dispose();
                hvec_FrLocFailRegs.Dispose();
                hvec_IcComb.Dispose();
                hvec_Ic.Dispose();
                hvec_Epoxy.Dispose();
                hvec_epoxy_comb.Dispose();
                hvec_Bond.Dispose();
                hvec_BondPads.Dispose();
                hvec_BondRejectPads.Dispose();
                hvec_bond_comb.Dispose();
                hvec_Wire.Dispose();
                hvec_wire_comb.Dispose();
                hvec_CutReg.Dispose();
                hvec_FrInspFailRegs.Dispose();
                hvec_FrameFailRegs.Dispose();
                hvec_AroundBall.Dispose();
                hvec_Ball.Dispose();
                hvec_BallArea.Dispose();
                hvec_BondFailRegs.Dispose();
                hvec_IcCutObj.Dispose();
                hvec_IcFailRegs.Dispose();
            }
            // local catch
            catch (HalconException err)
            {
                // On a HalconException the same locals are disposed before the exception is
                // rethrown, so they are released on the failure path too; the outputs are not
                // disposed here.
                ho_EmptyObj.Dispose();
                ho_InspectCutReg.Dispose();
                ho_EmptySeedReg.Dispose();
                ho_BondItemObjs.Dispose();
                hvec_FrLocFailRegs.Dispose();
                hvec_IcComb.Dispose();
                hvec_Ic.Dispose();
                hvec_Epoxy.Dispose();
                hvec_epoxy_comb.Dispose();
                hvec_Bond.Dispose();
                hvec_BondPads.Dispose();
                hvec_BondRejectPads.Dispose();
                hvec_bond_comb.Dispose();
                hvec_Wire.Dispose();
                hvec_wire_comb.Dispose();
                hvec_CutReg.Dispose();
                hvec_FrInspFailRegs.Dispose();
                hvec_FrameFailRegs.Dispose();
                hvec_AroundBall.Dispose();
                hvec_Ball.Dispose();
                hvec_BallArea.Dispose();
                hvec_BondFailRegs.Dispose();
                hvec_IcCutObj.Dispose();
                hvec_IcFailRegs.Dispose();

                throw err;
            }
        }
    }
}
