// Stand-in for DevExpress.Xpf.Grid: the cell validation event arguments, written from this repository's callers.
using System;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Arguments of <see cref="GridColumn.Validate"/>: the entered <see cref="Value"/>; a handler
    /// rejects it by clearing <see cref="IsValid"/> and saying why in <see cref="ErrorContent"/>.
    /// </summary>
    public class GridCellValidationEventArgs : EventArgs
    {
        public GridCellValidationEventArgs(object value)
        {
            Value = value;
            IsValid = true;
        }

        public object Value { get; private set; }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }
    }
}
