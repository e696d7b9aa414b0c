/*
 * Defines the editor's message types. Most are empty markers whose type alone tells a receiver
 * what happened; a few carry data such as a key or mouse event, latitude and longitude values, or
 * a location-plan figure with a point. BehaviorChangeEventMessage is the one with logic: from the
 * behavior it is given, it works out which behavior follows in a fixed rotation, so a receiver can
 * step through related editing modes. Of these types, only BehaviorChangeEventMessage derives from
 * AbstractEventMessage.
 */
using Common.EventMessages;
using System.Windows;

namespace IntersectionEditor.EventMessages
{
    public class BehaviorChangeEventMessage : AbstractEventMessage
    {
        public BehaviorType Behavior { get; set; }

        /// <summary>
        /// Filled by the constructor. For a behavior the switch does not list, it stays at the
        /// enum's default value.
        /// </summary>
        public BehaviorType NextBehavior { get; set; }

        public BehaviorChangeEventMessage(BehaviorType behavior)
            :base()
        {
            Behavior = behavior;
            // Related behaviors form closed cycles. The approach behavior and approach drawer swap
            // with each other. Ref points go from behavior to move-only to creator and back to
            // behavior. Lanes go from the ingress drawer to the egress drawer to node behavior and
            // back to ingress. Connections go from behavior to creator to the partial intersection
            // drawer and back to behavior. The two location-plan manipulators swap. For example,
            // starting at IngressLaneDrawer and feeding each NextBehavior back in three times
            // returns to IngressLaneDrawer.
            switch (behavior)
            {
                case BehaviorType.ApproachBehavior:
                    {
                        NextBehavior = BehaviorType.ApproachDrawer;
                        break;
                    }
                case BehaviorType.ApproachDrawer:
                    {
                        NextBehavior = BehaviorType.ApproachBehavior;
                        break;
                    }
                case BehaviorType.RefPointBehavior:
                    {
                        NextBehavior = BehaviorType.MoveOnlyRefPointBehavior;
                        break;
                    }
                case BehaviorType.MoveOnlyRefPointBehavior:
                    {
                        NextBehavior = BehaviorType.RefPointCreator;
                        break;
                    }
                case BehaviorType.RefPointCreator:
                    {
                        NextBehavior = BehaviorType.RefPointBehavior;
                        break;
                    }
                case BehaviorType.IngressLaneDrawer:
                    {
                        NextBehavior = BehaviorType.EgressLaneDrawer;
                        break;
                    }
                case BehaviorType.EgressLaneDrawer:
                    {
                        NextBehavior = BehaviorType.NodeBehavior;
                        break;
                    }
                case BehaviorType.NodeBehavior:
                    {
                        NextBehavior = BehaviorType.IngressLaneDrawer;
                        break;
                    }
                case BehaviorType.ConnectionBehavior:
                    {
                        NextBehavior = BehaviorType.ConnectionCreator;
                        break;
                    }
                case BehaviorType.ConnectionCreator:
                    {
                        NextBehavior = BehaviorType.PartialIntersectionConnectionDrawer;
                        break;
                    }
                case BehaviorType.PartialIntersectionConnectionDrawer:
                    {
                        NextBehavior = BehaviorType.ConnectionBehavior;
                        break;
                    }
                case BehaviorType.LocationPlanManipulator:
                    {
                        NextBehavior = BehaviorType.LocationPlanLongLatManipulator;
                        break;
                    }
                case BehaviorType.LocationPlanLongLatManipulator:
                    {
                        NextBehavior = BehaviorType.LocationPlanManipulator;
                        break;
                    }
                // IntersectionBehavior maps to itself, so stepping from it never leaves it.
                case BehaviorType.IntersectionBehavior:
                    {
                        NextBehavior = BehaviorType.IntersectionBehavior;
                        break;
                    }
            }
        }

        

    }

    public class AddDefaultRefPointEventMessage
    {
        public AddDefaultRefPointEventMessage()
            : base()
        {
            
        }
    }

    public class ImportEventMessage
    {
        public ImportEventMessage()
            : base()
        {
            
        }
    }

    public class GoToRefPointEventMessage
    {
        public GoToRefPointEventMessage()
            : base()
        {
            
        }
    }

    public class KeyDownEventMessage
    {
        /// <summary>
        /// Keeps the original WPF key event, so a receiver can read the key and modifiers from it
        /// and mark it handled.
        /// </summary>
        public System.Windows.Input.KeyEventArgs KeyEvent;
        public KeyDownEventMessage(System.Windows.Input.KeyEventArgs keyEvent)
            : base()
        {
            KeyEvent = keyEvent;
        }
    }

    /// <summary>
    /// Bundles an option with a location-plan figure and a point, all three set by the constructor.
    /// </summary>
    public class LocationPlanOptionMessage
    {
        public Option Option { get; set; }

        public Graphic.Figures.LocationPlanFigure LocationPlanFigure { get; set; }

        public Point CurrentPoint { get; set; }

        public LocationPlanOptionMessage(Option option, Graphic.Figures.LocationPlanFigure figure, Point point)
        {
            this.Option = option;
            LocationPlanFigure = figure;
            CurrentPoint = point;
        }
    }

    public class MergeImportEventMessage
    {
        public MergeImportEventMessage()
            : base()
        {
            
        }
    }

    public class RemoveLocationPlanEventMessage
    {
        public RemoveLocationPlanEventMessage()
            : base()
        {
            
        }
    }

    public class RequestLatLongMessage
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public int Code = 1;

        public RequestLatLongMessage()
            : base()
        {
        }
    }

    public class ResponseLatLongMessage
    {
        public Point Position { get; set; }

        public int Code = 1;

        public ResponseLatLongMessage()
            : base()
        {
        }
    }

    public class RemoveRefPointEventMessage
    {
        public RemoveRefPointEventMessage()
            : base()
        {
            
        }
    }

    public class RevertSelectedMapTileMessage
    {
        public RevertSelectedMapTileMessage()
            : base()
        {

        }
    }

    public class RightMouseEventMessage
    {
        /// <summary>
        /// The sender and mouse arguments are stored as received. mousePressed is a separate
        /// constructor argument rather than being read from e.
        /// </summary>
        public object sender;
        public System.Windows.Input.MouseButtonEventArgs e;
        public bool mousePressed;
        public RightMouseEventMessage (object sender, System.Windows.Input.MouseButtonEventArgs e, bool mousePressed)
            : base()
        {
            this.sender = sender;
            this.e = e;
            this.mousePressed = mousePressed;
        }
    }

    public class SaveTopologyEventMessage
    {
        public SaveTopologyEventMessage()
            : base()
        {
            
        }
    }

    public class SwitchToPanZoomBehaviorEventMessage
    {
        /// <summary>
        /// Holds the same sender and mouse arguments as RightMouseEventMessage, without the pressed
        /// flag.
        /// </summary>
        public object sender;
        public System.Windows.Input.MouseButtonEventArgs e;
        public SwitchToPanZoomBehaviorEventMessage(object sender, System.Windows.Input.MouseButtonEventArgs e)
            : base()
        {
            this.sender = sender;
            this.e = e;
        }
    }

}
