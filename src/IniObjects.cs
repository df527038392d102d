/*
 * Holds HALCON objects for a full image and a die image, each with a converted single-object slot
 * and a list of per-channel images.
 */
using HalconDotNet;
using System.Collections.Generic;

namespace LFAOIRecipe
{
    /// <summary>
    /// 这个类主要用来存储一些预定义的HALCON图像对象。
    /// </summary>
    class IniObjects
    {
        public HObject Image { get; set; }   // 用于存储完整的图像。
        public HObject ChannelImage { get; set; }   // 用于存储通道转换后的图像。
        public HObject DieImage { get; set; }   // 用于存储模具的图像。
        public HObject DieChannelImage { get; set; }   // 用于存储模具通道转换后的图像。

        /// <summary>
        /// The lists are created with the object, so they start empty rather than null, while the
        /// four HObject properties stay null until assigned.
        /// </summary>
        public List<HObject> Image_channel = new List<HObject>();  // 一个列表，用于存储图像的不同通道图像。
        public List<HObject> DieImage_channel = new List<HObject>();  // 一个列表，用于存储模具的不同通道图像。

    }
}
