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

            if (e.OldItems != null)
            {
                foreach (object oldItem in e.OldItems)
                {
                    INotifyPropertyChanged old = oldItem as INotifyPropertyChanged;
                    if (null != old)
                        old.PropertyChanged -= OnItemPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (object newItem in e.NewItems)
                {
                    INotifyPropertyChanged item = newItem as INotifyPropertyChanged;
                    if (null != item)
                        item.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(this, e);
        }
    }
}
