namespace LFAOIRecipe
{
    /// <summary>
    /// A recipe as MainUI lists it: its name in the list and its page in Recipe_GUI.
    /// </summary>
    internal interface IRecipe
    {
        string DisplayName { get; }
        object Content { get; }
    }
}
