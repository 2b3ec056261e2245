/*
 * Markup extension that turns a relative image path into a finished Image element, 28 units high
 * with a 3-unit margin on every side, so XAML can place an icon with a single expression.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace BIT.Sec.UI.Behaviors
{
   public class ImageExtension : MarkupExtension
   {
      public string? Path { get; set; }

      public ImageExtension(string path)
      {
         Path = path;
      }

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         BitmapImage bitmap = new(new Uri(Path, UriKind.Relative));
         return new Image
                {
                   Source = bitmap,
                   Height = 28,
                   Margin = new Thickness(3)
                };
      }
   }
}
