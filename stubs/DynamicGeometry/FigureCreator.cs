// Stand-in for DynamicGeometry: FigureCreator and the creators of polygons, polylines, Bezier curves and free points, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GuiLabs.Undo;

namespace DynamicGeometry
{
    /// <summary>
    /// A behavior that builds figures from clicks. Each click gives a dependency
    /// (<see cref="AddDependency"/>); <see cref="ExpectedDependencies"/> says what is still needed.
    /// While a construction runs, <see cref="TempPoint"/> follows the mouse as the last entry of
    /// <see cref="FoundDependencies"/>, and a preview (the temp results of
    /// <see cref="CreateFigures"/>, or a line through the points found so far) depends on it.
    /// </summary>
    public abstract class FigureCreator : Behavior
    {
        private readonly List<IFigure> tempResults = new List<IFigure>();
        private IFigure intermediateFigure;

        /// <summary>
        /// The dependencies found so far, followed by the temp point while there is one.
        /// </summary>
        protected List<IFigure> FoundDependencies { get; } = new List<IFigure>();

        /// <summary>
        /// The kinds of dependency the construction needs, in order.
        /// </summary>
        protected Type[] ExpectedDependencies { get; set; }

        /// <summary>
        /// The free point under the mouse while the next point is awaited.
        /// </summary>
        protected FreePoint TempPoint { get; private set; }

        /// <summary>
        /// Whether a figure already found may be picked again.
        /// </summary>
        protected bool CanReuseDependency { get; set; }

        protected bool ConstructionComplete { get; set; }

        /// <summary>
        /// The undo transaction of the running construction; <see cref="Stopping"/> rolls back one
        /// that is still open.
        /// </summary>
        protected Transaction Transaction { get; set; }

        protected bool IsMouseButtonDown { get; set; }

        /// <summary>
        /// The adjusted logical point of the last mouse press.
        /// </summary>
        protected Point MouseDownCoordinates { get; set; }

        /// <summary>
        /// The logical point of the last mouse press before any adjustment, for hit tests.
        /// </summary>
        protected Point ClickedUnconstrainedCoordinates { get; set; }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsMouseButtonDown = true;
            MouseDownCoordinates = AdjustCurrentCoordinates(Coordinates(e));
            ClickedUnconstrainedCoordinates = Coordinates(e, false, false, false);
            Click(MouseDownCoordinates);
        }

        /// <summary>
        /// The temp point, and with it the preview, follows the mouse.
        /// </summary>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            if (TempPoint != null)
            {
                TempPoint.MoveTo(AdjustCurrentCoordinates(Coordinates(e)));
            }
        }

        public override void MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsMouseButtonDown = false;
        }

        /// <summary>
        /// Cancels the running construction: the preview and the temp point go, the found
        /// dependencies are forgotten and an open transaction is rolled back.
        /// </summary>
        public override void Stopping()
        {
            RemoveIntermediateFigureIfNecessary();
            RemoveTempResultsIfNecessary();
            RemoveTempPointIfNecessary();
            FoundDependencies.Clear();
            if (Transaction != null)
            {
                Transaction.Rollback();
                Transaction = null;
            }
            IsMouseButtonDown = false;
            Drawing?.ClearStatus();
            base.Stopping();
        }

        protected virtual void Click(Point coordinates)
        {
            AddDependency(coordinates);
        }

        /// <summary>
        /// Handles a click at the logical point during a construction.
        /// </summary>
        protected abstract void AddDependency(Point coordinates);

        /// <summary>
        /// The figures the construction makes from <see cref="FoundDependencies"/>; none here.
        /// </summary>
        protected virtual IEnumerable<IFigure> CreateFigures()
        {
            return Enumerable.Empty<IFigure>();
        }

        /// <summary>
        /// Ends the construction: adds the created figures as undoable actions, commits the
        /// transaction and starts afresh.
        /// </summary>
        protected virtual void AddFiguresAndRestart()
        {
            RemoveTempResultsIfNecessary();
            foreach (IFigure figure in CreateFigures().ToList())
            {
                Actions.Add(Drawing, figure);
            }
            Transaction?.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Restart();
        }

        protected virtual Type[] InitExpectedDependencies()
        {
            return new Type[0];
        }

        /// <summary>
        /// The kind of the next dependency, or null when all are found; the temp point does not
        /// count as found.
        /// </summary>
        protected virtual Type GetExpectedDependencyType()
        {
            if (ExpectedDependencies == null)
            {
                return null;
            }
            int index = FoundDependencies.Count;
            if (TempPoint != null && FoundDependencies.Contains(TempPoint))
            {
                index--;
            }
            return index < ExpectedDependencies.Length ? ExpectedDependencies[index] : null;
        }

        protected bool ExpectingAPoint()
        {
            Type expected = GetExpectedDependencyType();
            return expected != null && typeof(IPoint).IsAssignableFrom(expected);
        }

        /// <summary>
        /// Whether the dependencies found so far (with the temp point) are enough for a preview of
        /// the result.
        /// </summary>
        protected virtual bool CanCreateTempResults()
        {
            return ExpectedDependencies != null && FoundDependencies.Count >= ExpectedDependencies.Length;
        }

        /// <summary>
        /// The correction applied to a mouse position; none here.
        /// </summary>
        protected virtual Point AdjustCurrentCoordinates(Point coordinates)
        {
            return coordinates;
        }

        protected void AddFoundDependency(IFigure figure)
        {
            FoundDependencies.Add(figure);
        }

        /// <summary>
        /// Shows the hint for the next step in the drawing's status.
        /// </summary>
        protected void AdvertiseNextDependency()
        {
            Drawing.Status = HintText ?? "Click to add point " + (FoundDependencies.Count(f => f != TempPoint) + 1);
        }

        /// <summary>
        /// The topmost figure of the expected kind at the logical point, or null.
        /// </summary>
        protected IFigure LookForExpectedDependencyUnderCursor(Point coordinates)
        {
            Type expected = GetExpectedDependencyType();
            return expected == null ? null : Drawing.Figures.HitTest(coordinates, expected);
        }

        /// <summary>
        /// Adds a free point at the logical point that is not hit-testable, to the drawing and as
        /// the last found dependency.
        /// </summary>
        protected void CreateTempPoint(Point coordinates)
        {
            TempPoint = Factory.CreateFreePoint(Drawing, coordinates);
            TempPoint.IsHitTestVisible = false;
            Drawing.Figures.Add(TempPoint);
            FoundDependencies.Add(TempPoint);
        }

        protected void RemoveTempPointIfNecessary()
        {
            if (TempPoint != null)
            {
                Drawing.Figures.Remove(TempPoint);
                FoundDependencies.Remove(TempPoint);
                TempPoint = null;
            }
        }

        /// <summary>
        /// Shows the figures of <see cref="CreateFigures"/> as a preview that is not
        /// hit-testable.
        /// </summary>
        protected void CreateTempResults()
        {
            foreach (IFigure figure in CreateFigures().ToList())
            {
                figure.IsHitTestVisible = false;
                tempResults.Add(figure);
                Drawing.Figures.Add(figure);
            }
        }

        protected void RemoveTempResultsIfNecessary()
        {
            if (tempResults.Count > 0)
            {
                Drawing.Figures.Remove(tempResults);
                tempResults.Clear();
            }
        }

        /// <summary>
        /// With two or more found dependencies, shows a line through them until the next click.
        /// </summary>
        protected void AddIntermediateFigureIfNecessary()
        {
            if (intermediateFigure == null && FoundDependencies.Count >= 2)
            {
                intermediateFigure = new Polyline { Dependencies = FoundDependencies, IsHitTestVisible = false };
                Drawing.Figures.Add(intermediateFigure);
            }
        }

        protected void RemoveIntermediateFigureIfNecessary()
        {
            if (intermediateFigure != null)
            {
                Drawing.Figures.Remove(intermediateFigure);
                intermediateFigure = null;
            }
        }
    }

    /// <summary>
    /// Builds a polygon from any number of clicked points.
    /// </summary>
    public abstract class PolygonCreator : FigureCreator
    {
        /// <summary>
        /// How many dependencies (the temp point included) the preview needs.
        /// </summary>
        protected int FoundDependenciesMinimum { get; set; }

        protected override Type[] InitExpectedDependencies()
        {
            return new[] { typeof(IPoint) };
        }

        /// <summary>
        /// Another point is always welcome.
        /// </summary>
        protected override Type GetExpectedDependencyType()
        {
            return ExpectedDependencies != null && ExpectedDependencies.Length > 0 ? ExpectedDependencies[0] : null;
        }
    }

    /// <summary>
    /// Builds a polyline from any number of clicked points; a double click with more than
    /// <see cref="FoundDependenciesMinimum"/> dependencies (the temp point included) finishes it.
    /// </summary>
    public abstract class PolylineCreator : FigureCreator
    {
        /// <summary>
        /// How many dependencies (the temp point included) the preview needs.
        /// </summary>
        protected int FoundDependenciesMinimum { get; set; }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && FoundDependencies.Count > FoundDependenciesMinimum)
            {
                RemoveIntermediateFigureIfNecessary();
                RemoveTempPointIfNecessary();
                AddFiguresAndRestart();
                return;
            }
            base.MouseDown(sender, e);
        }

        protected override Type[] InitExpectedDependencies()
        {
            return new[] { typeof(IPoint) };
        }

        /// <summary>
        /// Another point is always welcome.
        /// </summary>
        protected override Type GetExpectedDependencyType()
        {
            return ExpectedDependencies != null && ExpectedDependencies.Length > 0 ? ExpectedDependencies[0] : null;
        }
    }

    /// <summary>
    /// Builds a cubic Bezier curve from four points: start, two control points, end.
    /// </summary>
    public abstract class BezierCreator : FigureCreator
    {
        protected override Type[] InitExpectedDependencies()
        {
            return new[] { typeof(IPoint), typeof(IPoint), typeof(IPoint), typeof(IPoint) };
        }
    }

    /// <summary>
    /// Adds a free point where the user clicks, as an undoable action.
    /// </summary>
    public class FreePointCreator : FigureCreator
    {
        protected override void AddDependency(Point coordinates)
        {
            Actions.Add(Drawing, Factory.CreateFreePoint(Drawing, coordinates));
        }
    }
}
