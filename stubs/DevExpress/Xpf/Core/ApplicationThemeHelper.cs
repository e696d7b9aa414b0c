// Stand-in for DevExpress.Xpf.Core: the application theme setting, written from this repository's callers.
namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Holds the name of the application theme. The stand-in controls draw with the plain WPF
    /// styles, so the name is only kept, not applied.
    /// </summary>
    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }
}
