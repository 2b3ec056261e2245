/*
 * Stores one edit of a list so it can be reversed: Rollback applies the inverse edit and returns
 * an ElementEvent for it, so undo and redo alternate addition with removal, or replacement with
 * replacement.
 */
using System.Collections;

namespace BIT.Core.App.UndoRedo
{
    /// <summary>
    /// An element added to, removed from or replaced in a collection at an index.
    /// </summary>
    internal sealed class ElementEvent : BaseEvent
    {
        private readonly IList _collection;
        private readonly int _index;
        private readonly bool _isAddition;
        private readonly object _element;
        private readonly bool _isReplacement;

        internal ElementEvent(IList collection, int index, bool isAddition, object element = null, bool isReplacement = false)
        {
            _collection = collection;
            _index = index;
            _isAddition = isAddition;
            _element = element;
            _isReplacement = isReplacement;
        }

        /// <summary>
        /// Reference comparison on the list; Mementor uses it to see whether a step already touched
        /// this slot.
        /// </summary>
        internal bool IsAt(IList collection, int index) => _collection == collection && _index == index;

        protected internal override BaseEvent Rollback()
        {
            if (_isReplacement)
            {
                var replaced = _collection[_index];
                _collection[_index] = _element;
                return new ElementEvent(_collection, _index, false, replaced, true);
            }
            if (_isAddition)
            {
                // An addition stores no element, so the item is read before removal to let the
                // returned removal reinsert it.
                var element = _collection[_index];
                _collection.RemoveAt(_index);
                return new ElementEvent(_collection, _index, false, element);
            }
            _collection.Insert(_index, _element);
            return new ElementEvent(_collection, _index, true);
        }
    }
}
