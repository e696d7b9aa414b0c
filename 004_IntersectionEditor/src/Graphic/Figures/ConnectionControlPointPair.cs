/*
 * Hidden, non-hit-testable pair of free points that both follow the first dependency. Each
 * Recalculate copies that point's X and Y into Point1 and Point2 before the base recalculation.
 * Style is shared: setting it sets both children, and reading it returns Point1's.
 */
using DynamicGeometry;
using System.Windows;

namespace IntersectionEditor.Graphic.Figures
{
    public class ConnectionControlPointPair : DynamicGeometry.CompositeFigure
	{
		public DynamicGeometry.FreePoint Point1 { get; set; }
		public DynamicGeometry.FreePoint Point2 { get; set; }
        public ConnectionControlPointPair()
		{
			Point1 = new DynamicGeometry.FreePoint();
			Point2 = new DynamicGeometry.FreePoint();

			Visible = false;
			IsHitTestVisible = false;

            Children.Add(Point1, Point2);
			ZIndex = 50;
		}

        public override IFigureStyle Style
        {
            get
            {
                return Point1.Style;
            }

            set
            {
                Point1.Style = value;
                Point2.Style = value;
            }
        }

        public override void Recalculate()
		{
			// The first dependency is expected to be a FreePoint, and its coordinates are the only
			// input.
			DynamicGeometry.FreePoint controlPoint = Dependencies[0] as DynamicGeometry.FreePoint;
			Point1.X = controlPoint.X;
			Point1.Y = controlPoint.Y;

			Point2.X = controlPoint.X;
			Point2.Y = controlPoint.Y;
			base.Recalculate();
		}
	}
}
