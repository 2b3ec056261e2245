/*
 * Checks TriangleService.ToMesh for its three inputs: a whole SectionDefinition with an optional
 * area bound, a single contour, and a list of 3D points. Area sums triangle areas by a cross
 * product and MinAngle measures triangle shape, so the tests can confirm coverage, hole exclusion,
 * size limits, angle quality and unique IDs. Empty or too-small inputs are expected to return null
 * rather than an empty mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.App.Sections;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Sections
{
    public class TriangleServiceTests
    {
        /// <summary>
        /// Half the cross product of the two edges leaving vertex 0; it is positive for
        /// counter-clockwise vertex order, so summing it equals the covered area only when every
        /// triangle is counter-clockwise.
        /// </summary>
        internal static double Area(TriangleNet.Topology.Triangle t) =>
            ((t.GetVertex(1).X - t.GetVertex(0).X) * (t.GetVertex(2).Y - t.GetVertex(0).Y) - (t.GetVertex(2).X - t.GetVertex(0).X) * (t.GetVertex(1).Y - t.GetVertex(0).Y)) / 2;

        [Fact]
        public void SectionMeshCoversTheAreaSkipsTheHoleAndKeepsTheSizeBound()
        {
            var section = SectionSolverTests.Tube(new SectionMaterial());
            var mesh = TriangleService.ToMesh(section, 200);
            Assert.Equal(section.GetA(), mesh.Triangles.Sum(Area), 6);
            // The upper bound evaluates to 100·100/200·100/200 = 25, and the lower bound of 1e-9
            // rules out degenerate triangles.
            Assert.All(mesh.Triangles, t => Assert.InRange(Area(t), 1e-9, 100.0 * 100 / 200 * 100 / 200));
            // No triangle centroid may fall in the square |x| < 30, |y| < 30 about the tube's
            // centre.
            Assert.DoesNotContain(mesh.Triangles, t => Math.Abs(t.GetVertex(0).X + t.GetVertex(1).X + t.GetVertex(2).X) / 3 < 30
                && Math.Abs(t.GetVertex(0).Y + t.GetVertex(1).Y + t.GetVertex(2).Y) / 3 < 30);
            // Triangle IDs must be unique across the whole mesh.
            Assert.Equal(mesh.Triangles.Count, mesh.Triangles.Select(t => t.ID).Distinct().Count());

            Assert.Null(TriangleService.ToMesh(new SectionDefinition()));
        }

        /// <summary>
        /// The smallest angle of the triangle, in degrees.
        /// </summary>
        private static double MinAngle(TriangleNet.Topology.Triangle t) => Enumerable.Range(0, 3).Min(i =>
        {
            TriangleNet.Geometry.Vertex a = t.GetVertex(i), b = t.GetVertex((i + 1) % 3), c = t.GetVertex((i + 2) % 3);
            // The angle at vertex a comes from the dot product of edges ab and ac over their
            // lengths, then acos converted to degrees; Min over the three rotations picks the
            // smallest.
            return Math.Acos(((b.X - a.X) * (c.X - a.X) + (b.Y - a.Y) * (c.Y - a.Y)) / Math.Sqrt(((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y)) * ((c.X - a.X) * (c.X - a.X) + (c.Y - a.Y) * (c.Y - a.Y)))) * 180 / Math.PI;
        });

        [Fact]
        public void SlopingContourMeshesWithoutSliversAndKeepsTheMinimumAngle()
        {
            var pentagon = new SectionContour(new SectionMaterial(), new IPoint[] { new Point(0, 0), new Point(6, -1), new Point(9, 3), new Point(4, 7), new Point(-1, 4) });
            foreach (var mesh in new[] { TriangleService.ToMesh(pentagon), TriangleService.ToMesh(new SectionDefinition { pentagon }, 100) })
            {
                Assert.Equal(pentagon.GetA(), mesh.Triangles.Sum(Area), 9);
                // A triangle's smallest angle is at most 60 degrees, so only the 30 degree floor
                // actually constrains the mesher.
                Assert.All(mesh.Triangles, t => Assert.InRange(MinAngle(t), 30, 60));
            }
        }

        [Fact]
        public void ContourMeshCoversTheContour()
        {
            var contour = new RectSectionContour(new SectionMaterial(), 0, 0, 4, 2);
            // A 4 by 2 rectangle covers an area of 8.
            Assert.Equal(8, TriangleService.ToMesh(contour).Triangles.Sum(Area), 9);
        }

        [Fact]
        public void PointsMeshKeepsHeightsAsLabels()
        {
            // Four corners of a 2 by 2 square plus its centre, so the triangulation fans into four
            // triangles of area 1 each.
            var points = new List<IPoint3D> { new Point3D(0, 0, 0.25), new Point3D(2, 0, 0), new Point3D(2, 2, -1), new Point3D(0, 2, 0), new Point3D(1, 1, 0.5) };
            var mesh = TriangleService.ToMesh(points);
            Assert.Equal(4, mesh.Triangles.Count);
            Assert.Equal(4, mesh.Triangles.Sum(Area), 9);
            var labels = mesh.Triangles.SelectMany(t => new[] { t.GetVertex(0), t.GetVertex(1), t.GetVertex(2) }).GroupBy(v => (v.X, v.Y)).ToDictionary(g => g.Key, g => g.First().Label);
            // Labels are heights scaled by 10000: 0.25 gives 2500 and -1 gives -10000.
            Assert.Equal(2500, labels[(0, 0)]);
            Assert.Equal(-10000, labels[(2, 2)]);
            // Two points cannot form a triangle, so no mesh is returned.
            Assert.Null(TriangleService.ToMesh(points.Take(2)));
        }
    }
}
