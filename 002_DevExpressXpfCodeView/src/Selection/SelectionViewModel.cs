using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.ViewModel;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Xpf.CodeView.Selection {
	public class SelectionViewModel : DocumentViewModelDecorator, ISelectionViewModel {
		/// <summary>
		/// Property names read from lambda expressions over ISelectionViewModel; the handler
		/// compares PropertyChangedEventArgs.PropertyName against them, and SetCommandBindings uses
		/// the command names as binding keys.
		/// </summary>
		public static readonly string nameofSelectAll = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.SelectAll);
		public static readonly string nameofCopySelectedText = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.CopySelectedText);
		public static readonly string nameofResetSelection = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ResetSelection);
		public static readonly string nameofMoveCursorLeft = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorLeft);
		public static readonly string nameofMoveCursorRight = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorRight);
		public static readonly string nameofMoveCursorDown = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorDown);
		public static readonly string nameofMoveCursorUp = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorUp);
		public static readonly string nameofMoveCursorToLineStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToLineStart);
		public static readonly string nameofMoveCursorToLineEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToLineEnd);
		public static readonly string nameofMoveCursorToPrevToken = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToPrevToken);
		public static readonly string nameofMoveCursorToNextToken = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToNextToken);
		public static readonly string nameofMoveCursorToDocumentStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToDocumentStart);
		public static readonly string nameofMoveCursorToDocumentEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToDocumentEnd);
		public static readonly string nameofMoveCursorPageUp = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorPageUp);
		public static readonly string nameofMoveCursorPageDown = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorPageDown);
		public static readonly string nameofMoveCursorToPageStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToPageStart);
		public static readonly string nameofMoveCursorToPageEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.MoveCursorToPageEnd);
		public static readonly string nameofExpandSelectionLeft = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionLeft);
		public static readonly string nameofExpandSelectionRight = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionRight);
		public static readonly string nameofExpandSelectionUp = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionUp);
		public static readonly string nameofExpandSelectionDown = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionDown);
		public static readonly string nameofExpandSelectionLineStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionLineStart);
		public static readonly string nameofExpandSelectionLineEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionLineEnd);
		public static readonly string nameofExpandSelectionPrevToken = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionPrevToken);
		public static readonly string nameofExpandSelectionNextToken = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionNextToken);
		public static readonly string nameofExpandSelectionDocumentStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionDocumentStart);
		public static readonly string nameofExpandSelectionDocumentEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionDocumentEnd);
		public static readonly string nameofExpandSelectionPageUp = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionPageUp);
		public static readonly string nameofExpandSelectionPageDown = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionPageDown);
		public static readonly string nameofExpandSelectionPageStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionPageStart);
		public static readonly string nameofExpandSelectionPageEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, ICommand>(x => x.ExpandSelectionPageEnd);
		public static readonly string nameofHasCursor = ExpressionHelper.GetPropertyName<ISelectionViewModel, bool>(x => x.HasCursor);
		public static readonly string nameofSelectionStart = ExpressionHelper.GetPropertyName<ISelectionViewModel, int>(x => x.SelectionStart);
		public static readonly string nameofSelectionEnd = ExpressionHelper.GetPropertyName<ISelectionViewModel, int>(x => x.SelectionEnd);
		public static readonly string nameofSelection = ExpressionHelper.GetPropertyName<ISelectionViewModel, Span>(x => x.Selection);
		public static readonly string nameofCursorPosition = ExpressionHelper.GetPropertyName<ISelectionViewModel, int>(x => x.CursorPosition);
		public static readonly string nameofCursorKind = ExpressionHelper.GetPropertyName<ISelectionViewModel, CursorKind>(x => x.CursorKind);

		/// <summary>
		/// Backing fields for the commands built lazily at the end of the class; each stays null
		/// until its property getter first runs, which for the key-bound commands happens in
		/// SetCommandBindings during construction.
		/// </summary>
		ICommand resetSelection;
		DevExpress.Mvvm.ICommand<Span> copyToClipboard;
		ICommand selectAll, copySelectedText;
		ICommand moveCursorLeft, moveCursorRight, moveCursorDown, moveCursorUp;
		ICommand moveCursorToLineStart, moveCursorToLineEnd, moveCursorToDocumentStart, moveCursorToDocumentEnd, moveCursorToPageStart, moveCursorToPageEnd;
		ICommand expandSelectionLeft, expandSelectionRight, expandSelectionUp, expandSelectionDown;
		ICommand expandSelectionLineStart, expandSelectionLineEnd, expandSelectionDocumentStart, expandSelectionDocumentEnd, expandSelectionPageStart, expandSelectionPageEnd;
		ICommand moveCursorToNextToken, moveCursorToPrevToken, expandSelectionNextToken, expandSelectionPrevToken;
		ICommand moveCursorPageUp, moveCursorPageDown, expandSelectionPageUp, expandSelectionPageDown;
		/// <summary>
		/// Position-taking commands, not bound to keys here; StartSelection, ExpandSelection and
		/// EndSelection form a drag sequence guarded by the selecting flag.
		/// </summary>
		DevExpress.Mvvm.ICommand<int> startSelection, expandSelection, endSelection, setCursorPosition, selectToken, selectLine;
		DevExpress.Mvvm.ICommand<Span> setSelection;

		/// <summary>
		/// The handler is attached first so that every later property change goes through it.
		/// HasCursor must be true before CursorPosition can be stored, because that setter ignores
		/// writes otherwise, and most cursor commands check it in their Can methods too.
		/// </summary>
		public SelectionViewModel(IDocumentViewModel modelForDecorate) : base(modelForDecorate) {
			PropertyChanged += SelectionViewModel_PropertyChanged;
			HasCursor = true;
			SetCommandBindings();
		}
		/// <summary>
		/// Looks up the scroll view model through the decorator chain on each access. It can be
		/// null, so each use below either checks for null or sits behind a Can method that does.
		/// </summary>
		IScrollableViewModel ScrollModel { get { return Decorator.GetDecorated<IScrollableViewModel>(); } }
		/// <summary>
		/// Re-entrant by design: RaisePropertyChanged(nameofSelection) calls back into this
		/// handler, so a change to either bound also runs the Selection branch before the bound's
		/// own branch continues.
		/// </summary>
		void SelectionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Selection has no storage of its own, so its change notification has to be raised
			// here whenever a bound changes.
			if(e.PropertyName == nameofSelectionStart) {
				RaisePropertyChanged(nameofSelection);
			} else if(e.PropertyName == nameofSelectionEnd) {
				RaisePropertyChanged(nameofSelection);
				// Unless suppressed, the cursor follows the moving end; for example, setting
				// SelectionEnd from 10 to 25 leaves CursorPosition at 25. Because the cursor then
				// equals a bound, the CursorPosition branch keeps the selection.
				if(shouldResetCursorPosition)
					CursorPosition = SelectionEnd;
			} else if(e.PropertyName == nameofSelection) {
				// Also reached through the re-entrant raise above: when the new span does not
				// contain the cursor, the cursor jumps to SelectionEnd. While
				// shouldResetCursorPosition is false, as during ResetSelection, this is skipped
				// and the cursor stays put.
				if(shouldResetCursorPosition && !Selection.Contains(CursorPosition))
					CursorPosition = SelectionEnd;
			} else if(e.PropertyName == nameofCursorPosition) {
				// A cursor sitting on either selection bound keeps the selection, and any other
				// position clears it. The reset is a no-op when the selection is already empty,
				// because CanResetSelection then refuses it.
				if(CursorPosition != SelectionStart && CursorPosition != SelectionEnd)
					ResetSelection.TryExecute();
				// Remembers the cursor's column within its line; for example, cursor 57 on a line
				// starting at 50 gives 7. Vertical and page moves switch this off so the column
				// from the first line is reused across shorter lines.
				if(shouldResetCursorOffset)
					lastCursorOffset = CursorPosition - Document.Lines.CurrentLine(CursorPosition).Span.Start;
				// Scrolls the new cursor into view when a scroll decorator exists; without one,
				// the cursor still moves but nothing scrolls.
				if(ScrollModel != null)
					ScrollModel.MakeVisible.TryExecute(CursorPosition);
			}
		}
		/// <summary>
		/// Registers shortcuts with the base's CommandBindingProvider, plus localized context menu
		/// entries for Select All and Copy. Plain keys move the cursor, Control widens the step to
		/// tokens, the document or the page, Shift turns each move into the matching selection
		/// expansion, and Control+Shift combines both. Reading each command property here also
		/// creates that command.
		/// </summary>
		void SetCommandBindings() {
			var p = CommandBindingProvider;
			p.AddContextMenuCommand(nameofSelectAll, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_SelectAll), SelectAll, Key.A, ModifierKeys.Control);
			p.AddContextMenuCommand(nameofCopySelectedText, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_Copy), CopySelectedText, Key.C, ModifierKeys.Control);
			// Copy is registered a second time so that Control+Insert works alongside Control+C.
			p.AddBinding(nameofCopySelectedText, CopySelectedText, Key.Insert, ModifierKeys.Control);
			p.AddBinding(nameofResetSelection, ResetSelection, Key.Escape);
			p.AddBinding(nameofMoveCursorLeft, MoveCursorLeft, Key.Left);
			p.AddBinding(nameofMoveCursorRight, MoveCursorRight, Key.Right);
			p.AddBinding(nameofMoveCursorDown, MoveCursorDown, Key.Down);
			p.AddBinding(nameofMoveCursorUp, MoveCursorUp, Key.Up);
			p.AddBinding(nameofMoveCursorToLineStart, MoveCursorToLineStart, Key.Home);
			p.AddBinding(nameofMoveCursorToLineEnd, MoveCursorToLineEnd, Key.End);
			p.AddBinding(nameofMoveCursorToPrevToken, MoveCursorToPrevToken, Key.Left, ModifierKeys.Control);
			p.AddBinding(nameofMoveCursorToNextToken, MoveCursorToNextToken, Key.Right, ModifierKeys.Control);
			p.AddBinding(nameofMoveCursorToDocumentStart, MoveCursorToDocumentStart, Key.Home, ModifierKeys.Control);
			p.AddBinding(nameofMoveCursorToDocumentEnd, MoveCursorToDocumentEnd, Key.End, ModifierKeys.Control);
			p.AddBinding(nameofMoveCursorPageUp, MoveCursorPageUp, Key.PageUp);
			p.AddBinding(nameofMoveCursorPageDown, MoveCursorPageDown, Key.PageDown);
			p.AddBinding(nameofMoveCursorToPageStart, MoveCursorToPageStart, Key.PageUp, ModifierKeys.Control);
			p.AddBinding(nameofMoveCursorToPageEnd, MoveCursorToPageEnd, Key.PageDown, ModifierKeys.Control);
			p.AddBinding(nameofExpandSelectionLeft, ExpandSelectionLeft, Key.Left, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionRight, ExpandSelectionRight, Key.Right, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionUp, ExpandSelectionUp, Key.Up, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionDown, ExpandSelectionDown, Key.Down, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionLineStart, ExpandSelectionLineStart, Key.Home, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionLineEnd, ExpandSelectionLineEnd, Key.End, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionPrevToken, ExpandSelectionPrevToken, Key.Left, ModifierKeys.Control | ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionNextToken, ExpandSelectionNextToken, Key.Right, ModifierKeys.Control | ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionDocumentStart, ExpandSelectionDocumentStart, Key.Home, ModifierKeys.Control | ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionDocumentEnd, ExpandSelectionDocumentEnd, Key.End, ModifierKeys.Control | ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionPageUp, ExpandSelectionPageUp, Key.PageUp, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionPageDown, ExpandSelectionPageDown, Key.PageDown, ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionPageStart, ExpandSelectionPageStart, Key.PageUp, ModifierKeys.Control | ModifierKeys.Shift);
			p.AddBinding(nameofExpandSelectionPageEnd, ExpandSelectionPageEnd, Key.PageDown, ModifierKeys.Control | ModifierKeys.Shift);
		}
		/// <summary>
		/// Reads the text of the given span from the document lines and places it on the clipboard
		/// as Unicode text; CanCopyToClipboard refuses empty spans.
		/// </summary>
		void DoCopyToClipboard(Span span) {
			var selectedText = Document.Lines.GetText(span);
			Clipboard.SetData(DataFormats.UnicodeText, selectedText);
		}
		bool CanCopyToClipboard(Span span) {
			return !span.IsEmpty;
		}
		/// <summary>
		/// While false, the handler neither moves the cursor to SelectionEnd nor pulls it into the
		/// selection. Every writer restores it to true in a finally block, so an exception cannot
		/// leave it off.
		/// </summary>
		bool shouldResetCursorPosition = true;
		/// <summary>
		/// Collapses the selection to 0..0 without touching the cursor; if the flag were on, the
		/// SelectionEnd change would move the cursor to offset 0.
		/// </summary>
		void DoResetSelection(object arg) {
			try {
				shouldResetCursorPosition = false;
				SelectionStart = 0;
				SelectionEnd = 0;
			} finally {
				shouldResetCursorPosition = true;
			}
		}
		/// <summary>
		/// Guards every ResetSelection.TryExecute call in this class, so resetting an empty
		/// selection does nothing and raises no property changes.
		/// </summary>
		bool CanResetSelection(object arg) {
			return !Selection.IsEmpty;
		}
		/// <summary>
		/// Selects the whole document span; the cursor is placed at the selection end only when
		/// TryExecute reports that SetSelection actually ran.
		/// </summary>
		void DoSelectAll(object arg) {
			if(SetSelection.TryExecute(Document.Span))
				CursorPosition = SelectionEnd;
		}
		bool CanSelectAll(object arg) {
			return Document != null && SetSelection.CanExecute(Document.Span);
		}
		/// <summary>
		/// Sets the bounds one after another without suppression. After SelectionStart changes, the
		/// handler may move the cursor to the old SelectionEnd if the intermediate span misses it;
		/// the SelectionEnd change then moves it to the new end, so the cursor finishes at
		/// span.End.
		/// </summary>
		void DoSetSelection(Span span) {
			SelectionStart = span.Start;
			SelectionEnd = span.End;
		}
		bool CanSetSelection(Span arg) {
			return Document != null;
		}
		/// <summary>
		/// True between StartSelection and EndSelection. ExpandSelection and EndSelection refuse to
		/// run unless it is set, so a drag has to begin with StartSelection.
		/// </summary>
		bool selecting = false;
		/// <summary>
		/// Starts a drag with an empty selection at pos, suppressing the handler so the cursor is
		/// not moved mid-change, then sets the cursor explicitly. Because pos equals both bounds,
		/// that cursor change keeps the empty selection instead of resetting it to 0..0.
		/// </summary>
		void DoStartSelection(int pos) {
			selecting = true;
			try {
				shouldResetCursorPosition = false;
				Selection = Span.FromBounds(pos, pos);
			} finally {
				shouldResetCursorPosition = true;
			}
			CursorPosition = pos;
		}
		bool CanStartSelection(int pos) {
			return Document != null && Document.Span.Contains(pos);
		}
		/// <summary>
		/// Moves only the end of the selection. The start stays where StartSelection put it, and
		/// the handler makes the cursor follow the new end; for example, start 12 and drag to 30
		/// give 12..30 with the cursor at 30.
		/// </summary>
		void DoExpandSelection(int pos) {
			selecting = true;
			SelectionEnd = pos;
		}
		bool CanExpandSelection(int pos) {
			return selecting && Document != null && Document.Span.Contains(pos);
		}
		/// <summary>
		/// Finishes a drag by setting the end as ExpandSelection does, then clears selecting so
		/// further ExpandSelection or EndSelection calls stay disabled until the next
		/// StartSelection.
		/// </summary>
		void DoEndSelection(int pos) {
			selecting = false;
			SelectionEnd = pos;
		}
		bool CanEndSelection(int pos) {
			return selecting && Document != null && Document.Span.Contains(pos);
		}
		/// <summary>
		/// Places the cursor and then resets explicitly. The cursor change alone keeps the
		/// selection when pos lands on one of its bounds, and the explicit reset clears it in that
		/// case too.
		/// </summary>
		void DoSetCursorPosition(int pos) {
			CursorPosition = pos;
			ResetSelection.TryExecute();
		}
		bool CanSetCursorPosition(int pos) {
			return HasCursor && Document != null;
		}
		/// <summary>
		/// Selects the span descriptor that GetValidDescriptors returns for pos; SetSelectionBounds
		/// leaves the cursor at that span's end.
		/// </summary>
		void DoSelectToken(int pos) {
			ILineDescriptor line;
			ISpanDescriptor span;
			Document.GetValidDescriptors(pos, out line, out span);
			SetSelectionBounds(span.Span.Start, span.Span.End);
		}
		bool CanSelectToken(int pos) {
			return HasCursor && Document != null && Document.Span.Contains(pos);
		}
		void DoSelectLine(int pos) {
			ILineDescriptor line;
			ISpanDescriptor span;
			Document.GetValidDescriptors(pos, out line, out span);
			var lineSpan = line.GetSpanWithoutEOL();
			// The line end is passed as the start and the line start as the end, so the cursor
			// lands at the beginning of the line. For example, a line spanning 20..35 without its
			// end-of-line gives SelectionStart 35, SelectionEnd 20 and cursor 20.
			SetSelectionBounds(lineSpan.End, lineSpan.Start);
		}
		bool CanSelectLine(int pos) {
			return HasCursor && Document != null && Document.Span.Contains(pos);
		}
		/// <summary>
		/// Copies whatever Selection holds at execution time; CanCopySelectedText applies the same
		/// non-empty rule that CopyToClipboard uses.
		/// </summary>
		void DoCopySelectedText(object arg) {
			CopyToClipboard.Execute(Selection);
		}
		bool CanCopySelectedText(object arg) {
			return CopyToClipboard.CanExecute(Selection);
		}
		/// <summary>
		/// Resets the selection before moving so that a move landing on an old bound cannot keep
		/// the old selection alive. After the reset both bounds are 0, so the handler's cursor rule
		/// has nothing left to clear.
		/// </summary>
		void DoMoveCursorLeft(object arg) {
			ResetSelection.TryExecute();
			CursorPosition = Document.GetPrevPosition(CursorPosition);
		}
		bool CanMoveCursorLeft(object arg) {
			return HasCursor && Document != null && CursorPosition > Document.Span.Start;
		}
		void DoMoveCursorRight(object arg) {
			ResetSelection.TryExecute();
			CursorPosition = Document.GetNextPosition(CursorPosition);
		}
		bool CanMoveCursorRight(object arg) {
			return HasCursor && Document != null && CursorPosition < Document.Span.End;
		}
		/// <summary>
		/// Switched off during vertical and page moves so the handler's CursorPosition branch does
		/// not replace lastCursorOffset with the column on the new, possibly shorter, line.
		/// </summary>
		bool shouldResetCursorOffset = true;
		/// <summary>
		/// Column to aim for on the next vertical move, measured from the start of the cursor's
		/// line.
		/// </summary>
		int lastCursorOffset = 0;
		/// <summary>
		/// Moves to the line below at the remembered column, clamped to that line's last cursor
		/// position. For example, with lastCursorOffset 12 and a next line starting at 100 whose
		/// last cursor position is 105, the cursor goes to 105, and a further move down to a long
		/// line returns to column 12. On the last line, the cursor goes to the end of the lines'
		/// span instead.
		/// </summary>
		void DoMoveCursorDown(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				ILineDescriptor currentLine;
				ISpanDescriptor currentSpan;
				Document.GetValidDescriptors(pos, out currentLine, out currentSpan);
				if(currentLine.Index + 1 >= lines.Count) {
					CursorPosition = lines.GetSpan().End;
				} else {
					var nextLine = lines.GetValidDescriptor(currentLine.Index + 1);
					CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
				}
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		bool CanMoveCursorDown(object arg) {
			return HasCursor && Document != null && CursorPosition < Document.Span.End;
		}
		/// <summary>
		/// Mirrors DoMoveCursorDown for the line above; on the first line, the cursor goes to
		/// offset 0, which the setter maps into the document span.
		/// </summary>
		void DoMoveCursorUp(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				ILineDescriptor currentLine;
				ISpanDescriptor currentSpan;
				Document.GetValidDescriptors(pos, out currentLine, out currentSpan);
				if(currentLine.Index - 1 < 0) {
					CursorPosition = 0;
				} else {
					var nextLine = lines.GetValidDescriptor(currentLine.Index - 1);
					CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
				}
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		bool CanMoveCursorUp(object arg) {
			return HasCursor && Document != null && CursorPosition > Document.Span.Start;
		}
		/// <summary>
		/// Moves to the first position of the line holding the cursor; CanMoveCursorToLineStart
		/// disables this when the cursor is already there or no current line is found.
		/// </summary>
		void DoMoveCursorToLineStart(object arg) {
			ResetSelection.TryExecute();
			var line = Document.CurrentLine(CursorPosition);
			CursorPosition = line.Span.Start;
		}
		bool CanMoveCursorToLineStart(object arg) {
			if(!HasCursor)
				return false;
			var line = Document.CurrentLine(CursorPosition);
			return line != null && CursorPosition > line.Span.Start;
		}
		/// <summary>
		/// Moves to the line's CursorPositionInTheEnd, the same limit that vertical moves clamp to;
		/// the command is disabled once the cursor has reached it.
		/// </summary>
		void DoMoveCursorToLineEnd(object arg) {
			ResetSelection.TryExecute();
			var line = Document.CurrentLine(CursorPosition);
			CursorPosition = line.CursorPositionInTheEnd();
		}
		bool CanMoveCursorToLineEnd(object arg) {
			if(!HasCursor)
				return false;
			var line = Document.CurrentLine(CursorPosition);
			return line != null && CursorPosition < line.CursorPositionInTheEnd();
		}
		/// <summary>
		/// Token steps take their target offset from the document's GetNextTokenPosition and
		/// GetPrevTokenPosition, and reset the selection first, just as single-character moves do.
		/// </summary>
		void DoMoveCursorToNextToken(object arg) {
			ResetSelection.TryExecute();
			CursorPosition = Document.GetNextTokenPosition(CursorPosition);
		}
		bool CanMoveCursorToNextToken(object arg) {
			return HasCursor && Document != null && CursorPosition < Document.Span.End;
		}
		void DoMoveCursorToPrevToken(object arg) {
			ResetSelection.TryExecute();
			CursorPosition = Document.GetPrevTokenPosition(CursorPosition);
		}
		bool CanMoveCursorToPrevToken(object arg) {
			return HasCursor && Document != null && CursorPosition > Document.Span.Start;
		}
		/// <summary>
		/// Anchor for the expansion: the cursor when nothing is selected, otherwise the existing
		/// SelectionStart. It must be read before the move, because the move resets the selection
		/// to 0..0.
		/// </summary>
		void DoExpandSelectionLeft(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorLeft(arg);
			// Rebuilds the selection from the anchor to the new cursor; for example, cursor 10
			// with nothing selected moves to 9 and gives the selection 10..9 with the cursor at 9.
			SetSelectionBounds(start, CursorPosition);
		}
		/// <summary>
		/// Each Expand command is enabled exactly when its plain move is, and the Expand methods
		/// below repeat the same anchor, move and rebuild steps with their own move.
		/// </summary>
		bool CanExpandSelectionLeft(object arg) {
			return CanMoveCursorLeft(arg);
		}
		void DoExpandSelectionRight(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorRight(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionRight(object arg) {
			return CanMoveCursorRight(arg);
		}
		void DoExpandSelectionUp(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorUp(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionUp(object arg) {
			return CanMoveCursorUp(arg);
		}
		void DoExpandSelectionDown(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorDown(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionDown(object arg) {
			return CanMoveCursorDown(arg);
		}
		void DoExpandSelectionLineStart(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToLineStart(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionLineStart(object arg) {
			return CanMoveCursorToLineStart(arg);
		}
		void DoExpandSelectionLineEnd(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToLineEnd(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionLineEnd(object arg) {
			return CanMoveCursorToLineEnd(arg);
		}
		void DoExpandSelectionNextToken(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToNextToken(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionNextToken(object arg) {
			return CanMoveCursorToNextToken(arg);
		}
		void DoExpandSelectionPrevToken(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToPrevToken(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionPrevToken(object arg) {
			return CanMoveCursorToPrevToken(arg);
		}
		/// <summary>
		/// Unlike the other moves, the document jumps do not reset the selection first; the
		/// handler's CursorPosition branch clears the selection when the new offset is not one of
		/// its bounds.
		/// </summary>
		void DoMoveCursorToDocumentStart(object arg) {
			CursorPosition = Document.Span.Start;
		}
		bool CanMoveCursorToDocumentStart(object arg) {
			return HasCursor && Document != null && CursorPosition > Document.Span.Start;
		}
		void DoMoveCursorToDocumentEnd(object arg) {
			CursorPosition = Document.Span.End;
		}
		bool CanMoveCursorToDocumentEnd(object arg) {
			return HasCursor && Document != null && CursorPosition < Document.Span.End;
		}
		void DoExpandSelectionDocumentStart(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToDocumentStart(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionDocumentStart(object arg) {
			return CanMoveCursorToDocumentStart(arg);
		}
		void DoExpandSelectionDocumentEnd(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToDocumentEnd(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionDocumentEnd(object arg) {
			return CanMoveCursorToDocumentEnd(arg);
		}
		/// <summary>
		/// Moves the cursor about one viewport height up, keeps the remembered column, and scrolls
		/// the view by a page through the scroll model.
		/// </summary>
		void DoMoveCursorPageUp(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				var currentLine = lines.CurrentLine(pos);
				// The target is the line found one page height above the current line's bottom
				// edge; for example, Bottom 400 and VPageSize 300 pick the line at vertical
				// position 100.
				int targetLine = lines.GetIndexAt(currentLine.Bottom - ScrollModel.VPageSize);
				var nextLine = lines.GetValidDescriptor(targetLine);
				// Scrolls before the cursor is set; the cursor change then also calls MakeVisible
				// through the handler.
				ScrollModel.PageUp.TryExecute();
				CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		/// <summary>
		/// Requires a scroll model for VPageSize and a cursor below the first line.
		/// </summary>
		bool CanMoveCursorPageUp(object arg) {
			if(HasCursor && Document != null && ScrollModel != null && CursorPosition > Document.Span.Start) {
				var currentLine = Document.CurrentLine(CursorPosition);
				return currentLine.Index > 0;
			}
			return false;
		}
		/// <summary>
		/// Same as DoMoveCursorPageUp in the downward direction, taking the line one page height
		/// below the current line's top edge.
		/// </summary>
		void DoMoveCursorPageDown(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				var currentLine = lines.CurrentLine(pos);
				int targetLine = lines.GetIndexAt(currentLine.Top + ScrollModel.VPageSize);
				var nextLine = lines.GetValidDescriptor(targetLine);
				ScrollModel.PageDown.TryExecute();
				CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		/// <summary>
		/// Disabled on the last line, where there is no line below to page to.
		/// </summary>
		bool CanMoveCursorPageDown(object arg) {
			if(HasCursor && Document != null && ScrollModel != null) {
				if(CursorPosition < Document.Span.End) {
					var currentLine = Document.CurrentLine(CursorPosition);
					return currentLine.Index < Document.Lines.Count - 1;
				}
			}
			return false;
		}
		void DoMoveCursorToPageStart(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				int targetLine = lines.GetIndexAt(ScrollModel.VerticalOffset);
				var nextLine = lines.GetValidDescriptor(targetLine + 1);
				CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		bool CanMoveCursorToPageStart(object arg) {
			if(HasCursor && Document != null && ScrollModel != null && CursorPosition > Document.Span.Start) {
				int firstVisibleLine = Document.Lines.GetIndexAt(ScrollModel.VerticalOffset);
				var currentLine = Document.CurrentLine(CursorPosition);
				return currentLine.Index > firstVisibleLine + 1;
			}
			return false;
		}
		/// <summary>
		/// Moves the cursor to the line at the view's bottom edge, VerticalOffset plus VPageSize,
		/// keeping the remembered column.
		/// </summary>
		void DoMoveCursorToPageEnd(object arg) {
			try {
				ResetSelection.TryExecute();
				shouldResetCursorOffset = false;
				int pos = CursorPosition;
				var lines = Document.Lines;
				int targetLine = lines.GetIndexAt(ScrollModel.VerticalOffset + ScrollModel.VPageSize);
				var nextLine = lines.GetValidDescriptor(targetLine);
				CursorPosition = Math.Min(nextLine.Span.Start + lastCursorOffset, nextLine.CursorPositionInTheEnd());
			} finally {
				shouldResetCursorOffset = true;
			}
		}
		/// <summary>
		/// Enabled whenever the cursor is on any line other than that bottom one, including lines
		/// below it, so this command can also move the cursor up.
		/// </summary>
		bool CanMoveCursorToPageEnd(object arg) {
			if(HasCursor && Document != null && ScrollModel != null) {
				if(CursorPosition < Document.Span.End) {
					int lastVisibleLine = Document.Lines.GetIndexAt(ScrollModel.VerticalOffset + ScrollModel.VPageSize);
					var currentLine = Document.CurrentLine(CursorPosition);
					return currentLine.Index != lastVisibleLine;
				}
			}
			return false;
		}
		/// <summary>
		/// Page expansions use the same anchor pattern; because page moves also scroll, the
		/// selection grows in step with the view.
		/// </summary>
		void DoExpandSelectionPageUp(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorPageUp(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionPageUp(object arg) {
			return CanMoveCursorPageUp(arg);
		}
		void DoExpandSelectionPageDown(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorPageDown(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionPageDown(object arg) {
			return CanMoveCursorPageDown(arg);
		}
		void DoExpandSelectionPageStart(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToPageStart(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionPageStart(object arg) {
			return CanMoveCursorToPageStart(arg);
		}
		void DoExpandSelectionPageEnd(object arg) {
			int start = Selection.IsEmpty ? CursorPosition : SelectionStart;
			DoMoveCursorToPageEnd(arg);
			SetSelectionBounds(start, CursorPosition);
		}
		bool CanExpandSelectionPageEnd(object arg) {
			return CanMoveCursorToPageEnd(arg);
		}

		/// <summary>
		/// Built on first access and cached in its field, so bindings and internal callers share
		/// one instance per command.
		/// </summary>
		public DevExpress.Mvvm.ICommand<Span> CopyToClipboard { get { return copyToClipboard ?? (copyToClipboard = RelayCommandExt.Command<Span>(DoCopyToClipboard, CanCopyToClipboard, false)); } }

		/// <summary>
		/// Also invoked from the handler and the move methods, always through TryExecute, so
		/// CanResetSelection decides whether anything happens.
		/// </summary>
		public ICommand ResetSelection { get { return resetSelection ?? (resetSelection = RelayCommandExt.Command(DoResetSelection, CanResetSelection, false)); } }
		public ICommand SelectAll { get { return selectAll ?? (selectAll = RelayCommandExt.Command(DoSelectAll, CanSelectAll, false)); } }
		public DevExpress.Mvvm.ICommand<Span> SetSelection { get { return setSelection ?? (setSelection = RelayCommandExt.Command<Span>(DoSetSelection, CanSetSelection, false)); } }
		/// <summary>
		/// The drag commands require a document and accept only positions inside its span.
		/// </summary>
		public DevExpress.Mvvm.ICommand<int> StartSelection { get { return startSelection ?? (startSelection = RelayCommandExt.Command<int>(DoStartSelection, CanStartSelection, false)); } }
		public DevExpress.Mvvm.ICommand<int> ExpandSelection { get { return expandSelection ?? (expandSelection = RelayCommandExt.Command<int>(DoExpandSelection, CanExpandSelection, false)); } }
		public DevExpress.Mvvm.ICommand<int> EndSelection { get { return endSelection ?? (endSelection = RelayCommandExt.Command<int>(DoEndSelection, CanEndSelection, false)); } }
		public DevExpress.Mvvm.ICommand<int> SetCursorPosition { get { return setCursorPosition ?? (setCursorPosition = RelayCommandExt.Command<int>(DoSetCursorPosition, CanSetCursorPosition, false)); } }
		public DevExpress.Mvvm.ICommand<int> SelectToken { get { return selectToken ?? (selectToken = RelayCommandExt.Command<int>(DoSelectToken, CanSelectToken, false)); } }
		public DevExpress.Mvvm.ICommand<int> SelectLine { get { return selectLine ?? (selectLine = RelayCommandExt.Command<int>(DoSelectLine, CanSelectLine, false)); } }
		public ICommand CopySelectedText { get { return copySelectedText ?? (copySelectedText = RelayCommandExt.Command(DoCopySelectedText, CanCopySelectedText, false)); } }
		public ICommand MoveCursorLeft { get { return moveCursorLeft ?? (moveCursorLeft = RelayCommandExt.Command(DoMoveCursorLeft, CanMoveCursorLeft, false)); } }
		public ICommand MoveCursorRight { get { return moveCursorRight ?? (moveCursorRight = RelayCommandExt.Command(DoMoveCursorRight, CanMoveCursorRight, false)); } }
		public ICommand MoveCursorDown { get { return moveCursorDown ?? (moveCursorDown = RelayCommandExt.Command(DoMoveCursorDown, CanMoveCursorDown, false)); } }
		public ICommand MoveCursorUp { get { return moveCursorUp ?? (moveCursorUp = RelayCommandExt.Command(DoMoveCursorUp, CanMoveCursorUp, false)); } }
		public ICommand MoveCursorToLineStart { get { return moveCursorToLineStart ?? (moveCursorToLineStart = RelayCommandExt.Command(DoMoveCursorToLineStart, CanMoveCursorToLineStart, false)); } }
		public ICommand MoveCursorToLineEnd { get { return moveCursorToLineEnd ?? (moveCursorToLineEnd = RelayCommandExt.Command(DoMoveCursorToLineEnd, CanMoveCursorToLineEnd, false)); } }
		public ICommand MoveCursorToNextToken { get { return moveCursorToNextToken ?? (moveCursorToNextToken = RelayCommandExt.Command(DoMoveCursorToNextToken, CanMoveCursorToNextToken, false)); } }
		public ICommand MoveCursorToPrevToken { get { return moveCursorToPrevToken ?? (moveCursorToPrevToken = RelayCommandExt.Command(DoMoveCursorToPrevToken, CanMoveCursorToPrevToken, false)); } }
		public ICommand MoveCursorToDocumentStart { get { return moveCursorToDocumentStart ?? (moveCursorToDocumentStart = RelayCommandExt.Command(DoMoveCursorToDocumentStart, CanMoveCursorToDocumentStart, false)); } }
		public ICommand MoveCursorToDocumentEnd { get { return moveCursorToDocumentEnd ?? (moveCursorToDocumentEnd = RelayCommandExt.Command(DoMoveCursorToDocumentEnd, CanMoveCursorToDocumentEnd, false)); } }
		public ICommand MoveCursorPageUp { get { return moveCursorPageUp ?? (moveCursorPageUp = RelayCommandExt.Command(DoMoveCursorPageUp, CanMoveCursorPageUp, false)); } }
		public ICommand MoveCursorPageDown { get { return moveCursorPageDown ?? (moveCursorPageDown = RelayCommandExt.Command(DoMoveCursorPageDown, CanMoveCursorPageDown, false)); } }
		public ICommand MoveCursorToPageStart { get { return moveCursorToPageStart ?? (moveCursorToPageStart = RelayCommandExt.Command(DoMoveCursorToPageStart, CanMoveCursorToPageStart, false)); } }
		public ICommand MoveCursorToPageEnd { get { return moveCursorToPageEnd ?? (moveCursorToPageEnd = RelayCommandExt.Command(DoMoveCursorToPageEnd, CanMoveCursorToPageEnd, false)); } }
		public ICommand ExpandSelectionLeft { get { return expandSelectionLeft ?? (expandSelectionLeft = RelayCommandExt.Command(DoExpandSelectionLeft, CanExpandSelectionLeft, false)); } }
		public ICommand ExpandSelectionRight { get { return expandSelectionRight ?? (expandSelectionRight = RelayCommandExt.Command(DoExpandSelectionRight, CanExpandSelectionRight, false)); } }
		public ICommand ExpandSelectionUp { get { return expandSelectionUp ?? (expandSelectionUp = RelayCommandExt.Command(DoExpandSelectionUp, CanExpandSelectionUp, false)); } }
		public ICommand ExpandSelectionDown { get { return expandSelectionDown ?? (expandSelectionDown = RelayCommandExt.Command(DoExpandSelectionDown, CanExpandSelectionDown, false)); } }
		public ICommand ExpandSelectionLineStart { get { return expandSelectionLineStart ?? (expandSelectionLineStart = RelayCommandExt.Command(DoExpandSelectionLineStart, CanExpandSelectionLineStart, false)); } }
		public ICommand ExpandSelectionLineEnd { get { return expandSelectionLineEnd ?? (expandSelectionLineEnd = RelayCommandExt.Command(DoExpandSelectionLineEnd, CanExpandSelectionLineEnd, false)); } }
		public ICommand ExpandSelectionNextToken { get { return expandSelectionNextToken ?? (expandSelectionNextToken = RelayCommandExt.Command(DoExpandSelectionNextToken, CanExpandSelectionNextToken, false)); } }
		public ICommand ExpandSelectionPrevToken { get { return expandSelectionPrevToken ?? (expandSelectionPrevToken = RelayCommandExt.Command(DoExpandSelectionPrevToken, CanExpandSelectionPrevToken, false)); } }
		public ICommand ExpandSelectionDocumentStart { get { return expandSelectionDocumentStart ?? (expandSelectionDocumentStart = RelayCommandExt.Command(DoExpandSelectionDocumentStart, CanExpandSelectionDocumentStart, false)); } }
		public ICommand ExpandSelectionDocumentEnd { get { return expandSelectionDocumentEnd ?? (expandSelectionDocumentEnd = RelayCommandExt.Command(DoExpandSelectionDocumentEnd, CanExpandSelectionDocumentEnd, false)); } }
		public ICommand ExpandSelectionPageUp { get { return expandSelectionPageUp ?? (expandSelectionPageUp = RelayCommandExt.Command(DoExpandSelectionPageUp, CanExpandSelectionPageUp, false)); } }
		public ICommand ExpandSelectionPageDown { get { return expandSelectionPageDown ?? (expandSelectionPageDown = RelayCommandExt.Command(DoExpandSelectionPageDown, CanExpandSelectionPageDown, false)); } }
		public ICommand ExpandSelectionPageStart { get { return expandSelectionPageStart ?? (expandSelectionPageStart = RelayCommandExt.Command(DoExpandSelectionPageStart, CanExpandSelectionPageStart, false)); } }
		public ICommand ExpandSelectionPageEnd { get { return expandSelectionPageEnd ?? (expandSelectionPageEnd = RelayCommandExt.Command(DoExpandSelectionPageEnd, CanExpandSelectionPageEnd, false)); } }

		#region ISelectionViewModel Members

		/// <summary>
		/// Computed from the two bounds and never stored. The setter returns early for an equal
		/// span, otherwise writes start and then end through their setters and leaves the cursor
		/// placement to the handler.
		/// </summary>
		public Span Selection {
			get { return Span.FromBounds(SelectionStart, SelectionEnd); }
			set {
				if(Selection == value)
					return;
				SelectionStart = value.Start;
				SelectionEnd = value.End;
			}
		}
		/// <summary>
		/// Writes are ignored while there is no document; otherwise, the value passes through
		/// Document.Span.GetCloserPositionInSpan, and that result is what gets stored and notified.
		/// </summary>
		public int SelectionStart {
			get { return GetProperty<int>(() => SelectionStart); }
			set {
				if(Document == null)
					return;
				int selectionStart = Document.Span.GetCloserPositionInSpan(value);
				SetProperty<int>(() => SelectionStart, selectionStart);
			}
		}
		public int SelectionEnd {
			get { return GetProperty<int>(() => SelectionEnd); }
			set {
				if(Document == null)
					return;
				int selectionEnd = Document.Span.GetCloserPositionInSpan(value);
				SetProperty<int>(() => SelectionEnd, selectionEnd);
			}
		}
		/// <summary>
		/// Same mapping as the bounds, but writes are also ignored while HasCursor is false.
		/// </summary>
		public int CursorPosition {
			get { return GetProperty<int>(() => CursorPosition); }
			set {
				if(!HasCursor || Document == null)
					return;
				int cursorPosition = Document.Span.GetCloserPositionInSpan(value);
				SetProperty<int>(() => CursorPosition, cursorPosition);
			}
		}
		public bool ShowCursor {
			get { return GetProperty<bool>(() => ShowCursor); }
			set { SetProperty<bool>(() => ShowCursor, value); }
		}
		/// <summary>
		/// Gates CursorPosition writes and most cursor commands; the constructor turns it on.
		/// </summary>
		public bool HasCursor {
			get { return GetProperty<bool>(() => HasCursor); }
			set { SetProperty<bool>(() => HasCursor, value); }
		}
		public CursorKind CursorKind {
			get { return GetProperty<CursorKind>(() => CursorKind); }
			set { SetProperty<CursorKind>(() => CursorKind, value); }
		}
		#endregion
		/// <summary>
		/// Sets the start with cursor tracking off so the cursor does not move while only the start
		/// has changed, then sets the end with tracking on so the cursor lands on SelectionEnd. The
		/// start may be greater than the end, as DoSelectLine and leftward expansions pass it.
		/// </summary>
		public void SetSelectionBounds(int start, int end) {
			try {
				shouldResetCursorPosition = false;
				SelectionStart = start;
			} finally {
				shouldResetCursorPosition = true;
			}
			SelectionEnd = end;
		}
	}
}
