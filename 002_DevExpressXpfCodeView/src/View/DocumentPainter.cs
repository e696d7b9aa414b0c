/*
 * Draws a document line by line and span by span into a WPF DrawingContext. A render pass calls
 * BeforeRender to store the context and document and paint the background, then RenderDocument,
 * then AfterRender to drop them. Each line and span call is routed through Decorator, so a
 * decorator that wraps this painter can take over those steps.
 */
using System;
using DevExpress.Xpf.CodeView.View;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using DevExpress.Xpf.CodeView;

namespace DevExpress.Xpf.CodeView.View {
	public class DocumentPainter : IDocumentPainter {
		private DrawingContext context;
		private IDocumentView view;
		private IDocument document;

		public DocumentPainter(IDocumentView view) {
			this.view = view;
			Decorator = this;
		}
		public IDocumentView View { get { return view; } }
		public virtual DrawingContext Context { get { return context; } }
		/// <summary>
		/// Outside a render pass, this falls back to the view model's document.
		/// </summary>
		public virtual IDocument Document { get { return this.document ?? this.View.Model.Document; } }
		public virtual TransformGroup Transform { get; set; }
		public virtual IDocumentPainter Decorator { get; set; }
		public virtual void AfterRender() {
			this.document = null;
			this.context = null;
		}
		public virtual void BeforeRender(DrawingContext context, IDocument document) {
			this.context = context;
			this.document = document;
			this.Transform = new TransformGroup();
			this.Transform.Children.Add(new TranslateTransform(this.View.Padding.Left, this.View.Padding.Top));
			this.Context.DrawRectangle(this.View.Options.FormatMap.DefaultBackground.CreateFrozenBrush(1d), new Pen(), new Rect(((Control)View).RenderSize));
		}
		public virtual void RenderDocument(IDocument document) {
			// Each line is drawn at the running y, which RenderLine advances by the line's height.
			var y = (double)0;
			foreach(var line in document.Lines.ValidDescriptors()) {
				this.Decorator.RenderLine(line, ref y);
			}
		}
		public virtual void RenderFormattedSpan(ISpanDescriptor span, ILineDescriptor line, ref double x, double y) {
			var textRun = span.Object as IFormattedSpan<FormattedText>;
			if(textRun != null) {
				Context.DrawText(textRun.TextRun, new Point(x, y));
			}
			// x advances even for spans without FormattedText, so later spans keep their
			// positions.
			x += span.Width;
		}
		public virtual void RenderLine(ILineDescriptor line, ref double y) {
			var x = (double)0;
			foreach(var span in line.FormattedSpans.ValidDescriptors()) {
				this.Decorator.RenderFormattedSpan(span, line, ref x, y);
			}
			y += line.Height;
		}
	}
}
