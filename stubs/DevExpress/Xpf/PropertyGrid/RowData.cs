// Stand-in for DevExpress.Xpf.PropertyGrid: the row of a property grid, written from this repository's callers.
namespace DevExpress.Xpf.PropertyGrid
{
    /// <summary>
    /// One row of a <see cref="PropertyGridControl"/>: the property it shows, as its path from the
    /// selected object (<see cref="FullPath"/>, for example "Name" or "Lanes.[0].Name") and as the
    /// name of the property alone (<see cref="Path"/>, "Name" in both examples).
    /// </summary>
    public class RowData
    {
        public RowData(string fullPath)
        {
            FullPath = fullPath;
            Path = fullPath.Substring(fullPath.LastIndexOf('.') + 1);
        }

        public string FullPath { get; private set; }

        public string Path { get; private set; }
    }
}
