using System.Collections.Generic;

namespace BIT.Core.App.UndoRedo
{
    /// <summary>
    /// The events recorded between BeginBatch and EndBatch, undone as one step.
    /// </summary>
    internal sealed class BatchEvent : BaseEvent
    {
        internal readonly List<BaseEvent> Events = new List<BaseEvent>();

        protected internal override BaseEvent Rollback()
        {
            // The last change is rolled back first; the reverse batch therefore replays in the
            // original order.
            var reverse = new BatchEvent();
            for (int i = Events.Count - 1; i >= 0; i--)
                reverse.Events.Add(Events[i].Rollback());
            return reverse;
        }
    }
}
