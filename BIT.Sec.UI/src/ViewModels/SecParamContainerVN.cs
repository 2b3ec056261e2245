/*
 * Builds the tree node for the profile's user parameters, which come from the nested list
 * profile.UserParams.Params. It creates one SecParamVN per parameter and passes on the shared
 * profile and dialog service. Its menu offers a command to add a parameter.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Параметры")]
    public class SecParamContainerVN : SecViewNodeBase<SecParamWr>
    {

        public SecParamContainerVN(SecProfileWr profile, IDialogService dialogService) : base(null, profile.UserParams.Params, profile, dialogService)
        {

        }

        /// <summary>
        /// Clears the children first, so rebuilding does not duplicate parameter nodes.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecParamVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
        }

        /// <summary>
        /// The add command is built from the profile and the dialog service. It is created again on
        /// every call, like the other command lists.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            var commands = new ObservableCollection<MenuItemViewModel>();
            var addParamCommand = new PrfAddParamCommand(_profile, _dialogService);
            commands.Add(new MenuItemViewModel("Добавить параметр", addParamCommand));
            return commands;
        }

    }

}
