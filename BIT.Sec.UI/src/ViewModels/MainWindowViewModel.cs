/*
 * Turns each menu command into a publish on the shared event aggregator, so subscribers elsewhere
 * act on it without holding this view model. It also copies every published pointer point into
 * Position and exposes the assembly editor it is given, which the main window takes from it.
 */
using BIT.Sec.UI.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows.Media.Media3D;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// The main window: its menu publishes each command through its event, with the command as the
    /// payload, and its status bar shows the pointer's position.
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        private Point3D _position;

        public MainWindowViewModel(IEventAggregator ea, SecAssemblyViewModel assembly)
        {
            Assembly = assembly;
            // The lambda reads NewCommand when it runs, after the constructor has assigned it, so
            // the payload is the command itself and not null; the five lines below follow the same
            // pattern.
            NewCommand = new DelegateCommand(() => ea.GetEvent<NewCommandEvent>().Publish(NewCommand));
            OpenCommand = new DelegateCommand(() => ea.GetEvent<OpenCommandEvent>().Publish(OpenCommand));
            SaveCommand = new DelegateCommand(() => ea.GetEvent<SaveCommandEvent>().Publish(SaveCommand));
            SaveAsCommand = new DelegateCommand(() => ea.GetEvent<SaveAsCommandEvent>().Publish(SaveAsCommand));
            UndoCommand = new DelegateCommand(() => ea.GetEvent<UndoCommandEvent>().Publish(UndoCommand));
            RedoCommand = new DelegateCommand(() => ea.GetEvent<RedoCommandEvent>().Publish(RedoCommand));
            ea.GetEvent<MouseMoveEvent>().Subscribe(p => Position = p);
        }

        public SecAssemblyViewModel Assembly { get; }

        public DelegateCommand NewCommand { get; }
        public DelegateCommand OpenCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand SaveAsCommand { get; }
        public DelegateCommand UndoCommand { get; }
        public DelegateCommand RedoCommand { get; }

        public Point3D Position
        {
            get => _position;
            // SetProperty raises PropertyChanged only when the new point differs from the stored
            // one.
            set => SetProperty(ref _position, value);
        }
    }
}
