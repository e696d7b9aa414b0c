// Stand-in for DevExpress.Xpf.PropertyGrid: the property grid's cell event arguments, written from this repository's callers.
using System;

namespace DevExpress.Xpf.PropertyGrid
{
    /// <summary>
    /// Arguments of <see cref="PropertyGridControl.ValidateCell"/>: the value entered for
    /// <see cref="Row"/>; a handler rejects it by clearing <see cref="IsValid"/> and saying why in
    /// <see cref="ErrorContent"/>.
    /// </summary>
    public class ValidateCellEventArgs : EventArgs
    {
        public ValidateCellEventArgs(RowData row, object newValue)
        {
            Row = row;
            NewValue = newValue;
            IsValid = true;
        }

        public RowData Row { get; private set; }

        public object NewValue { get; private set; }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }
    }

    /// <summary>
    /// Arguments of <see cref="PropertyGridControl.CellValueChanging"/>: a validated value that is
    /// about to replace the old one.
    /// </summary>
    public class CellValueChangingEventArgs : EventArgs
    {
        public CellValueChangingEventArgs(RowData row, object oldValue, object newValue)
        {
            Row = row;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public RowData Row { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Arguments of <see cref="PropertyGridControl.CellValueChanged"/>: a value that has been
    /// committed.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(RowData row, object oldValue, object newValue)
        {
            Row = row;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public RowData Row { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
