/*
 * Presents a J2735 restriction user type whose Item holds a RestrictionAppliesTo value, and shows
 * that enum's name as the display text. The constructor routes PropertyChanged to the base
 * modification handler, so setting AppliesTo marks the object modified through its notification.
 */
using System;

using J2735;

using Common.Attributes;
using Common.Utilities;

using System.ComponentModel;
using System.Linq.Expressions;

namespace IntersectionEditor.ViewModels.Data
{
    public class RestrictionUserTypeViewModel : AbstractTopoObjectViewModel
    {
        private RestrictionUserType restrictionUserType;

        [Browsable(false)]
        public override object DataModel
        {
            get => restrictionUserType;
        }

        public override string DisplayText
        {
            get
            {
                // Enum.GetName returns null for a number that matches no named member.
                return Enum.GetName(AppliesTo.GetType(), AppliesTo);
            }
        }

        public override void AddChild(ITopologyObjectViewModel childVM, int index)
        {
            throw new NotImplementedException();
        }

        public override bool CanAddChild(Type childType, int index)
        {
            throw new NotImplementedException();
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public RestrictionAppliesTo AppliesTo
        {
            get
            {
                // Only the RestrictionAppliesTo choice is handled. Any other Item type throws
                // NotImplementedException, and DisplayText then throws as well because it reads
                // this property.
                if (restrictionUserType.Item is RestrictionAppliesTo)
                    return (RestrictionAppliesTo) restrictionUserType.Item;
                else
                    throw new NotImplementedException();
            }
            set
            {
                // The value is boxed into the model's Item, replacing whatever choice was there
                // before.
                restrictionUserType.Item = value;
                NotifyOfPropertyChange("AppliesTo");
            }
        }

        public RestrictionUserTypeViewModel(RestrictionUserType rut)
        {
            this.restrictionUserType = rut;

            this.PropertyChanged += MarkModifiedOnPropertyChanged;
        }
    }
}
