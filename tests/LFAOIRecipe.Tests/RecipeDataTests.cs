/*
 * Round-trips recipe data through the project's helpers: parameter objects and user regions
 * through XMLHelper and XML, matching models through Algorithm.File, region unions through
 * Algorithm.Region, and the reference die through ReferenceRecipe.LoadDie. Regions are built as
 * the editor keeps them, a full-image copy plus a display copy moved back by the die-image
 * offsets. Regions are compared with HALCON's object equality. Each test writes into its own temp
 * folder, created by the field initializer and deleted in Dispose.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace LFAOIRecipe.Tests
{
    public class RecipeDataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder and never
        /// sees another's files.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lfaoi-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        private static HObject Rectangle(double r1, double c1, double r2, double c2)
        {
            HOperatorSet.GenRectangle1(out HObject region, r1, c1, r2, c2);
            return region;
        }

        /// <summary>
        /// TestEqualObj compares the objects themselves, so two regions with equal area but
        /// different pixels do not count as the same.
        /// </summary>
        private static bool Same(HObject a, HObject b)
        {
            HOperatorSet.TestEqualObj(a, b, out HTuple equal);
            return equal.I == 1;
        }

        /// <summary>A region as the editor keeps it: full-image copy plus display copy at minus the offsets.</summary>
        private static UserRegion Drawn(RegionType type, double[] parameters, HObject region, double rowOffset, double columnOffset)
        {
            // For example, a rectangle at rows 1200..1250 and columns 300..380 with offsets (1000,
            // 200) gets its display copy at rows 200..250 and columns 100..180.
            HOperatorSet.MoveRegion(region, out HObject display, -rowOffset, -columnOffset);
            return new UserRegion { RegionType = type, RegionParameters = parameters, CalculateRegion = region, DisplayRegion = display };
        }

        [Fact]
        public void ParametersRoundTripThroughTheXmlFile()
        {
            var model = new Bond2ModelParameter
            {
                DieImageRowOffset = 1000.5, DieImageColumnOffset = 200, ImageChannelIndex = 2, ModelType = 1,
                ModelIdPath = "a,b", OnRecipesIndexs = new[] { "Frame1", "IC1" }, OnRecipesIndex = 1
            };
            var verify = new BondVerifyModelPara { IsCircleBond = false, EllipsBondSize = new[] { 12.5, 7 }, MinMatchScore = 0.65, AddBallNum = 3 };
            var root = new XElement("Recipe");
            XMLHelper.AddIdentifier(root, "BONRECIPEXML");
            root.Add(new XElement("Bond2ModelParameter"), new XElement("BondVerifyModelPara"));
            XMLHelper.AddParameters(root.Element("Bond2ModelParameter"), model, "BONRECIPEXML");
            XMLHelper.AddParameters(root.Element("BondVerifyModelPara"), verify, "BONRECIPEXML");
            string path = Path.Combine(dir, "r.xml");
            root.Save(path);
            string text = System.IO.File.ReadAllText(path);
            // Arrays are written as one element per value, each followed by a line break, and
            // booleans are written as 0 or 1.
            Assert.Contains("<OnRecipesIndexs>Frame1</OnRecipesIndexs>" + Environment.NewLine, text);
            Assert.Contains("<EllipsBondSize>12.5</EllipsBondSize>" + Environment.NewLine, text);
            Assert.Contains("<IsCircleBond>0</IsCircleBond>", text);

            XElement loaded = XElement.Load(path);
            var model2 = new Bond2ModelParameter();
            var verify2 = new BondVerifyModelPara();
            XMLHelper.ReadParameters(loaded.Element("Bond2ModelParameter"), model2);
            XMLHelper.ReadParameters(loaded.Element("BondVerifyModelPara"), verify2);
            // Element returns null for an absent child, and reading from it must leave verify2 as
            // it is without throwing, as the checks below confirm.
            XMLHelper.ReadParameters(loaded.Element("Missing"), verify2);
            Assert.Equal((1000.5, 200.0, 2, 1, "a,b", 1), (model2.DieImageRowOffset, model2.DieImageColumnOffset, model2.ImageChannelIndex, model2.ModelType, model2.ModelIdPath, model2.OnRecipesIndex));
            Assert.Equal(new[] { "Frame1", "IC1" }, model2.OnRecipesIndexs);
            // Name and BondSize were never set, so "match" and 10.0 are class defaults carried
            // through the file.
            Assert.Equal((false, 0.65, 3, "match", 10.0), (verify2.IsCircleBond, verify2.MinMatchScore, verify2.AddBallNum, verify2.Name, verify2.BondSize));
            Assert.Equal(new[] { 12.5, 7 }, verify2.EllipsBondSize);
        }

        [Fact]
        public void RegionsRoundTripWithTheDieImageOffsets()
        {
            HOperatorSet.GenCircle(out HObject circle, 1100, 260, 15);
            var regions = new[]
            {
                Drawn(RegionType.Rectangle1, new double[] { 1200, 300, 1250, 380 }, Rectangle(1200, 300, 1250, 380), 1000, 200),
                Drawn(RegionType.Circle, new double[] { 1100, 260, 15 }, circle, 1000, 200)
            };
            regions[1].IsEnable = false;
            var root = new XElement("Recipe");
            XMLHelper.AddRegion(root, regions, "Reject_Regions");
            // Parsing the serialised text makes the read below work only from what was actually
            // written out as XML.
            XElement saved = XElement.Parse(root.ToString());

            var read = new ObservableCollection<UserRegion>();
            // Reading twice into one collection must still give two regions, so ReadRegion
            // replaces the contents rather than appending to them.
            XMLHelper.ReadRegion(saved, read, "Reject_Regions", 1000, 200);
            XMLHelper.ReadRegion(saved, read, "Reject_Regions", 1000, 200);
            Assert.Equal(2, read.Count);
            for (int i = 0; i < 2; i++)
            {
                // Index counts from 1, and the disabled circle must come back disabled.
                Assert.Equal((regions[i].RegionType, i + 1, regions[i].IsEnable), (read[i].RegionType, read[i].Index, read[i].IsEnable));
                Assert.Equal(regions[i].RegionParameters, read[i].RegionParameters);
                Assert.True(Same(regions[i].CalculateRegion, read[i].CalculateRegion));
                Assert.True(Same(regions[i].DisplayRegion, read[i].DisplayRegion));
                Assert.Empty(read[i].ChannelNames);
            }
            // The rectangle centre (1225, 340) minus the offsets (1000, 200) gives the display
            // centre (225, 140).
            HOperatorSet.AreaCenter(read[0].DisplayRegion, out _, out HTuple row, out HTuple column);
            Assert.Equal((225.0, 140.0), (row.D, column.D));

            // Reading an absent section empties the collection, and FromXElement returns null for
            // an absent element.
            XMLHelper.ReadRegion(saved, read, "Absent", 1000, 200);
            Assert.Empty(read);
            Assert.Null(UserRegion.FromXElement(saved.Element("Absent")));
        }

        [Fact]
        public void RegionsSavedWithImageRowAndColumnKeepTheirOwnOffsets()
        {
            // Drawn with offsets (500, 40) but read with (1000, 200), the copies must still match,
            // so a region saved with its own image row and column keeps those values over the ones
            // passed in.
            var regions = new[] { Drawn(RegionType.Rectangle1, new double[] { 600, 90, 640, 150 }, Rectangle(600, 90, 640, 150), 500, 40) };
            var root = new XElement("Recipe");
            XMLHelper.AddRegion(root, regions, "BondVerifyUserRegions", isAddRegionImageRowAndColumn: true);
            var read = new List<UserRegion>();
            XMLHelper.ReadRegion(root, read, "BondVerifyUserRegions", 1000, 200, false, false, false, false, true);
            Assert.True(Same(regions[0].CalculateRegion, read[0].CalculateRegion));
            Assert.True(Same(regions[0].DisplayRegion, read[0].DisplayRegion));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void SavedModelIsReadBackAndFindsTheSamePlace(int modelType)
        {
            // Scene is 200 wide and 160 high, with a bright box at rows 60..90 and columns 80..120
            // holding a dark dot; shift moves both by the same amount on row and column.
            HObject Scene(int shift)
            {
                HOperatorSet.GenImageConst(out HObject image, "byte", 200, 160);
                HOperatorSet.PaintRegion(Rectangle(60 + shift, 80 + shift, 90 + shift, 120 + shift), image, out image, 200, "fill");
                HOperatorSet.GenCircle(out HObject dot, 75 + shift, 95 + shift, 6);
                HOperatorSet.PaintRegion(dot, image, out image, 90, "fill");
                return image;
            }
            // The template domain is rows 50..100 and columns 70..130, with centre (75, 100);
            // shifted by 20, the expected find is (95, 120).
            HOperatorSet.ReduceDomain(Scene(0), Rectangle(50, 70, 100, 130), out HObject template);
            HTuple model;
            // 0 builds an NCC model and 1 a shape model, and SaveModel and ReadModel take the same
            // flag.
            if (modelType == 0)
                HOperatorSet.CreateNccModel(template, "auto", -0.2, 0.4, "auto", "use_polarity", out model);
            else
                HOperatorSet.CreateShapeModel(template, "auto", -0.2, 0.4, "auto", "auto", "use_polarity", "auto", "auto", out model);
            string path = Path.Combine(dir, "PosModel.dat");
            Algorithm.File.SaveModel(path, modelType, model);
            HTuple read = Algorithm.File.ReadModel(path, modelType);

            HTuple[] Find(HTuple id)
            {
                HTuple row, column, angle, score;
                if (modelType == 0)
                    HOperatorSet.FindNccModel(Scene(20), id, -0.2, 0.4, 0.8, 1, 0.5, "true", 0, out row, out column, out angle, out score);
                else
                    HOperatorSet.FindShapeModel(Scene(20), id, -0.2, 0.4, 0.8, 1, 0.5, "least_squares", 0, 0.9, out row, out column, out angle, out score);
                return new[] { row, column, score };
            }
            // The in-memory and the reloaded model must give identical row, column and score, so
            // nothing the search uses may be lost in the file.
            HTuple[] expected = Find(model), found = Find(read);
            Assert.Equal(1, found[0].TupleLength().I);
            Assert.Equal((expected[0].D, expected[1].D, expected[2].D), (found[0].D, found[1].D, found[2].D));
            // Precision 0 compares to whole pixels.
            Assert.Equal(75 + 20, found[0].D, 0);
            Assert.Equal(100 + 20, found[1].D, 0);

            string none = Path.Combine(dir, "None.dat");
            // An empty model handle must write no file at all.
            Algorithm.File.SaveModel(none, modelType, new HTuple());
            Assert.False(System.IO.File.Exists(none));
        }

        [Fact]
        public void UnionOfEnabledRegionsIsWrittenAndReadBack()
        {
            // The enabled rectangles cover 10 x 20 = 200 and 10 x 10 = 100 pixels, and the
            // disabled one would add another 100.
            var regions = new[]
            {
                Drawn(RegionType.Rectangle1, new double[] { 10, 10, 19, 29 }, Rectangle(10, 10, 19, 29), 5, 5),
                Drawn(RegionType.Rectangle1, new double[] { 100, 100, 109, 109 }, Rectangle(100, 100, 109, 109), 5, 5),
                Drawn(RegionType.Rectangle1, new double[] { 40, 40, 49, 49 }, Rectangle(40, 40, 49, 49), 5, 5)
            };
            regions[1].IsEnable = false;
            string path = Path.Combine(dir, "Reject_Regions.reg");
            // Union1Region merges only enabled regions into one object, so the file holds a single
            // region of area 300.
            HOperatorSet.WriteRegion(Algorithm.Region.Union1Region(regions), path);
            HOperatorSet.ReadRegion(out HObject back, path);

            HOperatorSet.ConcatObj(regions[0].CalculateRegion, regions[2].CalculateRegion, out HObject enabled);
            HOperatorSet.Union1(enabled, out HObject expected);
            HOperatorSet.CountObj(back, out HTuple count);
            HOperatorSet.AreaCenter(back, out HTuple area, out _, out _);
            Assert.Equal((1, 300), (count.I, area.I));
            Assert.True(Same(expected, back));
            // ConcatRegion keeps the enabled regions as separate objects (2 here) and gives no
            // objects for a null argument.
            HOperatorSet.CountObj(Algorithm.Region.ConcatRegion(regions), out count);
            Assert.Equal(2, count.I);
            HOperatorSet.CountObj(Algorithm.Region.ConcatRegion((UserRegion)null), out count);
            Assert.Equal(0, count.I);
        }

        /// <summary>
        /// The reference die is the box of the first CoarseReference region cut from every channel of
        /// the reference image; its corner is the die-image offset and the task names become the channels.
        /// </summary>
        [Fact]
        public void ReferenceDieIsCutAtTheFirstCoarseRegion()
        {
            // The trailing separator is needed because file names are appended by concatenation.
            string reference = dir + Path.DirectorySeparatorChar;
            // Both channels are 40 wide and 30 high, and only Top has a bright 3 x 3 square at
            // rows 10..12 and columns 20..22.
            HOperatorSet.GenImageConst(out HObject top, "byte", 40, 30);
            HOperatorSet.PaintRegion(Rectangle(10, 20, 12, 22), top, out top, 200, "fill");
            HOperatorSet.GenImageConst(out HObject side, "byte", 40, 30);
            HOperatorSet.AppendChannel(top, side, out HObject image);
            HOperatorSet.WriteImage(image, "tiff", 0, reference + "ReferenceImage.tiff");
            HOperatorSet.WriteTuple(new HTuple("Top").TupleConcat("Side"), reference + "TaskName.tup");
            // The first region, rows 5..24 and columns 15..34, is the die to cut; the small second
            // one must be ignored.
            HOperatorSet.ConcatObj(Rectangle(5, 15, 24, 34), Rectangle(0, 0, 3, 3), out HObject dies);
            HOperatorSet.WriteRegion(dies, reference + "CoarseReference.reg");
            var images = new IniObjects();
            // The pre-filled "old" entry must be replaced by the task names, not kept.
            var names = new ObservableCollection<ChannelName> { new ChannelName { Name = "old" } };

            var (row, column) = ReferenceRecipe.LoadDie(reference, images, names);

            Assert.Equal((5.0, 15.0), (row, column));
            Assert.Equal(new[] { "Top", "Side" }, names.Select(n => n.Name));
            HOperatorSet.GetImageSize(images.DieImage, out HTuple width, out HTuple height);
            HOperatorSet.CountChannels(images.DieImage, out HTuple channels);
            // Die pixel (5, 5) is image pixel (10, 20), so the square reads 200 in channel 0 of
            // the cut die.
            HOperatorSet.Intensity(Rectangle(5, 5, 7, 7), Algorithm.Region.GetChannnelImageUpdate(images.DieImage, 0), out HTuple spot, out _);
            Assert.Equal((20, 20, 2, 200.0), (width.I, height.I, channels.I, spot.D));
        }
    }
}
