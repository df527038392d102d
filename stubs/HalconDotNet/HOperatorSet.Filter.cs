// Stand-in for the vision engine's .NET interface (HalconDotNet): image filters.
// Written from the project's call sites; see README.md.
using System;
using System.Linq;

namespace HalconDotNet
{
    // Filters compute the pixels of the domain only (the others keep their values) and keep the
    // input's type and domain. Masks reach over the domain's edge into the rest of the image and are
    // mirrored at the image border. A mask of even size n covers offsets -(n-1)/2 .. n/2.
    public static partial class HOperatorSet
    {
        public static void MeanImage(HObject image, out HObject imageMean, HTuple maskWidth, HTuple maskHeight)
        {
            int w = maskWidth.I, h = maskHeight.I;
            if (w < 1 || h < 1) throw new HalconException("Wrong mask size in MeanImage: " + w + " x " + h);
            double[] kr = Enumerable.Repeat(1.0 / h, h).ToArray(), kc = Enumerable.Repeat(1.0 / w, w).ToArray();
            imageMean = FilterOps.Map(image, im => FilterOps.Filter(im, im.ClippedDomain, (ch, r, c) => FilterOps.Correlate(im, ch, r, c, kr, kc)));
        }

        /// <summary>Median over a (2·radius+1)² square; mask type "square" and margin "mirrored" only.</summary>
        public static void MedianImage(HObject image, out HObject imageMedian, HTuple maskType, HTuple radius, HTuple margin)
        {
            if (maskType.S != "square") throw new HalconException("Wrong mask type in MedianImage: " + maskType.S);
            if (margin.S != "mirrored") throw new HalconException("Wrong margin in MedianImage: " + margin.S);
            int n = 2 * radius.I + 1;
            if (n < 1) throw new HalconException("Wrong radius in MedianImage: " + radius.I);
            imageMedian = FilterOps.Map(image, im => FilterOps.Filter(im, im.ClippedDomain, (ch, r, c) =>
            {
                double[] v = FilterOps.Window(im, ch, r, c, n, n);
                Array.Sort(v);
                return v[v.Length / 2];
            }));
        }

        /// <summary>Binomial approximation of a Gaussian; sizes 3, 5, 7, 9 and 11.</summary>
        public static void GaussFilter(HObject image, out HObject imageGauss, HTuple size)
        {
            int n = size.I;
            if (n < 3 || n > 11 || n % 2 == 0) throw new HalconException("Wrong filter size in GaussFilter: " + n);
            double[] k = FilterOps.Binomial(n - 1).Select(b => b / Math.Pow(2, n - 1)).ToArray();
            imageGauss = FilterOps.Map(image, im => FilterOps.Filter(im, im.ClippedDomain, (ch, r, c) => FilterOps.Correlate(im, ch, r, c, k, k)));
        }

        /// <summary>
        /// "sum_abs": |d/drow| + |d/dcol|, each a derivative [-1 0 1] smoothed with binomial weights to the
        /// odd mask size and scaled so that a step of height h gives h.
        /// </summary>
        public static void SobelAmp(HObject image, out HObject edgeAmplitude, HTuple filterType, HTuple size)
        {
            if (filterType.S != "sum_abs") throw new HalconException("Wrong filter type in SobelAmp: " + filterType.S);
            int n = size.I;
            if (n < 3 || n % 2 == 0) throw new HalconException("Wrong filter size in SobelAmp: " + n);
            double[] smooth = FilterOps.Binomial(n - 1).Select(b => b / Math.Pow(2, n - 1)).ToArray();
            double[] b3 = FilterOps.Binomial(n - 3);
            double[] deriv = Enumerable.Range(0, n).Select(i => ((i >= 2 ? b3[i - 2] : 0) - (i < n - 2 ? b3[i] : 0)) / Math.Pow(2, n - 3)).ToArray();
            edgeAmplitude = FilterOps.Map(image, im => FilterOps.Filter(im, im.ClippedDomain, (ch, r, c) =>
                Math.Abs(FilterOps.Correlate(im, ch, r, c, deriv, smooth)) + Math.Abs(FilterOps.Correlate(im, ch, r, c, smooth, deriv))));
        }

        /// <summary>Minimum then maximum over a maskHeight x maskWidth rectangle.</summary>
        public static void GrayOpeningRect(HObject image, out HObject imageOpening, HTuple maskHeight, HTuple maskWidth)
        {
            imageOpening = FilterOps.Map(image, im => FilterOps.Morph(im, maskHeight.I, maskWidth.I, true));
        }

        /// <summary>Maximum then minimum over a maskHeight x maskWidth rectangle.</summary>
        public static void GrayClosingRect(HObject image, out HObject imageClosing, HTuple maskHeight, HTuple maskWidth)
        {
            imageClosing = FilterOps.Map(image, im => FilterOps.Morph(im, maskHeight.I, maskWidth.I, false));
        }

        /// <summary>Per image: the mean over its channels, one channel.</summary>
        public static void MeanN(HObject image, out HObject imageMean)
        {
            imageMean = FilterOps.Map(image, im => FilterOps.Channelwise(im, v => v.Average()));
        }

        /// <summary>Per image: the rank-th smallest (1-based) of its channels, one channel.</summary>
        public static void RankN(HObject multiChannelImage, out HObject rankImage, HTuple rankIndex)
        {
            int k = rankIndex.I;
            rankImage = FilterOps.Map(multiChannelImage, im =>
            {
                if (k < 1 || k > im.Channels.Length)
                    throw new HalconException("Wrong rank in RankN: " + k + " of " + im.Channels.Length + " channels");
                return FilterOps.Channelwise(im, v => { Array.Sort(v); return v[k - 1]; });
            });
        }
    }

    /// <summary>Helpers of the filters.</summary>
    internal static class FilterOps
    {
        public static HObject Map(HObject image, Func<ImageData, ImageData> f) => new HObject(image.Images.Select(f));

        /// <summary>Index i mirrored into 0..n-1 (the border pixel is not repeated).</summary>
        public static int Mirror(int i, int n)
        {
            if (n == 1) return 0;
            while (i < 0 || i >= n) i = i < 0 ? -i : 2 * n - 2 - i;
            return i;
        }

        public static double At(ImageData im, double[] ch, int r, int c)
            => ch[Mirror(r, im.Height) * im.Width + Mirror(c, im.Width)];

        /// <summary>f(channel, row, column) on every pixel of the region; the others keep their values.</summary>
        public static ImageData Filter(ImageData im, RegionData where, Func<double[], int, int, double> f)
        {
            var chans = im.Channels.Select(ch =>
            {
                var o = (double[])ch.Clone();
                foreach (Run x in where.Runs)
                    for (int c = x.C1; c <= x.C2; c++) o[x.R * im.Width + c] = f(ch, x.R, c);
                return o;
            }).ToArray();
            return new ImageData(im.Width, im.Height, im.Type, chans, im.Domain);
        }

        /// <summary>Σ kr[i]·kc[j]·g(r + i − (len−1)/2, c + j − (len−1)/2).</summary>
        public static double Correlate(ImageData im, double[] ch, int r, int c, double[] kr, double[] kc)
        {
            int hr = (kr.Length - 1) / 2, hc = (kc.Length - 1) / 2;
            double s = 0;
            for (int i = 0; i < kr.Length; i++)
                for (int j = 0; j < kc.Length; j++) s += kr[i] * kc[j] * At(im, ch, r + i - hr, c + j - hc);
            return s;
        }

        /// <summary>The h x w mask values around (r, c).</summary>
        public static double[] Window(ImageData im, double[] ch, int r, int c, int h, int w)
        {
            var v = new double[h * w];
            int hr = (h - 1) / 2, hc = (w - 1) / 2;
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++) v[i * w + j] = At(im, ch, r + i - hr, c + j - hc);
            return v;
        }

        /// <summary>Binomial coefficients of the given order (order + 1 values).</summary>
        public static double[] Binomial(int order)
        {
            var b = new double[order + 1];
            b[0] = 1;
            for (int i = 1; i <= order; i++) b[i] = b[i - 1] * (order - i + 1) / i;
            return b;
        }

        /// <summary>Opening (minimum first) or closing; the first pass runs on the whole image so the second reads it near the domain's edge.</summary>
        public static ImageData Morph(ImageData im, int h, int w, bool opening)
        {
            if (h < 1 || w < 1) throw new HalconException("Wrong mask size in gray morphology: " + h + " x " + w);
            Func<double[], double> first = opening ? (Func<double[], double>)(v => v.Min()) : v => v.Max();
            Func<double[], double> second = opening ? (Func<double[], double>)(v => v.Max()) : v => v.Min();
            ImageData a = Filter(im, im.Full, (ch, r, c) => first(Window(im, ch, r, c, h, w)));
            return Filter(a, im.ClippedDomain, (ch, r, c) => second(Window(a, ch, r, c, h, w)));
        }

        /// <summary>f over the channel values of every domain pixel; one channel, the input's type and domain.</summary>
        public static ImageData Channelwise(ImageData im, Func<double[], double> f)
        {
            var o = (double[])im.Channels[0].Clone();
            foreach (Run x in im.ClippedDomain.Runs)
                for (int c = x.C1; c <= x.C2; c++)
                {
                    int i = x.R * im.Width + c;
                    o[i] = f(im.Channels.Select(ch => ch[i]).ToArray());
                }
            return new ImageData(im.Width, im.Height, im.Type, new[] { o }, im.Domain);
        }
    }
}
