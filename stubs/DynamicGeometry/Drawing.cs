// Stand-in for DynamicGeometry: Drawing, the figures, coordinate system, undo history and active behavior of one canvas, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GuiLabs.Undo;

namespace DynamicGeometry
{
    /// <summary>
    /// Holds the figures, the coordinate system and the undo history of a drawing and routes the
    /// canvas's mouse and keys to the active <see cref="Behavior"/>. A drawing made without a
    /// canvas keeps the same logical state and shows nothing.
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// The WPF canvas the figures are shown on; null for a drawing without a view.
        /// </summary>
        private object canvas;
        private Behavior behavior;

        /// <summary>
        /// A drawing without a canvas: figures, coordinates and actions work, nothing is shown.
        /// </summary>
        public Drawing()
        {
            Figures = new FigureList(this);
            CoordinateSystem = new CoordinateSystem(this);
            CoordinateGrid = new CoordinateGrid();
            ActionManager = new ActionManager();
        }

        /// <summary>
        /// A drawing shown on the canvas; it starts with <see cref="DynamicGeometry.Behavior.Default"/>.
        /// </summary>
        public Drawing(Canvas canvas) : this()
        {
            this.canvas = canvas;
            Behavior = Behavior.Default;
        }

        public event EventHandler ConstructionStepStarted;

        public event EventHandler<ConstructionStepCompleteEventArgs> ConstructionStepComplete;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<FigureCoordinatesChangedEventArgs> FigureCoordinatesChanged;

        public FigureList Figures { get; private set; }

        public ActionManager ActionManager { get; set; }

        public CoordinateSystem CoordinateSystem { get; private set; }

        public CoordinateGrid CoordinateGrid { get; private set; }

        /// <summary>
        /// The hint for the current construction step; null when cleared.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// The tool that gets the canvas's mouse and keys. Setting another one stops the old one
        /// and detaches it from the canvas, then attaches and starts the new one.
        /// </summary>
        public Behavior Behavior
        {
            get
            {
                return behavior;
            }
            set
            {
                if (behavior == value)
                {
                    return;
                }
                if (behavior != null)
                {
                    behavior.Stopping();
                    if (canvas != null)
                    {
                        DetachCanvas(behavior);
                    }
                }
                behavior = value;
                if (behavior != null)
                {
                    behavior.Drawing = this;
                    if (canvas != null)
                    {
                        AttachCanvas(behavior);
                    }
                    behavior.Started();
                }
            }
        }

        internal bool HasCanvas
        {
            get { return canvas != null; }
        }

        public IEnumerable<IFigure> GetSelectedFigures()
        {
            return Figures.Where(f => f.Selected).ToList();
        }

        /// <summary>
        /// Recalculates every figure, dependencies before dependents, and redraws it.
        /// </summary>
        public void Recalculate()
        {
            var done = new HashSet<IFigure>();
            foreach (IFigure figure in Figures.ToList())
            {
                RecalculateAfterDependencies(figure, done);
            }
        }

        public void ClearStatus()
        {
            Status = null;
        }

        public void RaiseConstructionStepStarted()
        {
            ConstructionStepStarted?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseConstructionStepComplete(ConstructionStepCompleteEventArgs args)
        {
            ConstructionStepComplete?.Invoke(this, args);
        }

        public void RaiseSelectionChanged(IEnumerable<IFigure> selectedFigures)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(selectedFigures));
        }

        public void RaiseFigureCoordinatesChanged(FigureCoordinatesChangedEventArgs args)
        {
            FigureCoordinatesChanged?.Invoke(this, args);
        }

        internal void AddVisual(object visual)
        {
            ((Canvas)canvas).Children.Add((UIElement)visual);
        }

        internal void RemoveVisual(object visual)
        {
            if (canvas != null)
            {
                ((Canvas)canvas).Children.Remove((UIElement)visual);
            }
        }

        internal Point GetCanvasCenter()
        {
            var view = (Canvas)canvas;
            return new Point(view.ActualWidth / 2, view.ActualHeight / 2);
        }

        private void RecalculateAfterDependencies(IFigure figure, HashSet<IFigure> done)
        {
            if (!done.Add(figure))
            {
                return;
            }
            foreach (IFigure dependency in figure.Dependencies)
            {
                if (Figures.Contains(dependency))
                {
                    RecalculateAfterDependencies(dependency, done);
                }
            }
            figure.Recalculate();
            figure.UpdateVisual();
        }

        private void AttachCanvas(Behavior newBehavior)
        {
            newBehavior.ParentCanvas = (Canvas)canvas;
        }

        private static void DetachCanvas(Behavior oldBehavior)
        {
            oldBehavior.ParentCanvas = null;
        }

        /// <summary>
        /// Sent when a construction step or a whole construction is finished.
        /// </summary>
        public class ConstructionStepCompleteEventArgs : EventArgs
        {
            public bool ConstructionComplete { get; set; }
        }

        public class FigureCoordinatesChangedEventArgs : EventArgs
        {
            public FigureCoordinatesChangedEventArgs(IEnumerable<IFigure> figures)
            {
                Figures = figures;
            }

            /// <summary>
            /// The figures whose coordinates changed.
            /// </summary>
            public IEnumerable<IFigure> Figures { get; private set; }
        }

        public class SelectionChangedEventArgs : EventArgs
        {
            public SelectionChangedEventArgs(IEnumerable<IFigure> selectedFigures)
            {
                SelectedFigures = selectedFigures;
            }

            public IEnumerable<IFigure> SelectedFigures { get; private set; }
        }
    }

    /// <summary>
    /// The drawing's grid. While it is locked the view is not panned.
    /// </summary>
    public class CoordinateGrid
    {
        public bool Locked { get; set; }
    }
}
