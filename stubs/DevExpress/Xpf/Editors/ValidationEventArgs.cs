// Stand-in for DevExpress.Xpf.Editors: the editor validation event arguments, written from this repository's callers.
using System;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Arguments of <see cref="TextEdit.Validate"/>: the entered <see cref="Value"/>; a handler
    /// rejects it by clearing <see cref="IsValid"/> and saying why in <see cref="ErrorContent"/>.
    /// </summary>
    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(object value)
        {
            Value = value;
            IsValid = true;
        }

        public object Value { get; private set; }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }
    }
}
