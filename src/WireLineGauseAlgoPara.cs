/*
 * Holds the tunable settings for a wire line detection step: wire width, contrast, light or dark
 * polarity, metric filters with matching lower and upper bounds, a parallel-angle threshold, a
 * maximum gap and a distance threshold. Each property setter hands its backing field by reference,
 * with the property name, to the base class's OnPropertyChanged. DeepCopyByReflection creates a
 * new instance and copies every field onto it by reflection. It sends the double, int and string
 * array fields through DeepCopyValuesArray, so the copy and the source do not share those arrays.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Windows;

namespace LFAOIRecipe
{
    [Serializable]
    [DataContract]
    public class WireLineGauseAlgoPara : ViewModelBase, IParameter
    {

        // Fields
        /// <summary>
        /// 正整数
        /// </summary>
        private int index;
        /// <summary>
        /// 正整数
        /// </summary>
        public int Index
        {
            get { return index; }
            set { this.OnPropertyChanged<int>(ref index, value, "Index");}
        }

        /// <summary>
        ///字符串(长度 < 20 个字符）
        /// </summary>
        public string Name
        {
            get { return name; }
            set { this.OnPropertyChanged<string>(ref name, value, "Name");}
        }
        public int ImageIndex
        {
            get { return imageIndex; }
            set { this.OnPropertyChanged<int>(ref imageIndex, value, "ImageIndex"); }
        }
        /// <summary>
        /// Field initializers such as this one also run for the instance that DeepCopyByReflection
        /// creates, so any field it fails to copy keeps these defaults.
        /// </summary>
        private string name = "line_guass_sort";
        private int imageIndex = 0;
       
        // Wire parameters
        /// <summary>
        /// 金线宽（像素尺寸) 整数
        /// </summary>
        private double wireWidth = 3;
        /// <summary>
        /// 金线与背景对比度 整数
        /// </summary>
        private double wireContrast = 15;
        /// <summary>
        /// The setter accepts any string; only the values described on LightOrDark carry a meaning.
        /// </summary>
        private string lightOrDark = "dark";
        /// <summary>
        /// 筛选金线的特征名称 字符串, 目前支持contour_length和direction
        /// </summary>
        private string[] selMetric = new string[] { "contour_length", "direction" };
        /// <summary>
        /// 筛选金线的特征最小值 ("contour_length", -0.436) 数组, 长度和特征数目一致
        /// </summary>
        private double[] selMin = new double[] { 3.0, -0.436 };
        /// <summary>
        /// 筛选金线的特征最大值 ("contour_length", 0.436) 数组, 长度和特征数目一致
        /// </summary>
        private double[] selMax = new double[] { 9999.0, 0.436 };
        /// <summary>
        /// 两条线平行时角度差阈值 默认25度 double 单位弧度
        /// </summary>
        private double linePhiDiff = 0.436;
        /// <summary>
        /// 两条线之间的最大间距 double 
        /// </summary>
        private double maxWireGap = 5.0;
        /// <summary>
        /// 线结构距离differ值自适应默认值 int [0, inf]
        /// </summary>
        private double distTh = 0;
        /// <summary>
        /// Writes the backing field directly instead of going through the Index setter and
        /// OnPropertyChanged.
        /// </summary>
        public WireLineGauseAlgoPara(int index)
        {
            this.index = index;
        }
        public WireLineGauseAlgoPara( )
        {
            // Activator.CreateInstance in DeepCopyByReflection needs this public parameterless
            // constructor.
            this.Index = 0;
        }



        /// <summary>
        /// 金线宽（像素尺寸) 整数
        /// </summary>
        public double WireWidth
        {
            get { return wireWidth; }
            set { this.OnPropertyChanged<double>(ref wireWidth, value, "WireWidth"); }
        }
        /// <summary>
        /// 金线与背景对比度 整数
        /// </summary>
        public double WireContrast
        {
            get { return wireContrast; }
            set { this.OnPropertyChanged<double>(ref wireContrast, value, "WireContrast"); }
        }
        /// <summary>
        /// 金线图像上明暗关系, 可选'dark'或'light',对应金线边缘比背景区域更暗或更亮 字符串
        /// </summary>
        public string LightOrDark
        {
            get { return lightOrDark; }
            set { this.OnPropertyChanged<string>(ref lightOrDark, value, "LightOrDark"); }
        }
        /// <summary>
        /// 筛选金线的特征名称 字符串, 目前支持contour_length和direction
        /// </summary>
        public string[] SelMetric
        {
            get { return selMetric; }
            // SelMetric, SelMin and SelMax are paired by position; with the defaults,
            // contour_length is bounded to [3.0, 9999.0] and direction to [-0.436, 0.436].
            set { this.OnPropertyChanged<string[]>(ref selMetric, value, "SelMetric"); }
        }
        /// <summary>
        ///筛选金线的特征最小值 ("contour_length", -0.436) 数组, 长度和特征数目一致
        /// </summary>
        public double[] SelMin
        {
            get { return selMin; }
            set { this.OnPropertyChanged<double[]>(ref selMin, value, "SelMin"); }
        }
        /// <summary>
        /// 筛选金线的特征最大值 ("contour_length", 0.436) 数组, 长度和特征数目一致
        /// </summary>
        public double[] SelMax
        {
            get { return selMax; }
            set { this.OnPropertyChanged<double[]>(ref selMax, value, "SelMax"); }
        }
        /// <summary>
        /// 两条线平行时角度差阈值 默认25度 double 单位弧度
        /// </summary>
        public double LinePhiDiff
        {
            get { return linePhiDiff; }
            // The default 0.436 rad is about 24.98 degrees (0.436 × 180 / π), the same value that
            // bounds the direction entry of SelMin and SelMax.
            set { this.OnPropertyChanged<double>(ref linePhiDiff, value, "LinePhiDiff"); }
        }
        /// <summary>
        /// 两条线之间的最大间距 double 
        /// </summary>
        public double MaxWireGap
        {
            get { return maxWireGap; }
            set { this.OnPropertyChanged<double>(ref maxWireGap, value, "MaxWireGap"); }
        }
        /// <summary>
        /// 线结构距离differ值自适应默认值 int [0, inf]
        /// </summary>
        public double DistTh
        {
            get { return distTh; }
            set { this.OnPropertyChanged<double>(ref distTh, value, "DistTh"); }
        }

        /// <summary>
        /// The type parameter has the same name as this class, so inside the method that name means
        /// whatever type the caller supplies or the compiler infers.
        /// </summary>
        public static WireLineGauseAlgoPara DeepCopyByReflection<WireLineGauseAlgoPara>(WireLineGauseAlgoPara obj)
        {
            // Strings are immutable and value types are copied on return, so the argument itself
            // is returned; a null argument fails the string test and then throws at GetType.
            if (obj is string || obj.GetType().IsValueType == true)
            {
                return (WireLineGauseAlgoPara)obj;
            }
            object dest = Activator.CreateInstance(obj.GetType());
            // Static and instance fields of any visibility declared on the runtime type are
            // included; private fields of base classes are not returned by GetFields.
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
          
            foreach (var field in fields)
            {
                try
                {
                    // FieldType.Name is the short CLR name, for example "Double[]" for a double[]
                    // field, so only these three array types get fresh arrays.
                    if (field.FieldType.Name == "Double[]" || field.FieldType.Name == "Int32[]" || field.FieldType.Name == "String[]")
                    {
                        // A null array here makes DeepCopyValuesArray throw, which ends the loop
                        // in the catch below.
                        field.SetValue(dest, DeepCopyValuesArray(field.GetValue(obj)));
                    }
                    else
                    {
                        // Every other field is assigned as is, so a reference-typed field leaves
                        // the copy sharing the same object; SetValue skips the property setters
                        // and raises no change notification.
                        field.SetValue(dest, field.GetValue(obj));
                    }
                    
                }
                catch 
                { 
                    // On the first failure the user sees an error message, and a partly filled
                    // copy is returned: fields already visited are copied and the rest keep their
                    // initializer values.
                    MessageBox.Show("区域-金线高效率参数-赋值出现错误");
                    return (WireLineGauseAlgoPara)dest;
                }
                
            }
            return (WireLineGauseAlgoPara)dest;
        }
        /// <summary>
        /// Here the type parameter is named Array, which hides System.Array; the branches test the
        /// runtime type of the argument.
        /// </summary>
        public static object DeepCopyValuesArray<Array>(Array obj)
        {
            if (obj.GetType() == typeof(double[]))
            {
                double[] tmpSrc = obj as double[];
                double[] tmpDes = new double[tmpSrc.Length];
                // Copies element by element into a new array of the same length, so an empty
                // source yields a new empty array.
                for (int i = 0; i < tmpSrc.Length; i++)
                {
                    tmpDes[i] = tmpSrc[i];
                }
                return tmpDes;
            }
            else if (obj.GetType() == typeof(int[]))
            {
                int[] tmpSrc = obj as int[];
                int[] tmpDes = new int[tmpSrc.Length];
                for (int i = 0; i < tmpSrc.Length; i++)
                {
                    tmpDes[i] = tmpSrc[i];
                }
                return tmpDes;
            }
            else if (obj.GetType() == typeof(string[]))
            {
                string[] tmpSrc = obj as string[];
                string[] tmpDes = new string[tmpSrc.Length];
                for (int i = 0; i < tmpSrc.Length; i++)
                {
                    // The string references themselves are shared, which is harmless because
                    // strings are immutable.
                    tmpDes[i] = tmpSrc[i];
                }
                return tmpDes;
            }
            // Any other type is returned as the same object, without a copy.
            return obj;

        }
    }
}
