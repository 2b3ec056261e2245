namespace BIT.Core.App.UndoRedo
{
    /// <summary>
    /// One recorded change. Rolling it back restores the earlier state and returns the event that
    /// undoes the rollback, so undo and redo swap events.
    /// </summary>
    public abstract class BaseEvent
    {
        protected internal abstract BaseEvent Rollback();
    }
}
