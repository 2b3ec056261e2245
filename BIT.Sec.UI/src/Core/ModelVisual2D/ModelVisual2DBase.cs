using HelixToolkit.Wpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BIT.Core.UI.ModelVisual2D
{
    /// <summary>
    /// A 2-D drawing on a 3-D viewport, made of layers. Each child is added with its layer, which
    /// gives its look when it is highlighted (under the pointer) or selected.
    /// </summary>
    public class ModelVisual2DBase : ModelVisual3D
    {
        private readonly Dictionary<Visual3D, LayerVisual2D> _visualLayers = new();
        private readonly HashSet<Visual3D> _selected = new();
        private readonly HashSet<Visual3D> _highlighted = new();

        public List<LayerVisual2D> Layers { get; } = new List<LayerVisual2D>();

        /// <summary>
        /// A property callback: the drawing is rebuilt when a property it is drawn from changes.
        /// </summary>
        protected static void GeometryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ModelVisual2DBase)?.OnGeometryChanged();
        }

        protected void OnGeometryChanged()
        {
            CreateVisual();
        }

        /// <summary>
        /// Builds the children.
        /// </summary>
        protected virtual void CreateVisual()
        {
        }

        protected void AddChildren(Visual3D visual, LayerVisual2D layer)
        {
            _visualLayers[visual] = layer;
            Children.Add(visual);
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualRemoved is Visual3D v)
            {
                _visualLayers.Remove(v);
                _selected.Remove(v);
                _highlighted.Remove(v);
            }
        }

        public virtual void SelectVisual(Visual3D visual)
        {
            if (_visualLayers.ContainsKey(visual) && _selected.Add(visual)) Restyle(visual);
        }

        public void UnSelectVisual(Visual3D visual)
        {
            if (_selected.Remove(visual)) Restyle(visual);
        }

        public void UnSelectAllVisuals()
        {
            var visuals = new List<Visual3D>(_selected);
            _selected.Clear();
            visuals.ForEach(Restyle);
        }

        public virtual void HighlightVisual(Visual3D visual)
        {
            if (_visualLayers.ContainsKey(visual) && _highlighted.Add(visual)) Restyle(visual);
        }

        public void UnHighlightAllVisuals()
        {
            var visuals = new List<Visual3D>(_highlighted);
            _highlighted.Clear();
            visuals.ForEach(Restyle);
        }

        /// <summary>
        /// Selected visuals take the selected colour; highlighted ones the highlighted size and, unless
        /// selected, colour; the others their layer's size and colour.
        /// </summary>
        private void Restyle(Visual3D visual)
        {
            if (!_visualLayers.TryGetValue(visual, out var layer)) return;
            var highlighted = _highlighted.Contains(visual);
            var color = _selected.Contains(visual) ? layer.SelectedColor
                : highlighted ? layer.HightlightedColor : layer.GeometryColor;
            var size = highlighted ? layer.HightlightedSize : layer.Size;
            switch (visual)
            {
                case PointsVisual3D points:
                    points.Color = color;
                    points.Size = size;
                    break;
                case LinesVisual3D lines:
                    lines.Color = color;
                    lines.Thickness = size;
                    break;
                case BillboardTextVisual3D text:
                    text.Foreground = new SolidColorBrush(color);
                    break;
            }
        }
    }
}
