/*
 * Measures a path distance on the map. Each click drops a ruler point, and a floating text beside
 * the cursor shows the running length in metres. MouseDown calls StartDrawing, which removes an
 * earlier ruler and opens a Transaction; AddDependency collects the points, and
 * AddFiguresAndRestart adds the RulerLine and its distance text. Right click with enough points
 * finishes the ruler; right click with too few, Escape, clicking the first point again or leaving
 * the canvas end the measurement instead. IsDrawing decides whether right click finishes a ruler
 * or hands over to pan and zoom.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using GuiLabs.Undo;
using Common.Properties;
using Caliburn.Micro;
using DynamicGeometry;
using System.ComponentModel.Composition;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    /// <summary>
    /// Draws a ruler line that measures the distance along the clicked points
    /// </summary>
    [Export(typeof(RulerDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RulerDrawer : PolylineCreator
    {

        #region properties

        /// <summary>
        /// True from the first click of a measurement until it is finished or stopped; right click
        /// and focus loss branch on it.
        /// </summary>
        public bool IsDrawing { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        #endregion properties

        #region constructors
        [ImportingConstructor]
        public RulerDrawer(IEventAggregator eventAggregator)
        {
            // Two points are the least that give a distance, so previews start once two points are
            // found.
            FoundDependenciesMinimum = 2;
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }
        #endregion constructors

        public override string Name
        {
            get
            {
                return "Lane";
            }
        }
        public override string HintText
        {
            get
            {
                return "Click points to construct a lane. Double click or right click to finish.";
            }
        }
        /// <summary>
        /// Handlers move with the canvas, so only the current canvas reports focus loss or mouse
        /// leave to this drawer.
        /// </summary>
        public override Canvas ParentCanvas
        {
            get { return base.ParentCanvas; }
            set
            {
                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus -= OnLostFocus;
                    ParentCanvas.MouseLeave -= OnLostFocus;
                }
                base.ParentCanvas = value;
                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus += OnLostFocus;
                    ParentCanvas.MouseLeave += OnLostFocus;
                }
            }
        }

        protected override bool CanCreateTempResults()
        {
            return FoundDependencies.Count >= FoundDependenciesMinimum;
        }

        protected override IEnumerable<IFigure> CreateFigures()
        {
            yield return TopologyFigureFactory.CreateRulerLine(Drawing, FoundDependencies);
        }

        #region event handling

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            ParentCanvas.Focus();

            // There is no reference-point check here; the first click of a measurement opens the
            // Transaction and clears the old ruler.
            if (Transaction == null)
                StartDrawing();
            base.MouseDown(sender, e);
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point p = e.GetPosition(ParentCanvas);
            EventAggregator.PublishOnUIThread(new EventMessages.ZoomEventMessage(p, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        public override void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Outside a measurement, right click hands over to the pan/zoom behavior through a
            // message that carries the original sender and arguments.
            if (!IsDrawing)
            {
                EventAggregator.PublishOnUIThread(new EventMessages.SwitchToPanZoomBehaviorEventMessage(sender, e));
            }
            else
            {
                // More than FoundDependenciesMinimum means three or more found points: the temp
                // figures are cleared and the ruler is committed. With two or fewer, the partial
                // ruler is deleted and the construction restarts.
                if (FoundDependencies.Count > FoundDependenciesMinimum)
                {
                    RemoveIntermediateFigureIfNecessary();
                    RemoveTempPointIfNecessary();
                    RemoveTempRulerTextIfNecessary();
                    AddFiguresAndRestart();
                }
                else
                {
                    DeleteExistingRuler();
                    Restart();
                }
                IsDrawing = false;
            }
        }

        public override void Started()
        {
            ConstructionComplete = true;
            FoundDependencies.Clear();
        }

        /// <summary>
        /// Last ruler point created by AddDependency; clicking the first point again removes it
        /// from the drawing.
        /// </summary>
        IFigure previousUnderMouse;

        protected override void AddDependency(Point coordinates)
        {
            IFigure underMouse = null;

            //clicking on the first point again ends the measurement
            if (FoundDependencies.Count >= 2 && FoundDependencies.First().HitTest(coordinates) != null)
            {
                Drawing.Figures.Remove(previousUnderMouse);
                Stopping();
                return;
            }

            if (GetExpectedDependencyType() != null)
            {
                // Ruler points are new figures added straight to Drawing.Figures rather than
                // through DynamicGeometry.Actions; a figure under the cursor is not reused.
                underMouse = TopologyFigureFactory.CreateRulerPoint(Drawing, coordinates);
                previousUnderMouse = underMouse;
                Drawing.Figures.Add(underMouse);
            }
            Drawing.RaiseConstructionStepStarted();
            RemoveIntermediateFigureIfNecessary();
            RemoveTempResultsIfNecessary();

            if (TempPoint != null)
            {
                if (underMouse == null)
                    throw new NullReferenceException("How come underMouse is null at this point?");
                // The previous step's temp text is removed with its temp point, and a new one is
                // created below for the next segment.
                TempPoint.SubstituteWith(underMouse);
                RemoveTempPointIfNecessary();
                RemoveTempRulerTextIfNecessary();
            }
            if (GetExpectedDependencyType() != null)
            {
                AddFoundDependency(underMouse);
            }
            if (GetExpectedDependencyType() != null)
            {
                if (ExpectingAPoint())
                {
                    CreateTempPoint(coordinates);
                    CreateTempRulerText(coordinates);
                    if (CanCreateTempResults())
                        CreateTempResults();
                    else
                        AddIntermediateFigureIfNecessary();
                }
                AdvertiseNextDependency();
            }
            else
            {
                AddFiguresAndRestart();
            }
        }

        /// <summary>
        /// The line is built from the collected points and added together with its
        /// MeasuredDistanceText, a separate figure that DeleteExistingRuler also removes
        /// separately.
        /// </summary>
        protected override void AddFiguresAndRestart()
        {
            RemoveTempResultsIfNecessary();        
            var rulerLine = TopologyFigureFactory.CreateRulerLine(Drawing, FoundDependencies);
            Drawing.Figures.Add(rulerLine);
            Drawing.Figures.Add(rulerLine.MeasuredDistanceText);

            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Restart();
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (!FoundDependencies.IsEmpty())
                {
                    Restart();
                }
                e.Handled = true;
            }
        }

        protected override void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Only an unfinished measurement is discarded on focus loss or mouse leave; once IsDrawing
        /// is false, the ruler stays on the drawing.
        /// </summary>
        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (IsDrawing)
            {
                DeleteExistingRuler();
                Stopping();
            }
        }

        #endregion event handling

        #region helper

        private void StartDrawing()
        {
            IsDrawing = true;
            // A new measurement first removes the previous ruler, then opens a fresh Transaction
            // and resets expected and found dependencies.
            DeleteExistingRuler();
            Transaction = Transaction.Create(Drawing.ActionManager, false);
            ExpectedDependencies = InitExpectedDependencies();
            FoundDependencies.Clear();
        }

        public override void Stopping()
        {
            Mouse.OverrideCursor = null;
            RemoveTempRulerTextIfNecessary();
            IsDrawing = false;
            base.Stopping();
        }

        public void DeleteExistingRuler()
        {
            // Only the first RulerLine found is removed, together with its distance text and every
            // point it depends on; if none exists, nothing happens.
            var ruler = Drawing.Figures.OfType<RulerLine>().ToList()
                        .FirstOrDefault();
            if (ruler != null)
            {
                Drawing.Figures.Remove(ruler);
                Drawing.Figures.Remove(ruler.MeasuredDistanceText);
                foreach (var figure in ruler.Dependencies)
                {
                    Drawing.Figures.Remove(figure);
                }
            }
        }

        protected RulerText TempRulerText { get; set; }

        protected virtual void CreateTempRulerText(Point coordinates)
        {
            // The text is built from the points found so far, and MouseMove refreshes its value as
            // the cursor moves.
            TempRulerText = TopologyFigureFactory.CreateMeasuredDistanceText(Drawing, FoundDependencies);
            // The ActionManager flag is raised only around this add and lowered right after, so
            // actions outside it are unaffected; RemoveTempRulerTextIfNecessary does the same for
            // removal.
            Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;
            DynamicGeometry.Actions.Add(Drawing, TempRulerText);
            Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;
        }

        protected virtual void RemoveTempRulerTextIfNecessary()
        {
            if (TempRulerText != null)
            {
                Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;
                DynamicGeometry.Actions.Remove(TempRulerText);
                Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;
                TempRulerText = null;
            }
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while a temp text exists; base.MouseMove is called in every case.
            if (TempRulerText != null)
            {
                //figure out where the mouse cursor is and to that
                Point location = Coordinates(e);
                location = AdjustCurrentCoordinates(location);
                // The text is offset diagonally from the adjusted cursor: with the cursor at (10,
                // 20) and an offset of k, it is placed at (10+k, 20+k).
                location.X = location.X + IntersectionEditorConstants.RULER_TEXT_COORDINATE_OFFSET_FROM_CURSOR;
                location.Y = location.Y + IntersectionEditorConstants.RULER_TEXT_COORDINATE_OFFSET_FROM_CURSOR;
                // The distance is recomputed from the found points and suffixed with m for metres
                // before the text moves and Drawing.Recalculate runs.
                TempRulerText.Text = TopologyFigureFactory.RecalculateMeasuredDistance(FoundDependencies) + "m";
                TempRulerText.MoveTo(location);
                Drawing.Recalculate();
            }

            base.MouseMove(sender, e);
        }
        #endregion helper

    }
}
