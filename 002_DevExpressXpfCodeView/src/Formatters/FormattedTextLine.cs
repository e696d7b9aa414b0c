/*
 * Line whose text comes from one of three sources: an explicit string, a prebuilt span list, or a
 * span into the whole content string. For the span case, the substring is cut lazily on first
 * access to Text. An empty line's height is the options' line height. Clone builds a line from
 * given spans and substitutes one empty text span when none are given.
 */
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.CodeView.Formatters {
    public class FormattedTextLine : FormattedLineBase {
        string text;
        Span ContentSpan;
        string ContentAsStr;

        public FormattedTextLine(IDocument document) : base(document) {
            text = null;
        }

        public FormattedTextLine(string text, bool hasTabs, IDocument document) : base(text.Length, hasTabs, document) {
            Text = text;
        }

        public FormattedTextLine(IEnumerable<IFormattedSpan> spans, IDocument document) :
            base(spans.Sum(s => s.Length), spans.HasTabs(), document) {
            FormattedSpans = new FormattedSpanCollection(spans);
        }
        /// <summary>
        /// Only the span and the shared string are kept; Length comes from the span, so no
        /// substring is created up front.
        /// </summary>
        public FormattedTextLine(Span span, string contentAsStr, bool hasTabs, IDocument document) :
            base(span.Length, hasTabs, document) {
            ContentAsStr = contentAsStr;
            ContentSpan = span;
        }

        public override double EmptyLineHeight {
            get { return Options.LineHeight; }
        }
        public string Text {
            get {
                // Stays null when there is no content string or the span is empty.
                return text ?? (text = ContentAsStr != null && !ContentSpan.IsEmpty
                    ? ContentAsStr.Substring(ContentSpan)
                    : null);
            }
            private set {
                text = value;
            }
        }
        public override IFormattedLine Clone(IEnumerable<IFormattedSpan> spans) {
            var result = new FormattedTextLine(spans.GetText(), spans.HasTabs(), Document);
            // An empty span list becomes one empty text span, so the clone always has a first span
            // for height.
            result.FormattedSpans = new FormattedSpanCollection(spans.Any() ?
                spans : new FormattedTextSpan(Options).Enumerate<FormattedTextSpan>());
            return result;
        }
    }
}
