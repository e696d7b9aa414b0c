/*
 * Undo record for text removed forward from a fixed position. Execute reinserts the saved text at
 * that position through a new ChangeProcessor, and the restored cursor goes back to the same
 * position. Reversed returns the matching insert record, and records at one position merge into
 * one.
 */
using System;
using System.Diagnostics;
using DevExpress.CodeParser;
using DevExpress.Xpf.CodeView.ViewModel;

namespace DevExpress.Xpf.CodeView.Editing {
	[DebuggerDisplay("DeleteAfter: {Position}->{RestoredPosition}, {SavedSelection} {Text}")]
	public class UndoDeleteAfter : IUndoDelete {
		public IEditableDocument Document { get; private set; }
		public int Position { get; private set; }
		public int RestoredPosition { get { return Position; } }
		public Span SavedSelection { get; set; }
		public string Text { get; private set; }
		#region IUndoUnit
		public UndoDeleteAfter(IEditableDocument document, int pos, string text) {
			Document = document;
			Position = pos;
			Text = text;
		}
		public bool CanMerge(IUndoUnit unit) {
			if(unit is UndoDeleteAfter) {
				UndoDeleteAfter otherUndo = (UndoDeleteAfter)unit;
				if(otherUndo.Position == Position)
					return true;
			}
			return false;
		}
		public void Execute() {
			ChangeProcessor cp = new ChangeProcessor(Document, null);
			cp.Insert(Text, Position);
		}
		/// <summary>
		/// The argument's text goes before this record's text. A unit of another type, or at
		/// another position, is returned unchanged.
		/// </summary>
		public IUndoUnit Merge(IUndoUnit unit) {
			if(unit is UndoDeleteAfter) {
				UndoDeleteAfter otherUndo = (UndoDeleteAfter)unit;
				if(otherUndo.Position == Position)
					return new UndoDeleteAfter(Document, Position, otherUndo.Text + Text) { SavedSelection = this.SavedSelection };
			}
			return unit;
		}
		public IUndoUnit Reversed() {
			return new UndoInsertAfter(Document, Position, Text) { SavedSelection = this.SavedSelection };
		}
		#endregion
	}
}
