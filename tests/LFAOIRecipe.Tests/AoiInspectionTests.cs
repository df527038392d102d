/*
 * These tests paint a synthetic 200 x 200 two-image die and write a die recipe folder from it: NCC
 * models, regions, tuples and line-based XML. They read the folder back with
 * SELBEMEX_AOI_Read_ConfigFiles, inspect images whose parts are shifted, and release the models
 * with SELBEMEX_AOI_clear_all_model. Whatever the read step returns (regions, objects, offsets,
 * task map, item numbers and names, parameters) goes unchanged into the inspect or unit calls. The
 * clear step takes its handles from that same parameter vector. Images moves every painted part by
 * one offset, so the located frame should be a pure translation.
 */
using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// The host's part of the line (SELBEMEX_AOI_*): read a die recipe folder, inspect its images,
    /// release the models. The recipe has a frame located by an NCC model of its fiducial on image
    /// 1 (Task1), an IC on that frame whose presence and position are checked on image 2 (Task2),
    /// and a bond ball on the frame found by threshold on image 1.
    /// </summary>
    public class AoiInspectionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes its recipe into its own
        /// temporary folder, which Dispose deletes recursively.
        /// </summary>
        readonly string root = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(root, true);

        /// <summary>The two task images of a die whose parts lie (dr, dc) from where the recipe was taught.</summary>
        public static HObject Images(int dr, int dc, bool withIc)
        {
            // Image 1 has a gray-30 background, a bright 200 fiducial at rows 30-50, cols 30-70, a
            // 120 block just below it, a 90 pad at rows 120-160, cols 30-70, and a 230 ball on
            // that pad.
            HOperatorSet.GenImageConst(out HObject frame, "byte", 200, 200);
            HOperatorSet.PaintRegion(Rect(0, 0, 199, 199), frame, out frame, 30, "fill");
            // Each paint overwrites what is under it, so the order matters; the ball must come
            // after the pad to stay at 230.
            HOperatorSet.PaintRegion(Rect(30 + dr, 30 + dc, 50 + dr, 70 + dc), frame, out frame, 200, "fill");
            HOperatorSet.PaintRegion(Rect(55 + dr, 35 + dc, 65 + dr, 45 + dc), frame, out frame, 120, "fill");
            HOperatorSet.PaintRegion(Rect(120 + dr, 30 + dc, 160 + dr, 70 + dc), frame, out frame, 90, "fill");
            HOperatorSet.GenCircle(out HObject ball, 140 + dr, 50 + dc, 8);
            HOperatorSet.PaintRegion(ball, frame, out frame, 230, "fill");
            // Image 2 is a gray-40 background, plus a 220 IC square at rows 100-150 only when
            // withIc is set.
            HOperatorSet.GenImageConst(out HObject ic, "byte", 200, 200);
            HOperatorSet.PaintRegion(Rect(0, 0, 199, 199), ic, out ic, 40, "fill");
            if (withIc) HOperatorSet.PaintRegion(Rect(100 + dr, 100 + dc, 150 + dr, 150 + dc), ic, out ic, 220, "fill");
            // Image 1 comes first and image 2 second, matching the Image_Index values 1 and 2 that
            // the recipe refers to.
            HOperatorSet.ConcatObj(frame, ic, out HObject images);
            return images;
        }

        static HObject Rect(int r1, int c1, int r2, int c2)
        {
            HOperatorSet.GenRectangle1(out HObject r, r1, c1, r2, c2);
            return r;
        }

        /// <summary>
        /// Writes the die recipe folder &lt;root&gt;/Die1 (Models\ and Recipe\, algorithm.md §2) and
        /// returns its path as the host passes it: with '\' separators and a trailing '\'.
        /// </summary>
        public static string WriteDieRecipe(string root)
        {
            string die = Path.Combine(root, "Die1"), models = Path.Combine(die, "Models"), recipe = Path.Combine(die, "Recipe");
            // The recipe is taught on the unshifted die with its IC present.
            HObject taught = Images(0, 0, true);
            HOperatorSet.SelectObj(taught, out HObject image1, 1);
            HOperatorSet.SelectObj(taught, out HObject image2, 2);
            HOperatorSet.GenEmptyObj(out HObject none);
            // The trailing "/" lets file names be appended directly.
            string Folder(string parent, string name) => Directory.CreateDirectory(Path.Combine(parent, name)).FullName + "/";
            // The angle range -0.2 with extent 0.4 matches AngleStart and AngleExt in the XML
            // recipes. The handle is cleared after writing, so only the file remains.
            void Model(HObject image, HObject region, string file)
            {
                Model_RegionAlg.HTV_create_model_recipe(image, region, 0, -0.2, 0.4, out HTuple model);
                HOperatorSet.WriteNccModel(model, file);
                HOperatorSet.ClearNccModel(model);
            }

            string frame = Folder(models, "Frame1");
            // The frame match region (25,25)-(70,75) takes in the fiducial and the 120 block below
            // it.
            Model(image1, Rect(25, 25, 70, 75), frame + "PosModel.ncm");
            HOperatorSet.WriteRegion(Rect(25, 25, 70, 75), frame + "Match_Region.reg");
            HOperatorSet.WriteRegion(Rect(10, 10, 190, 190), frame + "FrameRegion.reg");
            // Image_Index 1 locates the frame on image 1.
            HOperatorSet.WriteTuple(1, frame + "Image_Index.tup");
            HOperatorSet.WriteTuple("ncc", frame + "Model_Type.tup");

            string ic = Folder(models, "IC1");
            Model(image2, Rect(90, 90, 160, 160), ic + "PosModel.dat");
            HOperatorSet.WriteRegion(Rect(100, 100, 150, 150), ic + "Inspect_Region.reg");
            HOperatorSet.WriteRegion(Rect(90, 90, 160, 160), ic + "Match_Region.reg");
            // GenEmptyObj gives an empty Sub_Region, so nothing is excluded from the IC.
            HOperatorSet.WriteRegion(none, ic + "Sub_Region.reg");
            // Tasks [presence, location, shift, surface]; images [location, surface, presence].
            HOperatorSet.WriteTuple(new HTuple(1, 1, 0, 0), ic + "TaskEnable.tup");
            // All three IC images (location, surface, presence) are image 2, where the IC is
            // painted.
            HOperatorSet.WriteTuple(new HTuple(2, 2, 2), ic + "Image_Index.tup");
            // OnWhat names Frame1, so the IC's regions follow the frame's located pose.
            HOperatorSet.WriteTuple("Frame1", ic + "OnWhat.tup");
            HOperatorSet.WriteTuple("ncc", ic + "Model_Type.tup");
            HOperatorSet.WriteTuple(1, ic + "IsGlobalGoldenModel.tup");

            string bond = Folder(models, "BondMatch1");
            // The bond model, inspect region and pad region all cover the same pad rectangle on
            // image 1.
            Model(image1, Rect(120, 30, 160, 70), bond + "PosModel.dat");
            HOperatorSet.WriteRegion(Rect(120, 30, 160, 70), bond + "Inspect_Regions.reg");
            HOperatorSet.WriteRegion(Rect(120, 30, 160, 70), bond + "Pad_Regions.reg");
            HOperatorSet.WriteRegion(none, bond + "Reject_Regions.reg");
            HOperatorSet.WriteImage(image1, "tiff", 0, bond + "RotatedImage1.tiff");
            HOperatorSet.WriteTuple("Frame1", bond + "OnWhat.tup");
            HOperatorSet.WriteTuple("ncc", bond + "Model_Type.tup");

            string reference = Folder(recipe, "Reference1");
            // The TaskName tuple ["Task1","Task2"] matches the task names the inspect calls pass
            // in.
            HOperatorSet.WriteTuple(new HTuple("Task1").TupleConcat("Task2"), reference + "TaskName.tup");
            HOperatorSet.WriteRegion(Rect(0, 0, 199, 199), reference + "CoarseReference.reg");
            // Xml turns each "key value" pair into one tag. Repeated keys such as ThreshGray 180
            // and 255 become two lines, read as a lower and upper bound.
            Xml(Folder(recipe, "Frame1") + "FrameRecipe.xml", "FrameLocateParameter",
                "MinMatchScore 0.5", "AngleStart -0.2", "AngleExt 0.4", "MatchNum 1", "DilationSize 5");
            Xml(Folder(recipe, "IC1") + "IcRecipe.xml", "GoldenModelInspectParameter",
                "ThreshGray 150", "LightOrDark light", "CloseSize 2", "IcSizeTh 500", "DilationSize 5", "MinMatchScore 0.5",
                "AngleStart -0.2", "AngleExt 0.4", "MatchNum 1", "RowDiffTh 10", "ColDiffTh 10", "AngleDiffTh 0.1",
                "GrayContrast 30", "MinLength 3", "MinWidth 3", "MinArea 10", "MinArea 10", "SelOperation and",
                "IsChromatismProcess 0", "IsGlobalChromatism 0");
            Xml(Folder(recipe, "BondMatch1") + "BondMatchRecipe.xml", "BondVerifyParameter", "Name threshold",
                "ImageIndex 0", "IsCircleBond 1", "BondSize 10", "ThreshGray 180", "ThreshGray 255", "ClosingSize 2",
                "BondOverSizeFactor 1.5", "BondUnderSizeFactor 0.5");
            // For example, <root>/Die1 becomes <root>\Die1\ .
            return die.Replace('/', '\\') + "\\";
        }

        /// <summary>The line-based XML the recipe readers scan: one block, one "key value" tag a line.</summary>
        static void Xml(string file, string block, params string[] keyValues) =>
            System.IO.File.WriteAllLines(file, keyValues.Select(kv => kv.Split(' ')).Select(p => $"<{p[0]}>{p[1]}</{p[0]}>")
                .Prepend($"<{block}>").Append($"</{block}>"));

        /// <summary>
        /// Union1 then SmallestRectangle1 yields one axis-parallel box around all the regions,
        /// formatted "row1,col1,row2,col2" so assertions can compare one string.
        /// </summary>
        static string Box(HObject regions)
        {
            HOperatorSet.Union1(regions, out HObject union);
            HOperatorSet.SmallestRectangle1(union, out HTuple r1, out HTuple c1, out HTuple r2, out HTuple c2);
            return $"{r1.I},{c1.I},{r2.I},{c2.I}";
        }

        /// <summary>
        /// IC present gives verdict 0 and IC defect 0 on image 2. IC absent gives verdict 1 and IC
        /// defect 1 on image 2. The third case repeats the second without TaskName.tup.
        /// </summary>
        [Theory]
        [InlineData(true, 0, "0@2")]
        [InlineData(false, 1, "1@2")]
        [InlineData(false, 1, "1@2", false)]
        public void InspectDie_FromRecipeFolder_GivesVerdictAndEachPartsDefect(bool withIc, int verdict, string icDefect, bool taskNames = true)
        {
            string die = WriteDieRecipe(root);
            // Without TaskName.tup the images are taken in the recipe's own order.
            if (!taskNames) System.IO.File.Delete(Path.Combine(root, "Die1", "Recipe", "Reference1", "TaskName.tup"));
            Model_RegionAlg.SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector regions, out HObjectVector objs, die,
                out HTupleVector offset, out HTupleVector taskMap, out HTupleVector itemNum, out HTupleVector itemName,
                out HTupleVector paras, out HTuple readErr, out _);
            // The die is shifted 6 rows down and 4 columns left. The whole image is the one die
            // region.
            Model_RegionAlg.SELBEMEX_AOI_Inspect(Images(6, -4, withIc), Rect(0, 0, 199, 199), regions, objs, out _, out _,
                out _, new HTuple("Task1").TupleConcat("Task2"), taskMap, offset, itemNum, itemName, paras,
                out _, out _, out _, out _, out _, out HTupleVector imgIdx, out HTupleVector types, out _, out HTuple dies, out _);
            // The models are released with the item numbers and with handles taken from slots 0, 1
            // and 3 of the first die's parameters.
            Model_RegionAlg.SELBEMEX_AOI_clear_all_model(itemNum[0].T, paras[0][0][0][0], paras[0][1][0][0], paras[0][3][0][0],
                out HTuple clearErr, out _);

            Assert.Equal((0, 0), (readErr.I, clearErr.I));
            Assert.Equal(verdict, dies.I);
            // Defect types and image indices are [die][Frame, IC, Epoxy, Bond, Wire][item][object].
            string Defect(int category) => $"{types[0][category][0][0].T}@{imgIdx[0][category][0][0].T}";
            // Categories without items in this recipe (Epoxy and Wire) give "@". Frame and bond
            // pass on image 1.
            Assert.Equal(new[] { "0@1", icDefect, "@", "0@1", "@" }, Enumerable.Range(0, 5).Select(Defect));
        }

        [Fact]
        public void InspectDie_InspectsEachDieRegionAtItsOwnPlace()
        {
            // Two dies side by side in 400 x 200 images: the first without its IC, the second with it.
            HObject bad = Images(6, -4, false), good = Images(6, -4, true), images = null;
            // For each image index k, the bad die is tiled at column 0 and the good one at column
            // 200. The two tiled images are concatenated in index order, keeping the recipe's
            // image numbering.
            for (int k = 1; k <= 2; k++)
            {
                HOperatorSet.SelectObj(bad, out HObject b, k);
                HOperatorSet.SelectObj(good, out HObject g, k);
                HOperatorSet.ConcatObj(b, g, out HObject pair);
                HOperatorSet.TileImagesOffset(pair, out HObject tiled, new HTuple(0, 0), new HTuple(0, 200), -1, -1, -1, -1, 400, 200);
                if (images == null) images = tiled; else HOperatorSet.ConcatObj(images, tiled, out images);
            }
            // The die regions are the left and right halves, so verdicts come back in that order:
            // 1 for the missing IC, 0 for the good die.
            HOperatorSet.ConcatObj(Rect(0, 0, 199, 199), Rect(0, 200, 199, 399), out HObject dies);
            Model_RegionAlg.SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector regions, out HObjectVector objs, WriteDieRecipe(root),
                out HTupleVector offset, out HTupleVector taskMap, out HTupleVector itemNum, out HTupleVector itemName,
                out HTupleVector paras, out _, out _);
            Model_RegionAlg.SELBEMEX_AOI_Inspect(images, dies, regions, objs, out _, out _,
                out _, new HTuple("Task1").TupleConcat("Task2"), taskMap, offset, itemNum, itemName, paras,
                out _, out _, out _, out _, out _, out _, out _, out _, out HTuple verdicts, out _);
            Model_RegionAlg.SELBEMEX_AOI_clear_all_model(itemNum[0].T, paras[0][0][0][0], paras[0][1][0][0], paras[0][3][0][0],
                out _, out _);

            Assert.Equal(new[] { 1, 0 }, Enumerable.Range(0, 2).Select(d => verdicts[d].I));
        }

        /// <summary>
        /// SELBEMEX_AOI_Inspect_Unit as SELBEMEX_AOI_Inspect_Die calls it: 0 for the die's recipe; cut
        /// region parameters without the four margins are the cut step's error (-1), passed on.
        /// </summary>
        [Theory]
        [InlineData(4, 0)]
        [InlineData(3, -1)]
        public void InspectUnit_PassesOnTheErrorOfAStep(int cutMargins, int expected)
        {
            Model_RegionAlg.SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector regions, out HObjectVector objs, WriteDieRecipe(root),
                out _, out _, out HTupleVector itemNum, out HTupleVector itemName, out HTupleVector paras, out _, out _);
            // The unit takes one search region, the first of the die's regions.
            HOperatorSet.SelectObj(regions[0].O, out HObject search, 1);
            HObjectVector o = objs[0];
            // The cut parameters are copied element by element from paras[0][5][0][0][0]. With
            // cutMargins 3, only indices 0-2 are copied, so the cut step lacks its fourth margin
            // and returns -1.
            HTupleVector p = paras[0], cut = new HTupleVector(1);
            for (int i = 0; i < cutMargins; i++) cut[i] = p[5][0][0][0][i];

            // The first die's objects and parameter slots are passed one by one, as
            // SELBEMEX_AOI_Inspect_Die hands them on.
            Model_RegionAlg.SELBEMEX_AOI_Inspect_Unit(Images(6, -4, true), search, o[0], o[1], o[2], o[3], o[4],
                out _, out _, out _, itemNum[0].T, itemName[0], p[0][0], p[1][0], p[2], p[3], p[4], cut, p[5][1],
                out _, out _, out _, out _, out _, out _, out _, out _, out _, out HTuple err, out _);

            Assert.Equal(expected, err.I);
        }

        [Fact]
        public void RegionUnits_GiveTheRecipeRegionsMovedWithTheLocatedFrame()
        {
            Model_RegionAlg.SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector regions, out HObjectVector objs, WriteDieRecipe(root),
                out _, out _, out HTupleVector itemNum, out HTupleVector itemName, out HTupleVector paras, out _, out _);
            HObject images = Images(6, -4, true);
            HOperatorSet.SelectObj(regions[0].O, out HObject search, 1);
            HObjectVector o = objs[0];
            HTupleVector p = paras[0], names = itemName[0];
            HTuple num = itemNum[0].T;

            // The inspect-region, around-ball and cut-region units each run on the same shifted
            // images and search region.
            Model_RegionAlg.SELBEMEX_AOI_Inspect_Gen_InspectReg_Unit(images, search, o[0], o[1], o[2], o[3], o[4],
                out HObjectVector ics, out _, out HObjectVector bonds, out _, out _, num, names,
                p[0][0], p[1][0], p[2], p[3], p[4], p[5][0][0][0], out _, out HTuple inspectErr, out _);
            Model_RegionAlg.SELBEMEX_AOI_Inspect_Gen_AroundBallReg_Unit(images, search, o[0], o[1], o[2], o[3], o[4],
                out _, out HObjectVector balls, out HObjectVector pads, out _, out _, num, names,
                p[0][0], p[1][0], p[2], p[3], p[4], p[5][0][0][0], out HTuple ballErr, out _);
            Model_RegionAlg.SELBEMEX_AOI_Inspect_Gen_CutReg_Unit(images, search, o[0], o[1], o[2], o[3], o[4],
                out HObject cut, num, names, p[0][0], p[1][0], p[2], p[3], p[4], p[5][0][0][0],
                out HTupleVector frameMat, out _, out _, out HTuple cutErr, out _);

            // All three units report success.
            Assert.Equal((0, 0, 0), (inspectErr.I, ballErr.I, cutErr.I));
            // The frame's HomMat2D should round to [1,0,6,0,1,-4]: no rotation, a row shift of 6
            // and a column shift of -4. Rounding absorbs subpixel match error.
            Assert.Equal(new[] { 1, 0, 6, 0, 1, -4 }, Enumerable.Range(0, 6).Select(i => (int)Math.Round(frameMat[0].T[i].D)));
            // Each box is the taught one moved by (6,-4). For example, the pad (120,30)-(160,70)
            // becomes (126,26)-(166,66), and the ball at (146,46) with radius 8 spans rows
            // 138-154.
            Assert.Equal("106,96,156,146", Box(ics[0].O));   // IC inspect region (100,100)-(150,150)
            Assert.Equal("126,26,166,66", Box(pads[0].O));   // pad (120,30)-(160,70)
            Assert.Equal("138,38,154,54", Box(bonds[0].O));  // ball of radius 8 at (140,50)
            Assert.Equal("138,38,154,54", Box(balls[0].O));
            // Cut region: the IC and the ball, each dilated by its default cut parameter 1.
            Assert.Equal("105,37,157,147", Box(cut));
        }
    }
}
