// Stand-in for the vision engine's .NET interface (HalconDotNet): iconic objects.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>An ordered list of iconic elements: images, regions and XLD contours.</summary>
    public partial class HObject
    {
        private List<IconicElement> elements;

        public HObject() { elements = new List<IconicElement>(); }
        public HObject(HObject obj) { elements = new List<IconicElement>(obj.Elements); }
        internal HObject(IEnumerable<IconicElement> items) { elements = new List<IconicElement>(items); }
        internal HObject(IconicElement item) { elements = new List<IconicElement> { item }; }

        internal List<IconicElement> Elements
            => elements ?? throw new HalconException("Iconic object has been disposed");

        internal int Count => Elements.Count;

        internal IconicElement this[int index] => Elements[index];

        internal IEnumerable<ImageData> Images => Elements.Select(e => e as ImageData ?? throw new HalconException("Wrong type of iconic object: image expected"));
        internal IEnumerable<RegionData> Regions => Elements.Select(e => e as RegionData ?? (e is ImageData i ? i.Domain : throw new HalconException("Wrong type of iconic object: region expected")));
        internal IEnumerable<ContourData> Xlds => Elements.Select(e => e as ContourData ?? throw new HalconException("Wrong type of iconic object: XLD expected"));

        /// <summary>
        /// Dispose here only drops the element list, so any later use of this object throws through
        /// Elements; the library's HObject releases the engine's native object instead.
        /// </summary>
        public void Dispose() { elements = null; }

        /// <summary>Objects from index (1-based) on; count -1 means up to the end.</summary>
        public HObject CopyObj(int index, int numObj)
        {
            var list = Elements;
            if (index < 1 || (index > list.Count && !(index == 1 && list.Count == 0)))
                throw new HalconException("Wrong index in CopyObj: " + index);
            int n = numObj < 0 ? list.Count - index + 1 : numObj;
            if (index - 1 + n > list.Count) throw new HalconException("Wrong number of objects in CopyObj: " + numObj);
            return new HObject(list.Skip(index - 1).Take(n));
        }

        /// <summary>1 when both hold the same number of equal elements, else 0.</summary>
        public int TestEqualObj(HObject obj)
        {
            var a = Elements; var b = obj.Elements;
            if (a.Count != b.Count) return 0;
            for (int i = 0; i < a.Count; i++) if (!a[i].SameAs(b[i])) return 0;
            return 1;
        }
    }

    internal abstract class IconicElement
    {
        internal abstract bool SameAs(IconicElement other);
    }

    /// <summary>One run of a region: columns C1..C2 (both included) of row R.</summary>
    internal struct Run
    {
        public int R, C1, C2;
        public Run(int r, int c1, int c2) { R = r; C1 = c1; C2 = c2; }
    }

    /// <summary>A set of pixels kept as sorted, non-overlapping runs.</summary>
    internal sealed partial class RegionData : IconicElement
    {
        public readonly Run[] Runs;

        public RegionData(IEnumerable<Run> runs) { Runs = Normalize(runs); }

        public static readonly RegionData Empty = new RegionData(Array.Empty<Run>());

        public static RegionData Rectangle(int r1, int c1, int r2, int c2)
        {
            var runs = new List<Run>();
            for (int r = r1; r <= r2; r++) if (c2 >= c1) runs.Add(new Run(r, c1, c2));
            return new RegionData(runs);
        }

        public static RegionData FromPoints(IEnumerable<(int r, int c)> points)
            => new RegionData(points.Select(p => new Run(p.r, p.c, p.c)));

        /// <summary>Sorts by row and column and merges touching or overlapping runs.</summary>
        private static Run[] Normalize(IEnumerable<Run> runs)
        {
            var sorted = runs.Where(x => x.C2 >= x.C1).OrderBy(x => x.R).ThenBy(x => x.C1).ToList();
            var result = new List<Run>(sorted.Count);
            foreach (Run x in sorted)
            {
                if (result.Count > 0)
                {
                    Run last = result[result.Count - 1];
                    if (last.R == x.R && x.C1 <= last.C2 + 1)
                    {
                        if (x.C2 > last.C2) result[result.Count - 1] = new Run(last.R, last.C1, x.C2);
                        continue;
                    }
                }
                result.Add(x);
            }
            return result.ToArray();
        }

        public bool IsEmpty => Runs.Length == 0;
        public long Area => Runs.Sum(x => (long)(x.C2 - x.C1 + 1));

        public IEnumerable<(int r, int c)> Points
        {
            get
            {
                foreach (Run x in Runs)
                    for (int c = x.C1; c <= x.C2; c++) yield return (x.R, c);
            }
        }

        public (double row, double col) Center
        {
            get
            {
                double sr = 0, sc = 0; long a = 0;
                foreach (Run x in Runs)
                {
                    long n = x.C2 - x.C1 + 1;
                    a += n; sr += (double)x.R * n; sc += (x.C1 + x.C2) * 0.5 * n;
                }
                return a == 0 ? (0, 0) : (sr / a, sc / a);
            }
        }

        /// <summary>Row1, Column1, Row2, Column2 of the enclosing rectangle.</summary>
        public (int r1, int c1, int r2, int c2) Bounds
            => IsEmpty ? (0, 0, -1, -1)
               : (Runs[0].R, Runs.Min(x => x.C1), Runs[Runs.Length - 1].R, Runs.Max(x => x.C2));

        public bool Contains(int r, int c)
        {
            int lo = 0, hi = Runs.Length - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                Run x = Runs[mid];
                if (x.R < r || (x.R == r && x.C2 < c)) lo = mid + 1;
                else if (x.R > r || x.C1 > c) hi = mid - 1;
                else return true;
            }
            return false;
        }

        public RegionData Move(int dr, int dc) => new RegionData(Runs.Select(x => new Run(x.R + dr, x.C1 + dc, x.C2 + dc)));

        public RegionData Union(RegionData other) => new RegionData(Runs.Concat(other.Runs));

        /// <summary>Runs grouped by row, for the row-wise set operations.</summary>
        private Dictionary<int, List<Run>> ByRow()
        {
            var d = new Dictionary<int, List<Run>>();
            foreach (Run x in Runs)
            {
                if (!d.TryGetValue(x.R, out var l)) d[x.R] = l = new List<Run>();
                l.Add(x);
            }
            return d;
        }

        public RegionData Intersection(RegionData other)
        {
            var o = other.ByRow();
            var result = new List<Run>();
            foreach (Run x in Runs)
                if (o.TryGetValue(x.R, out var l))
                    foreach (Run y in l)
                    {
                        int a = Math.Max(x.C1, y.C1), b = Math.Min(x.C2, y.C2);
                        if (a <= b) result.Add(new Run(x.R, a, b));
                    }
            return new RegionData(result);
        }

        public RegionData Difference(RegionData other)
        {
            var o = other.ByRow();
            var result = new List<Run>();
            foreach (Run x in Runs)
            {
                if (!o.TryGetValue(x.R, out var l)) { result.Add(x); continue; }
                int start = x.C1;
                foreach (Run y in l)
                {
                    if (y.C2 < start || y.C1 > x.C2) continue;
                    if (y.C1 > start) result.Add(new Run(x.R, start, y.C1 - 1));
                    start = Math.Max(start, y.C2 + 1);
                }
                if (start <= x.C2) result.Add(new Run(x.R, start, x.C2));
            }
            return new RegionData(result);
        }

        internal override bool SameAs(IconicElement other)
            => other is RegionData r && r.Runs.Length == Runs.Length
               && Runs.Zip(r.Runs, (a, b) => a.R == b.R && a.C1 == b.C1 && a.C2 == b.C2).All(x => x);
    }

    /// <summary>An image: one or more channels of gray values on a domain.</summary>
    internal sealed partial class ImageData : IconicElement
    {
        public readonly int Width, Height;
        public readonly string Type;          // "byte", "int2", "real", ...
        public readonly double[][] Channels;  // each Width * Height, row by row
        public readonly RegionData Domain;

        public ImageData(int width, int height, string type, double[][] channels, RegionData domain = null)
        {
            Width = width; Height = height; Type = type;
            Channels = channels.Select(ch => ch.Select(v => Clamp(type, v)).ToArray()).ToArray();
            Domain = domain ?? RegionData.Rectangle(0, 0, height - 1, width - 1);
        }

        /// <summary>Byte values are rounded and clamped to 0..255, int2 to its range.</summary>
        public static double Clamp(string type, double v)
        {
            switch (type)
            {
                case "byte": return Math.Min(255, Math.Max(0, Math.Round(v, MidpointRounding.AwayFromZero)));
                case "int2": return Math.Min(32767, Math.Max(-32768, Math.Round(v, MidpointRounding.AwayFromZero)));
                case "uint2": return Math.Min(65535, Math.Max(0, Math.Round(v, MidpointRounding.AwayFromZero)));
                case "int4": return Math.Round(v, MidpointRounding.AwayFromZero);
                default: return v;
            }
        }

        public double this[int channel, int r, int c] => Channels[channel][r * Width + c];

        public bool Inside(int r, int c) => r >= 0 && c >= 0 && r < Height && c < Width;

        public RegionData Full => RegionData.Rectangle(0, 0, Height - 1, Width - 1);

        /// <summary>The domain clipped to the image.</summary>
        public RegionData ClippedDomain => Domain.Intersection(Full);

        public ImageData WithDomain(RegionData domain) => new ImageData(Width, Height, Type, Channels, domain);

        internal override bool SameAs(IconicElement other)
            => other is ImageData i && i.Width == Width && i.Height == Height && i.Channels.Length == Channels.Length
               && Channels.Zip(i.Channels, (a, b) => a.SequenceEqual(b)).All(x => x) && Domain.SameAs(i.Domain);
    }

    /// <summary>An XLD contour: a list of sub-pixel points.</summary>
    internal sealed partial class ContourData : IconicElement
    {
        public readonly double[] Rows, Cols;

        public ContourData(double[] rows, double[] cols) { Rows = rows; Cols = cols; }

        public int Length => Rows.Length;

        internal override bool SameAs(IconicElement other)
            => other is ContourData x && x.Rows.SequenceEqual(Rows) && x.Cols.SequenceEqual(Cols);
    }
}
