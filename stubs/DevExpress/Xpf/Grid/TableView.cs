// Stand-in for DevExpress.Xpf.Grid: the table view of a grid, written from this repository's callers.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The view that a <see cref="GridControl"/> is shown through. The stand-in grid always draws
    /// its rows as a table, so this view carries no settings of its own.
    /// </summary>
    public class TableView : DependencyObject
    {
    }
}
