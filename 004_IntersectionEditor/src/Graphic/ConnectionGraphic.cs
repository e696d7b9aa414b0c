/*
 * Links a connection view model to its drawn figures in the same way as the approach graphic,
 * except that only property-change and selection requests are subscribed and PropertyChanged is
 * not watched. Change requests are checked by reflection and then either recorded as undoable
 * actions on the drawing's action manager or, for the connecting lane of a local connection,
 * refused with an error message.
 */
using Common.Actions;
using Common.Exceptions;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IntersectionEditor.Graphic
{
    public class ConnectionGraphic : ITopoObjectGraphic
    {
         public ITopoObjectGraphic Parent { get; set; }

        public Map2xDrawing Drawing { get; set; }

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
                // Skips rewiring when the same view model is assigned again, and detaches from the
                // previous one first so it stops routing requests here.
                if (dataContext == value) return;

                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate -= ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate -= this.SetSelected;
                }
                dataContext = value;
                if (dataContext != null)
                {
                    dataContext.ChangePropertyDelegate += ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate += this.SetSelected;
                }
            }
        }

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
            foreach (ITopologyFigure figure in Figures)
                figure.AddToDrawing();
        }

        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures)
            {
                figure.RemoveFromDrawing();
            }
        }

        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            // Missing or read-only properties throw before the connection check, so such a request
            // fails even on a local connection.
            PropertyInfo propertyInfo = DataContext.GetType().GetProperty(propertyName);

            if (propertyInfo == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            if (propertyInfo.CanWrite == false)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");
            var connectionViewModel = DataContext as ConnectionViewModel;
            // Ordinal, case-sensitive match on the literal name ConnectingLane: for a local
            // connection the request ends with an error dialog and nothing is recorded, so the
            // view model keeps its old value.
            if (connectionViewModel.IsLocalConnection && propertyName.Equals("ConnectingLane"))
            {
                Common.Utilities.MessageBoxUtility.ShowError(Common.Properties.Resources.ChangingConnectingLaneIsNotAllowed, Common.Properties.Resources.InvalidAction);
                
            }
            else
            {
                // Every other accepted request becomes a ChangePropertyAction on the action
                // manager, which keeps it undoable.
                ChangePropertyAction action = new ChangePropertyAction(DataContext, propertyInfo, newValue);
                Drawing.ActionManager.RecordAction(action);
            }
            
        }
    }
}    
