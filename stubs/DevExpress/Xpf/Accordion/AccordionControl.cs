// Stand-in for DevExpress.Xpf.Accordion: the accordion, written from this repository's callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Accordion
{
    /// <summary>
    /// A tree over ItemsSource: every item's children are read from the property named by
    /// <see cref="ChildrenPath"/> (none when it is null), and DisplayMemberPath or ItemTemplate
    /// show the items at every level. Unlike TreeView's, <see cref="SelectedItem"/> can be set and
    /// bound two-way; <see cref="SelectionUnit"/> decides whether root items may be selected.
    /// </summary>
    /// <remarks>
    /// The children and the display path reach the nested items through ItemContainerStyle, which
    /// this control sets.
    /// </remarks>
    public class AccordionControl : TreeView
    {
        public static readonly DependencyProperty ChildrenPathProperty =
            DependencyProperty.Register(nameof(ChildrenPath), typeof(string), typeof(AccordionControl),
                new PropertyMetadata(null, OnChildrenPathChanged));

        public static new readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(AccordionControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty SelectionUnitProperty =
            DependencyProperty.Register(nameof(SelectionUnit), typeof(SelectionUnit), typeof(AccordionControl),
                new PropertyMetadata(SelectionUnit.SubItemOrRootItem));

        public string ChildrenPath
        {
            get { return (string)GetValue(ChildrenPathProperty); }
            set { SetValue(ChildrenPathProperty, value); }
        }

        public new object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public SelectionUnit SelectionUnit
        {
            get { return (SelectionUnit)GetValue(SelectionUnitProperty); }
            set { SetValue(SelectionUnitProperty, value); }
        }

        /// <summary>
        /// Opens the item so that its children are shown. An item that is not on show (its own
        /// parent closed) is left as it is.
        /// </summary>
        public void ExpandItem(object item)
        {
            TreeViewItem container = FindContainer(this, item);
            if (container != null)
            {
                container.IsExpanded = true;
                // The children's containers are needed at once by BringItemIntoView, and a
                // selected child that was hidden until now can be marked.
                container.UpdateLayout();
                ShowSelection();
            }
        }

        /// <summary>
        /// Scrolls the item into view if it is on show.
        /// </summary>
        public void BringItemIntoView(object item)
        {
            FindContainer(this, item)?.BringIntoView();
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            object item = e.NewValue;
            if (item != null && SelectionUnit == SelectionUnit.SubItem && Items.Contains(item))
            {
                // A root item only opens or closes here; the selection stays where it was.
                return;
            }
            SetCurrentValue(SelectedItemProperty, item);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AccordionControl)d).ShowSelection();
        }

        /// <summary>
        /// Marks the container of <see cref="SelectedItem"/> as selected, if the item is on show,
        /// or clears the tree's selection when SelectedItem is null.
        /// </summary>
        private void ShowSelection()
        {
            object item = SelectedItem ?? base.SelectedItem;
            TreeViewItem container = item == null ? null : FindContainer(this, item);
            if (container != null)
            {
                container.IsSelected = SelectedItem != null;
            }
        }

        protected override void OnDisplayMemberPathChanged(string oldDisplayMemberPath, string newDisplayMemberPath)
        {
            base.OnDisplayMemberPathChanged(oldDisplayMemberPath, newDisplayMemberPath);
            UpdateItemContainerStyle();
        }

        private static void OnChildrenPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AccordionControl)d).UpdateItemContainerStyle();
        }

        /// <summary>
        /// Gives every item container its children (from ChildrenPath) and the path that shows
        /// its own children; WPF hands the style down to the nested containers.
        /// </summary>
        private void UpdateItemContainerStyle()
        {
            var style = new Style(typeof(TreeViewItem));
            if (!string.IsNullOrEmpty(ChildrenPath))
            {
                style.Setters.Add(new Setter(ItemsSourceProperty, new Binding(ChildrenPath)));
            }
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                style.Setters.Add(new Setter(DisplayMemberPathProperty, DisplayMemberPath));
            }
            ItemContainerStyle = style;
        }

        /// <summary>
        /// Looks for the item's container among the containers made so far, that is among the
        /// items on show.
        /// </summary>
        private static TreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem container)
            {
                return container;
            }
            foreach (object child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem childContainer)
                {
                    TreeViewItem found = FindContainer(childContainer, item);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
