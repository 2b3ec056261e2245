using BIT.Sec.App.Wrapper;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace BIT.Sec.UI.Commands
{
    /// <summary>
    /// A command of the tree's context menus that acts on the profile.
    /// </summary>
    public class PrfBaseCommand : ICommand
    {
        protected SecProfileWr _profile;
        protected IDialogService _dialogService;

        public PrfBaseCommand(SecProfileWr profile, IDialogService dialogService)
        {
            _profile = profile;
            _dialogService = dialogService;
        }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter) => true;

        public virtual void Execute(object parameter)
        {
        }

        /// <summary>
        /// Tells the user that the item is used by others and stays.
        /// </summary>
        protected void ShowCannotDeleteMessage()
        {
            MessageBox.Show("Объект используется другими объектами профиля и не может быть удалён", "Внимание!");
        }
    }
}
