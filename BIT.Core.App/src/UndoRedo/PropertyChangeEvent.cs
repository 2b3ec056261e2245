/*
 * Records an object's property value so that it can be restored. Rollback writes the stored value
 * back and returns a new event holding the value it replaced, so repeated rollbacks swap values
 * back and forth. The property is found by reflection among public and non-public instance
 * properties.
 */
using System;
using System.Reflection;

namespace BIT.Core.App.UndoRedo
{
    public sealed class PropertyChangeEvent : BaseEvent
    {
        public object TargetObject { get; private set; }

        public string PropertyName { get; private set; }

        public object PropertyValue { get; private set; }

        public PropertyChangeEvent(object target, string propertyName, object propertyValue = null)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            this.TargetObject = target;
            this.PropertyName = propertyName;

            // A null value means "read the current one", so null itself cannot be recorded. If no
            // property matches the name, this read throws.
            this.PropertyValue = propertyValue ?? this.PropertyInfo().GetValue(target);
        }

        protected internal override BaseEvent Rollback()
        {
            // Built before SetValue, so it captures the value about to be overwritten.
            PropertyChangeEvent reverseEvent = new PropertyChangeEvent(this.TargetObject, this.PropertyName);

            var property = this.PropertyInfo();
            // A read-only property is left unchanged, but the reverse event is still returned.
            if (property.CanWrite)
            {
                property.SetValue(this.TargetObject, this.PropertyValue);
            }

            return reverseEvent;
        }

        private PropertyInfo PropertyInfo()
        {
            return this.TargetObject.GetType().GetProperty(this.PropertyName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        }
    }
}
