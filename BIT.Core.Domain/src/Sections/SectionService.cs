/*
 * Computes composite cross-section properties from a set of contours. Each per-contour property
 * comes from GeometryService and is scaled by that contour's K. Section values then combine these:
 * plain sums for area and static moments, area-weighted averages for centroid and material values,
 * and parallel-axis terms for moments of inertia about the section centroid. The cut methods clip
 * every contour at a line and keep only pieces with at least three points. The cut static-moment
 * methods then shift the piece so its first moment is taken about the section's centroidal axis.
 */
using BIT.Core.Domain.Geometry;

using System;
using System.Linq;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// Расчёт секции и контуров
/// </summary>
public static class SectionService
{
    /// <summary>
    /// Рассчёт момента инерции при кручении Ikr для Rectangle
    /// </summary>
    public static double GetRectangleIkr(double Width, double Height)
    {
        // a is the larger half-side and b the smaller one; a below 1e-8 means the shape has no
        // size, so 0 is returned. Example: W = H = 2 gives a = b = 1 and 1·(16/3 − 3.36·(1 −
        // 1/12)) ≈ 5.333 − 3.08 = 2.253.
        double a = Math.Max(Width / 2, Height / 2);
        double b = Math.Min(Width / 2, Height / 2);
        if (a < 0.00000001) return 0;
        //https://engineering.stackexchange.com/questions/36393/torsional-constant-for-tube-square-cross-section
        return a * Math.Pow(b, 3) * (16f / 3f - 3.36 * b / a * (1 - Math.Pow(b, 4) / (12 * Math.Pow(a, 4))));
    }

    /// <summary>
    /// Each contour property is the GeometryService value times K, so K = 0 drops the contour from
    /// every section sum and a negative K subtracts it.
    /// </summary>
    public static double GetA(this ISectionContour source) => GeometryService.GetA(source) * source.K;
    public static double GetSx(this ISectionContour source) => GeometryService.GetSx(source) * source.K;
    public static double GetSy(this ISectionContour source) => GeometryService.GetSy(source) * source.K;
    public static double GetSx(this ISectionContour source, double y) => GeometryService.GetSx(source, y) * source.K;
    public static double GetSy(this ISectionContour source, double x) => GeometryService.GetSy(source, x) * source.K;
    public static double GetIx0(this ISectionContour source) => GeometryService.GetIx0(source) * source.K;
    public static double GetIy0(this ISectionContour source) => GeometryService.GetIy0(source) * source.K;
    public static double GetIxy0(this ISectionContour source) => GeometryService.GetIxy0(source) * source.K;
    public static double GetIx(this ISectionContour source) => GeometryService.GetIx(source) * source.K;
    public static double GetIy(this ISectionContour source) => GeometryService.GetIy(source) * source.K;
    public static double GetIxy(this ISectionContour source) => GeometryService.GetIxy(source) * source.K;
    public static double GetIv(this ISectionContour source) => GeometryService.GetIv(source) * source.K;
    public static double GetIu(this ISectionContour source) => GeometryService.GetIu(source) * source.K;

    /// <summary>
    /// Area-weighted averages of material values, with an empty section or zero total area
    /// returning 0 instead of dividing. Example: areas 1 and 3 with moduli 200 and 100 give (200 +
    /// 300) / 4 = 125.
    /// </summary>
    public static double GetE(this ISectionDefinition section) => section.Any() && !DoubleService.IsZero(section.GetA()) ? section.Sum(shape => shape.GetA() * shape.Material.Elastic_modulus) / section.GetA() : 0;
    public static double GetNu(this ISectionDefinition section) => section.Any() && !DoubleService.IsZero(section.GetA()) ? section.Sum(shape => shape.GetA() * shape.Material.Poissons_ratio) / section.GetA() : 0;
    public static double GetR(this ISectionDefinition section) => section.Any() && !DoubleService.IsZero(section.GetA()) ? section.Sum(shape => shape.GetA() * shape.Material.Yield_strength) / section.GetA() : 0;

    /// <summary>
    /// Total area is the sum of the K-scaled contour areas, so it can be reduced by negative K.
    /// </summary>
    public static double GetA(this ISectionDefinition section) => section.Any() ? section.Sum(cnt => cnt.GetA()) : 0;
    /// <summary>
    /// Centroid coordinates are ΣA·c / ΣA over contours, guarded the same way as the material
    /// averages.
    /// </summary>
    public static double GetCx(this ISectionDefinition section) => section.Any() && !DoubleService.IsZero(section.GetA()) ? section.Sum(shape => shape.GetA() * shape.GetCx()) / section.GetA() : 0;
    public static double GetCy(this ISectionDefinition section) => section.Any() && !DoubleService.IsZero(section.GetA()) ? section.Sum(shape => shape.GetA() * shape.GetCy()) / section.GetA() : 0;
    /// <summary>
    /// Parallel-axis theorem: each contour's own Ix plus A·(its Cy − section Cy)², summed; Iy and
    /// Ixy below follow the same pattern with x offsets and the product of both offsets.
    /// </summary>
    public static double GetIx(this ISectionDefinition section) => section.Any() ? section.Sum(shape => shape.GetIx() + Math.Pow(shape.GetCy() - section.GetCy(), 2) * shape.GetA()) : 0;
    public static double GetIy(this ISectionDefinition section) => section.Any() ? section.Sum(shape => shape.GetIy() + Math.Pow(shape.GetCx() - section.GetCx(), 2) * shape.GetA()) : 0;
    public static double GetIxy(this ISectionDefinition section) => section.Any() ? section.Sum(shape => shape.GetIxy() + (shape.GetCx() - section.GetCx()) * (shape.GetCy() - section.GetCy()) * shape.GetA()) : 0;
    /// <summary>
    /// Principal moments from Mohr's circle, centre (Ix + Iy)/2 and radius √(((Ix − Iy)/2)² +
    /// Ixy²); Iv takes the plus sign, Iu the minus. Example: Ix = 4, Iy = 2, Ixy = 0 gives Iv = 4
    /// and Iu = 2.
    /// </summary>
    public static double GetIv(this ISectionDefinition section) => (section.GetIx() + section.GetIy()) / 2 + Math.Sqrt(Math.Pow((section.GetIx() - section.GetIy()) / 2, 2) + Math.Pow(section.GetIxy(), 2));
    public static double GetIu(this ISectionDefinition section) => (section.GetIx() + section.GetIy()) / 2 - Math.Sqrt(Math.Pow((section.GetIx() - section.GetIy()) / 2, 2) + Math.Pow(section.GetIxy(), 2));
    /// <summary>
    /// The angle of the v axis is in radians, in (-π/2, π/2]: half the angle of (Ix - Iy, -2·Ixy),
    /// defined also when Ixy = 0 and Iy > Ix (a vertical v axis, π/2; "0.0 -" turns -0 into +0).
    /// </summary>
    public static double GetAlfa_v(this ISectionDefinition section) => Math.Atan2(0.0 - 2 * section.GetIxy(), section.GetIx() - section.GetIy()) / 2;
    public static double Getix(this ISectionDefinition section) => DoubleService.IsZero(section.GetA()) ? 0 : Math.Sqrt(Math.Abs(section.GetIx()) / section.GetA());
    public static double Getiy(this ISectionDefinition section) => DoubleService.IsZero(section.GetA()) ? 0 : Math.Sqrt(Math.Abs(section.GetIy()) / section.GetA());
    public static double GetSx(this ISectionDefinition section) => section.Any() ? section.Sum(shape => shape.GetSx()) : 0;
    public static double GetSy(this ISectionDefinition section) => section.Any() ? section.Sum(shape => shape.GetSy()) : 0;
    /// <summary>
    /// Distances from the centroid to the extreme fibres: Ymax − Cy above and Cy − Ymin below.
    /// </summary>
    public static double GetYtop(this ISectionDefinition section) => section.Any() ? section.GetYmax() - section.GetCy() : 0;
    public static double GetYbot(this ISectionDefinition section) => section.Any() ? section.GetCy() - section.GetYmin() : 0;


    /// <summary>
    /// Bounding extremes across all contours; an empty section reports 0 for each.
    /// </summary>
    public static double GetXmin(this ISectionDefinition section) => section.Any() ? section.Min(sp => sp.GetXmin()) : 0;
    public static double GetXmax(this ISectionDefinition section) => section.Any() ? section.Max(sp => sp.GetXmax()) : 0;
    public static double GetYmin(this ISectionDefinition section) => section.Any() ? section.Min(sp => sp.GetYmin()) : 0;
    public static double GetYmax(this ISectionDefinition section) => section.Any() ? section.Max(sp => sp.GetYmax()) : 0;

    /// <summary>
    /// Width and height of the bounding box, which is 0 for an empty section.
    /// </summary>
    public static double GetFullWidth(this ISectionDefinition section) => section.GetXmax() - section.GetXmin();
    public static double GetFullHeight(this ISectionDefinition section) => section.GetYmax() - section.GetYmin();

    /// <summary>
    /// True when any contour reports the point inside; an empty section gives false.
    /// </summary>
    public static bool IsPointInside(this ISectionDefinition section, IPoint point) => section.Any(sp => sp.IsPointInside(point));

    /// <summary>
    /// These transforms change every contour of the section in place and return nothing.
    /// </summary>
    public static void MirrorX(this ISectionDefinition section, double y)
    {
        foreach (var b in section) b.MirrorX(y);
    }
    public static void MirrorY(this ISectionDefinition section, double x)
    {
        foreach (var b in section) b.MirrorY(x);
    }
    public static void Translate(this ISectionDefinition section, double deltaX, double deltaY)
    {
        foreach (var b in section) b.Translate2D(deltaX, deltaY);
    }
    public static void Rotate(this ISectionDefinition section, IPoint startPoint, double angle)
    {
        foreach (var b in section) b.Rotate2D(startPoint, angle);
    }

    /// <summary>
    /// Static moment about the given axis position, summed over the K-scaled contours.
    /// </summary>
    public static double GetSx(this ISectionDefinition section, double y) => section.Any() ? section.Sum(shape => shape.GetSx(y)) : 0;
    public static double GetSy(this ISectionDefinition section, double x) => section.Any() ? section.Sum(shape => shape.GetSy(x)) : 0;

    /// <summary>
    /// The cut keeps the source contour's material, K and IsHole, so its properties scale and sign
    /// the same way.
    /// </summary>
    public static SectionContour GetCutUpper(this ISectionContour contour, double y) => new SectionContour(contour.Material, GeometryService.GetCutUpper(contour, y)) { K = contour.K, IsHole = contour.IsHole };
    public static SectionContour GetCutLeft(this ISectionContour contour, double x) => new SectionContour(contour.Material, GeometryService.GetCutLeft(contour, x)) { K = contour.K, IsHole = contour.IsHole };
    public static SectionContour GetCutRight(this ISectionContour contour, double x) => new SectionContour(contour.Material, GeometryService.GetCutRight(contour, x)) { K = contour.K, IsHole = contour.IsHole };
    public static SectionContour GetCutLower(this ISectionContour contour, double y) => new SectionContour(contour.Material, GeometryService.GetCutLower(contour, y)) { K = contour.K, IsHole = contour.IsHole };

    /// <summary>
    /// Builds a new section from each contour's clipped piece; pieces with two or fewer points
    /// enclose no area and are dropped, so the result can be empty.
    /// </summary>
    public static SectionDefinition GetCutUpper(this ISectionDefinition section, double y)
    {
        SectionDefinition res = new();
        foreach (var sp in section)
        {
            SectionContour sect = sp.GetCutUpper(y);
            if (sect.Points.Count > 2) res.Add(sect);
        }
        return res;
    }
    /// <summary>
    /// Same filtering as GetCutUpper, using the lower cut.
    /// </summary>
    public static SectionDefinition GetCutLower(this ISectionDefinition section, double y)
    {
        SectionDefinition res = new();
        foreach (var sp in section)
        {
            SectionContour sect = sp.GetCutLower(y);
            if (sect.Points.Count > 2) res.Add(sect);
        }
        return res;
    }
    public static SectionDefinition GetCutLeft(this ISectionDefinition section, double x)
    {
        SectionDefinition res = new();
        foreach (var sp in section)
        {
            SectionContour sect = sp.GetCutLeft(x);
            if (sect.Points.Count > 2) res.Add(sect);
        }
        return res;
    }
    public static SectionDefinition GetCutRight(this ISectionDefinition section, double x)
    {
        SectionDefinition res = new();
        foreach (var sp in section)
        {
            SectionContour sect = sp.GetCutRight(x);
            if (sect.Points.Count > 2) res.Add(sect);
        }
        return res;
    }

    /// <summary>
    /// The section's Cy is read after the cut is built, and the cut is shifted by −Cy. GetSx of the
    /// shifted piece is then its first moment about the section's horizontal centroidal axis rather
    /// than about y = 0.
    /// </summary>
    public static double GetCutUpperSx(this ISectionDefinition section, double y)
    {
        var cut = section.GetCutUpper(y);
        cut.Translate(0, -section.GetCy());
        return cut.GetSx();
    }
    public static double GetCutLowerSx(this ISectionDefinition section, double y)
    {
        var cut = section.GetCutLower(y);
        cut.Translate(0, -section.GetCy());
        return cut.GetSx();
    }
    /// <summary>
    /// Same as the Sx variants, but the cut is shifted by −Cx and Sy is taken about the vertical
    /// centroidal axis.
    /// </summary>
    public static double GetCutLeftSy(this ISectionDefinition section, double x)
    {
        var cut = section.GetCutLeft(x);
        cut.Translate(-section.GetCx(), 0);
        return cut.GetSy();
    }
    public static double GetCutRightSy(this ISectionDefinition section, double x)
    {
        var cut = section.GetCutRight(x);
        cut.Translate(-section.GetCx(), 0);
        return cut.GetSy();
    }

    /// <summary>
    /// Cuts at the centroid height: Sxc1 uses the upper piece and Sxc2 the lower one.
    /// </summary>
    public static double GetSxc1(this ISectionDefinition section)
    {
        var cy = section.GetCy();
        return section.GetCutUpperSx(cy);
    }
    /// <summary>
    /// Cuts at the centroid's x: Syc1 uses the right piece and Syc2 the left one.
    /// </summary>
    public static double GetSyc1(this ISectionDefinition section)
    {
        var cx = section.GetCx();
        return section.GetCutRightSy(cx);
    }
    public static double GetSxc2(this ISectionDefinition section)
    {
        var cy = section.GetCy();
        return section.GetCutLowerSx(cy);
    }
    public static double GetSyc2(this ISectionDefinition section)
    {
        var cx = section.GetCx();
        return section.GetCutLeftSy(cx);
    }

}
