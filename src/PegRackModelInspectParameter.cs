/*
 * Holds the adjustable settings for peg-rack surface inspection, with the same layout as the frame
 * settings: an enable flag, a verification channel index, a segmentation method and index, gray
 * thresholds, and morphology, contrast and size limits. Reads return the backing field, and writes
 * pass that field by reference into the inherited OnPropertyChanged helper instead of assigning
 * it. Every default comes from a field initializer. No setter validates, clamps or cross-checks
 * values, so any combination a caller assigns is kept.
 */
namespace LFAOIRecipe
{
    /// <summary>
    /// PegRackModelInspectParameter 类用于管理捕捉式销钉表面检查的参数。
    /// 继承自 ViewModelBase 类，实现了 IParameter 接口。
    /// </summary>
    internal class PegRackModelInspectParameter : ViewModelBase, IParameter
    {
        /// <summary>
        /// 私有字段：指示是否需要检查捕捉式销钉表面，初始值为 true。
        /// </summary>
        private bool isPegRackSurfaceInspect = true;

        /// <summary>
        /// 公开属性：获取或设置是否需要检查捕捉式销钉表面。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public bool IsPegRackSurfaceInspect
        {
            get { return isPegRackSurfaceInspect; }
            // Writing isPegRackSurfaceInspect directly instead of through this setter would bypass
            // the helper, since the helper receives the field by ref and performs the store.
            set { OnPropertyChanged(ref isPegRackSurfaceInspect, value); }
        }

        /// <summary>
        /// 私有字段：图像校验的频道索引，初始值为0。
        /// </summary>
        private int imagePegRackVerifyChannelIndex = 0;

        /// <summary>
        /// 公开属性：图像校验的频道索引。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public int ImagePegRackVerifyChannelIndex
        {
            get { return imagePegRackVerifyChannelIndex; }
            // Accepted without bounds: an index of -1 or beyond the available channels is stored
            // unchanged, and this class has no channel list to compare against.
            set { OnPropertyChanged(ref imagePegRackVerifyChannelIndex, value); }
        }

        /// <summary>
        /// 私有字段：区域分割的方法，初始值为“Adaptive”。
        /// </summary>
        private string regSegMethod = "Adaptive";

        /// <summary>
        /// 公开属性：区域分割的方法。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public string RegSegMethod
        {
            get { return regSegMethod; }
            // The method string and RegSegMethodIndex are kept in two unrelated fields, so
            // changing only one of them leaves them out of step.
            set { OnPropertyChanged(ref regSegMethod, value); }
        }

        /// <summary>
        /// 私有字段：区域分割的方法索引，初始值为0。
        /// </summary>
        private int regSegMethodIndex = 0;

        /// <summary>
        /// 公开属性：区域分割的方法索引。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public int RegSegMethodIndex
        {
            get { return regSegMethodIndex; }
            set { OnPropertyChanged(ref regSegMethodIndex, value); }
        }

        /// <summary>
        /// 私有字段：灰度阈值，初始值为包含60和100的数组。
        /// </summary>
        private double[] threshGray = new double[] { 60, 100 };

        /// <summary>
        /// 公开属性：灰度阈值。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double[] ThreshGray
        {
            get { return threshGray; }
            // Callers receive the live array, so an element write such as ThreshGray[1] = 120
            // alters the stored thresholds without any setter call. A replacement array of any
            // length, or null, is also accepted.
            set { OnPropertyChanged(ref threshGray, value); }
        }

        /// <summary>
        /// 私有字段：灰度阈值的内外性质，初始值为0。
        /// </summary>
        private int threshGrayInOrOut = 0;

        /// <summary>
        /// 公开属性：灰度阈值的内外性质。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public int ThreshGrayInOrOut
        {
            get { return threshGrayInOrOut; }
            // Stored as a plain int defaulting to 0. This class attaches no meaning to particular
            // values and accepts any number.
            set { OnPropertyChanged(ref threshGrayInOrOut, value); }
        }

        /// <summary>
        /// 私有字段：形态学大小，初始值为4.5。
        /// </summary>
        private double morphSize = 4.5;

        /// <summary>
        /// 公开属性：形态学大小。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double MorphSize
        {
            get { return morphSize; }
            // MorphSize and the other double limits accept any value, including zero, negative or
            // NaN, because nothing here inspects them before storing.
            set { OnPropertyChanged(ref morphSize, value); }
        }

        /// <summary>
        /// 私有字段：自适应方法，初始值为“median”。
        /// </summary>
        private string adaptiveMethod = "median";

        /// <summary>
        /// 公开属性：自适应方法。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public string AdaptiveMethod
        {
            get { return adaptiveMethod; }
            // AdaptiveMethod, LightOrDark and SelOperation are free strings, so a misspelled or
            // null value is kept verbatim and only its readers decide how it behaves.
            set { OnPropertyChanged(ref adaptiveMethod, value); }
        }

        /// <summary>
        /// 私有字段：块大小，初始值为7。
        /// </summary>
        private double blockSize = 7;

        /// <summary>
        /// 公开属性：块大小。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double BlockSize
        {
            get { return blockSize; }
            // Typed as double with a default of 7, so a value like 8.5 is stored unrounded.
            set { OnPropertyChanged(ref blockSize, value); }
        }

        /// <summary>
        /// 私有字段：对比度，初始值为15。
        /// </summary>
        private double contrast = 15;

        /// <summary>
        /// 公开属性：对比度。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double Contrast
        {
            get { return contrast; }
            set { OnPropertyChanged(ref contrast, value); }
        }

        /// <summary>
        /// 私有字段：亮或暗，初始值为“dark”。
        /// </summary>
        private string lightOrDark = "dark";

        /// <summary>
        /// 公开属性：亮或暗。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public string LightOrDark
        {
            get { return lightOrDark; }
            set { OnPropertyChanged(ref lightOrDark, value); }
        }

        /// <summary>
        /// 私有字段：闭合大小，初始值为2。
        /// </summary>
        private double closeSize = 2;

        /// <summary>
        /// 公开属性：闭合大小。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double CloseSize
        {
            get { return closeSize; }
            set { OnPropertyChanged(ref closeSize, value); }
        }

        /// <summary>
        /// 私有字段：最小长度，初始值为4.0。
        /// </summary>
        private double minLength = 4.0;

        /// <summary>
        /// 公开属性：最小长度。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double MinLength
        {
            get { return minLength; }
            // MinLength, MinWidth and MinArea start at 4.0, 3.0 and 10.0, and no rule links them,
            // so for example MinWidth may exceed MinLength.
            set { OnPropertyChanged(ref minLength, value); }
        }

        /// <summary>
        /// 私有字段：最小宽度，初始值为3.0。
        /// </summary>
        private double minWidth = 3.0;

        /// <summary>
        /// 公开属性：最小宽度。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double MinWidth
        {
            get { return minWidth; }
            set { OnPropertyChanged(ref minWidth, value); }
        }

        /// <summary>
        /// 私有字段：最小面积，初始值为10.0。
        /// </summary>
        private double minArea = 10.0;

        /// <summary>
        /// 公开属性：最小面积。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public double MinArea
        {
            get { return minArea; }
            set { OnPropertyChanged(ref minArea, value); }
        }

        /// <summary>
        /// 私有字段：选择操作，初始值为“and”。
        /// </summary>
        private string selOperation = "and";

        /// <summary>
        /// 公开属性：选择操作。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public string SelOperation
        {
            get { return selOperation; }
            // Defaults to "and" and, like every setter here, relies on OnPropertyChanged to update
            // the field.
            set { OnPropertyChanged(ref selOperation, value); }
        }
    }
}
