// Stand-in for System.Windows.Interactivity: the base of triggers (used by Common's KeyTrigger and Caliburn's Message.Attach), written from this repository's callers.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A trigger attached to an element. A derived trigger hooks an event of
    /// <see cref="AssociatedObject"/> in <see cref="OnAttached"/>, unhooks it in
    /// <see cref="OnDetaching"/>, and calls <see cref="InvokeActions"/> when it fires.
    /// </summary>
    public abstract class TriggerBase : DependencyObject, IAttachedObject
    {
        protected TriggerBase()
        {
            Actions = new TriggerActionCollection();
        }

        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// The actions run when the trigger fires; they are attached to the same element as the trigger.
        /// </summary>
        public TriggerActionCollection Actions { get; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The trigger is already attached to another element.");
            }
            AssociatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            OnDetaching();
            Actions.Detach();
            AssociatedObject = null;
        }

        /// <summary>
        /// Runs every action in order with the given parameter.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in new System.Collections.Generic.List<TriggerAction>(Actions))
            {
                action.CallInvoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
