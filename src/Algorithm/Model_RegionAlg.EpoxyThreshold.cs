/*
 * Inspects glue (epoxy) with HALCON. The outer method maps the inspect regions and the reference
 * region from the model image into the current image. It then has HTV_Epoxy_Threshold extract the
 * glue inside each mapped inspect region, measures each extracted piece and grades it against a
 * length-ratio threshold and a height threshold. Data is matched per inspect region by index:
 * position i of the mapped inspect regions matches position i of the extraction vector, the
 * extract-result tuple and the per-region output vectors. The reference rectangle's center is the
 * only value passed between the two methods, and it decides which thresholded parts count as glue.
 * Both methods report status through an error code and string, and rethrow HALCON exceptions after
 * freeing their local objects.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
  public partial class Model_RegionAlg
  {

    /// <summary>
    /// Returns error code 0 when every inspect region passes. It returns 1 for a rejected matrix,
    /// for no epoxy in any region, or for any failing region, and -1 when extraction reports a
    /// negative code. Output regions and vectors are never disposed here, so the caller owns them
    /// on every return path.
    /// </summary>
    public static void HTV_Epoxy_Inspect_Threshold(HObject ho_i_Image, HObject ho_i_InspectReg,
        HObject ho_i_RefReg, out HObject ho_o_EpoxyRegs, out HObjectVector hvec_o_FailReg, HTuple hv_i_HomMatMod2Img,
        HTupleVector hvec_i_ThreshGray, HTuple hv_i_LightOrDark, HTuple hv_i_OpeningSize, HTuple hv_i_EpoxyLenTh,
        HTuple hv_i_EpoxyHeiTh, HTupleVector hvec_i_DefectValue, HTuple hv_i_DefectImgIdx, out HTupleVector hvec_o_DefectType,
        out HTupleVector hvec_o_DefectImgIdx, out HTupleVector hvec_o_DefectValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {
      // Local iconic variables 

      HObject ho_EmptyObj, ho_InspectRegTrans, ho_RefRegTrans;
      HObject ho_SelectedReg = null, ho_EpoxyReg = null;

      // Local control variables 

      HObjectVector hvec_EpoxyReg = new HObjectVector(1);
      HTuple hv_InspectRegNum = null, hv_Index = null;
      HTuple hv_HomSum = null, hv_RefRow = null, hv_RefCol = null;
      HTuple hv_RefPhi = null, hv_RegLength1 = null, hv_RegLength2 = null;
      HTuple hv_EpoxyExtractResult = null, hv_ErrCode = null, hv_ErrStr = null;
      HTuple hv_FailSum = null, hv_EpoxyLenRatios = new HTuple();
      HTuple hv_EpoxyHeights = new HTuple(), hv_Index1 = new HTuple();
      HTuple hv_Row = new HTuple(), hv_Col = new HTuple();
      HTuple hv_Phi = new HTuple(), hv_Length1 = new HTuple();
      HTuple hv_Length2 = new HTuple(), hv_Row1 = new HTuple();
      HTuple hv_Col1 = new HTuple(), hv_Phi1 = new HTuple();
      HTuple hv_LenRatio = new HTuple(), hv_LenGreater = new HTuple();
      HTuple hv_HeiGreater = new HTuple(), hv_DefectFlags = new HTuple();
      HTuple hv_DefectSum = null;
      // Initialize local and output iconic variables 
      HOperatorSet.GenEmptyObj(out ho_o_EpoxyRegs);
      HOperatorSet.GenEmptyObj(out ho_EmptyObj);
      HOperatorSet.GenEmptyObj(out ho_InspectRegTrans);
      HOperatorSet.GenEmptyObj(out ho_RefRegTrans);
      HOperatorSet.GenEmptyObj(out ho_SelectedReg);
      HOperatorSet.GenEmptyObj(out ho_EpoxyReg);
      hvec_o_FailReg = new HObjectVector(1);
      //*******************************************************************************
      //* Description :Check whether the epoxy doesn't meet the requirements
      //*  
      //* Input Parameters
      //*        ho_i_Image:              Input image
      //*        ho_i_InspectReg:         Origin epoxy region
      //*        ho_i_RefReg:             Epoxy reference region
      //*        hv_i_HomMatMod2Img:      Transform from model image to inspected image
      //*        hvec_i_ThreshGray:        Epoxy gray threshold
      //*        hv_i_LightOrDark:        Epoxy be light or dark region in image
      //*        hv_i_OpeningSize:        Size of radius for opening operator
      //*        i_EpoxyLenTh:            Epoxy length threshold
      //*        i_EpoxyHeiTh:            Epoxy height threshold
      //*        hvec_i_DefectValue       Measurement Infomation
      //*        hv_i_DefectImgIdx        DefectImgIdx Vector
      //*  
      //* Output Parameters
      //*        ho_o_EpoxyRegs:      Extracted epoxy regions
      //*        hvec_o_FailReg:      Epoxy result region of each inspect region
      //*        hvec_o_DefectType:      Defect type of each inspect region
      //*        hvec_o_DefectImgIdx:       DefectImgIdx of each inspect region
      //*        hvec_o_DefectValue:       Measurement Infomation of each defect region
      //*        hv_o_ErrCode:      Message verify falg(0 Pass,!0 Fail)
      //*        hv_o_ErrStr:      Message verify result
      //*******************************************************************************
      try
      {
        // -2 is only the starting status; every return below overwrites it, so a normal return
        // never hands -2 to the caller.
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "Initializing";
        ho_o_EpoxyRegs.Dispose();
        HOperatorSet.GenEmptyObj(out ho_o_EpoxyRegs);
        ho_EmptyObj.Dispose();
        HOperatorSet.GenEmptyObj(out ho_EmptyObj);
        using (HDevDisposeHelper dh = new HDevDisposeHelper())
        {
          // The dispose helper frees the temporaries registered with Add when the block ends, and
          // Take removes the final vector from its care so the output survives: a one-element
          // vector holding an empty object.
          hvec_o_FailReg = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
            ho_EmptyObj))));
        }
        //copy the output para variable
        hvec_o_DefectType = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
        hvec_o_DefectImgIdx = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
        // The caller's measurement vector is cloned, so the per-region writes below never change
        // hvec_i_DefectValue.
        hvec_o_DefectValue = hvec_i_DefectValue.Clone();

        //get the input region number.
        HOperatorSet.CountObj(ho_i_InspectReg, out hv_InspectRegNum);
        HTuple end_val1 = hv_InspectRegNum - 1;
        HTuple step_val1 = 1;
        for (hv_Index = 0; hv_Index.Continue(end_val1, step_val1); hv_Index = hv_Index.TupleAdd(step_val1))
        {
          // Each region's measurement slot starts as two one-element vectors holding -2. That
          // value remains only on the early returns for a rejected matrix or an extraction error;
          // the no-epoxy path writes -1 and the measurement loop writes real values.
          hvec_o_DefectValue[hv_Index] = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
            0, new HTupleVector(new HTuple(-2)))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple(-2))));
        }

        //check whether the mapping matrix is valid
        HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_HomSum);
        // A matrix whose elements sum to exactly -12 is rejected; any other matrix is used as
        // given.
        if ((int)(new HTuple(hv_HomSum.TupleEqual(-12))) != 0)
        {
          hv_o_ErrCode = 1;
          hv_o_ErrStr = "mapping matrix is invalid!";
          ho_EmptyObj.Dispose();
          ho_InspectRegTrans.Dispose();
          ho_RefRegTrans.Dispose();
          ho_SelectedReg.Dispose();
          ho_EpoxyReg.Dispose();
          hvec_EpoxyReg.Dispose();

          return;
        }

        //transform the inspect regions and reference regions to the current image
        ho_InspectRegTrans.Dispose();
        // Both region sets must be in current-image coordinates before thresholding;
        // nearest-neighbor interpolation keeps the mapped regions on whole pixels.
        HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_InspectRegTrans, hv_i_HomMatMod2Img,
            "nearest_neighbor");
        ho_RefRegTrans.Dispose();
        HOperatorSet.AffineTransRegion(ho_i_RefReg, out ho_RefRegTrans, hv_i_HomMatMod2Img,
            "nearest_neighbor");
        // Only the reference rectangle's center is passed on. RegLength1 and RegLength2 are
        // overwritten later by each inspect region's rectangle.
        HOperatorSet.SmallestRectangle2(ho_RefRegTrans, out hv_RefRow, out hv_RefCol,
            out hv_RefPhi, out hv_RegLength1, out hv_RegLength2);

        //extract epoxy of each inspect region
        hvec_EpoxyReg.Dispose();
        // Extraction returns one region and one 0/1 flag per mapped inspect region, in the same
        // order as ho_InspectRegTrans.
        HTV_Epoxy_Threshold(ho_i_Image, ho_InspectRegTrans, out hvec_EpoxyReg, hvec_i_ThreshGray,
            hv_i_LightOrDark, hv_i_OpeningSize, hv_RefRow, hv_RefCol, out hv_EpoxyExtractResult,
            out hv_ErrCode, out hv_ErrStr);
        // Only a negative extraction code stops here, and the outputs are returned as built so
        // far: empty epoxy regions and -2 measurements.
        if ((int)(new HTuple(hv_ErrCode.TupleLess(0))) != 0)
        {
          hv_o_ErrCode = -1;
          hv_o_ErrStr = hv_ErrStr.Clone();
          ho_EmptyObj.Dispose();
          ho_InspectRegTrans.Dispose();
          ho_RefRegTrans.Dispose();
          ho_SelectedReg.Dispose();
          ho_EpoxyReg.Dispose();
          hvec_EpoxyReg.Dispose();

          return;
        }

        //no epoxy found in any inspect region
        HOperatorSet.TupleSum(hv_EpoxyExtractResult, out hv_FailSum);
        // Flags are 1 for no epoxy, so their sum equals the region count only when no region
        // yielded any. Example: three regions with flags [1,1,1] sum to 3 and take this branch,
        // while [1,0,1] sums to 2 and goes on to measurement.
        HOperatorSet.CountObj(ho_InspectRegTrans, out hv_InspectRegNum);
        if ((int)(new HTuple(hv_FailSum.TupleEqual(hv_InspectRegNum))) != 0)
        {
          HTuple end_val2 = hv_InspectRegNum - 1;
          HTuple step_val2 = 1;
          for (hv_Index = 0; hv_Index.Continue(end_val2, step_val2); hv_Index = hv_Index.TupleAdd(step_val2))
          {
            hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple(9));
            // Every region gets defect type 9 and the input image index, and its measurement pair
            // is set to -1.
            hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(hv_i_DefectImgIdx).Clone();
            hvec_o_DefectValue[hv_Index] = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(
              0, new HTupleVector(new HTuple(-1)))).Insert(1, new HTupleVector(1).Insert(0, new HTupleVector(
              new HTuple(-1))));
            ho_SelectedReg.Dispose();
            // SelectObj counts from 1, hence Index + 1, while the vectors count from 0. The whole
            // mapped inspect region becomes the fail region because there is no epoxy shape to
            // report.
            HOperatorSet.SelectObj(ho_InspectRegTrans, out ho_SelectedReg, hv_Index + 1);
            hvec_o_FailReg[hv_Index] = new HObjectVector(ho_SelectedReg.CopyObj(1, -1));
          }
          hv_o_ErrCode = 1;
          hv_o_ErrStr = "Epoxy is too little!";
          ho_EmptyObj.Dispose();
          ho_InspectRegTrans.Dispose();
          ho_RefRegTrans.Dispose();
          ho_SelectedReg.Dispose();
          ho_EpoxyReg.Dispose();
          hvec_EpoxyReg.Dispose();

          return;
        }

        //measure length ratio and height of each epoxy region
        hv_EpoxyLenRatios = new HTuple();
        hv_EpoxyHeights = new HTuple();
        HTuple end_val3 = hv_InspectRegNum - 1;
        HTuple step_val3 = 1;
        for (hv_Index1 = 0; hv_Index1.Continue(end_val3, step_val3); hv_Index1 = hv_Index1.TupleAdd(step_val3))
        {
          ho_EpoxyReg.Dispose();
          using (HDevDisposeHelper dh = new HDevDisposeHelper())
          {
            // CopyObj gives an independent copy, so disposing ho_EpoxyReg on the next pass leaves
            // the vector element intact.
            ho_EpoxyReg = hvec_EpoxyReg[hv_Index1].O.CopyObj(1, -1);
          }
          ho_SelectedReg.Dispose();
          HOperatorSet.SelectObj(ho_InspectRegTrans, out ho_SelectedReg, hv_Index1 + 1);
          {
            HObject ExpTmpOutVar_0;
            // Concatenation builds a new object, so the old one is disposed and replaced; epoxy
            // regions are appended in inspect-region order.
            HOperatorSet.ConcatObj(ho_o_EpoxyRegs, ho_EpoxyReg, out ExpTmpOutVar_0);
            ho_o_EpoxyRegs.Dispose();
            ho_o_EpoxyRegs = ExpTmpOutVar_0;
          }
          // Flag 0 means epoxy was kept for this region, and only then are both rectangles
          // measured. Otherwise both measurements are 0, which cannot pass the strict greater-than
          // tests below unless a threshold is negative.
          if ((int)(new HTuple(hv_EpoxyExtractResult.TupleSelect(hv_Index1).TupleEqual(0))) != 0)
          {
            HOperatorSet.SmallestRectangle2(ho_EpoxyReg, out hv_Row, out hv_Col, out hv_Phi,
                out hv_Length1, out hv_Length2);
            HOperatorSet.SmallestRectangle2(ho_SelectedReg, out hv_Row1, out hv_Col1, out hv_Phi1,
                out hv_RegLength1, out hv_RegLength2);
            // Length2 is half the rectangle's shorter side, so doubling it gives the epoxy's full
            // height. Both Length1 values are half-lengths, so their ratio equals the full-length
            // ratio. Example: epoxy Length1 40 and Length2 6 in a region with Length1 50 give
            // ratio 0.8 and height 12.
            hv_EpoxyHeights = hv_EpoxyHeights.TupleConcat(2 * hv_Length2);
            hv_LenRatio = hv_Length1 / hv_RegLength1;
            hv_EpoxyLenRatios = hv_EpoxyLenRatios.TupleConcat(hv_LenRatio);
          }
          else
          {
            hv_EpoxyHeights = hv_EpoxyHeights.TupleConcat(0);
            hv_EpoxyLenRatios = hv_EpoxyLenRatios.TupleConcat(0);
          }
        }

        //compare with the length and height thresholds
        HOperatorSet.TupleGreaterElem(hv_EpoxyLenRatios, hv_i_EpoxyLenTh, out hv_LenGreater);
        // Both comparisons are strict: a ratio equal to hv_i_EpoxyLenTh, or a height equal to
        // hv_i_EpoxyHeiTh, counts as not greater and the region fails.
        HOperatorSet.TupleGreaterElem(hv_EpoxyHeights, hv_i_EpoxyHeiTh, out hv_HeiGreater);
        hv_DefectFlags = new HTuple();
        HTuple end_val4 = hv_InspectRegNum - 1;
        HTuple step_val4 = 1;
        for (hv_Index = 0; hv_Index.Continue(end_val4, step_val4); hv_Index = hv_Index.TupleAdd(step_val4))
        {
          // The two 0/1 results sum to 2 only when both length ratio and height exceed their
          // thresholds. Example: ratio 0.8 against 0.7 gives 1 and height 12 against 15 gives 0,
          // so the sum is 1 and the region is a defect.
          if ((int)(new HTuple(((hv_LenGreater.TupleSelect(hv_Index)) + (hv_HeiGreater.TupleSelect(
              hv_Index))).TupleEqual(2))) != 0)
          {
            hv_DefectFlags = hv_DefectFlags.TupleConcat(0);
            hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple(0));
            hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(hv_i_DefectImgIdx).Clone();
            ho_EpoxyReg.Dispose();
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
              ho_EpoxyReg = hvec_EpoxyReg[hv_Index].O.CopyObj(1, -1);
            }
            // A passing region reports its extracted epoxy shape as its result region, with defect
            // type 0.
            hvec_o_FailReg[hv_Index] = new HObjectVector(ho_EpoxyReg.CopyObj(1, -1));
          }
          else
          {
            hv_DefectFlags = hv_DefectFlags.TupleConcat(1);
            hvec_o_DefectType[hv_Index] = new HTupleVector(new HTuple(9));
            hvec_o_DefectImgIdx[hv_Index] = new HTupleVector(hv_i_DefectImgIdx).Clone();
            ho_SelectedReg.Dispose();
            HOperatorSet.SelectObj(ho_InspectRegTrans, out ho_SelectedReg, hv_Index + 1);
            // A failing region reports the whole mapped inspect region instead, with defect type
            // 9, the same type used when no region had epoxy.
            hvec_o_FailReg[hv_Index] = new HObjectVector(ho_SelectedReg.CopyObj(1, -1));
          }
          // Measurements are written for passing and failing regions alike: slot 0 holds the
          // length ratio and slot 1 the height, both 0 where no epoxy was kept.
          hvec_o_DefectValue[hv_Index][0] = new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple(hv_EpoxyLenRatios.TupleSelect(hv_Index))));
          hvec_o_DefectValue[hv_Index][1] = new HTupleVector(1).Insert(0, new HTupleVector(
            new HTuple(hv_EpoxyHeights.TupleSelect(hv_Index))));
        }

        // One failing region is enough to return code 1, even though the per-region outputs of
        // passing regions are already filled.
        HOperatorSet.TupleSum(hv_DefectFlags, out hv_DefectSum);
        if ((int)(new HTuple(hv_DefectSum.TupleGreater(0))) != 0)
        {
          hv_o_ErrCode = 1;
          hv_o_ErrStr = "epoxy has defect";
          ho_EmptyObj.Dispose();
          ho_InspectRegTrans.Dispose();
          ho_RefRegTrans.Dispose();
          ho_SelectedReg.Dispose();
          ho_EpoxyReg.Dispose();
          hvec_EpoxyReg.Dispose();

          return;
        }

        hv_o_ErrCode = 0;
        hv_o_ErrStr = "epoxy is OK";
        ho_EmptyObj.Dispose();
        ho_InspectRegTrans.Dispose();
        ho_RefRegTrans.Dispose();
        ho_SelectedReg.Dispose();
        ho_EpoxyReg.Dispose();
        hvec_EpoxyReg.Dispose();

        return;
      }
      catch (HalconException HDevExpDefaultException)
      {
        // Only local objects are freed before rethrowing; outputs assigned so far are left to the
        // caller.
        ho_EmptyObj.Dispose();
        ho_InspectRegTrans.Dispose();
        ho_RefRegTrans.Dispose();
        ho_SelectedReg.Dispose();
        ho_EpoxyReg.Dispose();
        hvec_EpoxyReg.Dispose();

        throw HDevExpDefaultException;
      }
    }
    /// <summary>
    /// This function extracts the glue inside each inspect region. It keeps only the connected
    /// parts whose centroid lies nearer to the reference line than the region's center lies to the
    /// reference point. It returns one region per inspect region and a result tuple in which 0
    /// means glue was extracted and 1 means it was not.
    /// </summary>
    public static void HTV_Epoxy_Threshold(HObject ho_i_Image, HObject ho_i_InspectReg,
out HObjectVector hvec_o_EpoxyReg, HTupleVector hvec_i_ThreshGray, HTuple hv_i_LightOrDark,
HTuple hv_i_OpeningSize, HTuple hv_i_RefRow, HTuple hv_i_RefCol, out HTuple hv_o_EpoxyExtractResult,
out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
    {
      // Local iconic variables 

      HObject ho_EmptyObj, ho_CurInspectReg = null;
      HObject ho_ImageReduced = null, ho_ThreshRegion = null;
      HObject ho_RegionOpening = null, ho_ConnectedRegions = null;
      HObject ho_Epoxys = null, ho_Obj = null, ho_Union = null, ho_RegionClosing = null;

      // Local control variables 

      HTuple hv_N = null, hv_InspectRegNum = null, hv_Index1 = null;
      HTuple hv_Row = new HTuple(), hv_Col = new HTuple();
      HTuple hv_Phi = new HTuple(), hv_Length1 = new HTuple();
      HTuple hv_Length2 = new HTuple(), hv_Area = new HTuple();
      HTuple hv_CenterRow = new HTuple(), hv_CenterCol = new HTuple();
      HTuple hv_LineRow1 = new HTuple(), hv_LineCol1 = new HTuple();
      HTuple hv_LineRow2 = new HTuple(), hv_LineCol2 = new HTuple();
      HTuple hv_RefDistance = new HTuple(), hv_ThreshGray = new HTuple();
      HTuple hv_GrayMin = new HTuple(), hv_GrayMax = new HTuple();
      HTuple hv_Number = new HTuple(), hv_Indexa = new HTuple();
      HTuple hv_ObjArea = new HTuple(), hv_ObjRow = new HTuple();
      HTuple hv_ObjCol = new HTuple(), hv_Distance = new HTuple();
      HTuple hv_Number1 = new HTuple();
      // Initialize local and output iconic variables 
      HOperatorSet.GenEmptyObj(out ho_EmptyObj);
      HOperatorSet.GenEmptyObj(out ho_CurInspectReg);
      HOperatorSet.GenEmptyObj(out ho_ImageReduced);
      HOperatorSet.GenEmptyObj(out ho_ThreshRegion);
      HOperatorSet.GenEmptyObj(out ho_RegionOpening);
      HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
      HOperatorSet.GenEmptyObj(out ho_Epoxys);
      HOperatorSet.GenEmptyObj(out ho_Obj);
      HOperatorSet.GenEmptyObj(out ho_Union);
      HOperatorSet.GenEmptyObj(out ho_RegionClosing);
      hvec_o_EpoxyReg = new HObjectVector(1);
      //**********************************************************************
      //* Description :extract epoxy of each inspect region.
      //*  
      //* Input Parameters
      //*        ho_i_Image:             image,
      //*        ho_i_InspectReg:        inspect regions of epoxy
      //*        hvec_i_ThreshGray:      gray threshold of epoxy
      //*        hv_i_LightOrDark:       para of if light or dark
      //*        hv_i_OpeningSize:       size of opening
      //*        hv_i_RefRow:            reference row
      //*        hv_i_RefCol:            reference column
      //* Output Parameters
      //*        hvec_o_EpoxyReg:    epoxy region result
      //*        o_EpoxyExtractResult:   epoxy extract result
      //*        hv_o_ErrCode:       falg of message verify
      //*        hv_o_ErrStr:        result of message verify
      //*******************************************************************************
      try
      {
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "Initializing";
        ho_EmptyObj.Dispose();
        HOperatorSet.GenEmptyObj(out ho_EmptyObj);
        using (HDevDisposeHelper dh = new HDevDisposeHelper())
        {
          // Even the early error returns below leave a valid output: a one-element vector holding
          // an empty object.
          hvec_o_EpoxyReg = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
            ho_EmptyObj))));
        }
        // One flag is appended per processed region, so on success the tuple length equals the
        // inspect region count.
        hv_o_EpoxyExtractResult = new HTuple();

        //check whether the input image is NULL
        HOperatorSet.CountObj(ho_i_Image, out hv_N);
        // An image count of 0, like an empty region set below, returns -1 before any processing,
        // and the caller stops on any negative code.
        if ((int)(new HTuple(hv_N.TupleEqual(0))) != 0)
        {
          hv_o_ErrCode = -1;
          hv_o_ErrStr = "input image is null";
          ho_EmptyObj.Dispose();
          ho_CurInspectReg.Dispose();
          ho_ImageReduced.Dispose();
          ho_ThreshRegion.Dispose();
          ho_RegionOpening.Dispose();
          ho_ConnectedRegions.Dispose();
          ho_Epoxys.Dispose();
          ho_Obj.Dispose();
          ho_Union.Dispose();
          ho_RegionClosing.Dispose();

          return;
        }
        HOperatorSet.CountObj(ho_i_InspectReg, out hv_InspectRegNum);
        if ((int)(new HTuple(hv_InspectRegNum.TupleLess(1))) != 0)
        {
          hv_o_ErrCode = -1;
          hv_o_ErrStr = "Epoxy inspect region empty";
          ho_EmptyObj.Dispose();
          ho_CurInspectReg.Dispose();
          ho_ImageReduced.Dispose();
          ho_ThreshRegion.Dispose();
          ho_RegionOpening.Dispose();
          ho_ConnectedRegions.Dispose();
          ho_Epoxys.Dispose();
          ho_Obj.Dispose();
          ho_Union.Dispose();
          ho_RegionClosing.Dispose();

          return;
        }
        //Invalidation of test parameters
        if ((int)((new HTuple((new HTuple(hv_i_OpeningSize.TupleLength())).TupleLess(
            1))).TupleOr(new HTuple(hv_i_OpeningSize.TupleLess(1)))) != 0)
        {
          // The opening radius is indexed by region below, so the tuple needs one value per
          // inspect region. This check rejects an empty tuple and, for a single value, anything
          // below 1.
          hv_o_ErrCode = -1;
          hv_o_ErrStr = "the para i_OpeningSize must greater than 0";
          ho_EmptyObj.Dispose();
          ho_CurInspectReg.Dispose();
          ho_ImageReduced.Dispose();
          ho_ThreshRegion.Dispose();
          ho_RegionOpening.Dispose();
          ho_ConnectedRegions.Dispose();
          ho_Epoxys.Dispose();
          ho_Obj.Dispose();
          ho_Union.Dispose();
          ho_RegionClosing.Dispose();

          return;
        }
        HTuple end_val31 = hv_InspectRegNum - 1;
        HTuple step_val31 = 1;
        for (hv_Index1 = 0; hv_Index1.Continue(
            end_val31, step_val31); hv_Index1 = hv_Index1.TupleAdd(step_val31)
            )
        {
          //a
          ho_CurInspectReg.Dispose();
          // SelectObj counts from 1, hence Index1 + 1. Phi and Length1 of the region's minimum
          // rectangle set the direction and extent of the reference line, and the area center is
          // the point RefDistance is measured to.
          HOperatorSet.SelectObj(ho_i_InspectReg, out ho_CurInspectReg, hv_Index1 + 1);
          HOperatorSet.SmallestRectangle2(ho_CurInspectReg, out hv_Row, out hv_Col, out hv_Phi,
              out hv_Length1, out hv_Length2);
          HOperatorSet.AreaCenter(ho_CurInspectReg, out hv_Area, out hv_CenterRow, out hv_CenterCol);

          //reference line through the reference point along the region direction
          hv_LineRow1 = hv_i_RefRow + (hv_Length1 * (hv_Phi.TupleSin()));
          // Point 2 steps Length1 from the reference point along Phi (column plus cos, row minus
          // sin, since image rows increase downward), and point 1 steps the same distance the
          // opposite way, giving a line parallel to the region's major axis.
          hv_LineCol1 = hv_i_RefCol - (hv_Length1 * (hv_Phi.TupleCos()));
          hv_LineRow2 = hv_i_RefRow - (hv_Length1 * (hv_Phi.TupleSin()));
          hv_LineCol2 = hv_i_RefCol + (hv_Length1 * (hv_Phi.TupleCos()));
          // RefDistance is the cut-off for each connected part's centroid. Example: reference
          // point (100,100) and Phi 0 put the line on row 100, and region center (140,100) gives
          // RefDistance 40; a part centered on row 130 (distance 30) is kept, and one on row 150
          // (distance 50) is dropped.
          HOperatorSet.DistancePp(hv_i_RefRow, hv_i_RefCol, hv_CenterRow, hv_CenterCol,
              out hv_RefDistance);

          // Each region has its own gray range in hvec_i_ThreshGray at the same index; elements 0
          // and 1 are the bounds, and any further elements are not read.
          hv_ThreshGray = hvec_i_ThreshGray[hv_Index1].T.Clone();
          hv_GrayMin = hv_ThreshGray.TupleSelect(0);
          hv_GrayMax = hv_ThreshGray.TupleSelect(1);
          //d
          //extract epoxy region is satisfied all restricte conditon of input region
          ho_ImageReduced.Dispose();
          // Reducing the domain limits thresholding to pixels inside the current inspect region.
          HOperatorSet.ReduceDomain(ho_i_Image, ho_CurInspectReg, out ho_ImageReduced);

          //e
          //threshold
          ho_ThreshRegion.Dispose();
          // Pixels with gray values from GrayMin to GrayMax inclusive form one region.
          HOperatorSet.Threshold(ho_ImageReduced, out ho_ThreshRegion, hv_GrayMin, hv_GrayMax);
          //f
          ho_RegionOpening.Dispose();
          // Opening with the region's radius removes parts narrower than the circle before the
          // split into connected parts, so thin specks do not become candidates.
          HOperatorSet.OpeningCircle(ho_ThreshRegion, out ho_RegionOpening, hv_i_OpeningSize.TupleSelect(
              hv_Index1));
          ho_ConnectedRegions.Dispose();
          HOperatorSet.Connection(ho_RegionOpening, out ho_ConnectedRegions);
          //g
          //keep the regions closer to the reference line than the region center
          HOperatorSet.CountObj(ho_ConnectedRegions, out hv_Number);
          ho_Epoxys.Dispose();
          HOperatorSet.GenEmptyObj(out ho_Epoxys);
          HTuple end_val60 = hv_Number;
          HTuple step_val60 = 1;
          // Connected parts are numbered from 1; with zero parts the loop body never runs and
          // ho_Epoxys stays empty.
          for (hv_Indexa = 1; hv_Indexa.Continue(end_val60, step_val60); hv_Indexa = hv_Indexa.TupleAdd(step_val60))
          {
            ho_Obj.Dispose();
            HOperatorSet.SelectObj(ho_ConnectedRegions, out ho_Obj, hv_Indexa);
            HOperatorSet.AreaCenter(ho_Obj, out hv_ObjArea, out hv_ObjRow, out hv_ObjCol);
            // The distance is measured perpendicular to the line through the two points, so parts
            // beyond the endpoints are judged the same way.
            HOperatorSet.DistancePl(hv_ObjRow, hv_ObjCol, hv_LineRow1, hv_LineCol1, hv_LineRow2,
                hv_LineCol2, out hv_Distance);
            if ((int)(new HTuple(hv_Distance.TupleLess(hv_RefDistance))) != 0)
            {
              {
                HObject ExpTmpOutVar_0;
                HOperatorSet.ConcatObj(ho_Epoxys, ho_Obj, out ExpTmpOutVar_0);
                ho_Epoxys.Dispose();
                ho_Epoxys = ExpTmpOutVar_0;
              }
            }
          }
          //h
          //generate epoxy region of current image
          ho_Union.Dispose();
          // Kept parts are merged into a single region before closing.
          HOperatorSet.Union1(ho_Epoxys, out ho_Union);
          //i
          //refill unsuit epoxy image
          ho_RegionClosing.Dispose();
          // Closing with the same radius fills gaps and holes smaller than the circle, joining
          // kept parts that lie close together.
          HOperatorSet.ClosingCircle(ho_Union, out ho_RegionClosing, hv_i_OpeningSize.TupleSelect(
              hv_Index1));
          HOperatorSet.CountObj(ho_Epoxys, out hv_Number1);
          // The flag depends on the number of kept parts counted before union and closing, not on
          // the closed region's area: any kept part gives 0, none gives 1.
          if ((int)(hv_Number1) != 0)
          {
            hv_o_EpoxyExtractResult = hv_o_EpoxyExtractResult.TupleConcat(
                0);
          }
          else
          {
            hv_o_EpoxyExtractResult = hv_o_EpoxyExtractResult.TupleConcat(
                1);
          }
          // Position Index1 of the output vector gets a copy of the closed region, so disposing
          // ho_RegionClosing on the next pass does not affect it.
          hvec_o_EpoxyReg[hv_Index1] = new HObjectVector(ho_RegionClosing.CopyObj(1, -1));
        }

        // Code 0 only means extraction ran; regions without epoxy are reported through the result
        // flags, not the error code.
        hv_o_ErrCode = 0;
        hv_o_ErrStr = "Epoxy extract successful";
        ho_EmptyObj.Dispose();
        ho_CurInspectReg.Dispose();
        ho_ImageReduced.Dispose();
        ho_ThreshRegion.Dispose();
        ho_RegionOpening.Dispose();
        ho_ConnectedRegions.Dispose();
        ho_Epoxys.Dispose();
        ho_Obj.Dispose();
        ho_Union.Dispose();
        ho_RegionClosing.Dispose();

        return;
      }
      catch (HalconException HDevExpDefaultException)
      {
        // Local objects are freed before the HALCON exception is rethrown; hvec_o_EpoxyReg is left
        // to the caller.
        ho_EmptyObj.Dispose();
        ho_CurInspectReg.Dispose();
        ho_ImageReduced.Dispose();
        ho_ThreshRegion.Dispose();
        ho_RegionOpening.Dispose();
        ho_ConnectedRegions.Dispose();
        ho_Epoxys.Dispose();
        ho_Obj.Dispose();
        ho_Union.Dispose();
        ho_RegionClosing.Dispose();

        throw HDevExpDefaultException;
      }
    }

  }



}
