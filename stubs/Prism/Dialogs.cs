// Stand-in for Prism's dialog service (see Mvvm.cs): dialogs registered by name are shown, not
// modally, in a window around the view, whose view model (IDialogAware) closes it with a result.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Prism.Services.Dialogs
{
    public interface IDialogParameters
    {
        void Add(string key, object value);

        T GetValue<T>(string key);
    }

    public class DialogParameters : IDialogParameters
    {
        private readonly Dictionary<string, object> _values = new();

        public void Add(string key, object value) => _values[key] = value;

        public T GetValue<T>(string key) => _values.TryGetValue(key, out var v) ? (T)v : default;
    }

    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result, IDialogParameters parameters = null)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }

    /// <summary>The view model of a dialog.</summary>
    public interface IDialogAware
    {
        string Title { get; }

        /// <summary>Raised by the view model to close the dialog with this result.</summary>
        event Action<IDialogResult> RequestClose;

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>Shows dialogs registered by name.</summary>
    public class DialogService : IDialogService
    {
        private readonly Dictionary<string, Func<(FrameworkElement View, IDialogAware ViewModel)>> _dialogs = new();

        /// <summary>Registers a dialog under the view's class name unless a name is given.</summary>
        public void RegisterDialog<TView, TViewModel>(string name = null)
            where TView : FrameworkElement, new()
            where TViewModel : IDialogAware, new()
        {
            _dialogs[name ?? typeof(TView).Name] = () => (new TView(), new TViewModel());
        }

        /// <summary>Closing the window without a result gives ButtonResult.None.</summary>
        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            if (!_dialogs.TryGetValue(name, out var create))
                throw new InvalidOperationException($"The dialog '{name}' is not registered.");
            var (view, viewModel) = create();
            view.DataContext = viewModel;
            var window = new Window
            {
                Content = view,
                Title = viewModel.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current?.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            IDialogResult result = null;
            viewModel.RequestClose += r =>
            {
                result = r;
                window.Close();
            };
            window.Closed += (s, e) => callback?.Invoke(result ?? new DialogResult(ButtonResult.None));
            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            window.Show();
        }
    }
}
