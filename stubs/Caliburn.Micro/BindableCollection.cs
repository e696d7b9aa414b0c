// Stand-in for Caliburn.Micro: BindableCollection, written from this repository's callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Caliburn.Micro
{
    /// <summary>
    /// An observable collection with range operations. Each added or removed item raises its own
    /// CollectionChanged event, so overrides of OnCollectionChanged see every item in NewItems/OldItems.
    /// </summary>
    public class BindableCollection<T> : ObservableCollection<T>
    {
        public BindableCollection()
        {
        }

        public BindableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public virtual void AddRange(IEnumerable<T> items)
        {
            foreach (T item in new List<T>(items))
            {
                Add(item);
            }
        }

        public virtual void RemoveRange(IEnumerable<T> items)
        {
            foreach (T item in new List<T>(items))
            {
                Remove(item);
            }
        }
    }
}
