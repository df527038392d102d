/*
 * Inspects an IC surface for defects by comparing a camera image against golden-model reference
 * images, and locates the IC by template matching inside an enlarged search rectangle. The surface
 * check warps the image into model coordinates, segments pixels that differ from the light and
 * dark reference images, and can re-segment after correcting a global gray shift measured against
 * the mean image. The thresholding helper is called once, or up to twice more after gray-shift
 * corrections, and the final region is passed to HTV_BLOB_Extract. Location first turns the match
 * region into a dilated bounding rectangle, then hands it to HTV_Loc_Match. Every method reports
 * status through an error code and string, and disposes its temporaries on each exit path.
 */
using System;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {

        /// <summary>
        /// Reports ho_o_Targets as the defect blobs found on the IC surface, with o_ErrCode 0 when
        /// none are found, 1 when some are found, and -1 when thresholding or extraction fails.
        /// i_MinArea must hold at least two values, because the smaller of its first two is used as
        /// the area gate for gray-shift correction. A HalconException from any operator disposes
        /// the locals and is rethrown, so callers must handle it themselves.
        /// </summary>
        public static void HTV_Ic_Surface_GoldenModel(HObject ho_i_Image, HObject ho_i_InspectReg,
            HObject ho_i_RejectRegs, HObject ho_i_SubReg, HObject ho_i_LightImg, HObject ho_i_DarkImg,
            HObject ho_i_MeanImg, out HObject ho_o_Targets, HTuple hv_i_HomMatMod2Img, HTuple hv_i_GrayContrast,
            HTuple hv_i_CloseSize, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea,
            HTuple hv_i_SelOperation, HTuple hv_i_isChromatismProcess, HTuple hv_i_isGlobalChromatism,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_RejectRegs, ho_InspectReg, ho_Image, ho_SegRegion;
            HObject ho_SegImage = null, ho_Expanded = null, ho_ImageInt2 = null;
            HObject ho_ImageMean = null, ho_ImageSub = null, ho_Image_Const = null;
            HObject ho_LightAdd = null, ho_DarkAdd = null, ho_SegImageReduced = null;

            // Local control variables 

            HTuple hv_HomMat2DInvert = null, hv_Area = null, hv_Row = null;
            HTuple hv_Column = null, hv_MinArea = new HTuple(), hv_NumBins = new HTuple();
            HTuple hv_BinSize = new HTuple(), hv_HistoCounts = new HTuple();
            HTuple hv_Index = new HTuple(), hv_Dev = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            HTuple hv_TargetNumber = new HTuple(), hv_TargetCount = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Targets);
            HOperatorSet.GenEmptyObj(out ho_RejectRegs);
            HOperatorSet.GenEmptyObj(out ho_InspectReg);
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_SegImage);
            HOperatorSet.GenEmptyObj(out ho_SegRegion);
            HOperatorSet.GenEmptyObj(out ho_Expanded);
            HOperatorSet.GenEmptyObj(out ho_ImageInt2);
            HOperatorSet.GenEmptyObj(out ho_ImageMean);
            HOperatorSet.GenEmptyObj(out ho_ImageSub);
            HOperatorSet.GenEmptyObj(out ho_Image_Const);
            HOperatorSet.GenEmptyObj(out ho_LightAdd);
            HOperatorSet.GenEmptyObj(out ho_DarkAdd);
            HOperatorSet.GenEmptyObj(out ho_SegImageReduced);

            try
            {
                // The output is rebuilt as an empty object so that every early return hands back a
                // valid, disposable object.
                ho_o_Targets.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Targets);

                //*****************************Output parameter****************************
                hv_o_ErrCode = -2;
                // The -2 code only lasts until the first threshold call, which overwrites both
                // outputs with 0 or -1.
                hv_o_ErrStr = "initializing";

                //Union reject regions
                ho_RejectRegs.Dispose();
                // Merging the reject regions into one region lets a single Difference remove all
                // of them from the inspection area.
                HOperatorSet.Union1(ho_i_RejectRegs, out ho_RejectRegs);

                //Make sure that inspection region does not overlap the reject region
                ho_InspectReg.Dispose();
                // Pixels inside any reject region are excluded from segmentation, from the global
                // histogram, and from blob extraction, which receives this same trimmed region.
                HOperatorSet.Difference(ho_i_InspectReg, ho_RejectRegs, out ho_InspectReg);

                // Generate image from inspect region
                HOperatorSet.HomMat2dInvert(hv_i_HomMatMod2Img, out hv_HomMat2DInvert);
                ho_Image.Dispose();
                // The model-to-image matrix is inverted, so the live image is warped into model
                // space and lines up pixel for pixel with the light, dark and mean reference
                // images. "false" keeps the input image size, and pixels mapped from outside the
                // source become constant.
                HOperatorSet.AffineTransImage(ho_i_Image, out ho_Image, hv_HomMat2DInvert, "constant",
                    "false");
                ho_SegImage.Dispose();
                // Limits the warped image to the trimmed inspection region, so thresholding only
                // considers those pixels.
                HOperatorSet.ReduceDomain(ho_Image, ho_InspectReg, out ho_SegImage);


                //Threshold
                ho_SegRegion.Dispose();
                // First segmentation uses the unmodified light and dark reference images, and
                // i_GrayContrast supplies the dark and light offsets.
                HTV_GlodenModel_Threshold(ho_SegImage, ho_i_LightImg, ho_i_DarkImg, out ho_SegRegion,
                    hv_i_GrayContrast, hv_i_CloseSize, out hv_o_ErrCode, out hv_o_ErrStr);
                // Any negative code from the helper is reported as -1, and the helper's message is
                // kept in o_ErrStr.
                if ((int)(new HTuple(hv_o_ErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    ho_RejectRegs.Dispose();
                    ho_InspectReg.Dispose();
                    ho_Image.Dispose();
                    ho_SegImage.Dispose();
                    ho_SegRegion.Dispose();
                    ho_Expanded.Dispose();
                    ho_ImageInt2.Dispose();
                    ho_ImageMean.Dispose();
                    ho_ImageSub.Dispose();
                    ho_Image_Const.Dispose();
                    ho_LightAdd.Dispose();
                    ho_DarkAdd.Dispose();
                    ho_SegImageReduced.Dispose();

                    return;
                }

                //Images is not clean, check for dust
                HOperatorSet.AreaCenter(ho_SegRegion, out hv_Area, out hv_Row, out hv_Column);

                //Relax area of target
                hv_MinArea = hv_i_MinArea.TupleSelect(0).TupleMin2(hv_i_MinArea.TupleSelect(1));
                // Correction only runs when it is enabled and the segmented area exceeds the
                // relaxed minimum. For example, with i_MinArea = [30, 50] the gate is 30, so a
                // segmented area of 25 skips straight to extraction.
                if ((int)(hv_i_isChromatismProcess.TupleAnd(new HTuple(hv_Area.TupleGreater(hv_MinArea)))) != 0)
                {
                  
                    //*Convert to common type
                    ho_ImageInt2.Dispose();
                    // Both images are converted to signed int2 so the difference below can be
                    // negative. A byte subtraction would clip darker-than-mean pixels to zero and
                    // hide a downward shift.
                    HOperatorSet.ConvertImageType(ho_SegImage, out ho_ImageInt2, "int2");
                    ho_ImageMean.Dispose();
                    HOperatorSet.ConvertImageType(ho_i_MeanImg, out ho_ImageMean, "int2");
                    ho_ImageSub.Dispose();
                    // With factor 1 and offset 0, each pixel of ImageSub is the plain signed
                    // difference between the live image and the mean model.
                    HOperatorSet.SubImage(ho_ImageInt2, ho_ImageMean, out ho_ImageSub, 1, 0);

                    //*Find the pick in histogram
                    hv_NumBins = 128;
                    // The range -256..255 spans 512 values over 128 bins. Bin 64 starts at
                    // difference 0, so the peak bin's offset from 64 measures the dominant gray
                    // shift.
                    if ((int)(hv_i_isGlobalChromatism) != 0)
                    {
                        // hv_HistoCounts receives the absolute count per bin and hv_BinSize the
                        // bin size, which is 4 here.
                        HOperatorSet.GrayHistoRange(ho_InspectReg, ho_ImageSub, -256, 255, hv_NumBins,
                            out hv_HistoCounts, out hv_BinSize);
                    }
                    else
                    {
                        // The dilation radius (sqrt(2) - 1) * sqrt(Area) grows with the defect
                        // size and is never smaller than 5. For Area 400 it is sqrt(800) - 20 ≈
                        // 8.3, and for Area 50 it is about 2.9, which is raised to 5.
                        hv_Index = ((new HTuple(2)) * hv_Area).TupleSqrt() - hv_Area.TupleSqrt();
                        hv_Index = hv_Index.TupleMax2(5);
                        ho_Expanded.Dispose();
                        // In the local mode the histogram covers only the segmented pixels and a
                        // ring around them, so the shift is measured near the suspected defects
                        // rather than across the whole surface.
                        HOperatorSet.DilationCircle(ho_SegRegion, out ho_Expanded, hv_Index);
                        HOperatorSet.GrayHistoRange(ho_Expanded, ho_ImageSub, -256, 255, hv_NumBins,
                            out hv_HistoCounts, out hv_BinSize);
                    }
                    // Sorting the indices by ascending count and taking the last entry gives the
                    // bin with the largest count, which is the histogram peak.
                    hv_Index = hv_HistoCounts.TupleSortIndex().TupleSelect(hv_NumBins - 1);

                    //*Check the threshold is valid.
                    hv_Dev = (hv_Index - (hv_NumBins / 2)) * hv_BinSize;
                    // Dev turns the peak bin into a gray offset, for example (70 - 64) * 4 = 24. A
                    // shift of one bin or less (|Dev| <= 4) is treated as noise, and the first
                    // segmentation is kept.
                    if ((int)(new HTuple(((hv_Dev.TupleAbs())).TupleGreater(hv_BinSize))) != 0)
                    {
                        //Adjust the gray threshold
                        HOperatorSet.GetImageSize(ho_i_MeanImg, out hv_Width, out hv_Height);
                        ho_Image_Const.Dispose();
                        // A byte constant image of the mean image's size, added with offset Dev,
                        // produces light and dark references shifted by Dev. Byte addition clips
                        // the results to 0..255.
                        HOperatorSet.GenImageConst(out ho_Image_Const, "byte", hv_Width, hv_Height);
                        ho_LightAdd.Dispose();
                        // The same offset is applied to both references, so the allowed band moves
                        // with the measured shift instead of widening.
                        HOperatorSet.AddImage(ho_i_LightImg, ho_Image_Const, out ho_LightAdd, 1,
                            hv_Dev);
                        ho_DarkAdd.Dispose();
                        HOperatorSet.AddImage(ho_i_DarkImg, ho_Image_Const, out ho_DarkAdd, 1,
                            hv_Dev);
                        ho_SegImageReduced.Dispose();
                        // The retry is confined to pixels already flagged, so the correction can
                        // only remove false detections and cannot add new ones elsewhere.
                        HOperatorSet.ReduceDomain(ho_SegImage, ho_SegRegion, out ho_SegImageReduced);

                        //Retry threshold with new gray threshold
                        ho_SegRegion.Dispose();
                        // The retry overwrites o_ErrCode and o_ErrStr, and the check after this
                        // block reads those new values.
                        HTV_GlodenModel_Threshold(ho_SegImageReduced, ho_LightAdd, ho_DarkAdd, out ho_SegRegion,
                            hv_i_GrayContrast, hv_i_CloseSize, out hv_o_ErrCode, out hv_o_ErrStr);

                        //Check if the images are still dirty
                        HOperatorSet.AreaCenter(ho_SegRegion, out hv_Area, out hv_Row, out hv_Column);
                        // If the corrected segmentation is still larger than 100 times the minimum
                        // area, for example more than 3000 pixels when MinArea is 30, a second
                        // correction is tried.
                        if ((int)(new HTuple(hv_Area.TupleGreater(((new HTuple(100)) * hv_MinArea)))) != 0)
                        {
                            ho_Expanded.Dispose();
                            // This pass uses a fixed ring radius of 5 around the current region.
                            // The histogram is still taken from the original ImageSub, so Dev is
                            // measured from the uncorrected difference.
                            HOperatorSet.DilationCircle(ho_SegRegion, out ho_Expanded, 5);
                            HOperatorSet.GrayHistoRange(ho_Expanded, ho_ImageSub, -256, 255, hv_NumBins,
                                out hv_HistoCounts, out hv_BinSize);
                            hv_Index = hv_HistoCounts.TupleSortIndex().TupleSelect(hv_NumBins - 1);
                            //Check the threshold is valid.
                            hv_Dev = (hv_Index - (hv_NumBins / 2)) * hv_BinSize;
                            // The second correction uses the same one-bin tolerance. It rebuilds
                            // the shifted references from the original light and dark images
                            // rather than from the first shifted pair.
                            if ((int)(new HTuple(((hv_Dev.TupleAbs())).TupleGreater(hv_BinSize))) != 0)
                            {
                                //Adjust the gray threshold
                                HOperatorSet.GetImageSize(ho_i_MeanImg, out hv_Width, out hv_Height);
                                ho_Image_Const.Dispose();
                                HOperatorSet.GenImageConst(out ho_Image_Const, "byte", hv_Width, hv_Height);
                                ho_LightAdd.Dispose();
                                HOperatorSet.AddImage(ho_i_LightImg, ho_Image_Const, out ho_LightAdd, 1,
                                    hv_Dev);
                                ho_DarkAdd.Dispose();
                                HOperatorSet.AddImage(ho_i_DarkImg, ho_Image_Const, out ho_DarkAdd, 1,
                                    hv_Dev);
                                ho_SegImageReduced.Dispose();
                                HOperatorSet.ReduceDomain(ho_SegImage, ho_SegRegion, out ho_SegImageReduced);

                                //Retry threshold with new gray threshold
                                ho_SegRegion.Dispose();
                                HTV_GlodenModel_Threshold(ho_SegImageReduced, ho_LightAdd, ho_DarkAdd,
                                    out ho_SegRegion, hv_i_GrayContrast, hv_i_CloseSize, out hv_o_ErrCode,
                                    out hv_o_ErrStr);
                            }
                        }


                        // Catches a failure in whichever retry ran last before extraction is
                        // attempted.
                        if ((int)(new HTuple(hv_o_ErrCode.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            ho_RejectRegs.Dispose();
                            ho_InspectReg.Dispose();
                            ho_Image.Dispose();
                            ho_SegImage.Dispose();
                            ho_SegRegion.Dispose();
                            ho_Expanded.Dispose();
                            ho_ImageInt2.Dispose();
                            ho_ImageMean.Dispose();
                            ho_ImageSub.Dispose();
                            ho_Image_Const.Dispose();
                            ho_LightAdd.Dispose();
                            ho_DarkAdd.Dispose();
                            ho_SegImageReduced.Dispose();

                            return;
                        }
                    }
                }

                //Extract the targets
                if ((int)(new HTuple(hv_o_ErrCode.TupleEqual(0))) != 0)
                {
                    ho_o_Targets.Dispose();
                    // Extraction filters the final region by closing size, length, width and area
                    // limits inside the inspection and sub regions. The target count comes back
                    // through TargetNumber, where a negative value marks an error.
                    HTV_BLOB_Extract(ho_SegRegion, ho_InspectReg, ho_i_SubReg, out ho_o_Targets,
                        hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation,
                        out hv_TargetNumber, out hv_o_ErrStr);
                    // The error string from extraction is kept as-is, and only the code is
                    // normalised to -1.
                    if ((int)(new HTuple(hv_TargetNumber.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        ho_RejectRegs.Dispose();
                        ho_InspectReg.Dispose();
                        ho_Image.Dispose();
                        ho_SegImage.Dispose();
                        ho_SegRegion.Dispose();
                        ho_Expanded.Dispose();
                        ho_ImageInt2.Dispose();
                        ho_ImageMean.Dispose();
                        ho_ImageSub.Dispose();
                        ho_Image_Const.Dispose();
                        ho_LightAdd.Dispose();
                        ho_DarkAdd.Dispose();
                        ho_SegImageReduced.Dispose();

                        return;
                    }
                    HOperatorSet.CountObj(ho_o_Targets, out hv_TargetCount);
                    // An empty result means no region passed the extraction filters, which is
                    // reported as a clear surface with code 0.
                    if ((int)(new HTuple(hv_TargetCount.TupleEqual(0))) != 0)
                    {
                        hv_o_ErrCode = 0;
                        hv_o_ErrStr = "ic-Surface is clear";
                        ho_RejectRegs.Dispose();
                        ho_InspectReg.Dispose();
                        ho_Image.Dispose();
                        ho_SegImage.Dispose();
                        ho_SegRegion.Dispose();
                        ho_Expanded.Dispose();
                        ho_ImageInt2.Dispose();
                        ho_ImageMean.Dispose();
                        ho_ImageSub.Dispose();
                        ho_Image_Const.Dispose();
                        ho_LightAdd.Dispose();
                        ho_DarkAdd.Dispose();
                        ho_SegImageReduced.Dispose();

                        return;
                    }

                    // One or more extracted targets make the surface dirty, with code 1, and the
                    // targets stay in ho_o_Targets for the caller.
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "ic-Surface is dirty";
                    ho_RejectRegs.Dispose();
                    ho_InspectReg.Dispose();
                    ho_Image.Dispose();
                    ho_SegImage.Dispose();
                    ho_SegRegion.Dispose();
                    ho_Expanded.Dispose();
                    ho_ImageInt2.Dispose();
                    ho_ImageMean.Dispose();
                    ho_ImageSub.Dispose();
                    ho_Image_Const.Dispose();
                    ho_LightAdd.Dispose();
                    ho_DarkAdd.Dispose();
                    ho_SegImageReduced.Dispose();

                    return;
                }
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The output object is not disposed here, so on an exception the caller still owns
                // whatever ho_o_Targets held.
                ho_RejectRegs.Dispose();
                ho_InspectReg.Dispose();
                ho_Image.Dispose();
                ho_SegImage.Dispose();
                ho_SegRegion.Dispose();
                ho_Expanded.Dispose();
                ho_ImageInt2.Dispose();
                ho_ImageMean.Dispose();
                ho_ImageSub.Dispose();
                ho_Image_Const.Dispose();
                ho_LightAdd.Dispose();
                ho_DarkAdd.Dispose();
                ho_SegImageReduced.Dispose();

                throw HDevExpDefaultException;
            }
        }

        // Chapter: Image / Morphology
        // Short Description: Dilate region. 
        public static void HTV_region_dilation(HObject ho_i_MatchReg, out HObject ho_o_MatchReDilation,
            HTuple hv_i_DilationSize, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_UnionReg, ho_Rectangle;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_MatchReDilation);
            HOperatorSet.GenEmptyObj(out ho_UnionReg);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            //此过程对待检测区域膨胀。

            //输出参数*****************************************
            hv_o_ErrCode = 0;
            // Returns the axis-parallel bounding rectangle of the union of all input regions,
            // grown by a square structuring element of side i_DilationSize. A size of 0 returns
            // the bare rectangle.
            hv_o_ErrStr = "initializing";

            // An empty or negative dilation size is rejected with code -1, and the output stays
            // empty.
            if ((int)((new HTuple(((new HTuple(hv_i_DilationSize.TupleLength()))).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_DilationSize.TupleLess(0)))) != 0)
            {
                //check dilation size
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_DilationSize is illegal";
                ho_UnionReg.Dispose();
                ho_Rectangle.Dispose();

                return;
            }

            ho_UnionReg.Dispose();
            // The match regions are first merged so that one enclosing rectangle covers all of
            // them.
            HOperatorSet.Union1(ho_i_MatchReg, out ho_UnionReg);
            ho_Rectangle.Dispose();
            // "rectangle1" replaces the region with its smallest enclosing axis-parallel
            // rectangle, so any holes or irregular outline in the input are lost.
            HOperatorSet.ShapeTrans(ho_UnionReg, out ho_Rectangle, "rectangle1");

            if ((int)(new HTuple(hv_i_DilationSize.TupleNotEqual(0))) != 0)
            {
                ho_o_MatchReDilation.Dispose();
                // Width and height are both i_DilationSize. For example, a 100x50 rectangle
                // dilated with size 11 grows by 5 pixels on each side, to about 110x60.
                HOperatorSet.DilationRectangle1(ho_Rectangle, out ho_o_MatchReDilation, hv_i_DilationSize,
                    hv_i_DilationSize);
            }
            else
            {
                ho_o_MatchReDilation.Dispose();
                // The copy keeps the output independent of ho_Rectangle, which is disposed just
                // below.
                ho_o_MatchReDilation = ho_Rectangle.CopyObj(1, -1);
            }

            hv_o_ErrCode = 0;
            hv_o_ErrStr = "match region dilation successful";
            ho_UnionReg.Dispose();
            ho_Rectangle.Dispose();

            return;
        }

        /// <summary>
        /// Returns a region, despite the ho_o_SegImage name, made of pixels darker or lighter than
        /// their reference images by more than the given contrasts, after a circular closing.
        /// i_GrayContrast must hold at least two values: index 0 is the dark offset and index 1 is
        /// the light offset. The image and both references must share a domain for dynamic
        /// thresholding.
        /// </summary>
        public static void HTV_GlodenModel_Threshold(HObject ho_i_Image, HObject ho_i_ImageLight,
            HObject ho_i_ImageDark, out HObject ho_o_SegImage, HTuple hv_i_GrayContrast,
            HTuple hv_i_ClosingSize, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_DarkRegion, ho_LightRegion;

            // Local control variables 

            HTuple hv_Number1 = null, hv_Number2 = null, hv_Number3 = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            HOperatorSet.GenEmptyObj(out ho_DarkRegion);
            HOperatorSet.GenEmptyObj(out ho_LightRegion);

            ho_o_SegImage.Dispose();
            HOperatorSet.GenEmptyObj(out ho_o_SegImage);
            //校验*********************************************************************
            //校验图像
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            HOperatorSet.CountObj(ho_i_Image, out hv_Number1);
            // Each input image is checked for presence in turn, so a missing image returns code -1
            // with a message naming which one is absent.
            if ((int)(new HTuple(hv_Number1.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "input image is null";
                ho_DarkRegion.Dispose();
                ho_LightRegion.Dispose();

                return;
            }

            //校验亮区域
            HOperatorSet.CountObj(ho_i_ImageLight, out hv_Number2);
            if ((int)(new HTuple(hv_Number2.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "Light image is null";
                ho_DarkRegion.Dispose();
                ho_LightRegion.Dispose();

                return;
            }

            //校验暗区域
            HOperatorSet.CountObj(ho_i_ImageDark, out hv_Number3);
            if ((int)(new HTuple(hv_Number3.TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "dark image is null";
                ho_DarkRegion.Dispose();
                ho_LightRegion.Dispose();

                return;
            }

            //校验灰度阈值
            if ((int)((new HTuple(((new HTuple(hv_i_GrayContrast.TupleLength()))).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_GrayContrast.TupleLess(0)))) != 0)
            {
                // Zero passes this check, even though the message asks for a value greater than 0.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_GrayContrast must be greater than 0";
                ho_DarkRegion.Dispose();
                ho_LightRegion.Dispose();

                return;
            }

            //校验闭运算内核
            if ((int)((new HTuple(((new HTuple(hv_i_ClosingSize.TupleLength()))).TupleEqual(0))).TupleOr(
                new HTuple(hv_i_ClosingSize.TupleLess(0)))) != 0)
            {
                // Zero passes here as well. Because the closing uses the smallest element, a
                // closing size of 0 is passed straight to the closing.
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "i_ClosingSize must be greater than 0";
                ho_DarkRegion.Dispose();
                ho_LightRegion.Dispose();

                return;
            }


            //阈值*******************************************************************
            //      * 整体阈值分割：

            //暗区阈值：
            ho_DarkRegion.Dispose();
            // A pixel is dark when it is at most the dark reference minus the offset. For example,
            // a value of 100 against a reference of 130 with offset 20 is selected, because 100 <=
            // 110.
            HOperatorSet.DynThreshold(ho_i_Image, ho_i_ImageDark, out ho_DarkRegion, hv_i_GrayContrast.TupleSelect(
                0), "dark");

            //亮区阈值
            ho_LightRegion.Dispose();
            // A pixel is light when it is at least the light reference plus the light offset, so
            // the two references can bound an asymmetric tolerance band.
            HOperatorSet.DynThreshold(ho_i_Image, ho_i_ImageLight, out ho_LightRegion,
                hv_i_GrayContrast.TupleSelect(1), "light");

            //融合结果，闭运算
            ho_o_SegImage.Dispose();
            // Dark and light deviations are merged so that one closing and one blob extraction
            // handle both.
            HOperatorSet.Union2(ho_DarkRegion, ho_LightRegion, out ho_o_SegImage);
            {
                HObject ExpTmpOutVar_0;
                // The closing uses the smallest value in i_ClosingSize, which joins nearby
                // fragments of the same defect into one region.
                HOperatorSet.ClosingCircle(ho_o_SegImage, out ExpTmpOutVar_0, hv_i_ClosingSize.TupleMin()
                    );
                ho_o_SegImage.Dispose();
                ho_o_SegImage = ExpTmpOutVar_0;
            }
            //*************************
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Golden Model threshold successful";
            ho_DarkRegion.Dispose();
            ho_LightRegion.Dispose();

            return;
        }


        /// <summary>
        /// Locates the IC by matching inside the dilated bounding rectangle of i_MatchReg. It
        /// returns code -1 when the dilation or matching reports an error, 1 when matching finds no
        /// IC, and 0 on success. o_LocPara and o_Score are exactly what HTV_Loc_Match returns.
        /// </summary>
        public static void HTV_Ic_Location(HObject ho_i_Image, HObject ho_i_MatchReg, HTuple hv_i_DilationSize,
           HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_Score, HTuple hv_i_AngleStart,
           HTuple hv_i_AngleExt, HTuple hv_i_MatchNum, out HTuple hv_o_LocPara, out HTuple hv_o_Score,
           out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_MatchReDilation;

            // Local control variables 

            HTuple hv_MatchErrCode = new HTuple(), hv_MatchErrStr = new HTuple();
            HTuple hv_MatchReCode = new HTuple(), hv_MatchReStr = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_MatchReDilation);

            // The score is assigned before the try block, so it is set even on the early return
            // when dilation fails.
            hv_o_Score = new HTuple();
            try
            {
                //*****************************Output parameter****************************

                //定义输出参数
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                hv_o_LocPara = new HTuple();

                //***************************************************************************
                //膨胀待匹配区域
                ho_MatchReDilation.Dispose();
                // The match search area is the enclosing rectangle grown by i_DilationSize, which
                // gives a positional tolerance around the expected IC location.
                HTV_region_dilation(ho_i_MatchReg, out ho_MatchReDilation, hv_i_DilationSize, out hv_MatchReCode,
                    out hv_MatchReStr);
                if ((int)(new HTuple(hv_MatchReCode.TupleLess(0))) != 0)
                {
                    //check dilation size
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_MatchReStr;
                    ho_MatchReDilation.Dispose();

                    return;
                }
                else
                {
                    //膨胀后定位
                    HTV_Loc_Match(ho_i_Image, ho_MatchReDilation, hv_i_ModelType, hv_i_ModelID, hv_i_Score,
                        hv_i_AngleStart, hv_i_AngleExt, hv_i_MatchNum, out hv_o_LocPara, out hv_o_Score,
                        out hv_MatchErrCode, out hv_MatchErrStr);
                    // A negative code from matching is an error, and its own message is forwarded
                    // in o_ErrStr.
                    if ((int)(new HTuple(hv_MatchErrCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = hv_MatchErrStr;
                        ho_MatchReDilation.Dispose();

                        return;
                    }
                    // A positive code from matching means no IC was found, which is reported as
                    // code 1 with a fixed message.
                    if ((int)(new HTuple(hv_MatchErrCode.TupleGreater(0))) != 0)
                    {
                        //matching Ic failed
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "fail to locate Ic !";
                        ho_MatchReDilation.Dispose();

                        return;
                    }
                    // Only a zero code from matching reaches this point and counts as a successful
                    // location.
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "ic location successful";
                    ho_MatchReDilation.Dispose();

                    return;
                }
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Only the temporary dilated region is released before the HalconException is
                // rethrown to the caller.
                ho_MatchReDilation.Dispose();

                throw HDevExpDefaultException;
            }
        }


    }
}
