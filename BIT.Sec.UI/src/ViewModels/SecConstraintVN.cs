/*
 * Builds the tree nodes for the profile's constraints, which live in the nested list
 * profile.Constraints.Constraints. The container rebuilds one SecConstraintVN per constraint and
 * then raises a change notification for Children. Each constraint node lets the suppression flag
 * and five string identifiers be edited: two points, two entities and a parameter. Each constraint
 * node has a delete command. The container's menu holds PrfAddMaterialCommand, labelled for adding
 * a material.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Ограничения")]
    public class SecConstraintContainerVN : SecViewNodeBase<SecConstraintWr>
    {

        public SecConstraintContainerVN(SecProfileWr profile, IDialogService dialogService) : base(null, profile.Constraints.Constraints, profile, dialogService)
        {

        }
        /// <summary>
        /// Holds the list from the most recent rebuild. It stays null until UpdateChildren has run.
        /// </summary>
        List<SecConstraintWr> _collection;
        /// <summary>
        /// Clears the old children and builds one node per constraint. It then raises an explicit
        /// notification for Children so that bindings read the collection again.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            _collection = this.GetCollection();
            foreach (var constraint in _collection)
            {
                var child = new SecConstraintVN(constraint, _profile, _dialogService);
                this.Children.Add(child);
            }
            this.RaisePropertyChanged("Children");
        }

        /// <summary>
        /// The menu's only command is PrfAddMaterialCommand. It receives the profile and the dialog
        /// service.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Добавить материал", new PrfAddMaterialCommand(_profile, _dialogService))
            };
        }

    }

    public class SecConstraintVN : SecViewNodeBase<SecConstraintWr>
    {

        public SecConstraintVN(SecConstraintWr model, SecProfileWr profile, IDialogService dialogService) : base(model, profile.Constraints.Constraints, profile, dialogService)
        {
        }

        /// <summary>
        /// The command is built with the constraint first and the profile second, which is the
        /// reverse of the bevel and conjunction commands.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Удалить", new PrfDeleteConstraintCommand(_model, _profile, _dialogService))
            };
        }

        [Category("Общие")]
        [DisplayName("Подавление")]
        [Description("Подавление объекта")]
        public bool IsSupressed { get => Get<bool>(); set => Set(value); }

        /* SecConstraintWr specific members */

        [Category("Ограничение")]
        [DisplayName("Точка A")]
        [Description("Идентификатор используемой точки A (при наличии)")]
        public string PointA { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Like PointA, this identifier is a plain string that can be edited. Set writes the value
        /// straight through to the wrapper.
        /// </summary>
        [Category("Ограничение")]
        [DisplayName("Точка B")]
        [Description("Идентификатор используемой точки B (при наличии)")]
        public string PointB { get => Get<string>(); set => Set(value); }

        [Category("Ограничение")]
        [DisplayName("Примитив A")]
        [Description("Идентификатор используемого примитива A (при наличии)")]
        public string EntityA { get => Get<string>(); set => Set(value); }

        [Category("Ограничение")]
        [DisplayName("Примитив B")]
        [Description("Идентификатор используемого примитива B (при наличии)")]
        public string EntityB { get => Get<string>(); set => Set(value); }

        [Category("Ограничение")]
        [DisplayName("Параметр")]
        [Description("Идентификатор используемого параметра (при наличии)")]
        public string Value { get => Get<string>(); set => Set(value); }

    }
}
