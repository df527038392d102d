namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the AddBondMeasureRejectRegion step.
    /// </summary>
    public partial class Page_AddBondMeasureRejectRegion : RecipePage
    {
        public Page_AddBondMeasureRejectRegion()
        {
            InitializeComponent();
        }
    }
}
