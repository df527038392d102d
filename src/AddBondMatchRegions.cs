/*
 * Lets the user draw bond regions, each paired with a wire region, on the die window and keeps
 * them as numbered groups in the collection passed in. Adding a group reads a bond region and
 * counts the generated balls of the shared ball collection whose centre lies inside it. A region
 * with no ball is refused; otherwise a second drawn region becomes the wire region. Removing a
 * group renumbers the rest. Every change redraws bond, wire and ball regions together and updates
 * GroupsCount, which CheckCompleted reads.
 */
using HalconDotNet;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// Step of the bond-match recipe for the inspected regions: each group is a bond region drawn in
    /// the window, the area the inspection searches (Inspect_Regions.reg), and its wire region (none
    /// if nothing is drawn second). Its ball count is the number of generated balls whose centre lies
    /// in the bond region, so a region without one is refused.
    /// </summary>
    class AddBondMatchRegions : ViewModelBase, IProcedure
    {
        private HTHalControlWPF htWindow;
        private readonly Bond2ModelObject bond2ModelObject;
        private readonly Bond2ModelParameter bond2ModelParameter;
        private readonly ObservableCollection<UserRegion> bond2AutoUserRegion;

        public string DisplayName { get; }
        public object Content { get; private set; }
        public ObservableCollection<BondWireRegionGroup> Groups { get; }
        public int GroupsCount { get; set; }
        public BondWireRegionGroup SelectedGroup { get; set; }

        /// <summary>
        /// Wire regions are null when nothing was drawn second, so null entries are dropped before
        /// the display regions are taken.
        /// </summary>
        private IEnumerable<HObject> Regions => Groups.SelectMany(g => new[] { g.Bond2UserRegion, g.WireUserRegion })
            .Concat(bond2AutoUserRegion).Where(r => r != null).Select(r => r.DisplayRegion);

        public CommandBase AddGroupCommand { get; }
        public CommandBase RemoveGroupCommand { get; }

        public AddBondMatchRegions(HTHalControlWPF htWindow, ObservableCollection<BondWireRegionGroup> bondWireRegionGroups, Bond2ModelObject bond2ModelObject,
            Bond2ModelParameter bond2ModelParameter, ObservableCollection<UserRegion> bond2AutoUserRegion, string referenceDirectory)
        {
            DisplayName = "添加焊点区域";
            Content = new Page_AddBondMatchRegions { DataContext = this };
            this.htWindow = htWindow;
            Groups = bondWireRegionGroups;
            this.bond2ModelObject = bond2ModelObject;
            this.bond2ModelParameter = bond2ModelParameter;
            this.bond2AutoUserRegion = bond2AutoUserRegion;

            AddGroupCommand = CommandBase.Guarded(ExecuteAddGroupCommand);
            RemoveGroupCommand = CommandBase.Guarded(ExecuteRemoveGroupCommand);
        }

        private void ExecuteAddGroupCommand()
        {
            // This return comes before the try, so the finally block does not run and RegionType
            // is left as it was.
            if (!CutOutDie.isRightClick)
                return;
            try
            {
                UserRegion bond = UserRegion.GetHWindowRegion(htWindow, bond2ModelParameter.DieImageRowOffset, bond2ModelParameter.DieImageColumnOffset);
                // Nothing drawn ends the command here; the finally block still resets the drawing
                // mode.
                if (bond is null)
                    return;
                // A ball counts by its area centre alone, so a circle crossing the edge with its
                // centre outside is not counted; e.g. three balls with two centres inside give
                // Bond2_BallNums = 2.
                int balls = bond2AutoUserRegion.Count(ball =>
                {
                    HOperatorSet.AreaCenter(ball.DisplayRegion, out _, out HTuple row, out HTuple column);
                    HOperatorSet.TestRegionPoint(bond.DisplayRegion, row, column, out HTuple inside);
                    return inside.I == 1;
                });
                if (balls == 0)
                {
                    System.Windows.MessageBox.Show("区域内没有生成的焊点");
                    return;
                }
                // The wire region is not checked; a null one is kept in the group and skipped by
                // Regions.
                UserRegion wire = UserRegion.GetHWindowRegion(htWindow, bond2ModelParameter.DieImageRowOffset, bond2ModelParameter.DieImageColumnOffset);
                // Index is taken before the add, so groups are numbered 1..n in order, which the
                // renumbering on removal keeps.
                Groups.Add(new BondWireRegionGroup { Index = Groups.Count + 1, Bond2_BallNums = balls, Bond2UserRegion = bond, WireUserRegion = wire });
                // GroupsCount is a plain property set by hand after each change; CheckCompleted
                // reads it, not Groups.Count.
                GroupsCount = Groups.Count;
                htWindow.DisplayMultiRegion(Regions, null);
            }
            finally
            {
                // Runs whether the group was added, refused or an exception was thrown.
                htWindow.RegionType = RegionType.Null;
            }
        }

        private void ExecuteRemoveGroupCommand()
        {
            if (SelectedGroup is null)
                return;
            Groups.Remove(SelectedGroup);
            // Removing group 2 of 3 turns the old group 3 into group 2.
            for (int i = 0; i < Groups.Count; i++)
                Groups[i].Index = i + 1;
            GroupsCount = Groups.Count;
            htWindow.DisplayMultiRegion(Regions, null);
        }

        /// <summary>
        /// The inspection needs at least one bond region.
        /// </summary>
        public bool CheckCompleted()
        {
            return GroupsCount > 0;
        }

        public void Initial()
        {
            // Unlike the commands, which pass null, Initial passes the channel image along with
            // the regions.
            htWindow.DisplayMultiRegion(Regions, bond2ModelObject.ChannelImage);
        }

        public void Dispose()
        {
            (Content as Page_AddBondMatchRegions).DataContext = null;
            (Content as Page_AddBondMatchRegions).Close();
            // The page is detached from this object and closed before the references are dropped.
            Content = null;
            htWindow = null;
        }
    }
}
