/*
 * Wraps a NodeAttributeXY record so an editor can view and change it. TypeName reads and writes
 * the record's ItemElementName, raises a change notification and flags the view model as modified,
 * and DisplayText shows that same value as text. Clone produces a view model over a separate copy
 * of the record.
 */
using J2735;
using System;
using Common.Attributes;

namespace IntersectionEditor.ViewModels.Data
{
    public class NodeAttributeXYViewModel : AbstractTopoObjectViewModel, ICloneable
    {
        /// <summary>
        /// Returns the wrapped instance itself, not a copy, so a TypeName edit is already visible
        /// to anything holding this object.
        /// </summary>
        public override object DataModel => nodeAttributeXY;

        private NodeAttributeXY nodeAttributeXY;

        [LocalizedDisplayName("Type")]
        public NodeAttributeXYName TypeName
        { 
            get { return nodeAttributeXY.ItemElementName; }
            set {

                // The record is updated first, so listeners reacting to the notification read the
                // new value.
                nodeAttributeXY.ItemElementName = value;
                NotifyOfPropertyChange(nameof(TypeName));       
                MarkModified();
            }
        }

        public override string DisplayText => nodeAttributeXY.ItemElementName.ToString();


        public NodeAttributeXYViewModel( NodeAttributeXY nodeAttributeXY)
        {
            this.nodeAttributeXY = nodeAttributeXY;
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

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// The copy gets its own clone of the NodeAttributeXY instance, so
        /// changing TypeName on one view model does not change the other.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies fields shallowly; without the next line both view models
            // would share one record.
            var clone = (NodeAttributeXYViewModel)this.MemberwiseClone();
            clone.nodeAttributeXY = (NodeAttributeXY)nodeAttributeXY.Clone();
            return clone;
        }
    }
}
