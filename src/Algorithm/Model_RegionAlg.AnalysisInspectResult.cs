/*
 * Provides two static HALCON helper procedures of the partial Model_RegionAlg class.
 * list_image_files builds candidate paths from a given directory and the HALCON image_dir search
 * path, then lists the first candidate that exists. From that listing it keeps the names ending in
 * one of the requested extensions and normalizes their slashes. HTV_Analysis_InspectResult walks
 * nested per-image vectors of result regions, defect-type tuples and defect image indices in step.
 * It sorts each item's regions into a normal or a fail output and collects the type and image
 * index of every failing item. The two procedures share no state, and the analysis calls the
 * class's HTV_Vector_to_* helpers only to flatten its inputs for a count check.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Returns an empty tuple when no candidate directory exists. Otherwise it returns the
        /// filtered listing of the first existing candidate only, so a directory found relative to
        /// the working directory hides same-named directories under the HALCON image directories.
        /// </summary>
        public static void list_image_files(HTuple hv_ImageDirectory, HTuple hv_Extensions, HTuple hv_Options, out HTuple hv_ImageFiles)
        {
            // Local iconic variables 

            // Local control variables 

            HTuple hv_Len = null, hv_Seperator = null;

            HTuple hv_HelpDir = null, hv_OS = null, hv_Directories = null;

            HTuple hv_Index = null, hv_Length = null, hv_NetworkDrive = null;

            HTuple hv_FileExists = null, hv_AllFiles = null, hv_e = null;

            HTuple hv_Selection = null;
            // Initialize local and output iconic variables 

            hv_ImageFiles = new HTuple();
            //This procedure returns the files of a directory
            //with one of the suffixes specified in Extensions.
            //
            //Input parameters:
            //ImageDirectory: as the name says.
            //   The directory is looked up as given and below each image directory of HALCON;
            //   only the files of the first existing directory are returned.
            //Extensions (optional): A string tuple containing the extensions to be found
            //   e.g. ['png','tif','jpg']
            //   If Extensions is [], '' or 'default', the following extensions are taken:
            //      ['ima','tif','tiff','gif','bmp','jpg','jpeg','jp2','jxr','png',
            //       'pcx','ras','xwd','pbm','pnm','pgm','ppm']
            //Options (optional): 'files' and/or 'directories' and/or 'recursive'
            //
            //Output parameter:
            //ImageFiles: A tuple of all found image file names including the paths.
            //
            //All not-existing directories are ignored.
            hv_Len = new HTuple(hv_Extensions.TupleEqual(new HTuple()).TupleOr(hv_Extensions.TupleEqual(""))).TupleOr(
                hv_Extensions.TupleEqual("default"));
            // Any of the three default markers ([], '' or 'default') replaces the caller's
            // extensions with the built-in list of seventeen below.
            if ((int)(hv_Len) != 0)
            {
                // The tuple is rebuilt from scratch, so nothing the caller passed in Extensions
                // survives when the default list is chosen.
                hv_Extensions = new HTuple();
                hv_Extensions[0] = "ima";
                hv_Extensions[1] = "tif";
                hv_Extensions[2] = "tiff";
                hv_Extensions[3] = "gif";
                hv_Extensions[4] = "bmp";
                hv_Extensions[5] = "jpg";
                hv_Extensions[6] = "jpeg";
                hv_Extensions[7] = "jp2";
                hv_Extensions[8] = "jxr";
                hv_Extensions[9] = "png";
                hv_Extensions[10] = "pcx";
                hv_Extensions[11] = "ras";
                hv_Extensions[12] = "xwd";
                hv_Extensions[13] = "pbm";
                hv_Extensions[14] = "pnm";
                hv_Extensions[15] = "pgm";
                hv_Extensions[16] = "ppm";
            }
            // An empty directory becomes '.', so the first candidate is the working directory and
            // the HALCON candidates become '<image_dir>/.'.
            if ((int)(hv_ImageDirectory.TupleEqual("")) != 0)
            {
                hv_ImageDirectory = ".";
            }
            // image_dir may hold several directories joined by the platform's path-list separator,
            // which is chosen from the operating system name just below.
            HOperatorSet.GetSystem("image_dir", out hv_HelpDir);
            HOperatorSet.GetSystem("operating_system", out hv_OS);
            // TupleSubstr(0, 2) takes characters 0 through 2, so the first three characters of the
            // OS name are compared with 'Win'.
            if ((int)((hv_OS.TupleSubstr(0, 2)).TupleEqual("Win")) != 0)
            {
                hv_Seperator = ";";
            }
            else
            {
                hv_Seperator = ":";
            }
            // Example: on Windows an image_dir of 'C:/a;C:/b' splits into the two-element tuple
            // ['C:/a', 'C:/b'].
            hv_HelpDir = hv_HelpDir.TupleSplit(hv_Seperator);
            // The given directory is kept as the first candidate, so it is always tried before any
            // HALCON image directory.
            hv_Directories = hv_ImageDirectory.Clone();
            for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_HelpDir.TupleLength()
                )) - 1); hv_Index = (int)hv_Index + 1)
            {
                // Continuing the example with ImageDirectory 'imgs', the candidates become
                // ['imgs', 'C:/a/imgs', 'C:/b/imgs'].
                hv_Directories = hv_Directories.TupleConcat(((hv_HelpDir.TupleSelect(hv_Index)) + "/") + hv_ImageDirectory);
            }
            HOperatorSet.TupleStrlen(hv_Directories, out hv_Length);
            // One 0 flag is created per candidate directory; the string lengths serve only to size
            // this tuple, which stays aligned with hv_Directories by index.
            HOperatorSet.TupleGenConst(new HTuple(hv_Length.TupleLength()), 0, out hv_NetworkDrive);
            if ((int)((hv_OS.TupleSubstr(0, 2)).TupleEqual("Win")) != 0)
            {
                // Network-path detection runs only on Windows; on other systems every flag stays
                // 0.
                for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_Length.TupleLength()
                    )) - 1); hv_Index = (int)hv_Index + 1)
                {
                    // A one-character path cannot begin with '//', so such candidates keep their 0
                    // flag.
                    if ((int)((((hv_Directories.TupleSelect(hv_Index)).TupleStrlen()
                        )).TupleGreater(1)) != 0)
                    {
                        // TupleStrFirstN with position 1 returns characters 0 and 1, i.e. the
                        // first two characters of the candidate path.
                        HOperatorSet.TupleStrFirstN(hv_Directories.TupleSelect(hv_Index), 1, out hv_Len);
                        if ((int)(hv_Len.TupleEqual("//")) != 0)
                        {
                            if (hv_NetworkDrive == null)
                                hv_NetworkDrive = new HTuple();
                            // Marks this candidate as a network path so that the leading double
                            // slash can be restored after slash collapsing below.
                            hv_NetworkDrive[hv_Index] = 1;
                        }
                    }
                }
            }
            hv_ImageFiles = new HTuple();
            //Iterate over the different directories
            for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_Directories.TupleLength()
                )) - 1); hv_Index = (int)hv_Index + 1)
            {
                // A candidate that does not exist is skipped silently and the next one is tried.
                HOperatorSet.FileExists(hv_Directories.TupleSelect(hv_Index), out hv_FileExists);
                if ((int)(hv_FileExists) != 0)
                {
                    // 'files' is always requested; Options can add 'directories' and/or
                    // 'recursive'. With 'directories' in Options, directory names also pass
                    // through the extension filter below.
                    HOperatorSet.ListFiles(hv_Directories.TupleSelect(hv_Index), (new HTuple("files")).TupleConcat(
                        hv_Options), out hv_AllFiles);
                    //If contains files, search for all picture files,
                    //add them to ImageFiles;
                    //all other files are ignored.
                    hv_ImageFiles = new HTuple();
                    // Results are grouped by extension in the order of Extensions, not kept in the
                    // order ListFiles returned them.
                    for (hv_e = 0; (int)hv_e <= (int)((new HTuple(hv_Extensions.TupleLength()
                        )) - 1); hv_e = (int)hv_e + 1)
                    {
                        // The pattern is '.*' plus the extension plus '$', matched with
                        // ignore_case, so a name is kept when it ends with the extension text;
                        // e.g. 'IMG01.PNG' is kept for 'png'.
                        HOperatorSet.TupleRegexpSelect(hv_AllFiles, (((".*" + (hv_Extensions.TupleSelect(
                            hv_e))) + "$")).TupleConcat("ignore_case"), out hv_Selection);
                        hv_ImageFiles = hv_ImageFiles.TupleConcat(hv_Selection);
                    }
                    // The pattern is two backslashes, a regular expression for one literal
                    // backslash, so every backslash in the names becomes a forward slash.
                    HOperatorSet.TupleRegexpReplace(hv_ImageFiles, (new HTuple("\\\\")).TupleConcat(
                        "replace_all"), "/", out hv_ImageFiles);
                    // The flag is read with the same index as the directory being listed.
                    if ((int)(hv_NetworkDrive.TupleSelect(hv_Index)) != 0)
                    {
                        // Collapsing '//' also strips the leading double slash of a network path,
                        // so one '/' is prepended again. Example: '//srv/img/a.png' becomes
                        // '/srv/img/a.png' and then '//srv/img/a.png'.
                        HOperatorSet.TupleRegexpReplace(hv_ImageFiles, (new HTuple("//")).TupleConcat(
                            "replace_all"), "/", out hv_ImageFiles);
                        // Adding a string to the tuple prefixes every element of the tuple.
                        hv_ImageFiles = "/" + hv_ImageFiles;
                    }
                    else
                    {
                        // Collapses doubled slashes, such as those left when a HALCON directory
                        // ending in '/' was joined with '/'. Example: 'C:/a//imgs/x.png' becomes
                        // 'C:/a/imgs/x.png'.
                        HOperatorSet.TupleRegexpReplace(hv_ImageFiles, (new HTuple("//")).TupleConcat(
                            "replace_all"), "/", out hv_ImageFiles);
                    }
                    // Returning here ends the search at the first existing directory, even when
                    // none of its files matched an extension.
                    return;
                }
            }
        }

        // Chapter: Develop / Tools
        // Short Description: Analysis the result of object detect. 
        public static void HTV_Analysis_InspectResult(HObjectVector hvec_i_ResultRegs, out HObject ho_o_FailRegs,
             out HObject ho_o_NormalRegs , HTupleVector hvec_i_DefectTypes, HTupleVector hvec_i_DefectImgIdxs,
             out HTuple hv_o_ErrorTypes, out HTuple hv_o_DefectImgIdxs, out HTuple hv_o_ErrCode,
              out HTuple hv_o_ErrStr)
        {
            // Local iconic variables 

            HObject ho_AllResultRegs;

            // These hold the regions copied out of one item of each of the five categories; each
            // is disposed before it is overwritten in its item loop.
            HObject ho_TempRegion_cp2__edge = null, ho_TempRegion_cp2__weekedge = null;
            HObject ho_TempRegion_cp2__small = null, ho_TempRegion_cp2__unevbg = null;
            HObject ho_TempRegion_cp2__belowcorpart = null;
            // Local control variables 

            HTuple hv_Dummy0 = null, hv_Dummy1 = null;
            // These are flattened tuples of all defect types and image indices, used only to
            // compare their counts against the flattened region count.
            HTuple hv_AllDefectTypes = null, hv_AllDefectImgIdxs = null;
            HTuple hv_RegionCount = null, hv_TypeCount = null, hv_ImgIdxCount = null;
            HTuple hv_count = null, hv_SegmentIndex = null;

            // These are working views into the nested input: the regions of one image, the
            // segments of one category, and the items of one segment. The constructor argument
            // gives each vector's nesting dimension.
            HObjectVector hvec_j_Segments_in_image = new HObjectVector(3);
            HObjectVector hvec_j_Segments_cp2__edge = new HObjectVector(2);
            HObjectVector hvec_j_Segments_cp2__weekedge = new HObjectVector(2);
            HObjectVector hvec_j_Segments_cp2__small = new HObjectVector(2);
            HObjectVector hvec_j_Segments_cp2__unevbg = new HObjectVector(2);
            HObjectVector hvec_j_Segments_cp2__belowcorpart = new HObjectVector(2);
            HObjectVector hvec_j_Segment_cp2__edge = new HObjectVector(1);
            HObjectVector hvec_j_Segment_cp2__weekedge = new HObjectVector(1);
            HObjectVector hvec_j_Segment_cp2__small = new HObjectVector(1);
            HObjectVector hvec_j_Segment_cp2__unevbg = new HObjectVector(1);
            HObjectVector hvec_j_Segment_cp2__belowcorpart = new HObjectVector(1);
            // These hold one image's slice of the type and index inputs. Positions 0 to 4 are read
            // as edge, weekedge, small, unevbg and belowcorpart.
            HTupleVector hvec_temp_types = new HTupleVector(3);
            HTupleVector hvec_temp_indxs = new HTupleVector(3);
            HTupleVector hvec_j_SegmentDefect_Type_cp2__edge = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefect_Type_cp2__weekedge = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefect_Type_cp2__small = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefect_Type_cp2__unevbg = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefect_Type_cp2__belowcorpart = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefectImgIdxs_cp2__edge = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefectImgIdxs_cp2__weekedge = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefectImgIdxs_cp2__small = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefectImgIdxs_cp2__unevbg = new HTupleVector(2);
            HTupleVector hvec_j_SegmentDefectImgIdxs_cp2__belowcorpart = new HTupleVector(2);

            /************************************************************************/
            /*Main procedure                                                        */
            /************************************************************************/

            HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
            // Outputs and locals start as empty objects, so the catch block can dispose every one
            // of them even if an early call throws.
            HOperatorSet.GenEmptyObj(out ho_o_NormalRegs);
            HOperatorSet.GenEmptyObj(out ho_AllResultRegs);
            HOperatorSet.GenEmptyObj(out ho_TempRegion_cp2__edge);
            HOperatorSet.GenEmptyObj(out ho_TempRegion_cp2__weekedge);
            HOperatorSet.GenEmptyObj(out ho_TempRegion_cp2__small);
            HOperatorSet.GenEmptyObj(out ho_TempRegion_cp2__unevbg);
            HOperatorSet.GenEmptyObj(out ho_TempRegion_cp2__belowcorpart);

            // Each item is classified by its type tuple. An empty type tuple drops the region; a
            // type equal to 0 adds the region to NormalRegs. Any other type adds the region to
            // FailRegs and appends the item's type and image index to the output tuples.
            try
            {
                // -2 with 'initializing' is the status while analysis runs. It is replaced at the
                // end unless -1 was set; a HALCON exception leaves the method by rethrow instead.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing";
                hv_o_ErrorTypes = new HTuple();
                hv_o_DefectImgIdxs = new HTuple();
                // The outputs are recreated, so the accumulation below always starts from an empty
                // object.
                ho_o_FailRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_FailRegs);
                ho_o_NormalRegs.Dispose();
                HOperatorSet.GenEmptyObj(out ho_o_NormalRegs);

                //******获得结果区域组********
                ho_AllResultRegs.Dispose();
                // The concatenated regions and the dummy outputs serve only the count check; the
                // analysis itself reads the nested vectors directly.
                HTV_Vector_to_ObjectConcat_4d(hvec_i_ResultRegs, out ho_AllResultRegs, out hv_Dummy0, out hv_Dummy1);

                HTV_Vector_to_Tuple_4d(hvec_i_DefectTypes, out hv_AllDefectTypes, out hv_Dummy0, out hv_Dummy1);
                HTV_Vector_to_Tuple_4d(hvec_i_DefectImgIdxs, out hv_AllDefectImgIdxs, out hv_Dummy0, out hv_Dummy1);
                HOperatorSet.CountObj(ho_AllResultRegs, out hv_RegionCount);
                HOperatorSet.TupleLength(hv_AllDefectTypes, out hv_TypeCount);
                HOperatorSet.TupleLength(hv_AllDefectImgIdxs, out hv_ImgIdxCount);

                // Example: 12 regions, 12 types and 11 indices set ErrCode to -1. Processing still
                // continues, and the final status check keeps the -1.
                if ((int)(new HTuple(hv_RegionCount.TupleNotEqual(hv_TypeCount)).TupleOr(new HTuple(hv_TypeCount.TupleNotEqual(
                    hv_ImgIdxCount)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "The lengths of the input vectors are not equal!";
                }

                // There is one outer iteration per image, counted from the type vector; the index
                // and region vectors are read with the same image number.
                HTuple hv_ImageEnd = new HTuple(hvec_i_DefectTypes.Length) - 1;
                HTuple hv_ImageStep = 1;
                // Continue keeps looping while the counter has not passed the end for a positive
                // step, so an empty type vector (end -1) runs no iteration.
                for (hv_count = 0; hv_count.Continue(hv_ImageEnd, hv_ImageStep); hv_count = hv_count.TupleAdd(hv_ImageStep))
                {
                    hvec_temp_types = hvec_i_DefectTypes[(int)(hv_count)];
                    hvec_temp_indxs = hvec_i_DefectImgIdxs[(int)(hv_count)];

                    using (new HDevDisposeHelper())
                    {
                        // This is the image's region vector, indexed by category in the same way
                        // as the type and index slices.
                        hvec_j_Segments_in_image = hvec_i_ResultRegs[(int)(hv_count)].Clone();
                    }
                    // The categories occupy fixed positions, so the same position in the types,
                    // the indices and the regions has to describe the same category.
                    hvec_j_SegmentDefect_Type_cp2__edge = hvec_temp_types[0];
                    hvec_j_SegmentDefect_Type_cp2__weekedge = hvec_temp_types[1];
                    hvec_j_SegmentDefect_Type_cp2__small = hvec_temp_types[2];
                    hvec_j_SegmentDefect_Type_cp2__unevbg = hvec_temp_types[3];
                    hvec_j_SegmentDefect_Type_cp2__belowcorpart = hvec_temp_types[4];
                    hvec_j_SegmentDefectImgIdxs_cp2__edge = hvec_temp_indxs[0];
                    hvec_j_SegmentDefectImgIdxs_cp2__weekedge = hvec_temp_indxs[1];
                    hvec_j_SegmentDefectImgIdxs_cp2__small = hvec_temp_indxs[2];
                    hvec_j_SegmentDefectImgIdxs_cp2__unevbg = hvec_temp_indxs[3];
                    hvec_j_SegmentDefectImgIdxs_cp2__belowcorpart = hvec_temp_indxs[4];

                    HTuple hv_SegmentEnd, hv_SegmentStep;
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Each category's segment vector is taken from the image's region vector
                        // at the matching category position.
                        hvec_j_Segments_cp2__edge = dh.Take(hvec_j_Segments_in_image[0]);
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_j_Segments_cp2__weekedge = dh.Take(hvec_j_Segments_in_image[1]);
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_j_Segments_cp2__small = dh.Take(hvec_j_Segments_in_image[2]);
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_j_Segments_cp2__unevbg = dh.Take(hvec_j_Segments_in_image[3]);
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hvec_j_Segments_cp2__belowcorpart = dh.Take(hvec_j_Segments_in_image[4]);
                    }

                    //**********分析NG和OK图像**************************
                    hv_SegmentEnd = new HTuple(hvec_j_SegmentDefect_Type_cp2__edge.Length) - 1;
                    hv_SegmentStep = 1;
                    // The segment count comes from the category's type vector. The region and
                    // index vectors are read at the same segment index, so all three need matching
                    // shapes per segment.
                    for (hv_SegmentIndex = 0; hv_SegmentIndex.Continue(hv_SegmentEnd, hv_SegmentStep); hv_SegmentIndex = hv_SegmentIndex.TupleAdd(hv_SegmentStep))
                    {
                        // tmp_r_v holds one type tuple per item, and tmp_i_v holds the image-index
                        // tuple of the item at the same position.
                        HTupleVector tmp_r_v = hvec_j_SegmentDefect_Type_cp2__edge[(int)(hv_SegmentIndex)];
                        HTupleVector tmp_i_v = hvec_j_SegmentDefectImgIdxs_cp2__edge[(int)(hv_SegmentIndex)];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_j_Segment_cp2__edge = dh.Take(hvec_j_Segments_cp2__edge[(int)(hv_SegmentIndex)]);
                        }
                        // The item count also comes from the type vector, so surplus regions or
                        // indices in a segment are never visited.
                        HTuple hv_ItemEnd = new HTuple(tmp_r_v.Length) - 1;
                        HTuple hv_ItemStep = 1;
                        for (HTuple hv_ItemIndex = 0; hv_ItemIndex.Continue(hv_ItemEnd, hv_ItemStep); hv_ItemIndex = hv_ItemIndex.TupleAdd(hv_ItemStep))
                        {
                            // .T takes the tuple stored at the leaf; a leaf may hold zero, one or
                            // several values.
                            HTuple DefectType = tmp_r_v[(int)(hv_ItemIndex)].T.Clone();
                            HTuple DefectId = tmp_i_v[(int)(hv_ItemIndex)].T.Clone();

                            // The previous item's copy is released before the variable is
                            // overwritten.
                            ho_TempRegion_cp2__edge.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                // CopyObj(1, -1) copies every object of the leaf, starting from
                                // the first, so all regions of one item are sorted together.
                                ho_TempRegion_cp2__edge = hvec_j_Segment_cp2__edge[(int)(hv_ItemIndex)].O.CopyObj(1, -1);
                            }

                            // Items whose type tuple is empty are dropped: they reach neither
                            // output and add no type or index.
                            if ((int)((new HTuple(DefectType.TupleLength())).TupleGreater(0)) != 0)
                            {
                                // TupleEqual compares whole tuples, so only a single value equal
                                // to 0 counts as normal. For example, [0] is normal, while [2] or
                                // [0, 3] take the fail branch.
                                if ((int)(DefectType.TupleEqual(0)) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    // ConcatObj yields a new object; the old accumulator is
                                    // disposed and then replaced by it.
                                    HOperatorSet.ConcatObj(ho_o_NormalRegs, ho_TempRegion_cp2__edge, out ExpTmpOutVar_0);
                                    ho_o_NormalRegs.Dispose();
                                    ho_o_NormalRegs = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    // Every value of the type tuple and of the index tuple is
                                    // appended. The two outputs therefore stay aligned one entry
                                    // per fail item only when each tuple holds one value.
                                    hv_o_ErrorTypes = hv_o_ErrorTypes.TupleConcat(DefectType);
                                    hv_o_DefectImgIdxs = hv_o_DefectImgIdxs.TupleConcat(DefectId);

                                    HObject ExpTmpOutVar_0;
                                    // Fail regions are appended in category order within each
                                    // image, i.e. edge first, then weekedge, small, unevbg and
                                    // belowcorpart.
                                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TempRegion_cp2__edge, out ExpTmpOutVar_0);
                                    ho_o_FailRegs.Dispose();
                                    ho_o_FailRegs = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }

                    hv_SegmentEnd = new HTuple(hvec_j_SegmentDefect_Type_cp2__weekedge.Length) - 1;
                    hv_SegmentStep = 1;
                    // The weekedge category gets the same handling as edge; its entries follow the
                    // edge entries of the same image.
                    for (hv_SegmentIndex = 0; hv_SegmentIndex.Continue(hv_SegmentEnd, hv_SegmentStep); hv_SegmentIndex = hv_SegmentIndex.TupleAdd(hv_SegmentStep))
                    {
                        HTupleVector tmp_r_v = hvec_j_SegmentDefect_Type_cp2__weekedge[(int)(hv_SegmentIndex)];
                        HTupleVector tmp_i_v = hvec_j_SegmentDefectImgIdxs_cp2__weekedge[(int)(hv_SegmentIndex)];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_j_Segment_cp2__weekedge = dh.Take(hvec_j_Segments_cp2__weekedge[(int)(hv_SegmentIndex)]);
                        }
                        HTuple hv_ItemEnd = new HTuple(tmp_r_v.Length) - 1;
                        HTuple hv_ItemStep = 1;
                        for (HTuple hv_ItemIndex = 0; hv_ItemIndex.Continue(hv_ItemEnd, hv_ItemStep); hv_ItemIndex = hv_ItemIndex.TupleAdd(hv_ItemStep))
                        {
                            HTuple DefectType = tmp_r_v[(int)(hv_ItemIndex)].T.Clone();
                            HTuple DefectId = tmp_i_v[(int)(hv_ItemIndex)].T.Clone();

                            ho_TempRegion_cp2__weekedge.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                ho_TempRegion_cp2__weekedge = hvec_j_Segment_cp2__weekedge[(int)(hv_ItemIndex)].O.CopyObj(1, -1);
                            }

                            if ((int)((new HTuple(DefectType.TupleLength())).TupleGreater(0)) != 0)
                            {
                                // This is the same single-zero test as in the edge loop.
                                if ((int)(DefectType.TupleEqual(0)) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_NormalRegs, ho_TempRegion_cp2__weekedge, out ExpTmpOutVar_0);
                                    ho_o_NormalRegs.Dispose();
                                    ho_o_NormalRegs = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    hv_o_ErrorTypes = hv_o_ErrorTypes.TupleConcat(DefectType);
                                    hv_o_DefectImgIdxs = hv_o_DefectImgIdxs.TupleConcat(DefectId);

                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TempRegion_cp2__weekedge, out ExpTmpOutVar_0);
                                    ho_o_FailRegs.Dispose();
                                    ho_o_FailRegs = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }

                    hv_SegmentEnd = new HTuple(hvec_j_SegmentDefect_Type_cp2__small.Length) - 1;
                    hv_SegmentStep = 1;
                    // The small category gets the same segment and item walk, reading position 2
                    // of the image's vectors.
                    for (hv_SegmentIndex = 0; hv_SegmentIndex.Continue(hv_SegmentEnd, hv_SegmentStep); hv_SegmentIndex = hv_SegmentIndex.TupleAdd(hv_SegmentStep))
                    {
                        HTupleVector tmp_r_v = hvec_j_SegmentDefect_Type_cp2__small[(int)(hv_SegmentIndex)];
                        HTupleVector tmp_i_v = hvec_j_SegmentDefectImgIdxs_cp2__small[(int)(hv_SegmentIndex)];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_j_Segment_cp2__small = dh.Take(hvec_j_Segments_cp2__small[(int)(hv_SegmentIndex)]);
                        }
                        HTuple hv_ItemEnd = new HTuple(tmp_r_v.Length) - 1;
                        HTuple hv_ItemStep = 1;
                        for (HTuple hv_ItemIndex = 0; hv_ItemIndex.Continue(hv_ItemEnd, hv_ItemStep); hv_ItemIndex = hv_ItemIndex.TupleAdd(hv_ItemStep))
                        {
                            HTuple DefectType = tmp_r_v[(int)(hv_ItemIndex)].T.Clone();
                            HTuple DefectId = tmp_i_v[(int)(hv_ItemIndex)].T.Clone();

                            ho_TempRegion_cp2__small.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                ho_TempRegion_cp2__small = hvec_j_Segment_cp2__small[(int)(hv_ItemIndex)].O.CopyObj(1, -1);
                            }

                            if ((int)((new HTuple(DefectType.TupleLength())).TupleGreater(0)) != 0)
                            {
                                // A type of exactly 0 sends the small region to the normal output,
                                // just as in the other categories.
                                if ((int)(DefectType.TupleEqual(0)) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_NormalRegs, ho_TempRegion_cp2__small, out ExpTmpOutVar_0);
                                    ho_o_NormalRegs.Dispose();
                                    ho_o_NormalRegs = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    hv_o_ErrorTypes = hv_o_ErrorTypes.TupleConcat(DefectType);
                                    hv_o_DefectImgIdxs = hv_o_DefectImgIdxs.TupleConcat(DefectId);

                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TempRegion_cp2__small, out ExpTmpOutVar_0);
                                    ho_o_FailRegs.Dispose();
                                    ho_o_FailRegs = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }

                    hv_SegmentEnd = new HTuple(hvec_j_SegmentDefect_Type_cp2__unevbg.Length) - 1;
                    hv_SegmentStep = 1;
                    // The unevbg category gets the same walk, reading position 3 of the image's
                    // vectors.
                    for (hv_SegmentIndex = 0; hv_SegmentIndex.Continue(hv_SegmentEnd, hv_SegmentStep); hv_SegmentIndex = hv_SegmentIndex.TupleAdd(hv_SegmentStep))
                    {
                        HTupleVector tmp_r_v = hvec_j_SegmentDefect_Type_cp2__unevbg[(int)(hv_SegmentIndex)];
                        HTupleVector tmp_i_v = hvec_j_SegmentDefectImgIdxs_cp2__unevbg[(int)(hv_SegmentIndex)];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_j_Segment_cp2__unevbg = dh.Take(hvec_j_Segments_cp2__unevbg[(int)(hv_SegmentIndex)]);
                        }
                        HTuple hv_ItemEnd = new HTuple(tmp_r_v.Length) - 1;
                        HTuple hv_ItemStep = 1;
                        for (HTuple hv_ItemIndex = 0; hv_ItemIndex.Continue(hv_ItemEnd, hv_ItemStep); hv_ItemIndex = hv_ItemIndex.TupleAdd(hv_ItemStep))
                        {
                            HTuple DefectType = tmp_r_v[(int)(hv_ItemIndex)].T.Clone();
                            HTuple DefectId = tmp_i_v[(int)(hv_ItemIndex)].T.Clone();

                            ho_TempRegion_cp2__unevbg.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                ho_TempRegion_cp2__unevbg = hvec_j_Segment_cp2__unevbg[(int)(hv_ItemIndex)].O.CopyObj(1, -1);
                            }

                            if ((int)((new HTuple(DefectType.TupleLength())).TupleGreater(0)) != 0)
                            {
                                if ((int)(DefectType.TupleEqual(0)) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_NormalRegs, ho_TempRegion_cp2__unevbg, out ExpTmpOutVar_0);
                                    ho_o_NormalRegs.Dispose();
                                    ho_o_NormalRegs = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    // Fail types and image indices from unevbg are appended after
                                    // those of edge, weekedge and small for this image.
                                    hv_o_ErrorTypes = hv_o_ErrorTypes.TupleConcat(DefectType);
                                    hv_o_DefectImgIdxs = hv_o_DefectImgIdxs.TupleConcat(DefectId);

                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TempRegion_cp2__unevbg, out ExpTmpOutVar_0);
                                    ho_o_FailRegs.Dispose();
                                    ho_o_FailRegs = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }

                    hv_SegmentEnd = new HTuple(hvec_j_SegmentDefect_Type_cp2__belowcorpart.Length) - 1;
                    hv_SegmentStep = 1;
                    // The belowcorpart category gets the same walk, reading position 4, and is the
                    // last category handled for each image.
                    for (hv_SegmentIndex = 0; hv_SegmentIndex.Continue(hv_SegmentEnd, hv_SegmentStep); hv_SegmentIndex = hv_SegmentIndex.TupleAdd(hv_SegmentStep))
                    {
                        HTupleVector tmp_r_v = hvec_j_SegmentDefect_Type_cp2__belowcorpart[(int)(hv_SegmentIndex)];
                        HTupleVector tmp_i_v = hvec_j_SegmentDefectImgIdxs_cp2__belowcorpart[(int)(hv_SegmentIndex)];
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            hvec_j_Segment_cp2__belowcorpart = dh.Take(hvec_j_Segments_cp2__belowcorpart[(int)(hv_SegmentIndex)]);
                        }
                        HTuple hv_ItemEnd = new HTuple(tmp_r_v.Length) - 1;
                        HTuple hv_ItemStep = 1;
                        for (HTuple hv_ItemIndex = 0; hv_ItemIndex.Continue(hv_ItemEnd, hv_ItemStep); hv_ItemIndex = hv_ItemIndex.TupleAdd(hv_ItemStep))
                        {
                            HTuple DefectType = tmp_r_v[(int)(hv_ItemIndex)].T.Clone();
                            HTuple DefectId = tmp_i_v[(int)(hv_ItemIndex)].T.Clone();

                            ho_TempRegion_cp2__belowcorpart.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                ho_TempRegion_cp2__belowcorpart = hvec_j_Segment_cp2__belowcorpart[(int)(hv_ItemIndex)].O.CopyObj(1, -1);
                            }

                            if ((int)((new HTuple(DefectType.TupleLength())).TupleGreater(0)) != 0)
                            {
                                if ((int)(DefectType.TupleEqual(0)) != 0)
                                {
                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_NormalRegs, ho_TempRegion_cp2__belowcorpart, out ExpTmpOutVar_0);
                                    ho_o_NormalRegs.Dispose();
                                    ho_o_NormalRegs = ExpTmpOutVar_0;
                                }
                                else
                                {
                                    // After all images, the fail outputs hold, image by image, the
                                    // entries of the five categories in their fixed order.
                                    hv_o_ErrorTypes = hv_o_ErrorTypes.TupleConcat(DefectType);
                                    hv_o_DefectImgIdxs = hv_o_DefectImgIdxs.TupleConcat(DefectId);

                                    HObject ExpTmpOutVar_0;
                                    HOperatorSet.ConcatObj(ho_o_FailRegs, ho_TempRegion_cp2__belowcorpart, out ExpTmpOutVar_0);
                                    ho_o_FailRegs.Dispose();
                                    ho_o_FailRegs = ExpTmpOutVar_0;
                                }
                            }
                        }
                    }
                }

                // Only a -1 set by the count check is kept; otherwise -2 becomes 0 with a success
                // message.
                if ((int)(hv_o_ErrCode.TupleEqual(-1)) == 0)
                {
                    hv_o_ErrCode = 0;
                    hv_o_ErrStr = "analysis result suceess";
                }

                // Locals and working vectors are disposed on the normal path, while the two region
                // outputs are left for the caller to dispose.
                ho_AllResultRegs.Dispose();
                ho_TempRegion_cp2__edge.Dispose();
                ho_TempRegion_cp2__weekedge.Dispose();
                ho_TempRegion_cp2__small.Dispose();
                ho_TempRegion_cp2__unevbg.Dispose();
                ho_TempRegion_cp2__belowcorpart.Dispose();
                hvec_j_Segments_in_image.Dispose();
                hvec_j_Segments_cp2__edge.Dispose();
                hvec_j_Segments_cp2__weekedge.Dispose();
                hvec_j_Segments_cp2__small.Dispose();
                hvec_j_Segments_cp2__unevbg.Dispose();
                hvec_j_Segments_cp2__belowcorpart.Dispose();
                hvec_j_Segment_cp2__edge.Dispose();
                hvec_j_Segment_cp2__weekedge.Dispose();
                hvec_j_Segment_cp2__small.Dispose();
                hvec_j_Segment_cp2__unevbg.Dispose();
                hvec_j_Segment_cp2__belowcorpart.Dispose();
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The same locals and vectors are disposed before the exception leaves the method,
                // so HALCON objects held by the partial run are released.
                ho_AllResultRegs.Dispose();
                ho_TempRegion_cp2__edge.Dispose();
                ho_TempRegion_cp2__weekedge.Dispose();
                ho_TempRegion_cp2__small.Dispose();
                ho_TempRegion_cp2__unevbg.Dispose();
                ho_TempRegion_cp2__belowcorpart.Dispose();
                hvec_j_Segments_in_image.Dispose();
                hvec_j_Segments_cp2__edge.Dispose();
                hvec_j_Segments_cp2__weekedge.Dispose();
                hvec_j_Segments_cp2__small.Dispose();
                hvec_j_Segments_cp2__unevbg.Dispose();
                hvec_j_Segments_cp2__belowcorpart.Dispose();
                hvec_j_Segment_cp2__edge.Dispose();
                hvec_j_Segment_cp2__weekedge.Dispose();
                hvec_j_Segment_cp2__small.Dispose();
                hvec_j_Segment_cp2__unevbg.Dispose();
                hvec_j_Segment_cp2__belowcorpart.Dispose();

                // After cleanup, the HALCON exception is passed on to the caller unchanged, and no
                // status code is returned on this path.
                throw HDevExpDefaultException;
            }
        }
    }
}
