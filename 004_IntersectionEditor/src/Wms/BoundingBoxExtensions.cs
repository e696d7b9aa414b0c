/*
 * Extension methods for BoundingBox values whose corners are stored as strings. Each method parses
 * the corners as en-US numbers, so "120.5" reads the same whatever the machine culture is.
 * GetCenterPoint averages opposite corners. Transform reprojects the min and max corners from the
 * box's own Projection into the target code and writes them back as en-US strings.
 */
using System;
using System.Net.Http;
using System.Windows;
using Common.Map;
using System.Globalization;

namespace IntersectionEditor.Wms
{
    public static class BoundingBoxExtensions
    {
        /// <summary>
        /// 获取中心点
        /// </summary>
        public static Point GetCenterPoint(this BoundingBox boundingBox)
        {
            // A null box gives the origin instead of throwing.
            if (boundingBox == null)
                return new Point(0, 0);
            // The culture is fixed to en-US because the strings come from XML attributes that use
            // "." as the decimal separator.
            var english = new CultureInfo("en-US", true);
            var minx = Convert.ToDouble(boundingBox.MinX, english.NumberFormat);
            var maxx = Convert.ToDouble(boundingBox.MaxX, english.NumberFormat);
            var miny = Convert.ToDouble(boundingBox.MinY, english.NumberFormat);
            var maxy = Convert.ToDouble(boundingBox.MaxY, english.NumberFormat);
            // The midpoint of each axis, e.g. miny 30 and maxy 40 give y 35.
            var y = (miny + maxy) / 2;
            var x = (minx + maxx) / 2;
            return new Point(x, y);
        }

        public static BoundingBox Transform(this BoundingBox boundingBox, string epsg)
        {
            if (boundingBox == null)
                return null;
            // Both projection codes go through WktStringEnum.Get before the transformer is built.
            // An unknown code therefore fails here, before any parsing.
            var projectTransformer = new ProjectionTransformer((WktStringEnum.Get(boundingBox.Projection)), WktStringEnum.Get(epsg));
            var returnBox = new BoundingBox();
            var english = new CultureInfo("en-US", true);
            var minx = Convert.ToDouble(boundingBox.MinX, english.NumberFormat);
            var maxx = Convert.ToDouble(boundingBox.MaxX, english.NumberFormat);
            var miny = Convert.ToDouble(boundingBox.MinY, english.NumberFormat);
            var maxy = Convert.ToDouble(boundingBox.MaxY, english.NumberFormat);
            // Only the two stored corners are transformed, and min stays paired with MinX/MinY.
            var min = projectTransformer.ToTarget(new Point(minx, miny));
            var max = projectTransformer.ToTarget(new Point(maxx, maxy));
            returnBox.MinX = min.X.ToString(english.NumberFormat)??"";
            returnBox.MinY = min.Y.ToString(english.NumberFormat)??"";
            returnBox.MaxX = max.X.ToString(english.NumberFormat)??"";
            returnBox.MaxY = max.Y.ToString(english.NumberFormat)??"";
            // The result is tagged with epsg exactly as given, so later lookups comparing
            // Projection must use the same spelling.
            returnBox.Projection = epsg;
            return returnBox;
        }

        private static  String GetBbTransformUrl(string x,string y,string from,string to)
        {
            string url = "https://epsg.io/trans?";
            url = url + "x"+"="+ double.Parse(y).ToString();
            url = url + "&y" + "=" + double.Parse(x).ToString();
            url = url + "&s_srs" + "=" + from;
            url = url + "&t_srs" + "=" + to;
            return url;
        }

        private static HttpClient _httpClient = new HttpClient();
    }
}
