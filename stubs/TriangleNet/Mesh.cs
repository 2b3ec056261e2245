// Stand-in for the Triangle.NET mesher (not that library): the mesh types that BIT's code reads,
// with the members it calls. The meshing itself is in Meshing/Mesher.cs.
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet
{
    /// <summary>
    /// A triangle mesh: counter-clockwise triangles over shared vertices.
    /// </summary>
    public class Mesh : Meshing.IMesh
    {
        public ICollection<Triangle> Triangles { get; } = new List<Triangle>();

        /// <summary>
        /// The vertices the triangles use, each with its index in this list as ID.
        /// </summary>
        internal List<Vertex> Vertices { get; } = new List<Vertex>();

        internal void AddTriangle(Vertex a, Vertex b, Vertex c, int region)
        {
            foreach (var v in new[] { a, b, c })
            {
                if (v.ID < 0 || v.ID >= Vertices.Count || Vertices[v.ID] != v)
                {
                    v.ID = Vertices.Count;
                    Vertices.Add(v);
                }
            }
            Triangles.Add(new Triangle(Triangles.Count, a, b, c, region));
        }
    }
}

namespace TriangleNet.Meshing
{
    public interface IMesh
    {
    }

    /// <summary>
    /// Constraint options of a triangulation; the defaults triangulate the vertices as given.
    /// </summary>
    public class ConstraintOptions
    {
    }

    /// <summary>
    /// Quality options of a triangulation; the defaults set no bound on the triangle area.
    /// </summary>
    public class QualityOptions
    {
    }
}

namespace TriangleNet.Topology
{
    public class Triangle
    {
        private readonly Vertex[] _vertices;

        internal Triangle(int id, Vertex a, Vertex b, Vertex c, int region)
        {
            ID = id;
            _vertices = new[] { a, b, c };
            Region = region;
        }

        public int ID { get; set; }

        /// <summary>
        /// Index of the input contour that holds the triangle.
        /// </summary>
        internal int Region { get; }

        /// <summary>
        /// The corners 0, 1 and 2, counter-clockwise.
        /// </summary>
        public Vertex GetVertex(int index) => _vertices[index];
    }
}
