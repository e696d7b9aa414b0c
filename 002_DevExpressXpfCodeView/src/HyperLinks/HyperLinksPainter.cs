/*
 * Decorates a document painter so that, as text is rendered span by span, the active hyperlink
 * gets a one-pixel underline in the foreground brush of the first span found to overlap it.
 * BeforeRender resets the flag, so the underline is drawn at most once per render pass.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.View;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.HyperLinks {
    public class HyperLinksPainter : DocumentPainterDecorator {
        bool linkRendered;

        public HyperLinksPainter(IDocumentPainter painterForDecorate)
            : base(painterForDecorate) {

        }
        public IHyperLink ActiveLink { get; set; }

        public override void BeforeRender(DrawingContext context, IDocument document) {
            base.BeforeRender(context, document);
            linkRendered = false;
        }
        /// <summary>
        /// The span test only decides whether to draw; the underline covers the link clipped to the
        /// whole line. For example, a link spanning 10..20 on a line spanning 15..40 is underlined
        /// from 15 to 20, one pixel above the line's bottom.
        /// </summary>
        public override void RenderFormattedSpan(ISpanDescriptor span, ILineDescriptor line, ref double x, double y) {
            base.RenderFormattedSpan(span, line, ref x, y);
            if (linkRendered || ActiveLink == null)
                return;

            var linkSpan = ActiveLink.Span;
            var intersection = linkSpan.Intersection(span.Span);
            if (intersection.IsEmpty)
                return;

            intersection = linkSpan.Intersection(line.Span);
            if (intersection.IsEmpty)
                return;

            double startX = this.View.GetPoint(intersection.Start).X, endX = this.View.GetPoint(intersection.End).X;
            double pointY = y + line.Height - 1;
            Context.DrawLine(new Pen(span.Object.TextRunProperties.ForegroundBrush, 1), new Point(startX, pointY), new Point(endX, pointY));
            linkRendered = true;
        }
    }

}
