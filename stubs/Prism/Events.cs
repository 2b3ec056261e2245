// Stand-in for Prism's event aggregator (see Mvvm.cs): one event object per type, and subscribers
// called in order of subscription on the publishing thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>Hands out one instance of each event type.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            if (!_events.TryGetValue(typeof(TEventType), out var ev))
                _events[typeof(TEventType)] = ev = new TEventType();
            return (TEventType)ev;
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    /// <summary>An event with a payload of type T.</summary>
    public class PubSubEvent<T> : EventBase
    {
        private readonly List<(Action<T> Action, SubscriptionToken Token)> _subscribers = new();

        public SubscriptionToken Subscribe(Action<T> action)
        {
            var token = new SubscriptionToken();
            _subscribers.Add((action, token));
            return token;
        }

        public void Unsubscribe(Action<T> action)
        {
            _subscribers.RemoveAll(s => s.Action == action);
        }

        /// <summary>A subscriber may (un)subscribe while it runs: a snapshot is called.</summary>
        public void Publish(T payload)
        {
            foreach (var s in _subscribers.ToArray()) s.Action(payload);
        }
    }
}
