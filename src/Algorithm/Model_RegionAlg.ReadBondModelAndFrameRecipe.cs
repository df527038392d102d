/*
 * Loads inspection recipes from a tuple of directory prefixes, one entry per bond or frame, and
 * returns them in HALCON vectors indexed by each prefix's position. The bond reader reads region
 * files and either a template model or a metrology model for each prefix. The frame reader parses
 * XML files through fread_xml_to_vector, get_subvector_param and get_vector_param_value into flat
 * parameter tuples. Each method fills slot k of a two-level output vector with four entries. Each
 * returns error code -1 when the path tuple fails its guard and 0 after every prefix has been
 * read.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        // Short Description: read bond models.
        public static void HTV_read_bond_model(out HObjectVector hvec_o_BondObjs, HTuple hv_i_BondModelPath, out HTupleVector hvec_o_BondModels, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables

            HObject ho_Regions = null, ho_Inspect_Regions = null;
            HObject ho_Pad_Regions = null, ho_Reject_Regions = null, ho_Image = null;

            // Local control variables

            HTuple hv_IsString = new HTuple(), hv_k = new HTuple(), hv_Path = new HTuple();
            // hv_Value holds the regex result that picks the branch, and hv_Begin holds the prefix
            // that every file name is appended to.
            HTuple hv_Value = new HTuple(), hv_Begin = new HTuple(), hv_OnWhat = new HTuple();
            // Set to 0 in the template branch and to 1 in the metrology branch, then stored in
            // slot 1 of each model entry.
            HTuple hv_ModelOrMetrology = new HTuple();
            HTuple hv_ModelType = new HTuple(), hv_Model = new HTuple(), hv_InspectPath = new HTuple();
            HTuple hv_PadPath = new HTuple(), hv_RejectPath = new HTuple();
            HTuple hv_PositionModelPath = new HTuple(), hv_MetrologyPath = new HTuple();
            HTuple hv_MetrologyType = new HTuple(), hv_MetrologyHandle = new HTuple();
            HTuple hv_Exists = new HTuple(), hv_nObjIdx = new HTuple();
            HTuple hv_Idx = new HTuple();
            // Initialize local and output iconic variables 

            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_Inspect_Regions);
            HOperatorSet.GenEmptyObj(out ho_Pad_Regions);
            HOperatorSet.GenEmptyObj(out ho_Reject_Regions);
            HOperatorSet.GenEmptyObj(out ho_Image);

            //read model objects and parameters
            hvec_o_BondObjs = new HObjectVector(2);
            try
            {
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Regions);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Objects registered with dh.Add are disposed when the using block ends, and
                    // dh.Take detaches the finished vector so it outlives the helper. The result
                    // holds one sub-vector containing an empty region. Slot 0 is replaced at k = 0
                    // on success, so callers see this placeholder only on the -1 return.
                    hvec_o_BondObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Regions)))));
                }
                // Placeholder with the same two-level shape as the real result: one sub-vector
                // holding an empty tuple, returned as-is on the -1 path.
                hvec_o_BondModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
                // Both normal returns overwrite this code, with -1 for a bad path tuple or 0 after
                // the loop.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing!";

                // The guard rejects the call when the type check's result equals "false" or the
                // path tuple has no elements. Because of this guard, the loop below runs at least
                // once.
                HOperatorSet.TupleIsString(hv_i_BondModelPath, out hv_IsString);
                if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(((new HTuple(hv_i_BondModelPath.TupleLength()))).TupleEqual(
                    0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_BondModelPath must be a string and the para |i_BondModelPath| must greater than 0";
                    // The early return must release the iconic objects created above because
                    // nothing else disposes them.
                    ho_Regions.Dispose();
                    ho_Inspect_Regions.Dispose();
                    ho_Pad_Regions.Dispose();
                    ho_Reject_Regions.Dispose();
                    ho_Image.Dispose();

                    return;
                }
                hv_IsString.Dispose();
                hv_k = 0;
                HTuple end_val36 = (new HTuple(hv_i_BondModelPath.TupleLength())) - 1;
                HTuple step_val36 = 1;
                // HTuple.Continue compares k with the end value, which is computed once before the
                // loop, so k runs from 0 to n-1 inclusive. For example, 3 prefixes give k = 0, 1,
                // 2, and slot k of each output belongs to prefix k.
                for (hv_k = 0; hv_k.Continue(end_val36, step_val36); hv_k = hv_k.TupleAdd(step_val36))
                {
                    hv_Path.Dispose();
                    // The prefix is used without changes, and file names are appended directly to
                    // it, so it must end with a path separator. For example, "Bond1_Match/" +
                    // "Pad_Regions.reg" gives "Bond1_Match/Pad_Regions.reg".
                    hv_Path = hv_i_BondModelPath.TupleSelect(hv_k);

                    // TupleRegexpMatch returns the first matching substring, or an empty string
                    // when there is no match. A prefix containing "Match" anywhere selects the
                    // template branch. For example, "Bond1_Match/" yields "Match", while "Bond2/"
                    // yields "" and falls to the metrology branch.
                    HOperatorSet.TupleRegexpMatch(hv_Path, "Match", out hv_Value);
                    if ((int)(new HTuple(hv_Value.TupleEqual("Match"))) != 0)
                    {
                        //Model Objects and Position Model
                        hv_Exists.Dispose();
                        // All file paths in this branch are built from this prefix.
                        hv_Begin = hv_Path;
                        hv_InspectPath.Dispose();
                        hv_InspectPath = hv_Begin + "Inspect_Regions.reg";
                        ho_Inspect_Regions.Dispose();
                        // Each region and image file name is fixed. A missing or unreadable file
                        // raises a HalconException, which the catch block handles by releasing the
                        // locals and rethrowing.
                        HOperatorSet.ReadRegion(out ho_Inspect_Regions, hv_InspectPath);
                        hv_PadPath.Dispose();
                        hv_PadPath = hv_Begin + "Pad_Regions.reg";
                        ho_Pad_Regions.Dispose();
                        HOperatorSet.ReadRegion(out ho_Pad_Regions, hv_PadPath);
                        hv_RejectPath.Dispose();
                        hv_RejectPath = hv_Begin + "Reject_Regions.reg";
                        ho_Reject_Regions.Dispose();
                        HOperatorSet.ReadRegion(out ho_Reject_Regions, hv_RejectPath);
                        hv_PositionModelPath.Dispose();
                        hv_PositionModelPath = hv_Begin + "RotatedImage1.tiff";
                        ho_Image.Dispose();
                        // The reference image is stored with the regions as the fourth object of
                        // this bond's entry.
                        HOperatorSet.ReadImage(out ho_Image, hv_PositionModelPath);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // Template-branch layout of BondObjs[k]: 0 Inspect_Regions, 1
                            // Pad_Regions, 2 Reject_Regions, 3 image. The metrology branch stores
                            // only two objects with different indices, so consumers must check the
                            // flag in BondModels[k][1] before indexing.
                            hvec_o_BondObjs[hv_k] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Inspect_Regions))).Insert(
                                1, dh.Add(new HObjectVector(ho_Pad_Regions))).Insert(2, dh.Add(new HObjectVector(ho_Reject_Regions))).Insert(3, dh.Add(new HObjectVector(ho_Image))));
                        }
                        hv_PositionModelPath.Dispose();
                        // hv_PositionModelPath is reused for each file in turn and disposed before
                        // each new value, so only the current path is held.
                        hv_PositionModelPath = hv_Begin + "OnWhat.tup";
                        hv_OnWhat.Dispose();
                        HOperatorSet.ReadTuple(hv_PositionModelPath, out hv_OnWhat);
                        hv_ModelOrMetrology.Dispose();
                        // Flag 0 marks this entry as template-based, in contrast to 1 for
                        // metrology.
                        hv_ModelOrMetrology = 0;
                        hv_ModelType.Dispose();
                        hv_PositionModelPath.Dispose();
                        hv_PositionModelPath = hv_Begin + "Model_Type.tup";
                        HOperatorSet.ReadTuple(hv_PositionModelPath, out hv_ModelType);
                        hv_Model.Dispose();
                        hv_PositionModelPath.Dispose();
                        hv_PositionModelPath = hv_Begin + "PosModel.dat";
                        // The type string read from Model_Type.tup selects which reader parses
                        // PosModel.dat, because NCC and shape models are stored and handled by
                        // separate HALCON operators. The string is also returned in slot 2, so
                        // consumers can call the matching find operator.
                        if (
                            (int)(new HTuple(hv_ModelType.TupleEqual("ncc"))) != 0)
                        {
                            HOperatorSet.ReadNccModel(hv_PositionModelPath, out hv_Model);
                        }
                        else if ((int)(new HTuple(hv_ModelType.TupleEqual("shape"))) != 0)
                        {
                            HOperatorSet.ReadShapeModel(hv_PositionModelPath, out hv_Model);
                        }

                        // Template-branch layout of BondModels[k]: 0 OnWhat tuple, 1 flag 0, 2
                        // model type string, 3 model handle.
                        hvec_o_BondModels[hv_k] = new HTupleVector(1).Insert(0, new HTupleVector(hv_OnWhat)).Insert(1, new HTupleVector(hv_ModelOrMetrology)).Insert(2,
                            new HTupleVector(hv_ModelType)).Insert(3, new HTupleVector(hv_Model));
                    }
                    else
                    {
                        // Metrology branch: it reads only pad and reject regions, with no inspect
                        // regions and no reference image.
                        hv_Exists.Dispose();
                        hv_Begin = hv_Path;
                        hv_PadPath.Dispose();
                        hv_PadPath = hv_Begin + "Pad_Regions.reg";
                        ho_Pad_Regions.Dispose();
                        HOperatorSet.ReadRegion(out ho_Pad_Regions, hv_PadPath);
                        hv_RejectPath.Dispose();
                        hv_RejectPath = hv_Begin + "Reject_Regions.reg";
                        ho_Reject_Regions.Dispose();
                        HOperatorSet.ReadRegion(out ho_Reject_Regions, hv_RejectPath);
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            // Metrology-branch layout of BondObjs[k]: 0 Pad_Regions, 1
                            // Reject_Regions. Pad moves from index 1 to index 0 compared with the
                            // template branch.
                            hvec_o_BondObjs[hv_k] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Pad_Regions))).Insert(1, dh.Add(new HObjectVector(ho_Reject_Regions))));
                        }
                        hv_MetrologyPath.Dispose();
                        hv_MetrologyPath = hv_Begin + "OnWhat.tup";
                        hv_OnWhat.Dispose();
                        HOperatorSet.ReadTuple(hv_MetrologyPath, out hv_OnWhat);
                        hv_ModelOrMetrology.Dispose();
                        // Flag 1 tells consumers that slot 3 holds a metrology handle rather than
                        // a matching model.
                        hv_ModelOrMetrology = 1;
                        hv_MetrologyType.Dispose();
                        hv_MetrologyPath.Dispose();
                        hv_MetrologyPath = hv_Begin + "MetrologyType.tup";
                        HOperatorSet.ReadTuple(hv_MetrologyPath, out hv_MetrologyType);
                        hv_MetrologyHandle.Dispose();
                        hv_MetrologyPath.Dispose();
                        hv_MetrologyPath = hv_Begin + "MetrologyHandle.mtr";
                        // The metrology model handle is stored as-is in slot 3. Thresholds applied
                        // below change this same handle before it is stored.
                        HOperatorSet.ReadMetrologyModel(hv_MetrologyPath, out hv_MetrologyHandle);
                        hv_MetrologyPath.Dispose();
                        hv_MetrologyPath = hv_Begin + "MetrologyDistanceThreshold.tup";
                        // This threshold file is optional. Without it, the distance thresholds
                        // stored in the .mtr file stay in effect.
                        HOperatorSet.FileExists(hv_MetrologyPath, out hv_Exists);
                        if ((int)(hv_Exists) != 0)
                        {
                            hv_Value.Dispose();
                            HOperatorSet.ReadTuple(hv_MetrologyPath, out hv_Value);
                            hv_nObjIdx.Dispose();
                            // The object indices of the loaded model give one target per threshold
                            // value.
                            HOperatorSet.GetMetrologyObjectIndices(hv_MetrologyHandle, out hv_nObjIdx);
                            // Thresholds are applied only when the counts match. For example,
                            // indices [0, 1, 2] with values [3.5, 4, 5] set all three. Two values
                            // for three objects apply none, and the thresholds from the model file
                            // remain.
                            if ((int)(new HTuple(((new HTuple(hv_nObjIdx.TupleLength()))).TupleEqual(new HTuple(hv_Value.TupleLength())))) != 0)
                            {
                                hv_Idx.Dispose();
                                hv_Idx = 0;
                                HTuple end_val100 = (new HTuple(hv_nObjIdx.TupleLength())) - 1;
                                HTuple step_val100 = 1;
                                // The Idx-th object index is paired with the Idx-th threshold
                                // value, so the file's values must follow the order that
                                // GetMetrologyObjectIndices returns.
                                for (hv_Idx = 0; hv_Idx.Continue(end_val100, step_val100); hv_Idx = hv_Idx.TupleAdd(step_val100))
                                {
                                    HOperatorSet.SetMetrologyObjectParam(hv_MetrologyHandle, hv_nObjIdx.TupleSelect(
                                        hv_Idx), "distance_threshold", hv_Value.TupleSelect(hv_Idx));
                                }
                            }
                        }
                        // Metrology-branch layout of BondModels[k]: 0 OnWhat tuple, 1 flag 1, 2
                        // metrology type from MetrologyType.tup, 3 metrology handle.
                        hvec_o_BondModels[hv_k] = new HTupleVector(1).Insert(0, new HTupleVector(hv_OnWhat)).Insert(1, new HTupleVector(hv_ModelOrMetrology)).Insert(
                            2, new HTupleVector(hv_MetrologyType)).Insert(3, new HTupleVector(hv_MetrologyHandle));
                    }
                }
                // Success is reported only after every prefix has been read. A failure on any
                // prefix leaves the method through the catch block instead.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read bond models successful!";
                // The locals are released once their contents have been placed into the output
                // vectors.
                ho_Regions.Dispose();
                ho_Inspect_Regions.Dispose();
                ho_Pad_Regions.Dispose();
                ho_Reject_Regions.Dispose();
                ho_Image.Dispose();

                hv_IsString.Dispose();
                hv_k.Dispose();
                hv_Path.Dispose();
                hv_Value.Dispose();
                hv_Begin.Dispose();
                hv_OnWhat.Dispose();
                hv_ModelOrMetrology.Dispose();
                hv_ModelType.Dispose();
                hv_Model.Dispose();
                hv_InspectPath.Dispose();
                hv_PadPath.Dispose();
                hv_RejectPath.Dispose();
                hv_PositionModelPath.Dispose();
                hv_MetrologyPath.Dispose();
                hv_MetrologyType.Dispose();
                hv_MetrologyHandle.Dispose();
                hv_Exists.Dispose();
                hv_nObjIdx.Dispose();
                hv_Idx.Dispose();

                return;

            }
            catch (HalconException ex)
            {
                // Locals are released before the exception is rethrown. The caller receives the
                // exception rather than the error code and string.
                ho_Regions.Dispose();
                ho_Inspect_Regions.Dispose();
                ho_Pad_Regions.Dispose();
                ho_Reject_Regions.Dispose();
                ho_Image.Dispose();

                hv_IsString.Dispose();
                hv_k.Dispose();
                hv_Path.Dispose();
                hv_Value.Dispose();
                hv_Begin.Dispose();
                hv_OnWhat.Dispose();
                hv_ModelOrMetrology.Dispose();
                hv_ModelType.Dispose();
                hv_Model.Dispose();
                hv_InspectPath.Dispose();
                hv_PadPath.Dispose();
                hv_RejectPath.Dispose();
                hv_PositionModelPath.Dispose();
                hv_MetrologyPath.Dispose();
                hv_MetrologyType.Dispose();
                hv_MetrologyHandle.Dispose();
                hv_Exists.Dispose();
                hv_nObjIdx.Dispose();
                hv_Idx.Dispose();
                throw ex;
            }
        }

        // Short Description: read frame recipe.
        public static void HTV_read_frame_recipe(HTuple hv_i_FrameRecipePath, out HTupleVector hvec_o_FrameParameters, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Unlike the bond reader, this method has no catch block, so HALCON exceptions from
            // file or XML reading propagate directly to the caller.
            HTuple hv_IsString = new HTuple(), hv_k = new HTuple(), hv_locParaPath = new HTuple();
            // hv_FrameLocateParameter holds a parsed XML file, hv_OutVec holds the result of a
            // section lookup, and hv_Vec holds that result's first element, which is the only one
            // read.
            HTupleVector hv_FrameLocateParameter = new HTupleVector(2), hv_OutVec = new HTupleVector(3), hv_Vec = new HTupleVector(2);
            HTuple hv_MinMatchScore_m = new HTuple(), hv_AngleStart = new HTuple();
            HTuple hv_AngleExt = new HTuple(), hv_MatchNum = new HTuple();
            HTuple hv_dilationSize_m = new HTuple(), hv_SurfaceParaPath = new HTuple();
            HTuple hv_LocateParameter = new HTuple();
            HTuple hv_Exists = new HTuple();
            HTuple hv_RegSegMethod = new HTuple(), hv_RegionDetectionRegParameter = new HTuple();
            HTuple hv_AdaptiveMethod = new HTuple(), hv_BlockSize = new HTuple();
            HTuple hv_ContrastAlgPara = new HTuple();
            HTuple hv_LightOrDark = new HTuple(), hv_CloseSizeDetail = new HTuple();
            HTuple hv_MinLength = new HTuple(), hv_MinWidth = new HTuple();
            HTuple hv_MinArea = new HTuple(), hv_SelOperation = new HTuple();
            HTuple hv_GlobalThreGrayPara = new HTuple(), hv_ThreshGrayInOrOut = new HTuple();
            HTuple hv_MorphSize = new HTuple();
            HTuple hv_SegMethodCode = new HTuple();
            HTuple hv_BridgeParameter = new HTuple();
            HTuple hv_PegRackParameter = new HTuple();
            // Initialize local and output iconic variables 

            //read frame parameters
            hvec_o_FrameParameters = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
                0, new HTupleVector(new HTuple())));
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";

            // The guard is the same as in the bond reader: the call is rejected when the type
            // check's result equals "false" or the tuple is empty.
            HOperatorSet.TupleIsString(hv_i_FrameRecipePath, out hv_IsString);
            if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(((new HTuple(hv_i_FrameRecipePath.TupleLength()))).TupleEqual(
                0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_FrameRecipePath must be a string and the para |i_FrameRecipePath|                 must greater than 0";
                return;
            }
            hv_IsString.Dispose();
            hv_k = 0;
            HTuple end_val25 = (new HTuple(hv_i_FrameRecipePath.TupleLength())) - 1;
            HTuple step_val25 = 1;
            // k runs from 0 to n-1, and slot k of hvec_o_FrameParameters holds the parameters for
            // prefix k.
            for (hv_k = 0; hv_k.Continue(end_val25, step_val25); hv_k = hv_k.TupleAdd(step_val25))
            {
                hv_locParaPath.Dispose();
                // The prefix must end with a separator, since FrameRecipe.xml is appended directly
                // to it. This file is required for every prefix.
                hv_locParaPath = (hv_i_FrameRecipePath.TupleSelect(hv_k)) + "FrameRecipe.xml";
                fread_xml_to_vector(hv_locParaPath, out hv_FrameLocateParameter);
                // The section is looked up by name and by path, and only element 0 of the returned
                // vector is read.
                get_subvector_param(hv_FrameLocateParameter, "FrameLocateParameter", "/FrameLocateParameter", 
                    out hv_OutVec);
                hv_Vec = hv_OutVec[0];
                hv_MinMatchScore_m.Dispose();
                get_vector_param_value(hv_Vec, "MinMatchScore", out hv_MinMatchScore_m);
                hv_AngleStart.Dispose();
                get_vector_param_value(hv_Vec, "AngleStart", out hv_AngleStart);
                hv_AngleExt.Dispose();
                get_vector_param_value(hv_Vec, "AngleExt", out hv_AngleExt);
                hv_MatchNum.Dispose();
                get_vector_param_value(hv_Vec, "MatchNum", out hv_MatchNum);
                hv_dilationSize_m.Dispose();
                get_vector_param_value(hv_Vec, "DilationSize", out hv_dilationSize_m);
                hv_LocateParameter.Dispose();
                hv_LocateParameter = new HTuple();
                // The order here is fixed: MinMatchScore, AngleStart, AngleExt, MatchNum,
                // DilationSize. If each setting holds one value, the tuple has 5 elements, and
                // consumers read them by position.
                hv_LocateParameter = hv_LocateParameter.TupleConcat(hv_MinMatchScore_m);
                hv_LocateParameter = hv_LocateParameter.TupleConcat(hv_AngleStart);
                hv_LocateParameter = hv_LocateParameter.TupleConcat(hv_AngleExt);
                hv_LocateParameter = hv_LocateParameter.TupleConcat(hv_MatchNum);
                hv_LocateParameter = hv_LocateParameter.TupleConcat(hv_dilationSize_m);
                //
                //surface inspection parameters
                hv_SurfaceParaPath.Dispose();
                // The surface recipe is optional. When it is absent, all three inspection tuples
                // stay empty.
                hv_SurfaceParaPath = (hv_i_FrameRecipePath.TupleSelect(hv_k)) + "SurfaceDetectionRecipe.xml";
                hv_Exists.Dispose();
                HOperatorSet.FileExists(hv_SurfaceParaPath, out hv_Exists);
                if ((int)(hv_Exists) != 0)
                {
                    // hv_FrameLocateParameter is reused for the surface XML. The locate values
                    // have already been copied into hv_LocateParameter, so overwriting it is
                    // harmless.
                    fread_xml_to_vector(hv_SurfaceParaPath, out hv_FrameLocateParameter);
                    get_subvector_param(hv_FrameLocateParameter, "FrameInspectParameter", 
                        "/FrameInspectParameter", out hv_OutVec);
                    hv_Vec = hv_OutVec[0];
                    hv_RegSegMethod.Dispose();
                    get_vector_param_value(hv_Vec, "RegSegMethod", out hv_RegSegMethod);
                    //use fixed threshold or grayvalue adaptive threshold
                    if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Adaptive"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        // Code 0 marks the adaptive layout. Element 0 of the tuple tells consumers
                        // how to read the rest.
                        hv_SegMethodCode = 0;
                        hv_AdaptiveMethod.Dispose();
                        get_vector_param_value(hv_Vec, "AdaptiveMethod", out hv_AdaptiveMethod);
                        hv_BlockSize.Dispose();
                        get_vector_param_value(hv_Vec, "BlockSize", out hv_BlockSize);
                        hv_ContrastAlgPara.Dispose();
                        get_vector_param_value(hv_Vec, "Contrast", out hv_ContrastAlgPara);
                        hv_LightOrDark.Dispose();
                        get_vector_param_value(hv_Vec, "LightOrDark", out hv_LightOrDark);
                        hv_CloseSizeDetail.Dispose();
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        hv_MinLength.Dispose();
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        hv_MinWidth.Dispose();
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        hv_MinArea.Dispose();
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        hv_SelOperation.Dispose();
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_RegionDetectionRegParameter.Dispose();
                        hv_RegionDetectionRegParameter = new HTuple();
                        // Adaptive layout: [0, AdaptiveMethod, BlockSize, Contrast, LightOrDark,
                        // CloseSize, MinLength, MinWidth, MinArea, SelOperation]. That is 10
                        // elements if each setting holds one value.
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_SegMethodCode);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_AdaptiveMethod);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_BlockSize);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_ContrastAlgPara);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_LightOrDark);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinLength);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinWidth);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinArea);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_SelOperation);
                    }
                    else if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Global"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        // Code 1 marks the global-threshold layout, which has one element fewer
                        // than the adaptive layout.
                        hv_SegMethodCode = 1;
                        hv_GlobalThreGrayPara.Dispose();
                        get_vector_param_value(hv_Vec, "ThreshGray", out hv_GlobalThreGrayPara);
                        hv_ThreshGrayInOrOut.Dispose();
                        get_vector_param_value(hv_Vec, "ThreshGrayInOrOut", out hv_ThreshGrayInOrOut);
                        hv_MorphSize.Dispose();
                        get_vector_param_value(hv_Vec, "MorphSize", out hv_MorphSize);
                        hv_CloseSizeDetail.Dispose();
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        hv_MinLength.Dispose();
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        hv_MinWidth.Dispose();
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        hv_MinArea.Dispose();
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        hv_SelOperation.Dispose();
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_RegionDetectionRegParameter.Dispose();
                        hv_RegionDetectionRegParameter = new HTuple();
                        // Global layout: [1, ThreshGray, ThreshGrayInOrOut, MorphSize, CloseSize,
                        // MinLength, MinWidth, MinArea, SelOperation]. Element positions after
                        // index 0 differ from the adaptive layout, so consumers must branch on
                        // element 0.
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_SegMethodCode);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_GlobalThreGrayPara);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_ThreshGrayInOrOut);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MorphSize);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinLength);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinWidth);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_MinArea);
                        hv_RegionDetectionRegParameter = hv_RegionDetectionRegParameter.TupleConcat(hv_SelOperation);
                    }
                    //
                    //peg rack inspection parameters
                    get_subvector_param(hv_FrameLocateParameter, "PegRackInspectParameter", 
                        "/PegRackInspectParameter", out hv_OutVec);
                    // The peg rack section is read from the same surface XML and uses the same two
                    // layouts and codes as the region detection tuple.
                    hv_Vec = hv_OutVec[0];
                    hv_RegSegMethod.Dispose();
                    get_vector_param_value(hv_Vec, "RegSegMethod", out hv_RegSegMethod);
                    if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Adaptive"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        hv_SegMethodCode = 0;
                        // These calls reuse the same locals filled for the region detection
                        // section. Each call replaces the value read earlier.
                        get_vector_param_value(hv_Vec, "AdaptiveMethod", out hv_AdaptiveMethod);
                        get_vector_param_value(hv_Vec, "BlockSize", out hv_BlockSize);
                        get_vector_param_value(hv_Vec, "Contrast", out hv_ContrastAlgPara);
                        get_vector_param_value(hv_Vec, "LightOrDark", out hv_LightOrDark);
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_PegRackParameter.Dispose();
                        // The tuple is built in the same order as the adaptive region detection
                        // tuple, with code 0 first.
                        hv_PegRackParameter = new HTuple();
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_SegMethodCode);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_AdaptiveMethod);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_BlockSize);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_ContrastAlgPara);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_LightOrDark);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinLength);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinWidth);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinArea);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_SelOperation);
                    }
                    else if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Global"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        hv_SegMethodCode = 1;
                        get_vector_param_value(hv_Vec, "ThreshGray", out hv_GlobalThreGrayPara);
                        get_vector_param_value(hv_Vec, "ThreshGrayInOrOut", out hv_ThreshGrayInOrOut);
                        get_vector_param_value(hv_Vec, "MorphSize", out hv_MorphSize);
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_PegRackParameter.Dispose();
                        hv_PegRackParameter = new HTuple();
                        // The tuple is built in the same order as the global region detection
                        // tuple, with code 1 first.
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_SegMethodCode);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_GlobalThreGrayPara);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_ThreshGrayInOrOut);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MorphSize);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinLength);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinWidth);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_MinArea);
                        hv_PegRackParameter = hv_PegRackParameter.TupleConcat(hv_SelOperation);
                    }
                    //
                    //bridge inspection parameters
                    get_subvector_param(hv_FrameLocateParameter, "BridgeInspectParameter", "/BridgeInspectParameter", 
                        out hv_OutVec);
                    // The bridge section is also read from the surface XML and follows the same
                    // code-0 and code-1 layouts.
                    hv_Vec = hv_OutVec[0];
                    hv_RegSegMethod.Dispose();
                    get_vector_param_value(hv_Vec, "RegSegMethod", out hv_RegSegMethod);
                    if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Adaptive"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        hv_SegMethodCode = 0;
                        get_vector_param_value(hv_Vec, "AdaptiveMethod", out hv_AdaptiveMethod);
                        get_vector_param_value(hv_Vec, "BlockSize", out hv_BlockSize);
                        get_vector_param_value(hv_Vec, "Contrast", out hv_ContrastAlgPara);
                        get_vector_param_value(hv_Vec, "LightOrDark", out hv_LightOrDark);
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_BridgeParameter.Dispose();
                        hv_BridgeParameter = new HTuple();
                        // Adaptive bridge layout, matching the peg rack and region detection
                        // adaptive layouts.
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_SegMethodCode);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_AdaptiveMethod);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_BlockSize);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_ContrastAlgPara);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_LightOrDark);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinLength);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinWidth);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinArea);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_SelOperation);
                    }
                    else if ((int)(new HTuple(hv_RegSegMethod.TupleEqual("Global"))) != 0)
                    {
                        hv_SegMethodCode.Dispose();
                        hv_SegMethodCode = 1;
                        get_vector_param_value(hv_Vec, "ThreshGray", out hv_GlobalThreGrayPara);
                        get_vector_param_value(hv_Vec, "ThreshGrayInOrOut", out hv_ThreshGrayInOrOut);
                        get_vector_param_value(hv_Vec, "MorphSize", out hv_MorphSize);
                        get_vector_param_value(hv_Vec, "CloseSize", out hv_CloseSizeDetail);
                        get_vector_param_value(hv_Vec, "MinLength", out hv_MinLength);
                        get_vector_param_value(hv_Vec, "MinWidth", out hv_MinWidth);
                        get_vector_param_value(hv_Vec, "MinArea", out hv_MinArea);
                        get_vector_param_value(hv_Vec, "SelOperation", out hv_SelOperation);
                        hv_BridgeParameter.Dispose();
                        hv_BridgeParameter = new HTuple();
                        // Global bridge layout, matching the other global layouts.
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_SegMethodCode);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_GlobalThreGrayPara);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_ThreshGrayInOrOut);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MorphSize);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_CloseSizeDetail);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinLength);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinWidth);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_MinArea);
                        hv_BridgeParameter = hv_BridgeParameter.TupleConcat(hv_SelOperation);
                    }
                }
                else
                {
                    // Without a surface recipe, all three inspection tuples are set to empty.
                    // Consumers can use an empty tuple to skip those inspections for this frame.
                    hv_RegionDetectionRegParameter.Dispose();
                    hv_RegionDetectionRegParameter = new HTuple();
                    hv_PegRackParameter.Dispose();
                    hv_PegRackParameter = new HTuple();
                    hv_BridgeParameter.Dispose();
                    hv_BridgeParameter = new HTuple();
                }
                //
                hvec_o_FrameParameters[hv_k] = new HTupleVector(1).Insert(0, new HTupleVector(hv_LocateParameter)).Insert(
                        1, new HTupleVector(hv_RegionDetectionRegParameter)).Insert(2, new HTupleVector(hv_PegRackParameter)).Insert(
                        3, new HTupleVector(hv_BridgeParameter));
                // The parameter tuples are reset after slot k is stored as [locate, region
                // detection, peg rack, bridge]. If the next frame's RegSegMethod is neither
                // "Adaptive" nor "Global", its tuple then stays empty instead of carrying over the
                // previous frame's values.
                hv_LocateParameter = new HTuple();
                hv_RegionDetectionRegParameter = new HTuple();
                hv_PegRackParameter = new HTuple();
                hv_BridgeParameter = new HTuple();
            }
            // Success is reported after every prefix has been read.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read Frame parameters successful!";

            // Locals are released. The output vector keeps the parameter tuples already inserted
            // into it.
            hv_IsString.Dispose();
            hv_k.Dispose();
            hv_locParaPath.Dispose();
            hv_MinMatchScore_m.Dispose();
            hv_AngleStart.Dispose();
            hv_AngleExt.Dispose();
            hv_MatchNum.Dispose();
            hv_dilationSize_m.Dispose();
            hv_SurfaceParaPath.Dispose();
            hv_LocateParameter.Dispose();
            hv_Exists.Dispose();
            hv_RegSegMethod.Dispose();
            hv_RegionDetectionRegParameter.Dispose();
            hv_AdaptiveMethod.Dispose();
            hv_BlockSize.Dispose();
            hv_ContrastAlgPara.Dispose();
            hv_LightOrDark.Dispose();
            hv_CloseSizeDetail.Dispose();
            hv_MinLength.Dispose();
            hv_MinWidth.Dispose();
            hv_MinArea.Dispose();
            hv_SelOperation.Dispose();
            hv_GlobalThreGrayPara.Dispose();
            hv_ThreshGrayInOrOut.Dispose();
            hv_MorphSize.Dispose();
            hv_SegMethodCode.Dispose();
            hv_BridgeParameter.Dispose();
            hv_PegRackParameter.Dispose();
        }
    }
}
