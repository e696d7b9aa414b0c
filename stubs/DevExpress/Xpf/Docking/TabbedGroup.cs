// Stand-in for DevExpress.Xpf.Docking: the tabbed group, written from this repository's callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Shows its <see cref="LayoutPanel"/>s as tabs; each tab is captioned with the panel's header.
    /// </summary>
    public class TabbedGroup : TabControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is TabItem tab && item is LayoutPanel panel)
            {
                // The panel is the page and its header names the tab, so the panel hides its own.
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(LayoutPanel.Header)) { Source = panel });
                tab.Content = panel;
                panel.SetValue(LayoutPanel.CaptionVisibilityProperty, Visibility.Collapsed);
            }
        }
    }
}
