/*
 * Delivers messages by type: Publish walks the subscribers in subscription order and calls Handle
 * on each one implementing IListen<T>, where T is the message's compile-time type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.ViewModel
{
    public class EventAggregator
    {
        List<IListen> subscribers = new List<IListen>();
        public void Subscribe(IListen model)
        {
            subscribers.Add(model);
        }

        public void Unsubscribe(IListen model)
        {
            // Remove drops only the first matching entry, so a model subscribed twice stays
            // subscribed once.
            subscribers.Remove(model);
        }
        public void Publish<T>(T message)
        {
            foreach (var model in subscribers.OfType<IListen<T>>())
            {
                model.Handle(message);
            }
        }
    }
}
