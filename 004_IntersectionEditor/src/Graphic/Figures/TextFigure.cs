/*
 * Labels a lane with its ID. Recalculation snaps the label to the midpoint of its two dependency
 * points, but only when it is farther than offsetDistance from that midpoint, so small manual
 * offsets are kept. Every move writes the label's coordinates into GenericLaneViewModel.TextCoorsX
 * and TextCoorsY.
 */
using System.Windows;
using System.Windows.Controls;
using DynamicGeometry;
using IntersectionEditor.Graphic.Styles;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Graphic.Figures
{
    public class TextFigure : DynamicGeometry.Label
    {
        /// <summary>
        /// Text must parse as a byte (0 to 255), or the getter throws.
        /// </summary>
        public byte LaneID
        {
            get { return byte.Parse(this.Text); }
            set
            {
                this.Text = value.ToString();
            }
        }

        public GenericLaneViewModel GenericLaneViewModel { get; set; }

        public TextFigure()
        {
            this.ZIndex = 900;
        }

        public override void Recalculate()
        {
            if (CheckIfMoveable() == false)
            {
                return;
            }

            // Example: points (0,0) and (40,0) give (20,0). A label at (25,0) is 5 away and stays
            // put; a label at (40,0) is 20 away and moves to (20,0).
            Point textPoint = new Point(this.Point(0).X / 2 + this.Point(1).X / 2, this.Point(0).Y / 2 + this.Point(1).Y / 2);
            this.MoveTo(textPoint);
            base.Recalculate();
        }

        private double distance;
        /// <summary>
        /// Static, so changing it affects every TextFigure.
        /// </summary>
        public static double offsetDistance = 12;

        /// <summary>
        /// Returns false when there are no dependencies or when the label is within offsetDistance
        /// of the midpoint. It also stores the computed distance in the distance field.
        /// </summary>
        public bool CheckIfMoveable()
        {
            if (this.Dependencies.Count == 0)
                return false;

            Point textPoint = new Point(this.Point(0).X / 2 + this.Point(1).X / 2, this.Point(0).Y / 2 + this.Point(1).Y / 2);
            distance = (textPoint - this.Coordinates).Length;

            if (distance <= offsetDistance)
                return false;
            return true;
        }

        /// <summary>
        /// GenericLaneViewModel must be set before any move, because the new coordinates are
        /// written to it after the base move.
        /// </summary>
        public override void MoveTo(Point newLocation)
        {
            base.MoveTo(newLocation);
            this.GenericLaneViewModel.TextCoorsX = this.Coordinates.X;
            this.GenericLaneViewModel.TextCoorsY = this.Coordinates.Y;
        }

        public void SetVisible(bool bIsVisible)
        {
            this.Visible = bIsVisible;
            this.IsHitTestVisible = bIsVisible;
        }
    }
}
