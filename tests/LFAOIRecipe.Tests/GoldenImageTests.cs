using System;
using System.IO;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>J1 (golden image and models for an IC) and J2 (training and FOV image lists).</summary>
    public class GoldenImageTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName + "/";

        public void Dispose() => Directory.Delete(dir, true);

        private static HObject Rect(int r1, int c1, int r2, int c2)
        {
            HOperatorSet.GenRectangle1(out HObject r, r1, c1, r2, c2);
            return r;
        }

        /// <summary>A 200 x 200 byte image: background bg, IC (rows 70..129, cols 60..139) of gray ic moved by (dr, dc).</summary>
        private static HObject Painted(int bg, int ic, int dr, int dc)
        {
            HOperatorSet.GenImageConst(out HObject img, "byte", 200, 200);
            HOperatorSet.PaintRegion(Rect(0, 0, 199, 199), img, out HObject back, bg, "fill");
            HOperatorSet.PaintRegion(Rect(70 + dr, 60 + dc, 129 + dr, 139 + dc), back, out HObject res, ic, "fill");
            return res;
        }

        private static double Mean(HObject img, HObject region)
        {
            HOperatorSet.Intensity(region, img, out HTuple mean, out _);
            return mean.D;
        }

        // Training images: IC shift (row, column), golden channel's IC and background grays.
        private static readonly int[,] Train = { { 0, 0, 170, 40 }, { 3, -2, 180, 42 }, { -2, 4, 190, 38 }, { 1, 1, 180, 40 } };
        private static readonly HObject IcInner = Rect(75, 65, 124, 134), BackRing = Rect(52, 42, 62, 157);
        private static readonly HObject Match = Rect(60, 50, 139, 149), Inspect = Rect(50, 40, 149, 159), Die = Rect(0, 0, 199, 199);

        /// <summary>
        /// Writes the training images: image k has a locating channel (IC 200 on 20) and a golden
        /// channel (the grays of spec; IC gray 0: no IC at all), both with the IC moved by spec's
        /// shift. Each image once as a two-channel file and once as a set of two files. A blob of
        /// gray 255 (rows 90..97, cols 90..97 of the unmoved IC) is painted into image blobIn.
        /// </summary>
        private (HTuple files, HTupleVector sets) WriteTraining(int[,] spec, int blobIn = -1)
        {
            var files = new HTuple();
            var sets = new HTupleVector(1);
            for (int k = 0; k < spec.GetLength(0); k++)
            {
                int dr = spec[k, 0], dc = spec[k, 1], ic = spec[k, 2], bg = spec[k, 3];
                HObject locate = Painted(20, ic == 0 ? 20 : 200, dr, dc);
                HObject golden = Painted(bg, ic == 0 ? bg : ic, dr, dc);
                if (k == blobIn) HOperatorSet.PaintRegion(Rect(90 + dr, 90 + dc, 97 + dr, 97 + dc), golden, out golden, 255, "fill");
                HOperatorSet.AppendChannel(locate, golden, out HObject two);
                string f = dir + "train" + k + ".tiff", l = dir + "loc" + k + ".tiff", g = dir + "gold" + k + ".tiff";
                HOperatorSet.WriteImage(two, "tiff", 0, f);
                HOperatorSet.WriteImage(locate, "tiff", 0, l);
                HOperatorSet.WriteImage(golden, "tiff", 0, g);
                files = files.TupleConcat(f);
                sets[k].T = new HTuple(l).TupleConcat(g);
            }
            return (files, sets);
        }

        /// <summary>
        /// Calls either entry (one die, Identity mapping): NCC models, pooled mode, locating image
        /// 1, golden image 2, no refine; the mean image outside the inspect region stays 7.
        /// </summary>
        private HTuple GenModels(bool v2, int[,] spec, out HObject mean, out HObject std, out HTuple ids,
            int minTrainSet = 3, int isRefine = 0, int blobIn = -1)
        {
            var (files, sets) = WriteTraining(spec, blobIn);
            HObject template = Painted(20, 200, 0, 0), meanAll = Painted(7, 7, 0, 0);
            HOperatorSet.GenImageConst(out HObject stdAll, "real", 200, 200);
            HOperatorSet.GenEmptyObj(out HObject none);
            HTuple err;
            if (v2)
                Model_RegionAlg.HTV_GenModels_TargetInspect_Recipe_V2(template, meanAll, stdAll, Die, Match, Inspect, none, none,
                    out mean, out std, sets, dir, dir, "Identity", 0, 0, 1, 2, minTrainSet, isRefine, 1, 0, out ids, out err, out _);
            else
                Model_RegionAlg.HTV_GenModels_TargetInspect_Recipe(template, meanAll, stdAll, Die, Match, Inspect, none, none,
                    out mean, out std, files, dir, dir, "Identity", 0, 0, 1, 2, minTrainSet, isRefine, 1, 0, out ids, out err, out _);
            return err;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GenModels_MeanAndStdFromAlignedTrainingImages(bool v2)
        {
            HTuple err = GenModels(v2, Train, out HObject mean, out HObject std, out HTuple ids);

            Assert.Equal(0, err.I);
            Assert.Equal(180, Mean(mean, IcInner), 0);
            Assert.Equal(40, Mean(mean, BackRing), 0);
            Assert.Equal(Math.Sqrt(50), Mean(std, IcInner), 1);
            Assert.Equal(Math.Sqrt(2), Mean(std, BackRing), 1);
            HOperatorSet.MinMaxGray(Inspect, std, 0, out _, out HTuple maxStd, out _);
            Assert.True(maxStd.D < 7.1, "aligned: no edge spread, max std " + maxStd.D);
            Assert.Equal(7, Mean(mean, Rect(0, 0, 30, 199)));

            // The model finds the IC of training image 3 at its shift.
            Assert.Equal(1, ids.TupleLength().I);
            HOperatorSet.FindNccModel(Painted(20, 200, -2, 4), ids, -0.26, 0.52, 0.6, 1, 0.5, "true", 0,
                out HTuple row, out HTuple col, out _, out HTuple score);
            Assert.Equal(new[] { -2.0, 4.0, 1.0 }, new[] { row.D, col.D, Math.Round(score.D, 3) });
        }

        /// <summary>An image without the IC is not matched and not counted: 4 of 5 images pass MinTrainSet 4, not 5.</summary>
        [Theory]
        [InlineData(false, 4, 0)]
        [InlineData(false, 5, -1)]
        [InlineData(true, 4, 0)]
        [InlineData(true, 5, -1)]
        public void GenModels_ImageWithoutIcIsNotCounted(bool v2, int minTrainSet, int expected)
        {
            int[,] spec = { { 0, 0, 170, 40 }, { 3, -2, 180, 42 }, { 0, 0, 0, 90 }, { -2, 4, 190, 38 }, { 1, 1, 180, 40 } };
            HTuple err = GenModels(v2, spec, out HObject mean, out _, out _, minTrainSet);

            Assert.Equal(expected, err.I);
            if (expected == 0) Assert.Equal(40, Mean(mean, BackRing), 0);
            else { HOperatorSet.CountObj(mean, out HTuple n); Assert.Equal(0, n.I); }
        }

        /// <summary>
        /// Six images, one with a bright blob on the IC: the plain mean takes it in (192.5 as byte), the refined
        /// mean leaves it out (trimmed ranks, then the blob masked as outlier).
        /// </summary>
        [Theory]
        [InlineData(false, 0, 193)]
        [InlineData(false, 1, 180)]
        [InlineData(true, 0, 193)]
        [InlineData(true, 1, 180)]
        public void GenModels_RefineDropsAnOutlierBlob(bool v2, int isRefine, double blobMean)
        {
            int[,] spec = { { 0, 0, 180, 40 }, { 2, -1, 180, 40 }, { -1, 2, 180, 40 }, { 1, 1, 180, 40 }, { -2, -2, 180, 40 }, { 0, 3, 180, 40 } };
            HTuple err = GenModels(v2, spec, out HObject mean, out _, out _, 3, isRefine, blobIn: 3);

            Assert.Equal(0, err.I);
            Assert.Equal(blobMean, Mean(mean, Rect(91, 91, 96, 96)), 0);
            Assert.Equal(180, Mean(mean, IcInner), 0);
        }

        /// <summary>
        /// The golden images made from the mean and std: light = mean + Light*(std + Sobel*edge),
        /// dark = mean - Dark*(...), with the sub-region's own light factor and the dark factor
        /// padded from the last one; a location model made on the mean finds the IC.
        /// </summary>
        [Fact]
        public void GoldenImage_LightAndDarkTolerancesFromMeanAndStd()
        {
            Assert.Equal(0, GenModels(false, Train, out HObject mean, out HObject std, out _).I);
            HOperatorSet.GenImageConst(out HObject zero, "byte", 200, 200);
            HOperatorSet.PaintRegion(Die, zero, out HObject lightAll, 255, "fill");
            HObject sub = Rect(80, 70, 99, 89), rest = Rect(105, 95, 124, 134);

            Model_RegionAlg.HTV_CreateGoldenImage(mean, std, lightAll, zero, Inspect, sub, out HObject light, out HObject dark,
                new HTuple(2, 4), 2, 0.1, out HTuple err, out _);

            Assert.Equal(0, err.I);
            double s = Math.Sqrt(50);
            Assert.Equal(Math.Round(180 + 2 * s), Mean(light, rest));
            Assert.Equal(Math.Round(180 - 2 * s), Mean(dark, rest));
            Assert.Equal(Math.Round(180 + 4 * s), Mean(light, sub));
            Assert.Equal(Math.Round(180 - 2 * s), Mean(dark, sub));
            Assert.Equal(Math.Round(40 + 2 * Math.Sqrt(2)), Mean(light, BackRing));
            Assert.True(Mean(light, Rect(69, 80, 69, 120)) > 40 + 2 * Math.Sqrt(2) + 10, "the IC edge gets the Sobel allowance");
            Assert.Equal(255, Mean(light, Rect(0, 0, 30, 199)));
            Assert.Equal(0, Mean(dark, Rect(0, 0, 30, 199)));

            // The inspect area given as two regions gives the same images.
            HOperatorSet.ConcatObj(Rect(50, 40, 149, 99), Rect(50, 100, 149, 159), out HObject halves);
            Model_RegionAlg.HTV_CreateGoldenImage(mean, std, lightAll, zero, halves, sub, out HObject light2, out HObject dark2,
                new HTuple(2, 4), 2, 0.1, out err, out _);
            Assert.Equal(0, err.I);
            Assert.Equal(Mean(light, Inspect), Mean(light2, Inspect));
            Assert.Equal(Mean(dark, Inspect), Mean(dark2, Inspect));

            Model_RegionAlg.HTV_CreateLocModel(mean, Match, 0, -15, 30, out HTuple ids);
            HOperatorSet.FindNccModel(Painted(38, 190, -2, 4), ids, -0.26, 0.52, 0.6, 1, 0.5, "true", 0,
                out HTuple row, out HTuple col, out _, out _);
            Assert.Equal(new[] { -2.0, 4.0 }, new[] { row.D, col.D });
        }

        /// <summary>
        /// Scoring a batch list: per batch the golden image (second file) with its path, the best
        /// score and the inspect region moved onto the IC found; a batch without the IC scores 0.
        /// </summary>
        [Fact]
        public void GoldenImagePathScore_PerBatchGoldenImageScoreAndMovedInspectRegion()
        {
            int[,] spec = { { 3, -2, 180, 42 }, { 0, 0, 0, 90 }, { -2, 4, 190, 38 } };
            var (_, sets) = WriteTraining(spec);
            Model_RegionAlg.HTV_CreateLocModel(Painted(20, 200, 0, 0), Match, 0, -15, 30, out HTuple ids);

            Model_RegionAlg.HTV_get_goldenMoldeImage_Path_Score(Die, Match, Inspect, out HObject golden, out HObjectVector regs,
                sets, dir, dir, "Identity", 0, ids, 10, 1, -0.26, 0.52, 1, 2, out HTupleVector scores, out _,
                out HTuple paths, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(dir + "gold0.tiff," + dir + "gold1.tiff," + dir + "gold2.tiff", paths.ToString());
            HOperatorSet.SelectObj(golden, out HObject third, 3);
            Assert.Equal(190, Mean(third, IcInner), 0);
            HOperatorSet.AreaCenter(Inspect, out _, out HTuple r0, out HTuple c0);
            foreach (int k in new[] { 0, 2 })
            {
                Assert.Equal(1, scores[k].T.D, 3);
                HOperatorSet.AreaCenter(regs[k].O, out _, out HTuple r, out HTuple c);
                Assert.Equal(new[] { (double)spec[k, 0], spec[k, 1] }, new[] { r.D - r0.D, c.D - c0.D });
            }
            Assert.Equal(0, scores[1].T.D);
        }

        // Two dies per image (columns 0..159 and 160..319): frame shift (row, column), IC shift on
        // the frame, IC gray; image 0 is the template, its first die the reference position.
        private static readonly int[][,] Dies =
        {
            new[,] { { 0, 0, 0, 0, 180 }, { 2, -3, 1, 0, 170 } },
            new[,] { { -2, 2, 0, 1, 190 }, { 1, 1, -1, -1, 180 } },
            new[,] { { 3, 0, -1, 0, 175 }, { 0, 4, 0, 2, 185 } },
        };

        /// <summary>160 x 320 image of two dies: background 40, a frame mark of 230 and an IC, each die moved as given.</summary>
        private static HObject TwoDies(int[,] d)
        {
            HOperatorSet.GenImageConst(out HObject img, "byte", 320, 160);
            HOperatorSet.PaintRegion(Rect(0, 0, 159, 319), img, out img, 40, "fill");
            for (int k = 0; k < 2; k++)
            {
                int r = d[k, 0], c = d[k, 1] + 160 * k;
                HOperatorSet.PaintRegion(Rect(10 + r, 10 + c, 29 + r, 29 + c), img, out img, 230, "fill");
                HOperatorSet.PaintRegion(Rect(50 + r + d[k, 2], 50 + c + d[k, 3], 109 + r + d[k, 2], 119 + c + d[k, 3]), img, out img, d[k, 4], "fill");
            }
            return img;
        }

        /// <summary>
        /// Writes the teaching folders the mapping reads: Models/Frame1 (frame mark model and
        /// regions), Recipe/Frame1/FrameRecipe.xml and, for the IC route, Models/IC1 (the IC as
        /// position mark, on Frame1) and Recipe/IC1/IcRecipe.xml.
        /// </summary>
        private void WriteMappingFolders(HObject template, HObject icMatch)
        {
            string models = dir + "Models/", recipe = dir + "Recipe/";
            foreach (string d in new[] { "Frame1", "IC1" })
            {
                Directory.CreateDirectory(models + d);
                Directory.CreateDirectory(recipe + d);
                HOperatorSet.WriteTuple(1, models + d + "/Image_Index.tup");
                HOperatorSet.WriteTuple("ncc", models + d + "/Model_Type.tup");
            }
            HObject mark = Rect(5, 5, 34, 34);
            HOperatorSet.WriteRegion(mark, models + "Frame1/Match_Region.reg");
            HOperatorSet.WriteRegion(Rect(0, 0, 159, 159), models + "Frame1/FrameRegion.reg");
            Model_RegionAlg.HTV_create_model_recipe(template, mark, 0, -0.2, 0.4, out HTuple frameModel);
            HOperatorSet.WriteNccModel(frameModel, models + "Frame1/PosModel.ncm");
            System.IO.File.WriteAllText(recipe + "Frame1/FrameRecipe.xml", "<FrameLocateParameter>\n<MinMatchScore>0.5</MinMatchScore>\n" +
                "<AngleStart>-0.2</AngleStart>\n<AngleExt>0.4</AngleExt>\n<MatchNum>1</MatchNum>\n<DilationSize>5</DilationSize>\n</FrameLocateParameter>\n");

            HOperatorSet.WriteRegion(icMatch, models + "IC1/Match_Region.reg");
            HOperatorSet.WriteTuple("Frame1", models + "IC1/OnWhat.tup");
            Model_RegionAlg.HTV_create_model_recipe(template, icMatch, 0, -0.2, 0.4, out HTuple icModel);
            HOperatorSet.WriteNccModel(icModel, models + "IC1/PosModel.dat");
            System.IO.File.WriteAllText(recipe + "IC1/IcRecipe.xml", "<GoldenModelInspectParameter>\n<DilationSize>20</DilationSize>\n" +
                "<MinMatchScore>0.5</MinMatchScore>\n<AngleStart>-0.2</AngleStart>\n<AngleExt>0.4</AngleExt>\n<MatchNum>1</MatchNum>\n</GoldenModelInspectParameter>\n");
        }

        /// <summary>
        /// Several dies per image (TarRegs): each die is found through the frame mapping (the IC
        /// route first finds the IC as position mark on its frame), then aligned onto the first die.
        /// Pooled mode gives one mean of all dies, multi-model mode one mean per die, refined or not
        /// (the refined mean of three samples is their plain mean).
        /// </summary>
        [Theory]
        [InlineData(false, "Frame1", 0)]
        [InlineData(true, "Frame1", 1)]
        [InlineData(false, "IC1", 1)]
        [InlineData(true, "IC1", 0)]
        [InlineData(false, "Frame1", 1, 1)]
        [InlineData(true, "Frame1", 1, 1)]
        public void GenModels_MultiDie_DiesFoundThroughTheirFrame(bool v2, string onWhat, int multiModelMode, int isRefine = 0)
        {
            HObject template = TwoDies(Dies[0]);
            HObject icMatch = Rect(40, 40, 119, 129), inspect = Rect(45, 45, 114, 124), ic = Rect(55, 55, 104, 114);
            WriteMappingFolders(template, icMatch);
            var files = new HTuple();
            var sets = new HTupleVector(1);
            for (int k = 0; k < Dies.Length; k++)
            {
                string f = dir + "dies" + k + ".tiff";
                HOperatorSet.WriteImage(TwoDies(Dies[k]), "tiff", 0, f);
                files = files.TupleConcat(f);
                sets[k].T = new HTuple(f);
            }
            HOperatorSet.ConcatObj(Rect(0, 0, 159, 159), Rect(0, 160, 159, 319), out HObject tarRegs);
            HOperatorSet.GenImageConst(out HObject meanAll, "byte", 320, 160);
            HOperatorSet.GenImageConst(out HObject stdAll, "real", 320, 160);
            HOperatorSet.GenEmptyObj(out HObject none);

            HObject mean;
            HTuple err;
            if (v2)
                Model_RegionAlg.HTV_GenModels_TargetInspect_Recipe_V2(template, meanAll, stdAll, tarRegs, icMatch, inspect, none, none,
                    out mean, out _, sets, dir + "Models/", dir + "Recipe/", onWhat, 0, multiModelMode, 1, 1, 3, isRefine, 1, 0, out _, out err, out _);
            else
                Model_RegionAlg.HTV_GenModels_TargetInspect_Recipe(template, meanAll, stdAll, tarRegs, icMatch, inspect, none, none,
                    out mean, out _, files, dir + "Models/", dir + "Recipe/", onWhat, 0, multiModelMode, 1, 1, 3, isRefine, 1, 0, out _, out err, out _);

            Assert.Equal(0, err.I);
            HOperatorSet.CountObj(mean, out HTuple n);
            Assert.Equal(multiModelMode == 0 ? 1 : 2, n.I);
            double[] expected = multiModelMode == 0 ? new[] { 180.0 } : new[] { 545 / 3.0, 535 / 3.0 };
            for (int k = 0; k < n.I; k++)
            {
                HOperatorSet.SelectObj(mean, out HObject m, k + 1);
                Assert.Equal(Math.Round(expected[k]), Mean(m, ic));
                Assert.Equal(40, Mean(m, Rect(46, 46, 48, 123)));
            }
        }

        // ---- J2: training and FOV image lists ----

        /// <summary>Writes a 20 x 10 byte image of one gray value (or one channel per gray) under dir.</summary>
        private void Img(string path, params int[] grays)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dir + path));
            HObject img = null;
            foreach (int g in grays)
            {
                HOperatorSet.GenImageConst(out HObject c, "byte", 20, 10);
                HOperatorSet.PaintRegion(Rect(0, 0, 9, 19), c, out HObject ch, g, "fill");
                if (img == null) img = ch;
                else { HOperatorSet.AppendChannel(img, ch, out HObject more); img = more; }
            }
            HOperatorSet.WriteImage(img, "tiff", 0, dir + path);
        }

        /// <summary>Two lots, FOVs 1 and 2; FOV 1 of lot 1 has an image in a subfolder and a non-image file.</summary>
        private void FovTree()
        {
            Img("Lot1-Fov_1/a.tiff", 50);
            Img("Lot1-Fov_1/sub/b.tif", 120);
            System.IO.File.WriteAllText(dir + "Lot1-Fov_1/notes.txt", "x");
            Img("Lot1-Fov_2/c.tiff", 70);
            Img("Lot2-Fov_1/d.tiff", 90);
        }

        [Fact]
        public void FovClassify_OneFileListPerFovFolder()
        {
            FovTree();
            Model_RegionAlg.HTV_Fov_ImageFiles_Classify(dir, "1", out HTupleVector lists, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(2, lists.Length);
            Assert.Equal(dir + "Lot1-Fov_1/a.tiff," + dir + "Lot1-Fov_1/sub/b.tif", lists[0].T.ToString());
            Assert.Equal(dir + "Lot2-Fov_1/d.tiff", lists[1].T.ToString());
        }

        [Fact]
        public void MultichannelImage_OneChannelPerFileOfTheChosenFolder()
        {
            FovTree();
            Model_RegionAlg.HTV_Create_Multichannel_Image(out HObject multi, dir, "1", 0, out HTuple folders,
                out HTuple files, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(2, folders.I);
            Assert.Equal(dir + "Lot1-Fov_1/a.tiff," + dir + "Lot1-Fov_1/sub/b.tif", files.ToString());
            HOperatorSet.CountChannels(multi, out HTuple channels);
            Assert.Equal(2, channels.I);
            HOperatorSet.AccessChannel(multi, out HObject second, 2);
            Assert.Equal(120, Mean(second, Rect(0, 0, 9, 19)));
        }

        [Fact]
        public void FovFromGoldenImgs_TaskImgBecomesOneFilePerChannel()
        {
            Directory.CreateDirectory(dir + "Lot-Fov_1");
            Img("GoldenImgs/1/Lot-Fov_1/Die1_TaskImg.tiff", 10, 20, 30);
            Model_RegionAlg.HTV_Fov_ImageFiles_Frome_GoldenImgs(dir, "1", out HTupleVector sets, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(1, sets.Length);
            string task = dir + "Lot-Fov_1/Die1_Task";
            Assert.Equal(task + "0.tiff," + task + "1.tiff," + task + "2.tiff", sets[0].T.ToString());
        }
    

        /// <summary>A FOV name no folder carries, a root without "-Fov_" folders, or a folder index out of range: ErrCode -1.</summary>
        [Theory]
        [InlineData("classify", "", "3", 0, "fovName is illegal")]
        [InlineData("classify", "plain/", "1", 0, "imageFile format is error")]
        [InlineData("golden", "", "3", 0, "fovName is illegal")]
        [InlineData("golden", "plain/", "1", 0, "imageFile format is error")]
        [InlineData("multichannel", "", "3", 0, "fovName is illegal")]
        [InlineData("multichannel", "plain/", "1", 0, "imageFile format is error")]
        [InlineData("multichannel", "", "1", 2, "para i_ImageIdx is illegal")]
        [InlineData("multichannel", "", "1", -1, "para i_ImageIdx is illegal")]
        public void FovLists_BadFovOrFolder_ErrCodeMinus1(string proc, string sub, string fov, int imageIdx, string message)
        {
            FovTree();
            Directory.CreateDirectory(dir + "plain/Images");
            HTuple err, errStr;
            if (proc == "classify") Model_RegionAlg.HTV_Fov_ImageFiles_Classify(dir + sub, fov, out _, out err, out errStr);
            else if (proc == "golden") Model_RegionAlg.HTV_Fov_ImageFiles_Frome_GoldenImgs(dir + sub, fov, out _, out err, out errStr);
            else Model_RegionAlg.HTV_Create_Multichannel_Image(out _, dir + sub, fov, imageIdx, out _, out _, out err, out errStr);

            Assert.Equal(-1, err.I);
            Assert.Equal(message, errStr.S);
        }
    }
}
