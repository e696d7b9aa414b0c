/*
 * Pack URIs for icons stored in the UIStyle assembly's Icons folder, each built at compile time by
 * joining the root path with a file name.
 */
using System.Windows;
namespace Common
{
    public static class ImageConstants
    {
        public const string IconsRootPath = "pack://application:,,,/UIStyle;component/Icons/";

        /// <summary>
        /// These are constants, so their strings are copied into calling assemblies; changing a
        /// path takes effect there only after they are rebuilt.
        /// </summary>
        public const string AddIcon = IconsRootPath + "add_16.png";
        public const string SelectIcon = IconsRootPath + "defaults_16.png";
        public const string MoveIcon = IconsRootPath + "move_16.png";
        public const string ResizeAndRotateIcon = IconsRootPath + "nodecontrol_manual_16.png";

        public const string IntersectionIcon = IconsRootPath + "intersection_24.png";
        public const string RefPointIcon = IconsRootPath + "position_24.png";
        /// <summary>
        /// Uses move_24.png, while MoveIcon above points to move_16.png.
        /// </summary>
        public const string SelectAndMoveAllRefPoint = IconsRootPath + "move_24.png";
        public const string LaneIcon = IconsRootPath + "signalgroup_turnleft_24.png";
        public const string IngressLaneIcon = IconsRootPath + "entry_lane_24.png";
        public const string EgressLaneIcon = IconsRootPath + "exit_lane_24.png";
        public const string NodeIcon = IconsRootPath + "record_24.png";
        public const string ConnectionIcon = IconsRootPath + "link_24.png";
        public const string PartialIntersectionConnectionIcon = IconsRootPath + "black-link_24.png";
        public const string ApproachIcon = IconsRootPath + "roadsection_24.png";
        public const string LocationPlanIcon = IconsRootPath + "layout_24.png";
        public const string MapIcon = IconsRootPath + "globe_24.png";
        public const string CursorIcon = IconsRootPath + "cursor_arrow_24.png";
        public const string EyeIcon = IconsRootPath + "eye_16.png";
        public const string ShowIcon = IconsRootPath + "show_16.png";
        public const string HideIcon = IconsRootPath + "hide_16.png";
    }
}
