/*
 * Links one approach view model to the figures drawn for it. Setting DataContext moves three
 * subscriptions from the old view model to the new one: property-change requests go to
 * ChangeViewModelProperty, which turns them into undoable actions on the drawing's action manager;
 * selection requests go to SetSelected; and PropertyChanged feeds DataContext_PropertyChanged.
 * That handler reacts to a new ApproachID by writing it onto the lanes in the drawing whose
 * reference node lies inside the approach outline.
 */
using Common.Actions;
using Common.Exceptions;
using Common.Utilities;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace IntersectionEditor.Graphic
{
    public class ApproachGraphic : ITopoObjectGraphic
    {
        public ITopoObjectGraphic Parent { get; set; }

        public Map2xDrawing Drawing { get; set; }

        /// <summary>
        /// Figures[0] is read as the ApproachFigure whose vertex coordinates form the polygon for
        /// the lane containment test, so the approach figure must stay first in this list.
        /// </summary>
        public IList<ITopologyFigure> Figures { get; set; }

        private ITopologyObjectViewModel dataContext;
        public ITopologyObjectViewModel DataContext
        {
            get 
            {
                return dataContext;
            }
            set
            {
                // Returning early on the same instance avoids removing and re-adding handlers;
                // detaching from the old view model first keeps it from still calling into this
                // graphic after a swap.
                if (dataContext == value) return;

                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate -= ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate -= this.SetSelected;
                    dataContext.PropertyChanged -= new PropertyChangedEventHandler(DataContext_PropertyChanged);
                }
                dataContext = value;
                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate += ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate += this.SetSelected;
                    dataContext.PropertyChanged += new PropertyChangedEventHandler(DataContext_PropertyChanged);
                }
            }
        }

        public void AddToDrawing()
        {
            foreach (ITopologyFigure figure in Figures)
                figure.AddToDrawing();
        }

        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures)
                figure.RemoveFromDrawing();
        }

        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApproachViewModel approachVM = DataContext as ApproachViewModel;
            ApproachFigure approachFigure = Figures[0] as ApproachFigure;
            // Update the Ingress/Egress Approach of the child Lanes based on geographic containment relationship
            if (e.PropertyName.Equals(PropertyUtility.GetPropertyName(()=>approachVM.ApproachID)))
            {
                // ToList takes a snapshot, so the loop walks a fixed list of lane figures while
                // the view-model updates below run.
                var laneFigures = Drawing.Figures.OfType<LaneFigure>().ToList();
                foreach (LaneFigure laneFigure in laneFigures)
                {
                    // It doesn't make sense for a lane with no ingress path to have an Ingress Lane.
                    var referenceNodeFigure = laneFigure.Dependencies[0] as NodeFigure;
                    var laneViewModel = laneFigure.TopoGraphic.DataContext as GenericLaneViewModel;
                    // The lane's first dependency is taken as its reference node; the lane counts
                    // as inside this approach when that node's X,Y point lies within the approach
                    // polygon.
                    if (DynamicGeometry.Math.IsPointInPolygon(approachFigure.VertexCoordinates,
                        new Point(referenceNodeFigure.X, referenceNodeFigure.Y)))
                    {
                        // Each direction takes the new ID only if its path flag is set, otherwise
                        // the old value is written back; a lane with both IngressPath and
                        // EgressPath gets the ID on both sides, and one with neither stays
                        // unchanged.
                        laneViewModel.IngressApproach = laneViewModel.IngressPath ? approachVM.ApproachID : laneViewModel.IngressApproach;
                        laneViewModel.EgressApproach = laneViewModel.EgressPath ? approachVM.ApproachID : laneViewModel.EgressApproach;
                    }
                }
            }
        }

        /// <summary>
        /// Change one property of view model by an ChangePropertyAction
        /// This function is going to be used by data context
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            // Looks up the public property by exact, case-sensitive name on the view model's
            // runtime type.
            PropertyInfo propertyInfo = DataContext.GetType().GetProperty(propertyName);

            if (propertyInfo == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            if (propertyInfo.CanWrite == false)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");
            // The value is applied through a ChangePropertyAction recorded on the drawing's action
            // manager instead of being assigned directly, so the edit joins the undo history.
            ChangePropertyAction action = new ChangePropertyAction(
                DataContext, propertyInfo, newValue);
            Drawing.ActionManager.RecordAction(action);
        }

        public void AddChild(ITopoObjectGraphic childGraphic, int index)
        {
            throw new NotImplementedException();
        }

        public void AddChildByAction(ITopoObjectGraphic childGraphic, int index)
        {
            throw new NotImplementedException();
        }

        public int RemoveChild(ITopoObjectGraphic childGraphic)
        {
            throw new NotImplementedException();
        }

        public void RemoveChildByAction(ITopoObjectGraphic childGraphic)
        {
            throw new NotImplementedException();
        }
    }
}
