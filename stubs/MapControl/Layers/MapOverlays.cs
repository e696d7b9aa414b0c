// Stand-in for the XAML map control library (MapControl): the scale bar and graticule overlays, written from this repository's callers.
namespace MapControl
{
    using System.Windows;

    /// <summary>
    /// The map's scale bar overlay; placed by its alignment, draws nothing.
    /// </summary>
    public class MapScale : FrameworkElement
    {
    }

    /// <summary>
    /// The latitude and longitude grid overlay; draws nothing.
    /// </summary>
    public class MapGraticule : FrameworkElement
    {
    }
}
