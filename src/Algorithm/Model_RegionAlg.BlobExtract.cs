/*
 * Extracts blobs from a segmentation result inside an inspection area and keeps those whose
 * length, width and area reach minimum limits, optionally with separate limits per sub-region.
 * Inputs are validated first; any failed check returns error code -1 with an empty target set. The
 * thresholds are then halved where needed and padded to one entry per area. Then either a per-area
 * loop (when sub-regions exist) or a single selection over the whole inspection region builds the
 * targets. Every local iconic object is disposed before it is reassigned and again before each
 * return, so only the output targets stay alive for the caller.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// ho_o_Targets is always generated, and it is empty after a validation error. hv_o_ErrCode
        /// is 0 on success and -1 when a check fails, with the reason in hv_o_ErrStr. Index 0 of
        /// each threshold tuple applies to the inspect region minus the sub-regions, and index k
        /// applies to the k-th sub-region. hv_i_SelOperation is passed straight to SelectShape to
        /// combine the three feature tests.
        /// </summary>
        public static void HTV_BLOB_Extract(HObject ho_i_SegImage, HObject ho_i_InspectReg, HObject ho_i_SubReg,
              out HObject ho_o_Targets, HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth,
              HTuple hv_i_MinArea, HTuple hv_i_SelOperation, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 
            HObject ho_SegComponents = null, ho_ObjectSelected1 = null, ho_ObjectSelected2 = null;
            HObject ho_ObjectSelectedTemp = null, ho_RemainderReg = null, ho_RemainderUnion = null;
            HObject ho_RegionTwo = null, ho_ObjectSelected = null, ho_SubRegion = null;
            HObject ho_Region = null, ho_ConnectedRegions = null, ho_SelectedRegions2 = null;
            // Local control variables 
            HTuple hv_Number = null, hv_Number1 = null, hv_Number2 = null;
            // These are working copies of the thresholds; they are halved and padded below, so the
            // caller's tuples keep their original values. The area copy is only padded, never
            // halved.
            HTuple hv_i_MinLength2_COPY_INP_TMP = hv_i_MinLength.Clone();
            HTuple hv_i_MinWidth2_COPY_INP_TMP = hv_i_MinWidth.Clone();
            HTuple hv_i_MinArea2_COPY_INP_TMP = hv_i_MinArea.Clone();
            HTuple hv_Is = new HTuple(), hv_Is1 = new HTuple();
            HTuple hv_Is2 = new HTuple(), hv_Length = new HTuple();
            HTuple hv_Number3 = new HTuple(), hv_Index = new HTuple();
            HTuple hv_Area = new HTuple(), hv_Row = new HTuple();
            HTuple hv_Column = new HTuple(), hv_IsOverlapping = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            HOperatorSet.GenEmptyObj(out ho_SegComponents);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected1);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected2);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelectedTemp);
            HOperatorSet.GenEmptyObj(out ho_RemainderReg);
            HOperatorSet.GenEmptyObj(out ho_RemainderUnion);
            HOperatorSet.GenEmptyObj(out ho_RegionTwo);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
            HOperatorSet.GenEmptyObj(out ho_SubRegion);
            HOperatorSet.GenEmptyObj(out ho_Region);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
            HOperatorSet.GenEmptyObj(out ho_SelectedRegions2);
            // Every return below overwrites this with -1 or 0.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            ho_o_Targets.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Targets);

            // Empty inputs end the method here, before any operator works on them. Each early exit
            // disposes every local created above so nothing is left undisposed.
            HOperatorSet.CountObj(ho_i_SegImage, out hv_Is);
            if ((int)(hv_Is.TupleEqual(0)) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is null";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            HOperatorSet.CountObj(ho_i_InspectReg, out hv_Is1);
            if ((int)(hv_Is1.TupleEqual(0)) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "ispect region is null";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            if ((int)(new HTuple(((hv_i_CloseSize.TupleLength())).TupleEqual(0)).TupleOr(new HTuple(hv_i_CloseSize.TupleLess(
                0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_CloseSize must be greater than 0";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            // For the three threshold tuples only the first element is checked for sign; later
            // elements are used as given.
            if ((int)(new HTuple(((hv_i_MinLength.TupleLength())).TupleEqual(0)).TupleOr(
                new HTuple(((hv_i_MinLength.TupleSelect(0))).TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_MinLength must be an array and the value be greater than 0";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            if ((int)(new HTuple(((hv_i_MinWidth.TupleLength())).TupleEqual(0)).TupleOr(
                new HTuple(((hv_i_MinWidth.TupleSelect(0))).TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_MinWidth must be an array and the value be greater than 0";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            if ((int)(new HTuple(((hv_i_MinArea.TupleLength())).TupleEqual(0)).TupleOr(new HTuple(((hv_i_MinArea.TupleSelect(
                0))).TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_MinArea must be an array and the value be greater than 0";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }

            HOperatorSet.TupleIsString(hv_i_SelOperation, out hv_Number);
            if ((int)(hv_Number.TupleEqual("false")) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_SelOperation must be string";
                ho_SegComponents.Dispose();
                ho_ObjectSelected1.Dispose();
                ho_ObjectSelected2.Dispose();
                ho_ObjectSelectedTemp.Dispose();
                ho_RemainderReg.Dispose();
                ho_RemainderUnion.Dispose();
                ho_RegionTwo.Dispose();
                ho_ObjectSelected.Dispose();
                ho_SubRegion.Dispose();
                ho_Region.Dispose();
                ho_ConnectedRegions.Dispose();
                ho_SelectedRegions2.Dispose();

                return;
            }


            ho_SegComponents.Dispose();
            // The segmented image is split into its connected components once. The sub-region
            // branch below selects from these components.
            HOperatorSet.Connection(ho_i_SegImage, out ho_SegComponents);

            // The sub-region count decides the branch below and sets how many threshold entries
            // are needed: one per sub-region plus one for the remainder area.
            HOperatorSet.CountObj(ho_i_SubReg, out hv_Number1);            

            // rect2_len1 and rect2_len2 are half side lengths of the smallest enclosing rotated
            // rectangle, so full-length limits are halved to compare like with like; area needs no
            // halving.
            hv_i_MinLength2_COPY_INP_TMP = hv_i_MinLength / 2.0;
            hv_i_MinWidth2_COPY_INP_TMP = hv_i_MinWidth / 2.0;

            // A tuple shorter than Number1+1 is padded by repeating its last halved value.
            // Example: MinLength [20, 10] with three sub-regions becomes [10, 5] after halving,
            // Number3 = 4 - 2 = 2, and the result is [10, 5, 5, 5].
            if ((int)(new HTuple(((hv_i_MinLength.TupleLength())).TupleLess(hv_Number1 + 1))) != 0)
            {
                hv_Number3 = (hv_Number1 + 1) - new HTuple(((hv_i_MinLength.TupleLength())));
                HOperatorSet.TupleGenConst(hv_Number3, hv_i_MinLength2_COPY_INP_TMP.TupleSelect(
                    ((new HTuple(((hv_i_MinLength.TupleLength())))) - 1)), out hv_Is1);
                hv_i_MinLength2_COPY_INP_TMP = hv_i_MinLength2_COPY_INP_TMP.TupleConcat(hv_Is1);
            }

            if ((int)(new HTuple(((hv_i_MinWidth.TupleLength())).TupleLess(hv_Number1 + 1))) != 0)
            {
                hv_Number3 = (hv_Number1 + 1) - new HTuple(((hv_i_MinWidth.TupleLength())));
                HOperatorSet.TupleGenConst(hv_Number3, hv_i_MinWidth2_COPY_INP_TMP.TupleSelect(
                    ((new HTuple(((hv_i_MinWidth.TupleLength())))) - 1)), out hv_Is1);
                hv_i_MinWidth2_COPY_INP_TMP = hv_i_MinWidth2_COPY_INP_TMP.TupleConcat(hv_Is1);
            }

            // Area is padded the same way from its unhalved copy, so [300] with two sub-regions
            // becomes [300, 300, 300].
            if ((int)(new HTuple(((hv_i_MinArea.TupleLength())).TupleLess(hv_Number1 + 1))) != 0)
            {
                hv_Number3 = (hv_Number1 + 1) - new HTuple(((hv_i_MinArea.TupleLength())));
                HOperatorSet.TupleGenConst(hv_Number3, hv_i_MinArea2_COPY_INP_TMP.TupleSelect(
                    ((new HTuple(((hv_i_MinArea.TupleLength())))) - 1)), out hv_Is1);
                hv_i_MinArea2_COPY_INP_TMP = hv_i_MinArea2_COPY_INP_TMP.TupleConcat(hv_Is1);
            }


            if ((int)(new HTuple(hv_Number1.TupleGreater(0))) != 0)
            {
                ho_RemainderReg.Dispose();
                // The remainder is the inspect region minus all sub-regions, merged into one
                // region so it counts as a single area.
                HOperatorSet.Difference(ho_i_InspectReg, ho_i_SubReg, out ho_RemainderReg
                    );
                ho_RemainderUnion.Dispose();
                HOperatorSet.Union1(ho_RemainderReg, out ho_RemainderUnion);
                ho_RegionTwo.Dispose();
                // RegionTwo holds Number1+1 areas: the remainder at position 1, then the
                // sub-regions in their input order, matching threshold indices 0..Number1.
                HOperatorSet.ConcatObj(ho_RemainderUnion, ho_i_SubReg, out ho_RegionTwo);

                // Number2 is the number of segment components scanned for each area, so n areas
                // and m components cost n times m intersections.
                HOperatorSet.CountObj(ho_SegComponents, out hv_Number2);

                ho_SelectedRegions2.Dispose();
                HOperatorSet.GenEmptyObj(out ho_SelectedRegions2);
                // HALCON for loops include the end value, so hv_Number runs 0..Number1 and visits
                // every area once; SelectObj is 1-based, hence hv_Number + 1. hv_Number is reused
                // here after holding the earlier string-check result.
                for (hv_Number = 0; hv_Number.Continue(hv_Number1, 1); hv_Number = hv_Number.TupleAdd(1))
                {
                    ho_ObjectSelected1.Dispose();
                    HOperatorSet.SelectObj(ho_RegionTwo, out ho_ObjectSelected1, hv_Number + 1);

                    ho_ConnectedRegions.Dispose();
                    // Each area starts from an empty region, so the unions below collect only
                    // pieces lying in this area.
                    HOperatorSet.GenEmptyRegion(out ho_ConnectedRegions);
                    // Each segment component is clipped to the current area. A component spanning
                    // two areas contributes its clipped part to each, and each part is judged by
                    // that area's limits.
                    for (hv_Index = 1; hv_Index.Continue(hv_Number2, 1); hv_Index = hv_Index.TupleAdd(
                        1))
                    {
                        ho_ObjectSelected2.Dispose();
                        HOperatorSet.SelectObj(ho_SegComponents, out ho_ObjectSelected2, hv_Index);
                        ho_ObjectSelectedTemp.Dispose();
                        HOperatorSet.Intersection(ho_ObjectSelected1, ho_ObjectSelected2, out ho_ObjectSelectedTemp
                            );
                        // A positive area means this component overlaps the current area.
                        HOperatorSet.AreaCenter(ho_ObjectSelectedTemp, out hv_Area, out hv_Row, 
                            out hv_Column);
                        if ((int)(new HTuple(hv_Area.TupleGreater(0))) != 0)
                        {
                            // The union goes through a temporary so the previous accumulated
                            // region can be disposed before the variable is replaced.
                            HObject ho_UnionTemp;
                            HOperatorSet.Union2(ho_ConnectedRegions, ho_ObjectSelectedTemp, out ho_UnionTemp
                                );
                            ho_ConnectedRegions.Dispose();
                            ho_ConnectedRegions = ho_UnionTemp;
                        }
                    }
                    ho_Region.Dispose();
                    // The closing bridges gaps up to i_CloseSize between pieces inside one area
                    // before they are split into blobs again, so nearby fragments are measured as
                    // a single blob. A CloseSize of 0 closes with the smallest disc, radius 0.5.
                    HOperatorSet.ClosingCircle(ho_ConnectedRegions, out ho_Region, hv_i_CloseSize.TupleMax2(0.5));
                    ho_ConnectedRegions.Dispose();
                    // The closed region is split again, so each separate blob is measured on its
                    // own.
                    HOperatorSet.Connection(ho_Region, out ho_ConnectedRegions);

                    ho_SubRegion.Dispose();
                    // Lower bounds come from this area's entry. The half lengths are lowered by
                    // 0.5, so MinLength 20 gives a bound of 9.5 on rect2_len1. 999999 serves as
                    // the upper bound for all three features.
                    HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SubRegion, new HTuple("rect2_len1").TupleConcat(
                        "rect2_len2").TupleConcat("area"), hv_i_SelOperation, ((hv_i_MinLength2_COPY_INP_TMP.TupleSelect(
                        hv_Number)) - 0.5).TupleConcat((hv_i_MinWidth2_COPY_INP_TMP.TupleSelect(
                        hv_Number)) - 0.5).TupleConcat(hv_i_MinArea2_COPY_INP_TMP.TupleSelect(
                        hv_Number)), new HTuple(999999).TupleConcat(999999).TupleConcat(999999));
                    HObject ho_ConcatTemp;
                    // Results accumulate in area order: remainder blobs first, then the blobs of
                    // each sub-region.
                    HOperatorSet.ConcatObj(ho_SelectedRegions2, ho_SubRegion, out ho_ConcatTemp);
                    ho_SelectedRegions2.Dispose();
                    ho_SelectedRegions2 = ho_ConcatTemp;
                }

                ho_o_Targets.Dispose();
                // The accumulated set is copied into the output because SelectedRegions2 is
                // disposed at the end; indices 1 and -1 copy every object.
                HOperatorSet.CopyObj(ho_SelectedRegions2, out ho_o_Targets, 1, -1);
            }
            else
            {
                ho_Region.Dispose();
                // No closing is done on this path, so i_CloseSize has no effect here and nearby
                // fragments remain separate blobs.
                HOperatorSet.Intersection(ho_i_SegImage, ho_i_InspectReg, out ho_Region);
                ho_ConnectedRegions.Dispose();
                HOperatorSet.Connection(ho_Region, out ho_ConnectedRegions);
                ho_o_Targets.Dispose();
                // Without sub-regions, each feature uses the smallest value in its tuple, so the
                // loosest limit applies to every blob of the segmented image inside the inspect
                // region.
                HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_o_Targets, new HTuple("rect2_len1").TupleConcat(
                    "rect2_len2").TupleConcat("area"), hv_i_SelOperation, ((hv_i_MinLength2_COPY_INP_TMP.TupleMin()).TupleConcat(
                    hv_i_MinWidth2_COPY_INP_TMP.TupleMin())).TupleConcat(hv_i_MinArea2_COPY_INP_TMP.TupleMin()), 
                    new HTuple(999999).TupleConcat(999999).TupleConcat(999999));
            }
            // Both branches reach this point; only ho_o_Targets survives the disposal that
            // follows.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "blob extraction successful!";
            ho_SegComponents.Dispose();
            ho_ObjectSelected1.Dispose();
            ho_ObjectSelected2.Dispose();
            ho_ObjectSelectedTemp.Dispose();
            ho_RemainderReg.Dispose();
            ho_RemainderUnion.Dispose();
            ho_RegionTwo.Dispose();
            ho_ObjectSelected.Dispose();
            ho_SubRegion.Dispose();
            ho_Region.Dispose();
            ho_ConnectedRegions.Dispose();
            ho_SelectedRegions2.Dispose();

            return;
        }
    }
}
