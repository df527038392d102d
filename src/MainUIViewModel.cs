using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace LFAOIRecipe
{
    /// <summary>
    /// View model of MainUI: the recipes of the product, listed in SetListView; Recipe_GUI is the area
    /// that shows the chosen recipe's page.
    /// </summary>
    class MainUIViewModel : ViewModelBase
    {
        private ContentControl recipe_GUI;
        private IRecipe selectedRecipe;

        public List<IRecipe> Recipes { get; } = new List<IRecipe>();

        public ContentControl Recipe_GUI
        {
            get { return recipe_GUI; }
            set { recipe_GUI = value; ShowRecipe(); }
        }

        public IRecipe SelectedRecipe
        {
            get { return selectedRecipe; }
            set { OnPropertyChanged(ref selectedRecipe, value); ShowRecipe(); }
        }

        /// <summary>
        /// Creates the bond-match and bond-measure recipes of FilePath.ProductDirectory, the
        /// bond-match one loaded from its saved XML when there is one, while Window_Loading shows the
        /// progress. A recipe that cannot be created (such as without a reference die) is left out
        /// with a message.
        /// </summary>
        public MainUIViewModel()
        {
            string product = FilePath.ProductDirectory;
            var creators = new Func<IRecipe>[] { () => LoadBondMatchRecipe(product), () => new BondMeasureRecipe(product) };
            var loading = new Window_Loading("正在加载配方...", creators.Length);
            loading.Show();
            for (int i = 0; i < creators.Length; i++)
            {
                try
                {
                    Recipes.Add(creators[i]());
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
                loading.Window_Update(i);
            }
            loading.Close();
            SelectedRecipe = Recipes.FirstOrDefault();
        }

        private static IRecipe LoadBondMatchRecipe(string product)
        {
            var recipe = new BondMatchRecipe(product, 1) { ProductDirectory = product };
            if (System.IO.File.Exists(recipe.XmlPath))
                recipe.LoadXML(recipe.XmlPath);
            return recipe;
        }

        private void ShowRecipe()
        {
            if (recipe_GUI != null)
                recipe_GUI.Content = selectedRecipe?.Content;
        }
    }
}
