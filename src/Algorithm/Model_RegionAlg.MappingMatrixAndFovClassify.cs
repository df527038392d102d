/*
 * Computes a 2D mapping matrix for one taught inspection position, and groups image files by field
 * of view. For a frame position, HTV_confirm_mapping_matrix_1 loads the saved regions, matching
 * models and recipe parameters, and locates the frame in the golden image. For an IC position it
 * first does the same for the frame named in OnWhat.tup, moves the IC placement region with that
 * result, and matches the IC model there. The rigid transform of the IC match is then returned.
 * Every model handle it reads is cleared before it returns from a location attempt.
 * HTV_Fov_ImageFiles_Classify lists the image files found under each directory that belongs to one
 * requested Fov name.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    public partial class Model_RegionAlg
    {
        /// <summary>
        /// Model and recipe files are found under i_ModelPath + i_PosTo and i_RecipePath + i_PosTo.
        /// The i_Imgs tuple must hold the images named by the stored Image_Index values. o_ErrCode
        /// is -1 for bad input, 1 for a location failure or an unknown position, and 0 on success.
        /// On every early return the -2 sentinel values set at the start stay in o_HomMat2D and
        /// o_frameLocPara.
        /// </summary>
        public static void HTV_confirm_mapping_matrix_1(HObject ho_i_Imgs, HObject ho_i_SearchReg, HTuple hv_i_ModelPath, HTuple hv_i_RecipePath, HTuple hv_i_PosTo, out HTuple hv_o_HomMat2D, out HTuple hv_o_frameLocPara, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {
            // Local iconic variables

            HObject ho_regionFrame, ho_FrameRegion = null;
            HObject ho_ImageGolden, ho_PlaceRegionInGolden, ho_PlaceRegionInGoldenDilated;
            HObject ho_ImageGoldenReduced;

            // Local control variables

            HTuple hv_TypeIsString = null, hv_FrameModel = null;
            HTuple hv_IcModel = null, hv_IndicesPath = null, hv_ModelTypePath = null;
            HTuple hv_MinMatchScore = new HTuple();
            HTuple hv_AngleStart = new HTuple(), hv_AngleExt = new HTuple();
            HTuple hv_ModelNum = new HTuple(), hv_DilationSize = new HTuple();
            HTuple hv_ExistFlag = new HTuple(), hv_ImageIndices = new HTuple();
            HTuple hv_ModelType = new HTuple(), hv_ListNames = new HTuple();
            HTuple hv_FileIndices = new HTuple(), hv_ModelHandle = new HTuple();
            HTuple hv_i = new HTuple(), hv_RecipeFilePath = new HTuple();
            HTuple hv_MappingMatrix = new HTuple(), hv_OnWhat = new HTuple();
            HTuple hv_IcImageIndices = new HTuple(), hv_IcModelType = new HTuple();
            HTuple hv_IcModelHandle = new HTuple(), hv_IcDilationSize = new HTuple();
            HTuple hv_IcMinMatchScore = new HTuple(), hv_IcAngleStart = new HTuple();
            HTuple hv_IcAngleExt = new HTuple(), hv_IcModelNum = new HTuple();
            HTuple hv_DilationCode = new HTuple(), hv_DilationStr = new HTuple();
            HTuple hv_err = new HTuple(), hv_ErrStr = new HTuple();
            HTuple hv_LocPara = new HTuple(), hv_LocScore = new HTuple();
            HTuple hv_LocErr = new HTuple(), hv_LocErrStr = new HTuple();
            HTuple hv_HomMat2D = new HTuple();
            HTupleVector hVectorXmlDocu = new HTupleVector(2);
            HTupleVector hVectorSubWin = new HTupleVector(3);
            HTupleVector hVectorParaDic = new HTupleVector(2);
            // Initialize local and output iconic variables
            HOperatorSet.GenEmptyObj(out ho_regionFrame);
            HOperatorSet.GenEmptyObj(out ho_FrameRegion);
            HOperatorSet.GenEmptyObj(out ho_ImageGolden);
            HOperatorSet.GenEmptyObj(out ho_PlaceRegionInGolden);
            HOperatorSet.GenEmptyObj(out ho_PlaceRegionInGoldenDilated);
            HOperatorSet.GenEmptyObj(out ho_ImageGoldenReduced);
            // The sentinels give the six entries of a 2x3 affine matrix and three pose values
            // (row, column, angle) a known content, so callers can tell an unfinished result from
            // a real one.
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";
            hv_o_HomMat2D = new HTuple();
            hv_o_HomMat2D[0] = -2;
            hv_o_HomMat2D[1] = -2;
            hv_o_HomMat2D[2] = -2;
            hv_o_HomMat2D[3] = -2;
            hv_o_HomMat2D[4] = -2;
            hv_o_HomMat2D[5] = -2;
            hv_o_frameLocPara = new HTuple();
            hv_o_frameLocPara[0] = -2;
            hv_o_frameLocPara[1] = -2;
            hv_o_frameLocPara[2] = -2;

            // The model path is checked before any file access, because every later path is built
            // by appending to it.
            HOperatorSet.TupleIsString(hv_i_ModelPath, out hv_TypeIsString);
            

            //test input !
            if ((int)(new HTuple(hv_TypeIsString.TupleEqual("false"))).TupleOr(new HTuple(hv_i_ModelPath.TupleLength()).TupleEqual(
                0)) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_ModelPath must be a string and the para |i_ModelPath| must greater than 0";
                ho_regionFrame.Dispose();
                ho_FrameRegion.Dispose();
                ho_ImageGolden.Dispose();
                ho_PlaceRegionInGolden.Dispose();
                ho_PlaceRegionInGoldenDilated.Dispose();
                ho_ImageGoldenReduced.Dispose();



                return;
            }
            // i_PosTo is both a directory name and the selector between the frame and IC branches,
            // so it is checked the same way.
            HOperatorSet.TupleIsString(hv_i_PosTo, out hv_TypeIsString);
            if ((int)(new HTuple(hv_TypeIsString.TupleEqual("false"))).TupleOr(new HTuple(hv_i_PosTo.TupleLength()).TupleEqual(
                0)) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_PosTo must be a string and the para |i_PosTo| must greater than 0";
                ho_regionFrame.Dispose();
                ho_FrameRegion.Dispose();
                ho_ImageGolden.Dispose();
                ho_PlaceRegionInGolden.Dispose();
                ho_PlaceRegionInGoldenDilated.Dispose();
                ho_ImageGoldenReduced.Dispose();



                return;
            }
            // TupleRegexpTest yields the number of matching elements, and any nonzero count is
            // used as true. The frame test is done first, so a name that matches both patterns
            // takes the frame branch.
            HOperatorSet.TupleRegexpTest(hv_i_PosTo, "Frame*", out hv_FrameModel);
            HOperatorSet.TupleRegexpTest(hv_i_PosTo, "IC*", out hv_IcModel);


            // The pieces are joined without any separator being added, so i_ModelPath must already
            // end in one. For example, "models/" + "Frame1" gives "models/Frame1/".
            hv_IndicesPath = hv_i_ModelPath + hv_i_PosTo + "/";
            // Frame branch: the frame is located directly, and its locator writes o_HomMat2D
            // itself.
            if ((int)(hv_FrameModel) != 0)
            {
                // Both region files are optional. A missing file leaves an empty region, and that
                // empty region is what the locator receives.
                hv_ModelTypePath = hv_IndicesPath + "Match_Region.reg";
                HOperatorSet.FileExists(hv_ModelTypePath, out hv_ExistFlag);
                if ((int)(hv_ExistFlag) != 0)
                {
                    ho_FrameRegion.Dispose();
                    HOperatorSet.ReadRegion(out ho_FrameRegion, hv_ModelTypePath);
                }
                else
                {
                    ho_FrameRegion.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_FrameRegion);
                }
                //get region
                hv_ModelTypePath = hv_IndicesPath + "FrameRegion.reg";
                HOperatorSet.FileExists(hv_ModelTypePath, out hv_ExistFlag);
                if ((int)(hv_ExistFlag) != 0)
                {
                    ho_regionFrame.Dispose();
                    HOperatorSet.ReadRegion(out ho_regionFrame, hv_ModelTypePath);
                }
                else
                {
                    ho_regionFrame.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_regionFrame);
                }



                // Image_Index.tup selects which input image the model was taught on.
                // Model_Type.tup holds the model kind that decides how each model file is read.
                hv_ModelTypePath = hv_IndicesPath + "Image_Index.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_ImageIndices);
                hv_ModelTypePath = hv_IndicesPath + "Model_Type.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_ModelType);
                //获取模板数量
                HOperatorSet.ListFiles(hv_IndicesPath, "files", out hv_ListNames);
                // Every file name that matches "PosModel.*" counts as one model. This allows
                // several models for one frame.
                HOperatorSet.TupleRegexpSelect(hv_ListNames, "PosModel.*", out hv_FileIndices);
                hv_ModelHandle = new HTuple();
                hv_i = 0;
                // Handles are appended in listing order. If the type is neither "ncc" nor "shape",
                // no handle is added, and the handle tuple can end up empty.
                while ((int)(hv_i) <= (int)((new HTuple(hv_FileIndices.TupleLength())) - 1))
                {
                    hv_ModelTypePath = hv_FileIndices.TupleSelect(hv_i);
                    if ((int)(new HTuple(hv_ModelType.TupleEqual("ncc"))) != 0)
                    {
                        HOperatorSet.ReadNccModel(hv_ModelTypePath, out hv_ListNames);
                        hv_ModelHandle = hv_ModelHandle.TupleConcat(hv_ListNames);
                    }
                    else if ((int)(new HTuple(hv_ModelType.TupleEqual("shape"))) != 0)
                    {
                        HOperatorSet.ReadShapeModel(hv_ModelTypePath, out hv_ListNames);
                        hv_ModelHandle = hv_ModelHandle.TupleConcat(hv_ListNames);
                    }
                    hv_i = hv_i + 1;
                }


                ////read param
                hv_RecipeFilePath = hv_i_RecipePath + hv_i_PosTo + "/FrameRecipe.xml";
                // Location parameters come from the recipe tree, not the model tree. They are read
                // from FrameRecipe.xml of the same position.
                fread_xml_to_vector(hv_RecipeFilePath, out hVectorXmlDocu);

                get_subvector_param(hVectorXmlDocu,
                                                        "FrameLocateParameter",
                                                        "/FrameLocateParameter",
                                                        out hVectorSubWin);
                // Only the first FrameLocateParameter block is used. Each value is then looked up
                // by name from it.
                hVectorParaDic          = hVectorSubWin[0];                                                                    

                get_vector_param_value(hVectorParaDic, "MinMatchScore", out hv_MinMatchScore);
                get_vector_param_value(hVectorParaDic, "AngleStart", out hv_AngleStart);
                get_vector_param_value(hVectorParaDic, "AngleExt", out hv_AngleExt);
                get_vector_param_value(hVectorParaDic, "MatchNum", out hv_ModelNum);                                                                               
                get_vector_param_value(hVectorParaDic, "DilationSize", out hv_DilationSize);

                //获取golden图
                ho_ImageGolden.Dispose();
                // HALCON object indices start at 1, so a stored index of 2 selects the second
                // image in i_Imgs. Only the first entry of the index tuple is used.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_ImageGolden, ((hv_ImageIndices.TupleSelect(0))));
                //模板定位
                HTV_multi_match_region_location_frame(ho_ImageGolden, ho_i_SearchReg,
                                                        ho_FrameRegion, ho_regionFrame,
                                                        hv_ModelType, hv_ModelHandle,
                                                        hv_DilationSize, hv_MinMatchScore,
                                                        hv_AngleStart, hv_AngleExt,
                                                        hv_ModelNum,out hv_o_frameLocPara, 
                                                        out hv_o_HomMat2D, out hv_HomMat2D,
                                                        out hv_err, out hv_ErrStr);

                // The locator has already written o_frameLocPara and o_HomMat2D, so on success
                // nothing more is copied here. Any nonzero error code is reported as error code 1,
                // and the locator's own message is dropped.
                if ((int)(new HTuple(hv_err.TupleNotEqual(0))) != 0)
                {
                    // The models are cleared before the early return. The success path below
                    // clears them too, so no path keeps the handles.
                    PRITAVEL_clear_model(hv_ModelHandle, hv_ModelType);
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Pos location is fail!";
                    ho_regionFrame.Dispose();
                    ho_FrameRegion.Dispose();
                    ho_ImageGolden.Dispose();
                    ho_PlaceRegionInGolden.Dispose();
                    ho_PlaceRegionInGoldenDilated.Dispose();
                    ho_ImageGoldenReduced.Dispose();



                    return;
                }
                // Handles are released here after a successful location.
                PRITAVEL_clear_model(hv_ModelHandle, hv_ModelType);

            }
            else if ((int)(hv_IcModel) != 0)
            {
                // IC branch: the IC placement region must exist, because it is read without the
                // existence check used for frame regions. It is later moved into the current image
                // by the frame result.
                hv_ModelTypePath = hv_IndicesPath + "Match_Region.reg";
                ho_PlaceRegionInGolden.Dispose();
                HOperatorSet.ReadRegion(out ho_PlaceRegionInGolden, hv_ModelTypePath);
                hv_ModelTypePath = hv_IndicesPath + "Image_Index.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_IcImageIndices);
                hv_ModelTypePath = hv_IndicesPath + "Model_Type.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_IcModelType);
                // An IC position has a single model file, named PosModel.dat, unlike the frame,
                // which has a listed set. It is read as NCC or shape according to its own
                // Model_Type.tup.
                hv_ModelTypePath = hv_IndicesPath + "PosModel.dat";
                if ((int)(new HTuple(hv_IcModelType.TupleEqual("ncc"))) != 0)
                {
                    HOperatorSet.ReadNccModel(hv_ModelTypePath, out hv_IcModelHandle);
                }
                else if ((int)(new HTuple(hv_IcModelType.TupleEqual("shape"))) != 0)
                {
                    HOperatorSet.ReadShapeModel(hv_ModelTypePath, out hv_IcModelHandle);
                }
                // OnWhat.tup names the frame position the IC sits on. Its value is reused below as
                // a directory name in both the model tree and the recipe tree.
                hv_ModelTypePath = hv_IndicesPath + "OnWhat.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_OnWhat);


                //read param
                hv_RecipeFilePath = hv_i_RecipePath + hv_i_PosTo + "/IcRecipe.xml";
                // The IC match parameters come from the GoldenModelInspectParameter block of
                // IcRecipe.xml. Only its first block is used.
                fread_xml_to_vector(hv_RecipeFilePath, out hVectorXmlDocu);

                get_subvector_param(hVectorXmlDocu,
                                                        "GoldenModelInspectParameter",
                                                        "/GoldenModelInspectParameter",
                                                        out hVectorSubWin);
                hVectorParaDic          = hVectorSubWin[0];
                
                get_vector_param_value(hVectorParaDic, "DilationSize", out hv_IcDilationSize);
                get_vector_param_value(hVectorParaDic, "MinMatchScore", out hv_IcMinMatchScore);
                get_vector_param_value(hVectorParaDic, "AngleStart", out hv_IcAngleStart);
                get_vector_param_value(hVectorParaDic, "AngleExt", out hv_IcAngleExt);
                get_vector_param_value(hVectorParaDic, "MatchNum", out hv_IcModelNum);             

                // From here on, hv_IndicesPath points to the frame named by OnWhat. The frame
                // loading below repeats the frame branch, but for that directory.
                hv_IndicesPath = hv_i_ModelPath + hv_OnWhat + "/";
                hv_ModelTypePath = hv_IndicesPath + "Match_Region.reg";
                HOperatorSet.FileExists(hv_ModelTypePath, out hv_ExistFlag);
                if ((int)(hv_ExistFlag) != 0)
                {
                    ho_FrameRegion.Dispose();
                    HOperatorSet.ReadRegion(out ho_FrameRegion, hv_ModelTypePath);
                }
                else
                {
                    ho_FrameRegion.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_FrameRegion);
                }

                hv_ModelTypePath = hv_IndicesPath + "FrameRegion.reg";
                HOperatorSet.FileExists(hv_ModelTypePath, out hv_ExistFlag);
                if ((int)(hv_ExistFlag) != 0)
                {
                    ho_regionFrame.Dispose();
                    HOperatorSet.ReadRegion(out ho_regionFrame, hv_ModelTypePath);
                }
                else
                {
                    ho_regionFrame.Dispose();
                    HOperatorSet.GenEmptyObj(out ho_regionFrame);
                }



                // These frame tuples overwrite the general variables, while the IC values are kept
                // in their own Ic-prefixed variables for the match step.
                hv_ModelTypePath = hv_IndicesPath + "Image_Index.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_ImageIndices);
                hv_ModelTypePath = hv_IndicesPath + "Model_Type.tup";
                HOperatorSet.ReadTuple(hv_ModelTypePath, out hv_ModelType);
                //获取模板数量
                HOperatorSet.ListFiles(hv_IndicesPath, "files", out hv_ListNames);
                HOperatorSet.TupleRegexpSelect(hv_ListNames, "PosModel.*", out hv_FileIndices);
                //ModelType:['shape','ncc']
                hv_ModelHandle = new HTuple();
                hv_i = 0;
                while ((int)(hv_i) <= (int)((new HTuple(hv_FileIndices.TupleLength())) - 1))
                {
                    hv_ModelTypePath = hv_FileIndices.TupleSelect(hv_i);
                    if ((int)(new HTuple(hv_ModelType.TupleEqual("ncc"))) != 0)
                    {
                        HOperatorSet.ReadNccModel(hv_ModelTypePath, out hv_ListNames);
                        hv_ModelHandle = hv_ModelHandle.TupleConcat(hv_ListNames);
                    }
                    else if ((int)(new HTuple(hv_ModelType.TupleEqual("shape"))) != 0)
                    {
                        HOperatorSet.ReadShapeModel(hv_ModelTypePath, out hv_ListNames);
                        hv_ModelHandle = hv_ModelHandle.TupleConcat(hv_ListNames);
                    }
                    hv_i = hv_i + 1;
                }


                ////read param
                hv_RecipeFilePath = hv_i_RecipePath + hv_OnWhat + "/FrameRecipe.xml";
                fread_xml_to_vector(hv_RecipeFilePath, out hVectorXmlDocu);

                get_subvector_param(hVectorXmlDocu,
                                                        "FrameLocateParameter",
                                                        "/FrameLocateParameter",
                                                        out hVectorSubWin);
                hVectorParaDic          = hVectorSubWin[0];

                get_vector_param_value(hVectorParaDic, "MinMatchScore", out hv_MinMatchScore);
                get_vector_param_value(hVectorParaDic, "AngleStart", out hv_AngleStart);
                get_vector_param_value(hVectorParaDic, "AngleExt", out hv_AngleExt);
                get_vector_param_value(hVectorParaDic, "MatchNum", out hv_ModelNum);                                                                               
                get_vector_param_value(hVectorParaDic, "DilationSize", out hv_DilationSize);                
                

                //获取golden图
                ho_ImageGolden.Dispose();
                // The frame is located on the image taught for the frame, which can differ from
                // the IC image selected later. Here the frame matrix goes to hv_MappingMatrix, not
                // to o_HomMat2D, because it is only an intermediate step.
                HOperatorSet.SelectObj(ho_i_Imgs, out ho_ImageGolden, ((hv_ImageIndices.TupleSelect(0))));
                //模板定位
                HTV_multi_match_region_location_frame(ho_ImageGolden, ho_i_SearchReg,
                                                        ho_FrameRegion, ho_regionFrame,
                                                        hv_ModelType, hv_ModelHandle,
                                                        hv_DilationSize, hv_MinMatchScore,
                                                        hv_AngleStart, hv_AngleExt,
                                                        hv_ModelNum, out hv_o_frameLocPara,
                                                        out hv_MappingMatrix, out hv_HomMat2D, 
                                                        out hv_err, out hv_ErrStr);
                //计算映射矩阵
                if ((int)(new HTuple(hv_err.TupleEqual(0))) != 0)
                {
                    // The IC placement region was drawn in golden coordinates. Applying the frame
                    // mapping matrix moves it to where the frame lies in the current image.
                    ho_PlaceRegionInGoldenDilated.Dispose();
                    HOperatorSet.AffineTransRegion(ho_PlaceRegionInGolden, out ho_PlaceRegionInGoldenDilated, hv_MappingMatrix, "nearest_neighbor");

                    ho_ImageGoldenReduced.Dispose();
                    // Growing the moved region by the IC DilationSize gives the IC search some
                    // room around the expected place. Despite its name, ho_ImageGoldenReduced
                    // holds this grown region.
                    HTV_region_dilation(ho_PlaceRegionInGoldenDilated, out ho_ImageGoldenReduced,
                                    hv_IcDilationSize, out hv_DilationCode, out hv_DilationStr);

                    ho_ImageGolden.Dispose();
                    // ho_ImageGolden is replaced by the image taught for the IC model, which is
                    // selected by the first IC image index.
                    HOperatorSet.SelectObj(ho_i_Imgs, out ho_ImageGolden, (hv_IcImageIndices.TupleSelect(0)));

                    // The IC model is matched only inside the grown region. On success hv_LocPara
                    // starts with row, column and angle.
                    HTV_Loc_Match(ho_ImageGolden, ho_ImageGoldenReduced,
                                    hv_IcModelType, hv_IcModelHandle,
                                    hv_IcMinMatchScore, hv_IcAngleStart,
                                    hv_IcAngleExt, hv_IcModelNum,
                                    out hv_LocPara, out hv_LocScore,
                                    out hv_LocErr, out hv_LocErrStr);
                    if ((int)(new HTuple(hv_LocErr.TupleEqual(0))) != 0)
                    {
                        // The transform moves the origin at angle 0 to the found pose. For
                        // example, LocPara (100, 200, 0) gives [1, 0, 100, 0, 1, 200], a pure
                        // shift of 100 rows and 200 columns.
                        HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_LocPara.TupleSelect(
                            0), hv_LocPara.TupleSelect(1), hv_LocPara.TupleSelect(2), out hv_o_HomMat2D);
                    }
                    else
                    {
                        // When the IC match fails, the frame handles and the IC handles are both
                        // cleared.
                        PRITAVEL_clear_model(hv_ModelHandle, hv_ModelType);
                        PRITAVEL_clear_model(hv_IcModelHandle, hv_IcModelType);
                        hv_o_ErrCode = 1;
                        hv_o_ErrStr = "Pos location is fail!";
                        ho_regionFrame.Dispose();
                        ho_FrameRegion.Dispose();
                        ho_ImageGolden.Dispose();
                        ho_PlaceRegionInGolden.Dispose();
                        ho_PlaceRegionInGoldenDilated.Dispose();
                        ho_ImageGoldenReduced.Dispose();



                        return;
                    }
                }
                else
                {
                    // This branch is reached when the frame under the IC was not found. The IC
                    // match is then skipped, and both sets of handles are released before
                    // returning.
                    PRITAVEL_clear_model(hv_ModelHandle, hv_ModelType);
                    PRITAVEL_clear_model(hv_IcModelHandle, hv_IcModelType);
                    hv_o_ErrCode = 1;
                    hv_o_ErrStr = "Pos location is fail!";
                    ho_regionFrame.Dispose();
                    ho_FrameRegion.Dispose();
                    ho_ImageGolden.Dispose();
                    ho_PlaceRegionInGolden.Dispose();
                    ho_PlaceRegionInGoldenDilated.Dispose();
                    ho_ImageGoldenReduced.Dispose();



                    return;
                }

                // On the success path both the frame and IC handles are released here.
                PRITAVEL_clear_model(hv_ModelHandle, hv_ModelType);
                PRITAVEL_clear_model(hv_IcModelHandle, hv_IcModelType);

            }
            else
            {
                // A position name that matches neither pattern loads nothing, so there is nothing
                // to clear.
                hv_o_ErrCode = 1;
                hv_o_ErrStr = "i_PosTo is not illegal!";
                ho_regionFrame.Dispose();
                ho_FrameRegion.Dispose();
                ho_ImageGolden.Dispose();
                ho_PlaceRegionInGolden.Dispose();
                ho_PlaceRegionInGoldenDilated.Dispose();
                ho_ImageGoldenReduced.Dispose();



                return;
            }

            // Only this path sets code 0. For the IC branch, o_HomMat2D holds the IC rigid
            // transform, while o_frameLocPara holds the frame pose.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "get mapping matrix successful!";
            ho_regionFrame.Dispose();
            ho_FrameRegion.Dispose();
            ho_ImageGolden.Dispose();
            ho_PlaceRegionInGolden.Dispose();
            ho_PlaceRegionInGoldenDilated.Dispose();
            ho_ImageGoldenReduced.Dispose();



            return;
        }
        /**
        *********************************************
        * \brief 得到当前范围下的图像文件
        * \param i_FovName 输入的视野名字
        * \param o_ImageFiles 文件目录
        * \param o_ErrStr 错误信息
        *********************************************/
        public static void HTV_Fov_ImageFiles_Classify(HTuple hv_i_ImageFilesPath, HTuple hv_i_FovName, out HTupleVector hvec_o_ImageFiles, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {

            // Local control variables

            HTuple hv_FilesList = new HTuple(), hv_Number = null;
            HTuple hv_FovNumber = new HTuple(), hv_FovNames = new HTuple();
            HTuple hv_FovName_no_rep = new HTuple(), hv_I = null;
            HTuple hv_Find_FovName = null, hv_FovName_file_list_index = new HTuple();
            HTuple hv_Fov_current_ImageFile = new HTuple();
            HTupleVector hvec_Fov_ImageFile = new HTupleVector(1);
            HTuple hv_Index = null, hv_FileNamesIn = new HTuple();
            //这个是函数的初始化
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing";
            //定义输出结果 预创建
            hvec_o_ImageFiles = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            // Only subdirectories are considered. Image files directly under i_ImageFilesPath are
            // never part of the result.
            HOperatorSet.ListFiles(hv_i_ImageFilesPath, "directories", out hv_FilesList);
            // The directory list is narrowed to names that match the "-Fov_*" pattern, and
            // hv_FilesList keeps that narrowed order.
            HOperatorSet.TupleRegexpSelect(hv_FilesList, "-Fov_*", out hv_FilesList);
            // The Fov name is the captured text after "Fov_" up to a backslash. hv_FovNames stays
            // parallel to hv_FilesList, so the two share the same indices.
            HOperatorSet.TupleRegexpMatch(hv_FilesList, "Fov_(.*)\\\\", out hv_FovNames);
            // If no directory gives a Fov name, the call ends with -1 and the single empty entry
            // set above.
            if ((int)(new HTuple(new HTuple(hv_FovNames.TupleLength()).TupleEqual(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "imageFile format is error";
                
                return;
            }
            hv_Number = new HTuple();
            hv_FovNumber = hv_FovNames.Clone();
            // Repeated names are removed while their first-seen order is kept. The first remaining
            // name is taken, then all its copies are removed. For example, names [1, 2, 1, 3] give
            // Number [1, 2, 3] after three passes.
            for (hv_I = 0; hv_I.Continue(new HTuple(hv_FovNames.TupleLength()) - 1, 1); hv_I = (int)hv_I + 1)
            {
                hv_Find_FovName = hv_FovNumber[0];
                hv_Number = hv_Number.TupleConcat(hv_Find_FovName);
                HOperatorSet.TupleDifference(hv_FovNumber, hv_Find_FovName, out hv_FovNumber);
                if ((int)(new HTuple(hv_FovNumber.TupleEqual(new HTuple()))) != 0)
                {
                    break;
                }
            }
            // TupleFind returns -1 when i_FovName is not among the distinct names, and that case
            // is rejected below.
            HOperatorSet.TupleFind(hv_Number, hv_i_FovName, out hv_I);
            if ((int)(new HTuple(hv_I.TupleLess(0))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "fovName is illegal";
                return;
            }
            // Because Number has no repeats, the chosen entry equals the requested Fov name. It is
            // then looked up again in the full, repeated list.
            hv_Find_FovName = hv_Number.TupleSelect(hv_I);
            //找到对应第几个fov file
            HOperatorSet.TupleFind(hv_FovNames, hv_Find_FovName, out hv_FovName_file_list_index);
            // TupleFind returns every index where the name occurs. With names [1, 2, 1, 3] and Fov
            // 1, this gives [0, 2], and so both directories are selected.
            HOperatorSet.TupleSelect(hv_FilesList, hv_FovName_file_list_index, out hv_FovName_no_rep);
            // The vector is reset to one empty entry. Each loop step below then writes its entry
            // at index 0, 1 and so on.
            hvec_Fov_ImageFile = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple()));
            hv_Fov_current_ImageFile = hv_FovName_no_rep.Clone();
            for (hv_Index = 0; hv_Index.Continue(new HTuple((hv_Fov_current_ImageFile.TupleLength()
                ) - 1), 1); hv_Index = (int)hv_Index + 1)
            {
                // Each selected directory is searched recursively for the listed image extensions.
                // The k-th vector entry gets the files of the k-th matching directory.
                list_image_files(hv_Fov_current_ImageFile.TupleSelect(hv_Index), new HTuple(".bmp").TupleConcat(
                    ".tiff").TupleConcat(".tif").TupleConcat(".jpg").TupleConcat(".jpeg").TupleConcat(
                    ".png"), "recursive", out hv_FileNamesIn);
                hvec_Fov_ImageFile[hv_Index] = new HTupleVector(hv_FileNamesIn);
            }
            // The result replaces the pre-created output, so on success the vector has one entry
            // per matching directory.
            hvec_o_ImageFiles = hvec_Fov_ImageFile.Clone();
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "Classify FovImages Success";


            return;
        }
    }
}
