/*
 * Measures one bond in a chosen image and classifies it as good, wrong size, or missing.
 * HTV_Bond_Inspect_threshold checks its inputs, picks the image and passes it to
 * HTV_Bond_Threshold. That function thresholds the inspection region, smooths it with a circular
 * opening and returns the largest connected blob with a status code. The caller then measures the
 * blob in one of two ways. With one ball size it uses the largest inscribed circle; with more it
 * uses the half-width of the smallest rotated rectangle that encloses it. The size is compared
 * with a band built from the reference size and the two factors, and results go back through out
 * parameters with an error code and text.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        // Procedures 
        public static void HTV_Bond_Inspect_threshold(HObject ho_i_Imgs, HObject ho_i_BondInspectReg,
            out HObject ho_o_BondContour, out HObject ho_o_FailReg, HTuple hv_i_ImgIdx,
            HTuple hv_i_BallSize, HTuple hv_i_ThreshGray, HTuple hv_i_ClosingSize, HTuple hv_i_BondOverSizeFactor,
            HTuple hv_i_BondUnderSizeFactor, out HTuple hv_o_DefectType, out HTuple hv_o_DefectImgIdx,
            out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_Regions, ho_EmptyRegion = null, ho_ImageR;
            HObject ho_DilatedReg, ho_Circle, ho_ErodedReg, ho_Rectangle;

            // Local control variables 

            HTuple hv_BondSize = new HTuple();
            // hv_BondSize is the measured size and hv_RefSize the nominal one. Exactly one of the
            // two sizing branches below sets both, and the tolerance checks then compare them.
            HTuple hv_RefSize = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            // Every out object and local is created empty before the try block. Each Dispose call
            // below therefore acts on a real object, even on the first early return.
            HOperatorSet.GenEmptyObj(out ho_o_FailReg);
            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_ImageR);
            HOperatorSet.GenEmptyObj(out ho_DilatedReg);
            HOperatorSet.GenEmptyObj(out ho_Circle);
            HOperatorSet.GenEmptyObj(out ho_ErodedReg);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            try
            {
                // These defaults are what a caller gets on any early return with code -1: no
                // defect type or image index, a measured value of -2 and a reference pair of -2,
                // -2.
                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                hvec_o_DefectValue = new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple(-2)));
                hvec_o_RefValue = new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple(-2).TupleConcat(-2)));

                // The fail region and bond contour start as copies of one empty region, and they
                // keep that value on every validation-error return.
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_Regions);
                ho_o_FailReg.Dispose();
                ho_o_FailReg = ho_Regions.CopyObj(1, -1);
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ho_Regions.CopyObj(1, -1);
                // -2 only marks the starting state. Every return below overwrites it with -1 (bad
                // input or threshold failure), 1 (bond defect) or 0 (good bond).
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                //一些列前置条件判断，错误报警
                //输入图像为空
                HOperatorSet.CountObj(ho_i_Imgs, out HTuple hv_ImgCount);
                if ((int)hv_ImgCount.TupleEqual(0) != 0)
                {
                    // With no image there is nothing for SelectObj to pick, so the call stops here
                    // with code -1.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                //搜索区域为空
                HOperatorSet.CountObj(ho_i_BondInspectReg, out HTuple hv_InspectRegionsBondCount);
                if ((int)hv_InspectRegionsBondCount.TupleLess(1) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "Bond inspect region empty";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                //参数大小不一致
                if ((int)hv_i_BallSize.TupleLength().TupleLess(1).TupleOr(
                        hv_i_BallSize.TupleSelect(0).TupleLess(0)) !=
                    0)
                {
                    // This test rejects a negative first element of hv_i_BallSize, which is the
                    // reference for round bonds.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_BallSize must greater than 0";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                if ((int)hv_i_BondOverSizeFactor.TupleLength().TupleLess(1).TupleOr(
                        hv_i_BondOverSizeFactor.TupleLess(0)) !=
                    0)
                {
                    // A negative over-size factor is rejected. The factor later scales hv_RefSize
                    // into the upper bound of the tolerance band.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_BondOverSizeFactor must greater than 0";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                if ((int)hv_i_BondUnderSizeFactor.TupleLength().TupleLess(1).TupleOr(
                        hv_i_BondUnderSizeFactor.TupleLess(0)) !=
                    0)
                {
                    // The under-size factor is checked the same way. It scales hv_RefSize into the
                    // lower bound of the band.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_BondUnderSizeFactor must greater than 0";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                //调用封装好的Bond阈值函数，得到Bond区域，并判断OK or NG
                ho_ImageR.Dispose();
                // SelectObj counts objects from 1, so hv_i_ImgIdx is a 1-based position in
                // ho_i_Imgs. The same index is returned as the defect image index in every
                // classified outcome.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_ImageR, hv_i_ImgIdx);
                ho_Regions.Dispose();
                // ho_Regions receives the largest blob. The code is negative for bad input, 0 when
                // that blob has area, and 1 when nothing with area survived threshold and opening.
                HTV_Bond_Threshold(ho_ImageR, ho_i_BondInspectReg, out ho_Regions, hv_i_ThreshGray,
                    hv_i_ClosingSize, out HTuple hv_BondAlgErrCode, out HTuple hv_BondAlgErrStr);
                if ((int)hv_BondAlgErrCode.TupleLess(0) != 0)
                {
                    //当Err小于0,打印错误信息并判为NG
                    hv_o_ErrCode = -1;
                    // Only the negative case is handled here. The inner message is passed through,
                    // so the caller sees the threshold function's text alongside the outer code
                    // -1.
                    hv_o_ErrStr = hv_BondAlgErrStr.Clone();
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                //如果Err不小于0，继续判断是圆形Bond还是椭圆Bond
                ho_EmptyRegion.Dispose();
                // This empty region becomes the contour output for both the missing-bond and the
                // wrong-size cases, so only a good bond reports a contour.
                HOperatorSet.GenEmptyRegion(out ho_EmptyRegion);

                // A single ball size selects the round-bond measurement. Two or more values select
                // the elongated-bond measurement, which reads element 1 as its reference instead.
                if ((int)hv_i_BallSize.TupleLength().TupleEqual(1) != 0)
                {
                    //圆形Bond 计算最大内接圆半径
                    ho_DilatedReg.Dispose();
                    // Dilating by 3.5 pixels first makes the blob contain the raw region. The
                    // inscribed circle, and with it the measured radius, therefore comes out no
                    // smaller than on the thresholded region itself.
                    HOperatorSet.DilationCircle(ho_Regions, out ho_DilatedReg, 3.5);
                    HOperatorSet.InnerCircle(ho_DilatedReg, out HTuple hv_Row, out HTuple hv_Column, out HTuple hv_Radius1);
                    ho_Circle.Dispose();
                    HOperatorSet.GenCircle(out ho_Circle, hv_Row, hv_Column, hv_Radius1);
                    // The inscribed-circle radius is compared with hv_i_BallSize directly, so the
                    // ball size acts as a radius in pixels. For example, size 10 with factors 0.8
                    // and 1.2 gives the band [8, 12]. A radius of 13 is then over-size, and 9 is
                    // good.
                    hv_BondSize = hv_Radius1.Clone();
                    hv_RefSize = hv_i_BallSize.Clone();
                }
                else
                {
                    ho_ErodedReg.Dispose();
                    // Eroding by 1.5 pixels before fitting removes features thinner than the
                    // erosion disk, so thin fringes cannot widen the fitted rectangle.
                    HOperatorSet.ErosionCircle(ho_Regions, out ho_ErodedReg, 1.5);
                    HOperatorSet.SmallestRectangle2(ho_ErodedReg, out HTuple hv_Row, out HTuple hv_Column, out HTuple hv_Phi,
                        out HTuple hv_Length1, out HTuple hv_Length2);
                    ho_Rectangle.Dispose();
                    HOperatorSet.GenRectangle2(out ho_Rectangle, hv_Row, hv_Column, hv_Phi, hv_Length1,
                        hv_Length2);
                    // Length2 is the half-length of the fitted rectangle's shorter side. The
                    // elongated bond is thus judged by half its narrow width, against
                    // hv_i_BallSize[1].
                    hv_BondSize = hv_Length2.Clone();
                    hv_RefSize = hv_i_BallSize[1];
                }


                // The reference band is written before the outcome branches, so it is reported for
                // missing, wrong-size and good bonds alike, always as [lower, upper].
                hvec_o_RefValue = new HTupleVector(1).Insert(0, new HTupleVector(
                    (hv_RefSize * hv_i_BondUnderSizeFactor).TupleConcat(hv_RefSize * hv_i_BondOverSizeFactor)));
                // A positive code from the threshold step means no bond blob was found, giving
                // defect 22 with value -1. The contour output is a copy of the empty region created
                // above.
                if ((int)hv_BondAlgErrCode.TupleGreater(0) != 0)
                {
                    //当Err大于0,存在Fail Bond,打印错误信息并判为NG
                    hv_o_DefectType = 22;
                    hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                    hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                    ho_o_FailReg.Dispose();
                    // There is no blob to outline, so the whole inspection region is reported as
                    // the failed area.
                    ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                    ho_o_BondContour.Dispose();
                    ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                }
                else if ((int)hv_BondAlgErrCode.TupleEqual(0) != 0)
                {
                    //当Err等于0,存在全Bond，直接计算直径并输出
                    if ((int)hv_BondSize.TupleGreater(hv_RefSize * hv_i_BondOverSizeFactor) != 0)
                    {
                        //如果Bond过大则报出FailBond错误
                        hv_o_DefectType = 10;
                        // Over-size and under-size share defect type 10. A caller tells them apart
                        // by comparing the returned measured value with the reference band.
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(hv_BondSize));
                        ho_o_FailReg.Dispose();
                        // For both size defects the inspection region is the fail region, and the
                        // contour stays empty.
                        ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                    }
                    else if ((int)hv_BondSize.TupleLess(hv_RefSize * hv_i_BondUnderSizeFactor) != 0)
                    {
                        //如果Bond过小则报出FailBond错误
                        hv_o_DefectType = 10;
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(hv_BondSize));
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_i_BondInspectReg.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_EmptyRegion.CopyObj(1, -1);
                    }
                    else
                    {
                        //Bond正常时，直接输出
                        hv_o_DefectType = 0;
                        // This branch is reached when the size lies inside the band, bounds
                        // included, because both tests above are strict. A radius of exactly 12
                        // with band [8, 12] is good.
                        hv_o_DefectImgIdx = hv_i_ImgIdx.Clone();
                        hvec_o_DefectValue = new HTupleVector(1).Insert(0, new HTupleVector(hv_BondSize));
                        ho_o_FailReg.Dispose();
                        // For a good bond the fail region and the contour are both the measured
                        // blob, not the inspection region.
                        ho_o_FailReg = ho_Regions.CopyObj(1, -1);
                        ho_o_BondContour.Dispose();
                        ho_o_BondContour = ho_Regions.CopyObj(1, -1);
                    }
                }

                // Defect types 10 and 22 are both positive, so either one yields code 1. Type 0
                // falls through to code 0.
                if ((int)hv_o_DefectType.TupleGreater(0) != 0)
                {
                    //当DefectType大于0,打印错误信息并判为NG
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Fail to one  Bond";
                    ho_Regions.Dispose();
                    ho_EmptyRegion.Dispose();
                    ho_ImageR.Dispose();
                    ho_DilatedReg.Dispose();
                    ho_Circle.Dispose();
                    ho_ErodedReg.Dispose();
                    ho_Rectangle.Dispose();

                    return;
                }

                // Only a bond whose size lies within the band reaches this success exit.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Bond Location is successful";
                ho_Regions.Dispose();
                ho_EmptyRegion.Dispose();
                ho_ImageR.Dispose();
                ho_DilatedReg.Dispose();
                ho_Circle.Dispose();
                ho_ErodedReg.Dispose();
                ho_Rectangle.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Locals are freed before the HALCON exception is rethrown. Out objects already
                // assigned stay with the caller.
                ho_Regions.Dispose();
                ho_EmptyRegion.Dispose();
                ho_ImageR.Dispose();
                ho_DilatedReg.Dispose();
                ho_Circle.Dispose();
                ho_ErodedReg.Dispose();
                ho_Rectangle.Dispose();

                throw HDevExpDefaultException;
            }
        }


        //封装好的Bond Inspect阈值算法，用于得到面积最大的Bond区域
        public static void HTV_Bond_Threshold(HObject ho_i_Image, HObject ho_i_InspectReg,
            out HObject ho_o_BondContour, HTuple hv_i_ThreshGray, HTuple hv_i_ClosingSize,
            out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_ImageReduced, ho_BondRegions, ho_OpenedBondRegions;
            HObject ho_ConnectedBondRegions, ho_MaxBondReg;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            // As in the caller, all locals exist as empty objects before the try block, so every
            // exit path can dispose them.
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_BondRegions);
            HOperatorSet.GenEmptyObj(out ho_OpenedBondRegions);
            HOperatorSet.GenEmptyObj(out ho_ConnectedBondRegions);
            HOperatorSet.GenEmptyObj(out ho_MaxBondReg);
            try
            {
                // On return, code 0 means ho_o_BondContour holds the chosen blob. Code 1 means the
                // contour stays empty, and -1 means an input was rejected.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                HTuple hv_Area = new HTuple();
                ho_o_BondContour.Dispose();
                // The contour is replaced by an empty region at once, so every return before a
                // blob is found hands back an empty contour.
                HOperatorSet.GenEmptyRegion(out ho_o_BondContour);
                HTuple hv_PosX = new HTuple();
                HOperatorSet.CountObj(ho_i_Image, out HTuple hv_ImgCount);
                if ((int)hv_ImgCount.TupleEqual(0) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is null";
                    ho_ImageReduced.Dispose();
                    ho_BondRegions.Dispose();
                    ho_OpenedBondRegions.Dispose();
                    ho_ConnectedBondRegions.Dispose();
                    ho_MaxBondReg.Dispose();

                    return;
                }

                HOperatorSet.CountObj(ho_i_InspectReg, out HTuple hv_InspectRegionCount);
                if ((int)hv_InspectRegionCount.TupleLess(1) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect region is empty";
                    ho_ImageReduced.Dispose();
                    ho_BondRegions.Dispose();
                    ho_OpenedBondRegions.Dispose();
                    ho_ConnectedBondRegions.Dispose();
                    ho_MaxBondReg.Dispose();

                    return;
                }

                if ((int)hv_i_ThreshGray.TupleLength().TupleEqual(0).TupleOr(
                        hv_i_ThreshGray.TupleSelect(0).TupleLess(0)) !=
                    0)
                {
                    // Only emptiness and a negative first element are rejected here. Threshold
                    // below also reads element 1 as the upper gray limit, so two values are
                    // needed.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_ThreshGray must be a integer greater than 3";
                    ho_ImageReduced.Dispose();
                    ho_BondRegions.Dispose();
                    ho_OpenedBondRegions.Dispose();
                    ho_ConnectedBondRegions.Dispose();
                    ho_MaxBondReg.Dispose();

                    return;
                }

                // hv_i_ClosingSize is the radius of the circular opening below. An empty or
                // negative value ends the call with code -1.
                if ((int)hv_i_ClosingSize.TupleLength().TupleEqual(0).TupleOr(hv_i_ClosingSize.TupleLess(0)) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_ClosingSize must be a integer greater than 3";
                    ho_ImageReduced.Dispose();
                    ho_BondRegions.Dispose();
                    ho_OpenedBondRegions.Dispose();
                    ho_ConnectedBondRegions.Dispose();
                    ho_MaxBondReg.Dispose();

                    return;
                }

                ho_ImageReduced.Dispose();
                // Restricting the domain to the inspection region makes Threshold consider only
                // those pixels, so blobs outside it cannot be picked.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_i_InspectReg, out ho_ImageReduced);
                ho_BondRegions.Dispose();
                // Pixels whose gray value lies between element 0 and element 1, both inclusive,
                // form one region, which may be disconnected.
                HOperatorSet.Threshold(ho_ImageReduced, out ho_BondRegions, hv_i_ThreshGray.TupleSelect(0),
                    hv_i_ThreshGray.TupleSelect(1));
                ho_OpenedBondRegions.Dispose();
                // The opening removes parts narrower than the disk and can break thin links, so
                // one bright area may split into several blobs.
                HOperatorSet.OpeningCircle(ho_BondRegions, out ho_OpenedBondRegions, hv_i_ClosingSize);
                ho_ConnectedBondRegions.Dispose();
                // Connection turns the opened region into separate blobs, one per connected
                // component, so their areas can be compared below.
                HOperatorSet.Connection(ho_OpenedBondRegions, out ho_ConnectedBondRegions);
                // If no pixel passes the threshold, Connection gives no region. One empty region
                // stands in for it, so Area is [0] and the check below returns code 1 (bond missing).
                HOperatorSet.CountObj(ho_ConnectedBondRegions, out HTuple hv_BlobCount);
                if ((int)(hv_BlobCount.TupleEqual(0)) != 0)
                {
                    ho_ConnectedBondRegions.Dispose();
                    HOperatorSet.GenEmptyRegion(out ho_ConnectedBondRegions);
                }
                // Areas are taken per blob to find the largest. Blob centres are not used for the
                // choice.
                HOperatorSet.AreaCenter(ho_ConnectedBondRegions, out hv_Area, out HTuple hv_I, out HTuple hv_J);
                HOperatorSet.TupleMax(hv_Area, out HTuple hv_MaxArea);
                // When several blobs tie for the largest area, TupleFind returns every matching
                // index and the first is used. Adding 1 converts that 0-based tuple index into
                // SelectObj's 1-based object number. For example, areas [120, 450, 450] give max
                // 450 and indices [1, 2], so object 2 is selected.
                HOperatorSet.TupleFind(hv_Area, hv_MaxArea, out HTuple hv_Indices);
                ho_MaxBondReg.Dispose();
                HOperatorSet.SelectObj(ho_ConnectedBondRegions, out ho_MaxBondReg,
                    hv_Indices.TupleSelect(0) + 1);
                // The area is read again from the selected blob alone, so the test below sees a
                // single value.
                HOperatorSet.AreaCenter(ho_MaxBondReg, out hv_Area, out hv_PosX, out HTuple _);

                if ((int)hv_Area != 0)
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "succeed to get bond region ";
                    ho_o_BondContour.Dispose();
                    // The copy outlives the disposal of ho_MaxBondReg just below, so the caller
                    // receives its own region.
                    ho_o_BondContour = ho_MaxBondReg.CopyObj(1, -1);
                    ho_ImageReduced.Dispose();
                    ho_BondRegions.Dispose();
                    ho_OpenedBondRegions.Dispose();
                    ho_ConnectedBondRegions.Dispose();
                    ho_MaxBondReg.Dispose();

                    return;
                }

                // This is reached only when the largest blob has zero area. ho_o_BondContour keeps
                // the empty region set at the start.
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "fail to get bond region ";
                ho_ImageReduced.Dispose();
                ho_BondRegions.Dispose();
                ho_OpenedBondRegions.Dispose();
                ho_ConnectedBondRegions.Dispose();
                ho_MaxBondReg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The same cleanup as on the normal exits runs, and the HALCON error then passes
                // to the caller.
                ho_ImageReduced.Dispose();
                ho_BondRegions.Dispose();
                ho_OpenedBondRegions.Dispose();
                ho_ConnectedBondRegions.Dispose();
                ho_MaxBondReg.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
