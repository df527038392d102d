/*
 * Draws pad regions on the die window and verifies the bond recipe on the reference die. The pad
 * regions live in BondVerifyUserRegions and can be added or removed. Verifying needs a listed
 * model and a model ID; it reads the first model's rotated image and runs the bond inspection on
 * every group's bond region against the die image's channels. The balls found are kept per group
 * in die-image coordinates for display and shifted by the die offsets for calculation, in
 * refreshBondVerifyRegions. A line per group forms Result, and confirming the dialog that follows
 * raises OnSaveXML.
 */
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LFAOIRecipe
{
    /// <summary>
    /// Last step of the bond-match recipe. The pad regions (Pad_Regions.reg) are drawn here; the
    /// recipe is then verified on the reference die with the bond inspection, HTV_Bond_Inspect_model
    /// on every bond region with the bond model and the verify parameters, on the model's channel.
    /// The balls found become RefreshBondVerifyRegions, and the user is asked whether to save.
    /// </summary>
    class BondMatchVerify : ViewModelBase, IProcedure
    {
        private HTHalControlWPF htWindow;
        /// <summary>
        /// Holds RotatedImage&lt;Index&gt;.tiff; the file name is appended directly, so the path
        /// must end with a separator.
        /// </summary>
        private readonly string modelsBondDirectory;
        private readonly ObservableCollection<Bond2Model> bond2Models;
        /// <summary>
        /// Cleared and refilled by each verification, one entry per bond group.
        /// </summary>
        private readonly ObservableCollection<UserRegion> refreshBondVerifyRegions;
        /// <summary>
        /// Each group's Bond2UserRegion is used during verification without a null check.
        /// </summary>
        private readonly ObservableCollection<BondWireRegionGroup> bondWireRegionGroups;
        private readonly Bond2ModelObject bond2ModelObject;
        private readonly Bond2ModelParameter bond2ModelParameter;
        private string result;

        /// <summary>
        /// Raised only when the user confirms after a verification; with no handler nothing
        /// happens.
        /// </summary>
        public event Action OnSaveXML;

        public string DisplayName { get; }
        public object Content { get; private set; }
        public ObservableCollection<UserRegion> BondVerifyUserRegions { get; }
        public BondVerifyModelPara BondVerifyModelPara { get; }

        /// <summary>
        /// One line per bond region of the last verification: OK or why it failed.
        /// </summary>
        public string Result
        {
            get { return result; }
            // The private setter raises the change notification, so the page shows each new
            // result.
            private set { OnPropertyChanged(ref result, value); }
        }

        /// <summary>
        /// Disabled pad regions are not drawn, while every verification result is.
        /// </summary>
        private IEnumerable<HObject> Regions => BondVerifyUserRegions.Where(r => r.IsEnable).Concat(refreshBondVerifyRegions).Select(r => r.DisplayRegion);

        public CommandBase AddPadRegionCommand { get; }
        public CommandBase RemovePadRegionCommand { get; }
        public CommandBase VerifyCommand { get; }

        /// <summary>
        /// Of the folders only the models folder is read (the model image); the wire parameters hold
        /// no setting.
        /// </summary>
        public BondMatchVerify(HTHalControlWPF htWindow, string modelsDirectory, string recipeDirectory, ObservableCollection<Bond2Model> bond2Models,
            ObservableCollection<UserRegion> bondVerifyUserRegions, ObservableCollection<UserRegion> refreshBondVerifyRegions,
            ObservableCollection<BondWireRegionGroup> bondWireRegionGroups, Bond2ModelObject bond2ModelObject, Bond2ModelParameter bond2ModelParameter,
            BondWireParameter bondWireParameter, BondVerifyModelPara bondVerifyModelPara, string bondDirectory, string modelsBondDirectory, string referenceDirectory)
        {
            DisplayName = "验证焊点配方";
            Content = new Page_BondMatchVerify { DataContext = this };
            this.htWindow = htWindow;
            this.modelsBondDirectory = modelsBondDirectory;
            this.bond2Models = bond2Models;
            this.refreshBondVerifyRegions = refreshBondVerifyRegions;
            this.bondWireRegionGroups = bondWireRegionGroups;
            this.bond2ModelObject = bond2ModelObject;
            this.bond2ModelParameter = bond2ModelParameter;
            BondVerifyUserRegions = bondVerifyUserRegions;
            BondVerifyModelPara = bondVerifyModelPara;

            AddPadRegionCommand = CommandBase.Guarded(ExecuteAddPadRegionCommand);
            RemovePadRegionCommand = CommandBase.Guarded(ExecuteRemovePadRegionCommand);
            VerifyCommand = CommandBase.Guarded(ExecuteVerifyCommand);
        }

        private void ExecuteAddPadRegionCommand()
        {
            // This return comes before the try, so the drawing mode is not reset.
            if (!CutOutDie.isRightClick)
                return;
            try
            {
                UserRegion pad = UserRegion.GetHWindowRegion(htWindow, bond2ModelParameter.DieImageRowOffset, bond2ModelParameter.DieImageColumnOffset);
                if (pad is null)
                    return;
                // The pad's index is its 1-based position at the time it is added.
                pad.Index = BondVerifyUserRegions.Count + 1;
                BondVerifyUserRegions.Add(pad);
                htWindow.DisplayMultiRegion(Regions, null);
            }
            finally
            {
                htWindow.RegionType = RegionType.Null;
            }
        }

        private void ExecuteRemovePadRegionCommand()
        {
            UserRegion.RemoveSelected(BondVerifyUserRegions);
            htWindow.DisplayMultiRegion(Regions, null);
        }

        /// <summary>
        /// The model image is the listed model's RotatedImage in the models folder, the one SaveXML
        /// copies. The match item inspects the channel the model was made on.
        /// </summary>
        private void ExecuteVerifyCommand()
        {
            // Only the first listed model is used; a missing model or a null ModelID stops before
            // anything is read.
            Bond2Model model = bond2Models.FirstOrDefault();
            if (model is null || bond2ModelObject.ModelID is null)
            {
                MessageBox.Show("请先创建焊点模板");
                return;
            }
            BondVerifyModelPara p = BondVerifyModelPara;
            // The verify parameters take the model step's channel on each run, so the inspected
            // channel follows that setting.
            p.ImageIndex = bond2ModelParameter.ImageChannelIndex;
            // The die image is split into single-channel images; the inspection takes a 1-based
            // index, so channel index 2 selects the third image.
            HOperatorSet.ImageToChannels(bond2ModelObject.DieImage, out HObject images);
            // A model with Index 1 reads modelsBondDirectory + RotatedImage1.tiff.
            HOperatorSet.ReadImage(out HObject modelImage, modelsBondDirectory + "RotatedImage" + model.Index + ".tiff");
            // A circular bond gives a one-value tuple; elliptical sizes are concatenated in order,
            // so two sizes a and b give [a, b].
            HTuple bondSize = p.IsCircleBond ? new HTuple(p.BondSize) : p.EllipsBondSize.Aggregate(new HTuple(), (t, v) => t.TupleConcat(v));
            // Old results go before the loop, so after a run the list holds only this run's balls.
            refreshBondVerifyRegions.Clear();
            var lines = new List<string>();
            foreach (BondWireRegionGroup group in bondWireRegionGroups)
            {
                Model_RegionAlg.HTV_Bond_Inspect_model(images, modelImage, group.Bond2UserRegion.DisplayRegion, out HObject balls, out _, p.ImageIndex + 1,
                    p.BallNum_OnRegion, bond2ModelParameter.ModelType == 0 ? "ncc" : "shape", bond2ModelObject.ModelID, p.MinMatchScore, p.AngleStart,
                    p.AngleExt, bondSize, p.IsBondRegRefine ? 1 : 0, p.AddBallNum, p.MaxOverlap, p.MinHistScore,
                    out _, out _, out _, out _, out HTuple errCode, out HTuple errStr);
                // Shifts die-image coordinates to the full image: die row r becomes r +
                // DieImageRowOffset.
                HOperatorSet.MoveRegion(balls, out HObject calculateRegion, bond2ModelParameter.DieImageRowOffset, bond2ModelParameter.DieImageColumnOffset);
                // The result takes the group's Index rather than its position and is kept even
                // when the inspection reported an error.
                refreshBondVerifyRegions.Add(new UserRegion { Index = group.Index, RegionType = RegionType.Region, DisplayRegion = balls, CalculateRegion = calculateRegion });
                // Each line reads like "1: OK", or the group index with the inspection's error
                // text.
                lines.Add(group.Index + ": " + (errCode.I == 0 ? "OK" : errStr.S));
            }
            Result = string.Join(Environment.NewLine, lines);
            htWindow.DisplayMultiRegion(Regions, null);
            // Cancel leaves the results shown but raises no save.
            if (MessageBox.Show(Result + Environment.NewLine + "保存配方?", DisplayName, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                OnSaveXML?.Invoke();
        }

        public bool CheckCompleted()
        {
            // Verification is optional, so this step never blocks going on.
            return true;
        }

        public void Initial()
        {
            // Unlike the commands, which pass null, Initial passes the channel image along with
            // the regions.
            htWindow.DisplayMultiRegion(Regions, bond2ModelObject.ChannelImage);
        }

        public void Dispose()
        {
            (Content as Page_BondMatchVerify).DataContext = null;
            (Content as Page_BondMatchVerify).Close();
            // The page is detached from this object and closed before the references are dropped.
            Content = null;
            htWindow = null;
        }
    }
}
