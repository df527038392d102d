/*
 * Reads inspection recipe parameters from XML files into nested HALCON HTupleVector structures for
 * use by the inspection algorithms. HTV_read_bond_recipe takes one or more folder paths. For each
 * folder it picks BondMatchRecipe.xml or BondMeasureRecipe.xml, depending on whether the path
 * contains "Match", and turns each BondVerifyParameter item into a flat parameter list whose first
 * field is a kind code. HTV_read_AroundBall_recipe reads AroundBallRegionRecipe.xml once and
 * builds, for each bond, an inspect flag followed by ball-shift, tail and surface parameter lists,
 * each led by its own enable flag. Both methods depend on the helpers fread_xml_to_vector,
 * get_subvector_param and get_vector_param_value, report 0 on success or -1 on a bad path, and add
 * one to every image index read from file.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Output is indexed [folder][item][field]. Entry i holds the items of the i-th string in
        /// hv_i_BondRecipePath, and field 0 of each item is its kind code (0 threshold, 1 measure,
        /// 2 match), which decides the meaning of the remaining fields. Each folder path is joined
        /// to the file name by plain concatenation, so it must already end with a path separator.
        /// </summary>
        public static void HTV_read_bond_recipe(HTuple hv_i_BondRecipePath, out HTupleVector hvec_o_BondParameters, 
             out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local control variables 
            HTuple hv_IsString = null, hv_i = null, hv_temp_BondRecipePath = null;
            HTuple hv_IsMatch = null, hv_recipeFileName = null, hv_ItemCount = null;
            HTuple hv_j = null, hv_ItemName = null, hv_ItemKind = new HTuple();
            HTuple hv_ImageIndex = null, hv_IsCircleBond = null;
            HTuple hv_BondMatchSize = null, hv_BondSize = null, hv_ThreshGray = null;
            HTuple hv_ClosingSize = null, hv_BondOverSizeFactor = null;
            HTuple hv_BondUnderSizeFactor = null;
            // Holds the item list being built for one item; as a one-level vector, each of its
            // elements is a plain tuple addressed by field index.
            HTupleVector hvec_AlgParameter = new HTupleVector(1);
            HTuple hv_PreJudgeEnable = null, hv_SegThreshGray = null, hv_SegRegAreaFactor = null;
            HTuple hv_BallNum_OnRegion = null, hv_MinMatchScore = null;
            HTuple hv_AngleStart = null, hv_AngleExt = null, hv_IsBondRegRefine = null;
            HTuple hv_AddBallNum = null, hv_MaxOverlap = null, hv_MinHistScore = null;
            HTuple hv_ShapeSize = null;

            //这个函数用于读取Recipe中的焊线参数（只需要传入文件夹路径）
            hvec_o_BondParameters = new HTupleVector(3);
            // Seeds the output with a single entry whose innermost value is an empty tuple, so
            // even the rejected-path result still has three levels.
            hvec_o_BondParameters.Insert(0, new HTupleVector(2));
            hvec_o_BondParameters[0].Insert(0, new HTupleVector(1));
            hvec_o_BondParameters[0][0].Insert(0, new HTupleVector(new HTuple()));

            // -2 is only a starting value; both branches below overwrite it, so a call that
            // completes returns 0 or -1.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            //判断输入的文件路径是否为空
            HOperatorSet.TupleIsString(hv_i_BondRecipePath, out hv_IsString);
            // Rejects a path argument that is not a string or has no elements. A tuple of several
            // folder strings passes this check, and each folder is read in turn by the loop below.
            if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple((new HTuple(hv_i_BondRecipePath.TupleLength())).TupleEqual(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_BondRecipePath must be a string and the para |i_BondRecipePath|                 must greater than 0";
            }
            else
            {
                // Collects the item vectors of one folder; it is copied into the output at that
                // folder's index and then replaced by a fresh vector.
                HTupleVector temp_ResulVector = new HTupleVector(2);
                for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_i_BondRecipePath.TupleLength())) - 1); hv_i = (int)hv_i + 1)
                {
                    hv_temp_BondRecipePath = hv_i_BondRecipePath.TupleSelect(hv_i);
                    // TupleRegexpMatch returns the matched substring, so the comparison below
                    // holds only when "Match" occurs in the path with that exact case; every other
                    // path falls back to the measure recipe file.
                    HOperatorSet.TupleRegexpMatch(hv_temp_BondRecipePath, "Match", out hv_IsMatch);
                    if ((int)(new HTuple(hv_IsMatch.TupleEqual("Match"))) != 0)
                    {
                        // No separator is inserted, e.g. a folder path ending in "Bond1Match\"
                        // yields "...Bond1Match\BondMatchRecipe.xml".
                        hv_recipeFileName = hv_temp_BondRecipePath + "BondMatchRecipe.xml";
                    }
                    else
                    {
                        hv_recipeFileName = hv_temp_BondRecipePath + "BondMeasureRecipe.xml";
                    }

                    // Loads the whole XML file into a vector, and the next call keeps only the
                    // part enclosed by the BondVerifyParameter tags; each element of that part is
                    // one configured item.
                    fread_xml_to_vector(hv_recipeFileName, out HTupleVector hvec_file);
                    get_subvector_param(hvec_file, "BondVerifyParameter", "/BondVerifyParameter", out HTupleVector hvec_BondAlgParameters);
                    // The item count drives the inner loop, and items keep their file order in the
                    // output.
                    hv_ItemCount = new HTuple(hvec_BondAlgParameters.Length);

                    HTuple end_val63 = hv_ItemCount - 1;
                    HTuple step_val63 = 1;

                    HTupleVector hvec_AlgParameters = new HTupleVector(2);

                    // HALCON-style loop: Continue stops once j passes end_val63, so an item count
                    // of 0 gives an end of -1 and no iterations.
                    for (hv_j = 0; hv_j.Continue(end_val63, step_val63); hv_j = hv_j.TupleAdd(step_val63))
                    {
                        hvec_AlgParameters = hvec_BondAlgParameters[(int)hv_j];
                        // The item's Name selects the field layout used in the switch below.
                        get_vector_param_value(hvec_AlgParameters, "Name", out hv_ItemName);
                        if ((int)(new HTuple(hv_ItemName.TupleEqual("threshold"))) != 0)
                        {
                            hv_ItemKind = 0;
                        }
                        else if ((int)(new HTuple(hv_ItemName.TupleEqual("measure"))) != 0)
                        {
                            hv_ItemKind = 1;
                        }
                        else if ((int)(new HTuple(hv_ItemName.TupleEqual("match"))) != 0)
                        {
                            hv_ItemKind = 2;
                        }

                        // hv_ItemKind is declared outside the loop and is not reset per item, so
                        // an unrecognised Name reuses the previous item's code. Its .I needs an
                        // integer value, and before any item has matched it starts as an empty
                        // tuple.
                        switch (hv_ItemKind.I)
                        {
                            case 0:

                                get_vector_param_value(hvec_AlgParameters, "ImageIndex", out hv_ImageIndex);
                                // Image indices are stored one higher than written in the file,
                                // e.g. 0 in the XML becomes 1 here; every kind applies the same
                                // shift.
                                hv_ImageIndex = hv_ImageIndex + 1;
                                get_vector_param_value(hvec_AlgParameters, "IsCircleBond", out hv_IsCircleBond);
                                // A nonzero IsCircleBond reads the BondSize key, and zero reads
                                // EllipsBondSize; either value lands in field 2 of the threshold
                                // layout.
                                if ((int)(hv_IsCircleBond) != 0)
                                {

                                    get_vector_param_value(hvec_AlgParameters, "BondSize", out hv_BondSize);
                                    hv_BondMatchSize = hv_BondSize.Clone();
                                }
                                else
                                {
                                    get_vector_param_value(hvec_AlgParameters, "EllipsBondSize", out hv_BondSize);
                                    hv_BondMatchSize = hv_BondSize.Clone();
                                }
                                get_vector_param_value(hvec_AlgParameters, "ThreshGray", out hv_ThreshGray);
                                get_vector_param_value(hvec_AlgParameters, "ClosingSize", out hv_ClosingSize);
                                get_vector_param_value(hvec_AlgParameters, "BondOverSizeFactor", out hv_BondOverSizeFactor);
                                get_vector_param_value(hvec_AlgParameters, "BondUnderSizeFactor", out hv_BondUnderSizeFactor);

                                // Threshold layout: 0 kind, 1 image index, 2 bond size, 3
                                // ThreshGray, 4 ClosingSize, 5 over-size factor, 6 under-size
                                // factor.
                                hvec_AlgParameter = new HTupleVector(1).Insert(0, new HTupleVector(hv_ItemKind)).Insert(1, new HTupleVector(hv_ImageIndex)).Insert(2, new HTupleVector(hv_BondMatchSize)).Insert(3, new HTupleVector(hv_ThreshGray)).Insert(4, new HTupleVector(hv_ClosingSize)).Insert(5, new HTupleVector(hv_BondOverSizeFactor)).Insert(6, new HTupleVector(hv_BondUnderSizeFactor));

                                break;
                            case 1:
                                // The measure kind reads no size or gray threshold of its own; its
                                // size factors and segmentation settings are the only values after
                                // the image index.
                                get_vector_param_value(hvec_AlgParameters, "ImageIndex", out hv_ImageIndex);
                                hv_ImageIndex = hv_ImageIndex + 1;
                                get_vector_param_value(hvec_AlgParameters, "BondOverSizeFactor", out hv_BondOverSizeFactor);
                                get_vector_param_value(hvec_AlgParameters, "BondUnderSizeFactor", out hv_BondUnderSizeFactor);
                                get_vector_param_value(hvec_AlgParameters, "PreJudgeEnable", out hv_PreJudgeEnable);
                                get_vector_param_value(hvec_AlgParameters, "SegThreshGray", out hv_SegThreshGray);
                                get_vector_param_value(hvec_AlgParameters, "SegRegAreaFactor", out hv_SegRegAreaFactor);

                                // Measure layout: 0 kind, 1 image index, 2 over-size factor, 3
                                // under-size factor, 4 PreJudgeEnable, 5 SegThreshGray, 6
                                // SegRegAreaFactor. The size factors sit at 2 and 3 here but at 5
                                // and 6 in the threshold layout, so readers must branch on field
                                // 0.
                                hvec_AlgParameter = new HTupleVector(1).Insert(0, new HTupleVector(hv_ItemKind)).Insert(1, new HTupleVector(hv_ImageIndex)).Insert(2, new HTupleVector(hv_BondOverSizeFactor)).Insert(3, new HTupleVector(hv_BondUnderSizeFactor)).Insert(4, new HTupleVector(hv_PreJudgeEnable)).Insert(5, new HTupleVector(hv_SegThreshGray)).Insert(6, new HTupleVector(hv_SegRegAreaFactor));
                                break;
                            case 2:
                                get_vector_param_value(hvec_AlgParameters, "ImageIndex", out hv_ImageIndex);
                                hv_ImageIndex = hv_ImageIndex + 1;
                                get_vector_param_value(hvec_AlgParameters, "BallNum_OnRegion", out hv_BallNum_OnRegion);
                                get_vector_param_value(hvec_AlgParameters, "MinMatchScore", out hv_MinMatchScore);
                                get_vector_param_value(hvec_AlgParameters, "AngleStart", out hv_AngleStart);
                                get_vector_param_value(hvec_AlgParameters, "AngleExt", out hv_AngleExt);
                                get_vector_param_value(hvec_AlgParameters, "IsCircleBond", out hv_IsCircleBond);
                                // Same circle/ellipse choice as in the threshold case, but the
                                // chosen size is placed at field 6 of the match layout.
                                if ((int)(hv_IsCircleBond) != 0)
                                {

                                    get_vector_param_value(hvec_AlgParameters, "BondSize", out hv_BondSize);
                                    hv_ShapeSize = hv_BondSize.Clone();
                                }
                                else
                                {
                                    get_vector_param_value(hvec_AlgParameters, "EllipsBondSize", out hv_BondSize);
                                    hv_ShapeSize = hv_BondSize.Clone();
                                }
                                get_vector_param_value(hvec_AlgParameters, "IsBondRegRefine", out hv_IsBondRegRefine);
                                get_vector_param_value(hvec_AlgParameters, "AddBallNum", out hv_AddBallNum);
                                get_vector_param_value(hvec_AlgParameters, "MaxOverlap", out hv_MaxOverlap);
                                get_vector_param_value(hvec_AlgParameters, "MinHistScore", out hv_MinHistScore);

                                // Match layout: 0 kind, 1 image index, 2 BallNum_OnRegion, 3
                                // MinMatchScore, 4 AngleStart, 5 AngleExt, 6 shape size, 7
                                // IsBondRegRefine, 8 AddBallNum, 9 MaxOverlap, 10 MinHistScore.
                                hvec_AlgParameter = new HTupleVector(1).Insert(0, new HTupleVector(hv_ItemKind)).Insert(1, new HTupleVector(hv_ImageIndex)).Insert(2, new HTupleVector(hv_BallNum_OnRegion)).Insert(3, new HTupleVector(hv_MinMatchScore)).Insert(4, new HTupleVector(hv_AngleStart)).Insert(5, new HTupleVector(hv_AngleExt)).Insert(6, new HTupleVector(hv_ShapeSize)).Insert(7, new HTupleVector(hv_IsBondRegRefine)).Insert(8, new HTupleVector(hv_AddBallNum)).Insert(9, new HTupleVector(hv_MaxOverlap)).Insert(10, new HTupleVector(hv_MinHistScore));
                                break;
                        }

                        // Item j is stored at slot j as a copy, so rebuilding hvec_AlgParameter
                        // for the next item cannot change it.
                        temp_ResulVector[(int)hv_j] = hvec_AlgParameter.Clone();
                        // Resets the item vector to a placeholder whose only element is an empty
                        // tuple before the next item is read.
                        hvec_AlgParameter = new HTupleVector(1);
                        hvec_AlgParameter.Insert(0, new HTupleVector(new HTuple()));
                    }
                    // The folder's item list goes to index i, matching the position of its path in
                    // the input tuple.
                    hvec_o_BondParameters[(int)hv_i] = temp_ResulVector.Clone();
                    // A fresh vector is needed: if a later folder had fewer items, reusing the old
                    // one would leave the previous folder's trailing items in its entry.
                    temp_ResulVector = new HTupleVector(2);
                    temp_ResulVector.Insert(0, new HTupleVector(1));
                    temp_ResulVector[0].Insert(0, new HTupleVector(new HTuple()));
                }
                // Reached only after every folder in the input has been read.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read bond parameters successful!";
            }

            return;
        }

        /// <summary>
        /// Output is indexed [bond][group][field]. Group 0 holds the inspect flag. When that flag
        /// is 1, groups 1, 2 and 3 hold the ball-shift, tail and surface lists, each starting with
        /// its own enable flag. hv_i_BondNum sets how many Region entries are read from the file in
        /// order; the count comes from this argument, not from the file.
        /// </summary>
        public static void HTV_read_AroundBall_recipe(HTuple hv_i_AroundBallPath, HTuple hv_i_BondNum,
           out HTupleVector hvec_o_AroundBallParameters, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local control variables 
            HTuple hv_IsString = null, hv_recipeFileName = null, hv_i = null;
            HTuple hv_IsInspect = null;
            HTuple hv_IsBallShiftInspect = null, hv_ShiftInspectMethodIndex = null;
            HTuple hv_ShiftImageIndex = null, hv_IsMeasurePad = null, hv_PadMeasureType = null;
            HTuple hv_PadMeasureRadius = null, hv_PadMeasureLenAndWidth = null, hv_PadMeasureSize = null;
            HTuple hv_PadMeasureGrayThr = null, hv_PadMeasureTrans = null, hv_PadGrayThresh = null;
            HTuple hv_IsMeasureBall = null, hv_BallGrayThresh = null, hv_BallMeasureType = null;
            HTuple hv_CircleBallSize = null, hv_EllipsBondSize = null, hv_BallMeasureSize = null;
            HTuple hv_BallMeasureGrayThr = null, hv_BallMeasureTrans = null;
            HTuple hv_BallShiftRatioThr = null;
            HTuple hv_IsTailInspect = null, hv_TailInspectMethodIndex = null;
            HTuple hv_TailImageIndex = null, hv_TailDilationSize = null, hv_WireWidth = null;
            HTuple hv_WireContrast = null, hv_SelMetric = null, hv_LightOrDark = null;
            HTuple hv_SelMin = null, hv_SelMax = null, hv_MaxWireGap = null;
            HTuple hv_TailGrayThresh = null, hv_TailLenTh = null, hv_IsWireJudgeAgain = null;
            HTuple hv_IsSurfaceInspect = null;
            HTuple hv_SurfaceInspectMethodIndex = null, hv_SurfImageIndex = null;
            HTuple hv_SurfDilationSize = null, hv_AdaptiveMethod = null;
            HTuple hv_BlockSize = null, hv_Contrast = null, hv_CloseSize = null;
            HTuple hv_MinLength = null, hv_MinWidth = null, hv_MinArea = null;
            HTuple hv_SelOperation = null, hv_ThreshGray = null, hv_ThreshGrayInOrOut = null;
            HTuple hv_MorphSize = null;
            // These three result vectors are declared once and rebuilt for each bond in the loop
            // below; each enabled or disabled branch assigns a new vector before use.
            HTupleVector hvec_ResultVector_Ball = new HTupleVector(1);
            HTupleVector hvec_ResultVector_Tail = new HTupleVector(1);
            HTupleVector hvec_ResultVector_Surface = new HTupleVector(1);
            // Holds the assembled groups for the current bond before they are copied into the
            // output.
            HTupleVector hvec_AroundBallParameters = new HTupleVector(2);

            //这个函数用于读取AroundBallRegion的参数
            hvec_o_AroundBallParameters = new HTupleVector(3);
            // Same three-level seed as in the bond reader; it is all that remains when
            // hv_i_BondNum is 0.
            hvec_o_AroundBallParameters.Insert(0, new HTupleVector(2));
            hvec_o_AroundBallParameters[0].Insert(0, new HTupleVector(1));
            hvec_o_AroundBallParameters[0][0].Insert(0, new HTupleVector(new HTuple()));
            //判断路径是否正确
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            HOperatorSet.TupleIsString(hv_i_AroundBallPath, out hv_IsString);
            // The path is checked the same way as in the bond reader, but here it is joined to the
            // file name only once.
            if ((int)((new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple((new HTuple(hv_i_AroundBallPath.TupleLength())).TupleEqual(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_AroundBallPath must be a string and the para |i_AroundBallPath|                 must greater than 0";

                // Even on a bad path, one entry per bond is written with inspect flag 0, so
                // callers indexing by bond see every bond as not inspected. For example, BondNum 3
                // gives entries 0 to 2, each holding only the value 0 in group 0.
                HTuple end_val9 = hv_i_BondNum - 1;
                HTuple step_val9 = 1;
                for (hv_i = 0; hv_i.Continue(end_val9, step_val9); hv_i = hv_i.TupleAdd(step_val9))
                {
                    hvec_o_AroundBallParameters[(int)hv_i] = new HTupleVector(2);
                    hvec_o_AroundBallParameters[(int)hv_i].Insert(0, new HTupleVector(1));
                    hvec_o_AroundBallParameters[(int)hv_i][0].Insert(0, new HTupleVector(new HTuple(0)));
                }
            }
            else
            {
                //读取xml文件
                hv_recipeFileName = hv_i_AroundBallPath + "AroundBallRegionRecipe.xml";
                // Reads the recipe file and keeps the elements enclosed by Region tags; each
                // element describes the surroundings of one bond.
                fread_xml_to_vector(hv_recipeFileName, out HTupleVector hvec_file);
                get_subvector_param(hvec_file, "Region", "/Region", out HTupleVector hvec_AroundBallRegions);

                HTupleVector hvec_AroundBallRegion = new HTupleVector(2);

                HTuple end_val14 = hv_i_BondNum - 1;
                HTuple step_val14 = 1;
                // With hv_i_BondNum 0 the end value is -1 and the loop body never runs, leaving
                // only the seeded placeholder in the output.
                for (hv_i = 0; hv_i.Continue(end_val14, step_val14); hv_i = hv_i.TupleAdd(step_val14))
                {
                    // Region i is paired with bond i purely by position in the file.
                    hvec_AroundBallRegion = hvec_AroundBallRegions[(int)hv_i];
                    //判断是否对当前颗球检测其周围球
                    get_vector_param_value(hvec_AroundBallRegion, "IsInspect", out hv_IsInspect);
                    // A zero IsInspect skips all three checks, and the else branch below stores
                    // only a flag of 0 for this bond.
                    if ((int)(hv_IsInspect) != 0)
                    {
                        //检测球位置偏移/////
                        get_vector_param_value(hvec_AroundBallRegion, "IsBallShiftInspect", out hv_IsBallShiftInspect);
                        if ((int)(hv_IsBallShiftInspect) != 0)
                        {
                            // The ball-shift parameters are taken from the first element of the
                            // BallShiftInspectParameter block.
                            get_subvector_param(hvec_AroundBallRegion, "BallShiftInspectParameter", "/BallShiftInspectParameter", out HTupleVector hvec_Ball);
                            HTupleVector hvec_BallShiftInspectAlgParameters = hvec_Ball[0];

                            // The method index is read from the region level, not from inside the
                            // parameter block, and it is copied into field 1 of the ball list.
                            get_vector_param_value(hvec_AroundBallRegion, "ShiftInspectMethodIndex", out hv_ShiftInspectMethodIndex);

                            switch ((int)hv_ShiftInspectMethodIndex)
                            {
                                case 0:
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "ShiftImageIndex", out hv_ShiftImageIndex);
                                    // Same one-higher shift of the image index as in the bond
                                    // reader.
                                    hv_ShiftImageIndex = hv_ShiftImageIndex + 1;
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "IsMeasurePad", out hv_IsMeasurePad);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadMeasureType", out hv_PadMeasureType);
                                    // A PadMeasureType of "circle" reads PadMeasureRadius, and any
                                    // other type reads PadMeasureLenAndWidth; both end up in field
                                    // 5.
                                    if ((int)(new HTuple(hv_PadMeasureType.TupleEqual("circle"))) != 0)
                                    {

                                        get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadMeasureRadius", out hv_PadMeasureRadius);
                                        hv_PadMeasureSize = hv_PadMeasureRadius.Clone();
                                    }
                                    else
                                    {
                                        get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadMeasureLenAndWidth", out hv_PadMeasureLenAndWidth);
                                        hv_PadMeasureSize = hv_PadMeasureLenAndWidth.Clone();
                                    }
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadMeasureGrayThr", out hv_PadMeasureGrayThr);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadMeasureTrans", out hv_PadMeasureTrans);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "PadGrayThresh", out hv_PadGrayThresh);

                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "IsMeasureBall", out hv_IsMeasureBall);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "BallGrayThresh", out hv_BallGrayThresh);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "BallMeasureType", out hv_BallMeasureType);
                                    // A BallMeasureType of "circle" reads CircleBallSize, and any
                                    // other type reads the EllipsBondSize key; both end up in
                                    // field 12.
                                    if ((int)(new HTuple(hv_BallMeasureType.TupleEqual("circle"))) != 0)
                                    {

                                        get_vector_param_value(hvec_BallShiftInspectAlgParameters, "CircleBallSize", out hv_CircleBallSize);
                                        hv_BallMeasureSize = hv_CircleBallSize.Clone();
                                    }
                                    else
                                    {
                                        get_vector_param_value(hvec_BallShiftInspectAlgParameters, "EllipsBondSize", out hv_EllipsBondSize);
                                        hv_BallMeasureSize = hv_EllipsBondSize.Clone();
                                    }
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "BallMeasureGrayThr", out hv_BallMeasureGrayThr);
                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "BallMeasureTrans", out hv_BallMeasureTrans);

                                    get_vector_param_value(hvec_BallShiftInspectAlgParameters, "BallShiftRatioThr", out hv_BallShiftRatioThr);

                                    // Ball layout: 0 enable flag 1, 1 method index, 2 image index,
                                    // 3 to 8 pad measurement settings, 9 to 14 ball measurement
                                    // settings, 15 BallShiftRatioThr.
                                    hvec_ResultVector_Ball = new HTupleVector(1);
                                    hvec_ResultVector_Ball.Insert(0, new HTupleVector(new HTuple(1)));
                                    hvec_ResultVector_Ball.Insert(1, new HTupleVector(hv_ShiftInspectMethodIndex));
                                    hvec_ResultVector_Ball.Insert(2, new HTupleVector(hv_ShiftImageIndex));  //基础算法所用的图像兑现
                                    hvec_ResultVector_Ball.Insert(3, new HTupleVector(hv_IsMeasurePad));
                                    hvec_ResultVector_Ball.Insert(4, new HTupleVector(hv_PadMeasureType));
                                    hvec_ResultVector_Ball.Insert(5, new HTupleVector(hv_PadMeasureSize));
                                    hvec_ResultVector_Ball.Insert(6, new HTupleVector(hv_PadMeasureGrayThr));
                                    hvec_ResultVector_Ball.Insert(7, new HTupleVector(hv_PadMeasureTrans));
                                    hvec_ResultVector_Ball.Insert(8, new HTupleVector(hv_PadGrayThresh));
                                    hvec_ResultVector_Ball.Insert(9, new HTupleVector(hv_IsMeasureBall));
                                    hvec_ResultVector_Ball.Insert(10, new HTupleVector(hv_BallGrayThresh));
                                    hvec_ResultVector_Ball.Insert(11, new HTupleVector(hv_BallMeasureType));
                                    hvec_ResultVector_Ball.Insert(12, new HTupleVector(hv_BallMeasureSize));
                                    hvec_ResultVector_Ball.Insert(13, new HTupleVector(hv_BallMeasureGrayThr));
                                    hvec_ResultVector_Ball.Insert(14, new HTupleVector(hv_BallMeasureTrans));

                                    hvec_ResultVector_Ball.Insert(15, new HTupleVector(hv_BallShiftRatioThr));

                                    break;

                            }
                        }
                        else
                        {
                            // When ball-shift inspection is off, the group is a single field
                            // holding 0.
                            hvec_ResultVector_Ball = new HTupleVector(1);
                            hvec_ResultVector_Ball.Insert(0, new HTupleVector(new HTuple(0)));

                        }

                        ///检测球拖尾/////////////////////
                        get_vector_param_value(hvec_AroundBallRegion, "IsTailInspect", out hv_IsTailInspect);
                        if ((int)(hv_IsTailInspect) != 0)
                        {
                            // Tail parameters come from the first element of TailInspectParameter,
                            // while the method index again comes from the region level.
                            get_subvector_param(hvec_AroundBallRegion, "TailInspectParameter", "/TailInspectParameter", out HTupleVector hvec_Tail);
                            HTupleVector hvec_TailInspectAlgParameters = hvec_Tail[0];
                            get_vector_param_value(hvec_AroundBallRegion, "TailInspectMethodIndex", out hv_TailInspectMethodIndex);
                            switch ((int)hv_TailInspectMethodIndex)
                            {
                                case 0:

                                    get_vector_param_value(hvec_TailInspectAlgParameters, "TailImageIndex", out hv_TailImageIndex);
                                    // Same one-higher image index shift.
                                    hv_TailImageIndex = hv_TailImageIndex + 1;
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "TailDilationSize", out hv_TailDilationSize);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "WireWidth", out hv_WireWidth);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "WireContrast", out hv_WireContrast);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "SelMetric", out hv_SelMetric);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "LightOrDark", out hv_LightOrDark);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "SelMin", out hv_SelMin);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "SelMax", out hv_SelMax);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "MaxWireGap", out hv_MaxWireGap);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "TailGrayThresh", out hv_TailGrayThresh);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "TailLenTh", out hv_TailLenTh);
                                    get_vector_param_value(hvec_TailInspectAlgParameters, "IsWireJudgeAgain", out hv_IsWireJudgeAgain);

                                    // A stored IsWireJudgeAgain of 9999 is passed on as 0, so
                                    // field 13 never carries 9999.
                                    if ((int)(new HTuple(hv_IsWireJudgeAgain.TupleEqual(9999))) != 0)
                                    {
                                        hv_IsWireJudgeAgain = 0;
                                    }

                                    // Tail layout: 0 enable flag 1, 1 method index, 2 image index,
                                    // 3 TailDilationSize, 4 WireWidth, 5 WireContrast, 6
                                    // SelMetric, 7 LightOrDark, 8 SelMin, 9 SelMax, 10 MaxWireGap,
                                    // 11 TailGrayThresh, 12 TailLenTh, 13 IsWireJudgeAgain.
                                    hvec_ResultVector_Tail = new HTupleVector(1);
                                    hvec_ResultVector_Tail.Insert(0, new HTupleVector(new HTuple(1)));
                                    hvec_ResultVector_Tail.Insert(1, new HTupleVector(hv_TailInspectMethodIndex));
                                    hvec_ResultVector_Tail.Insert(2, new HTupleVector(hv_TailImageIndex));
                                    hvec_ResultVector_Tail.Insert(3, new HTupleVector(hv_TailDilationSize));
                                    hvec_ResultVector_Tail.Insert(4, new HTupleVector(hv_WireWidth));
                                    hvec_ResultVector_Tail.Insert(5, new HTupleVector(hv_WireContrast));
                                    hvec_ResultVector_Tail.Insert(6, new HTupleVector(hv_SelMetric));
                                    hvec_ResultVector_Tail.Insert(7, new HTupleVector(hv_LightOrDark));
                                    hvec_ResultVector_Tail.Insert(8, new HTupleVector(hv_SelMin));
                                    hvec_ResultVector_Tail.Insert(9, new HTupleVector(hv_SelMax));
                                    hvec_ResultVector_Tail.Insert(10, new HTupleVector(hv_MaxWireGap));
                                    hvec_ResultVector_Tail.Insert(11, new HTupleVector(hv_TailGrayThresh));
                                    hvec_ResultVector_Tail.Insert(12, new HTupleVector(hv_TailLenTh));
                                    hvec_ResultVector_Tail.Insert(13, new HTupleVector(hv_IsWireJudgeAgain));
                                    break;

                            }
                        }
                        else
                        {
                            // When tail inspection is off, the group is a single field holding 0.
                            hvec_ResultVector_Tail = new HTupleVector(1);
                            hvec_ResultVector_Tail.Insert(0, new HTupleVector(new HTuple(0)));
                        }


                        /////检测球表面/////////////
                        get_vector_param_value(hvec_AroundBallRegion, "IsSurfaceInspect", out hv_IsSurfaceInspect);
                        if ((int)(hv_IsSurfaceInspect) != 0)
                        {
                            get_subvector_param(hvec_AroundBallRegion, "SurfaceInspectParameter", "/SurfaceInspectParameter", out HTupleVector hvec_Surface);
                            HTupleVector hvec_SurfaceInspectAlgParameters = hvec_Surface[0];

                            // Surface methods 0 and 1 share fields 0 to 3 but differ from field 4
                            // onward, so readers must branch on field 1.
                            get_vector_param_value(hvec_AroundBallRegion, "SurfaceInspectMethodIndex", out hv_SurfaceInspectMethodIndex);

                            switch ((int)hv_SurfaceInspectMethodIndex)
                            {
                                case 0:
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SurfImageIndex", out hv_SurfImageIndex);
                                    // Same one-higher image index shift.
                                    hv_SurfImageIndex = hv_SurfImageIndex + 1;
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SurfDilationSize", out hv_SurfDilationSize);

                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "AdaptiveMethod", out hv_AdaptiveMethod);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "BlockSize", out hv_BlockSize);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "Contrast", out hv_Contrast);
                                    // This reuses the hv_LightOrDark variable also filled by the
                                    // tail block; the tail list was already built by then, so
                                    // overwriting the variable does not change it.
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "LightOrDark", out hv_LightOrDark);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "CloseSize", out hv_CloseSize);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinLength", out hv_MinLength);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinWidth", out hv_MinWidth);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinArea", out hv_MinArea);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SelOperation", out hv_SelOperation);

                                    // Surface method 0 layout: 0 enable flag 1, 1 method index, 2
                                    // image index, 3 SurfDilationSize, 4 AdaptiveMethod, 5
                                    // BlockSize, 6 Contrast, 7 LightOrDark, 8 CloseSize, 9
                                    // MinLength, 10 MinWidth, 11 MinArea, 12 SelOperation.
                                    hvec_ResultVector_Surface = new HTupleVector(1);
                                    hvec_ResultVector_Surface.Insert(0, new HTupleVector(new HTuple(1)));
                                    hvec_ResultVector_Surface.Insert(1, new HTupleVector(hv_SurfaceInspectMethodIndex));
                                    hvec_ResultVector_Surface.Insert(2, new HTupleVector(hv_SurfImageIndex));
                                    hvec_ResultVector_Surface.Insert(3, new HTupleVector(hv_SurfDilationSize));

                                    hvec_ResultVector_Surface.Insert(4, new HTupleVector(hv_AdaptiveMethod));
                                    hvec_ResultVector_Surface.Insert(5, new HTupleVector(hv_BlockSize));
                                    hvec_ResultVector_Surface.Insert(6, new HTupleVector(hv_Contrast));
                                    hvec_ResultVector_Surface.Insert(7, new HTupleVector(hv_LightOrDark));
                                    hvec_ResultVector_Surface.Insert(8, new HTupleVector(hv_CloseSize));
                                    hvec_ResultVector_Surface.Insert(9, new HTupleVector(hv_MinLength));
                                    hvec_ResultVector_Surface.Insert(10, new HTupleVector(hv_MinWidth));
                                    hvec_ResultVector_Surface.Insert(11, new HTupleVector(hv_MinArea));
                                    hvec_ResultVector_Surface.Insert(12, new HTupleVector(hv_SelOperation));
                                    break;

                                case 1:
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SurfImageIndex", out hv_SurfImageIndex);
                                    hv_SurfImageIndex = hv_SurfImageIndex + 1;
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SurfDilationSize", out hv_SurfDilationSize);

                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "ThreshGray", out hv_ThreshGray);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "ThreshGrayInOrOut", out hv_ThreshGrayInOrOut);

                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MorphSize", out hv_MorphSize);

                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "CloseSize", out hv_CloseSize);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinLength", out hv_MinLength);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinWidth", out hv_MinWidth);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "MinArea", out hv_MinArea);
                                    get_vector_param_value(hvec_SurfaceInspectAlgParameters, "SelOperation", out hv_SelOperation);

                                    // Surface method 1 layout: 0 enable flag 1, 1 method index, 2
                                    // image index, 3 SurfDilationSize, 4 ThreshGray, 5
                                    // ThreshGrayInOrOut, 6 MorphSize, 7 CloseSize, 8 MinLength, 9
                                    // MinWidth, 10 MinArea, 11 SelOperation. CloseSize sits at 7
                                    // here but at 8 in method 0.
                                    hvec_ResultVector_Surface = new HTupleVector(1);
                                    hvec_ResultVector_Surface.Insert(0, new HTupleVector(new HTuple(1)));
                                    hvec_ResultVector_Surface.Insert(1, new HTupleVector(hv_SurfaceInspectMethodIndex));
                                    hvec_ResultVector_Surface.Insert(2, new HTupleVector(hv_SurfImageIndex));
                                    hvec_ResultVector_Surface.Insert(3, new HTupleVector(hv_SurfDilationSize));

                                    hvec_ResultVector_Surface.Insert(4, new HTupleVector(hv_ThreshGray));
                                    hvec_ResultVector_Surface.Insert(5, new HTupleVector(hv_ThreshGrayInOrOut));
                                    hvec_ResultVector_Surface.Insert(6, new HTupleVector(hv_MorphSize));
                                    hvec_ResultVector_Surface.Insert(7, new HTupleVector(hv_CloseSize));
                                    hvec_ResultVector_Surface.Insert(8, new HTupleVector(hv_MinLength));
                                    hvec_ResultVector_Surface.Insert(9, new HTupleVector(hv_MinWidth));
                                    hvec_ResultVector_Surface.Insert(10, new HTupleVector(hv_MinArea));
                                    hvec_ResultVector_Surface.Insert(11, new HTupleVector(hv_SelOperation));
                                    break;

                            }
                        }
                        else
                        {
                            // When surface inspection is off, the group is a single field holding
                            // 0.
                            hvec_ResultVector_Surface = new HTupleVector(1);
                            hvec_ResultVector_Surface.Insert(0, new HTupleVector(new HTuple(0)));
                        }

                        // Groups are inserted in a fixed order, so group 0 is the flag, 1 ball
                        // shift, 2 tail and 3 surface for every inspected bond.
                        HTupleVector hvec_InspectFlag = new HTupleVector(1);
                        hvec_InspectFlag.Insert(0, new HTupleVector(new HTuple(1)));
                        HTupleVector hvec_AroundBallParameters_1 = new HTupleVector(2);
                        hvec_AroundBallParameters_1.Insert(0, hvec_InspectFlag);
                        hvec_AroundBallParameters_1.Insert(1, hvec_ResultVector_Ball);
                        hvec_AroundBallParameters_1.Insert(2, hvec_ResultVector_Tail);
                        hvec_AroundBallParameters_1.Insert(3, hvec_ResultVector_Surface);
                        // A copy is kept so the per-bond vectors built in the next iteration
                        // cannot change this bond's entry.
                        hvec_AroundBallParameters = hvec_AroundBallParameters_1.Clone();
                    }
                    else
                    {
                        // An uninspected bond gets only group 0, with flag 0 and no ball, tail or
                        // surface groups.
                        HTupleVector hvec_InspectFlag = new HTupleVector(1);
                        hvec_InspectFlag.Insert(0, new HTupleVector(new HTuple(0)));

                        HTupleVector hvec_AroundBallParameters_2 = new HTupleVector(2);
                        hvec_AroundBallParameters_2.Insert(0, hvec_InspectFlag);
                        hvec_AroundBallParameters = hvec_AroundBallParameters_2.Clone();
                    }

                    // The bond's groups are stored at index i, matching the order of the Region
                    // entries and of the bonds.
                    hvec_o_AroundBallParameters[(int)hv_i] = hvec_AroundBallParameters.Clone();
                }
                // Set only after all hv_i_BondNum regions have been read.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read aroundBondRegion parameters successful!";


            }

            return;
        }
    }

}
