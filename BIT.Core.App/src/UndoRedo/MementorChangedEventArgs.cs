/*
 * Carries the BaseEvent involved in a change notification.
 */
namespace BIT.Core.App.UndoRedo
{
    public class MementorChangedEventArgs
    {
        public BaseEvent Event { get; set; }
    }
}
