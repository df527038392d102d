/*
 * Holds the die-image offsets, the channel index and the channel name list of the bond measure
 * steps as bindable properties, each setter passing its backing field and the new value to
 * OnPropertyChanged.
 */
using System.Collections.ObjectModel;

namespace LFAOIRecipe
{
    /// <summary>
    /// Settings of the bond measure steps; the offsets and channel index mean the same as in
    /// Bond2ModelParameter.
    /// </summary>
    public class BondMeasureParameter : ViewModelBase
    {
        /// <summary>
        /// BondMeasureRecipe sets both offsets at once from the pair that ReferenceRecipe.LoadDie
        /// returns for the Reference1 die.
        /// </summary>
        private double dieImageRowOffset;
        public double DieImageRowOffset
        {
            get { return dieImageRowOffset; }
            set { OnPropertyChanged(ref dieImageRowOffset, value); }
        }

        private double dieImageColumnOffset;
        public double DieImageColumnOffset
        {
            get { return dieImageColumnOffset; }
            set { OnPropertyChanged(ref dieImageColumnOffset, value); }
        }

        private int imageChannelIndex;
        public int ImageChannelIndex
        {
            get { return imageChannelIndex; }
            set { OnPropertyChanged(ref imageChannelIndex, value); }
        }

        /// <summary>
        /// Starts as an empty list; BondMeasureRecipe hands this instance to
        /// ReferenceRecipe.LoadDie rather than assigning a new one.
        /// </summary>
        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();
    }
}
