/*
 * Presents a profile's sketch entities as tree nodes. SecEntityGroupVN holds the entities that
 * share one Group number. It takes them as a new collection filtered from profile.Entities when it
 * is built, and it creates one SecEntityVN per entity. Its delete command gets that group number.
 * SecEntityVN computes read-only coordinate and length strings from the entity type and its point
 * or parameter ids. It asks the profile to turn those ids into values, and it shows "-" when a
 * value does not apply.
 */
using BIT.Core.Domain.Geometry;
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Commands;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BIT.Sec.UI.ViewModels
{
    [DisplayName("Эскиз")]
    public class SecEntityGroupVN : SecViewNodeBase<SecEntityWr>
    {

        /// <summary>
        /// The group number this node stands for. It is passed to PrfDeleteGroupCommand so the
        /// command knows which group to remove.
        /// </summary>
        private uint _group;

        /// <summary>
        /// The filtered collection is a new ObservableCollection copied from the matching entities
        /// when the node is built. Entities added to the profile later do not appear in it by
        /// themselves.
        /// </summary>
        public SecEntityGroupVN(SecProfileWr profile, IDialogService dialogService, uint group) : base(null,
            new ObservableCollection<SecEntityWr>(profile.Entities.Where(e => e.Group==group).ToList()),
            profile, dialogService) 
        {
            this._group = group;
        }

        protected override void UpdateChildren()
        {
            this.Children.Clear();
            foreach (var model in this.GetCollection())
            {
                var child = new SecEntityVN(model, _profile, this._dialogService);
                this.Children.Add(child);
            }
            this.RaisePropertyChanged("Children");
        }

        /// <summary>
        /// The only menu entry deletes the whole group, using the stored group number.
        /// </summary>
        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Удалить", new PrfDeleteGroupCommand(_profile, _dialogService, this._group))
            };
        }

    }

    public class SecEntityVN : SecViewNodeBase<SecEntityWr>
    {

        public SecEntityVN(SecEntityWr model, SecProfileWr profile, IDialogService dialogService) : base(model, profile.Entities, profile, dialogService)
        {

        }

        protected override ObservableCollection<MenuItemViewModel> GetCommands()
        {
            return new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel("Удалить", new PrfDeleteEntityCommand(_model, _profile, _dialogService))
            };
        }

        /// <summary>
        /// For a Point, X reads the solver parameter value behind Param0. For a Circle, X is the X
        /// of Point0. In every other case, and when the id is 0, the result is "-".
        /// </summary>
        [Category("Геометрия")]
        [DisplayName("X")]
        [Description("Координата X")]
        [ReadOnly(true)]
        public string X =>  this.Model.EType == EntityType.Point && Model.Param0 != 0 ? _profile.GetSlvsParamValue(Model.Param0).ToString() : 
                           (this.Model.EType == EntityType.Circle && Model.Point0 != 0 ? _profile.GetX(Model.Point0).ToString() : "-");

        /// <summary>
        /// Mirrors X, using Param1 for a Point and GetY of Point0 for a Circle.
        /// </summary>
        [Category("Геометрия")]
        [DisplayName("Y")]
        [Description("Координата Y")]
        [ReadOnly(true)]
        public string Y => this.Model.EType == EntityType.Point && Model.Param1 != 0 ? _profile.GetSlvsParamValue(Model.Param1).ToString() :
                          (this.Model.EType == EntityType.Circle && Model.Point0 != 0 ? _profile.GetY(Model.Point0).ToString() : "-");

        /// <summary>
        /// Start X of a segment. It is only filled in when the entity is a Segment with a non-zero
        /// Point0; otherwise the result is "-". Y1, X2 and Y2 follow the same rule, with X2 and Y2
        /// taking their values from Point1.
        /// </summary>
        [Category("Геометрия")]
        [DisplayName("Xн")]
        [Description("Координата X (нач.)")]
        [ReadOnly(true)]
        public string X1 => this.Model.EType == EntityType.Segment && Model.Point0 != 0 ? _profile.GetX(Model.Point0).ToString() : "-";

        [Category("Геометрия")]
        [DisplayName("Yн")]
        [Description("Координата Y (нач.)")]
        [ReadOnly(true)]
        public string Y1 => this.Model.EType == EntityType.Segment && Model.Point0 != 0 ? _profile.GetY(Model.Point0).ToString() : "-";

        [Category("Геометрия")]
        [DisplayName("Xк")]
        [Description("Координата X (кон.)")]
        [ReadOnly(true)]
        public string X2 => this.Model.EType == EntityType.Segment && Model.Point1 != 0 ? _profile.GetX(Model.Point1).ToString() : "-";

        [Category("Геометрия")]
        [DisplayName("Yк")]
        [Description("Координата Y (кон.)")]
        [ReadOnly(true)]
        public string Y2 => this.Model.EType == EntityType.Segment && Model.Point1 != 0 ? _profile.GetY(Model.Point1).ToString() : "-";

        [Category("Геометрия")]
        [DisplayName("L")]
        [Description("Длина")]
        [ReadOnly(true)]
        public string L
        {
            get
            {
                // The length needs a Segment with both endpoint ids non-zero. If either id is 0,
                // the result is "-".
                if (this.Model.EType == EntityType.Segment && Model.Point0 != 0 && Model.Point1 != 0)
                {
                    var x0 = _profile.GetX(Model.Point0); 
                    var x1 = _profile.GetX(Model.Point1); 
                    var y0 = _profile.GetY(Model.Point0); 
                    var y1 = _profile.GetY(Model.Point1);
                    var p1 = new Point(x0, y0);
                    var p2 = new Point(x1, y1);
                    // The length is that of the difference p1 - p2. For endpoints (3,4) and (0,0),
                    // that difference is (3,4). The result is turned into text with ToString.
                    return (p1 - p2).GetLength().ToString();
                }
                else
                {
                    return "-";
                }
            }
        }

    }
}
