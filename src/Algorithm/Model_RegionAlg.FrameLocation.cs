/*
 * Locates a frame in an image by delegating to HTV_multi_match_region_location_frame and turns its
 * result into defect-report outputs. Every output is first filled with -2 or empty values, then
 * the matcher runs, and its error code picks one of two branches. Code 0 yields defect type 0, the
 * per-model match scores and the frame region mapped into the image. Any other code yields defect
 * type 27, value -1 and the whole search region as the fail region. Local HALCON objects are
 * disposed on every exit path, including a HalconException, which is rethrown.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm {
  public partial class Model_RegionAlg {

    public static void HTV_Frame_Location (HObject ho_i_Image, HObject ho_i_SearchReg, 
        HObject ho_i_MatchRegs, HObject ho_i_FrameRegion, out HObject ho_o_FailRegs, HTuple hv_i_ModelType, 
        HTuple hv_i_ModelID, HTuple hv_i_DilationSize, HTuple hv_i_Score, HTuple hv_i_AngleStart, 
        HTuple hv_i_AngleExt, HTuple hv_i_MatchNum, HTuple hv_i_DefectImgIdx, out HTuple hv_o_LocPara, 
        out HTuple hv_o_HomMatMod2Img, out HTuple hv_o_DefectType, out HTuple hv_o_DefectImgIdx, 
        out HTupleVector hvec_o_DefectValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr) {




      // Local iconic variables 

      HObject ho_ErrorRegion;
      HObject ho_TransRegion = null;

      // Local control variables 

      HTuple hv_LocPara = null;
      HTuple hv_HomMat2D = null, hv_Score = new HTuple();
      // Initialize local and output iconic variables 
      HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
      HOperatorSet.GenEmptyObj(out ho_ErrorRegion);
      HOperatorSet.GenEmptyObj(out ho_TransRegion);
      try
      {
        // FailRegs starts as a copy of an empty object, so each branch below only has to append
        // its single region to it.
        ho_ErrorRegion.Dispose();
        HOperatorSet.GenEmptyObj(out ho_ErrorRegion);
        ho_o_FailRegs.Dispose();
        ho_o_FailRegs = ho_ErrorRegion.CopyObj(1, -1);
        //
        hv_o_DefectType = new HTuple();
        hv_o_DefectImgIdx = new HTuple();
        hvec_o_DefectValue = new HTupleVector(1);
        // -2 marks outputs that were never filled. The defect value is replaced in both branches
        // below, while the pose and matrix keep -2 when the frame is not found.
        hvec_o_DefectValue.Insert(0, new HTupleVector(new HTuple(-2)));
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
        hv_o_ErrCode = -2;
        hv_o_ErrStr = "initializing";

        // Scores receives one entry per model in ModelID, including models whose score did not
        // pass i_Score, so the defect value on success can hold several numbers.
        HTV_multi_match_region_location_frame(ho_i_Image, ho_i_SearchReg, ho_i_MatchRegs, 
            ho_i_FrameRegion, hv_i_ModelType, hv_i_ModelID, hv_i_DilationSize, hv_i_Score, 
            hv_i_AngleStart, hv_i_AngleExt, hv_i_MatchNum, out hv_LocPara, out hv_HomMat2D,
            out hv_Score, out hv_o_ErrCode, out hv_o_ErrStr);
        //
        //find ok
        if ((int)(new HTuple(hv_o_ErrCode.TupleEqual(0))) != 0)
        {

          hv_o_DefectType = hv_o_DefectType.TupleConcat(0);
          hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_DefectImgIdx);
          hvec_o_DefectValue = new HTupleVector(1);
          hvec_o_DefectValue.Insert(0, new HTupleVector(hv_Score));
          //
          ho_TransRegion.Dispose();
          // Maps the model-space frame region into the image with the matrix the matcher returned;
          // when the matcher set LocPara to 0,0,0 for a small frame, this matrix is still the
          // computed one.
          HOperatorSet.AffineTransRegion(ho_i_FrameRegion, out ho_TransRegion, hv_HomMat2D, "nearest_neighbor");
          //

          {
            HObject ExpTmpOutVar_0;
            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TransRegion, out ExpTmpOutVar_0);
            ho_o_FailRegs.Dispose();
            ho_o_FailRegs = ExpTmpOutVar_0;
          }
          //
          hv_o_HomMatMod2Img = hv_HomMat2D.Clone();
          hv_o_LocPara = hv_LocPara.Clone();
        }
        else //find error
        {
          hv_o_DefectType = hv_o_DefectType.TupleConcat(27);
          hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_DefectImgIdx);
          hvec_o_DefectValue = new HTupleVector(1);
          hvec_o_DefectValue.Insert(0, new HTupleVector(new HTuple(-1)));

          {
            HObject ExpTmpOutVar_0;
            // With no location, the whole search region is reported as the failing area.
            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_i_SearchReg, out ExpTmpOutVar_0);
            ho_o_FailRegs.Dispose();
            ho_o_FailRegs = ExpTmpOutVar_0;
          }
          // Both matcher failures, -1 for a matching error and 1 for no passing match, are
          // reported as the single code 1 here.
          hv_o_ErrCode = 1;
          hv_o_ErrStr = "find frame error!";
          ho_ErrorRegion.Dispose();
          ho_TransRegion.Dispose();
          return;
        }

        hv_o_ErrCode = 0;
        hv_o_ErrStr = "find frame successful";

        ho_ErrorRegion.Dispose();
        ho_TransRegion.Dispose();

      }
      catch (HalconException ex)
      {
        ho_ErrorRegion.Dispose();
        ho_TransRegion.Dispose();

        throw ex;
      }
    }
  }
}
