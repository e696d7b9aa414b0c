/*
 * Bindable collection that also raises ItemPropertyChanged whenever a contained item raises
 * PropertyChanged. OnCollectionChanged keeps the subscriptions list in step with the contents: a
 * reset drops every handler and subscribes to the current items again, removed items are
 * unsubscribed and added ones subscribed. An item added twice is subscribed and listed twice, and
 * each removal undoes one of those.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Collection
{
    public class ItemAwareCollection<T> : BindableCollection<T>, IItemAwareCollection where T : INotifyPropertyChanged
    {
        public event ItemPropertyChangedEventHandler ItemPropertyChanged;

        protected readonly List<INotifyPropertyChanged> subscriptions;

        public ItemAwareCollection()
        {
            subscriptions = new List<INotifyPropertyChanged>();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // After a reset the old items are gone from the collection, so only this list can
                // still reach them to detach the handler.
                foreach (INotifyPropertyChanged subscribed in subscriptions)
                    subscribed.PropertyChanged -= OnItemPropertyChanged;
                subscriptions.Clear();

                foreach (T current in this)
                {
                    if (null != current)
                    {
                        current.PropertyChanged += OnItemPropertyChanged;
                        subscriptions.Add(current);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (object oldItem in e.OldItems)
                {
                    INotifyPropertyChanged old = oldItem as INotifyPropertyChanged;
                    if (null != old)
                    {
                        old.PropertyChanged -= OnItemPropertyChanged;
                        subscriptions.Remove(old);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object newItem in e.NewItems)
                {
                    INotifyPropertyChanged item = newItem as INotifyPropertyChanged;
                    if (null != item)
                    {
                        item.PropertyChanged += OnItemPropertyChanged;
                        subscriptions.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the item's event arguments with the collection, not the item, as sender;
        /// PropertyName tells which property changed but not on which item.
        /// </summary>
        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(this, e);
        }
    }
}
