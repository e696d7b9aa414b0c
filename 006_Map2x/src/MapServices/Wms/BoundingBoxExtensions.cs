/*
 * Extension methods that turn a WMS bounding box's string coordinates into numbers. The numbers
 * are then either averaged into a center point or reprojected corner by corner into another
 * coordinate system. Strings are parsed and written with en-US number rules, so a dot decimal
 * separator works whatever the machine's culture is. A null box gives the origin point or null
 * rather than throwing.
 */
namespace Map2x.MapServices.Wms
{
    using System;
    using System.Net.Http;
    using System.Windows;
    using System.Globalization;
    using IntersectionEditor.Wms;
    using Common.Map;

    public static class BoundingBoxExtensions
    {
        private static HttpClient _httpClient = new HttpClient();

        public static Point GetCenterPoint(this BoundingBox boundingBox)
        {
            if (boundingBox == null)
                return new Point(0, 0);

            // Fixing en-US makes a string such as "12.5" parse as twelve and a half even where the
            // current culture uses a comma; a null coordinate string converts to 0.
            var cultureInfo = new CultureInfo("en-US", true);
            var minLongitude = Convert.ToDouble(boundingBox.MinX, cultureInfo.NumberFormat);
            var maxLongitude = Convert.ToDouble(boundingBox.MaxX, cultureInfo.NumberFormat);
            var minLatitude = Convert.ToDouble(boundingBox.MinY, cultureInfo.NumberFormat);
            var maxLatitude = Convert.ToDouble(boundingBox.MaxY, cultureInfo.NumberFormat);


            // Midpoint of each axis; for example MinX 10, MaxX 20, MinY 40, MaxY 50 gives
            // Point(15, 45), with X holding longitude and Y holding latitude.
            var latitude = (minLatitude + maxLatitude) / 2.0;
            var longitude = (minLongitude + maxLongitude) / 2.0;

            return new Point(longitude, latitude);
        }

        /// <summary>
        /// Only the min and max corners are reprojected, not the other two, so the result is the
        /// box spanned by those two transformed points; its Projection becomes the target code.
        /// </summary>
        public static BoundingBox Transform(this BoundingBox boundingBox, string epsg)
        {
            if (boundingBox == null)
                return null;

            // The source system is the box's own Projection string and the target is epsg; both
            // are looked up as WKT through WktStringEnum.
            var projectionTransform = new ProjectionTransformer(WktStringEnum.Get(boundingBox.Projection),
                WktStringEnum.Get(epsg));

            var bb = new BoundingBox();
            var cultureInfo = new CultureInfo("en-US", true);
            var minLongitude = Convert.ToDouble(boundingBox.MinX, cultureInfo.NumberFormat);
            var maxLongitude = Convert.ToDouble(boundingBox.MaxX, cultureInfo.NumberFormat);
            var minLatitude = Convert.ToDouble(boundingBox.MinY, cultureInfo.NumberFormat);
            var maxLatitude = Convert.ToDouble(boundingBox.MaxY, cultureInfo.NumberFormat);

            var minCornerPoint = projectionTransform.ToTarget(new Point(minLongitude, minLatitude));
            var maxCornerPoint = projectionTransform.ToTarget(new Point(maxLongitude, maxLatitude));

            bb.MinX = minCornerPoint.X.ToString(cultureInfo.NumberFormat) ?? "";
            bb.MinY = minCornerPoint.Y.ToString(cultureInfo.NumberFormat) ?? "";
            bb.MaxX = maxCornerPoint.X.ToString(cultureInfo.NumberFormat) ?? "";
            bb.MaxY = maxCornerPoint.Y.ToString(cultureInfo.NumberFormat) ?? "";
            bb.Projection = epsg;
            return bb;
        }

        private static string GetBbTransformUrl(string x, string y, string from, string to)
        {
            var url = @"https://epsg.io/trans?";
            url += "x=" + Double.Parse(y);
            url += "&y=" + Double.Parse(x);
            url += "&s_srs=" + from;
            url += "&t_srs=" + to;

            return url;
        }
    }
}
