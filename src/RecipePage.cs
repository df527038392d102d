using System.Windows.Controls;

namespace LFAOIRecipe
{
    /// <summary>
    /// Base of the recipe and step pages: a page is hosted as the Content of another element (MainUI's
    /// Recipe_GUI, or the recipe page's step area), so closing it means leaving that host.
    /// </summary>
    public class RecipePage : UserControl
    {
        public void Close()
        {
            if (Parent is ContentControl host)
                host.Content = null;
        }
    }
}
