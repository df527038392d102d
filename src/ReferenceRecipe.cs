using HalconDotNet;
using System.Collections.ObjectModel;

namespace LFAOIRecipe
{
    /// <summary>
    /// The reference-image recipe that FilePath.iniRecipe refers to; recipes load their reference
    /// data from the "Reference1" folder.
    /// </summary>
    class ReferenceRecipe
    {
        /// <summary>
        /// Reads the product's reference die from its Reference1 folder: ReferenceImage.tiff, one
        /// channel per task of TaskName.tup in that order, is cut to the die, the bounding box of the
        /// first region of CoarseReference.reg (the whole image without that file). The full image and
        /// the die go into images, the task names replace channelNames in place; the result is the
        /// die's top-left corner in the full image, i.e. the die-image offsets.
        /// </summary>
        public static (double Row, double Column) LoadDie(string referenceDirectory, IniObjects images, ObservableCollection<ChannelName> channelNames)
        {
            HOperatorSet.ReadImage(out HObject image, referenceDirectory + "ReferenceImage.tiff");
            HOperatorSet.ReadTuple(referenceDirectory + "TaskName.tup", out HTuple tasks);
            HOperatorSet.GetImageSize(image, out HTuple width, out HTuple height);
            HTuple row1 = 0, column1 = 0, row2 = height - 1, column2 = width - 1;
            HOperatorSet.FileExists(referenceDirectory + "CoarseReference.reg", out HTuple exists);
            if (exists.I == 1)
            {
                HOperatorSet.ReadRegion(out HObject dies, referenceDirectory + "CoarseReference.reg");
                HOperatorSet.SelectObj(dies, out HObject die, 1);
                HOperatorSet.SmallestRectangle1(die, out row1, out column1, out row2, out column2);
            }
            HOperatorSet.CropRectangle1(image, out HObject dieImage, row1, column1, row2, column2);
            images.Image = image;
            images.DieImage = dieImage;
            channelNames.Clear();
            for (int i = 0; i < tasks.TupleLength().I; i++)
                channelNames.Add(new ChannelName { Name = tasks[i].S });
            return (row1.D, column1.D);
        }
    }
}
