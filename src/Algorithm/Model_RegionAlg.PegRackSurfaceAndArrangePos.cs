/*
 * Uses HALCON to judge whether a peg rack surface is dirty and to reposition template match
 * results. HTV_PegRack_Surface_ExistRejectReg maps the inspect, sub and reject regions from model
 * to image coordinates and drops the reject areas. It removes the pixels that pass the gray
 * threshold, erodes what is left, and hands that image to HTV_Adaptive_Threshold and then
 * HTV_BLOB_Extract. It turns their status and the blob count into an error code and message.
 * HTV_Arrange_Pos maps the negated model origin through each match pose to get one adjusted row
 * and column per match.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Result contract: hv_o_ErrCode is 1 with "PegRack-Surface is dirty" when at least one
        /// blob is found, 0 when none is found, and -1 on bad parameters or a failing helper.
        /// ho_o_Targets holds the found blobs, or an empty object when a parameter check fails.
        /// </summary>
        public static void HTV_PegRack_Surface_ExistRejectReg(HObject ho_i_Image,
            HObject ho_i_InspectReg, HObject ho_i_RejectRegs, HObject ho_i_SubReg, out HObject ho_o_Targets,
            HTuple hv_i_HomMatMod2Img, HTuple hv_i_GrayThresh, HTuple hv_i_CloseOrOpenSize,
            HTuple hv_i_LightOrDark, HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize,
            HTuple hv_i_Contrast, HTuple hv_i_CloseSize, HTuple hv_i_MinLength,
            HTuple hv_i_MinWidth, HTuple hv_i_MinArea, HTuple hv_i_SelOperation, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {
            // Every iconic local is disposed before each return, so a new local needs a Dispose
            // call on every exit path.
            HObject ho_ImageSub, ho_RegionAll = null, ho_RegionSub = null;
            HObject ho_RejectRegTrans, ho_RejectRegUnion = null, ho_RegionInspect = null;
            HObject ho_ImageInspect = null, ho_RegionThreshold = null;
            HObject ho_RegionOpening = null, ho_RegionClosing = null, ho_RegionDiffer = null;
            HObject ho_RegionErosion = null, ho_ImageErosion = null, ho_ImageAdaptive_Threhold = null;

            HTuple hv_Length = null, hv_GrayThresh = new HTuple(), hv_GrayThresh2 = new HTuple();
            HTuple hv_StatusCode = new HTuple(), hv_StatusStr = new HTuple(), hv_Num = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            HOperatorSet.GenEmptyObj(out ho_ImageSub);
            HOperatorSet.GenEmptyObj(out ho_RegionAll);
            HOperatorSet.GenEmptyObj(out ho_RegionSub);
            HOperatorSet.GenEmptyObj(out ho_RejectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_RejectRegUnion);
            HOperatorSet.GenEmptyObj(out ho_RegionInspect);
            HOperatorSet.GenEmptyObj(out ho_ImageInspect);
            HOperatorSet.GenEmptyObj(out ho_RegionThreshold);
            HOperatorSet.GenEmptyObj(out ho_RegionOpening);
            HOperatorSet.GenEmptyObj(out ho_RegionClosing);
            HOperatorSet.GenEmptyObj(out ho_RegionDiffer);
            HOperatorSet.GenEmptyObj(out ho_RegionErosion);
            HOperatorSet.GenEmptyObj(out ho_ImageErosion);
            HOperatorSet.GenEmptyObj(out ho_ImageAdaptive_Threhold);
            // From here ho_o_Targets is an empty object, and it stays empty on both
            // parameter-check returns.
            ho_o_Targets.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Targets);

            hv_o_ErrCode = new HTuple();
            hv_o_ErrStr = new HTuple();
            // -2 is the preset code until a check or result overwrites it.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            // An empty gray threshold tuple is rejected before any region work starts.
            if ((int)(new HTuple(((hv_i_GrayThresh.TupleLength())).TupleLess(1))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "paras illegal";
                ho_ImageSub.Dispose();
                ho_RegionAll.Dispose();
                ho_RegionSub.Dispose();
                ho_RejectRegTrans.Dispose();
                ho_RejectRegUnion.Dispose();
                ho_RegionInspect.Dispose();
                ho_ImageInspect.Dispose();
                ho_RegionThreshold.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionDiffer.Dispose();
                ho_RegionErosion.Dispose();
                ho_ImageErosion.Dispose();
                ho_ImageAdaptive_Threhold.Dispose();
                return;
            }

            // The morphology radius must be given and be at least 1, because it drives the
            // opening, the closing and the erosion below. The message calls it i_OpeningSize.
            if ((int)((new HTuple(((hv_i_CloseOrOpenSize.TupleLength())).TupleLess(1))).TupleOr(
                new HTuple(hv_i_CloseOrOpenSize.TupleLess(1)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_OpeningSize must greater than 0";
                ho_ImageSub.Dispose();
                ho_RegionAll.Dispose();
                ho_RegionSub.Dispose();
                ho_RejectRegTrans.Dispose();
                ho_RejectRegUnion.Dispose();
                ho_RegionInspect.Dispose();
                ho_ImageInspect.Dispose();
                ho_RegionThreshold.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionDiffer.Dispose();
                ho_RegionErosion.Dispose();
                ho_ImageErosion.Dispose();
                ho_ImageAdaptive_Threhold.Dispose();
                return;
            }
            //**--GRAY BASED METHOD--
            hv_Length = new HTuple(hv_i_GrayThresh.TupleLength());
            // A single threshold becomes an open-ended band. For example, 200 with "light" gives
            // 200..255, and 60 with "dark" gives 0..60.
            if ((int)(new HTuple(hv_Length.TupleEqual(1))) != 0)
            {
                if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("light"))) != 0)
                {
                    hv_GrayThresh = hv_i_GrayThresh.Clone();
                    hv_GrayThresh2 = 255;
                }
                else
                {
                    hv_GrayThresh = 0;
                    hv_GrayThresh2 = hv_i_GrayThresh.Clone();
                }
            }
            else if ((int)(new HTuple(hv_Length.TupleEqual(2))) != 0)
            {
                // Two values are used directly as the lower and upper gray bounds.
                hv_GrayThresh = hv_i_GrayThresh[0];
                hv_GrayThresh2 = hv_i_GrayThresh[1];
            }

            // All regions are mapped with the same matrix so that they stay aligned with each
            // other in image coordinates.
            ho_RegionAll.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_RegionAll, hv_i_HomMatMod2Img,
                "nearest_neighbor");
            ho_ImageSub.Dispose();
            // ImageSub keeps the whole transformed inspect area as its domain, and it is cut down
            // again later to the eroded region.
            HOperatorSet.ReduceDomain(ho_i_Image, ho_RegionAll, out ho_ImageSub);


            ho_RegionSub.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_SubReg, out ho_RegionSub, hv_i_HomMatMod2Img,
                "nearest_neighbor");


            ho_RejectRegTrans.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_RejectRegs, out ho_RejectRegTrans,
                hv_i_HomMatMod2Img, "nearest_neighbor");

            ho_RejectRegUnion.Dispose();
            // The reject regions are merged into one so that a single Difference removes all of
            // them.
            HOperatorSet.Union1(ho_RejectRegTrans, out ho_RejectRegUnion);

            ho_RegionInspect.Dispose();
            // RegionInspect is the inspect area minus every reject region, and it limits the
            // thresholding.
            HOperatorSet.Difference(ho_RegionAll, ho_RejectRegUnion, out ho_RegionInspect);


            ho_ImageInspect.Dispose();
            HOperatorSet.ReduceDomain(ho_ImageSub, ho_RegionInspect, out ho_ImageInspect);


            ho_RegionThreshold.Dispose();
            // This selects pixels with gray values from hv_GrayThresh up to hv_GrayThresh2.
            HOperatorSet.Threshold(ho_ImageInspect, out ho_RegionThreshold, hv_GrayThresh, hv_GrayThresh2);

            ho_RegionOpening.Dispose();
            // An opening followed by a closing with the same radius drops thresholded specks
            // smaller than that radius, then fills small gaps in what remains.
            HOperatorSet.OpeningCircle(ho_RegionThreshold, out ho_RegionOpening, hv_i_CloseOrOpenSize);

            ho_RegionClosing.Dispose();
            HOperatorSet.ClosingCircle(ho_RegionOpening, out ho_RegionClosing, hv_i_CloseOrOpenSize);

            ho_RegionDiffer.Dispose();
            // Removing the smoothed threshold result leaves only the part of the inspection area
            // outside that gray band.
            HOperatorSet.Difference(ho_RegionInspect, ho_RegionClosing, out ho_RegionDiffer);


            ho_RegionErosion.Dispose();
            // Erosion by the same radius shrinks that part inward, so its borders with the removed
            // features and the inspect edges are not examined.
            HOperatorSet.ErosionCircle(ho_RegionDiffer, out ho_RegionErosion, hv_i_CloseOrOpenSize);

            ho_ImageErosion.Dispose();
            // The domain comes from ImageSub. RegionErosion lies inside RegionInspect, so the
            // reject areas stay excluded.
            HOperatorSet.ReduceDomain(ho_ImageSub, ho_RegionErosion, out ho_ImageErosion);
            ho_ImageAdaptive_Threhold.Dispose();
            // The adaptive step gets the same light or dark setting as the gray threshold and
            // reports success as status 0.
            HTV_Adaptive_Threshold(ho_ImageErosion, out ho_ImageAdaptive_Threhold, hv_i_AdaptiveMethod,
                hv_i_BlockSize, hv_i_Contrast, hv_i_LightOrDark, out hv_StatusCode, out hv_StatusStr);

            if ((int)(new HTuple(hv_StatusCode.TupleEqual(0))) != 0)
            {
                ho_o_Targets.Dispose();
                // Blob extraction is given the full transformed inspect region and the sub region,
                // not the reduced RegionInspect.
                HTV_BLOB_Extract(ho_ImageAdaptive_Threhold, ho_RegionAll, ho_RegionSub,
                    out ho_o_Targets, hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth,
                    hv_i_MinArea, hv_i_SelOperation, out hv_StatusCode, out hv_StatusStr);

                // The blob count and the status together decide the outcome below.
                HOperatorSet.CountObj(ho_o_Targets, out hv_Num);
                // Any blob, counted as 1 or more with a good status, marks the surface dirty and
                // returns the blobs in ho_o_Targets.
                if ((int)(new HTuple(hv_StatusCode.TupleEqual(0)).TupleAnd(new HTuple(hv_Num.TupleGreaterEqual(
                    1)))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "PegRack-Surface is dirty";
                    ho_ImageSub.Dispose();
                    ho_RegionAll.Dispose();
                    ho_RegionSub.Dispose();
                    ho_RejectRegTrans.Dispose();
                    ho_RejectRegUnion.Dispose();
                    ho_RegionInspect.Dispose();
                    ho_ImageInspect.Dispose();
                    ho_RegionThreshold.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_RegionClosing.Dispose();
                    ho_RegionDiffer.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_ImageErosion.Dispose();
                    ho_ImageAdaptive_Threhold.Dispose();
                    return;
                }
                else if ((int)(new HTuple(hv_StatusCode.TupleEqual(0)).TupleAnd(new HTuple(hv_Num.TupleEqual(
                    0)))) != 0)
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "PegRack-Surface is clear";
                    ho_ImageSub.Dispose();
                    ho_RegionAll.Dispose();
                    ho_RegionSub.Dispose();
                    ho_RejectRegTrans.Dispose();
                    ho_RejectRegUnion.Dispose();
                    ho_RegionInspect.Dispose();
                    ho_ImageInspect.Dispose();
                    ho_RegionThreshold.Dispose();
                    ho_RegionOpening.Dispose();
                    ho_RegionClosing.Dispose();
                    ho_RegionDiffer.Dispose();
                    ho_RegionErosion.Dispose();
                    ho_ImageErosion.Dispose();
                    ho_ImageAdaptive_Threhold.Dispose();
                    return;
                }
                else
                {
                    // A nonzero extraction status falls through to the shared cleanup at the end.
                    // Its message carries the helper's status string after "--".
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Fail to PegRack-Surface Blob_Extract--" + hv_StatusStr;
                }
            }
            else
            {
                hv_o_ErrCode = -1;
                // Here the helper's status string is appended with no separator.
                hv_o_ErrStr = "Fail to PegRack-Surface threshold" + hv_StatusStr;
                ho_ImageSub.Dispose();
                ho_RegionAll.Dispose();
                ho_RegionSub.Dispose();
                ho_RejectRegTrans.Dispose();
                ho_RejectRegUnion.Dispose();
                ho_RegionInspect.Dispose();
                ho_ImageInspect.Dispose();
                ho_RegionThreshold.Dispose();
                ho_RegionOpening.Dispose();
                ho_RegionClosing.Dispose();
                ho_RegionDiffer.Dispose();
                ho_RegionErosion.Dispose();
                ho_ImageErosion.Dispose();
                ho_ImageAdaptive_Threhold.Dispose();
                return;
            }
            // This cleanup is reached only from the failed blob extraction branch.
            ho_ImageSub.Dispose();
            ho_RegionAll.Dispose();
            ho_RegionSub.Dispose();
            ho_RejectRegTrans.Dispose();
            ho_RejectRegUnion.Dispose();
            ho_RegionInspect.Dispose();
            ho_ImageInspect.Dispose();
            ho_RegionThreshold.Dispose();
            ho_RegionOpening.Dispose();
            ho_RegionClosing.Dispose();
            ho_RegionDiffer.Dispose();
            ho_RegionErosion.Dispose();
            ho_ImageErosion.Dispose();
            ho_ImageAdaptive_Threhold.Dispose();

            return;
        }

       
        /// <summary>
        /// For each match pose, it returns where the point at the negated model origin lands. With
        /// origin (10,-5), angle 0 and a match at (100,200), the output is (90,205). With a nonzero
        /// angle, the offset is rotated before it is added.
        /// </summary>
        public static void HTV_Arrange_Pos(HTuple hv_i_ModelID, HTuple hv_i_ModelType, HTuple hv_i_Rows,
          HTuple hv_i_Cols, HTuple hv_i_Angles, out HTuple hv_o_Rows, out HTuple hv_o_Cols)
        {
            // Local control variables 
            HTuple hv_OriginROW = new HTuple(), hv_OriginCOL = new HTuple();
            HTuple hv_I = null, hv_HomMat2D = new HTuple();
            HTuple hv_RowTrans = new HTuple(), hv_ColTrans = new HTuple();

            hv_o_Rows = new HTuple();
            hv_o_Cols = new HTuple();

            // The model type picks which origin query runs, either "ncc" or "shape".
            if ((int)(new HTuple(hv_i_ModelType.TupleEqual("ncc"))) != 0)
            {
                HOperatorSet.GetNccModelOrigin(hv_i_ModelID, out hv_OriginROW, out hv_OriginCOL);
            }
            else if ((int)(new HTuple(hv_i_ModelType.TupleEqual("shape"))) != 0)
            {
                HOperatorSet.GetShapeModelOrigin(hv_i_ModelID, out hv_OriginROW, out hv_OriginCOL);
            }
            else
            {
                // Any other model type returns at once with empty output tuples.
                return;
            }


            hv_I = 0;
            // The loop count comes from hv_i_Rows, and hv_i_Cols and hv_i_Angles are read at the
            // same index, so they must be at least as long.
            while ((int)(new HTuple(hv_I.TupleLessEqual(new HTuple(hv_i_Rows.TupleLength()) - 1))) != 0)
            {
                // This rigid transform rotates by the match angle about (0,0) and then translates
                // to the match row and column.
                HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_i_Rows.TupleSelect(hv_I), hv_i_Cols.TupleSelect(
                    hv_I), hv_i_Angles.TupleSelect(hv_I), out hv_HomMat2D);
                // The origin is negated so that the offset is applied in the model's frame before
                // the pose places it in the image.
                HOperatorSet.AffineTransPoint2d(hv_HomMat2D, -hv_OriginROW, -hv_OriginCOL, out hv_RowTrans,
                    out hv_ColTrans);
                if (hv_o_Rows == null)
                    hv_o_Rows = new HTuple();
                // Assigning at index hv_I appends to the tuple, keeping the outputs in the same
                // order as the input matches.
                hv_o_Rows[hv_I] = hv_RowTrans;
                if (hv_o_Cols == null)
                    hv_o_Cols = new HTuple();
                hv_o_Cols[hv_I] = hv_ColTrans;
                hv_I = (int)hv_I + 1;
            }

            // Empty input tuples skip the loop and give empty outputs.
            return;
        }
    }
}
