/*
 * Three static HALCON helpers that turn inspection output into final defect regions.
 * HTV_Select_Result walks per-object vectors of fail regions, defect types and image indices, and
 * keeps only the entries whose type is positive. HTV_contours_to_region turns each XLD contour
 * into a polygon region, widens it by a circular dilation and merges the results into one region.
 * HTV_cut_region removes the wire, pad and bond areas from a raw fail region and keeps the
 * leftover pieces that are large enough. The three methods share no state.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Flattens the per-object vectors into one region array plus matching type and image-index
        /// tuples. The k-th kept region lines up with the k-th element of each output tuple.
        /// ErrCode is -2 while the method is working and 0 once it finishes. A HALCON error
        /// disposes the local objects and is rethrown, so the caller never sees -2.
        /// </summary>
        public static void HTV_Select_Result(HalconDotNet.HObjectVector hvec_i_FailRegs, out HalconDotNet.HObject ho_o_FailRegs, HalconDotNet.HTuple hv_i_ObjNum, HalconDotNet.HTupleVector hvec_i_DefectType, HalconDotNet.HTupleVector hvec_i_DefectImgIdx, out HalconDotNet.HTuple hv_o_DefectType, out HalconDotNet.HTuple hv_o_DefectImgIdx, out HalconDotNet.HTuple hv_o_ErrCode, out HalconDotNet.HTuple hv_o_ErrStr)
        {
            HObject[] OTemp = new HObject[20];

            // Local iconic variables 
            HObject ho_FailReg = null;
            HObject ho_ObjectSelected = null;

            // Local control variables 
            HTuple hv_i = new HTuple(), hv_j = new HTuple();
            HTuple hv_DefectType = new HTuple(), hv_DefectImgIdx = new HTuple();


            // The out object must exist before the try block, so the later Dispose call has a
            // valid handle to release.
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_FailReg);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
            // 此处是合并检测结果
            try
            {
                hv_o_ErrCode = new HTuple(-2);
                hv_o_ErrStr = "initailizing";

                ho_o_FailRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                //Object
                HTuple end_val21 = hv_i_ObjNum - 1;
                HTuple step_val21 = 1;
                for (hv_i = 0; hv_i.Continue(end_val21, step_val21); hv_i = hv_i.TupleAdd(step_val21))
                {
                    // Clone the tuples so the outputs built below do not alias the caller's vector
                    // entries.
                    hv_DefectType = hvec_i_DefectType[hv_i].T.Clone();
                    hv_DefectImgIdx = hvec_i_DefectImgIdx[hv_i].T.Clone();
                    ho_FailReg.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // The copy is owned here and is disposed on the next pass or at exit,
                        // which leaves the caller's vector untouched.
                        ho_FailReg = hvec_i_FailRegs[hv_i].O.CopyObj(1, -1);
                    }

                    //剔除没有selected到的目标
                    //Select_shape 只能推出集合中的第一个目标，不会报错告诉你根本不存在对应。所以为了预防，加了这个循环
                    hv_j = 0;
                    // hv_j indexes the defect-type tuple from 0, and the region with the same
                    // position is selected at hv_j+1 because SelectObj counts from 1. The
                    // fail-region object is assumed to hold one region per entry in the type
                    // tuple.
                    for (; (int)hv_j <= (int)((new HTuple(hv_DefectType.TupleLength())) - 1); hv_j = (HTuple)hv_j + 1)
                    {
                        // Only strictly positive types are kept. For example, DefectType [0,3,5]
                        // keeps regions 2 and 3, adds types [3,5], and adds the image indices at
                        // positions 1 and 2.
                        if ((int)(new HTuple(hv_DefectType.TupleSelect(hv_j).TupleGreater(0))) != 0)
                        {
                            ho_ObjectSelected.Dispose();
                            HOperatorSet.SelectObj(ho_FailReg, out ho_ObjectSelected, hv_j + 1);
                            // ConcatObj writes into a temporary first. The old accumulator is
                            // disposed only after its contents have been copied into the new
                            // object, and then the new object replaces it.
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_ObjectSelected, out OTemp[0]);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = OTemp[0];
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(hv_DefectType.TupleSelect(hv_j));
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_DefectImgIdx.TupleSelect(hv_j));
                        }
                    }//for
                }

                hv_o_ErrCode = new HTuple(0);
                hv_o_ErrStr = "select result successful";

                ho_FailReg.Dispose();
                ho_ObjectSelected.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_FailReg.Dispose();
                ho_ObjectSelected.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Builds one region covering all input contours. Each contour is converted to a polygon
        /// region, dilated by a circle of radius hv_i_DilationSize, and all of the pieces are then
        /// unioned. Unlike the other two methods, a HALCON error is not rethrown. Instead, ErrCode
        /// becomes -1 and ErrString holds the exception tuple.
        /// </summary>
        public static void HTV_contours_to_region(HObject ho_i_Contours, out HObject ho_o_Region, HTuple hv_i_DilationSize, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrString)
        {
            HObject[] OTemp = new HObject[20];

            // Local iconic variables 

            HObject ho_ContoursClip = null;
            HObject ho_RegionClip = null, ho_ObjectSelected = null, ho_PolygonRegion = null;
            HObject ho_DilationRegion = null, ho_UnionRegionTemp = null;

            // Local control variables 

            HTuple hv_NumContour, hv_ContourRows, hv_ContourCols;
            HTuple hv_Index = new HTuple();
            HTuple hv_ExpCtrlVarTry_Exception = new HTuple();

            HOperatorSet.GenEmptyObj(out ho_o_Region);
            HOperatorSet.GenEmptyObj(out ho_RegionClip);
            HOperatorSet.GenEmptyObj(out ho_ContoursClip);
            HOperatorSet.GenEmptyObj(out ho_UnionRegionTemp);
            HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
            HOperatorSet.GenEmptyObj(out ho_PolygonRegion);
            HOperatorSet.GenEmptyObj(out ho_DilationRegion);

            hv_o_ErrCode = 0;
            hv_o_ErrString = "";
            try
            {
                ho_RegionClip.Dispose();
                HOperatorSet.GenEmptyObj(out ho_RegionClip);

                ho_ContoursClip.Dispose();
                // The contour count is taken from the clipped set, and the loop below reads only
                // from that set.
                HOperatorSet.ClipEndPointsContoursXld(ho_i_Contours, out ho_ContoursClip, "num_points", 0);
                HOperatorSet.CountObj(ho_ContoursClip, out hv_NumContour);
                ho_UnionRegionTemp.Dispose();
                HOperatorSet.GenEmptyObj(out ho_UnionRegionTemp);
                {
                    HTuple end_val31 = hv_NumContour;
                    HTuple step_val31 = 1;
                    // SelectObj counts from 1, so the index runs from 1 to the contour count
                    // inclusive. If there are no contours, the union further down works on an
                    // empty collection.
                    for (hv_Index = 1; hv_Index.Continue(end_val31, step_val31); hv_Index = hv_Index.TupleAdd(step_val31))
                    {
                        ho_ObjectSelected.Dispose();
                        HOperatorSet.SelectObj(ho_ContoursClip, out ho_ObjectSelected, hv_Index);
                        HOperatorSet.GetContourXld(ho_ObjectSelected, out hv_ContourRows, out hv_ContourCols);
                        ho_PolygonRegion.Dispose();
                        // The contour's points become the polygon's vertices, so the region
                        // follows the contour's outline.
                        HOperatorSet.GenRegionPolygon(out ho_PolygonRegion, hv_ContourRows, hv_ContourCols);
                        ho_DilationRegion.Dispose();
                        HOperatorSet.DilationCircle(ho_PolygonRegion, out ho_DilationRegion, hv_i_DilationSize);
                        HOperatorSet.ConcatObj(ho_UnionRegionTemp, ho_DilationRegion, out OTemp[0]);
                        ho_UnionRegionTemp.Dispose();
                        ho_UnionRegionTemp = OTemp[0];
                    }
                }
                ho_o_Region.Dispose();
                // Union1 merges the collected dilated regions into a single region, so overlapping
                // dilations become one area.
                HOperatorSet.Union1(ho_UnionRegionTemp, out ho_o_Region);
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The exception is converted to a tuple so the message can be returned through the
                // out string.
                HDevExpDefaultException.ToHTuple(out hv_ExpCtrlVarTry_Exception);
                hv_o_ErrCode = -1;
                hv_o_ErrString = hv_ExpCtrlVarTry_Exception.Clone();
                ho_RegionClip.Dispose();
                ho_ContoursClip.Dispose();
                ho_UnionRegionTemp.Dispose();
                ho_ObjectSelected.Dispose();
                ho_PolygonRegion.Dispose();
                ho_DilationRegion.Dispose();

                return;
            }

            ho_RegionClip.Dispose();
            ho_ContoursClip.Dispose();
            ho_UnionRegionTemp.Dispose();
            ho_ObjectSelected.Dispose();
            ho_PolygonRegion.Dispose();
            ho_DilationRegion.Dispose();

            return;
        }

        /// <summary>
        /// Subtracts the wire, pad and bond regions from the raw fail region and splits what
        /// remains into connected pieces. The pieces are then filtered by their rect2 half-lengths
        /// and their area. ErrCode is 1 with the union of the surviving pieces, 0 with an empty
        /// region, or -1 when MinArea is missing or below 1. HALCON errors are rethrown after the
        /// local objects are disposed.
        /// </summary>
        public static void HTV_cut_region(HObject ho_i_RawFailReg, HObject ho_i_BondReg, HObject ho_i_PadReg, HObject ho_i_WireReg, out HObject ho_o_FailReg, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea, HTuple hv_i_SelOperation, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            HObject[] OTemp = new HObject[20];

            // Local iconic variables 
            HObject ho_LeftoverReg = ho_i_RawFailReg.CopyObj(1, -1);

            HObject ho_ConnectionReg, ho_ObjectsSelected, ho_RegionUnion = null;
            HObject ho_NothingReg = null;

            // Local control variables 
            HTuple hv_Number = null;
            HOperatorSet.GenEmptyObj(out ho_o_FailReg);
            HOperatorSet.GenEmptyObj(out ho_ConnectionReg);
            HOperatorSet.GenEmptyObj(out ho_ObjectsSelected);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion);
            HOperatorSet.GenEmptyObj(out ho_NothingReg);

            try
            {
                hv_o_ErrCode = new HTuple(-2);
                hv_o_ErrStr = "initializing";

                ho_o_FailReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailReg);
                // The check fails when MinArea is an empty tuple or its first value is below 1.
                // For example, MinArea 0 returns -1 and leaves the output empty.
                if ((int)(new HTuple(new HTuple(hv_i_MinArea.TupleLength()).TupleEqual(0)).TupleOr(new HTuple(hv_i_MinArea.TupleSelect(0).TupleLess(1)))) != 0)
                {
                    hv_o_ErrCode = new HTuple(-1);
                    hv_o_ErrStr = "the para i_MinWidth must greater than 0";
                    ho_LeftoverReg.Dispose();
                    ho_ConnectionReg.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_RegionUnion.Dispose();
                    ho_NothingReg.Dispose();

                    return;
                }

                // Each Difference writes into a new temporary, after which the previous leftover
                // is released and replaced. Only the result of the last subtraction is kept.
                HOperatorSet.Difference(ho_LeftoverReg, ho_i_WireReg, out OTemp[0]);
                ho_LeftoverReg.Dispose();
                ho_LeftoverReg = OTemp[0];
                HOperatorSet.Difference(ho_LeftoverReg, ho_i_PadReg, out OTemp[1]);
                ho_LeftoverReg.Dispose();
                ho_LeftoverReg = OTemp[1];
                HOperatorSet.Difference(ho_LeftoverReg, ho_i_BondReg, out OTemp[2]);
                ho_LeftoverReg.Dispose();
                ho_LeftoverReg = OTemp[2];

                ho_ConnectionReg.Dispose();
                // Connection splits the leftover into separate regions, so the shape filter judges
                // each piece on its own.
                HOperatorSet.Connection(ho_LeftoverReg, out ho_ConnectionReg);
                ho_ObjectsSelected.Dispose();
                // The features are rect2_len1, rect2_len2 and area, each with an upper bound of
                // 99999. The length and width bounds are lowered by 0.5. For example, MinLength 3
                // gives a bound of 2.5, so a piece with rect2_len1 2.6 passes. hv_i_SelOperation
                // decides whether a piece must meet all of the features or only one of them.
                HOperatorSet.SelectShape(ho_ConnectionReg, out ho_ObjectsSelected, ((new HTuple("rect2_len1")).TupleConcat("rect2_len2")).TupleConcat("area"),
                    hv_i_SelOperation, ((hv_i_MinLength - 0.5).TupleConcat(hv_i_MinWidth - 0.5)).TupleConcat(hv_i_MinArea), new HTuple(99999).TupleConcat(99999).TupleConcat(99999));

                //判断如果把region后反应的集合为空，则说明不存在露铜
                //len1 是 x 轴  len2 是 Y轴 
                HOperatorSet.CountObj(ho_ObjectsSelected, out hv_Number);
                if ((int)(new HTuple(hv_Number.TupleNotEqual(0))) != 0)
                {
                    ho_RegionUnion.Dispose();
                    // The surviving pieces are merged into a single output region.
                    HOperatorSet.Union1(ho_ObjectsSelected, out ho_RegionUnion);
                    ho_o_FailReg.Dispose();
                    // The output is a copy because the union itself is disposed before the method
                    // returns.
                    ho_o_FailReg = ho_RegionUnion.CopyObj(1, -1);
                    hv_o_ErrCode = new HTuple(1);
                    hv_o_ErrStr = "something is dirty";
                    ho_LeftoverReg.Dispose();
                    ho_ConnectionReg.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_RegionUnion.Dispose();
                    ho_NothingReg.Dispose();

                    return;
                }
                //没有必要生成一个全图的region
                ho_NothingReg.Dispose();
                // When nothing survives, the output is an empty region rather than a full-image
                // one, and ErrCode 0 signals that no defect was found.
                HOperatorSet.GenEmptyRegion(out ho_NothingReg);
                ho_o_FailReg.Dispose();
                ho_o_FailReg = ho_NothingReg.CopyObj(1, -1);
                hv_o_ErrCode = new HTuple(0);
                hv_o_ErrStr = "something is clear";
                ho_LeftoverReg.Dispose();
                ho_ConnectionReg.Dispose();
                ho_ObjectsSelected.Dispose();
                ho_RegionUnion.Dispose();
                ho_NothingReg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_LeftoverReg.Dispose();
                ho_ConnectionReg.Dispose();
                ho_ObjectsSelected.Dispose();
                ho_RegionUnion.Dispose();
                ho_NothingReg.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }

}
