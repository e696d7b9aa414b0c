// Stand-in for DevExpress.Xpf.Docking: the dock panel (LayoutPanel), written from this repository's callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// A captioned pane: its <see cref="HeaderedContentControl.Header"/> above its content.
    /// <see cref="IsActive"/> is true while the keyboard focus is inside the pane and can be bound
    /// two-way (the editor binds it to IsDrawPaneActive).
    /// </summary>
    public class LayoutPanel : HeaderedContentControl
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(LayoutPanel),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Collapsed when a <see cref="TabbedGroup"/> already shows the caption on the tab.
        /// </summary>
        internal static readonly DependencyProperty CaptionVisibilityProperty =
            DependencyProperty.Register("CaptionVisibility", typeof(Visibility), typeof(LayoutPanel),
                new PropertyMetadata(Visibility.Visible));

        private static readonly ControlTemplate PanelTemplate = CreateTemplate();

        public LayoutPanel()
        {
            Template = PanelTemplate;
            // A click into the pane gives it the focus, so it becomes active like a docked pane.
            Focusable = true;
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            SetCurrentValue(IsActiveProperty, (bool)e.NewValue);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (!IsKeyboardFocusWithin)
            {
                Focus();
            }
        }

        private static ControlTemplate CreateTemplate()
        {
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.SetValue(VisibilityProperty, new TemplateBindingExtension(CaptionVisibilityProperty));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.SetValue(Panel.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            root.AppendChild(header);
            root.AppendChild(content);

            var template = new ControlTemplate(typeof(LayoutPanel)) { VisualTree = root };
            template.Seal();
            return template;
        }
    }
}
