// Stand-in for the vision engine's .NET interface (HalconDotNet): matching.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>
    /// A correlation model (both the NCC and the shape kind): the template's gray values at
    /// whole-pixel offsets from an anchor pixel, the centre of gravity relative to that anchor
    /// (the reference point) and the origin offset added to it.
    /// </summary>
    internal sealed class MatchModel
    {
        public string Kind;            // "ncc" or "shape"
        public string Metric;          // "use_polarity" or "ignore_global_polarity"
        public RegionData Pixels;      // offsets from the anchor pixel
        public double[] Values;        // gray values in the order of Pixels.Points
        public double RefRow, RefCol;  // centre of gravity relative to the anchor
        public double OriginRow, OriginCol;

        private static readonly Dictionary<long, MatchModel> Table = new Dictionary<long, MatchModel>();
        private static long nextHandle;

        public HTuple Register()
        {
            lock (Table)
            {
                Table[++nextHandle] = this;
                return new HTuple(nextHandle);
            }
        }

        public static MatchModel Get(HTuple handle, string kind)
        {
            if (handle.Count != 1) throw new HalconException("Wrong number of " + kind + " model handles: " + handle.Count);
            lock (Table)
            {
                if (!Table.TryGetValue(handle.Lng(0), out MatchModel m) || m.Kind != kind)
                    throw new HalconException("Invalid " + kind + " model handle: " + handle);
                return m;
            }
        }

        public static void Clear(HTuple handle, string kind)
        {
            Get(handle, kind);
            lock (Table) Table.Remove(handle.Lng(0));
        }

        public static HTuple Create(HObject template, string kind, HTuple metric)
        {
            ImageData image = template.Images.FirstOrDefault() ?? throw new HalconException("No template image");
            RegionData domain = image.ClippedDomain;
            if (domain.IsEmpty) throw new HalconException("Empty template region");
            var (cr, cc) = domain.Center;
            int ar = (int)Math.Floor(cr + 0.5), ac = (int)Math.Floor(cc + 0.5);
            return new MatchModel
            {
                Kind = kind,
                Metric = CheckMetric(metric.S),
                Pixels = domain.Move(-ar, -ac),
                Values = domain.Points.Select(p => image[0, p.r, p.c]).ToArray(),
                RefRow = cr - ar,
                RefCol = cc - ac,
            }.Register();
        }

        /// <summary>
        /// Only the two metrics that NCC models know are accepted here, for both kinds. The
        /// library's shape models also take "ignore_local_polarity" and "ignore_color_polarity",
        /// which this stub rejects.
        /// </summary>
        private static string CheckMetric(string metric)
            => metric == "use_polarity" || metric == "ignore_global_polarity" ? metric
               : throw new HalconException("Wrong value of control parameter Metric: " + metric);

        private static string ModelPath(HTuple fileName)
            => Path.DirectorySeparatorChar == '/' ? fileName.S.Replace('\\', '/') : fileName.S;

        /// <summary>
        /// Text file: kind, metric, reference point and origin, then one line "row column value"
        /// per model pixel, relative to the anchor pixel.
        /// </summary>
        public void Write(HTuple fileName)
        {
            var ic = CultureInfo.InvariantCulture;
            var lines = new List<string>
            {
                Kind + "_model",
                "metric " + Metric,
                string.Format(ic, "reference {0:R} {1:R}", RefRow, RefCol),
                string.Format(ic, "origin {0:R} {1:R}", OriginRow, OriginCol),
                "pixels " + Values.Length,
            };
            lines.AddRange(Pixels.Points.Select((p, i) => string.Format(ic, "{0} {1} {2:R}", p.r, p.c, Values[i])));
            // The lines are plain text, while the library's own model files are binary. Files
            // written here cannot be read by the library, and library files fail the first-line
            // check in Read.
            try { File.WriteAllLines(ModelPath(fileName), lines); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                throw new HalconException("Cannot write " + Kind + " model " + fileName.S + ": " + e.Message);
            }
        }

        public static HTuple Read(HTuple fileName, string kind)
        {
            string path = ModelPath(fileName);
            if (!File.Exists(path)) throw new HalconException("File not found: " + fileName.S);
            try
            {
                string[] lines = File.ReadAllLines(path);
                if (lines.Length < 5 || lines[0] != kind + "_model") throw new FormatException("not a " + kind + " model");
                double[] Nums(string line, string key, int n)
                {
                    string[] f = line.Split(' ');
                    if (f[0] != key || f.Length != n + 1) throw new FormatException("expected " + key);
                    return f.Skip(1).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                }
                double[] reference = Nums(lines[2], "reference", 2), origin = Nums(lines[3], "origin", 2);
                int count = (int)Nums(lines[4], "pixels", 1)[0];
                if (lines.Length != 5 + count) throw new FormatException("wrong number of pixels");
                var pixels = lines.Skip(5).Select(l => Nums("p " + l, "p", 3))
                    .OrderBy(p => p[0]).ThenBy(p => p[1]).ToList();
                var region = RegionData.FromPoints(pixels.Select(p => ((int)p[0], (int)p[1])));
                if (count == 0 || region.Area != count) throw new FormatException("bad pixel list");
                return new MatchModel
                {
                    Kind = kind,
                    Metric = CheckMetric(lines[1].StartsWith("metric ") ? lines[1].Substring(7) : ""),
                    Pixels = region,
                    Values = pixels.Select(p => p[2]).ToArray(),
                    RefRow = reference[0], RefCol = reference[1],
                    OriginRow = origin[0], OriginCol = origin[1],
                }.Register();
            }
            catch (Exception e) when (e is FormatException || e is IOException || e is OverflowException)
            {
                throw new HalconException("Cannot read " + kind + " model " + fileName.S + ": " + e.Message);
            }
        }

        /// <summary>
        /// Normalized cross-correlation at every whole-pixel translation that puts the reference
        /// point in the search domain and the whole model inside the image, with the image's gray
        /// values under the model (inside the domain or not); local maxima at or above minScore,
        /// best first, each overlapping the better ones kept by at most maxOverlap (shared area of the placed
        /// bounding boxes over the box area).
        /// </summary>
        public void Find(HObject image, HTuple minScore, HTuple numMatches, HTuple maxOverlap,
            out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            double min = minScore.D, overlapLimit = maxOverlap.D;
            int wanted = numMatches.I;
            if (min < 0 || min > 1) throw new HalconException("Wrong value of control parameter MinScore: " + min);
            if (overlapLimit < 0 || overlapLimit > 1) throw new HalconException("Wrong value of control parameter MaxOverlap: " + overlapLimit);
            if (wanted < 0) throw new HalconException("Wrong value of control parameter NumMatches: " + wanted);

            ImageData img = image.Images.FirstOrDefault() ?? throw new HalconException("No search image");
            int w = img.Width, h = img.Height, w1 = w + 1;
            double[] g = img.Channels[0];
            // Row-wise running sums of the gray values and their squares; the domain as a mask.
            var sum = new double[w1 * h]; var sum2 = new double[w1 * h]; var inside = new bool[w * h];
            RegionData domain = img.ClippedDomain;
            foreach (var (r, c) in domain.Points) inside[r * w + c] = true;
            for (int r = 0; r < h; r++)
                for (int c = 0; c < w; c++)
                {
                    int k = r * w1 + c, v = r * w + c;
                    sum[k + 1] = sum[k] + g[v];
                    sum2[k + 1] = sum2[k] + g[v] * g[v];
                }

            Run[] runs = Pixels.Runs;
            int n = Values.Length;
            double mean = Values.Average();
            double[] t = Values.Select(v => v - mean).ToArray();
            double varT = t.Sum(v => v * v);
            var (br1, bc1, br2, bc2) = Pixels.Bounds;
            var (dr1, dc1, dr2, dc2) = domain.Bounds;
            // Anchor (reference point) positions in the domain's box that keep the model in the image.
            int r0 = Math.Max(dr1, -br1), rn = Math.Min(dr2, h - 1 - br2) - r0 + 1;
            int c0 = Math.Max(dc1, -bc1), cn = Math.Min(dc2, w - 1 - bc2) - c0 + 1;
            var scores = new double[Math.Max(0, rn) * Math.Max(0, cn)];
            // Sum of image times zero-mean template, model pixel by model pixel over all translations.
            var dots = new double[scores.Length];
            for (int i = 0; i < rn; i++)
            {
                int idx = 0, d = i * cn;
                foreach (Run x in runs)
                    for (int mc = x.C1; mc <= x.C2; mc++, idx++)
                    {
                        int v = (r0 + i + x.R) * w + c0 + mc;
                        double tv = t[idx];
                        for (int k = d, end = d + cn; k < end; k++, v++) dots[k] += g[v] * tv;
                    }
            }
            for (int i = 0; i < rn; i++)
                for (int j = 0; j < cn; j++)
                {
                    int ar = r0 + i, ac = c0 + j;
                    if (!inside[ar * w + ac]) { scores[i * cn + j] = double.NaN; continue; }
                    double s1 = 0, s2 = 0, dot = dots[i * cn + j];
                    foreach (Run x in runs)
                    {
                        int k = (ar + x.R) * w1 + ac;
                        s1 += sum[k + x.C2 + 1] - sum[k + x.C1];
                        s2 += sum2[k + x.C2 + 1] - sum2[k + x.C1];
                    }
                    double varI = s2 - s1 * s1 / n;
                    double ncc = varT > 0 && varI > 1e-9 * n ? Math.Max(-1, Math.Min(1, dot / Math.Sqrt(varT * varI))) : 0;
                    scores[i * cn + j] = Metric == "ignore_global_polarity" ? Math.Abs(ncc) : Math.Max(0, ncc);
                }

            var peaks = new List<(double s, int i, int j)>();
            for (int i = 0; i < rn; i++)
                for (int j = 0; j < cn; j++)
                {
                    double s = scores[i * cn + j];
                    if (!(s >= min)) continue;
                    bool peak = true;
                    for (int di = -1; di <= 1 && peak; di++)
                        for (int dj = -1; dj <= 1 && peak; dj++)
                        {
                            int ni = i + di, nj = j + dj;
                            if (ni >= 0 && nj >= 0 && ni < rn && nj < cn && scores[ni * cn + nj] > s) peak = false;
                        }
                    if (peak) peaks.Add((s, i, j));
                }

            int bh = br2 - br1 + 1, bw = bc2 - bc1 + 1;
            var kept = new List<(double s, int i, int j)>();
            foreach (var p in peaks.OrderByDescending(p => p.s).ThenBy(p => p.i).ThenBy(p => p.j))
            {
                if (wanted > 0 && kept.Count >= wanted) break;
                bool free = kept.All(q => (double)Math.Max(0, bh - Math.Abs(p.i - q.i)) * Math.Max(0, bw - Math.Abs(p.j - q.j))
                                          / ((double)bh * bw) <= overlapLimit);
                if (free) kept.Add(p);
            }
            row = HTuple.Of(kept.Select(p => r0 + p.i + RefRow + OriginRow));
            column = HTuple.Of(kept.Select(p => c0 + p.j + RefCol + OriginCol));
            angle = HTuple.Of(kept.Select(p => 0.0));
            score = HTuple.Of(kept.Select(p => p.s));
        }
    }

    public static partial class HOperatorSet
    {
        /// <summary>The template's gray values under its domain; levels and angles are accepted, not used.</summary>
        public static void CreateNccModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent,
            HTuple angleStep, HTuple metric, out HTuple modelID)
        {
            modelID = MatchModel.Create(template, "ncc", metric);
        }

        /// <summary>Builds the same correlation model as CreateNccModel; contrast and optimization are accepted, not used.</summary>
        public static void CreateShapeModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent,
            HTuple angleStep, HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, out HTuple modelID)
        {
            modelID = MatchModel.Create(template, "shape", metric);
        }

        /// <summary>Translations only: every angle found is 0; sub-pixel and levels are accepted, not used.</summary>
        public static void FindNccModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent,
            HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels,
            out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            MatchModel.Get(modelID, "ncc").Find(image, minScore, numMatches, maxOverlap, out row, out column, out angle, out score);
        }

        /// <summary>Translations only: every angle found is 0; sub-pixel, levels and greediness are accepted, not used.</summary>
        public static void FindShapeModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent,
            HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness,
            out HTuple row, out HTuple column, out HTuple angle, out HTuple score)
        {
            MatchModel.Get(modelID, "shape").Find(image, minScore, numMatches, maxOverlap, out row, out column, out angle, out score);
        }

        public static void ReadNccModel(HTuple fileName, out HTuple modelID) { modelID = MatchModel.Read(fileName, "ncc"); }
        public static void ReadShapeModel(HTuple fileName, out HTuple modelID) { modelID = MatchModel.Read(fileName, "shape"); }
        public static void WriteNccModel(HTuple modelID, HTuple fileName) { MatchModel.Get(modelID, "ncc").Write(fileName); }
        public static void WriteShapeModel(HTuple modelID, HTuple fileName) { MatchModel.Get(modelID, "shape").Write(fileName); }
        public static void ClearNccModel(HTuple modelID) { MatchModel.Clear(modelID, "ncc"); }
        public static void ClearShapeModel(HTuple modelID) { MatchModel.Clear(modelID, "shape"); }

        public static void GetNccModelOrigin(HTuple modelID, out HTuple row, out HTuple column)
        {
            MatchModel m = MatchModel.Get(modelID, "ncc");
            row = new HTuple(m.OriginRow); column = new HTuple(m.OriginCol);
        }

        public static void GetShapeModelOrigin(HTuple modelID, out HTuple row, out HTuple column)
        {
            MatchModel m = MatchModel.Get(modelID, "shape");
            row = new HTuple(m.OriginRow); column = new HTuple(m.OriginCol);
        }

        /// <summary>The origin is an offset added to the reference point (the template's centre of gravity).</summary>
        public static void SetNccModelOrigin(HTuple modelID, HTuple row, HTuple column)
        {
            MatchModel m = MatchModel.Get(modelID, "ncc");
            m.OriginRow = row.D; m.OriginCol = column.D;
        }

        public static void SetShapeModelOrigin(HTuple modelID, HTuple row, HTuple column)
        {
            MatchModel m = MatchModel.Get(modelID, "shape");
            m.OriginRow = row.D; m.OriginCol = column.D;
        }
    }
}
