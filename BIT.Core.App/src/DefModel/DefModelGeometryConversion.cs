/*
 * Turns a triangle mesh into a section definition with one closed contour per triangle, all
 * sharing one new default material. It also offers a section definition type built as a copy of
 * another definition's contours.
 */
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System;
using System.Collections.Generic;
using TriangleNet;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace BIT.Core.App.DefModel
{
    public class DefModelMeshToSection
    {
        IList<Triangle> _mesh;
        public DefModelMeshToSection(IList<Triangle> mesh)
        {
            this._mesh = mesh ?? throw new ArgumentNullException(nameof(mesh));
        }

        public ISectionDefinition GetSectinDefinition()
        {
            SectionDefinition definition = new SectionDefinition();
            SectionMaterial material = new SectionMaterial();
            // Each triangle gives a solid contour of its three vertices in vertex order, and keeps
            // the triangle's ID as the contour Id.
            foreach (var tri in this._mesh)
            {
                List<IPoint> pts = new List<IPoint>();
                for (int i = 0; i < 3; i++)
                {
                    pts.Add(new BIT.Core.Domain.Geometry.Point(tri.GetVertex(i).X, tri.GetVertex(i).Y));
                }
                definition.Add(new SectionContour(material, pts)
                {
                    Id = tri.ID,
                    IsHole = false,
                });
            }
            return definition;
        }
    }


    /// <summary>
    /// Копия SectionDefinition
    /// </summary>
    public class DefModelSectionDefinition : SectionDefinition
    {
        public DefModelSectionDefinition(ISectionDefinition definition)
        {
            if (definition == null)
                throw new ArgumentNullException();

            // Adds every contour of the given definition, in its enumeration order.
            this.AddRange(definition);
        }
    }
}
