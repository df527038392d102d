/*
 * Writes a FrameModelInspectParameter and a neighbouring PegRack block with XMLHelper, then reads
 * the file back with Model_RegionAlg's XML procedures. It checks that each public property of the
 * frame parameters returns the same values in the same order. Blocks are found by their opening
 * and closing tag names, and the PegRack section is a neighbour the reader must step past.
 */
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// Parameter XML written by XMLHelper, read by the procedures' own XML reader.
    /// </summary>
    public class RecipeReaderTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lfaoi-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void FrameInspectParametersAreReadByTheProcedures()
        {
            var parameter = new FrameModelInspectParameter
            {
                IsFrameSurfaceInspect = false, RegSegMethod = "Global", ThreshGray = new[] { 50, 120.5 }, ThreshGrayInOrOut = 1,
                MorphSize = 3.5, LightOrDark = "light", MinArea = 25, SelOperation = "or"
            };
            var root = new XElement("SurfaceDetectionRecipe", new XElement("FrameInspectParameter"), new XElement("PegRackInspectParameter"));
            XMLHelper.AddParameters(root.Element("FrameInspectParameter"), parameter, "FRAMERECIPEXML");
            XMLHelper.AddParameters(root.Element("PegRackInspectParameter"), new PegRackModelInspectParameter(), "FRAMERECIPEXML");
            string path = Path.Combine(dir, "SurfaceDetectionRecipe.xml");
            root.Save(path);

            Model_RegionAlg.fread_xml_to_vector(path, out HTupleVector elements);
            // The elements between the start tag and the "/" end tag form one block, and blocks[0]
            // is the first such block.
            Model_RegionAlg.get_subvector_param(elements, "FrameInspectParameter", "/FrameInspectParameter", out HTupleVector blocks);
            Model_RegionAlg.get_vector_param_value(blocks[0], "ThreshGray", out HTuple threshGray);
            Assert.Equal(2, threshGray.TupleLength().I);
            Assert.Equal((50.0, 120.5), (threshGray[0].D, threshGray[1].D));
            // Because the loop covers every public property, a property added later is checked
            // without editing the test.
            foreach (var property in typeof(FrameModelInspectParameter).GetProperties())
            {
                object value = property.GetValue(parameter);
                // Arrays expand to one expected value per element and booleans become 1 or 0,
                // matching what XMLHelper writes; any other value is one entry.
                object[] expected = value is Array array ? array.Cast<object>().ToArray() : new[] { value is bool b ? (object)(b ? 1 : 0) : value };
                Model_RegionAlg.get_vector_param_value(blocks[0], property.Name, out HTuple read);
                Assert.Equal(expected.Length, read.TupleLength().I);
                for (int i = 0; i < expected.Length; i++)
                {
                    // Strings compare as text and everything else as double, so the int 25 and the
                    // double 3.5 both match what is read.
                    if (expected[i] is string text)
                        Assert.Equal(text, read[i].S);
                    else
                        Assert.Equal(Convert.ToDouble(expected[i]), read[i].D);
                }
            }
        }
    }
}
