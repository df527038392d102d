using HalconDotNet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// Writes and reads the recipe XML. Parameter blocks are laid out for the procedures' line
    /// reader (Model_RegionAlg.fread_xml_to_vector): one child element per value, each on its own
    /// line once saved, an array as its name repeated, a bool as 1 or 0.
    /// </summary>
    public static class XMLHelper
    {
        public static void AddIdentifier(XElement root, string identifier)
        {
            root.SetAttributeValue("Identifier", identifier);
        }

        /// <summary>
        /// Writes every public read/write property that holds a number, bool, string or enum, or an
        /// array of these; other properties (such as channel lists) are not parameters.
        /// </summary>
        public static void AddParameters(XElement node, IParameter parameter, string identifyString)
        {
            AddIdentifier(node, identifyString);
            foreach (PropertyInfo property in ValueProperties(parameter))
            {
                object value = property.GetValue(parameter);
                if (value == null)
                    continue;
                foreach (object item in value as Array ?? new[] { value })
                    node.Add(new XElement(property.Name, item is bool b ? (b ? "1" : "0") : Convert.ToString(item, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// A null node, or a property without an element, leaves the parameter as it is.
        /// </summary>
        public static void ReadParameters(XElement node, IParameter parameter)
        {
            if (node == null)
                return;
            foreach (PropertyInfo property in ValueProperties(parameter))
            {
                string[] texts = node.Elements(property.Name).Select(e => e.Value).ToArray();
                if (texts.Length == 0)
                    continue;
                Type type = property.PropertyType;
                if (type.IsArray)
                {
                    Array values = Array.CreateInstance(type.GetElementType(), texts.Length);
                    for (int i = 0; i < texts.Length; i++)
                        values.SetValue(Parse(texts[i], type.GetElementType()), i);
                    property.SetValue(parameter, values);
                }
                else
                {
                    property.SetValue(parameter, Parse(texts[0], type));
                }
            }
        }

        /// <summary>
        /// Writes &lt;name&gt; with one child per region. With isAddRegionImageRowAndColumn each child
        /// also keeps the region's own die-image offsets (ImageRow, ImageColumn), taken as the
        /// distance from its display copy to its calculation copy.
        /// </summary>
        public static void AddRegion(XElement parent, IEnumerable<UserRegion> regions, string name, bool isAddRegionImageRowAndColumn = false)
        {
            var element = new XElement(name);
            foreach (UserRegion region in regions)
            {
                XElement child = region.ToXElement("UserRegion");
                if (isAddRegionImageRowAndColumn)
                {
                    HOperatorSet.AreaCenter(region.CalculateRegion, out _, out HTuple row, out HTuple column);
                    HOperatorSet.AreaCenter(region.DisplayRegion, out _, out HTuple displayRow, out HTuple displayColumn);
                    child.Add(new XAttribute("ImageRow", Math.Round(row.D - displayRow.D)), new XAttribute("ImageColumn", Math.Round(column.D - displayColumn.D)));
                }
                element.Add(child);
            }
            parent.Add(element);
        }

        /// <summary>
        /// Reads the regions under &lt;name&gt; (none if it is absent) with the given die-image offsets.
        /// The list is cleared first unless isAppend; isEnabledOnly skips disabled regions;
        /// isKeepIndex keeps the stored Index instead of numbering by position from 1; isSelected
        /// marks the read regions selected; isReadRegionImageRowAndColumn uses the offsets that
        /// AddRegion stored with each region, where there are any.
        /// </summary>
        public static void ReadRegion(XElement parent, IList<UserRegion> regions, string name, double rowOffset = 0, double columnOffset = 0,
            bool isAppend = false, bool isEnabledOnly = false, bool isKeepIndex = false, bool isSelected = false, bool isReadRegionImageRowAndColumn = false)
        {
            if (!isAppend)
                regions.Clear();
            foreach (XElement child in parent.Element(name)?.Elements() ?? Enumerable.Empty<XElement>())
            {
                UserRegion region = UserRegion.FromXElement(child, isReadRegionImageRowAndColumn, rowOffset, columnOffset);
                if (isEnabledOnly && !region.IsEnable)
                    continue;
                if (!isKeepIndex)
                    region.Index = regions.Count + 1;
                region.IsSelected = isSelected;
                regions.Add(region);
            }
        }

        private static IEnumerable<PropertyInfo> ValueProperties(IParameter parameter)
        {
            return parameter.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                && IsValue(p.PropertyType.IsArray ? p.PropertyType.GetElementType() : p.PropertyType));
        }

        private static bool IsValue(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string);

        private static object Parse(string text, Type type)
        {
            if (type == typeof(bool))
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
