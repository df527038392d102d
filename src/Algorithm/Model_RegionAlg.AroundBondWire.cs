/*
 * Finds a wire next to a bond ball and merges per-part die inspection results, using HALCON
 * operators. HTV_AroundBond_Wire_Inspect casts a band from the reference ball along a given
 * direction and clips it to the inspect region. It looks for straight line segments in that band,
 * and only when one passes the metric and angle filters does it gray-threshold the band into a
 * wire region. HTV_Select_DieInspect_Result copies the fail regions, defect codes, image indices
 * and reference values of frame, ic, epoxy, bond and wire into output vectors. It also merges the
 * ball and wire objects and sets a pass/fail flag from the summed defect codes. Both report status
 * through an error code and string, and on a HALCON exception they free their locals and rethrow.
 */
using System.Linq;
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {


        // Short Description: 在球区域为基准，同一列的wire进行排查 
        public static void HTV_AroundBond_Wire_Inspect(HObject ho_i_Image, HObject ho_i_InspectReg, HObject ho_i_RefBall,
            out HObject ho_o_WireReg, out HObject ho_o_WireInspectReg,
            HTuple hv_i_RefDirection, HTuple hv_i_LineWidth, HTuple hv_i_LineContrast, HTuple hv_i_Transition, HTuple hv_i_SelMetric, HTuple hv_i_SelMin, HTuple hv_i_SelMax, HTuple hv_i_LineGap, HTuple hv_i_GrayThresh, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_NormalLine, ho_InspReg, ho_NormalLineRoi, ho_RefInspReg;
            // ho_UseLine holds the dark lines, or dark and light lines together when i_Transition
            // is 'all'; ho_LineLight is only filled in that 'all' case.
            HObject ho_RefImgReduced, ho_UseLine = null, ho_LineLight = null;
            HObject ho_ContoursLine, ho_ObjectsSelected, ho_ObjectsSelected1;
            HObject ho_WireRegionSelect = null, ho_WireImgReduced, ho_WireReg;

            // Local control variables 

            HTuple hv_InputObjNum;

            HTuple hv_Sigma = null, hv_Low = null, hv_High = null;

            HTuple hv_Row = null, hv_Column = null, hv_Phi = null, hv_Length1 = null;

            HTuple hv_Length2 = null, hv_LineLength = null;

            HTuple hv_IsDirectionMetric = null, hv_DirectionMetricIdx = null;

            // The angle window starts as empty tuples and is only filled when one of the selection
            // metrics names a direction.
            HTuple hv_StartAngle = new HTuple(), hv_EndAngle = new HTuple(), hv_CheckNum = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_WireReg);
            // Both outputs and every iconic local are created empty before the try, so each
            // Dispose on the exit paths acts on a valid object and the caller receives objects
            // even when validation fails.
            HOperatorSet.GenEmptyObj(out ho_o_WireInspectReg);
            HOperatorSet.GenEmptyObj(out ho_NormalLine);
            HOperatorSet.GenEmptyObj(out ho_InspReg);
            HOperatorSet.GenEmptyObj(out ho_NormalLineRoi);
            HOperatorSet.GenEmptyObj(out ho_RefInspReg);
            HOperatorSet.GenEmptyObj(out ho_RefImgReduced);
            HOperatorSet.GenEmptyObj(out ho_UseLine);
            HOperatorSet.GenEmptyObj(out ho_LineLight);
            HOperatorSet.GenEmptyObj(out ho_ContoursLine);
            HOperatorSet.GenEmptyObj(out ho_ObjectsSelected);
            HOperatorSet.GenEmptyObj(out ho_ObjectsSelected1);
            HOperatorSet.GenEmptyObj(out ho_WireRegionSelect);
            HOperatorSet.GenEmptyObj(out ho_WireImgReduced);
            HOperatorSet.GenEmptyObj(out ho_WireReg);
            hv_o_ErrStr = new HTuple();

            try
            {
                // -2 is the status while running; each exit below overwrites it, with -1 for
                // rejected input and 0 when the method finishes, including when no wire is found.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";
                ho_o_WireReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_WireReg);
                // An image with no objects ends the call with -1 and leaves both outputs empty;
                // the inspect region is checked the same way next.
                HOperatorSet.CountObj(ho_i_Image, out hv_InputObjNum);
                if ((int)(new HTuple(hv_InputObjNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "input image is empty!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();

                    return;
                }
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_InputObjNum);
                if ((int)(new HTuple(hv_InputObjNum.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect region is empty!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();
                    return;
                }

                //输入参数检查
                if ((int)((new HTuple(new HTuple(hv_i_LineWidth.TupleLength()).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_LineWidth.TupleLess(1)))) != 0)
                {
                    // Reached when i_LineWidth is empty or below 1, since the band radii and the
                    // opening radius below are all derived from it.
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect coef i_LineWidth must be above zero!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();
                    return;
                }
                // i_LineContrast is refused when empty or below 1; together with the width it sets
                // the line extraction parameters further down.
                if ((int)((new HTuple(new HTuple(hv_i_LineContrast.TupleLength()).TupleEqual(0))).TupleOr(
                    new HTuple(hv_i_LineContrast.TupleLess(1)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect coef i_LineContrast must be above 1!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();
                    return;
                }
                // i_GrayThresh must hold exactly two values, the lower and upper gray limits of
                // the threshold that builds the wire region near the end.
                if ((int)((new HTuple(new HTuple(hv_i_GrayThresh.TupleLength()).TupleNotEqual(2)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "inspect coef i_GrayThresh is error!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();
                    return;
                }


                //--------------在参考区域处分析----------------
                //生成一条检测线确定wire方向
                HOperatorSet.SmallestRectangle2(ho_i_RefBall, out hv_Row, out hv_Column, out hv_Phi,
                    out hv_Length1, out hv_Length2);
                // The probe line starts at the ball's center and runs three times the ball
                // rectangle's half length along i_RefDirection; the row is decreased by the sine
                // because image rows grow downward. Example: center (100, 200), Length1 10,
                // direction 0 gives length 30 and an end point at (100, 230).
                hv_LineLength = hv_Length1 * 3;
                ho_NormalLine.Dispose();
                HOperatorSet.GenRegionLine(out ho_NormalLine, hv_Row, hv_Column,
                    hv_Row - (hv_LineLength * (hv_i_RefDirection.TupleSin())),
                    hv_Column + (hv_LineLength * (hv_i_RefDirection.TupleCos())));
                ho_InspReg.Dispose();
                // The line is widened into a band of radius LineWidth/2+1 and clipped to
                // i_InspectReg; a width of 8 gives radius 5.
                HOperatorSet.DilationCircle(ho_NormalLine, out ho_InspReg, (hv_i_LineWidth / 2) + 1);
                ho_NormalLineRoi.Dispose();
                HOperatorSet.Intersection(ho_InspReg, ho_i_InspectReg, out ho_NormalLineRoi);
                HObject ho_RoiDilation;
                // The clipped band is dilated again by LineWidth/4+1 (3 for a width of 8) and then
                // clipped once more, so it gets a margin around the line yet never reaches outside
                // i_InspectReg.
                HOperatorSet.DilationCircle(ho_NormalLineRoi, out ho_RoiDilation, (hv_i_LineWidth / 4) + 1);
                ho_NormalLineRoi.Dispose();
                // The dilated copy replaces the old region only after that region is freed, so the
                // name always holds the current band.
                ho_NormalLineRoi = ho_RoiDilation;
                ho_RefInspReg.Dispose();
                HOperatorSet.Intersection(ho_NormalLineRoi, ho_i_InspectReg, out ho_RefInspReg);
                ho_o_WireInspectReg.Dispose();
                // The final band is returned as o_WireInspectReg before any line search, so the
                // caller gets it on the no-wire exit too.
                ho_o_WireInspectReg = ho_RefInspReg.CopyObj(1, -1);

                ho_RefImgReduced.Dispose();
                // Restricting the image domain to the band keeps the line search from seeing
                // anything outside it.
                HOperatorSet.ReduceDomain(ho_i_Image, ho_RefInspReg, out ho_RefImgReduced);

                //确定计算出的wire范围
                calculate_lines_gauss_parameters(hv_i_LineWidth, hv_i_LineContrast, out hv_Sigma,
                    out hv_Low, out hv_High);
                // calculate_lines_gauss_parameters supplies sigma and the low and high thresholds
                // for LinesGauss. With 'all', dark and light bar-shaped lines are extracted and
                // merged; any other first element of i_Transition is passed directly as the line
                // polarity.
                if ((int)(new HTuple(((hv_i_Transition.TupleSelect(0))).TupleEqual("all"))) != 0)
                {
                    ho_UseLine.Dispose();
                    HOperatorSet.LinesGauss(ho_RefImgReduced, out ho_UseLine, hv_Sigma, hv_Low,
                        hv_High, "dark", "true", "bar-shaped", "true");
                    ho_LineLight.Dispose();
                    HOperatorSet.LinesGauss(ho_RefImgReduced, out ho_LineLight, hv_Sigma, hv_Low,
                        hv_High, "light", "true", "bar-shaped", "true");
                    HObject ho_LinesConcat;
                    HOperatorSet.ConcatObj(ho_UseLine, ho_LineLight, out ho_LinesConcat);
                    ho_UseLine.Dispose();
                    // The merged set replaces the dark-only contours; ho_LineLight stays alive
                    // until the common cleanup.
                    ho_UseLine = ho_LinesConcat;
                }
                else
                {
                    ho_UseLine.Dispose();
                    HOperatorSet.LinesGauss(ho_RefImgReduced, out ho_UseLine, hv_Sigma, hv_Low,
                        hv_High, hv_i_Transition.TupleSelect(0), "true", "bar-shaped", "true");
                }
                ho_ContoursLine.Dispose();
                // Each extracted line is split into straight segments (smoothing 2, maximum
                // distances 1 pixel), so a bent contour yields pieces whose direction can be
                // tested one by one.
                HOperatorSet.SegmentContoursXld(ho_UseLine, out ho_ContoursLine, "lines", 2, 1,
                    1);

                HTuple hv_DirectionPos;
                //取方向mertic值区域的最大最小值作为方向lib
                HOperatorSet.TupleStrstr(hv_i_SelMetric, "direction", out hv_DirectionPos);
                HOperatorSet.TupleGreaterEqualElem(hv_DirectionPos, 0, out hv_IsDirectionMetric);
                HOperatorSet.TupleFind(hv_IsDirectionMetric, 1, out hv_DirectionMetricIdx);
                if ((int)(new HTuple(hv_DirectionMetricIdx.TupleGreaterEqual(0))) != 0)
                {
                    // The direction metric's min and max are offsets added to i_RefDirection, so
                    // the accepted window turns with the reference direction. Example: reference
                    // 1.57 with limits -0.2 and 0.2 gives 1.37 to 1.77.
                    hv_StartAngle = hv_i_RefDirection + (hv_i_SelMin.TupleSelect(hv_DirectionMetricIdx));
                    hv_EndAngle = hv_i_RefDirection + (hv_i_SelMax.TupleSelect(hv_DirectionMetricIdx));
                }
                //备选线出现方向的wire方向，选择出在一定角度范围的线死哪一条，防止出线多个wire被筛掉
                ho_ObjectsSelected.Dispose();
                // The first filter applies metric 0 with its own min and max as given. The second
                // applies metric 1 with the angle window built above, so only segments running
                // close to the reference direction remain.
                HOperatorSet.SelectContoursXld(ho_ContoursLine, out ho_ObjectsSelected, hv_i_SelMetric.TupleSelect(
                    0), hv_i_SelMin.TupleSelect(0), hv_i_SelMax.TupleSelect(0), -0.5, 0.5);
                ho_ObjectsSelected1.Dispose();
                HOperatorSet.SelectContoursXld(ho_ObjectsSelected, out ho_ObjectsSelected1, hv_i_SelMetric.TupleSelect(
                    1), hv_StartAngle, hv_EndAngle, -0.5, 0.5);
                HOperatorSet.CountObj(ho_ObjectsSelected1, out hv_CheckNum);
                // When no segment is left, the band holds no wire. The call then returns an empty
                // region with code 0 and a message, so callers must read code 0 with an empty
                // region as "no wire" and not as an error.
                if ((int)(new HTuple(hv_CheckNum.TupleEqual(0))) != 0)
                {
                    //wire未筛出时，返回空region
                    ho_WireRegionSelect.Dispose();
                    HOperatorSet.GenEmptyRegion(out ho_WireRegionSelect);
                    ho_o_WireReg.Dispose();
                    ho_o_WireReg = ho_WireRegionSelect.CopyObj(1, -1);
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "No Wire area!";
                    ho_NormalLine.Dispose();
                    ho_InspReg.Dispose();
                    ho_NormalLineRoi.Dispose();
                    ho_RefInspReg.Dispose();
                    ho_RefImgReduced.Dispose();
                    ho_UseLine.Dispose();
                    ho_LineLight.Dispose();
                    ho_ContoursLine.Dispose();
                    ho_ObjectsSelected.Dispose();
                    ho_ObjectsSelected1.Dispose();
                    ho_WireRegionSelect.Dispose();
                    ho_WireImgReduced.Dispose();
                    ho_WireReg.Dispose();
                    return;
                }


                //--------------在检测区域分析----------------
                ho_WireImgReduced.Dispose();
                // The found segments only decide whether to go on. The wire region itself is the
                // part of the same band whose gray values lie between i_GrayThresh[0] and
                // i_GrayThresh[1].
                HOperatorSet.ReduceDomain(ho_i_Image, ho_RefInspReg, out ho_WireImgReduced);
                ho_WireReg.Dispose();
                HOperatorSet.Threshold(ho_WireImgReduced, out ho_WireReg, hv_i_GrayThresh.TupleSelect(
                    0), hv_i_GrayThresh.TupleSelect(1));

                //图形消除 防止图片噪点，wire全断开
                HObject ho_RegionOpening;
                // Opening radius is a third of the line width, e.g. 9 gives 3, so specks thinner
                // than about the wire are removed; 1 and 2 give 0.5, the smallest radius the
                // operator takes. A larger radius could also cut a thin wire apart.
                HOperatorSet.OpeningCircle(ho_WireReg, out ho_RegionOpening, (hv_i_LineWidth / 3).TupleMax2(0.5));
                ho_WireReg.Dispose();
                // The opened region replaces the raw threshold result and is copied to the output,
                // so the local can be freed below without touching o_WireReg.
                ho_WireReg = ho_RegionOpening;
                ho_o_WireReg.Dispose();
                ho_o_WireReg = ho_WireReg.CopyObj(1, -1);

                hv_o_ErrCode = 0;
                hv_o_ErrStr = "inspect success";
                ho_NormalLine.Dispose();
                ho_InspReg.Dispose();
                ho_NormalLineRoi.Dispose();
                ho_RefInspReg.Dispose();
                ho_RefImgReduced.Dispose();
                ho_UseLine.Dispose();
                ho_LineLight.Dispose();
                ho_ContoursLine.Dispose();
                ho_ObjectsSelected.Dispose();
                ho_ObjectsSelected1.Dispose();
                ho_WireRegionSelect.Dispose();
                ho_WireImgReduced.Dispose();
                ho_WireReg.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error every local is freed and the exception is passed on; the
                // outputs keep whatever was last assigned to them.
                ho_NormalLine.Dispose();
                ho_InspReg.Dispose();
                ho_NormalLineRoi.Dispose();
                ho_RefInspReg.Dispose();
                ho_RefImgReduced.Dispose();
                ho_UseLine.Dispose();
                ho_LineLight.Dispose();
                ho_ContoursLine.Dispose();
                ho_ObjectsSelected.Dispose();
                ho_ObjectsSelected1.Dispose();
                ho_WireRegionSelect.Dispose();
                ho_WireImgReduced.Dispose();
                ho_WireReg.Dispose();

                throw HDevExpDefaultException;
            }
        }

        // Short Description: 对die的子部件结果的筛选和组合 

        public static void HTV_Select_DieInspect_Result(HObjectVector hvec_i_FrameFailRegs, HObjectVector hvec_i_IcFailRegs,
            HObjectVector hvec_i_EpoxyFailRegs, HObjectVector hvec_i_BondFailRegs, HObjectVector hvec_i_WireFailRegs,
            HObjectVector hvec_i_Balls, HObjectVector hvec_i_Wires,
            out HObjectVector hvec_o_FailRegs, out HObject ho_o_Balls, out HObject ho_o_Wires,
            HTuple hv_i_InspectItemNum, HTupleVector hvec_i_FrameDefectType, HTupleVector hvec_i_FrameDefectImgIdx,
            HTupleVector hvec_i_IcDefectType, HTupleVector hvec_i_IcDefectImgIdx, HTupleVector hvec_i_EpoxyDefectType,
            HTupleVector hvec_i_EpoxyDefectImgIdx, HTupleVector hvec_i_BondDefectType, HTupleVector hvec_i_BondDefectImgIdx,
            HTupleVector hvec_i_WireDefectType, HTupleVector hvec_i_WireDefectImgIdx,
            HTupleVector hvec_i_RefValueFrame, HTupleVector hvec_i_RefValueIc, HTupleVector hvec_i_RefValueEpoxy,
            HTupleVector hvec_i_RefValueBond, HTupleVector hvec_i_RefValueWire,
            out HTupleVector hvec_o_DefectType, out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_RefValue,
            out HTuple hv_o_OKorNG, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_TempObj, ho_TempBall, ho_TempWire, ho_TempReg;

            // Local control variables 

            HTuple hv_TupleNum, hv_Index, hv_AllDefectTypes, hv_ConvErrCode;
            HTuple hv_ConvErrStr, hv_DefectTypeSum;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_Balls);
            HOperatorSet.GenEmptyObj(out ho_o_Wires);
            HOperatorSet.GenEmptyObj(out ho_TempObj);
            HOperatorSet.GenEmptyObj(out ho_TempBall);
            HOperatorSet.GenEmptyObj(out ho_TempWire);
            HOperatorSet.GenEmptyObj(out ho_TempReg);
            // A placeholder vector so the out parameter has a value from the start; it is rebuilt
            // inside the try.
            hvec_o_FailRegs = new HObjectVector(3);

            try
            {

                // -2 marks the run in progress; this method has no input checks, so it ends with 0
                // or with a rethrown exception.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                ho_o_Balls.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Balls);

                ho_o_Wires.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Wires);

                ho_TempObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_TempObj);

                //输出的fail region集合 [0] frame [1] ic [2] die epoxy [3] bond [4] wire [5]
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The helper registers each temporary vector for disposal at the end of the
                    // using block. Take removes the finished nested vector from that list, with
                    // the empty TempObj at its innermost slot, so it outlives the block.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(3)).Insert(0, dh.Add(new HObjectVector(2)).Insert(0,
                        dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj))))));
                }

                //输出的DEFECT CODE集合 [0] frame [1] ic [2] die epoxy [3] bond [4] wire
                hvec_o_DefectType = ((new HTupleVector(3)).Insert(0, ((new HTupleVector(2)).Insert(0,
                    ((new HTupleVector(1)).Insert(0, ((new HTupleVector((new HTuple())))))))))).Clone();

                //输出的DEFECT IMAGE IDX集合 [0] frame [1] ic [2] die epoxy [3] bond [4] wire
                hvec_o_DefectImgIdx = ((new HTupleVector(3)).Insert(0, ((new HTupleVector(2)).Insert(0,
                    ((new HTupleVector(1)).Insert(0, ((new HTupleVector((new HTuple())))))))))).Clone();

                //输出的缺陷值 [0]fram [1]ic [2]epoxy [3]bond [4]wire
                //[0]frame:0-failtype 1-failsize 
                //[1]ic 
                //[2]epoxy 0-wetfail 1-wetlengh 2-wetarea 3-wetcracklengh
                //[3]bond 0-osdetect  1-distance  3-misaliment  4-crush 5-size
                //[4]wire 0-detect 1-distance 2-hex_matrix_length

                hvec_o_RefValue = ((new HTupleVector(5)).Insert(0, ((new HTupleVector(4)).Insert(0,
                    ((new HTupleVector(3)).Insert(0, ((new HTupleVector(2)).Insert(0,
                    ((new HTupleVector(1)).Insert(0, ((new HTupleVector((new HTuple())))))))))))))).Clone();

                // Stays empty until the defect codes are summed at the end.
                hv_o_OKorNG = new HTuple();

                //vect[0] frame
                hvec_o_FailRegs[0] = hvec_i_FrameFailRegs.Clone();

                //vect[1] Ic 
                hvec_o_FailRegs[1] = hvec_i_IcFailRegs.Clone();

                //vect[2] Epoxy 
                hvec_o_FailRegs[2] = hvec_i_EpoxyFailRegs.Clone();

                //vect[3] Bond 
                hvec_o_FailRegs[3] = hvec_i_BondFailRegs.Clone();

                //vect[4] Wire 
                hvec_o_FailRegs[4] = hvec_i_WireFailRegs.Clone();


                //vect[0] frame
                hvec_o_DefectType[0] = hvec_i_FrameDefectType.Clone();

                //vect[1] Ic 
                hvec_o_DefectType[1] = hvec_i_IcDefectType.Clone();

                //vect[2] Epoxy 
                hvec_o_DefectType[2] = hvec_i_EpoxyDefectType.Clone();

                //vect[3] Bond 
                hvec_o_DefectType[3] = hvec_i_BondDefectType.Clone();

                //vect[4] Wire 
                hvec_o_DefectType[4] = hvec_i_WireDefectType.Clone();


                //vect[0] frame
                hvec_o_DefectImgIdx[0] = hvec_i_FrameDefectImgIdx.Clone();

                //vect[1] Ic 
                hvec_o_DefectImgIdx[1] = hvec_i_IcDefectImgIdx.Clone();

                //vect[2] Epoxy 
                hvec_o_DefectImgIdx[2] = hvec_i_EpoxyDefectImgIdx.Clone();

                //vect[3] Bond 
                hvec_o_DefectImgIdx[3] = hvec_i_BondDefectImgIdx.Clone();

                //vect[4] Wire 
                hvec_o_DefectImgIdx[4] = hvec_i_WireDefectImgIdx.Clone();


                //vect[0] frame
                hvec_o_RefValue[0] = hvec_i_RefValueFrame.Clone();

                //vect[1] Ic 
                hvec_o_RefValue[1] = hvec_i_RefValueIc.Clone();

                //vect[2] Epoxy 
                hvec_o_RefValue[2] = hvec_i_RefValueEpoxy.Clone();

                //vect[3] Bond 
                hvec_o_RefValue[3] = hvec_i_RefValueBond.Clone();

                //vect[4] Wire 
                hvec_o_RefValue[4] = hvec_i_RefValueWire.Clone();

                //----------球和线区域获取------------
                hv_TupleNum = hv_i_InspectItemNum[3];
                // Item counts use the same part order as the vectors: entry 3 (bond) sets how many
                // ball entries are taken, and entry 4 (wire) sets how many wire entries. A count
                // of 0 skips the loop, and hvec_i_Balls must hold at least as many entries as the
                // count.
                for (hv_Index = 0; hv_Index.Continue(hv_TupleNum - 1, 1); hv_Index = hv_Index.TupleAdd(1))
                {
                    ho_TempBall.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Each ball entry is copied out of the input vector, so disposing
                        // ho_TempBall on the next pass leaves the input intact.
                        ho_TempBall = hvec_i_Balls[(int)hv_Index].O.CopyObj(1, -1);
                    }
                    HObject ho_BallsConcat;
                    HOperatorSet.ConcatObj(ho_o_Balls, ho_TempBall, out ho_BallsConcat);
                    ho_o_Balls.Dispose();
                    // The concatenation replaces the previous collection after it is freed, so
                    // o_Balls gains every object of this entry on each pass.
                    ho_o_Balls = ho_BallsConcat;
                }

                hv_TupleNum = hv_i_InspectItemNum[4];
                for (hv_Index = 0; hv_Index.Continue(hv_TupleNum - 1, 1); hv_Index = hv_Index.TupleAdd(1))
                {
                    ho_TempWire.Dispose();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        ho_TempWire = hvec_i_Wires[(int)hv_Index].O.CopyObj(1, -1);
                    }
                    ho_TempReg.Dispose();
                    // Each wire entry is turned into a region by HTV_contours_to_region with the
                    // argument 1 before merging, so o_Wires holds regions while o_Balls holds the
                    // ball objects as given.
                    HTV_contours_to_region(ho_TempWire, out ho_TempReg, 1, out hv_ConvErrCode, out hv_ConvErrStr);

                    //输出需要合并wire region功能时处理，分开就不需要合并
                    HObject ho_WiresConcat;
                    HOperatorSet.ConcatObj(ho_o_Wires, ho_TempReg, out ho_WiresConcat);
                    ho_o_Wires.Dispose();
                    ho_o_Wires = ho_WiresConcat;
                }

                //计数结果
                HTV_Vector_to_Tuple_3d(hvec_o_DefectType, out hv_AllDefectTypes, out hv_ConvErrCode, out hv_ConvErrStr);
                // HTV_Vector_to_Tuple_3d flattens the defect codes of all parts into one tuple,
                // which is summed. A sum of 0 gives o_OKorNG 0, and any other sum gives 1.
                // Example: codes 0, 0 and 3 sum to 3, so the die is marked 1.
                HOperatorSet.TupleSum(hv_AllDefectTypes, out hv_DefectTypeSum);
                if ((int)(new HTuple(hv_DefectTypeSum.TupleEqual(0))) != 0)
                {
                    hv_o_OKorNG = 0;
                }
                else
                {
                    hv_o_OKorNG = 1;
                }

                // Success code; only the per-iteration temporaries are freed here, while the
                // merged outputs belong to the caller.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "integrate results successful";
                ho_TempObj.Dispose();
                ho_TempBall.Dispose();
                ho_TempWire.Dispose();
                ho_TempReg.Dispose();


            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the temporaries are freed and the exception is passed on to
                // the caller.
                ho_TempObj.Dispose();
                ho_TempBall.Dispose();
                ho_TempWire.Dispose();
                ho_TempReg.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
