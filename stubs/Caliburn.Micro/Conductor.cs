// Stand-in for Caliburn.Micro: Conductor<T>.Collection.AllActive and .OneActive, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro
{
    /// <summary>
    /// Lets a conducted screen close itself through its conductor (Screen.TryClose).
    /// </summary>
    internal interface IConductorBase
    {
        void CloseItem(object item);
    }

    /// <summary>
    /// A screen that owns child screens in <see cref="Items"/>: a child added to Items gets this
    /// conductor as Parent and is activated and deactivated by it.
    /// </summary>
    public abstract class ConductorBase<T> : Screen, IConductorBase where T : class
    {
        protected ConductorBase()
        {
            Items = new BindableCollection<T>();
        }

        public BindableCollection<T> Items { get; }

        public abstract void ActivateItem(T item);

        public abstract void DeactivateItem(T item, bool close);

        /// <summary>
        /// Adds the item to Items if it is not there yet and makes this conductor its parent.
        /// </summary>
        protected virtual void EnsureItem(T newItem)
        {
            if (newItem == null)
            {
                return;
            }
            if (!Items.Contains(newItem))
            {
                Items.Add(newItem);
            }
            if (newItem is Screen screen)
            {
                screen.Parent = this;
            }
        }

        /// <summary>
        /// The conductor may close when every item agrees.
        /// </summary>
        public override void CanClose(Action<bool> callback)
        {
            bool result = true;
            foreach (Screen screen in Items.OfType<Screen>().ToList())
            {
                bool itemResult = false;
                screen.CanClose(answer => itemResult = answer);
                result &= itemResult;
            }
            callback(result);
        }

        void IConductorBase.CloseItem(object item)
        {
            if (item is T typed && item is Screen screen)
            {
                screen.CanClose(canClose =>
                {
                    if (canClose)
                    {
                        DeactivateItem(typed, true);
                    }
                });
            }
        }

        protected static void ActivateScreen(T item)
        {
            (item as Screen)?.Activate();
        }

        protected static void DeactivateScreen(T item, bool close)
        {
            (item as Screen)?.Deactivate(close);
        }
    }

    /// <summary>
    /// Holder of the collection conductors; only the nested types are used.
    /// </summary>
    public static class Conductor<T> where T : class
    {
        public static class Collection
        {
            /// <summary>
            /// Every item is active while the conductor is active. Closing the conductor closes
            /// and removes all items.
            /// </summary>
            public class AllActive : ConductorBase<T>
            {
                public override void ActivateItem(T item)
                {
                    if (item == null)
                    {
                        return;
                    }
                    EnsureItem(item);
                    if (IsActive)
                    {
                        ActivateScreen(item);
                    }
                }

                public override void DeactivateItem(T item, bool close)
                {
                    if (item == null)
                    {
                        return;
                    }
                    DeactivateScreen(item, close);
                    if (close)
                    {
                        Items.Remove(item);
                    }
                }

                /// <summary>
                /// An item added while the conductor is active is activated at once.
                /// </summary>
                protected override void EnsureItem(T newItem)
                {
                    base.EnsureItem(newItem);
                    if (newItem != null && IsActive)
                    {
                        ActivateScreen(newItem);
                    }
                }

                protected override void OnActivate()
                {
                    base.OnActivate();
                    foreach (T item in Items.ToList())
                    {
                        ActivateScreen(item);
                    }
                }

                protected override void OnDeactivate(bool close)
                {
                    base.OnDeactivate(close);
                    foreach (T item in Items.ToList())
                    {
                        DeactivateScreen(item, close);
                    }
                    if (close)
                    {
                        Items.Clear();
                    }
                }
            }

            /// <summary>
            /// Only <see cref="ActiveItem"/> is active; activating another item deactivates the
            /// previous one, which stays in Items. Closing the conductor closes all items.
            /// </summary>
            public class OneActive : ConductorBase<T>
            {
                private T activeItem;

                public T ActiveItem
                {
                    get { return activeItem; }
                    private set
                    {
                        activeItem = value;
                        NotifyOfPropertyChange(nameof(ActiveItem));
                    }
                }

                public override void ActivateItem(T item)
                {
                    if (item != null && ReferenceEquals(item, ActiveItem))
                    {
                        if (IsActive)
                        {
                            ActivateScreen(item);
                        }
                        return;
                    }
                    if (ActiveItem != null)
                    {
                        DeactivateScreen(ActiveItem, false);
                    }
                    EnsureItem(item);
                    ActiveItem = item;
                    if (item != null && IsActive)
                    {
                        ActivateScreen(item);
                    }
                }

                /// <summary>
                /// Closing the active item removes it and activates the first remaining item.
                /// </summary>
                public override void DeactivateItem(T item, bool close)
                {
                    if (item == null)
                    {
                        return;
                    }
                    DeactivateScreen(item, close);
                    if (close)
                    {
                        Items.Remove(item);
                        if (ReferenceEquals(item, ActiveItem))
                        {
                            activeItem = null;
                            ActivateItem(Items.FirstOrDefault());
                        }
                    }
                }

                protected override void OnActivate()
                {
                    base.OnActivate();
                    if (ActiveItem != null)
                    {
                        ActivateScreen(ActiveItem);
                    }
                }

                protected override void OnDeactivate(bool close)
                {
                    base.OnDeactivate(close);
                    if (close)
                    {
                        foreach (T item in Items.ToList())
                        {
                            DeactivateScreen(item, true);
                        }
                        Items.Clear();
                        ActiveItem = null;
                    }
                    else if (ActiveItem != null)
                    {
                        DeactivateScreen(ActiveItem, false);
                    }
                }
            }
        }
    }
}
