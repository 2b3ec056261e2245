using BIT.Sec.Domain;
using BIT.Sec.UI.ViewModels;
using BIT.Sec.UI.Views;
using Prism.Events;
using Prism.Services.Dialogs;
using System.Windows;

namespace BIT.Sec.UI
{
    /// <summary>
    /// The program: it sets up the event aggregator, the dialogs and the file data service, and shows
    /// the profile editor in the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var ea = new EventAggregator();
            var dialogService = new DialogService();
            dialogService.RegisterDialog<ParamDialogView, ParamDialogViewModel>();
            var assembly = new SecAssemblyViewModel(ea, dialogService, new SecFileDataService());
            MainWindow = new MainWindow(new MainWindowViewModel(ea, assembly));
            MainWindow.Show();
        }
    }
}
