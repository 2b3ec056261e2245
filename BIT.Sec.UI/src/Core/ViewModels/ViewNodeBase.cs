using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace BIT.Core.UI.ViewModels
{
    /// <summary>
    /// A node of a tree view: its caption, its children and the commands of its context menu.
    /// </summary>
    public class ViewNodeBase : BindableBase
    {
        [Browsable(false)]
        public ObservableCollection<ViewNodeBase> Children { get; } = new ObservableCollection<ViewNodeBase>();

        /// <summary>
        /// The class's [DisplayName], else its name.
        /// </summary>
        [Browsable(false)]
        public virtual string Caption => GetType().GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? GetType().Name;

        /// <summary>
        /// The context menu, built anew on each read so that each command acts on the current model.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<MenuItemViewModel> Commands => GetCommands();

        /// <summary>
        /// Rebuilds Children from the model.
        /// </summary>
        protected virtual void UpdateChildren()
        {
        }

        protected virtual ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }

        protected virtual string GetIconPath()
        {
            return null;
        }
    }
}
