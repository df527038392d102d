namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the BondMatchVerify step.
    /// </summary>
    public partial class Page_BondMatchVerify : RecipePage
    {
        public Page_BondMatchVerify()
        {
            InitializeComponent();
        }
    }
}
