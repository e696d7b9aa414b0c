// Stand-in for DevExpress.Xpf.Grid: the data grid, written from this repository's callers.
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A WPF DataGrid over ItemsSource with SelectedItem. Once a <see cref="GridColumn"/> is
    /// declared, only the declared columns are shown; otherwise one column per row property is
    /// generated. Rows are added and removed by the view model's commands, not by the grid.
    /// </summary>
    public class GridControl : DataGrid
    {
        public GridControl()
        {
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            Columns.CollectionChanged += OnColumnsChanged;
            CellEditEnding += OnCellEditEnding;
        }

        /// <summary>
        /// The view the rows are shown through (see <see cref="TableView"/>).
        /// </summary>
        public TableView View { get; set; }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }
            foreach (object column in e.NewItems)
            {
                if (column is GridColumn)
                {
                    AutoGenerateColumns = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Offers a committed cell text to its column's Validate event; a rejected value keeps the
        /// cell in edit mode with the error as tooltip.
        /// </summary>
        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit || !(e.Column is GridColumn column) || !(e.EditingElement is TextBox editor))
            {
                return;
            }
            GridCellValidationEventArgs args = column.RaiseValidate(editor.Text);
            if (args.IsValid)
            {
                editor.ClearValue(ToolTipProperty);
                editor.ClearValue(BorderBrushProperty);
            }
            else
            {
                e.Cancel = true;
                editor.ToolTip = args.ErrorContent;
                editor.BorderBrush = Brushes.Red;
            }
        }
    }
}
