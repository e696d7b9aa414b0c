/*
 * FreePoint type for ruler points; it adds no members.
 */
using System.Windows;

namespace IntersectionEditor.Graphic.Figures
{
    public class RulerPoint : DynamicGeometry.FreePoint
    {
    }
}
