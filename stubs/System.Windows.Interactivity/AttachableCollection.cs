// Stand-in for System.Windows.Interactivity: the collections of triggers, actions and behaviors of an element, written from this repository's callers.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A list of attached objects that attaches every item to the collection's element, also items
    /// added after the collection itself was attached.
    /// </summary>
    public abstract class AttachableCollection<T> : Collection<T>, IAttachedObject where T : class, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another element.");
            }
            AssociatedObject = dependencyObject;
            foreach (T item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (T item in this)
            {
                item.Detach();
            }
            AssociatedObject = null;
        }

        /// <summary>
        /// This stub accepts an item that is already in the collection, unlike
        /// System.Windows.Interactivity, which throws InvalidOperationException when the same
        /// instance is added twice.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (AssociatedObject != null)
            {
                item.Attach(AssociatedObject);
            }
        }

        protected override void SetItem(int index, T item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            if (AssociatedObject != null)
            {
                item.Attach(AssociatedObject);
            }
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.Detach();
            }
            base.ClearItems();
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
    }

    public class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
    }
}
