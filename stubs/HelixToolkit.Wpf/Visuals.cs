// Stand-in for HelixToolkit.Wpf, a 3-D rendering library that no package registry here serves.
// It is not a renderer: it holds the members BIT.Sec.UI uses. Points and lines are drawn as flat
// squares and bands at z = 0 whose pixel size is taken from the orthographic camera they are shown
// with (so that a viewport shows them and hit-tests them); texts and billboards draw nothing.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>A visual whose points are drawn with a size given in pixels.</summary>
    public abstract class ScreenSpaceVisual3D : ModelVisual3D
    {
        private Point3DCollection _points;
        private Color _color = Colors.Black;

        protected ScreenSpaceVisual3D()
        {
            Points = new Point3DCollection();
        }

        public Point3DCollection Points
        {
            get => _points;
            set
            {
                if (_points != null) _points.Changed -= PointsChanged;
                _points = value;
                _points.Changed += PointsChanged;
                Update();
            }
        }

        private void PointsChanged(object sender, System.EventArgs e) => Update();

        public Color Color
        {
            get => _color;
            set { _color = value; Update(); }
        }

        /// <summary>While false, changes are not drawn; setting it true draws them.</summary>
        public bool IsRendering
        {
            get => _isRendering;
            set { _isRendering = value; Update(); }
        }
        private bool _isRendering = true;

        /// <summary>The size of one pixel in model units, from the camera of the viewport shown in.</summary>
        protected double PixelSize
        {
            get
            {
                DependencyObject d = this;
                while (d != null && d is not Viewport3DVisual) d = VisualTreeHelper.GetParent(d);
                if (d is Viewport3DVisual v && v.Camera is OrthographicCamera c && v.Viewport.Width > 0)
                    return c.Width / v.Viewport.Width;
                return 0.01;
            }
        }

        protected void Update()
        {
            if (!IsRendering || Points == null) return;
            var mesh = new MeshGeometry3D();
            AddGeometry(mesh, PixelSize);
            Content = new GeometryModel3D(mesh, new DiffuseMaterial(new SolidColorBrush(Color)));
        }

        protected abstract void AddGeometry(MeshGeometry3D mesh, double pixelSize);

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            Update();
        }

        protected static void AddQuad(MeshGeometry3D mesh, Point3D a, Point3D b, Point3D c, Point3D d)
        {
            int i = mesh.Positions.Count;
            mesh.Positions.Add(a); mesh.Positions.Add(b); mesh.Positions.Add(c); mesh.Positions.Add(d);
            foreach (var k in new[] { 0, 1, 2, 0, 2, 3 }) mesh.TriangleIndices.Add(i + k);
        }
    }

    /// <summary>Points drawn as squares of Size pixels.</summary>
    public class PointsVisual3D : ScreenSpaceVisual3D
    {
        private double _size = 1;

        public double Size
        {
            get => _size;
            set { _size = value; Update(); }
        }

        protected override void AddGeometry(MeshGeometry3D mesh, double pixelSize)
        {
            var h = Size * pixelSize / 2;
            foreach (var p in Points)
                AddQuad(mesh, new Point3D(p.X - h, p.Y - h, p.Z), new Point3D(p.X + h, p.Y - h, p.Z),
                    new Point3D(p.X + h, p.Y + h, p.Z), new Point3D(p.X - h, p.Y + h, p.Z));
        }
    }

    /// <summary>Lines from each pair of points, Thickness pixels wide.</summary>
    public class LinesVisual3D : ScreenSpaceVisual3D
    {
        private double _thickness = 1;

        public double Thickness
        {
            get => _thickness;
            set { _thickness = value; Update(); }
        }

        protected override void AddGeometry(MeshGeometry3D mesh, double pixelSize)
        {
            for (int i = 0; i + 1 < Points.Count; i += 2)
            {
                Point3D a = Points[i], b = Points[i + 1];
                var d = new Vector3D(b.X - a.X, b.Y - a.Y, 0);
                if (d.Length == 0) continue;
                d.Normalize();
                var n = new Vector3D(-d.Y, d.X, 0) * (Thickness * pixelSize / 2);
                AddQuad(mesh, a - n, b - n, b + n, a + n);
            }
        }
    }

    /// <summary>A text that faces the camera: it holds its settings and draws nothing.</summary>
    public class BillboardTextVisual3D : ModelVisual3D
    {
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public double Height { get; set; }
        public Thickness Padding { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double DepthOffset { get; set; }
        public Point3D Position { get; set; }
        public string Text { get; set; }
        public bool IsRendering { get; set; } = true;
    }

    /// <summary>An image that faces the camera: it holds its settings and draws nothing.</summary>
    public class BillboardVisual3D : ModelVisual3D
    {
        public Point3D Position { get; set; }
        public Material Material { get; set; }
        public double DepthOffset { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
