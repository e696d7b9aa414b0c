// Stand-in for DevExpress.Xpf.Docking: the dock layout manager, written from this repository's callers.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Shows <see cref="LayoutRoot"/> over its whole area, with the <see cref="FloatGroups"/>
    /// laid over it (each at its own alignment, top right by default).
    /// </summary>
    /// <remarks>
    /// The panels stay where the XAML puts them: there is no drag docking here, so
    /// <see cref="ShowingDockHints"/> is declared for the views to attach to but never raised.
    /// </remarks>
    public class DockLayoutManager : ContentControl
    {
        public static readonly DependencyProperty LayoutRootProperty =
            DependencyProperty.Register(nameof(LayoutRoot), typeof(LayoutGroup), typeof(DockLayoutManager),
                new PropertyMetadata(null, OnLayoutRootChanged));

        private readonly System.Windows.Controls.Grid host = new System.Windows.Controls.Grid();

        public DockLayoutManager()
        {
            FloatGroups = new ObservableCollection<FloatGroup>();
            FloatGroups.CollectionChanged += OnFloatGroupsChanged;
            Content = host;
        }

        public event EventHandler<ShowingDockHintsEventArgs> ShowingDockHints;

        public LayoutGroup LayoutRoot
        {
            get { return (LayoutGroup)GetValue(LayoutRootProperty); }
            set { SetValue(LayoutRootProperty, value); }
        }

        public ObservableCollection<FloatGroup> FloatGroups { get; }

        private static void OnLayoutRootChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockLayoutManager)d;
            if (e.OldValue != null)
            {
                manager.host.Children.Remove((UIElement)e.OldValue);
            }
            if (e.NewValue != null)
            {
                // The root goes underneath the floating groups.
                manager.host.Children.Insert(0, (UIElement)e.NewValue);
            }
        }

        private void OnFloatGroupsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (FloatGroup group in e.OldItems)
                {
                    host.Children.Remove(group);
                }
            }
            if (e.NewItems != null)
            {
                foreach (FloatGroup group in e.NewItems)
                {
                    host.Children.Add(group);
                }
            }
        }
    }
}
