/*
 * Exposes the element-name choice of a J2735 segment attribute for editing and display.
 */
using System;

using J2735;

using Common.Attributes;
using System.Windows;
using System.Windows.Ink;

namespace IntersectionEditor.ViewModels.Data
{
    public class SegmentAttributeXYViewModel : AbstractTopoObjectViewModel,ICloneable
    {
        /// <summary>
        /// The wrapped model; only its ItemElementName is read or written here.
        /// </summary>
        private readonly SegmentAttributeXY segmentAttributeXY;

        public override object DataModel
        {
            get { return segmentAttributeXY; }
        }

        [LocalizedDisplayNameAttribute("Type")]
        public SegmentAttributeXYName TypeName
        {
            get
            {
                return segmentAttributeXY.ItemElementName;
            }
            set
            {
                // The constructor does not subscribe to its own change events, so the setter calls
                // MarkModified itself after notifying.
                segmentAttributeXY.ItemElementName = value;
                NotifyOfPropertyChange("TypeName");
                MarkModified();
            }
        }

        public override string DisplayText
        {
            get
            {
                return string.Format("{0}", segmentAttributeXY.ItemElementName);
            }
        }

        public SegmentAttributeXYViewModel(SegmentAttributeXY segmentAttributeXY)
        {
            this.segmentAttributeXY = segmentAttributeXY;
        }

        public override void AddChild(ITopologyObjectViewModel childVM, int index)
        {
            throw new NotImplementedException();
        }

        public override bool CanAddChild(Type childType, int index)
        {
            throw new NotImplementedException();
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }
    }
}
