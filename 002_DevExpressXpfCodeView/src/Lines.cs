/*
 * Lays out the lines of a document and defines the character-range types they use. Each line
 * descriptor is arranged below its predecessor, taking its top, index, line number and character
 * range from it. It then pushes its start offset into the line's span collection, so the spans lay
 * out from there. The line collection also files lines by length in a sorted index, which lets it
 * find the longest line without a scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.CodeView {
	public class FormattedLineCollection : FormattedObjectCollection<IFormattedLine, ILineDescriptor> {
		/// <summary>
		/// Unlike the span descriptor, this is a class, so arranging changes it in place and
		/// returns the same instance.
		/// </summary>
		public class LineDescriptor : ILineDescriptor, IDescriptor<IFormattedLine>, IHasSpan {
			private Span span;
			private IFormattedLine line;
			private double top;
			private int index;
			private int lineIndex;
			/// <summary>
			/// Length under which the line is filed in sortedByLen. It is kept apart from the live
			/// length so that a changed line can still be found and removed under its old length.
			/// </summary>
			internal int Key;
			public int LineIndex {
				get { return lineIndex; }
				set { lineIndex = value; }
			}
			public int Index {
				get { return index; }
				private set { index = value; }
			}
			public double Top {
				get { return top; }
				private set { top = value; }
			}
			public double Height {
				get { return Object.Height; }
				private set { Object.Height = value; }
			}
			public double Bottom { get { return Top + Height; } }
			public IFormattedLine Object {
				get { return line; }
				private set { line = value; }
			}
			public Span Span {
				get { return span; }
				private set {
					span = value;
					// Setting a line's range moves its spans' start and marks them all stale; for
					// example, a line at offset 120 makes its first span start at 120.
					FormattedSpans.SpanStart = span.Start;
				}
			}
			public FormattedSpanCollection FormattedSpans { get { return Object.FormattedSpans; } }
			public LineDescriptor(IFormattedLine line) {
				this.line = line;
				this.top = double.NegativeInfinity;
				this.index = -1;
				this.lineIndex = -1;
				this.span = Span.Empty;
				Key = line.Length;
				FormattedSpans.SpanStart = Span.Start;
				line.LengthInvalidated += Line_LengthInvalidated;
			}
			private void Line_LengthInvalidated(object sender, EventArgs e) {
				var ev = LengthInvalidated;
				if(ev != null) {
					ev(this, e);
				}
			}
			public IDescriptor<IFormattedLine> ArrangeWith(IDescriptor<IFormattedLine> previous) {
				var lastLine = (LineDescriptor)previous;
				Index = lastLine.Index + 1;
				LineIndex = lastLine.LineIndex + 1;
				Height = lastLine.Height;
				Top = lastLine.Bottom;
				Span = new Span(previous.Span.End, Object.Length);

				return this;
			}
			public IDescriptor<IFormattedLine> UpdateFromObject(IFormattedObjectCollection owner) {
				Index = 0;
				Top = 0;
				// Line numbers start at the owner's LineIndexStart, which is 1 by default, and
				// count up from there, while Index counts from 0.
				LineIndex = ((FormattedLineCollection)owner).LineIndexStart;
				Span = new Span(owner.SpanStart, Object.Length);

				return this;
			}
			public override string ToString() {
				return String.Format("{0}-{1}", Span, Object);
			}
			public event EventHandler LengthInvalidated;
		}
		internal SortedList<int, IList<IFormattedLine>> sortedByLen = new SortedList<int, IList<IFormattedLine>>();
		int lineIndexStart = 1;
		/// <summary>
		/// C# runs sortedByLen's initializer before the base constructor, so the Add events raised
		/// while the base loads the list can already file lines.
		/// </summary>
		public FormattedLineCollection(IEnumerable<IFormattedLine> list)
			: base(list) {
		}
		/// <summary>
		/// Re-files a line whose length changed: removal uses the stored Key, which is the old
		/// length, then adding records and files the line under the new length.
		/// </summary>
		void Ld_LengthInvalidated(object sender, EventArgs e) {
			RemoveSortedByLen((ILineDescriptor)sender);
			AddSortedByLen((ILineDescriptor)sender);
		}
		void AddSortedByLen(ILineDescriptor item) {
			var desc = (LineDescriptor)item;
			var line = item.Object;
			desc.Key = item.Object.Length;
			IList<IFormattedLine> list;
			if(sortedByLen.TryGetValue(desc.Key, out list) && list != null) {
				list.Add(line);
			} else {
				sortedByLen.Add(desc.Key, new List<IFormattedLine>() { line });
			}
			desc.LengthInvalidated += Ld_LengthInvalidated;
		}
		private void RemoveSortedByLen(ILineDescriptor item) {
			var desc = (LineDescriptor)item;
			var line = item.Object;
			IList<IFormattedLine> list;
			if(sortedByLen.TryGetValue(desc.Key, out list) && list != null) {
				list.Remove(line);
				desc.LengthInvalidated -= Ld_LengthInvalidated;
			}
			// Drops a length with no lines left, so the last key stays a length that some filed
			// line has.
			if(list != null && list.Count == 0) {
				sortedByLen.Remove(desc.Key);
			}
		}
		protected override ILineDescriptor CreateDescriptor(IFormattedLine value) {
			return new LineDescriptor(value);
		}
		/// <summary>
		/// Keeps the length index in step with the descriptor list. Move, the one action not
		/// handled, throws.
		/// </summary>
		protected override void OnDescriptorsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			switch(e.Action) {
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					foreach(ILineDescriptor item in e.NewItems) {
						AddSortedByLen(item);
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					foreach(ILineDescriptor item in e.OldItems) {
						RemoveSortedByLen(item);
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					foreach(ILineDescriptor item in e.OldItems) {
						RemoveSortedByLen(item);
					}
					foreach(ILineDescriptor item in e.NewItems) {
						AddSortedByLen(item);
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					sortedByLen.Clear();
					break;
				default:
					throw new Exception("Unexpected NotifyCollectionChanged.Action");
			}
		}
		public IFormattedLine MaxLenLine {
			get {
				// The last key is the greatest length, and the first line filed under it is
				// returned.
				return sortedByLen.LastOrDefault().Value.First();
			}
		}
		public int LineIndexStart {
			get { return lineIndexStart; }
			set {
				lineIndexStart = value;
				// Line numbers are assigned from the first line on, so the whole list becomes
				// stale.
				Invalidate(0);
			}
		}
	}

	public struct SpanWithTab {
		public readonly Span Span;
		public readonly bool HasTabs;
		public SpanWithTab(int start, int length, bool hasTabs) {
			Span = new Span(start, length);
			HasTabs = hasTabs;
		}
		public static SpanWithTab Empty { get { return new SpanWithTab(0, 0, false); } }
	}

	public struct Span : IEquatable<Span>, IComparable<Span> {
		public readonly int Start;
		public readonly int Length;
		public int End { get { return Start + Length; } }
		public Span(int start, int length) {
			Start = start;
			Length = length;
		}
		public bool IsEmpty { get { return Length == 0; } }
		public static Span Empty { get { return new Span(0, 0); } }
		/// <summary>
		/// Orders the bounds first; for example, FromBounds(9, 4) gives Start 4 and Length 5.
		/// </summary>
		public static Span FromBounds(int start, int end) {
			int adjustedStart = Math.Min(start, end);
			int adjustedEnd = Math.Max(start, end);
			return new Span(adjustedStart, adjustedEnd - adjustedStart);
		}
		public bool Equals(Span other) {
			return Start == other.Start && Length == other.Length;
		}
		public override bool Equals(object obj) {
			return Equals((Span)obj);
		}
		public override int GetHashCode() {
			return ((Start << 16) & Length);
		}
		public override string ToString() {
			return string.Format("[{0},{1})", Start, Length);
		}
		public static bool operator ==(Span x, Span y) {
			return x.Equals(y);
		}
		public static bool operator !=(Span x, Span y) {
			return !x.Equals(y);
		}

		/// <summary>
		/// Orders by Start, then by Length when the starts are equal.
		/// </summary>
		public int CompareTo(Span other) {
			int firstDiff = this.Start - other.Start;
			if(firstDiff != 0) return firstDiff;
			return this.Length - other.Length;
		}
	}
}
