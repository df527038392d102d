namespace LFAOIRecipe
{
    /// <summary>
    /// ChannelName 类用于表示通道名称和其选择状态。
    /// </summary>
    public class ChannelName
    {
        /// <summary>
        /// 私有字段：通道名称。
        /// </summary>
        private string name;

        /// <summary>
        /// 私有字段：通道是否被选择。
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 公开属性：获取或设置通道名称。
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 公开属性：获取或设置通道的选择状态。
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            // These setters only store the value and call nothing else, unlike the parameter
            // classes, whose setters go through OnPropertyChanged.
            set { isSelected = value; }
        }
    }
}
