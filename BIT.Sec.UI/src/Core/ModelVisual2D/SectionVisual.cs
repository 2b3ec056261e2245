/*
 * Setting Definition discards every previous child and draws each contour as one LinesVisual3D. A
 * null value only clears the drawing.
 */
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using HelixToolkit.Wpf;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BIT.Core.UI.ModelVisual2D
{
    /// <summary>
    /// The outlines of the contours of a section, in the plane z = 0: solid contours black, holes grey.
    /// </summary>
    public class SectionVisual : ModelVisual3D
    {
        private ISectionDefinition _definition;

        public ISectionDefinition Definition
        {
            get => _definition;
            set
            {
                _definition = value;
                Children.Clear();
                if (value == null) return;
                foreach (var contour in value)
                {
                    // Copied into a list once so the points can be indexed for the wrap-around
                    // below.
                    var points = contour.ToList();
                    var lines = new LinesVisual3D { Thickness = 2, Color = contour.IsHole ? Colors.Gray : Colors.Black };
                    for (int i = 0; i < points.Count; i++)
                    {
                        // The modulo closes the outline: for three points the pairs are 0-1, 1-2
                        // and 2-0.
                        IPoint a = points[i], b = points[(i + 1) % points.Count];
                        // LinesVisual3D reads points in pairs, one segment per pair, so each edge
                        // adds both of its ends.
                        lines.Points.Add(new Point3D(a.X, a.Y, 0));
                        lines.Points.Add(new Point3D(b.X, b.Y, 0));
                    }
                    Children.Add(lines);
                }
            }
        }
    }
}
