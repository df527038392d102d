/*
 * Locates one bond, a circle or ellipse metrology object, in an image. It returns the bond's
 * center and region, or an empty region when the bond is judged not inspectable. The method checks
 * the model-to-image matrix and the metrology handle, then runs the first measurement through
 * HTV_Apply_Measurement, whose flag and result tuple drive everything after it. For circle and
 * ellipse objects, an optional pre-judgement checks how much of the expected bond area falls
 * inside a gray range. For circles, a partly covered area can trigger a second measurement from a
 * temporary metrology model centered on the uncovered part. Every local iconic object is disposed
 * before each return, and outputs are copies, so callers own only what they receive.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// i_MeasureType is indexed by i_MeasureIndex, so it needs one entry per metrology object,
        /// and i_ThreshGray must hold a minimum and a maximum gray value. i_ImgIdx selects from
        /// i_Imgs with SelectObj's 1-based index. o_ErrCode is 1 for a rejected matrix, -1 for an
        /// empty handle or a failed first measurement, and 0 otherwise; o_BondRow and o_BondCol are
        /// filled only for an accepted bond.
        /// </summary>
        public static void PRITAVEL_Gen_Bond_measure(HObject ho_i_Imgs, HObject ho_i_InspectReg, out HObject ho_o_BondContour,
        HTuple hv_i_HomMatMod2Img, HTuple hv_i_MeasureIndex, HTuple hv_i_ImgIdx, HTuple hv_i_MeasureType,
        HTuple hv_i_MetrologyHandle, HTuple hv_i_isPreJudge, HTuple hv_i_ThreshGray, HTuple hv_i_SegRegAreaFactor,
        out HTuple hv_o_BondRow, out HTuple hv_o_BondCol, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Every iconic local is created empty below, so the uniform Dispose calls on each exit
            // path are valid whichever branch ran.
            HObject ho_MetRegion = null, ho_Img_Region = null, ho_MetContour = null, ho_Region2 = null;
            HObject ho_Region = null, ho_Region3 = null, ho_Tmp_Region = null, ho_Inner_Region = null;
            HObject ho_Inner_Region_3 = null, ho_Dilated_Region = null, ho_Ellipse_Region = null;
            // Local control variables 

            HTuple hv_Indices = null, hv_Is_Inspect_Bond = new HTuple();
            HTuple hv_MatSum = new HTuple(), hv_NumModel = new HTuple();
            HTuple hv_MeasureData = new HTuple(), hv_Metrologytmp = new HTuple();
            HTuple hv_ErrCode = new HTuple(), hv_ErrStr = new HTuple();
            HTuple hv_MeasureType = new HTuple(), hv_RowCenter = new HTuple();
            HTuple hv_ColCenter = new HTuple(), hv_Radius = new HTuple();
            HTuple hv_Px_i = new HTuple(), hv_Py_i = new HTuple();

            HTuple hv_Row = new HTuple(), hv_Col = new HTuple();
            HTuple hv_Radius_i = new HTuple(), hv_BondRow = new HTuple();
            HTuple hv_BondCol = new HTuple(), hv_Area1 = new HTuple();
            HTuple hv_Area2 = new HTuple(), hv_AreaFactor = new HTuple();
            HTuple hv_MeasureLength1 = new HTuple(), hv_MeasureLength2 = new HTuple();
            HTuple hv_MeasureTransition = new HTuple(), hv_MeasureThreshold = new HTuple();
            HTuple hv_Radius1 = new HTuple(), hv_MeasureSelel = new HTuple();
            HTuple hv_DistanceThreshold = new HTuple(), hv_MetrologyHandle = new HTuple();
            HTuple hv_Icir = new HTuple(), hv_Ror = new HTuple();
            HTuple hv_Phi_i = new HTuple();
            HTuple hv_Length1_i = new HTuple(), hv_Length2_i = new HTuple();
            HTuple hv_BondPhi = new HTuple(), hv_BondRadius1 = new HTuple();
            HTuple hv_BondRadius2 = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_MetRegion);
            HOperatorSet.GenEmptyObj(out ho_Img_Region);
            HOperatorSet.GenEmptyObj(out ho_MetContour);
            HOperatorSet.GenEmptyObj(out ho_Region2);
            HOperatorSet.GenEmptyObj(out ho_Region);
            HOperatorSet.GenEmptyObj(out ho_Region3);
            HOperatorSet.GenEmptyObj(out ho_Tmp_Region);
            HOperatorSet.GenEmptyObj(out ho_Inner_Region);
            HOperatorSet.GenEmptyObj(out ho_Inner_Region_3);
            HOperatorSet.GenEmptyObj(out ho_Dilated_Region);
            HOperatorSet.GenEmptyObj(out ho_Ellipse_Region);
            // The output is created here too, so even the early returns hand back a valid empty
            // object.
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            try
            {
                //默认不检测bond
                ho_MetContour.Dispose();
                HOperatorSet.GenEmptyObj(out ho_MetContour);
                // Defaults returned when nothing later overwrites them: an empty row and column,
                // and an empty contour copied from the freshly emptied MetContour.
                hv_o_BondRow = new HTuple();
                hv_o_BondCol = new HTuple();
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ho_MetContour.CopyObj(1, -1);
                // -2 is only a placeholder; each normal return below overwrites it with 1, -1 or
                // 0.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";

                // A model-to-image matrix whose elements sum to exactly -12 is rejected with error
                // code 1 before any measurement; any other sum passes.
                HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_MatSum);
                if ((int)(hv_MatSum.TupleEqual(-12)) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "mapping matrix is invalid!";
                    ho_MetRegion.Dispose();
                    ho_Img_Region.Dispose();
                    ho_MetContour.Dispose();
                    ho_Region2.Dispose();
                    ho_Region.Dispose();
                    ho_Region3.Dispose();
                    ho_Tmp_Region.Dispose();
                    ho_Inner_Region.Dispose();
                    ho_Inner_Region_3.Dispose();
                    ho_Dilated_Region.Dispose();
                    ho_Ellipse_Region.Dispose();

                    return;
                }

                HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_MatSum);
                if ((int)(hv_MatSum.TupleEqual(-12)) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "mapping matrix is invalid!";
                    ho_MetRegion.Dispose();
                    ho_Img_Region.Dispose();
                    ho_MetContour.Dispose();
                    ho_Region2.Dispose();
                    ho_Region.Dispose();
                    ho_Region3.Dispose();
                    ho_Tmp_Region.Dispose();
                    ho_Inner_Region.Dispose();
                    ho_Inner_Region_3.Dispose();
                    ho_Dilated_Region.Dispose();
                    ho_Ellipse_Region.Dispose();
                    return;
                }

                // A handle with no metrology objects cannot be measured, so the method stops with
                // -1 instead of failing inside the metrology calls.
                HOperatorSet.GetMetrologyObjectIndices(hv_i_MetrologyHandle, out hv_Indices);
                hv_NumModel = new HTuple(hv_Indices.TupleLength());
                if ((int)(hv_NumModel.TupleEqual(0)) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond region is empty";
                    ho_MetRegion.Dispose();
                    ho_Img_Region.Dispose();
                    ho_MetContour.Dispose();
                    ho_Region2.Dispose();
                    ho_Region.Dispose();
                    ho_Region3.Dispose();
                    ho_Tmp_Region.Dispose();
                    ho_Inner_Region.Dispose();
                    ho_Inner_Region_3.Dispose();
                    ho_Dilated_Region.Dispose();
                    ho_Ellipse_Region.Dispose();
                    return;
                }
                // object_params holds the model-space geometry of the selected object. Cases 3 and
                // 4 read its first two entries as the center point transformed below, then the
                // radius for a circle, or the angle and two axis lengths for an ellipse.
                HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle, hv_i_MeasureIndex, "object_params",
                    out hv_MeasureData);

                ho_Img_Region.Dispose();
                // Only the selected image goes to the first measurement; the pre-judgement steps
                // further down reduce ho_i_Imgs itself, as the inline notes say.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_Img_Region, hv_i_ImgIdx);
                ho_MetContour.Dispose();
                // The call supplies what the rest depends on: MetContour, the measured bond shape;
                // Is_Inspect_Bond, which the final block treats as accepted when 0; and
                // Metrologytmp, the fitted parameters read by index in the cases below.
                HTV_Apply_Measurement(ho_Img_Region, ho_i_InspectReg, out ho_MetContour, hv_i_MetrologyHandle,
                    hv_i_HomMatMod2Img, hv_i_MeasureIndex, hv_i_MeasureType, out hv_Is_Inspect_Bond, out hv_Metrologytmp,
                    out hv_ErrCode, out hv_ErrStr);
                // Any negative code from the measurement is reported as -1 with that call's own
                // message; zero or positive codes continue.
                if ((int)(hv_ErrCode.TupleLess(0)) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_ErrStr.Clone();
                    ho_MetRegion.Dispose();
                    ho_Img_Region.Dispose();
                    ho_MetContour.Dispose();
                    ho_Region2.Dispose();
                    ho_Region.Dispose();
                    ho_Region3.Dispose();
                    ho_Tmp_Region.Dispose();
                    ho_Inner_Region.Dispose();
                    ho_Inner_Region_3.Dispose();
                    ho_Dilated_Region.Dispose();
                    ho_Ellipse_Region.Dispose();
                    return;
                }

                ho_Region2.Dispose();
                // Region2 stays empty throughout. It is the reference that detects an empty
                // difference region, and it is the contour returned for a rejected bond.
                HOperatorSet.GenEmptyRegion(out ho_Region2);
                //对Bond进行分类
                hv_MeasureType = hv_i_MeasureType.TupleSelect(hv_i_MeasureIndex);

                // Types 1 and 2, and any value not listed, do nothing here. BondRow and BondCol
                // then keep their empty initial values, so an accepted bond yields empty
                // coordinates with MetContour as its contour.
                switch (hv_MeasureType.I)
                {
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        // The model radius sets the expected circle below, and half of it is the
                        // dilation margin in the second check.
                        hv_Px_i = hv_MeasureData[0];
                        hv_Py_i = hv_MeasureData[1];
                        hv_Radius_i = hv_MeasureData[2];
                        // Only the center is moved from model to image coordinates; the radius is
                        // used untransformed.
                        HOperatorSet.AffineTransPoint2d(hv_i_HomMatMod2Img, hv_Px_i, hv_Py_i,
                            out hv_RowCenter, out hv_ColCenter);
                        //按measure数据分类
                        hv_BondRow = hv_Metrologytmp[0];
                        // The first measurement's fit is taken as the bond position; the
                        // re-measurement below may replace it.
                        hv_BondCol = hv_Metrologytmp[1];
                        hv_Radius = hv_Metrologytmp[2];


                        //检查找到thresh
                        if ((int)hv_i_isPreJudge != 0)
                        {
                            // The pre-judgement runs only for a bond the first measurement
                            // accepted, and it can only reject that bond or re-measure it.
                            if ((int)(hv_Is_Inspect_Bond.TupleEqual(0)) != 0)
                            {
                                // Pixels whose gray values lie between these two bounds count as
                                // covering the expected bond area.
                                HTuple mingrayvalue = hv_i_ThreshGray[0];
                                HTuple maxgrayvalue = hv_i_ThreshGray[1];

                                ho_Region.Dispose();
                                // Expected bond area: a filled circle with the model radius at the
                                // transformed center.
                                HOperatorSet.GenCircle(out ho_Region, hv_RowCenter, hv_ColCenter, hv_Radius_i);

                                ho_Region3.Dispose();
                                // Reduces the full image set to the expected circle, not just the
                                // selected image.
                                HOperatorSet.ReduceDomain(ho_i_Imgs, ho_Region, out ho_Region3);//用原始image


                                ho_Inner_Region.Dispose();
                                HOperatorSet.Threshold(ho_Region3, out ho_Inner_Region, mingrayvalue, maxgrayvalue);

                                HOperatorSet.AreaCenter(ho_Region, out hv_Area1, out hv_Row, out hv_Col);
                                HOperatorSet.AreaCenter(ho_Inner_Region, out hv_Area2, out hv_Row, out hv_Col);

                                // Fraction of the expected circle whose gray values are in range.
                                // For example, a circle of radius 20 has about 1257 pixels; if 880
                                // pass the threshold, the factor is about 0.70. The 1.0 keeps the
                                // division from being an integer division of the two areas.
                                hv_AreaFactor = hv_Area2 * 1.0 / hv_Area1;

                                // Three outcomes, shown for i_SegRegAreaFactor 0.6. A factor of
                                // 0.70 rejects the bond. A factor of 0.40, between 0.3 and 0.6,
                                // leads to the second check. A factor of 0.20 keeps the first
                                // measurement untouched.
                                if ((int)(hv_AreaFactor.TupleGreater(hv_i_SegRegAreaFactor)) != 0)
                                {
                                    hv_Is_Inspect_Bond = 1;
                                }
                                else if ((int)(hv_AreaFactor.TupleGreater(hv_i_SegRegAreaFactor / 2)) != 0)
                                {
                                    // Second check: the same gray range is applied inside the bond
                                    // region from the first measurement. Area1 is reused below for
                                    // this new area.
                                    ho_Region3.Dispose();
                                    HOperatorSet.ReduceDomain(ho_i_Imgs,
                                        ho_MetContour, out ho_Region3);//用原始image
                                    ho_Tmp_Region.Dispose();
                                    HOperatorSet.Threshold(ho_Region3, out ho_Tmp_Region, mingrayvalue,
                                        maxgrayvalue);
                                    HOperatorSet.AreaCenter(ho_Tmp_Region, out hv_Area1, out hv_Row, out hv_Col);
                                    // Re-measurement happens only if the in-range area inside the
                                    // measured bond exceeds half the in-range area inside the
                                    // expected circle, e.g. more than 440 pixels when Area2 is
                                    // 880. Otherwise the first result stands.
                                    if ((int)(hv_Area1.TupleGreater(hv_Area2 / 2)) != 0)
                                    {
                                        ho_Dilated_Region.Dispose();
                                        // Growing the in-range region by half the model radius, 10
                                        // pixels for radius 20, and removing it from the expected
                                        // circle leaves the part of the circle well clear of
                                        // in-range pixels.
                                        HOperatorSet.DilationCircle(ho_Inner_Region, out ho_Dilated_Region,
                                            hv_Radius_i / 2);

                                        ho_Inner_Region_3.Dispose();
                                        HOperatorSet.Difference(ho_Region, ho_Dilated_Region,
                                            out ho_Inner_Region_3);
                                        // If the margin covered the whole circle, the difference
                                        // is empty and equals Region2. The plain difference
                                        // without the margin is then used, so InnerCircle has a
                                        // region to work on.
                                        if ((int)(new HTuple(ho_Inner_Region_3.TestEqualObj(ho_Region2))) != 0)
                                        {
                                            ho_Inner_Region_3.Dispose();
                                            HOperatorSet.Difference(ho_Region, ho_Inner_Region,
                                                out ho_Inner_Region_3);
                                            // Only the inscribed circle's center is used as the
                                            // new start point; the object added below takes its
                                            // radius from the original model.
                                            HOperatorSet.InnerCircle(ho_Inner_Region_3, out hv_RowCenter,
                                                out hv_ColCenter, out hv_Radius);
                                        }
                                        else
                                        {
                                            HOperatorSet.InnerCircle(ho_Inner_Region_3, out hv_RowCenter,
                                                out hv_ColCenter, out hv_Radius);
                                        }

                                        // A temporary model keeps the caller's handle unchanged.
                                        // It is cleared after measuring, whether or not the
                                        // measurement threw.
                                        HOperatorSet.CreateMetrologyModel(out hv_MetrologyHandle);

                                        // These reads copy the measuring setup of the original
                                        // object, so the second measurement matches the first
                                        // except for its center.
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "measure_length1", out hv_MeasureLength1);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "measure_length2", out hv_MeasureLength2);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "measure_transition", out hv_MeasureTransition);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "measure_threshold", out hv_MeasureThreshold);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "radius", out hv_Radius1);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "measure_select", out hv_MeasureSelel);
                                        HOperatorSet.GetMetrologyObjectParam(hv_i_MetrologyHandle,
                                            hv_i_MeasureIndex, "distance_threshold", out hv_DistanceThreshold);

                                        // The circle is placed at the inscribed-circle center with
                                        // the model radius. Sigma is fixed at 1, the measure
                                        // distance at 1.5 times measure_length2, and min_score at
                                        // 0.5, so these three do not follow the original object.
                                        HOperatorSet.AddMetrologyObjectCircleMeasure(
                                            hv_MetrologyHandle,
                                            hv_RowCenter,
                                            hv_ColCenter,
                                            hv_Radius1,
                                            hv_MeasureLength1,
                                            hv_MeasureLength2,
                                            1,
                                            hv_MeasureThreshold,
                                            (((new HTuple("measure_transition")).TupleConcat("measure_distance"))).TupleConcat(
                                                "min_score"),
                                            hv_MeasureTransition.TupleConcat(1.5*hv_MeasureLength2)
                                                .TupleConcat(0.5),
                                            out hv_Icir);
                                        // measure_select and distance_threshold are copied onto
                                        // the new object once its index exists, completing the
                                        // copy of the original settings.
                                        HOperatorSet.SetMetrologyObjectParam(hv_MetrologyHandle, hv_Icir,
                                            "measure_select", hv_MeasureSelel);
                                        HOperatorSet.SetMetrologyObjectParam(hv_MetrologyHandle, hv_Icir,
                                            "distance_threshold", hv_DistanceThreshold);

                                        ho_Region.Dispose();
                                        // The second measurement runs on the union of all
                                        // inspection regions across the full image set, not on the
                                        // selected image.
                                        HOperatorSet.Union1(ho_i_InspectReg, out ho_Region);
                                        ho_Region3.Dispose();
                                        HOperatorSet.ReduceDomain(ho_i_Imgs, ho_Region, out ho_Region3);//用原始image
                                        
                                        try
                                        {
                                            // Any HALCON error while applying or reading results
                                            // leaves an empty result, which the length check below
                                            // treats as a rejected bond; the method goes on
                                            // without reporting the error.
                                            HOperatorSet.ApplyMetrologyModel(ho_Region3, hv_MetrologyHandle);
                                            HOperatorSet.GetMetrologyObjectResult(hv_MetrologyHandle, hv_Icir, "all",
                                                "result_type", "all_param", out hv_Metrologytmp);
                                        }
                                        catch (HalconException HDevExpDefaultException)
                                        {
                                            HDevExpDefaultException.ToHTuple(out hv_Ror);
                                            hv_Metrologytmp = new HTuple();
                                        }
                                        // This runs on both the success and the error path,
                                        // because the catch does not return.
                                        HOperatorSet.ClearMetrologyModel(hv_MetrologyHandle);
                                        // A fitted circle has at least row, column and radius;
                                        // fewer than three values means no circle was found, and
                                        // the bond is rejected.
                                        if ((int)(new HTuple(hv_Metrologytmp.TupleLength())).TupleLess(3) !=
                                            0)
                                        {
                                            hv_Is_Inspect_Bond = 1;
                                        }
                                        else
                                        {
                                            hv_Is_Inspect_Bond = 0;
                                            ho_MetContour.Dispose();
                                            // On success, the re-measured circle replaces
                                            // MetContour as a filled circle region, and its center
                                            // replaces the first position for the final block to
                                            // return.
                                            HOperatorSet.GenCircle(out ho_MetContour,
                                                hv_Metrologytmp.TupleSelect(0), hv_Metrologytmp.TupleSelect(1),
                                                hv_Metrologytmp.TupleSelect(2));
                                            hv_BondRow = hv_Metrologytmp[0];
                                            hv_BondCol = hv_Metrologytmp[1];
                                            hv_Radius = hv_Metrologytmp[2];
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 4:
                        // Ellipse geometry from object_params: center, orientation and two axis
                        // lengths.
                        hv_Px_i = hv_MeasureData[0];
                        hv_Py_i = hv_MeasureData[1];
                        hv_Phi_i = hv_MeasureData[2];
                        hv_Length1_i = hv_MeasureData[3];
                        hv_Length2_i = hv_MeasureData[4];
                        hv_Radius_i = (hv_Length1_i + hv_Length2_i) / 2;
                        // Only the center is transformed; the angle and axis lengths are used in
                        // model units.
                        HOperatorSet.AffineTransPoint2d(
                            hv_i_HomMatMod2Img, hv_Px_i, hv_Py_i, out hv_RowCenter, out hv_ColCenter);
                        //按measure数据分类
                        hv_BondRow = hv_Metrologytmp[0];
                        // Ellipse results carry five values; the first two give the position
                        // returned for an accepted bond.
                        hv_BondCol = hv_Metrologytmp[1];
                        hv_BondPhi = hv_Metrologytmp[2];
                        hv_BondRadius1 = hv_Metrologytmp[3];
                        hv_BondRadius2 = hv_Metrologytmp[4];
                        hv_Radius = hv_BondRadius2.Clone();

                        //检查找到thresh
                        if ((int)hv_i_isPreJudge != 0)
                        {
                            // The ellipse pre-judgement has only the reject step; type 4 has no
                            // second check or re-measurement.
                            if ((int)(hv_Is_Inspect_Bond.TupleEqual(0)) != 0)
                            {
                                HTuple mingrayvalue = hv_i_ThreshGray[0];
                                HTuple maxgrayvalue = hv_i_ThreshGray[1];

                                ho_Ellipse_Region.Dispose();
                                // The expected ellipse uses the model angle and axes at the
                                // transformed center.
                                HOperatorSet.GenEllipse(out ho_Ellipse_Region, hv_RowCenter, hv_ColCenter,
                                    hv_Phi_i, hv_Length1_i, hv_Length2_i);

                                ho_Region3.Dispose();
                                HOperatorSet.ReduceDomain(ho_i_Imgs, ho_Ellipse_Region, out ho_Region3);//用原始image


                                ho_Inner_Region.Dispose();
                                HOperatorSet.Threshold(ho_Region3, out ho_Inner_Region, mingrayvalue,
                                    maxgrayvalue);

                                HOperatorSet.AreaCenter(ho_Ellipse_Region, out hv_Area1, out hv_Row, out hv_Col);
                                HOperatorSet.AreaCenter(ho_Inner_Region, out hv_Area2, out hv_Row,
                                    out hv_Col);

                                // Same ratio as in the circle case. For example, 600 of 1000
                                // ellipse pixels in range gives 0.6, which rejects only if
                                // i_SegRegAreaFactor is below 0.6.
                                hv_AreaFactor = hv_Area2 * 1.0 / hv_Area1;

                                if ((int)(hv_AreaFactor.TupleGreater(hv_i_SegRegAreaFactor)) != 0)
                                {
                                    hv_Is_Inspect_Bond = 1;
                                }
                            }
                        }
                        break;
                }

                // A positive flag returns the empty Region2 and leaves row and column empty. A
                // flag of 0 returns the measured position and MetContour. Any other value keeps
                // the empty defaults set at the start.
                if ((int)(hv_Is_Inspect_Bond.TupleGreater(0)) != 0)
                {
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_Region2.CopyObj(1, -1);
                }
                else if ((int)(hv_Is_Inspect_Bond.TupleEqual(0)) != 0)
                {
                    // Clone and CopyObj keep the outputs valid after the locals are disposed
                    // below.
                    hv_o_BondRow = hv_BondRow.Clone();
                    hv_o_BondCol = hv_BondCol.Clone();
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_MetContour.CopyObj(1, -1);
                }

                // The code is 0 whether the bond was accepted or rejected; callers tell the two
                // apart by an empty contour or empty coordinates.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location is successful";
                ho_MetRegion.Dispose();
                ho_Img_Region.Dispose();
                ho_MetContour.Dispose();
                ho_Region2.Dispose();
                ho_Region.Dispose();
                ho_Region3.Dispose();
                ho_Tmp_Region.Dispose();
                ho_Inner_Region.Dispose();
                ho_Inner_Region_3.Dispose();
                ho_Dilated_Region.Dispose();
                ho_Ellipse_Region.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // HALCON errors from any step are rethrown after the locals are disposed, so they
                // reach the caller as exceptions instead of an error code.
                ho_MetRegion.Dispose();
                ho_Img_Region.Dispose();
                ho_MetContour.Dispose();
                ho_Region2.Dispose();
                ho_Region.Dispose();
                ho_Region3.Dispose();
                ho_Tmp_Region.Dispose();
                ho_Inner_Region.Dispose();
                ho_Inner_Region_3.Dispose();
                ho_Dilated_Region.Dispose();
                ho_Ellipse_Region.Dispose();
                throw;
            }
        }
    }
}
