using System.Collections.ObjectModel;

namespace LFAOIRecipe
{
    /// <summary>
    /// The bond-measure recipe page, so far with its one step, the reject regions: it owns the step's
    /// parameters and images, read from the product's reference die, and its region lists.
    /// </summary>
    internal class BondMeasureRecipe : ProcedureControl, IRecipe
    {
        private readonly BondMeasureParameter bondMeasureParameter = new BondMeasureParameter();
        private readonly BondMeasureModelObject bondMeasureModelObject = new BondMeasureModelObject();

        public string DisplayName { get; } = "焊点Measure模板";
        public object Content { get; }

        public BondMeasureRecipe(string productDirectory)
        {
            Content = new Page_CreateRecipe { DataContext = this };
            (bondMeasureParameter.DieImageRowOffset, bondMeasureParameter.DieImageColumnOffset) =
                ReferenceRecipe.LoadDie(productDirectory + @"\Recipe\Reference1\", bondMeasureModelObject, bondMeasureParameter.ChannelNames);
            Procedures = new IProcedure[] { new AddBondMeasureRejectRegion((Content as Page_CreateRecipe).htWindow, productDirectory + @"\Models\",
                productDirectory + @"\Recipe\", bondMeasureParameter, bondMeasureModelObject, new ObservableCollection<UserRegion>(), new ObservableCollection<UserRegion>()) };
            ProcedureChanged(0);
        }
    }
}
