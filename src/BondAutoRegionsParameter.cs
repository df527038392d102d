namespace LFAOIRecipe
{
    /// <summary>
    /// The settings of the automatic bond regions step (the ball search with the bond model),
    /// saved in the BondAutoRegionsParameter block. No procedure reads this block.
    /// </summary>
    public class BondAutoRegionsParameter : ViewModelBase, IParameter
    {
        private double minMatchScore = 0.5;
        public double MinMatchScore
        {
            get { return minMatchScore; }
            set { OnPropertyChanged(ref minMatchScore, value); }
        }

        private double angleStart = -0.2;
        public double AngleStart
        {
            get { return angleStart; }
            set { OnPropertyChanged(ref angleStart, value); }
        }

        private double angleExt = 0.4;
        public double AngleExt
        {
            get { return angleExt; }
            set { OnPropertyChanged(ref angleExt, value); }
        }

        private double ballRadius = 10;
        /// <summary>
        /// Radius of the ball regions made around the balls found.
        /// </summary>
        public double BallRadius
        {
            get { return ballRadius; }
            set { OnPropertyChanged(ref ballRadius, value); }
        }
    }
}
