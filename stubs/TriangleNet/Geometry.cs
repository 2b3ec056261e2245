// Stand-in for the Triangle.NET mesher (not that library): points, vertices and the point-set
// polygon that BIT's TriangleService builds, with the members it calls.
using System.Collections.Generic;
using TriangleNet.Meshing;

namespace TriangleNet.Geometry
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public class Vertex : Point
    {
        public Vertex(double x, double y) : base(x, y)
        {
        }

        /// <summary>
        /// A number the caller keeps with the vertex; it is carried into the mesh.
        /// </summary>
        public int Label { get; set; }

        /// <summary>
        /// Index of the vertex in its mesh.
        /// </summary>
        internal int ID { get; set; } = -1;
    }

    public interface IPolygon
    {
    }

    /// <summary>
    /// A set of vertices without segments: it triangulates to their Delaunay triangulation.
    /// </summary>
    public class Polygon : IPolygon
    {
        public Polygon(int capacity)
        {
            Points = new List<Vertex>(capacity);
        }

        internal List<Vertex> Points { get; }

        public void Add(Vertex vertex) => Points.Add(vertex);
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Delaunay triangulation of the polygon's vertices over their convex hull; the mesh keeps
        /// the given vertex objects, labels included.
        /// </summary>
        public static IMesh Triangulate(this IPolygon polygon, ConstraintOptions options, QualityOptions quality)
        {
            return Mesher.Triangulate(((Polygon)polygon).Points, new List<(IList<Vertex>, bool)>(), 0);
        }
    }
}
