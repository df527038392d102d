/*
 * Runs the die inspection once for each search region and gathers the results into outputs indexed
 * by region. For each region it passes the region, the object vectors and the parameter vectors to
 * SELBEMEX_AOI_Inspect_Unit. It then flattens that call's fail regions, defect types and defect
 * image indices and checks that their counts agree. Ball contours and wires from all regions are
 * concatenated into two output objects, while fail regions, defect values, types and image indices
 * are stored at the region's index and one error code per region is appended. Locals are disposed
 * on both the normal path and the HALCON exception path.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Inspect the die area of every search region
        /// </summary>
        /// <param name="ho_i_Imgs">input images vector</param>
        /// <param name="ho_i_SearchRegs">Search Regions</param>
        /// <param name="hvec_i_FrameObjs">Frame object regions vector</param>
        /// <param name="hvec_i_IcObjs">Ic object regions vector</param>
        /// <param name="hvec_i_EpoxyObjs">Epoxy object regions vector</param>
        /// <param name="hvec_i_BondObjs">Bond object regions vector</param>
        /// <param name="hvec_i_WireObjs">Wire object regions vector</param>
        /// <param name="ho_o_BondContours">output Bond contours</param>
        /// <param name="ho_o_Wires">output Wires</param>
        /// <param name="hvec_o_FailRegs">output Failed regions vector</param>
        /// <param name="hv_i_InspectItemNum">Number of check items</param>
        /// <param name="hvec_i_InspectItemName">Name of check items vector</param>
        /// <param name="hvec_i_FrameInspectParas">Check item parameters of Frame vector</param>
        /// <param name="hvec_i_IcInspectParas">Check item parameters of IC vector</param>
        /// <param name="hvec_i_EpoxyInspectParas">Check item parameters of Epoxy vector</param>
        /// <param name="hvec_i_BondInspectParas">Check item parameters of Bond vector</param>
        /// <param name="hvec_i_WireInspectParas">Test item parameters of Wire vector</param>
        /// <param name="hvec_i_CutRegionParas">Cut Region parameters</param>
        /// <param name="hvec_i_AroundBallParas">sround ball parameter</param>
        /// <param name="hvec_o_DefectValueFrames">output True Frame defect value vector</param>
        /// <param name="hvec_o_DefectValueIcs">output True Ic defect value vector</param>
        /// <param name="hvec_o_DefectValueEpoxys">output True Epoxy defect value vector</param>
        /// <param name="hvec_o_DefectValueBonds">output True Bond defect value vector</param>
        /// <param name="hvec_o_DefectValueWires">output True Wire defect value vector</param>
        /// <param name="hvec_o_DefectImgIdxs">output True defect image index vector</param>
        /// <param name="hvec_o_DefectTypes">output True defect type vector</param>
        /// <param name="hvec_o_RefValue">Template value vector</param>
        /// <param name="hv_o_ErrCode">error status</param>
        /// <param name="hv_o_ErrStr">Error information</param>
        public static void SELBEMEX_AOI_Inspect_Die(HObject ho_i_Imgs, HObject ho_i_SearchRegs, HObjectVector hvec_i_FrameObjs, HObjectVector hvec_i_IcObjs, HObjectVector hvec_i_EpoxyObjs, HObjectVector hvec_i_BondObjs, HObjectVector hvec_i_WireObjs, out HObject ho_o_BondContours, out HObject ho_o_Wires, out HObjectVector hvec_o_FailRegs, HTuple hv_i_InspectItemNum, HTupleVector hvec_i_InspectItemName, HTupleVector hvec_i_FrameInspectParas, HTupleVector hvec_i_IcInspectParas, HTupleVector hvec_i_EpoxyInspectParas, HTupleVector hvec_i_BondInspectParas, HTupleVector hvec_i_WireInspectParas, HTupleVector hvec_i_CutRegionParas, HTupleVector hvec_i_AroundBallParas, out HTupleVector hvec_o_DefectValueFrames, out HTupleVector hvec_o_DefectValueIcs, out HTupleVector hvec_o_DefectValueEpoxys, out HTupleVector hvec_o_DefectValueBonds, out HTupleVector hvec_o_DefectValueWires, out HTupleVector hvec_o_DefectImgIdxs, out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables 

            HObject ho_EmptyReg = null;
            HObject ho_SearchReg = null;
            HObject ho_UnitBalls = null;
            HObject ho_UnitWires = null;
            HObject ho_FailRegsConcat = null;
            HObject[] OTemp = new HObject[20];

            // Holds one region's fail regions at depth 3, one level below hvec_o_FailRegs. The
            // unit call replaces it on every pass.
            HObjectVector hvec_FailRegsOfImg = new HObjectVector(3);

            // Local control variables 

            HTuple hv_SearchRegCount = null;
            HTuple hv_Index = null, hv_Number = new HTuple();
            HTuple hv_ErrCodeOfImg = new HTuple(), hv_UnitErrCode = new HTuple();
            HTuple hv_UnitErrStr = new HTuple(), hv_DefowsofOneImg = new HTuple();
            HTuple hv_DefcolsofOneImg = new HTuple(), hv_DefectTypes = new HTuple();
            HTuple hv_DefectImdIdxs = new HTuple(), hv_TypeNumber = new HTuple();
            HTuple hv_ImgIdxNumber = new HTuple();
            // These per-region result vectors have depth 4, one level below the depth-5 defect
            // value outputs, so each one fits into a single output slot.
            HTupleVector hvec_DefectValueFrames = new HTupleVector(4);
            HTupleVector hvec_DefectValueIcs = new HTupleVector(4);
            HTupleVector hvec_DefectValueEpoxys = new HTupleVector(4);
            HTupleVector hvec_DefectValueBonds = new HTupleVector(4);
            HTupleVector hvec_DefectValueWires = new HTupleVector(4);
            HTupleVector hvec_DefectImgIdxs = new HTupleVector(3);
            HTupleVector hvec_DefectTypes = new HTupleVector(3);
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_BondContours);
            HOperatorSet.GenEmptyObj(out ho_o_Wires);
            HOperatorSet.GenEmptyObj(out ho_EmptyReg);
            HOperatorSet.GenEmptyObj(out ho_SearchReg);
            HOperatorSet.GenEmptyObj(out ho_UnitBalls);
            HOperatorSet.GenEmptyObj(out ho_UnitWires);
            HOperatorSet.GenEmptyObj(out ho_FailRegsConcat);
            hvec_o_FailRegs = new HObjectVector(4);

            // This value is only a starting point, because every unit call writes hvec_o_RefValue
            // directly. After the loop it holds the reference values from the last region
            // inspected, and with no regions it stays this empty vector.
            hvec_o_RefValue = new HTupleVector(5);

            try
            {
                // Starts as an empty tuple and gets one code appended per region, so its length
                // equals the number of regions that were processed.
                hv_o_ErrCode = new HTuple();
                hv_o_ErrStr = "initializing";

                //為輸出結果變數初始化
                ho_o_BondContours.Dispose();
                // The output and empty-region objects made before the try are disposed and created
                // again here, so each starts out as an empty object.
                HOperatorSet.GenEmptyObj(out ho_o_BondContours);
                ho_o_Wires.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_Wires);
                ho_EmptyReg.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyReg);


                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Builds a nested five-level fail-region vector whose single innermost entry
                    // is ho_EmptyReg, giving the output a fixed depth before per-region
                    // entries are written.
                    hvec_o_FailRegs = dh.Take(dh.Add(new HObjectVector(4)).Insert(0, dh.Add(new HObjectVector(3)).Insert(0,
                        dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyReg)))))));
                }

                // Each defect output starts with one placeholder at index 0, built from nested
                // vectors around an empty tuple. The first region overwrites it. If there are no
                // search regions, this placeholder is what the caller receives.
                hvec_o_DefectValueFrames = new HTupleVector(5).Insert(0, new HTupleVector(4).Insert(0,
                    new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))))));

                hvec_o_DefectValueIcs = new HTupleVector(5).Insert(0,
                    new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))))));
                hvec_o_DefectValueEpoxys = new HTupleVector(5).Insert(0, new HTupleVector(4).Insert(0,
                    new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))))));
                hvec_o_DefectValueBonds = new HTupleVector(5).Insert(0, new HTupleVector(4).Insert(0,
                    new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))))));
                hvec_o_DefectValueWires = new HTupleVector(5).Insert(0, new HTupleVector(4).Insert(0,
                    new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0,
                    new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()))))));


                // The image-index and type outputs are one level shallower (depth 4) than the
                // defect value outputs, matching the depth-3 vectors the unit call returns for
                // them.
                hvec_o_DefectImgIdxs = new HTupleVector(4).Insert(0, new HTupleVector(3)
                    .Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));

                hvec_o_DefectTypes = new HTupleVector(4).Insert(0, new HTupleVector(3)
                    .Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())))));




                // If this count is zero the loop body never runs, and the method returns the
                // placeholder outputs, an empty error code tuple and the completion message.
                HOperatorSet.CountObj(ho_i_SearchRegs, out hv_SearchRegCount);

                //每個搜尋區域跑一次
                for (hv_Index = 0; (int)hv_Index <= (int)(hv_SearchRegCount - 1); hv_Index = (int)hv_Index + 1)
                {
                    ho_SearchReg.Dispose();
                    // SelectObj counts objects from 1, while hv_Index counts from 0 and is also
                    // used as the output slot. For example, with three regions, indices 0, 1 and 2
                    // select objects 1, 2 and 3.
                    HOperatorSet.SelectObj(ho_i_SearchRegs, out ho_SearchReg, hv_Index + 1);


                    // The previous region's balls, wires and fail-region vector are released
                    // before the unit call assigns new ones through its out parameters.
                    ho_UnitBalls.Dispose();
                    ho_UnitWires.Dispose();

                    hvec_FailRegsOfImg.Dispose();

                    // The unit call does the actual inspection of one region. It yields that
                    // region's balls, wires, fail regions and defect vectors, plus
                    // hv_ErrCodeOfImg, which becomes this region's entry in the error code output.
                    SELBEMEX_AOI_Inspect_Unit(ho_i_Imgs, ho_SearchReg, hvec_i_FrameObjs, hvec_i_IcObjs,
                        hvec_i_EpoxyObjs, hvec_i_BondObjs, hvec_i_WireObjs, out ho_UnitBalls, out ho_UnitWires,
                        out hvec_FailRegsOfImg, hv_i_InspectItemNum, hvec_i_InspectItemName,
                        hvec_i_FrameInspectParas, hvec_i_IcInspectParas, hvec_i_EpoxyInspectParas, hvec_i_BondInspectParas,
                        hvec_i_WireInspectParas, hvec_i_CutRegionParas, hvec_i_AroundBallParas, out hv_ErrCodeOfImg,
                        out hvec_DefectValueFrames, out hvec_DefectValueIcs, out hvec_DefectValueEpoxys, out hvec_DefectValueBonds,
                        out hvec_DefectValueWires, out hvec_DefectImgIdxs, out hvec_DefectTypes,
                        out hvec_o_RefValue, out hv_UnitErrCode, out hv_UnitErrStr);


                    ho_FailRegsConcat.Dispose();
                    // Flattens the nested per-region vectors into one object and two tuples so
                    // their sizes can be compared. The row and column outputs are overwritten by
                    // each of the three calls.
                    HTV_Vector_to_ObjectConcat_3d(hvec_FailRegsOfImg, out ho_FailRegsConcat,
                        out hv_DefowsofOneImg, out hv_DefcolsofOneImg);
                    HTV_Vector_to_Tuple_3d(hvec_DefectTypes, out hv_DefectTypes,
                        out hv_DefowsofOneImg, out hv_DefcolsofOneImg);
                    HTV_Vector_to_Tuple_3d(hvec_DefectImgIdxs, out hv_DefectImdIdxs,
                        out hv_DefowsofOneImg, out hv_DefcolsofOneImg);

                    HOperatorSet.CountObj(ho_FailRegsConcat, out hv_Number);
                    HOperatorSet.TupleLength(hv_DefectTypes, out hv_TypeNumber);
                    HOperatorSet.TupleLength(hv_DefectImdIdxs, out hv_ImgIdxNumber);
                    // Each defect should have exactly one fail region, one type and one image
                    // index, so all three counts must agree. For example, three fail regions and
                    // three types but only two image indices make the comparison true, and code 2
                    // replaces the unit's own code for this region.
                    if ((int)((new HTuple(hv_Number.TupleNotEqual(hv_TypeNumber))).TupleOr(new HTuple(hv_TypeNumber.TupleNotEqual(hv_ImgIdxNumber)))) != 0)
                    {
                        hv_ErrCodeOfImg = 2;
                    }

                    HObject ExpTmpOutVar_0;
                    // ConcatObj builds a new object, so the old accumulated object is disposed and
                    // replaced by the result. Balls, and in the next step wires, from all regions
                    // accumulate in region order.
                    HOperatorSet.ConcatObj(ho_o_BondContours, ho_UnitBalls, out ExpTmpOutVar_0);
                    ho_o_BondContours.Dispose();
                    ho_o_BondContours = ExpTmpOutVar_0;
                    HObject ExpTmpOutVar_1;
                    HOperatorSet.ConcatObj(ho_o_Wires, ho_UnitWires, out ExpTmpOutVar_1);
                    ho_o_Wires.Dispose();
                    ho_o_Wires = ExpTmpOutVar_1;

                    // Cloning gives each output slot its own copy. Disposing or reassigning the
                    // loop locals on the next pass therefore leaves the stored entries intact. The
                    // first pass overwrites the placeholders at index 0.
                    hvec_o_FailRegs[hv_Index] = hvec_FailRegsOfImg.Clone();
                    hvec_o_DefectValueFrames[hv_Index] = hvec_DefectValueFrames.Clone();
                    hvec_o_DefectValueIcs[hv_Index] = hvec_DefectValueIcs.Clone();
                    hvec_o_DefectValueEpoxys[hv_Index] = hvec_DefectValueEpoxys.Clone();
                    hvec_o_DefectValueBonds[hv_Index] = hvec_DefectValueBonds.Clone();
                    hvec_o_DefectValueWires[hv_Index] = hvec_DefectValueWires.Clone();
                    hvec_o_DefectImgIdxs[hv_Index] = hvec_DefectImgIdxs.Clone();
                    hvec_o_DefectTypes[hv_Index] = hvec_DefectTypes.Clone();
                    // The region's code is appended after the count check, so a count mismatch is
                    // reported as 2 even if the unit call returned a different code.
                    hv_o_ErrCode = hv_o_ErrCode.TupleConcat(hv_ErrCodeOfImg);

                }

                // This is reached only if every region ran without a HALCON exception. The locals
                // are then released, while the outputs remain with the caller.
                hv_o_ErrStr = "Complete all Die area tests";
                ho_EmptyReg.Dispose();
                ho_SearchReg.Dispose();
                ho_UnitBalls.Dispose();
                ho_UnitWires.Dispose();
                ho_FailRegsConcat.Dispose();
                hvec_FailRegsOfImg.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON exception, the locals are released and the exception is thrown
                // again. Outputs filled for earlier regions are not cleared here.
                ho_EmptyReg.Dispose();
                ho_SearchReg.Dispose();
                ho_UnitBalls.Dispose();
                ho_UnitWires.Dispose();
                ho_FailRegsConcat.Dispose();
                hvec_FailRegsOfImg.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }
}
