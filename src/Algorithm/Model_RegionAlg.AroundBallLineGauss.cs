/*
 * Checks the area around each reference region for a wire tail, using HALCON regions and gray
 * values. For every region in ho_i_RefInspectReg it builds a ring around the region with the
 * dilated wire contours cut out, picks the wire piece that overlaps the region most, and takes a
 * direction from that piece toward the region centre. When no piece reaches out, it takes the
 * direction instead from the largest blob whose gray values match the region. That direction and
 * the ring go to HTV_Tail_Inspect_gauss, whose length result is written into the per-object defect
 * values and compared with hv_i_TailLenTh to set defect type 24; an optional second check with
 * HTV_AroundBond_Wire_Inspect can set type 12. Tail regions of all objects are gathered in
 * ho_o_TailReg, and the error code ends as 1 when any object carries a defect type, 0 when none
 * does, or -1 when a helper reports an error.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Results are kept per object index: hvec_o_FailReg, hvec_o_DefectType and
        /// hvec_o_DefectImgIdx hold one entry per index, empty when nothing was found. The 0-based
        /// position of a region in ho_i_RefInspectReg is used directly as its index in these
        /// vectors. hvec_o_DefectValue starts as a clone of hvec_i_DefectValue, and only element 2
        /// of each inspected object is replaced, by the tail length.
        /// </summary>
        public static void HTV_AroundBallSeg_Inspect_LineGauss(
          HObject ho_i_Image,
          HObject ho_i_RefInspectReg,
          HObjectVector hvec_i_WireContours,
          HObject ho_i_RejectReg,
          out HObjectVector hvec_o_FailReg,
          out HObject ho_o_TailReg,
          HTuple hv_i_ObjNum,
          HTuple hv_i_RegDilationSize,
          HTuple hv_i_LineWidth,
          HTuple hv_i_LineContrast,
          HTuple hv_i_Transition,
          HTuple hv_i_SelMetric,
          HTuple hv_i_SelMin,
          HTuple hv_i_SelMax,
          HTuple hv_i_LineGap,
          HTuple hv_i_TailGrayThresh,
          HTuple hv_i_TailLenTh,
          HTuple hv_i_ImgIdx,
          HTuple hv_i_WireJudgeAgain,
          HTupleVector hvec_i_DefectValue,
          out HTupleVector hvec_o_DefectType,
          out HTupleVector hvec_o_DefectValue,
          out HTupleVector hvec_o_DefectImgIdx,
          out HTuple hv_o_ErrCode,
          out HTuple hv_o_ErrStr)
        {




            // Local iconic variables 

            HObject ho_EmptyReg, ho_EmptyObj, ho_WorkReg;
            // Iconic locals start as null here and get empty objects below, so each one can be
            // disposed on any return path.
            HObject ho_RefWireReg = null, ho_RefBackReg = null, ho_RefNextReg = null;
            HObject ho_BackRefWireReg = null, ho_RefWireUnion = null, ho_RefReg = null;
            HObject ho_RefDilReg = null, ho_BackgroundArea = null, ho_InspectRegionI = null;
            HObject ho_OuterReg = null, ho_NeedCheckRegion = null, ho_RefConnect = null;
            HObject ho_ConnectedRefWire = null, ho_SelRefReg2 = null, ho_NeedCheckRegion1 = null;
            HObject ho_NeedCheckRegion2 = null, ho_NeedCheckRegionOut = null, ho_WireAroundBall = null;
            HObject ho_WireAroundBall_Insp1 = null, ho_ImageReduced = null, ho_ConnectedNeedCheckRegion = null;
            HObject ho_TailReg = null;

            // Local control variables 

            HTuple hv_Index = null, hv_WireNum = null;
            HTuple hv_DilationSizes = null, hv_Number = null;
            HTuple hv_NumConnect = new HTuple(), hv_AreaSomeAround = new HTuple();
            HTuple hv_I = new HTuple(), hv_AreaConnect = new HTuple();
            HTuple hv_RowConnect = new HTuple(), hv_CloumnConnect = new HTuple();
            HTuple hv_AreaSome = new HTuple(), hv_Indices = new HTuple();
            HTuple hv_AreaCircle = new HTuple(), hv_Row = new HTuple();
            HTuple hv_Column = new HTuple(), hv_Area = new HTuple();
            HTuple hv_Row2 = new HTuple(), hv_Column2 = new HTuple();
            HTuple hv_AreaWireNeedCheck = new HTuple(), hv_Row1 = new HTuple();
            HTuple hv_Column1 = new HTuple(), hv_AngleAmp = new HTuple();
            HTuple hv_WireAroundBall_ErrCode = new HTuple(), hv_WireAroundBall_ErrStr = new HTuple();
            HTuple hv_WireAroundBall_Area = new HTuple(), hv_WireAroundBall_Row = new HTuple();
            HTuple hv_WireAroundBall_Column = new HTuple(), hv_Row3 = new HTuple();
            HTuple hv_Col3 = new HTuple(), hv_Phi = new HTuple();
            HTuple hv_Length1 = new HTuple(), hv_Length2 = new HTuple();
            HTuple hv_Mean = new HTuple(), hv_Deviation = new HTuple();
            HTuple hv_Area2 = new HTuple(), hv_Row0 = new HTuple();
            HTuple hv_Column0 = new HTuple(), hv_MaxArea = new HTuple();
            HTuple hv_indOfMax = new HTuple(), hv_LineMeasPhi = new HTuple();
            HTuple hv_Len = new HTuple(), hv_TailNumber = new HTuple();
            HTuple hv_TailArea = new HTuple();
            HTuple hv_Problem = null, hv_DefectTypeCurrent = new HTuple();
            HTuple hv_SumDefectType = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_TailReg);
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_EmptyObj);
            HOperatorSet.GenEmptyObj(out ho_WorkReg);
            HOperatorSet.GenEmptyObj(out ho_RefWireReg);
            HOperatorSet.GenEmptyObj(out ho_RefBackReg);
            HOperatorSet.GenEmptyObj(out ho_RefNextReg);
            HOperatorSet.GenEmptyObj(out ho_BackRefWireReg);
            HOperatorSet.GenEmptyObj(out ho_RefWireUnion);
            HOperatorSet.GenEmptyObj(out ho_RefReg);
            HOperatorSet.GenEmptyObj(out ho_RefDilReg);
            HOperatorSet.GenEmptyObj(out ho_BackgroundArea);
            HOperatorSet.GenEmptyObj(out ho_InspectRegionI);
            HOperatorSet.GenEmptyObj(out ho_OuterReg);
            HOperatorSet.GenEmptyObj(out ho_NeedCheckRegion);
            HOperatorSet.GenEmptyObj(out ho_RefConnect);
            HOperatorSet.GenEmptyObj(out ho_ConnectedRefWire);
            HOperatorSet.GenEmptyObj(out ho_SelRefReg2);
            HOperatorSet.GenEmptyObj(out ho_NeedCheckRegion1);
            HOperatorSet.GenEmptyObj(out ho_NeedCheckRegion2);
            HOperatorSet.GenEmptyObj(out ho_NeedCheckRegionOut);
            HOperatorSet.GenEmptyObj(out ho_WireAroundBall);
            HOperatorSet.GenEmptyObj(out ho_WireAroundBall_Insp1);
            HOperatorSet.GenEmptyObj(out ho_ImageReduced);
            HOperatorSet.GenEmptyObj(out ho_ConnectedNeedCheckRegion);
            HOperatorSet.GenEmptyObj(out ho_TailReg);

            // Gives the out parameter a value ahead of the try block; it is rebuilt at once inside
            // it.
            hvec_o_FailReg = new HObjectVector(1);

            try
            {
                // Release memory of output variables
                ho_o_TailReg.Dispose();
                // Re-created as an empty object; the tail region of every inspected object is
                // appended to it in the main loop, in loop order.
                HOperatorSet.GenEmptyObj(out ho_o_TailReg);
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_EmptyReg);
                ho_EmptyObj.Dispose();
                // Copies of this empty object fill hvec_o_FailReg for every object that passes.
                HOperatorSet.GenEmptyObj(out ho_EmptyObj);

                //*目标个数默认为1
                hvec_o_FailReg = new HObjectVector(1).Insert(0, new HObjectVector(ho_EmptyObj));
                // The defect type and image index vectors start with one empty entry each,
                // matching the single default entry of hvec_o_FailReg.
                hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));     //金线的失败类型
                hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));  //金线失败图像序号
                // Starts from a clone of the input values; only element 2 of each inspected
                // object's entry is replaced below.
                hvec_o_DefectValue = hvec_i_DefectValue.Clone();
                //默认正常
                HTuple end_val108 = hv_i_ObjNum - 1;
                HTuple step_val108 = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val108, step_val108); hv_Index = hv_Index.TupleAdd(step_val108))
                {
                    hvec_o_FailReg[(int)(hv_Index)] = new HObjectVector(ho_EmptyObj.CopyObj(1, -1 )
                 );
                    hvec_o_DefectType[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                    hvec_o_DefectImgIdx[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                }

                // -2 with "initializing" is only a starting value; each return below sets its own
                // code.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                // One dilation radius of 2.5 per wire contour, e.g. 4 contours give [2.5, 2.5,
                // 2.5, 2.5]. The resulting ho_WorkReg is the wire mask that later steps cut out of
                // the ring or intersect with the wide search area.
                hv_WireNum = new HTuple(hvec_i_WireContours.Length);
                HOperatorSet.TupleGenConst(hv_WireNum, 2.5, out hv_DilationSizes);
                ho_WorkReg.Dispose();
                PRITAVEL_dilation_reject_contour(hvec_i_WireContours, out ho_WorkReg, hv_DilationSizes);

                //*遍历所有金线检测区域
                HOperatorSet.CountObj(ho_i_RefInspectReg, out hv_Number);
                // One pass per reference region; hv_Index is 0-based while SelectObj counts from
                // 1, hence hv_Index + 1.
                HTuple end_val53 = hv_Number - 1;
                HTuple step_val53 = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val53, step_val53); hv_Index = hv_Index.TupleAdd(step_val53))
                {
                    ho_RefWireReg.Dispose();
                    HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefWireReg, 
                        hv_Index + 1);

                    // With more than two regions, the cyclic neighbours are added: the region
                    // before and the one after, wrapping at both ends. For 5 regions (1-based
                    // numbers), index 0 takes regions 5 and 2, index 4 takes 4 and 1, and index 2
                    // takes 2 and 4. With two or fewer regions, only the region itself is dilated.
                    if ((int)(new HTuple(hv_Number.TupleGreater(2))) != 0)
                    {
                        if ((int)(new HTuple(hv_Index.TupleEqual(0))) != 0)
                        {
                            ho_RefBackReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefBackReg, hv_Number);
                            ho_RefNextReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefNextReg, 2);
                        }
                        else if ((int)(new HTuple(hv_Index.TupleEqual(hv_Number - 1))) != 0)
                        {
                            ho_RefBackReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefBackReg, hv_Number - 1);
                            ho_RefNextReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefNextReg, 1);
                        }
                        else
                        {
                            ho_RefBackReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefBackReg, hv_Index);
                            ho_RefNextReg.Dispose();
                            HOperatorSet.SelectObj(ho_i_RefInspectReg, out ho_RefNextReg, hv_Index + 2);
                        }
                        // The three regions are collected, merged and dilated by
                        // hv_i_RegDilationSize into ho_RefReg; wire pixels outside this zone are
                        // the ones measured later as the outside part.
                        ho_BackRefWireReg.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_BackRefWireReg);
                        {
                            // ConcatObj writes a new object, so the old one is disposed and the
                            // reference swapped; the same pattern recurs for every in-place update
                            // below.
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_BackRefWireReg, ho_RefBackReg, out ExpTmpOutVar_0);
                            ho_BackRefWireReg.Dispose();
                            ho_BackRefWireReg = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_BackRefWireReg, ho_RefNextReg, out ExpTmpOutVar_0);
                            ho_BackRefWireReg.Dispose();
                            ho_BackRefWireReg = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ConcatObj(ho_BackRefWireReg, ho_RefWireReg, out ExpTmpOutVar_0);
                            ho_BackRefWireReg.Dispose();
                            ho_BackRefWireReg = ExpTmpOutVar_0;
                        }
                        ho_RefWireUnion.Dispose();
                        HOperatorSet.Union1(ho_BackRefWireReg, out ho_RefWireUnion);
                        ho_RefReg.Dispose();
                        HOperatorSet.DilationCircle(ho_RefWireUnion, out ho_RefReg, hv_i_RegDilationSize);
                    }
                    else
                    {
                        ho_RefReg.Dispose();
                        HOperatorSet.DilationCircle(ho_RefWireReg, out ho_RefReg, hv_i_RegDilationSize);
                    }

                    // ho_RefDilReg is the region alone, dilated by hv_i_RegDilationSize. Removing
                    // the wire mask and then the region itself leaves ho_InspectRegionI, a ring
                    // around the region without wire pixels, which both the gray-value fallback
                    // and the tail search use.
                    ho_RefDilReg.Dispose();
                    HOperatorSet.DilationCircle(ho_RefWireReg, out ho_RefDilReg, hv_i_RegDilationSize);
                    ho_BackgroundArea.Dispose();
                    HOperatorSet.Difference(ho_RefDilReg, ho_WorkReg, out ho_BackgroundArea);
                    ho_InspectRegionI.Dispose();
                    HOperatorSet.Difference(ho_BackgroundArea, ho_RefWireReg, out ho_InspectRegionI);
                    ho_OuterReg.Dispose();
                    // A three-times-wider dilation catches wire pieces that reach into the ring
                    // from further out; a size of 10 gives a radius of 30. Only the wire mask
                    // inside it is kept and split into connected pieces.
                    HOperatorSet.DilationCircle(ho_RefWireReg, out ho_OuterReg, 3 * hv_i_RegDilationSize);
                    ho_NeedCheckRegion.Dispose();
                    HOperatorSet.Intersection(ho_OuterReg, ho_WorkReg, out ho_NeedCheckRegion);
                    ho_RefConnect.Dispose();
                    HOperatorSet.Connection(ho_NeedCheckRegion, out ho_RefConnect);
                    HOperatorSet.CountObj(ho_RefConnect, out hv_NumConnect);
                    // Without any wire piece one empty region stands in, so its overlap area 0
                    // leads to the gray-value fallback below.
                    if ((int)(hv_NumConnect.TupleEqual(0)) != 0)
                    {
                        ho_RefConnect.Dispose();
                        HOperatorSet.GenEmptyRegion(out ho_RefConnect);
                        hv_NumConnect = 1;
                    }

                    // For each piece, this collects the area it shares with ho_RefDilReg. The
                    // piece with the largest overlap is taken, the first one on a tie, since
                    // TupleFind returns all matching indices and only index 0 is used.
                    hv_AreaSomeAround = new HTuple();
                    HTuple end_val90 = hv_NumConnect - 1;
                    HTuple step_val90 = 1;
                    for (hv_I = 0; hv_I.Continue(end_val90, step_val90); hv_I = hv_I.TupleAdd(step_val90))
                    {
                        ho_ConnectedRefWire.Dispose();
                        HOperatorSet.SelectObj(ho_RefConnect, out ho_ConnectedRefWire, hv_I + 1);
                        ho_SelRefReg2.Dispose();
                        HOperatorSet.Intersection(ho_RefDilReg, ho_ConnectedRefWire, out ho_SelRefReg2
                            );
                        HOperatorSet.AreaCenter(ho_SelRefReg2, out hv_AreaConnect, out hv_RowConnect,
                            out hv_CloumnConnect);
                        hv_AreaSomeAround = hv_AreaSomeAround.TupleConcat(
                            hv_AreaConnect);
                    }
                    HOperatorSet.TupleMax(hv_AreaSomeAround, out hv_AreaSome);
                    HOperatorSet.TupleFind(hv_AreaSomeAround, hv_AreaSome, out hv_Indices);
                    ho_ConnectedRefWire.Dispose();
                    // ho_ConnectedRefWire is reused for the chosen piece; with the single empty
                    // region, the overlap tuple is [0] and index 0 selects that region.
                    HOperatorSet.SelectObj(ho_RefConnect, out ho_ConnectedRefWire, (hv_Indices.TupleSelect(
                        0)) + 1);

                    // ho_NeedCheckRegion1 is the part of the chosen piece outside the merged zone
                    // ho_RefReg; ho_NeedCheckRegion2 is its part inside this region's own
                    // dilation.
                    ho_NeedCheckRegion1.Dispose();
                    HOperatorSet.Difference(ho_ConnectedRefWire, ho_RefReg, out ho_NeedCheckRegion1
                        );
                    ho_NeedCheckRegion2.Dispose();
                    HOperatorSet.Intersection(ho_ConnectedRefWire, ho_RefDilReg, out ho_NeedCheckRegion2
                        );
                    HOperatorSet.AreaCenter(ho_NeedCheckRegion2, out hv_AreaCircle, out hv_Row,
                        out hv_Column);
                    // hv_Row2/hv_Column2 is the region's own centre, used as the fixed end of both
                    // angles below.
                    HOperatorSet.AreaCenter(ho_RefWireReg, out hv_Area, out hv_Row2, out hv_Column2);
                    // If the chosen piece does not touch the region's dilation at all, its outside
                    // part is ignored and the area is set to 0, which sends this object to the
                    // gray-value fallback. Otherwise the outside area and its centroid are
                    // measured. That area is also 0 when the piece lies fully within ho_RefReg,
                    // with the same result.
                    if ((int)(new HTuple(hv_AreaCircle.TupleEqual(0))) != 0)
                    {
                        hv_AreaWireNeedCheck = 0;
                    }
                    else
                    {
                        HOperatorSet.AreaCenter(ho_NeedCheckRegion1, out hv_AreaWireNeedCheck,
                            out hv_Row1, out hv_Column1);
                    }

                    // Second check, run only when hv_i_WireJudgeAgain is 1 and part of the wire
                    // lies outside ho_RefReg. It searches the ring plus wire pixels (dilation
                    // minus region), using the angle of the line from the region centre to the
                    // outside part's centroid.
                    if ((int)((new HTuple(hv_i_WireJudgeAgain.TupleEqual(1))).TupleAnd(new HTuple(hv_AreaWireNeedCheck.TupleGreater(0)))) != 0)
                    {
                        ho_NeedCheckRegionOut.Dispose();
                        HOperatorSet.Difference(ho_RefDilReg, ho_RefWireReg, out ho_NeedCheckRegionOut
                            );
                        HOperatorSet.AngleLx(hv_Row2, hv_Column2, hv_Row1, hv_Column1, out hv_AngleAmp);
                        ho_WireAroundBall.Dispose(); ho_WireAroundBall_Insp1.Dispose();
                        HTV_AroundBond_Wire_Inspect(ho_i_Image, ho_NeedCheckRegionOut, ho_RefWireReg,
                            out ho_WireAroundBall, out ho_WireAroundBall_Insp1, hv_AngleAmp,
                            hv_i_LineWidth, hv_i_LineContrast, hv_i_Transition, hv_i_SelMetric,
                            hv_i_SelMin, hv_i_SelMax, hv_i_LineGap, hv_i_TailGrayThresh, out hv_WireAroundBall_ErrCode,
                            out hv_WireAroundBall_ErrStr);
                        // A negative code from the helper ends the whole call with -1 and the
                        // helper's code in the message; results already written for earlier
                        // objects stay in the outputs.
                        if ((int)(new HTuple(hv_WireAroundBall_ErrCode.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "HTV_AroundBond_Wire_Inspect--" + hv_WireAroundBall_ErrCode;
                            ho_EmptyReg.Dispose();
                            ho_EmptyObj.Dispose();
                            ho_WorkReg.Dispose();
                            ho_RefWireReg.Dispose();
                            ho_RefBackReg.Dispose();
                            ho_RefNextReg.Dispose();
                            ho_BackRefWireReg.Dispose();
                            ho_RefWireUnion.Dispose();
                            ho_RefReg.Dispose();
                            ho_RefDilReg.Dispose();
                            ho_BackgroundArea.Dispose();
                            ho_InspectRegionI.Dispose();
                            ho_OuterReg.Dispose();
                            ho_NeedCheckRegion.Dispose();
                            ho_RefConnect.Dispose();
                            ho_ConnectedRefWire.Dispose();
                            ho_SelRefReg2.Dispose();
                            ho_NeedCheckRegion1.Dispose();
                            ho_NeedCheckRegion2.Dispose();
                            ho_NeedCheckRegionOut.Dispose();
                            ho_WireAroundBall.Dispose();
                            ho_WireAroundBall_Insp1.Dispose();
                            ho_ImageReduced.Dispose();
                            ho_ConnectedNeedCheckRegion.Dispose();
                            ho_TailReg.Dispose();

                            return;
                        }
                        // An empty ho_WireAroundBall marks this object with defect type 12; its
                        // fail region is the smallest rotated rectangle around
                        // ho_WireAroundBall_Insp1, rebuilt as a rectangle region.
                        HOperatorSet.AreaCenter(ho_WireAroundBall, out hv_WireAroundBall_Area,
                            out hv_WireAroundBall_Row, out hv_WireAroundBall_Column);
                        if ((int)(new HTuple(hv_WireAroundBall_Area.TupleEqual(0))) != 0)
                        {
                            HOperatorSet.SmallestRectangle2(ho_WireAroundBall_Insp1, out hv_Row3, out hv_Col3,
                                out hv_Phi, out hv_Length1, out hv_Length2);
                            ho_WireAroundBall_Insp1.Dispose();
                            HOperatorSet.GenRectangle2(out ho_WireAroundBall_Insp1, hv_Row3, hv_Col3,
                                hv_Phi, hv_Length1, hv_Length2);
                            // The entry at hv_Index is replaced as a whole, and hv_i_ImgIdx is
                            // recorded as the image index for the defect.
                            hvec_o_FailReg[(int)(hv_Index)] = new HObjectVector(ho_WireAroundBall_Insp1.CopyObj(1, -1 )
                         );
                            hvec_o_DefectType[(int)(hv_Index)] = new HTupleVector(new HTuple(12) );
                            hvec_o_DefectImgIdx[(int)(hv_Index)] = new HTupleVector(hv_i_ImgIdx ).Clone();
                        }
                    }
                    //*直接到尾丝下面的搜索框检查金线是否弯曲
                    if ((int)(new HTuple(hv_AreaWireNeedCheck.TupleEqual(0))) != 0)
                    {
                        // Fallback when no wire part outside ho_RefReg was measured: pixels in the
                        // ring whose gray values lie within one standard deviation of the region's
                        // own mean are kept. For example, mean 120 and deviation 15 keep values
                        // 105 to 135.
                        HOperatorSet.Intensity(ho_RefWireReg, ho_i_Image, out hv_Mean, out hv_Deviation);
                        ho_ImageReduced.Dispose();
                        HOperatorSet.ReduceDomain(ho_i_Image, ho_InspectRegionI, out ho_ImageReduced);
                        ho_WireAroundBall.Dispose();
                        HOperatorSet.Threshold(ho_ImageReduced, out ho_WireAroundBall, hv_Mean - hv_Deviation,
                            hv_Mean + hv_Deviation);
                        {
                            // Erosion followed by dilation with radius hv_i_LineWidth / 5 removes
                            // specks narrower than that circle while keeping the size of wider
                            // blobs; a line width of 10 gives radius 2.
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.ErosionCircle(ho_WireAroundBall, out ExpTmpOutVar_0,
                                hv_i_LineWidth / 5);
                            ho_WireAroundBall.Dispose();
                            ho_WireAroundBall = ExpTmpOutVar_0;
                        }
                        {
                            HObject ExpTmpOutVar_0;
                            HOperatorSet.DilationCircle(ho_WireAroundBall, out ExpTmpOutVar_0,
                                hv_i_LineWidth / 5);
                            ho_WireAroundBall.Dispose();
                            ho_WireAroundBall = ExpTmpOutVar_0;
                        }
                        ho_ConnectedNeedCheckRegion.Dispose();
                        HOperatorSet.Connection(ho_WireAroundBall, out ho_ConnectedNeedCheckRegion);
                        // Without any blob one empty region stands in, as for the wire pieces above.
                        HOperatorSet.CountObj(ho_ConnectedNeedCheckRegion, out HTuple hv_BlobCount);
                        if ((int)(hv_BlobCount.TupleEqual(0)) != 0)
                        {
                            ho_ConnectedNeedCheckRegion.Dispose();
                            HOperatorSet.GenEmptyRegion(out ho_ConnectedNeedCheckRegion);
                        }
                        // The largest blob, the first on a tie, replaces ho_NeedCheckRegion1. Its
                        // area and centroid replace hv_AreaWireNeedCheck and hv_Row1/hv_Column1
                        // for the tail angle.
                        HOperatorSet.AreaCenter(ho_ConnectedNeedCheckRegion, out hv_Area2, out hv_Row0,
                            out hv_Column0);
                        HOperatorSet.TupleMax(hv_Area2, out hv_MaxArea);
                        HOperatorSet.TupleFind(hv_Area2, hv_MaxArea, out hv_indOfMax);
                        ho_NeedCheckRegion1.Dispose();
                        HOperatorSet.SelectObj(ho_ConnectedNeedCheckRegion, out ho_NeedCheckRegion1, (hv_indOfMax.TupleSelect(
                            0)) + 1);
                        HOperatorSet.AreaCenter(ho_NeedCheckRegion1, out hv_AreaWireNeedCheck, out hv_Row1,
                            out hv_Column1);
                    }
                    // The tail direction is the angle of the line from the wire or blob centroid
                    // to the region centre, the reverse of the direction given to the second
                    // check; only the first centroid value is passed.
                    HOperatorSet.AngleLx(hv_Row1.TupleSelect(0), hv_Column1.TupleSelect(0),
                        hv_Row2, hv_Column2, out hv_LineMeasPhi);
                    // The tail search runs in the ring along hv_LineMeasPhi with the same line
                    // parameters as the second check. It returns the tail region, the length
                    // hv_Len and a count hv_TailNumber whose negative values are treated as an
                    // error below.
                    ho_TailReg.Dispose();
                    //*检测尾丝区域
                    HTV_Tail_Inspect_gauss(ho_i_Image, ho_InspectRegionI, ho_RefWireReg, out ho_TailReg,
                   hv_LineMeasPhi, hv_i_LineWidth, hv_i_LineContrast, hv_i_Transition, hv_i_SelMetric,
                  hv_i_SelMin, hv_i_SelMax, hv_i_LineGap, hv_i_TailGrayThresh, out hv_Len, out hv_TailNumber, out hv_TailArea);
                    // The length is written into element 2 of this object's defect values for
                    // every inspected object, before the threshold or error checks, and each tail
                    // region is appended to ho_o_TailReg.
                    hvec_o_DefectValue[(int)(hv_Index)][2] = new HTupleVector(1 ).Insert(
                 0, new HTupleVector(hv_Len ));
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_o_TailReg, ho_TailReg, out ExpTmpOutVar_0);
                        ho_o_TailReg.Dispose();
                        ho_o_TailReg = ExpTmpOutVar_0;
                    }
                    // With at least one tail, a length above hv_i_TailLenTh marks defect type 24
                    // with the whole ring as fail region; with threshold 20, a length of 25 fails
                    // and a length of 20 passes. This branch and the no-tail branch below both
                    // replace the object's entries, so a type 12 set by the second check is
                    // overwritten.
                    if ((int)(new HTuple(hv_TailNumber.TupleGreater(0))) != 0)
                    {
                        if ((int)(new HTuple(hv_Len.TupleGreater(hv_i_TailLenTh))) != 0)
                        {
                            hvec_o_FailReg[(int)(hv_Index)] = new HObjectVector(ho_InspectRegionI.CopyObj(
                            1, -1 ));
                            hvec_o_DefectType[(int)(hv_Index)] = new HTupleVector(new HTuple(24) );
                            hvec_o_DefectImgIdx[(int)(hv_Index)] = new HTupleVector(hv_i_ImgIdx ).Clone();
                        }
                        else
                        {
                            hvec_o_FailReg[(int)(hv_Index)] = new HObjectVector(ho_EmptyObj.CopyObj(
                            1, -1 ));
                            hvec_o_DefectType[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                            hvec_o_DefectImgIdx[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                        }
                    }
                    else if ((int)(new HTuple(hv_TailNumber.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "HTV_Tail_Inspect_gauss--" + hv_TailNumber;
                        ho_EmptyReg.Dispose();
                        ho_EmptyObj.Dispose();
                        ho_WorkReg.Dispose();
                        ho_RefWireReg.Dispose();
                        ho_RefBackReg.Dispose();
                        ho_RefNextReg.Dispose();
                        ho_BackRefWireReg.Dispose();
                        ho_RefWireUnion.Dispose();
                        ho_RefReg.Dispose();
                        ho_RefDilReg.Dispose();
                        ho_BackgroundArea.Dispose();
                        ho_InspectRegionI.Dispose();
                        ho_OuterReg.Dispose();
                        ho_NeedCheckRegion.Dispose();
                        ho_RefConnect.Dispose();
                        ho_ConnectedRefWire.Dispose();
                        ho_SelRefReg2.Dispose();
                        ho_NeedCheckRegion1.Dispose();
                        ho_NeedCheckRegion2.Dispose();
                        ho_NeedCheckRegionOut.Dispose();
                        ho_WireAroundBall.Dispose();
                        ho_WireAroundBall_Insp1.Dispose();
                        ho_ImageReduced.Dispose();
                        ho_ConnectedNeedCheckRegion.Dispose();
                        ho_TailReg.Dispose();

                        return;
                    }
                    else
                    {
                        hvec_o_FailReg[(int)(hv_Index)] = new HObjectVector(ho_EmptyObj.CopyObj(
                        1, -1 ));
                        hvec_o_DefectType[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                        hvec_o_DefectImgIdx[(int)(hv_Index)] = new HTupleVector(new HTuple() );
                    }
                }
                // Adds up every defect type code over all entries. The codes set here are 12 and
                // 24, so any marked object makes the sum positive; one object with 24 and the rest
                // empty gives 24.
                hv_Problem = 0;
                HTuple end_val290 = new HTuple(hvec_o_DefectType.Length) - 1;
                HTuple step_val290 = 1;
                for (hv_Index = 0; hv_Index.Continue(end_val290, step_val290); hv_Index = hv_Index.TupleAdd(step_val290))
                {
                    hv_DefectTypeCurrent = hvec_o_DefectType[(int)(hv_Index)].T.Clone() ;
                    HOperatorSet.TupleSum(hv_DefectTypeCurrent, out hv_SumDefectType);
                    hv_Problem = hv_Problem + hv_SumDefectType;
                }
                // A sum above zero returns 1 with "tail exist", otherwise 0 with "no tail exist".
                // Both paths release the locals, while ho_o_TailReg and the result vectors go back
                // to the caller.
                if ((int)(new HTuple(hv_Problem.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "tail exist";
                    ho_EmptyReg.Dispose();
                    ho_EmptyObj.Dispose();
                    ho_WorkReg.Dispose();
                    ho_RefWireReg.Dispose();
                    ho_RefBackReg.Dispose();
                    ho_RefNextReg.Dispose();
                    ho_BackRefWireReg.Dispose();
                    ho_RefWireUnion.Dispose();
                    ho_RefReg.Dispose();
                    ho_RefDilReg.Dispose();
                    ho_BackgroundArea.Dispose();
                    ho_InspectRegionI.Dispose();
                    ho_OuterReg.Dispose();
                    ho_NeedCheckRegion.Dispose();
                    ho_RefConnect.Dispose();
                    ho_ConnectedRefWire.Dispose();
                    ho_SelRefReg2.Dispose();
                    ho_NeedCheckRegion1.Dispose();
                    ho_NeedCheckRegion2.Dispose();
                    ho_NeedCheckRegionOut.Dispose();
                    ho_WireAroundBall.Dispose();
                    ho_WireAroundBall_Insp1.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ConnectedNeedCheckRegion.Dispose();
                    ho_TailReg.Dispose();

                    return;
                }
                else
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "no tail exist";
                    ho_EmptyReg.Dispose();
                    ho_EmptyObj.Dispose();
                    ho_WorkReg.Dispose();
                    ho_RefWireReg.Dispose();
                    ho_RefBackReg.Dispose();
                    ho_RefNextReg.Dispose();
                    ho_BackRefWireReg.Dispose();
                    ho_RefWireUnion.Dispose();
                    ho_RefReg.Dispose();
                    ho_RefDilReg.Dispose();
                    ho_BackgroundArea.Dispose();
                    ho_InspectRegionI.Dispose();
                    ho_OuterReg.Dispose();
                    ho_NeedCheckRegion.Dispose();
                    ho_RefConnect.Dispose();
                    ho_ConnectedRefWire.Dispose();
                    ho_SelRefReg2.Dispose();
                    ho_NeedCheckRegion1.Dispose();
                    ho_NeedCheckRegion2.Dispose();
                    ho_NeedCheckRegionOut.Dispose();
                    ho_WireAroundBall.Dispose();
                    ho_WireAroundBall_Insp1.Dispose();
                    ho_ImageReduced.Dispose();
                    ho_ConnectedNeedCheckRegion.Dispose();
                    ho_TailReg.Dispose();

                    return;
                }
            }

            catch (HalconException HDevExpDefaultException)
            {
                // A HALCON error releases the locals and is rethrown, so the caller gets the
                // exception rather than an error code.
                ho_EmptyReg.Dispose();
                ho_EmptyObj.Dispose();
                ho_WorkReg.Dispose();
                ho_RefWireReg.Dispose();
                ho_RefBackReg.Dispose();
                ho_RefNextReg.Dispose();
                ho_BackRefWireReg.Dispose();
                ho_RefWireUnion.Dispose();
                ho_RefReg.Dispose();
                ho_RefDilReg.Dispose();
                ho_BackgroundArea.Dispose();
                ho_InspectRegionI.Dispose();
                ho_OuterReg.Dispose();
                ho_NeedCheckRegion.Dispose();
                ho_RefConnect.Dispose();
                ho_ConnectedRefWire.Dispose();
                ho_SelRefReg2.Dispose();
                ho_NeedCheckRegion1.Dispose();
                ho_NeedCheckRegion2.Dispose();
                ho_NeedCheckRegionOut.Dispose();
                ho_WireAroundBall.Dispose();
                ho_WireAroundBall_Insp1.Dispose();
                ho_ImageReduced.Dispose();
                ho_ConnectedNeedCheckRegion.Dispose();
                ho_TailReg.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
