using System.Collections.ObjectModel;

namespace LFAOIRecipe
{
    /// <summary>
    /// Settings of the bond match model step. The offsets place the cut-out die image in the full
    /// image: a full-image row r is shown at r - DieImageRowOffset.
    /// </summary>
    public class Bond2ModelParameter : ViewModelBase, IParameter
    {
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
        /// <summary>
        /// 0-based channel of the die image that the step shows and matches on.
        /// </summary>
        public int ImageChannelIndex
        {
            get { return imageChannelIndex; }
            set { OnPropertyChanged(ref imageChannelIndex, value); }
        }

        private int modelType;
        /// <summary>
        /// 0 for an NCC model, 1 for a shape model (Model_Type.tup "ncc" or "shape").
        /// </summary>
        public int ModelType
        {
            get { return modelType; }
            set { OnPropertyChanged(ref modelType, value); }
        }

        private string modelIdPath = "";
        public string ModelIdPath
        {
            get { return modelIdPath; }
            set { OnPropertyChanged(ref modelIdPath, value); }
        }

        private string[] onRecipesIndexs = new string[0];
        /// <summary>
        /// The recipes (frame or IC folders) a bond can sit on; the chosen one, OnRecipesIndex,
        /// is written to OnWhat.tup.
        /// </summary>
        public string[] OnRecipesIndexs
        {
            get { return onRecipesIndexs; }
            set { OnPropertyChanged(ref onRecipesIndexs, value); }
        }

        private int onRecipesIndex;
        public int OnRecipesIndex
        {
            get { return onRecipesIndex; }
            set { OnPropertyChanged(ref onRecipesIndex, value); }
        }

        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();
    }
}
