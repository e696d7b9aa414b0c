/*
 * Exposes a LocationPlan, an image file placed with a position, size and rotation, as editable
 * properties whose setters write to the data object and raise change notifications. Setting
 * Filename also tries to read the image and size the plan so its shorter side is 100 and the other
 * side keeps the image's aspect ratio. Every property change is routed to
 * MarkModifiedOnPropertyChanged by the constructor, and Clone builds a new plan through the
 * factory from the current values.
 */
using Caliburn.Micro;
using Common;
using Common.Attributes;
using Common.Utilities;
using J2735;
using System;
using System.ComponentModel;

namespace IntersectionEditor.ViewModels.Data
{
    public class LocationPlanViewModel : AbstractTopoObjectViewModel
    {
        private readonly LocationPlan locationPlan;

        /// <summary>
        /// This is the only value kept in the view model and not in the LocationPlan.
        /// </summary>
        private string location;

        public override object DataModel => locationPlan;

        [Browsable(false)]
        public override string DisplayText
        {
            // Falls back to an empty string if the resource text is null.
            get => Common.Properties.Resources.LocationPlan ?? "";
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

        public override String Tooltip
        {
            get
            {
                return Common.Properties.Resources.LocationPlan;
            }
        }

        [Browsable(false)]
        public string FileLocation
        {
            get => location;
            set
            {
                location = value;
                NotifyOfPropertyChange(nameof(FileLocation));
            }
        }

        [LocalizedDisplayName("FileName")]
        public string Name => locationPlan.Filename;

        [Browsable(false)]
        public string Filename
        {
            get => locationPlan.Filename;
            set
            {
                locationPlan.Filename = value;
                // A null file name is stored without touching the size.
                if (locationPlan.Filename != null)
                {
                    try
                    {
                        // The bitmap is disposed by the using block. Example: an image 400 wide by
                        // 200 high gives Height 100 and Width 200, and a square image takes the
                        // else branch and becomes 100 by 100.
                        using (System.Drawing.Bitmap bitMap = new System.Drawing.Bitmap(value))
                        {
                            int h = bitMap.Height;
                            int w = bitMap.Width;
                            if (h < w)
                            {
                                Height = 100;
                                Width = 100 * ((double)w / (double)h);
                            }
                            else
                            {
                                Width = 100;
                                Height = 100 * ((double)h / (double)w);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // A file that cannot be read as an image leaves Width and Height unchanged, and
                // these notifications are still raised.
                NotifyOfPropertyChange(nameof(Filename));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => Name));
            }
        }

        [LocalizedDisplayName("X_m")]
        public double X
        {
            get => locationPlan.X;
            set
            {
                locationPlan.X = value;
                NotifyOfPropertyChange(nameof(X));
            }
        }

        [LocalizedDisplayName("Y_m")]
        public double Y
        {
            get => locationPlan.Y;
            set
            {
                locationPlan.Y = value;
                NotifyOfPropertyChange(nameof(Y));
            }
        }

        [LocalizedDisplayName("Width_m")]
        public double Width
        {
            get => locationPlan.Width;
            set
            {
                locationPlan.Width = value;
                NotifyOfPropertyChange(nameof(Width));
            }
        }

        [LocalizedDisplayName("Height_m")]
        public double Height
        {
            get => locationPlan.Height;
            set
            {
                locationPlan.Height = value;
                NotifyOfPropertyChange(nameof(Height));
            }
        }

        [LocalizedDisplayName("Rotation_degree")]
        public double Rotation
        {
            get => locationPlan.Rotation;
            set
            {
                locationPlan.Rotation = value;
                NotifyOfPropertyChange(nameof(Rotation));
            }
        }

        [LocalizedDisplayName("KeepImageRatio")]
        public bool KeepImageRatio
        {
            get => locationPlan.KeepImageRatio;
            set
            {
                locationPlan.KeepImageRatio = value;
                NotifyOfPropertyChange(nameof(KeepImageRatio));
            }
        }

        public LocationPlanViewModel(LocationPlan locationPlan)
        {
            this.locationPlan = locationPlan;

            // Attached after the data object is stored, so every later property change reaches the
            // handler.
            PropertyChanged += MarkModifiedOnPropertyChanged;
        }

        public LocationPlanViewModel Clone()
        {
            // The copy takes its file name, position, size and rotation from this plan.
            return TopologyObjectViewModelFactory.CreateLocationPlanViewModel(Filename, X, Y, Width, Height, Rotation);
        }
    }
}
