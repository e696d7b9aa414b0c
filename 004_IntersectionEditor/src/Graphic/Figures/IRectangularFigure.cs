/*
 * Adds width, height and rotation to a positioned DynamicGeometry figure.
 */
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Figures
{
    interface IRectangularFigure : ICoordinatesFigure, IFigure
    {
        double Width { get; set; }
        double Height { get; set; }
        double Rotation { get; set; }
    }
}
