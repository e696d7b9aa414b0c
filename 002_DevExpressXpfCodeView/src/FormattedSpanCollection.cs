/*
 * Lays out the spans of one line. Each span descriptor, a value type, gets a 0-based index, a
 * horizontal Left offset and a character Span that carry on from the previous span. The first span
 * starts at Left 0 and at the collection's SpanStart.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.CodeView {
	public class FormattedSpanCollection : FormattedObjectCollection<IFormattedSpan, ISpanDescriptor> {
		public struct SpanDescriptor : ISpanDescriptor, IDescriptor<IFormattedSpan>, IHasSpan {
			double left;
			int index;
			IFormattedSpan obj;
			Span span;
			public int Index {
				get { return index; }
				private set { index = value; }
			}
			public double Width {
				get { return Object.Width; }
			}
			public double Left {
				get { return left; }
				private set { this.left = value; }
			}
			public double Right {
				get { return this.Left + this.Width; }
			}
			public string Text {
				get { return Object.Text; }
			}
			/// <summary>
			/// A Left of negative infinity and an Index of -1 mark a descriptor that has not been
			/// arranged yet.
			/// </summary>
			public SpanDescriptor(IFormattedSpan span) {
				this.left = double.NegativeInfinity;
				this.index = -1;
				this.obj = span;
				this.span = Span.Empty;
			}
			public IFormattedSpan Object {
				get { return obj; }
				private set { obj = value; }
			}
			public Span Span {
				get { return span; }
				private set { span = value; }
			}
			/// <summary>
			/// Returns a new value instead of changing this one, and the collection stores that
			/// copy. Example: a previous span with Left 10, Width 30 and a Span starting at 14 with
			/// length 4 gives Left 40 and a Span starting at 18 with this span's length.
			/// </summary>
			public IDescriptor<IFormattedSpan> ArrangeWith(IDescriptor<IFormattedSpan> previous) {
				var pivot = (SpanDescriptor)previous;
				return new SpanDescriptor() {
					Object = this.Object,
					Index = pivot.Index + 1,
					Left = pivot.Right,
					Span = new Span(pivot.Span.End, this.Object.Length)
				};
			}
			public IDescriptor<IFormattedSpan> UpdateFromObject(int spanStart) {
				return new SpanDescriptor() {
					Object = this.Object,
					Index = 0,
					Left = 0,
					Span = new Span(spanStart, Object.Length),
				};
			}
			public IDescriptor<IFormattedSpan> UpdateFromObject(IFormattedObjectCollection owner) {
				return UpdateFromObject(owner.SpanStart);
			}
			public override string ToString() {
				return String.Format("{0}-{1}", Span, Object);
			}
		}

		public FormattedSpanCollection(IEnumerable<IFormattedSpan> list)
			: base(list) {
		}
		protected override ISpanDescriptor CreateDescriptor(IFormattedSpan value) {
			return new SpanDescriptor(value);
		}
	}
}
