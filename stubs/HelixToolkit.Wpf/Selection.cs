// Stand-in for HelixToolkit.Wpf (see Visuals.cs): the selection commands do nothing, since picking
// by rectangle or point needs the library's mouse handling.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public enum SelectionHitMode
    {
        Touch,
        Inside
    }

    public abstract class SelectionCommand : ICommand
    {
        /// <summary>
        /// The viewport and both handlers are dropped, so neither handler is ever called.
        /// </summary>
        protected SelectionCommand(Viewport3D viewport, EventHandler<ModelsSelectedEventArgs> modelsSelected,
            EventHandler<VisualsSelectedEventArgs> visualsSelected)
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// This does nothing, while in HelixToolkit it starts a selection on the viewport that
        /// later calls the handlers given to the constructor.
        /// </summary>
        public void Execute(object parameter)
        {
        }
    }

    public class RectangleSelectionCommand : SelectionCommand
    {
        public RectangleSelectionCommand(Viewport3D viewport, EventHandler<ModelsSelectedEventArgs> modelsSelected,
            EventHandler<VisualsSelectedEventArgs> visualsSelected) : base(viewport, modelsSelected, visualsSelected)
        {
        }

        public SelectionHitMode SelectionHitMode { get; set; }
    }

    public class PointSelectionCommand : SelectionCommand
    {
        public PointSelectionCommand(Viewport3D viewport, EventHandler<ModelsSelectedEventArgs> modelsSelected,
            EventHandler<VisualsSelectedEventArgs> visualsSelected) : base(viewport, modelsSelected, visualsSelected)
        {
        }
    }

    public class VisualsSelectedEventArgs : EventArgs
    {
        public VisualsSelectedEventArgs(IList<Visual3D> selectedVisuals)
        {
            SelectedVisuals = selectedVisuals;
        }

        public IList<Visual3D> SelectedVisuals { get; }
    }

    public class VisualsSelectedByRectangleEventArgs : VisualsSelectedEventArgs
    {
        public VisualsSelectedByRectangleEventArgs(IList<Visual3D> selectedVisuals, Rect rectangle) : base(selectedVisuals)
        {
            Rectangle = rectangle;
        }

        public Rect Rectangle { get; }
    }

    public class ModelsSelectedEventArgs : EventArgs
    {
        public ModelsSelectedEventArgs(IList<Model3D> selectedModels)
        {
            SelectedModels = selectedModels;
        }

        public IList<Model3D> SelectedModels { get; }
    }
}
