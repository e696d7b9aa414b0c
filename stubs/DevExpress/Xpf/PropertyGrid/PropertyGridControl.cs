// Stand-in for DevExpress.Xpf.PropertyGrid: the property grid, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.PropertyGrid
{
    /// <summary>
    /// Lists the browsable properties of <see cref="SelectedObject"/>, one row each: the display
    /// name and the value as text, both ways through the property's TypeConverter. Properties that
    /// are read-only or can't be written from text are shown but not editable.
    /// </summary>
    /// <remarks>
    /// An edit is committed when its text box loses the focus:
    /// the text is converted (text that doesn't convert is marked as an error), offered to
    /// <see cref="ValidateCell"/> (a rejected value stays in the editor, marked with the handler's
    /// ErrorContent), then, if a <see cref="CellValueChanging"/> handler is attached, handed to it to
    /// apply (the intersection editor applies changes through its undoable change delegate, and a
    /// change it drops leaves the old value); otherwise the grid writes the value itself.
    /// <see cref="CellValueChanged"/> follows and the row shows the object's value again.
    /// </remarks>
    public class PropertyGridControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGridControl),
                new PropertyMetadata(null, OnSelectedObjectChanged));

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register(nameof(ReadOnly), typeof(bool), typeof(PropertyGridControl),
                new PropertyMetadata(false, OnReadOnlyChanged));

        private List<PropertyRow> rows = new List<PropertyRow>();

        public PropertyGridControl()
        {
            Template = CreateTemplate();
            ItemTemplate = CreateRowTemplate();
        }

        public event EventHandler<ValidateCellEventArgs> ValidateCell;

        public event EventHandler<CellValueChangingEventArgs> CellValueChanging;

        public event EventHandler<CellValueChangedEventArgs> CellValueChanged;

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        /// <summary>
        /// Drops any uncommitted text and errors; every row shows the object's current value again.
        /// </summary>
        public void CloseEditor()
        {
            foreach (PropertyRow row in rows)
            {
                row.Refresh();
            }
        }

        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (PropertyGridControl)d;
            if (e.OldValue is INotifyPropertyChanged oldSource)
            {
                oldSource.PropertyChanged -= grid.OnSourcePropertyChanged;
            }
            if (e.NewValue is INotifyPropertyChanged newSource)
            {
                newSource.PropertyChanged += grid.OnSourcePropertyChanged;
            }
            grid.BuildRows();
        }

        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (PropertyRow row in ((PropertyGridControl)d).rows)
            {
                row.Refresh();
            }
        }

        private void BuildRows()
        {
            rows = new List<PropertyRow>();
            object source = SelectedObject;
            if (source != null)
            {
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(source, new Attribute[] { BrowsableAttribute.Yes }))
                {
                    rows.Add(new PropertyRow(this, descriptor));
                }
            }
            ItemsSource = rows;
        }

        /// <summary>
        /// Keeps the rows in step with changes made elsewhere (undo, redo, the map).
        /// </summary>
        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (PropertyRow row in rows)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || row.FullPath == e.PropertyName)
                {
                    row.Refresh();
                }
            }
        }

        private void Commit(PropertyRow row, string text)
        {
            object source = SelectedObject;
            object newValue;
            try
            {
                newValue = row.Descriptor.Converter.ConvertFromString(text);
            }
            catch (Exception ex)
            {
                // TypeConverters report text they can't read with a plain Exception.
                row.Error = ex.Message;
                return;
            }

            var validation = new ValidateCellEventArgs(row, newValue);
            ValidateCell?.Invoke(this, validation);
            if (!validation.IsValid)
            {
                row.Error = validation.ErrorContent?.ToString() ?? "Invalid value";
                return;
            }

            object oldValue = row.Descriptor.GetValue(source);
            if (CellValueChanging != null)
            {
                CellValueChanging(this, new CellValueChangingEventArgs(row, oldValue, newValue));
            }
            else
            {
                row.Descriptor.SetValue(source, newValue);
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, oldValue, newValue));
            row.Refresh();
        }

        private static ControlTemplate CreateTemplate()
        {
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer));
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            return new ControlTemplate(typeof(PropertyGridControl)) { VisualTree = scrollViewer };
        }

        private static DataTemplate CreateRowTemplate()
        {
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(PropertyRow.Header)));
            name.SetValue(WidthProperty, 150d);
            name.SetValue(MarginProperty, new Thickness(2));
            name.SetValue(DockPanel.DockProperty, Dock.Left);

            var value = new FrameworkElementFactory(typeof(TextBox));
            value.SetBinding(TextBox.TextProperty, new Binding(nameof(PropertyRow.Text))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                ValidatesOnDataErrors = true
            });
            value.SetBinding(TextBox.IsReadOnlyProperty, new Binding(nameof(PropertyRow.IsReadOnly)));
            value.SetBinding(ToolTipProperty, new Binding(nameof(PropertyRow.Error)));
            value.SetValue(MarginProperty, new Thickness(2));

            var row = new FrameworkElementFactory(typeof(DockPanel));
            row.AppendChild(name);
            row.AppendChild(value);
            return new DataTemplate { VisualTree = row };
        }

        /// <summary>
        /// A row bound by the row template: the property's current value as text, or the text being
        /// entered together with its error.
        /// </summary>
        private sealed class PropertyRow : RowData, INotifyPropertyChanged, IDataErrorInfo
        {
            private readonly PropertyGridControl owner;
            private string text;
            private string error;

            public PropertyRow(PropertyGridControl owner, PropertyDescriptor descriptor)
                : base(descriptor.Name)
            {
                this.owner = owner;
                Descriptor = descriptor;
                text = ValueText();
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public PropertyDescriptor Descriptor { get; private set; }

            public string Header
            {
                get { return Descriptor.DisplayName; }
            }

            public bool IsReadOnly
            {
                get { return owner.ReadOnly || Descriptor.IsReadOnly || !Descriptor.Converter.CanConvertFrom(typeof(string)); }
            }

            /// <summary>
            /// The property's value itself (a row template can hand it to a command, e.g. to edit
            /// a list that has no text form).
            /// </summary>
            public object Value
            {
                get { return Descriptor.GetValue(owner.SelectedObject); }
            }

            public string Text
            {
                get { return text; }
                set
                {
                    if (value == text)
                    {
                        return;
                    }
                    text = value;
                    owner.Commit(this, value);
                }
            }

            public string Error
            {
                get { return error; }
                set
                {
                    error = value;
                    OnPropertyChanged(nameof(Error));
                }
            }

            string IDataErrorInfo.this[string columnName]
            {
                get { return columnName == nameof(Text) ? error : null; }
            }

            public void Refresh()
            {
                text = ValueText();
                error = null;
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(Error));
                OnPropertyChanged(nameof(IsReadOnly));
            }

            private string ValueText()
            {
                return Descriptor.Converter.ConvertToString(Descriptor.GetValue(owner.SelectedObject));
            }

            private void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
