using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// A die (model coordinates, 200 x 200): a frame body, two pads and a bright ball on each pad;
    /// the inspected images show it moved by (Dr, Dc). Bond model and recipe folders are written as
    /// the editor leaves them and read back with HTV_read_bond_model and HTV_read_bond_recipe.
    /// </summary>
    internal static class BondScene
    {
        public const int Dr = 5, Dc = -4;
        public const double BallRadius = 8;
        public static readonly int[] Body = { 20, 20, 179, 179 };
        public static readonly int[][] Pads = { new[] { 70, 40, 109, 79 }, new[] { 70, 120, 109, 159 } };
        public static readonly double[][] Balls = { new[] { 90.0, 60 }, new[] { 90.0, 140 } };

        public static HObject Rect(int[] r, int dr = 0, int dc = 0)
        {
            HOperatorSet.GenRectangle1(out HObject o, r[0] + dr, r[1] + dc, r[2] + dr, r[3] + dc);
            return o;
        }

        public static HObject Concat(IEnumerable<HObject> objs)
        {
            HOperatorSet.GenEmptyObj(out HObject all);
            foreach (HObject o in objs) HOperatorSet.ConcatObj(all, o, out all);
            return all;
        }

        /// <summary>The die moved by (dr, dc) with ball k of radius radii[k] (0: no ball).</summary>
        public static HObject Image(int dr, int dc, params double[] radii)
        {
            HOperatorSet.GenImageConst(out HObject img, "byte", 200, 200);
            HOperatorSet.PaintRegion(Rect(new[] { 0, 0, 199, 199 }), img, out img, 30, "fill");
            HOperatorSet.PaintRegion(Rect(Body, dr, dc), img, out img, 90, "fill");
            for (int k = 0; k < Pads.Length; k++)
            {
                HOperatorSet.PaintRegion(Rect(Pads[k], dr, dc), img, out img, 150, "fill");
                if (radii[k] <= 0) continue;
                HOperatorSet.GenCircle(out HObject ball, Balls[k][0] + dr, Balls[k][1] + dc, radii[k]);
                HOperatorSet.PaintRegion(ball, img, out img, 230, "fill");
            }
            return img;
        }

        public static HTuple T(params HTuple[] values) => values.Aggregate(new HTuple(), (a, b) => a.TupleConcat(b));

        public static HTuple Shift(int dr, int dc) => T(1.0, 0, dr, 0, 1, dc);

        /// <summary>A region around ball k (inside its pad) of half size h.</summary>
        public static HObject AroundBall(int k, int h) =>
            Rect(new[] { (int)Balls[k][0] - h, (int)Balls[k][1] - h, (int)Balls[k][0] + h, (int)Balls[k][1] + h });

        public static string Dir(string root, string tree, string name)
        {
            string dir = Path.Combine(root, tree, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>One BondVerifyParameter block per item, one tag per line.</summary>
        public static void Recipe(string dir, string file, params string[] items) =>
            System.IO.File.WriteAllLines(dir + file, items.SelectMany(i =>
                new[] { "<BondVerifyParameter>" }.Concat(i.Split(' ')).Concat(new[] { "</BondVerifyParameter>" })));

        public const string Threshold = "<Name>threshold</Name> <ImageIndex>0</ImageIndex> <IsCircleBond>1</IsCircleBond> " +
            "<BondSize>11</BondSize> <ThreshGray>200</ThreshGray> <ThreshGray>255</ThreshGray> <ClosingSize>2</ClosingSize> " +
            "<BondOverSizeFactor>1.3</BondOverSizeFactor> <BondUnderSizeFactor>0.7</BondUnderSizeFactor>";
        public const string Measure = "<Name>measure</Name> <ImageIndex>0</ImageIndex> <BondOverSizeFactor>1.3</BondOverSizeFactor> " +
            "<BondUnderSizeFactor>0.7</BondUnderSizeFactor> <PreJudgeEnable>0</PreJudgeEnable> <SegThreshGray>0</SegThreshGray> " +
            "<SegThreshGray>180</SegThreshGray> <SegRegAreaFactor>0.8</SegRegAreaFactor>";
        public static string Match(int refine) => "<Name>match</Name> <ImageIndex>0</ImageIndex> <BallNum_OnRegion>1</BallNum_OnRegion> " +
            "<MinMatchScore>0.7</MinMatchScore> <AngleStart>-0.1</AngleStart> <AngleExt>0.2</AngleExt> <IsCircleBond>1</IsCircleBond> " +
            $"<BondSize>8</BondSize> <IsBondRegRefine>{refine}</IsBondRegRefine> <AddBallNum>1</AddBallNum> <MaxOverlap>0.5</MaxOverlap> " +
            "<MinHistScore>0.5</MinHistScore>";

        /// <summary>
        /// Models\BondMatch1: one inspect region around each ball, the pads, a reject spot, the model
        /// image and a ball model made by HTV_GenBond2Model_Recipe (refined on both balls).
        /// </summary>
        public static void MatchFolder(string dir, string onWhat)
        {
            HObject model = Image(0, 0, BallRadius, BallRadius);
            HOperatorSet.WriteRegion(Concat(new[] { AroundBall(0, 17), AroundBall(1, 17) }), dir + "Inspect_Regions.reg");
            HOperatorSet.WriteRegion(Concat(Pads.Select(p => Rect(p))), dir + "Pad_Regions.reg");
            HOperatorSet.WriteRegion(Rect(new[] { 150, 150, 155, 155 }), dir + "Reject_Regions.reg");
            HOperatorSet.WriteImage(model, "tiff", 0, dir + "RotatedImage1.tiff");
            HOperatorSet.WriteTuple(onWhat, dir + "OnWhat.tup");
            HOperatorSet.WriteTuple("ncc", dir + "Model_Type.tup");
            Model_RegionAlg.HTV_GenBond2Model_Recipe(model, model, AroundBall(0, 12),
                Concat(new[] { AroundBall(0, 17), AroundBall(1, 17) }), 0, 1, 0, 1, out HTuple id);
            HOperatorSet.WriteNccModel(id, dir + "PosModel.dat");
            HOperatorSet.ClearNccModel(id);
        }

        /// <summary>Models\BondMeasure1: the pads and one metrology circle per ball (HTV_Create_Metrology_Model).</summary>
        public static void MeasureFolder(string dir, string onWhat)
        {
            HOperatorSet.WriteRegion(Concat(Pads.Select(p => Rect(p))), dir + "Pad_Regions.reg");
            HOperatorSet.WriteRegion(Rect(new[] { 150, 150, 155, 155 }), dir + "Reject_Regions.reg");
            HOperatorSet.WriteTuple(onWhat, dir + "OnWhat.tup");
            HOperatorSet.WriteTuple(new HTuple(3, 3), dir + "MetrologyType.tup");
            Model_RegionAlg.HTV_Create_Metrology_Model(T(3, 3), T(30, 30), T(5, 5), T(2, 2), T("all", "all"),
                T(Balls[0][0], Balls[0][1], BallRadius, Balls[1][0], Balls[1][1], BallRadius), T(3.5, 3.5), T("all", "all"),
                out HTuple handle, out HTuple err, out _);
            Assert.Equal(0, err.I);
            HOperatorSet.WriteMetrologyModel(handle, dir + "MetrologyHandle.mtr");
            HOperatorSet.ClearMetrologyModel(handle);
        }

        public static double[] Nums(HTuple t) => Enumerable.Range(0, t.TupleLength().I).Select(i => t[i].D).ToArray();

        public static (double row, double col) Center(HObject region, int index = 1)
        {
            HOperatorSet.SelectObj(region, out HObject one, index);
            HOperatorSet.AreaCenter(one, out _, out HTuple r, out HTuple c);
            return (r.D, c.D);
        }
    }

    /// <summary>Bond inspection (HTV_bonds_inspect and its methods) on bond folders read as the pipeline reads them.</summary>
    public class BondInspectionTests : IDisposable
    {
        readonly string root = Directory.CreateTempSubdirectory("jobbond").FullName;

        public void Dispose() => Directory.Delete(root, true);

        /// <summary>
        /// One item per ball, all of the given method: ball 1 is good, ball 2 has the given radius.
        /// The die lies at (Dr, Dc) as the frame located it; region 1 passes and region 2 gets the
        /// expected defect (22 missing, 10 oversized, 14 not located by the ball model).
        /// </summary>
        [Theory]
        [InlineData("threshold", 8, 0)]
        [InlineData("threshold", 0, 22)]
        [InlineData("threshold", 12, 10)]
        [InlineData("measure", 8, 0)]
        [InlineData("measure", 0, 22)]
        [InlineData("measure", 12, 10)]
        [InlineData("match", 8, 0)]
        [InlineData("match", 0, 14)]
        public void Bonds_inspect_reports_each_ball_of_each_method(string method, double radius2, int expected)
        {
            string name = method == "measure" ? "BondMeasure1" : "BondMatch1";
            string models = BondScene.Dir(root, "Models", name), recipe = BondScene.Dir(root, "Recipe", name);
            if (method == "measure") BondScene.MeasureFolder(models, "Frame1");
            else BondScene.MatchFolder(models, "Frame1");
            string item = method == "threshold" ? BondScene.Threshold : method == "measure" ? BondScene.Measure : BondScene.Match(0);
            BondScene.Recipe(recipe, method == "measure" ? "BondMeasureRecipe.xml" : "BondMatchRecipe.xml", item, item);

            Model_RegionAlg.HTV_read_bond_model(out HObjectVector objs, models, out HTupleVector bondModels, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_bond_recipe(recipe, out HTupleVector bondParameters, out err, out _);
            Assert.Equal(0, err.I);
            // As SELBEMEX_AOI_Read_ConfigFiles joins them, and the frame results as SELBEMEX_AOI_Inspect_Unit passes them.
            var paras = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, bondModels)).Insert(1, bondParameters);
            var names = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("Frame1"))).Insert(1, new HTupleVector(new HTuple()));
            var frameHomMats = new HTupleVector(1).Insert(0, new HTupleVector(BondScene.Shift(BondScene.Dr, BondScene.Dc)));

            HObject img = BondScene.Image(BondScene.Dr, BondScene.Dc, BondScene.BallRadius, radius2);
            Model_RegionAlg.HTV_bonds_inspect(img, objs, out HObjectVector contours, out _, out _, out HObjectVector failRegs, 1, names,
                frameHomMats, new HTupleVector(1), paras, out HTupleVector ballType, out HTupleVector types,
                out HTupleVector values, out _, out HTupleVector refValues, out err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(new[] { name, "Frame1" }, new[] { ballType[0].T[0].S, ballType[0].T[1].S });
            Assert.Equal(0, types[0][0].T.I);
            Assert.Equal(expected, types[0][1].T.I);
            // The good ball's contour lies on the ball as it is in the image.
            var (r, c) = BondScene.Center(contours[0].O);
            Assert.InRange(r, BondScene.Balls[0][0] + BondScene.Dr - 1, BondScene.Balls[0][0] + BondScene.Dr + 1);
            Assert.InRange(c, BondScene.Balls[0][1] + BondScene.Dc - 1, BondScene.Balls[0][1] + BondScene.Dc + 1);
            if (method == "match") return;
            // Size verdicts: the measured size against the band [ref * under, ref * over].
            double[] band = BondScene.Nums(refValues[0][1][0][0].T);
            double size2 = values[0][1][0][0].T.D;
            if (expected == 0) Assert.InRange(size2, band[0], band[1]);
            if (expected == 10) Assert.True(size2 > band[1], $"{size2} within {band[0]}..{band[1]}");
            if (expected == 22) Assert.Equal(-1, size2);
            // A failing ball's fail region is its (mapped) pad.
            if (expected != 0)
            {
                HOperatorSet.AreaCenter(failRegs[0][1].O, out HTuple area, out _, out _);
                Assert.Equal(40 * 40, area.I);
            }
        }

        /// <summary>
        /// HTV_Bond_Measure measures one metrology object in the image (its sixth argument is the
        /// object index and its seventh the object types, as it hands them on to HTV_Apply_Measurement):
        /// the ball's circle where it is, or the -1 placeholders and code 1 when there is none.
        /// </summary>
        [Theory]
        [InlineData(1, 0)]
        [InlineData(0, 1)]
        public void Bond_Measure_fits_the_ball_or_reports_none(int ball, int expected)
        {
            string dir = BondScene.Dir(root, "Models", "BondMeasure1");
            BondScene.MeasureFolder(dir, "Frame1");
            HOperatorSet.ReadMetrologyModel(dir + "MetrologyHandle.mtr", out HTuple handle);
            HObject img = BondScene.Image(BondScene.Dr, BondScene.Dc, BondScene.BallRadius, ball * BondScene.BallRadius);

            Model_RegionAlg.HTV_Bond_Measure(img, BondScene.Rect(BondScene.Pads[1], BondScene.Dr, BondScene.Dc), out HObject contour,
                handle, BondScene.Shift(BondScene.Dr, BondScene.Dc), 1, new HTuple(3, 3), out HTuple flag, out HTuple circle,
                out HTuple err, out _);

            Assert.Equal(expected, err.I);
            Assert.Equal(expected, flag.I);
            if (expected == 1)
            {
                Assert.Equal(new[] { -1.0, -1, -1 }, BondScene.Nums(circle));
                return;
            }
            double[] p = BondScene.Nums(circle);
            Assert.InRange(p[0], BondScene.Balls[1][0] + BondScene.Dr - 1, BondScene.Balls[1][0] + BondScene.Dr + 1);
            Assert.InRange(p[1], BondScene.Balls[1][1] + BondScene.Dc - 1, BondScene.Balls[1][1] + BondScene.Dc + 1);
            Assert.InRange(p[2], BondScene.BallRadius - 1, BondScene.BallRadius + 1);
            HOperatorSet.AreaCenter(contour, out HTuple disc, out _, out _);
            Assert.InRange(disc.D, 150, 250);
        }
    }
}
