// Stand-in for DynamicGeometry: the figures drawn through their dependency points (PolygonBase, Polygon, Polyline, Bezier), written from this repository's callers.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DynamicGeometry
{
    /// <summary>
    /// A closed area whose vertices are its dependency points, in order.
    /// </summary>
    public abstract class PolygonBase : FigureBase
    {
        /// <summary>
        /// The current logical positions of the vertices.
        /// </summary>
        public Point[] VertexCoordinates
        {
            get { return Dependencies.Select(d => ((IPoint)d).Coordinates).ToArray(); }
        }

        /// <summary>
        /// Hit anywhere inside the area.
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            return Math.IsPointInPolygon(VertexCoordinates, point) ? this : null;
        }

        protected override object CreateVisual()
        {
            return new System.Windows.Shapes.Polygon();
        }

        protected override IFigureStyle CreateDefaultStyle()
        {
            return new ShapeStyle { Color = Colors.Black, Fill = Brushes.Transparent };
        }

        protected override void UpdateVisualCore()
        {
            ((System.Windows.Shapes.Polygon)Visual).Points = new PointCollection(VertexCoordinates.Select(p => ToPhysical(p)));
        }
    }

    /// <summary>
    /// A filled polygon.
    /// </summary>
    public class Polygon : PolygonBase
    {
    }

    /// <summary>
    /// An open line through its dependency points, in order.
    /// </summary>
    public class Polyline : FigureBase
    {
        /// <summary>
        /// Hit within <see cref="Math.LineHitTolerance"/> pixels of a segment.
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            var points = Dependencies.Select(d => ((IPoint)d).Coordinates).ToList();
            return Math.IsNearPolyline(points, point, ToLogical(Math.LineHitTolerance)) ? this : null;
        }

        protected override object CreateVisual()
        {
            return new System.Windows.Shapes.Polyline();
        }

        protected override IFigureStyle CreateDefaultStyle()
        {
            return new LineStyle { Color = Colors.Black, StrokeWidth = 1 };
        }

        protected override void UpdateVisualCore()
        {
            ((System.Windows.Shapes.Polyline)Visual).Points =
                new PointCollection(Dependencies.Select(d => ToPhysical(((IPoint)d).Coordinates)));
        }
    }

    /// <summary>
    /// The Bezier curve whose control points are its dependencies (start, inner control points,
    /// end). <see cref="Info"/> holds the curve at ten evenly spaced parameters from start to end.
    /// </summary>
    public class Bezier : FigureBase
    {
        /// <summary>
        /// Points per curve used for drawing and hit testing.
        /// </summary>
        private const int VisualPointCount = 33;

        public Bezier()
        {
            Info = new BezierInfo();
        }

        public BezierInfo Info { get; private set; }

        public override void Recalculate()
        {
            Info.Points = Sample(BezierInfo.PointCount);
        }

        public override IFigure HitTest(Point point)
        {
            var points = Sample(VisualPointCount);
            return points != null && Math.IsNearPolyline(points, point, ToLogical(Math.LineHitTolerance)) ? this : null;
        }

        protected override object CreateVisual()
        {
            return new System.Windows.Shapes.Polyline();
        }

        protected override IFigureStyle CreateDefaultStyle()
        {
            return new LineStyle { Color = Colors.Black, StrokeWidth = 1 };
        }

        protected override void UpdateVisualCore()
        {
            var points = Sample(VisualPointCount);
            ((System.Windows.Shapes.Polyline)Visual).Points =
                points == null ? new PointCollection() : new PointCollection(points.Select(p => ToPhysical(p)));
        }

        /// <summary>
        /// The curve at count evenly spaced parameters from 0 to 1 (de Casteljau); null with fewer
        /// than two control points.
        /// </summary>
        private List<Point> Sample(int count)
        {
            var controlPoints = Dependencies.Select(d => ((IPoint)d).Coordinates).ToArray();
            if (controlPoints.Length < 2)
            {
                return null;
            }
            var result = new List<Point>(count);
            var work = new Point[controlPoints.Length];
            for (int i = 0; i < count; i++)
            {
                double t = (double)i / (count - 1);
                controlPoints.CopyTo(work, 0);
                for (int level = work.Length - 1; level > 0; level--)
                {
                    for (int j = 0; j < level; j++)
                    {
                        work[j] = new Point(work[j].X + (work[j + 1].X - work[j].X) * t, work[j].Y + (work[j + 1].Y - work[j].Y) * t);
                    }
                }
                result.Add(work[0]);
            }
            return result;
        }
    }

    /// <summary>
    /// The computed shape of a <see cref="Bezier"/>.
    /// </summary>
    public class BezierInfo
    {
        /// <summary>
        /// Number of points in <see cref="Points"/>: the two ends and eight between them.
        /// </summary>
        internal const int PointCount = 10;

        /// <summary>
        /// The curve from start to end at evenly spaced parameters; null until calculated.
        /// </summary>
        public List<Point> Points { get; internal set; }
    }
}
