/*
 * Extension that shows a connection selection in the drawing: only connection figures whose
 * graphic's DataContext equals the selected view model stay selected and have their control figure
 * shown. Messages for other objects, or a behavior without a drawing, change nothing.
 */
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using System.Linq;

namespace IntersectionEditor.Graphic.Figures
{
    public static class BehaviorExtension
    {
        public static void SupportHandle(this DynamicGeometry.Behavior behavior, TopoObjectSelectedEventMessage message)
        {
            if ((message.SelectedObject is ConnectionViewModel) && (behavior.Drawing != null))
            {
                foreach (var fig in behavior.Drawing.Figures.OfType<ConnectionFigure>().ToList())
                {
                    fig.Selected = false;
                    fig.ConnectionControlFigure.Visible = false;
                    if (fig.TopoGraphic.DataContext == message.SelectedObject)
                    {
                        fig.Selected = true;
                        fig.ConnectionControlFigure.Visible = true;
                    }
                }
            }
        }
    }
}
