/*
 * Static extension helpers for a code view built from formatted lines, each holding formatted
 * spans, with lookups going through descriptors that carry a span's document offsets and its drawn
 * bounds (Top/Bottom, Left/Right). The text helpers rebuild strings by walking lines and spans in
 * order and cut partial spans by offset. The hit-testing helpers chain together: a point is mapped
 * through the painter's inverse transform, then to a line by vertical position, then to a span by
 * horizontal position, then to a character offset by halving the span. The caret helpers find the
 * descriptors for an offset and step to neighbouring spans, moving across line boundaries when
 * needed.
 */
namespace DevExpress.Xpf.CodeView {
	using System;
	using System.Windows.Media;
	using System.Windows.Media.TextFormatting;
	using System.Collections.Generic;
	using System.Windows.Documents;
	using System.Windows.Controls;
	using System.Windows;
	using System.Globalization;
	using System.Threading;
	using System.Linq;
	using System.Text;
	using DevExpress.Xpf.CodeView.Formatters;
	using System.Collections;
	using DevExpress.Xpf.CodeView.ViewModel;
	using DevExpress.Xpf.CodeView.View;
	using DevExpress.Xpf.CodeView.ColorMaps;

	public static class Extensions {
		public static bool CheckLinesInitialized(this IDocument document) {
			return document.Lines != null;
		}

		/// <summary>
		/// Concatenates the text of every line in order; the token is checked once per line and
		/// again inside each line's span loop.
		/// </summary>
		public static string GetText(this IDocument document, CancellationToken token = default(CancellationToken)) {
			return document.Lines.GetText(token);
		}
		public static string GetText(this IDocument document, Span span, CancellationToken token = default(CancellationToken)) {
			return document.Lines.GetText(span, token);
		}

		public static string GetText(this FormattedLineCollection lines, CancellationToken token = default(CancellationToken)) {
			var sb = new StringBuilder();
			foreach(var line in lines) {
				token.ThrowIfCancellationRequested();
				line.BuildText(sb, token);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Only lines whose span overlaps the requested range add text. The loop stops at the first
		/// line starting at or after span.End, so it relies on lines being in ascending offset
		/// order.
		/// </summary>
		public static string GetText(this FormattedLineCollection lines, Span span, CancellationToken token = default(CancellationToken)) {
			var sb = new StringBuilder();
			foreach(var line in lines.ValidDescriptors()) {
				token.ThrowIfCancellationRequested();
				var s = line.Span;
				var intersection = s.Intersection(span);
				if(!intersection.IsEmpty)
					line.BuildText(intersection, sb, token);
				else if(span.End <= s.Start)
					break;
			}
			return sb.ToString();
		}
		public static string GetText(this IEnumerable<IFormattedSpan> spans) {
			StringBuilder sb = new StringBuilder();
			foreach(var span in spans) {
				sb.Append(span.Text);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Offsets are document positions, so the overlap is rebased onto the span's own text.
		/// Example: a span at 10 with text "return" and a request (12,3) overlap at (12,3), and
		/// Substring(2,3) gives "tur".
		/// </summary>
		public static void BuildText(this ILineDescriptor line, Span span, StringBuilder sb, CancellationToken token = default(CancellationToken)) {
			foreach(var spanDescriptor in line.FormattedSpans.ValidDescriptors()) {
				token.ThrowIfCancellationRequested();
				var s = spanDescriptor.Span;
				var intersection = s.Intersection(span);
				if(!intersection.IsEmpty) {
					var intersectionText = spanDescriptor.Text.Substring(intersection.Start - s.Start, intersection.Length);
					sb.Append(intersectionText);
				} else if(span.End <= s.Start)
					break;
			}
		}

		public static string GetText(this ILineDescriptor line) {
			return line.Object.GetText();
		}
		public static string GetText(this IFormattedLine line) {
			var sb = new StringBuilder();
			line.BuildText(sb);
			return sb.ToString();
		}
		/// <summary>
		/// Appends every span's text, including line-break spans, so the result keeps the line's
		/// own EOL characters.
		/// </summary>
		public static void BuildText(this IFormattedLine line, StringBuilder sb, CancellationToken token = default(CancellationToken)) {
			foreach(var s in line.FormattedSpans) {
				token.ThrowIfCancellationRequested();
				sb.Append(s.Text);
			}
		}

		/// <summary>
		/// Covers the collection from SpanStart to the end of the last valid line descriptor; an
		/// empty collection gives Span.Empty.
		/// </summary>
		public static Span GetSpan(this FormattedLineCollection lines) {
			if(lines.Count == 0) return Span.Empty;
			var last = lines.GetLastValidDescriptor();
			return new Span(lines.SpanStart, last.Span.End);
		}
		/// <summary>
		/// Drops the trailing line-break span's length if there is one. Example: a line at (10,6)
		/// ending in a two-character break gives (10,4). Calls Last(), so the line must have at
		/// least one span.
		/// </summary>
		public static Span GetSpanWithoutEOL(this ILineDescriptor line) {
			var lastSpan = line.FormattedSpans.Last();
			var span = line.Span;
			if(!(lastSpan is FormattedReturnSpan))
				return span;
			return new Span(span.Start, span.Length - lastSpan.Length);
		}

		public static bool IsEmpty(this IFormattedSpan span) {
			return (span == null) || string.IsNullOrEmpty(span.Text);
		}
		/// <summary>
		/// String-based check, so line-break spans never count as whitespace (see
		/// IsWhitespace(string)).
		/// </summary>
		public static bool IsWhitespace(this IFormattedSpan span) {
			return (span != null) && IsWhitespace(span.Text);
		}
		public static bool IsWhitespace(this ISpanDescriptor span) {
			return (span != null) && IsWhitespace(span.Object);
		}

		/// <summary>
		/// A line counts as empty only when it holds exactly one span whose text is null or empty;
		/// a line holding only a break span is not empty.
		/// </summary>
		public static bool IsEmpty(this IFormattedLine line) {
			return line.FormattedSpans.Count == 1 && line.FormattedSpans.First().IsEmpty();
		}
		/// <summary>
		/// Empty means no lines at all, or a single line that is itself empty.
		/// </summary>
		public static bool IsEmpty(this IDocument document) {
			var lines = document.Lines;
			if(lines.Count == 0)
				return true;
			else if(lines.Count == 1 && lines.First().IsEmpty())
				return true;
			return false;
		}

		/// <summary>
		/// Runs under the collection's SyncObject lock and reads descriptors directly. The
		/// comparison is strict, so when several lines tie for the longest, the first one is
		/// returned; an empty collection gives -1.
		/// </summary>
		public static int FindMaxLengthIndex(this FormattedLineCollection lines) {
			lock(lines.SyncObject) {
				if(lines == null || lines.Count == 0) return -1;
				int index = 0;
				var len = lines.descriptors[0].Object.Length;
				for(int i = 1; i < lines.Count; i++) {
					var ld = lines.descriptors[i];
					if(len < ld.Object.Length) {
						index = i;
						len = ld.Object.Length;
					}
				}
				return index;
			}
		}
		/// <summary>
		/// Scans from start and returns the index of the first CR or LF, or -1. The out linebreak
		/// is that character plus a following opposite character when present, so "\r\n" and "\n\r"
		/// each count as one two-character break. hasTabs only covers the characters scanned before
		/// the break.
		/// </summary>
		public static int GetLineBreakPos(this string text, int start, out string linebreak, out bool hasTabs) {
			linebreak = null;
			hasTabs = false;
			if(string.IsNullOrEmpty(text)) return -1;
			for(int i = start; i < text.Length; i++) {
				var ch = text[i];
				bool cr = (ch == '\r');
				bool lf = (ch == '\n');
				hasTabs |= (ch == '\t');
				if(cr || lf) {
					int next = i + 1;
					bool nextcr = (next < text.Length) && text[next] == '\r';
					bool nextlf = (next < text.Length) && text[next] == '\n';
					if(cr) {
						linebreak = "\r";
						if(nextcr)
							linebreak = "\r";
						if(nextlf)
							linebreak = "\r\n";
						return i;
					}
					if(lf) {
						linebreak = "\n";
						if(nextcr)
							linebreak = "\n\r";
						if(nextlf)
							linebreak = "\n";
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Yields (start, length) ranges with each line's break included in its length. Example:
		/// "a\r\nb" gives (0,3) and then (3,1). Text ending with a break yields no trailing empty
		/// range, while "" yields a single SpanWithTab.Empty and null yields nothing.
		/// </summary>
		public static IEnumerable<SpanWithTab> SplitLines(this string text) {
			if(text == null) yield break;
			if(string.IsNullOrEmpty(text)) {
				yield return SpanWithTab.Empty;
				yield break;
			}
			int start = 0;
			int prev = -1;
			int pos = -1;
			while(start < text.Length) {
				prev = pos;
				string lb;
				bool hasTabs;
				pos = text.GetLineBreakPos(start, out lb, out hasTabs);
				// When no further break is found, the rest of the text becomes the last range.
				if(prev == pos || pos == -1) {
					yield return new SpanWithTab(start, text.Length - start, hasTabs);
					break;
				}
				yield return new SpanWithTab(start, pos + lb.Length - start, hasTabs);
				// Moves past the whole break, so a two-character break is never split across two
				// ranges.
				start = pos + lb.Length;
				lb = null;
			}
		}

		/// <summary>
		/// Splits on the delimiter set: each delimiter becomes its own one-character token, and
		/// runs of other characters become word tokens. At the first CR or LF the entire remainder,
		/// break included, is yielded as one final token. Example: "a+b\r\n" gives "a", "+", "b",
		/// "\r\n". Empty or null input yields one empty string.
		/// </summary>
		public static IEnumerable<string> GetTokens(this string line) {
			if(string.IsNullOrEmpty(line)) {
				yield return string.Empty;
				yield break;
			}
			string delimiters = (" \r\n\t~`@#$%^&*()+-=<>{}[]\\|/!'\"№;:?().,");
			var sb = new StringBuilder();
			for(int i = 0; i < line.Length; i++) {
				var ch = line[i];
				if(delimiters.IndexOf(ch) < 0) {
					sb.Append(ch);
					continue;
				}
				if(sb.Length > 0) {
					yield return sb.ToString();
					sb.Clear();
				}
				if(ch == '\r' || ch == '\n') {
					yield return line.Substring(i);
					break;
				}
				yield return new string(ch, 1);
			}
			// Flushes a word that runs to the end of the string without a trailing delimiter.
			if(sb.Length > 0)
				yield return sb.ToString();
		}

		public static bool IsTab(this string text) {
			return text == "\t";
		}
		/// <summary>
		/// Only the four exact break forms match; text that merely contains a break does not.
		/// </summary>
		public static bool IsReturn(this string text) {
			return text == "\r" || text == "\n" || text == "\r\n" || text == "\n\r";
		}
		/// <summary>
		/// Line breaks are excluded here even though they are whitespace characters, so caret and
		/// token logic treats EOL spans as tokens of their own.
		/// </summary>
		public static bool IsWhitespace(this string text) {
			return !text.IsReturn() && string.IsNullOrWhiteSpace(text);
		}
		public static bool EndsWithEOL(this string text) {
			return
				text.EndsWith("\r") ||
				text.EndsWith("\n") ||
				text.EndsWith("\r\n") ||
				text.EndsWith("\n\r");
		}
		/// <summary>
		/// Only the last one or two characters of the span are checked. Example: span (5,3) reads
		/// Substring(6,2). An empty span is never treated as ending in a break.
		/// </summary>
		public static bool EndsWithEOL(this string text, Span span) {
			if(span.IsEmpty) return false;
			var len = (span.Length > 2) ? 2 : span.Length;
			var eol = text.Substring(span.End - len, len);
			return eol.EndsWithEOL();
		}
		/// <summary>
		/// Replaces CR, LF and tab with visible escape sequences and copies every other character
		/// unchanged.
		/// </summary>
		public static string SpecChars(this string str) {
			var sb = new StringBuilder();
			foreach(var ch in str) {
				if(ch == '\r')
					sb.Append(@"\r");
				else if(ch == '\n')
					sb.Append(@"\n");
				else if(ch == '\t')
					sb.Append(@"\t");
				else sb.Append(ch);
			}
			return sb.ToString();
		}
		public static string Substring(this string str, Span span) {
			return str.Substring(span.Start, span.Length);
		}
		public static IEnumerable<string> Substring(this string str, IEnumerable<Span> spans) {
			foreach(var span in spans) {
				yield return str.Substring(span);
			}
		}

		/// <summary>
		/// Measures the text with a left-to-right FormattedText in the current culture; the brush
		/// does not affect the size.
		/// </summary>
		public static Size MeasureString(this string str, Typeface typeFace, double size, TextFormattingMode formattingMode) {
			var ft = new FormattedText(
				str,
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				typeFace,
				size,
				Brushes.Black,
				null,
				formattingMode);
			return new Size(ft.Width, ft.Height);
		}
		/// <summary>
		/// Compares the rendered widths of "Hi" and "HH" at size 10, so the font counts as
		/// monospaced when 'i' is exactly as wide as 'H'.
		/// </summary>
		public static bool IsMonoSpace(this Typeface typeFace, TextFormattingMode formattingMode) {
			var a = new FormattedText(
				"Hi",
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				typeFace,
				10,
				Brushes.Black,
				null,
				formattingMode);
			var b = new FormattedText(
				"HH",
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				typeFace,
				10,
				Brushes.Black,
				null,
				formattingMode);
			return a.Width == b.Width;
		}

		public static Span WithOffset(this Span s, int offset) {
			return new Span(s.Start + offset, s.Length);
		}

		/// <summary>
		/// Overlap of two spans. Example: (0,5) and (3,10) give l1=3 and r1=5, so the result is
		/// (3,2). Spans that only touch, like (0,5) and (5,2), give the zero-length span (5,0).
		/// Disjoint spans give Span.Empty.
		/// </summary>
		public static Span Intersection(this Span line, Span span) {
			var l1 = Math.Max(line.Start, span.Start);
			var r1 = Math.Min(line.Start + line.Length, span.Start + span.Length);
			var len = r1 - l1;
			if(len < 0)
				return Span.Empty;
			return new Span(l1, len);
		}
		/// <summary>
		/// Both ends count, so the position equal to End is contained too.
		/// </summary>
		public static bool Contains(this Span span, int pos) {
			return span.Start <= pos && span.End >= pos;
		}
		/// <summary>
		/// A non-empty other must overlap the span and lie fully inside it. A zero-length other
		/// skips the overlap test and only needs its start in [Start, End]. Example: span (2,5)
		/// contains (7,0), since d=5 and diff=0.
		/// </summary>
		public static bool Contains(this Span span, Span other) {
			if(other.Length > 0) {
				if(span.Start >= other.End || span.End <= other.Start)
					return false;
			}
			int d = other.Start - span.Start;
			int diff = span.End - other.End;
			return d >= 0 && diff >= 0;
		}
		public static bool ContainsSpan(this IEnumerable<Span> spans, Span span) {
			if(spans == null) return false;
			foreach(var s in spans) {
				if(s.Contains(span))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Clamps pos to the inclusive range [Start, End].
		/// </summary>
		public static int GetCloserPositionInSpan(this Span span, int pos) {
			if(pos < span.Start)
				return span.Start;
			else if(pos > span.End)
				return span.End;
			return pos;
		}
		/// <summary>
		/// Integer division, so an odd length rounds toward Start. Example: (4,5) gives 6.
		/// </summary>
		public static int Middle(this Span span) {
			return span.Start + span.Length / 2;
		}

		/// <summary>
		/// Walks the DecoratedPainter chain and returns the first painter of type T, or null when
		/// the chain ends at a painter that is not a decorator.
		/// </summary>
		public static T GetDecorated<T>(this IDocumentPainter painter) where T : class, IDocumentPainter {
			if(painter is T) return (T)painter;
			var decorator = painter as IDocumentPainterDecorator;
			if(decorator == null)
				return null;
			return decorator.DecoratedPainter.GetDecorated<T>();
		}
		/// <summary>
		/// Before following the normal decorator chain, this looks for a theming map anywhere in
		/// the chain and searches its CurrentMap first. Recursive calls pass false, so the theming
		/// lookup is done only at the top level and cannot recurse into itself.
		/// </summary>
		public static T GetDecorated<T>(this IColorFormatMap map, bool checkTheming = true) where T : class, IColorFormatMap {
			if(map is T) return (T)map;
			var decorator = map as IColorFormatMapDecorator;
			if(decorator == null)
				return null;
			if(checkTheming) {
				var theming = map.GetDecorated<IThemingFormatMap>(false);
				if(theming != null) {
					var result = theming.CurrentMap.GetDecorated<T>(false);
					if(result != null)
						return result;
				}
			}
			return decorator.DecoratedMap.GetDecorated<T>(false);
		}
		/// <summary>
		/// Walks the DecoratedModel chain and returns the first model of type T, or null.
		/// </summary>
		public static T GetDecorated<T>(this IDocumentViewModel model) where T : class, IDocumentViewModel {
			if(model is T) return (T)model;
			var decorator = model as IDocumentViewModelDecorator;
			if(decorator == null)
				return null;
			return decorator.DecoratedModel.GetDecorated<T>();
		}
		/// <summary>
		/// Follows InnerDocument links until a document of type T is found; a null document or the
		/// end of the chain gives null.
		/// </summary>
		public static T GetInnerDocument<T>(this IDocument document) where T : class, IDocument {
			if(document == null)
				return null;
			if(document is T)
				return (T)document;
			if(document.InnerDocument == null)
				return null;
			return document.InnerDocument.GetInnerDocument<T>();
		}

		/// <summary>
		/// On false, value is left at default(T).
		/// </summary>
		public static bool TryGetValue<T>(this T? v, out T value) where T : struct {
			value = default(T);
			if(!v.HasValue)
				return false;
			value = v.Value;
			return true;
		}
		public static IEnumerable<T> Enumerate<T>(this T item) {
			yield return item;
		}
		/// <summary>
		/// Both Enumerate overloads take inclusive bounds, so this one yields from start through
		/// the last element.
		/// </summary>
		public static IEnumerable<T> Enumerate<T>(this IList<T> list, int start) {
			return list.Enumerate(start, list.Count - 1);
		}
		public static IEnumerable<T> Enumerate<T>(this IList<T> list, int start, int end) {
			for(int i = start; i <= end; i++) {
				yield return list[i];
			}
		}
		public static int IndexOf<T>(this IEnumerable<T> list, Predicate<T> predicate) {
			int i = 0;
			foreach(var item in list) {
				if(predicate(item)) return i;
				i++;
			}
			return -1;
		}
		/// <summary>
		/// Passes Count - 1 as the inclusive end, which removes everything from start onward.
		/// </summary>
		public static void RemoveRange<T>(this IList<T> list, int start) {
			list.RemoveRange(start, list.Count - 1);
		}
		/// <summary>
		/// Removes from the highest index down, so indices not yet removed keep their positions.
		/// end is inclusive.
		/// </summary>
		public static void RemoveRange<T>(this IList<T> list, int start, int end) {
			for(int i = end; i >= start; i--) {
				list.RemoveAt(i);
			}
		}
		/// <summary>
		/// Inserting the reversed items one by one at the same index keeps their original order.
		/// Example: [a,b] inserts b and then a at index, leaving a,b.
		/// </summary>
		public static void InsertRange<T>(this IList<T> list, int index, IEnumerable<T> items) {
			foreach(var item in items.Reverse()) {
				list.Insert(index, item);
			}
		}
		public static void AddRange<T>(this IList<T> list, IEnumerable<T> items) {
			foreach(var item in items) {
				list.Add(item);
			}
		}

		/// <summary>
		/// Only a SolidColorBrush has a single colour to return; any other brush type, or null,
		/// gives defaultColor.
		/// </summary>
		public static System.Windows.Media.Color TryGetColor(this Brush brush, System.Windows.Media.Color defaultColor) {
			if(brush is SolidColorBrush)
				return ((SolidColorBrush)brush).Color;
			return defaultColor;
		}
		/// <summary>
		/// The brush is frozen, so it cannot be changed later and can be shared across threads, as
		/// with any WPF Freezable.
		/// </summary>
		public static System.Windows.Media.Brush CreateFrozenBrush(this System.Windows.Media.Color color, double opacity = 1d) {
			var b = new System.Windows.Media.SolidColorBrush(color) { Opacity = opacity };
			b.Freeze();
			return b;
		}

		/// <summary>
		/// Uses the family's Source, or its first localized family name when Source is null.
		/// </summary>
		public static string GetFontName(this FontFamily family) {
			return family.Source ?? family.FamilyNames.First().Value;
		}
		public static string GetFontName(this Typeface typeface) {
			return typeface.FontFamily.GetFontName();
		}
		public static string GetFontName(this Control control) {
			return control.FontFamily.GetFontName();
		}

		/// <summary>
		/// Static mode pads to the next tab stop. Example: TabSize 4 at offset 6 gives 4 - 2 = 2
		/// spaces, and at offset 8 gives 4. Floating mode always gives TabSize spaces. Any other
		/// mode throws.
		/// </summary>
		public static string GetSpacesForSingleTab(this IDocumentOptions options, int offset) {
			switch(options.TabMode) {
				case DevExpress.Xpf.CodeView.TabMode.Static: {
						return new string(' ', options.TabSize - (offset % options.TabSize));
					}
				case DevExpress.Xpf.CodeView.TabMode.Floating: {
						return new string(' ', options.TabSize);
					}
			}
			throw new Exception();
		}

		public static int GetIndexAt(this FormattedLineCollection lines, double vPosition) {
			return lines.GetIndexAt(vPosition, 0, lines.Count - 1);
		}
		/// <summary>
		/// The comparer returns -1 when a line lies below vPosition, +1 when it lies above, and 0
		/// when vPosition falls within Top..Bottom, both ends included.
		/// </summary>
		public static int GetIndexAt(this FormattedLineCollection lines, double vPosition, int start, int end) {
			return lines.GetIndexFast(d => {
				var ld = (ILineDescriptor)d;
				if(ld.Top > vPosition)
					return -1;
				if(ld.Bottom < vPosition)
					return +1;
				return 0;
			}, start, end);
		}
		public static int GetIndexAt(this FormattedSpanCollection spans, double hPosition) {
			return spans.GetIndexAt(hPosition, 0, spans.Count - 1);
		}
		/// <summary>
		/// The same comparer as for lines, applied horizontally to span Left..Right.
		/// </summary>
		public static int GetIndexAt(this FormattedSpanCollection spans, double hPosition, int start, int end) {
			return spans.GetIndexFast(d => {
				var sd = (ISpanDescriptor)d;
				if(sd.Left > hPosition)
					return -1;
				if(sd.Right < hPosition)
					return +1;
				return 0;
			}, start, end);
		}
		/// <summary>
		/// Matches the item whose Start equals position before the general containment test.
		/// Example: with [0,3) and [3,5), position 3 resolves to the second item, since the first
		/// is rejected by End &lt;= position.
		/// </summary>
		public static int GetIndexByPosition<T, TD>(this FormattedObjectCollection<T, TD> list, int position) where TD : IDescriptor<T> {
			return list.GetIndexFast(d => {
				if(d.Span.Start == position) return 0;
				if(d.Span.Start > position) return -1;
				if(d.Span.End <= position) return +1;
				return 0;
			});
		}
		/// <summary>
		/// Converts the document-space x to an offset inside the span, then adds back the span's
		/// start to get a document position.
		/// </summary>
		public static int GetPosition(this ISpanDescriptor span, double hOffset) {
			return span.Span.Start + span.Object.GetPosition(hOffset - span.Left);
		}
		/// <summary>
		/// Solid spans and single characters snap to the nearer edge, and a line-break span always
		/// maps to 0. Longer spans are cut at Length/2 and the search recurses into the half under
		/// hOffset. Example: a five-character span is split into 2 + 3 characters, and an x past
		/// the left half's width continues in the right half with that width subtracted.
		/// </summary>
		public static int GetPosition(this IFormattedSpan span, double hOffset) {
			if(span.IsSolid || span.Length == 1) {
				if(span is DevExpress.Xpf.CodeView.Formatters.FormattedReturnSpan)
					return 0;
				if(hOffset < span.Width / 2d)
					return 0;
				return span.Length;
			} else {
				var center = span.Length / 2;
				var left = span.GetLeftPart(center);
				if(left != null && hOffset < left.Width)
					return left.GetPosition(hOffset);
				var right = span.GetRightPart(center);
				var x = (left != null) ? (hOffset - left.Width) : hOffset;
				if(right != null) {
					var rightOffset = (x < right.Width) ? right.GetPosition(x) : right.Length;
					if(left == null)
						return rightOffset;
					return left.Length + rightOffset;
				}
				return 0;
			}
		}
		/// <summary>
		/// The offset is the width of the text before position; 0 and Length are answered directly
		/// without measuring.
		/// </summary>
		public static double GetHOffset(this IFormattedSpan span, int position) {
			if(position == 0)
				return 0;
			if(position == span.Length)
				return span.Width;
			var left = span.GetLeftPart(position);
			if(left == null) return 0;
			return left.Width;
		}

		public static double GetHOffset(this ISpanDescriptor span, int position) {
			return span.Left + span.Object.GetHOffset(position - span.Span.Start);
		}
		/// <summary>
		/// Resolves the line by Y and then the span by X. When either lookup misses, strict mode
		/// returns -1 and non-strict returns 0. Strict mode also rejects points outside the found
		/// descriptor's bounds.
		/// </summary>
		public static int GetPosition(this IDocument document, Point point, bool strict = false) {
			var lineIndex = document.Lines.GetIndexAt(point.Y);
			if(lineIndex < 0)
				return strict ? -1 : 0;
			var line = document.Lines.GetValidDescriptor(lineIndex);
			if(strict) {
				if(line.Top > point.Y || line.Bottom < point.Y)
					return -1;
			}
			var spanIndex = line.FormattedSpans.GetIndexAt(point.X);
			if(spanIndex < 0)
				return strict ? -1 : 0;
			var span = line.FormattedSpans.GetValidDescriptor(spanIndex);
			if(strict) {
				if(span.Left > point.X || span.Right < point.X)
					return -1;
			}
			return span.GetPosition(point.X);
		}
		/// <summary>
		/// The point is in view coordinates, so the painter's inverse transform maps it into
		/// document space before the lookup.
		/// </summary>
		public static int GetPosition(this IDocumentView view, Point point, bool strict = false) {
			var m = view.Painter.Transform.Inverse;
			point = m.Transform(point);
			var pos = view.Model.Document.GetPosition(point, strict);
			return pos;
		}

		public static void GetValidDescriptors(this IDocument document, int position, out ILineDescriptor ld, out ISpanDescriptor sd) {
			document.Lines.GetValidDescriptors(position, out ld, out sd);
		}
		/// <summary>
		/// Either out value is null when its lookup finds nothing; sd is also null whenever ld is.
		/// </summary>
		public static void GetValidDescriptors(this FormattedLineCollection lines, int position, out ILineDescriptor ld, out ISpanDescriptor sd) {
			var lineIndex = lines.GetIndexByPosition(position);
			var spans = (lineIndex < 0) ? null : lines[lineIndex].FormattedSpans;
			var spanIndex = (spans == null) ? -1 : spans.GetIndexByPosition(position);
			ld = (lineIndex < 0) ? null : lines.GetValidDescriptor(lineIndex);
			sd = (spanIndex < 0) ? null : spans.GetValidDescriptor(spanIndex);
		}

		public static Point GetPoint(this IDocumentView view, int position) {
			var document = view.Model.Document;
			if(document == null) return new Point();
			return document.GetPoint(position);
		}
		public static Point GetPoint(this IDocument document, int position) {
			return document.Lines.GetPoint(position);
		}
		/// <summary>
		/// A position sitting on a span's end is drawn at the start of the following span, even
		/// when that span is on the next line, so a caret after a break appears at the start of the
		/// next line. At the document end it stays on the last span. The returned Y is the line's
		/// Top.
		/// </summary>
		public static Point GetPoint(this FormattedLineCollection lines, int position) {
			ILineDescriptor line;
			ISpanDescriptor span;
			lines.GetValidDescriptors(position, out line, out span);
			if(position == span.Span.End) {
				ILineDescriptor expectedLine;
				var nextSpan = lines.GetNextSpan(line, span, out expectedLine);
				if(nextSpan != null) {
					span = nextSpan;
					line = expectedLine;
				}
			}
			return new Point(span.GetHOffset(position), line.Top);
		}
		/// <summary>
		/// Steps to the next span in the same line, or to the first span of the next line. Both
		/// results are null past the last span of the last line.
		/// </summary>
		public static ISpanDescriptor GetNextSpan(this FormattedLineCollection lines, ILineDescriptor currentLine, ISpanDescriptor currentSpan, out ILineDescriptor line) {
			if(currentSpan.Index + 1 < currentLine.Object.FormattedSpans.Count) {
				line = currentLine;
				return line.Object.FormattedSpans.GetValidDescriptor(currentSpan.Index + 1);
			} else if(currentLine.Index + 1 < lines.Count) {
				line = lines.GetValidDescriptor(currentLine.Index + 1);
				var spans = line.FormattedSpans;
				return spans.GetValidDescriptor(0);
			} else {
				line = null;
				return null;
			}
		}
		/// <summary>
		/// Mirror of GetNextSpan: steps to the previous span, or to the last span of the previous
		/// line (usually its break). Both results are null at the very first span.
		/// </summary>
		public static ISpanDescriptor GetPrevSpan(this FormattedLineCollection lines, ILineDescriptor currentLine, ISpanDescriptor currentSpan, out ILineDescriptor line) {
			if(currentSpan.Index > 0) {
				line = currentLine;
				return line.Object.FormattedSpans.GetValidDescriptor(currentSpan.Index - 1);
			} else if(currentLine.Index > 0) {
				line = lines.GetValidDescriptor(currentLine.Index - 1);
				var spans = line.FormattedSpans;
				return spans.GetValidDescriptor(spans.Count - 1);
			} else {
				line = null;
				return null;
			}
		}
		public static int GetNextPosition(this IDocument document, int position) {
			return document.Lines.GetNextPosition(position);
		}
		/// <summary>
		/// A solid span is stepped over as a whole and other spans move one character. At a span's
		/// end, the step is taken in the following span. Example: at 5, where a solid span (5,4)
		/// begins, the result is 9. The result is clamped to the document end.
		/// </summary>
		public static int GetNextPosition(this FormattedLineCollection lines, int position) {
			var span = lines.GetSpan();
			if(position >= span.End)
				return span.End;
			ILineDescriptor line;
			ISpanDescriptor sd;
			lines.GetValidDescriptors(position, out line, out sd);
			if(position == sd.Span.End) {
				var nextSpan = lines.GetNextSpan(line, sd, out line);
				if(nextSpan == null)
					return position;
				sd = nextSpan;
			}
			return position + (sd.Object.IsSolid ? sd.Span.Length : 1);
		}
		public static int GetPrevPosition(this IDocument document, int position) {
			return document.Lines.GetPrevPosition(position);
		}
		/// <summary>
		/// Mirror of GetNextPosition: at a span's start, the step is taken in the preceding span,
		/// and the result never goes below the document start.
		/// </summary>
		public static int GetPrevPosition(this FormattedLineCollection lines, int position) {
			var span = lines.GetSpan();
			if(position <= span.Start)
				return span.Start;
			ILineDescriptor line;
			ISpanDescriptor sd;
			lines.GetValidDescriptors(position, out line, out sd);
			if(position == sd.Span.Start) {
				var nextSpan = lines.GetPrevSpan(line, sd, out line);
				if(nextSpan == null)
					return position;
				sd = nextSpan;
			}
			return position - (sd.Object.IsSolid ? sd.Span.Length : 1);
		}

		public static int GetNextTokenPosition(this IDocument document, int position) {
			return document.Lines.GetNextTokenPosition(position);
		}
		/// <summary>
		/// Skips forward over whitespace spans to the start of the next non-whitespace span. Break
		/// spans are not whitespace, so the walk stops at a line end. With no spans left, it
		/// returns the end of the last span visited.
		/// </summary>
		public static int GetNextTokenPosition(this FormattedLineCollection lines, int position) {
			var span = lines.GetSpan();
			if(position >= span.End)
				return span.End;
			ILineDescriptor line;
			ISpanDescriptor sd;
			lines.GetValidDescriptors(position, out line, out sd);
			while(true) {
				var nextSpan = lines.GetNextSpan(line, sd, out line);
				if(nextSpan == null)
					return sd.Span.End;
				if(!nextSpan.IsWhitespace())
					return nextSpan.Span.Start;
				sd = nextSpan;
			}
		}
		public static int GetPrevTokenPosition(this IDocument document, int position) {
			return document.Lines.GetPrevTokenPosition(position);
		}
		/// <summary>
		/// Inside a non-whitespace span, the result is that span's start. Otherwise the walk goes
		/// backward over whitespace. Reaching a break span that ends before position returns the
		/// break's end, which is the start of the following line, so the caret does not jump into
		/// the previous line in one step.
		/// </summary>
		public static int GetPrevTokenPosition(this FormattedLineCollection lines, int position) {
			var span = lines.GetSpan();
			if(position <= span.Start)
				return span.Start;
			ILineDescriptor line;
			ISpanDescriptor sd;
			lines.GetValidDescriptors(position, out line, out sd);
			if(sd.Span.Start != position && !sd.IsWhitespace()) {
				return sd.Span.Start;
			}
			while(true) {
				var nextSpan = lines.GetPrevSpan(line, sd, out line);
				if(nextSpan == null)
					return sd.Span.Start;
				var isEOL = nextSpan.Object is FormattedReturnSpan;
				if(isEOL && nextSpan.Span.End != position)
					return nextSpan.Span.End;
				if(!nextSpan.IsWhitespace() && !isEOL)
					return nextSpan.Span.Start;
				sd = nextSpan;
			}
		}

		public static ILineDescriptor CurrentLine(this IDocument document, int position) {
			return document.Lines.CurrentLine(position);
		}
		public static ILineDescriptor CurrentLine(this FormattedLineCollection lines, int position) {
			ILineDescriptor line;
			ISpanDescriptor sd;
			lines.GetValidDescriptors(position, out line, out sd);
			return line;
		}

		/// <summary>
		/// The end-of-line caret position sits before any trailing break span, not after it.
		/// </summary>
		public static int CursorPositionInTheEnd(this ILineDescriptor line) {
			var lastSpan = line.FormattedSpans.GetLastValidDescriptor();
			if(lastSpan.Object is FormattedReturnSpan)
				return lastSpan.Span.Start;
			return lastSpan.Span.End;
		}
		/// <summary>
		/// A position not found in any line also counts as the end of a line.
		/// </summary>
		public static bool IsCursorInTheEndOfLine(this IDocument document, int position) {
			var line = document.CurrentLine(position);
			return line == null || line.CursorPositionInTheEnd() == position;
		}

		public static bool HasEOL(this IFormattedLine line) {
			return line.FormattedSpans.Last() is FormattedReturnSpan;
		}
		public static bool HasTabs(this IEnumerable<IFormattedSpan> spans) {
			return spans.FirstOrDefault(s => s is IFormattedTabSpan) != null;
		}
		/// <summary>
		/// Inserts spans at index but never after a trailing break, because index is clamped to the
		/// break's slot. An empty line has its placeholder span replaced entirely. Invalidate runs
		/// in finally, so the line is refreshed even if the insert throws.
		/// </summary>
		public static void MergeBeforeEOL(this IFormattedLine line, int index, IEnumerable<IFormattedSpan> spans) {
			try {
				if(line.IsEmpty()) {
					line.FormattedSpans = new FormattedSpanCollection(spans);
					return;
				}
				var lastIndex = line.FormattedSpans.Count - (line.HasEOL() ? 1 : 0);
				index = Math.Min(index, lastIndex);
				line.FormattedSpans.InsertRange(index, spans);
			} finally {
				line.Invalidate();
			}
		}
		/// <summary>
		/// Replaces the placeholder span of an empty line; otherwise inserts at the front. As with
		/// MergeBeforeEOL, Invalidate always runs afterwards.
		/// </summary>
		public static void MergeInBeginning(this IFormattedLine line, IEnumerable<IFormattedSpan> spans) {
			try {
				if(line.IsEmpty()) {
					line.FormattedSpans = new FormattedSpanCollection(spans);
					return;
				}
				line.FormattedSpans.InsertRange(0, spans);
			} finally {
				line.Invalidate();
			}
		}
		public static IEnumerable<IFormattedSpan> ExceptEOL(this IEnumerable<IFormattedSpan> spans) {
			foreach(var span in spans)
				if(!(span is FormattedReturnSpan))
					yield return span;
		}
		/// <summary>
		/// Each result takes its formatting from baseSpan and its text from the matching input
		/// span.
		/// </summary>
		public static IEnumerable<IFormattedSpan> CloneSpans(this IEnumerable<IFormattedSpan> spans, IFormattedSpan baseSpan) {
			foreach(var span in spans)
				yield return baseSpan.Clone(span.Text);
		}
		/// <summary>
		/// Keeps a line only when it has at least one span and is not a single empty span, which is
		/// the same test IsEmpty(IFormattedLine) applies, with added null and zero-count guards.
		/// </summary>
		public static IEnumerable<IFormattedLine> ExceptEmpty(this IEnumerable<IFormattedLine> lines) {
			foreach(var line in lines)
				if((line.FormattedSpans != null) &&
					(line.FormattedSpans.Count != 0) &&
					(line.FormattedSpans.Count != 1 || !line.FormattedSpans.First().IsEmpty()))
					yield return line;
		}
		public static IEnumerable<IFormattedSpan> ExceptEmpty(this IEnumerable<IFormattedSpan> spans) {
			foreach(var span in spans)
				if(!span.IsEmpty())
					yield return span;
		}

		/// <summary>
		/// Invalidate follows every add so the line refreshes its derived state.
		/// </summary>
		public static void AddSpan(this IFormattedLine line, IFormattedSpan span) {
			line.FormattedSpans.Add(span);
			line.Invalidate();
		}
		/// <summary>
		/// An empty line has its placeholder span replaced by the break instead of appending after
		/// it.
		/// </summary>
		public static void AddLineBreak(this IFormattedLine line) {
			var f = new FormattedReturnSpan(line.Options);
			if(line.IsEmpty()) {
				line.FormattedSpans = new FormattedSpanCollection(f.Enumerate());
				return;
			}
			line.AddSpan(f);
		}

		/// <summary>
		/// Both part helpers convert a document position into an offset inside the span before
		/// delegating to the span object.
		/// </summary>
		public static IFormattedSpan GetLeftPart(this ISpanDescriptor sd, int position) {
			return sd.Object.GetLeftPart(position - sd.Span.Start);
		}
		public static IFormattedSpan GetRightPart(this ISpanDescriptor sd, int position) {
			return sd.Object.GetRightPart(position - sd.Span.Start);
		}
		/// <summary>
		/// Each resulting part gets a new descriptor: the left part starts at the original start,
		/// the right part at position. A null part leaves its out value null.
		/// </summary>
		public static void Split(this ISpanDescriptor sd, int position, out ISpanDescriptor left, out ISpanDescriptor right) {
			left = right = null;
			var leftSpan = sd.GetLeftPart(position);
			var rightSpan = sd.GetRightPart(position);
			if(leftSpan != null) {
				left = (ISpanDescriptor)new FormattedSpanCollection.SpanDescriptor(leftSpan)
					.UpdateFromObject(sd.Span.Start);
			}
			if(rightSpan != null) {
				right = (ISpanDescriptor)new FormattedSpanCollection.SpanDescriptor(rightSpan)
					.UpdateFromObject(position);
			}
		}
	}
}
