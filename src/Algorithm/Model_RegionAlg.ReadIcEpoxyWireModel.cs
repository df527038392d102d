/*
 * Loads inspection recipes from disk into HALCON vectors for three kinds of inspection items, each
 * from a list of folder paths. Each method checks that the path tuple passes the string test and
 * is not empty, then loops over the folders. Per folder it fills one slot in an object vector
 * (regions, plus golden images in the IC case) and one slot in a tuple vector (parameters read
 * from .tup files). Optional files get defaults, and required files are read directly, so their
 * absence raises a HalconException. The error code is -2 during setup, -1 for rejected input and 0
 * after every folder has been read.
 */
using HalconDotNet;

namespace LFAOIRecipe.Algorithm
{
    /// <summary>
    /// store model region and other regions
    /// </summary>
    public partial class Model_RegionAlg
    {
        public static void HTV_read_ic_model(out HObjectVector hvec_o_IcObjs, HTuple hv_i_IcModelPath,
            HTuple hv_i_GoldenImgPath, out HTupleVector hvec_o_IcModels, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_EmptyObject, ho_LightField_Light_Image, ho_LightField_Dark_Image;
            HObject ho_LightField_Mean_Image, ho_DarkField_Light_Image;
            HObject ho_DarkField_Dark_Image, ho_DarkField_Mean_Image;
            HObject ho_Inspect_Region = null, ho_Match_Region = null, ho_Sub_Region = null;
            HObject ho_Reject_Region = null, ho__Light_Image, ho__Dark_Image;
            HObject ho__Mean_Image;

            // Local control variables 

            HTuple hv_FilePath = null, hv_IsStringTrue = null;
            HTuple hv_I = null, hv__SubPath = null;
            HTuple hv__ExistFile = null, hv__IsGlobalGoldenModel = new HTuple();
            HTuple hv__LightOrDarkField = new HTuple(), hv__TaskEnable = new HTuple();
            HTuple hv__Image_Index = new HTuple(), hv__OnWhat = new HTuple();
            HTuple hv__BelongToWhat = new HTuple(), hv__Model_Type = new HTuple();
            HTuple hv_IcModels_tuple = new HTuple(), hv__Model = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_EmptyObject);
            HOperatorSet.GenEmptyObj(out ho_LightField_Light_Image);
            HOperatorSet.GenEmptyObj(out ho_LightField_Dark_Image);
            HOperatorSet.GenEmptyObj(out ho_LightField_Mean_Image);
            HOperatorSet.GenEmptyObj(out ho_DarkField_Light_Image);
            HOperatorSet.GenEmptyObj(out ho_DarkField_Dark_Image);
            HOperatorSet.GenEmptyObj(out ho_DarkField_Mean_Image);
            HOperatorSet.GenEmptyObj(out ho_Inspect_Region);
            HOperatorSet.GenEmptyObj(out ho_Match_Region);
            HOperatorSet.GenEmptyObj(out ho_Sub_Region);
            HOperatorSet.GenEmptyObj(out ho_Reject_Region);
            HOperatorSet.GenEmptyObj(out ho__Light_Image);
            HOperatorSet.GenEmptyObj(out ho__Dark_Image);
            HOperatorSet.GenEmptyObj(out ho__Mean_Image);
            hvec_o_IcObjs = new HObjectVector((HTuple)2);
            try
            {
                //(1)read golden images
                ho_EmptyObject.Dispose();
                HOperatorSet.GenEmptyObj(out ho_EmptyObject);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The output starts with one slot holding one empty object, so a caller still
                    // gets a well-formed nested vector on the -1 early return. dh.Add marks the
                    // temporary vectors for disposal when the using block ends, and dh.Take keeps
                    // the final result out of that disposal.
                    hvec_o_IcObjs = dh.Take(dh.Add(new HObjectVector((HTuple)2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_EmptyObject)))));
                }
                // The models output gets a matching placeholder with one empty tuple. Loop
                // iterations later overwrite slot I.
                hvec_o_IcModels = new HTupleVector(2).Insert(0, new HTupleVector(1).Insert(0,
                    new HTupleVector(new HTuple())));
                // Stays -2 only if execution leaves before the success assignment near the end of
                // the method.
                hv_o_ErrCode = -2;
                hv_o_ErrStr = "initializing!";
                // Input is rejected when the string test compares equal to "false" or when the
                // path tuple has no elements. An empty tuple would otherwise give a loop that
                // never runs and still reports success.
                HOperatorSet.TupleIsString(hv_i_IcModelPath, out hv_IsStringTrue);
                if ((int)(new HTuple(hv_IsStringTrue.TupleEqual("false")).TupleOr(new HTuple(new HTuple(hv_i_IcModelPath.TupleLength()).TupleEqual(
                    0)))) != 0)
                {
                    hv_o_ErrCode = -1;
                    hv_o_ErrStr = "the para i_IcModelPath must be a string and the para |i_IcModelPath|                  must greater than 0";
                    // Every local object was created with GenEmptyObj above, so each of them must
                    // be released on this early return as well.
                    ho_EmptyObject.Dispose();

                    ho_LightField_Light_Image.Dispose();
                    ho_LightField_Dark_Image.Dispose();
                    ho_LightField_Mean_Image.Dispose();
                    ho_DarkField_Light_Image.Dispose();
                    ho_DarkField_Dark_Image.Dispose();
                    ho_DarkField_Mean_Image.Dispose();
                    ho_Inspect_Region.Dispose();
                    ho_Match_Region.Dispose();
                    ho_Sub_Region.Dispose();
                    ho_Reject_Region.Dispose();
                    ho__Light_Image.Dispose();
                    ho__Dark_Image.Dispose();
                    ho__Mean_Image.Dispose();

                    return;
                }
                // The folder path is joined with plain string concatenation, so i_GoldenImgPath
                // must end in a separator. For example, "golden/" gives
                // "golden/LightField/Light_Image.tiff".
                hv_FilePath = hv_i_GoldenImgPath + ((("LightField/" + "Light_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                // Golden images are optional. A missing file leaves that variable as the empty
                // object created at the start.
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_LightField_Light_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_LightField_Light_Image, hv_FilePath);
                }
                hv_FilePath = hv_i_GoldenImgPath + ((("LightField/" + "Dark_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_LightField_Dark_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_LightField_Dark_Image, hv_FilePath);
                }
                hv_FilePath = hv_i_GoldenImgPath + ((("LightField/" + "Mean_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_LightField_Mean_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_LightField_Mean_Image, hv_FilePath);
                }
                hv_FilePath = hv_i_GoldenImgPath + ((("DarkField/" + "Light_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_DarkField_Light_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_DarkField_Light_Image, hv_FilePath);
                }
                hv_FilePath = hv_i_GoldenImgPath + ((("DarkField/" + "Dark_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_DarkField_Dark_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_DarkField_Dark_Image, hv_FilePath);
                }
                hv_FilePath = hv_i_GoldenImgPath + ((("DarkField/" + "Mean_Image") + ".") + "tiff");
                HOperatorSet.FileExists(hv_FilePath, out hv_IsStringTrue);
                if ((int)hv_IsStringTrue != 0)
                {
                    ho_DarkField_Mean_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_DarkField_Mean_Image, hv_FilePath);
                }
                //(2)read total models
                hv_I = 0;
                // Runs from I = 0 to |i_IcModelPath| - 1. With three paths, it fills slots 0, 1
                // and 2 of both output vectors.
                for (; (int)hv_I <= (int)(new HTuple(hv_i_IcModelPath.TupleLength()) - 1); hv_I = (int)hv_I + 1)
                {
                    hv__SubPath = hv_i_IcModelPath.TupleSelect(hv_I);
                    // Reset for each model so this folder's values are not appended to the
                    // previous model's tuple.
                    hv_IcModels_tuple = new HTuple();
                    // Inspect, Match and Sub regions are required. ReadRegion throws if a file is
                    // missing, which leads to the catch block. Each old region is disposed before
                    // the read so the previous iteration's object is released.
                    hv_FilePath = hv__SubPath + "Inspect_Region.reg";
                    ho_Inspect_Region.Dispose();
                    HOperatorSet.ReadRegion(out ho_Inspect_Region, hv_FilePath);
                    hv_FilePath = hv__SubPath + "Match_Region.reg";
                    ho_Match_Region.Dispose();
                    HOperatorSet.ReadRegion(out ho_Match_Region, hv_FilePath);
                    hv_FilePath = hv__SubPath + "Sub_Region.reg";
                    ho_Sub_Region.Dispose();
                    HOperatorSet.ReadRegion(out ho_Sub_Region, hv_FilePath);
                    hv_FilePath = hv__SubPath + "Reject_Region.reg";
                    // The reject region is optional. An empty object keeps index 3 of the object
                    // slot filled, so the positions of the images after it do not shift.
                    HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                    if ((int)hv__ExistFile != 0)
                    {
                        ho_Reject_Region.Dispose();
                        HOperatorSet.ReadRegion(out ho_Reject_Region, hv_FilePath);
                    }
                    else
                    {
                        ho_Reject_Region.Dispose();
                        HOperatorSet.GenEmptyObj(out ho_Reject_Region);
                    }
                    // When IsGlobalGoldenModel.tup is missing, the value defaults to 0, which
                    // selects the shared golden images.
                    hv_FilePath = hv__SubPath + "IsGlobalGoldenModel.tup";
                    HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                    if ((int)hv__ExistFile != 0)
                    {
                        HOperatorSet.ReadTuple(hv_FilePath, out hv__IsGlobalGoldenModel);
                    }
                    else
                    {
                        hv__IsGlobalGoldenModel = 0;
                    }
                    // A value of 0 means the shared golden set is used, and LightOrDarkField.tup
                    // then chooses which half of it. Any other value reads images from the model's
                    // own folder.
                    if ((int)(new HTuple(hv__IsGlobalGoldenModel.TupleEqual(0))) != 0)
                    {
                        hv_FilePath = hv__SubPath + "LightOrDarkField.tup";
                        HOperatorSet.ReadTuple(hv_FilePath, out hv__LightOrDarkField);
                        // 0 selects the LightField images, and any other value selects the
                        // DarkField images.
                        if ((int)(new HTuple(hv__LightOrDarkField.TupleEqual(0))) != 0)
                        {
                            ho__Light_Image.Dispose();
                            // CopyObj(1, -1) copies every object in the golden image. Disposing
                            // _Light_Image on a later iteration then releases only the copy and
                            // leaves the golden image intact for other models.
                            ho__Light_Image = ho_LightField_Light_Image.CopyObj(1,
                                -1);
                            ho__Dark_Image.Dispose();
                            ho__Dark_Image = ho_LightField_Dark_Image.CopyObj(1, -1);
                            ho__Mean_Image.Dispose();
                            ho__Mean_Image = ho_LightField_Mean_Image.CopyObj(1, -1);
                        }
                        else
                        {
                            ho__Light_Image.Dispose();
                            ho__Light_Image = ho_DarkField_Light_Image.CopyObj(1,
                                -1);
                            ho__Dark_Image.Dispose();
                            ho__Dark_Image = ho_DarkField_Dark_Image.CopyObj(1, -1);
                            ho__Mean_Image.Dispose();
                            ho__Mean_Image = ho_DarkField_Mean_Image.CopyObj(1, -1);
                        }
                    }
                    else
                    {
                        // Per-model images come from the model folder itself, for example
                        // "<subpath>Light_Image.tiff". Each image is replaced only when its file
                        // exists.
                        hv_FilePath = hv__SubPath + "Light_Image" + ".tiff";
                        HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                        if ((int)hv__ExistFile != 0)
                        {
                            ho__Light_Image.Dispose();
                            HOperatorSet.ReadImage(out ho__Light_Image, hv_FilePath);
                        }
                        hv_FilePath = hv__SubPath + "Dark_Image" + ".tiff";
                        HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                        if ((int)hv__ExistFile != 0)
                        {
                            ho__Dark_Image.Dispose();
                            HOperatorSet.ReadImage(out ho__Dark_Image, hv_FilePath);
                        }
                        hv_FilePath = hv__SubPath + "Mean_Image" + ".tiff";
                        HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                        if ((int)hv__ExistFile != 0)
                        {
                            ho__Mean_Image.Dispose();
                            HOperatorSet.ReadImage(out ho__Mean_Image, hv_FilePath);
                        }
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        // Builds the seven-element object slot for this model. The Insert indices
                        // 0 to 6 fix the order that consumers of hvec_o_IcObjs index by.
                        hvec_o_IcObjs[hv_I] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Inspect_Region))).Insert(1, dh.Add(new HObjectVector(ho_Match_Region))).Insert(2, dh.Add(new HObjectVector(ho_Sub_Region))).Insert(3, dh.Add(new HObjectVector(ho_Reject_Region))).Insert(4, dh.Add(new HObjectVector(ho__Light_Image))).Insert(5, dh.Add(new HObjectVector(ho__Dark_Image))).Insert(6, dh.Add(new HObjectVector(ho__Mean_Image))));
                    }
                    // TaskEnable, Image_Index, OnWhat and Model_Type are required tuples, so
                    // ReadTuple throws if any of them is missing.
                    hv_FilePath = hv__SubPath + "TaskEnable.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__TaskEnable);
                    hv_FilePath = hv__SubPath + "Image_Index.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Image_Index);
                    hv_FilePath = hv__SubPath + "OnWhat.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__OnWhat);
                    // BelongToWhat is optional and falls back to the string "None".
                    hv_FilePath = hv__SubPath + "BelongToWhat.tup";
                    HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                    if ((int)hv__ExistFile != 0)
                    {
                        HOperatorSet.ReadTuple(hv_FilePath, out hv__BelongToWhat);
                    }
                    else
                    {
                        hv__BelongToWhat = "None";
                    }
                    hv_FilePath = hv__SubPath + "Model_Type.tup";
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Model_Type);
                    // The same PosModel.dat path is passed to whichever reader matches Model_Type.
                    // "ncc" loads an NCC model and "shape" loads a shape model.
                    hv_FilePath = hv__SubPath + "PosModel.dat";
                    if ((int)(new HTuple(hv__Model_Type.TupleEqual("ncc"))) != 0)
                    {
                        HOperatorSet.ReadNccModel(hv_FilePath, out hv__Model);
                    }
                    if ((int)(new HTuple(hv__Model_Type.TupleEqual("shape"))) != 0)
                    {
                        HOperatorSet.ReadShapeModel(hv_FilePath, out hv__Model);
                    }

                    // The four parts are concatenated into one flat tuple with no separators.
                    // Consumers must therefore know each part's length. If OnWhat has one element,
                    // the layout is: index 0 OnWhat, 1 Model_Type, 2 model handle, and 3 onward
                    // BelongToWhat. The loaded model is reachable afterwards only through this
                    // entry.
                    hv_IcModels_tuple = hv_IcModels_tuple.TupleConcat(hv__OnWhat);
                    hv_IcModels_tuple = hv_IcModels_tuple.TupleConcat(hv__Model_Type);
                    hv_IcModels_tuple = hv_IcModels_tuple.TupleConcat(hv__Model);
                    hv_IcModels_tuple = hv_IcModels_tuple.TupleConcat(hv__BelongToWhat);
                    // Index 0 of the slot is TaskEnable, index 1 is Image_Index and index 2 is the
                    // combined tuple.
                    hvec_o_IcModels[hv_I] = new HTupleVector(1).Insert(
                        0, new HTupleVector(hv__TaskEnable)).Insert(1,
                        new HTupleVector(hv__Image_Index)).Insert(2,
                        new HTupleVector(hv_IcModels_tuple));
                }
                // Reached only after every folder has loaded without an exception.
                hv_o_ErrCode = 0;
                hv_o_ErrStr = "read Ic models successful!";
                // The output vectors were filled from these objects inside the dispose helpers, so
                // the locals themselves are released here.
                ho_EmptyObject.Dispose();
                ho_LightField_Light_Image.Dispose();
                ho_LightField_Dark_Image.Dispose();
                ho_LightField_Mean_Image.Dispose();
                ho_DarkField_Light_Image.Dispose();
                ho_DarkField_Dark_Image.Dispose();
                ho_DarkField_Mean_Image.Dispose();
                ho_Inspect_Region.Dispose();
                ho_Match_Region.Dispose();
                ho_Sub_Region.Dispose();
                ho_Reject_Region.Dispose();
                ho__Light_Image.Dispose();
                ho__Dark_Image.Dispose();
                ho__Mean_Image.Dispose();


                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Releases every local object before rethrowing, so a failed read does not leak
                // the images and regions already loaded.
                ho_EmptyObject.Dispose();
                ho_LightField_Light_Image.Dispose();
                ho_LightField_Dark_Image.Dispose();
                ho_LightField_Mean_Image.Dispose();
                ho_DarkField_Light_Image.Dispose();
                ho_DarkField_Dark_Image.Dispose();
                ho_DarkField_Mean_Image.Dispose();
                ho_Inspect_Region.Dispose();
                ho_Match_Region.Dispose();
                ho_Sub_Region.Dispose();
                ho_Reject_Region.Dispose();
                ho__Light_Image.Dispose();
                ho__Dark_Image.Dispose();
                ho__Mean_Image.Dispose();

                // The exception goes unchanged to the caller. The error outputs keep the values
                // they had when the failure happened.
                throw HDevExpDefaultException;
            }
        }

        public static void HTV_read_epoxy_model(out HObjectVector hvec_o_EpoxyObjs,
            HTuple hv_i_EpoxyModelPath, out HTupleVector hvec_o_EpoxyModels, out HTuple hv_o_ErrCode,
            out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_Inspect_Regions, ho_Reference_Region;

            // Local control variables 

            HTuple hv_FilePath = null, hv_IsStringTrue = null;
            HTuple hv_I = null, hv_Path = new HTuple(), hv__ModelPath = new HTuple();
            HTuple hv__Image_Index = new HTuple(), hv__OnWhat = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Inspect_Regions);
            HOperatorSet.GenEmptyObj(out ho_Reference_Region);
            hvec_o_EpoxyObjs = new HObjectVector((HTuple)2);

            ho_Inspect_Regions.Dispose();
            HOperatorSet.GenEmptyObj(out ho_Inspect_Regions);
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // Placeholder slot with one empty region, so the caller gets a nested vector of
                // the expected shape even on the -1 return.
                hvec_o_EpoxyObjs = dh.Take(dh.Add(new HObjectVector((HTuple)2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Inspect_Regions)))));
            }
            // Matching placeholder for the models output, holding one empty tuple.
            hvec_o_EpoxyModels = new HTupleVector(2).Insert(0,
                new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";

            // The same rejection rule as the IC reader applies: the string test compares equal to
            // "false", or the tuple is empty.
            HOperatorSet.TupleIsString(hv_i_EpoxyModelPath, out hv_IsStringTrue);
            if ((int)(new HTuple(hv_IsStringTrue.TupleEqual("false")).TupleOr(new HTuple(new HTuple(hv_i_EpoxyModelPath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_EpoxyModelPath must be a string and the para |i_EpoxyModelPath| must greater than 0";
                ho_Inspect_Regions.Dispose();
                ho_Reference_Region.Dispose();
                return;
            }
            hv_I = 0;
            for (; (int)hv_I <= (int)(new HTuple(hv_i_EpoxyModelPath.TupleLength()) - 1); hv_I = (int)hv_I + 1)
            {

                // Each path is joined with file names directly, so it must end in a separator.
                hv_Path = hv_i_EpoxyModelPath.TupleSelect(hv_I);

                hv__ModelPath = new HTuple();
                // The region file can hold several regions in one object. It is read as a whole
                // and stored as one entry.
                hv_FilePath = hv_Path + "Inspect_Regions.reg";
                ho_Inspect_Regions.Dispose();
                HOperatorSet.ReadRegion(out ho_Inspect_Regions, hv_FilePath);
               
                // The region is disposed before each read so the previous folder's object is
                // released.
                hv_FilePath = hv_Path + "Reference_Region.reg";
                ho_Reference_Region.Dispose();
                HOperatorSet.ReadRegion(out ho_Reference_Region, hv_FilePath);
                
                // The dispose helper frees the temporary vectors. Take keeps the assembled
                // two-element slot alive in the output.
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_EpoxyObjs[hv_I] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Inspect_Regions))).Insert(1, dh.Add(new HObjectVector(ho_Reference_Region))));
                }
                // Both tuples are required. Together they form the parameter slot for this folder.
                hv_FilePath = hv_Path + "Image_Index.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__Image_Index);
              
                hv_FilePath = hv_Path + "OnWhat.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__OnWhat);
               
                // Index 0 is Image_Index and index 1 is OnWhat.
                hvec_o_EpoxyModels[hv_I] = new HTupleVector(1).Insert(
                    0, new HTupleVector(hv__Image_Index)).Insert(1,
                    new HTupleVector(hv__OnWhat));
            }
            // The locals are disposed after the loop. The output vectors were built inside the
            // dispose helpers, so only the locals are released here.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read epoxy models successful!";
            ho_Inspect_Regions.Dispose();
            ho_Reference_Region.Dispose();
            return;
        }

        public static void HTV_read_wire_model(out HObjectVector hvec_o_WireObjs, HTuple hv_i_WireModelPath,
            out HTupleVector hvec_o_WireModels, out HTuple hv_o_ErrCode, out HTuple hv_o_ErrStr)
        {



            // Local iconic variables 

            HObject ho_Wire_Start_Regions, ho_Wire_Stop_Regions;
            HObject ho_Wire_Inspect_Regions;

            // Local control variables 

            HTuple hv_FilePath = null, hv_IsStringTrue = null;
            HTuple hv_I = null, hv_Path = new HTuple(), hv__StartRegBelongToWhat = new HTuple();
            HTuple hv__StopRegBelongToWhat = new HTuple(), hv__InspectRegNum = new HTuple();
            HTuple hv__ExistFile = new HTuple(), hv__Startreg_index_after_sort = new HTuple();
            HTuple hv__Stopreg_index_after_sort = new HTuple(), hv__Startreg_need_sort = new HTuple();
            HTuple hv__Stopreg_need_sort = new HTuple(), hv__IsEnableVirtualBond = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Wire_Start_Regions);
            HOperatorSet.GenEmptyObj(out ho_Wire_Stop_Regions);
            HOperatorSet.GenEmptyObj(out ho_Wire_Inspect_Regions);
            // The object output starts as an empty depth-2 vector and is then replaced by a
            // one-slot placeholder holding an empty object.
            hvec_o_WireObjs = new HObjectVector((HTuple)2);
            ho_Wire_Start_Regions.Dispose();
            HOperatorSet.GenEmptyObj(out ho_Wire_Start_Regions);
            using (HDevDisposeHelper dh = new HDevDisposeHelper())
            {
                // The placeholder keeps the output shape valid if the input check below returns
                // early.
                hvec_o_WireObjs = dh.Take(dh.Add(new HObjectVector((HTuple)2)).Insert(0, dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Wire_Start_Regions)))));
            }
            hvec_o_WireModels = new HTupleVector(2).Insert(0,
                new HTupleVector(1).Insert(0, new HTupleVector(new HTuple())));
            hv_o_ErrCode = -2;
            hv_o_ErrStr = "initializing!";

            
            // Rejects input when the string test compares equal to "false" or the path tuple is
            // empty. Either case returns -1 before any file is touched.
            HOperatorSet.TupleIsString(hv_i_WireModelPath, out hv_IsStringTrue);
            if ((int)(new HTuple(hv_IsStringTrue.TupleEqual("false")).TupleOr(new HTuple(new HTuple(hv_i_WireModelPath.TupleLength()).TupleEqual(
                0)))) != 0)
            {
                hv_o_ErrCode = -1;
                hv_o_ErrStr = "the para i_LightOrDark must be a                 string and the para |i_WireModelPath| must greater than 0";
                ho_Wire_Start_Regions.Dispose();
                ho_Wire_Stop_Regions.Dispose();
                ho_Wire_Inspect_Regions.Dispose();
                return;
            }
            hv_I = 0;
            for (; (int)hv_I <= (int)(new HTuple(hv_i_WireModelPath.TupleLength()) - 1); hv_I = (int)hv_I + 1)
            {

                hv_Path = hv_i_WireModelPath.TupleSelect(hv_I);

               

                // All three region files are required, and each variable is disposed before it is
                // read again.
                hv_FilePath = hv_Path + "Start_Regions.reg";
                ho_Wire_Start_Regions.Dispose();
                HOperatorSet.ReadRegion(out ho_Wire_Start_Regions, hv_FilePath);
                

                hv_FilePath = hv_Path + "Stop_Regions.reg";
                ho_Wire_Stop_Regions.Dispose();
                HOperatorSet.ReadRegion(out ho_Wire_Stop_Regions, hv_FilePath);
               

                hv_FilePath = hv_Path + "Inspect_Regions.reg";
                ho_Wire_Inspect_Regions.Dispose();
                HOperatorSet.ReadRegion(out ho_Wire_Inspect_Regions, hv_FilePath);
                
                // Builds the three-element object slot for this folder. The insert order defines
                // the indices that consumers read.
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hvec_o_WireObjs[hv_I] = dh.Take(dh.Add(new HObjectVector(1)).Insert(0, dh.Add(new HObjectVector(ho_Wire_Start_Regions))).Insert(1, dh.Add(new HObjectVector(ho_Wire_Stop_Regions))).Insert(2, dh.Add(new HObjectVector(ho_Wire_Inspect_Regions))));
                }

                // IsEnableVirtualBond, StartRegBelongToWhat, StopRegBelongToWhat and InspectRegNum
                // are required, so ReadTuple throws if any file is missing.
                hv_FilePath = hv_Path + "IsEnableVirtualBond.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__IsEnableVirtualBond);
                hv_FilePath = hv_Path + "StartRegBelongToWhat.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__StartRegBelongToWhat);
                hv_FilePath = hv_Path + "StopRegBelongToWhat.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__StopRegBelongToWhat);
                hv_FilePath = hv_Path + "InspectRegNum.tup";
                HOperatorSet.ReadTuple(hv_FilePath, out hv__InspectRegNum);

                // The sort order is optional. Its default is built from the number of elements in
                // InspectRegNum, not from their values.
                hv__Startreg_index_after_sort = new HTuple();
                hv_FilePath = hv_Path + "Startreg_index_after_sort.tup";
                HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                if ((int)hv__ExistFile != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Startreg_index_after_sort);
                }
                else
                {
                    // The default is the 1-based sequence 1, 2, ..., n, where n is the length of
                    // InspectRegNum. For example, three entries give [1, 2, 3].
                    hv__Startreg_index_after_sort = HTuple.TupleGenSequence(1, new HTuple(hv__InspectRegNum.TupleLength()), 1);
                }

                // The stop order uses the same rule as the start order, so both defaults have
                // equal length.
                hv__Stopreg_index_after_sort = new HTuple();
                hv_FilePath = hv_Path + "Stopreg_index_after_sort.tup";
                HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                if ((int)hv__ExistFile != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Stopreg_index_after_sort);
                }
                else
                {
                    hv__Stopreg_index_after_sort = HTuple.TupleGenSequence(1, new HTuple(hv__InspectRegNum.TupleLength()), 1);
                }

                // The default is set before the existence check, so a missing file leaves 0.
                hv_FilePath = hv_Path + "Startreg_need_sort.tup";
                hv__Startreg_need_sort = 0;
                HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                if ((int)hv__ExistFile != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Startreg_need_sort);
                }

                hv_FilePath = hv_Path + "Stopreg_need_sort.tup";
                hv__Stopreg_need_sort = 0;
                HOperatorSet.FileExists(hv_FilePath, out hv__ExistFile);
                if ((int)hv__ExistFile != 0)
                {
                    HOperatorSet.ReadTuple(hv_FilePath, out hv__Stopreg_need_sort);
                }

                // The slot order is: 0 IsEnableVirtualBond, 1 StartRegBelongToWhat, 2
                // StopRegBelongToWhat, 3 InspectRegNum, 4 Startreg_index_after_sort, 5
                // Stopreg_index_after_sort, 6 Startreg_need_sort, 7 Stopreg_need_sort.
                hvec_o_WireModels[hv_I] = new HTupleVector(1).Insert(0,
                    new HTupleVector(hv__IsEnableVirtualBond)).Insert(1,
                    new HTupleVector(hv__StartRegBelongToWhat)).Insert(2,
                    new HTupleVector(hv__StopRegBelongToWhat)).Insert(3,
                    new HTupleVector(hv__InspectRegNum)).Insert(4,
                    new HTupleVector(hv__Startreg_index_after_sort)).Insert(5,
                    new HTupleVector(hv__Stopreg_index_after_sort)).Insert(6,
                    new HTupleVector(hv__Startreg_need_sort)).Insert(7,
                    new HTupleVector(hv__Stopreg_need_sort));

                
            }
            // Success is reported only after every folder has been read. The locals are then
            // released, and the output vectors are left to the caller.
            hv_o_ErrCode = 0;
            hv_o_ErrStr = "read Wire models successful!";
            ho_Wire_Start_Regions.Dispose();
            ho_Wire_Stop_Regions.Dispose();
            ho_Wire_Inspect_Regions.Dispose();

            return;
        }
    }
}
