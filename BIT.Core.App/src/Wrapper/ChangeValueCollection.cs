using BIT.Core.App.UndoRedo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace BIT.Core.App.Wrapper
{
    /// <summary>
    /// Observable collection of plain values (ids, names, solver parameters) that knows whether it
    /// differs from the values it started with. Additions, removals and replacements are recorded
    /// for undo.
    /// </summary>
    public class ChangeValueCollection<T> : ObservableCollection<T>, IValidatableTrackingObject
    {
        private List<T> _originalCollection;

        public ChangeValueCollection(IEnumerable<T> items)
            : base(items)
        {
            _originalCollection = this.ToList();
        }

        public virtual bool IsChanged => !this.SequenceEqual(_originalCollection);

        public virtual bool IsValid => true;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Add(item);
        }

        /// <summary>
        /// Returns true when every item was found and removed.
        /// </summary>
        public bool RemoveRange(IEnumerable<T> items)
        {
            bool removed = true;
            foreach (var item in items.ToList())
                removed = Remove(item) && removed;
            return removed;
        }

        public virtual void AcceptChanges()
        {
            _originalCollection = this.ToList();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsChanged)));
        }

        public virtual void RejectChanges()
        {
            Clear();
            AddRange(_originalCollection);
        }

        protected override void InsertItem(int index, T item)
        {
            UndoService.Instance.Mementor.ElementAdd(this, index);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UndoService.Instance.Mementor.ElementRemove(this, index, this[index]);
            base.RemoveItem(index);
        }

        /// <summary>
        /// A replacement by an equal item is not recorded.
        /// </summary>
        protected override void SetItem(int index, T item)
        {
            if (!Equals(this[index], item))
                UndoService.Instance.Mementor.ElementReplace(this, index, this[index]);
            base.SetItem(index, item);
        }

        /// <summary>
        /// Removes one item at a time so that each removal can be undone.
        /// </summary>
        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsChanged)));
        }
    }
}
