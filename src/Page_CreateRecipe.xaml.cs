namespace LFAOIRecipe
{
    /// <summary>
    /// The page of a recipe: its step list, the die window htWindow and the open step's page.
    /// </summary>
    public partial class Page_CreateRecipe : RecipePage
    {
        public Page_CreateRecipe()
        {
            InitializeComponent();
        }
    }
}
