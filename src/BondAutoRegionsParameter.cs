namespace LFAOIRecipe
{
    /// <summary>
    /// The settings of the automatic bond regions step, saved in the BondAutoRegionsParameter block.
    /// No procedure reads this block, and the recipe files use none of its settings.
    /// </summary>
    public class BondAutoRegionsParameter : IParameter
    {
    }
}
