/*
 * Builds the tree nodes for a profile's conjunctions. SecConjContainerVN reads the profile's
 * Conjunctions collection and creates one SecConjVN per item, handing each the same profile and
 * dialog service. A conjunction node shows its contour point and radius as read-only unsigned
 * values. Its suppression flag can be edited, and its menu has a single delete command.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Сопряжения")]
    public class SecConjContainerVN : SecViewNodeBase<SecConjunctionWr>
    {

        public SecConjContainerVN(SecProfileWr model, IDialogService dialogService) : base(null, model.Conjunctions, model, dialogService)
        {

        }

        /// <summary>
        /// Clears the old child nodes first, then adds one node for each conjunction returned by
        /// GetCollection.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecConjVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }

    }

    public class SecConjVN : SecViewNodeBase<SecConjunctionWr>
    {

        public SecConjVN(SecConjunctionWr conjunction, SecProfileWr profile, IDialogService dialogService) : base(conjunction, profile.Conjunctions, profile, dialogService)
        {
        }

        /// <summary>
        /// The command gets the profile, the conjunction and the dialog service.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            var result = new ObservableCollection<MenuItemViewModel>();
            result.Add(new MenuItemViewModel("Удалить", new PrfDeleteConjCommand(_profile, _model, _dialogService)));
            return result;
        }

        [Category("Общие")]
        [DisplayName("Подавление")]
        [Description("Подавление объекта")]
        public bool IsSupressed { get => Get<bool>(); set => Set(value); }

        /* SecConjunctionWr specific members */

        [Category("Сопряжение")]
        [DisplayName("Точка сопряжения")]
        [Description("Точка контура для сопряжения")]
        [ReadOnly(true)]
        public uint Point => Get<uint>();

        /// <summary>
        /// The radius is read-only here and is held as a whole unsigned number.
        /// </summary>
        [Category("Сопряжение")]
        [DisplayName("Радиус")]
        [Description("Параметр радиуса сопряжения")]
        [ReadOnly(true)]
        public uint Radius => Get<uint>();

    }
}
