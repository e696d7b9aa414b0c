/*
 * Links one geographic reference point view model to the drawing, so that the rest of the
 * intersection is placed relative to it. When the view model reports a new latitude or longitude,
 * the other figures in the drawing may be shifted and a map sync message is published. Edits
 * requested through the view model's change-property delegate are validated first. They are then
 * recorded as undoable actions on the drawing's action manager. The DataContext setter owns the
 * hookup: it moves the event and delegate subscriptions from the old view model to the new one.
 * Drawing and Figures must be assigned before any of these paths run.
 */
using Caliburn.Micro;
using Common;
using Common.Actions;
using Common.Exceptions;
using Common.Properties;
using Common.Utilities;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Behaviors;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using J2735.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic
{
    /// <summary>
    /// Defines RefPointGraphic class which implements the ITopoObjectGraphic interface.
    /// </summary>
    public class RefPointGraphic : ITopoObjectGraphic
    {
        /// <summary>
        /// Typed backing store for DataContext; it stays null when the assigned view model is not a
        /// Position3DViewModel, and then none of the handlers below are attached.
        /// </summary>
        private Position3DViewModel dataContext = null;

        public IEventAggregator EventAggregator
        {
            get;
            set;
        }

        /// <summary>
        /// Sends the view model's current latitude and longitude through that view model's own
        /// event aggregator; nothing is sent when the view model or its aggregator is null.
        /// </summary>
        private void PublishSyncGeocoordinatesEventMessage(Position3DViewModel refPointVM)
        {
            if (refPointVM == null)
                return;

            SyncGeocoordinatesEventMessage msg = new SyncGeocoordinatesEventMessage(refPointVM.Latitude, refPointVM.Longitude);
            refPointVM.EventAggregator?.PublishOnUIThread(msg);
        }

        /// <summary>
        /// Recomputes where the reference point now falls in logical coordinates and moves every
        /// point, text and location plan figure by the negative of that position, so the reference
        /// point becomes the logical origin again.
        /// </summary>
        private void ChangeOthersOffsets()
        {
            /*Calculate the new pixel coords form the new lat and long*/
            System.Windows.Point newPixelCoords = Drawing.MapConverter.LatLongToPixelXY(dataContext.Latitude, dataContext.Longitude);
            /*Convert the new pixel coords to the logical coordinate system*/
            System.Windows.Point logicalCenter = Drawing.CoordinateSystem.ToLogical(newPixelCoords);

            // The figure lists are copied with ToList before anything is moved, so the loops work
            // on a fixed snapshot of the drawing's figures.
            List<PointBase> figuresList = Drawing.Figures.OfType<PointBase>().ToList();
            /*Adjust the other points by the difference of the old and new refPoint logical values*/
            foreach (PointBase p in figuresList)
            {
                // Example: if the new reference point lands at logical (5, -3), a point at (12, 4)
                // is moved to (7, 7).
                var newDelta = new System.Windows.Point(p.X - logicalCenter.X, p.Y - logicalCenter.Y);

                p.MoveToCore(newDelta);
            }

            List<TextFigure> textList = Drawing.Figures.OfType<TextFigure>().ToList();
            /*Adjust the other text items by the difference of the old and new refPoint logical values*/
            foreach (TextFigure t in textList)
            {
                // Text figures are moved through the ShapeBase MoveToCore overload, with the same
                // subtraction that is used for points.
                var newDelta = new System.Windows.Point(t.Coordinates.X - logicalCenter.X, t.Coordinates.Y - logicalCenter.Y);

                ((ShapeBase<System.Windows.FrameworkElement>)t).MoveToCore(newDelta);
            }

            List<LocationPlanFigure> locationPlanList = Drawing.Figures.OfType<LocationPlanFigure>().ToList();
            // Location plan figures are not moved with MoveToCore; their Coordinates property is
            // overwritten with the shifted value instead.
            foreach (LocationPlanFigure l in locationPlanList)
            {
                l.Coordinates = new System.Windows.Point(l.Coordinates.X - logicalCenter.X, l.Coordinates.Y - logicalCenter.Y);
            }
        }

        /// <summary>
        /// Runs only for Latitude and Longitude changes; Elevation and other properties are ignored
        /// here.
        /// </summary>
        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => dataContext.Latitude))
                || e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => dataContext.Longitude)))
            {
                /*When lat or long is changed their logical XY coords need to be adjusted*/
                if (dataContext.ContextInfo != null)
                {
                    // ContextInfo is treated as a nullable flag: null or false leaves the other
                    // figures where they are, and only true shifts them. The map sync message is
                    // published in every case.
                    if ((bool)dataContext.ContextInfo)
                    {
                        ChangeOthersOffsets();
                    }
                }

                /*Sync map pin with changes to lat and long */
                PublishSyncGeocoordinatesEventMessage(dataContext);
            }
        }

        /// <summary>
        /// Called by the view model through ChangePropertyDelegate. It finds the named property by
        /// reflection, validates the new value and records the change as an undoable action. An
        /// unknown or read-only property throws InvalidPropertyException before any validation is
        /// done.
        /// </summary>
        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            PropertyInfo p = DataContext.GetType().GetProperty(propertyName);
            PropertyInfo pMoveOnlyRefPoint = DataContext.GetType().GetProperty("ToolbarMoveOnlyRefPoint");
            string warningMessage = Resources.ErrorEnteredValueIsOutOfRange;

            if (p == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");

            if (!p.CanWrite)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");

            // This cast requires DataContext to be a Position3DViewModel. The delegate is only
            // attached by the setter when that is the case.
            Position3DViewModel refPointVM = (Position3DViewModel)DataContext;

            bool valid = true;

            /*Verify whether the new value is correct*/
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => refPointVM.Latitude)))
            {
                // Besides the range check, move-only mode also limits the step: for example, going
                // from 48.10 to 48.35 is a step of 0.25, which is rejected if it is larger than
                // MaxLatLongOffset.
                valid = refPointVM.LatitudeIsValid(Convert.ToDouble(newValue));

                if (dataContext.ToolbarMoveOnlyRefPoint)
                {
                    if (Math.Abs(Convert.ToDouble(newValue) - refPointVM.Latitude) > MoveOnlyRefPointBehavior.MaxLatLongOffset)
                    {
                        valid = false;
                        warningMessage = Resources.RefPointMovingLongLatInvalid;
                    }
                }

            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(() => refPointVM.Longitude)))
            {
                // Longitude uses the same two checks as latitude and the same move-only message.
                valid = refPointVM.LongitudeIsValid(Convert.ToDouble(newValue));

                if (dataContext.ToolbarMoveOnlyRefPoint)
                {
                    if (Math.Abs(Convert.ToDouble(newValue) - refPointVM.Longitude) > MoveOnlyRefPointBehavior.MaxLatLongOffset)
                    {
                        valid = false;
                        warningMessage = Resources.RefPointMovingLongLatInvalid;
                    }
                }
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(() => refPointVM.Elevation)))
            {
                // Elevation gets only the range check. A property that is none of the three is
                // accepted without validation.
                valid = refPointVM.ElevationIsValid(Convert.ToDouble(newValue));
            }

            /*Wrap the future ChangPropertyAction in a transaction*/
            if (valid)
            {
                // The action is recorded inside a transaction on the drawing's action manager, so
                // it joins the undo history as one step.
                using (Drawing.ActionManager.CreateTransaction())
                {
                    ChangePropertyAction action = new ChangePropertyAction(DataContext, p, newValue, false);

                    // In move-only mode the action is rebuilt with its last argument set to true.
                    if (dataContext.ToolbarMoveOnlyRefPoint)
                        action = new ChangePropertyAction(DataContext, p, newValue, true);

                    Drawing.ActionManager.RecordAction(action);
                }
            }
            else
            {
                // On rejection no action is recorded, and the message shown is either the generic
                // out-of-range text or the move-only text.
                MessageBoxUtility.ShowError(warningMessage);
            }
        }

        public ITopoObjectGraphic Parent { get; set; }

        public Map2xDrawing Drawing { get; set; }

        public IList<ITopologyFigure> Figures { get; set; }

        /// <summary>
        /// The setter ignores re-assigning the same object. Otherwise it unsubscribes the
        /// property-changed handler and both delegates from the old view model before subscribing
        /// them on the new one, so one view model never drives two graphics through this path.
        /// </summary>
        public ITopologyObjectViewModel DataContext
        {
            get
            {
                return dataContext;
            }
            set
            {
                if (dataContext == value)
                    return;

                if (dataContext != null)
                {
                    dataContext.PropertyChanged -= DataContext_PropertyChanged;
                    dataContext.ChangePropertyDelegate -= ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate -= this.SetSelected;
                }

                dataContext = value as Position3DViewModel;
                if (dataContext != null)
                {
                    dataContext.PropertyChanged += DataContext_PropertyChanged;
                    dataContext.ChangePropertyDelegate += ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate += this.SetSelected;
                }
            }
        }

        /// <summary>
        /// A reference point graphic has no child graphics, so all four child operations throw
        /// NotSupportedException.
        /// </summary>
        public void AddChild(ITopoObjectGraphic childGraphic, int index)
        {
            throw new NotSupportedException();
        }
        public int RemoveChild(ITopoObjectGraphic childGraphic)
        {
            throw new NotSupportedException();
        }

        public void AddChildByAction(ITopoObjectGraphic childFigure, int index)
        {
            throw new NotSupportedException();
        }
        public void RemoveChildByAction(ITopoObjectGraphic childFigure)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds or removes every figure in Figures, so Figures must be assigned first (the factory
        /// sets it).
        /// </summary>
        public void AddToDrawing()
        {
            foreach (ITopologyFigure figure in Figures)
            {
                figure.AddToDrawing();
            }
        }

        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures)
            {
                figure.RemoveFromDrawing();
            }
        }
    }
}
