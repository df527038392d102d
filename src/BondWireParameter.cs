namespace LFAOIRecipe
{
    /// <summary>
    /// The wire settings of the bond match recipe, saved in its BondWireParameter block.
    /// No procedure reads this block, and the recipe files use none of its settings.
    /// </summary>
    public class BondWireParameter : IParameter
    {
    }
}
