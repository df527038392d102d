/*
 * Builds the inspection regions for one unit by running the frame, IC, epoxy, bond and wire steps
 * in a fixed order, each step fed by mappings from the steps before it. Frame locate yields the
 * frame position and mapping that the IC step needs. The IC mapping then feeds the epoxy, bond and
 * wire steps, and the bond regions and bond mapping feed the wire step. Both methods stop at the
 * first step that reports a negative error code, copy that code and text to their outputs, and
 * jump to a shared block that disposes every local object vector. The item count of each kind is
 * read from hv_i_InspectItemNum at indices 0 to 4, for frame, IC, epoxy, bond and wire in that
 * order.
 */
using HalconDotNet;
using System.Linq;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns the IC, epoxy and bond regions found by the chain, plus one region per wire
        /// built from that wire's contours. hv_o_ErrCode is 0 only when every step and the whole
        /// wire loop succeeded; otherwise it holds the first negative code met. Any output cloned
        /// before that point keeps its value. hv_o_DefectType is set to an empty tuple and
        /// ho_o_FailRegs to an empty object, and neither is filled later. hv_i_InspectItemNum must
        /// hold at least five counts, because indices 0 to 4 are each selected.
        /// </summary>
        public static void SELBEMEX_AOI_Inspect_Gen_InspectReg_Unit(
         HObject ho_i_Imgs,
         HObject ho_i_SearchReg,
         HObjectVector hvec_i_FrameObjs,
         HObjectVector hvec_i_IcObjs,
         HObjectVector hvec_i_EpoxyObjs,
         HObjectVector hvec_i_BondObjs,
         HObjectVector hvec_i_WireObjs,
         out HObjectVector hvec_o_IcRegs,
         out HObjectVector hvec_o_EpoxyRegs,
         out HObjectVector hvec_o_BondRegs,
         out HObjectVector hvec_o_WireRes,
         out HObject ho_o_FailRegs,
         HTuple hv_i_InspectItemNum,
         HTupleVector hvec_i_InspectItemName,
         HTupleVector hvec_i_FrameInspectParas,
         HTupleVector hvec_i_IcInspectParas,
         HTupleVector hvec_i_EpoxyInspectParas,
         HTupleVector hvec_i_BondInspectParas,
         HTupleVector hvec_i_WireInspectParas,
         HTupleVector hvec_i_CutRegionParas,
         out HTuple hv_o_DefectType,
         out HTuple hv_o_ErrCode,
         out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_WireContour = null, ho_WireRegion = null;
            // Each local object vector receives one step's out result. It is disposed just before
            // the call that refills it, and again in the release block and the catch block, so the
            // objects from the previous value are freed. The number passed to each vector
            // constructor is its nesting depth.
            HObjectVector hvec_FrameObjs = new HObjectVector(2);
            HObjectVector hvec_IcObjs = new HObjectVector(2);
            HObjectVector hvec_IcRegs = new HObjectVector(1);
            HObjectVector hvec_EpoxyRegs = new HObjectVector(1);
            HObjectVector hvec_EpoxyObjs = new HObjectVector(2);
            HObjectVector hvec_BondRegs = new HObjectVector(1);
            HObjectVector hvec_RefPadRegs = new HObjectVector(1);
            HObjectVector hvec_RejectPadRegs = new HObjectVector(1);
            HObjectVector hvec_BondObjs = new HObjectVector(2);
            HObjectVector hvec_WireContours = new HObjectVector(1);
            HObjectVector hvec_WireObjs = new HObjectVector(2);

            // Local control variables 

            HTuple hv_Index = null, hv_FrameNum = null;
            HTuple hv_FrameErrCode = null, hv_FrameErrStr = null;
            HTuple hv_IcNum = null, hv_IcErrCode = null, hv_IcErrStr = null;
            HTuple hv_EpoxyNum = null, hv_EpoxyErrCode = null, hv_EpoxyErrStr = null;
            HTuple hv_BondNum = null, hv_BondErrCode = null, hv_BondErrStr = null;
            HTuple hv_WireNum = null, hv_WireErrCode = null, hv_WireErrStr = null;
            HTuple hv_WireIndex = null;
            HTuple hv_ContourCount = new HTuple(), hv_RegionErrCode = new HTuple();
            HTuple hv_RegionErrStr = new HTuple();
            // Each tuple vector receives a step's structured results. The mapping and position
            // vectors carry data from one step into the next; the others are only written by the
            // steps.
            HTupleVector hvec_FrameResults = new HTupleVector(4);
            HTupleVector hvec_IcResults = new HTupleVector(4);
            HTupleVector hvec_EpoxyResults = new HTupleVector(4);
            HTupleVector hvec_BondResults = new HTupleVector(4);
            HTupleVector hvec_WireResults = new HTupleVector(4);
            HTupleVector hvec_FramePosition = new HTupleVector(1);
            HTupleVector hvec_FrameMapping = new HTupleVector(1);
            HTupleVector hvec_FrameOut3 = new HTupleVector(2);
            HTupleVector hvec_FrameOut4 = new HTupleVector(3);
            HTupleVector hvec_FrameOut5 = new HTupleVector(2);
            HTupleVector hvec_FrameOut6 = new HTupleVector(3);
            HTupleVector hvec_IcMapping = new HTupleVector(1);
            HTupleVector hvec_IcOut2 = new HTupleVector(2);
            HTupleVector hvec_IcOut3 = new HTupleVector(4);
            HTupleVector hvec_IcOut4 = new HTupleVector(2);
            HTupleVector hvec_IcOut5 = new HTupleVector(4);
            HTupleVector hvec_EpoxyOut1 = new HTupleVector(2);
            HTupleVector hvec_EpoxyOut3 = new HTupleVector(2);
            HTupleVector hvec_EpoxyOut4 = new HTupleVector(4);
            HTupleVector hvec_BondMapping = new HTupleVector(1);
            HTupleVector hvec_BondOut2 = new HTupleVector(2);
            HTupleVector hvec_BondOut3 = new HTupleVector(4);
            HTupleVector hvec_BondOut4 = new HTupleVector(2);
            HTupleVector hvec_BondOut5 = new HTupleVector(4);
            HTupleVector hvec_WireOut1 = new HTupleVector(2);
            HTupleVector hvec_WireOut3 = new HTupleVector(2);
            HTupleVector hvec_WireOut4 = new HTupleVector(4);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_WireContour);
            HOperatorSet.GenEmptyObj(out ho_WireRegion);

            hvec_o_IcRegs = new HObjectVector(1);
            hvec_o_EpoxyRegs = new HObjectVector(1);
            hvec_o_BondRegs = new HObjectVector(1);
            hvec_o_WireRes = new HObjectVector(1);

            try
            {
                // Initializing outpur 
                hv_o_DefectType = new HTuple();
                // -2 stays the reported code until every inspect step has returned or one reports
                // an error. It becomes 0 only after the wire regions are built.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                hvec_FrameResults = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())))));
                HTuple hv_FrameEnd = hv_i_InspectItemNum.TupleSelect(0) - 1;
                HTuple hv_FrameStep = 1;
                for (hv_Index = 0; hv_Index.Continue(hv_FrameEnd, hv_FrameStep); hv_Index = hv_Index.TupleAdd(hv_FrameStep))
                {
                    hvec_FrameResults[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(
                        1, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(
                        2, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(
                        3, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                hvec_IcResults = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())))));
                HTuple hv_IcEnd = hv_i_InspectItemNum.TupleSelect(1) - 1;
                HTuple hv_IcStep = 1;
                for (hv_Index = 0; hv_Index.Continue(hv_IcEnd, hv_IcStep); hv_Index = hv_Index.TupleAdd(hv_IcStep))
                {
                    hvec_IcResults[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(
                        1, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2).TupleConcat(-2)))).Insert(
                        2, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-2)))).Insert(
                        3, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))).Insert(
                        4, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                hvec_EpoxyResults = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())))));
                HTuple hv_EpoxyEnd = hv_i_InspectItemNum.TupleSelect(2) - 1;
                HTuple hv_EpoxyStep = 1;
                for (hv_Index = 0; hv_Index.Continue(hv_EpoxyEnd, hv_EpoxyStep); hv_Index = hv_Index.TupleAdd(hv_EpoxyStep))
                {
                    hvec_EpoxyResults[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                hvec_BondResults = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())))));
                HTuple hv_BondEnd = hv_i_InspectItemNum.TupleSelect(3) - 1;
                HTuple hv_BondStep = 1;
                for (hv_Index = 0; hv_Index.Continue(hv_BondEnd, hv_BondStep); hv_Index = hv_Index.TupleAdd(hv_BondStep))
                {
                    hvec_BondResults[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                hvec_WireResults = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(
                    0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())))));
                HTuple hv_WireEnd = hv_i_InspectItemNum.TupleSelect(4) - 1;
                HTuple hv_WireStep = 1;
                for (hv_Index = 0; hv_Index.Continue(hv_WireEnd, hv_WireStep); hv_Index = hv_Index.TupleAdd(hv_WireStep))
                {
                    hvec_WireResults[hv_Index] = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(
                        0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))));
                }

                HTuple hv_WireLoopEnd, hv_WireLoopStep;
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_IcRegs = dh.Add(new HObjectVector(1));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_EpoxyRegs = dh.Add(new HObjectVector(1));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_BondRegs = dh.Add(new HObjectVector(1));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_WireRes = dh.Add(new HObjectVector(1));
                }
                // ho_o_FailRegs is reset to an empty object here, and nothing later in this method
                // adds to it.
                ho_o_FailRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailRegs);

                //FrameInspect
                hv_FrameNum = hv_i_InspectItemNum.TupleSelect(0);
                // The old contents are released before the out parameter overwrites the reference;
                // otherwise they would stay alive with no owner.
                hvec_FrameObjs.Dispose();
                // Frame locate runs first. It is the only step that uses ho_i_SearchReg, and its
                // position and mapping vectors are required inputs for the IC step.
                HTV_frames_locate(ho_i_Imgs, ho_i_SearchReg, hvec_i_FrameObjs, out hvec_FrameObjs,
                    hv_FrameNum, hvec_i_FrameInspectParas, out hvec_FramePosition, out hvec_FrameMapping,
                    out hvec_FrameOut3, out hvec_FrameOut4, out hvec_FrameOut5, out hvec_FrameOut6,
                    out hv_FrameErrCode, out hv_FrameErrStr);
                // A step fails only when its code is below zero; zero or positive codes continue
                // the chain. For example, a frame code of -1 gives TupleLess(0) = 1, so the code
                // -1 and its text become the method's result.
                if ((int)(new HTuple(hv_FrameErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_FrameErrCode;
                    hv_o_ErrStr = hv_FrameErrStr;
                    // The label sits inside the try, so a failure still runs the same disposal as
                    // success. Outputs not reached yet keep the values they were given at the
                    // start.
                    goto ReleaseLocals;
                }

                //IcInspect
                hv_IcNum = hv_i_InspectItemNum.TupleSelect(1);
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                // The IC step consumes the frame mapping and frame position, so it cannot run
                // before frame locate. It produces hvec_IcMapping, which the epoxy, bond and wire
                // steps all read.
                HTV_ics_inspect(ho_i_Imgs, hvec_i_IcObjs, out hvec_IcObjs, out hvec_IcRegs,
                    hv_IcNum, hvec_i_InspectItemName, hvec_FrameMapping, hvec_FramePosition,
                    hvec_i_IcInspectParas, out hvec_IcMapping, out hvec_IcOut2, out hvec_IcOut3,
                    out hvec_IcOut4, out hvec_IcOut5, out hv_IcErrCode, out hv_IcErrStr);
                if ((int)(new HTuple(hv_IcErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_IcErrCode;
                    hv_o_ErrStr = hv_IcErrStr;
                    goto ReleaseLocals;
                }
                // The clone is taken only after the IC step has succeeded. On an IC failure,
                // hvec_o_IcRegs therefore keeps its initial value instead of partial results.
                hvec_o_IcRegs = hvec_IcRegs.Clone();

                //EpoxyInspect
                hv_EpoxyNum = hv_i_InspectItemNum.TupleSelect(2);
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                // The epoxy step depends only on the IC mapping, not on the frame mapping. Its
                // regions are cloned to the output only if its code is not negative.
                HTV_epoxys_inspect(ho_i_Imgs, hvec_i_EpoxyObjs, out hvec_EpoxyRegs, out hvec_EpoxyObjs,
                    hv_EpoxyNum, hvec_i_InspectItemName, hvec_IcMapping, hvec_i_EpoxyInspectParas,
                    out hvec_EpoxyOut1, out hvec_EpoxyResults, out hvec_EpoxyOut3, out hvec_EpoxyOut4,
                    out hv_EpoxyErrCode, out hv_EpoxyErrStr);
                if ((int)(new HTuple(hv_EpoxyErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_EpoxyErrCode;
                    hv_o_ErrStr = hv_EpoxyErrStr;
                    goto ReleaseLocals;
                }
                hvec_o_EpoxyRegs = hvec_EpoxyRegs.Clone();

                //BondInspect
                hv_BondNum = hv_i_InspectItemNum.TupleSelect(3);
                // All four bond out vectors are released before the call refills them. The
                // reference and reject pad regions are produced here but are not returned by this
                // method.
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                // The bond step reads both the frame and IC mappings. Its regions and
                // hvec_BondMapping are inputs of the wire step, so this order must stay.
                HTV_bonds_inspect(ho_i_Imgs, hvec_i_BondObjs, out hvec_BondRegs, out hvec_RefPadRegs,
                    out hvec_RejectPadRegs, out hvec_BondObjs, hv_BondNum, hvec_i_InspectItemName,
                    hvec_FrameMapping, hvec_IcMapping, hvec_i_BondInspectParas, out hvec_BondMapping,
                    out hvec_BondOut2, out hvec_BondOut3, out hvec_BondOut4, out hvec_BondOut5,
                    out hv_BondErrCode, out hv_BondErrStr);
                if ((int)(new HTuple(hv_BondErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_BondErrCode;
                    hv_o_ErrStr = hv_BondErrStr;
                    goto ReleaseLocals;
                }
                hvec_o_BondRegs = hvec_BondRegs.Clone();

                //wireInspect
                hv_WireNum = hv_i_InspectItemNum.TupleSelect(4);
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();
                // The wire step receives the bond regions and bond mapping as well as the frame
                // and IC mappings. The loop below reads its contour vector by wire index.
                HTV_wires_inspect(ho_i_Imgs, hvec_i_WireObjs, hvec_BondRegs, out hvec_WireContours,
                    out hvec_WireObjs, hv_WireNum, hvec_i_InspectItemName, hvec_FrameMapping,
                    hvec_IcMapping, hvec_i_WireInspectParas, hvec_BondMapping, out hvec_WireOut1,
                    out hvec_WireResults, out hvec_WireOut3, out hvec_WireOut4, out hv_WireErrCode,
                    out hv_WireErrStr);
                // Without wires the wire step still returns -1 when there are no bond balls, which
                // is no error here.
                if ((int)((new HTuple(hv_WireNum.TupleGreater(0))).TupleAnd(new HTuple(
                    hv_WireErrCode.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = hv_WireErrCode;
                    hv_o_ErrStr = hv_WireErrStr;
                    goto ReleaseLocals;
                }

                // HTuple.Continue keeps the loop going while the index has not passed the end for
                // a positive step, so indices run from 0 to WireNum - 1 inclusive. For WireNum =
                // 3, the indices are 0, 1 and 2. For WireNum = 0, the end is -1 and the body never
                // runs, which is why a negative wire code allowed through above still ends in
                // success.
                hv_WireLoopEnd = hv_WireNum - 1;
                hv_WireLoopStep = 1;
                for (hv_WireIndex = 0; hv_WireIndex.Continue(hv_WireLoopEnd, hv_WireLoopStep); hv_WireIndex = hv_WireIndex.TupleAdd(hv_WireLoopStep))
                {
                    // The previous wire's contour copy is released before this wire's copy
                    // replaces it.
                    ho_WireContour.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // .O reads the object stored at this leaf of the vector, and CopyObj(1,
                        // -1) copies every object in it, from the first to the last.
                        ho_WireContour = hvec_WireContours[hv_WireIndex].O.CopyObj(1, -1);
                    }
                    HOperatorSet.CountObj(ho_WireContour, out hv_ContourCount);
                    // A wire index can hold no contour at all. That case is routed to an empty
                    // region instead of calling the conversion.
                    if ((int)(new HTuple(hv_ContourCount.TupleNotEqual(0))) != 0)
                    {
                        ho_WireRegion.Dispose();
                        // A negative code from the conversion ends the run with that code.
                        // hvec_o_WireRes then holds entries only for the wires before this one.
                        HTV_contours_to_region(ho_WireContour, out ho_WireRegion, 1, out hv_RegionErrCode,
                            out hv_RegionErrStr);
                        if ((int)(new HTuple(hv_RegionErrCode.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = hv_RegionErrCode;
                            hv_o_ErrStr = hv_RegionErrStr;
                            goto ReleaseLocals;
                        }
                    }
                    else
                    {
                        ho_WireRegion.Dispose();
                        // An empty region keeps hvec_o_WireRes index-aligned with the wire items.
                        // For example, with three wires where the second has no contour, entries 0
                        // and 2 are regions and entry 1 is empty.
                        HOperatorSet.GenEmptyRegion(out ho_WireRegion);
                    }
                    // A copy is stored because ho_WireRegion is disposed at the start of the next
                    // conversion and again in the release block.
                    hvec_o_WireRes[hv_WireIndex] = new HObjectVector(ho_WireRegion.CopyObj(1, -1));
                }
                //
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "inspect all items suceessful";
            ReleaseLocals:
                // All local iconic objects are released before return. The outputs hold only clones
                // or copies, so they stay valid.
                ho_WireContour.Dispose();
                ho_WireRegion.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // A HalconException from any operator or step lands here. The locals are released
                // and the exception is passed on, while the out objects are left as they were when
                // it was raised.
                ho_WireContour.Dispose();
                ho_WireRegion.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Runs the same chain of steps and then computes the areas around the bond balls. It
        /// returns the wire contours, the reference bond regions, the reference and reject pad
        /// regions, and one reject region. The outputs start as placeholders: one-entry vectors
        /// holding an empty object for the reference bond and pad regions, and an empty object for
        /// the reject region. These placeholders are what a caller gets when a step fails before
        /// they are replaced. hv_o_ErrCode is 0 only when the around-ball step has also succeeded.
        /// </summary>
        public static void SELBEMEX_AOI_Inspect_Gen_AroundBallReg_Unit(
         HObject ho_i_Imgs,
         HObject ho_i_SearchReg,
         HObjectVector hvec_i_FrameObjs,
         HObjectVector hvec_i_IcObjs,
         HObjectVector hvec_i_EpoxyObjs,
         HObjectVector hvec_i_BondObjs,
         HObjectVector hvec_i_WireObjs,
         out HObjectVector hvec_o_WireContours,
         out HObjectVector hvec_o_RefBondRegs,
         out HObjectVector hvec_o_RefPadRegs,
         out HObjectVector hvec_o_RejectPadRegs,
         out HObject ho_o_RejectReg,
         HTuple hv_i_InspectItemNum,
         HTupleVector hvec_i_InspectItemName,
         HTupleVector hvec_i_FrameInspectParas,
         HTupleVector hvec_i_IcInspectParas,
         HTupleVector hvec_i_EpoxyInspectParas,
         HTupleVector hvec_i_BondInspectParas,
         HTupleVector hvec_i_WireInspectParas,
         HTupleVector hvec_i_CutRegionParas,
         out HTuple hv_o_ErrCode,
         out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_EmptyObj;
            // These local vectors mirror those of the first method. The IC, epoxy and bond regions
            // and the wire contours are kept until the around-ball step reads them.
            HObjectVector hvec_FrameObjs = new HObjectVector(2);
            HObjectVector hvec_IcObjs = new HObjectVector(2);
            HObjectVector hvec_IcRegs = new HObjectVector(1);
            HObjectVector hvec_EpoxyRegs = new HObjectVector(1);
            HObjectVector hvec_EpoxyObjs = new HObjectVector(2);
            HObjectVector hvec_BondRegs = new HObjectVector(1);
            HObjectVector hvec_RefPadRegs = new HObjectVector(1);
            HObjectVector hvec_RejectPadRegs = new HObjectVector(1);
            HObjectVector hvec_BondObjs = new HObjectVector(2);
            HObjectVector hvec_WireContours = new HObjectVector(1);
            HObjectVector hvec_WireObjs = new HObjectVector(2);

            // Local control variables 

            HTuple hv_FrameNum = null, hv_FrameErrCode = null, hv_FrameErrStr = null;
            HTuple hv_IcNum = null, hv_IcErrCode = null, hv_IcErrStr = null;
            HTuple hv_EpoxyNum = null, hv_EpoxyErrCode = null, hv_EpoxyErrStr = null;
            HTuple hv_BondNum = null, hv_BondErrCode = null, hv_BondErrStr = null;
            HTuple hv_WireNum = null, hv_WireErrCode = null, hv_WireErrStr = null;
            HTuple hv_AroundBallErrCode = null, hv_AroundBallErrStr = null;
            HTupleVector hvec_FramePosition = new HTupleVector(1);
            HTupleVector hvec_FrameMapping = new HTupleVector(1);
            HTupleVector hvec_FrameOut3 = new HTupleVector(2);
            HTupleVector hvec_FrameOut4 = new HTupleVector(3);
            HTupleVector hvec_FrameOut5 = new HTupleVector(2);
            HTupleVector hvec_FrameOut6 = new HTupleVector(3);
            HTupleVector hvec_IcMapping = new HTupleVector(1);
            HTupleVector hvec_IcOut2 = new HTupleVector(2);
            HTupleVector hvec_IcOut3 = new HTupleVector(4);
            HTupleVector hvec_IcOut4 = new HTupleVector(2);
            HTupleVector hvec_IcOut5 = new HTupleVector(4);
            HTupleVector hvec_EpoxyOut1 = new HTupleVector(2);
            HTupleVector hvec_EpoxyOut2 = new HTupleVector(4);
            HTupleVector hvec_EpoxyOut3 = new HTupleVector(2);
            HTupleVector hvec_EpoxyOut4 = new HTupleVector(4);
            HTupleVector hvec_BondMapping = new HTupleVector(1);
            HTupleVector hvec_BondOut2 = new HTupleVector(2);
            HTupleVector hvec_BondOut3 = new HTupleVector(4);
            HTupleVector hvec_BondOut4 = new HTupleVector(2);
            HTupleVector hvec_BondOut5 = new HTupleVector(4);
            HTupleVector hvec_WireOut1 = new HTupleVector(2);
            HTupleVector hvec_WireOut2 = new HTupleVector(4);
            HTupleVector hvec_WireOut3 = new HTupleVector(2);
            HTupleVector hvec_WireOut4 = new HTupleVector(4);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_RejectReg);
            // ho_EmptyObj is the source of the placeholder outputs set up inside the try.
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            hvec_o_WireContours = new HObjectVector(1);
            hvec_o_RefBondRegs = new HObjectVector(1);
            hvec_o_RefPadRegs = new HObjectVector(1);
            hvec_o_RejectPadRegs = new HObjectVector(1);

            try
            {
                // Initializing outpur 
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                //
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // dh.Take removes the new vector from the helper, so it is not disposed at the
                    // end of this using block; only the inner vector added with dh.Add is released
                    // there. The result is a vector whose index 0 holds an empty object.
                    hvec_o_RefBondRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObj))));
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_RefPadRegs = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObj))));
                }
                ho_o_RejectReg.Dispose();
                // The reject region starts as a copy of the empty object, so it exists even if a
                // step fails first.
                ho_o_RejectReg = ho_EmptyObj.CopyObj(1, -1);

                //FrameInspect
                hv_FrameNum = hv_i_InspectItemNum.TupleSelect(0);
                hvec_FrameObjs.Dispose();
                // Frame locate is called exactly as in the first method; its position and mapping
                // feed the IC step.
                HTV_frames_locate(ho_i_Imgs, ho_i_SearchReg, hvec_i_FrameObjs, out hvec_FrameObjs,
                    hv_FrameNum, hvec_i_FrameInspectParas, out hvec_FramePosition, out hvec_FrameMapping,
                    out hvec_FrameOut3, out hvec_FrameOut4, out hvec_FrameOut5, out hvec_FrameOut6,
                    out hv_FrameErrCode, out hv_FrameErrStr);
                // A negative frame code ends the run with all outputs still holding their
                // placeholders.
                if ((int)(new HTuple(hv_FrameErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_FrameErrCode;
                    hv_o_ErrStr = hv_FrameErrStr;
                    goto ReleaseLocals;
                }

                //IcInspect
                hv_IcNum = hv_i_InspectItemNum.TupleSelect(1);
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                // The IC regions are not returned here. They are kept in hvec_IcRegs for the
                // around-ball step, and hvec_IcMapping feeds the later steps.
                HTV_ics_inspect(ho_i_Imgs, hvec_i_IcObjs, out hvec_IcObjs, out hvec_IcRegs,
                    hv_IcNum, hvec_i_InspectItemName, hvec_FrameMapping, hvec_FramePosition,
                    hvec_i_IcInspectParas, out hvec_IcMapping, out hvec_IcOut2, out hvec_IcOut3,
                    out hvec_IcOut4, out hvec_IcOut5, out hv_IcErrCode, out hv_IcErrStr);
                if ((int)(new HTuple(hv_IcErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_IcErrCode;
                    hv_o_ErrStr = hv_IcErrStr;
                    goto ReleaseLocals;
                }

                //EpoxyInspect
                hv_EpoxyNum = hv_i_InspectItemNum.TupleSelect(2);
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                // The epoxy regions are kept for the around-ball step rather than cloned to an
                // output.
                HTV_epoxys_inspect(ho_i_Imgs, hvec_i_EpoxyObjs, out hvec_EpoxyRegs, out hvec_EpoxyObjs,
                    hv_EpoxyNum, hvec_i_InspectItemName, hvec_IcMapping, hvec_i_EpoxyInspectParas,
                    out hvec_EpoxyOut1, out hvec_EpoxyOut2, out hvec_EpoxyOut3, out hvec_EpoxyOut4,
                    out hv_EpoxyErrCode, out hv_EpoxyErrStr);
                if ((int)(new HTuple(hv_EpoxyErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_EpoxyErrCode;
                    hv_o_ErrStr = hv_EpoxyErrStr;
                    goto ReleaseLocals;
                }

                //BondInspect
                hv_BondNum = hv_i_InspectItemNum.TupleSelect(3);
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                // The reference and reject pad regions from this step become outputs only after
                // the around-ball step has also succeeded.
                HTV_bonds_inspect(ho_i_Imgs, hvec_i_BondObjs, out hvec_BondRegs, out hvec_RefPadRegs,
                    out hvec_RejectPadRegs, out hvec_BondObjs, hv_BondNum, hvec_i_InspectItemName,
                    hvec_FrameMapping, hvec_IcMapping, hvec_i_BondInspectParas, out hvec_BondMapping,
                    out hvec_BondOut2, out hvec_BondOut3, out hvec_BondOut4, out hvec_BondOut5,
                    out hv_BondErrCode, out hv_BondErrStr);
                if ((int)(new HTuple(hv_BondErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_BondErrCode;
                    hv_o_ErrStr = hv_BondErrStr;
                    goto ReleaseLocals;
                }

                //wireInspect
                hv_WireNum = hv_i_InspectItemNum.TupleSelect(4);
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();
                // The wire contours produced here are both cloned to the output and passed on to
                // the around-ball step.
                HTV_wires_inspect(ho_i_Imgs, hvec_i_WireObjs, hvec_BondRegs, out hvec_WireContours,
                    out hvec_WireObjs, hv_WireNum, hvec_i_InspectItemName, hvec_FrameMapping,
                    hvec_IcMapping, hvec_i_WireInspectParas, hvec_BondMapping, out hvec_WireOut1,
                    out hvec_WireOut2, out hvec_WireOut3, out hvec_WireOut4, out hv_WireErrCode,
                    out hv_WireErrStr);
                // Without wires the wire step still returns -1 when there are no bond balls, which
                // is no error here.
                if ((int)((new HTuple(hv_WireNum.TupleGreater(0))).TupleAnd(new HTuple(
                    hv_WireErrCode.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = hv_WireErrCode;
                    hv_o_ErrStr = hv_WireErrStr;
                    goto ReleaseLocals;
                }
                // The contours are cloned before the around-ball step runs. If that step fails,
                // the caller still gets them, while the pad outputs keep their placeholders.
                hvec_o_WireContours = hvec_WireContours.Clone();

                //ComputeInspectArea
                hvec_o_RefBondRegs.Dispose();
                ho_o_RejectReg.Dispose();
                // The areas are computed from the IC, epoxy and bond regions and the wire
                // contours, shaped by hvec_i_CutRegionParas. This is the only step that reads the
                // cut parameters.
                HTV_gen_inspect_AroundBallReg(hvec_IcRegs, hvec_EpoxyRegs, hvec_BondRegs, hvec_WireContours,
                    out hvec_o_RefBondRegs, out ho_o_RejectReg, hvec_i_CutRegionParas,
                    out hv_AroundBallErrCode, out hv_AroundBallErrStr);
                // On failure the pad outputs are not cloned, so hvec_o_RefPadRegs keeps its
                // one-empty-entry placeholder and hvec_o_RejectPadRegs keeps its initial vector.
                if ((int)(new HTuple(hv_AroundBallErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = hv_AroundBallErrCode;
                    hv_o_ErrStr = hv_AroundBallErrStr;
                    goto ReleaseLocals;
                }
                // The pad regions are cloned only here, after every step has succeeded, so they
                // never come from a run that failed later.
                hvec_o_RefPadRegs = hvec_RefPadRegs.Clone();
                hvec_o_RejectPadRegs = hvec_RejectPadRegs.Clone();
                //
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "inspect all items suceessful";
            ReleaseLocals:
                // Local objects are released before return. Every output holds its own clone or copy.
                ho_EmptyObj.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Halcon errors from any step or operator, including a count tuple shorter than
                // five elements, land here. The locals are released and the exception is rethrown,
                // while the outputs keep whatever they held when it was raised.
                ho_EmptyObj.Dispose();
                hvec_FrameObjs.Dispose();
                hvec_IcObjs.Dispose();
                hvec_IcRegs.Dispose();
                hvec_EpoxyRegs.Dispose();
                hvec_EpoxyObjs.Dispose();
                hvec_BondRegs.Dispose();
                hvec_RefPadRegs.Dispose();
                hvec_RejectPadRegs.Dispose();
                hvec_BondObjs.Dispose();
                hvec_WireContours.Dispose();
                hvec_WireObjs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
