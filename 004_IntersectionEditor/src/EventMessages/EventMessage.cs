/*
 * Defines more editor messages: markers for the topology check, KML export and lane-ID display, a
 * hotkey message carrying a WPF Key, and DynamicBehaviorChangeEventMessage. That last type pairs a
 * behavior with the next one in its cycle and also carries the sender and mouse arguments. Its
 * next-behavior table matches BehaviorChangeEventMessage for every behavior it lists, but it has
 * no IntersectionBehavior case.
 */
using Common.EventMessages;
using System.Windows;
using System.Windows.Input;

namespace IntersectionEditor.EventMessages
{
    public class CheckTopologyEventMessage : AbstractEventMessage
    {
        public CheckTopologyEventMessage() : base()
        {
        }
    }

    public class DynamicBehaviorChangeEventMessage : AbstractEventMessage
    {
        public BehaviorType Behavior { get; set; }

        /// <summary>
        /// Left at the enum's default when the behavior is not a switch case, which includes
        /// IntersectionBehavior.
        /// </summary>
        public BehaviorType NextBehavior { get; set; }

        /// <summary>
        /// The sender and mouse arguments are stored unchanged, so a receiver can keep working with
        /// the same mouse event, for example to read its position.
        /// </summary>
        public object Sender { get; set; }

        public MouseButtonEventArgs e { get; set; }

        public DynamicBehaviorChangeEventMessage(BehaviorType behavior, object sender, MouseButtonEventArgs e)
            :base()
        {
            Behavior = behavior;
            Sender = sender;
            this.e = e;
            
            // The cycles match BehaviorChangeEventMessage: the approach pair swaps, ref points go
            // behavior to move-only to creator and back, lanes go ingress to egress to node and
            // back, connections go behavior to creator to partial drawer and back, and the two
            // location-plan manipulators swap. For example, LocationPlanManipulator yields
            // LocationPlanLongLatManipulator, and a message built from that yields
            // LocationPlanManipulator again.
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
            }
        }
    }

    public class ExportKmlEventMessage
    {
        public ExportKmlEventMessage()
            : base()
        {
        }
    }

    public class HideLaneIDEventMessage
    {
        /// <summary>
        /// The constructor does not set this field, so it is false unless changed after
        /// construction.
        /// </summary>
        public bool IsLaneIDHidden = false;
        public HideLaneIDEventMessage()
            : base()
        {
            
        }
    }

    public class HideLaneIDReverseEventMessage
    {
        public HideLaneIDReverseEventMessage()
            : base()
        {

        }
    }

    public class HotkeyEventMessage
    {
        public Key InputKey { get; set; }

        public HotkeyEventMessage(Key inputKey)
        {
            InputKey = inputKey;
        }
    }
}
