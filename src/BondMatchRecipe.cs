/*
 * Builds the bond-match recipe page and ties its five procedure steps (model creation, auto
 * regions, match regions, reject regions, verify) to shared collections and parameter objects, so
 * an edit made in one step is seen by the others. The constructor passes those same instances to
 * every procedure. SaveXML writes that shared state to one XML file plus HALCON tuple, image,
 * region and model files under the save product directory; the verify step can also trigger it
 * through its OnSaveXML event. LoadXML refills the same instances from XML by clearing them in
 * place, and Dispose detaches the page and the event before disposing the procedures.
 */
using HalconDotNet;

using LFAOIRecipe.Algorithm;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace LFAOIRecipe
{
    internal class BondMatchRecipe : ProcedureControl, IRecipe, IDisposable
    {
        /// <summary>
        /// Joined to the save recipe folder by XmlPath, so the file lands in
        /// ProductDirectory\Recipe\BondMatchN\.
        /// </summary>
        public const string XmlName = "BondMatchRecipe.xml";
        /// <summary>
        /// Stamped on the root element by AddIdentifier and passed to every AddParameters call in
        /// SaveXML.
        /// </summary>
        public const string IdentifyString = "BONRECIPEXML";
        private HTHalControlWPF htWindow;
        private IProcedure createBond2Model;
        private IProcedure addBondMatchRegions;
        private IProcedure bondMatchAutoRegions;
        private IProcedure addBondMatchRejectRegion;
        private IProcedure bondMatchVerify;
        /// <summary>
        /// The verify step receives this same collection, and LoadXML clears it in place, so the
        /// two always see the same models.
        /// </summary>
        private ObservableCollection<Bond2Model> bond2Models = new ObservableCollection<Bond2Model>();
        private Bond2ModelObject bond2ModelObject = new Bond2ModelObject();
        private Bond2ModelParameter bond2ModelParameter = new Bond2ModelParameter();
        private BondWireParameter bondWireParameter = new BondWireParameter();
        public BondVerifyModelPara BondVerifyModelPara = new BondVerifyModelPara();
        private ObservableCollection<UserRegion> BondVerifyUserRegions { get; set; } = new ObservableCollection<UserRegion>();
        public ObservableCollection<UserRegion> RefreshBondVerifyRegions { get; private set; } = new ObservableCollection<UserRegion>();

        /// <summary>
        /// Auto-region groups; saved under GenGroups and rebuilt from there by LoadXML.
        /// </summary>
        private ObservableCollection<BondMatchAutoRegionGroup> Groups = new ObservableCollection<BondMatchAutoRegionGroup>();
        /// <summary>
        /// Wire groups shared with the match-region and verify steps; their Bond2 regions also make
        /// up Inspect_Regions.reg.
        /// </summary>
        private ObservableCollection<BondWireRegionGroup> bondWireRegionGroups = new ObservableCollection<BondWireRegionGroup>();
        private ObservableCollection<BondMatchAutoRegionGroup> bondMatchAutoRegionGroups = new ObservableCollection<BondMatchAutoRegionGroup>();
        /// <summary>
        /// Shared by the auto-region, match-region and reject-region steps, but not written to the
        /// XML by SaveXML.
        /// </summary>
        private ObservableCollection<UserRegion> bond2AutoUserRegion { get; set; } = new ObservableCollection<UserRegion>();
        private ObservableCollection<UserRegion> rejectUserRegions { get; set; } = new ObservableCollection<UserRegion>();
        public BondAutoRegionsParameter bondAutoRegionsParameter { get; private set; } = new BondAutoRegionsParameter();

        public string DisplayName { get; }
        public object Content { get; private set; }

        public string ProductDirectory { get; set; }     //保存配方信息相关
        public string LoadFromProductDirectory { get; set; }     //加载配方信息相关


        public bool IsLoadFromProductDirectory { get; set; }

        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();
        /// <summary>
        /// Each access creates the folder if it is missing; with product directory P and
        /// RecipeIndex 2 this yields P\Recipe\BondMatch2\. The two Save… variants build the same
        /// shape from ProductDirectory instead.
        /// </summary>
        private string BondDirectory => FilePath.EnsureDirectoryExisted(LoadFromProductDirectory + @"\Recipe\" + "BondMatch" + RecipeIndex.ToString() + @"\");
        private string ModelsBondDirectory => FilePath.EnsureDirectoryExisted(LoadFromProductDirectory + @"\Models\" + "BondMatch" + RecipeIndex.ToString() + @"\");
        private string SaveBondDirectory => FilePath.EnsureDirectoryExisted(ProductDirectory + @"\Recipe\" + "BondMatch" + RecipeIndex.ToString() + @"\");
        private string SaveModelsBondDirectory => FilePath.EnsureDirectoryExisted(ProductDirectory + @"\Models\" + "BondMatch" + RecipeIndex.ToString() + @"\");
        /// <summary>
        /// Unlike the properties above, these two stop at the Models and Recipe roots without the
        /// BondMatchN subfolder.
        /// </summary>
        private string ModelsFile => LoadFromProductDirectory + @"\Models\";
        private string RecipeFile => LoadFromProductDirectory + @"\Recipe\";
        /// <summary>
        /// Always under the save directory, so SaveXML needs ProductDirectory set by the caller,
        /// while LoadXML reads whatever path it is given.
        /// </summary>
        public string XmlPath => SaveBondDirectory + XmlName;
        /// <summary>
        /// Reference images come from Reference1 under the load directory, whatever RecipeIndex is.
        /// </summary>
        private string ReferenceDirectory => LoadFromProductDirectory + @"\Recipe\" + "Reference1" + @"\";    //加载图片
        public int RecipeIndex { get; } = 1;

        public string RecipeName { get; } = "BondMatchRecipe";
        /// <summary>
        /// The order matters: RecipeIndex and LoadFromProductDirectory must be set before any
        /// procedure is built, because the directory properties are evaluated at that moment and
        /// passed on as fixed strings.
        /// </summary>
        public BondMatchRecipe(string productDirctory, int bondMatchIndex)
        {
            RecipeIndex = bondMatchIndex;
            // The page is created first because it supplies the HALCON window that every procedure
            // draws into.
            Content = new Page_CreateRecipe();
            (Content as Page_CreateRecipe).DataContext = this;
            htWindow = (Content as Page_CreateRecipe).htWindow;
            DisplayName = "焊点Match" + RecipeIndex.ToString() + "模板";

            LoadFromProductDirectory = productDirctory;
            // Later changes to LoadFromProductDirectory do not reach the procedures, since each
            // one already holds its path strings.
            createBond2Model = new CreateBond2Model(htWindow, ModelsBondDirectory, ReferenceDirectory, bond2ModelObject, bond2Models, bond2ModelParameter, BondDirectory);
            addBondMatchRegions = new AddBondMatchRegions(htWindow, bondWireRegionGroups, bond2ModelObject, bond2ModelParameter, bond2AutoUserRegion, ReferenceDirectory);
            bondMatchAutoRegions = new BondMatchAutoRegions(htWindow, ModelsFile, RecipeFile, Groups, bond2ModelObject, bond2ModelParameter, bondWireParameter, 
                bondAutoRegionsParameter, bond2AutoUserRegion, BondDirectory, ReferenceDirectory);
            addBondMatchRejectRegion = new AddBondMatchRejectRegion(htWindow, ModelsFile, RecipeFile, bond2ModelParameter, bond2ModelObject, rejectUserRegions, bond2AutoUserRegion);
            bondMatchVerify = new BondMatchVerify(htWindow, ModelsFile, RecipeFile, bond2Models, BondVerifyUserRegions, RefreshBondVerifyRegions, bondWireRegionGroups, bond2ModelObject, bond2ModelParameter, bondWireParameter,
                 BondVerifyModelPara,BondDirectory, ModelsBondDirectory, ReferenceDirectory);
            (bondMatchVerify as BondMatchVerify).OnSaveXML += SaveXML;

            // Lets the window hand interaction to the auto-region and verify steps; both casts
            // assume the concrete types created just above.
            htWindow.useAutoBond(bondMatchAutoRegions as BondMatchAutoRegions);
            htWindow.useBond2Verify(bondMatchVerify as BondMatchVerify);



            // The array order is the step order, and ProcedureChanged(0) starts on the
            // model-creation step.
            Procedures = new IProcedure[] {createBond2Model, bondMatchAutoRegions ,
            addBondMatchRegions, addBondMatchRejectRegion, bondMatchVerify};

            ProcedureChanged(0);
        }

        /// <summary>
        /// The nested try blocks let a failure in the model loop, the model-file copy or OnWhat.tup
        /// show a message while the rest of the save continues. The outer catch covers everything
        /// else.
        /// </summary>
        public void SaveXML()
        {
            try
            {
                XElement bond2_ModelsForSave = new XElement("Recipe");
                XMLHelper.AddIdentifier(bond2_ModelsForSave, IdentifyString);
                var Bond2ModelsXElement = new XElement("Bond2Models");

                try
                {
                    // Each model adds one Model element and copies its rotated image. The image is
                    // read from the load directory and written to both the save models and save
                    // recipe folders, which turns a load-from-one, save-to-another flow into a
                    // copy.
                    foreach (var model in bond2Models)
                    {
                        var element = new XElement("Model");
                        element.Add(new XAttribute("Index", model.Index.ToString()));
                        element.Add(new XAttribute("ModelIDPath", model.ModelIdPath));
                        element.Add(new XElement("RotatedImagePath", model.RotatedImagePath));
                        element.Add(new XElement("RotatedImageAngel", model.RotatedImageAngel));
                        element.Add(new XAttribute("ImageIndex", model.ImageIndex.ToString()));
                        // XElement.Add ignores null, so a model without this region simply has no
                        // child element.
                        element.Add(model.Bond2UserRegion?.ToXElement("Bond2ModelRegion"));
                        element.Add(model.Bond2UserRegionDiff?.ToXElement("Bond2ModelRegionDiff"));
                        element.Add(model.RotateLineUserRegion?.ToXElement("RotateLineRegion"));
                        XMLHelper.AddRegion(element, model.RefineUserRegions, "RefineRegions");
                        Bond2ModelsXElement.Add(element);
                        // ModelType 0 writes "ncc" and 1 writes "shape"; any other value leaves
                        // Model_Type.tup unwritten. Inside the loop the same file is rewritten
                        // once per model.
                        if (bond2ModelParameter.ModelType == 0)
                        {
                            HOperatorSet.WriteTuple(new HTuple("ncc"), SaveModelsBondDirectory + "Model_Type.tup");
                        }
                        else if (bond2ModelParameter.ModelType == 1)
                        {
                            HOperatorSet.WriteTuple(new HTuple("shape"), SaveModelsBondDirectory + "Model_Type.tup");
                        }
                        // A missing RotatedImageN.tiff throws here and ends the loop for the
                        // remaining models, but the rest of SaveXML still runs.
                        HOperatorSet.ReadImage(out HObject bondRotateImge, ModelsBondDirectory + "RotatedImage" + model.Index.ToString() + ".tiff");
                        HOperatorSet.WriteImage(bondRotateImge, "tiff", 0, SaveModelsBondDirectory + "RotatedImage" + model.Index.ToString() + ".tiff");
                        HOperatorSet.WriteImage(bondRotateImge, "tiff", 0, SaveBondDirectory + "RotatedImage" + model.Index.ToString() + ".tiff");
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }

                var Bond2ModelParameterXElement = new XElement("Bond2ModelParameter");
                var BondAutoRegionsParameterXElement = new XElement("BondAutoRegionsParameter");
                var BondWireParameterXElement = new XElement("BondWireParameter");
                var BondVerifyModelParaXElement = new XElement("BondVerifyParameter");

                XMLHelper.AddParameters(Bond2ModelParameterXElement, bond2ModelParameter, IdentifyString);
                XMLHelper.AddParameters(BondWireParameterXElement, bondWireParameter, IdentifyString);
                XMLHelper.AddParameters(BondVerifyModelParaXElement, BondVerifyModelPara, IdentifyString);
                XMLHelper.AddParameters(BondAutoRegionsParameterXElement, bondAutoRegionsParameter, IdentifyString);

                bond2_ModelsForSave.Add(Bond2ModelsXElement);
                bond2_ModelsForSave.Add(Bond2ModelParameterXElement);
                bond2_ModelsForSave.Add(BondWireParameterXElement);
                // The bond reader takes one verify block per inspect region (one per wire group); one is
                // written when there is no group, so the parameters reopen.
                for (int i = 0; i < Math.Max(1, bondWireRegionGroups.Count); i++)
                    bond2_ModelsForSave.Add(new XElement(BondVerifyModelParaXElement));
                // With three wire groups the loop above adds three identical BondVerifyParameter
                // copies. LoadXML reads only the first through Element.
                bond2_ModelsForSave.Add(BondAutoRegionsParameterXElement);

                //存线
                XMLHelper.AddRegion(bond2_ModelsForSave, BondVerifyUserRegions, "BondVerifyUserRegions", isAddRegionImageRowAndColumn: true);
                // Every verify region goes into one concatenated HALCON object, so the .reg file
                // keeps them as separate regions.
                HOperatorSet.WriteRegion(Region.ConcatRegion(BondVerifyUserRegions), SaveModelsBondDirectory + "Pad_Regions.reg");


                try
                {
                    // Prefers the in-memory model handle. Otherwise it reloads PosModel.dat from
                    // the load directory, and the result is written to the save directory with the
                    // same ModelType.
                    if (bond2ModelParameter.ModelIdPath.Split(',').Length >= 1 || bond2ModelObject.ModelID != null)
                    {
                        HTuple modelId = new HTuple();
                        if (bond2ModelObject.ModelID != null)
                        {
                            modelId = bond2ModelObject.ModelID;
                        }
                        else if (System.IO.File.Exists(ModelsBondDirectory + "PosModel.dat"))
                        {
                            modelId = File.ReadModel(ModelsBondDirectory + "PosModel.dat", bond2ModelParameter.ModelType);
                        }
                        File.SaveModel(SaveModelsBondDirectory + "PosModel.dat", bond2ModelParameter.ModelType, modelId);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("请先创建焊点模板");
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }

                XElement GenGroupsXElement = new XElement("GenGroups");
                XElement BondWireGroupsXElement = new XElement("BondWireGroups");

                // Starts empty and gathers each wire group's Bond2 regions in group order for
                // Inspect_Regions.reg.
                HOperatorSet.GenEmptyObj(out HObject hImageIndexTest3);


                // GenGroups stores the auto-region groups with their ball counts and regions.
                // LoadXML renumbers their Index on reading.
                foreach (var group in Groups)
                {
                    var element = new XElement("GenGroup");
                    element.Add(new XAttribute("Index", group.Index.ToString()));
                    element.Add(new XAttribute("Bond2Numbers", group.Bond2_BallNums.ToString()));
                    element.Add((group.Bond2UserRegion)?.ToXElement("Bond2Region"));

                    element.Add((group.WireUserRegion)?.ToXElement("WireRegion"));
                    GenGroupsXElement.Add(element);

                }


                bond2_ModelsForSave.Add(GenGroupsXElement);
                foreach (var group in bondWireRegionGroups)
                {
                    var element = new XElement("BondWireGroup");
                    element.Add(new XAttribute("Index", group.Index.ToString()));
                    element.Add(new XAttribute("Bond2Numbers", group.Bond2_BallNums.ToString()));
                    element.Add((group.Bond2UserRegion)?.ToXElement("Bond2Region"));
                    element.Add((group.WireUserRegion)?.ToXElement("WireRegion"));
                    BondWireGroupsXElement.Add(element);
                    HOperatorSet.ConcatObj(hImageIndexTest3, Region.ConcatRegion(group.Bond2UserRegion), out hImageIndexTest3);
                }


                HOperatorSet.WriteRegion(hImageIndexTest3, SaveModelsBondDirectory + "Inspect_Regions.reg");


                // Reject regions are kept in the XML as separate regions, while the .reg file gets
                // their union as one region.
                XMLHelper.AddRegion(bond2_ModelsForSave, rejectUserRegions, "Reject_Regions");
                //存拒绝区域
                // Written to the save folder like the other outputs: the bond reader requires it there.
                HOperatorSet.WriteRegion(Region.Union1Region(rejectUserRegions), SaveModelsBondDirectory + "Reject_" + "Regions.reg");
                // Wire groups are appended last. LoadXML finds every block by name, so this order
                // is not relied on there.
                bond2_ModelsForSave.Add(BondWireGroupsXElement);


                // The XML is saved before OnWhat.tup, so a missing location choice does not block
                // the XML.
                bond2_ModelsForSave.Save(XmlPath);
                try
                {
                    // An OnRecipesIndex outside the array throws, and the catch asks the user to
                    // choose the location.
                    if (bond2ModelParameter.OnRecipesIndexs.Length > 0)
                        HOperatorSet.WriteTuple(bond2ModelParameter.OnRecipesIndexs[bond2ModelParameter.OnRecipesIndex], SaveModelsBondDirectory + "OnWhat.tup");
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show(@"请选择""焊点在""位置！");
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Missing Bond2ModelParameter or Bond2Models returns before anything is cleared. Missing
        /// BondWireGroups returns after models and GenGroups are loaded, which skips group counts,
        /// Initial, reject and verify regions. A parse error shows a message and leaves whatever
        /// was already loaded.
        /// </summary>
        public void LoadXML(string xmlPath)
        {
            try
            {
                XElement bondForModels = XElement.Load(xmlPath);

                {
                    var Bond2ModelParameterXElement = bondForModels.Element("Bond2ModelParameter");
                    if (Bond2ModelParameterXElement == null)
                        return;
                    var Bond2ModelsXElement = bondForModels.Element("Bond2Models");
                    if (Bond2ModelsXElement == null)
                        return;
                    // Parameters are read first because their DieImageRowOffset and
                    // DieImageColumnOffset shift every group, reject and verify region read below.
                    XMLHelper.ReadParameters(Bond2ModelParameterXElement, bond2ModelParameter);
                    (createBond2Model as CreateBond2Model).LoadReferenceData();
                    // Cleared rather than replaced because the procedures hold these same
                    // collection instances.
                    bond2Models.Clear();
                    bondWireRegionGroups.Clear();
                    Groups.Clear();

                    var BondWireParameterXElement = bondForModels.Element("BondWireParameter");
                    XMLHelper.ReadParameters(BondWireParameterXElement, bondWireParameter);

                    var bondAutoRegionsParameterXElement = bondForModels.Element("BondAutoRegionsParameter");
                    XMLHelper.ReadParameters(bondAutoRegionsParameterXElement, bondAutoRegionsParameter);




                    foreach (var element in Bond2ModelsXElement.Elements("Model"))
                    {
                        Bond2Model m = new Bond2Model();
                        m.ModelIdPath = element.Attribute("ModelIDPath")?.Value;
                        // int.Parse throws when Index is missing, which aborts the load through
                        // the outer catch.
                        m.Index = int.Parse(element.Attribute("Index")?.Value);
                        m.RotatedImagePath = element.Element("RotatedImagePath")?.Value;
                        m.Bond2UserRegion = UserRegion.FromXElement(element.Element("Bond2ModelRegion"));
                        m.RotateLineUserRegion = UserRegion.FromXElement(element.Element("RotateLineRegion"));
                        m.Bond2UserRegionDiff = UserRegion.FromXElement(element.Element("Bond2ModelRegionDiff"));
                        XMLHelper.ReadRegion(element, m.RefineUserRegions, "RefineRegions");
                        bond2Models.Add(m);
                        // Index is overwritten with the 1-based position, so stored indices 3 and
                        // 7 become 1 and 2.
                        m.Index = bond2Models.Count;
                    }
                    (this.createBond2Model as CreateBond2Model).ModelsCount = bond2Models.Count;



                    // GenGroups is optional; without it Groups stays empty and loading continues.
                    var GenGroupsXElement = bondForModels.Element("GenGroups");
                    if (!(GenGroupsXElement is null))
                        foreach (var element in GenGroupsXElement.Elements("GenGroup"))
                        {
                            BondMatchAutoRegionGroup g = new BondMatchAutoRegionGroup();
                            g.Bond2UserRegion = UserRegion.FromXElement(element.Element("Bond2Region"), false, bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset);
                            g.WireUserRegion = UserRegion.FromXElement(element.Element("WireRegion"), false, bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset);
                            Groups.Add(g);

                            // Set after Add, so the first group gets Index 1.
                            g.Index = Groups.Count;
                            g.Bond2_BallNums = int.Parse(element.Attribute("Bond2Numbers")?.Value);
                        }

                    var BondWireGroupsXElement = bondForModels.Element("BondWireGroups");
                    if (BondWireGroupsXElement is null)
                        return;
                    foreach (var element in BondWireGroupsXElement.Elements("BondWireGroup"))
                    {
                        BondWireRegionGroup g = new BondWireRegionGroup();
                        g.Bond2UserRegion = UserRegion.FromXElement(element.Element("Bond2Region"), false, bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset);
                        g.WireUserRegion = UserRegion.FromXElement(element.Element("WireRegion"), false, bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset);
                        bondWireRegionGroups.Add(g);

                        g.Index = bondWireRegionGroups.Count;
                        g.Bond2_BallNums = int.Parse(element.Attribute("Bond2Numbers")?.Value);
                    }



                    (bondMatchAutoRegions as BondMatchAutoRegions).GroupsCount = Groups.Count;
                    (addBondMatchRegions as AddBondMatchRegions).GroupsCount = bondWireRegionGroups.Count;

                    (createBond2Model as CreateBond2Model).Initial();

                    // Reject regions get the same die-image offset as the groups above.
                    XMLHelper.ReadRegion(bondForModels, rejectUserRegions, "Reject_Regions", bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset);


                    XMLHelper.ReadRegion(bondForModels, BondVerifyUserRegions, "BondVerifyUserRegions", bond2ModelParameter.DieImageRowOffset
                                , bond2ModelParameter.DieImageColumnOffset, false, false, false, false, true);

                    var BondVerifyModelParaXElement = bondForModels.Element("BondVerifyParameter");
                    // Element returns the first BondVerifyParameter block, which is enough because
                    // SaveXML writes identical copies.
                    XMLHelper.ReadParameters(BondVerifyModelParaXElement, this.BondVerifyModelPara);

                    // A verify region saved without channel names takes the ChannelNames from the
                    // model parameters.
                    if (BondVerifyUserRegions.Count != 0)
                    {
                        for (int i = 0; i < BondVerifyUserRegions.Count; i++)
                        {
                            if (BondVerifyUserRegions.ElementAt(i).ChannelNames.Count() == 0)
                            {
                                BondVerifyUserRegions.ElementAt(i).ChannelNames = bond2ModelParameter.ChannelNames;
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The event is detached before the procedures are disposed, and the nulled fields make any
        /// later SaveXML or LoadXML call throw.
        /// </summary>
        public void Dispose()
        {
            (Content as Page_CreateRecipe).DataContext = null;
            (Content as Page_CreateRecipe).Close();
            (bondMatchVerify as BondMatchVerify).OnSaveXML -= SaveXML;
            Content = null;
            bond2Models = null;
            BondVerifyUserRegions = null;
            bond2ModelParameter = null;
            BondVerifyModelPara = null;
            bondWireParameter = null;
            bondWireRegionGroups = null;
            createBond2Model.Dispose();
            addBondMatchRegions.Dispose();
            bondMatchAutoRegions.Dispose();
            bondMatchVerify.Dispose();

            Procedures = null;
        }
    }
}
