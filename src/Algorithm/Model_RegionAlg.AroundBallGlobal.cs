/*
 * Checks the ring of pad surface left around each bond ball for foreign matter and reports a
 * result per pad. Pad i is paired with ball i by position. For each pair with a non-empty ball,
 * the inspected region is the pad minus the slightly grown tail region, the reject region and the
 * ball grown by ballDilationSize. The image reduced to that region goes through
 * HTV_Global_Threshold and then HTV_BLOB_Extract. Per-pad results live in parallel vectors indexed
 * from 0 (fail region, defect type, image index, defect values); they are seeded empty and
 * overwritten pad by pad, and a final pass sums the defect types to set the overall result.
 */
using System.Linq;
using HalconDotNet;


namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Inspects the ring around each bond ball on its own pad for foreign matter. The pad and
        /// bond region counts must match, and ball i is paired with pad i by order. ErrCode is 0
        /// when all pads are clean and 1 when any pad is dirty. It is -1 on a count mismatch, a
        /// threshold failure or, when no pad is dirty, a blob-extraction failure, and HALCON errors
        /// are rethrown.
        /// </summary>
        public static void HTV_AroundBallSeg_Inspect_Global(HObject ho_i_Image, HObject ho_i_PadContours,
            HObject ho_i_BondContours, HObject ho_i_RejectReg, HObject ho_i_TailReg, out HObjectVector hvec_o_FailReg,
            HTuple hv_i_ObjNum, HTuple hv_i_ballDilationSize, HTuple hv_i_ThreshGray, HTuple hv_i_ThresholdInorOut,
            HTuple hv_i_MorphSize, HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea,
            HTuple hv_i_SelOperation, HTuple hv_i_ImgIdx, HTupleVector hvec_i_DefectValue,
            out HTupleVector hvec_o_DefectType, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_Rectangle, ho_EmptyFailReg;
            HObject ho_Pad, ho_BallDilated, ho_TailDilated = null, ho_R2 = null, ho_R3 = null;
            HObject ho_R4 = null, ho_Image_Reduced = null, ho_RegionSelect = null;
            HObject ho_RegionOR = null, ho_EmptyObj = null, ho_RegionBlob = null;
            HObject ho_RegionUnion = null;

            // Local control variables 

            HTuple hv_PadNum = new HTuple(), hv_I = new HTuple();
            HTuple hv_BallNum = new HTuple(), hv_Area = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_ErrCode = new HTuple(), hv_ExceptionText = new HTuple();
            HTuple hv_BlobErrCode = new HTuple(), hv_BlobExceptionText = new HTuple();
            HTuple hv_DefectNum = new HTuple(), hv_Area1 = new HTuple();
            HTuple hv_Row1 = new HTuple(), hv_Column1 = new HTuple();
            HTuple hv_NumSum = new HTuple(), hv_DefectTypeOfSlot = new HTuple();
            HTuple hv_Sum = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            HOperatorSet.GenEmptyObj(out ho_EmptyFailReg);
            HOperatorSet.GenEmptyObj(out ho_RegionSelect);
            HOperatorSet.GenEmptyObj(out ho_Pad);
            HOperatorSet.GenEmptyObj(out ho_BallDilated);
            HOperatorSet.GenEmptyObj(out ho_TailDilated);
            HOperatorSet.GenEmptyObj(out ho_R2);
            HOperatorSet.GenEmptyObj(out ho_R3);
            HOperatorSet.GenEmptyObj(out ho_R4);
            HOperatorSet.GenEmptyObj(out ho_Image_Reduced);
            HOperatorSet.GenEmptyObj(out ho_RegionOR);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_RegionBlob);
            HOperatorSet.GenEmptyObj(out ho_RegionUnion);
            hvec_o_FailReg = new HObjectVector(1);
            try
            {
                ho_Rectangle.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_Rectangle);
                ho_EmptyFailReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyFailReg);
                //区域list，2维 1个 0个
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Gives the fail-region vector a slot 0 holding the empty object even when
                    // ObjNum is 0; the loop below then reseeds slots 0 to ObjNum-1.
                    hvec_o_FailReg = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyFailReg))));
                }

                //记录缺陷类型的tuple，和hvec_o_FailReg同一个层级
                //应该每一级有几个缺陷类型
                hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                // Defect values start as a copy of the caller's vector, so only entry 3 of each
                // processed pad slot is replaced below and every other entry passes through
                // unchanged.
                hvec_o_DefectValue = hvec_i_DefectValue.Clone(); ;
                // Seeds slots 0 to ObjNum-1 with an empty region and empty type and image-index
                // tuples. With ObjNum 0 the test 0 <= -1 fails at once. Pads never written later,
                // for example after an early return, keep these seeded values.
                for (hv_I = 0; (int)hv_I <= (int)(hv_i_ObjNum - 1); hv_I = (int)hv_I + 1)
                {
                    hvec_o_FailReg[hv_I] = new HObjectVector(ho_EmptyFailReg.CopyObj(1, -1));
                    hvec_o_DefectType[hv_I] = new HTupleVector(new HTuple());
                    hvec_o_DefectImgIdx[hv_I] = new HTupleVector(new HTuple());
                }
                //***********正式开始********************
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                HOperatorSet.CountObj(ho_i_PadContours, out hv_PadNum);
                HOperatorSet.CountObj(ho_i_BondContours, out hv_BallNum);
                // Ball and pad counts must be equal because they are paired by position; with 3
                // pads and 2 balls the method returns -1 and every slot stays as seeded.
                if ((int)(new HTuple(hv_BallNum.TupleEqual(hv_PadNum))) != 0)
                {
                    for (hv_I = 1; (int)hv_I <= (int)(hv_PadNum); hv_I = (int)hv_I + 1)
                    {
                        ho_RegionSelect.Dispose();
                        HOperatorSet.SelectObj(ho_i_BondContours, out ho_RegionSelect, hv_I);
                        HOperatorSet.AreaCenter(ho_RegionSelect, out hv_Area, out hv_Row, out hv_Column);
                        // A ball region with area 0 is not inspected; the else branch below
                        // records that pad as clean.
                        if ((int)(new HTuple(hv_Area.TupleNotEqual(0))) != 0)
                        {
                            ho_Pad.Dispose();
                            HOperatorSet.SelectObj(ho_i_PadContours, out ho_Pad, hv_I);
                            ho_BallDilated.Dispose();
                            // Grows the ball so its rim is cut out of the ring; a larger
                            // ballDilationSize leaves a narrower band to inspect.
                            HOperatorSet.DilationCircle(ho_RegionSelect, out ho_BallDilated, hv_i_ballDilationSize);
                            //                            *膨胀排除tail区域,膨胀0.5个像素，保证包含到端头上的球缺陷
                            ho_TailDilated.Dispose();
                            HOperatorSet.DilationCircle(ho_i_TailReg, out ho_TailDilated, 0.5);
                            ho_R2.Dispose();
                            // R2, R3 and R4 remove, in turn, the tail, the reject region and the
                            // grown ball from this pad; R4 is the ring that is thresholded and is
                            // also handed to blob extraction.
                            HOperatorSet.Difference(ho_Pad, ho_TailDilated, out ho_R2);
                            ho_R3.Dispose();
                            HOperatorSet.Difference(ho_R2, ho_i_RejectReg, out ho_R3);
                            ho_R4.Dispose();
                            HOperatorSet.Difference(ho_R3, ho_BallDilated, out ho_R4);
                            ho_Image_Reduced.Dispose();
                            // Restricting the image domain to R4 limits thresholding to the ring,
                            // so gray values on the ball, the tail or the reject area cannot
                            // produce defects.
                            HOperatorSet.ReduceDomain(ho_i_Image, ho_R4, out ho_Image_Reduced);
                            //                            *图像和区域一一对应
                            ho_RegionOR.Dispose();
                            HTV_Global_Threshold(ho_Image_Reduced, out ho_RegionOR, hv_i_ThreshGray, hv_i_ThresholdInorOut,
                                hv_i_MorphSize, out hv_ErrCode, out hv_ExceptionText);
                            // Only an error code of 0 from thresholding counts as success; any
                            // other value ends the whole method at once.
                            if ((int)(new HTuple(hv_ErrCode.TupleEqual(0))) != 0)
                            {
                                ho_EmptyObj.Dispose();
                                // A fresh empty object is passed as the third region argument of
                                // blob extraction for each pad.
                                HOperatorSet.GenEmptyObj(out ho_EmptyObj);
                                ho_RegionBlob.Dispose();
                                HTV_BLOB_Extract(ho_RegionOR, ho_R4, ho_EmptyObj, out ho_RegionBlob, hv_i_CloseSize,
                                    hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, out hv_BlobErrCode,
                                    out hv_BlobExceptionText);
                                HOperatorSet.CountObj(ho_RegionBlob, out hv_DefectNum);
                                // Three outcomes follow: extraction succeeded with at least one
                                // blob (dirty), succeeded with none (clean), or failed.
                                if ((int)((new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(new HTuple(hv_DefectNum.TupleGreaterEqual(
                                    1)))) != 0)
                                {
                                    ho_RegionUnion.Dispose();
                                    // All blobs of the pad are merged so that each slot holds a
                                    // single fail region.
                                    HOperatorSet.Union1(ho_RegionBlob, out ho_RegionUnion);
                                    hvec_o_FailReg[hv_I - 1] = new HObjectVector(ho_RegionUnion.CopyObj(1, -1));
                                    // 31 is the defect type written for a dirty ring, and the
                                    // final sum depends on it being above zero.
                                    hvec_o_DefectType[hv_I - 1] = new HTupleVector(new HTuple(31));
                                    hvec_o_DefectImgIdx[hv_I - 1] = new HTupleVector(hv_i_ImgIdx).Clone();
                                    // AreaCenter over several blobs gives one area, row and column
                                    // per blob, so with two blobs entry 3 becomes three tuples of
                                    // two values each.
                                    HOperatorSet.AreaCenter(ho_RegionBlob, out hv_Area1, out hv_Row1, out hv_Column1);
                                    hvec_o_DefectValue[hv_I - 1][3] = new HTupleVector(1).Insert(0, new HTupleVector(hv_Area1))
                                        .Insert(1, new HTupleVector(hv_Row1)).Insert(2, new HTupleVector(hv_Column1));
                                }
                                else if ((int)((new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(new HTuple(
                                    hv_DefectNum.TupleEqual(0)))) != 0)
                                {
                                    hvec_o_FailReg[hv_I - 1] = new HObjectVector(ho_EmptyFailReg.CopyObj(1, -1));
                                    //仍然需要把它们保存进去，因为后面要对  0个 的缺陷数量做统计
                                    hvec_o_DefectType[hv_I - 1] = new HTupleVector(new HTuple());
                                    hvec_o_DefectImgIdx[hv_I - 1] = new HTupleVector(new HTuple());
                                    // A clean pad gets zero area, row and column in entry 3 rather
                                    // than empty tuples.
                                    hvec_o_DefectValue[hv_I - 1][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1,
                                        new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                                }
                                else
                                {
                                    // A blob failure sets -1 but does not stop the loop. The slot
                                    // keeps its seeded empty values and its copied input entry 3.
                                    // If no other pad is dirty, the final branch keeps -1; if one
                                    // is, the code becomes 1.
                                    hv_o_ErrCode = -1;
                                    hv_o_ErrStr = "Fail to Surface Blob_Extract--" + hv_BlobExceptionText;
                                }
                            }
                            else
                            {
                                hv_o_ErrCode = -1;
                                hv_o_ErrStr = "Fail to Surface threshold" + hv_ExceptionText;
                                // Every exit path disposes each local iconic object. Output slots
                                // were filled with CopyObj results rather than these locals, so
                                // disposing the locals here leaves the outputs intact.
                                ho_Rectangle.Dispose();
                                ho_EmptyFailReg.Dispose();
                                ho_RegionSelect.Dispose();
                                ho_Pad.Dispose();
                                ho_BallDilated.Dispose();
                                ho_TailDilated.Dispose();
                                ho_R2.Dispose();
                                ho_R3.Dispose();
                                ho_R4.Dispose();
                                ho_Image_Reduced.Dispose();
                                ho_RegionOR.Dispose();
                                ho_EmptyObj.Dispose();
                                ho_RegionBlob.Dispose();
                                ho_RegionUnion.Dispose();

                                // Pads after this one are left unprocessed and keep their seeded
                                // values.
                                return;
                            }
                        }
                        else
                        {
                            //包含了bond球丢失，即没有ball，pad大小大于阈值，但是比例大于阈值的情况
                            hvec_o_FailReg[hv_I - 1] = new HObjectVector(ho_EmptyFailReg.CopyObj(1, -1));
                            //仍然需要把它们保存进去，因为后面要对  0个 的缺陷数量做统计
                            hvec_o_DefectType[hv_I - 1] = new HTupleVector(new HTuple());
                            hvec_o_DefectImgIdx[hv_I - 1] = new HTupleVector(new HTuple());
                            hvec_o_DefectValue[hv_I - 1][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1,
                                new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                        }
                    }
                }
                else
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "ball number is not equal to pad number";
                    ho_Rectangle.Dispose();
                    ho_EmptyFailReg.Dispose();
                    ho_RegionSelect.Dispose();
                    ho_Pad.Dispose();
                    ho_BallDilated.Dispose();
                    ho_TailDilated.Dispose();
                    ho_R2.Dispose();
                    ho_R3.Dispose();
                    ho_R4.Dispose();
                    ho_Image_Reduced.Dispose();
                    ho_RegionOR.Dispose();
                    ho_EmptyObj.Dispose();
                    ho_RegionBlob.Dispose();
                    ho_RegionUnion.Dispose();

                    return;
                }
                //****综合判断异常
                hv_NumSum = 0;
                // Sums the defect types over all slots. Each dirty slot holds 31, so two dirty
                // pads give NumSum 62, and any dirty pad makes the sum positive.
                for (hv_I = 0; (int)hv_I <= (int)((new HTuple(hvec_o_DefectType.Length)) - 1); hv_I = (int)hv_I + 1)
                {
                    hv_DefectTypeOfSlot = hvec_o_DefectType[hv_I].T.Clone();
                    HOperatorSet.TupleSum(hv_DefectTypeOfSlot, out hv_Sum);
                    hv_NumSum = hv_NumSum + hv_Sum;
                }
                // A dirty pad yields 1 even when blob extraction on another pad has already set
                // -1.
                if ((int)(new HTuple(hv_NumSum.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "AroundBond is dirty";
                    ho_Rectangle.Dispose();
                    ho_EmptyFailReg.Dispose();
                    ho_RegionSelect.Dispose();
                    ho_Pad.Dispose();
                    ho_BallDilated.Dispose();
                    ho_TailDilated.Dispose();
                    ho_R2.Dispose();
                    ho_R3.Dispose();
                    ho_R4.Dispose();
                    ho_Image_Reduced.Dispose();
                    ho_RegionOR.Dispose();
                    ho_EmptyObj.Dispose();
                    ho_RegionBlob.Dispose();
                    ho_RegionUnion.Dispose();

                    return;
                }
                else
                {
                    // Keeps a -1 from a blob failure. Any other code, including the -2
                    // placeholder, becomes 0.
                    if ((int)(new HTuple(hv_o_ErrCode.TupleNotEqual(-1))) != 0)
                    {
                        hv_o_ErrCode = 0;
                        hv_o_ErrStr = "AroundBond is clear";
                    }
                    ho_Rectangle.Dispose();
                    ho_EmptyFailReg.Dispose();
                    ho_RegionSelect.Dispose();
                    ho_Pad.Dispose();
                    ho_BallDilated.Dispose();
                    ho_TailDilated.Dispose();
                    ho_R2.Dispose();
                    ho_R3.Dispose();
                    ho_R4.Dispose();
                    ho_Image_Reduced.Dispose();
                    ho_RegionOR.Dispose();
                    ho_EmptyObj.Dispose();
                    ho_RegionBlob.Dispose();
                    ho_RegionUnion.Dispose();

                    return;
                }
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_Rectangle.Dispose();
                ho_EmptyFailReg.Dispose();
                ho_RegionSelect.Dispose();
                ho_Pad.Dispose();
                ho_BallDilated.Dispose();
                ho_TailDilated.Dispose();
                ho_R2.Dispose();
                ho_R3.Dispose();
                ho_R4.Dispose();
                ho_Image_Reduced.Dispose();
                ho_RegionOR.Dispose();
                ho_EmptyObj.Dispose();
                ho_RegionBlob.Dispose();
                ho_RegionUnion.Dispose();

                // Cleanup runs before the HALCON error is rethrown, and on this path the caller
                // receives the exception instead of an error code.
                throw HDevExpDefaultException;
            }
        }
    }
}
