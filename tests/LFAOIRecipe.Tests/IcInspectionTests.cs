/*
 * Teaches a synthetic IC on a painted lead-frame image and writes its golden-model files and
 * recipe XML to a temp folder. It then drives the Model_RegionAlg read, inspect, cut and combine
 * procedures on a painted test image and checks the defect code and values they report. Paint
 * builds both the golden image and each test image from one layout, so each variant differs from
 * the golden one only in the feature it names. Inspect must run in order: files first, then the
 * readers, then inspect, cut and combine, each taking the previous step's outputs.
 */
using System.IO;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Xunit;

namespace LFAOIRecipe.Tests
{
    /// <summary>
    /// J5: an IC taught on Frame1 (Models\IC1 and Recipe\IC1 written here, read back with the
    /// project's readers) inspected against its golden model, then cut and combined as the unit
    /// inspection does.
    /// </summary>
    public class IcInspectionTests
    {
        // The IC is a bright 60 x 80 block with a dark marking, on a dark lead frame; "shifted"
        // moves it by (6, 8), "reversed" turns its marking half a turn, "dirt" adds a dark spot.
        private static HObject Paint(string part)
        {
            // Only "shifted" moves the block and its marking. Shifted, the block spans rows
            // 56..115 and columns 48..127; every other variant keeps both offsets at zero.
            int dr = part == "shifted" ? 6 : 0, dc = part == "shifted" ? 8 : 0;
            HOperatorSet.GenImageConst(out HObject img, "byte", 180, 160);
            // GenImageConst takes width then height, so this fill paints all 160 rows by 180
            // columns gray 40 as the frame background.
            img = Fill(img, 0, 0, 159, 179, 40);
            // "missing" stops after the background and leaves no IC at all.
            if (part == "missing") return img;
            img = Fill(img, 50 + dr, 40 + dc, 109 + dr, 119 + dc, 180);
            // The reversed marking is a half turn of rows 60..69 and columns 50..69 about the
            // block centre (79.5, 79.5): rows 159-69..159-60 give 90..99 and columns
            // 159-109..159-50 give 90..109.
            img = part == "reversed" ? Fill(img, 90, 90, 99, 109, 90) : Fill(img, 60 + dr, 50 + dc, 69 + dr, 69 + dc, 90);
            if (part != "dirt") return img;
            // The spot, radius 4 at (80, 95), lies inside Sub_Region (rows 75..104, columns
            // 80..114) written in Inspect, which the dirt case's area and centre checks depend on.
            HOperatorSet.GenCircle(out HObject spot, 80, 95, 4);
            HOperatorSet.PaintRegion(spot, img, out HObject dirty, 60, "fill");
            return dirty;
        }

        /// <summary>
        /// Paints an inclusive-corner rectangle with one gray value and returns the painted image,
        /// so callers must keep the returned object.
        /// </summary>
        private static HObject Fill(HObject img, int r1, int c1, int r2, int c2, int gray)
        {
            HOperatorSet.GenRectangle1(out HObject rect, r1, c1, r2, c2);
            HOperatorSet.PaintRegion(rect, img, out HObject result, gray, "fill");
            return result;
        }

        private static void Region(string file, int r1, int c1, int r2, int c2)
        {
            HOperatorSet.GenRectangle1(out HObject rect, r1, c1, r2, c2);
            HOperatorSet.WriteRegion(rect, file);
        }

        /// <summary>Writes the die folder and runs read, inspect, cut and combine on the image.</summary>
        private static void Inspect(string root, HObject image, out HTuple types, out HTupleVector values)
        {
            // The folder strings end in "/" because every file name below is appended by plain
            // concatenation.
            string model = Path.Combine(root, "Models", "IC1") + "/", recipe = Path.Combine(root, "Recipe", "IC1") + "/";
            Directory.CreateDirectory(model);
            Directory.CreateDirectory(recipe);
            // The unflawed variant is the golden image, and it builds the model, the mean image
            // and the light and dark images.
            HObject mean = Paint("match");
            // The inspect region equals the IC block. The match region adds 10 pixels on every
            // side, wide enough that the shifted block (rows up to 115, columns up to 127) still
            // falls inside rows 40..119 and columns 30..129.
            Region(model + "Inspect_Region.reg", 50, 40, 109, 119);
            Region(model + "Match_Region.reg", 40, 30, 119, 129);
            Region(model + "Sub_Region.reg", 75, 80, 104, 114);
            HOperatorSet.WriteTuple(new HTuple(1, 1, 1, 1), model + "TaskEnable.tup");
            HOperatorSet.WriteTuple(new HTuple(1, 1, 1), model + "Image_Index.tup");
            // Ties the IC to Frame1, the frame name passed in names below.
            HOperatorSet.WriteTuple("Frame1", model + "OnWhat.tup");
            // The type string matches the WriteNccModel call that stores PosModel.dat.
            HOperatorSet.WriteTuple("ncc", model + "Model_Type.tup");
            HOperatorSet.WriteTuple(1, model + "IsGlobalGoldenModel.tup");
            HOperatorSet.ReadRegion(out HObject matchReg, model + "Match_Region.reg");
            // Angle start -0.1 and extent 0.2 are the same as AngleStart and AngleExt in the
            // recipe XML.
            Model_RegionAlg.HTV_create_model_recipe(mean, matchReg, 0, -0.1, 0.2, out HTuple modelId);
            HOperatorSet.WriteNccModel(modelId, model + "PosModel.dat");
            HOperatorSet.WriteImage(mean, "tiff", 0, model + "Mean_Image.tiff");
            // Light and dark images are the mean image raised and lowered by 25 gray levels: 40,
            // 90 and 180 become 65, 115 and 205, or 15, 65 and 155, so no byte clipping occurs.
            HOperatorSet.ScaleImage(mean, out HObject light, 1, 25);
            HOperatorSet.WriteImage(light, "tiff", 0, model + "Light_Image.tiff");
            HOperatorSet.ScaleImage(mean, out HObject dark, 1, -25);
            HOperatorSet.WriteImage(dark, "tiff", 0, model + "Dark_Image.tiff");
            // GrayContrast, MinLength, MinWidth and MinArea each appear twice, one element per
            // value, which is how XMLHelper writes array parameters.
            System.IO.File.WriteAllText(recipe + "IcRecipe.xml", string.Join("\n",
                "<GoldenModelInspectParameter>", "<ThreshGray>128</ThreshGray>", "<LightOrDark>light</LightOrDark>",
                "<CloseSize>2</CloseSize>", "<IcSizeTh>2000</IcSizeTh>", "<DilationSize>10</DilationSize>",
                "<MinMatchScore>0.97</MinMatchScore>", "<AngleStart>-0.1</AngleStart>", "<AngleExt>0.2</AngleExt>",
                "<MatchNum>1</MatchNum>", "<RowDiffTh>3</RowDiffTh>", "<ColDiffTh>3</ColDiffTh>",
                "<AngleDiffTh>0.1</AngleDiffTh>", "<GrayContrast>15</GrayContrast>", "<GrayContrast>15</GrayContrast>",
                "<MinLength>3</MinLength>", "<MinLength>3</MinLength>", "<MinWidth>3</MinWidth>", "<MinWidth>3</MinWidth>",
                "<MinArea>10</MinArea>", "<MinArea>10</MinArea>", "<SelOperation>and</SelOperation>",
                "<IsChromatismProcess>0</IsChromatismProcess>", "<IsGlobalChromatism>0</IsGlobalChromatism>",
                "</GoldenModelInspectParameter>") + "\n");

            // The test requires error 0 right after each reader, so a bad file fails at the step
            // that read it rather than later in inspect.
            Model_RegionAlg.HTV_read_ic_model(out HObjectVector objs, model, root + "/Recipe/Reference1/GoldenModelImage/",
                out HTupleVector models, out HTuple err, out _);
            Assert.Equal(0, err.I);
            Model_RegionAlg.HTV_read_ic_recipe(recipe, out HTupleVector paras, out err, out _);
            Assert.Equal(0, err.I);
            // Slot 0 holds the golden models and slot 1 the recipe parameters; the inspect, cut
            // and combine calls all receive this same vector.
            var icParas = new HTupleVector(3).Insert(0, models).Insert(1, paras);
            // As the unit inspection passes them: all item names, then the frames' matrices and
            // locations (Frame1 found where it was taught).
            var names = new HTupleVector(2).Insert(0, new HTupleVector(new HTuple("Frame1"))).Insert(1, new HTupleVector(new HTuple("IC1")));
            // An identity matrix for Frame1 keeps the taught regions exactly where they were
            // drawn. Any offset reported therefore comes from the image alone, for example (6, 8)
            // for "shifted".
            HOperatorSet.HomMat2dIdentity(out HTuple identity);
            var frameMats = new HTupleVector(1).Insert(0, new HTupleVector(identity));
            var frameLocs = new HTupleVector(1).Insert(0, new HTupleVector(new HTuple(0, 0, 0)));

            Model_RegionAlg.HTV_ics_inspect(image, objs, out HObjectVector fails, out HObjectVector ics, 1, names, frameMats,
                frameLocs, icParas, out _, out HTupleVector icTypes, out HTupleVector icValues, out HTupleVector icIdx,
                out HTupleVector icRefs, out err, out HTuple msg);
            // msg is shown as the assertion text, so a failing inspect explains itself.
            Assert.True(err.I == 0, msg.S);
            // Each of the four reject slots gets an empty region before the cut step.
            var rejects = new HObjectVector(1);
            for (int i = 0; i < 4; i++)
            {
                HOperatorSet.GenEmptyRegion(out HObject empty);
                rejects[i] = new HObjectVector(empty);
            }
            Model_RegionAlg.HTV_ics_cut_region(ics, fails, rejects, new HObjectVector(1), out HObjectVector cutFails, 1,
                icTypes, icIdx, icValues, icParas, out HTupleVector cutTypes, out HTupleVector cutIdx,
                out HTupleVector cutValues, out err, out _);
            Assert.Equal(0, err.I);
            // Combine takes the cut outputs together with icRefs from the inspect step.
            Model_RegionAlg.HTV_ics_combine_result(cutFails, out _, 1, icParas, cutTypes, cutIdx, cutValues, icRefs,
                out HTupleVector allTypes, out _, out values, out _, out err, out _);
            Assert.Equal(0, err.I);
            // Types of the first frame's first IC, which is the only IC here.
            types = allTypes[0][0].T;
        }

        /// <summary>
        /// Each row pairs a painted variant with the single defect code the pipeline must report,
        /// with 0 for the unflawed image.
        /// </summary>
        [Theory]
        [InlineData("match", 0)]
        [InlineData("missing", 1)]
        [InlineData("shifted", 2)]
        [InlineData("reversed", 4)]
        [InlineData("dirt", 7)]
        public void GoldenModel_ReportsTheIcDefect(string part, int defect)
        {
            // A fresh temp folder per case keeps one variant's model files from feeding another,
            // and the finally block removes it even when an assertion fails.
            string root = Directory.CreateTempSubdirectory().FullName;
            try
            {
                Inspect(root, Paint(part), out HTuple types, out HTupleVector values);

                // Comparing printed forms also fails if more than one code comes back, since a
                // multi-value tuple prints differently from a single number.
                Assert.Equal(defect.ToString(), types.ToString());
                HTupleVector v = values[0][0];
                // A missing IC must report -1 as its first value.
                if (defect == 1) Assert.Equal(-1, v[0][0].T.I);
                if (defect == 2)
                {
                    // Row and column offset of the found IC from where the frame puts it.
                    Assert.Equal(6.0, v[1][0].T[0].D, 6);
                    Assert.Equal(8.0, v[1][0].T[1].D, 6);
                }
                if (defect == 7)
                {
                    // Area and centre of the dark spot inside the sub region.
                    HOperatorSet.GenCircle(out HObject spot, 80, 95, 4);
                    HOperatorSet.AreaCenter(spot, out HTuple area, out _, out _);
                    // The expected area comes from an identical generated circle, so it follows
                    // HALCON's own circle rasterisation rather than a fixed pixel count.
                    Assert.Equal(area.I, v[3][0].T.I);
                    Assert.Equal(80.0, v[3][1].T.D, 6);
                    Assert.Equal(95.0, v[3][2].T.D, 6);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
