/*
 * Builds the tree nodes for a profile's actions. SecActionContainerVN wraps the profile's Actions
 * collection and makes one SecActionVN child per action. Each child shows the action's type as
 * read-only text and lets the suppression flag be edited. A child's context menu offers a delete
 * command, which gets the profile, the action and the dialog service. The container's own menu is
 * empty.
 */
using BIT.Core.Domain;
using BIT.Core.UI;
using BIT.Core.UI.ViewModels;
using BIT.Core.UI.Interfaces;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    [Category("Свойства")]
    [DisplayName("Действия")]
    [Description("Свойства Действия")]
    public class SecActionContainerVN : SecViewNodeBase<SecActionWr>
    {

        public SecActionContainerVN(SecProfileWr model, IDialogService dialogService) : base(null, model.Actions, model, dialogService)
        {

        }
      
        /// <summary>
        /// Rebuilds the child list from scratch. Clearing first keeps repeated calls from adding
        /// duplicate nodes. Each action gets its own node, and every node shares this container's
        /// profile and dialog service.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecActionVN(model, _profile, _dialogService);
                this.Children.Add(child);
            }
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }
        protected override string GetIconPath()
        {
            return base.GetIconPath();
        }
    }

    public class SecActionVN : SecViewNodeBase<SecActionWr>
    {
        /// <summary>
        /// A null collection is passed here, unlike the other leaf nodes, which pass the profile's
        /// matching list.
        /// </summary>
        public SecActionVN(SecActionWr action, SecProfileWr profile, IDialogService dialogService) : base(action, null, profile, dialogService)
        {
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            var commands = new ObservableCollection<MenuItemViewModel>();
            commands.Add(new MenuItemViewModel("Удалить", new PrfDeleteActionCommand(_profile, _model, _dialogService)));
            return commands;
        }

        /// <summary>
        /// Converts the stored ActionType value into display text through EnumService.ToName, so
        /// the grid shows a readable name.
        /// </summary>
        [Category("Общие")]
        [DisplayName("Тип")]
        [Description("Тип действия")]
        [ReadOnly(true)]
        public string AType => EnumService.ToName(Get<ActionType>());

        [Category("Общие")]
        [DisplayName("Подавление")]
        [Description("Подавление объекта")]
        public bool IsSupressed { get => Get<bool>(); set => Set(value); }

    }

}
