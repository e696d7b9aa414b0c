/*
 * Backs the dialog for choosing a location plan image. It keeps one LocationPlanViewModel, which
 * is reset to no file, origin (0, 0), size 100 by 100 and no rotation, both when built and again
 * on every activation, so a reused dialog starts empty. Browse fills the file name from a file
 * dialog. OK is allowed only with a file name and no validation errors in the view's fields.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Common;
using Common.Utilities;
using Common.ViewModels;
using J2735;
using IntersectionEditor.ViewModels.Data;
using IntersectionEditor.Views;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(NewLocationPlanViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class NewLocationPlanViewModel : DialogViewModel
	{
		public LocationPlanViewModel LocationPlanVM { get; private set; }

		public ICommand BrowseCommand { get; protected set; }

		/// <summary>
		/// The OK button: ExecuteOK, enabled by CanExecuteOK.
		/// </summary>
		public ICommand OKCommand { get; protected set; }
		
		[ImportingConstructor]
		public NewLocationPlanViewModel(IEventAggregator events)
			: base(events)
		{
			LocationPlanVM = new LocationPlanViewModel(new global::J2735.LocationPlan());
			InitLocationPlanData();
		}

		void InitLocationPlanData()
		{
			LocationPlanVM.Filename = null;
			LocationPlanVM.X = 0;
			LocationPlanVM.Y = 0;
			LocationPlanVM.Width = 100;
			LocationPlanVM.Height = 100;
			LocationPlanVM.Rotation = 0;
		}

		protected virtual void ExecuteBrowse()
		{
			OpenDialog openFile = new OpenDialog();
			openFile.AddFilter("Image files", "*.bmp,*.jpg,*.jpeg,*.png,*.pdf");
			if (openFile.ShowDialog(this.GetView() as Window))
				LocationPlanVM.Filename = openFile.Path;
		}

		private bool CanExecuteOK()
		{
			if (string.IsNullOrEmpty(LocationPlanVM.Filename))
				return false;

			// Before a view is attached there is nothing to validate, so OK stays disabled.
			var view = this.GetView() as NewLocationPlanView;
			if (view == null)
				return false;

			if (view.filenameText.HasValidationError ||
				view.xText.HasValidationError || view.yText.HasValidationError ||
				view.widthText.HasValidationError || view.heightText.HasValidationError ||
				view.rotationText.HasValidationError)
				return false;

			return true;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			InitLocationPlanData();
		}
	}
}
