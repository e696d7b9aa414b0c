/*
 * Canvas drawing that carries the map converter, hands the event aggregator to its action manager,
 * and builds a FigureVisualizer on itself so display messages toggle its figures.
 */
using APIMapControl;
using Caliburn.Micro;
using IntersectionEditor.Graphic.Helper;
using System.Windows.Controls;

namespace IntersectionEditor.Graphic
{
    public class Map2xDrawing : DynamicGeometry.Drawing
    {
        public IMapControl MapConverter { get; set; }
        public FigureVisualizer FigureVisualizer { get; set; }
        public Map2xDrawing(Canvas canvas, IMapControl mapConverter, IEventAggregator eventAggregator) : base(canvas)
        {
            MapConverter = mapConverter;
            ActionManager.EventAggregator = eventAggregator;
            FigureVisualizer = new FigureVisualizer(this, eventAggregator);
        }
    }
}
