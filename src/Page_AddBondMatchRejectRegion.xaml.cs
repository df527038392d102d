namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the AddBondMatchRejectRegion step.
    /// </summary>
    public partial class Page_AddBondMatchRejectRegion : RecipePage
    {
        public Page_AddBondMatchRejectRegion()
        {
            InitializeComponent();
        }
    }
}
