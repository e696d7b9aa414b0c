/*
 * Default canvas behavior that edits nothing itself. A press on any figure whose type is in the
 * figure-to-behavior map publishes a behavior-change message carrying the press, and the wheel
 * publishes a zoom request.
 */
using Caliburn.Micro;
using DynamicGeometry;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Figures;

using Math = DynamicGeometry.Math;


namespace IntersectionEditor.Graphic.Behaviors
{
    [Export(typeof(IntersectionBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IntersectionBehavior : Behavior
    {
        public override Canvas ParentCanvas
        {
            get => base.ParentCanvas;
            set
            {
                // Moving OnLostFocus from the old canvas to the new one keeps it attached to one
                // canvas only. It is neither left on a replaced canvas nor added twice when the
                // same canvas is assigned again. Both focus loss and the pointer leaving the
                // canvas call it.
                if(ParentCanvas != null)
                {
                    ParentCanvas.LostFocus -= OnLostFocus;
                    ParentCanvas.MouseLeave -= OnLostFocus;
                }

                base.ParentCanvas = value;

                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus += OnLostFocus;
                    ParentCanvas.MouseLeave += OnLostFocus;
                }
            }
        }
        #region public propertie
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region private property
        protected Point coordinatesOnMouseDown;
        protected IFigure figureUnderMouse = null;
        #endregion
        [ImportingConstructor]
        public IntersectionBehavior(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }

        public override string Name
        {
            get { return "Node manipulator"; }
        }

        public override FrameworkElement CreateIcon()
        {
            throw new System.NotImplementedException();
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            coordinatesOnMouseDown = Coordinates(e);
            figureUnderMouse = Drawing.Figures.HitTest(coordinatesOnMouseDown);

            //change behavior
            if (figureUnderMouse != null && Helper.FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out var behaviorType))
            {
                    EventAggregator.PublishOnUIThread(new DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
            }
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point p = e.GetPosition(ParentCanvas);

            // Sends the cursor position on the canvas with the reciprocal of the unit length, as
            // the other behaviors do.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(p, 1d / Drawing.CoordinateSystem.UnitLength));
        }
    }
}
