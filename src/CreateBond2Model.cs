using HalconDotNet;
using LFAOIRecipe.Algorithm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// First step of the bond-match recipe: the ball model, made on a channel of the reference die.
    /// The user draws the model region around one ball and refine regions around others, over which
    /// HTV_GenBond2Model_Recipe averages the model. The model regions stay in die-image coordinates
    /// (LoadXML reads them without offsets), as the model is made on the die image.
    /// </summary>
    class CreateBond2Model : ViewModelBase, IProcedure
    {
        private HTHalControlWPF htWindow;
        private readonly string modelsDirectory;
        private readonly string referenceDirectory;
        private readonly Bond2ModelObject bond2ModelObject;
        // The model being drawn, listed in Bond2Models once it is created.
        private Bond2Model drawing;

        public string DisplayName { get; }
        public object Content { get; private set; }
        public Bond2ModelParameter Bond2ModelParameter { get; }
        public ObservableCollection<Bond2Model> Bond2Models { get; }
        public int ModelsCount { get; set; }

        /// <summary>
        /// The channel shown and modelled on. -1 comes from the channel list while it is refilled
        /// and chooses nothing.
        /// </summary>
        public int ImageIndex
        {
            get { return Bond2ModelParameter.ImageChannelIndex; }
            set
            {
                if (value < 0)
                    return;
                bond2ModelObject.ChannelImage = Region.GetChannnelImageUpdate(bond2ModelObject.DieImage, value);
                Bond2ModelParameter.ImageChannelIndex = value;
                htWindow.Display(bond2ModelObject.ChannelImage, true);
                OnPropertyChanged();
            }
        }

        private IEnumerable<HObject> ModelRegions
        {
            get
            {
                Bond2Model model = drawing ?? Bond2Models.FirstOrDefault();
                return model == null ? Enumerable.Empty<HObject>()
                    : new[] { model.Bond2UserRegion }.Concat(model.RefineUserRegions).Where(r => r != null).Select(r => r.DisplayRegion);
            }
        }

        public CommandBase DrawModelRegionCommand { get; }
        public CommandBase AddRefineRegionCommand { get; }
        public CommandBase CreateModelCommand { get; }

        /// <summary>
        /// The reference die is read here, so a recipe without one cannot be created. bondDirectory
        /// is not needed: the model files go to the models folder.
        /// </summary>
        public CreateBond2Model(HTHalControlWPF htWindow, string modelsDirectory, string referenceDirectory, Bond2ModelObject bond2ModelObject,
            ObservableCollection<Bond2Model> bond2Models, Bond2ModelParameter bond2ModelParameter, string bondDirectory)
        {
            DisplayName = "创建焊点模板";
            Content = new Page_CreateBond2Model { DataContext = this };
            this.htWindow = htWindow;
            this.modelsDirectory = modelsDirectory;
            this.referenceDirectory = referenceDirectory;
            this.bond2ModelObject = bond2ModelObject;
            Bond2Models = bond2Models;
            Bond2ModelParameter = bond2ModelParameter;

            DrawModelRegionCommand = CommandBase.Guarded(ExecuteDrawModelRegionCommand);
            AddRefineRegionCommand = CommandBase.Guarded(ExecuteAddRefineRegionCommand);
            CreateModelCommand = CommandBase.Guarded(ExecuteCreateModelCommand);
            LoadReferenceData(readModel: false);
        }

        /// <summary>
        /// Reads the reference die into the model object, its offsets and channel names into the
        /// parameters, extracts the chosen channel, and reads the model saved in the models folder
        /// when none is in memory. The constructor leaves the model out: its type is known only once
        /// LoadXML has read the saved parameters.
        /// </summary>
        public void LoadReferenceData(bool readModel = true)
        {
            (Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset) =
                ReferenceRecipe.LoadDie(referenceDirectory, bond2ModelObject, Bond2ModelParameter.ChannelNames);
            bond2ModelObject.ChannelImage = Region.GetChannnelImageUpdate(bond2ModelObject.DieImage, Bond2ModelParameter.ImageChannelIndex);
            if (readModel && bond2ModelObject.ModelID == null && System.IO.File.Exists(modelsDirectory + "PosModel.dat"))
                bond2ModelObject.ModelID = File.ReadModel(modelsDirectory + "PosModel.dat", Bond2ModelParameter.ModelType);
        }

        /// <summary>
        /// A drawn region (in die-image coordinates) or null; the window's shape choice is reset after
        /// it, as in the reject step.
        /// </summary>
        private UserRegion Draw()
        {
            if (!CutOutDie.isRightClick)
                return null;
            try
            {
                return UserRegion.GetHWindowRegion(htWindow, 0, 0);
            }
            finally
            {
                htWindow.RegionType = RegionType.Null;
            }
        }

        /// <summary>
        /// A new model region starts a new model; its refine regions are drawn after it.
        /// </summary>
        private void ExecuteDrawModelRegionCommand()
        {
            UserRegion region = Draw();
            if (region is null)
                return;
            drawing = new Bond2Model { Bond2UserRegion = region, ImageIndex = Bond2ModelParameter.ImageChannelIndex };
            htWindow.DisplayMultiRegion(ModelRegions, null);
        }

        private void ExecuteAddRefineRegionCommand()
        {
            if (drawing is null)
            {
                System.Windows.MessageBox.Show("请先画模板区域");
                return;
            }
            UserRegion region = Draw();
            if (region is null)
                return;
            region.Index = drawing.RefineUserRegions.Count + 1;
            drawing.RefineUserRegions.Add(region);
            htWindow.DisplayMultiRegion(ModelRegions, null);
        }

        /// <summary>
        /// Makes the model from the shown channel (no gray preprocessing) and replaces the listed one
        /// with it. The channel image is written as RotatedImage1.tiff, the model image the bond reader
        /// requires, and the model as PosModel.dat, both into the models folder that SaveXML copies
        /// from; the model stays in memory as the model object's ModelID.
        /// </summary>
        private void ExecuteCreateModelCommand()
        {
            if (drawing is null)
            {
                System.Windows.MessageBox.Show("请先画模板区域");
                return;
            }
            HObject image = bond2ModelObject.ChannelImage;
            Model_RegionAlg.HTV_GenBond2Model_Recipe(image, image, drawing.Bond2UserRegion.CalculateRegion, Region.ConcatRegion(drawing.RefineUserRegions),
                Bond2ModelParameter.ModelType, 1, 0, 1, out HTuple modelId);
            drawing.Index = 1;
            drawing.RotatedImagePath = modelsDirectory + "RotatedImage1.tiff";
            drawing.ModelIdPath = modelsDirectory + "PosModel.dat";
            HOperatorSet.WriteImage(image, "tiff", 0, drawing.RotatedImagePath);
            File.SaveModel(drawing.ModelIdPath, Bond2ModelParameter.ModelType, modelId);
            bond2ModelObject.ModelID = modelId;
            Bond2ModelParameter.ModelIdPath = drawing.ModelIdPath;
            Bond2Models.Clear();
            Bond2Models.Add(drawing);
            drawing = null;
            ModelsCount = Bond2Models.Count;
            htWindow.DisplayMultiRegion(ModelRegions, null);
        }

        public bool CheckCompleted()
        {
            return ModelsCount > 0;
        }

        public void Initial()
        {
            htWindow.DisplayMultiRegion(ModelRegions, bond2ModelObject.ChannelImage);
            OnPropertyChanged(nameof(ImageIndex));
        }

        public void Dispose()
        {
            (Content as Page_CreateBond2Model).DataContext = null;
            (Content as Page_CreateBond2Model).Close();
            Content = null;
            htWindow = null;
        }
    }
}
