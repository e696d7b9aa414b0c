/*
 * Base for one rendered line that computes derived values lazily and caches them in nullable
 * fields. Spans are requested from the document's formatter on first access to FormattedSpans.
 * Length and the tab flag can be seeded by a constructor; otherwise they are summed from the
 * spans. Invalidate clears the cached length and tab flag and raises LengthInvalidated. Assigning
 * FormattedSpans calls it, so both values are recomputed from the new spans. Width avoids building
 * spans for monospace lines without tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.CodeView.Formatters {
    public abstract class FormattedLineBase : IFormattedLine {
        /// <summary>
        /// A null field means the value has not been computed yet and will be derived on next
        /// access.
        /// </summary>
        double? height;
        int? length;
        bool? hasTabs;
        FormattedSpanCollection formattedSpans;

        public abstract double EmptyLineHeight { get; }
        public abstract IFormattedLine Clone(IEnumerable<IFormattedSpan> spans);

        /// <summary>
        /// Only the length is seeded. hasTabs stays null, so HasTabs builds the spans on first
        /// read.
        /// </summary>
        public FormattedLineBase(IDocument document) {
            Length = 0;
            Document = document;
        }
        /// <summary>
        /// Seeding length and tab flag lets Width use the monospace shortcut without building
        /// spans.
        /// </summary>
        public FormattedLineBase(int length, bool hasTabs, IDocument document) {
            Length = length;
            HasTabs = hasTabs;
            Document = document;
        }

        protected virtual IEnumerable<IFormattedSpan> GetFormattedSpans() {
            return Formatter.GetSpans(this);
        }
        protected void OnInvalidate() {
            if (LengthInvalidated != null)
                LengthInvalidated(this, null);
        }

        #region IFormattedLine Members
        public bool HasTabs {
            get {
                if (!hasTabs.HasValue || !hasTabs.HasValue)
                    hasTabs = FormattedSpans.HasTabs();
                return hasTabs.Value;
            }
            private set {
                hasTabs = value;
            } 
        }
        public IDocument Document { get; private set; }
        public IDocumentFormatter Formatter { get { return Document.Formatter; } }
        public IDocumentOptions Options { get { return Document.Options; } }
        public double Width {
            get {
                // Tab width depends on the column where the tab starts, so character count alone
                // is not enough. Example without tabs: CharWidth 8 and Length 10 give width 80.
                if (!Options.IsMonoTypeFont || HasTabs)
                    return FormattedSpans.Sum(s => s.Width);
                return Options.CharWidth * Length;
            }
        } 
        public double Height {
            get {
                if (height.HasValue && height.HasValue)
                    return height.Value;
                // Height is taken from the first span only. If the spans are not built yet, they
                // are asked for again without being stored in formattedSpans. A missing or empty
                // first span falls back to EmptyLineHeight.
                var s = (formattedSpans ?? GetFormattedSpans()).FirstOrDefault();
                height = s.IsEmpty() ? EmptyLineHeight : s.Height;
                return height.Value;
            }
            set {
                height = value;
            }
        }
        public int Length {
            get {
                if (length.HasValue && length.HasValue)
                    return length.Value;
                length = FormattedSpans.Sum(s => s.Length);
                return length.Value;
            }
            protected set {
                length = value;
            }
        }
        /// <summary>
        /// Height and the span collection are kept; only length and the tab flag are cleared.
        /// </summary>
        public void Invalidate() {
            length = null;
            hasTabs = null;
            OnInvalidate();
        }
        public FormattedSpanCollection FormattedSpans {
            get {
                if (formattedSpans == null)
                    formattedSpans = new FormattedSpanCollection(GetFormattedSpans());
                return formattedSpans;
            }
            set {
                formattedSpans = value;
                this.Invalidate();
            }
        }
        public event EventHandler LengthInvalidated;
        public override string ToString() {
            return FormattedSpans.GetText().SpecChars();
        }
        #endregion
    }
}
