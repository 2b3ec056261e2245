/*
 * Markup extension that loads a Canvas from a relative component path and scales it by the same
 * factor on both axes, so the canvas is drawn at the requested Height and keeps its aspect ratio.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace BIT.Sec.UI.Behaviors
{
   public class CanvasSourceExtension : MarkupExtension
   {
      public string? Path { get; set; }
      public double Height { get; set; }

      public CanvasSourceExtension(string path, double height)
      {
         Path = path;
         Height = height;
      }

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         Canvas c = Application.LoadComponent(new Uri(this.Path, UriKind.Relative)) as Canvas;
         // Example: a canvas authored 100 units high with Height 25 gives a scale of 0.25.
         double scale = this.Height / c.Height;
         c.LayoutTransform = new ScaleTransform(scale, scale);
         return c;
      }
   }
}
