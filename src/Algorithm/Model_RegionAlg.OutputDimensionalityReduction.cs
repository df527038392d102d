/*
 * Flattens nested HALCON inspection results so that each die image gets one collection per kind of
 * data. For every die image, it walks the die groups and their entries. It concatenates each
 * entry's five sub-vectors of regions, defect types and image indices, its frame, IC, epoxy, bond
 * and wire values, and its group's reference values into die-level accumulators. Each accumulator
 * is seeded from group 0, entry 0 of that die image and then grown only by concatenation. The
 * results go to the outputs, indexed by die image, except the reference values, which are replaced
 * as a whole on each die image. On success the error code and text report success; a HALCON
 * exception is rethrown after the local region vectors are disposed.
 */
using HalconDotNet;


namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Loops run from 0 to hv_i_DieImgNum - 1 and from 0 to hv_i_DieGroupNum - 1, so every
        /// input vector needs at least that many die-image entries and, per die image, that many
        /// groups. Each output loses the group and entry levels of its input. For example, a 6-deep
        /// defect-type input becomes a 4-deep output indexed by die image.
        /// </summary>
        public static void SELBEMEX_AOI_Output_Dimensionality_Reduction(
            HObjectVector hvec_i_ResultRegDieImgs, out HObjectVector hvec_o_ResultRegs, HTuple hv_i_DieImgNum,
            HTuple hv_i_DieGroupNum, HTupleVector hvec_i_DefectTypeDieImgs, HTupleVector hvec_i_DefectImgIdxDieImgs,
            HTupleVector hvec_i_DefectValueFrameDieImgs, HTupleVector hvec_i_DefectValueIcDieImgs, HTupleVector hvec_i_DefectValueEpoxyDieImgs,
            HTupleVector hvec_i_DefectValueBondDieImgs, HTupleVector hvec_i_DefectValueWireDieImgs, HTupleVector hvec_i_RefValueDieImgs,
            out HTupleVector hvec_o_DefectTypes, out HTupleVector hvec_o_DefectImgIdxs, out HTupleVector hvec_o_DefectValueFrames,
            out HTupleVector hvec_o_DefectValueIcs, out HTupleVector hvec_o_DefectValueEpoxys, out HTupleVector hvec_o_DefectValueBonds,
            out HTupleVector hvec_o_DefectValueWires, out HTupleVector hvec_o_RefValue, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local iconic variables

            HObject ho_RegionUnion = null;
            // The constructor argument is the nesting dimension of an empty vector, not a length.
            // The numbers follow the depth each indexing step removes: a 5-deep die-image slice
            // gives 4-deep groups, 3-deep entries and 2-deep sub-entries, and [0][0] of a die
            // image is 3-deep again.
            HObjectVector hvec_ResultRegDieImg = new HObjectVector(5);
            HObjectVector hvec_ResultRegDie = new HObjectVector(3);
            HObjectVector hvec_ResultRegGroup = new HObjectVector(4);
            HObjectVector hvec_ResultRegDefect = new HObjectVector(3);
            HObjectVector hvec_ResultReg0 = new HObjectVector(2);
            HObjectVector hvec_ResultReg1 = new HObjectVector(2);
            HObjectVector hvec_ResultReg2 = new HObjectVector(2);
            HObjectVector hvec_ResultReg3 = new HObjectVector(2);
            HObjectVector hvec_ResultReg4 = new HObjectVector(2);

            // Local control variables 

            HTuple hv_Index = null, hv_GroupIndex = new HTuple();
            HTuple hv_DefectIndex = new HTuple();
            // The value vectors sit one level deeper: 6 for a die image, 5 for a group, and 4 for
            // both an entry slice and the die accumulator. The die-level reference accumulator is
            // 5-deep because it is seeded from only one index level, [0].
            HTupleVector hvec_DefectTypeDieImg = new HTupleVector(5);
            HTupleVector hvec_DefectImgIdxDieImg = new HTupleVector(5);
            HTupleVector hvec_DefectValueFrameDieImg = new HTupleVector(6);
            HTupleVector hvec_DefectValueIcDieImg = new HTupleVector(6);
            HTupleVector hvec_DefectValueEpoxyDieImg = new HTupleVector(6);
            HTupleVector hvec_DefectValueBondDieImg = new HTupleVector(6);
            HTupleVector hvec_DefectValueWireDieImg = new HTupleVector(6);
            HTupleVector hvec_RefValueDieImg = new HTupleVector(6);
            HTupleVector hvec_DefectTypeDie = new HTupleVector(3);
            HTupleVector hvec_DefectImgIdxDie = new HTupleVector(3);
            HTupleVector hvec_DefectValueFrameDie = new HTupleVector(4);
            HTupleVector hvec_DefectValueIcDie = new HTupleVector(4);
            HTupleVector hvec_DefectValueEpoxyDie = new HTupleVector(4);
            HTupleVector hvec_DefectValueBondDie = new HTupleVector(4);
            HTupleVector hvec_DefectValueWireDie = new HTupleVector(4);
            HTupleVector hvec_RefValueDie = new HTupleVector(5);
            HTupleVector hvec_DefectTypeGroup = new HTupleVector(4);
            HTupleVector hvec_DefectImgIdxGroup = new HTupleVector(4);
            HTupleVector hvec_DefectValueFrameGroup = new HTupleVector(5);
            HTupleVector hvec_DefectValueIcGroup = new HTupleVector(5);
            HTupleVector hvec_DefectValueEpoxyGroup = new HTupleVector(5);
            HTupleVector hvec_DefectValueBondGroup = new HTupleVector(5);
            HTupleVector hvec_DefectValueWireGroup = new HTupleVector(5);
            HTupleVector hvec_RefValueGroup = new HTupleVector(5);
            HTupleVector hvec_DefectType = new HTupleVector(3);
            HTupleVector hvec_DefectType0 = new HTupleVector(2);
            HTupleVector hvec_DefectType1 = new HTupleVector(2);
            HTupleVector hvec_DefectType2 = new HTupleVector(2);
            HTupleVector hvec_DefectType3 = new HTupleVector(2);
            HTupleVector hvec_DefectType4 = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx = new HTupleVector(3);
            HTupleVector hvec_DefectImgIdx0 = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx1 = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx2 = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx3 = new HTupleVector(2);
            HTupleVector hvec_DefectImgIdx4 = new HTupleVector(2);
            HTupleVector hvec_DefectValueFrame = new HTupleVector(4);
            HTupleVector hvec_DefectValueIc = new HTupleVector(4);
            HTupleVector hvec_DefectValueEpoxy = new HTupleVector(4);
            HTupleVector hvec_DefectValueBond = new HTupleVector(4);
            HTupleVector hvec_DefectValueWire = new HTupleVector(4);
            HTupleVector hvec_RefValue = new HTupleVector(5);
            HTupleVector hvec_RefValue0 = new HTupleVector(4);
            HTupleVector hvec_RefValue1 = new HTupleVector(4);
            HTupleVector hvec_RefValue2 = new HTupleVector(4);
            HTupleVector hvec_RefValue3 = new HTupleVector(4);
            HTupleVector hvec_RefValue4 = new HTupleVector(4);

            // This empty region becomes the only leaf of the seed for the region output built
            // inside the try block.
            HOperatorSet.GenEmptyObj(out ho_RegionUnion);
            hvec_o_ResultRegs = new HObjectVector(4);
            try
            {
                // These values only matter if the method returns normally, where they are replaced
                // by 0 and "Success"; on a HALCON exception the catch block rethrows instead.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                // The empty object made before the try is disposed before a new one is created, so
                // its handle is not kept twice.
                ho_RegionUnion.Dispose();
                HOperatorSet.GenEmptyObj(out ho_RegionUnion);

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Builds a 4-deep vector whose single path [0][0][0][0] holds the empty
                    // region. dh.Add registers each new vector with the helper, and dh.Take
                    // removes the outermost one from it so the result outlives the using block.
                    hvec_o_ResultRegs = dh.Take(dh.Add(new HObjectVector(4)).Insert(0,
                        dh.Add(new HObjectVector(3)).Insert(0, dh.Add(new HObjectVector(2)).Insert(0,
                            dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_RegionUnion)))))));
                }

                // Seeds the output with one empty tuple at [0][0][0][0]. Entries for die images
                // past index 0 appear when the loop assigns by die-image index. If hv_i_DieImgNum
                // is 0 or less, the output keeps this seed.
                hvec_o_DefectTypes = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));

                hvec_o_DefectImgIdxs = new HTupleVector(4).Insert(
                    0, new HTupleVector(3).Insert(
                        0, new HTupleVector(2).Insert(
                            0, new HTupleVector(1).Insert(
                                0, new HTupleVector(new HTuple())))));

                // The value outputs get one more level than the type outputs, so each slot can
                // take a 4-deep die accumulator.
                hvec_o_DefectValueFrames = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                hvec_o_DefectValueIcs = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                hvec_o_DefectValueEpoxys = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                hvec_o_DefectValueBonds = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                hvec_o_DefectValueWires = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                // This seed is replaced as a whole, not per index, at the end of every die-image
                // pass.
                hvec_o_RefValue = new HTupleVector(5).Insert(
                    0, new HTupleVector(4).Insert(
                        0, new HTupleVector(3).Insert(
                            0, new HTupleVector(2).Insert(
                                0, new HTupleVector(1).Insert(
                                    0, new HTupleVector(new HTuple()))))));

                // Continue(end, step) keeps looping while the index is at most end, so
                // hv_i_DieImgNum 3 visits die images 0, 1 and 2.
                for (hv_Index = 0; hv_Index.Continue(hv_i_DieImgNum - 1, 1); hv_Index = hv_Index.TupleAdd(1))
                {
                    // These are plain index reads. Only the region slice is cloned, and nothing in
                    // the loop writes back into these per-image locals.
                    hvec_DefectTypeDieImg = hvec_i_DefectTypeDieImgs[hv_Index];
                    hvec_DefectImgIdxDieImg = hvec_i_DefectImgIdxDieImgs[hv_Index];
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // dh.Take keeps a copy of the indexed sub-vector after the helper is
                        // disposed. The copy belongs to this local, which is disposed at the end
                        // of the method; the caller's regions are left as they are.
                        hvec_ResultRegDieImg = dh.Take(hvec_i_ResultRegDieImgs[hv_Index].Clone());
                    }
                    hvec_DefectValueFrameDieImg = hvec_i_DefectValueFrameDieImgs[hv_Index];
                    hvec_DefectValueIcDieImg = hvec_i_DefectValueIcDieImgs[hv_Index];
                    hvec_DefectValueEpoxyDieImg = hvec_i_DefectValueEpoxyDieImgs[hv_Index];
                    hvec_DefectValueBondDieImg = hvec_i_DefectValueBondDieImgs[hv_Index];
                    hvec_DefectValueWireDieImg = hvec_i_DefectValueWireDieImgs[hv_Index];
                    hvec_RefValueDieImg = hvec_i_RefValueDieImgs[hv_Index];

                    // Seeds the die accumulators from group 0, entry 0, and the group loop then
                    // appends entries from 1 up in every group, group 0 included. With two groups
                    // of three entries each, a slot holds [0][0], then [0][1], [0][2], [1][1],
                    // [1][2]; [1][0] is never read. Clone keeps the concatenations off the input.
                    hvec_DefectTypeDie = hvec_DefectTypeDieImg[0][0].Clone();
                    hvec_DefectImgIdxDie = hvec_DefectImgIdxDieImg[0][0].Clone();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_ResultRegDie = dh.Take(hvec_ResultRegDieImg[0][0].Clone());
                    }
                    hvec_DefectValueFrameDie = hvec_DefectValueFrameDieImg[0][0].Clone();
                    hvec_DefectValueIcDie = hvec_DefectValueIcDieImg[0][0].Clone();
                    hvec_DefectValueEpoxyDie = hvec_DefectValueEpoxyDieImg[0][0].Clone();
                    hvec_DefectValueBondDie = hvec_DefectValueBondDieImg[0][0].Clone();
                    hvec_DefectValueWireDie = hvec_DefectValueWireDieImg[0][0].Clone();
                    // The reference seed is all of group 0 rather than one entry, so the die
                    // reference accumulator keeps five slots of group depth.
                    hvec_RefValueDie = hvec_RefValueDieImg[0].Clone();

                    // If hv_i_DieGroupNum is 0 or less, this loop is skipped and each die image's
                    // outputs are just the [0][0] seeds.
                    for (hv_GroupIndex = 0;
                        hv_GroupIndex.Continue(hv_i_DieGroupNum - 1, 1);
                        hv_GroupIndex = hv_GroupIndex.TupleAdd(1))
                    {
                        // Group slices are reassigned on every pass. Only the die accumulators are
                        // modified below.
                        hvec_DefectTypeGroup = hvec_DefectTypeDieImg[hv_GroupIndex];
                        hvec_DefectImgIdxGroup = hvec_DefectImgIdxDieImg[hv_GroupIndex];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_ResultRegGroup = dh.Take(hvec_ResultRegDieImg[hv_GroupIndex]);
                        }
                        hvec_DefectValueFrameGroup = hvec_DefectValueFrameDieImg[hv_GroupIndex];
                        hvec_DefectValueIcGroup = hvec_DefectValueIcDieImg[hv_GroupIndex];
                        hvec_DefectValueEpoxyGroup = hvec_DefectValueEpoxyDieImg[hv_GroupIndex];
                        hvec_DefectValueBondGroup = hvec_DefectValueBondDieImg[hv_GroupIndex];
                        hvec_DefectValueWireGroup = hvec_DefectValueWireDieImg[hv_GroupIndex];
                        hvec_RefValueGroup = hvec_RefValueDieImg[hv_GroupIndex];

                        // The index starts at 1, so a group with fewer than two entries in its
                        // type vector adds nothing. Its length bounds the reads of all parallel
                        // inputs, which must have at least as many entries per group.
                        for (hv_DefectIndex = 1;
                            hv_DefectIndex.Continue((new HTuple(hvec_DefectTypeGroup.Length)) - 1, 1);
                            hv_DefectIndex = hv_DefectIndex.TupleAdd(1))
                        {
                            // Each entry must have at least five sub-entries. Sub-entry k is
                            // appended to slot k of the die accumulator, which keeps the five
                            // slots aligned with each other.
                            hvec_DefectType = hvec_DefectTypeGroup[hv_DefectIndex];
                            hvec_DefectType0 = hvec_DefectType[0];
                            hvec_DefectType1 = hvec_DefectType[1];
                            hvec_DefectType2 = hvec_DefectType[2];
                            hvec_DefectType3 = hvec_DefectType[3];
                            hvec_DefectType4 = hvec_DefectType[4];
                            hvec_DefectTypeDie[0] = hvec_DefectTypeDie[0].Concat(hvec_DefectType0);
                            hvec_DefectTypeDie[1] = hvec_DefectTypeDie[1].Concat(hvec_DefectType1);
                            hvec_DefectTypeDie[2] = hvec_DefectTypeDie[2].Concat(hvec_DefectType2);
                            hvec_DefectTypeDie[3] = hvec_DefectTypeDie[3].Concat(hvec_DefectType3);
                            hvec_DefectTypeDie[4] = hvec_DefectTypeDie[4].Concat(hvec_DefectType4);

                            // Image indices use the same five-slot scheme, in the same order as
                            // the types, so position n in each slot refers to the same appended
                            // sub-entry.
                            hvec_DefectImgIdx = hvec_DefectImgIdxGroup[hv_DefectIndex];
                            hvec_DefectImgIdx0 = hvec_DefectImgIdx[0];
                            hvec_DefectImgIdx1 = hvec_DefectImgIdx[1];
                            hvec_DefectImgIdx2 = hvec_DefectImgIdx[2];
                            hvec_DefectImgIdx3 = hvec_DefectImgIdx[3];
                            hvec_DefectImgIdx4 = hvec_DefectImgIdx[4];
                            hvec_DefectImgIdxDie[0] = hvec_DefectImgIdxDie[0].Concat(hvec_DefectImgIdx0);
                            hvec_DefectImgIdxDie[1] = hvec_DefectImgIdxDie[1].Concat(hvec_DefectImgIdx1);
                            hvec_DefectImgIdxDie[2] = hvec_DefectImgIdxDie[2].Concat(hvec_DefectImgIdx2);
                            hvec_DefectImgIdxDie[3] = hvec_DefectImgIdxDie[3].Concat(hvec_DefectImgIdx3);
                            hvec_DefectImgIdxDie[4] = hvec_DefectImgIdxDie[4].Concat(hvec_DefectImgIdx4);

                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                // Regions are taken from the same group and entry index, keeping
                                // region slots parallel with type and image-index slots.
                                hvec_ResultRegDefect = dh.Take(hvec_ResultRegGroup[hv_DefectIndex]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultReg0 = dh.Take(hvec_ResultRegDefect[0]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultReg1 = dh.Take(hvec_ResultRegDefect[1]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultReg2 = dh.Take(hvec_ResultRegDefect[2]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultReg3 = dh.Take(hvec_ResultRegDefect[3]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultReg4 = dh.Take(hvec_ResultRegDefect[4]);
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                // Concat returns a new vector. dh.Add registers it and dh.Take
                                // hands it back out, so it replaces slot 0 without being disposed
                                // when the helper closes.
                                hvec_ResultRegDie[0] = dh.Take(dh.Add(hvec_ResultRegDie[0].Concat(hvec_ResultReg0)));
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultRegDie[1] = dh.Take(dh.Add(hvec_ResultRegDie[1].Concat(hvec_ResultReg1)));
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultRegDie[2] = dh.Take(dh.Add(hvec_ResultRegDie[2].Concat(hvec_ResultReg2)));
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultRegDie[3] = dh.Take(dh.Add(hvec_ResultRegDie[3].Concat(hvec_ResultReg3)));
                            }
                            using (HDevDisposeHelper dh = new HDevDisposeHelper())
                            {
                                hvec_ResultRegDie[4] = dh.Take(dh.Add(hvec_ResultRegDie[4].Concat(hvec_ResultReg4)));
                            }

                            // Value vectors are appended at the top level, not slot by slot. The
                            // elements of each entry's 4-deep vector follow the existing ones, so
                            // the accumulator grows by that entry's element count.
                            hvec_DefectValueFrame = hvec_DefectValueFrameGroup[hv_DefectIndex];
                            hvec_DefectValueFrameDie = hvec_DefectValueFrameDie.Concat(hvec_DefectValueFrame);
                            hvec_DefectValueIc = hvec_DefectValueIcGroup[hv_DefectIndex];
                            hvec_DefectValueIcDie = hvec_DefectValueIcDie.Concat(hvec_DefectValueIc);
                            hvec_DefectValueEpoxy = hvec_DefectValueEpoxyGroup[hv_DefectIndex];
                            hvec_DefectValueEpoxyDie = hvec_DefectValueEpoxyDie.Concat(hvec_DefectValueEpoxy);
                            hvec_DefectValueBond = hvec_DefectValueBondGroup[hv_DefectIndex];
                            hvec_DefectValueBondDie = hvec_DefectValueBondDie.Concat(hvec_DefectValueBond);
                            hvec_DefectValueWire = hvec_DefectValueWireGroup[hv_DefectIndex];
                            hvec_DefectValueWireDie = hvec_DefectValueWireDie.Concat(hvec_DefectValueWire);

                            // The whole group's reference vector is split here, not the item at
                            // hv_DefectIndex. Every entry pass appends the group's five reference
                            // slots again, so a group with three entries appends them twice.
                            hvec_RefValue = hvec_RefValueGroup.Clone();
                            hvec_RefValue0 = hvec_RefValue[0];
                            hvec_RefValue1 = hvec_RefValue[1];
                            hvec_RefValue2 = hvec_RefValue[2];
                            hvec_RefValue3 = hvec_RefValue[3];
                            hvec_RefValue4 = hvec_RefValue[4];
                            hvec_RefValueDie[0] = hvec_RefValueDie[0].Concat(hvec_RefValue0);
                            hvec_RefValueDie[1] = hvec_RefValueDie[1].Concat(hvec_RefValue1);
                            hvec_RefValueDie[2] = hvec_RefValueDie[2].Concat(hvec_RefValue2);
                            hvec_RefValueDie[3] = hvec_RefValueDie[3].Concat(hvec_RefValue3);
                            hvec_RefValueDie[4] = hvec_RefValueDie[4].Concat(hvec_RefValue4);
                        }

                    }

                    // Clones store independent copies at the die-image index. This is needed
                    // because the accumulators are reseeded on the next pass and the region locals
                    // are disposed at the end.
                    hvec_o_DefectTypes[hv_Index] = hvec_DefectTypeDie.Clone();
                    hvec_o_DefectImgIdxs[hv_Index] = hvec_DefectImgIdxDie.Clone();
                    hvec_o_ResultRegs[hv_Index] = hvec_ResultRegDie.Clone();
                    hvec_o_DefectValueFrames[hv_Index] = hvec_DefectValueFrameDie.Clone();
                    hvec_o_DefectValueIcs[hv_Index] = hvec_DefectValueIcDie.Clone();
                    hvec_o_DefectValueEpoxys[hv_Index] = hvec_DefectValueEpoxyDie.Clone();
                    hvec_o_DefectValueBonds[hv_Index] = hvec_DefectValueBondDie.Clone();
                    hvec_o_DefectValueWires[hv_Index] = hvec_DefectValueWireDie.Clone();
                    // This assignment is not indexed, so after the loop the output holds the
                    // reference vector built for the die image processed last.
                    hvec_o_RefValue = hvec_RefValueDie.Clone();

                }

                // Reached only when no HALCON exception was thrown. The outputs already hold
                // clones, so disposing the locals below leaves them intact.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "Success";
                ho_RegionUnion.Dispose();
                // Only the current contents of each region local are disposed here; earlier values
                // were replaced by reassignment inside the loops.
                hvec_ResultRegDieImg.Dispose();
                hvec_ResultRegDie.Dispose();
                hvec_ResultRegGroup.Dispose();
                hvec_ResultRegDefect.Dispose();
                hvec_ResultReg0.Dispose();
                hvec_ResultReg1.Dispose();
                hvec_ResultReg2.Dispose();
                hvec_ResultReg3.Dispose();
                hvec_ResultReg4.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The same region locals are disposed on the failure path, so their handles are
                // freed before the exception leaves the method.
                ho_RegionUnion.Dispose();
                hvec_ResultRegDieImg.Dispose();
                hvec_ResultRegDie.Dispose();
                hvec_ResultRegGroup.Dispose();
                hvec_ResultRegDefect.Dispose();
                hvec_ResultReg0.Dispose();
                hvec_ResultReg1.Dispose();
                hvec_ResultReg2.Dispose();
                hvec_ResultReg3.Dispose();
                hvec_ResultReg4.Dispose();

                // Rethrows the HALCON exception, so on failure the caller sees the exception
                // instead of an error code and text.
                throw HDevExpDefaultException;
            }
        }
    }
}
