/*
 * Leaf view model for an Approach model in the topology tree. It forwards ApproachID, Name and
 * PolygonPoints to the model, and the first two also notify DisplayText, which is built from them.
 * All four child operations and EditChild throw NotSupportedException, so callers must not treat
 * an approach as a container. Clone wraps the model's own clone in a new view model; Parent, the
 * aggregator and the flags are not carried over.
 */
using Caliburn.Micro;
using Common.Attributes;
using Common.Utilities;
using J2735;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace IntersectionEditor.ViewModels.Data
{
    public class ApproachViewModel : AbstractTopoObjectViewModel, IEditComplexChild, ICloneable
    {
        private readonly Approach approach;

        /// <summary>
        /// Backing store for the EventAggregator override; an approach has no children to pass the
        /// aggregator on to.
        /// </summary>
        protected IEventAggregator eventAggregator;

        public ApproachViewModel(Approach approach)
        {
            this.approach = approach;
        }

        [LocalizedDisplayNameAttribute("ApproachID")]
        public byte ApproachID
        {
            get => approach.ApproachID;
            set
            {
                approach.ApproachID = value;
                NotifyOfPropertyChange("ApproachID");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [LocalizedDisplayNameAttribute("Name")]
        public string Name
        {
            get => approach.Name;
            set
            {
                approach.Name = value;
                NotifyOfPropertyChange("Name");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [Browsable(false)]
        public List<Point> PolygonPoints
        {
            get => approach.PolygonPoints;
            set => approach.PolygonPoints = value;
        }

        [Browsable(false)]
        public override IEventAggregator EventAggregator
        {
            get => eventAggregator;
            set
            {
                eventAggregator = value;
            }
        }

        public override object DataModel
        {
            get => approach;
        }

        [Browsable(false)]
        public override string DisplayText
        {
            get
            {
                return string.Format("{0} ({1})", approach.Name, approach.ApproachID);
            }
        }

        public override void AddChild(ITopologyObjectViewModel childVM, int index)
        {
            throw new NotSupportedException("An approach has no child objects.");
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotSupportedException("An approach has no child objects.");
        }

        public override bool CanAddChild(Type childType, int index)
        {
            // It throws instead of returning false, so code that probes CanAddChild must not call
            // it on an approach.
            throw new NotSupportedException("An approach has no child objects.");
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotSupportedException("An approach has no child objects.");
        }

        public object Clone()
        {
            var cloned = approach.Clone() as Approach;
            // The new view model starts unselected and unmodified, with no Parent and no
            // aggregator.
            return new ApproachViewModel(cloned);
        }

        public void EditChild(IWindowManager windowManager, object editingChild)
        {
            throw new NotSupportedException("An approach has no editable child objects.");
        }
    }
}
