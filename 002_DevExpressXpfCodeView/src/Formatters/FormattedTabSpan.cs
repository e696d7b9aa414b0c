/*
 * Tab span drawn as spaces. UntabifiedText is asked from the options for the tab's starting column
 * (TabOffset) and cached. The text run and the proportional-font width both use that expanded
 * text. A tab cannot be split: a left part exists only at its end and a right part only at its
 * start. Both are whole copies. Whether it is solid follows the inverse of the Untabify option.
 */
using System.Windows.Media;
using Formatting = System.Windows;
using System.Globalization;

namespace DevExpress.Xpf.CodeView.Formatters {
    public sealed class FormattedTabSpan : FormattedTextSpan, IFormattedTabSpan {
        private string untabifiedText;

        public FormattedTabSpan(string text, int tabOffset, IDocumentOptions options) : base(text, options)
        {
            TabOffset = tabOffset;
        }

        protected override FormattedText CreateTextRun() {
            IDocumentOptions options = Options;
            return new FormattedText(UntabifiedText, CultureInfo.InvariantCulture, 
                Formatting.FlowDirection.LeftToRight,
                options.TypeFace, options.FontSize, TextRunProperties.ForegroundBrush, null, options.TextFormattingMode);
        }

        public string UntabifiedText
        {
            // Computed once. TabOffset never changes after construction, so the cached spaces stay
            // valid.
            get { return untabifiedText ?? (untabifiedText = Options.GetSpacesForSingleTab(TabOffset)); }
        }
        public override double Width
        {
            get
            {
                if (!Options.IsMonoTypeFont)
                    return TextRun.WidthIncludingTrailingWhitespace;
                // Monospace width counts the expanded spaces, not the single tab character.
                return Options.CharWidth * UntabifiedText.Length;
            }
        }
        public int TabOffset { get; private set; }
        public override bool IsSolid {
            get {
                return !Options.Untabify;
            }
        }
        public override IFormattedSpan GetLeftPart(int offset) {
            // Example with Length 1: offset 1 returns a full copy, offset 0 returns null.
            if (offset != Length)
                return null;
            return new FormattedTabSpan(Text, TabOffset, Options);
        }
        public override IFormattedSpan GetRightPart(int offset) {
            if (offset != 0)
                return null;
            return new FormattedTabSpan(Text, TabOffset, Options);
        }
    }
}
