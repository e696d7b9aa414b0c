// Stand-in for Microsoft.WindowsAPICodePack: the shell open dialog, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    /// <summary>
    /// Picks files (Microsoft.Win32.OpenFileDialog) or, as a folder picker, one folder
    /// (System.Windows.Forms.FolderBrowserDialog). FileName and FileNames hold the choice after
    /// ShowDialog returned Ok.
    /// </summary>
    public class CommonOpenFileDialog
    {
        private string[] fileNames = new string[0];

        public CommonOpenFileDialog()
        {
            Filters = new Collection<CommonFileDialogFilter>();
        }

        public bool Multiselect { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// Filters in the order shown; they apply only to file picking.
        /// </summary>
        public Collection<CommonFileDialogFilter> Filters { get; private set; }

        /// <summary>
        /// The chosen file or folder. Reading it when nothing was chosen throws
        /// InvalidOperationException.
        /// </summary>
        public string FileName
        {
            get
            {
                if (fileNames.Length == 0)
                {
                    throw new InvalidOperationException("No file or folder has been chosen.");
                }
                return fileNames[0];
            }
        }

        public IEnumerable<string> FileNames
        {
            get { return fileNames; }
        }

        public CommonFileDialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            fileNames = IsFolderPicker ? PickFolder(owner) : PickFiles(owner);
            return fileNames.Length > 0 ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        private string[] PickFiles(Window owner)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = Multiselect,
                Filter = string.Join("|", Filters.Select(f => f.ToFileDialogFilter()))
            };
            bool? result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            return result == true ? dialog.FileNames : new string[0];
        }

        private static string[] PickFolder(Window owner)
        {
            using (var dialog = new Forms.FolderBrowserDialog())
            {
                Forms.DialogResult result = owner != null
                    ? dialog.ShowDialog(new OwnerWindow(new WindowInteropHelper(owner).Handle))
                    : dialog.ShowDialog();
                return result == Forms.DialogResult.OK ? new[] { dialog.SelectedPath } : new string[0];
            }
        }

        /// <summary>
        /// Lets a WPF window own a WinForms dialog.
        /// </summary>
        private class OwnerWindow : Forms.IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
