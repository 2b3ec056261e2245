/*
 * Defines the handler signature for Mementor change notifications, which receives the sender and
 * the change details.
 */
namespace BIT.Core.App.UndoRedo
{
    public delegate void MementorChanged(Mementor sender, MementorChangedEventArgs args);
}
