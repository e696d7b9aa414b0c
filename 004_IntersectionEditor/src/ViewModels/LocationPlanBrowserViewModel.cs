/*
 * Shows the topology's location plan, of which there is at most one, and adds or removes it.
 * Adding opens the NewLocationPlanViewModel dialog and copies the chosen image next to the
 * topology file under a generated name. A clone of the dialog's plan is then handed to the
 * topology's AddChildDelegate. The list is rebuilt whenever the topology raises a LocationPlanVM
 * change, so it mirrors the topology rather than owning the plan.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using Common;
using Common.Utilities;
using J2735.Utilities;
using IntersectionEditor.ViewModels.Data;
using Common.Properties;
using System.IO;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(LocationPlanBrowserViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LocationPlanBrowserViewModel : AbstractBrowserViewModel
	{
		protected BindableCollection<LocationPlanViewModel> items;
		private readonly IWindowManager windowManager;
		
		[Import]
		private NewLocationPlanViewModel newLocationPlanVM;
		protected AbstractTopologyViewModel topologyVM;

		public override IEnumerable Items
		{
			get { return items; }
		}

		protected override bool CanExecuteAdd()
		{
			// Only one plan is allowed, so adding is enabled only while the topology has none.
			return (TopologyVM.LocationPlanVM == null);
		}

		protected override void ExecuteAdd()
		{
			if (TopologyVM.RefPointVM == null)
			{
				MessageBoxUtility.ShowError(Resources.ReferencePointIsRequired);
				return;
			}

			windowManager.ShowDialog(newLocationPlanVM);
			if (newLocationPlanVM.State == DialogState.OK)
			{
				string tempPlanName = newLocationPlanVM.LocationPlanVM.Filename;
				// The name must end in jpg, jpeg, bmp or png, compared in lowercase and without
				// the dot; an empty name or any other ending only shows a warning.
				if (string.IsNullOrEmpty(tempPlanName) || (!tempPlanName.ToLower().EndsWith("jpg") && 
					!tempPlanName.ToLower().EndsWith("jpeg") && !tempPlanName.ToLower().EndsWith("bmp") && 
					!tempPlanName.ToLower().EndsWith("png")))
				{
					MessageBoxUtility.ShowExclamation(Resources.InvalidLocationPlanFile, Resources.Warning);
				}
				else
				{
					//Copy and store the image with the config file.
					var locationPlanVM = newLocationPlanVM.LocationPlanVM.Clone();
					string imageName = ProjectPathUtility.CreateLocationPlanFileName();
					// The image goes into the folder of the topology file, so Parent must be an
					// IntersectionEditorViewModel.
					string parentFullName = (this.Parent as IntersectionEditorViewModel).TopologyFullPath;
					string filePath = System.IO.Path.GetDirectoryName(parentFullName);
					string imageFullName = ProjectPathUtility.CreateLocationPlanFilePath(filePath, imageName);

					if (string.IsNullOrEmpty(locationPlanVM.Filename))
					{
						Common.Logger.GetLog().Debug("Empty filename, skip adding");
					}
					else
					{
						Common.Logger.GetLog().Debug("Copying " + locationPlanVM.Filename + " to " + imageFullName);

						try
						{
							// File.Copy does not overwrite, so an existing target file ends in the
							// general catch, which only logs and adds nothing.
							File.Copy(locationPlanVM.Filename, imageFullName);
						}
						catch (FileNotFoundException)
						{
							Common.Logger.GetLog().Debug("File not found: " + locationPlanVM.Filename);
							Common.Utilities.MessageBoxUtility.ShowError(Resources.FileNotFound + ": " + locationPlanVM.Filename + ".", Resources.FileNotFound);
							return;
						}
						catch
						{
							Common.Logger.GetLog().Error("Unknown error when copying: " + locationPlanVM.Filename);
							return;
						}

						// After the copy, the plan refers to the copied image by folder and
						// generated name rather than to the file the user picked.
						locationPlanVM.FileLocation = filePath;
						locationPlanVM.Filename = imageName;

						TopologyVM.AddChildDelegate?.Invoke(locationPlanVM, -1);
					}
				}
			}
		}

		protected override bool CanExecuteRemove()
		{
			if (items.Count <= 0 || !(SelectedItem is LocationPlanViewModel))
				return false;

			return true;
		}

		protected override void ExecuteRemove()
		{
			var locationPlanVM = SelectedItem as LocationPlanViewModel;
			if (locationPlanVM == null)
				return;

			var parent = locationPlanVM.Parent;
			parent.RemoveChildDelegate(locationPlanVM);
			SelectedItem = null;
		}

		public AbstractTopologyViewModel TopologyVM {
			get { return topologyVM; }
			set {
				// Unhooking the previous topology stops its later changes from rebuilding this
				// list; value must not be null.
				if (topologyVM != null)
				{
					topologyVM.PropertyChanged -= TopologyVM_PropertyChanged;
				}
				topologyVM = value;
				topologyVM.PropertyChanged += TopologyVM_PropertyChanged;
				RebuildBrowserList();
			}
		}

		[ImportingConstructor]
		public LocationPlanBrowserViewModel(IEventAggregator events, IWindowManager windowManager)
		: base(events)
		{
			this.windowManager = windowManager;
			items = new BindableCollection<LocationPlanViewModel>();
		}

		public override void ResetSelectedItem()
		{
			if (items.Count > 0)
				SelectedItem = items[0];
			else
				SelectedItem = null;
		}

		void TopologyVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("LocationPlanVM"))
				RebuildBrowserList();
		}

		private void RebuildBrowserList()
		{
			items.Clear();
			if (topologyVM.LocationPlanVM != null)
				items.Add(topologyVM.LocationPlanVM);

			ResetSelectedItem();
		}

		public override ITopologyObjectViewModel SelectedItem
		{
			get
			{
				return base.SelectedItem;
			}
			set
			{
				// Anything other than null or a LocationPlanViewModel is ignored, leaving the
				// selection unchanged.
				if (value == null || value is LocationPlanViewModel)
				{
					base.SelectedItem = value;
				}
			}
		}
	}
}
