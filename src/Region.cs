using HalconDotNet;
using System.Collections.Generic;
using System.Linq;

namespace LFAOIRecipe.Algorithm
{
    /// <summary>
    /// Turns the editor's user regions into the region objects the recipe files hold. Only enabled
    /// regions take part, in their full-image (calculation) coordinates; no region gives an empty
    /// object.
    /// </summary>
    public static class Region
    {
        /// <summary>
        /// The channel at 0-based channelIdx, i.e. the engine's channel channelIdx + 1.
        /// </summary>
        public static HObject GetChannnelImageUpdate(HObject image, int channelIdx)
        {
            HOperatorSet.AccessChannel(image, out HObject channelImage, channelIdx + 1);
            return channelImage;
        }

        public static HObject ConcatRegion(IEnumerable<UserRegion> regions)
        {
            HOperatorSet.GenEmptyObj(out HObject concat);
            foreach (UserRegion region in regions.Where(r => r.IsEnable))
                HOperatorSet.ConcatObj(concat, region.CalculateRegion, out concat);
            return concat;
        }

        /// <summary>
        /// A null region (absent from the XML) gives an empty object.
        /// </summary>
        public static HObject ConcatRegion(UserRegion region)
        {
            return ConcatRegion(region == null ? new UserRegion[0] : new[] { region });
        }

        public static HObject Union1Region(IEnumerable<UserRegion> regions)
        {
            HOperatorSet.Union1(ConcatRegion(regions), out HObject union);
            return union;
        }
    }
}
