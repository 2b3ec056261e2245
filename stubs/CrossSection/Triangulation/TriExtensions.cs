// Stand-in for the CrossSection section-analysis library (not that library): meshes a section
// definition through the TriangleNet stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using CrossSection.DataModel;
using TriangleNet.Geometry;

namespace CrossSection.Triangulation
{
    public static class TriExtensions
    {
        /// <summary>
        /// Meshes the contours, holes left out; each triangle's region is the index of its contour.
        /// A maximumArea above 0 takes the place of the settings' area bound.
        /// </summary>
        public static TriangleNet.Mesh Triangulate(this SectionDefinition definition, double maximumArea = 0)
        {
            var contours = definition.Contours
                .Select(c => ((IList<Vertex>)c.Points.Select(p => new Vertex(p.X, p.Y)).ToList(), c.IsHole))
                .ToList();
            double maxArea = maximumArea > 0 ? maximumArea : definition.SolutionSettings.MaximumArea;
            if (maxArea <= 0)
                maxArea = definition.SolutionSettings.Roughness * definition.Contours.Where(c => !c.IsHole).Sum(c => Math.Abs(
                    c.Points.Select((p, i) => p.X * c.Points[(i + 1) % c.Points.Count].Y - c.Points[(i + 1) % c.Points.Count].X * p.Y).Sum() / 2));
            return TriangleNet.Meshing.Mesher.Triangulate(new List<Vertex>(), contours, maxArea, definition.SolutionSettings.MinimumAngle);
        }
    }
}
