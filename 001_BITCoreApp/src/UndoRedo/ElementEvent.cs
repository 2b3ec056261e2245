using System.Collections;

namespace BIT.Core.App.UndoRedo
{
    /// <summary>
    /// An element added to or removed from a collection at an index.
    /// </summary>
    internal sealed class ElementEvent : BaseEvent
    {
        private readonly IList _collection;
        private readonly int _index;
        private readonly bool _isAddition;
        private readonly object _element;

        internal ElementEvent(IList collection, int index, bool isAddition, object element = null)
        {
            _collection = collection;
            _index = index;
            _isAddition = isAddition;
            _element = element;
        }

        protected internal override BaseEvent Rollback()
        {
            if (_isAddition)
            {
                var element = _collection[_index];
                _collection.RemoveAt(_index);
                return new ElementEvent(_collection, _index, false, element);
            }
            _collection.Insert(_index, _element);
            return new ElementEvent(_collection, _index, true);
        }
    }
}
