using HalconDotNet;

namespace LFAOIRecipe
{
    /// <summary>
    /// The images of the bond match steps (DieImage, ChannelImage from IniObjects) with the model
    /// and the last reject region loaded from a file. ModelID stays null until a model exists.
    /// </summary>
    class Bond2ModelObject : IniObjects
    {
        public HObject RejectRegion { get; set; }
        public HTuple ModelID { get; set; }
    }
}
