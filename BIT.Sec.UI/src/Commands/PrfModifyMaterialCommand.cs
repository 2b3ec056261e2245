/*
 * Command that edits a material through a dialog. Execute copies the material's name, elastic
 * modulus, yield strength and Poisson's ratio into a dialog object and opens ParamDialogView with
 * it as InputObject. When the dialog closes with OK, the values in the returned OutputObject are
 * written back into the material.
 */
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.ViewModels;
using Prism.Services.Dialogs;
using System;

namespace BIT.Sec.UI.Commands
{
   public class PrfModifyMaterialCommand : PrfBaseCommand
   {
      private readonly SecMaterialWr _model;
      public uint Result;

      public PrfModifyMaterialCommand(SecMaterialWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
      {
         _model = model ?? throw new ArgumentNullException(this.GetType().Name + ": model");
      }

      public override void Execute(object parameter)
      {
         ViewModels.Параметры_материала pm = new()
         {
            Name = _model.Name,
            E = _model.Elastic_modulus,
            Ry = _model.Yield_strength,
            v = _model.Poissons_ratio
         };
         DialogParameters parameters = new();
         parameters.Add("InputObject", pm);

         // Show does not block, so Execute returns before the user answers, and the material
         // changes only inside this callback.
         _dialogService.Show("ParamDialogView", parameters, r =>
         {
            if (r.Result == ButtonResult.OK)
            {
               object obj = r.Parameters.GetValue<object>("OutputObject");
               // Values are written back only on OK and only when the output has the expected
               // type; any other result leaves the material as it was.
               if (obj is not null && obj is ViewModels.Параметры_материала)
               {
                  ViewModels.Параметры_материала m = obj as ViewModels.Параметры_материала;
                  _model.Name = m.Name;
                  _model.Elastic_modulus = m.E;
                  _model.Poissons_ratio = m.v;
                  _model.Yield_strength = m.Ry;
               }
            }
         });
      }
   }
}
