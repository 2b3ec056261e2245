/*
 * Command that edits a user parameter through ParamDialogView. Execute packs the parameter's name,
 * description, public flag, formula and value into a dialog object and passes it as InputObject.
 * When the dialog closes with OK, fields from the returned OutputObject are copied back onto the
 * wrapped parameter. Nothing is changed if the dialog is cancelled.
 */
using BIT.Core.UI.Commands;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.ViewModels.DialogParameters;
using Prism.Services.Dialogs;
using System;

namespace BIT.Sec.UI.Commands
{
   public class PrfModifyParamCommand : PrfBaseCommand
   {
      private readonly SecParamWr _model;
      public uint Result;

      public PrfModifyParamCommand(SecParamWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
      {
         _model = model ?? throw new ArgumentNullException(this.GetType().Name + ": model");
      }

      public override void Execute(object parameter)
      {
         // The dialog receives Value along with the other fields, but the write-back below assigns
         // only name, description, public flag and formula.
         Параметр p = new Параметр
                      {
                         Name = _model.Name,
                         Description = _model.Description,
                         IsPublic = _model.IsPublic,
                         Formula = _model.Formula,
                         Value = _model.Value
                      };
         DialogParameters parameters = new();
         parameters.Add("InputObject", p);

         // Show does not block, so Execute returns at once and the parameter is updated later from
         // this callback.
         _dialogService.Show("ParamDialogView", parameters, r =>
                                                            {
                                                               if (r.Result == ButtonResult.OK)
                                                               {
                                                                  object obj = r.Parameters.GetValue<object>("OutputObject");
                                                                  // A null output, or an output of any other type, is
                                                                  // ignored and the parameter keeps its current
                                                                  // fields.
                                                                  if (obj is not null && obj is Параметр)
                                                                  {
                                                                     Параметр m = obj as Параметр;
                                                                     _model.Name = m.Name;
                                                                     _model.Description = m.Description;
                                                                     _model.IsPublic = m.IsPublic;
                                                                     _model.Formula = m.Formula;
                                                                  }
                                                               }
                                                            });
      }
   }
}
