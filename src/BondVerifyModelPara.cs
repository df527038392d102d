/*
 * Holds the settings of one bond match check as properties that start at fixed defaults. Every
 * setter hands its backing field and the new value to the base class's OnPropertyChanged, so all
 * writes take the same path.
 */
namespace LFAOIRecipe
{
    /// <summary>
    /// The bond match check. Its properties are the keys of a "match" item that
    /// HTV_read_bond_recipe reads from a BondVerifyParameter block of BondMatchRecipe.xml.
    /// </summary>
    public class BondVerifyModelPara : ViewModelBase, IParameter
    {
        private string name = "match";
        public string Name
        {
            get { return name; }
            set { OnPropertyChanged(ref name, value); }
        }

        /// <summary>
        /// Starts at 0, the first channel; with the reader adding 1, it reads this as 1.
        /// </summary>
        private int imageIndex;
        /// <summary>
        /// 0-based here; the reader adds 1.
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set { OnPropertyChanged(ref imageIndex, value); }
        }

        /// <summary>
        /// Starts at one ball per region.
        /// </summary>
        private int ballNum_OnRegion = 1;
        public int BallNum_OnRegion
        {
            get { return ballNum_OnRegion; }
            set { OnPropertyChanged(ref ballNum_OnRegion, value); }
        }

        private double minMatchScore = 0.5;
        public double MinMatchScore
        {
            get { return minMatchScore; }
            set { OnPropertyChanged(ref minMatchScore, value); }
        }

        /// <summary>
        /// Together with AngleExt, the default search spans from -0.2 to -0.2 + 0.4 = 0.2, which is
        /// symmetric about zero.
        /// </summary>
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

        private bool isCircleBond = true;
        /// <summary>
        /// A circle bond is read with BondSize (a radius), any other with EllipsBondSize (two radii).
        /// </summary>
        public bool IsCircleBond
        {
            get { return isCircleBond; }
            set { OnPropertyChanged(ref isCircleBond, value); }
        }

        /// <summary>
        /// Read only while IsCircleBond is true; EllipsBondSize is used otherwise.
        /// </summary>
        private double bondSize = 10;
        public double BondSize
        {
            get { return bondSize; }
            set { OnPropertyChanged(ref bondSize, value); }
        }

        /// <summary>
        /// Holds the two radii, starting at 10 and 8. Only assigning a new array goes through the
        /// setter; writing one element of the existing array does not.
        /// </summary>
        private double[] ellipsBondSize = new double[] { 10, 8 };
        public double[] EllipsBondSize
        {
            get { return ellipsBondSize; }
            set { OnPropertyChanged(ref ellipsBondSize, value); }
        }

        private bool isBondRegRefine;
        public bool IsBondRegRefine
        {
            get { return isBondRegRefine; }
            set { OnPropertyChanged(ref isBondRegRefine, value); }
        }

        /// <summary>
        /// Starts at 0 and is paired with IsBondRegRefine, which starts false.
        /// </summary>
        private int addBallNum;
        public int AddBallNum
        {
            get { return addBallNum; }
            set { OnPropertyChanged(ref addBallNum, value); }
        }

        /// <summary>
        /// Overlap and histogram thresholds share the 0.5 default with MinMatchScore.
        /// </summary>
        private double maxOverlap = 0.5;
        public double MaxOverlap
        {
            get { return maxOverlap; }
            set { OnPropertyChanged(ref maxOverlap, value); }
        }

        private double minHistScore = 0.5;
        public double MinHistScore
        {
            get { return minHistScore; }
            set { OnPropertyChanged(ref minHistScore, value); }
        }
    }
}
