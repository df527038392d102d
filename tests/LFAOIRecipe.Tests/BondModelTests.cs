using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;
using static LFAOIRecipe.Tests.BondScene;

namespace LFAOIRecipe.Tests
{
    /// <summary>Bond model creation, user ball regions, epoxy inspect regions and the bond region locator.</summary>
    public class BondModelTests : IDisposable
    {
        readonly string root = Directory.CreateTempSubdirectory("jobbond").FullName;

        public void Dispose() => Directory.Delete(root, true);

        static void AssertAt(double row, double col, double expectedRow, double expectedCol, double tol = 1)
        {
            Assert.InRange(row, expectedRow - tol, expectedRow + tol);
            Assert.InRange(col, expectedCol - tol, expectedCol + tol);
        }

        /// <summary>
        /// The ball model is cut from a ball with a dark scratch and refined on the clean balls of the
        /// refine image: the result matches a clean ball exactly, at its place (its origin is the model
        /// region's centre, as HTV_Arrange_Pos reads it).
        /// </summary>
        [Fact]
        public void GenBond2Model_refines_the_model_on_the_refine_regions()
        {
            HObject scratched = Image(0, 0, BallRadius, BallRadius);
            HOperatorSet.PaintRegion(Rect(new[] { 89, 54, 90, 66 }), scratched, out scratched, 90, "fill");
            HObject refine = Image(0, 0, BallRadius, BallRadius);

            Model_RegionAlg.HTV_GenBond2Model_Recipe(refine, scratched, AroundBall(0, 12),
                Concat(new[] { AroundBall(0, 17), AroundBall(1, 17) }), 0, 1, 0, 1, out HTuple model);

            HOperatorSet.FindNccModel(Image(Dr, Dc, 0, BallRadius), model, -0.1, 0.2, 0.5, 1, 0.5, "true", 0,
                out HTuple row, out HTuple col, out HTuple angle, out HTuple score);
            Assert.True(score.D > 0.99, "score " + score.D);
            Model_RegionAlg.HTV_Arrange_Pos(model, "ncc", row, col, angle, out row, out col);
            AssertAt(row.D, col.D, Balls[1][0] + Dr, Balls[1][1] + Dc);
        }

        /// <summary>An unknown tool type or too few shape values is refused with -1.</summary>
        [Theory]
        [InlineData(5, 3)]
        [InlineData(3, 2)]
        public void Create_Metrology_Model_refuses_bad_tools(int type, int values)
        {
            Model_RegionAlg.HTV_Create_Metrology_Model(type, 30, 5, 2, "all", T(new HTuple[] { 90.0, 60.0, 8.0 }.Take(values).ToArray()),
                3.5, "all", out _, out HTuple err, out _);
            Assert.Equal(-1, err.I);
        }

        /// <summary>
        /// User ball regions from a match folder (ball 1 by threshold, ball 2 by the refined ball model)
        /// and a measure folder (both balls), all on Frame1: the frame is located in the moved die and
        /// a circle of the given size is drawn at every ball found, in folder and region order.
        /// </summary>
        [Fact]
        public void Gen_Ball_UserRegion_draws_a_circle_on_every_ball_found()
        {
            string frame = Dir(root, "Models", "Frame1"), frameRecipe = Dir(root, "Recipe", "Frame1");
            int[] corner = { 10, 10, 50, 50 };
            Model_RegionAlg.HTV_create_model_recipe(Image(0, 0, BallRadius, BallRadius), Rect(corner), 0, -0.1, 0.2, out HTuple frameModel);
            HOperatorSet.WriteNccModel(frameModel, frame + "PosModel.ncm");
            HOperatorSet.WriteRegion(Rect(corner), frame + "Match_Region.reg");
            HOperatorSet.WriteRegion(Rect(Body), frame + "FrameRegion.reg");
            HOperatorSet.WriteTuple(1, frame + "Image_Index.tup");
            HOperatorSet.WriteTuple("ncc", frame + "Model_Type.tup");
            System.IO.File.WriteAllLines(frameRecipe + "FrameRecipe.xml", new[] { "<FrameLocateParameter>", "<MinMatchScore>0.7</MinMatchScore>",
                "<AngleStart>-0.1</AngleStart>", "<AngleExt>0.2</AngleExt>", "<MatchNum>1</MatchNum>", "<DilationSize>5</DilationSize>",
                "</FrameLocateParameter>" });
            MatchFolder(Dir(root, "Models", "BondMatch1"), "Frame1");
            Recipe(Dir(root, "Recipe", "BondMatch1"), "BondMatchRecipe.xml", Threshold, Match(1));
            MeasureFolder(Dir(root, "Models", "BondMeasure1"), "Frame1");
            Recipe(Dir(root, "Recipe", "BondMeasure1"), "BondMeasureRecipe.xml", Measure, Measure);
            string sep = Path.DirectorySeparatorChar.ToString();

            Model_RegionAlg.HTV_Gen_Ball_UserRegion(Image(Dr, Dc, BallRadius, BallRadius), Rect(new[] { 0, 0, 199, 199 }),
                out HObject circles, T("BondMatch1", "BondMeasure1"), Path.Combine(root, "Models") + sep,
                Path.Combine(root, "Recipe") + sep, 10, out HTuple rows, out HTuple cols, out HTuple err, out _);

            Assert.Equal(0, err.I);
            int[] ball = { 0, 1, 0, 1 };
            Assert.Equal(ball.Length, rows.TupleLength().I);
            HOperatorSet.AreaCenter(circles, out HTuple area, out _, out _);
            for (int k = 0; k < ball.Length; k++)
            {
                AssertAt(rows[k].D, cols[k].D, Balls[ball[k]][0] + Dr, Balls[ball[k]][1] + Dc);
                Assert.InRange(area[k].D, Math.PI * 100 * 0.9, Math.PI * 100 * 1.1);
            }
            // An entry is a pattern: one entry that selects both folders gives the same balls.
            Model_RegionAlg.HTV_Gen_Ball_UserRegion(Image(Dr, Dc, BallRadius, BallRadius), Rect(new[] { 0, 0, 199, 199 }),
                out _, T("BondM.*"), Path.Combine(root, "Models") + sep, Path.Combine(root, "Recipe") + sep, 10,
                out HTuple rows2, out _, out err, out _);
            Assert.Equal(0, err.I);
            Assert.Equal(Nums(rows), Nums(rows2));
        }

        /// <summary>
        /// The refined locator asks for one ball more than it needs and keeps the hits whose grey values
        /// match the model's: ball 2 (dull, 190) matches best by correlation but fails the histogram,
        /// so the scratched bright ball 1 is the one returned.
        /// </summary>
        [Fact]
        public void Bond_Location_Refine_returns_the_ball_that_passes_the_histogram()
        {
            Model_RegionAlg.HTV_create_model_recipe(Image(0, 0, BallRadius, BallRadius), AroundBall(0, 12), 0, -0.1, 0.2, out HTuple id);
            HObject img = Image(Dr, Dc, BallRadius, BallRadius);
            HOperatorSet.PaintRegion(Rect(new[] { 89, 54, 90, 66 }, Dr, Dc), img, out img, 90, "fill");
            HOperatorSet.GenCircle(out HObject dull, Balls[1][0] + Dr, Balls[1][1] + Dc, BallRadius);
            HOperatorSet.PaintRegion(dull, img, out img, 190, "fill");

            Model_RegionAlg.HTV_Bond_Location_Refine(img, Image(0, 0, BallRadius, BallRadius), Rect(new[] { 60, 30, 120, 170 }, Dr, Dc),
                out _, 1, "ncc", id, 0.5, 0.5, -0.1, 0.2, BallRadius, 1, 0.5, out HTuple rows, out HTuple cols, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(1, rows.TupleLength().I);
            AssertAt(rows.D, cols.D, Balls[0][0] + Dr, Balls[0][1] + Dc);
        }

        /// <summary>Four strips of the epoxy height around a turned die, each the offset away from its side.</summary>
        [Fact]
        public void Gen_Epoxy_InspectReg_lays_a_strip_along_each_side()
        {
            HOperatorSet.GenRectangle2(out HObject die, 100, 100, 0.3, 50, 30);
            HOperatorSet.SmallestRectangle2(die, out HTuple r, out HTuple c, out HTuple phi, out HTuple l1, out HTuple l2);
            const double high = 10, expand = 5, offset = 3;

            Model_RegionAlg.HTV_Gen_Epoxy_InspectReg(die, out HObject strips, high, expand, offset, out HTuple err, out _);

            Assert.Equal(0, err.I);
            HOperatorSet.AreaCenter(strips, out HTuple area, out HTuple rows, out HTuple cols);
            Assert.Equal(4, area.TupleLength().I);
            // Up, right, down, left, seen along the die's first axis (row -sin phi, column cos phi).
            double s = Math.Sin(phi.D), co = Math.Cos(phi.D), a = l1.D + high / 2 + offset, b = l2.D + high / 2 + offset;
            double[][] expected = { new[] { -b * co, -b * s }, new[] { -a * s, a * co }, new[] { b * co, b * s }, new[] { a * s, -a * co } };
            for (int k = 0; k < 4; k++)
            {
                AssertAt(rows[k].D, cols[k].D, r.D + expected[k][0], c.D + expected[k][1]);
                double length = 2 * ((k % 2 == 0 ? l1.D : l2.D) + expand);
                Assert.InRange(area[k].D, 0.85 * length * high, 1.15 * length * high);
            }
            HOperatorSet.Intersection(strips, die, out HObject overlap);
            HOperatorSet.AreaCenter(overlap, out HTuple overlapArea, out _, out _);
            Assert.All(Nums(overlapArea), v => Assert.Equal(0, v));
        }

        /// <summary>
        /// The bond locator moves the inspect regions (one per ball, one bond each) into the image and
        /// finds the balls there; a region whose ball is missing adds no position.
        /// </summary>
        [Theory]
        [InlineData(BallRadius, 2)]
        [InlineData(0, 1)]
        public void Gen_Bond_Region_finds_the_balls_in_the_moved_regions(double radius2, int found)
        {
            HObject model = Image(0, 0, BallRadius, BallRadius);
            Model_RegionAlg.HTV_GenBond2Model_Recipe(model, model, AroundBall(0, 12), AroundBall(0, 17), 0, 1, 0, 1, out HTuple id);

            Model_RegionAlg.PRITAVEL_Gen_Bond_Region(Image(Dr, Dc, BallRadius, radius2), Concat(new[] { AroundBall(0, 17), AroundBall(1, 17) }),
                out HObject contours, Shift(Dr, Dc), T(1, 1), "ncc", id, 0.7, T(-0.1, -0.1), 0.2, BallRadius,
                out HTuple rows, out HTuple cols, out _, out HTuple err, out _);

            Assert.Equal(0, err.I);
            Assert.Equal(found, rows.TupleLength().I);
            HOperatorSet.AreaCenter(contours, out HTuple area, out _, out _);
            for (int k = 0; k < found; k++)
            {
                AssertAt(rows[k].D, cols[k].D, Balls[k][0] + Dr, Balls[k][1] + Dc);
                Assert.InRange(area[k].D, Math.PI * 64 * 0.9, Math.PI * 64 * 1.1);
            }
        }
    }
}
