using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// A die (model coordinates, 200 x 120): pad A with a ball on it, a wire from the ball to pad B.
    /// The inspected image shows it moved by (Dr, Dc), as the frame "Frame1" was located. Model and
    /// recipe folders are written as the editor leaves them and read back with the project's readers.
    /// </summary>
    internal sealed class WireScene : IDisposable
    {
        public const int Dr = 4, Dc = -3, Background = 30, Pad = 150, Wire = 190, Ball = 230;
        public static readonly int[] PadA = { 40, 20, 79, 59 }, PadB = { 40, 140, 79, 179 }, WireLine = { 58, 40, 62, 160 },
            Gap = { 56, 90, 64, 109 }, StopReg = { 52, 152, 68, 168 }, InspectReg = { 50, 62, 70, 137 };
        public const int BallRow = 60, BallCol = 40, BallRadius = 8;

        public readonly string Root = Directory.CreateTempSubdirectory("jobwire").FullName;
        public void Dispose() => Directory.Delete(Root, true);

        public static HObject Rect(int[] r, int dr = 0, int dc = 0)
        {
            HOperatorSet.GenRectangle1(out HObject o, r[0] + dr, r[1] + dc, r[2] + dr, r[3] + dc);
            return o;
        }

        public static HObject BallRegion(int dr = 0, int dc = 0)
        {
            HOperatorSet.GenCircle(out HObject o, BallRow + dr, BallCol + dc, BallRadius);
            return o;
        }

        public static double[] Nums(HTuple t) => Enumerable.Range(0, t.TupleLength().I).Select(i => t[i].D).ToArray();

        public static HObject Paint(HObject img, HObject region, int gray)
        {
            HOperatorSet.PaintRegion(region, img, out HObject painted, gray, "fill");
            return painted;
        }

        /// <summary>The die moved by (Dr, Dc); extra marks are painted last, each as (gray, region in model coordinates).</summary>
        public static HObject Image(bool broken, params (int gray, HObject region)[] marks) => Draw(Dr, Dc, broken, marks);

        static HObject Draw(int Dr, int Dc, bool broken, (int gray, HObject region)[] marks)
        {
            HOperatorSet.GenImageConst(out HObject img, "byte", 200, 120);
            img = Paint(img, Rect(new[] { 0, 0, 119, 199 }), Background);
            img = Paint(img, Rect(PadA, Dr, Dc), Pad);
            img = Paint(img, Rect(PadB, Dr, Dc), Pad);
            img = Paint(img, Rect(WireLine, Dr, Dc), Wire);
            img = Paint(img, BallRegion(Dr, Dc), Ball);
            if (broken) img = Paint(img, Rect(Gap, Dr, Dc), Background);
            foreach (var m in marks)
            {
                HOperatorSet.MoveRegion(m.region, out HObject moved, Dr, Dc);
                img = Paint(img, moved, m.gray);
            }
            return img;
        }

        public string Dir(string tree, string name)
        {
            string dir = Path.Combine(Root, tree, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        // As SELBEMEX_AOI_Read_ConfigFiles and SELBEMEX_AOI_Inspect_Unit pass them: the frame and IC
        // names, the frame's model-to-image transform, no IC.
        public static readonly HTupleVector Names = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple("Frame1")))
            .Insert(1, new HTupleVector(new HTuple()));
        public static readonly HTupleVector FrameHom = new HTupleVector(1)
            .Insert(0, new HTupleVector(new HTuple(1.0).TupleConcat(0).TupleConcat(Dr).TupleConcat(0).TupleConcat(1).TupleConcat(Dc)));
        public static readonly HTupleVector IcHom = new HTupleVector(1);

        /// <summary>[[models], parameters] as SELBEMEX_AOI_Read_ConfigFiles joins a category.</summary>
        static HTupleVector Join(HTupleVector models, HTupleVector parameters) =>
            new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, models)).Insert(1, parameters);

        /// <summary>Results of HTV_bonds_inspect, as SELBEMEX_AOI_Inspect_Unit hands them on.</summary>
        public sealed class Bonds
        {
            public HObjectVector Balls, Pads, Rejects;
            public HTupleVector BallType, Values;
        }

        /// <summary>Models\BondMatch1 and Recipe\BondMatch1 (one threshold item: the ball on pad A), read and inspected.</summary>
        public Bonds InspectBonds(HObject img)
        {
            string models = Dir("Models", "BondMatch1"), recipe = Dir("Recipe", "BondMatch1");
            HObject model = Draw(0, 0, false, new (int, HObject)[0]);
            HObject around = Rect(new[] { BallRow - 15, BallCol - 15, BallRow + 15, BallCol + 15 });
            HOperatorSet.WriteRegion(around, models + "Inspect_Regions.reg");
            HOperatorSet.WriteRegion(Rect(PadA), models + "Pad_Regions.reg");
            HOperatorSet.WriteRegion(Rect(new[] { 100, 5, 104, 9 }), models + "Reject_Regions.reg");
            HOperatorSet.WriteImage(model, "tiff", 0, models + "RotatedImage1.tiff");
            HOperatorSet.WriteTuple("Frame1", models + "OnWhat.tup");
            HOperatorSet.WriteTuple("ncc", models + "Model_Type.tup");
            Model_RegionAlg.HTV_create_model_recipe(model, around, 0, -0.1, 0.2, out HTuple id);
            HOperatorSet.WriteNccModel(id, models + "PosModel.dat");
            HOperatorSet.ClearNccModel(id);
            System.IO.File.WriteAllLines(recipe + "BondMatchRecipe.xml", new[]
            {
                "<BondVerifyParameter>", "<Name>threshold</Name>", "<ImageIndex>0</ImageIndex>", "<IsCircleBond>1</IsCircleBond>",
                "<BondSize>11</BondSize>", "<ThreshGray>215</ThreshGray>", "<ThreshGray>255</ThreshGray>", "<ClosingSize>2</ClosingSize>",
                "<BondOverSizeFactor>1.3</BondOverSizeFactor>", "<BondUnderSizeFactor>0.7</BondUnderSizeFactor>", "</BondVerifyParameter>",
            });
            Model_RegionAlg.HTV_read_bond_model(out HObjectVector objs, models, out HTupleVector bondModels, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_bond_recipe(recipe, out HTupleVector bondParameters, out err, out _);
            Assert.Equal(0, err.I);
            var b = new Bonds();
            Model_RegionAlg.HTV_bonds_inspect(img, objs, out b.Balls, out b.Pads, out b.Rejects, out _, 1, Names, FrameHom, IcHom,
                Join(bondModels, bondParameters), out b.BallType, out HTupleVector types, out b.Values, out _, out _, out err, out _);
            Assert.Equal(0, err.I);
            Assert.Equal(0, types[0][0].T.I);
            return b;
        }

        public sealed class Wires
        {
            public HObjectVector Contours, FailRegs;
            public HTupleVector Types, Values, ImgIdx;
            public HTuple ErrCode;
        }

        /// <summary>
        /// Models\Wire1 (the wire starts on the ball of BondMatch1 and stops on Frame1) and
        /// Recipe\Wire1 with one Parameter block of the given lines, read and inspected.
        /// </summary>
        public Wires InspectWires(HObject img, Bonds bonds, params string[] parameter)
        {
            string models = Dir("Models", "Wire1"), recipe = Dir("Recipe", "Wire1");
            HOperatorSet.WriteRegion(BallRegion(), models + "Start_Regions.reg");
            HOperatorSet.WriteRegion(Rect(StopReg), models + "Stop_Regions.reg");
            HOperatorSet.WriteRegion(Rect(InspectReg), models + "Inspect_Regions.reg");
            HOperatorSet.WriteTuple(new HTuple(0, 1), models + "IsEnableVirtualBond.tup");
            HOperatorSet.WriteTuple("BondMatch1", models + "StartRegBelongToWhat.tup");
            HOperatorSet.WriteTuple("Frame1", models + "StopRegBelongToWhat.tup");
            HOperatorSet.WriteTuple(1, models + "InspectRegNum.tup");
            HOperatorSet.WriteTuple(1, recipe + "InspectRegNum.tup");
            System.IO.File.WriteAllLines(recipe + "WireRecipe.xml", new[] { "<Parameter>" }.Concat(parameter).Concat(new[] { "</Parameter>" }));
            Model_RegionAlg.HTV_read_wire_model(out HObjectVector objs, models, out HTupleVector wireModels, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_wire_recipe(recipe, out HTupleVector wireParameters, out err, out _);
            Assert.Equal(0, err.I);
            var w = new Wires();
            Model_RegionAlg.HTV_wires_inspect(img, objs, bonds.Balls, out w.Contours, out w.FailRegs, 1, Names, FrameHom, IcHom,
                Join(wireModels, wireParameters), bonds.BallType, out w.Types, out w.Values, out w.ImgIdx, out _, out w.ErrCode, out _);
            return w;
        }

        public static readonly string[] LineGauss =
        {
            "<ImageIndex>0</ImageIndex>", "<WireWidth>5</WireWidth>", "<WireContrast>60</WireContrast>", "<LightOrDark>light</LightOrDark>",
            "<SelMetric>contour_length</SelMetric>", "<SelMetric>direction</SelMetric>", "<SelMin>15</SelMin>", "<SelMin>-0.3</SelMin>",
            "<SelMax>1000</SelMax>", "<SelMax>0.3</SelMax>", "<LinePhiDiff>0.5</LinePhiDiff>", "<MaxWireGap>10</MaxWireGap>", "<DistTh>0</DistTh>",
        };

        public static readonly string[] Threshold =
        {
            "<ImageIndex>0</ImageIndex>", "<ThreshGray>120</ThreshGray>", "<ThreshGray>255</ThreshGray>", "<LightOrDark>light</LightOrDark>",
            "<ClosingSize>3</ClosingSize>", "<WireWidth>3</WireWidth>", "<WireWidth>15</WireWidth>", "<WireLength>60</WireLength>",
            "<WireLength>300</WireLength>", "<WireArea>100</WireArea>", "<WireArea>5000</WireArea>", "<DistTh>0</DistTh>",
        };

        public static string[] Method(string name) =>
            new[] { "<Name>" + name + "</Name>" }.Concat(name == "threshold" ? Threshold : LineGauss).ToArray();
    }

    /// <summary>
    /// Wire inspection (HTV_wires_inspect with each segmentation method) on the wire folders read
    /// as the pipeline reads them, after the bond inspection found the ball the wire starts on.
    /// </summary>
    public class WireInspectionTests
    {
        /// <summary>
        /// A whole wire passes (type 0, value 10) and its region runs from the ball to the stop
        /// region; a wire with a gap is broken (type 12, value -1) and its fail region is the
        /// inspect region as mapped onto the image. The last case: with DistTh 3 the wire must pass
        /// within 3 pixels of the pad centres; one 6 rows off them is reported too.
        /// </summary>
        [Theory]
        [InlineData("threshold", false)]
        [InlineData("threshold", true)]
        [InlineData("line_guass_sort", false)]
        [InlineData("line_guass_sort", true)]
        [InlineData("line_guass_pro", false)]
        [InlineData("line_guass_pro", true)]
        [InlineData("threshold", false, 3, 6)]
        public void Whole_wire_passes_broken_wire_is_reported(string method, bool broken, int distTh = 0, int offset = 0)
        {
            using var s = new WireScene();
            // The offset wire: the part between the pads moved down by offset rows.
            HObject img = offset == 0 ? WireScene.Image(broken) : WireScene.Image(broken,
                (WireScene.Background, WireScene.Rect(new[] { 52, 62, 70, 137 })),
                (WireScene.Wire, WireScene.Rect(new[] { 58 + offset, 62, 62 + offset, 137 })));
            WireScene.Wires w = s.InspectWires(img, s.InspectBonds(img), WireScene.Method(method)
                .Select(l => l.Replace("<DistTh>0<", "<DistTh>" + distTh + "<")).ToArray());

            bool fails = broken || offset != 0;
            Assert.Equal(0, w.ErrCode.I);
            Assert.Equal(fails ? 12 : 0, w.Types[0][0].T.I);
            Assert.Equal(fails ? -1 : 10, w.Values[0][0][0][0].T.I);
            Assert.Equal(1, w.ImgIdx[0][0].T.I);
            HOperatorSet.SmallestRectangle1(w.FailRegs[0][0].O, out HTuple r1, out HTuple c1, out HTuple r2, out HTuple c2);
            int[] reg = WireScene.InspectReg;
            if (fails)
                Assert.Equal(new[] { reg[0] + WireScene.Dr, reg[1] + WireScene.Dc, reg[2] + WireScene.Dr, reg[3] + WireScene.Dc },
                    new[] { r1.I, c1.I, r2.I, c2.I });
            else
            {
                int row = WireScene.BallRow + WireScene.Dr;
                Assert.InRange(r1.I, row - 1, row);
                Assert.InRange(r2.I, row, row + 1);
                Assert.True(c1.I <= WireScene.BallCol + WireScene.Dc + WireScene.BallRadius, "starts at the ball: " + c1.I);
                Assert.True(c2.I >= WireScene.StopReg[1] + WireScene.Dc - 4, "reaches the stop region: " + c2.I);
            }
        }

        /// <summary>
        /// HTV_TailWire_Extract_Gauss looks along a band beyond the stitch on pad B for a line that
        /// starts near the stitch: the wire continued past it is a tail (1), a clean band is not (0).
        /// </summary>
        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void TailWire_is_found_beyond_the_stitch(bool tail, int expected)
        {
            HObject img = tail ? WireScene.Image(false, (WireScene.Wire, WireScene.Rect(new[] { 58, 161, 62, 172 }))) : WireScene.Image(false);
            HObject band = WireScene.Rect(new[] { 54, 161, 66, 178 }, WireScene.Dr, WireScene.Dc);

            Model_RegionAlg.HTV_TailWire_Extract_Gauss(img, band, 0, 5, 15, "light",
                new HTuple("contour_length").TupleConcat("direction"), new HTuple(3).TupleConcat(-0.3), new HTuple(100).TupleConcat(0.3),
                5, WireScene.BallRow + WireScene.Dr, 160 + WireScene.Dc, out HTuple flag);

            Assert.Equal(expected, flag.I);
        }
    }
}
