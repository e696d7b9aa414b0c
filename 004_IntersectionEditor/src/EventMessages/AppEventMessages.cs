/*
 * Message payload classes: a closing editor, a selected topology object, visibility for a set of
 * object types, an object-type selection, a pan offset, and a zoom point with its ground
 * resolution. Only ObjectTypeSelectionEventMessage has logic, resolving its type from two optional
 * sources.
 */
using Common.EventMessages;
using IntersectionEditor.ViewModels;
using IntersectionEditor.ViewModels.Data;
using System.Windows;
using J2735.Models;
using System.Collections.Generic;
using APIMapControl;

namespace IntersectionEditor.EventMessages
{
    public class IntersectionEditorCloseEventMessage
    {
        public IntersectionEditorViewModel IntersectionEditorVM { get; set; }
    }

    public class TopoObjectSelectedEventMessage : AbstractEventMessage
    {
        public ITopologyObjectViewModel SelectedObject { get; set; }

        public TopoObjectSelectedEventMessage(ITopologyObjectViewModel selectedObject)
        {
            SelectedObject = selectedObject;
        }
    }

	public class ObjectsDisplayEventMessage : AbstractEventMessage
    {
        public IEnumerable<ObjectType> ObjectTypes { get; set; }
        public bool IsVisible { get; set; }

        /// <summary>
        /// Only a parameterless constructor exists, so ObjectTypes stays null until the sender sets
        /// it.
        /// </summary>
        public ObjectsDisplayEventMessage()
        {	}
    }

    public class ObjectTypeSelectionEventMessage
    {
        public ObjectTypeViewModel ObjectTypeVM { get; private set; }
        public ObjectType? ObjectTypeManuallySet { get; set; }

        /// <summary>
        /// A manually set type wins over the view model; with neither, the result is
        /// ObjectType.Unknown.
        /// </summary>
        public ObjectType ObjectType
        {
            get
            {
                if (ObjectTypeManuallySet.HasValue)
                {
                    return ObjectTypeManuallySet.Value;
                }

                return ObjectTypeVM != null ? ObjectTypeVM.ObjType : ObjectType.Unknown;
            }
        }

        /// <summary>
        /// Each constructor fills only one source; ObjectTypeManuallySet remains publicly settable,
        /// so setting it later overrides the view model passed here.
        /// </summary>
        public ObjectTypeSelectionEventMessage(ObjectTypeViewModel objectTypeVM)
        {
            ObjectTypeVM = objectTypeVM;
        }

        public ObjectTypeSelectionEventMessage(ObjectType objectType)
        {
            ObjectTypeManuallySet = objectType;
        }
    }

    public class PanEventMessage
    {
        public Point Offset { get; set; }

        public PanEventMessage(Point offset)
        {
            Offset = offset;
        }
    }

    public class ZoomEventMessage
    {
        public ZoomEventMessage(Point currentPoint, double groudResolution)
        {
            // The ground-resolution argument becomes MetersPerPixel, so senders pass it in meters
            // per pixel.
            MetersPerPixel = groudResolution;
            CurPoint = currentPoint;
        }
        public double MetersPerPixel { get; set; }
        public Point CurPoint { get; set; }
    }
}
