/*
 * Plain-text span measured with WPF FormattedText. The run is built lazily with invariant culture,
 * left-to-right flow, the options' typeface and size, and the span's foreground brush. It is
 * cached until ResetTextRun clears it. Height is always the options' line height. Splitting at an
 * offset yields new spans and returns null for a part that would be empty. Example with "abc":
 * offset 0 gives left null and right "abc"; offset 3 gives left "abc" and right null.
 */
using System.Globalization;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.Formatters {
    public class FormattedTextSpan : FormattedSpan<FormattedText> {
        private FormattedText formattedText;

        protected override void ResetTextRun() {
            formattedText = null;
        }

        public FormattedTextSpan(IDocumentOptions options) : this(string.Empty, options) { }

        public FormattedTextSpan(string text, IDocumentOptions options) : base(text, options)
        {
        }

        protected virtual FormattedText CreateTextRun() {
            IDocumentOptions options = Options;
            return new FormattedText(Text, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight,
                options.TypeFace, options.FontSize, TextRunProperties.ForegroundBrush, null, options.TextFormattingMode);
        }

        public override double Height { get { return Options.LineHeight; } }
        public override double Width {
            get {
                if (!Options.IsMonoTypeFont)
                    return TextRun.WidthIncludingTrailingWhitespace;
                // Monospace width skips measuring: CharWidth 7 and Length 4 give 28.
                return Options.CharWidth * Length;
            }
        }
        public override FormattedText TextRun {
            get { return formattedText ?? (formattedText = CreateTextRun()); }
        }
        public override IFormattedSpan GetLeftPart(int offset) {
            return offset > 0 ? new FormattedTextSpan(Text.Substring(0, offset), Options) : null;
        }
        public override IFormattedSpan GetRightPart(int offset) {
            return offset < Length ? new FormattedTextSpan(Text.Substring(offset), Options) : null;
        }
        public override IFormattedSpan Clone(string text) {
            return new FormattedTextSpan(text, Options);
        }
    }
}
