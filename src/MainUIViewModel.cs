using System.Windows.Controls;

namespace LFAOIRecipe
{
    /// <summary>
    /// View model of MainUI; Recipe_GUI is the area that shows the chosen recipe.
    /// </summary>
    class MainUIViewModel : ViewModelBase
    {
        public ContentControl Recipe_GUI { get; set; }
    }
}
