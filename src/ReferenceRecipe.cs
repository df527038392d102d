namespace LFAOIRecipe
{
    /// <summary>
    /// The reference-image recipe that FilePath.iniRecipe refers to; recipes load their reference
    /// data from the "Reference1" folder.
    /// </summary>
    class ReferenceRecipe
    {
    }
}
