/*
 * Shows modal WPF message boxes of three informational kinds (error, information, exclamation) and
 * three confirmation kinds. Each kind fixes its buttons and icon. The one-argument overloads take
 * a localized caption from Resources, and the two-argument ones use the caller's caption.
 * Informational boxes offer only OK and return nothing, while confirmation boxes return the
 * MessageBoxResult for the caller to branch on. Every call blocks until the user closes the box.
 */
using Common.Properties;
using System.Windows;

namespace Common.Utilities
{
   public static class MessageBoxUtility
   {
      public static void ShowError(string msg)
      {
         MessageBox.Show(msg,
                         Common.Properties.Resources.Error,
                         MessageBoxButton.OK,
                         MessageBoxImage.Error);
      }

      /// <summary>
      /// Same error box, with the caller's caption replacing the localized Error title.
      /// </summary>
      public static void ShowError(string msg,
                                   string caption)
      {
         MessageBox.Show(msg,
                         caption,
                         MessageBoxButton.OK,
                         MessageBoxImage.Error);
      }

      public static void ShowInfo(string msg)
      {
         // The caption is the localized Information string, so its language follows the resource
         // culture.
         MessageBox.Show(msg,
                         Resources.Information,
                         MessageBoxButton.OK,
                         MessageBoxImage.Information);
      }

      public static void ShowInfo(string msg,
                                  string caption)
      {
         MessageBox.Show(msg,
                         caption,
                         MessageBoxButton.OK,
                         MessageBoxImage.Information);
      }

      public static void ShowExclamation(string msg)
      {
         MessageBox.Show(msg,
                         Resources.Exclamation,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation);
      }

      public static void ShowExclamation(string msg,
                                         string caption)
      {
         MessageBox.Show(msg,
                         caption,
                         MessageBoxButton.OK,
                         MessageBoxImage.Exclamation);
      }

      public static MessageBoxResult ShowConfirmOkCancel(string msg)
      {
         // Yields OK or Cancel; closing the box with Esc or its close button counts as Cancel.
         return MessageBox.Show(msg,
                                Resources.Confirmation,
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question);
      }

      public static MessageBoxResult ShowConfirmOkCancel(string msg,
                                                         string caption)
      {
         return MessageBox.Show(msg,
                                caption,
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question);
      }

      public static MessageBoxResult ShowConfirmYesNo(string msg)
      {
         // Yields only Yes or No, since no Cancel button is offered.
         return MessageBox.Show(msg,
                                Resources.Confirmation,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question);
      }

      public static MessageBoxResult ShowConfirmYesNoCancel(string msg)
      {
         // Yields Yes, No or Cancel, and closing the box counts as Cancel.
         return MessageBox.Show(msg,
                                Resources.Confirmation,
                                MessageBoxButton.YesNoCancel,
                                MessageBoxImage.Question);
      }

      public static MessageBoxResult ShowConfirmYesNoCancel(string msg,
                                                            string caption)
      {
         return MessageBox.Show(msg,
                                caption,
                                MessageBoxButton.YesNoCancel,
                                MessageBoxImage.Question);
      }
   }
}
