/*
 * Builds and refines bond matching models and runs one bond inspection step with HALCON.
 * HTV_GenBond2Model_Recipe makes a model for each initial model region from its rotated image. It
 * then passes that model to HTV_Refine_Bond2_Model_Recipe, which searches a share of the refine
 * regions in the full image, aligns every hit, averages them and rebuilds the model from that mean
 * image. HTV_Bond_Inspect_model picks one image, locates the bonds with either the refined or the
 * plain locating routine, and turns the locating status into per-bond defect types, fail regions
 * and an error code. Optional gamma and min-max scaling use the same parameters in both build
 * steps.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Bond線建立Model Recipe
        /// </summary>
        public static void HTV_GenBond2Model_Recipe(HObject ho_i_Image,  HObject ho_i_Bond2RotateImages,
      HObject ho_i_Bond2InitModelReg, HObject ho_i_Bond2RefineRegs,
      HTuple hv_i_ModelType, HTuple hv_i_Bond2ModelNum,
      HTuple hv_i_IsPreProcess, HTuple hv_i_Gamma, out HTuple hv_o_ModelID)
        {




            // Local iconic variables 

            HObject ho_ModelROI = null;
            HObject ho_CurImg = null, ho_ImagePart = null, ho_ImageScal = null;
            // Local control variables 

            HTuple hv_Number = null, hv_SingleRegNum = null;
            HTuple hv_I = null, hv_Min = new HTuple();
            HTuple hv_Max = new HTuple(), hv_Range = new HTuple(), hv_Tmp_ModelID = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ModelROI);
            HOperatorSet.GenEmptyObj(out ho_CurImg);
            HOperatorSet.GenEmptyObj(out ho_ImagePart);
            HOperatorSet.GenEmptyObj(out ho_ImageScal);
            //Main procedure start

            hv_o_ModelID = new HTuple();

            // Refine regions are shared out evenly among the models; SingleRegNum stays 0 when
            // ModelNum is not positive, so no division by zero happens here.
            HOperatorSet.CountObj(ho_i_Bond2RefineRegs, out hv_Number);
            hv_SingleRegNum = 0;
            if ((int)(new HTuple(hv_i_Bond2ModelNum.TupleGreater(0))) != 0)
            {
                // This is integer division when both counts are integers: 10 refine regions and 3
                // models give 3 regions per model, and region 10 is never used.
                hv_SingleRegNum = hv_Number / hv_i_Bond2ModelNum;
            }

            HTuple end_val42 = hv_i_Bond2ModelNum;
            HTuple step_val42 = 1;
            for (hv_I = 1; hv_I.Continue(end_val42, step_val42); hv_I = hv_I.TupleAdd(step_val42))
            {
                ho_ModelROI.Dispose();
                HOperatorSet.SelectObj(ho_i_Bond2InitModelReg, out ho_ModelROI, hv_I);
                ho_CurImg.Dispose();
                HOperatorSet.SelectObj(ho_i_Bond2RotateImages, out ho_CurImg, hv_I);
                if ((int)(hv_i_IsPreProcess) != 0)
                {
                    //灰階處理
                    ho_ImagePart.Dispose();
                    // Gamma is applied first, and the maximum gray value is then measured on the
                    // gamma image inside the model region only, not over the whole frame.
                    HOperatorSet.PowImage(ho_CurImg, out ho_ImagePart, hv_i_Gamma);
                    HOperatorSet.MinMaxGray(ho_ModelROI, ho_ImagePart, 0, out hv_Min, out hv_Max, out hv_Range);
                    ho_ImageScal.Dispose();
                    // Scales so the brightest pixel inside the ROI becomes 255: a max of 50 gives
                    // a factor of 5.1, so 50 maps to 255 and 20 to 102. Pixels outside the ROI can
                    // exceed 255 before the byte conversion.
                    HOperatorSet.ScaleImage(ho_ImagePart, out ho_ImageScal, 255 / hv_Max, 0);
                    ho_CurImg.Dispose();
                    // CurImg is replaced by the byte result, so the model below is built from the
                    // processed image.
                    HOperatorSet.ConvertImageType(ho_ImageScal, out ho_CurImg, "byte");
                }
                // The angle start is -180 degrees and the extent is 360 degrees, both given in
                // radians, so the model covers any rotation.
                HTV_create_model_recipe(ho_CurImg, ho_ModelROI, hv_i_ModelType, ((new HTuple(-180)).TupleRad()
                    ),((new HTuple(360)).TupleRad()), out hv_Tmp_ModelID);
                //進一步取回與入射光一致的紋理
                HTV_Refine_Bond2_Model_Recipe(ho_i_Image,  ho_i_Bond2RefineRegs, ho_ModelROI,
                    hv_Tmp_ModelID, hv_i_ModelType, (hv_I - 1) * hv_SingleRegNum, hv_SingleRegNum,
                    hv_i_IsPreProcess, hv_i_Gamma, out hv_Tmp_ModelID);
                // The refined ID replaces the temporary one, and IDs are appended in model order,
                // so entry I-1 belongs to model region I. For model 2 with 3 regions per model,
                // the refine call gets IndexStart 3 and uses refine regions 4, 5 and 6.
                hv_o_ModelID = hv_o_ModelID.TupleConcat(hv_Tmp_ModelID);

            }
            //Main procedure end
            ho_ModelROI.Dispose();
            ho_CurImg.Dispose();
            ho_ImagePart.Dispose();
            ho_ImageScal.Dispose();
           
            return;
        }

        /// <summary>
        /// Refines a model by averaging what it matches. Each of RegsNum refine regions after
        /// IndexStart is searched for one instance, and every hit is moved to the origin and
        /// summed. The mean image, restricted to ModelROI, becomes the new model; the input ID
        /// comes back unchanged when nothing matches.
        /// </summary>
        public static void HTV_Refine_Bond2_Model_Recipe(
       HObject ho_i_Image,  HObject ho_i_RefineRegs, HObject ho_i_ModelROI,
       HTuple hv_i_ModelID, HTuple hv_i_ModelType, HTuple hv_i_IndexStart,
       HTuple hv_i_RegsNum, HTuple hv_i_IsPreProcess, HTuple hv_i_Gamma,
       out HTuple hv_o_ModelID)
        {




            // Local iconic variables 

            HObject ho_ImageArray = null, ho_ImageArraySum, ho_RefineReg;
            HObject ho_GrayImg = null, ho_ImagePart = null, ho_ImageScal = null;
            HObject ho_RefineRegImage = null, ho_ImageAffineTran = null;
            HObject ho_ConvertImageReal = null, ho_ModelImage = null;
            // Local control variables 

            HTuple hv_ImageNum = null, hv_Index = null;
            HTuple hv_Min = new HTuple(), hv_Max = new HTuple(), hv_Range = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            HTuple hv_Angle = new HTuple(), hv_Score = new HTuple(), hv_Exist = new HTuple();
            HTuple hv_HomMat2D = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_ImageArray);
            HOperatorSet.GenEmptyObj(out ho_ImageArraySum);
            HOperatorSet.GenEmptyObj(out ho_RefineReg);
            HOperatorSet.GenEmptyObj(out ho_GrayImg);
            HOperatorSet.GenEmptyObj(out ho_ImagePart);
            HOperatorSet.GenEmptyObj(out ho_ImageScal);
            HOperatorSet.GenEmptyObj(out ho_RefineRegImage);
            HOperatorSet.GenEmptyObj(out ho_ImageAffineTran);
            HOperatorSet.GenEmptyObj(out ho_ConvertImageReal);
            HOperatorSet.GenEmptyObj(out ho_ModelImage);
            //Main procedure start
            hv_o_ModelID = new HTuple();
            ho_GrayImg.Dispose();
            // This is the working copy of the input; without preprocessing it is used unchanged
            // for every region.
            ho_GrayImg = ho_i_Image.CopyObj(1, -1);

            ho_ImageArraySum.Dispose();
            // The running sum starts from the image HTV_gen_image_type_recipe returns for the copy
            // with type "real", so the additions below are held in a real image rather than a byte
            // image.
            HTV_gen_image_type_recipe(ho_GrayImg, out ho_ImageArraySum, "real");
            hv_ImageNum = 0;
            HTuple end_val21 = hv_i_RegsNum;
            HTuple step_val21 = 1;
            // Index runs from 1 to RegsNum, and SelectObj takes Index + IndexStart, so IndexStart
            // 3 with RegsNum 3 selects regions 4, 5 and 6.
            for (hv_Index = 1; hv_Index.Continue(end_val21, step_val21); hv_Index = hv_Index.TupleAdd(step_val21))
            {
                ho_RefineReg.Dispose();
                HOperatorSet.SelectObj(ho_i_RefineRegs, out ho_RefineReg, hv_Index + hv_i_IndexStart);
                if ((int)(hv_i_IsPreProcess) != 0)
                {
                    //灰階處理
                    ho_ImagePart.Dispose();
                    // GrayImg is overwritten here, but each pass starts fresh from the original
                    // image, so gamma and scaling are applied once per region.
                    HOperatorSet.PowImage(ho_i_Image, out ho_ImagePart, hv_i_Gamma);
                    HOperatorSet.MinMaxGray(ho_RefineReg, ho_ImagePart, 0, out hv_Min, out hv_Max,
                        out hv_Range);
                    ho_ImageScal.Dispose();
                    // Uses the same ROI-max scaling as the model builder, but the max is measured
                    // inside the current refine region, so each region is normalized on its own.
                    HOperatorSet.ScaleImage(ho_ImagePart, out ho_ImageScal, 255 / hv_Max, 0);
                    ho_GrayImg.Dispose();
                    HOperatorSet.ConvertImageType(ho_ImageScal, out ho_GrayImg, "byte");
                }

                ho_RefineRegImage.Dispose();
                // Restricting the domain limits the search to the current refine region. Minimum
                // score 0.6, one match and max overlap 0.5 below mean each region yields at most
                // one instance.
                HOperatorSet.ReduceDomain(ho_GrayImg, ho_RefineReg, out ho_RefineRegImage);

                // Model type 0 selects NCC matching; any other value uses shape matching with
                // least-squares subpixel refinement and greediness 0.9.
                if ((int)((new HTuple(hv_i_ModelType.TupleEqual(0)))) != 0)
                {
                    //NCC
                    HOperatorSet.FindNccModel(ho_RefineRegImage, hv_i_ModelID, (new HTuple(-180)).TupleRad()
                        , ((new HTuple(360)).TupleRad()), 0.6, 1, 0.5, "true", 0, out hv_Row,
                        out hv_Column, out hv_Angle, out hv_Score);
                }
                else
                {
                    //Shape
                    HOperatorSet.FindShapeModel(ho_RefineRegImage, hv_i_ModelID, (new HTuple(-180)).TupleRad()
                        , ((new HTuple(360)).TupleRad()), 0.6, 1, 0.5, "least_squares", 0, 0.9,
                        out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                }

                // An empty Score tuple means no instance reached the minimum score in this region,
                // and that region adds nothing to the mean.
                HOperatorSet.TupleLength(hv_Score, out hv_Exist);
                if ((int)(new HTuple(hv_Exist.TupleGreater(0))) != 0)
                {
                    hv_ImageNum = hv_ImageNum + 1;
                    // Builds the rigid transform that moves the found point to (0, 0) and undoes
                    // its angle, so every hit lands in the same place and orientation before
                    // summing.
                    HOperatorSet.VectorAngleToRigid(hv_Row, hv_Column, hv_Angle, 0, 0, 0, out hv_HomMat2D);
                    ho_ImageAffineTran.Dispose();
                    // The whole working image is transformed, not only the reduced region, and
                    // with "false" the output keeps the input size.
                    HOperatorSet.AffineTransImage(ho_GrayImg, out ho_ImageAffineTran, hv_HomMat2D,
                        "bilinear", "false");
                    ho_ConvertImageReal.Dispose();
                    HOperatorSet.ConvertImageType(ho_ImageAffineTran, out ho_ConvertImageReal,
                        "real");
                    HOperatorSet.AddImage(ho_ImageArraySum, ho_ConvertImageReal, out ho_ImageArray,
                        1, 0);
                    ho_ImageArraySum.Dispose();
                    // The new sum becomes the running sum; the old one is freed first so only one
                    // sum image is held.
                    ho_ImageArraySum = ho_ImageArray;
                }

            }

            if ((int)(new HTuple(hv_ImageNum.TupleGreater(0))) != 0)
            {
                ho_ImageScal.Dispose();
                // This gives the mean image: with 3 matches the sum is multiplied by 1/3.
                HOperatorSet.ScaleImage(ho_ImageArraySum, out ho_ImageScal, 1.0 / hv_ImageNum,
                    0);
                ho_ConvertImageReal.Dispose();
                HOperatorSet.ConvertImageType(ho_ImageScal, out ho_ConvertImageReal, "byte");
                ho_ModelImage.Dispose();
                HOperatorSet.ReduceDomain(ho_ConvertImageReal, ho_i_ModelROI, out ho_ModelImage);
                // The input model is cleared before its replacement is created, so afterwards the
                // caller must use only the returned ID.
                HTV_clear_model_recipe(hv_i_ModelID, hv_i_ModelType);
                HTV_create_model_recipe(ho_ModelImage, ho_i_ModelROI, hv_i_ModelType, (new HTuple(-180)).TupleRad()
                    , ((new HTuple(360)).TupleRad()), out hv_o_ModelID);
            }
            else
            {
                // With no match in any region, the input model is kept and its ID is returned as
                // is.
                hv_o_ModelID = hv_i_ModelID.Clone();
            }
      
            //Main procedure end
            ho_ImageArray.Dispose();
            ho_ImageArraySum.Dispose();
            ho_RefineReg.Dispose();
            ho_GrayImg.Dispose();
            ho_ImagePart.Dispose();
            ho_ImageScal.Dispose();
            ho_RefineRegImage.Dispose();
            ho_ImageAffineTran.Dispose();
            ho_ConvertImageReal.Dispose();
            ho_ModelImage.Dispose();
           
            return;
        }

        /// <summary>
        /// Locates BondNum bonds in the image chosen by ImgIdx and reports one defect type and
        /// image index per bond. ErrCode -1 means an empty inspect region or a failed locating
        /// call, 1 means a flagged result, and 0 applies otherwise. DefectValue and RefValue carry
        /// default values rather than measurements.
        /// </summary>
        public static void HTV_Bond_Inspect_model(HObject ho_i_Imgs,HObject ho_i_ModelImg, HObject ho_i_InspectReg, out HObject ho_o_BondContour, out HObject ho_o_FailReg, HTuple hv_i_ImgIdx, 
       HTuple hv_i_BondNum, HTuple hv_i_ModelType, HTuple hv_i_ModelID,
       HTuple hv_i_Score, HTuple hv_i_AngleStart, HTuple hv_i_AngleExt,
       HTuple hv_i_BondSize, HTuple hv_i_IsBondRegRefine, HTuple hv_i_AddNum,
       HTuple hv_i_OverLap, HTuple hv_i_MinHistScore, out HTuple hv_o_DefectType,
       out HTuple hv_o_DefectImgIdx, out HTupleVector hvec_o_DefectValue,
       out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject  ho_EmptyReg,ho_ModelImg = null;
            HObject  ho_ResultReg = null, ho_TempReg = null;
            // Local control variables 



            HTuple hv_BondIdx = null, hv_I = null, hv_Text = null;
            HTuple hv_BondRows = null, hv_BondCols = null;
            HTuple hv_LocErrCode = null, hv_LocErrStr = null;
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContour);
            HOperatorSet.GenEmptyObj(out ho_o_FailReg);
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_ModelImg);
            HOperatorSet.GenEmptyObj(out ho_ResultReg);
            HOperatorSet.GenEmptyObj(out ho_TempReg);
            //Main procedure start

            hvec_o_DefectValue = new HTupleVector(1);
            hvec_o_RefValue = new HTupleVector(1);
            try
            {
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyReg);
                ho_o_FailReg.Dispose();
                ho_o_FailReg = ho_EmptyReg.CopyObj(1, -1);
                ho_o_BondContour.Dispose();
                ho_o_BondContour = ho_EmptyReg.CopyObj(1, -1);
                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                //
                //Init value
                HTuple end_val = hv_i_BondNum - 1;
                HTuple step_val = 1;
                for (hv_BondIdx = 0; hv_BondIdx.Continue(end_val, step_val); hv_BondIdx = hv_BondIdx.TupleAdd(step_val))
                {
                    // Each bond index from 0 to BondNum-1 gets the placeholder -2; these
                    // placeholders stay if the method returns early with an error.
                    hvec_o_DefectValue[hv_BondIdx] = new HTupleVector(new HTuple(-2));
                    hvec_o_RefValue[hv_BondIdx] = new HTupleVector(new HTuple(-2).TupleConcat(
                        -2));
                }
                // -2 marks a run that has not reached a result; every later return path overwrites
                // it.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "Initializing";

                // Text is only a scratch count here, and it is reused later as an output of the
                // plain locating call.
                HOperatorSet.CountObj(ho_i_InspectReg, out hv_Text);
                // With no inspect region the method stops with ErrCode -1, and DefectType and
                // DefectImgIdx stay empty.
                if ((int)(new HTuple(hv_Text.TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "bond region is empty";
                    ho_EmptyReg.Dispose();
                    ho_ModelImg.Dispose();
                    ho_ResultReg.Dispose();
                    ho_TempReg.Dispose();

                    return;
                }

                ho_ModelImg.Dispose();
                // ImgIdx is 1-based, as SelectObj expects.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_ModelImg, hv_i_ImgIdx);

                // The refine path also takes the model image, overlap, add count and minimum
                // histogram score; both paths fill BondContour and a status code.
                if ((int)(hv_i_IsBondRegRefine) != 0)
                {
                    ho_o_BondContour.Dispose();
                    HTV_Bond_Location_Refine(ho_ModelImg, ho_i_ModelImg, ho_i_InspectReg, out ho_o_BondContour,
                        hv_i_BondNum, hv_i_ModelType, hv_i_ModelID, hv_i_Score, hv_i_OverLap, hv_i_AngleStart,
                        hv_i_AngleExt, hv_i_BondSize, hv_i_AddNum, hv_i_MinHistScore, out hv_BondRows,
                        out hv_BondCols, out hv_LocErrCode, out hv_LocErrStr);
                }
                else
                {
                    ho_o_BondContour.Dispose();
                    HTV_Bond_Location(ho_ModelImg,  ho_i_InspectReg, out ho_o_BondContour, hv_i_BondNum,
                        hv_i_ModelType, hv_i_ModelID, hv_i_Score, hv_i_AngleStart, hv_i_AngleExt,
                        hv_i_BondSize, out hv_Text, out hv_BondRows, out hv_BondCols, out hv_LocErrCode,
                        out hv_LocErrStr);
                }
                // A negative locating status is passed on as ErrCode -1 with the locating message,
                // and the -2 placeholders are kept.
                if ((int)(new HTuple(hv_LocErrCode.TupleLess(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = hv_LocErrStr.Clone();
                    ho_EmptyReg.Dispose();
                    ho_ModelImg.Dispose();
                    ho_ResultReg.Dispose();
                    ho_TempReg.Dispose();
                    return;
                }

                //當未找到bond線位置時，給默認值
                HTuple end_val72 = hv_i_BondNum - 1;
                HTuple step_val72 = 1;
                for (hv_I = 0; hv_I.Continue(end_val72, step_val72); hv_I = hv_I.TupleAdd(step_val72))
                {
                    // Every bond gets BondSize as its default value. A one-element BondSize is
                    // doubled for RefValue, so 12 becomes [12, 12].
                    hvec_o_DefectValue[hv_I] = new HTupleVector(hv_i_BondSize).Clone();
                    if ((int)(new HTuple((new HTuple(hv_i_BondSize.TupleLength())).TupleGreater(
                        1))) != 0)
                    {
                        hvec_o_RefValue[hv_I] = new HTupleVector(hv_i_BondSize).Clone();
                    }
                    else
                    {
                        hvec_o_RefValue[hv_I] = new HTupleVector(hv_i_BondSize.TupleConcat(
                            hv_i_BondSize));
                    }
                }
                ho_ResultReg.Dispose();
                HOperatorSet.GenEmptyRegion(out ho_ResultReg);
                // A positive locating status flags every bond with type 14 and appends the full
                // inspect region once per bond, so FailReg holds BondNum copies of it.
                if ((int)(new HTuple(hv_LocErrCode.TupleGreater(0))) != 0)
                {
                    HTuple end_val96 = hv_i_BondNum - 1;
                    HTuple step_val96 = 1;
                    for (hv_I = 0; hv_I.Continue(end_val96, step_val96); hv_I = hv_I.TupleAdd(step_val96))
                    {
                        HObject ho_FailReg2Copy;
                        HOperatorSet.ConcatObj(ho_o_FailReg, ho_i_InspectReg, out ho_FailReg2Copy);
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_FailReg2Copy;
                        if (hv_o_DefectType == null)
                            hv_o_DefectType = new HTuple();
                        hv_o_DefectType[hv_I] = 14;
                        if (hv_o_DefectImgIdx == null)
                            hv_o_DefectImgIdx = new HTuple();
                        // DefectImgIdx repeats ImgIdx for each bond so that it stays parallel to
                        // DefectType.
                        hv_o_DefectImgIdx[hv_I] = hv_i_ImgIdx;
                    
                    }
                }
                else
                {
                    //缺陷位置為bond位置整個
                    HTuple end_val123 = hv_i_BondNum - 1;
                    HTuple step_val123 = 1;
                    for (hv_I = 0; hv_I.Continue(end_val123, step_val123); hv_I = hv_I.TupleAdd(step_val123))
                    {
                        ho_TempReg.Dispose();
                        // In this branch every bond gets type 0 and the union of all located
                        // contours as its fail region; the union is recomputed on each pass and
                        // appended BondNum times.
                        HOperatorSet.Union1(ho_o_BondContour, out ho_TempReg);
                        HObject ho_FailReg2Copy;
                        HOperatorSet.ConcatObj(ho_o_FailReg, ho_TempReg, out ho_FailReg2Copy);
                        ho_o_FailReg.Dispose();
                        ho_o_FailReg = ho_FailReg2Copy;
                        if (hv_o_DefectType == null)
                            hv_o_DefectType = new HTuple();
                        hv_o_DefectType[hv_I] = 0;
                        if (hv_o_DefectImgIdx == null)
                            hv_o_DefectImgIdx = new HTuple();
                        hv_o_DefectImgIdx[hv_I] = hv_i_ImgIdx;

                    }
                }

                // TupleGreater compares the whole tuple with 0 lexicographically, not element by
                // element: the first entry decides, and if it equals 0 a longer tuple still counts
                // as greater. Type 14 (location error) fills all entries and gives ErrCode 1; all
                // zeros give 0 only for a single bond, since [0, 0] is greater than [0]. An empty
                // DefectType only happens when BondNum is 0.
                if ((int)(new HTuple(hv_o_DefectType.TupleGreater(0))) != 0)
                {
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = hv_LocErrStr.Clone();
                    ho_EmptyReg.Dispose();
                    ho_ModelImg.Dispose();
                    ho_ResultReg.Dispose();
                    ho_TempReg.Dispose();

                    return;
                }
                else
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = hv_LocErrStr.Clone();
                    ho_EmptyReg.Dispose();
                    ho_ModelImg.Dispose();
                    ho_ResultReg.Dispose();
                    ho_TempReg.Dispose();

                    return;
                }
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error only the local objects are freed, and the exception is
                // rethrown to the caller.
                ho_EmptyReg.Dispose();
                ho_ModelImg.Dispose();
                ho_ResultReg.Dispose();
                ho_TempReg.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }
}
