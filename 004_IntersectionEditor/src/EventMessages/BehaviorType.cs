/*
 * Names the map interaction behaviors and drawers; Unknown comes first, so it is the enum's
 * default zero value.
 */
namespace IntersectionEditor.EventMessages
{
    public enum BehaviorType
    {
        Unknown,
        ApproachBehavior,
        ApproachDrawer,
        RefPointBehavior,
        MoveOnlyRefPointBehavior,
        PanZoom,
        RefPointCreator,
        IngressLaneDrawer,
        EgressLaneDrawer,
        NodeBehavior,
        ConnectionCreator,
        PartialIntersectionConnectionDrawer,
        CurveConnectionCreator,
        LocationPlanManipulator,
        LocationPlanLongLatManipulator,
        ConnectionBehavior,
        RulerDrawer,
        IntersectionBehavior,
    }
}
