using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// A region the user drew or loaded. RegionParameters and CalculateRegion are in full-image
    /// coordinates; DisplayRegion is the same region moved by minus the die-image offsets, so it
    /// lines up with the cut-out die image in the window.
    /// </summary>
    public class UserRegion : ViewModelBase
    {
        private int index;
        private bool isEnable = true;
        private bool isSelected;

        public int Index
        {
            get { return index; }
            set { OnPropertyChanged(ref index, value); }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set { OnPropertyChanged(ref isEnable, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { OnPropertyChanged(ref isSelected, value); }
        }

        public RegionType RegionType { get; set; }

        /// <summary>
        /// Rectangle1: row1, column1, row2, column2. Rectangle2 and Ellipse: row, column, angle,
        /// length1/radius1, length2/radius2. Circle: row, column, radius. Point: row, column.
        /// Line: row1, column1, row2, column2. Empty for a region loaded from a file.
        /// </summary>
        public double[] RegionParameters { get; set; } = new double[0];

        public HObject DisplayRegion { get; set; }
        public HObject CalculateRegion { get; set; }

        /// <summary>
        /// For RegionType.Region, the file relative to the product folder, e.g. Models\Bond1\r.reg.
        /// </summary>
        public string RegionPath { get; set; }
        public string RecipeNames { get; set; }
        public ObservableCollection<ChannelName> ChannelNames { get; set; } = new ObservableCollection<ChannelName>();

        /// <summary>
        /// Writes type, parameters, path and state; the offsets are not part of it, so the element
        /// describes the region in full-image coordinates.
        /// </summary>
        public XElement ToXElement(string elementName)
        {
            return new XElement(elementName,
                new XAttribute("RegionType", RegionType),
                new XAttribute("RegionParameters", string.Join(" ", RegionParameters.Select(p => p.ToString(CultureInfo.InvariantCulture)))),
                new XAttribute("Index", Index),
                new XAttribute("IsEnable", IsEnable),
                RegionPath == null ? null : new XAttribute("RegionPath", RegionPath),
                RecipeNames == null ? null : new XAttribute("RecipeNames", RecipeNames));
        }

        /// <summary>
        /// Null for a null element. The regions are rebuilt from the parameters (a RegionType.Region
        /// is read again from RegionPath under FilePath.ProductDirectory) and the display copy is
        /// moved by minus the offsets; with isReadImageRowAndColumn the offsets stored in the
        /// element's ImageRow/ImageColumn (see XMLHelper.AddRegion) replace the given ones.
        /// </summary>
        public static UserRegion FromXElement(XElement element, bool isReadImageRowAndColumn = false, double rowOffset = 0, double columnOffset = 0)
        {
            if (element == null)
                return null;
            if (isReadImageRowAndColumn && element.Attribute("ImageRow") != null)
            {
                rowOffset = (double)element.Attribute("ImageRow");
                columnOffset = (double)element.Attribute("ImageColumn");
            }
            return new UserRegion
            {
                RegionType = (RegionType)Enum.Parse(typeof(RegionType), (string)element.Attribute("RegionType")),
                RegionParameters = ((string)element.Attribute("RegionParameters") ?? "")
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray(),
                Index = (int?)element.Attribute("Index") ?? 0,
                IsEnable = (bool?)element.Attribute("IsEnable") ?? true,
                RegionPath = (string)element.Attribute("RegionPath"),
                RecipeNames = (string)element.Attribute("RecipeNames")
            }.WithRegions(rowOffset, columnOffset);
        }

        /// <summary>
        /// A region of the window's RegionType drawn in the window (Rectangle1, Rectangle2 or
        /// Circle; any other type draws nothing), moved back by the die-image offsets. Null when
        /// nothing was drawn.
        /// </summary>
        internal static UserRegion GetHWindowRegion(HTHalControlWPF window, double rowOffset, double columnOffset)
        {
            HTuple handle = window.hTWindow.HalconWindow, a, b, c, d = 0, phi = null;
            switch (window.RegionType)
            {
                case RegionType.Rectangle1: HOperatorSet.DrawRectangle1(handle, out a, out b, out c, out d); break;
                case RegionType.Rectangle2: HOperatorSet.DrawRectangle2(handle, out a, out b, out phi, out c, out d); break;
                case RegionType.Circle: HOperatorSet.DrawCircle(handle, out a, out b, out c); break;
                default: return null;
            }
            return GetHWindowRegionUpdate(window, window.RegionType, a, b, c, d, rowOffset, columnOffset, phi);
        }

        /// <summary>
        /// A region of the given type from a shape in window coordinates as the draw operators give
        /// it: Rectangle1 (row1, column1, row2, column2), Rectangle2 (row, column, length1, length2,
        /// phi), Circle (row, column, radius; d and phi unused). The offsets move it into full-image
        /// coordinates. Null for another type or when the shape is missing (nothing was drawn); the
        /// window itself is not read.
        /// </summary>
        internal static UserRegion GetHWindowRegionUpdate(HTHalControlWPF window, RegionType type, HTuple a, HTuple b, HTuple c, HTuple d,
            double rowOffset, double columnOffset, HTuple phi = null)
        {
            HTuple[] shape;
            switch (type)
            {
                case RegionType.Rectangle1: shape = new[] { a, b, c, d }; break;
                case RegionType.Rectangle2: shape = new[] { a, b, phi, c, d }; break;
                case RegionType.Circle: shape = new[] { a, b, c }; break;
                default: return null;
            }
            if (shape.Any(t => t == null || t.TupleLength().I == 0))
                return null;
            double[] p = shape.Select(t => t.D).ToArray();
            p[0] += rowOffset;
            p[1] += columnOffset;
            if (type == RegionType.Rectangle1)
            {
                p[2] += rowOffset;
                p[3] += columnOffset;
            }
            return new UserRegion { RegionType = type, RegionParameters = p }.WithRegions(rowOffset, columnOffset);
        }

        /// <summary>
        /// Removes the selected regions and numbers the others 1, 2, ... in their order.
        /// </summary>
        public static void RemoveSelected(IList<UserRegion> regions)
        {
            for (int i = regions.Count - 1; i >= 0; i--)
                if (regions[i].IsSelected)
                    regions.RemoveAt(i);
            for (int i = 0; i < regions.Count; i++)
                regions[i].Index = i + 1;
        }

        /// <summary>
        /// Builds CalculateRegion from the parameters and DisplayRegion from it, moved by minus the
        /// offsets.
        /// </summary>
        private UserRegion WithRegions(double rowOffset, double columnOffset)
        {
            CalculateRegion = GenRegion();
            HOperatorSet.MoveRegion(CalculateRegion, out HObject displayRegion, -rowOffset, -columnOffset);
            DisplayRegion = displayRegion;
            return this;
        }

        private HObject GenRegion()
        {
            HObject region;
            double[] p = RegionParameters;
            switch (RegionType)
            {
                case RegionType.Rectangle1: HOperatorSet.GenRectangle1(out region, p[0], p[1], p[2], p[3]); break;
                case RegionType.Rectangle2: HOperatorSet.GenRectangle2(out region, p[0], p[1], p[2], p[3], p[4]); break;
                case RegionType.Circle: HOperatorSet.GenCircle(out region, p[0], p[1], p[2]); break;
                case RegionType.Ellipse: HOperatorSet.GenEllipse(out region, p[0], p[1], p[2], p[3], p[4]); break;
                case RegionType.Point: HOperatorSet.GenRectangle1(out region, p[0], p[1], p[0], p[1]); break;
                case RegionType.Line: HOperatorSet.GenRegionLine(out region, p[0], p[1], p[2], p[3]); break;
                case RegionType.Region: HOperatorSet.ReadRegion(out region, FilePath.ProductDirectory + @"\" + RegionPath); break;
                default: HOperatorSet.GenEmptyRegion(out region); break;
            }
            return region;
        }
    }
}
