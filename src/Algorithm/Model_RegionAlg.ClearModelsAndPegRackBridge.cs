/*
 * Helper procedures for region inspection and model cleanup, each passing HALCON objects and
 * tuples through out parameters with numeric error codes. One procedure dilates groups of reject
 * contours into one region per group. Another frees every model of a single type, and a third
 * walks the frame, IC and bond model tables to free each registered model through that helper or
 * the metrology clear. Two near-identical checks run HTV_Region_Surface_Inspect on a PegRack or
 * Bridge region and turn its result into defect type, merged region and area/position values. The
 * last maps inspection regions into the image with a matrix and locates bonds inside them, with
 * each procedure creating its iconic outputs empty first and disposing its locals before
 * returning.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Turns each entry of a vector of reject contours into a dilated region, so the output
        /// holds one region per vector entry in input order, with an empty region for an entry that
        /// has no contours. The dilation size is picked per entry by index, so hv_i_DilationSize
        /// needs at least as many values as the vector has entries; for three entries and sizes [5,
        /// 7, 9], entry 1 is grown with size 7.
        /// </summary>
        public static void PRITAVEL_dilation_reject_contour(HalconDotNet.HObjectVector hvec_i_RejectContours, out HalconDotNet.HObject ho_o_DilateReg, HalconDotNet.HTuple hv_i_DilationSize)
        {

            // Local iconic variables 

            HalconDotNet.HObject[] OTemp = new HalconDotNet.HObject[20];
            HalconDotNet.HObject ho_EmptyObj, ho_DilatedReg = null;
            HalconDotNet.HObject ho_CurContours = null;

            // Local control variables 

            HalconDotNet.HTuple hv_Num = null, hv_i = null, hv_NumObjSelect = null;
            HalconDotNet.HTuple hv_ContourErrCode = null, hv_ContourErrStr = null;
            // Initialize local and output iconic variables 
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_DilateReg);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_DilatedReg);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_CurContours);
            /* 
            This procedure dialtes the contours of rejected regions.
            for AOI HSPEG_VISION_REG

            input parameters: 
            i_RejectContours : the input contours which user choose to reject, 
            :  a contour is one rejecttion contour.
            i_DilationSize   : Dialtion size for each rejectted region 

            output parameters: 
            o_DilateReg      : the output regions that generated with input contours dialtion.
            */
            ho_EmptyObj.Dispose();
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            ho_o_DilateReg.Dispose();
            // The output starts as an empty object copy so that ConcatObj below can append to it,
            // and it stays empty when the vector is empty and the loop never runs.
            ho_o_DilateReg = ho_EmptyObj.CopyObj(1, -1);
            using (HalconDotNet.HDevDisposeHelper dh = new HalconDotNet.HDevDisposeHelper())
            {
                hv_Num = new HalconDotNet.HTuple(hvec_i_RejectContours.Length);
            }
            // With an empty vector hv_Num is 0, the end value is -1 and Continue stops the loop
            // before its first pass.
            HTuple end_val3 = hv_Num - 1;
            HTuple step_val3 = 1;
            hv_i = 0;

            for (; hv_i.Continue(end_val3, step_val3); hv_i = hv_i.TupleAdd(step_val3))
            {
                //Dilation process
                ho_CurContours.Dispose();
                using (HalconDotNet.HDevDisposeHelper dh = new HalconDotNet.HDevDisposeHelper())
                {
                    // Each vector entry is copied before use, so disposing ho_CurContours on the next
                    // pass never frees the caller's contours.
                    ho_CurContours = hvec_i_RejectContours[hv_i].O.CopyObj(1, -1);
                }
                HalconDotNet.HOperatorSet.CountObj(ho_CurContours, out hv_NumObjSelect);
                // An entry with zero objects skips HTV_contours_to_region and gets an empty region
                // instead, which keeps output positions aligned with input positions.
                if ((int)(hv_NumObjSelect) != 0)
                {
                    ho_DilatedReg.Dispose();
                    // TupleSelect(hv_i) reads the dilation size for this entry only; an index past
                    // the end of the size tuple raises a HalconException.
                    HTV_contours_to_region(ho_CurContours, out ho_DilatedReg, hv_i_DilationSize.TupleSelect(
                        hv_i), out hv_ContourErrCode, out hv_ContourErrStr);
                }
                else
                {
                    ho_DilatedReg.Dispose();
                    HalconDotNet.HOperatorSet.GenEmptyRegion(out ho_DilatedReg);
                }
                HalconDotNet.HObject ho_ConcatObj;
                // ConcatObj builds a new object, so the old accumulator is disposed and replaced;
                // each pass adds exactly one region.
                HalconDotNet.HOperatorSet.ConcatObj(ho_o_DilateReg, ho_DilatedReg, out ho_ConcatObj
                    );
                ho_o_DilateReg.Dispose();
                ho_o_DilateReg = ho_ConcatObj;
            }
            // Only the locals are disposed here; ho_o_DilateReg goes out to the caller, who then
            // owns it.
            ho_EmptyObj.Dispose();
            ho_DilatedReg.Dispose();
            ho_CurContours.Dispose();

            return;
        }

        /// <summary>
        /// Frees every model handle in hv_i_ModelID with the clear operator chosen by
        /// hv_i_ModelType, which must be the single value "ncc" or "shape" for all of them.
        /// TupleEqual compares the whole type tuple, so a type tuple such as ["ncc","ncc"] matches
        /// neither branch and throws. With an empty ID tuple the loop never runs, so even an
        /// unknown type returns without error.
        /// </summary>
        public static void PRITAVEL_clear_model(HalconDotNet.HTuple hv_i_ModelID, HalconDotNet.HTuple hv_i_ModelType)
        {
            // Local control variables 

            HalconDotNet.HTuple hv_index = null;
            //
            //This procedure clears all models passed in input
            //
            hv_index = 0;
            // The bound comes from the ID count; for three IDs the index runs 0, 1, 2.
            for (; (int)(hv_index) <= (int)((new HalconDotNet.HTuple(hv_i_ModelID.TupleLength()
                )) - 1); hv_index = hv_index + 1)
            {
                if ((int)(new HalconDotNet.HTuple(hv_i_ModelType.TupleEqual("ncc"))) != 0)
                {
                    HalconDotNet.HOperatorSet.ClearNccModel(hv_i_ModelID.TupleSelect(hv_index)
                        );
                }
                else if ((int)(new HalconDotNet.HTuple(hv_i_ModelType.TupleEqual("shape"))) != 0)
                {
                    HalconDotNet.HOperatorSet.ClearShapeModel(hv_i_ModelID.TupleSelect(hv_index)
                        );
                }
                else
                {
                    // Raised on the first pass, before any handle is freed, so an unknown type
                    // leaves all of these models in place.
                    throw new HalconDotNet.HalconException((HTuple)"Wrong argument [modelType]=" + hv_i_ModelType);
                }
            }
            return;
        }

        /// <summary>
        /// Frees every model registered for inspection in the order frame models, IC models, bond
        /// models. hv_i_InspectItemNum gives the entry counts: element 0 for frame entries, element
        /// 1 for IC entries and element 3 for bond entries, and each vector must have at least that
        /// many entries. ErrCode stays -2 until all three loops have run and then becomes 0; a
        /// HalconException from any clear call propagates out instead.
        /// </summary>
        public static void SELBEMEX_AOI_clear_all_model(HalconDotNet.HTuple hv_i_InspectItemNum,
            HalconDotNet.HTupleVector hvec_i_FrameModels, HalconDotNet.HTupleVector hvec_i_IcModels,
            HalconDotNet.HTupleVector hvec_i_BondModels, out HalconDotNet.HTuple hv_o_ErrCode,
            out HalconDotNet.HTuple hv_o_ErrStr)
        {



            // Local control variables 

            HalconDotNet.HTuple hv_AddFrameNum = null;
            HalconDotNet.HTuple hv_i = null, hv_Tmp_FrameModelTypes = null, hv_Tmp_FrameModelIDs = null;
            HalconDotNet.HTuple hv_Tmp_IcModels = null, hv_Tmp_IcModelIDs = null;
            HalconDotNet.HTuple hv_AddBondNum = null, hv_Tmp_BondModelTypes = null, hv_Tmp_BondMetrologyFlag = null;
            HalconDotNet.HTuple hv_Tmp_BondModelIDs = null;

            //****************************************************** 
            //This procedure clear all AOI Inspection registed models. 
            //******************************************************

            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initiating";

            //1. handle peg rack
            //2. handle ic
            //3. handle bond
            //clear frame models
            hv_AddFrameNum = hv_i_InspectItemNum[0];
            // A count of 0 gives an end value of -1, so that model group is skipped entirely.
            HTuple end_val13 = hv_AddFrameNum - 1;
            HTuple step_val13 = 1;
            hv_i = 0;

            for (; hv_i.Continue(end_val13, step_val13); hv_i = hv_i.TupleAdd(step_val13))
            {
                // Within a frame entry, slot 1 holds the model type and slot 2 the model IDs,
                // passed together so one type applies to all IDs of that entry.
                hv_Tmp_FrameModelTypes = hvec_i_FrameModels[hv_i][1].T.Clone();
                hv_Tmp_FrameModelIDs = hvec_i_FrameModels[hv_i][2].T.Clone();
                //inline procedure
                PRITAVEL_clear_model(hv_Tmp_FrameModelIDs, hv_Tmp_FrameModelTypes);
            }
            //clear ic 
            hv_AddFrameNum = hv_i_InspectItemNum[1];
            HTuple end_val19 = hv_AddFrameNum - 1;
            HTuple step_val19 = 1;
            hv_i = 0;
            for (; hv_i.Continue(end_val19, step_val19); hv_i = hv_i.TupleAdd(step_val19))
            {
                // An IC entry keeps its model data as one tuple in slot 2; element 1 of that tuple
                // is the type and element 2 is the single ID that gets cleared.
                hv_Tmp_IcModels = hvec_i_IcModels[hv_i][2].T.Clone();
                hv_Tmp_IcModelIDs = hv_Tmp_IcModels.TupleSelect(2);
                PRITAVEL_clear_model(hv_Tmp_IcModelIDs, hv_Tmp_IcModels.TupleSelect(1));

            }
            //clear Bond

            hv_AddBondNum = hv_i_InspectItemNum[3];
            HTuple end_val25 = hv_AddBondNum - 1;
            HTuple step_val25 = 1;
            hv_i = 0;
            for (; hv_i.Continue(end_val25, step_val25); hv_i = hv_i.TupleAdd(step_val25))
            {
                // Bond entries use slot 1 for a metrology flag, slot 2 for the model type and slot
                // 3 for the model IDs.
                hv_Tmp_BondMetrologyFlag = hvec_i_BondModels[hv_i][1].T.Clone();
                hv_Tmp_BondModelTypes = hvec_i_BondModels[hv_i][2].T.Clone();
                hv_Tmp_BondModelIDs = hvec_i_BondModels[hv_i][3].T.Clone();
                // Only a flag equal to the single value 1 sends the IDs to ClearMetrologyModel;
                // any other flag clears them as ncc or shape models, which throws if the type is
                // neither.
                if ((int)(new HalconDotNet.HTuple(hv_Tmp_BondMetrologyFlag.TupleEqual(1))) != 0)
                {
                    //1. builtin model
                    HalconDotNet.HOperatorSet.ClearMetrologyModel(hv_Tmp_BondModelIDs);
                }
                else
                {
                    PRITAVEL_clear_model(hv_Tmp_BondModelIDs, hv_Tmp_BondModelTypes);
                }
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "clear all models successful";
            return;

        }

        /// <summary>
        /// Checks the PegRack region for surface defects by delegating to
        /// HTV_Region_Surface_Inspect, then reports one of three outcomes by the sign of its code:
        /// negative gives ErrCode -1 with the message prefixed, positive gives ErrCode 1 with
        /// defect type 17 and the defect blobs, zero gives ErrCode 0 with zeroed values. The
        /// failing blobs are merged into one region, so at most one region, one defect type and one
        /// image index are reported per call.
        /// </summary>
        public static void PRITAVEL_PegRack_Inspect(HalconDotNet.HObject ho_i_Image, HalconDotNet.HObject ho_i_PegRackReg,
       HalconDotNet.HObject ho_i_RejectReg, out HalconDotNet.HObject ho_o_FailPegRackRegs,
       HalconDotNet.HTuple hv_i_FrameHomMat2D, HalconDotNet.HTupleVector hvec_i_RegSegParas,
       HalconDotNet.HTuple hv_i_CloseSize, HalconDotNet.HTuple hv_i_MinLength, HalconDotNet.HTuple hv_i_MinWidth,
       HalconDotNet.HTuple hv_i_MinArea, HalconDotNet.HTuple hv_i_SelOperation, HalconDotNet.HTuple hv_i_ImgIdx,
       out HalconDotNet.HTuple hv_o_DefectType, out HalconDotNet.HTuple hv_o_DefectImgIdx,
       out HalconDotNet.HTupleVector hvec_o_DefectValue, out HalconDotNet.HTuple hv_o_ErrCode,
       out HalconDotNet.HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HalconDotNet.HObject[] OTemp = new HalconDotNet.HObject[20];
            HalconDotNet.HObject ho_EmptyObj, ho_Test_Regs = null;
            HalconDotNet.HObject ho_Test_FailRegs = null;

            // Local control variables 

            HalconDotNet.HTuple hv_SurfaceErrCode = null, hv_Area = new HalconDotNet.HTuple();
            HalconDotNet.HTuple hv_Row = new HalconDotNet.HTuple(), hv_Column = new HalconDotNet.HTuple();

            // Initialize local and output iconic variables 
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_FailPegRackRegs);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Test_Regs);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Test_FailRegs);
            try
            {
                /*
                **
                **This procedure inspects dot defects on PegRack region
                **return regions with defect , defect types, defect values
                **
                */
                ho_EmptyObj.Dispose();
                HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                ho_o_FailPegRackRegs.Dispose();
                // The failure output starts empty and only the dirty branch appends to it, so it
                // stays empty in the error and clean cases.
                ho_o_FailPegRackRegs = ho_EmptyObj.CopyObj(1, -1);
                hv_o_DefectType = new HalconDotNet.HTuple();
                hv_o_DefectImgIdx = new HalconDotNet.HTuple();
                // Placeholder defect value of one slot holding -2; it survives only in the
                // negative-code branch, where nothing replaces it.
                hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(-2)));
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                ho_Test_Regs.Dispose();
                // The inspection writes straight into hv_o_ErrStr; the dirty and clean branches
                // overwrite that text, while the error branch keeps it behind a prefix.
                HTV_Region_Surface_Inspect(ho_i_Image, ho_i_PegRackReg, ho_i_RejectReg, out ho_Test_Regs,
                    hv_i_FrameHomMat2D, hvec_i_RegSegParas, hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth,
                    hv_i_MinArea, hv_i_SelOperation, out hv_SurfaceErrCode, out hv_o_ErrStr);
                //
                if ((int)(new HalconDotNet.HTuple(hv_SurfaceErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = (HTuple)"PegRack Region " + hv_o_ErrStr;
                }
                else if ((int)(new HalconDotNet.HTuple(hv_SurfaceErrCode.TupleGreater(0))) != 0)
                {
                    // Appended once per call, together with one image index, to match the single
                    // merged region added below.
                    hv_o_DefectType = hv_o_DefectType.TupleConcat(17);
                    hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImgIdx);
                    ho_Test_FailRegs.Dispose();
                    // Union1 merges all defect blobs into one output region, while AreaCenter
                    // below still measures the separate blobs, so three blobs give one region but
                    // three areas, rows and columns.
                    HalconDotNet.HOperatorSet.Union1(ho_Test_Regs, out ho_Test_FailRegs);
                    HalconDotNet.HObject ExpTmpOutVar_0;
                    HalconDotNet.HOperatorSet.ConcatObj(ho_o_FailPegRackRegs, ho_Test_FailRegs,
                        out ExpTmpOutVar_0);
                    ho_o_FailPegRackRegs.Dispose();
                    ho_o_FailPegRackRegs = ExpTmpOutVar_0;

                    // The three vector slots hold the blobs' areas, rows and columns, in the order
                    // AreaCenter returns them.
                    HalconDotNet.HOperatorSet.AreaCenter(ho_Test_Regs, out hv_Area, out hv_Row, out hv_Column);
                    hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(hv_Area)).Insert(1, new HalconDotNet.HTupleVector(hv_Row)).Insert(2, new HalconDotNet.HTupleVector(hv_Column));

                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "PegRack Region Surface is dirty";
                }
                else
                {
                    // The clean result keeps the same three-slot layout as the dirty case with 0
                    // in each slot, so slots 0 to 2 can be read whenever ErrCode is 0 or 1.
                    hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0))).Insert(1, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0))).Insert(2, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0)));
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "PegRack Region Surface is clear";
                }
                ho_EmptyObj.Dispose();
                ho_Test_Regs.Dispose();
                ho_Test_FailRegs.Dispose();

                return;
            }
            catch (HalconDotNet.HalconException HDevExpDefaultException)
            {
                // On a HALCON failure the local objects are freed and the same exception is thrown
                // on to the caller.
                ho_EmptyObj.Dispose();
                ho_Test_Regs.Dispose();
                ho_Test_FailRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Same flow as the PegRack check applied to the Bridge region: the sign of the surface
        /// code picks error, dirty or clean, with defect type 29 in the dirty case and the same
        /// message prefixing and value layout.
        /// </summary>
        public static void PRITAVEL_Bridge_Inspect(HalconDotNet.HObject ho_i_Image, HalconDotNet.HObject ho_i_BridgeReg,
       HalconDotNet.HObject ho_i_RejectReg, out HalconDotNet.HObject ho_o_FailBridgeRegs,
       HalconDotNet.HTuple hv_i_FrameHomMat2D, HalconDotNet.HTupleVector hvec_i_RegSegParas,
       HalconDotNet.HTuple hv_i_CloseSize, HalconDotNet.HTuple hv_i_MinLength, HalconDotNet.HTuple hv_i_MinWidth,
       HalconDotNet.HTuple hv_i_MinArea, HalconDotNet.HTuple hv_i_SelOperation, HalconDotNet.HTuple hv_i_ImgIdx,
       out HalconDotNet.HTuple hv_o_DefectType, out HalconDotNet.HTuple hv_o_DefectImgIdx,
       out HalconDotNet.HTupleVector hvec_o_DefectValue, out HalconDotNet.HTuple hv_o_ErrCode,
       out HalconDotNet.HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HalconDotNet.HObject[] OTemp = new HalconDotNet.HObject[20];
            HalconDotNet.HObject ho_EmptyObj, ho_Test_Regs = null;
            HalconDotNet.HObject ho_Test_FailRegs = null;

            // Local control variables 

            HalconDotNet.HTuple hv_SurfaceErrCode = null, hv_Area = new HalconDotNet.HTuple();
            HalconDotNet.HTuple hv_Row = new HalconDotNet.HTuple(), hv_Column = new HalconDotNet.HTuple();

            // Initialize local and output iconic variables 
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_FailBridgeRegs);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Test_Regs);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Test_FailRegs);
            try
            {
                /*
                **
                **This procedure inspects dot defects on Bridge region
                **return regions with defect , defect types, defect values
                **
                */
                ho_EmptyObj.Dispose();
                HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                ho_o_FailBridgeRegs.Dispose();
                // As in the PegRack check, the output starts empty and only the dirty branch
                // appends the merged defect region.
                ho_o_FailBridgeRegs = ho_EmptyObj.CopyObj(1, -1);
                hv_o_DefectType = new HalconDotNet.HTuple();
                hv_o_DefectImgIdx = new HalconDotNet.HTuple();
                hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(-2)));
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                ho_Test_Regs.Dispose();
                HTV_Region_Surface_Inspect(ho_i_Image, ho_i_BridgeReg, ho_i_RejectReg, out ho_Test_Regs,
                    hv_i_FrameHomMat2D, hvec_i_RegSegParas, hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth,
                    hv_i_MinArea, hv_i_SelOperation, out hv_SurfaceErrCode, out hv_o_ErrStr);
                //
                if ((int)(new HalconDotNet.HTuple(hv_SurfaceErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = (HalconDotNet.HTuple)"Bridge Region " + hv_o_ErrStr;
                }
                else if ((int)(new HalconDotNet.HTuple(hv_SurfaceErrCode.TupleGreater(0))) != 0)
                {
                    // One defect type and one image index are appended, matching the single merged
                    // region added below.
                    hv_o_DefectType = hv_o_DefectType.TupleConcat(29);
                    hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImgIdx);
                    ho_Test_FailRegs.Dispose();
                    // Union1 merges the blobs for the output region, while AreaCenter below still
                    // reports one area, row and column per blob.
                    HalconDotNet.HOperatorSet.Union1(ho_Test_Regs, out ho_Test_FailRegs);
                    HalconDotNet.HObject ExpTmpOutVar_0;
                    HalconDotNet.HOperatorSet.ConcatObj(ho_o_FailBridgeRegs, ho_Test_FailRegs,
                        out ExpTmpOutVar_0);
                    ho_o_FailBridgeRegs.Dispose();
                    ho_o_FailBridgeRegs = ExpTmpOutVar_0;

                    // As in the PegRack check, the slots hold area, row and column in that order.
                    HalconDotNet.HOperatorSet.AreaCenter(ho_Test_Regs, out hv_Area, out hv_Row, out hv_Column);
                    hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(hv_Area)).Insert(1, new HalconDotNet.HTupleVector(hv_Row)).Insert(2, new HalconDotNet.HTupleVector(hv_Column));
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Bridge Region Surface is dirty";
                }
                else
                {
                    // Zeros in three slots, the same layout as the dirty branch, so callers index
                    // it the same way.
                    hvec_o_DefectValue = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0))).Insert(1, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0))).Insert(2, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple(0)));
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Bridge Region Surface is clear";
                }
                ho_EmptyObj.Dispose();
                ho_Test_Regs.Dispose();
                ho_Test_FailRegs.Dispose();

                return;
            }
            catch (HalconDotNet.HalconException HDevExpDefaultException)
            {
                // On a HALCON failure the locals are freed before the exception is thrown again.
                ho_EmptyObj.Dispose();
                ho_Test_Regs.Dispose();
                ho_Test_FailRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Maps the model-space inspection regions into the image with hv_i_HomMatMod2Img and
        /// searches them for bonds through HTV_Bond_Region_Location, returning its contours and
        /// bond positions. Checks run in a fixed order, matrix sentinel first and region count
        /// second, so an invalid matrix with no regions reports 1, not -1. Every early return
        /// leaves ho_o_BondContours empty.
        /// </summary>
        public static void PRITAVEL_Gen_Bond_Region(HalconDotNet.HObject ho_i_Image, HalconDotNet.HObject ho_i_InspectRegs,
       out HalconDotNet.HObject ho_o_BondContours, HalconDotNet.HTuple hv_i_HomMatMod2Img,
       HalconDotNet.HTuple hv_i_BondNum, HalconDotNet.HTuple hv_i_ModelType, HalconDotNet.HTuple hv_i_ModelID,
       HalconDotNet.HTuple hv_i_Score, HalconDotNet.HTuple hv_i_AngleStart, HalconDotNet.HTuple hv_i_AngleExt,
       HalconDotNet.HTuple hv_i_BondSize, out HalconDotNet.HTuple hv_o_BondRows, out HalconDotNet.HTuple hv_o_BondCols,
       out HalconDotNet.HTuple hv_o_BondAngles, out HalconDotNet.HTuple hv_o_ErrCode,
       out HalconDotNet.HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HalconDotNet.HObject ho_EmptyObj, ho_BondRegs = null;

            // Local control variables 

            HalconDotNet.HTuple hv_HomMatSum = null;
            HalconDotNet.HTuple hv_NumObjInputRegs = new HalconDotNet.HTuple();
            HalconDotNet.HTuple hv_BondLocFlags = null, hv_LocErrCode = new HalconDotNet.HTuple(), hv_LocErrStr = new HalconDotNet.HTuple();

            // Initialize local and output iconic variables 
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_BondContours);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HalconDotNet.HOperatorSet.GenEmptyObj(out ho_BondRegs);
            try
            {
                /*
                **
                **This procedure Generate Bond Regions
                **return Bond Regions with circles
                **
                */
                ho_EmptyObj.Dispose();
                HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                ho_o_BondContours.Dispose();
                // The contours start empty and are replaced only by the location call further
                // down.
                ho_o_BondContours = ho_EmptyObj.CopyObj(1, -1);
                hv_o_BondRows = new HalconDotNet.HTuple();
                hv_o_BondCols = new HalconDotNet.HTuple();
                hv_o_BondAngles = new HalconDotNet.HTuple();
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                // Summing all matrix elements reduces the matrix to a single value for the
                // sentinel test below.
                HalconDotNet.HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_HomMatSum);

                // A sum of -12, the six -2 placeholders of a matrix that was not found, is the
                // sentinel the caller passes when no valid mapping exists. A real matrix that happened
                // to sum to -12 would also be rejected here. Note that ErrCode is 1 for this case, not
                // negative.
                if ((int)(new HalconDotNet.HTuple(hv_HomMatSum.TupleEqual(-12))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "mapping matrix is invalid!";
                    ho_EmptyObj.Dispose();
                    ho_BondRegs.Dispose();
                    return;
                }
                HalconDotNet.HOperatorSet.CountObj(ho_i_InspectRegs, out hv_NumObjInputRegs);
                // An empty region set stops here with ErrCode -1, before the transform and the
                // bond search.
                if ((int)(new HalconDotNet.HTuple(hv_NumObjInputRegs.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond region is empty";
                    ho_EmptyObj.Dispose();
                    ho_BondRegs.Dispose();
                    return;
                }
                ho_BondRegs.Dispose();
                // Each region is transformed by the 2D homogeneous matrix with nearest-neighbor
                // interpolation, so the bond search below runs in image coordinates.
                HalconDotNet.HOperatorSet.AffineTransRegion(ho_i_InspectRegs, out ho_BondRegs,
                    hv_i_HomMatMod2Img, "nearest_neighbor");
                ho_o_BondContours.Dispose();
                // Rows, columns and angles go straight into the outputs, so after a failed search
                // they hold whatever the location procedure returned rather than empty tuples.
                HTV_Bond_Region_Location(ho_i_Image, ho_BondRegs, out ho_o_BondContours, hv_i_BondNum,
                    hv_i_ModelType, hv_i_ModelID, hv_i_Score, hv_i_AngleStart, hv_i_AngleExt, hv_i_BondSize,
                    out hv_BondLocFlags, out hv_o_BondRows, out hv_o_BondCols, out hv_o_BondAngles, out hv_LocErrCode,
                    out hv_LocErrStr);

                // Only a negative location code counts as failure; zero and positive codes both
                // fall through to success with ErrCode 0.
                if ((int)(new HalconDotNet.HTuple(hv_LocErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    // Clone copies the location message so the output tuple does not share the
                    // local one.
                    hv_o_ErrStr = hv_LocErrStr.Clone();
                    ho_EmptyObj.Dispose();
                    ho_BondRegs.Dispose();
                    return;
                }

                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Regions gen success ";
                ho_EmptyObj.Dispose();
                ho_BondRegs.Dispose();

                return;
            }
            catch (HalconDotNet.HalconException HDevExpDefaultException)
            {
                ho_EmptyObj.Dispose();
                ho_BondRegs.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
