/*
 * Adds hyperlink support to a DocumentView by decorating its model with a hyperlinks view model
 * and its painter with a HyperLinksPainter. Mouse and key events turn the pointer into a document
 * position and call the model's ShowLink, HideLink and ExecuteLink commands, gated by
 * NavigationMethod. When the model reports a new active link, the behavior passes it to the
 * painter for underlining, redraws the view and starts a timer that later opens a tooltip. Model
 * and timer callbacks go through the Dispatcher, and OnDetaching undoes what OnAttached set up.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.CodeView.Margins;
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.CodeView.HyperLinks {
    public class HyperLinksBehavior : Behavior<DevExpress.Xpf.CodeView.View.DocumentView> {
        /// <summary>
        /// Registered under the view model's Providers property name; the change callback forwards
        /// each new value to the Providers property, which stores it in Model.Providers.
        /// </summary>
        public static readonly DependencyProperty ProvidersProperty =
        DependencyProperty.Register(HyperLinksViewModel.nameofProviders, typeof(IEnumerable<IHyperLinkProvider>), typeof(HyperLinksBehavior)
            , new FrameworkPropertyMetadata(null, ProvidersChangedCallback));

        static void ProvidersChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs ea) {
            var owner = (HyperLinksBehavior)d;
            owner.Providers = (IEnumerable<IHyperLinkProvider>)ea.NewValue;
        }

        HyperLinksPainter painter;

        public HyperLinksBehavior() {
            NavigationMethod = NavigationMethod.Click;
        }

        /// <summary>
        /// Created on first access around the view's current painter, so the first read must happen
        /// while attached; OnAttached reads it before replacing the view's painter.
        /// </summary>
        HyperLinksPainter Painter {
            get { return painter ?? (painter = new HyperLinksPainter(AssociatedObject.Painter)); }
        }
        /// <summary>
        /// Searches the view's model chain for a hyperlinks decorator; if none is found, a new one
        /// wrapping the current model is built and subscribed. Later reads find it only after
        /// OnAttached has assigned it to AssociatedObject.Model.
        /// </summary>
        IHyperLinksViewModel Model {
            get {
                var hv = AssociatedObject.Model.GetDecorated<IHyperLinksViewModel>();
                if (hv == null) {
                    hv = new HyperLinksViewModel(AssociatedObject.Model);
                    hv.PropertyChanged += Model_PropertyChanged;
                }
                return hv;
            }
        }

        /// <summary>
        /// All accepts any modifier state, Click requires no modifier, and CtrlClick requires
        /// exactly Control, so Ctrl+Shift does not qualify.
        /// </summary>
        bool CanExecuteLink() {
            if (NavigationMethod == NavigationMethod.All)
                return true;

            if (NavigationMethod == NavigationMethod.Click && Keyboard.Modifiers == ModifierKeys.None)
                return true;

            if (NavigationMethod == NavigationMethod.CtrlClick && Keyboard.Modifiers == ModifierKeys.Control)
                return true;

            return false;
        }

        public IEnumerable<IHyperLinkProvider> Providers {
            get { return Model.Providers; }
            set { Model.Providers = value; }
        }

        public System.Timers.Timer TooltipTimer { get; private set; }

        public IHyperLink ActiveLink {
            get { return Model.ActiveLink; }
        }

        public NavigationMethod NavigationMethod { get; set; }

        /// <summary>
        /// Returns early when the open tooltip already shows this link's tip text. Otherwise it
        /// starts the timer, and TooltipTimer_Elapsed opens the tip after Model.Delay.
        /// </summary>
        void UpdateTooltip() {
            var link = this.ActiveLink;
            if (ActiveLink == null) {
                CloseToolTip();
                return;
            }

            var tip = AssociatedObject.ToolTip as ToolTip;
            if (tip != null && tip.Content != null && tip.Content.Equals(link.Tip))
                if (this.ActiveLink != null)
                    if (this.ActiveLink.Span.Equals(link.Span))
                        return;
            TooltipTimer.Start();
        }

        void CloseToolTip() {
            var tip = AssociatedObject.ToolTip as ToolTip;
            if (tip != null) {
                AssociatedObject.ToolTip = null;
                tip.IsOpen = false;
            }
        }

        /// <summary>
        /// The work is queued on the Dispatcher so that view updates run on the UI thread. A
        /// content change hides the active link because its span may no longer match the text.
        /// </summary>
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Action action = () => {
                if (e.PropertyName == HyperLinksViewModel.nameofActiveLink) {
                    Painter.ActiveLink = Model.ActiveLink;
                    AssociatedObject.InvalidateVisual();
                    UpdateTooltip();
                }
                else if (e.PropertyName == DevExpress.Xpf.CodeView.ViewModel.DocumentViewModel.nameofContent) {
                    Model.HideLink.TryExecute();
                }
                else if (e.PropertyName == HyperLinksViewModel.nameofCursor)
                    AssociatedObject.UpdateCursor(Model.Cursor);
            };
            Dispatcher.BeginInvoke(action);
        }
        void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e) {
            if (e.ChangedButton != MouseButton.Left)
                return;
            if (CanExecuteLink())
                Model.ExecuteLink.TryExecute();
        }
        /// <summary>
        /// When CanExecuteLink fails, neither ShowLink nor HideLink runs, so a shown link stays
        /// until MouseLeave, a Ctrl key-up in CtrlClick mode or a later qualifying move.
        /// </summary>
        void AssociatedObject_MouseMove(object sender, MouseEventArgs e) {
            int pos = AssociatedObject.GetPosition(e.GetPosition(AssociatedObject), true);
            if (CanExecuteLink() && !Model.ShowLink.TryExecute(pos))
                Model.HideLink.TryExecute();
        }
        /// <summary>
        /// Re-checks the link under the mouse on key-down, so pressing Ctrl while hovering shows
        /// the link in CtrlClick mode without moving the mouse.
        /// </summary>
        void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e) {
            int pos = AssociatedObject.GetPosition(Mouse.PrimaryDevice.GetPosition(AssociatedObject), true);
            if (CanExecuteLink() && !Model.ShowLink.TryExecute(pos))
                Model.HideLink.TryExecute();
        }
        void AssociatedObject_PreviewKeyUp(object sender, KeyEventArgs e) {
            if (NavigationMethod == NavigationMethod.CtrlClick) {
                if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl) {
                    Model.HideLink.TryExecute();
                }
            }
        }
        void AssociatedObject_MouseLeave(object sender, MouseEventArgs e) {
            CloseToolTip();
            Model.HideLink.TryExecute();
        }
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a worker thread, so the tooltip work is
        /// dispatched to the UI thread. Stopping the timer makes each Start produce a single
        /// tooltip.
        /// </summary>
        void TooltipTimer_Elapsed(object sender, ElapsedEventArgs e) {
            Action action = () => {
                CloseToolTip();
                var link = this.ActiveLink;
                if (link != null && !string.IsNullOrEmpty(link.Tip)) {
                    AssociatedObject.ToolTip = new ToolTip() { Content = link.Tip, IsOpen = true };
                }
            };
            TooltipTimer.Stop();
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Painter and Model are read before the view's objects are replaced, so each wraps what
        /// the view had before. The timer interval is Model.Delay as read at this point, so later
        /// changes to Delay do not apply.
        /// </summary>
        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.Painter = Painter;
            AssociatedObject.Model = Model;
            AssociatedObject.MouseUp += AssociatedObject_MouseUp;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp += AssociatedObject_PreviewKeyUp;
            TooltipTimer = new System.Timers.Timer(Model.Delay);
            TooltipTimer.Elapsed += TooltipTimer_Elapsed;
        }
        /// <summary>
        /// Restores the wrapped painter and model and removes each handler added in OnAttached; the
        /// timer is disposed, so attaching again creates a new one.
        /// </summary>
        protected override void OnDetaching() {
            AssociatedObject.Painter = Painter.DecoratedPainter;
            var model = Model;
            model.PropertyChanged -= Model_PropertyChanged;
            AssociatedObject.Model = model.DecoratedModel;
            AssociatedObject.MouseUp -= AssociatedObject_MouseUp;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp -= AssociatedObject_PreviewKeyUp;
            TooltipTimer.Elapsed -= TooltipTimer_Elapsed;
            TooltipTimer.Dispose();
            base.OnDetaching();
        }
    }
}
