/*
 * Builds the tree nodes for a profile's contours. The container filters the profile's Contours and
 * leaves out every contour flagged IsSystem. It creates one SecContourVN per remaining contour.
 * Each contour node has a delete command. Its suppression and hole flags can be edited.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Контуры")]
    public class SecContourContainerVN : SecViewNodeBase<SecContourWr>
    {

        public SecContourContainerVN(SecProfileWr model, IDialogService dialogService) : base(null, model.Contours, model, dialogService)
        {

        }
        /// <summary>
        /// Keeps the filtered list from the last rebuild. It is null until UpdateChildren has run.
        /// </summary>
        List<SecContourWr> _collection;
        protected override void UpdateChildren()
        {
            this.Children.Clear();
            // Reads the profile's Contours directly instead of GetCollection, so it can skip
            // system contours. For example, with three contours of which one is a system contour,
            // two nodes are created.
            _collection = this._profile.Contours.Where(c => !c.IsSystem).ToList();
            foreach (var model in _collection)
            {
                var child = new SecContourVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }

    }

    public class SecContourVN : SecViewNodeBase<SecContourWr>
    {

        public SecContourVN(SecContourWr model, SecProfileWr profile, IDialogService dialogService) : base(model, profile.Contours, profile, dialogService)
        {

        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Удалить", new PrfDeleteContourCommand(_model, _profile, _dialogService))
            };
        }

        [Category("Общие")]
        [DisplayName("Подавление")]
        [Description("Подавление объекта")]
        public bool IsSupressed { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Marks the contour as a hole. Editing the flag writes it to the wrapper through Set.
        /// </summary>
        [Category("Контур")]
        [DisplayName("Отверстие")]
        [Description("Контур является отверстием")]
        public bool IsHole { get => Get<bool>(); set => Set(value); }

    }
}
