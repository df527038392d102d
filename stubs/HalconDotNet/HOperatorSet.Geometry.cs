// Stand-in for the vision engine's .NET interface (HalconDotNet): 2D geometry.
// Written from the project's call sites; see README.md.
using System;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>
    /// A 2D matrix is the tuple [a b c d e f]: row' = a*row + b*col + c, col' = d*row + e*col + f.
    /// Angles are counter-clockwise as seen on screen, with the row axis pointing down: the
    /// direction (drow, dcol) has the angle atan2(-drow, dcol).
    /// </summary>
    public static partial class HOperatorSet
    {
        private static double[] GeoMatrix(HTuple homMat2D)
        {
            if (homMat2D.Count != 6) throw new HalconException("Wrong 2D matrix: 6 values expected, got " + homMat2D.Count);
            return homMat2D.Dbls();
        }

        /// <summary>Applies m after h.</summary>
        private static double[] GeoCompose(double[] m, double[] h) => new[]
        {
            m[0] * h[0] + m[1] * h[3], m[0] * h[1] + m[1] * h[4], m[0] * h[2] + m[1] * h[5] + m[2],
            m[3] * h[0] + m[4] * h[3], m[3] * h[1] + m[4] * h[4], m[3] * h[2] + m[4] * h[5] + m[5],
        };

        /// <summary>Scale k and rotation phi about the origin, then translation so that (r1, c1) lands on (r2, c2).</summary>
        private static double[] GeoSimilarity(double k, double phi, double r1, double c1, double r2, double c2)
        {
            double cos = k * Math.Cos(phi), sin = k * Math.Sin(phi);
            return new[] { cos, -sin, r2 - cos * r1 + sin * c1, sin, cos, c2 - sin * r1 - cos * c1 };
        }

        /// <summary>f on the elements of the arguments; a one-element argument goes with every element of the others.</summary>
        private static HTuple GeoEach(Func<double[], double> f, params HTuple[] args)
        {
            if (args.Any(a => a.Count == 0)) return new HTuple();
            int n = args.Max(a => a.Count);
            if (args.Any(a => a.Count != 1 && a.Count != n))
                throw new HalconException("Tuples of different length: " + string.Join(", ", args.Select(a => a.Count)));
            return HTuple.Of(Enumerable.Range(0, n).Select(i => f(args.Select(a => a.Dbl(a.Count == 1 ? 0 : i)).ToArray())));
        }

        private static double GeoAngle(double r1, double c1, double r2, double c2) => Math.Atan2(-(r2 - r1), c2 - c1);

        public static void HomMat2dIdentity(out HTuple homMat2DIdentity)
        {
            homMat2DIdentity = HTuple.Of(new[] { 1.0, 0, 0, 0, 1, 0 });
        }

        public static void HomMat2dInvert(HTuple homMat2D, out HTuple homMat2DInvert)
        {
            double[] m = GeoMatrix(homMat2D);
            double det = m[0] * m[4] - m[1] * m[3];
            if (det == 0) throw new HalconException("HomMat2dInvert: the matrix is singular");
            double a = m[4] / det, b = -m[1] / det, d = -m[3] / det, e = m[0] / det;
            homMat2DInvert = HTuple.Of(new[] { a, b, -(a * m[2] + b * m[5]), d, e, -(d * m[2] + e * m[5]) });
        }

        /// <summary>Adds a rotation by phi about (px, py) after homMat2D.</summary>
        public static void HomMat2dRotate(HTuple homMat2D, HTuple phi, HTuple px, HTuple py, out HTuple homMat2DRotate)
        {
            homMat2DRotate = HTuple.Of(GeoCompose(GeoSimilarity(1, phi.D, px.D, py.D, px.D, py.D), GeoMatrix(homMat2D)));
        }

        /// <summary>
        /// Splits the matrix into translation (tx, ty) * rotation phi * slant theta * scaling
        /// (sx, sy): the row axis is scaled by sx and turned by phi; the column axis is scaled
        /// by sy and leans from its perpendicular by theta.
        /// </summary>
        public static void HomMat2dToAffinePar(HTuple homMat2D, out HTuple sx, out HTuple sy, out HTuple phi,
            out HTuple theta, out HTuple tx, out HTuple ty)
        {
            double[] m = GeoMatrix(homMat2D);
            double p = Math.Atan2(m[3], m[0]);
            double u = Math.Cos(p) * m[1] + Math.Sin(p) * m[4], v = -Math.Sin(p) * m[1] + Math.Cos(p) * m[4];
            sx = new HTuple(Math.Sqrt(m[0] * m[0] + m[3] * m[3]));
            sy = new HTuple(Math.Sqrt(u * u + v * v));
            phi = new HTuple(p);
            theta = new HTuple(Math.Atan2(-u, v));
            tx = new HTuple(m[2]);
            ty = new HTuple(m[5]);
        }

        /// <summary>Turns by angle2 - angle1 about (row1, column1) and moves that point to (row2, column2).</summary>
        public static void VectorAngleToRigid(HTuple row1, HTuple column1, HTuple angle1, HTuple row2, HTuple column2,
            HTuple angle2, out HTuple homMat2D)
        {
            homMat2D = HTuple.Of(GeoSimilarity(1, angle2.D - angle1.D, row1.D, column1.D, row2.D, column2.D));
        }

        /// <summary>Least-squares rotation (and scale when asked) plus translation mapping the points p onto q.</summary>
        private static HTuple GeoFit(HTuple pr, HTuple pc, HTuple qr, HTuple qc, bool scale)
        {
            int n = pr.Count;
            if (pc.Count != n || qr.Count != n || qc.Count != n) throw new HalconException("Point tuples of different length");
            if (n < 2) throw new HalconException("At least 2 point pairs are needed, got " + n);
            double[] ar = pr.Dbls(), ac = pc.Dbls(), br = qr.Dbls(), bc = qc.Dbls();
            double mar = ar.Average(), mac = ac.Average(), mbr = br.Average(), mbc = bc.Average();
            double dot = 0, cross = 0, norm = 0;
            for (int i = 0; i < n; i++)
            {
                double xr = ar[i] - mar, xc = ac[i] - mac, yr = br[i] - mbr, yc = bc[i] - mbc;
                dot += xr * yr + xc * yc;
                cross += xr * yc - xc * yr;
                norm += xr * xr + xc * xc;
            }
            if (norm == 0) throw new HalconException("The points coincide: no transformation is defined");
            double k = scale ? Math.Sqrt(dot * dot + cross * cross) / norm : 1;
            return HTuple.Of(GeoSimilarity(k, Math.Atan2(cross, dot), mar, mac, mbr, mbc));
        }

        public static void VectorToRigid(HTuple px, HTuple py, HTuple qx, HTuple qy, out HTuple homMat2D)
        {
            homMat2D = GeoFit(px, py, qx, qy, false);
        }

        public static void VectorToSimilarity(HTuple px, HTuple py, HTuple qx, HTuple qy, out HTuple homMat2D)
        {
            homMat2D = GeoFit(px, py, qx, qy, true);
        }

        public static void AffineTransPoint2d(HTuple homMat2D, HTuple px, HTuple py, out HTuple qx, out HTuple qy)
        {
            double[] m = GeoMatrix(homMat2D);
            qx = GeoEach(a => m[0] * a[0] + m[1] * a[1] + m[2], px, py);
            qy = GeoEach(a => m[3] * a[0] + m[4] * a[1] + m[5], px, py);
        }

        public static void DistancePp(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple distance)
        {
            distance = GeoEach(a => Math.Sqrt((a[2] - a[0]) * (a[2] - a[0]) + (a[3] - a[1]) * (a[3] - a[1])), row1, column1, row2, column2);
        }

        /// <summary>Distance to the infinite line through the two points (to the point if they coincide).</summary>
        public static void DistancePl(HTuple row, HTuple column, HTuple row1, HTuple column1, HTuple row2, HTuple column2,
            out HTuple distance)
        {
            distance = GeoEach(a =>
            {
                double dr = a[4] - a[2], dc = a[5] - a[3], len = Math.Sqrt(dr * dr + dc * dc);
                double vr = a[0] - a[2], vc = a[1] - a[3];
                return len == 0 ? Math.Sqrt(vr * vr + vc * vc) : Math.Abs(vr * dc - vc * dr) / len;
            }, row, column, row1, column1, row2, column2);
        }

        /// <summary>Angle of the direction from point 1 to point 2 against the column axis, in (-pi, pi].</summary>
        public static void AngleLx(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple angle)
        {
            angle = GeoEach(a => GeoAngle(a[0], a[1], a[2], a[3]), row1, column1, row2, column2);
        }

        /// <summary>Angle from line A to line B (both directed from point 1 to point 2), in (-pi, pi].</summary>
        public static void AngleLl(HTuple rowA1, HTuple columnA1, HTuple rowA2, HTuple columnA2, HTuple rowB1,
            HTuple columnB1, HTuple rowB2, HTuple columnB2, out HTuple angle)
        {
            angle = GeoEach(a =>
            {
                double d = GeoAngle(a[4], a[5], a[6], a[7]) - GeoAngle(a[0], a[1], a[2], a[3]);
                return d > Math.PI ? d - 2 * Math.PI : d <= -Math.PI ? d + 2 * Math.PI : d;
            }, rowA1, columnA1, rowA2, columnA2, rowB1, columnB1, rowB2, columnB2);
        }

        /// <summary>Orientation of the undirected line, in (-pi/2, pi/2].</summary>
        public static void LineOrientation(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple phi)
        {
            phi = GeoEach(a =>
            {
                double p = GeoAngle(a[0], a[1], a[2], a[3]);
                return p > Math.PI / 2 ? p - Math.PI : p <= -Math.PI / 2 ? p + Math.PI : p;
            }, row1, column1, row2, column2);
        }
    }
}
