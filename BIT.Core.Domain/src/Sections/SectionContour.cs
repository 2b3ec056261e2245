using BIT.Core.Domain.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// A contour that stores its points, so transforms in place last. It is [Serializable] rather than
/// a [DataContract]: DataContractSerializer takes an enumerable type with all its fields only so.
/// </summary>
[Serializable]
[KnownType(typeof(Point))]
[KnownType(typeof(SectionMaterial))]
[KnownType(typeof(RectSectionContour))]
[KnownType(typeof(CircleSectionContour))]
public class SectionContour : Contour, ISectionContour
{
    private bool _isHole;

    /// <summary>
    /// Setting it orients the points: clockwise for a hole, counter-clockwise otherwise.
    /// </summary>
    public bool IsHole
    {
        get => _isHole;
        set
        {
            _isHole = value;
            Orient();
        }
    }
    public ISectionMaterial Material { get; set; }
    public double K { get; set; } = 1;

    public List<IPoint> Points
    {
        get => (List<IPoint>)_points;
        set
        {
            _points = value;
            Orient();
        }
    }

    public SectionContour(ISectionMaterial material) : this(material, new List<IPoint>())
    {
    }

    /// <summary>
    /// The list is new, the points are the given instances, reversed if they run clockwise.
    /// </summary>
    public SectionContour(ISectionMaterial material, IEnumerable<IPoint> points) : base(new List<IPoint>(points))
    {
        Material = material;
        Orient();
    }

    public SectionContour(ISectionContour source) : this(source.Material, source)
    {
        Id = source.Id;
        IsHole = source.IsHole;
        K = source.K;
    }

    /// <summary>
    /// A file gives the points back as an array; they are made a list again.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context) => _points = new List<IPoint>(_points);

    /// <summary>
    /// Reverses the points when their winding does not match IsHole.
    /// </summary>
    private void Orient()
    {
        var a = GeometryService.GetA(Points);
        if (IsHole ? a > 0 : a < 0) Points.Reverse();
    }

    /// <summary>
    /// Replaces the vertex (the same instance, or else the same coordinates) by a tangent arc of the
    /// radius. Smoothness is the number of segments of a full circle. A radius of 0 or less, or a
    /// straight or degenerate corner, leaves the contour as it is.
    /// </summary>
    public void Conjugation(IPoint vertex, double radius, int smoothness)
    {
        if (!GetCorner(vertex, out int i, out IPoint p, out double u1x, out double u1y, out double u2x, out double u2y) || radius <= 0) return;
        var half = Math.Acos(Math.Max(-1, Math.Min(1, u1x * u2x + u1y * u2y))) / 2;
        if (DoubleService.IsZero(Math.Sin(half)) || DoubleService.IsZero(Math.Cos(half))) return;
        var t = radius / Math.Tan(half);
        double bx = u1x + u2x, by = u1y + u2y, bl = Math.Sqrt(bx * bx + by * by);
        double cx = p.X + bx / bl * radius / Math.Sin(half), cy = p.Y + by / bl * radius / Math.Sin(half);
        var a1 = Math.Atan2(p.Y + u1y * t - cy, p.X + u1x * t - cx);
        var a2 = Math.Atan2(p.Y + u2y * t - cy, p.X + u2x * t - cx);
        var sweep = Math.IEEERemainder(a2 - a1, 2 * Math.PI);
        var n = Math.Max(1, (int)Math.Ceiling(Math.Max(smoothness, 1) * Math.Abs(sweep) / (2 * Math.PI)));
        var arc = new List<IPoint>();
        for (int k = 0; k <= n; k++)
        {
            var a = a1 + sweep * k / n;
            arc.Add(new Point(cx + radius * Math.Cos(a), cy + radius * Math.Sin(a)));
        }
        Points.RemoveAt(i);
        Points.InsertRange(i, arc);
    }

    /// <summary>
    /// Replaces the vertex by two points: l1 back along the incoming edge and l2 on along the
    /// outgoing one.
    /// </summary>
    public void Bevel(IPoint vertex, double l1, double l2)
    {
        if (!GetCorner(vertex, out int i, out IPoint p, out double u1x, out double u1y, out double u2x, out double u2y)) return;
        Points.RemoveAt(i);
        Points.InsertRange(i, new List<IPoint> { new Point(p.X + u1x * l1, p.Y + u1y * l1), new Point(p.X + u2x * l2, p.Y + u2y * l2) });
    }

    /// <summary>
    /// Finds the vertex and the unit vectors from it to the previous and the next point.
    /// </summary>
    private bool GetCorner(IPoint vertex, out int index, out IPoint p, out double u1x, out double u1y, out double u2x, out double u2y)
    {
        u1x = u1y = u2x = u2y = 0;
        p = null;
        index = Points.IndexOf(vertex);
        if (index < 0) index = Points.FindIndex(pt => DoubleService.IsZero(pt.X - vertex.X) && DoubleService.IsZero(pt.Y - vertex.Y));
        if (index < 0 || Points.Count < 3) return false;
        p = Points[index];
        var prev = Points[(index + Points.Count - 1) % Points.Count];
        var next = Points[(index + 1) % Points.Count];
        double l1 = Math.Sqrt(Math.Pow(prev.X - p.X, 2) + Math.Pow(prev.Y - p.Y, 2));
        double l2 = Math.Sqrt(Math.Pow(next.X - p.X, 2) + Math.Pow(next.Y - p.Y, 2));
        if (DoubleService.IsZero(l1) || DoubleService.IsZero(l2)) return false;
        u1x = (prev.X - p.X) / l1;
        u1y = (prev.Y - p.Y) / l1;
        u2x = (next.X - p.X) / l2;
        u2y = (next.Y - p.Y) / l2;
        return true;
    }
}
