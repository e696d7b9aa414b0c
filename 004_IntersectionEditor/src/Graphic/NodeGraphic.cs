/*
 * Binds a node view model to its figure and turns each requested property edit into undoable
 * actions on the drawing. Setting DataContext subscribes to the view model's change and selection
 * delegates and, for a NodeXYViewModel, to width updates, which are written straight to the first
 * figure. A change request is parsed with en-US number format and validated by the view model or
 * the intersection's reference point. Latitude and longitude are first converted to a metre Y or
 * X, and only then are the actions chosen. Offsets become figure coordinates relative to the
 * previous node and also move the figures that share the node's group, and all chosen actions are
 * recorded in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Common.Actions;
using Common.Exceptions;
using Common.Utilities;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;

using Logger = Common.Logger;
using Map = MapControl;
using PropUtil = Common.Utilities.PropertyUtility;
using Resource = Common.Properties.Resources;

namespace IntersectionEditor.Graphic
{
    public class NodeGraphic : ITopoObjectGraphic
    {
        #region Field


        /// <summary>
        /// Any topology view model is accepted here, whereas the width subscription needs a
        /// NodeXYViewModel.
        /// </summary>
        private ITopologyObjectViewModel dataContext;
        #endregion
        #region Property

        public ITopoObjectGraphic Parent { get; set; }
        public Map2xDrawing Drawing { get; set; }
        public IList<ITopologyFigure> Figures { get; set; }

        public ITopologyObjectViewModel DataContext
        {
            get => dataContext;
            set
            {
                // Old handlers, including the width handler when the old value was a
                // NodeXYViewModel, are detached before the new value is attached, so the previous
                // view model stops calling this graphic.
                if (dataContext == value) return;
                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate -= ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate -= this.SetSelected;

                    NodeXYViewModel nodeXYVM = dataContext as NodeXYViewModel;
                    if (nodeXYVM != null)
                    {
                        nodeXYVM.UpdateWidthDelegate -= UpdateNodeFigureWidth;
                    }
                }
                dataContext = value;
                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate += ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate += this.SetSelected;

                    NodeXYViewModel nodeXYVM = dataContext as NodeXYViewModel;
                    if (nodeXYVM != null)
                    {
                        nodeXYVM.UpdateWidthDelegate += UpdateNodeFigureWidth;
                    }
                }
            }
        }

        #endregion
        #region Method
        public void AddChild(ITopoObjectGraphic childGraphic, int index)
        {
            throw new NotImplementedException();
        }

        public int RemoveChild(ITopoObjectGraphic childGraphic)
        {
            throw new NotImplementedException();
        }

        public void AddChildByAction(ITopoObjectGraphic childFigure, int index)
        {
            throw new NotImplementedException();
        }

        public void RemoveChildByAction(ITopoObjectGraphic childFigure)
        {
            throw new NotImplementedException();
        }

        public void AddToDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.AddToDrawing();
        }

        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.RemoveFromDrawing();
        }
        /// <summary>
        /// The casts below require DataContext to be a NodeXYViewModel whose grandparent is the
        /// intersection view model that holds the reference point.
        /// </summary>
        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            var prop = DataContext.GetType().GetProperty(propertyName);
            if (prop == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            if (!prop.CanWrite)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");
            ChangePropertyAction changePropertyAction = null;
            ChangeFigurePropertyAction figurePropertyAction = null;
            List<ChangeFigurePropertyAction> offsetFigureActions = null;

            NodeXYViewModel nodeVM = DataContext as NodeXYViewModel;
            NodeFigure nodeFigure = Figures[0] as NodeFigure;
            AbstractTopologyViewModel intersectionVM = nodeVM.Parent.Parent as AbstractTopologyViewModel;
            double refPtLat = intersectionVM.RefPointVM.Latitude;
            double refPtLon = intersectionVM.RefPointVM.Longitude;
            // Metres per degree of longitude shrink with the cosine of the reference latitude: at
            // 60 degrees the cosine is 0.5, so a longitude degree counts as half of
            // LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER.
            double lat = refPtLat * Math.PI / 180.0;
            double factor = Math.Cos(lat) * Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;
            bool newValueIsValid = true;
            // Parsing with en-US keeps '.' as the decimal separator whatever the user's culture
            // is.
            CultureInfo provider = new CultureInfo("en-US", false);

            // Stays 0 for properties outside the validated set; those later use newValue itself.
            double tempPropValue = 0;
            #region View model prop validation
            if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.XOffset)) || 
                propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.YOffset)))
            {
                tempPropValue = Convert.ToDouble(newValue, provider.NumberFormat);
                newValueIsValid = nodeVM.OffsetIsValid(tempPropValue);
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.Width)))
            {
                tempPropValue = Convert.ToDouble(newValue, provider.NumberFormat);
                newValueIsValid = nodeVM.WidthIsValid(tempPropValue);
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.DeltaElevation)))
            {
                tempPropValue = Convert.ToDouble(newValue, provider.NumberFormat);
                newValueIsValid = nodeVM.DeltaElevationIsValid(tempPropValue);
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.Latitude)))
            {
                tempPropValue = Convert.ToDouble(newValue, provider.NumberFormat);
                newValueIsValid = intersectionVM.RefPointVM.LatitudeIsValid(tempPropValue);
                // A latitude more than 0.01 degrees from the reference point is rejected even when
                // LatitudeIsValid passed: with the reference at 48.00, 48.005 is accepted and
                // 48.02 is not.
                double latDiff = Math.Abs(tempPropValue - intersectionVM.RefPointVM.Latitude);
                //checking the difference just to make sure the node is still on the same screen in the editor
                if (latDiff > 0.01)
                {
                    newValueIsValid = false;
                }
                else
                {
                    //calculate offsetY in meter
                    double deltaLat = tempPropValue - refPtLat;
                    // The accepted latitude becomes a metre offset north of the reference, and
                    // propertyName is switched to Y so the later branches treat it as a coordinate
                    // edit.
                    tempPropValue = deltaLat * Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;
                    //set new prop name and value to compute y coordinate
                    propertyName = PropertyUtility.GetPropertyName(() => nodeVM.Y);
                }
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.Longitude)))
            {
                tempPropValue = Convert.ToDouble(newValue, provider.NumberFormat);
                // Longitude follows the same 0.01 degree rule, then the degree difference times
                // factor gives the metre X; with a 60 degree reference, a 0.004 degree change
                // gives 0.002 times the latitude constant.
                newValueIsValid = intersectionVM.RefPointVM.LongitudeIsValid(tempPropValue);
                double lonDiff = Math.Abs(tempPropValue - intersectionVM.RefPointVM.Longitude);
                if (lonDiff > 0.01)
                {
                    newValueIsValid = false;
                }
                else
                {
                    double deltaLon = tempPropValue - refPtLon;
                    tempPropValue = deltaLon * factor;
                    propertyName = PropertyUtility.GetPropertyName(() => nodeVM.X);
                }
            }
            #endregion

            // An invalid value shows an error and leaves every action null, so the transaction
            // below records nothing.
            if (newValueIsValid)
            {
                #region Create actions to change view model and figure
                // Offset edits produce only figure actions; the view model's offset property
                // itself is not set here.
                if (propertyName.Equals(PropertyUtility.GetPropertyName(() => nodeVM.XOffset)))
                {
                    offsetFigureActions = CreateFigureActions(nodeFigure, "X", tempPropValue);
                }
                else if (propertyName.Equals(PropertyUtility.GetPropertyName(() => nodeVM.YOffset)))
                {
                    offsetFigureActions = CreateFigureActions(nodeFigure, "Y", tempPropValue);
                }
                else if (propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.X)) ||
                         propertyName.Equals(PropertyUtility.GetPropertyName(()=>nodeVM.Y)))
                {
                    // X and Y edits, including a converted latitude or longitude, only move the
                    // figure; no view model action is created.
                    figurePropertyAction = new ChangeFigurePropertyAction(Figures[0] as NodeFigure, propertyName, tempPropValue);
                }
                else if (propertyName.Equals("DeltaElevation"))
                {
                    //For now, we don't update node figure for new delta elevation, only node view model
                    changePropertyAction = new ChangePropertyAction(DataContext, prop, tempPropValue);
                }
                else
                {
                    // Any other property is set on the view model with the raw newValue, not the
                    // parsed number.
                    changePropertyAction = new ChangePropertyAction(DataContext, prop, newValue);
                }
                #endregion
            }
            else
            {
                MessageBoxUtility.ShowError(Resource.ErrorEnteredValueIsOutOfRange);
            }
            
            // One transaction makes all the recorded actions a single undo step.
            using (Drawing.ActionManager.CreateTransaction())
            {
                if (changePropertyAction != null)
                {
                    Drawing.ActionManager.RecordAction(changePropertyAction);
                }

                if (figurePropertyAction != null)
                {
                    Drawing.ActionManager.RecordAction(figurePropertyAction);
                }

                if (offsetFigureActions != null && offsetFigureActions.Count>0)
                {
                    foreach (ChangeFigurePropertyAction figurePropertyAction2 in offsetFigureActions)
                    {
                        Drawing.ActionManager.RecordAction(figurePropertyAction2);
                    }
                }
                else
                {
                    Logger.GetLog.Invoke().Debug("Changing view model without updating figure");
                }
                
            }
        }
        /// <summary>
        /// Applied directly rather than through the action manager, so width updates from the view
        /// model are not undoable; with no figures it does nothing.
        /// </summary>
        private void UpdateNodeFigureWidth(double newWidth)
        {
            if (Figures.Count <= 0) return;
            NodeFigure nodeFigure = Figures[0] as NodeFigure;
            nodeFigure.Width = newWidth;
        }

        /// <summary>
        /// Builds the absolute coordinate for an offset plus matching moves for the node's group;
        /// an empty list is returned for a null figure or for an axis other than X or Y.
        /// </summary>
        private List<ChangeFigurePropertyAction> CreateFigureActions(NodeFigure nodeFigure, string propName, double deltaCoor)
        {
            List<ChangeFigurePropertyAction> result = new List<ChangeFigurePropertyAction>();
            if (nodeFigure == null) return result;
            if (!propName.Equals("X") && !propName.Equals("Y")) return result;
            NodeXYViewModel nodeVM = nodeFigure.TopoGraphic.DataContext as NodeXYViewModel;
            double newValue = 0;
            // The offset is relative to the previous node on the same axis: a previous X of 10 and
            // an offset of 3 give X 13; with no previous node, the offset is used as the
            // coordinate itself.
            if (nodeVM.PrevNodeXYViewModel != null)
            {
                if (propName.Equals("X"))
                {
                    newValue = nodeVM.PrevNodeXYViewModel.X + deltaCoor;
                }
                else
                {
                    newValue = nodeVM.PrevNodeXYViewModel.Y + deltaCoor;
                }
                
            }
            else
            {
                newValue = deltaCoor;
            }
            result.Add(new ChangeFigurePropertyAction(nodeFigure, propName, newValue));
            // A GroupID of 0 or less means no group, so only this figure moves.
            if (nodeFigure.GroupID > 0)
            {
                // Each figure in the drawing with the same GroupID is shifted by this figure's
                // displacement, measured from its current position because no action has run yet;
                // if this figure is among them, its own value works out to newValue again.
                List<NodeFigure> nodeFigures = Drawing.Figures.OfType<NodeFigure>().ToList();
                IEnumerable<NodeFigure> groupFigures = nodeFigures.Where(n => n.GroupID == nodeFigure.GroupID);
                double deltaToAction = 0;
                foreach (NodeFigure f in groupFigures)
                {
                    if (propName.Equals("X"))
                    {
                        // For example, with this figure moving from X 4 to X 6 and a member at X 1,
                        // the member's action value is 1 + 6 - 4 = 3.
                        deltaToAction = f.X + newValue - nodeFigure.X;
                    }
                    else
                    {
                        // The same shift on the Y axis.
                        deltaToAction = f.Y + newValue - nodeFigure.Y;
                    }
                    result.Add(new ChangeFigurePropertyAction(f, propName, deltaToAction));
                }
                
            }
            return result;
        }
        #endregion
    }
}
