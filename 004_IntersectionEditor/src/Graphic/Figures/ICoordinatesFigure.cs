/*
 * Gives a figure a readable and writable position as a WPF Point.
 */
using System.Windows;

namespace IntersectionEditor.Graphic.Figures
{
    interface ICoordinatesFigure
    {
        Point Coordinates { get; set; }
    }
}
