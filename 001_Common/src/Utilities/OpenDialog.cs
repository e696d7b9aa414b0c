/*
 * Wraps the Windows API Code Pack open dialog for picking files or, through the bool constructor,
 * folders. Set MultiSelect and add filters before showing it. Read Path or Paths only after
 * ShowDialog returns true.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Collections.Generic;
using System.Windows;

namespace Common.Utilities
{
   public class OpenDialog
   {
      private CommonOpenFileDialog dialog;

      public string Path
      {
         get
         {
            return dialog.FileName;
         }
      }

      public IEnumerable<string> Paths
      {
         get
         {
            return dialog.FileNames;
         }
      }

      public bool MultiSelect
      {
         get
         {
            return dialog.Multiselect;
         }
         set
         {
            dialog.Multiselect = value;
         }
      }

      public OpenDialog()
      {
         dialog = new CommonOpenFileDialog();
      }

      public OpenDialog(bool isFolderPicker)
      {
         dialog = new CommonOpenFileDialog();
         dialog.IsFolderPicker = isFolderPicker;
      }

      public bool ShowDialog()
      {
         // Any result other than OK, such as Cancel, gives false.
         return dialog.ShowDialog() == CommonFileDialogResult.Ok;
      }

      public bool ShowDialog(Window owner)
      {
         // This overload makes the dialog modal to the given window.
         return dialog.ShowDialog(owner) == CommonFileDialogResult.Ok;
      }

      public void AddFilter(string displayName, string extensionList)
      {
         dialog.Filters.Add(new CommonFileDialogFilter(displayName, extensionList));
      }
   }
}
