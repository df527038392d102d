using System.IO;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// J6: epoxy fillets along the top and bottom edge of a die placed on IC1 (Models\Epoxy1 and
    /// Recipe\Epoxy1 written here and read back with the project's readers).
    /// </summary>
    public class EpoxyInspectionTests
    {
        // Where IC1 was found: the die and its epoxy sit 3 rows and 5 columns off their taught place.
        private const int Dr = 3, Dc = 5;

        private static HObject Rect(int r1, int c1, int r2, int c2)
        {
            HOperatorSet.GenRectangle1(out HObject rect, r1, c1, r2, c2);
            return rect;
        }

        private static HObject Paint(HObject img, HObject region, int gray)
        {
            HOperatorSet.PaintRegion(region, img, out HObject result, gray, "fill");
            return result;
        }

        /// <summary>
        /// Writes the epoxy folders and runs the readers and the inspection. With unassigned, a
        /// second object Epoxy2 (the top strip only, no image: Image_Index -1) follows Epoxy1 and
        /// its results are returned.
        /// </summary>
        private static void Inspect(string root, HObject image, out HTupleVector types, out HTupleVector values,
            bool unassigned = false)
        {
            string model = Path.Combine(root, "Models", "Epoxy1") + "/", recipe = Path.Combine(root, "Recipe", "Epoxy1") + "/";
            Directory.CreateDirectory(model);
            Directory.CreateDirectory(recipe);
            HOperatorSet.ConcatObj(Rect(40, 60, 59, 139), Rect(140, 60, 159, 139), out HObject strips);
            HOperatorSet.WriteRegion(strips, model + "Inspect_Regions.reg");
            HOperatorSet.WriteRegion(Rect(60, 60, 139, 139), model + "Reference_Region.reg");
            HOperatorSet.WriteTuple(1, model + "Image_Index.tup");
            HOperatorSet.WriteTuple("IC1", model + "OnWhat.tup");
            string set = string.Join("\n", "<EpoxyVerifyParameterSet>", "<ThreshGray>150</ThreshGray>", "<ThreshGray>255</ThreshGray>",
                "<LightOrDark>light</LightOrDark>", "<OpeningSize>2</OpeningSize>", "<EpoxyLenTh>0.6</EpoxyLenTh>",
                "<EpoxyHeiTh>4</EpoxyHeiTh>", "</EpoxyVerifyParameterSet>");
            System.IO.File.WriteAllText(recipe + "EpoxyRecipe.xml", set + "\n" + set + "\n");
            HTuple models2 = model, recipes2 = recipe;
            if (unassigned)
            {
                string m2 = Path.Combine(root, "Models", "Epoxy2") + "/", r2 = Path.Combine(root, "Recipe", "Epoxy2") + "/";
                Directory.CreateDirectory(m2);
                Directory.CreateDirectory(r2);
                HOperatorSet.WriteRegion(Rect(40, 60, 59, 139), m2 + "Inspect_Regions.reg");
                HOperatorSet.WriteRegion(Rect(60, 60, 139, 139), m2 + "Reference_Region.reg");
                HOperatorSet.WriteTuple(-1, m2 + "Image_Index.tup");
                HOperatorSet.WriteTuple("IC1", m2 + "OnWhat.tup");
                System.IO.File.WriteAllText(r2 + "EpoxyRecipe.xml", set + "\n");
                models2 = models2.TupleConcat(m2);
                recipes2 = recipes2.TupleConcat(r2);
            }

            Model_RegionAlg.HTV_read_epoxy_model(out HObjectVector objs, models2, out HTupleVector models, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_epoxy_recipe(recipes2, out HTupleVector paras, out err, out _);
            Assert.Equal(0, err.I);
            var epoxyParas = new HTupleVector(4).Insert(0, new HTupleVector(3).Insert(0, models)).Insert(1, paras);
            // As the unit inspection passes them: all item names and the ICs' matrices.
            var names = new HTupleVector(2).Insert(0, new HTupleVector(new HTuple("Frame1"))).Insert(1, new HTupleVector(new HTuple("IC1")));
            // As HTV_Ic_Inspect_GoldenModel builds it from the IC's found pose.
            HOperatorSet.VectorAngleToRigid(0, 0, 0, Dr, Dc, 0, out HTuple icMat);
            var icMats = new HTupleVector(1).Insert(0, new HTupleVector(icMat));

            Model_RegionAlg.HTV_epoxys_inspect(image, objs, out _, out _, unassigned ? 2 : 1, names, icMats, epoxyParas,
                out HTupleVector allTypes, out HTupleVector allValues, out _, out _, out err, out HTuple msg);
            Assert.True(err.I == 0, msg.S);
            types = allTypes[unassigned ? 1 : 0];
            values = allValues[unassigned ? 1 : 0];
        }

        [Theory]
        [InlineData(80, 0)]
        [InlineData(30, 9)]
        public void Fillets_AreJudgedByLengthAndHeight(int bottomLength, int bottomType)
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            try
            {
                HOperatorSet.GenImageConst(out HObject image, "byte", 220, 200);
                image = Paint(image, Rect(0, 0, 199, 219), 40);
                image = Paint(image, Rect(60 + Dr, 60 + Dc, 139 + Dr, 139 + Dc), 110);
                // Bright epoxy, 8 rows high, against the die edge; the bright bar on the far side
                // of the bottom strip is not epoxy and must be left out of the measure.
                image = Paint(image, Rect(52 + Dr, 60 + Dc, 59 + Dr, 139 + Dc), 200);
                image = Paint(image, Rect(140 + Dr, 60 + Dc, 147 + Dr, 59 + bottomLength + Dc), 200);
                image = Paint(image, Rect(152 + Dr, 60 + Dc, 158 + Dr, 139 + Dc), 200);

                Inspect(root, image, out HTupleVector types, out HTupleVector values);

                Assert.Equal(0, types[0].T.I);
                Assert.Equal(bottomType, types[1].T.I);
                // Slot 0: epoxy length over strip length; slot 1: epoxy height.
                Assert.InRange(values[0][0][0].T.D, 0.95, 1.0);
                Assert.InRange(values[0][1][0].T.D, 7.0, 8.0);
                Assert.InRange(values[1][0][0].T.D, (bottomLength - 2) / 80.0, bottomLength / 80.0);
                Assert.InRange(values[1][1][0].T.D, 7.0, 8.0);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void UnassignedObject_AfterAnInspectedOne_ReportsOnlyItsOwnStrip()
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            try
            {
                HOperatorSet.GenImageConst(out HObject image, "byte", 220, 200);
                image = Paint(image, Rect(0, 0, 199, 219), 40);

                Inspect(root, image, out HTupleVector types, out HTupleVector values, unassigned: true);

                // Epoxy2 has no image: its one strip is reported as type 32 with values -1, and
                // nothing is left over from Epoxy1's two strips.
                Assert.Equal(1, types.Length);
                Assert.Equal(32, types[0].T.I);
                Assert.Equal(1, values.Length);
                Assert.Equal(-1, values[0][0][0].T.I);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
