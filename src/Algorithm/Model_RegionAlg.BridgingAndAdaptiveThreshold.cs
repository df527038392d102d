/*
 * Finds dirt on a bridging surface: it maps model-space regions into the image and runs a
 * two-stage threshold, and it also holds the local-contrast threshold that step uses plus a
 * variant of it. The first method moves the inspection, sub and reject regions through the
 * model-to-image matrix and removes the reject zones. It keeps dark pixels below a fixed gray
 * limit, shrinks that mask, and passes the masked image to HTV_Adaptive_Threshold;
 * HTV_BLOB_Extract's output regions are then counted as targets. Both threshold methods smooth the
 * image with a chosen filter to get a local background. They keep pixels that differ from that
 * background by at least a contrast value: brighter, darker, or (in the variant only) either. Each
 * method reports an error code and text: 0 is success or a clean surface, 1 a dirty surface, -1 a
 * failure, and -2 is only a start value.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        // Short Description: select the zone of the Bridging surface  
        public static void HTV_PegRack_Bridging_ExistRejectReg(HObject ho_i_Image, HObject ho_i_InspectReg,
            HObject ho_i_RejectRegs, HObject ho_i_SubReg, out HObject ho_o_Targets, HTuple hv_i_HomMatMod2Img,
            HTuple hv_i_GrayThresh, HTuple hv_i_CloseOrOpenSize, HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize,
            HTuple hv_i_Contrast, HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth,
            HTuple hv_i_MinArea, HTuple hv_i_SelOperation, HTuple hv_i_LightOrDark, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_InspectRegTrans, ho_ImageTempReduced, ho_SubRegTrans;
            HObject ho_RejectRegTrans, ho_RejectRegUnion, ho_InspectRegTransFinal;
            HObject ho_BridgingTempReduced, ho_BridgingTempThreaded, ho_BridgingTempOpenning;
            HObject ho_BridgingTempErosion = null, ho_Bridging_Auto_Thresholded = null;

            // Local control variables 

            HTuple hv_BlobErrCode = new HTuple();
            HTuple hv_TargetNum = new HTuple(), hv_ThreshErrCode;

            // Every iconic variable starts as an empty object, so each Dispose call below, which
            // always comes before a reassignment or a return, has a valid object to release on
            // whichever path is taken.
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            HOperatorSet.GenEmptyObj(out ho_InspectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_ImageTempReduced);
            HOperatorSet.GenEmptyObj(out ho_SubRegTrans);
            HOperatorSet.GenEmptyObj(out ho_RejectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_RejectRegUnion);
            HOperatorSet.GenEmptyObj(out ho_InspectRegTransFinal);
            HOperatorSet.GenEmptyObj(out ho_BridgingTempReduced);
            HOperatorSet.GenEmptyObj(out ho_BridgingTempThreaded);
            HOperatorSet.GenEmptyObj(out ho_BridgingTempOpenning);
            HOperatorSet.GenEmptyObj(out ho_BridgingTempErosion);
            HOperatorSet.GenEmptyObj(out ho_Bridging_Auto_Thresholded);

            ho_o_Targets.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_Targets);

            // These are start values only: every path that returns normally overwrites both, with
            // 1, 0 or -1 and a matching text.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //获取有效测量Region

            ho_InspectRegTrans.Dispose();
            // The inspection region is given in model coordinates, and the model-to-image matrix
            // places it on the current image. The sub and reject regions below go through the same
            // matrix and interpolation mode, so all three stay aligned with each other.
            HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_InspectRegTrans, hv_i_HomMatMod2Img, "nearest_neighbor");

            ho_ImageTempReduced.Dispose();
            // ImageTempReduced keeps the full transformed inspection area, and both later
            // ReduceDomain calls start from this image rather than from the original.
            HOperatorSet.ReduceDomain(ho_i_Image, ho_InspectRegTrans, out ho_ImageTempReduced);

            ho_SubRegTrans.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_SubReg, out ho_SubRegTrans, hv_i_HomMatMod2Img, "nearest_neighbor");

            ho_RejectRegTrans.Dispose();
            HOperatorSet.AffineTransRegion(ho_i_RejectRegs, out ho_RejectRegTrans,
                hv_i_HomMatMod2Img, "nearest_neighbor");

            ho_RejectRegUnion.Dispose();
            // The reject regions are merged into a single region, so one Difference removes all of
            // them from the inspection area at once.
            HOperatorSet.Union1(ho_RejectRegTrans, out ho_RejectRegUnion);

            ho_InspectRegTransFinal.Dispose();
            HOperatorSet.Difference(ho_InspectRegTrans, ho_RejectRegUnion, out ho_InspectRegTransFinal);

            ho_BridgingTempReduced.Dispose();
            // This first reduced image exists only to drive the fixed gray threshold; it is
            // released and replaced by the second ReduceDomain below.
            HOperatorSet.ReduceDomain(ho_ImageTempReduced, ho_InspectRegTransFinal, out ho_BridgingTempReduced);

            ho_BridgingTempThreaded.Dispose();
            // Keeps pixels with gray values from 0 up to hv_i_GrayThresh, the darker part of the
            // inspection area. With hv_i_GrayThresh 80, a pixel of 60 is kept and one of 100 is
            // dropped.
            HOperatorSet.Threshold(ho_BridgingTempReduced, out ho_BridgingTempThreaded, 0, hv_i_GrayThresh);

            ho_BridgingTempOpenning.Dispose();
            // An opening with a circle of radius hv_i_CloseOrOpenSize removes parts of the dark
            // mask narrower than that circle. The erosion after it pulls the remaining boundary
            // inward by the same radius. With radius 3, a 5-pixel-wide dark strip vanishes, and a
            // large dark patch keeps its interior but loses about 3 pixels along its edge.
            HOperatorSet.OpeningCircle(ho_BridgingTempThreaded, out ho_BridgingTempOpenning, hv_i_CloseOrOpenSize);
            ho_BridgingTempErosion.Dispose();
            HOperatorSet.ErosionCircle(ho_BridgingTempOpenning, out ho_BridgingTempErosion, hv_i_CloseOrOpenSize);

            ho_BridgingTempReduced.Dispose();
            // The second reduced image is the inspection image limited to the shrunken dark mask,
            // so the adaptive threshold only looks at pixels inside it.
            HOperatorSet.ReduceDomain(ho_ImageTempReduced, ho_BridgingTempErosion, out ho_BridgingTempReduced);

            ho_Bridging_Auto_Thresholded.Dispose();
            // Its error text is written straight into hv_o_ErrStr. On failure that text becomes
            // the suffix of the threshold failure message below; on success it is overwritten by
            // the blob step.
            HTV_Adaptive_Threshold(ho_BridgingTempReduced, out ho_Bridging_Auto_Thresholded, hv_i_AdaptiveMethod,
                hv_i_BlockSize, hv_i_Contrast, hv_i_LightOrDark, out hv_ThreshErrCode, out hv_o_ErrStr);

            // Only error code 0 from HTV_Adaptive_Threshold continues to blob extraction; any other
            // value is treated as a threshold failure.
            if ((int)(new HTuple(hv_ThreshErrCode.TupleEqual(0))) != 0)
            {
                ho_o_Targets.Dispose();
                // Blobs are passed ho_InspectRegTrans, the inspection region before the reject
                // zones were subtracted, and ho_SubRegTrans, the transformed sub-region.
                HTV_BLOB_Extract(ho_Bridging_Auto_Thresholded, ho_InspectRegTrans, ho_SubRegTrans, out ho_o_Targets,
                    hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation,
                    out hv_BlobErrCode, out hv_o_ErrStr);

                // The count of regions HTV_BLOB_Extract left in ho_o_Targets chooses between the
                // clean and dirty results.
                HOperatorSet.CountObj(ho_o_Targets, out hv_TargetNum);

                // Dirty needs both checks: HTV_BLOB_Extract returned code 0 (held in hv_BlobErrCode)
                // and at least one target region survived. Code 0 with no targets is the clean
                // case, and any nonzero code falls through to the failure branch.
                if ((int)(new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(new HTuple(hv_TargetNum.TupleGreaterEqual(1)))
                    != 0)
                {
                    // 1 marks a completed inspection that found dirt. ho_o_Targets is not
                    // disposed, so the caller receives the found regions.
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Bridging-Surface is dirty";

                    ho_InspectRegTrans.Dispose();
                    ho_ImageTempReduced.Dispose();
                    ho_SubRegTrans.Dispose();
                    ho_RejectRegTrans.Dispose();
                    ho_RejectRegUnion.Dispose();
                    ho_InspectRegTransFinal.Dispose();
                    ho_BridgingTempReduced.Dispose();
                    ho_BridgingTempThreaded.Dispose();
                    ho_BridgingTempOpenning.Dispose();
                    ho_BridgingTempErosion.Dispose();
                    ho_Bridging_Auto_Thresholded.Dispose();

                    return;
                }
                else if ((int)(new HTuple(hv_BlobErrCode.TupleEqual(0))).TupleAnd(
                    new HTuple(hv_TargetNum.TupleEqual(0))) != 0)
                {
                    // 0 means the inspection completed and nothing was found; ho_o_Targets holds
                    // no regions here.
                    hv_o_ErrCode = 0;    
                    hv_o_ErrStr = "Bridging-Surface is clear";

                    ho_InspectRegTrans.Dispose();
                    ho_ImageTempReduced.Dispose();
                    ho_SubRegTrans.Dispose();
                    ho_RejectRegTrans.Dispose();
                    ho_RejectRegUnion.Dispose();
                    ho_InspectRegTransFinal.Dispose();
                    ho_BridgingTempReduced.Dispose();
                    ho_BridgingTempThreaded.Dispose();
                    ho_BridgingTempOpenning.Dispose();
                    ho_BridgingTempErosion.Dispose();
                    ho_Bridging_Auto_Thresholded.Dispose();

                    return;
                }
                else
                {
                    // The blob step's message is appended without a separator, for example "Fail
                    // to Bridging-Surface Blob_Extract" directly followed by its text.
                    // ho_o_Targets keeps whatever HTV_BLOB_Extract produced, and control falls
                    // through to the shared cleanup at the end.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Fail to Bridging-Surface Blob_Extract" + hv_o_ErrStr;
                }

            }
            else
            {
                // ho_o_Targets is still the empty object created at the start. The callee's text
                // is appended directly, so "input image is null" gives "Fail to Bridging-Surface
                // thresholdinput image is null".
                hv_o_ErrCode = -1;//失败：ADAPTIVE-THRESHOLD-FAIL
                hv_o_ErrStr = "Fail to Bridging-Surface threshold" + hv_o_ErrStr;

                ho_InspectRegTrans.Dispose();
                ho_ImageTempReduced.Dispose();
                ho_SubRegTrans.Dispose();
                ho_RejectRegTrans.Dispose();
                ho_RejectRegUnion.Dispose();
                ho_InspectRegTransFinal.Dispose();
                ho_BridgingTempReduced.Dispose();
                ho_BridgingTempThreaded.Dispose();
                ho_BridgingTempOpenning.Dispose();
                ho_BridgingTempErosion.Dispose();
                ho_Bridging_Auto_Thresholded.Dispose();

                return;
            }


            // Only the blob-extraction failure path reaches this cleanup; the dirty, clean and
            // threshold-failure paths dispose everything and return earlier.
            ho_InspectRegTrans.Dispose();
            ho_ImageTempReduced.Dispose();
            ho_SubRegTrans.Dispose();
            ho_RejectRegTrans.Dispose();
            ho_RejectRegUnion.Dispose();
            ho_InspectRegTransFinal.Dispose();
            ho_BridgingTempReduced.Dispose();
            ho_BridgingTempThreaded.Dispose();
            ho_BridgingTempOpenning.Dispose();
            ho_BridgingTempErosion.Dispose();
            ho_Bridging_Auto_Thresholded.Dispose();

            return;
        }


        // Short Description: Threshold for bright or dark,accroding to i_ AdaptiveMethod  
        public static void HTV_Adaptive_Threshold(HObject ho_i_Image, out HObject ho_o_SegImage,
            HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize, HTuple hv_i_Contrast,
            HTuple hv_i_LightOrDark, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {


            // Local iconic variables 

            HObject ho_Image_filter = null, ho_ImageSub = null;

            // Local control variables 

            HTuple hv_ImgCount, hv_IsString;


            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            // Both temporaries start empty, so every early return can dispose them whether or not
            // a filter or difference image was made.
            HOperatorSet.GenEmptyObj(out ho_Image_filter);
            HOperatorSet.GenEmptyObj(out ho_ImageSub);
            ho_o_SegImage.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);

            // -2 is a start value only; each return below sets either 0 or -1 with a matching
            // text.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";

            // An image object holding no images is rejected before any filtering is tried.
            HOperatorSet.CountObj(ho_i_Image, out hv_ImgCount);
            if ((int)(new HTuple(hv_ImgCount.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is null";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                return;
            }

            HOperatorSet.TupleIsString(hv_i_AdaptiveMethod, out hv_IsString);
            if ((int)(new HTuple(hv_IsString.TupleEqual("false"))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_AdaptiveMethod must be string";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                return;
            }

            // An empty block-size tuple or a value below zero ends the call with -1 before any
            // filter runs.
            if ((int)((new HTuple(((new HTuple(hv_i_BlockSize.TupleLength()))).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_BlockSize.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_BlockSize must be greater than 0";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                return;
            }

            // Contrast is the minimum difference from the local background, on the same scale as
            // the gray values; an empty tuple or a value below zero is rejected the same way.
            if ((int)((new HTuple(((new HTuple(hv_i_Contrast.TupleLength()))).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_Contrast.TupleLess(0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_Contrast must be greater than 0";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                return;
            }

            // //perform adaptive threshold
            if ((int)(new HTuple(hv_i_AdaptiveMethod.TupleEqual("mean"))) != 0)
            {
                ho_Image_filter.Dispose();
                // The mean mask is hv_i_BlockSize + 3 wide and hv_i_BlockSize high, so it is not
                // square: BlockSize 15 averages over an 18 by 15 window.
                HOperatorSet.MeanImage(ho_i_Image, out ho_Image_filter, hv_i_BlockSize + 3, hv_i_BlockSize);
            }
            else if ((int)(new HTuple(hv_i_AdaptiveMethod.TupleEqual("gauss"))) != 0)
            {
                ho_Image_filter.Dispose();
                // GaussFilter takes hv_i_BlockSize directly as its filter size, with no offset
                // added.
                HOperatorSet.GaussFilter(ho_i_Image, out ho_Image_filter, hv_i_BlockSize);
            }
            else if ((int)(new HTuple(hv_i_AdaptiveMethod.TupleEqual("median"))) != 0)
            {
                ho_Image_filter.Dispose();
                // Median over a square mask whose radius is hv_i_BlockSize, with image borders
                // mirrored; BlockSize 5 gives an 11 by 11 window.
                HOperatorSet.MedianImage(ho_i_Image, out ho_Image_filter, "square", hv_i_BlockSize, "mirrored");
            }
            else
            {
                // Any method name other than "mean", "gauss" or "median" stops here with -1, after
                // the filter image was left empty.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "unsupport adaptive method";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();

                return;
            }

            if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("light"))) != 0)
            {
                ho_ImageSub.Dispose();
                // The filtered image serves as the local background, so image minus background is
                // large where a pixel is brighter than its surroundings. Multiplier 1 and offset 0
                // keep the raw difference, and for byte images negative differences clip to 0.
                HOperatorSet.SubImage(ho_i_Image, ho_Image_filter, out ho_ImageSub, 1, 0);
                ho_o_SegImage.Dispose();
                // Keeps pixels at least hv_i_Contrast above the background. With a local mean of
                // 110 and contrast 15, a pixel of 130 gives 20 and is kept, while 120 gives 10 and
                // is not.
                HOperatorSet.Threshold(ho_ImageSub, out ho_o_SegImage, hv_i_Contrast, 255);
            }
            else if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("dark"))) != 0)
            {
                ho_ImageSub.Dispose();
                // Dark mode swaps the operands, so background minus image is large where a pixel
                // is darker than its surroundings, and the same contrast threshold follows.
                HOperatorSet.SubImage(ho_Image_filter, ho_i_Image, out ho_ImageSub, 1, 0);
                ho_o_SegImage.Dispose();
                HOperatorSet.Threshold(ho_ImageSub, out ho_o_SegImage, hv_i_Contrast, 255);
            }

            // Success is also reported when hv_i_LightOrDark is neither "light" nor "dark". In
            // that case no threshold runs and ho_o_SegImage stays the empty object from the start;
            // an empty segmentation counts as success too.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "adaptive threshold successful";

            ho_Image_filter.Dispose();
            ho_ImageSub.Dispose();

            return;
        }


        // Short Description: Threshold for bright or dark,accroding to i_ AdaptiveMethod  
        public static void HTV_Adaptive_Threshold_Opt(HObject ho_i_Image, out HObject ho_o_SegImage,
            HTuple hv_i_AdaptiveMethod, HTuple hv_i_BlockSize, HTuple hv_i_Contrast,
            HTuple hv_i_LightOrDark, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_Image_filter = null, ho_ImageSub = null, ho_ContrastRegion = null;
            HObject ho_BrighterThreado, ho_DarkerSub, ho_BrighterSub, ho_DarkerThreaded;

            // Local control variables 

            HTuple hv_ImgCount, hv_IsString;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            // All seven temporaries start empty, so the early returns and the catch block can
            // dispose each of them however far the method got.
            HOperatorSet.GenEmptyObj(out ho_Image_filter);
            HOperatorSet.GenEmptyObj(out ho_ImageSub);
            HOperatorSet.GenEmptyObj(out ho_ContrastRegion);
            HOperatorSet.GenEmptyObj(out ho_BrighterThreado);
            HOperatorSet.GenEmptyObj(out ho_DarkerSub);
            HOperatorSet.GenEmptyObj(out ho_BrighterSub);
            HOperatorSet.GenEmptyObj(out ho_DarkerThreaded);

            // A HalconException from any operator inside still releases the temporaries before it
            // is rethrown to the caller.
            try
            {
                ho_o_SegImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_SegImage);

                // -2 is replaced on every normal return; if an operator throws, the caller gets
                // the exception instead of a code.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                HOperatorSet.CountObj(ho_i_Image, out hv_ImgCount);
                if ((int)(new HTuple(hv_ImgCount.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";

                    ho_Image_filter.Dispose();
                    ho_ImageSub.Dispose();
                    ho_ContrastRegion.Dispose();
                    ho_BrighterThreado.Dispose();
                    ho_DarkerSub.Dispose();
                    ho_BrighterSub.Dispose();
                    ho_DarkerThreaded.Dispose();
                    return;
                }

                HOperatorSet.TupleIsString(hv_i_AdaptiveMethod, out hv_IsString);
                if ((int)(new HTuple(hv_IsString.TupleEqual("false"))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_AdaptiveMethod must be string";

                    ho_Image_filter.Dispose();
                    ho_ImageSub.Dispose();
                    ho_ContrastRegion.Dispose();
                    ho_BrighterThreado.Dispose();
                    ho_DarkerSub.Dispose();
                    ho_BrighterSub.Dispose();
                    ho_DarkerThreaded.Dispose();
                    return;
                }

                // The block-size and contrast checks match HTV_Adaptive_Threshold: an empty tuple
                // or a value below zero ends with -1.
                if ((int)((new HTuple(((new HTuple(hv_i_BlockSize.TupleLength()))).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_BlockSize.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_BlockSize must be greater than 0";

                    ho_Image_filter.Dispose();
                    ho_ImageSub.Dispose();
                    ho_ContrastRegion.Dispose();
                    ho_BrighterThreado.Dispose();
                    ho_DarkerSub.Dispose();
                    ho_BrighterSub.Dispose();
                    ho_DarkerThreaded.Dispose();
                    return;
                }

                if ((int)((new HTuple(((new HTuple(hv_i_Contrast.TupleLength()))).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_Contrast.TupleLess(0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "i_Contrast must be greater than 0";

                    ho_Image_filter.Dispose();
                    ho_ImageSub.Dispose();
                    ho_ContrastRegion.Dispose();
                    ho_BrighterThreado.Dispose();
                    ho_DarkerSub.Dispose();
                    ho_BrighterSub.Dispose();
                    ho_DarkerThreaded.Dispose();
                    return;
                }

                //perform adaptive threshold

                if ((int)(new HTuple(hv_i_AdaptiveMethod.TupleEqual("mean"))) != 0)
                {
                    ho_Image_filter.Dispose();
                    // Unlike HTV_Adaptive_Threshold, the mean mask here is square: BlockSize 15
                    // averages over a 15 by 15 window.
                    HOperatorSet.MeanImage(ho_i_Image, out ho_Image_filter, hv_i_BlockSize, hv_i_BlockSize);
                }
                else if ((int)(new HTuple(hv_i_AdaptiveMethod.TupleEqual("median"))) != 0)
                {
                    ho_Image_filter.Dispose();
                    HOperatorSet.MedianImage(ho_i_Image, out ho_Image_filter, "square", hv_i_BlockSize, "mirrored");
                }
                else
                {
                    // Only "mean" and "median" are accepted here, so a "gauss" method, which
                    // HTV_Adaptive_Threshold supports, ends with -1 in this variant.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "unsupport adaptive method";

                    ho_Image_filter.Dispose();
                    ho_ImageSub.Dispose();
                    ho_ContrastRegion.Dispose();
                    ho_BrighterThreado.Dispose();
                    ho_DarkerSub.Dispose();
                    ho_BrighterSub.Dispose();
                    ho_DarkerThreaded.Dispose();

                    return;
                }


                if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("light"))) != 0)
                {

                    ho_ImageSub.Dispose();
                    // These are the same light and dark differences as in HTV_Adaptive_Threshold,
                    // but the result goes to ho_ContrastRegion so that the final opening can clean
                    // it.
                    HOperatorSet.SubImage(ho_i_Image, ho_Image_filter, out ho_ImageSub, 1, 0);
                    ho_ContrastRegion.Dispose();
                    HOperatorSet.Threshold(ho_ImageSub, out ho_ContrastRegion, hv_i_Contrast, 255);

                }
                else if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("dark"))) != 0)
                {
                    ho_ImageSub.Dispose();
                    HOperatorSet.SubImage(ho_Image_filter, ho_i_Image, out ho_ImageSub, 1, 0);
                    ho_ContrastRegion.Dispose();
                    HOperatorSet.Threshold(ho_ImageSub, out ho_ContrastRegion, hv_i_Contrast, 255);

                }
                else if ((int)(new HTuple(hv_i_LightOrDark.TupleEqual("all"))) != 0)
                {
                    ho_BrighterSub.Dispose();
                    // All mode computes both differences against one background and thresholds
                    // each with hv_i_Contrast. A pixel is kept if it is at least that much
                    // brighter or darker than its surroundings: with a background of 100 and
                    // contrast 15, pixels of 115 and 85 are both kept.
                    HOperatorSet.SubImage(ho_i_Image, ho_Image_filter, out ho_BrighterSub, 1, 0);
                    ho_BrighterThreado.Dispose();
                    HOperatorSet.Threshold(ho_BrighterSub, out ho_BrighterThreado, hv_i_Contrast, 255);

                    ho_DarkerSub.Dispose();
                    HOperatorSet.SubImage(ho_Image_filter, ho_i_Image, out ho_DarkerSub, 1, 0);
                    ho_DarkerThreaded.Dispose();
                    HOperatorSet.Threshold(ho_DarkerSub, out ho_DarkerThreaded, hv_i_Contrast, 255);

                    ho_ContrastRegion.Dispose();
                    // The bright and dark regions are merged into one region, so the opening below
                    // treats both kinds of deviation together.
                    HOperatorSet.Union2(ho_BrighterThreado, ho_DarkerThreaded, out ho_ContrastRegion);
                }

                ho_o_SegImage.Dispose();
                // A radius-1 opening removes single-pixel noise from every mode's result. An
                // unknown hv_i_LightOrDark still leaves ho_ContrastRegion empty, and the result is
                // empty.
                HOperatorSet.OpeningCircle(ho_ContrastRegion, out ho_o_SegImage, 1);

                // Success is reported whether or not any pixel passed the threshold or survived
                // the opening.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "adaptive threshold successful";

                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                ho_ContrastRegion.Dispose();
                ho_BrighterThreado.Dispose();
                ho_DarkerSub.Dispose();
                ho_BrighterSub.Dispose();
                ho_DarkerThreaded.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Only the temporaries are released here; ho_o_SegImage is left as it was, and the
                // exception is then passed on to the caller.
                ho_Image_filter.Dispose();
                ho_ImageSub.Dispose();
                ho_ContrastRegion.Dispose();
                ho_BrighterThreado.Dispose();
                ho_DarkerSub.Dispose();
                ho_BrighterSub.Dispose();
                ho_DarkerThreaded.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }
}
