using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// Around-ball inspection (ball shift, tail, pad surface) of the ball on pad A in the wire
    /// scene, and the two stand-alone helpers for the ring around a ball and the pad position.
    /// </summary>
    public class AroundBallInspectionTests
    {
        /// <summary>One block, one tag per line, as fread_xml_to_vector reads it.</summary>
        static string[] Block(string name, params string[] lines) => new[] { "<" + name + ">" }.Concat(lines).Concat(new[] { "</" + name + ">" }).ToArray();

        /// <summary>One Region of AroundBallRegionRecipe.xml with every check on; surface method 0 adaptive, 1 global.</summary>
        static string[] Region(int surfaceMethod, int ballShift = 1) => Block("Region", new[]
        {
            "<IsInspect>1</IsInspect>", "<IsBallShiftInspect>" + ballShift + "</IsBallShiftInspect>", "<ShiftInspectMethodIndex>0</ShiftInspectMethodIndex>",
            "<IsTailInspect>1</IsTailInspect>", "<TailInspectMethodIndex>0</TailInspectMethodIndex>", "<IsSurfaceInspect>1</IsSurfaceInspect>",
            "<SurfaceInspectMethodIndex>" + surfaceMethod + "</SurfaceInspectMethodIndex>",
        }.Concat(Block("BallShiftInspectParameter",
            "<ShiftImageIndex>0</ShiftImageIndex>", "<IsMeasurePad>0</IsMeasurePad>", "<PadMeasureType>rectangle2</PadMeasureType>",
            "<PadMeasureLenAndWidth>20</PadMeasureLenAndWidth>", "<PadMeasureLenAndWidth>20</PadMeasureLenAndWidth>",
            "<PadMeasureGrayThr>30</PadMeasureGrayThr>", "<PadMeasureTrans>all</PadMeasureTrans>", "<PadGrayThresh>100</PadGrayThresh>",
            "<PadGrayThresh>255</PadGrayThresh>", "<IsMeasureBall>1</IsMeasureBall>", "<BallGrayThresh>215</BallGrayThresh>",
            "<BallGrayThresh>255</BallGrayThresh>", "<BallMeasureType>circle</BallMeasureType>", "<CircleBallSize>8</CircleBallSize>",
            "<BallMeasureGrayThr>30</BallMeasureGrayThr>", "<BallMeasureTrans>all</BallMeasureTrans>", "<BallShiftRatioThr>0.3</BallShiftRatioThr>"))
        .Concat(Block("TailInspectParameter",
            "<TailImageIndex>0</TailImageIndex>", "<TailDilationSize>6</TailDilationSize>", "<WireWidth>3</WireWidth>",
            "<WireContrast>40</WireContrast>", "<SelMetric>contour_length</SelMetric>", "<LightOrDark>light</LightOrDark>",
            "<SelMin>3</SelMin>", "<SelMax>1000</SelMax>", "<MaxWireGap>4</MaxWireGap>", "<TailGrayThresh>170</TailGrayThresh>",
            "<TailGrayThresh>255</TailGrayThresh>", "<TailLenTh>3</TailLenTh>"))
        .Concat(Block("SurfaceInspectParameter", new[] { "<SurfImageIndex>0</SurfImageIndex>", "<SurfDilationSize>3</SurfDilationSize>" }
            .Concat(surfaceMethod == 0
                ? new[] { "<AdaptiveMethod>mean</AdaptiveMethod>", "<BlockSize>15</BlockSize>", "<Contrast>30</Contrast>", "<LightOrDark>dark</LightOrDark>" }
                : new[] { "<ThreshGray>0</ThreshGray>", "<ThreshGray>100</ThreshGray>", "<ThreshGrayInOrOut>0</ThreshGrayInOrOut>", "<MorphSize>1.5</MorphSize>" })
            .Concat(new[] { "<CloseSize>1</CloseSize>", "<MinLength>2</MinLength>", "<MinWidth>2</MinWidth>", "<MinArea>5</MinArea>", "<SelOperation>and</SelOperation>" })
            .ToArray())).ToArray());

        // A dark stain on pad A, up and right of the ball, in model coordinates.
        static readonly int[] Stain = { 46, 46, 50, 50 };
        const int StainRow = 48 + WireScene.Dr, StainCol = 48 + WireScene.Dc;

        /// <summary>
        /// HTV_aroundBalls_inspect as SELBEMEX_AOI_Inspect_Unit calls it: after the bond and wire
        /// inspections, with the wires' reject region as the cut step makes it, and its parameters
        /// read from AroundBallRegionRecipe.xml. Every check is on: ball shift (match-measure), tail
        /// (line-gauss) and the pad surface (adaptive or global). A clean ball passes; a stain next
        /// to it is dirt (31) at the stain; a short line leaving the ball opposite the wire is a
        /// tail (24); a ball 8 pixels off its pad centre is shifted (15).
        /// </summary>
        [Theory]
        [InlineData(0, "", 0)]
        [InlineData(0, "stain", 31)]
        [InlineData(1, "", 0)]
        [InlineData(1, "stain", 31)]
        [InlineData(0, "tail", 24)]
        [InlineData(0, "shift", 15)]
        public void Clean_ball_passes_defect_next_to_it_is_reported(int surfaceMethod, string defect, int expected)
        {
            using var s = new WireScene();
            HObject img = defect == "stain" ? WireScene.Image(false, (70, WireScene.Rect(Stain)))
                : defect == "tail" ? WireScene.Image(false, (200, WireScene.Rect(new[] { 59, 22, 61, 33 })))
                : defect == "shift" ? WireScene.Image(false, (WireScene.Pad, WireScene.BallRegion()), (WireScene.Ball, WireScene.BallRegion(0, 8)))
                : WireScene.Image(false);
            WireScene.Bonds bonds = s.InspectBonds(img);
            WireScene.Wires wires = s.InspectWires(img, bonds, WireScene.Method("threshold"));
            Assert.Equal(0, wires.Types[0][0].T.I);
            string dir = s.Dir("Recipe", "AroundBallRegion");
            System.IO.File.WriteAllLines(dir + "AroundBallRegionRecipe.xml", Region(surfaceMethod));
            Model_RegionAlg.HTV_read_AroundBall_recipe(dir, 1, out HTupleVector paras, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.PRITAVEL_dilation_reject_contour(wires.Contours, out HObject rejectReg, 1);

            Model_RegionAlg.HTV_aroundBalls_inspect(img, bonds.Balls, wires.Contours, bonds.Pads, bonds.Rejects, rejectReg,
                out HObjectVector fails, out _, out _, 1, paras, bonds.Values, out HTupleVector types, out HTupleVector values,
                out HTupleVector imgIdx, out _, out err, out _);

            Assert.Equal(expected == 0 ? 0 : 1, err.I);
            Assert.Equal(expected == 0 ? new double[0] : new double[] { expected }, WireScene.Nums(types[0][0].T));
            Assert.Equal(expected == 0 ? new double[0] : new double[] { 1 }, WireScene.Nums(imgIdx[0][0].T));
            // Slot 1: the ball's distance from its pad centre over the pad's half size (20).
            Assert.InRange(values[0][0][1][0].T.D, defect == "shift" ? 0.4 : 0, defect == "shift" ? 0.5 : 0.05);
            // Slot 2: the tail's length, measured inside the 6-pixel ring searched around the ball.
            if (defect == "tail") Assert.InRange(values[0][0][2][0].T.D, 4, 8);
            else Assert.Equal(0, values[0][0][2][0].T.D);
            HOperatorSet.AreaCenter(fails[0][0].O, out HTuple area, out HTuple row, out HTuple col);
            if (defect == "stain")
            {
                // The 5 x 5 stain; the adaptive threshold's radius-1 opening takes its 4 corners.
                Assert.Equal(surfaceMethod == 0 ? 21 : 25, area.I);
                Assert.Equal(new double[] { StainRow, StainCol }, new[] { row.D, col.D });
                Assert.Equal(new double[] { area.D, StainRow, StainCol }, Enumerable.Range(0, 3).Select(k => values[0][0][3][k].T.D));
            }
            else Assert.Equal(new double[] { 0, 0, 0 }, Enumerable.Range(0, 3).Select(k => values[0][0][3][k].T.D));
            // A shifted ball fails its whole pad.
            if (defect == "shift") Assert.Equal(40 * 40, area.I);
            if (expected == 0) Assert.All(WireScene.Nums(area), a => Assert.Equal(0, a));
        }

        /// <summary>
        /// With the ball shift check off, the pad surface check still inspects this object's own pad
        /// around its ball: the stain is dirt (31).
        /// </summary>
        [Fact]
        public void Pad_surface_without_ball_shift_check_inspects_the_objects_own_pad()
        {
            using var s = new WireScene();
            HObject img = WireScene.Image(false, (70, WireScene.Rect(Stain)));
            WireScene.Bonds bonds = s.InspectBonds(img);
            WireScene.Wires wires = s.InspectWires(img, bonds, WireScene.Method("threshold"));
            string dir = s.Dir("Recipe", "AroundBallRegion");
            System.IO.File.WriteAllLines(dir + "AroundBallRegionRecipe.xml", Region(0, ballShift: 0));
            Model_RegionAlg.HTV_read_AroundBall_recipe(dir, 1, out HTupleVector paras, out _, out _);
            Model_RegionAlg.PRITAVEL_dilation_reject_contour(wires.Contours, out HObject rejectReg, 1);

            Model_RegionAlg.HTV_aroundBalls_inspect(img, bonds.Balls, wires.Contours, bonds.Pads, bonds.Rejects, rejectReg,
                out HObjectVector fails, out _, out _, 1, paras, bonds.Values, out HTupleVector types, out _,
                out _, out _, out HTuple err, out _);

            Assert.Equal(1, err.I);
            Assert.Equal(new double[] { 31 }, WireScene.Nums(types[0][0].T));
            HOperatorSet.AreaCenter(fails[0][0].O, out _, out HTuple row, out HTuple col);
            Assert.Equal(new double[] { StainRow, StainCol }, new[] { row.D, col.D });
        }

        /// <summary>HTV_around_ball_dirty_inspect: the ring around the ball on pad A, clean (0) or with the stain (31 and its area).</summary>
        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 31)]
        public void Around_ball_dirty_inspect_reports_a_stain_in_the_ring(bool stain, int expected)
        {
            HObject img = stain ? WireScene.Image(false, (70, WireScene.Rect(Stain))) : WireScene.Image(false);
            HOperatorSet.DilationCircle(WireScene.BallRegion(WireScene.Dr, WireScene.Dc), out HObject outer, 10);
            HOperatorSet.DilationCircle(WireScene.BallRegion(WireScene.Dr, WireScene.Dc), out HObject inner, 3);
            HOperatorSet.Intersection(outer, WireScene.Rect(WireScene.PadA, WireScene.Dr, WireScene.Dc), out HObject ring);
            HOperatorSet.Difference(ring, inner, out ring);

            Model_RegionAlg.HTV_around_ball_dirty_inspect(img, ring, out HObject fail, "mean", 15, 30, "dark", 1, 2, 2, 5, "and",
                out HTuple dirtyArea, out HTuple err, out _);

            Assert.Equal(expected, err.I);
            Assert.Equal(stain ? 25 : 0, dirtyArea.I);
            if (!stain) return;
            HOperatorSet.AreaCenter(fail, out _, out HTuple row, out HTuple col);
            Assert.Equal(new double[] { StainRow, StainCol }, new[] { row.D, col.D });
        }

        /// <summary>HTV_ball_measure_lacation_shift on pad A with its ball painted over: no blob passes the ball threshold, a missing ball (14).</summary>
        [Fact]
        public void Ball_shift_reports_a_missing_ball()
        {
            HObject img = WireScene.Image(false, (WireScene.Pad, WireScene.BallRegion()));

            Model_RegionAlg.HTV_ball_measure_lacation_shift(img, WireScene.Rect(WireScene.PadA, WireScene.Dr, WireScene.Dc),
                WireScene.BallRegion(WireScene.Dr, WireScene.Dc), out _, 1, new HTuple(215, 255), "circle", 8, 30, "all", 0.3, 20,
                out _, out _, out HTuple err, out _);

            Assert.Equal(14, err.I);
        }

        /// <summary>
        /// HTV_pad_threshold_location finds pad A near a taught position 3 pixels off and returns a
        /// rectangle of the given half size (15, 10) on it.
        /// </summary>
        [Fact]
        public void Pad_threshold_location_centres_the_pad_rectangle_on_the_found_pad()
        {
            HObject img = WireScene.Image(false);

            Model_RegionAlg.HTV_pad_threshold_location(img, WireScene.Rect(WireScene.PadA, WireScene.Dr, WireScene.Dc - 3),
                out HObject pad, new HTuple(100, 255), new HTuple(15, 10), 3, out HTuple err, out _);

            Assert.Equal(0, err.I);
            HOperatorSet.SmallestRectangle2(pad, out HTuple row, out HTuple col, out HTuple phi, out HTuple l1, out HTuple l2);
            Assert.Equal(new[] { 59.5 + WireScene.Dr, 39.5 + WireScene.Dc, 0 }, new[] { row.D, col.D, phi.D });
            // Whole pixels: a half size of 15 about a centre on a pixel border covers 30 pixels.
            Assert.Equal(new[] { 14.5, 9.5 }, new[] { l1.D, l2.D });
        }
    }
}
