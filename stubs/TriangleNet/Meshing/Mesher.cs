// Stand-in for the Triangle.NET mesher (not that library): meshes a set of contours, holes
// included, into counter-clockwise triangles no larger than an area bound. The conforming Delaunay
// triangulation is NetTopologySuite's; the sites, the area refinement and the regions are ours.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Triangulate;
using TriangleNet.Geometry;

namespace TriangleNet.Meshing
{
    internal static class Mesher
    {
        /// <summary>
        /// Triangulates the points and the contours. Without contours every Delaunay triangle of
        /// the points is kept (region 0). With contours, their edges are kept as triangle edges, a
        /// triangle lies in the last solid contour that holds it (its region) and none lies in a
        /// hole or outside. maxArea > 0 bounds each triangle's area: the edges are split and the
        /// inside is filled with a triangular lattice of that size, then too large triangles get
        /// their centroid added until none is left.
        /// </summary>
        internal static Mesh Triangulate(IList<Vertex> points, IList<(IList<Vertex> Ring, bool IsHole)> contours, double maxArea)
        {
            var factory = new GeometryFactory();
            var sites = new Dictionary<(double, double), Vertex>();
            void AddSite(Vertex v)
            {
                if (!sites.ContainsKey((v.X, v.Y))) sites.Add((v.X, v.Y), v);
            }
            foreach (var p in points) AddSite(p);

            bool bounded = maxArea > 0 && !double.IsInfinity(maxArea);
            double step = bounded ? Math.Sqrt(maxArea) : double.PositiveInfinity;

            var segments = new List<LineString>();
            foreach (var (ring, _) in contours)
            {
                for (int i = 0; i < ring.Count; i++)
                {
                    Vertex a = ring[i], b = ring[(i + 1) % ring.Count];
                    double length = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                    if (length == 0) continue;
                    int parts = bounded ? Math.Max(1, (int)Math.Ceiling(length / step)) : 1;
                    var prev = a;
                    AddSite(a);
                    for (int k = 1; k <= parts; k++)
                    {
                        var next = k == parts ? b : new Vertex(a.X + (b.X - a.X) * k / parts, a.Y + (b.Y - a.Y) * k / parts);
                        AddSite(next);
                        segments.Add(factory.CreateLineString(new[] { new Coordinate(prev.X, prev.Y), new Coordinate(next.X, next.Y) }));
                        prev = next;
                    }
                }
            }
            var constraints = factory.CreateMultiLineString(segments.ToArray());

            if (bounded && segments.Count > 0)
            {
                var solids = contours.Where(c => !c.IsHole).SelectMany(c => c.Ring).ToList();
                double xmin = solids.Min(v => v.X), xmax = solids.Max(v => v.X);
                double ymin = solids.Min(v => v.Y), ymax = solids.Max(v => v.Y);
                var distance = new IndexedFacetDistance(constraints);
                double rowStep = step * Math.Sqrt(3) / 2;
                int row = 0;
                for (double y = ymin + rowStep / 2; y < ymax; y += rowStep, row++)
                {
                    for (double x = xmin + (row % 2 == 0 ? step / 2 : step); x < xmax; x += step)
                    {
                        if (Region(contours, x, y) >= 0 && distance.Distance(factory.CreatePoint(new Coordinate(x, y))) > step / 2)
                            AddSite(new Vertex(x, y));
                    }
                }
            }

            for (int pass = 0; ; pass++)
            {
                var builder = new ConformingDelaunayTriangulationBuilder();
                builder.SetSites(factory.CreateMultiPointFromCoords(sites.Keys.Select(s => new Coordinate(s.Item1, s.Item2)).ToArray()));
                if (segments.Count > 0) builder.Constraints = constraints;
                var triangles = builder.GetTriangles(factory);

                var mesh = new Mesh();
                var tooLarge = new List<Vertex>();
                Vertex VertexAt(Coordinate c) => sites.TryGetValue((c.X, c.Y), out var v) ? v : sites[(c.X, c.Y)] = new Vertex(c.X, c.Y);
                for (int t = 0; t < triangles.NumGeometries; t++)
                {
                    var c = triangles.GetGeometryN(t).Coordinates;
                    double area = ((c[1].X - c[0].X) * (c[2].Y - c[0].Y) - (c[2].X - c[0].X) * (c[1].Y - c[0].Y)) / 2;
                    if (area == 0) continue;
                    double cx = (c[0].X + c[1].X + c[2].X) / 3, cy = (c[0].Y + c[1].Y + c[2].Y) / 3;
                    int region = contours.Count == 0 ? 0 : Region(contours, cx, cy);
                    if (region < 0) continue;
                    Vertex a = VertexAt(c[0]), b = VertexAt(c[1]), d = VertexAt(c[2]);
                    if (area > 0) mesh.AddTriangle(a, b, d, region);
                    else mesh.AddTriangle(a, d, b, region);
                    if (bounded && Math.Abs(area) > maxArea) tooLarge.Add(new Vertex(cx, cy));
                }
                if (tooLarge.Count == 0 || pass >= 50) return mesh;
                tooLarge.ForEach(AddSite);
            }
        }

        /// <summary>
        /// Index of the last solid contour that holds the point, or -1 if none does or a hole does.
        /// </summary>
        private static int Region(IList<(IList<Vertex> Ring, bool IsHole)> contours, double x, double y)
        {
            int region = -1;
            for (int i = 0; i < contours.Count; i++)
            {
                if (!IsInside(contours[i].Ring, x, y)) continue;
                if (contours[i].IsHole) return -1;
                region = i;
            }
            return region;
        }

        private static bool IsInside(IList<Vertex> ring, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                if ((ring[i].Y > y) != (ring[j].Y > y)
                    && x < (ring[j].X - ring[i].X) * (y - ring[i].Y) / (ring[j].Y - ring[i].Y) + ring[i].X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
