/*
 * Builds a connection curve between two lanes from clicks: a start node, control points and an end
 * node. AddDependency requires the clicks at positions 0 and 3 to land on a lane's end node and
 * turns empty-spot clicks in between into free points, tracking progress in dependencyNo. If the
 * second click lands on a valid lane end node, the drawer switches to twoClickMode and finishes at
 * once through AddFiguresAndRestart2ClickMode. Otherwise the four-point connection comes from
 * CreateFigures.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using DynamicGeometry;
using IntersectionEditor.Graphic.Figures;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    /// <summary>
    /// Draws a connection between two lanes (control points and secondary curves)
    /// </summary>
    [Export(typeof (PartialIntersectionConnectionDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PartialIntersectionConnectionDrawer : ConnectionDrawer
    {
        [ImportingConstructor]
        public PartialIntersectionConnectionDrawer(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            
        }
        public override string Name
        {
            get
            {
                return "Partial Intersection Connection";
            }
        }
        public override string HintText
        {
            get
            {
                // The four points are a start node, two control points and an end node; a lane end
                // node as the second click finishes after only two.
                return "Click four points to draw a curve connection.";
            }
        }

        protected override void AddDependency(Point coordinates)
        {
            IFigure underMouse = null;
            if (GetExpectedDependencyType() != null)
            {
                // Positions 0 and 3 are the connection's ends and must be existing nodes under the
                // cursor. A miss, a node already used, or a node that is not its lane's last
                // dependency shows a message and adds nothing.
                if (dependencyNo == 0 || dependencyNo == 3)
                {
                    underMouse = LookForExpectedDependencyUnderCursor(ClickedUnconstrainedCoordinates);
                    if (underMouse == null)
                    {
                        MessageBoxUtility.ShowInfo(Resources.MessageCannotCreatePartialIntersectionConnectionClickOnWrongPos, Resources.IntersectionEditorName);
                        return;
                    }
                    if (FoundDependencies.Contains(underMouse) && !CanReuseDependency)
                    {
                        MessageBoxUtility.ShowInfo(Resources.MessageCannotCreateConnectionSameLane, Resources.IntersectionEditorName);
                        return;
                    }
                    if (ExpectingAPoint())
                    {
                        if (!(underMouse is NodeFigure))
                        {
                            MessageBoxUtility.ShowInfo(Resources.MessageCannotCreatePartialIntersectionConnectionClickOnWrongPos,
                                Resources.IntersectionEditorName);
                            return;
                        }
                        // A node is accepted only as the last dependency of the first lane that
                        // depends on it; if no lane depends on it, the click is ignored without a
                        // message.
                        var ingressLanes = underMouse.Dependents.OfType<LaneFigure>().ToList();
                        if (ingressLanes.Count == 0)
                            return;
                        if (underMouse != ingressLanes[0].Dependencies[ingressLanes[0].Dependencies.Count - 1])
                        {
                            MessageBoxUtility.ShowInfo(Resources.MessageCannotCreatePartialIntersectionConnectionClickOnWrongPos,
                                Resources.IntersectionEditorName);
                            return;
                        }
                    }
                }
                else
                {
                    // Middle positions become control points: a node under the cursor is kept, and
                    // anything else is replaced by a new free point at the click.
                    underMouse = LookForExpectedDependencyUnderCursor(ClickedUnconstrainedCoordinates); //underMouse will be null if we arent hovering over lanes
                    if (!(underMouse is NodeFigure))
                    {
                        underMouse = Factory.CreateFreePoint(Drawing, coordinates);
                    }
                }

            }
            Drawing.RaiseConstructionStepStarted();
            RemoveIntermediateFigureIfNecessary();
            RemoveTempResultsIfNecessary();

            if (TempPoint != null)
            {
                if (underMouse == null)
                    throw new System.NullReferenceException("How come underMouse is null at this point?");
                TempPoint.SubstituteWith(underMouse);
                RemoveTempPointIfNecessary();
            }
            // A lane end node as the second click short-circuits the four-point flow. After the
            // same duplicate and last-dependency checks it is added directly, and the connection
            // is finished in two-click mode, leaving dependencyNo unchanged.
            if (dependencyNo == 1 && underMouse is NodeFigure)
            {
                if (FoundDependencies.Contains(underMouse))
                {
                    MessageBoxUtility.ShowInfo(Resources.MessageCannotCreateConnectionSameLane, Resources.IntersectionEditorName);
                    return;
                }
                var egressLanes = underMouse.Dependents.OfType<LaneFigure>().ToList();
                if (egressLanes.Count == 0)
                    return;
                if (underMouse != egressLanes[0].Dependencies[egressLanes[0].Dependencies.Count - 1])
                {
                    MessageBoxUtility.ShowInfo(Resources.MessageCannotCreatePartialIntersectionConnectionClickOnWrongPos,
                           Resources.IntersectionEditorName);
                    return;
                }
                FoundDependencies.Add(underMouse);
                twoClickMode = true;
                AddFiguresAndRestart2ClickMode(true);
                return;
            }
            // dependencyNo advances only for clicks that reach this line. For example, the start
            // node at 0 makes it 1, free points at 1 and 2 move it to 3, and the end node at 3
            // makes it 4.
            dependencyNo++;

            if (GetExpectedDependencyType() != null)
            {
                AddFoundDependency(underMouse);
            }

            if (GetExpectedDependencyType() != null)
            {
                if (ExpectingAPoint())
                {
                    CreateTempPoint(coordinates);
                    if (CanCreateTempResults())
                        CreateTempResults();
                    else
                        AddIntermediateFigureIfNecessary();
                }
                AdvertiseNextDependency();
            }
            else
            {
                // No further dependency is expected, so the four-point connection is built and the
                // drawer restarts.
                AddFiguresAndRestart(true);
            }
        }

        protected override System.Collections.Generic.IEnumerable<IFigure> CreateFigures()
        {
            yield return TopologyFigureFactory.CreateConnectionFigure(Drawing, FoundDependencies, true);            
        }
    }
}
