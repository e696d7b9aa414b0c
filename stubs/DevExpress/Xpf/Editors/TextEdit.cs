// Stand-in for DevExpress.Xpf.Editors: the text editor, written from this repository's callers.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// A text box that reports <see cref="HasValidationError"/>: true while a validation rule of
    /// a binding on it fails, or while the last <see cref="Validate"/> handler rejected the text.
    /// Validate is raised when the editor loses the keyboard focus.
    /// </summary>
    public class TextEdit : TextBox
    {
        private static readonly DependencyPropertyKey HasValidationErrorPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(HasValidationError), typeof(bool), typeof(TextEdit),
                new PropertyMetadata(false));

        public static readonly DependencyProperty HasValidationErrorProperty = HasValidationErrorPropertyKey.DependencyProperty;

        private ValidationEventArgs lastValidation;

        public event EventHandler<ValidationEventArgs> Validate;

        public bool HasValidationError
        {
            get { return (bool)GetValue(HasValidationErrorProperty); }
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (Validate == null)
            {
                return;
            }
            lastValidation = new ValidationEventArgs(Text);
            Validate(this, lastValidation);
            if (lastValidation.IsValid)
            {
                ClearValue(ToolTipProperty);
            }
            else
            {
                ToolTip = lastValidation.ErrorContent;
            }
            UpdateHasValidationError();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // A verdict on earlier text no longer holds once the text changes.
            if (lastValidation != null && lastValidation.Value as string != Text)
            {
                lastValidation = null;
                ClearValue(ToolTipProperty);
                UpdateHasValidationError();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == Validation.HasErrorProperty)
            {
                UpdateHasValidationError();
            }
        }

        private void UpdateHasValidationError()
        {
            bool hasError = Validation.GetHasError(this) || (lastValidation != null && !lastValidation.IsValid);
            SetValue(HasValidationErrorPropertyKey, hasError);
        }
    }
}
