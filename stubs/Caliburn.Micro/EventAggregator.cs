// Stand-in for Caliburn.Micro: the event aggregator (IHandle, IEventAggregator, EventAggregator, PublishOnUIThread), written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// Marker for subscribers; implement <see cref="IHandle{TMessage}"/> to receive messages.
    /// </summary>
    public interface IHandle
    {
    }

    /// <summary>
    /// Receives every published message of type <typeparamref name="TMessage"/> or of a type derived from it.
    /// </summary>
    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        /// <summary>
        /// Delivers the message to the subscribers; marshal runs the delivery (e.g. on the UI thread).
        /// </summary>
        void Publish(object message, Action<Action> marshal);
    }

    /// <summary>
    /// Delivers a published message synchronously to every subscriber that implements
    /// <see cref="IHandle{TMessage}"/> for the message's type or a base type or interface of it.
    /// Subscribers are held weakly, so a view model that is no longer used stops receiving.
    /// The subscriber list is copied before delivery, so a handler may subscribe or unsubscribe
    /// while a message is delivered; the change applies from the next message on.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public virtual void Subscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (subscribers)
            {
                if (subscribers.Any(reference => ReferenceEquals(reference.Target, subscriber)))
                {
                    return;
                }
                subscribers.Add(new WeakReference(subscriber));
            }
        }

        public virtual void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (subscribers)
            {
                subscribers.RemoveAll(reference => ReferenceEquals(reference.Target, subscriber) || !reference.IsAlive);
            }
        }

        public virtual void Publish(object message, Action<Action> marshal)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            if (marshal == null)
            {
                throw new ArgumentNullException(nameof(marshal));
            }

            List<object> targets;
            lock (subscribers)
            {
                subscribers.RemoveAll(reference => !reference.IsAlive);
                targets = subscribers.Select(reference => reference.Target).Where(target => target != null).ToList();
            }

            Type messageType = message.GetType();
            marshal(() =>
            {
                foreach (object target in targets)
                {
                    foreach (MethodInfo handle in GetHandleMethods(target.GetType(), messageType))
                    {
                        try
                        {
                            handle.Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException ex) when (ex.InnerException != null)
                        {
                            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The Handle methods of every IHandle&lt;T&gt; of the subscriber type whose T accepts the message type.
        /// </summary>
        private static IEnumerable<MethodInfo> GetHandleMethods(Type subscriberType, Type messageType)
        {
            return subscriberType.GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                            && i.GetGenericArguments()[0].IsAssignableFrom(messageType))
                .Select(i => i.GetMethod("Handle"));
        }
    }

    public static class EventAggregatorExtensions
    {
        /// <summary>
        /// Publishes on the UI thread once the bootstrapper has started (waiting for the handlers),
        /// and on the calling thread when there is no UI dispatcher, e.g. in tests.
        /// </summary>
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }
    }
}
