// Stand-in for the Triangle.NET mesher (not that library): writes and reads a mesh as a Triangle
// .node file (vertices, with the label as marker) beside an .ele file (triangles).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TriangleNet.Geometry;
using TriangleNet.Meshing;

namespace TriangleNet.IO
{
    public static class FileProcessor
    {
        public static void Write(Mesh mesh, string fileName)
        {
            var inv = CultureInfo.InvariantCulture;
            File.WriteAllLines(Path.ChangeExtension(fileName, ".node"),
                new[] { $"{mesh.Vertices.Count} 2 0 1" }.Concat(mesh.Vertices.Select((v, i) => string.Format(inv, "{0} {1:R} {2:R} {3}", i, v.X, v.Y, v.Label))));
            File.WriteAllLines(Path.ChangeExtension(fileName, ".ele"),
                new[] { $"{mesh.Triangles.Count} 3 1" }.Concat(mesh.Triangles.Select(t => string.Format(inv, "{0} {1} {2} {3} {4}",
                    t.ID, t.GetVertex(0).ID, t.GetVertex(1).ID, t.GetVertex(2).ID, t.Region))));
        }

        public static IMesh Import(string fileName)
        {
            var inv = CultureInfo.InvariantCulture;
            var vertices = new List<Vertex>();
            foreach (var f in File.ReadLines(Path.ChangeExtension(fileName, ".node")).Skip(1).Select(l => l.Split(' ')))
                vertices.Add(new Vertex(double.Parse(f[1], inv), double.Parse(f[2], inv)) { Label = int.Parse(f[3], inv) });
            var mesh = new Mesh();
            // Ids are taken as zero-based positions, as Write numbers them; Triangle.NET also
            // reads one-based files.
            foreach (var f in File.ReadLines(Path.ChangeExtension(fileName, ".ele")).Skip(1).Select(l => l.Split(' ').Select(int.Parse).ToArray()))
                mesh.AddTriangle(vertices[f[1]], vertices[f[2]], vertices[f[3]], f[4]);
            return mesh;
        }
    }
}
