/*
 * Builds a HALCON metrology model from parallel per-tool tuples. Each entry of hv_i_MetrologyType
 * picks the shape added for that tool: 1 line, 2 rectangle, 3 circle, 4 ellipse. Contrast, expand,
 * width, transition, select and distance-threshold values are read at the same tool index, while
 * shape geometry is taken in order from one packed parameter tuple. Problems are reported through
 * hv_o_ErrCode and hv_o_ErrStr rather than exceptions: 0 on success, -1 with a message otherwise.
 * Once all tools are added, the model's reference system is reset to zero.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Every per-tool tuple needs an entry at each index of hv_i_MetrologyType, because each is
        /// read with TupleSelect(hv_i). hv_i_MetrologyPara holds the geometry of all tools back to
        /// back.
        /// </summary>
        public static void HTV_Create_Metrology_Model(HTuple hv_i_MetrologyType, HTuple hv_i_MeasureContrast,
                    HTuple hv_i_MeasureExpand, HTuple hv_i_MetrologyWideth, HTuple hv_i_MetrologyTransition,
                    HTuple hv_i_MetrologyPara, HTuple hv_i_MetrologyDistTh, HTuple hv_i_MetrologySelect,
                    out HTuple hv_o_MetrologyHandle, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local control variables 
            HTuple hv_Number = null, hv_NumAbove4 = null, hv_NumBelow1 = null;
            HTuple hv_ParaOffset = null, hv_IndexAttribute = new HTuple();
            HTuple hv_ParaLength = null, hv_i = null;

            // Initialize output variables 
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "Initializing!";
            hv_o_MetrologyHandle = -1;
            // An empty type tuple gives a count of 0 and ends here with -1, before any model is
            // created.
            hv_Number = new HTuple(hv_i_MetrologyType.TupleLength());
            if ((int)(new HTuple(hv_Number.TupleLess(1))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "no measure tools input!";
            }
            else
            {
                //错误检测
                HOperatorSet.TupleGreaterElem(hv_i_MetrologyType, 4, out hv_NumAbove4);
                HOperatorSet.TupleLessElem(hv_i_MetrologyType, 1, out hv_NumBelow1);
                hv_NumAbove4 = hv_NumAbove4.TupleSum();
                hv_NumAbove4 = hv_NumAbove4.TupleAbs();
                hv_NumBelow1 = hv_NumBelow1.TupleSum();
                hv_NumBelow1 = hv_NumBelow1.TupleAbs();
                if ((int)((new HTuple(hv_NumAbove4.TupleGreater(0))).TupleOr(new HTuple(hv_NumBelow1.TupleGreater(
                    0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "measure tools unsupport!";
                }
                else
                {
                    // The model is created only after every type code passed the range check. A
                    // later "paras not enough" return still hands back this live handle, together
                    // with error code -1.
                    HOperatorSet.CreateMetrologyModel(out hv_o_MetrologyHandle);
                    // The loop bound is inclusive, so the count is lowered by one: for 3 tools,
                    // hv_i runs 0, 1, 2.
                    hv_Number = hv_Number - 1;
                    hv_ParaOffset = 0;
                    hv_ParaLength = new HTuple(hv_i_MetrologyPara.TupleLength()
                        );
                    HTuple end_val27 = hv_Number;
                    HTuple step_val27 = 1;
                    // HTuple.Continue with step 1 keeps looping while hv_i is at most end_val27.
                    for (hv_i = 0; hv_i.Continue(end_val27, step_val27); hv_i = hv_i.TupleAdd(step_val27))
                    {
                        // The range check above leaves only codes 1 to 4, so each tool reaches one
                        // of these cases.
                        switch ((int)(hv_i_MetrologyType.TupleSelect(hv_i)))
                        {
                            case 1:
                                // Parameters are packed back to back in one tuple and consumed in
                                // type order, so hv_ParaOffset is the running offset. Example: types
                                // [1,3] need 4+3=7 values, the line taking 0..3 and the circle
                                // 4..6.
                                if ((int)(new HTuple((hv_ParaOffset + 4).TupleGreater(hv_ParaLength))) != 0)
                                {
                                    // The bound check fails when fewer than 4 values remain. For
                                    // example, with 6 parameters and offset 4, 8 > 6 triggers it.
                                    // Tools added before this point stay in the returned model.
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = "paras not enough!";
                                    return;
                                }
                                //建立直线的测量工具
                                HOperatorSet.AddMetrologyObjectLineMeasure(hv_o_MetrologyHandle,
                                    hv_i_MetrologyPara.TupleSelect(hv_ParaOffset), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 1), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 2), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 3), hv_i_MeasureExpand.TupleSelect(hv_i), hv_i_MetrologyWideth.TupleSelect(
                                    hv_i), 1, hv_i_MeasureContrast.TupleSelect(hv_i), new HTuple("measure_transition").TupleConcat(
                                    "measure_distance").TupleConcat("min_score"), hv_i_MetrologyTransition.TupleSelect(
                                    hv_i).TupleConcat(hv_i_MetrologyWideth.TupleSelect(hv_i)).TupleConcat(
                                    0.5), out hv_IndexAttribute);
                                // The add call above uses expand as the measure half-length, width
                                // as the half-width, sigma 1 and contrast as the threshold. It
                                // also sets measure_distance to the width and min_score to 0.5,
                                // and returns the new object's index, which these two settings
                                // target.
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "measure_select", hv_i_MetrologySelect.TupleSelect(hv_i));
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "distance_threshold", hv_i_MetrologyDistTh.TupleSelect(hv_i));
                                // Advancing by exactly the values consumed keeps the next tool
                                // aligned with its own slice of the packed tuple.
                                hv_ParaOffset = hv_ParaOffset + 4;
                                break;
                            case 2:
                                // A rectangle takes 5 packed values (row, column, phi, length1,
                                // length2), so 5 must remain from the current offset.
                                if ((int)(new HTuple((hv_ParaOffset + 5).TupleGreater(hv_ParaLength))) != 0)
                                {
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = "paras not enough!";
                                    return;
                                }
                                //建立矩形的测量工具
                                HOperatorSet.AddMetrologyObjectRectangle2Measure(hv_o_MetrologyHandle,
                                    hv_i_MetrologyPara.TupleSelect(hv_ParaOffset), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 1), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 2), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 3), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 4), hv_i_MeasureExpand.TupleSelect(
                                    hv_i), hv_i_MetrologyWideth.TupleSelect(hv_i), 1, hv_i_MeasureContrast.TupleSelect(
                                    hv_i), new HTuple("measure_transition").TupleConcat("measure_distance").TupleConcat(
                                    "min_score"), (hv_i_MetrologyTransition.TupleSelect(hv_i)).TupleConcat(
                                    hv_i_MetrologyWideth.TupleSelect(hv_i)).TupleConcat(0.5), out hv_IndexAttribute);
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "measure_select", hv_i_MetrologySelect.TupleSelect(hv_i));
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "distance_threshold", hv_i_MetrologyDistTh.TupleSelect(hv_i));
                                // The offset moves by the 5 values the rectangle just used.
                                hv_ParaOffset = hv_ParaOffset + 5;
                                break;
                            case 3:
                                // A circle takes only 3 packed values: centre row, centre column
                                // and radius.
                                if ((int)(new HTuple((hv_ParaOffset + 3).TupleGreater(hv_ParaLength))) != 0)
                                {
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = "paras not enough!";
                                    return;
                                }
                                //建立圆的测量工具
                                HOperatorSet.AddMetrologyObjectCircleMeasure(hv_o_MetrologyHandle,
                                    hv_i_MetrologyPara.TupleSelect(hv_ParaOffset), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 1), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 2), hv_i_MeasureExpand.TupleSelect(
                                    hv_i), hv_i_MetrologyWideth.TupleSelect(hv_i), 1, hv_i_MeasureContrast.TupleSelect(
                                    hv_i), new HTuple("measure_transition").TupleConcat("measure_distance").TupleConcat(
                                    "min_score"), ((hv_i_MetrologyTransition.TupleSelect(hv_i)).TupleConcat(
                                    hv_i_MetrologyWideth.TupleSelect(hv_i))).TupleConcat(0.5), out hv_IndexAttribute);
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "measure_select", hv_i_MetrologySelect.TupleSelect(hv_i));
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "distance_threshold", hv_i_MetrologyDistTh.TupleSelect(hv_i));
                                hv_ParaOffset = hv_ParaOffset + 3;
                                break;
                            case 4:
                                // An ellipse takes 5 packed values: row, column, phi and its two
                                // radii.
                                if ((int)(new HTuple((hv_ParaOffset + 5).TupleGreater(hv_ParaLength))) != 0)
                                {
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = "paras not enough!";
                                    return;
                                }
                                //建立椭圆的测量工具
                                HOperatorSet.AddMetrologyObjectEllipseMeasure(hv_o_MetrologyHandle,
                                    hv_i_MetrologyPara.TupleSelect(hv_ParaOffset), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 1), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 2), hv_i_MetrologyPara.TupleSelect(
                                    hv_ParaOffset + 3), hv_i_MetrologyPara.TupleSelect(hv_ParaOffset + 4), hv_i_MeasureExpand.TupleSelect(
                                    hv_i), hv_i_MetrologyWideth.TupleSelect(hv_i), 1, hv_i_MeasureContrast.TupleSelect(
                                    hv_i), new HTuple("measure_transition").TupleConcat("measure_distance").TupleConcat(
                                    "min_score"), ((hv_i_MetrologyTransition.TupleSelect(hv_i)).TupleConcat(
                                    1.5 * hv_i_MetrologyWideth.TupleSelect(hv_i))).TupleConcat(0.5), out hv_IndexAttribute);
                                // Unlike the other shapes, the ellipse call above spaces measure
                                // regions at 1.5 times the width. With width 10, measure_distance
                                // becomes 15.
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "measure_select", hv_i_MetrologySelect.TupleSelect(hv_i));
                                HOperatorSet.SetMetrologyObjectParam(hv_o_MetrologyHandle, hv_IndexAttribute,
                                    "distance_threshold", hv_i_MetrologyDistTh.TupleSelect(hv_i));
                                // The ellipse consumes 5 values, matching its bound check.
                                hv_ParaOffset = hv_ParaOffset + 5;
                                break;
                        }
                    }
                    // Setting the reference system to row 0, column 0, angle 0 happens after every
                    // object is added, so all of them share this frame.
                    HOperatorSet.SetMetrologyModelParam(hv_o_MetrologyHandle, "reference_system",
                        new HTuple(0).TupleConcat(0).TupleConcat(0));
                    // Success is reported once every tool has been added. Packed parameter values
                    // left over after the last tool are not checked and are simply ignored.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "Create Metrology Handle successful!";
                }
            }
        }
    }
}
