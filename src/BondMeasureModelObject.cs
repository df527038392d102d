using HalconDotNet;

namespace LFAOIRecipe
{
    /// <summary>
    /// The images of the bond measure steps (DieImage, ChannelImage from IniObjects) with the last
    /// reject region loaded from a file.
    /// </summary>
    class BondMeasureModelObject : IniObjects
    {
        public HObject RejectRegion { get; set; }
    }
}
