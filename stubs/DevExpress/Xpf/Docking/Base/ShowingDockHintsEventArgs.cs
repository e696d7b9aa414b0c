// Stand-in for DevExpress.Xpf.Docking.Base: the dock-hint event arguments, written from this repository's callers.
using System;

namespace DevExpress.Xpf.Docking.Base
{
    /// <summary>
    /// Arguments of <see cref="DockLayoutManager.ShowingDockHints"/>: a handler calls
    /// <see cref="HideAll"/> to offer no docking targets.
    /// </summary>
    public class ShowingDockHintsEventArgs : EventArgs
    {
        /// <summary>
        /// True once <see cref="HideAll"/> has been called.
        /// </summary>
        public bool AllHidden { get; private set; }

        public void HideAll()
        {
            AllHidden = true;
        }
    }
}
