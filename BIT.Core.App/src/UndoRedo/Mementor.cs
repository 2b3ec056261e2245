using System.Collections;
using System.Collections.Generic;

namespace BIT.Core.App.UndoRedo
{
    /// <summary>
    /// Undo and redo history of property and collection changes. Changes recorded while a batch is
    /// open become one step; nothing is recorded while tracking is off or while a step is being
    /// undone or redone.
    /// </summary>
    public class Mementor
    {
        private readonly Stack<BaseEvent> _undoStack = new Stack<BaseEvent>();
        private readonly Stack<BaseEvent> _redoStack = new Stack<BaseEvent>();
        private BatchEvent _batch;
        private BatchEvent _replacements;
        private BaseEvent _added;

        public event MementorChanged Changed;

        public Mementor(bool isEnabled = true)
        {
            IsTrackingEnabled = isEnabled;
        }

        public bool IsTrackingEnabled { get; set; }

        public bool IsInBatch => _batch != null;

        public bool CanUndo => _undoStack.Count > 0;

        public bool CanRedo => _redoStack.Count > 0;

        /// <summary>
        /// Call before the property changes: with no value given the current one is recorded.
        /// </summary>
        public void PropertyChange(object target, string propertyName, object propertyValue = null)
        {
            if (IsTrackingEnabled)
                Add(new PropertyChangeEvent(target, propertyName, propertyValue));
        }

        public void ElementAdd(IList collection, int index)
        {
            if (IsTrackingEnabled)
                Add(new ElementEvent(collection, index, true));
        }

        public void ElementRemove(IList collection, int index, object element)
        {
            if (IsTrackingEnabled)
                Add(new ElementEvent(collection, index, false, element));
        }

        /// <summary>
        /// Call before the item at index is replaced. Outside a batch the replacement joins the step
        /// on top while that step takes replacements, or when that step was the last one added and
        /// already holds the same item (a shape being drawn); otherwise it starts a
        /// step that takes replacements. So a drag, with the solves it asks for, is one step.
        /// </summary>
        public void ElementReplace(IList collection, int index, object element)
        {
            if (!IsTrackingEnabled)
                return;
            var e = new ElementEvent(collection, index, false, element, true);
            var top = _batch == null && CanUndo ? _undoStack.Peek() as BatchEvent : null;
            if (top != null && (top == _replacements
                || top == _added && top.Events.Exists(t => (t as ElementEvent)?.IsAt(collection, index) == true)))
                top.Events.Add(e);
            else if (_batch != null)
                Add(e);
            else
                Add(top = new BatchEvent { Events = { e } });
            _replacements = top;
        }

        /// <summary>
        /// The step on top stops taking replacements (the drag has ended), so the next drag is a step
        /// of its own.
        /// </summary>
        public void EndReplacements()
        {
            _replacements = null;
            _added = null;
        }

        public void BeginBatch()
        {
            _batch = new BatchEvent();
        }

        /// <summary>
        /// An empty batch leaves the history as it was.
        /// </summary>
        public void EndBatch()
        {
            var batch = _batch;
            _batch = null;
            if (batch != null && batch.Events.Count > 0)
                Add(batch);
        }

        public void Undo()
        {
            if (CanUndo)
                Rollback(_undoStack, _redoStack);
        }

        public void Redo()
        {
            if (CanRedo)
                Rollback(_redoStack, _undoStack);
        }

        public void Reset()
        {
            _undoStack.Clear();
            _redoStack.Clear();
            _batch = null;
            _replacements = null;
            _added = null;
            Changed?.Invoke(this, new MementorChangedEventArgs());
        }

        private void Add(BaseEvent e)
        {
            if (_batch != null)
            {
                _batch.Events.Add(e);
                return;
            }
            _undoStack.Push(e);
            _redoStack.Clear();
            _replacements = null;
            _added = e;
            Changed?.Invoke(this, new MementorChangedEventArgs { Event = e });
        }

        private void Rollback(Stack<BaseEvent> from, Stack<BaseEvent> to)
        {
            var e = from.Pop();
            _replacements = null;
            _added = null;
            bool isTrackingEnabled = IsTrackingEnabled;
            IsTrackingEnabled = false;
            try
            {
                to.Push(e.Rollback());
            }
            finally
            {
                IsTrackingEnabled = isTrackingEnabled;
            }
            Changed?.Invoke(this, new MementorChangedEventArgs { Event = e });
        }
    }
}
