using System;
using BIT.Core.Domain.Geometry;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Points and segments in space, with FemOptions.Tolerance as the distance at which points
    /// coincide.
    /// </summary>
    public static class FemGeometry
    {
        public static bool IsZero2(double value, double tolerance)
        {
            return Math.Abs(value) < tolerance;
        }

        public static double LengthByPoints(IPoint3D a, IPoint3D b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>True when p lies on the segment a-b, its ends included.</summary>
        public static bool IsPointOnSegment(IPoint3D p, IPoint3D a, IPoint3D b)
        {
            double l = LengthByPoints(a, b);
            if (IsZero2(l, FemOptions.Tolerance))
                return IsZero2(LengthByPoints(p, a), FemOptions.Tolerance);
            double t = ((p.X - a.X) * (b.X - a.X) + (p.Y - a.Y) * (b.Y - a.Y) + (p.Z - a.Z) * (b.Z - a.Z)) / (l * l);
            var q = At(a, b, t);
            return t * l > -FemOptions.Tolerance && (t - 1) * l < FemOptions.Tolerance && IsZero2(LengthByPoints(p, q), FemOptions.Tolerance);
        }

        /// <summary>
        /// True when the segments meet (ends included); p then gets the meeting point. Parallel
        /// segments are taken as not meeting.
        /// </summary>
        public static bool SegmentsIntersection(IPoint3D a1, IPoint3D a2, IPoint3D b1, IPoint3D b2, FemPoint p)
        {
            LineIntersection(a1, a2, b1, b2, p, out var c, out var d);
            if (double.IsNaN(c.X))
                return false;
            double la = LengthByPoints(a1, a2), lb = LengthByPoints(b1, b2);
            var q = At(b1, b2, d.X);
            return c.X * la > -FemOptions.Tolerance && (c.X - 1) * la < FemOptions.Tolerance &&
                   d.X * lb > -FemOptions.Tolerance && (d.X - 1) * lb < FemOptions.Tolerance &&
                   IsZero2(LengthByPoints(p, q), FemOptions.Tolerance);
        }

        /// <summary>
        /// Closest points of the lines a1-a2 and b1-b2: c.X and d.X get their parameters (0 at the
        /// first point, 1 at the second), p gets the point on line a; NaN for parallel lines.
        /// </summary>
        public static void LineIntersection(IPoint3D a1, IPoint3D a2, IPoint3D b1, IPoint3D b2, FemPoint p, out FemPoint c, out FemPoint d)
        {
            double[] u = { a2.X - a1.X, a2.Y - a1.Y, a2.Z - a1.Z };
            double[] v = { b2.X - b1.X, b2.Y - b1.Y, b2.Z - b1.Z };
            double[] w = { a1.X - b1.X, a1.Y - b1.Y, a1.Z - b1.Z };
            double uu = Dot(u, u), uv = Dot(u, v), vv = Dot(v, v), uw = Dot(u, w), vw = Dot(v, w);
            double den = uu * vv - uv * uv;
            double t = double.NaN, s = double.NaN;
            if (den > 1e-12 * uu * vv)
            {
                t = (uv * vw - vv * uw) / den;
                s = (uu * vw - uv * uw) / den;
            }
            c = new FemPoint(t, 0, 0);
            d = new FemPoint(s, 0, 0);
            var q = At(a1, a2, t);
            p.X = q.X;
            p.Y = q.Y;
            p.Z = q.Z;
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static FemPoint At(IPoint3D a, IPoint3D b, double t)
        {
            return new FemPoint(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), a.Z + t * (b.Z - a.Z));
        }
    }
}
