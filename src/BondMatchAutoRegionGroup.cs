namespace LFAOIRecipe
{
    /// <summary>
    /// A group of the automatic bond regions step: a bond region with its ball count and wire region.
    /// </summary>
    public class BondMatchAutoRegionGroup : ViewModelBase
    {
        private int index;
        public int Index
        {
            get { return index; }
            set { OnPropertyChanged(ref index, value); }
        }

        private int bond2_BallNums;
        public int Bond2_BallNums
        {
            get { return bond2_BallNums; }
            set { OnPropertyChanged(ref bond2_BallNums, value); }
        }

        public UserRegion Bond2UserRegion { get; set; }
        public UserRegion WireUserRegion { get; set; }
    }
}
