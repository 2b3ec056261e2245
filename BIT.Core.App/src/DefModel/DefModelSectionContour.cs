/*
 * Wraps a non-null section contour and lists the IDs of the triangles TriangleService.ToMesh
 * builds for it; a null contour throws ArgumentNullException with no parameter name.
 */
using BIT.Core.Domain.Sections;
using System;
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace BIT.Core.App.DefModel
{
    public class DefModelSectionContour
    {
        private ISectionContour _contour;

        public DefModelSectionContour(ISectionContour contour)
        {
            _contour = contour ?? throw new ArgumentNullException();
        }

        public List<int> GetTriangles()
        {
            return Sections.TriangleService.ToMesh(_contour).Triangles
                .Select(tri => tri.ID)
                .ToList();
        }

    }
}
