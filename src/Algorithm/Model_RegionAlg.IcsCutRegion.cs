/*
 * Trims per-chip defect regions so that areas overlapping glue, pads or vias are cut away before
 * the defects are reported. For each chip, the method walks the input fail regions together with
 * their type and image-index tuples. Regions of type 7 and type 8 go through HTV_cut_region with
 * the glue reject region, the dilated pad regions and the via reject region, while every other
 * type passes through unchanged. The types, image indices and regions are written into freshly
 * built vectors. The defect-value vector is instead a clone of the input in which only slots 3 and
 * 4 of a chip are rewritten.
 */
namespace LFAOIRecipe.Algorithm
{
using HalconDotNet;

public partial class Model_RegionAlg {

  /// <summary>
  /// Chips are indexed from 0 to hv_i_icObjNum - 1. For chip kk, the fail regions, defect types and
  /// image indices are each read from element 0 of that chip's entry, and results are written back
  /// in the same nested shape.
  /// </summary>
  public static void HTV_ics_cut_region(HObjectVector hvec_i_IcRegs, HObjectVector hvec_i_FailRegsIc,
      HObjectVector hvec_i_RejectRegs, HObjectVector hvec_i_PadContours, out HObjectVector hvec_o_FailRegsIc,
      HTuple hv_i_icObjNum, HTupleVector hvec_i_DefectTypeIc, HTupleVector hvec_i_DefectImgIdxIc,
      HTupleVector hvec_i_DefectValueIc, HTupleVector hvec_i_IcInspectParas, out HTupleVector hvec_o_DefectTypeIc,
      out HTupleVector hvec_o_DefectImgIdxIc, out HTupleVector hvec_o_DefectValueIc, out HTuple hv_o_ErrCode,
      out HTuple hv_o_ErrStr) {

    // Local iconic variables

    HObject ho_EmptyRegion, ho_rgnRejGlue = null, ho_rgnRejVia = null;
    HObject ho_rgnPad, ho_tempRegion = null, ho_rgn_i_FailRegsIc = null, ho_icObj = null;
    HObject ho_rgn_o_FailRegsIc = null, ho_ObjectSelected = null, ho_rgnCut = null;
    HObject ho_tempConnectedRegs = null, ho_tempConnectedRegions = null;

    // Local control variables

    HTuple hv_kk = null, hv_numPads = null, hv_pp = null;
    HTuple hv_minLength = new HTuple(), hv_minWidth = new HTuple();
    HTuple hv_minArea = new HTuple(), hv_selOperation = new HTuple();
    HTuple hv_halfMinLength = new HTuple(), hv_halfMinWidth = new HTuple();
    HTuple hv_i_DefectType = new HTuple(), hv_i_DefectImgIdx = new HTuple();
    HTuple hv_o_DefectType = new HTuple(), hv_o_DefectImgIdx = new HTuple();
    HTuple hv_i_DefectSize = new HTuple(), hv_jj = new HTuple();
    HTuple hv_j_DefectType = new HTuple(), hv_j_DefectImgIdx = new HTuple();
    HTuple hv_cutErrCode = new HTuple(), hv_cutErrStr = new HTuple();
    HTuple hv_area = new HTuple(), hv_row = new HTuple(), hv_column = new HTuple();
    HTuple hv_area1 = new HTuple(), hv_row1 = new HTuple(), hv_column1 = new HTuple();
    HTupleVector hvec_IcInspectPara = new HTupleVector(1);
    // Initialize local and output iconic variables

    HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
    HOperatorSet.GenEmptyObj(out ho_rgnRejGlue);
    HOperatorSet.GenEmptyObj(out ho_rgnRejVia);
    HOperatorSet.GenEmptyObj(out ho_rgnPad);
    HOperatorSet.GenEmptyObj(out ho_tempRegion);
    HOperatorSet.GenEmptyObj(out ho_rgn_i_FailRegsIc);
    HOperatorSet.GenEmptyObj(out ho_icObj);
    HOperatorSet.GenEmptyObj(out ho_rgn_o_FailRegsIc);
    HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
    HOperatorSet.GenEmptyObj(out ho_rgnCut);
    HOperatorSet.GenEmptyObj(out ho_tempConnectedRegs);
    HOperatorSet.GenEmptyObj(out ho_tempConnectedRegions);
    // Assigned before the try so the out parameter already holds a value; inside the try it is
    // replaced by a nested vector whose slot 0 holds the empty region.
    hvec_o_FailRegsIc = new HObjectVector(2);
    try {
      hvec_o_DefectTypeIc = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
          new HTupleVector(new HTuple())));
      hvec_o_DefectImgIdxIc = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
          new HTupleVector(new HTuple())));
      // Cloned rather than rebuilt, so every defect value except the slot-3 and slot-4 entries
      // rewritten below reaches the caller exactly as it came in.
      hvec_o_DefectValueIc = hvec_i_DefectValueIc.Clone();
      ho_EmptyRegion.Dispose();
      HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
      using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
        hvec_o_FailRegsIc = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0,
            dh.Add(new HObjectVector(ho_EmptyRegion)))));
      }
      //
      //Initialize output parameters to the default value.
      //
      HTuple end_val17 = hv_i_icObjNum - 1;
      HTuple step_val17 = 1;
      // Fills chips 0 to hv_i_icObjNum - 1 with an empty region and empty tuples before the real
      // values are written. With hv_i_icObjNum of 0 the loop body never runs and only the slot-0
      // defaults exist.
      for (hv_kk = 0; hv_kk.Continue(end_val17, step_val17); hv_kk = hv_kk.TupleAdd(step_val17)) {
        using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
          hvec_o_FailRegsIc[hv_kk] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
              ho_EmptyRegion))));
        }
        hvec_o_DefectTypeIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
        hvec_o_DefectImgIdxIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
      }
      // Stays at -2 while the chips are processed and is set to 0 only after the chip loop
      // finishes.
      hv_o_ErrCode = -2;
      hv_o_ErrStr = "initializing";
      ho_rgnRejGlue.Dispose();
      // Reject slots 2 and 3 serve as the glue and via avoid regions; no other slot of
      // hvec_i_RejectRegs is read here.
      HOperatorSet.CopyObj(hvec_i_RejectRegs[2].O, out ho_rgnRejGlue, 1, -1);
      ho_rgnRejVia.Dispose();
      HOperatorSet.CopyObj(hvec_i_RejectRegs[3].O, out ho_rgnRejVia, 1, -1);
      ho_rgnPad.Dispose();
      HOperatorSet.GenEmptyObj(out ho_rgnPad);
      // Pad entries are gathered into one object tuple rather than merged into a single region, so
      // the dilation below acts on each pad object separately.
      hv_numPads = new HTuple(((HVector)hvec_i_PadContours).Length);
      HTuple end_val35 = hv_numPads - 1;
      HTuple step_val35 = 1;
      for (hv_pp = 0; hv_pp.Continue(end_val35, step_val35); hv_pp = hv_pp.TupleAdd(step_val35)) {
        ho_tempRegion.Dispose();
        HOperatorSet.CopyObj(hvec_i_PadContours[hv_pp].O, out ho_tempRegion, 1, -1);
        {
          HObject ExpTmpOutVar_0;
          HOperatorSet.ConcatObj(ho_rgnPad, ho_tempRegion, out ExpTmpOutVar_0);
          ho_rgnPad.Dispose();
          ho_rgnPad = ExpTmpOutVar_0;
        }
      }
      {
        HObject ExpTmpOutVar_0;
        // Widens every pad by a circle of radius 3.5 before the pads reach HTV_cut_region, so the
        // pad area handed over reaches a few pixels past each pad edge.
        HOperatorSet.DilationCircle(ho_rgnPad, out ExpTmpOutVar_0, 3.5);
        ho_rgnPad.Dispose();
        ho_rgnPad = ExpTmpOutVar_0;
      }
      //
      HTuple end_val52 = hv_i_icObjNum - 1;
      HTuple step_val52 = 1;
      for (hv_kk = 0; hv_kk.Continue(end_val52, step_val52); hv_kk = hv_kk.TupleAdd(step_val52)) {
        // Parameter set 1 holds per-chip values. Indices 13 to 15 are MinLength, MinWidth and
        // MinArea with two elements each; index 16 is the single SelOperation value.
        hvec_IcInspectPara = hvec_i_IcInspectParas[1][hv_kk];
        hv_minLength = hvec_IcInspectPara[13].T.Clone();
        hv_minWidth = hvec_IcInspectPara[14].T.Clone();
        hv_minArea = hvec_IcInspectPara[15].T.Clone();
        hv_selOperation = hvec_IcInspectPara[16].T.Clone();
        // Half sizes are derived as floats; a MinLength of 25 gives 12.5.
        hv_halfMinLength = hv_minLength / 2.0;
        hv_halfMinWidth = hv_minWidth / 2.0;
        // Types and image indices are parallel tuples: element jj describes the region at position
        // jj + 1 of the fail-region object tuple.
        hv_i_DefectType = hvec_i_DefectTypeIc[hv_kk][0].T.Clone();
        hv_i_DefectImgIdx = hvec_i_DefectImgIdxIc[hv_kk][0].T.Clone();
        ho_rgn_i_FailRegsIc.Dispose();
        using (new HDevDisposeHelper()) {
          HOperatorSet.CopyObj(hvec_i_FailRegsIc[hv_kk][0].O, out ho_rgn_i_FailRegsIc, 1, -1);
        }
        ho_icObj.Dispose();
        using (new HDevDisposeHelper()) {
          HOperatorSet.CopyObj(hvec_i_IcRegs[hv_kk].O, out ho_icObj, 1, -1);
        }
        // Per-chip result buffers are cleared on every iteration, so the defects of one chip never
        // carry over into the next.
        hv_o_DefectType = new HTuple();
        hv_o_DefectImgIdx = new HTuple();
        ho_rgn_o_FailRegsIc.Dispose();
        HOperatorSet.GenEmptyObj(out ho_rgn_o_FailRegsIc);
        HOperatorSet.CountObj(ho_rgn_i_FailRegsIc, out hv_i_DefectSize);
        // A chip with no fail regions takes the else branch, which passes its input types, indices
        // and regions through untouched.
        if ((int)(new HTuple(hv_i_DefectSize.TupleNotEqual(0))) != 0) {
          HTuple end_val74 = new HTuple(hv_i_DefectType.TupleLength()) - 1;
          HTuple step_val74 = 1;
          // The loop runs over the number of types, not the number of regions, so it relies on
          // exactly one region per type, in matching order.
          for (hv_jj = 0; hv_jj.Continue(end_val74, step_val74); hv_jj = hv_jj.TupleAdd(step_val74)) {
            ho_ObjectSelected.Dispose();
            // SelectObj counts from 1, hence jj + 1 for the zero-based tuple index.
            HOperatorSet.SelectObj(ho_rgn_i_FailRegsIc, out ho_ObjectSelected, hv_jj + 1);
            hv_j_DefectType = hv_i_DefectType.TupleSelect(hv_jj);
            hv_j_DefectImgIdx = hv_i_DefectImgIdx.TupleSelect(hv_jj);
            if ((int)(new HTuple(hv_j_DefectType.TupleEqual(7))) != 0) {
              ho_rgnCut.Dispose();
              // Type 7 uses element 1 of the length, width and area tuples, and type 8 uses
              // element 0. The single SelOperation value is passed whole.
              HTV_cut_region(ho_ObjectSelected, ho_rgnRejGlue, ho_rgnPad, ho_rgnRejVia, out ho_rgnCut,
                  hv_halfMinLength.TupleSelect(1), hv_halfMinWidth.TupleSelect(1), hv_minArea.TupleSelect(
                  1), hv_selOperation, out hv_cutErrCode, out hv_cutErrStr);
              // HTV_cut_region returns 1 when a piece is left and 0 when nothing is left: a non-zero
              // code keeps the trimmed region as a defect, while zero records the defect as fully
              // removed and writes zero area, row and column into slot 3.
              if ((int)(hv_cutErrCode) != 0) {
                // Only a defect with something left after the cut is recorded; a fully removed
                // defect adds no type, index or region.
                hv_o_DefectType = hv_o_DefectType.TupleConcat(hv_j_DefectType);
                hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_j_DefectImgIdx);
                {
                  HObject ExpTmpOutVar_0;
                  HOperatorSet.ConcatObj(ho_rgn_o_FailRegsIc, ho_rgnCut, out ExpTmpOutVar_0);
                  ho_rgn_o_FailRegsIc.Dispose();
                  ho_rgn_o_FailRegsIc = ExpTmpOutVar_0;
                }
                ho_tempConnectedRegs.Dispose();
                // Connection splits the cut result into its separate pieces, so area, row and
                // column become tuples with one entry per piece. If a chip has several type-7
                // defects, each one overwrites slot 3 and only the last one's values remain.
                HOperatorSet.Connection(ho_rgnCut, out ho_tempConnectedRegs);
                HOperatorSet.AreaCenter(ho_tempConnectedRegs, out hv_area, out hv_row, out hv_column);
                hvec_o_DefectValueIc[hv_kk][0][3] = new HTupleVector(1).Insert(0, new HTupleVector(
                    hv_area)).Insert(1, new HTupleVector(hv_row)).Insert(2, new HTupleVector(hv_column));
              } else {
                hvec_o_DefectValueIc[hv_kk][0][3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(
                    1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
              }
            } else {
              // Type 8 follows the same steps as type 7 but takes element 0 of the size tuples and
              // writes its measures to slot 4 instead of slot 3.
              if ((int)(new HTuple(hv_j_DefectType.TupleEqual(8))) != 0) {
                ho_rgnCut.Dispose();
                HTV_cut_region(ho_ObjectSelected, ho_rgnRejGlue, ho_rgnPad, ho_rgnRejVia, out ho_rgnCut,
                    hv_halfMinLength.TupleSelect(0), hv_halfMinWidth.TupleSelect(0), hv_minArea.TupleSelect(
                    0), hv_selOperation, out hv_cutErrCode, out hv_cutErrStr);
                if ((int)(hv_cutErrCode) != 0) {
                  hv_o_DefectType = hv_o_DefectType.TupleConcat(hv_j_DefectType);
                  hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_j_DefectImgIdx);
                  {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_rgn_o_FailRegsIc, ho_rgnCut, out ExpTmpOutVar_0);
                    ho_rgn_o_FailRegsIc.Dispose();
                    ho_rgn_o_FailRegsIc = ExpTmpOutVar_0;
                  }
                  ho_tempConnectedRegions.Dispose();
                  // This measures only the newly cut piece, so the slot-4 values match the
                  // slot-3 values in scope, which also use only ho_rgnCut.
                  HOperatorSet.Connection(ho_rgnCut, out ho_tempConnectedRegions);
                  HOperatorSet.AreaCenter(ho_tempConnectedRegions, out hv_area1, out hv_row1, out hv_column1);
                  // As with slot 3, a later type-8 defect of the same chip replaces the values
                  // written by an earlier one.
                  hvec_o_DefectValueIc[hv_kk][0][4] = new HTupleVector(1).Insert(0, new HTupleVector(
                      hv_area1)).Insert(1, new HTupleVector(hv_row1)).Insert(2, new HTupleVector(hv_column1));
                } else {
                  hvec_o_DefectValueIc[hv_kk][0][4] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(
                      1, new HTupleVector(new HTuple(0))).Insert(2, new HTupleVector(new HTuple(0)));
                }
              } else {
                // Any type other than 7 or 8 is kept with its original, uncut region.
                hv_o_DefectType = hv_o_DefectType.TupleConcat(hv_j_DefectType);
                hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_j_DefectImgIdx);
                {
                  HObject ExpTmpOutVar_0;
                  HOperatorSet.ConcatObj(ho_rgn_o_FailRegsIc, ho_ObjectSelected, out ExpTmpOutVar_0);
                  ho_rgn_o_FailRegsIc.Dispose();
                  ho_rgn_o_FailRegsIc = ExpTmpOutVar_0;
                }
              }
            }
          }
          // When every defect of the chip was cut away, the chip still gets one entry: type 0 with
          // the whole chip region. Its image index comes from hv_j_DefectImgIdx, which still holds
          // the value of the last defect read in the loop. For example, types [7, 8] that are both
          // fully removed give type [0] with the second defect's image index.
          if ((int)(new HTuple((new HTuple(hv_o_DefectType.TupleLength())).TupleEqual(0))) != 0) {
            hv_o_DefectType = hv_o_DefectType.TupleConcat(0);
            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_j_DefectImgIdx);
            {
              HObject ExpTmpOutVar_0;
              HOperatorSet.ConcatObj(ho_rgn_o_FailRegsIc, ho_icObj, out ExpTmpOutVar_0);
              ho_rgn_o_FailRegsIc.Dispose();
              ho_rgn_o_FailRegsIc = ExpTmpOutVar_0;
            }
          }
          // Overwrites this chip's defaults with the filtered results, wrapped the same way as the
          // input: element 0 of a one-slot vector.
          hvec_o_DefectTypeIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(hv_o_DefectType));
          hvec_o_DefectImgIdxIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(
              hv_o_DefectImgIdx));
          // The dispose helper frees the temporary wrapper vectors, while Take keeps the result
          // that is stored in the output vector.
          using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
            hvec_o_FailRegsIc[hv_kk] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
                ho_rgn_o_FailRegsIc))));
          }
        } else {
          hvec_o_DefectTypeIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(hv_i_DefectType));
          hvec_o_DefectImgIdxIc[hv_kk] = new HTupleVector(1).Insert(0, new HTupleVector(
              hv_i_DefectImgIdx));
          using (HDevDisposeHelper dh = new HDevDisposeHelper()) {
            hvec_o_FailRegsIc[hv_kk] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(
                ho_rgn_i_FailRegsIc))));
          }
        }
      }
      //
      hv_o_ErrCode = 0;
      hv_o_ErrStr = "cut avoid region suceessful";
      // All twelve local iconic handles are freed before returning on the success path.
      ho_EmptyRegion.Dispose();
      ho_rgnRejGlue.Dispose();
      ho_rgnRejVia.Dispose();
      ho_rgnPad.Dispose();
      ho_tempRegion.Dispose();
      ho_rgn_i_FailRegsIc.Dispose();
      ho_icObj.Dispose();
      ho_rgn_o_FailRegsIc.Dispose();
      ho_ObjectSelected.Dispose();
      ho_rgnCut.Dispose();
      ho_tempConnectedRegs.Dispose();
      ho_tempConnectedRegions.Dispose();

      return;
    } catch (HalconException HDevExpDefaultException) {
      // The error path frees the same handles and then rethrows the HALCON exception, so the
      // caller gets the exception instead of an error code and string.
      ho_EmptyRegion.Dispose();
      ho_rgnRejGlue.Dispose();
      ho_rgnRejVia.Dispose();
      ho_rgnPad.Dispose();
      ho_tempRegion.Dispose();
      ho_rgn_i_FailRegsIc.Dispose();
      ho_icObj.Dispose();
      ho_rgn_o_FailRegsIc.Dispose();
      ho_ObjectSelected.Dispose();
      ho_rgnCut.Dispose();
      ho_tempConnectedRegs.Dispose();
      ho_tempConnectedRegions.Dispose();

      throw HDevExpDefaultException;
    }
  }
}
}
