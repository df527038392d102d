/*
 * Estimates where a frame lies in an image by matching several models, each tied to one region in
 * i_matchRegions, and fitting a model-to-image transform. Each model is matched on the search
 * region. Every match whose score exceeds the minimum contributes a point pair: the center of the
 * model's region and the center of that region moved by the match pose. Three or more pairs give a
 * least-squares rigid fit, two give a rigid transform from the line joining them, and one reuses
 * that match's pose. The frame region is mapped through the result, and its rotated bounding
 * rectangle gives row, column and angle; a match error returns -1 and zero pairs return 1.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm {
  public partial class Model_RegionAlg {

    public static void HTV_multi_match_region_location_frame (HObject ho_i_Image, 
        HObject ho_i_SearchReg, HObject ho_i_matchRegions, HObject ho_i_frameRegion, 
        HTuple hv_i_ModelType, HTuple hv_i_PosModel, HTuple hv_i_DilationSize, HTuple hv_i_MinMatchScore, 
        HTuple hv_i_MatchStartAngle, HTuple hv_i_MatchAngleExt, HTuple hv_i_MatchNum, out HTuple hv_o_LocPara, 
        out HTuple hv_o_HomMatMod2Img, out HTuple hv_o_Scores, out HTuple hv_o_ErrCode, 
        out HTuple hv_o_ErrStr) {

      // Local iconic variables 

      HObject ho_RegionSingle, ho_RegionCirs, ho_RegionDils;
      HObject ho_FrameRegion = null, ho_MatchedRegion = null;

      // Local control variables 

      HTuple hv_ModelRows = new HTuple(), hv_ModelCols = new HTuple();
      HTuple hv_ImageRows = new HTuple(), hv_ImageCols = new HTuple();
      HTuple hv_i = new HTuple(), hv_BoxRow1 = new HTuple(), hv_BoxCol1 = new HTuple();
      HTuple hv_BoxRow2 = new HTuple(), hv_BoxCol2 = new HTuple(), hv_maxWidthHeight = new HTuple();
      HTuple hv_Area = new HTuple(), hv_CenterRow = new HTuple(), hv_CenterCol = new HTuple();
      HTuple hv_MatchLoc = new HTuple(), hv_MatchScore = new HTuple();
      HTuple hv_MatchErrCode = new HTuple(), hv_MatchErrStr = new HTuple();
      HTuple hv_HomMat = new HTuple(), hv_ModelRow = new HTuple();
      HTuple hv_ModelCol = new HTuple(), hv_FrameRow = new HTuple();
      HTuple hv_FrameCol = new HTuple(), hv_FramePhi = new HTuple();
      HTuple hv_FrameLen1 = new HTuple(), hv_FrameLen2 = new HTuple();
      HTuple hv_TransRow = new HTuple(), hv_TransCol = new HTuple();
      HTuple hv_TransPhi = new HTuple(), hv_TransLen1 = new HTuple();
      HTuple hv_TransLen2 = new HTuple(), hv_ImageAngle = new HTuple();
      HTuple hv_ModelAngle = new HTuple();
      // Initialize local and output iconic variables 
      HOperatorSet.GenEmptyObj(out ho_RegionSingle);
      HOperatorSet.GenEmptyObj(out ho_RegionCirs);
      HOperatorSet.GenEmptyObj(out ho_RegionDils);
      HOperatorSet.GenEmptyObj(out ho_FrameRegion);
      HOperatorSet.GenEmptyObj(out ho_MatchedRegion);
      try
      {
        // LocPara and the matrix keep these -2 values on both failure returns, because the
        // branches that replace them are only reached when at least one pair exists.
        hv_o_LocPara = new HTuple();
        hv_o_LocPara[0] = -2;
        hv_o_LocPara[1] = -2;
        hv_o_LocPara[2] = -2;
        hv_o_HomMatMod2Img = new HTuple();
        hv_o_HomMatMod2Img[0] = -2;
        hv_o_HomMatMod2Img[1] = -2;
        hv_o_HomMatMod2Img[2] = -2;
        hv_o_HomMatMod2Img[3] = -2;
        hv_o_HomMatMod2Img[4] = -2;
        hv_o_HomMatMod2Img[5] = -2;
        hv_o_Scores = new HTuple();
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "initializing!";

        // Runs once per entry in i_PosModel; i_matchRegions must hold at least that many objects,
        // since object i+1 is selected for model i because SelectObj counts from 1.
        HTuple end_val19 = (new HTuple(hv_i_PosModel.TupleLength())) - 1;
        HTuple step_val19 = 1;
        for (hv_i = 0; hv_i.Continue(end_val19, step_val19); hv_i = hv_i.TupleAdd(step_val19))
        {
          ho_RegionSingle.Dispose();
          HOperatorSet.SelectObj(ho_i_matchRegions, out ho_RegionSingle, hv_i + 1);
          //get craw region

          {
            HObject ExpTmpOutVar_0;
            // Merging the selected object into one region makes SmallestRectangle1 return single
            // values rather than one set per part.
            HOperatorSet.Union1(ho_RegionSingle, out ExpTmpOutVar_0);
            ho_RegionSingle.Dispose();
            ho_RegionSingle = ExpTmpOutVar_0;
          }
          HOperatorSet.SmallestRectangle1(ho_RegionSingle, out hv_BoxRow1, out hv_BoxCol1, 
              out hv_BoxRow2, out hv_BoxCol2);
          ho_RegionDils.Dispose();
          HOperatorSet.GenRectangle1(out ho_RegionDils, hv_BoxRow1, hv_BoxCol1, hv_BoxRow2, 
              hv_BoxCol2);
          // Worked example: a box from row 10, column 20 to row 30, column 80 gives |80-20| = 60
          // and |30-10| = 20, so 60 is used for both dilation width and height.
          hv_maxWidthHeight = ((hv_BoxCol2 - hv_BoxCol1).TupleAbs()
              ).TupleMax2((hv_BoxRow2 - hv_BoxRow1).TupleAbs());

          {
            HObject ExpTmpOutVar_0;
            HOperatorSet.DilationRectangle1(ho_RegionDils, out ExpTmpOutVar_0, hv_maxWidthHeight, 
                hv_maxWidthHeight);
            ho_RegionDils.Dispose();
            ho_RegionDils = ExpTmpOutVar_0;
          }
          //
          ho_FrameRegion.Dispose();
          HOperatorSet.DilationRectangle1(ho_RegionDils, out ho_FrameRegion, hv_i_DilationSize, 
              hv_i_DilationSize);
          ho_RegionCirs.Dispose();
          HOperatorSet.Intersection(ho_i_SearchReg, ho_FrameRegion, out ho_RegionCirs);
          HOperatorSet.AreaCenter(ho_RegionCirs, out hv_Area, out hv_CenterRow, out hv_CenterCol);
          ho_RegionCirs.Dispose();
          // The intersection result is replaced, so matching always runs on the full search
          // region. hv_Area, hv_CenterRow and hv_CenterCol from the line above are overwritten before
          // they are read.
          ho_RegionCirs = ho_i_SearchReg.CopyObj(1, -1);
          // Models are matched one at a time; TupleSelect(i) passes one model while type, minimum
          // score, angle range and match count are shared by all. Only the first three values of
          // MatchLoc, read below as row, column and angle, are used.
          HTV_Loc_Match(ho_i_Image, ho_RegionCirs, hv_i_ModelType, hv_i_PosModel.TupleSelect(
              hv_i), hv_i_MinMatchScore, hv_i_MatchStartAngle, hv_i_MatchAngleExt, hv_i_MatchNum, 
              out hv_MatchLoc, out hv_MatchScore, out hv_MatchErrCode, out hv_MatchErrStr);
          //
          hv_o_Scores = hv_o_Scores.TupleConcat(hv_MatchScore);
          //match ok
          if ((int)(new HTuple(hv_MatchScore.TupleGreater(hv_i_MinMatchScore))) != 0)
          {
            // The comparison is strict: a score equal to MinMatchScore is recorded but contributes
            // no point pair.
            HOperatorSet.AreaCenter(ho_RegionSingle, out hv_Area, out hv_ModelRow, out hv_ModelCol);
            //matchregions center
            hv_ModelRows = hv_ModelRows.TupleConcat(hv_ModelRow);
            hv_ModelCols = hv_ModelCols.TupleConcat(hv_ModelCol);
            // The rigid matrix moves the origin at angle 0 to the matched row, column and angle;
            // applying it to the model's region gives the image-side center paired with the
            // region's own center.
            HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_MatchLoc.TupleSelect(0), hv_MatchLoc.TupleSelect(
                1), hv_MatchLoc.TupleSelect(2), out hv_HomMat);
            ho_MatchedRegion.Dispose();
            HOperatorSet.AffineTransRegion(ho_RegionSingle, out ho_MatchedRegion, hv_HomMat, 
                "nearest_neighbor");
            HOperatorSet.AreaCenter(ho_MatchedRegion, out hv_Area, out hv_CenterRow, out hv_CenterCol);
            //frame matchregions location
            hv_ImageRows = hv_ImageRows.TupleConcat(hv_CenterRow);
            hv_ImageCols = hv_ImageCols.TupleConcat(hv_CenterCol);
          }
          //fail
          if ((int)(new HTuple(hv_MatchErrCode.TupleLess(0))) != 0)
          {
            // A negative match error ends the whole location even when earlier models already
            // matched, and the -2 values in LocPara and the matrix are returned.
            hv_o_ErrCode = -1;
            hv_o_ErrStr = "no frame is found" + hv_MatchErrStr;
            ho_RegionSingle.Dispose();
            ho_RegionCirs.Dispose();
            ho_RegionDils.Dispose();
            ho_FrameRegion.Dispose();
            ho_MatchedRegion.Dispose();

            return;
          }
        }
        //
        // get calculate model region`s boundaries
        HOperatorSet.SmallestRectangle2(ho_i_frameRegion, out hv_FrameRow, out hv_FrameCol, 
            out hv_FramePhi, out hv_FrameLen1, out hv_FrameLen2);

        // VectorToRigid fits one rotation and translation to all pairs in the least-squares sense,
        // so with three or more pairs the centers need not line up exactly.
        if ((int)(new HTuple((new HTuple(hv_ImageRows.TupleLength())).TupleGreaterEqual(
            3))) != 0)
        {
          //
          //find region centers
          //
          HOperatorSet.VectorToRigid(hv_ModelRows, hv_ModelCols, hv_ImageRows, hv_ImageCols, out hv_o_HomMatMod2Img);
          ho_MatchedRegion.Dispose();
          HOperatorSet.AffineTransRegion(ho_i_frameRegion, out ho_MatchedRegion, hv_o_HomMatMod2Img, 
                  "nearest_neighbor");
          HOperatorSet.SmallestRectangle2(ho_MatchedRegion, out hv_TransRow, out hv_TransCol, 
                  out hv_TransPhi, out hv_TransLen1, out hv_TransLen2);
          //check whether the frame region is too small to give a location
          if ((int)((new HTuple(hv_FrameLen1.TupleLess(5))).TupleAnd(new HTuple(hv_FrameLen2.TupleLess(
              5)))) != 0)
          {
            // FrameLen1 and FrameLen2 come from the untransformed frame region; only when both
            // half-lengths are under 5, for example 3 and 4, is the location set to 0,0,0, while
            // the matrix is kept.
            hv_o_LocPara = new HTuple();
            hv_o_LocPara[0] = 0;
            hv_o_LocPara[1] = 0;
            hv_o_LocPara[2] = 0;
          }
          else
          {
            // The location is the center row, column and orientation of the transformed frame's
            // rotated rectangle; its lengths are not returned.
            hv_o_LocPara = new HTuple();
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransRow);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransCol);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransPhi);
          }
        }
        else if ((int)(new HTuple((new HTuple(hv_ImageRows.TupleLength())).TupleEqual(
            2))) != 0)
        {
          //根据这两个点对计算仿射变换关系
          HOperatorSet.AngleLx(hv_ImageRows.TupleSelect(0), hv_ImageCols.TupleSelect(0), 
              hv_ImageRows.TupleSelect(1), hv_ImageCols.TupleSelect(1), out hv_ImageAngle);
          //计算frame region中两个中心点连线的角度
          HOperatorSet.AngleLx(hv_ModelRows.TupleSelect(0), hv_ModelCols.TupleSelect(0), 
              hv_ModelRows.TupleSelect(1), hv_ModelCols.TupleSelect(1), out hv_ModelAngle);
          // Worked example: model centers along angle 0 and image centers along angle 0.1 rad give
          // a matrix that moves the first model center onto the first image center and rotates by
          // 0.1 rad about it; the second pair sets only the angle.
          HOperatorSet.VectorAngleToRigid(hv_ModelRows.TupleSelect(0), hv_ModelCols.TupleSelect(
              0), hv_ModelAngle, hv_ImageRows.TupleSelect(0), hv_ImageCols.TupleSelect(
              0), hv_ImageAngle, out hv_o_HomMatMod2Img);
          ho_MatchedRegion.Dispose();
          HOperatorSet.AffineTransRegion(ho_i_frameRegion, out ho_MatchedRegion, hv_o_HomMatMod2Img, 
              "nearest_neighbor");
          HOperatorSet.SmallestRectangle2(ho_MatchedRegion, out hv_TransRow, out hv_TransCol, 
              out hv_TransPhi, out hv_TransLen1, out hv_TransLen2);
          //
          //check whether the frame region is too small to give a location
          if ((int)((new HTuple(hv_FrameLen1.TupleLess(5))).TupleAnd(new HTuple(hv_FrameLen2.TupleLess(
              5)))) != 0)
          {
            hv_o_LocPara = new HTuple();
            hv_o_LocPara[0] = 0;
            hv_o_LocPara[1] = 0;
            hv_o_LocPara[2] = 0;
          }
          else
          {
            hv_o_LocPara = new HTuple();
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransRow);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransCol);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransPhi);
          }
        }
        else if ((int)(new HTuple((new HTuple(hv_ImageRows.TupleLength())).TupleEqual(
            1))) != 0)
        {
          //if only one region was found.
          hv_o_HomMatMod2Img = hv_HomMat.Clone();
          ho_MatchedRegion.Dispose();
          HOperatorSet.AffineTransRegion(ho_i_frameRegion, out ho_MatchedRegion, hv_o_HomMatMod2Img,
              "nearest_neighbor");
          HOperatorSet.SmallestRectangle2(ho_MatchedRegion, out hv_TransRow, out hv_TransCol, 
              out hv_TransPhi, out hv_TransLen1, out hv_TransLen2);
          //check whether the frame region is too small to give a location
          if ((int)((new HTuple(hv_FrameLen1.TupleLess(5))).TupleAnd(new HTuple(hv_FrameLen2.TupleLess(
              5)))) != 0)
          {
            hv_o_LocPara = new HTuple();
            hv_o_LocPara[0] = 0;
            hv_o_LocPara[1] = 0;
            hv_o_LocPara[2] = 0;
          }
          else
          {
            hv_o_LocPara = new HTuple();
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransRow);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransCol);
            hv_o_LocPara = hv_o_LocPara.TupleConcat(hv_TransPhi);
          }
        }
        else
        {
          // Reached when no model scored above the minimum; unlike a match error this gives code
          // 1, and LocPara and the matrix stay at -2.
          hv_o_ErrCode = 1;
          hv_o_ErrStr = "find frame error!";
          //find fail

          ho_RegionSingle.Dispose();
          ho_RegionCirs.Dispose();
          ho_RegionDils.Dispose();
          ho_FrameRegion.Dispose();
          ho_MatchedRegion.Dispose();

          return;
        }

        // Zero is also reported when LocPara was set to 0,0,0 for a small frame.
        hv_o_ErrCode = 0;
        hv_o_ErrStr = "find frame ok!";

        ho_RegionSingle.Dispose();
        ho_RegionCirs.Dispose();
        ho_RegionDils.Dispose();
        ho_FrameRegion.Dispose();
        ho_MatchedRegion.Dispose();

      }
      catch (HalconException e)
      {
        // The five local HALCON objects are disposed here as on every other exit path before the
        // exception is rethrown.
        ho_RegionSingle.Dispose();
        ho_RegionCirs.Dispose();
        ho_RegionDils.Dispose();
        ho_FrameRegion.Dispose();
        ho_MatchedRegion.Dispose();

        throw (e);
      }
    }
  }
}
