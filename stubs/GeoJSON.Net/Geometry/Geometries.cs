// Stand-in for GeoJSON.Net: the geometry objects, written from this repository's callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GeoJSON.Net.Geometry
{
    public interface IGeometryObject
    {
        GeoJSONObjectType Type { get; }
    }

    public class Point : IGeometryObject
    {
        public Point(IPosition coordinates)
        {
            Coordinates = coordinates;
        }

        public GeoJSONObjectType Type
        {
            get { return GeoJSONObjectType.Point; }
        }

        public IPosition Coordinates { get; }
    }

    public class LineString : IGeometryObject
    {
        public LineString(IEnumerable<IPosition> coordinates)
        {
            Coordinates = new ReadOnlyCollection<IPosition>(coordinates.ToList());
        }

        public GeoJSONObjectType Type
        {
            get { return GeoJSONObjectType.LineString; }
        }

        /// <summary>
        /// The positions in file order.
        /// </summary>
        public ReadOnlyCollection<IPosition> Coordinates { get; }
    }

    /// <summary>
    /// Any other geometry (Polygon, MultiLineString, ...): only its type is kept, since no caller
    /// reads such coordinates.
    /// </summary>
    internal class OtherGeometry : IGeometryObject
    {
        public OtherGeometry(GeoJSONObjectType type)
        {
            Type = type;
        }

        public GeoJSONObjectType Type { get; }
    }
}
