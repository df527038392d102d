namespace LFAOIRecipe
{
    /// <summary>
    /// State shared by the editing steps of the die window.
    /// </summary>
    internal static class CutOutDie
    {
        /// <summary>
        /// False while an interactive edit holds the window; the editing commands do nothing then.
        /// </summary>
        public static bool isRightClick = true;
    }
}
