using System.Windows.Media;

namespace BIT.Core.UI.ModelVisual2D
{
    /// <summary>
    /// How the visuals of one layer of a 2-D drawing look: plain, highlighted and selected.
    /// </summary>
    public class LayerVisual2D
    {
        public string Name { get; set; }

        /// <summary>Point size or line thickness, in pixels.</summary>
        public double Size { get; set; }

        public Color GeometryColor { get; set; }

        public double HightlightedSize { get; set; }

        public Color HightlightedColor { get; set; }

        public Color SelectedColor { get; set; }

        /// <summary>Depth offset of the layer, which keeps it in front of or behind the others.</summary>
        public double Offset { get; set; }

        public double FontSize { get; set; }

        public string FontName { get; set; }
    }
}
