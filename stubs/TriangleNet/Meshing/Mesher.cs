// Stand-in for the Triangle.NET mesher (not that library): meshes a set of contours, holes
// included, into counter-clockwise triangles no larger than an area bound. The Delaunay
// triangulation is NetTopologySuite's; the quality refinement and the regions are ours.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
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
        /// hole or outside. The contours are refined Ruppert style: an edge piece whose diametral
        /// circle holds a vertex, or that the Delaunay triangulation misses, is halved; else a
        /// triangle with an angle under minimumAngle (degrees) or, with maxArea > 0, a larger area gets its
        /// circumcentre, or halves the edge pieces that this point would encroach upon.
        /// </summary>
        internal static Mesh Triangulate(IList<Vertex> points, IList<(IList<Vertex> Ring, bool IsHole)> contours, double maxArea, double minimumAngle = 20)
        {
            // NetTopologySuite triangulates the sites on a grid of 2^21 steps over the extent, where its
            // orientation tests are exact: near collinear sites, as the split points of a sloping edge,
            // make it fail otherwise. The mesh keeps the sites' own coordinates.
            var all = points.Concat(contours.SelectMany(c => c.Ring)).ToList();
            if (all.Count == 0) return new Mesh();
            double x0 = all.Min(v => v.X), y0 = all.Min(v => v.Y);
            double scale = (1 << 21) / Math.Max(all.Max(v => v.X) - x0, all.Max(v => v.Y) - y0);
            (double, double) Snap(double x, double y) => (Math.Round((x - x0) * scale), Math.Round((y - y0) * scale));

            var factory = new GeometryFactory();
            var sites = new Dictionary<(double, double), Vertex>();
            Vertex AddSite(Vertex v)
            {
                if (!sites.TryGetValue(Snap(v.X, v.Y), out var site)) sites.Add(Snap(v.X, v.Y), site = v);
                return site;
            }
            foreach (var p in points) AddSite(p);

            bool bounded = maxArea > 0 && !double.IsInfinity(maxArea);
            double ratio = 1 / (2 * Math.Sin(minimumAngle * Math.PI / 180));

            // The contour edges, cut into pieces as the refinement goes on; each piece with the index of its edge.
            var segments = new Dictionary<(Vertex A, Vertex B), int>();
            var edgeEnds = new List<(Vertex A, Vertex B)>();
            var edgesAt = new Dictionary<Vertex, List<int>>();
            void AddSegment(Vertex a, Vertex b, int edge)
            {
                segments.Add((a, b), edge);
                foreach (var v in new[] { a, b })
                {
                    if (!edgesAt.TryGetValue(v, out var edges)) edgesAt.Add(v, edges = new List<int>());
                    if (!edges.Contains(edge)) edges.Add(edge);
                }
            }
            foreach (var (ring, _) in contours)
            {
                for (int i = 0; i < ring.Count; i++)
                {
                    Vertex a = AddSite(ring[i]), b = AddSite(ring[(i + 1) % ring.Count]);
                    if (a == b || segments.ContainsKey((a, b)) || segments.ContainsKey((b, a))) continue;
                    AddSegment(a, b, edgeEnds.Count);
                    edgeEnds.Add((a, b));
                }
            }
            bool Encroaches(double x, double y, (Vertex A, Vertex B) s) => (s.A.X - x) * (s.B.X - x) + (s.A.Y - y) * (s.B.Y - y) < 0;
            double Distance(Vertex a, Vertex b) => Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
            // An edge piece at a contour corner is split at a power of two from it (concentric shells), so that the
            // pieces of two edges at a sharp corner do not halve each other without end.
            Vertex SplitPoint((Vertex A, Vertex B) s)
            {
                double t = 0.5, length = Distance(s.A, s.B);
                bool cornerA = edgesAt[s.A].Count > 1, cornerB = edgesAt[s.B].Count > 1;
                if (cornerA != cornerB) t = Math.Pow(2, Math.Round(Math.Log2(length / 2))) / length;
                if (cornerB && !cornerA) t = 1 - t;
                return new Vertex(s.A.X + (s.B.X - s.A.X) * t, s.A.Y + (s.B.Y - s.A.Y) * t);
            }
            // A small angle that a corner under 60 degrees forces stays, as in the mesher this stands in for: the
            // shortest edge joins points of two contour edges at one distance from their common corner.
            bool Forced(Vertex p, Vertex q) => edgesAt.TryGetValue(p, out var ep) && edgesAt.TryGetValue(q, out var eq)
                && ep.Any(e1 => eq.Any(e2 => e1 != e2 && new[] { edgeEnds[e1].A, edgeEnds[e1].B }.Any(v => (v == edgeEnds[e2].A || v == edgeEnds[e2].B)
                    && Math.Abs(Distance(v, p) - Distance(v, q)) < 1e-6 * Distance(v, p) && Distance(p, q) < Distance(v, p))));

            for (int pass = 0; ; pass++)
            {
                var builder = new DelaunayTriangulationBuilder();
                builder.SetSites(factory.CreateMultiPointFromCoords(sites.Keys.Select(s => new Coordinate(s.Item1, s.Item2)).ToArray()));
                var triangles = builder.GetTriangles(factory);

                var mesh = new Mesh();
                var apex = new Dictionary<(Vertex, Vertex), Vertex>();
                var bad = new List<(double X, double Y, double R2)>();
                for (int t = 0; t < triangles.NumGeometries; t++)
                {
                    var c = triangles.GetGeometryN(t).Coordinates;
                    Vertex a = sites[(c[0].X, c[0].Y)], b = sites[(c[1].X, c[1].Y)], d = sites[(c[2].X, c[2].Y)];
                    double cross = (c[1].X - c[0].X) * (c[2].Y - c[0].Y) - (c[2].X - c[0].X) * (c[1].Y - c[0].Y);
                    if (cross < 0) (b, d) = (d, b);
                    apex[(a, b)] = d;
                    apex[(b, d)] = a;
                    apex[(d, a)] = b;
                    // A triangle at most two grid steps high is flat: it lies between a straight contour and its rounded points.
                    if (Math.Abs(cross) <= 2 * Math.Max(c[0].Distance(c[1]), Math.Max(c[1].Distance(c[2]), c[2].Distance(c[0])))) continue;
                    int region = contours.Count == 0 ? 0 : Region(contours, (a.X + b.X + d.X) / 3, (a.Y + b.Y + d.Y) / 3);
                    if (region < 0) continue;
                    mesh.AddTriangle(a, b, d, region);

                    // Circumcentre, and whether the circumradius to shortest edge ratio shows an angle under the minimum.
                    double bx = b.X - a.X, by = b.Y - a.Y, dx = d.X - a.X, dy = d.Y - a.Y;
                    double area = (bx * dy - dx * by) / 2;
                    double ox = (dy * (bx * bx + by * by) - by * (dx * dx + dy * dy)) / (4 * area);
                    double oy = (bx * (dx * dx + dy * dy) - dx * (bx * bx + by * by)) / (4 * area);
                    double r2 = ox * ox + oy * oy;
                    var shortest = new[] { (a, b), (b, d), (d, a) }.OrderBy(e => Distance(e.Item1, e.Item2)).First();
                    double length = Distance(shortest.Item1, shortest.Item2);
                    if (bounded && area > maxArea || r2 > ratio * ratio * length * length && !Forced(shortest.Item1, shortest.Item2))
                        bad.Add((a.X + ox, a.Y + oy, r2));
                }
                if (contours.Count == 0) return mesh;

                var split = segments.Keys.Where(s => !apex.ContainsKey((s.A, s.B)) && !apex.ContainsKey((s.B, s.A))
                    || apex.TryGetValue((s.A, s.B), out var v) && Encroaches(v.X, v.Y, s)
                    || apex.TryGetValue((s.B, s.A), out var w) && Encroaches(w.X, w.Y, s)).ToHashSet();
                var centres = new List<(double X, double Y, double R2)>();
                if (split.Count == 0)
                {
                    // Circumcentres far enough apart to be inserted in one pass: none inside another's circumcircle.
                    foreach (var o in bad.OrderByDescending(o => o.R2))
                    {
                        if (centres.Any(q => (q.X - o.X) * (q.X - o.X) + (q.Y - o.Y) * (q.Y - o.Y) < Math.Max(q.R2, o.R2))) continue;
                        var encroached = segments.Keys.Where(s => Encroaches(o.X, o.Y, s)).ToList();
                        if (encroached.Count > 0) split.UnionWith(encroached);
                        else if (Region(contours, o.X, o.Y) >= 0 && !sites.ContainsKey(Snap(o.X, o.Y))) centres.Add(o);
                    }
                }
                if (split.Count == 0 && centres.Count == 0 || pass >= 100) return mesh;
                foreach (var s in split)
                {
                    var middle = AddSite(SplitPoint(s));
                    int edge = segments[s];
                    segments.Remove(s);
                    AddSegment(s.A, middle, edge);
                    AddSegment(middle, s.B, edge);
                }
                centres.ForEach(o => AddSite(new Vertex(o.X, o.Y)));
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
