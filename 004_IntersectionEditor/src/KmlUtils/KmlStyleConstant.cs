/*
 * Holds the suffixes for style ids, the icon image locations for the reference point and node
 * markers, and default colours for each figure. Each colour is eight hex digits in the order KML
 * reads them: alpha, then blue, green and red, so the first two digits set opacity.
 */
namespace IntersectionEditor.KmlUtils
{
    public class KmlStyleConstant
    {
        public const string NORMAL_STYLE_POSTFIX = "ns-m2x";
        public const string HIGHLIGHT_STYLE_POSTFIX = "hs-m2x";
        public const string STYLE_POSTFIX = "style-m2x";

        public const string DEFAULT_REFPOINT_ICON_LINK = @"http://maps.google.com/mapfiles/kml/shapes/donut.png";
        public const string DEFAULT_NODE_ICON_LINK = @"http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png";

        public const string DEFAULT_REFPOINT_ABGR_COLOR_CODE = @"ff0000ff";
        public const string DEFAULT_HEAD_NODE_ABGR_COLOR_CODE = @"ff00ff00";
        public const string DEFAULT_NORMAL_NODE_ABGR_COLOR_CODE = @"ff00ffff";//yellow
        public const string DEFAULT_CONNECTION_ABGR_COLOR_CODE = @"ffff0000";
        public const string DEFAULT_INGRESS_LANE_ABGR_COLOR_CODE = @"7a4e4eff";//red
        public const string DEFAULT_EGRESS_LANE_ABGR_COLOR_CODE = @"7affbf00";
        public const string DEFAULT_BOTH_DIR_LANE_ABGR_COLOR_CODE = @"7a800080";
        public const string DEFAULT_NO_DIR_LANE_ABGR_COLOR_CODE = @"7a008cff";//orange
        public const string DEFAULT_LINE_HIGHLIGHT_ABGR_COLOR_CODE = @"ff000000";
    }
}
