/*
 * Reads inspection recipes for IC golden-model, epoxy and wire checks from per-path XML files and
 * packs their named parameters into nested HALCON tuple vectors indexed by recipe path. Each
 * reader validates the path tuple and loops over its elements, appending a fixed file name to
 * each. It loads that file into a vector with fread_xml_to_vector, narrows it to one named section
 * with get_subvector_param, and pulls values by name through get_vector_param_value, which yields
 * 9999 for a missing name. Results go out in a fixed positional slot order per block, with an
 * error code of -2 while running, -1 for a rejected path tuple and 0 on completion.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// The output has one entry per element of hv_i_IcRecipePath, and each entry holds 19
        /// single-tuple slots read from entry [0] of the GoldenModelInspectParameter section of
        /// that path's IcRecipe.xml.
        /// </summary>
        public static void HTV_read_ic_recipe(HTuple hv_i_IcRecipePath, out HTupleVector hvec_o_IcParameters, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local control variables 

            HTuple v_is_class_string = null, v_j = null;
            HTuple v_SingleIcRecipePath = new HTuple(), v_ThreshGray = new HTuple();
            HTuple v_LightOrDark = new HTuple(), v_CloseSize = new HTuple();
            HTuple v_IcSizeTh = new HTuple(), v_DilationSize = new HTuple();
            HTuple v_MinMatchScore = new HTuple(), v_AngleStart = new HTuple();
            HTuple v_AngleExt = new HTuple(), v_MatchNum = new HTuple();
            HTuple v_RowDiffTh = new HTuple(), v_ColDiffTh = new HTuple();
            HTuple v_AngleDiffTh = new HTuple(), v_GrayContrast = new HTuple();
            HTuple v_MinLength = new HTuple(), v_MinWidth = new HTuple();
            HTuple v_MinArea = new HTuple(), v_SelOperation = new HTuple();
            HTuple v_IsChromatismProcess = new HTuple(), v_IsGlobalChromatism = new HTuple();
            HTupleVector hvec_GoldenModelInsp_Parameters = new HTupleVector(
                2), hvec_GoldenModelInspectParameterVector = new HTupleVector(
                3), hvec_vector = new HTupleVector(2), hvec_Inspect_param = new HTupleVector(
                1);
            //新增模板检测方法 20180616
            //for GoldenModel Inspectation

            hvec_o_IcParameters = new HTupleVector(2);
            // The output starts as a one-entry placeholder holding an empty tuple, so a caller
            // that gets the -1 early return still receives a vector of the declared dimension.
            hvec_o_IcParameters[0] = new HTupleVector(1);
            hvec_o_IcParameters[0][0] = new HTupleVector(new HTuple());

            // -2 stays in place until either the input check fails (-1) or every path has been
            // read (0).
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            v_is_class_string = new HTuple();
            HOperatorSet.TupleIsString(hv_i_IcRecipePath, out v_is_class_string);
            // The path tuple is rejected when the string test compares equal to "false" or when it
            // holds no elements; an empty tuple would otherwise run the loop zero times and report
            // success with only the placeholder.
            if ((int)((new HTuple(v_is_class_string.TupleEqual("false"))).TupleOr(
                new HTuple(new HTuple(hv_i_IcRecipePath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                //the para |i_IcRecipePath| must be a string
                //and the para |i_IcRecipePath| must greater than 0
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_IcRecipePathmust be a string and the para |i_IcRecipePath|                 must greater than 0";
                return;
            }


            // v_j indexes both hv_i_IcRecipePath and hvec_o_IcParameters, so with two paths
            // entries 0 and 1 are written and the placeholder at 0 is overwritten.
            for (v_j = 0; (int)v_j <= (int)((new HTuple(hv_i_IcRecipePath.TupleLength()
                )) - 1); v_j = (HTuple)v_j + 1)
            {
                //read ic recipe vector
                v_SingleIcRecipePath = hv_i_IcRecipePath.TupleSelect(v_j) + "IcRecipe.xml";
                // The file name was appended with no separator in between, so each path element
                // must already end with one.
                fread_xml_to_vector(v_SingleIcRecipePath, out hvec_vector);

                // get_subvector_param receives the section name and its "/"-prefixed form; only
                // entry [0] of the result is used, so any further blocks in that section are
                // ignored.
                get_subvector_param(hvec_vector, "GoldenModelInspectParameter", "/GoldenModelInspectParameter", out hvec_GoldenModelInsp_Parameters);

                hvec_GoldenModelInspectParameterVector = hvec_GoldenModelInsp_Parameters[0];
                //GoldenModelInspectParamete
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "ThreshGray", out v_ThreshGray);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "LightOrDark", out v_LightOrDark);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "CloseSize", out v_CloseSize);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "IcSizeTh", out v_IcSizeTh);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "DilationSize", out v_DilationSize);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "MinMatchScore", out v_MinMatchScore);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "AngleStart", out v_AngleStart);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "AngleExt", out v_AngleExt);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "MatchNum", out v_MatchNum);
                
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "RowDiffTh", out v_RowDiffTh);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "ColDiffTh", out v_ColDiffTh);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "AngleDiffTh", out v_AngleDiffTh);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "GrayContrast", out v_GrayContrast);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "MinLength", out v_MinLength);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "MinWidth", out v_MinWidth);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "MinArea", out v_MinArea);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "SelOperation", out v_SelOperation);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "IsChromatismProcess", out v_IsChromatismProcess);
                get_vector_param_value(hvec_GoldenModelInspectParameterVector, "IsGlobalChromatism", out v_IsGlobalChromatism);
                

                hvec_Inspect_param = new HTupleVector(1);
                // Insertion order fixes the slot index consumers read by, 0 for ThreshGray through
                // 18 for IsGlobalChromatism; adding a parameter in the middle shifts every later
                // slot, so new ones belong at the end unless every reader changes too.
                hvec_Inspect_param = hvec_Inspect_param.Insert(0, new HTupleVector(v_ThreshGray)).Insert(1,new HTupleVector(v_LightOrDark)).Insert(2,new HTupleVector(v_CloseSize)).Insert(3,new HTupleVector(v_IcSizeTh))
                    .Insert(4,new HTupleVector(v_DilationSize)).Insert(5,new HTupleVector(v_MinMatchScore)).Insert(6,new HTupleVector(v_AngleStart)).Insert(7,new HTupleVector(v_AngleExt))
                    .Insert(8,new HTupleVector(v_MatchNum)).Insert(9,new HTupleVector(v_RowDiffTh)).Insert(10,new HTupleVector(v_ColDiffTh)).Insert(11,new HTupleVector(v_AngleDiffTh))
                    .Insert(12,new HTupleVector(v_GrayContrast)).Insert(13,new HTupleVector(v_MinLength)).Insert(14,new HTupleVector(v_MinWidth)).Insert(15,new HTupleVector(v_MinArea))
                    .Insert(16,new HTupleVector(v_SelOperation)).Insert(17,new HTupleVector(v_IsChromatismProcess)).Insert(18, new HTupleVector(v_IsGlobalChromatism));
                // Clone stores a copy, so the reset on the following lines cannot alter what was
                // saved for this path.
                hvec_o_IcParameters[v_j] = hvec_Inspect_param.Clone();
                // Reset to the one-entry placeholder before the next path so nothing from this
                // path's parameters carries over.
                hvec_Inspect_param = new HTupleVector(1);
                hvec_Inspect_param[0] = new HTupleVector(new HTuple());
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read ic parameters successful!";

            return;
        }

        // Chapter: OpenCVT / Wire and Epoxy Solution
        // Short Description: This procedure returns a value for the specified parameter of a single inspection.

        public static void get_vector_param_value(HTupleVector hvec_vector, HTuple hv_param, out HTuple hv_value)
        {

            // Local control variables 

            HTuple v_Param = null, v_TupleLocation = null, v_i_j;
            HTuple v_ElementIndex = new HTuple(), v_k = new HTuple();
            HTuple v_ElementValue = new HTuple();
            HTupleVector hvec_Element = new HTupleVector(1);
            //This procedure returns a value for the specified parameter of a single inspection
            //when only one element with this parameter exist.

            //not multi vector, for example [210,0,10,100,20,0.8,-0.08,0.16,4,10,10,0.3,20,-1,-1,-1,'and']
            v_Param = new HTuple();
            // Each entry of hvec_vector holds its parameter name at sub-index 0 and its value(s)
            // at sub-indices 1 and up; this loop gathers the names into one flat tuple, e.g.
            // entries ['ThreshGray','150'] and ['LightOrDark','light'] give
            // ['ThreshGray','LightOrDark'].
            for (v_i_j = 0; (int)v_i_j <= (int)((new HTuple(hvec_vector.Length)) - 1); v_i_j = (HTuple)v_i_j + 1)
            {
                v_Param = v_Param.TupleConcat(hvec_vector[v_i_j][0].T);
            }

            // Starts empty so values from several matching entries and several value slots can be
            // concatenated below.
            hv_value = new HTuple();

            // TupleFind returns every position where the name occurs, or -1 when it is absent; the
            // less-than-zero test below detects that -1.
            HOperatorSet.TupleFind(v_Param, hv_param, out v_TupleLocation);
            // A missing name yields the single value 9999; the wire reader's method 2 branch
            // replaces it with defaults, the other readers store it as is.
            if ((int)(new HTuple(v_TupleLocation.TupleLess(0))) != 0)
            {
                //error, parameter not found 9999
                hv_value = 9999;
            }
            else
            {
                // Duplicate names are not an error: values from every matching entry are appended
                // in order, so two 'DistTh' entries holding 5 and 7 give [5,7].
                for (v_ElementIndex = 0; (int)v_ElementIndex <= (int)((new HTuple(v_TupleLocation.TupleLength()
                    )) - 1); v_ElementIndex = (HTuple)v_ElementIndex + 1)
                {
                    // Positions from TupleFind serve as entry indices because the name tuple was
                    // built with one element per entry, which holds when each name is a single
                    // value.
                    hvec_Element = hvec_vector[v_TupleLocation.TupleSelect(v_ElementIndex)];
                    //Element may be value or multi value, for example:['DistTh',hvec_hvec_dist_param],['LineContrastSmoothSigma',[power(10,2),power(10,-2),power(10,-1),power(10,-2)]]
                    for (v_k = 1; (int)v_k <= (int)((new HTuple(hvec_Element.Length)) - 1); v_k = (HTuple)v_k + 1)
                    {
                        // Every value slot after the name is read, so an entry with several value
                        // slots contributes all of them in order.
                        v_ElementValue = hvec_vector[v_TupleLocation.TupleSelect(
                            v_ElementIndex)][v_k].T.Clone();
                        // XML values arrive as strings; a value that tests as numeric is converted
                        // with TupleNumber, so '150' becomes 150 while 'light' stays a string.
                        if ((int)(v_ElementValue.TupleIsNumber()) != 0)
                        {
                            HOperatorSet.TupleNumber(v_ElementValue, out v_ElementValue);
                        }
                        hv_value = hv_value.TupleConcat(v_ElementValue);
                    }
                }
            }
            return;
        }

        //补胶测试方法新增 20180618

        public static void HTV_read_epoxy_recipe(HTuple hv_i_EpoxyRecipePath, out HTupleVector hvec_o_EpoxyParameters, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local control variables 

            HTuple v_is_class_string = null, v_j = null;
            HTuple v_SingleEpoxyRecipePath = new HTuple();
            HTupleVector hvec_EpoxyRecipeFile = new HTupleVector(
                2), hvec_EpoxyParameterBlock = new HTupleVector(
                3), hvec_EpoxyVerifyParameterSetVector = new HTupleVector(
                2);
            // Collects one five-slot tuple vector per parameter block of the current path; it is
            // rebuilt for each path.
            HTupleVector hvec_EpoxyParameterSet = new HTupleVector(2);
            HTuple hv_i = new HTuple();
            HTuple v_ThreshGray = new HTuple(),v_LightOrDark= new HTuple();
            HTuple v_OpeningSize = new HTuple(),v_EpoxyLenTh= new HTuple();
            HTuple v_EpoxyHeiTh = new HTuple();
            //for Epoxy and Wire Solution

            hvec_o_EpoxyParameters = new HTupleVector(3);
            // The output is three-level, [path][block][slot], seeded with a single placeholder
            // path holding one empty block so the -1 early return still yields a well-formed
            // vector.
            hvec_o_EpoxyParameters[0] = new HTupleVector(2);
            hvec_o_EpoxyParameters[0][0] = new HTupleVector(1);
            hvec_o_EpoxyParameters[0][0][0] = new HTupleVector(new HTuple());

            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            v_is_class_string = new HTuple();
            HOperatorSet.TupleIsString(hv_i_EpoxyRecipePath, out v_is_class_string);
            // Same rejection rule as the IC reader: a "false" string test or an empty path tuple
            // returns -1 with only the placeholder in the output.
            if ((int)((new HTuple(v_is_class_string.TupleEqual("false"))).TupleOr(
                new HTuple(new HTuple(hv_i_EpoxyRecipePath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                //the para |i_EpoxyRecipePath| must be a string
                //and the para |i_EpoxyRecipePath| must greater than 0
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_EpoxyRecipePath must be a string and the para |i_EpoxyRecipePath| must greater than 0";
                return;
            }


            for (v_j = 0; (int)v_j <= (int)((new HTuple(hv_i_EpoxyRecipePath.TupleLength()
                )) - 1); v_j = (HTuple)v_j + 1)
            {
                //read epoxy recipe vector
                v_SingleEpoxyRecipePath = hv_i_EpoxyRecipePath.TupleSelect(v_j) + "EpoxyRecipe.xml";
                // EpoxyRecipe.xml was appended straight to the path element, which therefore needs
                // a trailing separator; the whole file is loaded before narrowing to
                // EpoxyVerifyParameterSet.
                fread_xml_to_vector(v_SingleEpoxyRecipePath, out hvec_EpoxyRecipeFile);

                get_subvector_param(hvec_EpoxyRecipeFile, "EpoxyVerifyParameterSet", "/EpoxyVerifyParameterSet", out hvec_EpoxyVerifyParameterSetVector);

                // Unlike the IC reader, every block of the section is read: Continue(Length - 1,
                // 1) runs hv_i from 0 through Length - 1 inclusive, so three blocks give indices
                // 0, 1 and 2.
                for (hv_i = 0; hv_i.Continue((new HTuple(hvec_EpoxyVerifyParameterSetVector.Length)) - 1, 1); hv_i = hv_i.TupleAdd(1))
                {
                    // Each block is itself a vector of name/value entries, searched by name below.
                    hvec_EpoxyParameterBlock = hvec_EpoxyVerifyParameterSetVector[hv_i];

                    // Missing names come back as 9999 and are stored unchanged; epoxy blocks get
                    // no defaults. Slots 0 to 4 are ThreshGray, LightOrDark, OpeningSize,
                    // EpoxyLenTh and EpoxyHeiTh.
                    get_vector_param_value(hvec_EpoxyParameterBlock, "ThreshGray", out v_ThreshGray);
                    get_vector_param_value(hvec_EpoxyParameterBlock, "LightOrDark", out v_LightOrDark);
                    get_vector_param_value(hvec_EpoxyParameterBlock, "OpeningSize", out v_OpeningSize);
                    get_vector_param_value(hvec_EpoxyParameterBlock, "EpoxyLenTh", out v_EpoxyLenTh);
                    get_vector_param_value(hvec_EpoxyParameterBlock, "EpoxyHeiTh", out v_EpoxyHeiTh);
                   
                    //[[110,'light',3,30,30],[110,'light',3,60,17]
                    hvec_EpoxyParameterSet[hv_i] = new HTupleVector(1).Insert(0, new HTupleVector(v_ThreshGray)).Insert(1, new HTupleVector(v_LightOrDark)).
                        Insert(2, new HTupleVector(v_OpeningSize)).Insert(3, new HTupleVector(v_EpoxyLenTh)).Insert(4, new HTupleVector(v_EpoxyHeiTh));
                }
                // The clone keeps this path's block list independent of the reset that follows;
                // block b of path j is then read as hvec_o_EpoxyParameters[j][b].
                hvec_o_EpoxyParameters[v_j] = hvec_EpoxyParameterSet.Clone();
                // Blocks are written by index, so without this reset a path with three blocks
                // followed by one with two would leave the first path's third block in the second
                // path's list.
                hvec_EpoxyParameterSet = new HTupleVector(2);
                hvec_EpoxyParameterSet[0] = new HTupleVector(1);
                hvec_EpoxyParameterSet[0][0] = new HTupleVector(new HTuple());
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read epoxy parameters successful!";

            return;
        }
        //读取wire参数弄新增 20180622
        public static void HTV_read_wire_recipe(HTuple hv_i_WireRecipePath, out HTupleVector hvec_o_WireParameters, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local control variables 

            HTuple v_is_class_string = new HTuple(), v_j = new HTuple();
            HTuple v_RecipePath = new HTuple();
            HTuple v_FilePath = new HTuple();
            // Per-path region counts from InspectRegNum.tup; their sum decides how many Parameter
            // blocks are read.
            HTuple hv_InspectNum = new HTuple(), hv_InspectNumSum = new HTuple();
            HTuple v_SingleWireRecipePath = new HTuple();
            HTupleVector hvec_WireRecipeFile = new HTupleVector(2), hvec_WireParamBlocks = new HTupleVector(
                3), hvec_WireParamBlock = new HTupleVector(2), hvec_Inspect_param = new HTupleVector(
                1), hvec_WireParamSet = new HTupleVector(2);
            HTuple v_i = new HTuple();
            HTuple v_ParameterName = new HTuple();
            HTuple v_Method = new HTuple(), v_ImageIndex = new HTuple();
            HTuple v_ThreshGray = new HTuple(), v_LightOrDark = new HTuple();
            HTuple v_ClosingSize = new HTuple(), v_WireWidth = new HTuple();
            HTuple v_WireLength = new HTuple(), v_WireArea = new HTuple();
            HTuple v_DistTh = new HTuple();
            HTuple v_WireContrast = new HTuple(), v_SelMetric = new HTuple();
            HTuple v_SelMin = new HTuple(), v_SelMax = new HTuple();
            HTuple v_LinePhiDiff = new HTuple(), v_MaxWireGap = new HTuple();
            HTuple v_IsDoubleLines = new HTuple(), v_DoubleLinesType = new HTuple();
            HTuple v_MiddleLineWidth = new HTuple();

            //for Epoxy and Wire Solution

            //(['Parameter', [[['Name','threshold'],['ImageIndex',0],['ThreshGray',150],['LightOrDark','light'],['ClosingSize',3.5],['WireWidth',14],['WireLength',30],['WireArea',300],['DistTh',0]],
            //[['Name','threshold'],['ImageIndex',1],['ThreshHistLow',80],['ThreshHistHigh',255],['ClosingSize',3],['WireWidth',14],['WireLength',30],['WireArea',300],['DistTh',0]],
            //[['Name','line_guass_sort'],['ImageIndex',0],['WireWidth',12],['WireContrast',80],['LightOrDark','light'],['SelMetric','height'],['SelMin',20],['SelMax',1.79769e308],['LinePhiDiff',1.5708],['MaxWireGap',0],['DistTh',0]]]]);

            hvec_o_WireParameters = new HTupleVector(3);
            // As in the epoxy reader, the output is [path][block][slot] with a one-placeholder
            // seed; each block's slot layout depends on the method code stored in its slot 0.
            hvec_o_WireParameters[0] = new HTupleVector(2);
            hvec_o_WireParameters[0][0] = new HTupleVector(1);
            hvec_o_WireParameters[0][0][0] = new HTupleVector(new HTuple());
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            v_is_class_string = new HTuple();
            HOperatorSet.TupleIsString(hv_i_WireRecipePath, out v_is_class_string);
            // Same rejection rule as the other readers: a "false" string test or an empty path
            // tuple returns -1 with only the placeholder.
            if ((int)((new HTuple(v_is_class_string.TupleEqual("false"))).TupleOr(
                new HTuple(new HTuple(hv_i_WireRecipePath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                //the para |i_WireRecipePath| must be a string
                //and the para |i_WireRecipePath|
                //must greater than 0
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_WireRecipePath must be a string and the para |i_WireRecipePath|                 must greater than 0";
                return;
            }


            for (v_j = 0; (int)v_j <= (int)((new HTuple(hv_i_WireRecipePath.TupleLength()
                )) - 1); v_j = (HTuple)v_j + 1)
            {
                v_RecipePath = hv_i_WireRecipePath.TupleSelect(v_j);
                //read inspect num
                v_FilePath = v_RecipePath + "InspectRegNum.tup";
                // ReadTuple loads the counts stored beside the recipe and TupleSum adds them, so
                // counts [2,1] mean blocks 0, 1 and 2 of the Parameter section are read and any
                // blocks past the sum are skipped.
                HOperatorSet.ReadTuple(v_FilePath, out hv_InspectNum);
                HOperatorSet.TupleSum(hv_InspectNum, out hv_InspectNumSum);
                //read wire recipe vector
                v_SingleWireRecipePath = hv_i_WireRecipePath.TupleSelect(v_j) + "WireRecipe.xml";
                // WireRecipe.xml was appended straight to the path element, which needs a trailing
                // separator.
                fread_xml_to_vector(v_SingleWireRecipePath, out hvec_WireRecipeFile);

                get_subvector_param(hvec_WireRecipeFile, "Parameter", "/Parameter", out hvec_WireParamBlocks);

                // v_i runs 0 through hv_InspectNumSum - 1 inclusive; a sum of 0 reads no blocks,
                // so nothing new is written into the set stored for this path.
                for (v_i = 0; v_i.Continue((hv_InspectNumSum) - 1, 1); v_i = v_i.TupleAdd(1))
                {
                    hvec_WireParamBlock = hvec_WireParamBlocks[v_i];
                    // The block's Name picks the method code, 'threshold' to 0, 'line_guass_sort'
                    // to 1 and 'line_guass_pro' to 2, and that code becomes slot 0 so consumers
                    // can tell which slot layout follows.
                    get_vector_param_value(hvec_WireParamBlock, "Name", out v_ParameterName);
                    if ((int)(new HTuple(v_ParameterName.TupleEqual("threshold"))) != 0)
                    {
                        v_Method = 0;
                    }
                    else if ((int)(new HTuple(v_ParameterName.TupleEqual("line_guass_sort"))) != 0)
                    {
                        v_Method = 1;
                    }
                    else if ((int)(new HTuple(v_ParameterName.TupleEqual("line_guass_pro"))) != 0)
                    {
                        v_Method = 2;
                    }

                    // Method 0 stores 9 slots (method, image index, ThreshGray, LightOrDark,
                    // ClosingSize, WireWidth, WireLength, WireArea, DistTh); methods 1 and 2 store
                    // 11 and 14, both starting method, image index, WireWidth, WireContrast,
                    // LightOrDark, SelMetric, SelMin, SelMax, LinePhiDiff, MaxWireGap.
                    switch (v_Method.I)
                    {
                        case 0:
                            get_vector_param_value(hvec_WireParamBlock, "ImageIndex", out v_ImageIndex);
                            // The stored image index is one more than the file value, e.g. 0
                            // becomes 1; a missing index (9999) becomes 10000.
                            v_ImageIndex = v_ImageIndex + 1;
                            // A threshold block that uses other keys instead of ThreshGray, like
                            // the ThreshHistLow/ThreshHistHigh example above, stores 9999 here.
                            get_vector_param_value(hvec_WireParamBlock, "ThreshGray", out v_ThreshGray);
                            get_vector_param_value(hvec_WireParamBlock, "LightOrDark", out v_LightOrDark);
                            get_vector_param_value(hvec_WireParamBlock, "ClosingSize", out v_ClosingSize);
                            get_vector_param_value(hvec_WireParamBlock, "WireWidth", out v_WireWidth);
                            get_vector_param_value(hvec_WireParamBlock, "WireLength", out v_WireLength);
                            get_vector_param_value(hvec_WireParamBlock, "WireArea", out v_WireArea);
                            get_vector_param_value(hvec_WireParamBlock, "DistTh", out v_DistTh);
                            // A DistTh of 0 is stored as 9999, the same value a missing DistTh
                            // yields, so both cases end up identical in the slot.
                            if ((int)(new HTuple(v_DistTh.TupleEqual(0))) != 0)
                            {
                                v_DistTh = 9999;
                            }
                            hvec_Inspect_param = new HTupleVector(1);
                            hvec_Inspect_param = hvec_Inspect_param.Insert(0, new HTupleVector(v_Method)).Insert(1, new HTupleVector(v_ImageIndex))
                                .Insert(2, new HTupleVector(v_ThreshGray)).Insert(3, new HTupleVector(v_LightOrDark)).Insert(4, new HTupleVector(v_ClosingSize))
                                .Insert(5, new HTupleVector(v_WireWidth)).Insert(6, new HTupleVector(v_WireLength)).Insert(7, new HTupleVector(v_WireArea))
                                .Insert(8, new HTupleVector(v_DistTh));
                            break;
                        case 1:
                            get_vector_param_value(hvec_WireParamBlock, "ImageIndex", out v_ImageIndex);
                            v_ImageIndex = v_ImageIndex + 1;
                            get_vector_param_value(hvec_WireParamBlock, "WireWidth", out v_WireWidth);
                            get_vector_param_value(hvec_WireParamBlock, "WireContrast", out v_WireContrast);
                            get_vector_param_value(hvec_WireParamBlock, "LightOrDark", out v_LightOrDark);
                            get_vector_param_value(hvec_WireParamBlock, "SelMetric", out v_SelMetric);
                            get_vector_param_value(hvec_WireParamBlock, "SelMin", out v_SelMin);
                            get_vector_param_value(hvec_WireParamBlock, "SelMax", out v_SelMax);
                            get_vector_param_value(hvec_WireParamBlock, "LinePhiDiff", out v_LinePhiDiff);
                            get_vector_param_value(hvec_WireParamBlock, "MaxWireGap", out v_MaxWireGap);
                            get_vector_param_value(hvec_WireParamBlock, "DistTh", out v_DistTh);
                            if ((int)(new HTuple(v_DistTh.TupleEqual(0))) != 0)
                            {
                                v_DistTh = 9999;
                            }
                            hvec_Inspect_param = new HTupleVector(1);
                            hvec_Inspect_param = hvec_Inspect_param.Insert(0, new HTupleVector(v_Method)).Insert(1, new HTupleVector(v_ImageIndex))
                                .Insert(2, new HTupleVector(v_WireWidth)).Insert(3, new HTupleVector(v_WireContrast)).Insert(4, new HTupleVector(v_LightOrDark))
                                .Insert(5, new HTupleVector(v_SelMetric)).Insert(6, new HTupleVector(v_SelMin)).Insert(7, new HTupleVector(v_SelMax))
                                .Insert(8, new HTupleVector(v_LinePhiDiff)).Insert(9, new HTupleVector(v_MaxWireGap)).Insert(10, new HTupleVector(v_DistTh));
                            break;
                        case 2:
                            get_vector_param_value(hvec_WireParamBlock, "ImageIndex", out v_ImageIndex);
                            v_ImageIndex = v_ImageIndex + 1;
                            get_vector_param_value(hvec_WireParamBlock, "WireWidth", out v_WireWidth);
                            get_vector_param_value(hvec_WireParamBlock, "WireContrast", out v_WireContrast);
                            get_vector_param_value(hvec_WireParamBlock, "LightOrDark", out v_LightOrDark);
                            get_vector_param_value(hvec_WireParamBlock, "SelMetric", out v_SelMetric);
                            get_vector_param_value(hvec_WireParamBlock, "SelMin", out v_SelMin);
                            get_vector_param_value(hvec_WireParamBlock, "SelMax", out v_SelMax);
                            get_vector_param_value(hvec_WireParamBlock, "LinePhiDiff", out v_LinePhiDiff);
                            get_vector_param_value(hvec_WireParamBlock, "MaxWireGap", out v_MaxWireGap);
                            get_vector_param_value(hvec_WireParamBlock, "IsDoubleLines", out v_IsDoubleLines);
                            // Method 2 is the only branch that fills defaults for absent keys:
                            // 9999 from the lookup becomes IsDoubleLines 0, DoubleLinesType
                            // 'light_dark_light' and MiddleLineWidth 3.
                            if ((int)(new HTuple(v_IsDoubleLines.TupleEqual(9999))) != 0)
                            {
                                v_IsDoubleLines = 0;
                            }
                            get_vector_param_value(hvec_WireParamBlock, "DoubleLinesType", out v_DoubleLinesType);
                            if ((int)(new HTuple(v_DoubleLinesType.TupleEqual(9999))) != 0)
                            {
                                v_DoubleLinesType = "light_dark_light";
                            }
                            get_vector_param_value(hvec_WireParamBlock, "MiddleLineWidth", out v_MiddleLineWidth);
                            if ((int)(new HTuple(v_MiddleLineWidth.TupleEqual(9999))) != 0)
                            {
                                v_MiddleLineWidth = 3;
                            }
                            get_vector_param_value(hvec_WireParamBlock, "DistTh", out v_DistTh);
                            if ((int)(new HTuple(v_DistTh.TupleEqual(0))) != 0)
                            {
                                v_DistTh = 9999;
                            }
                            hvec_Inspect_param = new HTupleVector(1);
                            hvec_Inspect_param = hvec_Inspect_param.Insert(0, new HTupleVector(v_Method)).Insert(1, new HTupleVector(v_ImageIndex))
                                .Insert(2, new HTupleVector(v_WireWidth)).Insert(3, new HTupleVector(v_WireContrast)).Insert(4, new HTupleVector(v_LightOrDark))
                                .Insert(5, new HTupleVector(v_SelMetric)).Insert(6, new HTupleVector(v_SelMin)).Insert(7, new HTupleVector(v_SelMax))
                                .Insert(8, new HTupleVector(v_LinePhiDiff)).Insert(9, new HTupleVector(v_MaxWireGap)).Insert(10, new HTupleVector(v_IsDoubleLines)).Insert(11, new HTupleVector(v_DoubleLinesType))
                                .Insert(12, new HTupleVector(v_MiddleLineWidth)).Insert(13, new HTupleVector(v_DistTh));
                            break;
                        default:
                            break;
                    }

                    // Clone stores a copy at index v_i so the reset below cannot alter it.
                    hvec_WireParamSet[v_i] = hvec_Inspect_param.Clone();
                    hvec_Inspect_param = new HTupleVector(1);
                    hvec_Inspect_param[0] = new HTupleVector(new HTuple());
                }

                // The set for this path goes to output index v_j and is then reset to the
                // placeholder, so blocks written by index for one path cannot leak into the next
                // path's set.
                hvec_o_WireParameters[v_j] = hvec_WireParamSet.Clone();
                hvec_WireParamSet = new HTupleVector(2);
                hvec_WireParamSet[0] = new HTupleVector(1);
                hvec_WireParamSet[0][0] = new HTupleVector(new HTuple());
            }
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read wire parameters successful!";
        }
    }
}
