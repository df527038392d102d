using System.Collections.ObjectModel;

namespace LFAOIRecipe
{
    /// <summary>
    /// One bond match model: its regions, its refine regions and the rotated image it was made
    /// from (RotatedImage&lt;Index&gt;.tiff).
    /// </summary>
    public class Bond2Model : ViewModelBase
    {
        private int index;
        public int Index
        {
            get { return index; }
            set { OnPropertyChanged(ref index, value); }
        }

        public string ModelIdPath { get; set; } = "";
        public string RotatedImagePath { get; set; }
        public double RotatedImageAngel { get; set; }
        public int ImageIndex { get; set; }
        public UserRegion Bond2UserRegion { get; set; }
        public UserRegion Bond2UserRegionDiff { get; set; }
        public UserRegion RotateLineUserRegion { get; set; }
        public ObservableCollection<UserRegion> RefineUserRegions { get; } = new ObservableCollection<UserRegion>();
    }
}
