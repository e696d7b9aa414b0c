// Stand-in for SharpKml (SharpKml.Core): Geometry, Point, LineString and their coordinates, written from this repository's callers.
using SharpKml.Base;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SharpKml.Dom
{
    public abstract class Geometry : KmlObject
    {
    }

    /// <summary>
    /// A single position, written as &lt;coordinates&gt;lon,lat[,alt]&lt;/coordinates&gt;.
    /// </summary>
    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override string KmlName
        {
            get { return "Point"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            if (Coordinate != null)
            {
                KmlXml.WriteElement(writer, "coordinates", Coordinate.ToKmlTuple());
            }
        }
    }

    /// <summary>
    /// A path through its coordinates in order.
    /// </summary>
    public class LineString : Geometry
    {
        /// <summary>
        /// Whether the line follows the terrain; null leaves &lt;tessellate&gt; out.
        /// </summary>
        public bool? Tessellate { get; set; }

        public CoordinateCollection Coordinates { get; set; }

        internal override string KmlName
        {
            get { return "LineString"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            // Order from the KML 2.2 schema: tessellate before coordinates.
            KmlXml.WriteElement(writer, "tessellate", Tessellate);
            if (Coordinates != null)
            {
                KmlXml.WriteElement(writer, "coordinates", Coordinates.ToKmlText());
            }
        }
    }

    /// <summary>
    /// The positions of a line, written as whitespace-separated "lon,lat[,alt]" tuples.
    /// </summary>
    public class CoordinateCollection : IEnumerable<Vector>
    {
        private readonly List<Vector> vectors = new List<Vector>();

        public void Add(Vector vector)
        {
            vectors.Add(vector);
        }

        public IEnumerator<Vector> GetEnumerator()
        {
            return vectors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal string ToKmlText()
        {
            return string.Join(" ", vectors.Select(v => v.ToKmlTuple()));
        }
    }
}
