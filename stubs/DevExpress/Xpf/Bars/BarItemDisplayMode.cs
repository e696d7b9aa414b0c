// Stand-in for DevExpress.Xpf.Bars: the bar item display mode, written from this repository's callers.
namespace DevExpress.Xpf.Bars
{
    /// <summary>
    /// How a toolbar item shows itself; the project uses only the default.
    /// </summary>
    public enum BarItemDisplayMode
    {
        Default
    }
}
