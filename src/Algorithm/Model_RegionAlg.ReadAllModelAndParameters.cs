/*
 * Loads an inspection recipe from disk through two independent entry points. One gathers template
 * objects and model data for the frame, IC, epoxy, bond and wire categories plus cut-region
 * settings. The other gathers die reference data and per-category inspection parameters. Both
 * check the root path, list its subdirectories, trim each listed path to its part after the
 * "Models" or "Recipe" folder, and pick category folders by regular expression. A category with
 * matches is handed to its HTV_read_* helper with the root path prefixed, while one without
 * matches keeps a placeholder holding "none" or an empty object; HALCON exceptions are rethrown
 * after the temporary object is released.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    /// <summary>
    /// 直接读取模板图像，创建模板对象（HObjectVector）
    /// </summary>
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Every output is first set to a placeholder, so a category with no folder still returns a
        /// shaped result. hv_o_InspectItemNum ends as five folder counts in the fixed order frame,
        /// IC, epoxy, bond, wire, for example [1, 2, 0, 3, 4]. Error code -1 is returned for a
        /// non-string or empty path, and 0 once every category has been processed.
        /// </summary>
        public static void SELBEMEX_AOI_read_all_model(out HObjectVector hvec_o_FrameObjs,
                                                   out HObjectVector hvec_o_IcObjs,
                                                   out HObjectVector hvec_o_EpoxyObjs,
                                                   out HObjectVector hvec_o_BondObjs,
                                                   out HObjectVector hvec_o_WireObjs,
                                                   HTuple hv_i_ModelPath,
                                                   out HTuple hv_o_InspectItemNum,
                                                   out HTupleVector hvec_o_InspectItemName,
                                                   out HTupleVector hvec_o_FrameModels,
                                                   out HTupleVector hvec_o_IcModels,
                                                   out HTupleVector hvec_o_EpoxyModels,
                                                   out HTupleVector hvec_o_BondModels,
                                                   out HTupleVector hvec_o_WireModels,
                                                   out HTupleVector hvec_o_CutRegModels,
                                                   out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Empty object that serves as the single entry of each placeholder object vector; it
            // is disposed on the early return, the normal return and the exception path.
            HObject ho_TempObj = null;

            // Local control variables 

            HTuple hv_IsString = new HTuple(), hv_AllFilePath = new HTuple();
            HTuple hv_DirList1 = new HTuple(), hv_Directories = new HTuple();
            HTuple hv_FileName = new HTuple(), hv_FrameCount = new HTuple();
            HTuple hv_FrameErrCode = new HTuple(), hv_FrameErrStr = new HTuple();
            HTuple hv_IcCount = new HTuple();
            HTuple hv_IcErrCode = new HTuple(), hv_IcErrStr = new HTuple();
            HTuple hv_RelativePath = new HTuple();
            HTuple hv_IcReferInfor = new HTuple(), hv_EpoxyCount = new HTuple();
            HTuple hv_EpoxyErrCode = new HTuple(), hv_EpoxyErrStr = new HTuple();
            HTuple hv_BondCount = new HTuple();
            HTuple hv_BondErrCode = new HTuple(), hv_BondErrStr = new HTuple();
            HTuple hv_WireCount = new HTuple();
            HTuple hv_WireErrCode = new HTuple(), hv_WireErrStr = new HTuple();
            HTuple hv_CutRegFileName = new HTuple();
            HTuple hv_CutRegCount = new HTuple();
            HTuple hv_CntIndex = new HTuple(), hv_CutRegErrCode = new HTuple();
            HTuple hv_CutRegErrStr = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_TempObj);
            hvec_o_FrameObjs = new HObjectVector(2);
            hvec_o_IcObjs = new HObjectVector(2);
            hvec_o_EpoxyObjs = new HObjectVector(2);
            hvec_o_BondObjs = new HObjectVector(2);
            hvec_o_WireObjs = new HObjectVector(2);
            hv_o_ErrCode = new HTuple();
            hv_o_ErrStr = new HTuple();
            try
            {
                // Regenerated so the placeholders built below wrap a fresh empty object.
                ho_TempObj.Dispose();
                HOperatorSet.GenEmptyObj(out ho_TempObj);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Builds a depth-2 vector whose element 0 is a depth-1 vector holding
                    // ho_TempObj. The helper disposes the intermediate vectors added to it when
                    // the using block ends, and Take keeps the assembled result out of that
                    // disposal.
                    hvec_o_FrameObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj)))));
                }
                // The model placeholder mirrors the object one: element [0][0] holds the string
                // "none", which is what a caller receives for a category without a folder.
                hvec_o_FrameModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_IcObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj)))));
                }
                hvec_o_IcModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_EpoxyObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj)))));
                }
                hvec_o_EpoxyModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_BondObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj)))));
                }
                hvec_o_BondModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_WireObjs = dh.Take(dh.Add(new HObjectVector(2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_TempObj)))));
                }
                hvec_o_WireModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                // Cut-region settings are a flat depth-1 vector with four empty slots. They are
                // later indexed 0 to 3 for IC, epoxy, bond and wire; frame has no slot.
                hvec_o_CutRegModels = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())).Insert(1, new HTupleVector(new HTuple())).Insert(2, new HTupleVector(new HTuple())).Insert(3, new HTupleVector(new HTuple()));

                hv_o_InspectItemNum = new HTuple();
                // Item names use slot 0 for frame folder names and slot 1 for IC folder names; the
                // other categories write nothing here.
                hvec_o_InspectItemName = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));

                HOperatorSet.TupleIsString(hv_i_ModelPath, out hv_IsString);
                // Either a non-string tuple or an empty one stops the read before any file access,
                // with the placeholders above already in the outputs.
                if ((int)(new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(new HTuple(hv_i_ModelPath.TupleLength()
                    ).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_ModelPath must be a string and the para |i_ModelPath| must greater than 0";
                    ho_TempObj.Dispose();
                    return;
                }

                // Only directories are listed, so plain files lying directly under the model path
                // are ignored by every category below.
                HOperatorSet.ListFiles(hv_i_ModelPath, "directories", out hv_DirList1);
                // Each listed directory is cut to its part from "Models" on; one without "Models"
                // becomes an empty string. The replace then drops the first "Models" plus any
                // slashes after it.
                HOperatorSet.TupleRegexpMatch(hv_DirList1, "Models.*", out hv_AllFilePath);
                HOperatorSet.TupleRegexpReplace(hv_AllFilePath, "Models/" + "*", "", out hv_Directories);
                //Frame
                HOperatorSet.TupleRegexpSelect(hv_Directories, "Frame.*", out hv_FileName);
                // The pattern is unanchored, so any trimmed path containing "Frame" counts. The
                // count drives both the branch and the first entry of hv_o_InspectItemNum.
                hv_FrameCount = new HTuple(hv_FileName.TupleLength());
                if ((int)(hv_FrameCount) != 0)
                {
                    // hv_DirList1 is reused as scratch here: two passes of a pattern for runs of
                    // backslashes produce the names stored in slot 0, while hv_FileName stays as
                    // selected for building the load paths.
                    HOperatorSet.TupleRegexpReplace(hv_FileName, "\\\\" + "*", "", out hv_DirList1);
                    HOperatorSet.TupleRegexpReplace(hv_DirList1, "\\\\" + "*", "", out hv_DirList1);
                    hvec_o_InspectItemName[0] = new HTupleVector(hv_DirList1).Clone();
                    // Adding a string to a tuple prefixes every element, so root P with matches A
                    // and B gives [P+A, P+B], one full path per folder.
                    hv_FileName = hv_i_ModelPath + hv_FileName;
                    ((HVector)hvec_o_FrameObjs).Dispose();
                    // The placeholder vector is disposed just before this call because the helper
                    // replaces it through its out parameter.
                    HTV_read_frame_model(out hvec_o_FrameObjs, hv_FileName, out hvec_o_FrameModels,
                        out hv_FrameErrCode, out hv_FrameErrStr);
                }
                else
                {
                    // With no frame folder, slot 0 holds an empty tuple.
                    hvec_o_InspectItemName[0] = new HTupleVector(new HTuple());
                }
                // Appended even when zero, so each category keeps its fixed position in the count
                // tuple.
                hv_o_InspectItemNum = hv_o_InspectItemNum.TupleConcat(hv_FrameCount);

                //Ic
                HOperatorSet.TupleRegexpSelect(hv_Directories, "IC.*", out hv_FileName);
                // Same selection as for frames, but the pattern "IC" is matched in upper case.
                hv_IcCount = new HTuple(hv_FileName.TupleLength());
                if ((int)(hv_IcCount) != 0)
                {
                    HOperatorSet.TupleRegexpReplace(hv_FileName, "\\\\" + "*", "", out hv_DirList1);
                    HOperatorSet.TupleRegexpReplace(hv_DirList1, "\\\\" + "*", "", out hv_DirList1);
                    hvec_o_InspectItemName[1] = new HTupleVector(hv_DirList1).Clone();
                    // Derives the golden image folder from the model path. The first "Models" plus
                    // the slashes after it becomes "Recipe/", so "X/Models/" gives "X/Recipe/" and
                    // then "X/Recipe/Reference1/GoldenModelImage/".
                    HOperatorSet.TupleRegexpReplace(hv_i_ModelPath, "Models/" + "*", "Recipe/", out hv_RelativePath);
                    hv_IcReferInfor = hv_RelativePath + "Reference1/GoldenModelImage/";
                    hv_FileName = hv_i_ModelPath + hv_FileName;
                    ((HVector)hvec_o_IcObjs).Dispose();
                    // Unlike the other categories, IC loading also needs that reference folder,
                    // passed as hv_IcReferInfor.
                    HTV_read_ic_model(out hvec_o_IcObjs, hv_FileName, hv_IcReferInfor, out hvec_o_IcModels,
                        out hv_IcErrCode, out hv_IcErrStr);
                }
                else
                {
                    hvec_o_InspectItemName[1] = new HTupleVector(new HTuple());
                }
                hv_o_InspectItemNum = hv_o_InspectItemNum.TupleConcat(hv_IcCount);

                //Epoxy
                HOperatorSet.TupleRegexpSelect(hv_Directories, "Epoxy.*", out hv_FileName);
                hv_EpoxyCount = new HTuple(hv_FileName.TupleLength());
                if ((int)(hv_EpoxyCount) != 0)
                {
                    // Epoxy, bond and wire folders go straight to their helpers as full paths;
                    // their names are not recorded in hvec_o_InspectItemName.
                    hv_FileName = hv_i_ModelPath + hv_FileName;
                    ((HVector)hvec_o_EpoxyObjs).Dispose();
                    HTV_read_epoxy_model(out hvec_o_EpoxyObjs, hv_FileName, out hvec_o_EpoxyModels,
                        out hv_EpoxyErrCode, out hv_EpoxyErrStr);
                }
                hv_o_InspectItemNum = hv_o_InspectItemNum.TupleConcat(hv_EpoxyCount);

                //Bond
                HOperatorSet.TupleRegexpSelect(hv_Directories, "Bond.*", out hv_FileName);
                hv_BondCount = new HTuple(hv_FileName.TupleLength());
                if ((int)(hv_BondCount) != 0)
                {
                    hv_FileName = hv_i_ModelPath + hv_FileName;
                    ((HVector)hvec_o_BondObjs).Dispose();
                    HTV_read_bond_model(out hvec_o_BondObjs, hv_FileName, out hvec_o_BondModels,
                        out hv_BondErrCode, out hv_BondErrStr);
                }
                hv_o_InspectItemNum = hv_o_InspectItemNum.TupleConcat(hv_BondCount);
                //Wire
                HOperatorSet.TupleRegexpSelect(hv_Directories, "Wire.*", out hv_FileName);
                hv_WireCount = new HTuple(hv_FileName.TupleLength());
                if ((int)(hv_WireCount) != 0)
                {
                    hv_FileName = hv_i_ModelPath + hv_FileName;
                    ((HVector)hvec_o_WireObjs).Dispose();
                    HTV_read_wire_model(out hvec_o_WireObjs, hv_FileName, out hvec_o_WireModels,
                        out hv_WireErrCode, out hv_WireErrStr);
                }
                // After this concat the count tuple holds five entries, which is the form the
                // cut-region reader receives below.
                hv_o_InspectItemNum = hv_o_InspectItemNum.TupleConcat(hv_WireCount);
                //CutRegion
                HOperatorSet.TupleRegexpSelect(hv_Directories, "CutRegion", out hv_CutRegFileName);
                // The pattern has no wildcard but still matches any trimmed path containing
                // "CutRegion". The count is taken after the prefix is added, and the else branch
                // runs when that combined tuple is empty.
                hv_CutRegFileName = hv_i_ModelPath + hv_CutRegFileName;
                hv_CutRegCount = new HTuple(hv_CutRegFileName.TupleLength());
                if ((int)(hv_CutRegCount) != 0)
                {
                    // The cut-region reader is given the five category counts, so the whole count
                    // tuple has to be built before this point.
                    HTV_read_cutreg_model(hv_CutRegFileName, hv_o_InspectItemNum, out hvec_o_CutRegModels,
                        out hv_CutRegErrCode, out hv_CutRegErrStr);
                }
                else
                {
                    // Without a cut-region folder, each of IC, epoxy, bond and wire that has
                    // folders gets one value 1 per folder. For example, an IC count of 3 gives [1,
                    // 1, 1] in slot 0, and a category with no folders keeps its empty tuple.
                    if ((int)(hv_IcCount) != 0)
                    {
                        HOperatorSet.TupleGenConst(hv_IcCount, 1, out hv_CntIndex);
                        hvec_o_CutRegModels[0] = new HTupleVector(hv_CntIndex).Clone();
                    }
                    if ((int)(hv_EpoxyCount) != 0)
                    {
                        HOperatorSet.TupleGenConst(hv_EpoxyCount, 1, out hv_CntIndex);
                        hvec_o_CutRegModels[1] = new HTupleVector(hv_CntIndex).Clone();
                    }
                    if ((int)(hv_BondCount) != 0)
                    {
                        HOperatorSet.TupleGenConst(hv_BondCount, 1, out hv_CntIndex);
                        hvec_o_CutRegModels[2] = new HTupleVector(hv_CntIndex).Clone();
                    }
                    if ((int)(hv_WireCount) != 0)
                    {
                        HOperatorSet.TupleGenConst(hv_WireCount, 1, out hv_CntIndex);
                        hvec_o_CutRegModels[3] = new HTupleVector(hv_CntIndex).Clone();
                    }
                }

                // Reached only when the path check passed and no exception was raised while
                // reading.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read all models successful!";
                ho_TempObj.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_TempObj.Dispose();
                // Rethrown after the temporary is released, so the caller receives the HALCON
                // error unchanged.
                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Reads die reference data and per-category inspection parameters from a recipe folder.
        /// The die region, the row and column offsets and the task names come from files in the
        /// folder whose trimmed path contains "Reference"; a missing file falls back to an empty
        /// region, to 0, or to an empty list. Frame and IC parameters are depth-2 vectors and the
        /// epoxy, bond, wire and around-ball ones are depth-3 vectors, each with "none" as its
        /// innermost first element by default. Error code -1 marks a non-string or empty path, and
        /// 0 a completed read.
        /// </summary>
        public static void SELBEMEX_AOI_read_all_inspect_parametrer(out HObject ho_o_DieRegions,
                                                                HTuple hv_i_RecipePath,
                                                                out HTuple hv_o_DieRowColOffset, out HTupleVector hvec_o_TaskNameList,
                                                                out HTupleVector hvec_o_FrameParameters, out HTupleVector hvec_o_IcParameters,
                                                                out HTupleVector hvec_o_EpoxyParameters, out HTupleVector hvec_o_BondParameters,
                                                                out HTupleVector hvec_o_WireParameters, out HTupleVector hvec_o_AroundBallParameters,
                                                                out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Holds the coarse reference region, or an empty object, before it is copied into
            // ho_o_DieRegions.
            HObject ho_TempObj = null;

            // Local control variables 

            HTuple hv_IsString = new HTuple(), hv_AllRcpPath = new HTuple();
            HTuple hv_DirList2 = new HTuple(), hv_Dircetories = new HTuple();
            HTuple hv_ReferencePath = new HTuple(), hv_Exist = new HTuple();
            HTuple hv_FilePath = new HTuple();
            HTuple hv_RowCoordOffset = new HTuple(), hv_ColCoordOffset = new HTuple();
            HTuple hv_TaskName = new HTuple(), hv_TaskIndex = new HTuple();
            HTuple hv_FrameName = new HTuple();
            HTuple hv_FrmCount = new HTuple(), hv_FrameErrCode = new HTuple();
            HTuple hv_FrameErrStr = new HTuple();
            HTuple hv_IcName = new HTuple(), hv_IcCount = new HTuple();
            HTuple hv_IcErrCode = new HTuple(), hv_IcErrStr = new HTuple();
            HTuple hv_EpoxyName = new HTuple();
            HTuple hv_EpoxyCount = new HTuple(), hv_EpoxyErrCode = new HTuple();
            HTuple hv_EpoxyErrStr = new HTuple();
            HTuple hv_BondName = new HTuple();
            HTuple hv_BondCount = new HTuple(), hv_BondErrCode = new HTuple();
            HTuple hv_BondErrStr = new HTuple();
            HTuple hv_WireName = new HTuple();
            HTuple hv_WireCount = new HTuple(), hv_WireErrCode = new HTuple();
            HTuple hv_WireErrStr = new HTuple();
            HTuple hv_AroundBallPath = new HTuple();
            HTuple hv_AroundBallCount = new HTuple(), hv_AroundBallErrCode = new HTuple();
            HTuple hv_AroundBallErrStr = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_o_DieRegions);
            HOperatorSet.GenEmptyObj(out ho_TempObj);
            hv_o_DieRowColOffset = new HTuple();
            hv_o_ErrCode = new HTuple();
            hv_o_ErrStr = new HTuple();
            try
            {
                ho_o_DieRegions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_DieRegions);
                // The task list starts as one empty slot, which the TaskName.tup handling below
                // replaces or fills.
                hvec_o_TaskNameList = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
                hvec_o_FrameParameters = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                hvec_o_IcParameters = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                // Epoxy and the parameter vectors after it are one level deeper than frame and IC,
                // so their "none" placeholder sits at [0][0][0].
                hvec_o_EpoxyParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                hvec_o_BondParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                hvec_o_WireParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                hvec_o_AroundBallParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));


                HOperatorSet.TupleIsString(hv_i_RecipePath, out hv_IsString);
                // The same path check as the model reader: a non-string or empty path returns -1
                // before any directory is listed.
                if ((int)(new HTuple(hv_IsString.TupleEqual("false"))).TupleOr(new HTuple(new HTuple(hv_i_RecipePath.TupleLength()
                    ).TupleEqual(0))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_RecipePath must be a string and the para |i_RecipePath|                  must greater than 0";
                    ho_TempObj.Dispose();
                    return;
                }
                HOperatorSet.ListFiles(hv_i_RecipePath, "directories", out hv_DirList2);
                // Same trimming as for models, but around "Recipe". A listed path becomes its part
                // after the first "Recipe" plus any slashes, or an empty string when it lacks
                // "Recipe".
                HOperatorSet.TupleRegexpMatch(hv_DirList2, "Recipe.*", out hv_AllRcpPath);
                HOperatorSet.TupleRegexpReplace(hv_AllRcpPath, "Recipe/" + "*", "", out hv_Dircetories);
                // The match is unanchored, so a trimmed folder such as "Reference1" qualifies. The
                // file names below are appended directly to the prefixed path.
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Reference", out hv_ReferencePath);
                hv_ReferencePath = hv_i_RecipePath + hv_ReferencePath;
                hv_FilePath = hv_ReferencePath + "CoarseReference.reg";
                HOperatorSet.FileExists(hv_FilePath, out hv_Exist);
                // Without the coarse reference region, the die region becomes an empty object
                // rather than an error.
                if ((int)(hv_Exist) != 0)
                {
                    ho_TempObj.Dispose();
                    HOperatorSet.ReadRegion(out ho_TempObj, hv_FilePath);
                }
                else
                {
                    ho_TempObj.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_TempObj);
                }
                ho_o_DieRegions.Dispose();
                // Copies all objects of the temporary (start index 1, count -1) into the output,
                // so ho_TempObj can still be disposed on its own at exit.
                ho_o_DieRegions = ho_TempObj.CopyObj(1, -1);
                //读取检测图像和模板对应的偏移量
                hv_FilePath = hv_ReferencePath + "DieImageRowOffset.tup";
                HOperatorSet.FileExists(hv_FilePath, out hv_Exist);
                if ((int)(hv_Exist) != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_RowCoordOffset);
                }
                else
                {
                    // Without the file, the row shift defaults to 0.
                    hv_RowCoordOffset = 0;
                }
                hv_FilePath = hv_ReferencePath + "DieImageColumnOffset.tup";
                HOperatorSet.FileExists(hv_FilePath, out hv_Exist);
                if ((int)(hv_Exist) != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_ColCoordOffset);
                }
                else
                {
                    hv_ColCoordOffset = 0;
                }
                // The output holds the row values followed by the column values: 12 and -3 give
                // [12, -3], and a file holding several values makes the tuple longer.
                hv_o_DieRowColOffset = new HTuple();
                hv_o_DieRowColOffset = hv_o_DieRowColOffset.TupleConcat(hv_RowCoordOffset);
                hv_o_DieRowColOffset = hv_o_DieRowColOffset.TupleConcat(hv_ColCoordOffset);


                hv_FilePath = hv_ReferencePath + "TaskName.tup";
                HOperatorSet.FileExists(hv_FilePath, out hv_Exist);
                if ((int)(hv_Exist) != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv_TaskName);
                }
                else
                {
                    // Without the file the list is left empty, so the image index mapping finds
                    // more task names than entries and the parameters are used as they are.
                    hv_TaskName = new HTuple();
                    hvec_o_TaskNameList = new HTupleVector(1);
                }
                // The loop runs from 1 to the task count. Entry i-1 becomes [i, name]. For
                // example, names ["A","B"] give [1,"A"] and [2,"B"]. An empty tuple read from the
                // file adds nothing, so the empty default at index 0 remains.
                for (hv_TaskIndex = 1; hv_TaskIndex.Continue(new HTuple(hv_TaskName.TupleLength()), 1)
                    ; hv_TaskIndex = hv_TaskIndex.TupleAdd(1))
                {
                    hvec_o_TaskNameList[(int)(hv_TaskIndex - 1)] = new HTupleVector(hv_TaskIndex.TupleConcat(hv_TaskName.TupleSelect(hv_TaskIndex - 1)));
                }
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Frame.*", out hv_FrameName);
                hv_FrmCount = new HTuple(hv_FrameName.TupleLength());
                // When frame folders exist, their prefixed paths go to the frame recipe reader;
                // otherwise the else branch sets the same default as at the top.
                if ((int)(new HTuple(hv_FrmCount.TupleGreater(0))) != 0)
                {
                    hv_FrameName = hv_i_RecipePath + hv_FrameName;
                    HTV_read_frame_recipe(hv_FrameName, out hvec_o_FrameParameters,
                        out hv_FrameErrCode, out hv_FrameErrStr);
                }
                else
                {
                    hvec_o_FrameParameters = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                }
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "IC.*", out hv_IcName);
                hv_IcCount = new HTuple(hv_IcName.TupleLength());
                // IC parameters follow the same pattern, matched on upper-case "IC".
                if ((int)(new HTuple(hv_IcCount.TupleGreater(0))) != 0)
                {
                    hv_IcName = hv_i_RecipePath + hv_IcName;
                    HTV_read_ic_recipe(hv_IcName, out hvec_o_IcParameters, out hv_IcErrCode, out hv_IcErrStr);
                }
                else
                {
                    hvec_o_IcParameters = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none"))));
                }

                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Epoxy.*", out hv_EpoxyName);
                hv_EpoxyCount = new HTuple(hv_EpoxyName.TupleLength());
                // Epoxy, bond and wire differ from frame and IC only in their depth-3 default.
                if ((int)(new HTuple(hv_EpoxyCount.TupleGreater(0))) != 0)
                {
                    hv_EpoxyName = hv_i_RecipePath + hv_EpoxyName;
                    HTV_read_epoxy_recipe(hv_EpoxyName, out hvec_o_EpoxyParameters, out hv_EpoxyErrCode, out hv_EpoxyErrStr);

                }
                else
                {
                    hvec_o_EpoxyParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                }

                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Bond.*", out hv_BondName);
                hv_BondCount = new HTuple(hv_BondName.TupleLength());
                if ((int)(new HTuple(hv_BondCount.TupleGreater(0))) != 0)
                {
                    hv_BondName = hv_i_RecipePath + hv_BondName;
                    // The bond reader fills the bond parameters; bond folders also gate the
                    // around-ball read below.
                    HTV_read_bond_recipe(hv_BondName, out hvec_o_BondParameters, out hv_BondErrCode, out hv_BondErrStr);
                }
                else
                {
                    hvec_o_BondParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                }
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Wire.*", out hv_WireName);
                hv_WireCount = new HTuple(hv_WireName.TupleLength());
                if ((int)(new HTuple(hv_WireCount.TupleGreater(0))) != 0)
                {
                    hv_WireName = hv_i_RecipePath + hv_WireName;
                    HTV_read_wire_recipe(hv_WireName, out hvec_o_WireParameters, out hv_WireErrCode, out hv_WireErrStr);

                }
                else
                {
                    hvec_o_WireParameters = new HTupleVector(3).Insert(0, new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("none")))));
                }

                // The around-ball count comes from the bond folders, not from the AroundBallRegion
                // match. The around-ball reader therefore runs whenever any bond folder exists and
                // is given the number of bond folders.
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "Bond.*", out hv_AroundBallCount);
                hv_AroundBallCount = new HTuple(hv_AroundBallCount.TupleLength());
                HOperatorSet.TupleRegexpSelect(hv_Dircetories, "AroundBallRegion", out hv_AroundBallPath);
                // The path is the prefixed AroundBallRegion match; with no bond folders, the
                // default depth-3 "none" vector from the top stays in place.
                if ((int)(hv_AroundBallCount) != 0)
                {
                    hv_AroundBallPath = hv_i_RecipePath + hv_AroundBallPath;
                    HTV_read_AroundBall_recipe(hv_AroundBallPath, hv_AroundBallCount, out hvec_o_AroundBallParameters,
                        out hv_AroundBallErrCode, out hv_AroundBallErrStr);
                }

                // Reached only when the path check passed and every file read completed without an
                // exception.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read all inspect parameters successful!";
                ho_TempObj.Dispose();
                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                ho_TempObj.Dispose();
                // Rethrown after the temporary is released, so the caller receives the HALCON
                // error unchanged.
                throw HDevExpDefaultException;
            }
        }
    }
}
