/*
 * Combines revertible change tracking and property-change notification with a flag telling whether
 * the object's current state is valid.
 */
using System.ComponentModel;

namespace BIT.Core.App.Wrapper
{
    public interface IValidatableTrackingObject : IRevertibleChangeTracking, INotifyPropertyChanged
    {
        bool IsValid { get; }
    }
}
