/*
 * Adds a line-number margin to a DocumentView. On attach, the base first makes sure a margin model
 * and painter exist. The view's options are then replaced by ones whose format map adds
 * line-number colors, and the margin is registered; detaching undoes these steps in reverse order.
 * Enabled and the margin's Visible flag mirror each other in both directions.
 */
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.View;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Xpf.CodeView.Margins {
    public class LineNumbersBehavior : MarginBehaviorBase {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(LineNumbersBehavior)
                , new FrameworkPropertyMetadata(true, EnabledPropertyChangedCallback));

        /// <summary>
        /// The margin is only updated if it already exists; a margin created later takes its Visible flag from Enabled.
        /// </summary>
        internal static void EnabledPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var behavior = (LineNumbersBehavior)d;
            if (behavior.lineNumbersMargin != null)
                behavior.LineNumbersMargin.Visible = (bool)e.NewValue;
        }

        IDocumentOptions savedOptions;
        LineNumbersMargin lineNumbersMargin;

        public IMargin LineNumbersMargin {
            get {
                if (lineNumbersMargin == null) {
                    lineNumbersMargin = new LineNumbersMargin(AssociatedObject) { Visible = Enabled };
                    lineNumbersMargin.PropertyChanged += LineNumbersMargin_PropertyChanged;
                }
                return lineNumbersMargin;
            }
        }

        /// <summary>
        /// Runs for any margin property change, including Size. Setting the dependency property to
        /// its current value raises no change callback, so the two handlers do not loop.
        /// </summary>
        void LineNumbersMargin_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Enabled = LineNumbersMargin.Visible;
        }

        public bool Enabled {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// base.OnAttached must run first so that Model can find the margin view model it installs.
        /// </summary>
        protected override void OnAttached() {
            base.OnAttached();
            savedOptions = AssociatedObject.Options;
            AssociatedObject.Options = new DocumentViewOptions() {
                FormatMap = new LineNumbersFormatMap(savedOptions.FormatMap)
            };
            Model.AddMargin(LineNumbersMargin);
        }
        /// <summary>
        /// The margin is removed before base.OnDetaching, which may remove the margin view model
        /// that Model looks up.
        /// </summary>
        protected override void OnDetaching() {
            Model.RemoveMargin(LineNumbersMargin);
            AssociatedObject.Options = savedOptions;
            base.OnDetaching();
        }
    }
}
