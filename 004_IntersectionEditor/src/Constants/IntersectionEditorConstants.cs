/*
 * Holds drawing-order values for map figures and the ruler text offset.
 */
namespace IntersectionEditor.Constants
{
    public static class IntersectionEditorConstants
    {
        /// <summary>
        /// The zindex value for figures on the map
        /// </summary>
        public const int LANE_POINT_ZINDEX = 900;
        /// <summary>
        /// By value, lane borders (800) sit below lane lines (825), connections (850), lane points
        /// (900) and connection controls (950).
        /// </summary>
        public const int LANE_BORDER_ZINDEX = 800;
        public const int LANE_LINE_ZINDEX = 825;

        public const int APPROACH_FIGURE_ZINDEX = 400;

        public const int CONNECTION_FIGURE_ZINDEX = 850;
        public const int CONNECTION_CONTROL_FIGURE_ZINDEX = 950;

        public const int REF_POINT_FIGURE_ZINDEX = 500;

        public const int RULER_TEXT_COORDINATE_OFFSET_FROM_CURSOR = 3;
    }
}
