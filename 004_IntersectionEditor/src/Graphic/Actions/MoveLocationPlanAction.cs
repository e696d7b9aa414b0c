/*
 * Fits a location-plan image to two target locations as an undoable action. The two
 * latitude/longitude positions are converted to ref-point coordinates, and Execute scales, rotates
 * and moves the figure so its two move points land on them. The scale comes from the ratio of the
 * target span to the current move-point span, and the rotation from the angle between the rescaled
 * span and the target span. The center comes from re-laying the center's offset from the first
 * move point onto the target line. Every change goes to both the view model and the figure.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using System;
using System.Windows;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Utilities;
using IntersectionEditor.ViewModels.Data;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic.Actions
{
    public class MoveLocationPlanAction : IAction
    {
        protected LocationPlanGraphic graphic;
        protected LocationPlanFigure figure;

        protected Point nextMovePoint1;
        protected Point nextMovePoint2;

        private MoveLocationPlanAction moveLocationPlanAction;

        protected double newWidth;
        protected double newHeight;
        protected double oldWidth;
        protected double oldHeight;
        protected double oldRotation;
        protected double newRotation;
        protected Point oldCenter;
        protected Point newCenter;

        public MoveLocationPlanAction(LocationPlanGraphic graphic, LocationPlanFigure figure, Point location1, Point location2)
        {
            this.graphic = graphic;
            this.figure = figure;

            this.nextMovePoint1 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(figure, location1);
            this.nextMovePoint2 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(figure, location2);

            // The old state is taken when the action is built, so undo returns to the state at
            // that moment, even if the plan changed before Execute.
            oldWidth = graphic.LocationPlanVm.Width;
            oldHeight = graphic.LocationPlanVm.Height;
            oldRotation = graphic.LocationPlanVm.Rotation;
            oldCenter = figure.Coordinates;
        }

        public void Execute()
        {
            Move();
        }

        private double GetRatioOfRect (Vector origin, Vector changed)
        {
            return changed.Length / origin.Length;
        }

        /// <summary>
        /// Runs three steps in order: scale, then rotate, then place the center. Each step is
        /// followed by a recalculation so the next step reads the updated move points.
        /// </summary>
        private void Move()
        {
            // targetSpan lies between the new move points, currentSpan between the current ones.
            Vector targetSpan = nextMovePoint2 - nextMovePoint1;
            Vector currentSpan = figure.MovePoint2.Coordinates - figure.MovePoint1.Coordinates;

            // For example, a current span of length 100 and a target span of length 150 give a
            // ratio of 1.5, so a 200 by 100 plan becomes 300 by 150. The aspect ratio is kept
            // because both sides use the same factor.
            double ratio = GetRatioOfRect(currentSpan, targetSpan);
            newWidth = figure.Width * ratio;
            newHeight = figure.Height * ratio;

            graphic.LocationPlanVm.Width = newWidth;
            graphic.LocationPlanVm.Height = newHeight;
            figure.Width = newWidth;
            figure.Height = newHeight;

            figure.RecalculateAndUpdateVisual();

            // Measured after the resize, so the angle uses the move points at their new scale.
            Vector newMoveVector = figure.MovePoint2.Coordinates - figure.MovePoint1.Coordinates;

            double angle = Spatial2dFunction.GetAngleOfTwoVector(newMoveVector, targetSpan);
            // The angle from GetAngleOfTwoVector becomes an adjustment to the current rotation. An
            // angle of 30 with a rotation of 10 gives -20. An angle of 120 gives 360 - 120 + 10 =
            // 250.
            if (angle >= 90)
            {
                newRotation = 360 - Math.Abs(angle) + figure.Rotation;
            }
            else if (angle < 90)
            {
                newRotation = (-1) * angle + figure.Rotation;
            }

            graphic.LocationPlanVm.Rotation = newRotation;
            figure.Rotation = newRotation;

            figure.RecalculateAndUpdateVisual();

            // The ratio is 1 because the figure has already been scaled, so its current distances
            // already match the target scale.
            Point newLocationPlanCoordinates = FindVertexCoordinate(nextMovePoint1, nextMovePoint2, 1);
            newCenter = newLocationPlanCoordinates;

            graphic.LocationPlanVm.X = newLocationPlanCoordinates.X;
            graphic.LocationPlanVm.Y = newLocationPlanCoordinates.Y;

            figure.Coordinates = newLocationPlanCoordinates;

            figure.RecalculateAndUpdateVisual();
        }

        private Point[] FindVertexCoordinate(Point A, Point B, Point C, Point X, Point Y, double ratio)
        {
            LineFunction AB = new LineFunction(A, B);
            Point P = AB.FindProjectionOfAPoint(C);
            double AP_AX = Spatial2dFunction.CalculateSegmentLength(A, P);
            double PC_AX = Spatial2dFunction.CalculateSegmentLength(P, C);
            double AC_AX = Spatial2dFunction.CalculateSegmentLength(A, C);

            double PC_percentRatio = PC_AX / AC_AX;
            double AP_percentRatio = AP_AX / AC_AX;

            Point ACPR_AXPR = LineFunction.CalculatePoint(X, Y, ratio * AC_AX * AP_percentRatio);

            return LineFunction.CalculatePerpendicularPoint(X, ACPR_AXPR, PC_percentRatio * AC_AX * ratio);
        }

        /// <summary>
        /// Projects the center onto the line through the current move points, splitting its offset
        /// from MovePoint1 into an along-line part AP and a perpendicular part PC. It then lays AP
        /// along the line from X toward Y and PC perpendicular to it, each multiplied by ratio. The
        /// percent ratios divided by AC are multiplied back by AC, so the lengths used are just AP
        /// and PC. Of the two perpendicular candidates, it keeps the one for which
        /// RecalculateRelativePoint lands closer to X. That call uses MovePoint1's relative offsets
        /// times half the width and height, and the rotation.
        /// </summary>
        private Point FindVertexCoordinate(Point X, Point Y, double ratio)
        {
            LineFunction moveLineFunction = new LineFunction(figure.MovePoint1.Coordinates, figure.MovePoint2.Coordinates);
            Point P = moveLineFunction.FindProjectionOfAPoint(figure.Coordinates);
            double AP_AX = Spatial2dFunction.CalculateSegmentLength(figure.MovePoint1.Coordinates, P);
            double PC_AX = Spatial2dFunction.CalculateSegmentLength(P, figure.Coordinates);
            double AC_AX = Spatial2dFunction.CalculateSegmentLength(figure.MovePoint1.Coordinates, figure.Coordinates);

            double PC_percentRatio = PC_AX / AC_AX;
            double AP_percentRatio = AP_AX / AC_AX;

            Point ACPR_AXPR = LineFunction.CalculatePoint(X, Y, ratio * AC_AX * AP_percentRatio);

            Point[] perpendicularLineVector = LineFunction.CalculatePerpendicularPoint(X, ACPR_AXPR, PC_percentRatio * AC_AX * ratio);

            Point recalOffsetPoint1 = Spatial2dFunction.RecalculateRelativePoint(
                    figure.movePoint1Coordinate[0] * figure.Width / 2,
                    figure.movePoint1Coordinate[1] * figure.Height / 2,
                    figure.Rotation,
                    perpendicularLineVector[0]
                    );
            Point recalOffsetPoint2 = Spatial2dFunction.RecalculateRelativePoint(
                figure.movePoint1Coordinate[0] * figure.Width / 2,
                figure.movePoint1Coordinate[1] * figure.Height / 2,
                figure.Rotation,
                perpendicularLineVector[1]
                );

            Vector vector1 = X - recalOffsetPoint1;
            Vector vector2 = X - recalOffsetPoint2;

            if (vector1.Length < vector2.Length)
            {
                return perpendicularLineVector[0];
            }

            return perpendicularLineVector[1];
        }

        /// <summary>
        /// Restores size, rotation and center with a single recalculation at the end, since the
        /// saved values are applied together.
        /// </summary>
        public void UnExecute()
        {
            graphic.LocationPlanVm.Width = oldWidth;
            graphic.LocationPlanVm.Height = oldHeight;
            figure.Width = oldWidth;
            figure.Height = oldHeight;

            graphic.LocationPlanVm.Rotation = oldRotation;
            figure.Rotation = oldRotation;

            graphic.LocationPlanVm.X = oldCenter.X;
            graphic.LocationPlanVm.Y = oldCenter.Y;
            figure.Coordinates = oldCenter;

            figure.RecalculateAndUpdateVisual();
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool CanUnExecute()
        {
            return true;
        }

        public bool TryToMerge(IAction followingAction)
        {
            // Each fit is its own undo step.
            return false;
        }

        public bool AllowToMergeWithPrevious { get; set; }
    }
}
