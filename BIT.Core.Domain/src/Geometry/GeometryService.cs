using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Core.Domain.Geometry;

/// <summary>
/// Polygon mathematics on a contour's points; the edge from the last point back to the first is
/// implied. Areas and moments are signed: a counter-clockwise contour is positive and a clockwise
/// one (a hole) negative.
/// </summary>
public static class GeometryService
{
    /// <summary>
    /// Sums f(x0, y0, x1, y1) · (x0·y1 − x1·y0) over the edges.
    /// </summary>
    private static double SumEdges(IEnumerable<IPoint> contour, Func<double, double, double, double, double> f)
    {
        var pts = contour.ToList();
        double sum = 0;
        for (int i = 0; i < pts.Count; i++)
        {
            var p0 = pts[i];
            var p1 = pts[(i + 1) % pts.Count];
            sum += f(p0.X, p0.Y, p1.X, p1.Y) * (p0.X * p1.Y - p1.X * p0.Y);
        }
        return sum;
    }

    public static double GetA(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => 1) / 2;
    /// <summary>
    /// Static moment ∫y dA about the x axis.
    /// </summary>
    public static double GetSx(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => y0 + y1) / 6;
    /// <summary>
    /// Static moment ∫x dA about the y axis.
    /// </summary>
    public static double GetSy(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => x0 + x1) / 6;
    /// <summary>
    /// Static moment about the horizontal line at y.
    /// </summary>
    public static double GetSx(this IEnumerable<IPoint> contour, double y) => contour.GetSx() - y * contour.GetA();
    /// <summary>
    /// Static moment about the vertical line at x.
    /// </summary>
    public static double GetSy(this IEnumerable<IPoint> contour, double x) => contour.GetSy() - x * contour.GetA();

    /// <summary>
    /// Moments of inertia about the global axes.
    /// </summary>
    public static double GetIx0(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => y0 * y0 + y0 * y1 + y1 * y1) / 12;
    public static double GetIy0(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => x0 * x0 + x0 * x1 + x1 * x1) / 12;
    public static double GetIxy0(this IEnumerable<IPoint> contour) => SumEdges(contour, (x0, y0, x1, y1) => x0 * y1 + 2 * x0 * y0 + 2 * x1 * y1 + x1 * y0) / 24;

    /// <summary>
    /// Moments of inertia about the contour's own centroid.
    /// </summary>
    public static double GetIx(this IEnumerable<IPoint> contour) => contour.GetIx0() - contour.GetA() * Math.Pow(contour.GetCy(), 2);
    public static double GetIy(this IEnumerable<IPoint> contour) => contour.GetIy0() - contour.GetA() * Math.Pow(contour.GetCx(), 2);
    public static double GetIxy(this IEnumerable<IPoint> contour) => contour.GetIxy0() - contour.GetA() * contour.GetCx() * contour.GetCy();
    /// <summary>
    /// Principal centroidal moments, Iv ≥ Iu.
    /// </summary>
    public static double GetIv(this IEnumerable<IPoint> contour) => (contour.GetIx() + contour.GetIy()) / 2 + Math.Sqrt(Math.Pow((contour.GetIx() - contour.GetIy()) / 2, 2) + Math.Pow(contour.GetIxy(), 2));
    public static double GetIu(this IEnumerable<IPoint> contour) => (contour.GetIx() + contour.GetIy()) / 2 - Math.Sqrt(Math.Pow((contour.GetIx() - contour.GetIy()) / 2, 2) + Math.Pow(contour.GetIxy(), 2));

    /// <summary>
    /// Centroid. A contour without area (a line or a point) gives the mean of its points.
    /// </summary>
    public static double GetCx(this IEnumerable<IPoint> contour)
    {
        var a = contour.GetA();
        return DoubleService.IsZero(a) ? (contour.Any() ? contour.Average(p => p.X) : 0) : contour.GetSy() / a;
    }
    public static double GetCy(this IEnumerable<IPoint> contour)
    {
        var a = contour.GetA();
        return DoubleService.IsZero(a) ? (contour.Any() ? contour.Average(p => p.Y) : 0) : contour.GetSx() / a;
    }
    public static IPoint GetC(this IEnumerable<IPoint> contour) => new Point(contour.GetCx(), contour.GetCy());

    /// <summary>
    /// Area-weighted centroid of a set of contours; 0 when their total area is 0.
    /// </summary>
    public static double GetCx(IEnumerable<IEnumerable<IPoint>> contours)
    {
        var a = contours.Sum(c => c.GetA());
        return DoubleService.IsZero(a) ? 0 : contours.Sum(c => c.GetSy()) / a;
    }
    public static double GetCy(IEnumerable<IEnumerable<IPoint>> contours)
    {
        var a = contours.Sum(c => c.GetA());
        return DoubleService.IsZero(a) ? 0 : contours.Sum(c => c.GetSx()) / a;
    }

    public static double GetXmin(this IEnumerable<IPoint> contour) => contour.Min(p => p.X);
    public static double GetXmax(this IEnumerable<IPoint> contour) => contour.Max(p => p.X);
    public static double GetYmin(this IEnumerable<IPoint> contour) => contour.Min(p => p.Y);
    public static double GetYmax(this IEnumerable<IPoint> contour) => contour.Max(p => p.Y);
    public static double GetFullWidth(this IEnumerable<IPoint> contour) => contour.GetXmax() - contour.GetXmin();
    public static double GetFullHeight(this IEnumerable<IPoint> contour) => contour.GetYmax() - contour.GetYmin();

    /// <summary>
    /// Even-odd ray test; either winding works.
    /// </summary>
    public static bool IsPointInside(this IEnumerable<IPoint> contour, IPoint point)
    {
        var pts = contour.ToList();
        bool inside = false;
        for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
        {
            if ((pts[i].Y > point.Y) != (pts[j].Y > point.Y) &&
                point.X < (pts[j].X - pts[i].X) * (point.Y - pts[i].Y) / (pts[j].Y - pts[i].Y) + pts[i].X)
                inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// The transforms below change the points in place.
    /// </summary>
    public static void MirrorX(this IEnumerable<IPoint> contour, double y)
    {
        foreach (var p in contour) p.Y = 2 * y - p.Y;
    }
    public static void MirrorY(this IEnumerable<IPoint> contour, double x)
    {
        foreach (var p in contour) p.X = 2 * x - p.X;
    }
    public static void Translate2D(this IEnumerable<IPoint> contour, double deltaX, double deltaY)
    {
        foreach (var p in contour)
        {
            p.X += deltaX;
            p.Y += deltaY;
        }
    }
    public static void Translate(IEnumerable<IEnumerable<IPoint>> contours, double deltaX, double deltaY)
    {
        foreach (var c in contours) c.Translate2D(deltaX, deltaY);
    }
    /// <summary>
    /// Counter-clockwise rotation by angle (radians) about the center.
    /// </summary>
    public static void Rotate2D(this IEnumerable<IPoint> contour, IPoint center, double angle) => contour.Rotate2D(center.X, center.Y, angle);
    public static void Rotate2D(this IEnumerable<IPoint> contour, double centerX, double centerY, double angle)
    {
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        foreach (var p in contour)
        {
            double dx = p.X - centerX, dy = p.Y - centerY;
            p.X = centerX + dx * cos - dy * sin;
            p.Y = centerY + dx * sin + dy * cos;
        }
    }

    /// <summary>
    /// The line A·x + B·y + C = 0 through (x0, y0) and (x1, y1).
    /// </summary>
    public static void LineCanonicalCoef(double x0, double y0, double x1, double y1, out double A, out double B, out double C)
    {
        A = y1 - y0;
        B = x0 - x1;
        C = x1 * y0 - x0 * y1;
    }
    /// <summary>
    /// Reflects about the line A·x + B·y + C = 0. The winding is reversed.
    /// </summary>
    public static void Mirror(this IEnumerable<IPoint> contour, double A, double B, double C)
    {
        foreach (var p in contour)
        {
            var d = (A * p.X + B * p.Y + C) / (A * A + B * B);
            p.X -= 2 * A * d;
            p.Y -= 2 * B * d;
        }
    }

    /// <summary>
    /// The part of the polygon on one side of a line, as new points; fewer than 3 points when
    /// nothing lies on that side.
    /// </summary>
    public static List<IPoint> GetCutUpper(this IEnumerable<IPoint> contour, double y) => Cut(contour, p => p.Y - y);
    public static List<IPoint> GetCutLower(this IEnumerable<IPoint> contour, double y) => Cut(contour, p => y - p.Y);
    public static List<IPoint> GetCutLeft(this IEnumerable<IPoint> contour, double x) => Cut(contour, p => x - p.X);
    public static List<IPoint> GetCutRight(this IEnumerable<IPoint> contour, double x) => Cut(contour, p => p.X - x);

    /// <summary>
    /// Keeps the points where side ≥ 0 and adds the crossings of the line on each edge.
    /// </summary>
    private static List<IPoint> Cut(IEnumerable<IPoint> contour, Func<IPoint, double> side)
    {
        var pts = contour.ToList();
        var res = new List<IPoint>();
        for (int i = 0; i < pts.Count; i++)
        {
            var p0 = pts[i];
            var p1 = pts[(i + 1) % pts.Count];
            double s0 = side(p0), s1 = side(p1);
            if (s0 >= 0) res.Add(new Point(p0.X, p0.Y));
            if ((s0 > 0 && s1 < 0) || (s0 < 0 && s1 > 0))
            {
                var t = s0 / (s0 - s1);
                res.Add(new Point(p0.X + t * (p1.X - p0.X), p0.Y + t * (p1.Y - p0.Y)));
            }
        }
        return res;
    }

    public static void Translate(IPoint3D point, double deltaX, double deltaY, double deltaZ)
    {
        point.X += deltaX;
        point.Y += deltaY;
        point.Z += deltaZ;
    }

    /// <summary>
    /// A new point: the reflection of point in the plane through origin whose normal runs from
    /// origin to the point normal.
    /// </summary>
    public static IPoint3D Mirror3D(IPoint3D point, IPoint3D origin, IPoint3D normal)
    {
        double nx = normal.X - origin.X, ny = normal.Y - origin.Y, nz = normal.Z - origin.Z;
        var d = ((point.X - origin.X) * nx + (point.Y - origin.Y) * ny + (point.Z - origin.Z) * nz) /
                (nx * nx + ny * ny + nz * nz);
        return new Point3D(point.X - 2 * d * nx, point.Y - 2 * d * ny, point.Z - 2 * d * nz);
    }
}
