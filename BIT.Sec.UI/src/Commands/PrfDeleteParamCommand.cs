/*
 * Command that asks the profile to delete one parameter by its Id and shows the base class's
 * cannot-delete message when the profile refuses.
 */
using BIT.Core.UI.Commands;
using BIT.Sec.App.Wrapper;
using Prism.Services.Dialogs;
using System;

namespace BIT.Sec.UI.Commands
{
   public class PrfDeleteParamCommand : PrfBaseCommand
   {
      private readonly SecParamWr _param;
      /// <summary>
      /// Outcome of the last Execute: false before any run, or after a refused delete.
      /// </summary>
      public bool Result;

      public PrfDeleteParamCommand(SecParamWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
      {
         _param = model ?? throw new ArgumentNullException(this.GetType().Name + ": model");
      }

      public override bool CanExecute(object parameter)
      {
         // Always enabled, because DeleteParam decides whether deletion is allowed when the
         // command runs.
         return true;
      }

      public override void Execute(object parameter)
      {
         Result = _profile.DeleteParam(_param.Id);
         if (!Result)
            ShowCannotDeleteMessage();
      }
   }
}
