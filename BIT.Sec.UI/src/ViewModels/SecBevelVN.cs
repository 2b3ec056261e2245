/*
 * Builds the tree nodes for a profile's bevels. SecBevelContainerVN takes its items from the
 * profile's Bevels collection and creates one SecBevelVN per bevel, passing on the shared profile
 * and dialog service. Each bevel node offers a delete command. It shows the contour point and the
 * lengths before and after it as read-only values, and its suppression flag can be edited.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Фаски")]
    public class SecBevelContainerVN : SecViewNodeBase<SecBevelWr>
    {

        public SecBevelContainerVN(SecProfileWr model, IDialogService dialogService) : base(null, model.Bevels, model, dialogService)
        {

        }

        /// <summary>
        /// Clears the list before rebuilding, so calling this again replaces the nodes instead of
        /// adding to them.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecBevelVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }

    }

    public class SecBevelVN : SecViewNodeBase<SecBevelWr>
    {
        public SecBevelVN(SecBevelWr bevel, SecProfileWr profile, IDialogService dialogService) : base(bevel, profile.Bevels, profile, dialogService)
        {
        }

        /// <summary>
        /// The delete command gets the profile, the bevel and the dialog service, so the command
        /// can remove this item from the profile.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            var result = new ObservableCollection<MenuItemViewModel>();
            result.Add(new MenuItemViewModel("Удалить", new PrfDeleteBevelCommand(_profile, _model, _dialogService)));
            return result;
        }

        [Category("Общие")]
        [DisplayName("Подавление")]
        [Description("Подавление объекта")]
        public bool IsSupressed { get => Get<bool>(); set => Set(value); }

        /* SecBevelWr specific members */

        [Category("Фаска")]
        [DisplayName("Точка контура")]
        [Description("Точка контура для фаски")]
        [ReadOnly(true)]
        public uint Point => Get<uint>();

        /// <summary>
        /// The wrapper spells this member Lenght1. Its name is passed explicitly because it differs
        /// from this property's name. Length2 below works the same way with Lenght2.
        /// </summary>
        [Category("Фаска")]
        [DisplayName("Длина до")]
        [Description("Длина фаскуи до точки")]
        [ReadOnly(true)]
        public uint Length1 => Get<uint>(nameof(SecBevelWr.Lenght1));

        [Category("Фаска")]
        [DisplayName("Длина после")]
        [Description("Длина фаски после точки")]
        [ReadOnly(true)]
        public uint Length2 => Get<uint>(nameof(SecBevelWr.Lenght2));

    }
}
