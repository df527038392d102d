// Stand-in for the vision engine's .NET interface (HalconDotNet): region algebra and morphology.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void Union1(HObject region, out HObject regionUnion) { regionUnion = new HObject(RegionOps.UnionAll(region)); }

        /// <summary>Each region of the first input united with all regions of the second.</summary>
        public static void Union2(HObject region1, HObject region2, out HObject regionUnion)
        {
            RegionData other = RegionOps.UnionAll(region2);
            regionUnion = RegionOps.EachRegion(region1, x => x.Union(other));
        }

        /// <summary>Each region of the first input minus all regions of the second.</summary>
        public static void Difference(HObject region, HObject sub, out HObject regionDifference)
        {
            RegionData other = RegionOps.UnionAll(sub);
            regionDifference = RegionOps.EachRegion(region, x => x.Difference(other));
        }

        /// <summary>Each region of the first input cut with the union of the second.</summary>
        public static void Intersection(HObject region1, HObject region2, out HObject regionIntersection)
        {
            RegionData other = RegionOps.UnionAll(region2);
            regionIntersection = RegionOps.EachRegion(region1, x => x.Intersection(other));
        }

        /// <summary>8-connected components of each region, ordered by their first pixel (row, then column).</summary>
        public static void Connection(HObject region, out HObject connectedRegions)
        {
            // This stub always uses the 8-neighbourhood, unlike HALCON, which takes the
            // connectivity from the system parameter 'neighborhood' set with set_system (8 by
            // default).
            connectedRegions = new HObject(region.Regions.SelectMany(RegionOps.Components).ToList());
        }

        /// <summary>Fills the holes: background parts not 4-connected to the outside.</summary>
        public static void FillUp(HObject region, out HObject regionFillUp)
        {
            regionFillUp = RegionOps.EachRegion(region, x =>
            {
                var g = new RegionGrid(x, 1);
                var outside = new bool[g.H * g.W];
                var stack = new Stack<int>();
                stack.Push(0); outside[0] = true;
                while (stack.Count > 0)
                {
                    int i = stack.Pop(), y = i / g.W, xx = i % g.W;
                    foreach (var (ny, nx) in new[] { (y - 1, xx), (y + 1, xx), (y, xx - 1), (y, xx + 1) })
                    {
                        if (ny < 0 || nx < 0 || ny >= g.H || nx >= g.W) continue;
                        int k = ny * g.W + nx;
                        if (outside[k] || g.Bits[k]) continue;
                        outside[k] = true; stack.Push(k);
                    }
                }
                for (int i = 0; i < outside.Length; i++) g.Bits[i] = !outside[i];
                return g.ToRegion();
            });
        }

        public static void MoveRegion(HObject region, out HObject regionMoved, HTuple row, HTuple column)
        {
            int dr = RegionOps.Round(row.D), dc = RegionOps.Round(column.D);
            regionMoved = RegionOps.EachRegion(region, x => x.Move(dr, dc));
        }

        /// <summary>
        /// Matrix [a b c d e f]: row' = a*row + b*col + c, col' = d*row + e*col + f. An output pixel
        /// belongs to the result when the input pixel nearest to its inverse image belongs to the region.
        /// </summary>
        public static void AffineTransRegion(HObject region, out HObject regionAffineTrans, HTuple homMat2D, HTuple interpolate)
        {
            if (homMat2D.Count != 6) throw new HalconException("Wrong number of values in HomMat2D: " + homMat2D.Count);
            // This stub accepts only "nearest_neighbor" and throws on anything else, unlike
            // HALCON, which also accepts "constant" for Interpolate.
            if (interpolate.S != "nearest_neighbor") throw new HalconException("Wrong value of control parameter Interpolate: " + interpolate.S);
            double[] m = homMat2D.Dbls();
            double a = m[0], b = m[1], c = m[2], d = m[3], e = m[4], f = m[5], det = a * e - b * d;
            if (Math.Abs(det) < 1e-12) throw new HalconException("HomMat2D is not invertible");
            if (a == 1 && b == 0 && d == 0 && e == 1)
            {
                int dr = (int)Math.Ceiling(c - 0.5), dc = (int)Math.Ceiling(f - 0.5);
                regionAffineTrans = RegionOps.EachRegion(region, x => x.Move(dr, dc));
                return;
            }
            regionAffineTrans = RegionOps.EachRegion(region, x =>
            {
                if (x.IsEmpty) return RegionData.Empty;
                var g = new RegionGrid(x, 0);
                var bb = x.Bounds;
                var corners = new[] { (bb.r1 - 0.5, bb.c1 - 0.5), (bb.r1 - 0.5, bb.c2 + 0.5), (bb.r2 + 0.5, bb.c1 - 0.5), (bb.r2 + 0.5, bb.c2 + 0.5) }
                    .Select(p => (r: a * p.Item1 + b * p.Item2 + c, c: d * p.Item1 + e * p.Item2 + f)).ToList();
                return RegionOps.Scan(Math.Floor(corners.Min(p => p.r)), Math.Ceiling(corners.Max(p => p.r)),
                    Math.Floor(corners.Min(p => p.c)), Math.Ceiling(corners.Max(p => p.c)), (r, col) =>
                    {
                        double ur = r - c, uc = col - f;
                        return g[RegionOps.Round((e * ur - b * uc) / det), RegionOps.Round((a * uc - d * ur) / det)];
                    });
            });
        }

        public static void DilationCircle(HObject region, out HObject regionDilation, HTuple radius)
        {
            RegionData se = RegionOps.CircleElement(radius);
            regionDilation = RegionOps.EachRegion(region, x => RegionOps.Dilate(x, se));
        }

        public static void ErosionCircle(HObject region, out HObject regionErosion, HTuple radius)
        {
            RegionData se = RegionOps.CircleElement(radius);
            regionErosion = RegionOps.EachRegion(region, x => RegionOps.Erode(x, se));
        }

        public static void OpeningCircle(HObject region, out HObject regionOpening, HTuple radius)
        {
            RegionData se = RegionOps.CircleElement(radius);
            regionOpening = RegionOps.EachRegion(region, x => RegionOps.Dilate(RegionOps.Erode(x, se), se));
        }

        public static void ClosingCircle(HObject region, out HObject regionClosing, HTuple radius)
        {
            RegionData se = RegionOps.CircleElement(radius);
            regionClosing = RegionOps.EachRegion(region, x => RegionOps.Erode(RegionOps.Dilate(x, se), se));
        }

        /// <summary>Dilation with a width x height rectangle; a size of 0 leaves the region as it is.</summary>
        public static void DilationRectangle1(HObject region, out HObject regionDilation, HTuple width, HTuple height)
        {
            if (width.D < 0 || height.D < 0) throw new HalconException("Wrong rectangle size in DilationRectangle1: " + width.D + " x " + height.D);
            int w = Math.Max(1, RegionOps.Round(width.D)), h = Math.Max(1, RegionOps.Round(height.D));
            RegionData se = RegionData.Rectangle(-(h - 1) / 2, -(w - 1) / 2, h / 2, w / 2);
            regionDilation = RegionOps.EachRegion(region, x => RegionOps.Dilate(x, se));
        }

        /// <summary>Dilation then erosion with the structuring region (its position does not matter).</summary>
        public static void Closing(HObject region, HObject structElement, out HObject regionClosing)
        {
            RegionData se = RegionOps.UnionAll(structElement);
            regionClosing = RegionOps.EachRegion(region, x => RegionOps.Erode(RegionOps.Dilate(x, se), se));
        }

        /// <summary>
        /// Thins each region to 8-connected lines one pixel wide: parallel thinning in two alternating
        /// sub-passes, looking only at pixels next to the background.
        /// </summary>
        public static void Skeleton(HObject region, out HObject skeleton)
        {
            skeleton = RegionOps.EachRegion(region, x =>
            {
                var g = new RegionGrid(x, 1);
                bool[] px = g.Bits;
                int w = g.W;
                int[] around = { -w - 1, -w, -w + 1, -1, 1, w - 1, w, w + 1 };
                bool Deletable(int i, int pass)
                {
                    bool p2 = px[i - w], p3 = px[i - w + 1], p4 = px[i + 1], p5 = px[i + w + 1],
                         p6 = px[i + w], p7 = px[i + w - 1], p8 = px[i - 1], p9 = px[i - w - 1];
                    int conn = (!p2 && (p3 || p4) ? 1 : 0) + (!p4 && (p5 || p6) ? 1 : 0)
                             + (!p6 && (p7 || p8) ? 1 : 0) + (!p8 && (p9 || p2) ? 1 : 0);
                    int n1 = (p9 || p2 ? 1 : 0) + (p3 || p4 ? 1 : 0) + (p5 || p6 ? 1 : 0) + (p7 || p8 ? 1 : 0);
                    int n2 = (p2 || p3 ? 1 : 0) + (p4 || p5 ? 1 : 0) + (p6 || p7 ? 1 : 0) + (p8 || p9 ? 1 : 0);
                    int nb = Math.Min(n1, n2);
                    bool side = pass == 0 ? (p6 || p7 || !p9) && p8 : (p2 || p3 || !p5) && p4;
                    return conn == 1 && nb >= 2 && nb <= 3 && !side;
                }
                var isCandidate = new bool[px.Length];
                var candidates = new List<int>();
                for (int i = 0; i < px.Length; i++)
                    if (px[i] && around.Any(o => !px[i + o])) { isCandidate[i] = true; candidates.Add(i); }
                bool changed = true;
                while (changed)
                {
                    changed = false;
                    for (int pass = 0; pass < 2; pass++)
                    {
                        var remove = candidates.Where(i => Deletable(i, pass)).ToList();
                        foreach (int i in remove) px[i] = false;
                        foreach (int i in remove)
                            foreach (int o in around)
                                if (px[i + o] && !isCandidate[i + o]) { isCandidate[i + o] = true; candidates.Add(i + o); }
                        candidates.RemoveAll(i => !px[i]);
                        changed |= remove.Count > 0;
                    }
                }
                return g.ToRegion();
            });
        }
    }

    internal static partial class RegionOps
    {
        internal static RegionData UnionAll(HObject regions) => new RegionData(regions.Regions.SelectMany(x => x.Runs));

        internal static HObject EachRegion(HObject regions, Func<RegionData, RegionData> f)
            => new HObject(regions.Regions.Select(f).ToList());

        internal static List<RegionData> Components(RegionData region)
        {
            Run[] runs = region.Runs;
            int n = runs.Length;
            var parent = Enumerable.Range(0, n).ToArray();
            int Find(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
            int prevStart = 0, prevEnd = 0;
            for (int i = 0; i < n;)
            {
                int j = i;
                while (j < n && runs[j].R == runs[i].R) j++;
                if (prevEnd > prevStart && runs[prevStart].R == runs[i].R - 1)
                {
                    int p = prevStart;
                    for (int k = i; k < j; k++)
                    {
                        while (p < prevEnd && runs[p].C2 < runs[k].C1 - 1) p++;
                        for (int q = p; q < prevEnd && runs[q].C1 <= runs[k].C2 + 1; q++) parent[Find(q)] = Find(k);
                    }
                }
                prevStart = i; prevEnd = j; i = j;
            }
            var groups = new Dictionary<int, List<Run>>();
            var order = new List<int>();
            for (int i = 0; i < n; i++)
            {
                int root = Find(i);
                if (!groups.TryGetValue(root, out var list)) { groups[root] = list = new List<Run>(); order.Add(root); }
                list.Add(runs[i]);
            }
            return order.Select(root => new RegionData(groups[root])).ToList();
        }

        /// <summary>Circle structuring element: the offsets within the radius.</summary>
        internal static RegionData CircleElement(HTuple radius)
        {
            double rad = radius.D;
            NotNegative(rad, "Radius");
            var runs = new List<Run>();
            for (int dr = -(int)Math.Floor(rad); dr <= (int)Math.Floor(rad); dr++)
            {
                int half = (int)Math.Floor(Math.Sqrt(Math.Max(0, rad * rad - dr * dr)) + Eps);
                runs.Add(new Run(dr, -half, half));
            }
            return new RegionData(runs);
        }

        /// <summary>Minkowski addition: every pixel of the region moved by every offset of the element.</summary>
        internal static RegionData Dilate(RegionData region, RegionData element)
            => new RegionData(element.Runs.SelectMany(o => region.Runs.Select(x => new Run(x.R + o.R, x.C1 + o.C1, x.C2 + o.C2))));

        /// <summary>The pixels z for which z plus every offset of the element lies in the region.</summary>
        internal static RegionData Erode(RegionData region, RegionData element)
        {
            if (element.IsEmpty) throw new HalconException("Empty structuring element");
            RegionData result = null;
            foreach (Run o in element.Runs)
            {
                var part = new RegionData(region.Runs.Select(x => new Run(x.R - o.R, x.C1 - o.C1, x.C2 - o.C2)));
                result = result == null ? part : result.Intersection(part);
                if (result.IsEmpty) break;
            }
            return result;
        }
    }

    /// <summary>A region as a pixel grid over its enclosing rectangle plus a margin.</summary>
    internal sealed class RegionGrid
    {
        public readonly int R0, C0, H, W;
        public readonly bool[] Bits;

        public RegionGrid(RegionData region, int margin)
        {
            var b = region.Bounds;
            R0 = b.r1 - margin; C0 = b.c1 - margin;
            H = b.r2 - b.r1 + 1 + 2 * margin; W = b.c2 - b.c1 + 1 + 2 * margin;
            Bits = new bool[H * W];
            foreach (Run x in region.Runs)
                for (int c = x.C1; c <= x.C2; c++) Bits[(x.R - R0) * W + c - C0] = true;
        }

        /// <summary>False outside the grid.</summary>
        public bool this[int r, int c]
        {
            get
            {
                int y = r - R0, x = c - C0;
                return y >= 0 && x >= 0 && y < H && x < W && Bits[y * W + x];
            }
        }

        public RegionData ToRegion()
        {
            var runs = new List<Run>();
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                {
                    if (!Bits[y * W + x]) continue;
                    int start = x;
                    while (x + 1 < W && Bits[y * W + x + 1]) x++;
                    runs.Add(new Run(y + R0, start + C0, x + C0));
                }
            return new RegionData(runs);
        }
    }
}
