using System;
using System.Linq;
using HalconDotNet;
using LFAOIRecipe.Algorithm;
using Category = LFAOIRecipe.InspectResultItem.Categoty;

namespace LFAOIRecipe.Example
{
    /// <summary>
    /// The line host's part for the inspection procedures: reads a die recipe folder, inspects the
    /// die in the given images (one per task of the recipe's Reference1\TaskName.tup, in that
    /// order), prints the verdict and each inspected part as an InspectResultItem, and releases the
    /// models.
    /// </summary>
    static class Program
    {
        /// <summary>The category order of the procedures' results.</summary>
        static readonly Category[] Categories = { Category.Frame, Category.IC, Category.Epoxy, Category.Bond, Category.Wire };

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <die recipe folder> <image.tiff> [<image.tiff> ...]");
                return 2;
            }
            // The procedures append "Models\" and "Recipe\" to the folder as given.
            string die = args[0].EndsWith("/") || args[0].EndsWith("\\") ? args[0] : args[0] + "\\";
            Model_RegionAlg.SELBEMEX_AOI_Read_ConfigFiles(out HObjectVector regions, out HObjectVector objs, die,
                out HTupleVector offset, out HTupleVector taskMap, out HTupleVector itemNum, out HTupleVector itemName,
                out HTupleVector paras, out HTuple err, out HTuple errStr);
            if (err.I != 0)
            {
                Console.Error.WriteLine("Cannot read the recipe " + die + ": " + errStr);
                return 1;
            }
            HTuple tasks = new HTuple();
            for (int t = 0; t < taskMap[0].Length; t++) tasks = tasks.TupleConcat(taskMap[0][t].T[1]);
            if (tasks.TupleLength().I != args.Length - 1)
            {
                Console.Error.WriteLine($"The recipe has the tasks {tasks}: give one image per task, in that order.");
                return 2;
            }
            HOperatorSet.GenEmptyObj(out HObject images);
            foreach (string file in args.Skip(1))
            {
                HOperatorSet.ReadImage(out HObject image, file);
                HOperatorSet.ConcatObj(images, image, out images);
            }
            // One die: the whole first image.
            HOperatorSet.SelectObj(images, out HObject first, 1);
            HOperatorSet.GetImageSize(first, out HTuple width, out HTuple height);
            HOperatorSet.GenRectangle1(out HObject dieRegion, 0, 0, height - 1, width - 1);

            Model_RegionAlg.SELBEMEX_AOI_Inspect(images, dieRegion, regions, objs, out _, out _, out _, tasks, taskMap,
                offset, itemNum, itemName, paras, out _, out _, out _, out _, out _, out HTupleVector imageIndices,
                out HTupleVector types, out _, out HTuple dies, out _);
            for (int d = 0; d < dies.TupleLength().I; d++)
            {
                int verdict = dies[d].I;
                Console.WriteLine($"Die {d + 1}: {(verdict == 0 ? "OK" : verdict == 1 ? "NG" : "inconsistent result (" + verdict + ")")}");
                // Results are [die][Frame, IC, Epoxy, Bond, Wire][item][object]; an empty tuple is no result.
                for (int c = 0; c < types[d].Length; c++)
                    for (int i = 0; i < types[d][c].Length; i++)
                        for (int k = 0; k < types[d][c][i].Length; k++)
                        {
                            HTuple codes = types[d][c][i][k].T;
                            if (codes.TupleLength().I == 0) continue;
                            var item = new InspectResultItem
                            {
                                DieIndex = d,
                                InspectCategoty = Categories[c],
                                InspectID = $"{Categories[c]}{i + 1}",
                                ImageIndex = imageIndices[d][c][i][k].T[0].I,
                                ErrorCodes = Enumerable.Range(0, codes.TupleLength().I).Select(n => codes[n].I).ToArray(),
                            };
                            Console.WriteLine($"  {item.InspectID,-8} image {item.ImageIndex}  codes {string.Join(",", item.ErrorCodes)}  "
                                + string.Join("; ", item.ErrorTexts));
                        }
            }
            Model_RegionAlg.SELBEMEX_AOI_clear_all_model(itemNum[0].T, paras[0][0][0][0], paras[0][1][0][0], paras[0][3][0][0],
                out err, out errStr);
            return 0;
        }
    }
}
