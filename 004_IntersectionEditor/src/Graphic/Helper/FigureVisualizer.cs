/*
 * Caliburn.Micro handler tied to one drawing: it records the object type last chosen and shows or
 * hides whole groups of figures when a display message arrives. It subscribes itself to the
 * aggregator on construction.
 */
using Caliburn.Micro;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Figures;
using J2735.Models;
using System.Linq;

namespace IntersectionEditor.Graphic.Helper
{
    public class FigureVisualizer : IHandle<ObjectTypeSelectionEventMessage>, IHandle<ObjectsDisplayEventMessage>
    {
        public IEventAggregator EventAggregator { get; set; }
        public ObjectType PresentObjectType { get; protected set; }
        public DynamicGeometry.Drawing Drawing { get; set; }

        public FigureVisualizer(DynamicGeometry.Drawing drawing, IEventAggregator eventAggregator)
        {
            Drawing = drawing;
            EventAggregator = eventAggregator;
            // With a null aggregator the visualizer is still built but receives no messages.
            EventAggregator?.Subscribe(this);
            // Holds the enum's default value until an ObjectTypeSelectionEventMessage arrives.
            PresentObjectType = default(ObjectType);
        }

        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            // Only records the type; no figure changes here.
            PresentObjectType = message.ObjectType;
        }

        public void Handle(ObjectsDisplayEventMessage message)
        {
            // A null type list leaves every figure as it is.
            if (message.ObjectTypes == null)
                return;

            // Each listed type is handled on its own, so one message can toggle several groups.
            // For example, {Lane, Connection} with IsVisible false hides every LaneFigure and
            // ConnectionFigure and leaves the rest. Types other than the five checked below have
            // no effect.
            var objectTypes = message.ObjectTypes.ToList();
            if (objectTypes.Contains(ObjectType.Lane))
            {
                foreach (var fig in Drawing.Figures.OfType<LaneFigure>().ToList())
                    fig.SetVisible(message.IsVisible);
            }
            if (objectTypes.Contains(ObjectType.Connection))
            {
                foreach (var fig in Drawing.Figures.OfType<ConnectionFigure>().ToList())
                    fig.SetVisible(message.IsVisible);
            }
            if (objectTypes.Contains(ObjectType.LocationPlan))
            {
                foreach (var fig in Drawing.Figures.OfType<LocationPlanFigure>().ToList())
                    fig.SetVisible(message.IsVisible);
            }
            if (objectTypes.Contains(ObjectType.ReferencePoint))
            {
                foreach (var fig in Drawing.Figures.OfType<RefPointFigure>().ToList())
                    fig.SetVisible(message.IsVisible);
            }
            if (objectTypes.Contains(ObjectType.Approach))
            {
                foreach (var fig in Drawing.Figures.OfType<ApproachFigure>().ToList())
                    fig.SetVisible(message.IsVisible);
            }
        }
    }
}
