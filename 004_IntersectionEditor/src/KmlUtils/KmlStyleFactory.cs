/*
 * Builds SharpKml style objects for the figure kinds written to KML and converts configured colors
 * into the ABGR order KML uses. Small builders create icon, label and line sub-styles, CreateStyle
 * puts them together under an id, and CreateRelativeStyleMap links a normal and a highlight style
 * through relative #id URLs. Each CreateDefault method returns a three-item list in a fixed order:
 * normal style, highlight style, then the style map that refers to both; the style manager reads
 * these items by position. Lane defaults take their colors from the shared configuration, and the
 * others use fixed values.
 */
using Common.Config;
using SharpKml.Base;
using SharpKml.Dom;
using System;
using System.Collections.Generic;

namespace IntersectionEditor.KmlUtils
{
    public class KmlStyleFactory
    {
        public static IconStyle CreateIconStyle(string abgrColorCode, double scale, Uri iconUri)
        {
            var iconStyle = new IconStyle();
            // A null or empty color code leaves Color unset; any other string goes to
            // Color32.Parse as it is.
            if (abgrColorCode != null && !abgrColorCode.Equals(""))
            {
                iconStyle.Color = Color32.Parse(abgrColorCode);

            }
            iconStyle.Scale = scale;
            iconStyle.Icon = new IconStyle.IconLink(iconUri);

            return iconStyle;
        }

        public static LabelStyle CreateLabelStyle(double scale)
        {
            var labelStyle = new LabelStyle();
            labelStyle.Scale = scale;

            return labelStyle;
        }
        /// <summary>
        /// Same null-or-empty rule for the color as CreateIconStyle; the width is copied without a
        /// range check.
        /// </summary>
        public static LineStyle CreateLineStyle(string abgrColorCode, double width)
        {
            var lineStyle = new LineStyle();
            if (abgrColorCode != null && !abgrColorCode.Equals(""))
            {
                lineStyle.Color = Color32.Parse(abgrColorCode);

            }
            lineStyle.Width = width;

            return lineStyle;
        }

        /// <summary>
        /// Any of the three sub-styles may be null; the point and line builders below pass null for
        /// the parts they do not use.
        /// </summary>
        public static Style CreateStyle(string id, LabelStyle label, IconStyle icon, LineStyle line)
        {
            var style = new Style();
            style.Id = id;
            style.Label = label;
            style.Icon = icon;
            style.Line = line;

            return style;
        }

        public static Style CreatePointShapeStyle(string id, string iconAbgrColorCode, double iconScale, Uri iconUri, double labeScale)
        {
            var iconStyle = CreateIconStyle(iconAbgrColorCode, iconScale, iconUri);
            var labeStyle = CreateLabelStyle(labeScale);
            return CreateStyle(id, labeStyle, iconStyle, null);
        }

        public static Style CreateLineShapeStyle(string id, string lineAbgrColorCode, double lineWidth)
        {
            var lineStyle = CreateLineStyle(lineAbgrColorCode, lineWidth);
            return CreateStyle(id, null, null, lineStyle);
        }

        /// <summary>
        /// Unlike the plain overload, this one adds a label style and sets the line's
        /// LabelVisibility flag.
        /// </summary>
        public static Style CreateLineShapeStyle(string id, string lineAbgrColorCode, double lineWidth, bool lineLabelVisible, double labelScale)
        {
            var labelStyle = CreateLabelStyle(labelScale);
            var lineStyle = CreateLineStyle(lineAbgrColorCode, lineWidth);
            lineStyle.LabelVisibility = new Nullable<bool>(lineLabelVisible);
            return CreateStyle(id, labelStyle, null, lineStyle);
        }

        public static Pair CreatePair(StyleState state, Uri styleUri)
        {
            var pair = new Pair();
            pair.State = state;
            pair.StyleUrl = styleUri;

            return pair;
        }

        public static StyleMapCollection CreateStyleMap(string id, List<Pair> pairs)
        {
            var styleMap = new StyleMapCollection();
            styleMap.Id = id;
            foreach (Pair pair in pairs)
            {
                styleMap.Add(pair);
            }
           
            return styleMap;
        }

        /// <summary>
        /// Both styles must already carry ids, because each pair points to its style by a relative
        /// '#' + Id reference that resolves only if the style is written into the same document
        /// under that id. Example: ids node-ns-m2x and node-hs-m2x give the URLs #node-ns-m2x and
        /// #node-hs-m2x.
        /// </summary>
        public static StyleMapCollection CreateRelativeStyleMap(string id, Style normalStyle, Style highlightStyle)
        {            
            var normalStyleUri = new Uri("#" + normalStyle.Id, UriKind.Relative);
            var normalPair = CreatePair(StyleState.Normal, normalStyleUri);

            var highlightStyleUri = new Uri("#" + highlightStyle.Id, UriKind.Relative);
            var highlightPair = CreatePair(StyleState.Highlight, highlightStyleUri);

            var generalNodePairs = new List<Pair>
            {
                normalPair,
                highlightPair
            };

            return CreateStyleMap(id, generalNodePairs);
        }

        /// <summary>
        /// Convert a color string from ARGB to ABGR format (for using KML styles)
        /// </summary>
        /// <param name="argbColorCode">Color string in ARGB format</param>
        /// <returns>Color string in ABGR format</returns>
        public static string ConvertArgbToAbgr(string argbColorCode)
        {
            // Accepts exactly eight characters, or nine when the first is '#'; any other length,
            // or nine characters without a leading '#', throws ArgumentException with no message,
            // and a null argument fails on Length. The characters are not checked to be hex
            // digits.
            if (argbColorCode.Length != 8 && argbColorCode.Length != 9)
            {
                throw new ArgumentException();
            }
            if (argbColorCode.Length == 9 && !argbColorCode[0].Equals('#'))
            {
                throw new ArgumentException();
            }

            var alphaRedGreenBlue = argbColorCode;
            if (argbColorCode.Length == 9)
            {
                alphaRedGreenBlue = alphaRedGreenBlue.Substring(1, 8);
            }

            // Swapping position 2 with 6 and 3 with 7 exchanges the second and fourth
            // two-character pairs, while the first and third stay in place. Example: #FF112233 is
            // trimmed to FF112233, then becomes FF332211.
            char temp;
            char[] chars = alphaRedGreenBlue.ToCharArray();
            temp = chars[2];
            chars[2] = chars[6];
            chars[6] = temp;

            temp = chars[3];
            chars[3] = chars[7];
            chars[7] = temp;

            return new string(chars);
        }

        public static List<StyleSelector> CreateDefaultRefPointStyles()
        {
            var iconUri = new Uri("http://maps.google.com/mapfiles/kml/shapes/donut.png");

            // The ids become fid plus -ns-m2x, -hs-m2x and -style-m2x, and the style map refers to
            // the first two by these ids.
            var fid = "refPoint";
            var iconAbgr = "ff0000ff";
            // Normal state uses icon scale 1 and label scale 0; highlight doubles the icon to
            // scale 2 and sets label scale 1, with the same icon image and color.
            var normalStyle = KmlStyleFactory.CreatePointShapeStyle(
                fid + "-ns-m2x", iconAbgr, 1, iconUri, 0);
            var highlightStyle = KmlStyleFactory.CreatePointShapeStyle(
                fid + "-hs-m2x", iconAbgr, 2, iconUri, 1);
            var generalStyle = KmlStyleFactory.CreateRelativeStyleMap(fid + "-style-m2x", normalStyle, highlightStyle);

            return new List<StyleSelector>()
            {
                normalStyle,
                highlightStyle,
                generalStyle
            };
        }

        /// <summary>
        /// Same layout and scales as the reference-point styles, with a different icon and color.
        /// </summary>
        public static List<StyleSelector> CreateDefaultNodeStyles()
        {
            var iconUri = new Uri("http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png");

            var fid = "node";
            var iconAbgr = "ff00ffff";
            var normalStyle = KmlStyleFactory.CreatePointShapeStyle(
                fid + "-ns-m2x", iconAbgr, 1, iconUri, 0);
            var highlightStyle = KmlStyleFactory.CreatePointShapeStyle(
                fid + "-hs-m2x", iconAbgr, 2, iconUri, 1);
            var generalStyle = KmlStyleFactory.CreateRelativeStyleMap(fid + "-style-m2x", normalStyle, highlightStyle);

            return new List<StyleSelector>()
            {
                normalStyle,
                highlightStyle,
                generalStyle
            };
        }

        /// <summary>
        /// Line styles only, with no label or icon: highlight switches to a second color and widens
        /// the line from 2 to 8.
        /// </summary>
        public static List<StyleSelector> CreateDefaultConnectionStyles()
        {
            var fid = "connection";
            var abgr1 = "ffff0000";
            var abgr2 = "ff000000";

            var normalStyle = KmlStyleFactory.CreateLineShapeStyle(
                fid + "-ns-m2x", abgr1, 2);
            var highlightStyle = KmlStyleFactory.CreateLineShapeStyle(
                fid + "-hs-m2x", abgr2, 8);
            var generalStyle = KmlStyleFactory.CreateRelativeStyleMap(fid + "-style-m2x", normalStyle, highlightStyle);

            return new List<StyleSelector>()
            {
                normalStyle,
                highlightStyle,
                generalStyle
            };
        }

        /// <summary>
        /// Normal lane lines use the caller's ABGR color at width 4 with the line label shown;
        /// highlighted lines switch to a fixed boundary color at width 8 with the line label
        /// hidden, and both keep label scale 0.8. Ids are built from laneType, so each lane type
        /// gets its own set, for example ingress-lane-ns-m2x.
        /// </summary>
        public static List<StyleSelector> CreateDefaultLaneStyles(string laneType, string abgrColorCode)
        {
            double labelScale = 0.8;
            string laneBoundaryColor = "ff000000";
            string style_ns_fid = laneType + "-lane-ns-m2x";
            string style_hs_fid = laneType + "-lane-hs-m2x";
            string style_fid = laneType + "-lane-style-m2x";
            var normalStyle = KmlStyleFactory.CreateLineShapeStyle(
                style_ns_fid, abgrColorCode, 
                4, true, labelScale);
            var highlightStyle = KmlStyleFactory.CreateLineShapeStyle(
                style_hs_fid, laneBoundaryColor,
                8, false, labelScale);
            var generalStyle = KmlStyleFactory.CreateRelativeStyleMap(style_fid, normalStyle, highlightStyle);


            return new List<StyleSelector>()
            {
                normalStyle,
                highlightStyle,
                generalStyle
            };
        }

        /// <summary>
        /// The configured color is read as ARGB and converted; a value that is not 8 characters, or
        /// 9 starting with '#', makes ConvertArgbToAbgr throw here.
        /// </summary>
        public static List<StyleSelector> CreateDefaultLaneIngressStyles()
        {
            var laneType = "ingress";
            var graphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
            string abgrColorCode = ConvertArgbToAbgr(graphicConfig.IngressColor);
            return CreateDefaultLaneStyles(laneType, abgrColorCode);
        }

        public static List<StyleSelector> CreateDefaultLaneEgressStyles()
        {
            var laneType = "egress";
            var graphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
            string abgrColorCode = ConvertArgbToAbgr(graphicConfig.EgressColor);
            return CreateDefaultLaneStyles(laneType, abgrColorCode);
        }

        public static List<StyleSelector> CreateDefaultLaneBothDirStyles()
        {
            var laneType = "both-dir";
            var graphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
            string abgrColorCode = ConvertArgbToAbgr(graphicConfig.BorderBotDirColor);
            return CreateDefaultLaneStyles(laneType, abgrColorCode);
        }

        /// <summary>
        /// Same as the other lane variants, with its own type prefix and the BorderNoDirColor
        /// setting.
        /// </summary>
        public static List<StyleSelector> CreateDefaultLaneNoDirStyles()
        {
            var laneType = "no-dir";
            var graphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
            string abgrColorCode = ConvertArgbToAbgr(graphicConfig.BorderNoDirColor);
            return CreateDefaultLaneStyles(laneType, abgrColorCode);
        }
    }
}
