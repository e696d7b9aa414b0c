/*
 * Draws selection highlighting and a blinking cursor for each line, then hands the line to the
 * wrapped painter. Selection state and colors are looked up through the view's decorated model and
 * format map each time they are read. In RenderLine, the cursor drawing and the delegation sit in
 * a finally block, so they still run when there is nothing to highlight.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Xpf.CodeView.Formatters;
using DevExpress.Xpf.CodeView.View;
using DevExpress.CodeParser;

namespace DevExpress.Xpf.CodeView.Selection
{
	public class SelectionPainter : DocumentPainterDecorator
	{
		public SelectionPainter(IDocumentPainter painterForDecorate) : base(painterForDecorate)
		{
		}

		public ISelectionViewModel Model { get { return View.Model.GetDecorated<ISelectionViewModel>(); } }
		public ISelectionColorMap SelectionMap { get { return View.Options.FormatMap.GetDecorated<ISelectionColorMap>(true); } }

		#region Cursor
		/// <summary>
		/// The brush fades from the given color to transparent over one second and repeats;
		/// CursorAnimationFunc turns that fade into a blink.
		/// </summary>
		Brush GetCursorBrush(Color color)
		{
			var brush = new SolidColorBrush(color);
			var animation = new ColorAnimation
			{
				From = color,
				To = Colors.Transparent,
				Duration = new Duration(TimeSpan.FromMilliseconds(1000)),
				RepeatBehavior = RepeatBehavior.Forever,
				EasingFunction = new CursorAnimationFunc()
			};
			brush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
			return brush;
		}
		void DrawCursorIfNeed(ILineDescriptor line, double y)
		{
			var position = Model.CursorPosition;
			if(!Model.ShowCursor || !Model.HasCursor || !line.Span.Contains(position)) return;
			var formattedSpans = line.FormattedSpans;
			var index = formattedSpans.GetIndexByPosition(position);
			var descriptor = formattedSpans.GetValidDescriptor(index);

			// A cursor sitting at the end of a line-break span is not drawn on this line.
			if(descriptor.Object is FormattedReturnSpan)
				if(position == descriptor.Span.End) return;

			var phisicalX = descriptor.GetHOffset(position);
			if(Model.CursorKind == Selection.CursorKind.Line)
			{
				var cursorBrush = GetCursorBrush(View.Options.FormatMap.DefaultForeground);
				Context.DrawLine(new Pen(cursorBrush, 1), new Point(phisicalX, y), new Point(phisicalX, y + line.Height));
			}
			else if(Model.CursorKind == Selection.CursorKind.Bar && SelectionMap != null)
			{
				// The bar spans one character, from the cursor offset to the offset of the next
				// position.
				var width = descriptor.GetHOffset(position + 1) - phisicalX;
				var backgroundBrush = GetCursorBrush(SelectionMap.BarCursorBackground);
				Context.DrawRectangle(backgroundBrush, new Pen(), new Rect(phisicalX, y, width, line.Height));
			}
		}
		#endregion

		public override void RenderLine(ILineDescriptor line, ref double y)
		{
			try
			{
				// Returning here still runs the finally block below.
				if(SelectionMap == null || Model.Selection.IsEmpty) return;
				var le = line.Span.Intersection(Model.Selection);
				this.HighlightSpan(le, line, y, SelectionMap.SelectedBackgroundBrush);
			}
			finally
			{
				DrawCursorIfNeed(line, y);
				DecoratedPainter.RenderLine(line, ref y);
			}
		}

		class CursorAnimationFunc : IEasingFunction
		{
			public double Ease(double normalizedTime)
			{
				// This is a step, not a curve: the cursor is fully visible for the first 600 ms of
				// each second and transparent for the last 400 ms.
				return normalizedTime < .6 ? 0 : 1;
			}
		}
	}
}
