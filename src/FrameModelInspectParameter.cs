/*
 * Holds the adjustable settings for frame-surface inspection: an enable flag, a verification
 * channel index, a segmentation method with its index, gray thresholds, and size, contrast and
 * area limits for filtering results. Every property reads its backing field directly and writes by
 * passing that field by reference to the inherited OnPropertyChanged helper, which does the store.
 * Defaults come only from the field initializers. The class never checks range, order or null on
 * anything assigned.
 */
namespace LFAOIRecipe
{
    /// <summary>
    /// FrameModelInspectParameter 类用于管理框架模型的检查参数。
    /// 继承自 ViewModelBase 类，实现了 IParameter 接口。
    /// </summary>
    internal class FrameModelInspectParameter : ViewModelBase, IParameter
    {
        /// <summary>
        /// 控制帧表面是否需要检查。初始值为 true。
        /// </summary>
        private bool isFrameSurfaceInspect = true;

        /// <summary>
        /// 获取或设置一个布尔值，指示是否进行帧表面的检查。
        /// 当设置这个属性时，若与当前值不同，会触发属性变更通知。
        /// </summary>
        public bool IsFrameSurfaceInspect
        {
            get { return isFrameSurfaceInspect; }
            // The field is handed over by ref, so assigning isFrameSurfaceInspect directly
            // elsewhere in the class would change the value without going through the helper.
            set { OnPropertyChanged(ref isFrameSurfaceInspect, value); }
        }

        /// <summary>
        /// 私有字段：图像校验的频道索引，初始值为0。
        /// </summary>
        private int imageFrameVerifyChannelIndex = 0;

        /// <summary>
        /// 公开属性：图像校验的频道索引。当该属性被设置时，如果新值与旧值不同，将触发属性更改通知。
        /// </summary>
        public int ImageFrameVerifyChannelIndex
        {
            get { return imageFrameVerifyChannelIndex; }
            // The index is stored exactly as given, negative or large, and nothing in this class
            // ties it to a real channel count.
            set { OnPropertyChanged(ref imageFrameVerifyChannelIndex, value); }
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
            // RegSegMethod and RegSegMethodIndex are separate fields, and setting one leaves the
            // other untouched, so the two can disagree unless the caller sets both.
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
            // The getter returns the stored array itself, so writing ThreshGray[0] or
            // ThreshGray[1] changes the thresholds in place without passing through the setter or
            // its helper.
            get { return threshGray; }
            // The default holds two values, 60 then 100. An assigned array is kept as is, with no
            // check on its length, its order or a null reference.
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
            // Like the other size limits below, MorphSize accepts any double, including zero,
            // negative or NaN, because the setter only forwards the value.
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
            // String settings such as AdaptiveMethod, LightOrDark and SelOperation are stored
            // verbatim, so a mistyped or null string is accepted here and its effect falls to
            // whatever reads it.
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
            // BlockSize is a double defaulting to 7, so a fractional value such as 7.5 is kept as
            // entered rather than rounded to a whole number.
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
            // MinLength, MinWidth and MinArea default to 4.0, 3.0 and 10.0 and are independent,
            // and nothing enforces any relation among them.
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
            // SelOperation defaults to "and". Like every setter here, it goes through
            // OnPropertyChanged, and nothing else in this class reacts to the change.
            set { OnPropertyChanged(ref selOperation, value); }
        }
    }
}
