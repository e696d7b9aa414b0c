// Stand-in for System.Windows.Interactivity: a trigger that fires on a named event, written from this repository's callers (Caliburn's "[Event X]" messages).
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Fires its actions when the associated element raises the event named <see cref="EventName"/>;
    /// the actions get the event arguments.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo hookedEvent;
        private Delegate handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            hookedEvent = AssociatedObject.GetType().GetEvent(EventName, BindingFlags.Instance | BindingFlags.Public);
            if (hookedEvent == null)
            {
                throw new ArgumentException(string.Format("{0} has no event named {1}.", AssociatedObject.GetType().Name, EventName));
            }
            // Any handler type of the (object sender, XxxEventArgs e) shape binds to OnEvent.
            handler = Delegate.CreateDelegate(hookedEvent.EventHandlerType, this, OnEventMethod);
            hookedEvent.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (hookedEvent != null)
            {
                hookedEvent.RemoveEventHandler(AssociatedObject, handler);
                hookedEvent = null;
                handler = null;
            }
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
