namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the AddBondMatchRegions step.
    /// </summary>
    public partial class Page_AddBondMatchRegions : RecipePage
    {
        public Page_AddBondMatchRegions()
        {
            InitializeComponent();
        }
    }
}
