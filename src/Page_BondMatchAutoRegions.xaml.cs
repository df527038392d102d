namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the BondMatchAutoRegions step.
    /// </summary>
    public partial class Page_BondMatchAutoRegions : RecipePage
    {
        public Page_BondMatchAutoRegions()
        {
            InitializeComponent();
        }
    }
}
