/*
 * Backs a lane picker dialog: the caller fills LaneEntries through SetupLaneEntries and reads
 * SelectedLaneVM once the dialog is done.
 */
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using IntersectionEditor.ViewModels.Data;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace IntersectionEditor.ViewModels
{
    class SelectLaneViewModel : DialogViewModel
    {
        #region Accessors

        public BindableCollection<GenericLaneViewModel> LaneEntries { get; private set; }

        private GenericLaneViewModel selectedLaneVM;
        public GenericLaneViewModel SelectedLaneVM
        {
            get { return selectedLaneVM; }
            set
            {
                selectedLaneVM = value;
                NotifyOfPropertyChange(nameof(SelectedLaneVM));
            }
        }

        #endregion

        public SelectLaneViewModel(IEventAggregator events) : base(events)
        {
            LaneEntries = new BindableCollection<GenericLaneViewModel>();
        }

        /// <summary>
        /// Replaces the entries with the given lanes in their order and clears any earlier pick, so
        /// a reused dialog starts with nothing selected. A null list throws at the foreach.
        /// </summary>
        public void SetupLaneEntries(IList<GenericLaneViewModel> laneVMs)
        {
            LaneEntries.Clear();
            foreach (GenericLaneViewModel laneVM in laneVMs)
                LaneEntries.Add(laneVM);

            SelectedLaneVM = null;
        }
    }
}
