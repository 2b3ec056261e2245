// Stand-in for HelixToolkit.Wpf (see Visuals.cs): building meshes and materials.
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>Collects triangles into a MeshGeometry3D (normals and texture coordinates are not made).</summary>
    public class MeshBuilder
    {
        private readonly MeshGeometry3D _mesh = new();

        /// <summary>
        /// All three flags are ignored, so the builder only fills Positions and TriangleIndices,
        /// while HelixToolkit fills normals and texture coordinates when they are asked for.
        /// </summary>
        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates, bool generateColors)
        {
        }

        public void AddTriangle(Point3D p0, Point3D p1, Point3D p2)
        {
            AddPolygon(new[] { p0, p1, p2 });
        }

        /// <summary>A convex polygon, split into a fan of triangles from its first point.</summary>
        public void AddPolygon(IList<Point3D> points)
        {
            int i0 = _mesh.Positions.Count;
            foreach (var p in points) _mesh.Positions.Add(p);
            for (int i = 1; i + 1 < points.Count; i++)
            {
                _mesh.TriangleIndices.Add(i0);
                _mesh.TriangleIndices.Add(i0 + i);
                _mesh.TriangleIndices.Add(i0 + i + 1);
            }
        }

        public MeshGeometry3D ToMesh(bool freeze)
        {
            if (freeze) _mesh.Freeze();
            return _mesh;
        }
    }

    public static class MaterialHelper
    {
        public static Material CreateImageMaterial(BitmapImage image, double opacity, bool freeze)
        {
            var material = new DiffuseMaterial(new ImageBrush(image) { Opacity = opacity });
            if (freeze) material.Freeze();
            return material;
        }

        public static Material CreateMaterial(Color color, double opacity)
        {
            return new DiffuseMaterial(new SolidColorBrush(color) { Opacity = opacity });
        }
    }

    public static class Materials
    {
        public static Material Green { get; } = MaterialHelper.CreateMaterial(Colors.Green, 1);
    }
}
