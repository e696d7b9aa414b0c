using System.Windows.Media;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// Backgrounds of the object type list: white for an entry, yellow for the selected one.
    /// </summary>
    public static class ColorCollection
    {
        public static readonly SolidColorBrush White = Freeze(new SolidColorBrush(Colors.White));

        public static readonly SolidColorBrush Yellow = Freeze(new SolidColorBrush(Colors.Yellow));

        private static SolidColorBrush Freeze(SolidColorBrush brush)
        {
            brush.Freeze();
            return brush;
        }
    }
}
