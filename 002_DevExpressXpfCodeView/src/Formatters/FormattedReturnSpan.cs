using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.Formatters {
    /// <summary>
    /// Span for line-break text that draws as one space in the current typeface, size and
    /// foreground brush. It reports itself as solid.
    /// </summary>
    public class FormattedReturnSpan : FormattedTextSpan {
        /// <summary>
        /// Uses the options' LineBreak string as the span text.
        /// </summary>
        public FormattedReturnSpan(IDocumentOptions options) : base(options.LineBreak, options) { }
        public FormattedReturnSpan(string text, IDocumentOptions options) : base(text, options) { }
        protected override FormattedText CreateTextRun() {
            return new FormattedText(" ", CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                Options.TypeFace, Options.FontSize, TextRunProperties.ForegroundBrush, null, Options.TextFormattingMode);
        }
        public override bool IsSolid {
            get {
                return true;
            }
        }
    }
}
