// Stand-in for GeoJSON.Net: the GeoJSON geometry type names, written from this repository's callers.
namespace GeoJSON.Net
{
    /// <summary>
    /// The "type" of a GeoJSON geometry (RFC 7946). The importer works with Point and LineString;
    /// the other names exist so that a file holding other geometries still reads and the importer
    /// can say which type it got.
    /// </summary>
    public enum GeoJSONObjectType
    {
        Point,
        MultiPoint,
        LineString,
        MultiLineString,
        Polygon,
        MultiPolygon,
        GeometryCollection
    }
}
