/*
 * Base for painters that wrap another painter and forward every call and all render state to it,
 * so subclasses override only the steps they change.
 */
using DevExpress.Xpf.CodeView.View;
using System.Windows.Media;

namespace DevExpress.Xpf.CodeView.View {
	public abstract class DocumentPainterDecorator : DocumentPainter {
		public IDocumentPainter DecoratedPainter { get; private set; }
		public DocumentPainterDecorator(IDocumentPainter painterForDecorate)
			: base(painterForDecorate.View) {
			DecoratedPainter = painterForDecorate;
			// The base constructor's own assignment is ignored while DecoratedPainter is still
			// null. This one passes down the chain, so the innermost painter routes lines and
			// spans to the outermost decorator.
			Decorator = this;
		}
		public override IDocumentPainter Decorator {
			get { return DecoratedPainter == null ? null : DecoratedPainter.Decorator; }
			set { if(DecoratedPainter != null) DecoratedPainter.Decorator = value; }
		}
		/// <summary>
		/// Render state stays in the wrapped painter, which BeforeRender fills.
		/// </summary>
		public override DrawingContext Context { get { return DecoratedPainter.Context; } }
		public override IDocument Document { get { return DecoratedPainter.Document; } }
		public override TransformGroup Transform {
			get { return DecoratedPainter.Transform; }
			set { DecoratedPainter.Transform = value; }
		}
		public override void AfterRender() {
			DecoratedPainter.AfterRender();
		}
		public override void BeforeRender(System.Windows.Media.DrawingContext context, IDocument document) {
			DecoratedPainter.BeforeRender(context, document);
		}
		public override void RenderDocument(IDocument document) {
			DecoratedPainter.RenderDocument(document);
		}
		public override void RenderLine(ILineDescriptor line, ref double y) {
			DecoratedPainter.RenderLine(line, ref y);
		}
		public override void RenderFormattedSpan(ISpanDescriptor span, ILineDescriptor line, ref double x, double y) {
			DecoratedPainter.RenderFormattedSpan(span, line, ref x, y);
		}
	}
}
