using System.ComponentModel;

namespace Common.Collection
{
    /// <summary>
    /// This collection implement aggregation patter for item properties event
    /// </summary>
    public interface IItemAwareCollection
    {
        /// <summary>
        /// property event raising from the items
        /// </summary>
        event ItemPropertyChangedEventHandler ItemPropertyChanged;
    }

    /// <summary>
    /// Same signature as PropertyChangedEventHandler, but sender is the forwarding collection.
    /// </summary>
    public delegate void ItemPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
