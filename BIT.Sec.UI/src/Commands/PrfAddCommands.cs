using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.ViewModels;
using BIT.Sec.UI.ViewModels.DialogParameters;
using Prism.Events;
using Prism.Services.Dialogs;
using System;

namespace BIT.Sec.UI.Commands
{
    /// <summary>
    /// Adds a user parameter filled in the parameter dialog.
    /// </summary>
    public class PrfAddParamCommand : PrfBaseCommand
    {
        public PrfAddParamCommand(SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
        {
        }

        public override void Execute(object parameter)
        {
            DialogParameters parameters = new();
            parameters.Add("InputObject", new Параметр { Name = $"P{_profile.UserParams.Params.Count + 1}", Formula = "" });
            _dialogService.Show("ParamDialogView", parameters, r =>
            {
                if (r.Result == ButtonResult.OK && r.Parameters.GetValue<object>("OutputObject") is Параметр p)
                    _profile.__AddUserParam(p.Name, p.Description, p.Formula, p.IsPublic);
            });
        }
    }

    /// <summary>
    /// Adds a material filled in the parameter dialog.
    /// </summary>
    public class PrfAddMaterialCommand : PrfBaseCommand
    {
        public PrfAddMaterialCommand(SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
        {
        }

        public override void Execute(object parameter)
        {
            DialogParameters parameters = new();
            parameters.Add("InputObject", new Параметры_материала { Name = $"Материал {_profile.Materials.Count + 1}", E = 1.0, v = 0.2, Ry = 1.0 });
            _dialogService.Show("ParamDialogView", parameters, r =>
            {
                if (r.Result == ButtonResult.OK && r.Parameters.GetValue<object>("OutputObject") is Параметры_материала m)
                    _profile.__AddMaterial(m.Name, m.E, m.v, m.Ry);
            });
        }
    }

    /// <summary>
    /// Adds an action of the given type and shows its properties in the parameter dialog; while it is
    /// open, contours picked in the drawing or the tree join the action. OK keeps the action, Cancel
    /// removes it.
    /// </summary>
    public class PrfAddActionCommand : PrfBaseCommand
    {
        private readonly ActionType _type;
        private readonly IEventAggregator _ea;

        public PrfAddActionCommand(ActionType type, SecProfileWr profile, IDialogService dialogService, IEventAggregator ea) : base(profile, dialogService)
        {
            _type = type;
            _ea = ea;
        }

        public event EventHandler<SecActionWr> Executed;

        public override void Execute(object parameter)
        {
            var action = BaseActionProp.CreateAction(_type, _profile, _ea, _dialogService);
            DialogParameters parameters = new();
            parameters.Add("InputObject", action);
            _dialogService.Show("ParamDialogView", parameters, r =>
            {
                BaseActionProp.CloseAction(action, _ea);
                if (r.Result == ButtonResult.OK)
                    Executed?.Invoke(this, action.Model);
                else
                    action.RemoveLastAction();
            });
        }
    }
}
