/*
 * Declares the projection choices and the contract a map control offers: zoom and heading, ground
 * resolution and scale, conversions between latitude/longitude, viewport pixels and projected map
 * coordinates, layer and projection switching, and mouse-driven panning. MapControl implements it,
 * and its SetProjectionType turns each ProjectionEnum value into a new projection object.
 */
namespace APIMapControl {
    using System.Windows;
    using global::MapControl;
    using Point = System.Windows.Point;
    /// <summary>
    /// Projection enum.
    /// </summary>
    public enum ProjectionEnum {
        WebMercatorProjection,
        WorldMercatorProjection,
        EquirectangularProjection,
        OrthographicProjection,
        GnomonicProjection,
        StereographicProjection,
        GeoApiProjection
    }

    public interface IMapControl {

        double ZoomPosition(Point curPoint, double liveGroudResolution);

        double ZoomLevel { get; set; }

        double Rotate { get; set; }

        double GroudResolution(double latitude, double zoomLevel);

        double MapScale(double latitude, int zoomLevel, int screenDpi);

        Point LatLongToPixelXY(double latitude, double longitude);

        GeoPoint PixelXYToLatLong(double pixelX, double pixelY);

        GeoPoint CaterXYToLatlong(double CaterX, double CaterY);

        Point LatLongToCaterXY(double latitude, double longitude);

        void SetMapType(MapType mapTypeName);

        void SetProjectionType(ProjectionEnum proType);

        double ToGeodeticLength(Point startPoint, double logicalLength);

        /// <summary>
        /// Stores the start position; MoveMouse pans only while a position is stored, and
        /// ReleaseMouse clears it.
        /// </summary>
        void CaptureMouse(Point currentMouse);

        void ReleaseMouse();

        void MoveMouse(Point newMousePosition);

        void MovePanning(Point startPoint, Point endPoint);
    }
}
