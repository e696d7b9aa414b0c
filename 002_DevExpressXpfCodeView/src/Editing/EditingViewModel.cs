/*
 * Adds text editing on top of a decorated document view model. The constructor binds keys and
 * context-menu entries to lazily created commands. Each edit runs through DoEdit, which locks the
 * editable document, cancels the pending format, changes text through its ChangeProcessor and
 * UndoManager, and then asks for a new format. When a format arrives, the FormatUpdated handler
 * swaps in the formatted document and keeps the scroll offsets. The class's own PropertyChanged
 * handler keeps Document and EditableDocument on the same content and updates the active input
 * mode and cursor shape; selection and cursor members forward to the decorated selection model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.CodeParser;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.CodeView.Selection;
using DevExpress.Xpf.CodeView.ViewModel;
using DevExpress.Mvvm;
using System.Threading;

namespace DevExpress.Xpf.CodeView.Editing {
	public class EditingViewModel : DocumentViewModelDecorator, IEditingViewModel {
		/// <summary>
		/// Property names used both for change notifications in the PropertyChanged handler and as
		/// keys when binding commands to gestures.
		/// </summary>
		public static readonly string nameofInputMode = ExpressionHelper.GetPropertyName<IEditingViewModel, InputMode>(x => x.InputMode);
		public static readonly string nameofActiveInputMode = ExpressionHelper.GetPropertyName<IEditingViewModel, InputMode>(x => x.ActiveInputMode);
		public static readonly string nameofTab = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.Tab);
		public static readonly string nameofCutToClipboard = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.CutToClipboard);
		public static readonly string nameofInsertFromClipboard = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.InsertFromClipboard);
		public static readonly string nameofDeleteBeforeCursor = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.DeleteBeforeCursor);
		public static readonly string nameofDeleteAfterCursor = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.DeleteAfterCursor);
		public static readonly string nameofUndo = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.Undo);
		public static readonly string nameofRedo = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.Redo);
		public static readonly string nameofChangeInputMode = ExpressionHelper.GetPropertyName<IEditingViewModel, ICommand>(x => x.ChangeInputMode);
		public static readonly string nameofEditableDocument = ExpressionHelper.GetPropertyName<IEditingViewModel, IEditableDocument>(x => x.EditableDocument);
		/// <summary>
		/// Backing field for DefaultEditableFormatter, created on first read.
		/// </summary>
		IDocumentFormatter defaultEditableFormatter;

		/// <summary>
		/// Looked up through the decorator chain on every access and may be null, so each caller
		/// checks it before use.
		/// </summary>
		IScrollableViewModel ScrollModel {
			get { return Decorator.GetDecorated<IScrollableViewModel>(); }
		}

		/// <summary>
		/// All cursor and selection state read or written by the editing commands goes through this
		/// lookup.
		/// </summary>
		ISelectionViewModel SelectionModel {
			get { return Decorator.GetDecorated<SelectionViewModel>(); }
		}

		void EditingViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// An outside Document change is wrapped in a new editable document unless the current
			// one already wraps it. The InnerDocument comparisons here and in the next branch stop
			// the two properties from setting each other in a loop.
			if(e.PropertyName == DocumentViewModel.nameofDocument) {
				if(EditableDocument == null || EditableDocument.InnerDocument != Document) {
					EditableDocument = (IEditableDocument)DefaultEditableFormatter.GetDocument(Document);
				}
			}
			else if(e.PropertyName == nameofEditableDocument) {
				if(EditableDocument.InnerDocument != Document)
					Document = EditableDocument.InnerDocument;
			}
			else if(e.PropertyName == nameofInputMode || e.PropertyName == SelectionViewModel.nameofCursorPosition || e.PropertyName == SelectionViewModel.nameofSelection) {
				RaisePropertiesChanged(nameofActiveInputMode);
			}
			else if(e.PropertyName == nameofActiveInputMode) {
				// Insert mode shows a line cursor and Replace mode a bar; any other value leaves
				// the cursor kind as it is.
				if(ActiveInputMode == InputMode.Insert)
					CursorKind = CursorKind.Line;
				else if(ActiveInputMode == InputMode.Replace)
					CursorKind = CursorKind.Bar;
			}
		}

		/// <summary>
		/// The lock shares SyncObj with DoEdit, so a finished format is never applied in the middle
		/// of an edit, and a result whose token was cancelled is dropped without touching Document.
		/// </summary>
		void EditableDocument_FormatUpdated(object sender, FormatUpdatedEventArgs e) {
			lock(e.EditableDocument.SyncObj) {
				if(e.Token.IsCancellationRequested) return;
				// Offsets are captured before the document is replaced and reapplied in the
				// finally block, so the view stays at the same scroll position even if the
				// assignment throws.
				double xo = ScrollModel != null ? ScrollModel.HorizontalOffset : 0;
				double yo = ScrollModel != null ? ScrollModel.VerticalOffset : 0;
				try {
					Document = e.Document;
					if(ScrollModel != null)
						ScrollModel.InvalidateMeasure();
				} finally {
					if(ScrollModel != null) {
						ScrollModel.SetHorizontalOffset.TryExecute(xo);
						ScrollModel.SetVerticalOffset.TryExecute(yo);
					}					
				}
			}
		}

		/// <summary>
		/// Some commands get several gestures. Cut is Ctrl+X or Shift+Delete, and paste is Ctrl+V
		/// or Shift+Insert. Backspace works with or without Shift, undo is Ctrl+Z or Alt+Backspace,
		/// and redo is Ctrl+Shift+Z or Ctrl+Y. Plain Insert toggles the input mode.
		/// </summary>
		void SetCommandBindings() {
			var provider = CommandBindingProvider;
			provider.AddBinding(nameofTab, Tab, Key.Tab);
			provider.AddContextMenuCommand(nameofCutToClipboard, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_Cut), CutToClipboard, Key.X, ModifierKeys.Control);
			provider.AddContextMenuCommand(nameofInsertFromClipboard, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_Paste), InsertFromClipboard, Key.V, ModifierKeys.Control);
			provider.AddBinding(nameofCutToClipboard, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_Cut), CutToClipboard, Key.Delete, ModifierKeys.Shift);
			provider.AddBinding(nameofInsertFromClipboard, CodeViewLocalizer.GetString(CodeViewStringId.ContextMenu_Paste), InsertFromClipboard, Key.Insert, ModifierKeys.Shift);
			provider.AddBinding(nameofDeleteBeforeCursor, DeleteBeforeCursor, Key.Back);
			provider.AddBinding(nameofDeleteBeforeCursor, DeleteBeforeCursor, Key.Back, ModifierKeys.Shift);
			provider.AddBinding(nameofDeleteAfterCursor, DeleteAfterCursor, Key.Delete);
			provider.AddBinding(nameofUndo, Undo, Key.Z, ModifierKeys.Control);
			provider.AddBinding(nameofUndo, Undo, Key.Back, ModifierKeys.Alt);
			provider.AddBinding(nameofRedo, Redo, Key.Z, ModifierKeys.Control | ModifierKeys.Shift);
			provider.AddBinding(nameofRedo, Redo, Key.Y, ModifierKeys.Control);
			provider.AddBinding(nameofChangeInputMode, ChangeInputMode, Key.Insert);
		}

		/// <summary>
		/// A null result makes DoInput do nothing. Return becomes the document's configured line
		/// break, and a tab under Untabify becomes spaces sized from the cursor's column.
		/// </summary>
		string PreProcessInput(string text) {
			if(text == "\x1B" || text == "\b") // Esc and BackSpace, 
				return null; // They should not be processed by Input command
			IDocumentOptions options = Document.Options;
			if(text.IsReturn()) 
				return options.LineBreak;
			if(options.Untabify && text.IsTab()) { // untabify
				// The column is measured from the line start. With the line starting at 3 and the
				// cursor at 7, GetSpacesForSingleTab receives 4.
				ILineDescriptor line = Document.CurrentLine(CursorPosition);
				return options.GetSpacesForSingleTab(CursorPosition - line.Span.Start);
			}
			return text;
		}

		/// <summary>
		/// A negative restored position means the undo unit kept no cursor, and an empty restored
		/// selection is not applied, so the cursor stays where the undo left it.
		/// </summary>
		void RestoreCursorSelection() {
			int pos = UndoManager.RestoredPosition;
			if(pos >= 0)
				CursorPosition = pos;
			Span selection = UndoManager.RestoredSelection;
			if(!selection.IsEmpty)
				SetSelectionBounds(selection.Start, selection.End);
		}

		/// <summary>
		/// Every edit goes through here. Pending formatting is cancelled before the text changes,
		/// and UpdateFormat runs in finally, so formatting restarts even when the action fails.
		/// Exceptions from the action do not reach the command caller.
		/// </summary>
		void DoEdit<T>(Action<T> action, T arg) {
			lock(EditableDocument.SyncObj) {
				EditableDocument.CancelUpdateFormat();
				try {
					if(ScrollModel != null)
						ScrollModel.InvalidateMeasure();
					action(arg);
				} catch { } finally {
					UpdateFormat();
				}
			}
		}

		/// <summary>
		/// Tab is routed through Input so that it gets the same untabify and replace handling as
		/// typed text. The nested DoEdit re-enters the lock on the same thread, which C# lock
		/// allows.
		/// </summary>
		void DoTab(object obj) {
			DoEdit((arg) => Input.TryExecute("\t"), obj);
		}

		/// <summary>
		/// Reading EditableDocument creates one from Content when none is set, so this check and
		/// the other Can methods also trigger that creation.
		/// </summary>
		bool CanTab(object obj) {
			return EditableDocument != null;
		}

		void DoInput(string arg) {
			DoEdit((input) => {
				string заменитель = PreProcessInput(input);
				if(string.IsNullOrEmpty(заменитель))
					return;
				// Replace applies only to non-line-break text. Enter always falls through to the
				// insert branch and never overwrites.
				if(ActiveInputMode == InputMode.Replace && !заменитель.IsReturn()) { // Replace mode
					// Overwriting stops at the line end. With the line end at 10, the cursor at 8
					// and "abc" typed, min(2, 3) = 2 characters are deleted, "abc" is inserted and
					// the cursor moves to 11.
					int deleteCharCount = Math.Min(Document.CurrentLine(CursorPosition).CursorPositionInTheEnd() - CursorPosition, заменитель.Length);
					ChangeProcessor.DeleteAfter(CursorPosition, deleteCharCount);
					UndoManager.NeedMerge = true;
					ChangeProcessor.InsertBefore(CursorPosition, заменитель);
					UndoManager.NeedMerge = true;
					CursorPosition += заменитель.Length;
				} else {	// Insert mode
					// In Insert mode the selection is removed first, so the typed text replaces
					// it.
					DeleteSelectedText();
					ChangeProcessor.InsertBefore(CursorPosition, заменитель);
					// The collapsed selection is read before the cursor moves and is saved with
					// the insert, so undo can restore it.
					Span selection = Selection;
					CursorPosition += заменитель.Length;
					UndoManager.SaveSelection(selection);
					// A line break clears NeedMerge while other text sets it, so typing after
					// Enter does not join the text typed before it in the undo record.
					UndoManager.NeedMerge = !заменитель.IsReturn();
				}
			}, arg);
		}

		bool CanInput(string text) {
			return EditableDocument != null;
		}

		void DoCutToClipboard(object obj) {
			DoEdit((o) => {
				// The selection is deleted only if the copy command actually ran; otherwise the
				// cut leaves the text in place.
				if(CopySelectedText.TryExecute(null)) {
					UndoManager.NeedMerge = false;
					DeleteSelectedText();
				}
			}, obj);
		}

		bool CanCutToClipboard(object obj) {
			return EditableDocument != null && CopySelectedText.CanExecute(obj);
		}

		void DoInsertFromClipboard(object obj) {
			DoEdit((o) => {
				// Paste replaces the selection. NeedMerge is cleared both before and after the
				// insert, unlike typing, which sets it.
				DeleteSelectedText();
				UndoManager.NeedMerge = false;
				// The WPF clipboard returns an empty string when it holds no text, and
				// CanInsertFromClipboard disables the command in that case.
				string заменитель = Clipboard.GetText();
				ChangeProcessor.InsertBefore(CursorPosition, заменитель);
				Span selection = Selection;
				CursorPosition += заменитель.Length;
				UndoManager.SaveSelection(selection);
				UndoManager.NeedMerge = false;
			}, obj);
		}

		bool CanInsertFromClipboard(object obj) {
			return EditableDocument != null && !string.IsNullOrEmpty(Clipboard.GetText());
		}

		void DoDeleteAfterCursor(object obj) {
			DoEdit((o) => {
				if(!Selection.IsEmpty)
					DeleteSelectedText();
				else {
					// The delta is the distance to the next cursor position, so a unit wider than
					// one character is removed whole. The cursor stays put because the text after
					// it shifts left.
					int delta = Document.GetNextPosition(CursorPosition) - CursorPosition;
					ChangeProcessor.DeleteAfter(CursorPosition, delta);
					UndoManager.NeedMerge = true;
				}
			}, obj);
		}

		bool CanDeleteAfterCursor(object obj) {
			// With a selection the command is always allowed; without one it requires the cursor
			// to be before the document end.
			return EditableDocument != null && (Selection.IsEmpty ? CursorPosition < Document.Span.End : true);
		}

		void DoDeleteBeforeCursor(object obj) {
			DoEdit((o) => {
				if(!Selection.IsEmpty)
					DeleteSelectedText();
				else {
					// This mirrors delete-after, but the cursor moves back by the removed width.
					int delta = CursorPosition - Document.GetPrevPosition(CursorPosition);
					ChangeProcessor.DeleteBefore(CursorPosition, delta);
					CursorPosition -= delta;
					UndoManager.NeedMerge = true;
				}
			}, obj);
		}

		bool CanDeleteBeforeCursor(object obj) {
			// Allowed when text is selected or the cursor is past the document start.
			return EditableDocument != null && (!Selection.IsEmpty || CursorPosition > Document.Span.Start) ? true : false;
		}

		void DoRedo(object obj) {
			DoEdit((o) => {
				// The selection is cleared first so that the selection restored from the undo unit
				// is not mixed with the current one.
				SetSelectionBounds(0, 0);
				UndoManager.Redo();
				RestoreCursorSelection();
			}, obj);
		}

		bool CanRedo(object obj) {
			return EditableDocument != null && UndoManager.CanRedo;
		}

		void DoUndo(object obj) {
			DoEdit((o) => {
				SetSelectionBounds(0, 0);
				UndoManager.Undo();
				RestoreCursorSelection();
			}, obj);
		}

		bool CanUndo(object obj) {
			return EditableDocument != null && UndoManager.CanUndo;
		}

		void DoChangeInputMode(object obj) {
			// Toggles between the two modes; any other value stays unchanged.
			switch(InputMode) {
				case InputMode.Insert:
					InputMode = InputMode.Replace;
					break;
				case InputMode.Replace:
					InputMode = InputMode.Insert;
					break;
			}
		}

		bool CanChangeInputMode(object obj) {
			return EditableDocument != null;
		}

		public EditingViewModel(IDocumentViewModel modelForDecorate)
			: base(modelForDecorate) {
			// The handler is attached before any command runs, so Document and EditableDocument
			// sync from the first change. Binding the commands also creates them through their
			// getters.
			this.PropertyChanged += new PropertyChangedEventHandler(EditingViewModel_PropertyChanged);
			SetCommandBindings();
		}

		/// <summary>
		/// Each command is built on the first read of its property and reused after that.
		/// </summary>
		ICommand tab;
		public ICommand Tab {
			get {
				return tab ?? (tab = RelayCommandExt.Command(DoTab, CanTab, false));
			}
		}
		ICommand<string> input;
		public ICommand<string> Input {
			get {
				return input ?? (input = RelayCommandExt.Command<string>(DoInput, CanInput, false));
			}
		}
		ICommand cutToClipboard;
		public ICommand CutToClipboard {
			get {
				return cutToClipboard ?? (cutToClipboard = RelayCommandExt.Command(DoCutToClipboard, CanCutToClipboard, false));
			}
		}
		ICommand deleteAfterCursor;
		public ICommand DeleteAfterCursor {
			get {
				return deleteAfterCursor ?? (deleteAfterCursor = RelayCommandExt.Command(DoDeleteAfterCursor, CanDeleteAfterCursor, false));
			}
		}
		ICommand deleteBeforeCursor;
		public ICommand DeleteBeforeCursor {
			get {
				return deleteBeforeCursor ?? (deleteBeforeCursor = RelayCommandExt.Command(DoDeleteBeforeCursor, CanDeleteBeforeCursor, false));
			}
		}
		ICommand insertFromClipboard;
		public ICommand InsertFromClipboard {
			get {
				return insertFromClipboard ?? (insertFromClipboard = RelayCommandExt.Command(DoInsertFromClipboard, CanInsertFromClipboard, false));
			}
		}
		ICommand redo;
		public ICommand Redo {
			get {
				return redo ?? (redo = RelayCommandExt.Command(DoRedo, CanRedo, false));
			}
		}
		ICommand undo;
		public ICommand Undo {
			get {
				return undo ?? (undo = RelayCommandExt.Command(DoUndo, CanUndo, false));
			}
		}

		public IEditableDocument EditableDocument {
			get {
				var result = GetProperty(() => EditableDocument);
				// When nothing is stored yet, a document is built from the formatted Content and
				// stored through the setter, so its FormatUpdated event gets subscribed.
				if(result == null) {
					EditableDocument = result = (IEditableDocument)DefaultEditableFormatter.GetDocument(FormatContent(Content));
				}
				return result;
			}
			set {
				// The subscription moves from the old document to the new one, so only the current
				// document's format results reach the handler.
				IEditableDocument editableDocument = GetProperty(() => EditableDocument);
				if(editableDocument != null)
					editableDocument.FormatUpdated -= EditableDocument_FormatUpdated;
				if(value != null)
					value.FormatUpdated += EditableDocument_FormatUpdated;
				SetProperty(() => EditableDocument, value);
			}
		}
		/// <summary>
		/// Both accessors return null only when no editable document can be obtained, because
		/// reading EditableDocument creates one when missing.
		/// </summary>
		public ChangeProcessor ChangeProcessor {
			get {
				if(EditableDocument == null)
					return null;
				return EditableDocument.ChangeProcessor;
			}
		}
		public UndoManager UndoManager {
			get {
				if(EditableDocument == null)
					return null;
				return EditableDocument.UndoManager;
			}
		}
		public IDocumentFormatter DefaultEditableFormatter {
			get {
				return defaultEditableFormatter ?? (defaultEditableFormatter = new DefaultEditableDocumentFormatter());
			}
		}

		#region ISelectionViewModel
		public bool HasCursor {
			get { return SelectionModel.HasCursor; }
			set { SelectionModel.HasCursor = value; }
		}
		public bool ShowCursor {
			get { return SelectionModel.ShowCursor; }
			set { SelectionModel.ShowCursor = value; }
		}
		public int SelectionStart {
			get { return SelectionModel.SelectionStart; }
			set { SelectionModel.SelectionStart = value; }
		}
		public int SelectionEnd {
			get { return SelectionModel.SelectionEnd; }
			set { SelectionModel.SelectionEnd = value; }
		}
		public int CursorPosition {
			get { return SelectionModel.CursorPosition; }
			set { SelectionModel.CursorPosition = value; }
		}
		public Span Selection {
			get { return SelectionModel.Selection; }
			set { SelectionModel.Selection = value; }
		}
		public ICommand ResetSelection {
			get { return SelectionModel.ResetSelection; }
		}
		public ICommand SelectAll {
			get { return SelectionModel.SelectAll; }
		}
		public ICommand<Span> SetSelection {
			get { return SelectionModel.SetSelection; }
		}
		public ICommand<int> StartSelection {
			get { return SelectionModel.StartSelection; }
		}
		public ICommand<int> ExpandSelection {
			get { return SelectionModel.ExpandSelection; }
		}
		public ICommand<int> EndSelection {
			get { return SelectionModel.EndSelection; }
		}
		public ICommand<Span> CopyToClipboard {
			get { return SelectionModel.CopyToClipboard; }
		}
		public ICommand<int> SetCursorPosition {
			get { return SelectionModel.SetCursorPosition; }
		}
		public ICommand CopySelectedText {
			get { return SelectionModel.CopySelectedText; }
		}
		public ICommand<int> SelectToken {
			get { return SelectionModel.SelectToken; }
		}
		public ICommand<int> SelectLine {
			get { return SelectionModel.SelectLine; }
		}
		public ICommand MoveCursorLeft {
			get { return SelectionModel.MoveCursorLeft; }
		}
		public ICommand MoveCursorRight {
			get { return SelectionModel.MoveCursorRight; }
		}
		public ICommand MoveCursorDown {
			get { return SelectionModel.MoveCursorDown; }
		}
		public ICommand MoveCursorUp {
			get { return SelectionModel.MoveCursorUp; }
		}
		public ICommand MoveCursorToLineStart {
			get { return SelectionModel.MoveCursorToLineStart; }
		}
		public ICommand MoveCursorToLineEnd {
			get { return SelectionModel.MoveCursorToLineEnd; }
		}
		public ICommand MoveCursorToNextToken {
			get { return SelectionModel.MoveCursorToNextToken; }
		}
		public ICommand MoveCursorToPrevToken {
			get { return SelectionModel.MoveCursorToPrevToken; }
		}
		public ICommand MoveCursorToDocumentStart {
			get { return SelectionModel.MoveCursorToDocumentStart; }
		}
		public ICommand MoveCursorToDocumentEnd {
			get { return SelectionModel.MoveCursorToDocumentEnd; }
		}
		public ICommand MoveCursorPageUp {
			get { return SelectionModel.MoveCursorPageUp; }
		}
		public ICommand MoveCursorPageDown {
			get { return SelectionModel.MoveCursorPageDown; }
		}
		public ICommand MoveCursorToPageStart {
			get { return SelectionModel.MoveCursorToPageStart; }
		}
		public ICommand MoveCursorToPageEnd {
			get { return SelectionModel.MoveCursorToPageEnd; }
		}
		public ICommand ExpandSelectionLeft {
			get { return SelectionModel.ExpandSelectionLeft; }
		}
		public ICommand ExpandSelectionRight {
			get { return SelectionModel.ExpandSelectionRight; }
		}
		public ICommand ExpandSelectionUp {
			get { return SelectionModel.ExpandSelectionUp; }
		}
		public ICommand ExpandSelectionDown {
			get { return SelectionModel.ExpandSelectionDown; }
		}
		public ICommand ExpandSelectionLineStart {
			get { return SelectionModel.ExpandSelectionLineStart; }
		}
		public ICommand ExpandSelectionLineEnd {
			get { return SelectionModel.ExpandSelectionLineEnd; }
		}
		public ICommand ExpandSelectionNextToken {
			get { return SelectionModel.ExpandSelectionNextToken; }
		}
		public ICommand ExpandSelectionPrevToken {
			get { return SelectionModel.ExpandSelectionPrevToken; }
		}
		public ICommand ExpandSelectionDocumentStart {
			get { return SelectionModel.ExpandSelectionDocumentStart; }
		}
		public ICommand ExpandSelectionDocumentEnd {
			get { return SelectionModel.ExpandSelectionDocumentEnd; }
		}
		public ICommand ExpandSelectionPageUp {
			get { return SelectionModel.ExpandSelectionPageUp; }
		}
		public ICommand ExpandSelectionPageDown {
			get { return SelectionModel.ExpandSelectionPageDown; }
		}
		public ICommand ExpandSelectionPageStart {
			get { return SelectionModel.ExpandSelectionPageStart; }
		}
		public ICommand ExpandSelectionPageEnd {
			get { return SelectionModel.ExpandSelectionPageEnd; }
		}
		#endregion
		public InputMode InputMode {
			get { return GetProperty(() => InputMode); }
			set { SetProperty(() => InputMode, value); }
		}
		public InputMode ActiveInputMode {
			get {
				// Replace mode takes effect only with no selection, a loaded document and the
				// cursor not at a line end. For example, Replace with the cursor at a line end
				// yields Insert, and so a line cursor.
				if(!Selection.IsEmpty || Document == null || Document.IsCursorInTheEndOfLine(CursorPosition))
					return InputMode.Insert;
				return InputMode;
			}
		}
		ICommand changeInputMode;
		public ICommand ChangeInputMode {
			get {
				return changeInputMode ?? (changeInputMode = RelayCommandExt.Command(DoChangeInputMode, CanChangeInputMode, false));
			}
		}

		#region SelectionViewModel
		public CursorKind CursorKind {
			get { return SelectionModel.CursorKind; }
			set { SelectionModel.CursorKind = value; }
		}
		public void SetSelectionBounds(int start, int end) {
			SelectionModel.SetSelectionBounds(start, end);
		}
		#endregion

		/// <summary>
		/// Returns the removed span, or the empty selection unchanged. The text is deleted forward
		/// from the start when the cursor is there, and backward from the end when the cursor is at
		/// the end. For example, with selection 5..9 and the cursor at 9, DeleteBefore(9, 4) runs,
		/// the selection becomes (5, 0) and the cursor moves to 5.
		/// </summary>
		public Span DeleteSelectedText() {
			if(Selection.IsEmpty)
				return Selection;
			Span selection = Selection;
			if(CursorPosition == Selection.Start)
				ChangeProcessor.DeleteAfter(Selection.Start, Selection.Length);
			if(CursorPosition == Selection.End)
				ChangeProcessor.DeleteBefore(Selection.End, Selection.Length);
			UndoManager.SaveSelection(selection);
			Selection = new Span(selection.Start, 0);
			CursorPosition = selection.Start;
			UndoManager.NeedMerge = true;
			return selection;
		}
		public void UpdateFormat() {
			// Passes this view model to the editable document, which raises FormatUpdated when the
			// new format is ready.
			EditableDocument.UpdateFormat(this);
		}
	}
	/// <summary>
	/// Carries the editable document (whose SyncObj the handler locks), the newly formatted
	/// document, and the token that tells whether the result is still wanted.
	/// </summary>
	public class FormatUpdatedEventArgs : EventArgs {
		public FormatUpdatedEventArgs(IEditableDocument editableDocument, IDocument document, CancellationToken token) {
			EditableDocument = editableDocument;
			Document = document;
			Token = token;
		}
		public IEditableDocument EditableDocument { get; private set; }
		public IDocument Document { get; private set; }
		public CancellationToken Token { get; private set; }
	}
}
