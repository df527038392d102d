namespace LFAOIRecipe
{
    /// <summary>
    /// The page of the CreateBond2Model step.
    /// </summary>
    public partial class Page_CreateBond2Model : RecipePage
    {
        public Page_CreateBond2Model()
        {
            InitializeComponent();
        }
    }
}
