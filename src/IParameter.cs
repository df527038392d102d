namespace LFAOIRecipe
{
    /// <summary>
    /// Marks a parameter class whose public properties XMLHelper writes and reads.
    /// </summary>
    public interface IParameter
    {
    }
}
