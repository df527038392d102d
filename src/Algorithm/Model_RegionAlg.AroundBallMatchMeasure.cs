/*
 * Checks the surroundings of each reference bond region in one image. For every bond with non-zero
 * area it takes the pad at the same position, locates it either by a metrology fit
 * (HTV_pad_measure_location) or from the reference shape, derives a pad size, and hands pad, bond
 * and size to HTV_ball_measure_lacation_shift, which reports ball radius, shift ratio and an error
 * code. Results are written into vectors indexed by bond position (fail region, defect type, image
 * index, defect values), while pad, measured-pad and ball contours are appended for display. The
 * overall error code is 1 when any stored defect type is positive, otherwise 0.
 * HTV_pad_threshold_location offers a separate threshold-based way to place a pad rectangle.
 */
using System.Linq;
using HalconDotNet;
namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
{
  /// <summary>
  /// Bonds and pads are paired purely by their order in ho_i_RefBondRegs and ho_i_RefPadRegs, so
  /// both inputs must list the same parts in the same sequence; hvec_i_DefectValue is expected to
  /// hold, per bond index, at least the two slots written below.
  /// </summary>
  public static void HTV_AroundBallSeg_Inspect_MatchMeasure (HObject ho_i_Image, 
      HObject ho_i_RefBondRegs, HObject ho_i_RefPadRegs, out HObjectVector hvec_o_FailReg, 
      out HObject ho_o_BondContours, out HObject ho_o_PadContours, out HObject ho_o_PadContourMs, 
      HTuple hv_i_isPadMeasure, HTuple hv_i_padMeasureType, HTuple hv_i_padMeasureSize, 
      HTuple hv_i_padMeasureGrayThr, HTuple hv_i_padMeasureTrans, HTuple hv_i_padGrayThresh, 
      HTuple hv_i_isBallMeasure, HTuple hv_i_ballGrayThresh, HTuple hv_i_ballMeasureType, 
      HTuple hv_i_ballMeasureSize, HTuple hv_i_ballMeasureGrayThr, HTuple hv_i_ballMeasureTrans, 
      HTuple hv_i_ballShiftRatioThr, HTuple hv_i_ImgIdx, HTupleVector hvec_i_DefectValue, 
      out HTupleVector hvec_o_DefectType, out HTupleVector hvec_o_DefectValue, out HTupleVector hvec_o_DefectImgIdx, 
      out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
{

  // Local iconic variables 
  HObject /*Region*/ ho_BondReg0, ho_PadReg0, ho_PadMeasureReg;
  HObject /*Region*/ ho_ImageReduced, ho_PadReg, ho_BondReg, ho_Contours;
  HObject /*Region*/ ho_PadThreshReg;
  HObject ho_BallReg;

  // Local control variables 
  HTuple hv_Num = null, hv_Area = new HTuple();
  HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
  HTuple hv_i = null, hv_PadSize = new HTuple(), hv_PadErrCode = new HTuple();
  HTuple hv_PadErrStr = new HTuple();
  HTuple hv_Row1 = null, hv_Column1 = null;
  HTuple hv_Lenth1 = null, hv_Lenth2 = null, hv_Deg = null;
  HTuple hv_BallErrCode = new HTuple();
  HTuple hv_BallRadius = new HTuple(), hv_BallErrStr = new HTuple();
  HTuple hv_ShiftRatio = new HTuple(), hv_DefectTypeSum = new HTuple();
  HTuple hv_BondDefectTypes = new HTuple(), hv_BondTypeSum = new HTuple();
  // Initialize local and output iconic variables 
  HOperatorSet.GenEmptyObj(out ho_BondReg0);
  HOperatorSet.GenEmptyObj(out ho_PadReg0);
  HOperatorSet.GenEmptyObj(out ho_PadMeasureReg);
  HOperatorSet.GenEmptyObj(out ho_ImageReduced);
  HOperatorSet.GenEmptyObj(out ho_PadReg);
  HOperatorSet.GenEmptyObj(out ho_BondReg);
  HOperatorSet.GenEmptyObj(out ho_Contours);
  HOperatorSet.GenEmptyObj(out ho_PadThreshReg);
  HOperatorSet.GenEmptyObj(out ho_BallReg);
  HOperatorSet.GenEmptyObj(out ho_o_BondContours);
  HOperatorSet.GenEmptyObj(out ho_o_PadContours);
  HOperatorSet.GenEmptyObj(out ho_o_PadContourMs);
  hvec_o_FailReg = new HObjectVector(1);
  try
  {
      ho_BondReg0.Dispose();
      HOperatorSet.GenEmptyObj(out ho_BondReg0);
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
          // The fail-region vector starts with one empty region; the pre-fill loop below then
          // gives every bond index its own copy.
          hvec_o_FailReg = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(
              new HObjectVector(ho_BondReg0))));
          }
          hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
          hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
          // Defect values start from a clone of the input, so slots of skipped bonds, and slot 0
          // when ball measurement is off, keep the caller's values.
          hvec_o_DefectValue = hvec_i_DefectValue.Clone();
    HOperatorSet.CountObj(ho_i_RefBondRegs, out hv_Num);
    HTuple end_val10 = hv_Num - 1;
    HTuple step_val10 = 1;
    // Pre-fills every bond index with an empty fail region and empty defect tuples, so bonds
    // skipped later by the area test still have a well-formed entry.
    for (hv_i=0; hv_i.Continue(end_val10, step_val10); hv_i = hv_i.TupleAdd(step_val10))
    {
              hvec_o_FailReg[(int)(hv_i)] = new HObjectVector(ho_BondReg0.CopyObj(
                  1, -1));
              hvec_o_DefectType[(int)(hv_i)] = new HTupleVector(new HTuple());
              hvec_o_DefectImgIdx[(int)(hv_i)] = new HTupleVector(new HTuple());
    }
    ho_o_BondContours.Dispose();
    HOperatorSet.GenEmptyObj(out ho_o_BondContours);
    ho_o_PadContours.Dispose();
    HOperatorSet.GenEmptyObj(out ho_o_PadContours);
    ho_o_PadContourMs.Dispose();
    HOperatorSet.GenEmptyObj(out ho_o_PadContourMs);
    ho_PadReg0.Dispose();
    HOperatorSet.GenEmptyRegion(out ho_PadReg0);


    // Placeholder only; both normal exits below replace it with 0 or 1.
    hv_o_ErrCode = -2;
    hv_o_ErrStr = new HTuple("initializing");
    HTuple end_val20 = hv_Num - 1;
    HTuple step_val20 = 1;
    for (hv_i=0; hv_i.Continue(end_val20, step_val20); hv_i = hv_i.TupleAdd(step_val20))
    {
      ho_BondReg.Dispose();
      // SelectObj is 1-based, hence i+1 for the 0-based loop counter.
      HOperatorSet.SelectObj(ho_i_RefBondRegs, out ho_BondReg, hv_i+1);
      HOperatorSet.AreaCenter(ho_BondReg, out hv_Area, out hv_Row, out hv_Column);
      // A zero-area bond is skipped entirely and keeps the empty entries from the pre-fill loop;
      // it also adds nothing to the contour outputs.
      if ((int)(new HTuple(hv_Area.TupleNotEqual(0)))!=0)
      {
        ho_PadReg.Dispose();
        HOperatorSet.SelectObj(ho_i_RefPadRegs, out ho_PadReg, hv_i+1);
        if ((int)(hv_i_isPadMeasure)!=0)
        {
          ho_PadMeasureReg.Dispose();
          // If its parameters are rejected this returns an empty region and PadSize -2; otherwise
          // a failed fit falls back to the reference pad and its smallest-circle radius.
          HTV_pad_measure_location(ho_i_Image, ho_PadReg, out ho_PadMeasureReg, hv_i_padMeasureType, 
              hv_i_padMeasureSize, hv_i_padMeasureGrayThr, hv_i_padMeasureTrans, out hv_PadSize, 
              out hv_PadErrCode, out hv_PadErrStr);
        }
        else
        {
          ho_PadMeasureReg.Dispose();
          ho_PadMeasureReg = ho_PadReg.CopyObj(1, -1);
          HOperatorSet.SmallestRectangle2(ho_PadMeasureReg, out hv_Row1, out hv_Column1, 
              out hv_Deg, out hv_Lenth1, out hv_Lenth2);
          // Without measurement the pad size is the mean of the smallest-rectangle half-lengths,
          // e.g. 20 and 10 give 15.
          hv_PadSize = (hv_Lenth1+hv_Lenth2)/2;
        }
        ho_ImageReduced.Dispose();
        // Restricting the domain makes the pad threshold see only pixels inside the measured (or
        // reference) pad.
        HOperatorSet.ReduceDomain(ho_i_Image, ho_PadMeasureReg, out ho_ImageReduced
            );
        ho_PadThreshReg.Dispose();
        HOperatorSet.Threshold(ho_ImageReduced, out ho_PadThreshReg, hv_i_padGrayThresh.TupleSelect(
            0), hv_i_padGrayThresh.TupleSelect(1));
        // The closing uses the reference pad as structuring element for rectangle2 measurement and
        // the bond region for any other type, which sets how large the filled gaps can be.
        if ((int)(new HTuple(hv_i_padMeasureType.TupleEqual("rectangle2"))) != 0)
        {
          ho_Contours.Dispose();
          HOperatorSet.Closing(ho_PadThreshReg, ho_PadReg, out ho_Contours);
        }
        else
        {
          ho_Contours.Dispose();
          HOperatorSet.Closing(ho_PadThreshReg, ho_BondReg, out ho_Contours);
        }
        ho_BallReg.Dispose();
        // The measured pad, not the reference pad, is passed here, together with the pad size from
        // above and the shift-ratio threshold.
        HTV_ball_measure_lacation_shift(ho_i_Image, ho_PadMeasureReg, ho_BondReg, 
            out ho_BallReg, hv_i_isBallMeasure, hv_i_ballGrayThresh, hv_i_ballMeasureType, 
            hv_i_ballMeasureSize, hv_i_ballMeasureGrayThr, hv_i_ballMeasureTrans, hv_i_ballShiftRatioThr, 
            hv_PadSize, out hv_ShiftRatio, out hv_BallRadius, out hv_BallErrCode, out hv_BallErrStr);
        // Slot 0 receives the ball radius only when ball measurement is on; slot 1 always
        // receives the shift ratio.
        if ((int)(hv_i_isBallMeasure) != 0)
        {
          hvec_o_DefectValue[(int)(hv_i)][0] = new HTupleVector(1).Insert(0, new HTupleVector(hv_BallRadius));
        }
        hvec_o_DefectValue[(int)(hv_i)][1] = new HTupleVector(1).Insert(0, new HTupleVector(hv_ShiftRatio));
        {
        HObject ExpTmpOutVar_0;
        // Contours are appended once per processed bond in bond order, so their positions do not
        // match bond indices when bonds were skipped.
        HOperatorSet.ConcatObj(ho_o_PadContours, ho_Contours, out ExpTmpOutVar_0
            );
        ho_o_PadContours.Dispose();
        ho_o_PadContours = ExpTmpOutVar_0;
        }
        {
        HObject ExpTmpOutVar_0;
        HOperatorSet.ConcatObj(ho_o_PadContourMs, ho_PadMeasureReg, out ExpTmpOutVar_0
            );
        ho_o_PadContourMs.Dispose();
        ho_o_PadContourMs = ExpTmpOutVar_0;
        }
        // A positive ball error code (14 missing, 15 shifted) counts as a defect: the whole pad
        // becomes this bond's fail region and the code is stored as its defect type.
        if ((int)(new HTuple(hv_BallErrCode.TupleGreater(0))) != 0)
        {
              hvec_o_FailReg[(int)(hv_i)] = new HObjectVector(ho_PadReg.CopyObj(
                  1, -1));
              hvec_o_DefectType[(int)(hv_i)] = new HTupleVector(hv_BallErrCode).Clone();
              hvec_o_DefectImgIdx[(int)(hv_i)] = new HTupleVector(hv_i_ImgIdx).Clone();
          {
          HObject ExpTmpOutVar_0;
          // For a defective bond an empty region is appended in place of the ball region, keeping
          // one bond-contour entry per processed bond.
          HOperatorSet.ConcatObj(ho_o_BondContours, ho_PadReg0, out ExpTmpOutVar_0
              );
          ho_o_BondContours.Dispose();
          ho_o_BondContours = ExpTmpOutVar_0;
          }
        }
        else
        {
              // A bond without defect has its entries reset to empty, overwriting anything set for
              // the same index earlier.
              hvec_o_FailReg[(int)(hv_i)] = new HObjectVector(ho_BondReg0.CopyObj(
                  1, -1));
              hvec_o_DefectType[(int)(hv_i)] = new HTupleVector(new HTuple());
              hvec_o_DefectImgIdx[(int)(hv_i)] = new HTupleVector(new HTuple());
          {
          HObject ExpTmpOutVar_0;
          HOperatorSet.ConcatObj(ho_o_BondContours, ho_BallReg, out ExpTmpOutVar_0
              );
          ho_o_BondContours.Dispose();
          ho_o_BondContours = ExpTmpOutVar_0;
          }
        }
      }
    }
    // Sums all stored defect types; because only positive codes are ever stored, any defect makes
    // the sum positive, e.g. codes 14 and 15 on two bonds give 29 and lead to ErrCode 1.
    hv_DefectTypeSum = 0;
    HTuple end_val73 = (new HTuple(hvec_o_DefectType.Length)) - 1;
    HTuple step_val73 = 1;
    for (hv_i=0; hv_i.Continue(end_val73, step_val73); hv_i = hv_i.TupleAdd(step_val73))
    {
      hv_BondDefectTypes = hvec_o_DefectType[(int)(hv_i)].T.Clone();
      HOperatorSet.TupleSum(hv_BondDefectTypes, out hv_BondTypeSum);
      hv_DefectTypeSum = hv_DefectTypeSum+hv_BondTypeSum;
    }
    if ((int)(new HTuple(hv_DefectTypeSum.TupleGreater(0))) != 0)
    {
      hv_o_ErrCode = 1;
      hv_o_ErrStr = "around Bond region has defect";
      // Local iconic objects are released before each return; the output objects stay owned by the
      // caller.
      ho_BondReg0.Dispose();
      ho_PadReg0.Dispose();
      ho_PadMeasureReg.Dispose();
      ho_ImageReduced.Dispose();
      ho_PadReg.Dispose();
      ho_BondReg.Dispose();
      ho_Contours.Dispose();
      ho_PadThreshReg.Dispose();
      ho_BallReg.Dispose();

      return;
    }
    hv_o_ErrCode = 0;
    hv_o_ErrStr = "around Bond region is ok";
    ho_BondReg0.Dispose();
    ho_PadReg0.Dispose();
    ho_PadMeasureReg.Dispose();
    ho_ImageReduced.Dispose();
    ho_PadReg.Dispose();
    ho_BondReg.Dispose();
    ho_Contours.Dispose();
    ho_PadThreshReg.Dispose();
    ho_BallReg.Dispose();

    return;
  }
  catch (HalconException HDevExpDefaultException)
  {
    // On a HALCON error only the locals are released and the exception is rethrown unchanged, so
    // outputs may be partly filled.
    ho_BondReg0.Dispose();
    ho_PadReg0.Dispose();
    ho_PadMeasureReg.Dispose();
    ho_ImageReduced.Dispose();
    ho_PadReg.Dispose();
    ho_BondReg.Dispose();
    ho_Contours.Dispose();
    ho_PadThreshReg.Dispose();
    ho_BallReg.Dispose();

    throw HDevExpDefaultException;
  }
}

/// <summary>
/// Fits a rectangle or circle to the pad edges with a metrology model centred on the measure
/// region, returning the fitted shape and a size (mean half-length or radius). When the fit does
/// not yield exactly one shape, the input region and its smallest enclosing circle radius are
/// returned instead.
/// </summary>
public static void HTV_pad_measure_location (HObject ho_i_Image, HObject ho_i_MeasureReg, 
    out HObject ho_o_PadContour, HTuple hv_i_padMeasureType, HTuple hv_i_padMeasureSize, 
    HTuple hv_i_padMeasureGrayThr, HTuple hv_i_padMeasureTrans, out HTuple hv_o_PadSize, 
    out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
{

  // Local iconic variables 
  HObject ho_ImageReduced;

  // Local control variables 
  HTuple hv_Row = null, hv_Column = null;
  HTuple hv_Radius = null, hv_MetrologyHandle = new HTuple();
  HTuple hv_Index = new HTuple();
  HTuple hv_Parameter = new HTuple(), hv_IsString = new HTuple();
  HTuple hv_Parameter_COPY_INP_TMP = new HTuple();
  // Initialize local and output iconic variables 
  HOperatorSet.GenEmptyObj(out ho_o_PadContour);
  HOperatorSet.GenEmptyObj(out ho_ImageReduced);
  try
  {
    ho_o_PadContour.Dispose();
    HOperatorSet.GenEmptyObj(out ho_o_PadContour);

    // These -2 values are what callers receive from the early validation exits, together with an
    // empty contour.
    hv_o_PadSize = -2;
    hv_o_ErrCode = -2;
    hv_o_ErrStr = new HTuple("initializing");

    // An empty or negative edge amplitude threshold is rejected with ErrCode -1 before any model
    // is created.
    if ((int)((new HTuple(new HTuple(hv_i_padMeasureGrayThr.TupleLength()).TupleEqual(
        0))).TupleOr(new HTuple(hv_i_padMeasureGrayThr.TupleLess(0)))) != 0)
    {
      hv_o_ErrCode = -1;
      hv_o_ErrStr = new HTuple("para i_padMeasureGrayThr is illegal");
      ho_ImageReduced.Dispose();

      return;
    }


    // The transition must be a non-empty string because it is passed directly as the
    // measure_transition value.
    HOperatorSet.TupleIsString(hv_i_padMeasureTrans, out hv_IsString);
    if ((int)((new HTuple(new HTuple(hv_i_padMeasureTrans.TupleLength()).TupleEqual(
        0))).TupleOr(new HTuple(hv_IsString.TupleEqual(0)))) != 0)
    {
      hv_o_ErrCode = -1;
      hv_o_ErrStr = new HTuple("para i_padMeasureTrans is illegal");
      ho_ImageReduced.Dispose();

      return;
    }

    // The smallest enclosing circle supplies both the model centre and the radius used as fallback
    // pad size.
    HOperatorSet.SmallestCircle(ho_i_MeasureReg, out hv_Row, out hv_Column, out hv_Radius);
    HOperatorSet.CreateMetrologyModel(out hv_MetrologyHandle);
    if ((int)(new HTuple(hv_i_padMeasureType.TupleEqual("line"))) != 0)
    {
    }
    else if ((int)(new HTuple(hv_i_padMeasureType.TupleEqual("rectangle2"))) != 0)
    {
      // Orientation is fixed at 0, so the pad is assumed to be axis-aligned; the measure half-length
      // is half of padMeasureSize[0], and the measure half-width is 2 px; min_score 0.5 and
      // measure_distance 2 are fixed.
      HOperatorSet.AddMetrologyObjectRectangle2Measure(hv_MetrologyHandle, hv_Row, 
          hv_Column, 0, hv_i_padMeasureSize.TupleSelect(0), hv_i_padMeasureSize.TupleSelect(
          1), (hv_i_padMeasureSize.TupleSelect(0))*0.5, 2, 1, hv_i_padMeasureGrayThr, 
          ((new HTuple("measure_transition")).TupleConcat("measure_distance")).TupleConcat(
          "min_score"), hv_i_padMeasureTrans.TupleConcat((new HTuple(2)).TupleConcat(0.5)), 
          out hv_Index);

    }
    else if ((int)(new HTuple(hv_i_padMeasureType.TupleEqual("circle"))) != 0)
    {
      // For a circle the pad size is the radius, and the caliper reaches half of it to each side
      // of the contour, e.g. size 40 gives radius 40 and calipers extending 20 px inward and
      // outward.
      HOperatorSet.AddMetrologyObjectCircleMeasure(hv_MetrologyHandle, hv_Row, hv_Column, 
          hv_i_padMeasureSize, hv_i_padMeasureSize*0.5, 2, 1, hv_i_padMeasureGrayThr, 
          ((new HTuple("measure_transition")).TupleConcat("measure_distance")).TupleConcat(
          "min_score"), hv_i_padMeasureTrans.TupleConcat((new HTuple(2)).TupleConcat(0.5)), 
          out hv_Index);
    }
    else if ((int)(new HTuple(hv_i_padMeasureType.TupleEqual("ellipse"))) != 0)
    {
    }
    // Reducing the domain keeps the edge search from using pixels outside the measure region.
    ho_ImageReduced.Dispose();
    HOperatorSet.ReduceDomain(ho_i_Image, ho_i_MeasureReg, out ho_ImageReduced
        );

    try
    {
      HOperatorSet.ApplyMetrologyModel(ho_ImageReduced, hv_MetrologyHandle);
      HOperatorSet.GetMetrologyObjectResult(hv_MetrologyHandle, hv_Index, "all", "result_type", 
          "all_param", out hv_Parameter);
    }
    finally
    {
      // The handle is released after reading results, also when one of the operators throws.
      HOperatorSet.ClearMetrologyModel(hv_MetrologyHandle);
    }

    // A rectangle2 result with exactly 5 values means a single rectangle (row, column, phi,
    // length1, length2) was fitted; anything else drops to the fallback branch.
    if ((int)((new HTuple(hv_i_padMeasureType.TupleEqual("rectangle2"))).TupleAnd(
        new HTuple(new HTuple(hv_Parameter.TupleLength()).TupleEqual(5)))) != 0)
    {
      hv_Parameter_COPY_INP_TMP = hv_Parameter.Clone();

      ho_o_PadContour.Dispose();
      HOperatorSet.GenRectangle2(out ho_o_PadContour, hv_Parameter_COPY_INP_TMP.TupleSelect(
          0), hv_Parameter_COPY_INP_TMP.TupleSelect(1), hv_Parameter_COPY_INP_TMP.TupleSelect(
          2), hv_Parameter_COPY_INP_TMP.TupleSelect(3), hv_Parameter_COPY_INP_TMP.TupleSelect(
          4));
      // Pad size is the mean half-length of the fitted rectangle, e.g. 25 and 15 give 20.
      hv_o_PadSize = (hv_Parameter_COPY_INP_TMP.TupleSelect(3)+hv_Parameter_COPY_INP_TMP.TupleSelect(
          4))/2;

    }
    else if ((int)((new HTuple(hv_i_padMeasureType.TupleEqual("circle"))).TupleAnd(
        new HTuple(new HTuple(hv_Parameter.TupleLength()).TupleEqual(3)))) != 0)
    {
      hv_Parameter_COPY_INP_TMP = hv_Parameter.Clone();
      ho_o_PadContour.Dispose();
      HOperatorSet.GenCircle(out ho_o_PadContour, hv_Parameter_COPY_INP_TMP.TupleSelect(
          0), hv_Parameter_COPY_INP_TMP.TupleSelect(1), hv_Parameter_COPY_INP_TMP.TupleSelect(
          2));
      // For a fitted circle the third value, the radius, is the pad size.
      hv_o_PadSize = hv_Parameter_COPY_INP_TMP[2];
    }
    else
    {
      // Fallback for no fit, several fits, or a type without a metrology object: the input region
      // and its smallest-circle radius are returned, still with ErrCode 0.
      ho_o_PadContour.Dispose();
      ho_o_PadContour = ho_i_MeasureReg.CopyObj(1, -1);
      hv_o_PadSize = hv_Radius.Clone();
    }

    hv_o_ErrCode = 0;
    hv_o_ErrStr = new HTuple("measure pad is ok");
    ho_ImageReduced.Dispose();

    return;
  }
  catch (HalconException HDevExpDefaultException)
  {
    ho_ImageReduced.Dispose();

    throw HDevExpDefaultException;
  }
}

/// <summary>
/// Places an axis-aligned rectangle of a given size on a pad found by gray thresholding near the
/// reference pad: the reference is enlarged slightly, the image is thresholded inside it, cleaned
/// by opening and closing, and the centre of the result positions the output rectangle.
/// </summary>
public static void HTV_pad_threshold_location (HObject ho_i_Image, HObject ho_i_RefPadRegion, 
    out HObject ho_o_PadContour, HTuple hv_i_PadGrayThr, HTuple hv_i_PadSize, HTuple hv_i_OpenSize, 
    out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
{

  // Local iconic variables 
  HObject ho_PadReg, ho_ImageReduced, ho_PadRegOpen;
  HObject ho_PadRegClosed;

  // Local control variables 
  HTuple hv_SurHeight = null, hv_Row1 = null, hv_Column1 = null;
  HTuple hv_Lenth1 = new HTuple(), hv_Lenth2 = new HTuple();
  HTuple hv_Deg = new HTuple();
  // Initialize local and output iconic variables 
  HOperatorSet.GenEmptyObj(out ho_o_PadContour);
  HOperatorSet.GenEmptyObj(out ho_PadReg);
  HOperatorSet.GenEmptyObj(out ho_ImageReduced);
  HOperatorSet.GenEmptyObj(out ho_PadRegOpen);
  HOperatorSet.GenEmptyObj(out ho_PadRegClosed);
  try
  {
    ho_o_PadContour.Dispose();
    HOperatorSet.GenEmptyObj(out ho_o_PadContour);

    hv_SurHeight = -2;
    hv_o_ErrCode = -2;
    hv_o_ErrStr = new HTuple("initializing");

    // Only the first element of each parameter is range-checked, although the gray threshold also
    // uses its second element as upper bound.
    if ((int)((new HTuple(new HTuple(hv_i_PadGrayThr.TupleLength()).TupleEqual(0))).TupleOr(
        new HTuple(hv_i_PadGrayThr.TupleSelect(0).TupleLess(0)))) != 0)
    {
      hv_o_ErrCode = -1;
      hv_o_ErrStr = "para i_PadGrayThr is illegal";
      ho_PadReg.Dispose();
      ho_ImageReduced.Dispose();
      ho_PadRegOpen.Dispose();
      ho_PadRegClosed.Dispose();

      return;
    }

    if ((int)((new HTuple(new HTuple(hv_i_PadSize.TupleLength()).TupleEqual(0))).TupleOr(
        new HTuple(hv_i_PadSize.TupleSelect(0).TupleLess(0)))) != 0)
    {
      hv_o_ErrCode = -1;
      hv_o_ErrStr = "para i_PadSize is illegal";
      ho_PadReg.Dispose();
      ho_ImageReduced.Dispose();
      ho_PadRegOpen.Dispose();
      ho_PadRegClosed.Dispose();

      return;
    }

    if ((int)((new HTuple(new HTuple(hv_i_OpenSize.TupleLength()).TupleEqual(0))).TupleOr(
        new HTuple(hv_i_OpenSize.TupleSelect(0).TupleLess(0)))) != 0)
    {
      hv_o_ErrCode = -1;
      hv_o_ErrStr = "para i_OpenSize is illegal";
      ho_PadReg.Dispose();
      ho_ImageReduced.Dispose();
      ho_PadRegOpen.Dispose();
      ho_PadRegClosed.Dispose();

      return;
    }

    ho_PadReg.Dispose();
    // Growing the reference pad by a 3.5 px circle lets a slightly shifted pad still fall inside
    // the search domain.
    HOperatorSet.DilationCircle(ho_i_RefPadRegion, out ho_PadReg, 3.5);
    ho_ImageReduced.Dispose();
    HOperatorSet.ReduceDomain(ho_i_Image, ho_PadReg, out ho_ImageReduced);

    ho_PadReg.Dispose();
    HOperatorSet.Threshold(ho_ImageReduced, out ho_PadReg, hv_i_PadGrayThr.TupleSelect(
        0), hv_i_PadGrayThr.TupleSelect(1));
    ho_PadRegOpen.Dispose();
    // Opening with a circle of i_OpenSize removes bright specks and thin bridges smaller than that
    // radius.
    HOperatorSet.OpeningCircle(ho_PadReg, out ho_PadRegOpen, hv_i_OpenSize);
    ho_PadRegClosed.Dispose();
    // Closing with the reference pad shape fills gaps in the thresholded pad.
    HOperatorSet.Closing(ho_PadRegOpen, ho_i_RefPadRegion, out ho_PadRegClosed);
    // Only the centre row and column are used below.
    HOperatorSet.SmallestRectangle2(ho_PadRegClosed, out hv_Row1, out hv_Column1, 
        out hv_Deg, out hv_Lenth1, out hv_Lenth2);
    ho_o_PadContour.Dispose();
    // i_PadSize holds half-lengths, so [30, 20] gives a 60 x 40 px rectangle at orientation 0
    // centred on the detected pad.
    HOperatorSet.GenRectangle2(out ho_o_PadContour, hv_Row1, hv_Column1, 0, hv_i_PadSize.TupleSelect(
        0), hv_i_PadSize.TupleSelect(1));
    hv_o_ErrCode = 0;
    hv_o_ErrStr = "Refresh pad is ok";
    ho_PadReg.Dispose();
    ho_ImageReduced.Dispose();
    ho_PadRegOpen.Dispose();
    ho_PadRegClosed.Dispose();

    return;
  }
  catch (HalconException HDevExpDefaultException)
  {
    ho_PadReg.Dispose();
    ho_ImageReduced.Dispose();
    ho_PadRegOpen.Dispose();
    ho_PadRegClosed.Dispose();

    throw HDevExpDefaultException;
  }
}
    }
}
