/*
 * Runs an automated optical inspection over every die found in an image set and collects the
 * per-die results in output vectors. For each die region, the outer loop takes its bounding-box
 * corner as an origin. For each configured group, the inner loop shifts that group's region onto
 * the die, remaps the group's parameters through SELBEMEX_AOI_ImgIndex_Mapping, and runs
 * SELBEMEX_AOI_Inspect_Die. Result regions and defect values are stored in nested vectors indexed
 * die → group → per-group result. Bond contours and wires are concatenated into single objects.
 * After the loop, SELBEMEX_AOI_Output_Dimensionality_Reduction flattens the nested vectors into
 * the outputs, and one error code per die is returned.
 */
namespace LFAOIRecipe.Algorithm
{
public partial class Model_RegionAlg
{
    /// <summary>
    /// The inputs are read in parallel by group index: hvec_i_DieGroupRegs, hvec_i_DieRowColOffset,
    /// hvec_i_InspectItemNum, hvec_i_InspectItemName, hvec_i_DieRegInspectParas,
    /// hvec_i_DieRegInspectObjs and hvec_i_TaskNameMap are all indexed with the same J. Each must
    /// therefore hold at least as many entries as hvec_i_DieGroupRegs. Die regions in
    /// ho_i_DieImageRegs are indexed separately by I.
    /// </summary>
    public static void SELBEMEX_AOI_Inspect(
    HalconDotNet.HObject ho_i_Imgs, HalconDotNet.HObject ho_i_DieImageRegs,
    HalconDotNet.HObjectVector hvec_i_DieGroupRegs, HalconDotNet.HObjectVector hvec_i_DieRegInspectObjs,
    out HalconDotNet.HObject ho_o_BondContours, out HalconDotNet.HObject ho_o_Wires,
    out HalconDotNet.HObjectVector hvec_o_ResultRegs, HalconDotNet.HTuple hv_i_TaskName,
    HalconDotNet.HTupleVector hvec_i_TaskNameMap, HalconDotNet.HTupleVector hvec_i_DieRowColOffset,
    HalconDotNet.HTupleVector hvec_i_InspectItemNum, HalconDotNet.HTupleVector hvec_i_InspectItemName,
    HalconDotNet.HTupleVector hvec_i_DieRegInspectParas, out HalconDotNet.HTupleVector hvec_o_DefectValueFrames,
    out HalconDotNet.HTupleVector hvec_o_DefectValueIcs, out HalconDotNet.HTupleVector hvec_o_DefectValueEpoxys,
    out HalconDotNet.HTupleVector hvec_o_DefectValueBonds, out HalconDotNet.HTupleVector hvec_o_DefectValueWires,
    out HalconDotNet.HTupleVector hvec_o_DefectImgIdxs, out HalconDotNet.HTupleVector hvec_o_DefectTypes,
    out HalconDotNet.HTupleVector hvec_o_RefValue, out HalconDotNet.HTuple hv_o_ErrCode,
    out HalconDotNet.HTuple hv_o_ErrStr)
{
    HalconDotNet.HObject[] OTemp = new HalconDotNet.HObject[20];
    // Local iconic variables 

    HalconDotNet.HObject ho_EmptyReg, ho_BondContours, ho_Wires;
    HalconDotNet.HObject ho_DieReg = null, ho_DieGroupReg = null;
    HalconDotNet.HObject ho_DieBondContours = null, ho_DieWires = null;

    // The number passed to each vector constructor is its nesting depth. This one holds die →
    // group → a depth-4 result-region vector from SELBEMEX_AOI_Inspect_Die.
    HalconDotNet.HObjectVector hvec_ResultRegsTemp = new HalconDotNet.HObjectVector(6);
    HalconDotNet.HObjectVector hvec_DieResultRegs = new HalconDotNet.HObjectVector(5);
    HalconDotNet.HObjectVector hvec_FrameObjs = new HalconDotNet.HObjectVector(2);
    HalconDotNet.HObjectVector hvec_IcObjs = new HalconDotNet.HObjectVector(
        2);
    HalconDotNet.HObjectVector hvec_EpoxyObjs = new HalconDotNet.HObjectVector(
        2);
    HalconDotNet.HObjectVector hvec_BondObjs = new HalconDotNet.HObjectVector(
        2);
    HalconDotNet.HObjectVector hvec_WireObjs = new HalconDotNet.HObjectVector(
        2);
    HalconDotNet.HObjectVector hvec_ResultCombine = new HalconDotNet.HObjectVector(4);

    // Local control variables 

    HalconDotNet.HTuple hv_ErrCode = null;
    HalconDotNet.HTuple hv_NumDieImageRegs = null, hv_I = null;
    HalconDotNet.HTuple hv_DieRectFullRow1 = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieRectFullCol1 = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieRectFullRow2 = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieRectFullCol2 = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_NumGroupReg = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_J = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieRowOffset = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieColumnOffset = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_InspectItemNum = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_ErrCodeMapping = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_ErrStrMapping = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_InspectResult = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieErrStr = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_InspectResultsAll = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_InspectResultsSum = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_DieErrCode = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_FoundIdx = new HalconDotNet.HTuple();
    HalconDotNet.HTuple hv_ErrCodeReduction = null, hv_ErrStrReduction = null;
    // These seven-deep accumulators add a die index in front of the six-deep per-die vectors
    // below. Those in turn add a group index in front of the five-deep per-group values returned
    // by the die inspection, so the depths must stay one apart.
    HalconDotNet.HTupleVector hvec_DefectValueFrames = new HalconDotNet.HTupleVector(7);
    HalconDotNet.HTupleVector hvec_DefectValueIcs = new HalconDotNet.HTupleVector(7);
    HalconDotNet.HTupleVector hvec_DefectValueEpoxys = new HalconDotNet.HTupleVector(7);
    HalconDotNet.HTupleVector hvec_DefectValueBonds = new HalconDotNet.HTupleVector(7);
    HalconDotNet.HTupleVector hvec_DefectValueWires = new HalconDotNet.HTupleVector(7);
    HalconDotNet.HTupleVector hvec_RefValues = new HalconDotNet.HTupleVector(7);
    // Image indexes and defect types are one level shallower than the defect values at every stage
    // (6/5/4 here against 7/6/5).
    HalconDotNet.HTupleVector hvec_DefectImgIdxs = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_DefectTypes = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_DefectValueFrame = new HalconDotNet.HTupleVector(
        6);
    HalconDotNet.HTupleVector hvec_DefectValueIc = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_DefectValueEpoxy = new HalconDotNet.HTupleVector(
        6);
    HalconDotNet.HTupleVector hvec_DefectValueBond = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_DefectValueWire = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_RefValue = new HalconDotNet.HTupleVector(6);
    HalconDotNet.HTupleVector hvec_DefectImgIdx = new HalconDotNet.HTupleVector(5);
    HalconDotNet.HTupleVector hvec_DefectType = new HalconDotNet.HTupleVector(5);
    HalconDotNet.HTupleVector hvec_InspectResults = new HalconDotNet.HTupleVector(1);
    HalconDotNet.HTupleVector hvec_InspectItemName = new HalconDotNet.HTupleVector(1);
    HalconDotNet.HTupleVector hvec_FrameInspectParas = new HalconDotNet.HTupleVector(
        3);
    HalconDotNet.HTupleVector hvec_IcInspectParas = new HalconDotNet.HTupleVector(
        3);
    HalconDotNet.HTupleVector hvec_EpoxyInspectParas = new HalconDotNet.HTupleVector(
        4);
    HalconDotNet.HTupleVector hvec_BondInspectParas = new HalconDotNet.HTupleVector(
        4);
    HalconDotNet.HTupleVector hvec_WireInspectParas = new HalconDotNet.HTupleVector(
        4);
    HalconDotNet.HTupleVector hvec_AroundBallParas = new HalconDotNet.HTupleVector(
        3);
    HalconDotNet.HTupleVector hvec_CutRegionParas = new HalconDotNet.HTupleVector(
        1);
    HalconDotNet.HTupleVector hvec_TaskNameMap = new HalconDotNet.HTupleVector(
        1);
    HalconDotNet.HTupleVector hvec_DefectValueFrameTemp = new HalconDotNet.HTupleVector(
        5);
    HalconDotNet.HTupleVector hvec_DefectValueIcTemp = new HalconDotNet.HTupleVector(
        5);
    HalconDotNet.HTupleVector hvec_DefectValueEpoxyTemp = new HalconDotNet.HTupleVector(
        5);
    HalconDotNet.HTupleVector hvec_DefectValueBondTemp = new HalconDotNet.HTupleVector(
        5);
    HalconDotNet.HTupleVector hvec_DefectValueWireTemp = new HalconDotNet.HTupleVector(
        5);
    HalconDotNet.HTupleVector hvec_DefectImgIdxTemp = new HalconDotNet.HTupleVector(
        4);
    HalconDotNet.HTupleVector hvec_DefectTypeTemp = new HalconDotNet.HTupleVector(
        4);
    HalconDotNet.HTupleVector hvec_RefValueTemp = new HalconDotNet.HTupleVector(5);
    // Initialize local and output iconic variables 
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_BondContours);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_Wires);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyReg);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_BondContours);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Wires);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_DieReg);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_DieGroupReg);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_DieBondContours);
    HalconDotNet.HOperatorSet.GenEmptyObj(out ho_DieWires);

    // Every iconic local and output starts as an empty object, so each later Dispose call before
    // reassignment has a valid object to release, even on the first pass.
    hvec_o_ResultRegs = new HalconDotNet.HObjectVector(4);

    try
    {
     // The error code starts as an empty tuple. The loop appends one code per die, so its length
     // ends equal to the number of die regions.
     hv_o_ErrCode = new HalconDotNet.HTuple();
     hv_o_ErrStr = "initializing";


     //!
     //!*******Create new variables
     ho_o_BondContours.Dispose();
     HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_BondContours);


     ho_o_Wires.Dispose();
     HalconDotNet.HOperatorSet.GenEmptyObj(out ho_o_Wires);


     ho_EmptyReg.Dispose();
     HalconDotNet.HOperatorSet.GenEmptyObj(out ho_EmptyReg);


     using (HalconDotNet.HDevDisposeHelper dh = new HalconDotNet.HDevDisposeHelper())
     {
         // This builds a four-deep vector whose first chain of elements ends in a single empty
         // region. The helper disposes the temporary wrappers it added when the block ends, while
         // Take lets the finished vector leave that disposal. The value is replaced by the
         // reduction call at the end of a successful run.
         hvec_o_ResultRegs = dh.Take(dh.Add(new HalconDotNet.HObjectVector(4)).Insert(0,
             dh.Add(new HalconDotNet.HObjectVector(3)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(2)).Insert(0,
             dh.Add(new HalconDotNet.HObjectVector(1)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(
             ho_EmptyReg)))))));
     }

     // These placeholder output vectors (depth 5 for defect values, depth 4 for image indexes and
     // types) hold one empty tuple at the bottom of their first chain. The reduction call at the
     // end overwrites them with the real results.
     hvec_o_DefectValueFrames = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
         4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(
         0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     hvec_o_DefectValueIcs = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
         4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(
         0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     hvec_o_DefectValueEpoxys = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
         4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(
         0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     hvec_o_DefectValueBonds = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
         4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(
         0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     hvec_o_DefectValueWires = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
         4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(
         0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     hvec_o_DefectImgIdxs = new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(
         3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(
         0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))));

     hvec_o_DefectTypes = new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(
         3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(
         0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))));

     hvec_o_RefValue = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(
         1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))));

     ho_BondContours.Dispose();
     HalconDotNet.HOperatorSet.GenEmptyObj(out ho_BondContours);


     ho_Wires.Dispose();
     HalconDotNet.HOperatorSet.GenEmptyObj(out ho_Wires);


     using (HalconDotNet.HDevDisposeHelper dh = new HalconDotNet.HDevDisposeHelper())
     {
         // The six-deep region accumulator is seeded the same way, with an empty region at the
         // bottom. Per-die vectors are then written into it at index I.
         hvec_ResultRegsTemp = dh.Take(dh.Add(new HalconDotNet.HObjectVector(6)).Insert(0,
             dh.Add(new HalconDotNet.HObjectVector(5)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(
             4)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(3)).Insert(0, dh.Add(
             new HalconDotNet.HObjectVector(2)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(
             1)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(ho_EmptyReg)))))))));
     }


     hv_ErrCode = new HalconDotNet.HTuple();

     // The seven-deep value accumulators collect one six-deep per-die vector at index I. They are
     // passed to the reduction call together with the die and group counts.
     hvec_DefectValueFrames = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_DefectValueIcs = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_DefectValueEpoxys = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_DefectValueBonds = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_DefectValueWires = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_RefValues = new HalconDotNet.HTupleVector(7).Insert(0, new HalconDotNet.HTupleVector(
         6).Insert(0, new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(
         0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(2).Insert(0,
         new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(new HalconDotNet.HTuple()))))))));

     hvec_DefectImgIdxs = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
         5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
         0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
         new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

     hvec_DefectTypes = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
         5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
         0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
         new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));


     //! get all Die rect region
     HalconDotNet.HOperatorSet.CountObj(ho_i_DieImageRegs, out hv_NumDieImageRegs);
     HalconDotNet.HTuple end_val109 = hv_NumDieImageRegs - 1;
     HalconDotNet.HTuple step_val109 = 1;

     for (hv_I = 0; hv_I.Continue(end_val109, step_val109); hv_I = hv_I.TupleAdd(step_val109))
     {
         ho_DieReg.Dispose();
         HalconDotNet.HOperatorSet.SelectObj(ho_i_DieImageRegs, out ho_DieReg, hv_I + 1);
         // Only the top-left corner of the die's bounding box (Row1, Col1) is used below, as the
         // die's origin for shifting group regions.
         HalconDotNet.HOperatorSet.SmallestRectangle1(ho_DieReg, out hv_DieRectFullRow1, out hv_DieRectFullCol1,
             out hv_DieRectFullRow2, out hv_DieRectFullCol2);
         using (new HalconDotNet.HDevDisposeHelper())
         {
             // The group count comes from the input vector length, so it is the same for every
             // die. It is also handed to the reduction call after the loop ends.
             hv_NumGroupReg = new HalconDotNet.HTuple(hvec_i_DieGroupRegs.Length);
         }

         using (HalconDotNet.HDevDisposeHelper dh = new HalconDotNet.HDevDisposeHelper())
         {
             // All per-die containers are rebuilt at the start of each die. Group results written
             // at index J therefore belong only to the current die before being copied into the
             // accumulators at index I.
             hvec_DieResultRegs = dh.Take(dh.Add(new HalconDotNet.HObjectVector(5)).Insert(0,
                 dh.Add(new HalconDotNet.HObjectVector(4)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(
                 3)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(2)).Insert(0, dh.Add(
                 new HalconDotNet.HObjectVector(1)).Insert(0, dh.Add(new HalconDotNet.HObjectVector(
                 ho_EmptyReg))))))));
         }

         hvec_DefectValueFrame = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_DefectValueIc = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_DefectValueEpoxy = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_DefectValueBond = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_DefectValueWire = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_RefValue = new HalconDotNet.HTupleVector(6).Insert(0, new HalconDotNet.HTupleVector(
             5).Insert(0, new HalconDotNet.HTupleVector(4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(
             0, new HalconDotNet.HTupleVector(2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0,
             new HalconDotNet.HTupleVector(new HalconDotNet.HTuple())))))));

         hvec_DefectImgIdx = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
             4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(
             2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(
             new HalconDotNet.HTuple()))))));

         hvec_DefectType = new HalconDotNet.HTupleVector(5).Insert(0, new HalconDotNet.HTupleVector(
             4).Insert(0, new HalconDotNet.HTupleVector(3).Insert(0, new HalconDotNet.HTupleVector(
             2).Insert(0, new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(
             new HalconDotNet.HTuple()))))));

         // The group result vector is also reset per die. Its flattened contents decide this die's
         // error code after the group loop.
         hvec_InspectResults = new HalconDotNet.HTupleVector(1).Insert(0, new HalconDotNet.HTupleVector(
             new HalconDotNet.HTuple()));
         HalconDotNet.HTuple end_val_J = hv_NumGroupReg - 1;
         HalconDotNet.HTuple step_val_J = 1;
         // J indexes every group-level input in step. The offset entry supplies row at element 0
         // and column at element 1.
         for (hv_J = 0; hv_J.Continue(end_val_J, step_val_J); hv_J = hv_J.TupleAdd(step_val_J))
         {
             //!
             //! get current Die rect and image
             hv_DieRowOffset = hvec_i_DieRowColOffset[(int)(hv_J)].T.TupleSelect(0) - hv_DieRectFullRow1;
             hv_DieColumnOffset = hvec_i_DieRowColOffset[(int)(hv_J)].T.TupleSelect(1) - hv_DieRectFullCol1;
             ho_DieGroupReg.Dispose();
             using (new HalconDotNet.HDevDisposeHelper())
             {
                 // The group region is copied before moving, so the shift applied for one die does
                 // not alter the caller's region used by the next die.
                 ho_DieGroupReg = hvec_i_DieGroupRegs[(int)(hv_J)].O.CopyObj(1, -1);
             }
             {
                 HalconDotNet.HObject ExpTmpOutVar_0;
                 // MoveRegion writes to a temporary first, so the unshifted region can be disposed
                 // only after the shifted one exists.
                 HalconDotNet.HOperatorSet.MoveRegion(ho_DieGroupReg, out ExpTmpOutVar_0,
                     hv_DieRowOffset.TupleNeg(), hv_DieColumnOffset.TupleNeg());
                 ho_DieGroupReg.Dispose();
                 ho_DieGroupReg = ExpTmpOutVar_0;
             }


             // The item count is cloned, while the item-name vector is taken as the element from
             // the input vector without a clone.
             hv_InspectItemNum = hvec_i_InspectItemNum[(int)(hv_J)].T.Clone();
             hvec_InspectItemName = hvec_i_InspectItemName[(int)(hv_J)];

             // Parameter layout per group: [0][0] frame, [1][0] IC, [2] epoxy, [3] bond and [4]
             // wire parameters. Slot [5] holds both the cut-region models ([5][0][0][0]) and the
             // around-ball parameters ([5][1]). Any change to this nesting in the recipe has to be
             // mirrored here.
             hvec_FrameInspectParas = hvec_i_DieRegInspectParas[(int)(hv_J)][0][0];
             hvec_IcInspectParas = hvec_i_DieRegInspectParas[(int)(hv_J)][1][0];
             hvec_EpoxyInspectParas = hvec_i_DieRegInspectParas[(int)(hv_J)][2];
             hvec_BondInspectParas = hvec_i_DieRegInspectParas[(int)(hv_J)][3];
             hvec_WireInspectParas = hvec_i_DieRegInspectParas[(int)(hv_J)][4];
             hvec_AroundBallParas = hvec_i_DieRegInspectParas[(int)(hv_J)][5][1];
             // The cut-region models are read four levels deep, unlike the others, and are not
             // passed to the mapping call below, so they reach the die inspection unmapped.
             hvec_CutRegionParas = hvec_i_DieRegInspectParas[(int)(hv_J)][5][0][0][0];


             using (new HalconDotNet.HDevDisposeHelper())
             {
                 // Inspect-object slots per group: [0] frame, [1] IC, [2] epoxy, [3] bond and [4]
                 // wire objects. They are cloned so the caller's vectors are not disposed with
                 // the locals.
                 hvec_FrameObjs = hvec_i_DieRegInspectObjs[(int)(hv_J)][0].Clone();
             }


             using (new HalconDotNet.HDevDisposeHelper())
             {
                 hvec_IcObjs = hvec_i_DieRegInspectObjs[(int)(hv_J)][1].Clone();
             }


             using (new HalconDotNet.HDevDisposeHelper())
             {
                 hvec_EpoxyObjs = hvec_i_DieRegInspectObjs[(int)(hv_J)][2].Clone();
             }


             using (new HalconDotNet.HDevDisposeHelper())
             {
                 hvec_BondObjs = hvec_i_DieRegInspectObjs[(int)(hv_J)][3].Clone();
             }


             using (new HalconDotNet.HDevDisposeHelper())
             {
                 hvec_WireObjs = hvec_i_DieRegInspectObjs[(int)(hv_J)][4].Clone();
             }

             // The task-name map for this group is handed to the mapping call with the overall
             // task name, alongside the images and the bond and wire objects.
             hvec_TaskNameMap = hvec_i_TaskNameMap[(int)(hv_J)];
             //!
             //! get inspect paras in the die image inside!
             //!
             SELBEMEX_AOI_ImgIndex_Mapping(ho_i_Imgs, hvec_BondObjs, hvec_WireObjs,
                 hv_InspectItemNum, hv_i_TaskName, hvec_TaskNameMap, hvec_FrameInspectParas,
                 hvec_IcInspectParas, hvec_EpoxyInspectParas, hvec_BondInspectParas,
                 hvec_WireInspectParas, hvec_AroundBallParas,
                 out hvec_FrameInspectParas, out hvec_IcInspectParas,
                 out hvec_EpoxyInspectParas, out hvec_BondInspectParas, out hvec_WireInspectParas,
                 out hvec_AroundBallParas, out hv_ErrCodeMapping,
                 out hv_ErrStrMapping);
             //!
             //!!inspect now
             //!
             ho_DieBondContours.Dispose();
             ho_DieWires.Dispose();
             hvec_ResultCombine.Dispose();
             // The die inspection works on the shifted group region and returns this group's
             // result regions, five-deep defect values, image indexes, types and reference values.
             // It also returns a numeric inspect result that feeds the die's error code.
             SELBEMEX_AOI_Inspect_Die(ho_i_Imgs, ho_DieGroupReg, hvec_FrameObjs,
                 hvec_IcObjs, hvec_EpoxyObjs, hvec_BondObjs,
                 hvec_WireObjs, out ho_DieBondContours, out ho_DieWires, out hvec_ResultCombine,
                 hv_InspectItemNum, hvec_InspectItemName, hvec_FrameInspectParas,
                 hvec_IcInspectParas, hvec_EpoxyInspectParas,
                 hvec_BondInspectParas, hvec_WireInspectParas, hvec_CutRegionParas,
                 hvec_AroundBallParas, out hvec_DefectValueFrameTemp, out hvec_DefectValueIcTemp,
                 out hvec_DefectValueEpoxyTemp, out hvec_DefectValueBondTemp, out hvec_DefectValueWireTemp,
                 out hvec_DefectImgIdxTemp, out hvec_DefectTypeTemp, out hvec_RefValueTemp,
                 out hv_InspectResult, out hv_DieErrStr);

             //!
             //! concat all the defect ana result
             //!
             {
                 HalconDotNet.HObject ExpTmpOutVar_0;
                 // Contours and wires from every group of every die are appended to one object
                 // each, in die-major then group order. There is no per-die separation in these
                 // two outputs.
                 HalconDotNet.HOperatorSet.ConcatObj(ho_BondContours, ho_DieBondContours, out ExpTmpOutVar_0);
                 ho_BondContours.Dispose();
                 ho_BondContours = ExpTmpOutVar_0;
             }

             {
                 HalconDotNet.HObject ExpTmpOutVar_0;
                 HalconDotNet.HOperatorSet.ConcatObj(ho_Wires, ho_DieWires, out ExpTmpOutVar_0);
                 ho_Wires.Dispose();
                 ho_Wires = ExpTmpOutVar_0;
             }
             //!
             //!
             //!final result save,prepare for output
             hvec_DieResultRegs[(int)(hv_J)] = hvec_ResultCombine.Clone();

             hvec_DefectValueFrame[(int)(hv_J)] = hvec_DefectValueFrameTemp.Clone();

             hvec_DefectValueIc[(int)(hv_J)] = hvec_DefectValueIcTemp.Clone();

             hvec_DefectValueEpoxy[(int)(hv_J)] = hvec_DefectValueEpoxyTemp.Clone();

             hvec_DefectValueBond[(int)(hv_J)] = hvec_DefectValueBondTemp.Clone();

             hvec_DefectValueWire[(int)(hv_J)] = hvec_DefectValueWireTemp.Clone();
             hvec_DefectImgIdx[(int)(hv_J)] = hvec_DefectImgIdxTemp.Clone();
             hvec_DefectType[(int)(hv_J)] = hvec_DefectTypeTemp.Clone();
             hvec_RefValue[(int)(hv_J)] = hvec_RefValueTemp.Clone();

             // The numeric result is wrapped as a leaf vector at index J, so the flattening below
             // yields one value per group.
             hvec_InspectResults[(int)(hv_J)] = new HalconDotNet.HTupleVector(hv_InspectResult).Clone();
         }
         //end for loop
         hvec_ResultRegsTemp[(int)(hv_I)] = hvec_DieResultRegs.Clone();
         hvec_DefectValueFrames[(int)(hv_I)] = hvec_DefectValueFrame.Clone();
         hvec_DefectValueIcs[(int)(hv_I)] = hvec_DefectValueIc.Clone();
         hvec_DefectValueEpoxys[(int)(hv_I)] = hvec_DefectValueEpoxy.Clone();
         hvec_DefectValueBonds[(int)(hv_I)] = hvec_DefectValueBond.Clone();
         hvec_DefectValueWires[(int)(hv_I)] = hvec_DefectValueWire.Clone();
         hvec_DefectImgIdxs[(int)(hv_I)] = hvec_DefectImgIdx.Clone();
         hvec_DefectTypes[(int)(hv_I)] = hvec_DefectType.Clone();
         hvec_RefValues[(int)(hv_I)] = hvec_RefValue.Clone();
         //!
         //!conbine all result
         hv_InspectResultsAll = hvec_InspectResults.ConvertVectorToTuple();
         HalconDotNet.HOperatorSet.TupleSum(hv_InspectResultsAll, out hv_InspectResultsSum);
         // A sum of zero gives die code 0. Otherwise the code is 2 if any group result equals 2,
         // and 1 if none does. For example, results [0,1,0] sum to 1 with no 2, giving 1; results
         // [1,2] give 2.
         if ((int)((new HalconDotNet.HTuple(hv_InspectResultsSum.TupleEqual(0)))) != 0)
         {
             hv_DieErrCode = 0;
         }
         else
         {
             // TupleFind returns -1 when the value 2 does not occur in the tuple.
             HalconDotNet.HOperatorSet.TupleFind(hv_InspectResultsAll, 2, out hv_FoundIdx);
             if ((int)((new HalconDotNet.HTuple(hv_FoundIdx.TupleEqual(-1)))) != 0)
             {
                 hv_DieErrCode = 1;
             }
             else
             {
                 hv_DieErrCode = 2;
             }
         }
         //!
         //! concat all information to each die region
         //!
         hv_ErrCode = hv_ErrCode.TupleConcat(hv_DieErrCode);
     }
     //end for loop
     hv_o_ErrCode = hv_ErrCode.Clone();
     //!
     //!
     //! output
     //!
     ho_o_BondContours.Dispose();
     // The accumulated contours and wires are copied into the outputs because the local objects
     // are disposed in the cleanup below.
     ho_o_BondContours = ho_BondContours.CopyObj(1, -1);

     ho_o_Wires.Dispose();
     ho_o_Wires = ho_Wires.CopyObj(1, -1);

     hvec_o_ResultRegs.Dispose();
     // The reduction receives the die and group counts with the nested accumulators. It produces
     // the output vectors, whose depths match the placeholders built at the start.
     SELBEMEX_AOI_Output_Dimensionality_Reduction(hvec_ResultRegsTemp, out hvec_o_ResultRegs,
         hv_NumDieImageRegs, hv_NumGroupReg, hvec_DefectTypes, hvec_DefectImgIdxs,
         hvec_DefectValueFrames, hvec_DefectValueIcs, hvec_DefectValueEpoxys, hvec_DefectValueBonds,
         hvec_DefectValueWires, hvec_RefValues, out hvec_o_DefectTypes, out hvec_o_DefectImgIdxs,
         out hvec_o_DefectValueFrames, out hvec_o_DefectValueIcs, out hvec_o_DefectValueEpoxys,
         out hvec_o_DefectValueBonds, out hvec_o_DefectValueWires, out hvec_o_RefValue, out hv_ErrCodeReduction,
         out hv_ErrStrReduction);



     // This status string replaces the initial one only after every die and the reduction have
     // completed.
     hv_o_ErrStr = "Complete all Dies tests";


     // All local iconic objects and object vectors are released here; the outputs hold their own
     // copies.
     ho_EmptyReg.Dispose();
     ho_BondContours.Dispose();
     ho_Wires.Dispose();
     ho_DieReg.Dispose();
     ho_DieGroupReg.Dispose();
     ho_DieBondContours.Dispose();
     ho_DieWires.Dispose();

     hvec_ResultRegsTemp.Dispose();
     hvec_DieResultRegs.Dispose();
     hvec_FrameObjs.Dispose();
     hvec_IcObjs.Dispose();
     hvec_EpoxyObjs.Dispose();
     hvec_BondObjs.Dispose();
     hvec_WireObjs.Dispose();
     hvec_ResultCombine.Dispose();
    }
    catch (HalconDotNet.HalconException HDevExpDefaultException)
    {
     // On a Halcon error the same locals are released before the exception is rethrown to the
     // caller.
     ho_EmptyReg.Dispose();
     ho_BondContours.Dispose();
     ho_Wires.Dispose();
     ho_DieReg.Dispose();
     ho_DieGroupReg.Dispose();
     ho_DieBondContours.Dispose();
     ho_DieWires.Dispose();

     hvec_ResultRegsTemp.Dispose();
     hvec_DieResultRegs.Dispose();
     hvec_FrameObjs.Dispose();
     hvec_IcObjs.Dispose();
     hvec_EpoxyObjs.Dispose();
     hvec_BondObjs.Dispose();
     hvec_WireObjs.Dispose();
     hvec_ResultCombine.Dispose();

     throw HDevExpDefaultException;
    }
}
}
}
