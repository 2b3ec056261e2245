using System.Windows.Input;

namespace BIT.Core.UI.ViewModels
{
    /// <summary>
    /// An item of a context menu.
    /// </summary>
    public class MenuItemViewModel
    {
        public MenuItemViewModel(string header, ICommand command)
        {
            Header = header;
            Command = command;
        }

        public string Header { get; }

        public ICommand Command { get; }
    }
}
