/*
 * Names the kinds of map figures: points, lines and approaches, lane borders split by travel
 * direction, and text labels. Unknown is the default zero value.
 */
namespace IntersectionEditor.Graphic.Styles
{
    public enum Map2xFigureType
    {
        Unknown,
        RefPoint,
        Node,
        HeadNode,
        BindNode,
        MiddlePoint,
        BorderPoint,
        ResizePoint,
        RotatePoint,
        CurveControl,
        InvisiblePoint,
        ApproachControlPoint,
        RulerPoint,
        Lane,
        Connection,
        PartialIntersectionConnection,
        RulerLine,
        Approach,

        LaneBorderIngress,
        LaneBorderEgress,
        LaneBorderBothDir,
        LaneBorderNoDir,

        LaneIDText,
        MeasuredDistanceText,
    }
}
