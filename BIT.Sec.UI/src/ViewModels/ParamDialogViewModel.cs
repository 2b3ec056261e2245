using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// The dialog "ParamDialogView": it edits the "InputObject" it is given and, on OK, hands it back
    /// as "OutputObject".
    /// </summary>
    public class ParamDialogViewModel : BindableBase, IDialogAware
    {
        private object _inputObject;

        public ParamDialogViewModel()
        {
            OkCommand = new DelegateCommand(() =>
            {
                // Inside this namespace DialogParameters names the namespace of the dialog data.
                var parameters = new Prism.Services.Dialogs.DialogParameters();
                parameters.Add("OutputObject", InputObject);
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
            });
            CancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
        }

        public string Title => "Параметры";

        public event Action<IDialogResult> RequestClose;

        public object InputObject
        {
            get => _inputObject;
            set => SetProperty(ref _inputObject, value);
        }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            InputObject = parameters.GetValue<object>("InputObject");
        }
    }
}
