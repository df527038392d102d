using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// Frame inspection (locate, then the frame, peg-rack and bridge surfaces) and the result
    /// analysis, on a frame recipe written to a temporary Models\Frame1 and Recipe\Frame1 and read
    /// back with the project's readers.
    /// </summary>
    public class FrameInspectionTests : IDisposable
    {
        // Model coordinates [row1, col1, row2, col2]: a bright frame body on a dark background
        // (FrameRegion.reg), the corner the location model is cut from and the three surfaces
        // (Frame_Region.reg, PegRack_Region.reg, Bridge_Region.reg).
        static readonly int[] Body = { 40, 20, 159, 179 }, Match = { 25, 5, 75, 60 },
            FrameArea = { 45, 25, 90, 174 }, PegArea = { 100, 25, 125, 95 }, BridgeArea = { 100, 105, 125, 174 };
        // Where the frame lies in the inspected images, relative to the model image.
        const int Dr = 6, Dc = -4;
        // A stain inside each surface, in image coordinates: [row1, col1, row2, col2].
        static readonly int[][] Stains = { new[] { 60, 80, 65, 87 }, new[] { 112, 40, 117, 47 }, new[] { 112, 130, 116, 135 } };

        readonly string root = Directory.CreateTempSubdirectory("jobframe").FullName;

        public void Dispose() => Directory.Delete(root, true);

        static HObject Rect(int[] r, int dr = 0, int dc = 0)
        {
            HOperatorSet.GenRectangle1(out HObject o, r[0] + dr, r[1] + dc, r[2] + dr, r[3] + dc);
            return o;
        }

        static int Area(int[] r) => (r[2] - r[0] + 1) * (r[3] - r[1] + 1);

        static double[] Nums(HTuple t) => Enumerable.Range(0, t.TupleLength().I).Select(i => t[i].D).ToArray();

        static double[] Areas(HObject regions)
        {
            HOperatorSet.AreaCenter(regions, out HTuple area, out _, out _);
            return Nums(area);
        }

        /// <summary>The frame body moved by (dr, dc), with dark stains painted on it.</summary>
        static HObject Image(bool frame, int dr, int dc, params int[][] stains)
        {
            HOperatorSet.GenImageConst(out HObject img, "byte", 200, 200);
            HOperatorSet.PaintRegion(Rect(new[] { 0, 0, 199, 199 }), img, out img, 40, "fill");
            if (frame) HOperatorSet.PaintRegion(Rect(Body, dr, dc), img, out img, 180, "fill");
            foreach (int[] s in stains) HOperatorSet.PaintRegion(Rect(s), img, out img, 70, "fill");
            return img;
        }

        static string[] Adaptive(string block) => new[]
        {
            "<" + block + ">", "<RegSegMethod>Adaptive</RegSegMethod>", "<AdaptiveMethod>mean</AdaptiveMethod>",
            "<BlockSize>15</BlockSize>", "<Contrast>30</Contrast>", "<LightOrDark>dark</LightOrDark>",
            "<CloseSize>1</CloseSize>", "<MinLength>2</MinLength>", "<MinWidth>2</MinWidth>", "<MinArea>5</MinArea>",
            "<SelOperation>and</SelOperation>", "</" + block + ">",
        };

        /// <summary>
        /// Writes the frame's model and recipe folders as the editor leaves them and reads them
        /// with HTV_read_frame_model and HTV_read_frame_recipe; returns FrameObjs and
        /// FrameInspectParas = [FrameModels, FrameParameters] as Read_ConfigFiles joins them.
        /// </summary>
        (HObjectVector objs, HTupleVector paras) Recipe(int imageIndex = 1)
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            string models = Path.Combine(root, "Models", "Frame1") + sep, recipe = Path.Combine(root, "Recipe", "Frame1") + sep;
            Directory.CreateDirectory(models);
            Directory.CreateDirectory(recipe);

            Model_RegionAlg.HTV_create_model_recipe(Image(true, 0, 0), Rect(Match), 0, -0.1, 0.2, out HTuple model);
            HOperatorSet.WriteNccModel(model, models + "PosModel.ncm");
            HOperatorSet.ClearNccModel(model);
            HOperatorSet.WriteRegion(Rect(Match), models + "Match_Region.reg");
            HOperatorSet.WriteRegion(Rect(Body), models + "FrameRegion.reg");
            HOperatorSet.WriteRegion(Rect(FrameArea), models + "Frame_Region.reg");
            HOperatorSet.WriteRegion(Rect(PegArea), models + "PegRack_Region.reg");
            HOperatorSet.WriteRegion(Rect(BridgeArea), models + "Bridge_Region.reg");
            HOperatorSet.WriteTuple(imageIndex, models + "Image_Index.tup");
            HOperatorSet.WriteTuple("ncc", models + "Model_Type.tup");
            HOperatorSet.WriteTuple(new HTuple(1, 1, 1), models + "TaskEnable.tup");

            System.IO.File.WriteAllLines(recipe + "FrameRecipe.xml", new[]
            {
                "<FrameLocateParameter>", "<MinMatchScore>0.7</MinMatchScore>", "<AngleStart>-0.1</AngleStart>",
                "<AngleExt>0.2</AngleExt>", "<MatchNum>1</MatchNum>", "<DilationSize>5</DilationSize>", "</FrameLocateParameter>",
            });
            // Frame and peg rack use the adaptive threshold, the bridge the global one.
            System.IO.File.WriteAllLines(recipe + "SurfaceDetectionRecipe.xml", Adaptive("FrameInspectParameter")
                .Concat(Adaptive("PegRackInspectParameter")).Concat(new[]
                {
                    "<BridgeInspectParameter>", "<RegSegMethod>Global</RegSegMethod>", "<ThreshGray>0</ThreshGray>",
                    "<ThreshGray>100</ThreshGray>", "<ThreshGrayInOrOut>0</ThreshGrayInOrOut>", "<MorphSize>1.5</MorphSize>",
                    "<CloseSize>1</CloseSize>", "<MinLength>2</MinLength>", "<MinWidth>2</MinWidth>", "<MinArea>5</MinArea>",
                    "<SelOperation>and</SelOperation>", "</BridgeInspectParameter>",
                }));

            Model_RegionAlg.HTV_read_frame_model(out HObjectVector objs, models, out HTupleVector frameModels, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_frame_recipe(recipe, out HTupleVector frameParameters, out err, out _);
            Assert.Equal(0, err.I);
            return (objs, new HTupleVector(3).Insert(0, frameModels).Insert(1, frameParameters));
        }

        sealed class Result
        {
            public HObjectVector LocRegs, FailRegs;
            public HTupleVector HomMat, LocTypes, LocImgIdx, Types, ImgIdx, Values, RefValues;
        }

        static readonly HObject SearchReg = Rect(new[] { 0, 0, 199, 199 });

        /// <summary>HTV_frames_locate, then HTV_frames_inspect with its transforms, as SELBEMEX_AOI_Inspect_Unit calls them.</summary>
        static Result Inspect(HObject img, (HObjectVector objs, HTupleVector paras) recipe)
        {
            var r = new Result();
            HOperatorSet.GenEmptyObj(out HObject noCut);
            Model_RegionAlg.HTV_frames_locate(img, SearchReg, recipe.objs, out r.LocRegs, 1, recipe.paras, out _, out r.HomMat,
                out r.LocTypes, out _, out r.LocImgIdx, out _, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_frames_inspect(img, recipe.objs, noCut, out r.FailRegs, 1, recipe.paras, r.HomMat,
                out r.Types, out r.Values, out r.ImgIdx, out r.RefValues, out err, out _);
            Assert.Equal(0, err.I);
            return r;
        }

        // ---- Job 1: frame inspection ----

        [Fact]
        public void CleanFrame_IsLocatedAndPasses()
        {
            Result r = Inspect(Image(true, Dr, Dc), Recipe());

            Assert.Equal(new double[] { 0 }, Nums(r.LocTypes[0][0].T));
            HTuple homMat = r.HomMat[0].T;
            Assert.Equal(Dr, homMat[2].D, 6);
            Assert.Equal(Dc, homMat[5].D, 6);
            Assert.Equal(new double[] { Area(Body) }, Areas(r.LocRegs[0][0].O));

            Assert.Empty(Nums(r.Types[0][0].T));
            HOperatorSet.CountObj(r.FailRegs[0][0].O, out HTuple failCount);
            Assert.Equal(0, failCount.I);
            for (int slot = 0; slot < 3; slot++) Assert.Equal(0, r.Values[0][slot][0].T.D);
        }

        [Theory]
        [InlineData(0, 30)] // frame surface, adaptive threshold
        [InlineData(1, 17)] // peg rack, adaptive threshold
        [InlineData(2, 29)] // bridge, global threshold
        public void Stain_ReportsItsSurfaceDefectAndArea(int surface, int defectType)
        {
            int[] stain = Stains[surface];
            Result r = Inspect(Image(true, Dr, Dc, stain), Recipe());

            Assert.Equal(new double[] { defectType }, Nums(r.Types[0][0].T));
            Assert.Equal(new double[] { 1 }, Nums(r.ImgIdx[0][0].T));
            Assert.Equal(new double[] { Area(stain) }, Areas(r.FailRegs[0][0].O));
            for (int slot = 0; slot < 3; slot++)
                Assert.Equal(slot == surface ? Area(stain) : 0, r.Values[0][slot][0].T.D);
        }

        [Theory]
        [InlineData(-1, true, 32)] // Image_Index -1: not located on purpose
        [InlineData(1, false, 27)] // no frame in the image: location fails
        public void UnlocatedFrame_ReportsWholeSearchRegionAndSkipsSurfaces(int imageIndex, bool frame, int defectType)
        {
            Result r = Inspect(Image(frame, Dr, Dc, Stains), Recipe(imageIndex));

            Assert.Equal(new double[] { defectType }, Nums(r.LocTypes[0][0].T));
            Assert.Equal(Areas(SearchReg), Areas(r.LocRegs[0][0].O));
            Assert.All(Nums(r.HomMat[0].T), v => Assert.Equal(-2, v));
            Assert.Empty(Nums(r.Types[0][0].T));
            for (int slot = 0; slot < 3; slot++) Assert.Equal(-2, r.RefValues[0][slot][0].T.D);
        }

        [Fact]
        public void FrameSurface_StainInRejectRegion_IsNotReported()
        {
            var recipe = Recipe();
            int[] kept = Stains[0], hidden = { 70, 140, 74, 149 };
            Result r = Inspect(Image(true, Dr, Dc), recipe);
            HOperatorSet.GenEmptyObj(out HObject noSub);

            // The reject region is drawn in model coordinates around the second stain.
            Model_RegionAlg.HTV_Frame_Surface_ExistRejectReg(Image(true, Dr, Dc, kept, hidden), recipe.objs[0][2].O,
                Rect(new[] { hidden[0] - 3, hidden[1] - 3, hidden[2] + 3, hidden[3] + 3 }, -Dr, -Dc), noSub,
                out HObject targets, r.HomMat[0].T, "mean", 15, 30, 1, 2, 2, 5, "and", "dark", out HTuple err, out _);

            Assert.Equal(1, err.I);
            Assert.Equal(new double[] { Area(kept) }, Areas(targets));
        }

        /// <summary>
        /// HTV_BLOB_Extract as HTV_Frame_Surface_ExistRejectReg calls it: without sub-regions a blob
        /// outside the inspect region is left out; with one, a blob of more than 99999 pixels in the
        /// rest of the inspect region is kept.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BlobExtract_KeepsEveryBlobInsideTheInspectRegion(bool sub)
        {
            int[] inside = sub ? new[] { 0, 0, 319, 319 } : new[] { 10, 10, 19, 19 };
            HOperatorSet.Union2(Rect(inside), Rect(new[] { 400, 400, 409, 409 }), out HObject seg);
            HOperatorSet.GenEmptyObj(out HObject subReg);
            if (sub) subReg = Rect(new[] { 330, 0, 339, 9 });

            Model_RegionAlg.HTV_BLOB_Extract(seg, Rect(new[] { 0, 0, 349, 349 }), subReg, out HObject targets, 1, 2, 2, 5, "and",
                out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(new double[] { Area(inside) }, Areas(targets));
        }

        // ---- Job 2: result analysis ----

        [Fact]
        public void SelectResult_KeepsTheRegionsOfRealDefects()
        {
            var recipe = Recipe();
            Result r = Inspect(Image(true, Dr, Dc, Stains[0], Stains[2]), recipe);
            // Object 0: the located frame (type 0); object 1: the surface results (types 30, 29).
            var regs = new HObjectVector(1).Insert(0, r.LocRegs[0][0]).Insert(1, r.FailRegs[0][0]);
            var types = new HTupleVector(1).Insert(0, r.LocTypes[0][0]).Insert(1, r.Types[0][0]);
            var idx = new HTupleVector(1).Insert(0, r.LocImgIdx[0][0]).Insert(1, r.ImgIdx[0][0]);

            Model_RegionAlg.HTV_Select_Result(regs, out HObject fail, 2, types, idx, out HTuple defectTypes,
                out HTuple imgIdx, out HTuple err, out _);

            Assert.Equal(0, err.I);
            // One type and one image index per kept region: the located frame (type 0) is left out.
            Assert.Equal(new double[] { 30, 29 }, Nums(defectTypes));
            Assert.Equal(new double[] { 1, 1 }, Nums(imgIdx));
            Assert.Equal(new double[] { Area(Stains[0]), Area(Stains[2]) }, Areas(fail));
        }

        [Fact]
        public void AnalysisInspectResult_SplitsFailingAndNormalDies()
        {
            var recipe = Recipe();
            Result bad = Inspect(Image(true, Dr, Dc, Stains[1], Stains[2]), recipe);
            Result good = Inspect(Image(true, Dr, Dc), recipe);
            // Per die: [category][item][object], the frame being category 0, merged as
            // SELBEMEX_AOI_Inspect_Unit merges them: a die with surface defects keeps the inspect
            // result, a clean die its locate result (type 0, the located frame).
            var regs = new HObjectVector(4).Insert(0, new HObjectVector(3).Insert(0, bad.FailRegs))
                .Insert(1, new HObjectVector(3).Insert(0, good.LocRegs));
            var types = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, bad.Types))
                .Insert(1, new HTupleVector(3).Insert(0, good.LocTypes));
            var idx = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, bad.ImgIdx))
                .Insert(1, new HTupleVector(3).Insert(0, good.LocImgIdx));

            Model_RegionAlg.HTV_Analysis_InspectResult(regs, out HObject fail, out HObject normal, types, idx,
                out HTuple errorTypes, out HTuple imgIdx, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(new double[] { 17, 29 }, Nums(errorTypes));
            Assert.Equal(new double[] { 1, 1 }, Nums(imgIdx));
            Assert.Equal(new double[] { Area(Stains[1]), Area(Stains[2]) }, Areas(fail));
            Assert.Equal(new double[] { Area(Body) }, Areas(normal));
        }
    }
}
