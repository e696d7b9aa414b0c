/*
 * Enumerates map object kinds, groups some of them through Member attributes, and lists project
 * save states.
 */
namespace J2735.Models
{
    public enum ObjectType
    {
        Unknown,
        Approach,
        Intersection,
        ReferencePoint,
        Lane,
        Node,
        Connection,
        LocationPlan,
        Map,
        CurveControl
    }

    public enum ObjectTypeGroup
    {
        /// <summary>
        /// Unknown, Node and CurveControl are listed in neither group.
        /// </summary>
        [Member(ObjectType.Intersection, ObjectType.ReferencePoint, ObjectType.Lane, ObjectType.Connection, ObjectType.Approach)]
        Topology,
        [Member(ObjectType.LocationPlan, ObjectType.Map)]
        Background
    }


    public enum ProjectStatusEnum
    {
        INITIAL,
        MODIFIED,
        SAVED
    }
}
