// Stand-in for DevExpress.Xpf.Grid: the grid column, written from this repository's callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A text column showing the row property named by <see cref="FieldName"/>. An edited value is
    /// offered to <see cref="Validate"/> before it is written back.
    /// </summary>
    public class GridColumn : DataGridTextColumn
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register(nameof(FieldName), typeof(string), typeof(GridColumn),
                new PropertyMetadata(null, OnFieldNameChanged));

        public event EventHandler<GridCellValidationEventArgs> Validate;

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        /// <summary>
        /// Raises <see cref="Validate"/> for <paramref name="value"/>. A handler that throws (one
        /// that converts text which is not a number) rejects the value with the exception's message.
        /// </summary>
        internal GridCellValidationEventArgs RaiseValidate(object value)
        {
            var args = new GridCellValidationEventArgs(value);
            try
            {
                Validate?.Invoke(this, args);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                args.IsValid = false;
                args.ErrorContent = ex.Message;
            }
            return args;
        }

        private static void OnFieldNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridColumn)d;
            column.Binding = e.NewValue == null ? null : new Binding((string)e.NewValue) { Mode = BindingMode.TwoWay };
            if (column.Header == null)
            {
                column.Header = e.NewValue;
            }
        }
    }
}
