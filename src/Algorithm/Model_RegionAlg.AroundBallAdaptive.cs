/*
 * Inspects the pad surface around each bonded ball for dirt. Each bond contour is paired by
 * position with a pad contour, and an inspection ring is cut out of the pad by removing the
 * dilated tail region, the reject region and the dilated ball. The image is restricted to that
 * ring and passed to HTV_Adaptive_Threshold_Opt and then HTV_BLOB_Extract. Per-ball results sit in
 * parallel vectors indexed by ball: a fail region, a defect type (31 when dirty), the image index,
 * and area, row and column in slot 3 of the defect values. After every ball is processed, the
 * defect types are summed to give 1 (dirty) or 0 (clear), while a count mismatch or a threshold or
 * blob failure returns -1.
 */
using System.Linq;
using HalconDotNet;
using System.Timers;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        /// <summary>
        /// hv_i_ObjNum sets how many per-ball output slots are preset, while the inspection loop
        /// walks the pad contours. Results go into slot 3 of each ball's entry in a clone of
        /// hvec_i_DefectValue.
        /// </summary>
        public static void HTV_ArondBallSeg_Inspect_Adative(HObject ho_i_Image, HObject ho_i_PadContours, HObject ho_i_BondContours,
           HObject ho_i_RejectReg, HObject ho_i_TailReg, out HObjectVector hvec_o_FailReg, HTuple hv_i_ObjNum, HTuple hv_i_ballDilationSize,
           HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize, HTuple hv_i_Contrast, HTuple hv_i_LightOrDark, HTuple hv_i_CloseSize, HTuple hv_i_MinLength,
           HTuple hv_i_MinWidth, HTuple hv_i_MinArea, HTuple hv_i_SelOperation, HTuple hv_i_ImgIdx, HTupleVector hvec_i_DefectValue,
           out HTupleVector hvec_o_DefectType, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_BondContoursItem, ho_DefectRegion;

            HObject ho_BallExpansion, ho_TailRegDilated;
            HObject ho_PadItem, ho_PadMinusRejects;
            HObject ho_DomainForThreshold, ho_InspectRing, ho_SurfaceBlob;
            HObject ho_DefectRegionU, ho_EmptyObj;
            // Local control variables 

            HTuple hv_AreaBond = null, hv_RowBond = null, hv_ColumnBond = null;
            HTuple hv_ThreshErrCode = null, hv_ThreshErrStr = null, hv_AreaCenter_Row = new HTuple();
            HTuple hv_AreaCenter_Column = new HTuple(), hv_AreaCenter_Area = new HTuple();
            HTuple hv_BondNum = null, hv_PadNum = null, hv_Index_Ball = null;
            HTuple hv_Index = new HTuple(), hv_ErrCode1 = new HTuple();
            HTuple hv_ErrStr1 = new HTuple(), hv_DefectNum = new HTuple();
            HTuple hv_Index3 = new HTuple(), hv_DefectType_Temp = new HTuple();
            HTuple hv_Sum = new HTuple(), hv_Sum_Temp = new HTuple();
            // Every iconic local starts as an empty object, so the Dispose calls before each
            // reassignment and in the finally block always act on a valid object, even after an
            // early return.
            HOperatorSet.GenEmptyObj(out ho_BondContoursItem);
            HOperatorSet.GenEmptyObj(out ho_DefectRegion);
            HOperatorSet.GenEmptyObj(out ho_BallExpansion);
            HOperatorSet.GenEmptyObj(out ho_TailRegDilated);
            HOperatorSet.GenEmptyObj(out ho_PadItem);
            HOperatorSet.GenEmptyObj(out ho_PadMinusRejects);
            HOperatorSet.GenEmptyObj(out ho_DomainForThreshold);
            HOperatorSet.GenEmptyObj(out ho_InspectRing);
            HOperatorSet.GenEmptyObj(out ho_SurfaceBlob);
            HOperatorSet.GenEmptyObj(out ho_DefectRegionU);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);

            // Error Collect,未检出:-2;检出失败:-1; 检出NG:1

            hvec_o_FailReg = new HObjectVector(1);
            // The finally block disposes every iconic local on each return path, including the
            // error returns inside the ball loop.
            try
            {
                ho_DefectRegion.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_DefectRegion);
                ho_EmptyObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Take removes the built vector from the dispose helper so it outlives the
                    // using block, while the temporaries registered with Add are disposed at its
                    // end.
                    hvec_o_FailReg = dh.Take(dh.Add(new HObjectVector(1)).Insert(
                        0, dh.Add(new HObjectVector(ho_EmptyObj))));
                }

                // Defect type and image index vectors start with one empty entry, and the loop
                // below fills indices 0 to hv_i_ObjNum - 1.
                hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(
                    new HTuple()));
                // Area, row and column are written into this clone, so slots other than 3 reach
                // the output as the caller passed them.
                hvec_o_DefectValue = hvec_i_DefectValue.Clone();
                HTuple end_val17 = hv_i_ObjNum - 1;
                HTuple step_val17 = 1;
                // Presets every ball slot to no defect: its own copy of the empty object and empty
                // type and index tuples. With hv_i_ObjNum = 3 the loop runs for 0, 1 and 2, and
                // with 0 it does not run.
                for (hv_Index_Ball = 0; hv_Index_Ball.Continue(end_val17, step_val17); hv_Index_Ball = hv_Index_Ball.TupleAdd(step_val17))
                {
                    hvec_o_FailReg[hv_Index_Ball] = new HObjectVector(ho_EmptyObj.CopyObj(
                        1, -1));
                    hvec_o_DefectType[hv_Index_Ball] = new HTupleVector(new HTuple());
                    hvec_o_DefectImgIdx[hv_Index_Ball] = new HTupleVector(new HTuple());
                }

                // A placeholder only, because every return below sets its own code and message.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                //待检测物是否是有要求的数量
                HOperatorSet.CountObj(ho_i_PadContours, out hv_PadNum);
                HOperatorSet.CountObj(ho_i_BondContours, out hv_BondNum);

                // Balls and pads are paired by position, so the i-th bond contour is inspected
                // only against the i-th pad contour. A count mismatch returns -1 before any ball
                // is inspected.
                if ((int)(hv_BondNum.TupleEqual(hv_PadNum)) != 0)
                {
                    HTuple end_val25 = hv_PadNum - 1;
                    HTuple step_val25 = 1;
                    for (hv_Index = 0; hv_Index.Continue(end_val25, step_val25); hv_Index = hv_Index.TupleAdd(step_val25))
                    {
                        //按照顺序对检测物区域进行扩充,并且把重叠区域去掉，得到单个球的检测区域
                        ho_BondContoursItem.Dispose();
                        // SelectObj counts from 1, so loop index 0 picks the first contour.
                        HOperatorSet.SelectObj(ho_i_BondContours, out ho_BondContoursItem, hv_Index + 1);

                        //attention Filter函数后的区域面积不为零，但是中心点有可能是（0，0），这是一个BUG，在有些情况会发生，暂时解决方法如下
                        HOperatorSet.AreaCenter(ho_BondContoursItem, out hv_AreaBond, out hv_RowBond,
                            out hv_ColumnBond);

                        // A bond contour with zero area is not inspected. The else branch clears
                        // its slot and sets its area, row and column to 0.
                        if ((int)(hv_AreaBond.TupleNotEqual(0)) != 0)
                        {
                            ho_BallExpansion.Dispose();
                            //用于计算Model_RegionAlg检测区域,膨胀时需要考虑tailing区域，防止tailing区域比球外扩
                            HOperatorSet.DilationCircle(ho_BondContoursItem, out ho_BallExpansion,
                                hv_i_ballDilationSize);
                            ho_TailRegDilated.Dispose();
                            //选择的limit比threshold略高，所以在比较的时候，略微把膨胀的tail区域缩小了一下
                            HOperatorSet.DilationCircle(ho_i_TailReg, out ho_TailRegDilated, 0.5);
                            ho_PadItem.Dispose();
                            HOperatorSet.SelectObj(ho_i_PadContours, out ho_PadItem, hv_Index + 1);
                            ho_PadMinusRejects.Dispose();
                            HOperatorSet.Difference(ho_PadItem, ho_TailRegDilated, out ho_PadMinusRejects);
                            {
                                // The result goes to a temporary before the old region is disposed
                                // and replaced, so the region is rebuilt in place without leaking
                                // the previous object.
                                HObject ExpTmpOutVar_0;
                                HOperatorSet.Difference(ho_PadMinusRejects, ho_i_RejectReg, out ExpTmpOutVar_0);
                                ho_PadMinusRejects.Dispose();
                                ho_PadMinusRejects = ExpTmpOutVar_0;
                            }
                            ho_InspectRing.Dispose();
                            // Subtracting the dilated ball leaves the pad surface around the ball.
                            // A larger hv_i_ballDilationSize pushes the inspected area further
                            // from the ball edge.
                            HOperatorSet.Difference(ho_PadMinusRejects, ho_BallExpansion, out ho_InspectRing);
                            ho_DomainForThreshold.Dispose();
                            //对检测区域进行范围的定义
                            HOperatorSet.ReduceDomain(ho_i_Image, ho_InspectRing, out ho_DomainForThreshold);
                            ho_SurfaceBlob.Dispose();
                            //在检测区域进行Adaptive_Threshold 并求取阈值
                            HTV_Adaptive_Threshold_Opt(ho_DomainForThreshold, out ho_SurfaceBlob, hv_i_AdaptiveMethod,
                                hv_i_BlockSize, hv_i_Contrast, hv_i_LightOrDark, out hv_ThreshErrCode, out hv_ThreshErrStr);

                            // hv_ThreshErrCode equal to 0 means the threshold succeeded. Any other value
                            // aborts the whole call with hv_ThreshErrStr appended to the message.
                            if ((int)(hv_ThreshErrCode.TupleEqual(0)) != 0)
                            {
                                // Reset to empty so that the previous ball's blobs are not passed
                                // into HTV_BLOB_Extract.
                                ho_DefectRegion.Dispose();
                                HOperatorSet.GenEmptyObj(out ho_DefectRegion);
                                //对检测区域进行Blob_Extract
                                {
                                    HObject ExpTmpOutVar_0;
                                    HTV_BLOB_Extract(ho_SurfaceBlob, ho_InspectRing, ho_DefectRegion,
                                        out ExpTmpOutVar_0, hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth,
                                        hv_i_MinArea, hv_i_SelOperation, out hv_ErrCode1, out hv_ErrStr1);
                                    ho_DefectRegion.Dispose();
                                    ho_DefectRegion = ExpTmpOutVar_0;
                                }
                                // The number of returned blobs, together with hv_ErrCode1, chooses
                                // among the three branches below.
                                HOperatorSet.CountObj(ho_DefectRegion, out hv_DefectNum);

                                // Success with at least one blob marks the ball dirty, success
                                // with none clears the slot, and a nonzero hv_ErrCode1 aborts the
                                // whole call.
                                if ((int)(new HTuple(hv_ErrCode1.TupleEqual(0)).TupleAnd(new HTuple(hv_DefectNum.TupleGreaterEqual(
                                    1)))) != 0)
                                {
                                    ho_DefectRegionU.Dispose();
                                    // The blobs are merged so that each ball's fail entry holds a
                                    // single object.
                                    HOperatorSet.Union1(ho_DefectRegion, out ho_DefectRegionU);

                                    //attention hvec_o_FailReg是一个hObj类型的vectors，每个元素包含一个对象序列，这里只有一个对象
                                    hvec_o_FailReg[hv_Index] = new HObjectVector(ho_DefectRegionU.CopyObj(1,
                                        -1));
                                    //attention hvec_o_DefectType 是最终要判定的复判信息
                                    hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple(31));
                                    //attention hvec_o_DefectImgIdx 是最终输出的图像索引信息，一个Tuple,
                                    hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(hv_i_ImgIdx).Clone();
                                    // AreaCenter runs on the unmerged blobs, so area, row and
                                    // column are tuples with one value per blob. For two blobs,
                                    // the area tuple has two entries.
                                    HOperatorSet.AreaCenter(ho_DefectRegion, out hv_AreaCenter_Area, out hv_AreaCenter_Row,
                                        out hv_AreaCenter_Column);
                                    hvec_o_DefectValue[hv_Index][3] = new HTupleVector(1).Insert(0, new HTupleVector(
                                        hv_AreaCenter_Area)).Insert(1, new HTupleVector(hv_AreaCenter_Row)).Insert(
                                        2, new HTupleVector(hv_AreaCenter_Column));
                                }
                                else if ((int)(new HTuple(hv_ErrCode1.TupleEqual(0)).TupleAnd(
                                    new HTuple(hv_DefectNum.TupleEqual(0)))) != 0)
                                {
                                    // Resets the ball to its preset state and writes zeros as
                                    // area, row and column, the same as the zero-area case.
                                    hvec_o_FailReg[hv_Index] = new HObjectVector(ho_EmptyObj.CopyObj(
                                        1, -1));
                                    hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple());
                                    hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(new HTuple());
                                    hvec_o_DefectValue[hv_Index][3] = new HTupleVector(1).Insert(0, new HTupleVector(
                                        new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                }
                                else
                                {
                                    // Balls before this one keep their results, and balls after it
                                    // stay at their preset empty outputs.
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = ("Fail to Surface Blob_Extract--" + hv_ErrStr1);
                                    return;
                                }
                            }
                            else
                            {
                                hv_o_ErrCode = -1;
                                // hv_ThreshErrStr is appended with no separator.
                                hv_o_ErrStr = ("Fail to Surface threshold" + hv_ThreshErrStr);
                                return;
                            }
                        }
                        else
                        {
                            hvec_o_FailReg[hv_Index] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1));
                            hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple());
                            hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(new HTuple());
                            hvec_o_DefectValue[hv_Index][3] = new HTupleVector(1).Insert(0, new HTupleVector(
                                new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                    }
                }
                else
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "ball number is not equal to pad number";
                    return;
                }

                //判断AOI有无缺陷
                hv_Sum = 0;
                // The bound is the current length of the defect type vector, which includes every
                // slot filled during the preset.
                HTuple end_val103 = new HTuple(hvec_o_DefectType.Length) - 1;
                HTuple step_val103 = 1;
                for (hv_Index3 = 0; hv_Index3.Continue(end_val103, step_val103); hv_Index3 = hv_Index3.TupleAdd(step_val103))
                {
                    // Each dirty ball adds 31 to the sum, so two dirty balls give 62, and any
                    // positive total returns 1.
                    hv_DefectType_Temp = hvec_o_DefectType[hv_Index3].T.Clone();
                    HOperatorSet.TupleSum(hv_DefectType_Temp, out hv_Sum_Temp);
                    hv_Sum = hv_Sum + hv_Sum_Temp;
                }
                if ((int)(hv_Sum.TupleGreater(0)) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "AroundBond is dirty";
                    return;
                }
                else
                {
                    // Reached only when no inspected ball yielded a blob and no threshold or blob
                    // extraction failed. Zero-area balls count as clear.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "AroundBond is clear";
                    return;
                }
            }
            finally
            {
                // ho_EmptyObj is disposed here, but the output vectors hold separate copies made
                // with CopyObj.
                ho_BondContoursItem.Dispose();
                ho_DefectRegion.Dispose();
                ho_BallExpansion.Dispose();
                ho_TailRegDilated.Dispose();
                ho_PadItem.Dispose();
                ho_PadMinusRejects.Dispose();
                ho_DomainForThreshold.Dispose();
                ho_InspectRing.Dispose();
                ho_SurfaceBlob.Dispose();
                ho_DefectRegionU.Dispose();
                ho_EmptyObj.Dispose();
            }
        }
    }
}
