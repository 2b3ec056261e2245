/*
 * Builds the tree node for one user parameter from the profile's UserParams.Params list, listens
 * to that parameter's changes, and offers edit and delete commands for it.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// Leaf node for one user parameter: it is edited in the parameter dialog or deleted.
    /// </summary>
    public class SecParamVN : SecViewNodeBase<SecParamWr>
    {
        public SecParamVN(SecParamWr param, SecProfileWr profile, IDialogService dialogService) : base(param, profile.UserParams.Params, profile, dialogService)
        {
            // Hooks this parameter's PropertyChanged to the node's handler, so later changes to
            // the parameter reach this node.
            param.PropertyChanged += model_PropertyChanged;
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            // Edit is listed before delete, and both commands take the parameter first, then the
            // profile.
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Редактировать", new PrfModifyParamCommand(_model, _profile, _dialogService)),
                new MenuItemViewModel("Удалить", new PrfDeleteParamCommand(_model, _profile, _dialogService))
            };
        }
    }
}
