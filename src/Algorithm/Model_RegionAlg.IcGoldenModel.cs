/*
 * Runs a golden-model inspection of one IC in up to four stages: presence, location, shift and
 * surface. Each stage is switched on by one entry of hv_i_TaskEnable and reads the image chosen by
 * one entry of hv_i_ImageIndex. Model regions are first carried into the image with the caller's
 * matrix; once location succeeds, a rigid matrix rebuilt from the found pose replaces it for the
 * IC outline, the shift check and the surface check. Each finding appends a defect code to
 * hv_o_DefectType, the image index to hv_o_DefectImgIdx and a region to ho_o_FailRegs, and writes
 * measurements into fixed slots of hvec_o_DefectValue. A presence defect, a location miss, a
 * missing image or a failed helper ends the call at once, while shift and surface findings
 * accumulate and are judged together at the end.
 */
using HalconDotNet;
using System;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {


        /// <summary>
        /// 图像输入
        /// </summary>
        public static void HTV_Ic_Inspect_GoldenModel(HObject ho_i_Images, HObject ho_i_LightImg, HObject ho_i_DarkImg, HObject ho_i_MeanImg,
          HObject ho_i_InspectReg, HObject ho_i_MatchReg, HObject ho_i_RejectRegs, HObject ho_i_SubReg, out HObject ho_o_FailRegs, out HObject ho_o_IcReg,
          HTuple hv_i_ImageIndex, HTuple hv_i_TaskEnable, HTuple hv_i_HomMatMod2Img, HTuple hv_i_refLocPara, HTuple hv_i_ThreshGray, HTuple hv_i_LightOrDark,
          HTuple hv_i_CloseSize, HTuple hv_i_IcSizeTh, HTuple hv_i_DilationSize, HTuple hv_i_ModelType, HTuple hv_i_ModelID, HTuple hv_i_MinScore,
          HTuple hv_i_AngleStart, HTuple hv_i_AngleExt, HTuple hv_i_MatchNum, HTuple hv_i_RowDiffTh, HTuple hv_i_ColDiffTh, HTuple hv_i_AngleDiffTh,
          HTuple hv_i_GrayContrast, HTuple hv_i_MinLength, HTuple hv_i_MinWidth, HTuple hv_i_MinArea, HTuple hv_i_SelOperation, HTuple hv_i_isChromatismProcess, HTuple hv_i_isGlobalChromatism,
          HTupleVector hvec_i_DefectValue, out HTuple hv_o_LocPara, out HTuple hv_o_HomMatMod2Img, out HTuple hv_o_DefectType, out HTupleVector hvec_o_DefectValue, out HTuple hv_o_DefectImgIdx,
          out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_EmptyReg, ho_InspectRegTrans, ho_MatchRegTrans;
            HObject ho_SelectedImage = null, ho_IcReg = null, ho_InspToModelRegs = null;
            HObject ho_DefectUnion = null, ho_ErrorReg = null, ho_ErrorRegTrans = null;
            HObject ho_ErrorRegParts = null, ho_AddFailReg = null, ho_AddFailRegTrans = null;
            HObject ho_AddFailRegParts = null;
            // Receives each ConcatObj result so the old ho_o_FailRegs object can be disposed
            // before the variable is replaced with the longer list.
            HObject ExpTmpOutVar_0;
            // Local control variables 

            HTuple hv_HomMatSum = null;
            HTuple hv_Col = new HTuple(), hv_Row = new HTuple(), hv_Area = new HTuple();
            HTuple hv_Angle = new HTuple(), hv_Length1 = new HTuple();
            HTuple hv_Length2 = new HTuple();
            HTuple hv_Row1 = new HTuple(), hv_Col1 = new HTuple(), hv_Row3 = new HTuple();
            HTuple hv_Col3 = new HTuple(), hv_Row2 = new HTuple(), hv_Col2 = new HTuple();
            HTuple hv_res_icExist = new HTuple(), hv_ErrorStr_icExist = new HTuple();
            HTuple hv_IcLocScore = new HTuple(), hv_res_icLocation = new HTuple();
            HTuple hv_ErrorStr_icLocation = new HTuple(), hv_IcLocErrCode = new HTuple();
            HTuple hv_res_icError = new HTuple(), hv_ErrorStr_icError = new HTuple();
            HTuple hv_IcErrorErrCode = new HTuple();
            HTuple hv_res_icShift_Inspect = new HTuple();
            HTuple hv_ErrorStr_Shift_Inspect = new HTuple(), hv_ModelReg_IsShift = new HTuple();
            HTuple hv_NG_Coords_shift = new HTuple();
            HTuple hv_res_icSurface = new HTuple();
            HTuple hv_ErrorStr_icSurface = new HTuple();
            HTuple hv_Area1 = new HTuple();
            HTuple hv_Area2 = new HTuple(), hv_Area3 = new HTuple();
            HTuple hv_Row4 = new HTuple(), hv_Col4 = new HTuple();
            // The reference pose is cloned so that filling in a default pose in the shift stage
            // does not change the caller's hv_i_refLocPara tuple.
            HTuple hv_RefLocPara = hv_i_refLocPara.Clone();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            HOperatorSet.GenEmptyObj(out ho_o_IcReg);
            // Every local region is created empty up front, so the finally block can dispose all
            // of them whichever return path is taken, including the early ones.
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_InspectRegTrans);
            HOperatorSet.GenEmptyObj(out ho_MatchRegTrans);
            HOperatorSet.GenEmptyObj(out ho_SelectedImage);
            HOperatorSet.GenEmptyObj(out ho_IcReg);
            HOperatorSet.GenEmptyObj(out ho_InspToModelRegs);
            HOperatorSet.GenEmptyObj(out ho_DefectUnion);
            HOperatorSet.GenEmptyObj(out ho_ErrorReg);
            HOperatorSet.GenEmptyObj(out ho_ErrorRegTrans);
            HOperatorSet.GenEmptyObj(out ho_ErrorRegParts);
            HOperatorSet.GenEmptyObj(out ho_AddFailReg);
            HOperatorSet.GenEmptyObj(out ho_AddFailRegTrans);
            HOperatorSet.GenEmptyObj(out ho_AddFailRegParts);
            try
            {
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyReg);
                ho_o_FailRegs.Dispose();
                // Both outputs start as copies of an empty object, so the caller gets valid, empty
                // regions even when the method returns before any stage runs.
                ho_o_FailRegs = ho_EmptyReg.CopyObj(1, -1);
                ho_o_IcReg.Dispose();
                ho_o_IcReg = ho_EmptyReg.CopyObj(1, -1);

                hv_o_DefectType = new HTuple();
                hv_o_DefectImgIdx = new HTuple();
                // Defect values start as a clone of the caller's vector and each stage overwrites
                // only its own slots: slot 0 the location score or -1, slots 1 and 2 the shift
                // values, slots 3 and 4 the surface measurements. Slots of stages that do not run
                // keep the caller's contents.
                hvec_o_DefectValue = hvec_i_DefectValue.Clone();
                hv_o_LocPara = new HTuple();
                // -2 in every entry of the pose and the matrix stays there unless location
                // succeeds and replaces both.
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
                // ErrCode -2 with this string is the state before any check; each return path
                // below overwrites both values.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";

                //参数有效性检查
                HOperatorSet.TupleSum(hv_i_HomMatMod2Img, out hv_HomMatSum);
                // A matrix whose six entries sum to -12, as six entries of -2 would (the same
                // filling this method gives its own output matrix), is rejected. Only the surface
                // slots 3 and 4 are zeroed and no defect code is added, so hv_o_DefectType stays
                // empty on this path.
                if ((int)(new HTuple(hv_HomMatSum.TupleEqual(-12))) != 0)
                {
                    hvec_o_DefectValue[3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                    (2, new HTupleVector(new HTuple(0)));
                    hvec_o_DefectValue[4] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                    (2, new HTupleVector(new HTuple(0)));
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "mapping matrix is invalid!";
                    return;
                }

                // These caller-mapped copies are what presence and location search in, what the
                // location-miss path receives, what the default shift reference is measured from,
                // and what is reported as the fail region for whole-IC defects.
                HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_InspectRegTrans, hv_i_HomMatMod2Img,
                    "nearest_neighbor");
                HOperatorSet.AffineTransRegion(ho_i_MatchReg, out ho_MatchRegTrans, hv_i_HomMatMod2Img,
                    "nearest_neighbor");

                // Presence stage, enabled by hv_i_TaskEnable[0] and run on the image at
                // hv_i_ImageIndex[2].
                if ((int)((new HTuple(hv_i_TaskEnable.TupleSelect(0))).TupleEqual(1)) != 0)
                {
                    // An image index of -1 means no image is assigned: it is reported as defect 32
                    // with -1 recorded as its image index, slot 0 set to -1 and the whole mapped
                    // inspect region as fail region, and the call ends with ErrCode 1.
                    if ((int)(new HTuple(hv_i_ImageIndex.TupleSelect(2).TupleEqual(-1))) != 0)
                    { 
                        hv_o_DefectType = hv_o_DefectType.TupleConcat(32);
                        hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(2));
                        hvec_o_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                        HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                        ho_o_FailRegs.Dispose();
                        ho_o_FailRegs = ExpTmpOutVar_0;

                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "cur Image Index is not exist";
                        return;
                    }
                    // The previously selected image is disposed before SelectObj writes a new
                    // object into the same variable; each stage repeats this pair.
                    ho_SelectedImage.Dispose();
                    // SelectObj counts from 1, so each hv_i_ImageIndex entry is a 1-based position
                    // within ho_i_Images.
                    HOperatorSet.SelectObj(ho_i_Images, out ho_SelectedImage, hv_i_ImageIndex.TupleSelect(2));
                    // The result is read three ways: negative is a helper failure giving ErrCode
                    // -1, positive is defect 1 with the helper's message as ErrStr, and 0 lets the
                    // location stage run.
                    HTV_Ic_Exist(ho_SelectedImage, ho_InspectRegTrans, hv_i_DilationSize, hv_i_ThreshGray, hv_i_LightOrDark,
                        hv_i_CloseSize, hv_i_IcSizeTh, out hv_res_icExist, out hv_ErrorStr_icExist);
                    if ((int)(new HTuple(hv_res_icExist.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "fail to HTV_Ic_Exist" + hv_ErrorStr_icExist;
                        return;
                    }
                    if ((int)(new HTuple(hv_res_icExist.TupleGreater(0))) != 0)
                    {
                        hv_o_DefectType = hv_o_DefectType.TupleConcat(1);
                        hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(2));
                        hvec_o_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                        HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                        ho_o_FailRegs.Dispose();
                        ho_o_FailRegs = ExpTmpOutVar_0;

                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = hv_ErrorStr_icExist.Clone();
                        return;
                    }
                }
                else
                {
                    //claims no good, task is unavailable, and set to disable default
                    hv_res_icExist = 0;
                    hv_ErrorStr_icExist = "ic exist";
                }
                // Location runs only when presence passed or was skipped; a failed presence check
                // has already returned above, so res_icExist is 0 here.
                if ((int)((new HTuple(hv_i_TaskEnable.TupleSelect(1))).TupleEqual(1)) != 0 && (int)(new HTuple(hv_res_icExist.TupleEqual(0))) != 0)
                {
                    // Location reads hv_i_ImageIndex[0]; a -1 there is handled like the missing
                    // presence image, with defect 32 and an early return.
                    if ((int)(new HTuple(hv_i_ImageIndex.TupleSelect(0).TupleEqual(-1))) != 0)
                    {
                        hv_o_DefectType = hv_o_DefectType.TupleConcat(32);
                        hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                        hvec_o_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                        HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                        ho_o_FailRegs.Dispose();
                        ho_o_FailRegs = ExpTmpOutVar_0;
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "cur Image Index is not exist";
                        return;
                    }
                    ho_SelectedImage.Dispose();
                    HOperatorSet.SelectObj(ho_i_Images, out ho_SelectedImage, hv_i_ImageIndex.TupleSelect(0));
                    // The search uses the model given by hv_i_ModelType and hv_i_ModelID inside
                    // the caller-mapped match region. The result tuple carries the found row,
                    // column and angle, but only the error code decides the branch below.
                    HTV_Ic_Location(ho_SelectedImage, ho_MatchRegTrans, hv_i_DilationSize, hv_i_ModelType,
                        hv_i_ModelID, hv_i_MinScore, hv_i_AngleStart, hv_i_AngleExt, hv_i_MatchNum,
                        out hv_res_icLocation, out hv_IcLocScore, out hv_IcLocErrCode, out hv_ErrorStr_icLocation);
                    if ((int)(new HTuple(hv_IcLocErrCode.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "fail to HTV_Ic_Location" + hv_ErrorStr_icExist;
                        return;
                    }
                    // A positive location code means the golden model was not found in the image;
                    // the error check then decides between defect 5 and defect 4, and either one
                    // ends the inspection.
                    if ((int)(new HTuple(hv_IcLocErrCode.TupleGreater(0))) != 0)
                    {
                        // HTV_Ic_Error receives the caller's matrix and both mapped regions, since
                        // no pose was found. Either outcome reports the whole mapped inspect
                        // region, writes -1 into slot 0 and uses the helper's message as ErrStr.
                        HTV_Ic_Error(ho_SelectedImage, ho_InspectRegTrans, ho_MatchRegTrans, hv_i_HomMatMod2Img,
                            hv_i_DilationSize, hv_i_ModelType, hv_i_ModelID, hv_i_MinScore, hv_i_AngleStart,
                            hv_i_AngleExt, hv_i_MatchNum, out hv_res_icError, out hv_IcErrorErrCode, out hv_ErrorStr_icError);
                        if ((int)(new HTuple(hv_IcErrorErrCode.TupleLess(0))) != 0)
                        {
                            hv_o_ErrCode = -1;
                            hv_o_ErrStr = "fail to HTV_Ic_Error" + hv_ErrorStr_icError;
                            return;
                        }
                        if ((int)(new HTuple(hv_IcErrorErrCode.TupleGreater(0))) != 0)
                        {
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(5);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                            hvec_o_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;

                            hv_o_ErrCode = 1;
                            hv_o_ErrStr = hv_ErrorStr_icError.Clone();
                            return;
                        }
                        else
                        {
                            // Reached when HTV_Ic_Error reports 0: the IC is still failed, with
                            // defect 4 instead of 5.
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(4);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                            hvec_o_DefectValue[0] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(-1)));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;

                            hv_o_ErrCode = 1;
                            hv_o_ErrStr = hv_ErrorStr_icError.Clone();
                            return;
                        }
                    }
                    else
                    {
                        // On success the found pose becomes the output location, and the score
                        // goes into the first element of slot 0, leaving the rest of that slot as
                        // cloned from the input.
                        hv_o_LocPara = hv_res_icLocation.Clone();
                        hvec_o_DefectValue[0][0] = new HTupleVector(hv_IcLocScore).Clone();
                        // Building the rigid transform from (0, 0, 0) to the found (row, col,
                        // angle) gives a model-to-image matrix from the pose alone, which replaces
                        // the caller's matrix for everything that follows. For example, a pose
                        // (500, 300, 0.1) rotates by 0.1 rad about the origin and then shifts by
                        // 500 rows and 300 columns.
                        HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_res_icLocation.TupleSelect(0),
                            hv_res_icLocation.TupleSelect(1), hv_res_icLocation.TupleSelect(2), out hv_o_HomMatMod2Img);
                        ho_o_IcReg.Dispose();
                        // ho_o_IcReg is the unmapped inspect region moved with this new matrix, so
                        // it follows the located IC rather than the caller's estimate; it stays
                        // empty when location is disabled.
                        HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_o_IcReg, hv_o_HomMatMod2Img,
                            "nearest_neighbor");
                    }
                }

                // Shift and surface checks require the location code to be exactly 0; if location
                // was skipped the code is an empty tuple and both steps are skipped too.
                if ((int)((new HTuple(hv_i_TaskEnable.TupleSelect(2))).TupleEqual(1)) != 0 && (int)(new HTuple(hv_IcLocErrCode.TupleEqual(0))) != 0)
                {
                    // The smallest enclosing rotated rectangle of the caller-mapped inspect region
                    // supplies a fallback reference pose.
                    HOperatorSet.SmallestRectangle2(ho_InspectRegTrans, out hv_Row, out hv_Col,
                        out hv_Angle, out hv_Length1, out hv_Length2);
                    // A reference pose of exactly (0, 0, 0) is taken as unset and replaced by that
                    // rectangle's centre and angle, so the shift is then measured against where
                    // the caller's matrix placed the region. Only the first three entries are
                    // overwritten.
                    if ((int)(new HTuple(((((new HTuple(hv_RefLocPara.TupleSelect(0))).TupleEqual(0)).TupleAnd(
                        new HTuple(((hv_RefLocPara.TupleSelect(1))).TupleEqual(0))).TupleAnd(
                        new HTuple(((hv_RefLocPara.TupleSelect(2))).TupleEqual(0))))))) != 0)
                    {
                        hv_RefLocPara[0] = hv_Row;
                        hv_RefLocPara[1] = hv_Col;
                        hv_RefLocPara[2] = hv_Angle;
                    }
                    // The located IC region is compared against the reference pose with the row,
                    // column and angle thresholds. The first two values of NG_Coords_shift feed
                    // slot 1 and the third feeds slot 2; the first and second flags of
                    // ModelReg_IsShift raise defects 2 and 3.
                    HTV_Ic_Shift_Inspect(ho_o_IcReg, hv_RefLocPara,
                        hv_i_RowDiffTh, hv_i_ColDiffTh, hv_i_AngleDiffTh, out hv_NG_Coords_shift,
                        out hv_ModelReg_IsShift, out hv_res_icShift_Inspect, out hv_ErrorStr_Shift_Inspect);
                    if ((int)(new HTuple(hv_res_icShift_Inspect.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "fail to HTV_Ic_Shift_Inspect" + hv_ErrorStr_Shift_Inspect;
                        return;
                    }
                    // A positive result does not end the call: slots 1 and 2 are written either
                    // way, each raised flag adds its defect and a fail region, and the surface
                    // stage still runs afterwards.
                    if ((int)(new HTuple(hv_res_icShift_Inspect.TupleGreater(0))) != 0)
                    {
                        // Rebuilt from the unmapped inspect region with the located matrix and
                        // added once per raised flag, so when both flags are raised the same
                        // region appears twice in ho_o_FailRegs.
                        ho_IcReg.Dispose();
                        HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_IcReg, hv_o_HomMatMod2Img,
                            "nearest_neighbor");
                        if ((int)(new HTuple(((hv_ModelReg_IsShift.TupleSelect(0))).TupleEqual(1))) != 0)
                        {
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(2);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                            hvec_o_DefectValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                                0)).TupleConcat(hv_NG_Coords_shift.TupleSelect(1))));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_IcReg, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;
                        }
                        else
                        {
                            hvec_o_DefectValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                                0)).TupleConcat(hv_NG_Coords_shift.TupleSelect(1))));
                        }
                        if ((int)(new HTuple(((hv_ModelReg_IsShift.TupleSelect(1))).TupleEqual(1))) != 0)
                        {
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(3);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                            hvec_o_DefectValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                                2))));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_IcReg, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;
                        }
                        else
                        {
                            hvec_o_DefectValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                                2))));
                        }

                    }
                    else
                    {
                        // With no shift finding the measured values are still stored in slots 1
                        // and 2.
                        hvec_o_DefectValue[1] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                            0)).TupleConcat(hv_NG_Coords_shift.TupleSelect(1))));
                        hvec_o_DefectValue[2] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(hv_NG_Coords_shift.TupleSelect(
                            2))));
                    }
                }

                // Surface stage, enabled by hv_i_TaskEnable[3], requires a successful location and
                // reads hv_i_ImageIndex[1].
                if ((int)((new HTuple(hv_i_TaskEnable.TupleSelect(3))).TupleEqual(1)) != 0 && (int)(new HTuple(hv_IcLocErrCode.TupleEqual(0))) != 0)
                {
                    // A missing surface image gives defect 32 with zeros in slot 3; any shift
                    // defects added just before stay in the output, since this return keeps what
                    // was gathered.
                    if ((int)(new HTuple(hv_i_ImageIndex.TupleSelect(1).TupleEqual(-1))) != 0)
                    {
                        hv_o_DefectType = hv_o_DefectType.TupleConcat(32);
                        hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(1));
                        hvec_o_DefectValue[3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                        (2, new HTupleVector(new HTuple(0)));
                        HOperatorSet.ConcatObj(ho_o_FailRegs, ho_InspectRegTrans, out ExpTmpOutVar_0);
                        ho_o_FailRegs.Dispose();
                        ho_o_FailRegs = ExpTmpOutVar_0;

                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "cur Image Index is not exist";
                        return;
                    }
                    ho_SelectedImage.Dispose();
                    HOperatorSet.SelectObj(ho_i_Images, out ho_SelectedImage, hv_i_ImageIndex.TupleSelect(1));
                    ho_InspToModelRegs.Dispose();
                    // The helper gets the unmapped inspect, reject and sub regions, the light,
                    // dark and mean images and the located matrix. It returns its defect regions
                    // in ho_InspToModelRegs, which are combined with the unmapped ho_i_SubReg
                    // before being mapped with that matrix, so both are handled in the same frame.
                    HTV_Ic_Surface_GoldenModel(ho_SelectedImage, ho_i_InspectReg, ho_i_RejectRegs, ho_i_SubReg,
                        ho_i_LightImg, ho_i_DarkImg, ho_i_MeanImg, out ho_InspToModelRegs, hv_o_HomMatMod2Img, hv_i_GrayContrast,
                        hv_i_CloseSize, hv_i_MinLength, hv_i_MinWidth, hv_i_MinArea, hv_i_SelOperation, hv_i_isChromatismProcess, hv_i_isGlobalChromatism, out hv_res_icSurface, out hv_ErrorStr_icSurface);
                    if ((int)(new HTuple(hv_res_icSurface.TupleLess(0))) != 0)
                    {
                        hv_o_ErrCode = -1;
                        hv_o_ErrStr = "fail to HTV_Ic_Surface_Threshold" +
                            hv_ErrorStr_icSurface;
                        return;
                    }
                    if ((int)(new HTuple(hv_res_icSurface.TupleGreater(0))) != 0)
                    {
                        ho_DefectUnion.Dispose();
                        // All defect regions are merged into one, so each split below yields a
                        // single region and a single area value.
                        HOperatorSet.Union1(ho_InspToModelRegs, out ho_DefectUnion);
                        ho_ErrorReg.Dispose();
                        // The part of the merged defects inside ho_i_SubReg becomes defect 7 and
                        // the rest becomes defect 8. For example, defects covering 40 pixels
                        // inside ho_i_SubReg and 15 outside give an area of 40 here and 15 in the
                        // difference below.
                        HOperatorSet.Intersection(ho_DefectUnion, ho_i_SubReg, out ho_ErrorReg);
                        HOperatorSet.AreaCenter(ho_ErrorReg, out hv_Area, out hv_Row1, out hv_Col1);
                        if ((int)(new HTuple(hv_Area.TupleGreater(0))) != 0)
                        {
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(7);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(1));
                            ho_ErrorRegTrans.Dispose();
                            HOperatorSet.AffineTransRegion(ho_ErrorReg, out ho_ErrorRegTrans, hv_o_HomMatMod2Img,
                                "nearest_neighbor");

                            ho_ErrorRegParts.Dispose();
                            // After mapping into the image, the region is split into connected
                            // parts, so slot 3 holds one area, row and column per blob, with
                            // positions in image coordinates.
                            HOperatorSet.Connection(ho_ErrorRegTrans, out ho_ErrorRegParts);
                            HOperatorSet.AreaCenter(ho_ErrorRegParts, out hv_Area1, out hv_Row2,
                                out hv_Col2);
                            hvec_o_DefectValue[3] = new HTupleVector(1).Insert(0, new HTupleVector(
                                hv_Area1)).Insert(1, new HTupleVector(hv_Row2)).Insert(2, new HTupleVector(
                                hv_Col2));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_ErrorRegTrans, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;
                        }
                        else
                        {
                            // A merged defect with no area inside ho_i_SubReg zeroes slot 3, so it
                            // does not keep the values cloned from the input.
                            hvec_o_DefectValue[3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                            (2, new HTupleVector(new HTuple(0)));
                        }
                        ho_AddFailReg.Dispose();
                        HOperatorSet.Difference(ho_DefectUnion, ho_ErrorReg, out ho_AddFailReg);
                        HOperatorSet.AreaCenter(ho_AddFailReg, out hv_Area2, out hv_Row3, out hv_Col3);
                        // The difference holds the defects outside ho_i_SubReg; any non-zero area
                        // there adds defect 8 with per-blob area, row and column in slot 4.
                        if ((int)(hv_Area2) != 0)
                        {
                            hv_o_DefectType = hv_o_DefectType.TupleConcat(8);
                            hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(1));
                            ho_AddFailRegTrans.Dispose();
                            HOperatorSet.AffineTransRegion(ho_AddFailReg, out ho_AddFailRegTrans, hv_o_HomMatMod2Img,
                                "nearest_neighbor");

                            ho_AddFailRegParts.Dispose();
                            HOperatorSet.Connection(ho_AddFailRegTrans, out ho_AddFailRegParts);

                            HOperatorSet.AreaCenter(ho_AddFailRegParts, out hv_Area3, out hv_Row4, out hv_Col4);
                            hvec_o_DefectValue[4] = new HTupleVector(1).Insert(0, new HTupleVector(hv_Area3)).Insert(1, new HTupleVector(
                                hv_Row4)).Insert(2, new HTupleVector(hv_Col4));
                            HOperatorSet.ConcatObj(ho_o_FailRegs, ho_AddFailRegTrans, out ExpTmpOutVar_0);
                            ho_o_FailRegs.Dispose();
                            ho_o_FailRegs = ExpTmpOutVar_0;
                        }
                        else
                        {
                            hvec_o_DefectValue[4] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                            (2, new HTupleVector(new HTuple(0)));
                        }
                    }
                    else
                    {
                        // A zero surface result zeroes both surface slots.
                        hvec_o_DefectValue[3] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                    (2, new HTupleVector(new HTuple(0)));
                        hvec_o_DefectValue[4] = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0))).Insert(1, new HTupleVector(new HTuple(0))).Insert
                        (2, new HTupleVector(new HTuple(0)));
                    }
                }


                // Any defect code gathered so far, from shift or surface, makes the IC NG with
                // ErrCode 1, and the fail regions collected by those stages are returned as they
                // are.
                if ((int)(new HTuple(((new HTuple(hv_o_DefectType.TupleLength())).TupleGreater(
                    0)))) != 0)
                {
                    //NG
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "ic has defect";
                    return;
                }
                else
                {
                    //OK
                    hv_o_DefectType = hv_o_DefectType.TupleConcat(0);
                    // An OK result is still reported as one entry: defect type 0 recorded against
                    // hv_i_ImageIndex[0], with the inspect region mapped by the final matrix as
                    // the only region in ho_o_FailRegs.
                    hv_o_DefectImgIdx = hv_o_DefectImgIdx.TupleConcat(hv_i_ImageIndex.TupleSelect(0));
                    ho_IcReg.Dispose();
                    HOperatorSet.AffineTransRegion(ho_i_InspectReg, out ho_IcReg, hv_o_HomMatMod2Img,
                        "nearest_neighbor");
                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_IcReg, out ExpTmpOutVar_0);
                    ho_o_FailRegs.Dispose();
                    ho_o_FailRegs = ExpTmpOutVar_0;
                }


                hv_o_ErrCode = 0;
                hv_o_ErrStr = "ic is OK";
                return;
            }
            finally
            {
                // Only local objects are released here; ho_o_FailRegs and ho_o_IcReg are handed to
                // the caller, who owns them.
                ho_EmptyReg.Dispose();
                ho_InspectRegTrans.Dispose();
                ho_MatchRegTrans.Dispose();
                ho_SelectedImage.Dispose();
                ho_IcReg.Dispose();
                ho_InspToModelRegs.Dispose();
                ho_DefectUnion.Dispose();
                ho_ErrorReg.Dispose();
                ho_ErrorRegTrans.Dispose();
                ho_ErrorRegParts.Dispose();
                ho_AddFailReg.Dispose();
                ho_AddFailRegTrans.Dispose();
                ho_AddFailRegParts.Dispose();
            }
        }

    }
}
