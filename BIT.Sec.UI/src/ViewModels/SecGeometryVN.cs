/*
 * Builds the top-level geometry node. It sorts the profile's entities by their Group number. A
 * group with exactly one entity becomes a plain SecEntityVN. A group with more than one becomes a
 * SecEntityGroupVN, and a group with no entities adds nothing. The caption shows the count from
 * GetGroupCount.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Геометрия")]
    public class SecGeometryVN : SecViewNodeBase<SecEntityWr>
    {

        public SecGeometryVN(SecProfileWr profile, IDialogService dialogService) : base(null, profile.Entities, profile, dialogService)
        {

        }

        protected override void UpdateChildren()
        {
            this.Children.Clear();
            var entities = this.GetCollection();
            // Walks group numbers from 1 up to GetGroupCount() + 1, which is the largest Group
            // value. For example, if the largest Group is 3, groups 1, 2 and 3 are visited. The
            // bound is evaluated again on every pass.
            for (uint group = 1; group <= (GetGroupCount() + 1); group++)
            {
                var groupEntities = entities.Where(e => e.Group == group);
                // Count() runs the filter again each time it is called. The two checks are
                // separate, so a group with no entities matches neither and is skipped.
                if (groupEntities.Count() == 1)
                {
                    var child = new SecEntityVN(groupEntities.FirstOrDefault(), _profile, this._dialogService);
                    this.Children.Add(child);
                }
                if (groupEntities.Count() > 1)
                {
                    var child = new SecEntityGroupVN(_profile, this._dialogService, group);
                    this.Children.Add(child);
                }
            }
        }

        public uint GetGroupCount()
        {
            var entities = this.GetCollection();
            if (entities == null || entities.Count == 0) return 0;
            // Gives the largest Group value minus one. For example, with groups 1 to 3 it returns
            // 2. An empty or null collection returns 0 instead.
            return entities.Max(r => r.Group) - 1;
        }

        [Browsable(false)]
        public override string Caption
        {
            // The caption is rebuilt on every read, so it reflects the current entities.
            get => $"Геометрия ({GetGroupCount()})";
        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>();
        }

    }


}
