/*
 * Ties the view model's assembly editor to the 3D viewport: once the window has loaded, the editor
 * gets the viewport and its Objects are copied in after the light, and the copy is redone on every
 * change to Objects. Mouse handlers map the pointer into model units through the orthographic
 * camera and gather the visuals hit before calling the editor. The wheel changes the camera width,
 * and selections in the mode list and the tree go to the editor.
 */
using BIT.Core.Domain;
using BIT.Core.UI.ViewModels;
using BIT.Sec.UI.Events;
using BIT.Sec.UI.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BIT.Sec.UI.Views
{
    /// <summary>
    /// The main window. The viewport shows the editor's Objects; its mouse and key events go to the
    /// editor with the pointer in model coordinates (the plane z = 0) and the visuals under it.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly SecAssemblyViewModel _editor;

        public MainWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            _editor = viewModel.Assembly;
            Regims.ItemsSource = new EnumDictionary<ProfileRegim>().GetValues();
            // Subscribed before Loaded, so a change made earlier also refills the viewport's
            // children.
            _editor.Objects.CollectionChanged += (s, e) => ShowObjects();
            Loaded += (s, e) =>
            {
                _editor.SetViewport3D(Viewport);
                ShowObjects();
            };
        }

        /// <summary>The viewport's first child is its light; the editor's objects follow it.</summary>
        private void ShowObjects()
        {
            while (Viewport.Children.Count > 1) Viewport.Children.RemoveAt(1);
            // Removing always at index 1 keeps the light at index 0; with a light and three
            // visuals, three removals leave one child, and then each object is added in turn.
            foreach (var visual in _editor.Objects) Viewport.Children.Add(visual);
        }

        /// <summary>
        /// Throws InvalidCastException if the viewport's camera is not an OrthographicCamera.
        /// </summary>
        private OrthographicCamera Camera => (OrthographicCamera)Viewport.Camera;

        private Point ToModel(Point p)
        {
            // Model units per pixel, because the camera's Width spans the viewport's whole width;
            // e.g. Width 100 over 500 px gives 0.2, so with the camera at (10, 20) and a 500×400
            // viewport, pixel (300, 100) maps to (20, 40), the minus flipping the screen's
            // downward y.
            var scale = Camera.Width / Viewport.ActualWidth;
            return new Point(Camera.Position.X + (p.X - Viewport.ActualWidth / 2) * scale,
                Camera.Position.Y - (p.Y - Viewport.ActualHeight / 2) * scale);
        }

        private List<Visual3D> HitVisuals(Point p)
        {
            var visuals = new List<Visual3D>();
            // With no filter and Continue, every visual under the point is reported, not only the
            // top one; Contains keeps a visual hit more than once to a single entry.
            VisualTreeHelper.HitTest(Viewport, null, r =>
            {
                if (r.VisualHit is Visual3D v && !visuals.Contains(v)) visuals.Add(v);
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(p));
            return visuals;
        }

        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(Viewport);
            _editor.OnMouseMove(ToModel(p), e, HitVisuals(p));
        }

        private void Viewport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            // Gives keyboard focus to the viewport's host once the user clicks in it.
            ViewportHost.Focus();
            var p = e.GetPosition(Viewport);
            _editor.OnMouseDown(ToModel(p), e, HitVisuals(p));
        }

        private void Viewport_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            _editor.OnMouseUp(ToModel(e.GetPosition(Viewport)), e);
        }

        /// <summary>Zooms about the pointer.</summary>
        private void Viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var p = e.GetPosition(Viewport);
            var before = ToModel(p);
            // A positive Delta narrows the view by 1.2 (zoom in); zero or negative widens it.
            Camera.Width *= e.Delta > 0 ? 1 / 1.2 : 1.2;
            var after = ToModel(p);
            // Moves the camera so the model point under the pointer stays put; e.g. camera x 10,
            // pixel offset 50, scale 0.2 → 1/6 turns 20 into 18.33, so the camera shifts by 1.67.
            Camera.Position += new Vector3D(before.X - after.X, before.Y - after.Y, 0);
        }

        private void Viewport_KeyDown(object sender, KeyEventArgs e)
        {
            _editor.OnKeyDown(e);
        }

        /// <summary>Each chosen mode is published, so that the input collector waits for its elements.</summary>
        private void Regims_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _editor.SelectCommand.Execute(null);
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Any selected item that is not a ViewNodeBase, or a cleared selection, sets null.
            _editor.SelectedNode = e.NewValue as ViewNodeBase;
        }
    }
}
