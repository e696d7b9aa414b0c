using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.CodeView.ColorMaps;
using DevExpress.Xpf.CodeView.Documents;
using DevExpress.Xpf.CodeView.Selection;
using DevExpress.Xpf.CodeView.View;
using System.Collections.Generic;

namespace DevExpress.Xpf.CodeView.Highlighting {
    /// <summary>
    /// Behavior that adds span-group highlighting to a DocumentView. On attach it saves the view's
    /// options and installs new options whose format map comes from CreateFormatMap. It also wraps
    /// the view's painter in a HighlightSpansPainter. On detach it puts back the inner painter and
    /// the saved options. The painter reads span groups from the document's content, or else from
    /// the document, when either implements IHasSpansForHighlight. For each line it paints group
    /// backgrounds, underlines and zero-length markers before the normal text. For each span it
    /// recolors the text with the group's foreground when required. SpanGroup keeps its spans
    /// ordered by their CompareTo order.
    /// </summary>
    public class HighlightSpansBehavior : Behavior<DocumentView> {
        IDocumentOptions savedOptions = null;

        /// <summary>
        /// A painter found through GetDecorated is reused; otherwise the current painter is
        /// wrapped. The property creates a fresh wrapper on each access when none is found.
        /// </summary>
        HighlightSpansPainter Painter => AssociatedObject.Painter.GetDecorated<HighlightSpansPainter>() ?? new HighlightSpansPainter(AssociatedObject.Painter);

        protected virtual IColorFormatMapDecorator CreateFormatMap(IColorFormatMap mapForDecorate) {
            // By default the map is used only if it already implements IColorFormatMapDecorator;
            // otherwise the as-cast yields null.
            return mapForDecorate as IColorFormatMapDecorator;
        }

        protected override void OnAttached() {
            base.OnAttached();

            // Kept so OnDetaching can restore the view's original options.
            savedOptions = AssociatedObject.Options;
            // Only FormatMap is carried over; every other option takes the DocumentViewOptions
            // defaults.
            AssociatedObject.Options = new DocumentViewOptions()
            {
                FormatMap = CreateFormatMap(savedOptions.FormatMap),
            };
            AssociatedObject.Painter = Painter; 
        }
        protected override void OnDetaching() {
            base.OnDetaching();

            // The view gets back the painter that the highlight painter wrapped.
            AssociatedObject.Painter = Painter.DecoratedPainter; 
            AssociatedObject.Options = savedOptions;
        }
    }

    internal class HighlightSpansPainter : DocumentPainterDecorator {
        IHasSpansForHighlight HasSpans {
            get  {
                if (Document == null)
                    return null;

                // Content that supplies spans takes precedence over the document itself.
                return Document.Content as IHasSpansForHighlight ?? Document as IHasSpansForHighlight;
            }
        }

        IEnumerable<SpanGroup> SpanGroups {
            get  {
                if (HasSpans == null)
                    return null;

                return HasSpans.SpanGroups;
            }
        }

        public HighlightSpansPainter(IDocumentPainter painterForDecorate) : base(painterForDecorate) { }

        /// <summary>
        /// The first group in enumeration order with any span overlapping the text span wins.
        /// Overlap means a non-empty intersection.
        /// </summary>
        bool NeedHighlight(Span textSpan, out SpanGroup spanGroup) {
            spanGroup = null;
            if (SpanGroups == null)
                return false;

            foreach (var group in SpanGroups)
                foreach (var span in group.Spans) {
                    if (!textSpan.Intersection(span).IsEmpty) {
                        spanGroup = group;
                        return true;
                    }
                }
            return false;
        }

        public override void RenderLine(ILineDescriptor line, ref double y) {
            if (SpanGroups == null) {
                base.RenderLine(line, ref y);
                return;
            }

            // Highlights are drawn before base.RenderLine, so the text is painted over them.
            foreach (var spanGroup in SpanGroups) {
                var brush = Document.Options.FormatMap.GetTextRun(spanGroup.Key).BackgroundBrush;
                foreach (var groupSpan in spanGroup.Spans) {
                    // A zero-length span can never give a non-empty intersection. A background
                    // group therefore draws a marker at its start when that position is on this
                    // line.
                    if (groupSpan.Length == 0 && spanGroup.HighlightingKind == HighlightingKind.Background && line.Span.Contains(groupSpan.Start)) {
                        SelectionExt.DrawMarker(this, groupSpan, line, y, brush);
                        continue;
                    }
                    var visibleSpan = line.Span.Intersection(groupSpan);
                    if (!visibleSpan.IsEmpty)
                        SelectionExt.HighlightSpan(this, visibleSpan, line, y, brush, spanGroup.HighlightingKind);

                }
            }

            base.RenderLine(line, ref y);
        }

        public override void RenderFormattedSpan(ISpanDescriptor span, ILineDescriptor line, ref double x, double y) {
            SpanGroup groupWithHigghLightedSpan;
            if (NeedHighlight(span.Span, out groupWithHigghLightedSpan) && groupWithHigghLightedSpan.UseForeground) {
                var map = Document.Options.FormatMap;
                // The span keeps these properties after rendering. They combine the map's default
                // background with the group key's foreground.
                span.Object.TextRunProperties = new TextRun(map.DefaultBackground, map.GetTextRun(groupWithHigghLightedSpan.Key).Foreground);
            }
            base.RenderFormattedSpan(span, line, ref x, y);
        }
    }

    public class SpanGroup {
        class SpanComparer : IComparer<Span> {
            public int Compare(Span x, Span y) {
                return x.CompareTo(y);
            }
        }

        SortedSet<Span> sortedSpans;

        public bool UseForeground { get;set; }

        public object Key { get; private set; }
        public ICollection<Span> Spans { get { return sortedSpans; } }
        public HighlightingKind HighlightingKind { get; private set; }
        public SpanGroup(object key, IEnumerable<Span> spans) : this(key, spans, HighlightingKind.Background) {}
        public SpanGroup(object key, IEnumerable<Span> spans, HighlightingKind highlightingKind) {
            Key = key;
            // SortedSet drops spans that compare equal, so duplicate spans in the input are stored
            // once.
            sortedSpans = new SortedSet<Span>(spans, new SpanComparer());
            HighlightingKind = highlightingKind;
            UseForeground = true;
        }
    }
}
