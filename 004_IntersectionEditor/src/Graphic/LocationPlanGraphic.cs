/*
 * Links a location plan view model to its figures on the drawing and sends edits through the
 * drawing's undo action manager. Setting DataContext subscribes this object to the view model's
 * property-change and selection delegates. A property change then records a view model action and,
 * where one exists, a matching figure action inside a single transaction. Resize, Rotate and Move
 * build their action from the first figure, taken as a LocationPlanFigure. MarkDispose sets a flag
 * that the finalizer reads to decide whether to act on the plan's file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common;
using Common.Actions;
using Common.Exceptions;
using Common.Utilities;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Graphic
{
    public class LocationPlanGraphic : ITopoObjectGraphic
    {


        #region Field
        /// <summary>
        /// Typed view model; it becomes null when DataContext is given anything other than a
        /// LocationPlanViewModel.
        /// </summary>
        internal LocationPlanViewModel LocationPlanVm;
        #endregion
        #region Property

        public ITopoObjectGraphic Parent { get; set; }
        public Map2xDrawing Drawing { get; set; }
        public IList<ITopologyFigure> Figures { get; set; }

        public ITopologyObjectViewModel DataContext
        {
            get => LocationPlanVm;
            // Handlers are removed from the old view model before the swap so it stops calling
            // this graphic; because of the cast, a value of another type leaves the graphic with
            // no view model and no subscriptions.
            set
            {
                if (LocationPlanVm == value) return;
                if (LocationPlanVm != null)
                {
                    LocationPlanVm.ChangePropertyDelegate -= ChangeViewModelProperty;
                    LocationPlanVm.SetSelectedDelegate -= this.SetSelected;
                }
                LocationPlanVm = value as LocationPlanViewModel;
                if (LocationPlanVm != null)
                {
                    LocationPlanVm.ChangePropertyDelegate += ChangeViewModelProperty;
                    LocationPlanVm.SetSelectedDelegate += this.SetSelected;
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

        /// <summary>
        /// Adds each figure to the drawing in list order; Figures must be set first, since foreach
        /// over a null list throws.
        /// </summary>
        public void AddToDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.AddToDrawing();
        }

        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.RemoveFromDrawing();
        }

        /// <summary>
        /// Set only through MarkDispose and false until then, so a graphic that was never marked
        /// does nothing when finalized.
        /// </summary>
        private bool disposing;
        public LocationPlanGraphic()
        {
            disposing = false;
        }

        /// <summary>
        /// When marked for disposal, builds the plan file path from FileLocation and Filename and
        /// logs it; if either part is null it logs a warning listing both values instead.
        /// </summary>
        ~LocationPlanGraphic()
        {
            if (disposing)
            {
                if (LocationPlanVm.FileLocation != null && LocationPlanVm.Filename != null)
                {
                    string locationPlanFileName = Path.Combine(LocationPlanVm.FileLocation, LocationPlanVm.Filename);
                    Logger.GetLog().Debug("Trying to delete location plan file " + locationPlanFileName);
                    try
                    {
                    }
                    catch
                    {
                        Logger.GetLog().Warn("Cannot delete location plan file " + locationPlanFileName);
                    }
                }
                else
                {
                    Logger.GetLog().Warn("Location plan file path is not complete:" + "\nFileLocation: " + LocationPlanVm.FileLocation +
                                    "\nFilename: " + LocationPlanVm.Filename);
                }
            }
        }
        /// <summary>
        /// Figures[0] is taken as the plan figure, and the action gets both the view model and the
        /// figure so one recorded step updates both; the drawing's action manager runs it and keeps
        /// it for undo.
        /// </summary>
        public void Resize(double newWidth, double newHeight)
        {
            LocationPlanFigure lpfigure = Figures[0] as LocationPlanFigure;
            ResizeLocationPlanGraphicAction resizeLocationPlanGraphicAction =
                new ResizeLocationPlanGraphicAction(LocationPlanVm, lpfigure, newWidth, newHeight, true);
            Drawing.ActionManager.RecordAction(resizeLocationPlanGraphicAction);
        }

        /// <summary>
        /// Same pattern as Resize, carrying only the new rotation.
        /// </summary>
        public void Rotate(double newRotation)
        {
            LocationPlanFigure lpfigure = Figures[0] as LocationPlanFigure;
            RotateLocationPlanGraphicAction rotateLocationPlanGraphicAction =
                new RotateLocationPlanGraphicAction(LocationPlanVm, lpfigure, newRotation, true);
            Drawing.ActionManager.RecordAction(rotateLocationPlanGraphicAction);
        }

        /// <summary>
        /// Same pattern as Resize, carrying the new X and Y.
        /// </summary>
        public void Move(double newX, double newY)
        {
            LocationPlanFigure lpfigure = Figures[0] as LocationPlanFigure;
            MoveLocationPlanGraphicAction moveLocationPlanGraphicAction =
                new MoveLocationPlanGraphicAction(LocationPlanVm, lpfigure, newX, newY, true);
            Drawing.ActionManager.RecordAction(moveLocationPlanGraphicAction);
        }

        /// <summary>
        /// The parameter shadows the field, hence the this qualifier.
        /// </summary>
        public void MarkDispose(bool disposing)
        {
            this.disposing = disposing;
        }

        /// <summary>
        /// Handles the view model's change request: the property must exist and be writable on the
        /// runtime type of DataContext, otherwise InvalidPropertyException is thrown before
        /// anything is recorded.
        /// </summary>
        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            var prop = DataContext.GetType().GetProperty(propertyName);
            if (prop == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            if (!prop.CanWrite)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");
            var changePropertyAction = new ChangePropertyAction(DataContext, prop, newValue);
            LocationPlanFigure lpfigure = Figures[0] as LocationPlanFigure;
            ChangeFigurePropertyAction figurePropertyAction = CreateChangeFigurePropertyAction(lpfigure, propertyName, newValue);
            // Both actions go into one transaction, so a single undo reverts the view model and
            // the figure together; properties with no figure counterpart record only the view
            // model change.
            using (Drawing.ActionManager.CreateTransaction())
            {
                Drawing.ActionManager.RecordAction(changePropertyAction);
                if (figurePropertyAction != null)
                {
                    Drawing.ActionManager.RecordAction(figurePropertyAction);
                }
                else
                {
                    Logger.GetLog.Invoke().Debug("Changing view model without updating figure");
                }
                
            }
        }

        /// <summary>
        /// Maps a view model property name to the figure property it drives and returns null for
        /// any other name.
        /// </summary>
        private ChangeFigurePropertyAction CreateChangeFigurePropertyAction(LocationPlanFigure lpFigure, string propertyName, Object newValue)
        {
            ChangeFigurePropertyAction action = null;
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.X)))
            {
                // Coordinates is one point, so the unchanged axis comes from the view model: with
                // the plan at (5, 8) and X set to 12, the figure gets (12, 8).
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.Coordinates),
                    new System.Windows.Point(Convert.ToDouble(newValue), LocationPlanVm.Y));
            }else
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.Y)))
            {
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.Coordinates),
                    new System.Windows.Point(LocationPlanVm.X, Convert.ToDouble(newValue)));
            }else
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.Width)))
            {
                // Width, Height, Rotation and KeepImageRatio pass newValue through unconverted.
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.Width), newValue);
            }else
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.Height)))
            {
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.Height), newValue);
            }else
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.Rotation)))
            {
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.Rotation), newValue);
            }else
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => LocationPlanVm.KeepImageRatio)))
            {
                action = new ChangeFigurePropertyAction(lpFigure, PropertyUtility.GetPropertyName(()=>lpFigure.KeepImageRatio), newValue);
            }
            return action;
        }
        #endregion
    }
}
