/*
 * Converts points between a source coordinate system and a target one using ProjNet. The
 * constructor builds transformations in both directions once. ToTarget and ToSource then apply
 * them to WPF Points.
 */
using System.Windows;
using Common;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace IntersectionEditor.Wms
{
    public class ProjectionTransformer
    {
        private ICoordinateTransformation toTarget;
        private ICoordinateTransformation toSource;
        /// <summary>
        /// source is either the literal "wgs84" or WKT (geographic or projected); target is WKT.
        /// </summary>
        public ProjectionTransformer(string source, string target)
        {
            try
            {
                // WMS deals with WGS84.
                CoordinateSystem wgs84 = GeographicCoordinateSystem.WGS84;
                // The literal "wgs84" keeps the built-in WGS84 system, and any other string is
                // parsed as WKT, so the variable holds the source system either way.
                if (source != "wgs84")
                {
                    wgs84 = (new CoordinateSystemFactory()).CreateFromWkt(source);
                }
                CoordinateSystem cs = (new CoordinateSystemFactory()).CreateFromWkt(target);
                CoordinateTransformationFactory ctf = new CoordinateTransformationFactory();
                this.toTarget = ctf.CreateFromCoordinateSystems(wgs84, cs);
                this.toSource = ctf.CreateFromCoordinateSystems(cs, wgs84);
            }
            catch (System.Exception ex)
            {
                // On a parse failure only a warning is logged. Both transformations then stay
                // null, and ToTarget or ToSource throw when called.
                Logger.GetLog().Warn("Projection Transformer can't parse: " + ex?.ToString());
            }
        }

        public Point ToTarget(Point location)
        {
            var (x, y) = this.toTarget.MathTransform.Transform(location.X, location.Y);
            return new Point(x, y);
        }

        public Point ToSource(Point location)
        {
            var (x, y) = this.toSource.MathTransform.Transform(location.X, location.Y);
            return new Point(x, y);
        }
    }
}
