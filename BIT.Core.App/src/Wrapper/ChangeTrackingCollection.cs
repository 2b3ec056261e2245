/*
 * Extends the value collection to wrapper items: each item is subscribed on insertion and
 * unsubscribed on removal, and its IsChanged or IsValid notifications are raised again by the
 * collection, so a parent watching it hears of changes inside items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BIT.Core.App.Wrapper
{
    /// <summary>
    /// Observable collection of wrappers: it is changed when items were added or removed or when
    /// any item is changed, and valid when every item is valid.
    /// </summary>
    public class ChangeTrackingCollection<T> : ChangeValueCollection<T>
        where T : class, IValidatableTrackingObject
    {
        public ChangeTrackingCollection(IEnumerable<T> items)
            : base(items)
        {
            // Items given to the base constructor do not pass through InsertItem, so they are
            // subscribed here.
            foreach (var item in this)
                item.PropertyChanged += ItemPropertyChanged;
        }

        public override bool IsChanged => base.IsChanged || this.Any(t => t.IsChanged);

        public override bool IsValid => this.All(t => t.IsValid);

        public override void AcceptChanges()
        {
            foreach (var item in this)
                item.AcceptChanges();
            base.AcceptChanges();
        }

        public override void RejectChanges()
        {
            // The base restores the list through RemoveItem and InsertItem, which move the
            // subscriptions; then each item reverts its own properties.
            base.RejectChanges();
            foreach (var item in this)
                item.RejectChanges();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= ItemPropertyChanged;
            base.RemoveItem(index);
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsChanged) || e.PropertyName == nameof(IsValid))
                OnPropertyChanged(new PropertyChangedEventArgs(e.PropertyName));
        }
    }
}
