// Stand-in for the vision engine's .NET interface (HalconDotNet): lines and contours.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        /// <summary>
        /// Lines in the first channel of the first image, on its domain. The image is smoothed with
        /// a Gaussian of the given sigma; a pixel is a line pixel when the second derivative across
        /// the line (the Hessian eigenvalue of largest magnitude: negative for light lines, positive
        /// for dark ones) reaches Low in magnitude and the slope across the line vanishes within the
        /// pixel (0.6 pixel either way, so that a line of even width, centred between two pixels,
        /// keeps both). Line pixels connected to one reaching High are kept, thinned to one pixel
        /// and chained: one contour per branch, points at pixel centres.
        /// </summary>
        public static void LinesGauss(HObject image, out HObject lines, HTuple sigma, HTuple low, HTuple high,
            HTuple lightDark, HTuple extractWidth, HTuple lineModel, HTuple completeJunctions)
        {
            double s = XldOps.Real(sigma, "Sigma"), lo = XldOps.Real(low, "Low"), hi = XldOps.Real(high, "High");
            if (s <= 0 || lo < 0 || hi < lo) throw new HalconException("Wrong value of control parameter in LinesGauss");
            bool light = XldOps.Choice(lightDark, "LightDark", "light", "dark") == "light";
            XldOps.Choice(extractWidth, "ExtractWidth", "true", "false");
            XldOps.Choice(lineModel, "LineModel", "bar-shaped");
            XldOps.Choice(completeJunctions, "CompleteJunctions", "true", "false");
            ImageData img = image.Images.FirstOrDefault();
            lines = new HObject(img == null ? Enumerable.Empty<ContourData>()
                : XldOps.Chain(XldOps.LinePixels(img, s, lo, hi, light)).Where(c => c.Length >= 2));
        }

        /// <summary>Keeps the contours whose feature lies in [min1, max1]; min2 and max2 are not used by these features.</summary>
        public static void SelectContoursXld(HObject contours, out HObject selectedContours, HTuple feature,
            HTuple min1, HTuple max1, HTuple min2, HTuple max2)
        {
            string f = XldOps.Choice(feature, "Feature", "contour_length", "direction");
            double lo = XldOps.Real(min1, "Min1"), hi = XldOps.Real(max1, "Max1");
            XldOps.Real(min2, "Min2");
            XldOps.Real(max2, "Max2");
            bool Keep(ContourData c)
            {
                if (f == "direction") return XldOps.InAngleRange(XldOps.Direction(c), lo, hi);
                double length = XldOps.ArcLength(c);
                return length >= lo && length <= hi;
            }
            selectedContours = new HObject(contours.Xlds.Where(Keep));
        }

        /// <summary>
        /// Joins contours end to end, nearest end points first, as long as two open contours have
        /// end points at most MaxDistAbs apart. MaxDistRel and the attribute mode are accepted.
        /// </summary>
        public static void UnionAdjacentContoursXld(HObject contours, out HObject unionContours, HTuple maxDistAbs,
            HTuple maxDistRel, HTuple mode)
        {
            double maxAbs = XldOps.Real(maxDistAbs, "MaxDistAbs");
            if (maxAbs < 0 || XldOps.Real(maxDistRel, "MaxDistRel") < 0)
                throw new HalconException("Wrong value of control parameter in UnionAdjacentContoursXld");
            XldOps.Choice(mode, "Mode", "attr_keep", "attr_forget");
            var list = contours.Xlds.Select(c => Enumerable.Range(0, c.Length).Select(i => (c.Rows[i], c.Cols[i])).ToList()).ToList();
            while (true)
            {
                int bi = -1, bj = -1; bool biStart = false, bjEnd = false; double best = double.MaxValue;
                for (int i = 0; i < list.Count; i++)
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        if (XldOps.IsClosed(list[i]) || XldOps.IsClosed(list[j])) continue;
                        foreach (bool iStart in new[] { false, true })
                            foreach (bool jEnd in new[] { false, true })
                            {
                                var a = iStart ? list[i][0] : list[i][list[i].Count - 1];
                                var b = jEnd ? list[j][list[j].Count - 1] : list[j][0];
                                double d = XldOps.Dist(a, b);
                                if (d <= maxAbs && d < best) { best = d; bi = i; bj = j; biStart = iStart; bjEnd = jEnd; }
                            }
                    }
                if (bi < 0) break;
                var first = new List<(double, double)>(list[bi]);
                var second = new List<(double, double)>(list[bj]);
                if (biStart) first.Reverse();
                if (bjEnd) second.Reverse();
                if (best == 0) second.RemoveAt(0);
                first.AddRange(second);
                list[bi] = first;
                list.RemoveAt(bj);
            }
            unionContours = new HObject(list.Select(XldOps.Contour));
        }

        /// <summary>
        /// Moving average over NumRegPoints points (odd, at least 3); near the ends the window
        /// shrinks symmetrically, so the end points stay where they are.
        /// </summary>
        public static void SmoothContoursXld(HObject contours, out HObject smoothedContours, HTuple numRegPoints)
        {
            int n = XldOps.Int(numRegPoints, "NumRegPoints");
            if (n < 3 || n % 2 == 0) throw new HalconException("Wrong value of control parameter NumRegPoints: " + n);
            smoothedContours = new HObject(contours.Xlds.Select(c => XldOps.Smooth(c, n)));
        }

        /// <summary>
        /// Splits each contour into straight pieces: the contour, smoothed over SmoothCont points
        /// (rounded up to an odd number), is split at the point farthest from the chord while that
        /// is more than MaxLineDist1 away. Circular arcs are split into lines too. The pieces keep
        /// the original points; neighbouring pieces share their split point.
        /// </summary>
        public static void SegmentContoursXld(HObject contours, out HObject contoursSplit, HTuple mode,
            HTuple smoothCont, HTuple maxLineDist1, HTuple maxLineDist2)
        {
            XldOps.Choice(mode, "Mode", "lines", "lines_circles");
            double tol = XldOps.Real(maxLineDist1, "MaxLineDist1");
            int smooth = XldOps.Int(smoothCont, "SmoothCont");
            if (smooth < 0 || tol < 0 || XldOps.Real(maxLineDist2, "MaxLineDist2") < 0)
                throw new HalconException("Wrong value of control parameter in SegmentContoursXld");
            var result = new List<ContourData>();
            foreach (ContourData c in contours.Xlds)
            {
                var breaks = new SortedSet<int> { 0, Math.Max(0, c.Length - 1) };
                XldOps.Split(XldOps.Smooth(c, smooth | 1), 0, c.Length - 1, tol, breaks);
                int[] b = breaks.ToArray();
                if (b.Length == 1) result.Add(c);
                for (int k = 0; k + 1 < b.Length; k++)
                    result.Add(new ContourData(c.Rows.Skip(b[k]).Take(b[k + 1] - b[k] + 1).ToArray(),
                        c.Cols.Skip(b[k]).Take(b[k + 1] - b[k] + 1).ToArray()));
            }
            contoursSplit = new HObject(result);
        }

        /// <summary>
        /// Chains each skeleton region into contours (one per branch between end points and
        /// junctions); with mode "filter", contours of fewer than Length points are dropped.
        /// </summary>
        public static void GenContoursSkeletonXld(HObject skeleton, out HObject contours, HTuple length, HTuple mode)
        {
            int min = XldOps.Int(length, "Length");
            if (min < 1) throw new HalconException("Wrong value of control parameter Length: " + min);
            XldOps.Choice(mode, "Mode", "filter");
            contours = new HObject(skeleton.Regions.SelectMany(r => XldOps.Chain(XldOps.Thin(new HashSet<(int, int)>(r.Points))))
                .Where(c => c.Length >= min));
        }

        /// <summary>Removes Length points at each end ("num_points"); a clipped contour left with fewer than two points is dropped.</summary>
        public static void ClipEndPointsContoursXld(HObject contours, out HObject clippedContours, HTuple mode, HTuple length)
        {
            XldOps.Choice(mode, "Mode", "num_points");
            int n = XldOps.Int(length, "Length");
            if (n < 0) throw new HalconException("Wrong value of control parameter Length: " + n);
            clippedContours = new HObject(contours.Xlds
                .Where(c => c.Length - 2 * n >= Math.Min(2, c.Length))
                .Select(c => new ContourData(c.Rows.Skip(n).Take(c.Length - 2 * n).ToArray(), c.Cols.Skip(n).Take(c.Length - 2 * n).ToArray())));
        }

        public static void LengthXld(HObject contours, out HTuple length)
        {
            length = HTuple.Of(contours.Xlds.Select(XldOps.ArcLength).ToList());
        }

        public static void GetContourXld(HObject contour, out HTuple row, out HTuple col)
        {
            ContourData c = XldOps.Single(contour);
            row = HTuple.Of(c.Rows);
            col = HTuple.Of(c.Cols);
        }

        public static void GenContourPolygonXld(out HObject contour, HTuple row, HTuple col)
        {
            if (row.Count != col.Count) throw new HalconException("Rows and columns of different length in GenContourPolygonXld");
            contour = new HObject(new ContourData(row.Dbls(), col.Dbls()));
        }

        /// <summary>For each point a cross of two contours, each Size long, the first along Angle.</summary>
        public static void GenCrossContourXld(out HObject cross, HTuple row, HTuple col, HTuple size, HTuple angle)
        {
            if (row.Count != col.Count) throw new HalconException("Rows and columns of different length in GenCrossContourXld");
            double[] s = XldOps.Spread(size, row.Count, "Size");
            double a = XldOps.Real(angle, "Angle");
            var result = new List<ContourData>();
            for (int i = 0; i < row.Count; i++)
                foreach (double arm in new[] { a, a + Math.PI / 2 })
                {
                    double dr = -Math.Sin(arm) * s[i] / 2, dc = Math.Cos(arm) * s[i] / 2;
                    double r = row.Dbl(i), c = col.Dbl(i);
                    result.Add(new ContourData(new[] { r - dr, r + dr }, new[] { c - dc, c + dc }));
                }
            cross = new HObject(result);
        }

        /// <summary>
        /// Closed contour of an oriented rectangle: half-length Length1 along Phi (row upward
        /// negated), Length2 across it; the first corner is repeated at the end.
        /// </summary>
        public static void GenRectangle2ContourXld(out HObject rectangle, HTuple row, HTuple column, HTuple phi,
            HTuple length1, HTuple length2)
        {
            int n = new[] { row.Count, column.Count, phi.Count, length1.Count, length2.Count }.Max();
            double[] r = XldOps.Spread(row, n, "Row"), c = XldOps.Spread(column, n, "Column"), p = XldOps.Spread(phi, n, "Phi"),
                l1 = XldOps.Spread(length1, n, "Length1"), l2 = XldOps.Spread(length2, n, "Length2");
            var result = new List<ContourData>();
            for (int i = 0; i < n; i++)
            {
                double sin = Math.Sin(p[i]), cos = Math.Cos(p[i]);
                var corners = new[] { (-1, -1), (1, -1), (1, 1), (-1, 1), (-1, -1) };
                result.Add(new ContourData(
                    corners.Select(k => r[i] - k.Item1 * l1[i] * sin + k.Item2 * l2[i] * cos).ToArray(),
                    corners.Select(k => c[i] + k.Item1 * l1[i] * cos + k.Item2 * l2[i] * sin).ToArray()));
            }
            rectangle = new HObject(result);
        }

        /// <summary>
        /// A least-squares line per contour (the robust weightings named by Algorithm are accepted;
        /// the fit is plain). Begin and end are the projections of the contour's first and last
        /// points onto the line; the line is Nr*row + Nc*col = Dist.
        /// </summary>
        public static void FitLineContourXld(HObject contours, HTuple algorithm, HTuple maxNumPoints, HTuple clippingEndPoints,
            HTuple iterations, HTuple clippingFactor, out HTuple rowBegin, out HTuple colBegin, out HTuple rowEnd,
            out HTuple colEnd, out HTuple nr, out HTuple nc, out HTuple dist)
        {
            XldOps.Choice(algorithm, "Algorithm", "regression", "huber", "tukey");
            XldOps.Int(maxNumPoints, "MaxNumPoints");
            if (XldOps.Int(clippingEndPoints, "ClippingEndPoints") < 0 || XldOps.Int(iterations, "Iterations") < 0
                || XldOps.Real(clippingFactor, "ClippingFactor") <= 0)
                throw new HalconException("Wrong value of control parameter in FitLineContourXld");
            var v = new List<double>[7];
            for (int k = 0; k < 7; k++) v[k] = new List<double>();
            foreach (ContourData c in contours.Xlds)
            {
                if (c.Length < 2) throw new HalconException("Contour too short for FitLineContourXld: " + c.Length + " points");
                var (mr, mc, dr, dc) = XldOps.Axis(c);
                if ((c.Rows[c.Length - 1] - c.Rows[0]) * dr + (c.Cols[c.Length - 1] - c.Cols[0]) * dc < 0) { dr = -dr; dc = -dc; }
                double t0 = (c.Rows[0] - mr) * dr + (c.Cols[0] - mc) * dc;
                double t1 = (c.Rows[c.Length - 1] - mr) * dr + (c.Cols[c.Length - 1] - mc) * dc;
                v[0].Add(mr + t0 * dr); v[1].Add(mc + t0 * dc);
                v[2].Add(mr + t1 * dr); v[3].Add(mc + t1 * dc);
                v[4].Add(dc); v[5].Add(-dr); v[6].Add(dc * mr - dr * mc);
            }
            rowBegin = HTuple.Of(v[0]); colBegin = HTuple.Of(v[1]); rowEnd = HTuple.Of(v[2]); colEnd = HTuple.Of(v[3]);
            nr = HTuple.Of(v[4]); nc = HTuple.Of(v[5]); dist = HTuple.Of(v[6]);
        }

        /// <summary>Per point: the smallest distance to the contour's polyline and the largest distance to its points.</summary>
        public static void DistancePc(HObject contour, HTuple row, HTuple column, out HTuple distanceMin, out HTuple distanceMax)
        {
            ContourData c = XldOps.Single(contour);
            if (c.Length == 0) throw new HalconException("Empty contour in DistancePc");
            if (row.Count != column.Count) throw new HalconException("Rows and columns of different length in DistancePc");
            var min = new List<double>();
            var max = new List<double>();
            for (int i = 0; i < row.Count; i++)
            {
                var p = (row.Dbl(i), column.Dbl(i));
                double lo = XldOps.Dist(p, (c.Rows[0], c.Cols[0])), hi = lo;
                for (int k = 1; k < c.Length; k++)
                {
                    lo = Math.Min(lo, XldOps.SegmentDist(p, (c.Rows[k - 1], c.Cols[k - 1]), (c.Rows[k], c.Cols[k])));
                    hi = Math.Max(hi, XldOps.Dist(p, (c.Rows[k], c.Cols[k])));
                }
                min.Add(lo);
                max.Add(hi);
            }
            distanceMin = HTuple.Of(min);
            distanceMax = HTuple.Of(max);
        }
    }

    /// <summary>Helpers of the line and contour operators.</summary>
    internal static class XldOps
    {
        /// <summary>The 8 neighbours in turn around a pixel: E, NE, N, NW, W, SW, S, SE.</summary>
        private static readonly (int dr, int dc)[] Ring = { (0, 1), (-1, 1), (-1, 0), (-1, -1), (0, -1), (1, -1), (1, 0), (1, 1) };

        internal static double Real(HTuple t, string name)
        {
            if (t == null || t.Count != 1) throw new HalconException("Wrong number of values of control parameter " + name);
            return t.D;
        }

        internal static int Int(HTuple t, string name)
        {
            double d = Real(t, name);
            if (d != Math.Floor(d)) throw new HalconException("Wrong type of control parameter " + name + ": integer expected");
            return (int)d;
        }

        internal static string Choice(HTuple t, string name, params string[] allowed)
        {
            if (t == null || t.Count != 1 || !(t.V[0] is string s) || !allowed.Contains(s))
                throw new HalconException("Wrong value of control parameter " + name + ": " + t);
            return s;
        }

        /// <summary>A tuple of one value or of n values as n reals.</summary>
        internal static double[] Spread(HTuple t, int n, string name)
        {
            if (t.Count == n) return t.Dbls();
            if (t.Count == 1) return Enumerable.Repeat(t.D, n).ToArray();
            throw new HalconException("Wrong number of values of control parameter " + name);
        }

        internal static ContourData Single(HObject obj)
        {
            var list = obj.Xlds.ToList();
            if (list.Count != 1) throw new HalconException("Exactly one contour expected, got " + list.Count);
            return list[0];
        }

        internal static ContourData Contour(List<(double r, double c)> points)
            => new ContourData(points.Select(p => p.r).ToArray(), points.Select(p => p.c).ToArray());

        internal static bool IsClosed(List<(double r, double c)> p) => p.Count > 2 && p[0] == p[p.Count - 1];

        internal static double Dist((double r, double c) a, (double r, double c) b)
            => Math.Sqrt((a.r - b.r) * (a.r - b.r) + (a.c - b.c) * (a.c - b.c));

        internal static double SegmentDist((double r, double c) p, (double r, double c) a, (double r, double c) b)
        {
            double dr = b.r - a.r, dc = b.c - a.c, l2 = dr * dr + dc * dc;
            double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.r - a.r) * dr + (p.c - a.c) * dc) / l2));
            return Dist(p, (a.r + t * dr, a.c + t * dc));
        }

        /// <summary>Moving average over n (odd) points; near the ends the window shrinks symmetrically.</summary>
        internal static ContourData Smooth(ContourData c, int n)
        {
            var rows = new double[c.Length];
            var cols = new double[c.Length];
            for (int i = 0; i < c.Length; i++)
            {
                int h = Math.Min(n / 2, Math.Min(i, c.Length - 1 - i));
                for (int k = i - h; k <= i + h; k++) { rows[i] += c.Rows[k]; cols[i] += c.Cols[k]; }
                rows[i] /= 2 * h + 1;
                cols[i] /= 2 * h + 1;
            }
            return new ContourData(rows, cols);
        }

        internal static double ArcLength(ContourData c)
        {
            double s = 0;
            for (int i = 1; i < c.Length; i++) s += Dist((c.Rows[i - 1], c.Cols[i - 1]), (c.Rows[i], c.Cols[i]));
            return s;
        }

        /// <summary>Centre and unit direction (row, col) of the points' regression line.</summary>
        internal static (double mr, double mc, double dr, double dc) Axis(ContourData c)
        {
            double mr = c.Rows.Average(), mc = c.Cols.Average(), srr = 0, scc = 0, src = 0;
            for (int i = 0; i < c.Length; i++)
            {
                double a = c.Rows[i] - mr, b = c.Cols[i] - mc;
                srr += a * a; scc += b * b; src += a * b;
            }
            double theta = 0.5 * Math.Atan2(2 * src, scc - srr);
            return (mr, mc, Math.Sin(theta), Math.Cos(theta));
        }

        /// <summary>Orientation of the regression line in (-pi/2, pi/2], row upward negated.</summary>
        internal static double Direction(ContourData c)
        {
            if (c.Length == 0) return 0;
            var (_, _, dr, dc) = Axis(c);
            double phi = Math.Atan2(-dr, dc);
            if (phi > Math.PI / 2) phi -= Math.PI;
            if (phi <= -Math.PI / 2) phi += Math.PI;
            return phi;
        }

        /// <summary>A line has no sense of direction: the angle matches if it or a turn by pi lies in [min, max].</summary>
        internal static bool InAngleRange(double phi, double min, double max)
        {
            for (int k = -2; k <= 2; k++)
            {
                double a = phi + k * Math.PI;
                if (a >= min && a <= max) return true;
            }
            return false;
        }

        /// <summary>Adds split points between i and j where the contour leaves the chord by more than tol.</summary>
        internal static void Split(ContourData c, int i, int j, double tol, SortedSet<int> breaks)
        {
            if (j - i < 2) return;
            var a = (c.Rows[i], c.Cols[i]);
            var b = (c.Rows[j], c.Cols[j]);
            int far = -1; double worst = tol;
            for (int k = i + 1; k < j; k++)
            {
                double d = SegmentDist((c.Rows[k], c.Cols[k]), a, b);
                if (d > worst) { worst = d; far = k; }
            }
            if (far < 0) return;
            breaks.Add(far);
            Split(c, i, far, tol, breaks);
            Split(c, far, j, tol, breaks);
        }

        /// <summary>
        /// Line pixels of the image (see LinesGauss): the Hessian of the Gaussian-smoothed image is
        /// computed with pixel-integrated derivative kernels on the domain's bounding box.
        /// </summary>
        internal static HashSet<(int, int)> LinePixels(ImageData img, double sigma, double low, double high, bool light)
        {
            var result = new HashSet<(int, int)>();
            RegionData dom = img.ClippedDomain;
            if (dom.IsEmpty) return result;
            int rad = (int)Math.Ceiling(3 * sigma) + 1;
            var (br1, bc1, br2, bc2) = dom.Bounds;
            int r0 = Math.Max(0, br1 - rad), c0 = Math.Max(0, bc1 - rad);
            int h = Math.Min(img.Height - 1, br2 + rad) - r0 + 1, w = Math.Min(img.Width - 1, bc2 + rad) - c0 + 1;
            var f = new double[h * w];
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++) f[i * w + j] = img.Channels[0][(r0 + i) * img.Width + c0 + j];

            double G(double x) => Math.Exp(-x * x / (2 * sigma * sigma)) / (Math.Sqrt(2 * Math.PI) * sigma);
            double G1(double x) => -x / (sigma * sigma) * G(x);
            var k0 = new double[2 * rad + 1];
            var k1 = new double[2 * rad + 1];
            var k2 = new double[2 * rad + 1];
            for (int x = -rad; x <= rad; x++)
            {
                k0[x + rad] = G(x);
                k1[x + rad] = G(x - 0.5) - G(x + 0.5);
                k2[x + rad] = G1(x + 0.5) - G1(x - 0.5);
            }
            double sum = k0.Sum();
            for (int x = 0; x < k0.Length; x++) k0[x] /= sum;

            double[] v0 = Convolve(f, h, w, k0, true), v1 = Convolve(f, h, w, k1, true), v2 = Convolve(f, h, w, k2, true);
            double[] rr = Convolve(v2, h, w, k0, false), cc = Convolve(v0, h, w, k2, false), rc = Convolve(v1, h, w, k1, false);
            double[] gr = Convolve(v1, h, w, k0, false), gc = Convolve(v0, h, w, k1, false);

            var strength = new Dictionary<(int, int), double>();
            foreach (var (r, c) in dom.Points)
            {
                int p = (r - r0) * w + (c - c0);
                double a = rr[p], b = rc[p], d = cc[p];
                double m = (a + d) / 2, q = Math.Sqrt((a - d) * (a - d) / 4 + b * b);
                double lambda = Math.Abs(m + q) >= Math.Abs(m - q) ? m + q : m - q;
                double s = light ? -lambda : lambda;
                if (s <= 0 || s < low) continue;
                // Unit normal across the line: the eigenvector of lambda.
                double nr = b, nc = lambda - a;
                if (nr * nr + nc * nc < (lambda - d) * (lambda - d) + b * b) { nr = lambda - d; nc = b; }
                double len = Math.Sqrt(nr * nr + nc * nc);
                if (len == 0) { nr = 1; nc = 0; } else { nr /= len; nc /= len; }
                // Offset to where the slope across the line is zero; it must lie within the pixel.
                double t = -(gr[p] * nr + gc[p] * nc) / lambda;
                if (Math.Abs(t * nr) <= 0.6 && Math.Abs(t * nc) <= 0.6) strength[(r, c)] = s;
            }

            var stack = new Stack<(int, int)>(strength.Where(kv => kv.Value >= high).Select(kv => kv.Key));
            foreach (var seed in stack) result.Add(seed);
            while (stack.Count > 0)
            {
                var (r, c) = stack.Pop();
                foreach (var (dr, dc) in Ring)
                    if (strength.ContainsKey((r + dr, c + dc)) && result.Add((r + dr, c + dc))) stack.Push((r + dr, c + dc));
            }
            return Thin(Prune(Thin(result, p => strength[p])), p => strength[p]);
        }

        /// <summary>Correlates with a symmetric or antisymmetric kernel along the columns (vertical) or rows; borders repeat.</summary>
        private static double[] Convolve(double[] f, int h, int w, double[] k, bool vertical)
        {
            int rad = k.Length / 2;
            var o = new double[h * w];
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++)
                {
                    double s = 0;
                    for (int x = -rad; x <= rad; x++)
                        s += k[x + rad] * (vertical ? f[Math.Min(h - 1, Math.Max(0, i + x)) * w + j] : f[i * w + Math.Min(w - 1, Math.Max(0, j + x))]);
                    o[i * w + j] = s;
                }
            return o;
        }

        private static int Degree(HashSet<(int, int)> set, (int r, int c) p)
            => Ring.Count(d => set.Contains((p.r + d.dr, p.c + d.dc)));

        private static IEnumerable<(int, int)> Neighbours(HashSet<(int, int)> set, (int r, int c) p)
            => Ring.Select(d => (p.r + d.dr, p.c + d.dc)).Where(set.Contains);

        /// <summary>
        /// Removes, weakest first (or in raster order) until nothing changes, every corner pixel
        /// (one with a horizontal and a vertical neighbour) whose removal keeps its neighbours
        /// connected (8-connectivity number 1); when no corner is left, also every pixel whose only
        /// two neighbours touch each other. This takes out the corners of staircases and thins
        /// bands to one pixel without shortening line ends.
        /// </summary>
        internal static HashSet<(int, int)> Thin(HashSet<(int, int)> set, Func<(int, int), double> weight = null)
        {
            bool changed = true;
            while (changed)
            {
                changed = false;
                var order = set.OrderBy(x => weight == null ? 0 : weight(x)).ThenBy(x => x.Item1).ThenBy(x => x.Item2).ToList();
                foreach (var p in order)
                {
                    bool Has(int k) => set.Contains((p.Item1 + Ring[k % 8].dr, p.Item2 + Ring[k % 8].dc));
                    if (!(Has(0) || Has(4)) || !(Has(2) || Has(6))) continue;
                    int n = 0;
                    for (int k = 0; k < 8; k += 2)
                        if (!Has(k) && (Has(k + 1) || Has(k + 2))) n++;
                    if (n == 1) { set.Remove(p); changed = true; }
                }
                if (changed) continue;
                foreach (var p in order)
                {
                    var n = Neighbours(set, p).ToList();
                    if (n.Count == 2 && Math.Abs(n[0].Item1 - n[1].Item1) <= 1 && Math.Abs(n[0].Item2 - n[1].Item2) <= 1)
                    {
                        set.Remove(p);
                        changed = true;
                    }
                }
            }
            return set;
        }

        /// <summary>Removes branches of one or two pixels that run from an end point into a junction.</summary>
        private static HashSet<(int, int)> Prune(HashSet<(int, int)> set)
        {
            foreach (var end in set.Where(x => Degree(set, x) == 1).ToList())
            {
                if (!set.Contains(end) || Degree(set, end) != 1) continue;
                var spur = new List<(int, int)> { end };
                var prev = end;
                var cur = Neighbours(set, end).First();
                while (Degree(set, cur) == 2 && spur.Count < 2)
                {
                    spur.Add(cur);
                    var next = Neighbours(set, cur).First(x => x != prev);
                    prev = cur;
                    cur = next;
                }
                if (Degree(set, cur) >= 3) set.ExceptWith(spur);
            }
            return set;
        }

        /// <summary>
        /// Chains a thin pixel set into contours running between end points and junctions (pixels
        /// with other than two neighbours); closed loops become closed contours and an isolated
        /// pixel a contour of one point.
        /// </summary>
        internal static List<ContourData> Chain(HashSet<(int, int)> set)
        {
            var result = new List<ContourData>();
            var used = new HashSet<(int, int)>();
            var order = set.OrderBy(x => x.Item1).ThenBy(x => x.Item2).ToList();
            List<(int, int)> Walk((int, int) start, (int, int) first)
            {
                var path = new List<(int, int)> { start, first };
                used.Add(first);
                var prev = start;
                var cur = first;
                while (true)
                {
                    var next = Neighbours(set, cur).First(x => x != prev);
                    path.Add(next);
                    if (next == start || Degree(set, next) != 2 || !used.Add(next)) return path;
                    prev = cur;
                    cur = next;
                }
            }
            foreach (var p in order)
            {
                int deg = Degree(set, p);
                if (deg == 2) continue;
                if (deg == 0) result.Add(Points(new List<(int, int)> { p }));
                foreach (var q in Neighbours(set, p))
                {
                    int dq = Degree(set, q);
                    if (dq == 2 && !used.Contains(q)) result.Add(Points(Walk(p, q)));
                    else if (dq != 2 && (deg == 1 || dq == 1) && p.CompareTo(q) < 0) result.Add(Points(new List<(int, int)> { p, q }));
                }
            }
            foreach (var p in order)
                if (!used.Contains(p) && Degree(set, p) == 2)
                {
                    used.Add(p);
                    result.Add(Points(Walk(p, Neighbours(set, p).First())));
                }
            return result;
        }

        private static ContourData Points(List<(int r, int c)> path)
            => new ContourData(path.Select(x => (double)x.r).ToArray(), path.Select(x => (double)x.c).ToArray());
    }
}
