/*
 * Single shared store of one style per Map2xFigureType. The static constructor builds the
 * instance, which reads four lane border colors from the graphic configuration, fills a table of
 * default data per type, and then creates a style for every enum value from that table. GetStyle
 * returns the stored style and SetStyle replaces it, both under one static mutex, so a style set
 * through SetStyle is what every later GetStyle caller gets.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using Common.Config;
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Styles
{
    public class Map2xStyleManager
    {
        public static Map2xStyleManager Instance { get; private set; }
        /// <summary>
        /// Item1 is the color. Item2 depends on the category chosen in CreateDefaultFigureStyle:
        /// point size, line stroke width, fill Brush or font size. Unknown has null.
        /// </summary>
        private Dictionary<Map2xFigureType, Tuple<Color, object>> defaultStyleDataDict;

        /// <summary>
        /// Current style per type; filled with defaults at construction, after which only GetStyle
        /// and SetStyle change it.
        /// </summary>
        private Dictionary<Map2xFigureType, IFigureStyle> figureStyleDict;
        /// <summary>
        /// A Mutex is owned by the thread that acquired it, so ReleaseMutex must run on that same
        /// thread.
        /// </summary>
        private static Mutex figureStyleDictMtx;
        static Map2xStyleManager()
        {
            // Instance is created before the mutex exists; the private constructor never touches
            // the mutex, so this order works.
            Instance = new Map2xStyleManager();
            figureStyleDictMtx = new Mutex();
        }
        private Map2xStyleManager()
        {
            // The configured colors are read once here and copied into the styles.
            var graphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
            var ingressColor = graphicConfig.GetIngressColor();
            var egressColor = graphicConfig.GetEgressColor();
            var borderBotDirColor = graphicConfig.GetBorderBotDirColor();
            var borderNoDirColor = graphicConfig.GetBorderNoDirColor();

            // For example, RefPoint (Red, 19.0) becomes a PointStyle with a red solid fill and
            // size 19, and Lane (Black, 1.0) becomes a black line of stroke width 1.
            defaultStyleDataDict = new Dictionary<Map2xFigureType, Tuple<Color, object>>
            {
                { Map2xFigureType.Unknown,                  new Tuple<Color, object>(Colors.Black, null) },
                { Map2xFigureType.RefPoint,                 new Tuple<Color, object>(Colors.Red, 19.0) },
                { Map2xFigureType.Node,                     new Tuple<Color, object>(Colors.Yellow, 11.0) },
                { Map2xFigureType.ApproachControlPoint,     new Tuple<Color, object>(Color.FromArgb(255, 30, 144, 255), 9.0) },
                { Map2xFigureType.HeadNode,                 new Tuple<Color, object>(Color.FromArgb(255, 0, 255, 0), 11.0) },
                { Map2xFigureType.BindNode,                 new Tuple<Color, object>(Colors.Brown, 11.0) },
                { Map2xFigureType.MiddlePoint,              new Tuple<Color, object>(Colors.Gray, 7.0) },
                { Map2xFigureType.BorderPoint,              new Tuple<Color, object>(Colors.Black, 5.0) },
                { Map2xFigureType.ResizePoint,              new Tuple<Color, object>(Color.FromArgb(255, 30, 144, 255), 9.0) },
                { Map2xFigureType.RotatePoint,              new Tuple<Color, object>(Color.FromArgb(255, 255, 51, 153), 9.0) },
                { Map2xFigureType.CurveControl,             new Tuple<Color, object>(Colors.Cyan, 11.0) },
                { Map2xFigureType.InvisiblePoint,           new Tuple<Color, object>(Colors.White, 0.0) },
                { Map2xFigureType.RulerPoint,               new Tuple<Color, object>(Colors.Pink, 11.0) },

                { Map2xFigureType.Lane,                     new Tuple<Color, object>(Colors.Black, 1.0) },
                { Map2xFigureType.Connection,               new Tuple<Color, object>(Colors.Blue, 1.0) },
                { Map2xFigureType.PartialIntersectionConnection,new Tuple<Color, object>(Colors.Purple, 1.0) },
                { Map2xFigureType.RulerLine,                new Tuple<Color, object>(Colors.Black, 3.0) },

                { Map2xFigureType.LaneBorderIngress,        new Tuple<Color, object>(ingressColor, new SolidColorBrush(ingressColor)) },
                { Map2xFigureType.Approach,                 new Tuple<Color, object>(Colors.Gray, new SolidColorBrush(Color.FromArgb(50, 0, 255, 0))) },
                { Map2xFigureType.LaneBorderEgress,         new Tuple<Color, object>(egressColor, new SolidColorBrush(egressColor)) },
                { Map2xFigureType.LaneBorderBothDir,        new Tuple<Color, object>(borderBotDirColor, new SolidColorBrush(borderBotDirColor)) },
                { Map2xFigureType.LaneBorderNoDir,          new Tuple<Color, object>(borderNoDirColor, new SolidColorBrush(borderNoDirColor)) },

                { Map2xFigureType.LaneIDText,               new Tuple<Color, object>(Colors.White, 22.0) },
                { Map2xFigureType.MeasuredDistanceText,     new Tuple<Color, object>(Colors.White, 22.0) },
            };

            // Runs last because it reads defaultStyleDataDict.
            CreateDefaultFigureStyleDict();
        }

        private void CreateDefaultFigureStyleDict()
        {
            figureStyleDict = new Dictionary<Map2xFigureType, IFigureStyle>();

            // Every enum value needs an entry in defaultStyleDataDict, or the lookup in
            // CreateDefaultFigureStyle throws KeyNotFoundException.
            foreach (Map2xFigureType figureType in Enum.GetValues(typeof(Map2xFigureType)))
            {
                var style = CreateDefaultFigureStyle(figureType);
                figureStyleDict.Add(figureType, style);
            }
        }
        private IFigureStyle CreateDefaultFigureStyle(Map2xFigureType figureType)
        {
            // A type that matches no case below, such as Unknown, keeps null as its style.
            IFigureStyle figureStyle = null;
            var color = defaultStyleDataDict[figureType].Item1;
            switch (figureType)
            {
                case Map2xFigureType.RefPoint:
                case Map2xFigureType.Node:
                case Map2xFigureType.HeadNode:
                case Map2xFigureType.BindNode:
                case Map2xFigureType.MiddlePoint:
                case Map2xFigureType.BorderPoint:
                case Map2xFigureType.ResizePoint:
                case Map2xFigureType.RotatePoint:
                case Map2xFigureType.CurveControl:
                case Map2xFigureType.InvisiblePoint:
                case Map2xFigureType.ApproachControlPoint:
                case Map2xFigureType.RulerPoint:
                    // Item2 is a boxed double here and is converted back; for example, Node gives
                    // 11.0.
                    var size = Convert.ToDouble(defaultStyleDataDict[figureType].Item2);
                    figureStyle = FigureStyleFactory.CreatePointStyle(color, size);
                    break;
                case Map2xFigureType.Lane:
                case Map2xFigureType.Connection:
                case Map2xFigureType.PartialIntersectionConnection:
                case Map2xFigureType.RulerLine:
                    var stroke = Convert.ToDouble(defaultStyleDataDict[figureType].Item2);
                    figureStyle = FigureStyleFactory.CreateLineStyle(color, stroke);
                    break;
                case Map2xFigureType.Approach:
                case Map2xFigureType.LaneBorderIngress:
                case Map2xFigureType.LaneBorderEgress:
                case Map2xFigureType.LaneBorderBothDir:
                case Map2xFigureType.LaneBorderNoDir:
                    // For these types Item2 is a Brush used as the fill, while the color goes to
                    // the style's Color.
                    var fill = defaultStyleDataDict[figureType].Item2 as Brush;
                    figureStyle = FigureStyleFactory.CreateShapeStyle(color, fill);
                    break;
                case Map2xFigureType.LaneIDText:
                case Map2xFigureType.MeasuredDistanceText:
                    // Reuses the size variable declared in the point case. Text gets a black
                    // background; for example, LaneIDText is white at size 22.
                    size = Convert.ToDouble(defaultStyleDataDict[figureType].Item2);
                    figureStyle = FigureStyleFactory.CreateTextStyle(color, Colors.Black, size);
                    break;
            }
            return figureStyle;
        }

        public IFigureStyle GetStyle(Map2xFigureType figureType)
        {
            figureStyleDictMtx.WaitOne();

            // Every defined value is already present from construction, so a default is built here
            // only for a key that is not.
            if (!figureStyleDict.ContainsKey(figureType))
            {
                var style = CreateDefaultFigureStyle(figureType);
                figureStyleDict.Add(figureType, style);
            }

            figureStyleDictMtx.ReleaseMutex();
            // The returned object is the stored one, not a copy.
            return figureStyleDict[figureType];
        }

        /// <summary>
        /// Picks by the two flags: ingress only gives LaneBorderIngress, egress only gives
        /// LaneBorderEgress, both give LaneBorderBothDir, and neither gives LaneBorderNoDir.
        /// </summary>
        public IFigureStyle GetLaneBorderStyle(bool bIngress, bool bEgress)
        {
            IFigureStyle figureStyle = null;
            if (bIngress && !bEgress)
            {
                figureStyle = GetStyle(Map2xFigureType.LaneBorderIngress);
            }
            else if (!bIngress && bEgress)
            {
                figureStyle = GetStyle(Map2xFigureType.LaneBorderEgress);
            }
            else if (bIngress && bEgress)
            {
                figureStyle = GetStyle(Map2xFigureType.LaneBorderBothDir);
            }
            else
            {
                figureStyle = GetStyle(Map2xFigureType.LaneBorderNoDir);
            }
            return figureStyle;
        }

        /// <summary>
        /// The given style object is stored as is and replaces any existing entry, so later
        /// GetStyle calls return that same instance.
        /// </summary>
        public void SetStyle(Map2xFigureType figureType, IFigureStyle figureStyle)
        {
            figureStyleDictMtx.WaitOne();

            if (figureStyleDict.ContainsKey(figureType))
                figureStyleDict[figureType] = figureStyle;
            else
                figureStyleDict.Add(figureType, figureStyle);

            figureStyleDictMtx.ReleaseMutex();
        }
    }
}
