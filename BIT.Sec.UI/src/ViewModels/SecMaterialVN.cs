/*
 * Builds the tree nodes for a profile's materials. The container takes its items from the
 * profile's Materials and creates one SecMaterialVN per material. It offers a command to add a
 * material. Each material node exposes the elastic modulus, Poisson's ratio and yield strength as
 * editable doubles. Each node also subscribes to the material's PropertyChanged and offers an edit
 * command.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    [Category("Свойства")]
    [DisplayName("Материалы")]
    [Description("Свойства Материала")]
    public class SecMaterialContainerVN : SecViewNodeBase<SecMaterialWr>
    {
        public SecMaterialContainerVN(SecProfileWr profile, IDialogService dialogService) : base(null, profile.Materials, profile, dialogService)
        {

        }

        /// <summary>
        /// Clears and rebuilds the child list. It then raises a notification for Children so
        /// bindings read the collection again.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecMaterialVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
            this.RaisePropertyChanged("Children");
        }

        /// <summary>
        /// The add command gets only the profile and the dialog service, since no material exists
        /// yet.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Добавить материал", new PrfAddMaterialCommand(_profile, _dialogService))
            };
        }

    }

    public class SecMaterialVN : SecViewNodeBase<SecMaterialWr>
    {
        public SecMaterialVN(SecMaterialWr material, SecProfileWr profile, IDialogService dialogService) : base(material, profile.Materials, profile, dialogService)
        {
            // Forwards changes made on the material wrapper itself to model_PropertyChanged. This
            // covers changes that do not go through this node's setters, such as those made by the
            // edit command.
            material.PropertyChanged += model_PropertyChanged;
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            var commands = new ObservableCollection<MenuItemViewModel>();
            // The edit command gets the material, the profile and the dialog service.
            commands.Add(new MenuItemViewModel("Редактировать", new PrfModifyMaterialCommand(_model, _profile, _dialogService)));
            return commands;
        }

        /// <summary>
        /// The property name is used as it stands to read and write the wrapper's value through Get
        /// and Set.
        /// </summary>
        [Category("Материал")]
        [DisplayName("E")]
        [Description("Модуль упругости")]
        public double Elastic_modulus { get => Get<double>(); set => Set(value); }

        [Category("Материал")]
        [DisplayName("v")]
        [Description("Коэффициент Пуассона")]
        public double Poissons_ratio { get => Get<double>(); set => Set(value); }

        [Category("Материал")]
        [DisplayName("R")]
        [Description("Предел прочности")]
        public double Yield_strength { get => Get<double>(); set => Set(value); }
    }
}
