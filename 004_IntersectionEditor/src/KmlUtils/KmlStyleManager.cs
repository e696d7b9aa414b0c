/*
 * Holds one shared set of default KML styles per KmlFigureType. The static constructor creates the
 * single instance, which right away builds the style lists for every value of the enum through
 * KmlStyleFactory; because lane styles read the shared graphic configuration, that configuration
 * must be ready before Instance is first used. GetStyle and GetStyleMap lock a mutex, add a
 * missing entry if needed, and pick an item by position: 0 for the normal style, 1 for highlight,
 * 2 for the style map. Callers get the same cached objects on every call.
 */
using SharpKml.Dom;
using System.Collections.Generic;
using System.Threading;

namespace IntersectionEditor.KmlUtils
{
    public class KmlStyleManager
    {
        public static KmlStyleManager Instance { get; private set; }

        private Dictionary<KmlFigureType, List<StyleSelector>> figureStyleDict;
        /// <summary>
        /// Guards figureStyleDict in the two getters; a System.Threading.Mutex has to be released
        /// on the thread that acquired it.
        /// </summary>
        private Mutex figureStyleDictMtx;

        static KmlStyleManager()
        {
            Instance = new KmlStyleManager();
        }

        private KmlStyleManager()
        {
            figureStyleDictMtx = new Mutex();
            CreateDefaultFigureStyleDict();
        }
        
        private List<StyleSelector> CreateDefaultFigureStyle(KmlFigureType figureType)
        {
            List<StyleSelector> styles = new List<StyleSelector>();
            switch (figureType)
            {
                case KmlFigureType.RefPoint:
                    styles.AddRange(KmlStyleFactory.CreateDefaultRefPointStyles());
                    break;
                case KmlFigureType.Node:
                    styles.AddRange(KmlStyleFactory.CreateDefaultNodeStyles());
                    break;
                case KmlFigureType.Connection:
                    styles.AddRange(KmlStyleFactory.CreateDefaultConnectionStyles());
                    break;
                case KmlFigureType.LaneIngress:
                    styles.AddRange(KmlStyleFactory.CreateDefaultLaneIngressStyles());
                    break;
                case KmlFigureType.LaneEgress:
                    styles.AddRange(KmlStyleFactory.CreateDefaultLaneEgressStyles());
                    break;
                case KmlFigureType.LaneBothDir:
                    styles.AddRange(KmlStyleFactory.CreateDefaultLaneBothDirStyles());
                    break;
                case KmlFigureType.LaneNoDir:
                    styles.AddRange(KmlStyleFactory.CreateDefaultLaneNoDirStyles());
                    break;
                // A figure type without a case gets an empty list.
                default:                    
                    break;
            }

            return styles;
        }

        private void CreateDefaultFigureStyleDict()
        {
            figureStyleDict = new Dictionary<KmlFigureType, List<StyleSelector>>();
            // Fills entries for all declared enum values up front, so the lazy adds in the getters
            // only run for a value outside the enum's declared names.
            foreach (KmlFigureType figureType in System.Enum.GetValues(typeof(KmlFigureType)))
            {
                var styleList = CreateDefaultFigureStyle(figureType);
                figureStyleDict.Add(figureType, styleList);
            }
        }

        public Style GetStyle(KmlFigureType figureType, StyleState styleState)
        {
            figureStyleDictMtx.WaitOne();
            if (!figureStyleDict.ContainsKey(figureType))
            {
                var styleList = CreateDefaultFigureStyle(figureType);
                figureStyleDict.Add(figureType, styleList);
            }

            Style style = null;
            // Only Normal and Highlight are mapped; any other StyleState returns null.
            if (styleState == StyleState.Normal)
            {
                style = figureStyleDict[figureType][0] as Style;
            }
            else if (styleState == StyleState.Highlight)
            {
                style = figureStyleDict[figureType][1] as Style;
            }
            figureStyleDictMtx.ReleaseMutex();
            return style;
        }

        public StyleMapCollection GetStyleMap(KmlFigureType figureType)
        {
            figureStyleDictMtx.WaitOne();
            if (!figureStyleDict.ContainsKey(figureType))
            {
                var styleList = CreateDefaultFigureStyle(figureType);
                figureStyleDict.Add(figureType, styleList);
            }

            // The as cast yields null if the item at position 2 is not a StyleMapCollection.
            var styleMap = figureStyleDict[figureType][2] as StyleMapCollection;
            figureStyleDictMtx.ReleaseMutex();
            return styleMap;
        }
    }
}
