/*
 * Names figure kinds for KML handling, with lanes split by direction.
 */
namespace IntersectionEditor.KmlUtils
{
    public enum KmlFigureType
    {
        RefPoint,
        Node,
        LaneIngress,
        LaneEgress,
        LaneBothDir,
        LaneNoDir,
        Connection,
    }
}
