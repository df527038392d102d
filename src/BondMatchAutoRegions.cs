using HalconDotNet;
using LFAOIRecipe.Algorithm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// Step of the bond-match recipe that generates the ball regions. The user draws groups, each a
    /// bond region holding a given number of balls plus its wire region (none if nothing is drawn
    /// second); the balls are found in them with the bond model (PRITAVEL_Gen_Bond_Region), and a
    /// circle of BallRadius around each becomes a region of the shared ball collection. Wrong balls
    /// are picked in the window or the list and removed. The recipe the bonds sit on is chosen here
    /// from the Frame and IC folders of the models.
    /// </summary>
    class BondMatchAutoRegions : ViewModelBase, IProcedure
    {
        private HTHalControlWPF htWindow;
        private readonly string modelsDirectory;
        private readonly Bond2ModelObject bond2ModelObject;

        public string DisplayName { get; }
        public object Content { get; private set; }
        public ObservableCollection<BondMatchAutoRegionGroup> Groups { get; }
        public Bond2ModelParameter Bond2ModelParameter { get; }
        public BondAutoRegionsParameter BondAutoRegionsParameter { get; }
        public ObservableCollection<UserRegion> Bond2AutoUserRegions { get; }
        public int GroupsCount { get; set; }
        /// <summary>
        /// The ball count of the next group.
        /// </summary>
        public int BallNums { get; set; } = 1;
        public BondMatchAutoRegionGroup SelectedGroup { get; set; }

        private IEnumerable<HObject> Regions => Groups.SelectMany(g => new[] { g.Bond2UserRegion, g.WireUserRegion })
            .Concat(Bond2AutoUserRegions).Where(r => r != null).Select(r => r.DisplayRegion);

        public CommandBase AddGroupCommand { get; }
        public CommandBase RemoveGroupCommand { get; }
        public CommandBase GenerateCommand { get; }
        public CommandBase RemoveBallsCommand { get; }

        /// <summary>
        /// Of the folders only the models folder is read (for the recipes the bonds sit on); the
        /// wire parameters hold no setting.
        /// </summary>
        public BondMatchAutoRegions(HTHalControlWPF htWindow, string modelsDirectory, string recipeDirectory, ObservableCollection<BondMatchAutoRegionGroup> groups,
            Bond2ModelObject bond2ModelObject, Bond2ModelParameter bond2ModelParameter, BondWireParameter bondWireParameter,
            BondAutoRegionsParameter bondAutoRegionsParameter, ObservableCollection<UserRegion> bond2AutoUserRegion, string bondDirectory, string referenceDirectory)
        {
            DisplayName = "自动生成焊点区域";
            Content = new Page_BondMatchAutoRegions { DataContext = this };
            this.htWindow = htWindow;
            this.modelsDirectory = modelsDirectory;
            this.bond2ModelObject = bond2ModelObject;
            Groups = groups;
            Bond2ModelParameter = bond2ModelParameter;
            BondAutoRegionsParameter = bondAutoRegionsParameter;
            Bond2AutoUserRegions = bond2AutoUserRegion;

            AddGroupCommand = CommandBase.Guarded(ExecuteAddGroupCommand);
            RemoveGroupCommand = CommandBase.Guarded(ExecuteRemoveGroupCommand);
            GenerateCommand = CommandBase.Guarded(ExecuteGenerateCommand);
            RemoveBallsCommand = CommandBase.Guarded(ExecuteRemoveBallsCommand);
        }

        private void ExecuteAddGroupCommand()
        {
            if (!CutOutDie.isRightClick)
                return;
            try
            {
                UserRegion bond = UserRegion.GetHWindowRegion(htWindow, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);
                if (bond is null)
                    return;
                UserRegion wire = UserRegion.GetHWindowRegion(htWindow, Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);
                Groups.Add(new BondMatchAutoRegionGroup { Index = Groups.Count + 1, Bond2_BallNums = BallNums, Bond2UserRegion = bond, WireUserRegion = wire });
                GroupsCount = Groups.Count;
                htWindow.DisplayMultiRegion(Regions, null);
            }
            finally
            {
                htWindow.RegionType = RegionType.Null;
            }
        }

        private void ExecuteRemoveGroupCommand()
        {
            if (SelectedGroup is null)
                return;
            Groups.Remove(SelectedGroup);
            for (int i = 0; i < Groups.Count; i++)
                Groups[i].Index = i + 1;
            GroupsCount = Groups.Count;
            htWindow.DisplayMultiRegion(Regions, null);
        }

        /// <summary>
        /// Replaces the balls with those found in every group's bond region on the shown channel;
        /// the regions are in die-image coordinates, so the model-to-image matrix is the identity.
        /// </summary>
        private void ExecuteGenerateCommand()
        {
            if (bond2ModelObject.ModelID is null)
            {
                System.Windows.MessageBox.Show("请先创建焊点模板");
                return;
            }
            BondAutoRegionsParameter p = BondAutoRegionsParameter;
            HOperatorSet.GenEmptyObj(out HObject bondRegions);
            HTuple ballNums = new HTuple(), angleStarts = new HTuple();
            foreach (BondMatchAutoRegionGroup group in Groups)
            {
                HOperatorSet.ConcatObj(bondRegions, group.Bond2UserRegion.DisplayRegion, out bondRegions);
                ballNums = ballNums.TupleConcat(group.Bond2_BallNums);
                angleStarts = angleStarts.TupleConcat(p.AngleStart);
            }
            HOperatorSet.HomMat2dIdentity(out HTuple identity);
            Model_RegionAlg.PRITAVEL_Gen_Bond_Region(bond2ModelObject.ChannelImage, bondRegions, out _, identity, ballNums,
                Bond2ModelParameter.ModelType == 0 ? "ncc" : "shape", bond2ModelObject.ModelID, p.MinMatchScore, angleStarts, p.AngleExt, p.BallRadius,
                out HTuple rows, out HTuple columns, out _, out HTuple errCode, out HTuple errStr);
            if (errCode.I != 0)
            {
                System.Windows.MessageBox.Show(errStr.S);
                return;
            }
            Bond2AutoUserRegions.Clear();
            for (int i = 0; i < rows.TupleLength().I; i++)
            {
                UserRegion ball = UserRegion.GetHWindowRegionUpdate(htWindow, RegionType.Circle, rows[i], columns[i], p.BallRadius, 0,
                    Bond2ModelParameter.DieImageRowOffset, Bond2ModelParameter.DieImageColumnOffset);
                ball.Index = i + 1;
                Bond2AutoUserRegions.Add(ball);
            }
            htWindow.DisplayMultiRegion(Regions, null);
        }

        private void ExecuteRemoveBallsCommand()
        {
            UserRegion.RemoveSelected(Bond2AutoUserRegions);
            htWindow.DisplayMultiRegion(Regions, null);
        }

        /// <summary>
        /// Groups are needed to go on; their balls can be generated again at any time.
        /// </summary>
        public bool CheckCompleted()
        {
            return GroupsCount > 0;
        }

        /// <summary>
        /// Lists the Frame and IC folders of the models as the recipes the bonds can sit on; the list
        /// is only replaced when it changed, so the chosen index stays.
        /// </summary>
        public void Initial()
        {
            htWindow.DisplayMultiRegion(Regions, bond2ModelObject.ChannelImage);
            string[] onRecipes = System.IO.Directory.Exists(modelsDirectory)
                ? System.IO.Directory.GetDirectories(modelsDirectory).Select(System.IO.Path.GetFileName).Where(n => n.StartsWith("Frame") || n.StartsWith("IC")).ToArray()
                : new string[0];
            if (!onRecipes.SequenceEqual(Bond2ModelParameter.OnRecipesIndexs))
                Bond2ModelParameter.OnRecipesIndexs = onRecipes;
        }

        public void Dispose()
        {
            (Content as Page_BondMatchAutoRegions).DataContext = null;
            (Content as Page_BondMatchAutoRegions).Close();
            Content = null;
            htWindow = null;
        }
    }
}
