// Stand-in for the vision engine's .NET interface (HalconDotNet): image operators.
// Written from the project's call sites; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        // ---- creation, type and size ----
        public static void GenImageConst(out HObject image, HTuple type, HTuple width, HTuple height)
        {
            int w = width.I, h = height.I;
            if (w < 1 || h < 1) throw new HalconException("Wrong image size in GenImageConst: " + w + " x " + h);
            image = new HObject(new ImageData(w, h, ImageOps.CheckType(type.S), new[] { new double[w * h] }));
        }

        /// <summary>Same size, type, channels and domain as the input, every pixel set to the gray value.</summary>
        public static void GenImageProto(HObject image, out HObject imageCleared, HTuple grayval)
        {
            double g = grayval.D;
            imageCleared = new HObject(image.Images.Select(im => new ImageData(im.Width, im.Height, im.Type,
                im.Channels.Select(ch => Enumerable.Repeat(g, ch.Length).ToArray()).ToArray(), im.Domain)));
        }

        public static void ConvertImageType(HObject image, out HObject imageConverted, HTuple newType)
        {
            string t = ImageOps.CheckType(newType.S);
            imageConverted = new HObject(image.Images.Select(im => new ImageData(im.Width, im.Height, t, im.Channels, im.Domain)));
        }

        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            var list = image.Images.ToList();
            width = HTuple.Of(list.Select(im => (long)im.Width));
            height = HTuple.Of(list.Select(im => (long)im.Height));
        }

        // ---- arithmetic: on the common domain, per channel, in the first image's type ----
        public static void AddImage(HObject image1, HObject image2, out HObject imageResult, HTuple mult, HTuple add)
        {
            double m = mult.D, a = add.D;
            imageResult = ImageOps.Binary(image1, image2, "AddImage", (g1, g2) => (g1 + g2) * m + a);
        }

        public static void SubImage(HObject imageMinuend, HObject imageSubtrahend, out HObject imageSub, HTuple mult, HTuple add)
        {
            double m = mult.D, a = add.D;
            imageSub = ImageOps.Binary(imageMinuend, imageSubtrahend, "SubImage", (g1, g2) => (g1 - g2) * m + a);
        }

        public static void MultImage(HObject image1, HObject image2, out HObject imageResult, HTuple mult, HTuple add)
        {
            double m = mult.D, a = add.D;
            imageResult = ImageOps.Binary(image1, image2, "MultImage", (g1, g2) => g1 * g2 * m + a);
        }

        /// <summary>g1 / g2 * mult + add; a pixel where g2 is 0 gives 0.</summary>
        public static void DivImage(HObject image1, HObject image2, out HObject imageResult, HTuple mult, HTuple add)
        {
            double m = mult.D, a = add.D;
            imageResult = ImageOps.Binary(image1, image2, "DivImage", (g1, g2) => g2 == 0 ? 0 : g1 / g2 * m + a);
        }

        public static void ScaleImage(HObject image, out HObject imageScaled, HTuple mult, HTuple add)
        {
            double m = mult.D, a = add.D;
            imageScaled = ImageOps.Unary(image, null, g => g * m + a);
        }

        /// <summary>Square root; negative values (rounding noise of a variance) give 0.</summary>
        public static void SqrtImage(HObject image, out HObject sqrtImage)
        {
            sqrtImage = ImageOps.Unary(image, null, g => Math.Sqrt(Math.Max(0, g)));
        }

        /// <summary>g ^ exponent; the result is a real image (the callers stretch it and convert it back).</summary>
        public static void PowImage(HObject image, out HObject powImage, HTuple exponent)
        {
            double e = exponent.D;
            powImage = ImageOps.Unary(image, "real", g => Math.Pow(g, e));
        }

        // ---- channels ----
        /// <summary>Channel number is 1-based.</summary>
        public static void AccessChannel(HObject multiChannelImage, out HObject image, HTuple channel)
        {
            int n = channel.I;
            image = new HObject(multiChannelImage.Images.Select(im =>
            {
                if (n < 1 || n > im.Channels.Length)
                    throw new HalconException("Wrong channel number in AccessChannel: " + n + " of " + im.Channels.Length);
                return new ImageData(im.Width, im.Height, im.Type, new[] { im.Channels[n - 1] }, im.Domain);
            }));
        }

        /// <summary>
        /// The channels of the second image are appended to the first; the first's domain is kept.
        /// An empty first object has no channels yet: the result is the second image (callers
        /// start a multichannel image from GenEmptyObj and append one file after another).
        /// </summary>
        public static void AppendChannel(HObject multiChannelImage, HObject image, out HObject imageExtended)
        {
            if (multiChannelImage.Count == 0) { imageExtended = new HObject(image); return; }
            imageExtended = new HObject(ImageOps.Pairs(multiChannelImage, image, "AppendChannel").Select(p =>
            {
                var (a, b) = p;
                ImageOps.CheckSize(a, b, "AppendChannel");
                return new ImageData(a.Width, a.Height, a.Type, a.Channels.Concat(b.Channels).ToArray(), a.Domain);
            }));
        }

        public static void CountChannels(HObject multiChannelImage, out HTuple channels)
        {
            channels = HTuple.Of(multiChannelImage.Images.Select(im => (long)im.Channels.Length).ToList());
        }

        /// <summary>One single-channel image per channel, each with the input's domain.</summary>
        public static void ImageToChannels(HObject multiChannelImage, out HObject images)
        {
            images = new HObject(multiChannelImage.Images.SelectMany(im =>
                im.Channels.Select(ch => new ImageData(im.Width, im.Height, im.Type, new[] { ch }, im.Domain))));
        }

        // ---- domain, crop, tile, paint ----
        /// <summary>The new domain is the old domain intersected with the region (all regions of it together).</summary>
        public static void ReduceDomain(HObject image, HObject region, out HObject imageReduced)
        {
            RegionData r = ImageOps.UnionOf(region);
            imageReduced = new HObject(image.Images.Select(im => im.WithDomain(im.ClippedDomain.Intersection(r))));
        }

        /// <summary>
        /// A new image of exactly the rectangle (both corners included) with a full domain; parts of the
        /// rectangle outside the input image are 0.
        /// </summary>
        public static void CropRectangle1(HObject image, out HObject imagePart, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            var list = image.Images.ToList();
            imagePart = new HObject(list.Select((im, i) =>
            {
                int r1 = (int)ImageOps.Param(row1, i, list.Count), c1 = (int)ImageOps.Param(column1, i, list.Count);
                int r2 = (int)ImageOps.Param(row2, i, list.Count), c2 = (int)ImageOps.Param(column2, i, list.Count);
                int w = c2 - c1 + 1, h = r2 - r1 + 1;
                if (w < 1 || h < 1) throw new HalconException("Wrong rectangle in CropRectangle1: " + r1 + "," + c1 + "," + r2 + "," + c2);
                var chans = im.Channels.Select(ch =>
                {
                    var o = new double[w * h];
                    for (int r = 0; r < h; r++)
                        for (int c = 0; c < w; c++)
                            if (im.Inside(r + r1, c + c1)) o[r * w + c] = ch[(r + r1) * im.Width + c + c1];
                    return o;
                }).ToArray();
                return new ImageData(w, h, im.Type, chans);
            }));
        }

        /// <summary>
        /// Places every input image with its upper left corner at (offsetRow[i], offsetCol[i]) in one new
        /// image of the given size, of the first image's type; pixels no input covers are 0. Only the
        /// pixels of each input's domain are copied, inside its rectangle row1..column2 unless that is -1.
        /// The output domain is the union of the placed domains.
        /// </summary>
        public static void TileImagesOffset(HObject images, out HObject tiledImage, HTuple offsetRow, HTuple offsetCol,
            HTuple row1, HTuple col1, HTuple row2, HTuple col2, HTuple width, HTuple height)
        {
            var list = images.Images.ToList();
            if (list.Count == 0) throw new HalconException("TileImagesOffset: no input image");
            int w = width.I, h = height.I, n = list.Count, nch = list[0].Channels.Length;
            if (w < 1 || h < 1) throw new HalconException("Wrong image size in TileImagesOffset: " + w + " x " + h);
            if (offsetRow.Count != n || offsetCol.Count != n)
                throw new HalconException("TileImagesOffset: " + n + " images but " + offsetRow.Count + " offsets");
            var chans = Enumerable.Range(0, nch).Select(_ => new double[w * h]).ToArray();
            var full = RegionData.Rectangle(0, 0, h - 1, w - 1);
            var domain = RegionData.Empty;
            for (int i = 0; i < n; i++)
            {
                ImageData im = list[i];
                if (im.Channels.Length != nch) throw new HalconException("TileImagesOffset: images with different numbers of channels");
                int dr = (int)offsetRow.Lng(i), dc = (int)offsetCol.Lng(i);
                var clip = new[] { row1, col1, row2, col2 }.Select(t => (int)ImageOps.Param(t, i, n)).ToArray();
                RegionData part = im.ClippedDomain;
                if (!clip.Contains(-1)) part = part.Intersection(RegionData.Rectangle(clip[0], clip[1], clip[2], clip[3]));
                part = part.Move(dr, dc).Intersection(full);
                foreach (Run x in part.Runs)
                    for (int c = x.C1; c <= x.C2; c++)
                        for (int k = 0; k < nch; k++) chans[k][x.R * w + c] = im[k, x.R - dr, c - dc];
                domain = domain.Union(part);
            }
            tiledImage = new HObject(new ImageData(w, h, list[0].Type, chans, domain));
        }

        /// <summary>Sets the pixels of the regions to the gray value (one, or one per channel); mode "fill" only.</summary>
        public static void PaintRegion(HObject region, HObject image, out HObject imageResult, HTuple grayval, HTuple type)
        {
            if (type.S != "fill") throw new HalconException("Wrong mode in PaintRegion: " + type.S);
            RegionData r = ImageOps.UnionOf(region);
            imageResult = new HObject(image.Images.Select(im =>
            {
                RegionData where = r.Intersection(im.Full);
                var chans = im.Channels.Select((ch, k) =>
                {
                    var o = (double[])ch.Clone();
                    double g = ImageOps.Param(grayval, k, im.Channels.Length);
                    ImageOps.ForEach(where, im.Width, i => o[i] = g);
                    return o;
                }).ToArray();
                return new ImageData(im.Width, im.Height, im.Type, chans, im.Domain);
            }));
        }

        /// <summary>Copies the source's gray values inside its domain into the destination (its type and domain kept).</summary>
        public static void PaintGray(HObject imageSource, HObject imageDestination, out HObject mixedImage)
        {
            mixedImage = new HObject(ImageOps.Pairs(imageSource, imageDestination, "PaintGray").Select(p =>
            {
                var (s, d) = p;
                ImageOps.CheckSize(s, d, "PaintGray");
                var chans = d.Channels.Select((ch, k) =>
                {
                    var o = (double[])ch.Clone();
                    ImageOps.ForEach(s.ClippedDomain, d.Width, i => o[i] = s.Channels[k][i]);
                    return o;
                }).ToArray();
                return new ImageData(d.Width, d.Height, d.Type, chans, d.Domain);
            }));
        }

        // ---- segmentation ----
        /// <summary>
        /// One region per image: the domain pixels whose first channel lies in [minGray, maxGray]
        /// (several pairs of limits: in any of the intervals).
        /// </summary>
        public static void Threshold(HObject image, out HObject region, HTuple minGray, HTuple maxGray)
        {
            int n = Math.Max(minGray.Count, maxGray.Count);
            var lo = Enumerable.Range(0, n).Select(i => ImageOps.Param(minGray, i, n)).ToArray();
            var hi = Enumerable.Range(0, n).Select(i => ImageOps.Param(maxGray, i, n)).ToArray();
            region = new HObject(image.Images.Select(im => ImageOps.Select(im.ClippedDomain, im.Width, i =>
            {
                double g = im.Channels[0][i];
                for (int k = 0; k < n; k++) if (g >= lo[k] && g <= hi[k]) return true;
                return false;
            })));
        }

        /// <summary>
        /// Compares each image with its threshold image on their common domain: "light" g ≥ t + offset,
        /// "dark" g ≤ t − offset, "equal" |g − t| ≤ offset, "not_equal" |g − t| &gt; offset.
        /// </summary>
        public static void DynThreshold(HObject origImage, HObject thresholdImage, out HObject regionDynThresh, HTuple offset, HTuple lightDark)
        {
            double o = offset.D;
            Func<double, double, bool> test;
            switch (lightDark.S)
            {
                case "light": test = (g, t) => g >= t + o; break;
                case "dark": test = (g, t) => g <= t - o; break;
                case "equal": test = (g, t) => g >= t - o && g <= t + o; break;
                case "not_equal": test = (g, t) => g < t - o || g > t + o; break;
                default: throw new HalconException("Wrong value of LightDark in DynThreshold: " + lightDark.S);
            }
            regionDynThresh = new HObject(ImageOps.Pairs(origImage, thresholdImage, "DynThreshold").Select(p =>
            {
                var (g, t) = p;
                ImageOps.CheckSize(g, t, "DynThreshold");
                return ImageOps.Select(g.ClippedDomain.Intersection(t.ClippedDomain), g.Width,
                    i => test(g.Channels[0][i], t.Channels[0][i]));
            }));
        }

        // ---- gray value statistics (first channel, region ∩ domain, one result per region) ----
        /// <summary>Percent p cuts p % of the pixels off each end of the sorted values; an empty region gives 0, 0, 0.</summary>
        public static void MinMaxGray(HObject regions, HObject image, HTuple percent, out HTuple min, out HTuple max, out HTuple range)
        {
            ImageData im = ImageOps.Single(image, "MinMaxGray");
            double p = percent.D;
            if (p < 0 || p > 50) throw new HalconException("Wrong percent in MinMaxGray: " + p);
            var mins = new List<double>(); var maxs = new List<double>();
            foreach (RegionData r in regions.Regions)
            {
                double[] v = ImageOps.Values(im, r);
                Array.Sort(v);
                int k = Math.Min((int)(v.Length * p / 100), (v.Length - 1) / 2);
                mins.Add(v.Length == 0 ? 0 : v[k]);
                maxs.Add(v.Length == 0 ? 0 : v[v.Length - 1 - k]);
            }
            min = HTuple.Of(mins);
            max = HTuple.Of(maxs);
            range = HTuple.Of(maxs.Zip(mins, (a, b) => a - b));
        }

        /// <summary>Mean and standard deviation (divided by the pixel count); an empty region gives 0, 0.</summary>
        public static void Intensity(HObject regions, HObject image, out HTuple mean, out HTuple deviation)
        {
            ImageData im = ImageOps.Single(image, "Intensity");
            var means = new List<double>(); var devs = new List<double>();
            foreach (RegionData r in regions.Regions)
            {
                double[] v = ImageOps.Values(im, r);
                double m = v.Length == 0 ? 0 : v.Average();
                means.Add(m);
                devs.Add(v.Length == 0 ? 0 : Math.Sqrt(v.Sum(g => (g - m) * (g - m)) / v.Length));
            }
            mean = HTuple.Of(means);
            deviation = HTuple.Of(devs);
        }

        /// <summary>
        /// Absolute counts of the gray values min..max in numBins equal bins, and the bin size:
        /// (max − min + 1) / numBins for integer images (−256..255 in 128 bins: 4), (max − min) / numBins for real ones.
        /// All regions of the region object count together.
        /// </summary>
        public static void GrayHistoRange(HObject regions, HObject image, HTuple min, HTuple max, HTuple numBins, out HTuple histo, out HTuple binSize)
        {
            ImageData im = ImageOps.Single(image, "GrayHistoRange");
            double lo = min.D, hi = max.D;
            int n = numBins.I;
            if (n < 1 || hi < lo) throw new HalconException("Wrong histogram range in GrayHistoRange: " + lo + ".." + hi + " in " + n);
            double size = (hi - lo + (im.Type == "real" ? 0 : 1)) / n;
            var counts = new long[n];
            foreach (double g in ImageOps.Values(im, ImageOps.UnionOf(regions)))
                if (g >= lo && g <= hi) counts[Math.Min(n - 1, (int)((g - lo) / size))]++;
            histo = HTuple.Of(counts);
            binSize = new HTuple(size);
        }

        // ---- geometry ----
        /// <summary>
        /// Every output pixel is mapped back through the inverse matrix: "nearest_neighbor" takes the nearest
        /// input pixel, "bilinear" and "constant" interpolate its four neighbours. An output pixel belongs to
        /// the new domain when its nearest input pixel is in the input domain; the others are 0. The size is
        /// kept ("false" only).
        /// </summary>
        public static void AffineTransImage(HObject image, out HObject imageAffineTrans, HTuple homMat2D, HTuple interpolation, HTuple adaptImageSize)
        {
            string mode = interpolation.S;
            if (mode != "nearest_neighbor" && mode != "bilinear" && mode != "constant")
                throw new HalconException("Wrong interpolation in AffineTransImage: " + mode);
            if (adaptImageSize.S != "false") throw new HalconException("Wrong AdaptImageSize in AffineTransImage: " + adaptImageSize.S);
            if (homMat2D.Count != 6) throw new HalconException("Wrong matrix in AffineTransImage: " + homMat2D.Count + " values");
            double[] m = homMat2D.Dbls();
            double det = m[0] * m[4] - m[1] * m[3];
            if (det == 0) throw new HalconException("AffineTransImage: matrix is not invertible");
            imageAffineTrans = new HObject(image.Images.Select(im =>
            {
                RegionData dom = im.ClippedDomain;
                var chans = im.Channels.Select(_ => new double[im.Width * im.Height]).ToArray();
                var runs = new List<Run>();
                for (int r = 0; r < im.Height; r++)
                    for (int c = 0; c < im.Width; c++)
                    {
                        double sr = (m[4] * (r - m[2]) - m[1] * (c - m[5])) / det;
                        double sc = (-m[3] * (r - m[2]) + m[0] * (c - m[5])) / det;
                        int nr = (int)Math.Round(sr, MidpointRounding.AwayFromZero), nc = (int)Math.Round(sc, MidpointRounding.AwayFromZero);
                        if (!dom.Contains(nr, nc)) continue;
                        runs.Add(new Run(r, c, c));
                        for (int k = 0; k < chans.Length; k++)
                            chans[k][r * im.Width + c] = mode == "nearest_neighbor" ? im[k, nr, nc] : ImageOps.Bilinear(im, k, sr, sc);
                    }
                return new ImageData(im.Width, im.Height, im.Type, chans, new RegionData(runs));
            }));
        }
    }

    /// <summary>Helpers of the image operators.</summary>
    internal static class ImageOps
    {
        private static readonly string[] Types = { "byte", "int2", "uint2", "int4", "real" };

        public static string CheckType(string type)
            => Types.Contains(type) ? type : throw new HalconException("Wrong image type: " + type);

        /// <summary>Value i of a control parameter given once for all n objects or once per object.</summary>
        public static double Param(HTuple t, int i, int n)
        {
            if (t.Count == 1) return t.Dbl(0);
            if (t.Count == n && i < n) return t.Dbl(i);
            throw new HalconException("Wrong number of values of a control parameter: " + t.Count + " for " + n);
        }

        public static RegionData UnionOf(HObject regions) => regions.Regions.Aggregate(RegionData.Empty, (a, b) => a.Union(b));

        public static ImageData Single(HObject image, string op)
        {
            var list = image.Images.ToList();
            if (list.Count != 1) throw new HalconException(op + ": one image expected, got " + list.Count);
            return list[0];
        }

        public static IEnumerable<(ImageData, ImageData)> Pairs(HObject a, HObject b, string op)
        {
            var la = a.Images.ToList(); var lb = b.Images.ToList();
            if (la.Count != lb.Count) throw new HalconException(op + ": " + la.Count + " and " + lb.Count + " images");
            return la.Zip(lb, (x, y) => (x, y));
        }

        public static void CheckSize(ImageData a, ImageData b, string op)
        {
            if (a.Width != b.Width || a.Height != b.Height)
                throw new HalconException(op + ": image sizes differ (" + a.Width + "x" + a.Height + ", " + b.Width + "x" + b.Height + ")");
        }

        /// <summary>Calls f with the pixel index of every pixel of the region (which lies inside the image).</summary>
        public static void ForEach(RegionData region, int width, Action<int> f)
        {
            foreach (Run x in region.Runs)
                for (int c = x.C1; c <= x.C2; c++) f(x.R * width + c);
        }

        /// <summary>The pixels of the region (inside the image) for which the test holds.</summary>
        public static RegionData Select(RegionData region, int width, Func<int, bool> test)
        {
            var runs = new List<Run>();
            foreach (Run x in region.Runs)
                for (int c = x.C1; c <= x.C2; c++)
                    if (test(x.R * width + c)) runs.Add(new Run(x.R, c, c));
            return new RegionData(runs);
        }

        /// <summary>First-channel values of the region ∩ domain.</summary>
        public static double[] Values(ImageData im, RegionData region)
        {
            var v = new List<double>();
            ForEach(region.Intersection(im.ClippedDomain), im.Width, i => v.Add(im.Channels[0][i]));
            return v.ToArray();
        }

        /// <summary>f on every domain pixel of every channel; the other pixels keep their values.</summary>
        public static HObject Unary(HObject image, string type, Func<double, double> f)
            => new HObject(image.Images.Select(im => new ImageData(im.Width, im.Height, type ?? im.Type, im.Channels.Select(ch =>
            {
                var o = (double[])ch.Clone();
                ForEach(im.ClippedDomain, im.Width, i => o[i] = f(ch[i]));
                return o;
            }).ToArray(), im.Domain)));

        /// <summary>
        /// f on the common domain of each pair of images, channel by channel; the result has the first
        /// image's type and values elsewhere, and the common domain.
        /// </summary>
        public static HObject Binary(HObject image1, HObject image2, string op, Func<double, double, double> f)
            => new HObject(Pairs(image1, image2, op).Select(p =>
            {
                var (a, b) = p;
                CheckSize(a, b, op);
                if (a.Channels.Length != b.Channels.Length) throw new HalconException(op + ": numbers of channels differ");
                RegionData dom = a.ClippedDomain.Intersection(b.ClippedDomain);
                var chans = a.Channels.Select((ch, k) =>
                {
                    var o = (double[])ch.Clone();
                    ForEach(dom, a.Width, i => o[i] = f(ch[i], b.Channels[k][i]));
                    return o;
                }).ToArray();
                return new ImageData(a.Width, a.Height, a.Type, chans, dom);
            }));

        /// <summary>Bilinear interpolation at (row, col); neighbours outside the image take the nearest border pixel.</summary>
        public static double Bilinear(ImageData im, int k, double row, double col)
        {
            int r0 = (int)Math.Floor(row), c0 = (int)Math.Floor(col);
            double fr = row - r0, fc = col - c0;
            double At(int r, int c) => im[k, Math.Min(im.Height - 1, Math.Max(0, r)), Math.Min(im.Width - 1, Math.Max(0, c))];
            return (1 - fr) * ((1 - fc) * At(r0, c0) + fc * At(r0, c0 + 1)) + fr * ((1 - fc) * At(r0 + 1, c0) + fc * At(r0 + 1, c0 + 1));
        }
    }
}
