/*
 * Builds per-pixel light and dark threshold images for golden-image inspection, and creates one
 * location model per match region. HTV_CreateGoldenImage starts from a mean image and a
 * standard-deviation image. It adds a scaled Sobel edge response to the deviation, then shifts the
 * mean up and down by per-region factors. The results are painted region by region into copies of
 * the caller's light and dark images. HTV_gen_image_type_recipe makes a zero image of a chosen
 * type, and HTV_CreateLocModel runs HTV_create_model_recipe once for each match region.
 */
using HalconDotNet;
namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    { 
        /// <summary>
        /// Input checks report through the error code and text instead of exceptions. The code is
        /// -1 with a message when the std image, mean image or inspect regions hold no objects, or
        /// when any factor tuple has no entries, and 0 on success. On any -1 return both output
        /// images are left empty. HALCON errors are rethrown after the local objects are disposed.
        /// Factor entry 0 applies to the inspect area outside all sub-regions, and entry k applies
        /// to the k-th sub-region.
        /// </summary>
        public static void HTV_CreateGoldenImage(HObject ho_i_MeanImage, HObject ho_i_StdImage, 
            HObject ho_i_ImageLightAll, HObject ho_i_ImageDarkAll, HObject ho_i_InspectRegs, 
            HObject ho_i_SubRegs, out HObject ho_o_LightImage, out HObject ho_o_DarkImage, 
            HTuple hv_i_LightFactor, HTuple hv_i_DarkFactor, HTuple hv_i_SobelFactor, 
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 
            HObject ho_EmptyRegion, ho_Light, ho_Dark;
            HObject ho_RegionDifference, ho_SumRegion, ho_UIRegs, ho_GoldMean, ho_GoldStd;
            HObject ho_GoldSobel, ho_UIReg, ho_SobelScaled, ho_StdSobel, ho_DarkOffset;
            HObject ho_ImageDark, ho_ImageDark_Gold, ho_LightOffset, ho_ImageLight;
            HObject ho_ImageLight_Gold, ho_DarkTiled, ho_DarkReduced, ho_LightTiled, ho_LightReduced;

            // Local control variables 

            HTuple hv_MeanWidth = null, hv_MeanHeight = null;
            HTuple hv_GoldROIRow1 = null, hv_GoldROICol1 = null;
            HTuple hv_GoldROIRow2 = null, hv_GoldROICol2 = null;
            HTuple hv_ObjNum = null, hv_I = null, hv_NumRegUI = null, hv_NumRegs = null;
            HTuple hv_LightFactorNum = null, hv_DarkFactorNum = null, hv_SobelLength = null;
            HTuple hv_RepeatNumber = new HTuple(), hv_PadValues = new HTuple(), hv_IsEmptyUIReg = new HTuple();

            // Padding below makes these tuples longer, so it works on clones and the caller's
            // factor tuples keep the length they were passed with.
            HTuple hv_i_DarkFactorCopy = hv_i_DarkFactor.Clone();
            HTuple hv_i_LightFactorCopy = hv_i_LightFactor.Clone();
            HTuple hv_i_SobelFactorCopy = hv_i_SobelFactor.Clone();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_LightImage);
            HOperatorSet.GenEmptyObj(out ho_o_DarkImage);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_Light);
            HOperatorSet.GenEmptyObj(out ho_Dark);
            HOperatorSet.GenEmptyObj(out ho_RegionDifference);
            HOperatorSet.GenEmptyObj(out ho_SumRegion);
            HOperatorSet.GenEmptyObj(out ho_UIRegs);
            HOperatorSet.GenEmptyObj(out ho_GoldMean);
            HOperatorSet.GenEmptyObj(out ho_GoldStd);
            HOperatorSet.GenEmptyObj(out ho_GoldSobel);
            HOperatorSet.GenEmptyObj(out ho_UIReg);
            HOperatorSet.GenEmptyObj(out ho_SobelScaled);
            HOperatorSet.GenEmptyObj(out ho_StdSobel);
            HOperatorSet.GenEmptyObj(out ho_DarkOffset);
            HOperatorSet.GenEmptyObj(out ho_ImageDark);
            HOperatorSet.GenEmptyObj(out ho_ImageDark_Gold);
            HOperatorSet.GenEmptyObj(out ho_LightOffset);
            HOperatorSet.GenEmptyObj(out ho_ImageLight);
            HOperatorSet.GenEmptyObj(out ho_ImageLight_Gold);
            HOperatorSet.GenEmptyObj(out ho_DarkTiled);
            HOperatorSet.GenEmptyObj(out ho_DarkReduced);
            HOperatorSet.GenEmptyObj(out ho_LightTiled);
            HOperatorSet.GenEmptyObj(out ho_LightReduced);

            try
            {
                // Serves as the reference object for the emptiness test inside the region loop.
                ho_EmptyRegion.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_EmptyRegion);
                ho_o_LightImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_LightImage);
                ho_o_DarkImage.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_DarkImage);

                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";


                // Each required input is counted rather than checked for null. An object holding
                // zero iconic objects triggers the -1 return with its own message, before any
                // image work starts.
                HOperatorSet.CountObj(ho_i_StdImage, out hv_ObjNum);
                if ((int)(new HTuple(hv_ObjNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "std image is null";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }

                HOperatorSet.CountObj(ho_i_MeanImage, out hv_ObjNum);
                if ((int)(new HTuple(hv_ObjNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "mean image is null";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }

                HOperatorSet.CountObj(ho_i_InspectRegs, out hv_ObjNum);
                if ((int)(new HTuple(hv_ObjNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect regions is null";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }

                // Sub-regions are optional and a count of zero is accepted. The remainder is then
                // the whole inspect area, and only one entry of each factor tuple is read.
                HOperatorSet.CountObj(ho_i_SubRegs, out hv_NumRegUI);

                // A factor tuple needs at least one entry because a short tuple is padded below.
                // An empty tuple cannot be padded, since it has no last value to repeat.
                hv_LightFactorNum = new HTuple(hv_i_LightFactorCopy.TupleLength());
                if ((int)(new HTuple(hv_LightFactorNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_LightFactor is illegal";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }

                hv_DarkFactorNum = new HTuple(hv_i_DarkFactorCopy.TupleLength());
                if ((int)(new HTuple(hv_DarkFactorNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_DarkFactor is illegal";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }

                hv_SobelLength = new HTuple(hv_i_SobelFactorCopy.TupleLength());
                if ((int)(new HTuple(hv_SobelLength.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "para i_SobelFactor is illegal";

                    ho_EmptyRegion.Dispose();
                    ho_Light.Dispose();
                    ho_Dark.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_SumRegion.Dispose();
                    ho_UIRegs.Dispose();
                    ho_GoldMean.Dispose();
                    ho_GoldStd.Dispose();
                    ho_GoldSobel.Dispose();
                    ho_UIReg.Dispose();
                    ho_SobelScaled.Dispose();
                    ho_StdSobel.Dispose();
                    ho_DarkOffset.Dispose();
                    ho_ImageDark.Dispose();
                    ho_ImageDark_Gold.Dispose();
                    ho_LightOffset.Dispose();
                    ho_ImageLight.Dispose();
                    ho_ImageLight_Gold.Dispose();
                    ho_DarkTiled.Dispose();
                    ho_DarkReduced.Dispose();
                    ho_LightTiled.Dispose();
                    ho_LightReduced.Dispose();

                    return;
                }


                // Each factor tuple is padded to NumRegUI + 1 entries by repeating its last value,
                // one entry per region in UIRegs. Example: 2 sub-regions and LightFactor [3, 4]
                // give 3 needed entries, so [3, 4] becomes [3, 4, 4]; LightFactor [3] becomes [3,
                // 3, 3]. Longer tuples are left alone and their extra entries are never read.
                if ((int)(new HTuple(hv_LightFactorNum.TupleLess(hv_NumRegUI + 1))) != 0)
                {
                    // Number of missing entries. Example: NumRegUI 3 with two light factors gives
                    // 4 - 2 = 2 extra copies of the second factor.
                    hv_RepeatNumber = (hv_NumRegUI + 1) - hv_LightFactorNum;
                    HOperatorSet.TupleGenConst(hv_RepeatNumber, hv_i_LightFactorCopy.TupleSelect(
                        hv_LightFactorNum - 1), out hv_PadValues);
                    hv_i_LightFactorCopy = hv_i_LightFactorCopy.TupleConcat(hv_PadValues);
                }
                if ((int)(new HTuple(hv_DarkFactorNum.TupleLess(hv_NumRegUI + 1))) != 0)
                {
                    hv_RepeatNumber = (hv_NumRegUI + 1) - hv_DarkFactorNum;
                    HOperatorSet.TupleGenConst(hv_RepeatNumber, hv_i_DarkFactorCopy.TupleSelect(
                        hv_DarkFactorNum - 1), out hv_PadValues);
                    hv_i_DarkFactorCopy = hv_i_DarkFactorCopy.TupleConcat(hv_PadValues);
                }
                if ((int)(new HTuple(hv_SobelLength.TupleLess(hv_NumRegUI + 1))) != 0)
                {
                    hv_RepeatNumber = (hv_NumRegUI + 1) - hv_SobelLength;
                    HOperatorSet.TupleGenConst(hv_RepeatNumber, hv_i_SobelFactorCopy.TupleSelect(
                        hv_SobelLength - 1), out hv_PadValues);
                    hv_i_SobelFactorCopy = hv_i_SobelFactorCopy.TupleConcat(hv_PadValues);
                }

                // The caller's full light and dark images are filled with gray value 0 inside
                // every inspect region, and pixels outside stay as passed. Inside pixels are
                // overwritten below only where a non-empty region is painted.
                ho_Light.Dispose();
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_ImageLightAll, out ho_Light,
                     0, "fill");
                ho_Dark.Dispose();
                HOperatorSet.PaintRegion(ho_i_InspectRegs, ho_i_ImageDarkAll, out ho_Dark,
                     0, "fill");
                ho_RegionDifference.Dispose();
                // Removing the sub-regions from the inspect regions leaves the area governed by
                // factor entry 0. With no sub-regions this is the inspect regions unchanged.
                HOperatorSet.Difference(ho_i_InspectRegs, ho_i_SubRegs, out ho_RegionDifference
                    );
                ho_SumRegion.Dispose();
                // The leftover pieces, which may be several regions, are merged into one. The
                // remainder then takes exactly one slot, and one factor entry, in the region list.
                HOperatorSet.Union1(ho_RegionDifference, out ho_SumRegion);
                ho_UIRegs.Dispose();
                // The order of this list fixes the factor indexing: element 1 is the remainder,
                // and elements 2 to NumRegUI + 1 are the sub-regions in their given order.
                // Sub-regions are not clipped to the inspect regions here.
                HOperatorSet.ConcatObj(ho_SumRegion, ho_i_SubRegs, out ho_UIRegs);

                // One slot for the remainder plus one per sub-region. This is also the loop count
                // and the factor length that the padding guarantees.
                hv_NumRegs = hv_NumRegUI + 1;
                // The mean image's width and height set the canvas size used when the cropped
                // golden images are tiled back into full-image coordinates.
                HOperatorSet.GetImageSize(ho_i_MeanImage, out hv_MeanWidth, out hv_MeanHeight);
                // One bounding box covers all inspect regions: the minimum of the top rows and
                // left columns, and the maximum of the bottom rows and right columns. Example:
                // boxes (10, 20)-(50, 60) and (30, 5)-(80, 40) give (10, 5)-(80, 60).
                HOperatorSet.SmallestRectangle1(ho_i_InspectRegs, out hv_GoldROIRow1, out hv_GoldROICol1,
                    out hv_GoldROIRow2, out hv_GoldROICol2);
                hv_GoldROIRow1 = hv_GoldROIRow1.TupleMin();
                hv_GoldROICol1 = hv_GoldROICol1.TupleMin();
                hv_GoldROIRow2 = hv_GoldROIRow2.TupleMax();
                hv_GoldROICol2 = hv_GoldROICol2.TupleMax();
                ho_GoldMean.Dispose();
                // The mean and std images are cropped to that box, so the filtering and arithmetic
                // below run only on the area around the inspect regions. The crop's top-left
                // corner is later used as the tiling offset.
                HOperatorSet.CropRectangle1(ho_i_MeanImage, out ho_GoldMean, hv_GoldROIRow1,
                    hv_GoldROICol1, hv_GoldROIRow2, hv_GoldROICol2);
                ho_GoldStd.Dispose();
                HOperatorSet.CropRectangle1(ho_i_StdImage, out ho_GoldStd, hv_GoldROIRow1,
                    hv_GoldROICol1, hv_GoldROIRow2, hv_GoldROICol2);

                {
                    HObject ExpTmpOutVar_0;
                    // Converted to real so the Sobel filter and the later add and subtract steps
                    // work on floating-point values instead of the mean image's own pixel type.
                    HOperatorSet.ConvertImageType(ho_GoldMean, out ExpTmpOutVar_0, "real");
                    ho_GoldMean.Dispose();
                    ho_GoldMean = ExpTmpOutVar_0;
                }
                ho_GoldSobel.Dispose();
                // The edge strength of the mean image is computed once with a size-5 "sum_abs"
                // Sobel and shared by every region. Each region only changes how strongly it is
                // weighted.
                HOperatorSet.SobelAmp(ho_GoldMean, out ho_GoldSobel, "sum_abs", 5);

                HTuple end_val163 = hv_NumRegs - 1;
                HTuple step_val163 = 1;
                for (hv_I = 0; hv_I.Continue(end_val163, step_val163); hv_I = hv_I.TupleAdd(step_val163))
                {
                    ho_UIReg.Dispose();
                    HOperatorSet.SelectObj(ho_UIRegs, out ho_UIReg, hv_I + 1);
                    // UIReg is compared with an empty region, so regions that are empty are skipped.
                    // This happens when a sub-region lies fully outside the inspect area, or when the
                    // remainder is empty because the sub-regions cover everything.
                    HOperatorSet.TestEqualObj(ho_UIReg, ho_EmptyRegion, out hv_IsEmptyUIReg);
                    // A zero result means the region differs from the empty region, so thresholds
                    // are painted only for non-empty regions.
                    if ((int)(new HTuple(hv_IsEmptyUIReg.TupleEqual(0))) != 0)
                    {
                        ho_SobelScaled.Dispose();
                        // Worked values for one pixel: mean 100, std 4 and Sobel 20, with factors
                        // Sobel 0.1, Dark 3 and Light 2. StdSobel is 4 + 2 = 6, so dark is 100 -
                        // 18 = 82 and light is 100 + 12 = 112. A larger Sobel factor widens the
                        // band more where the mean image has strong edges.
                        HOperatorSet.ScaleImage(ho_GoldSobel, out ho_SobelScaled, hv_i_SobelFactorCopy.TupleSelect(
                            hv_I), 0);
                        ho_StdSobel.Dispose();
                        HOperatorSet.AddImage(ho_GoldStd, ho_SobelScaled, out ho_StdSobel,
                            1, 0);
                        ho_DarkOffset.Dispose();
                        HOperatorSet.ScaleImage(ho_StdSobel, out ho_DarkOffset,
                            hv_i_DarkFactorCopy.TupleSelect(hv_I), 0);
                        ho_ImageDark.Dispose();
                        HOperatorSet.SubImage(ho_GoldMean, ho_DarkOffset, out ho_ImageDark,
                            1, 0);
                        ho_ImageDark_Gold.Dispose();
                        HOperatorSet.ConvertImageType(ho_ImageDark, out ho_ImageDark_Gold, "byte");
                        ho_LightOffset.Dispose();
                        HOperatorSet.ScaleImage(ho_StdSobel, out ho_LightOffset, hv_i_LightFactorCopy.TupleSelect(
                            hv_I), 0);
                        ho_ImageLight.Dispose();
                        HOperatorSet.AddImage(ho_GoldMean, ho_LightOffset, out ho_ImageLight,
                            1, 0);
                        ho_ImageLight_Gold.Dispose();
                        HOperatorSet.ConvertImageType(ho_ImageLight, out ho_ImageLight_Gold, "byte"
                            );

                        ho_DarkTiled.Dispose();
                        // The cropped result is placed at the crop's top-left corner on a canvas
                        // the size of the mean image, and the -1 values take each input image
                        // whole. This returns golden pixels to their original row and column, so
                        // they line up with UIReg and the caller's images.
                        HOperatorSet.TileImagesOffset(ho_ImageDark_Gold, out ho_DarkTiled, hv_GoldROIRow1,
                            hv_GoldROICol1, -1, -1, -1, -1, hv_MeanWidth, hv_MeanHeight);
                        ho_DarkReduced.Dispose();
                        // Restricting the domain to the current region makes PaintGray below copy
                        // gray values only inside that region.
                        HOperatorSet.ReduceDomain(ho_DarkTiled, ho_UIReg, out ho_DarkReduced);

                        HObject ExpTmpOutVar_0;
                        // Each pass paints into the accumulated Dark image, so a pixel keeps the
                        // value of the last region that covers it. Where sub-regions overlap, the
                        // later one in the list wins; the remainder never overlaps a sub-region.
                        HOperatorSet.PaintGray(ho_DarkReduced, ho_Dark, out ExpTmpOutVar_0);
                        ho_Dark.Dispose();
                        ho_Dark = ExpTmpOutVar_0;


                        ho_LightTiled.Dispose();
                        HOperatorSet.TileImagesOffset(ho_ImageLight_Gold, out ho_LightTiled, hv_GoldROIRow1,
                            hv_GoldROICol1, -1, -1, -1, -1, hv_MeanWidth, hv_MeanHeight);
                        ho_LightReduced.Dispose();
                        HOperatorSet.ReduceDomain(ho_LightTiled, ho_UIReg, out ho_LightReduced);

                        // The light image is painted the same way, with the same region and the
                        // same last-wins order.
                        HOperatorSet.PaintGray(ho_LightReduced, ho_Light, out ExpTmpOutVar_0);
                        ho_Light.Dispose();
                        ho_Light = ExpTmpOutVar_0;
                    }
                }

                HObject ExpTmpOutVar_1;
                // The finished images are appended to the empty output objects created at the
                // start of the try, so the outputs carry the painted light and dark images.
                HOperatorSet.ConcatObj(ho_o_LightImage, ho_Light, out ExpTmpOutVar_1);
                ho_o_LightImage.Dispose();
                ho_o_LightImage = ExpTmpOutVar_1;
                HObject ExpTmpOutVar_2;
                HOperatorSet.ConcatObj(ho_o_DarkImage, ho_Dark, out ExpTmpOutVar_2);
                ho_o_DarkImage.Dispose();
                ho_o_DarkImage = ExpTmpOutVar_2;

                // Success is reported only after both outputs have been filled.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "golden images created";

                ho_EmptyRegion.Dispose();
                ho_Light.Dispose();
                ho_Dark.Dispose();
                ho_RegionDifference.Dispose();
                ho_SumRegion.Dispose();
                ho_UIRegs.Dispose();
                ho_GoldMean.Dispose();
                ho_GoldStd.Dispose();
                ho_GoldSobel.Dispose();
                ho_UIReg.Dispose();
                ho_SobelScaled.Dispose();
                ho_StdSobel.Dispose();
                ho_DarkOffset.Dispose();
                ho_ImageDark.Dispose();
                ho_ImageDark_Gold.Dispose();
                ho_LightOffset.Dispose();
                ho_ImageLight.Dispose();
                ho_ImageLight_Gold.Dispose();
                ho_DarkTiled.Dispose();
                ho_DarkReduced.Dispose();
                ho_LightTiled.Dispose();
                ho_LightReduced.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_EmptyRegion.Dispose();
                ho_Light.Dispose();
                ho_Dark.Dispose();
                ho_RegionDifference.Dispose();
                ho_SumRegion.Dispose();
                ho_UIRegs.Dispose();
                ho_GoldMean.Dispose();
                ho_GoldStd.Dispose();
                ho_GoldSobel.Dispose();
                ho_UIReg.Dispose();
                ho_SobelScaled.Dispose();
                ho_StdSobel.Dispose();
                ho_DarkOffset.Dispose();
                ho_ImageDark.Dispose();
                ho_ImageDark_Gold.Dispose();
                ho_LightOffset.Dispose();
                ho_ImageLight.Dispose();
                ho_ImageLight_Gold.Dispose();
                ho_DarkTiled.Dispose();
                ho_DarkReduced.Dispose();
                ho_LightTiled.Dispose();
                ho_LightReduced.Dispose();

                // Rethrown unchanged, so on this path callers receive the HALCON exception rather
                // than an error code.
                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Produces an image with the size of i_Image and every gray value 0, converted to the
        /// pixel type named in i_Type. GenImageProto creates the constant image from the input, and
        /// the conversion then sets the type.
        /// </summary>
        public static void HTV_gen_image_type_recipe(HObject ho_i_Image, out HObject ho_o_Image,
              HTuple hv_i_Type)
        {
            // Local iconic variables 

            HObject ho_ZeroImage;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Image);
            HOperatorSet.GenEmptyObj(out ho_ZeroImage);

            ho_ZeroImage.Dispose();
            HOperatorSet.GenImageProto(ho_i_Image, out ho_ZeroImage, 0);
            ho_o_Image.Dispose();
            HOperatorSet.ConvertImageType(ho_ZeroImage, out ho_o_Image, hv_i_Type);

            ho_ZeroImage.Dispose();

            return;
        }

        /// <summary>
        /// Builds one location model per region in i_MatchRegs by calling HTV_create_model_recipe
        /// on i_Image with that region, and returns the model IDs. i_AngleStart and i_AngleExt are
        /// taken in degrees and converted to radians for each call. With no match regions the loop
        /// does not run and the ID tuple stays empty.
        /// </summary>
        public static void HTV_CreateLocModel(HObject ho_i_Image, HObject ho_i_MatchRegs, HTuple hv_i_ModelType, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, out HTuple hv_o_ModelID)
        {

            // Local iconic variables 

            HObject ho_ModelRegion;

            HTuple hv_NumMatchRegs = null, hv_I = null, hv_TempModelID = new HTuple();


            HOperatorSet.GenEmptyObj(out ho_ModelRegion);
            try
            {
                HOperatorSet.CountObj(ho_i_MatchRegs, out hv_NumMatchRegs);
                hv_o_ModelID = new HTuple();
                HTuple end_val6 = hv_NumMatchRegs;
                HTuple step_val6 = 1;

                // Counts from 1 because SelectObj indices start at 1, so the loop runs
                // NumMatchRegs times.
                for (hv_I = 1; hv_I.Continue(end_val6, step_val6); hv_I = hv_I.TupleAdd(step_val6))
                {
                    ho_ModelRegion.Dispose();
                    HOperatorSet.SelectObj(ho_i_MatchRegs, out ho_ModelRegion, hv_I);
                    HTV_create_model_recipe(ho_i_Image, ho_ModelRegion, hv_i_ModelType, hv_i_AngleStart.TupleRad()
                        , hv_i_AngleExt.TupleRad(), out hv_TempModelID);
                    // Appending in loop order keeps ID k paired with match region k.
                    hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_TempModelID);
                }

                ho_ModelRegion.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the region holder is disposed and the exception is rethrown,
                // so no ID tuple reaches the caller.
                ho_ModelRegion.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
