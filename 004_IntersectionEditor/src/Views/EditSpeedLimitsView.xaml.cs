/*
 * Code-behind for the speed limit editing grid, checking each entered speed against a fixed range
 * and marking the cell invalid with a localized message when it falls outside that range.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Windows;
using Common.Properties;
using System;
namespace IntersectionEditor.Views
{
  /// <summary>
  /// Interaction logic for EditSpeedLimitsView.xaml
  /// </summary>
  public partial class EditSpeedLimitsView
  {
    public EditSpeedLimitsView()
    {
      InitializeComponent();
    }

        private void SpeedColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            double enteredValue = Convert.ToDouble(e.Value);
            double minimumValue = 0d;
            double maxValue = 589.6800000000001;

            // Both bounds are inclusive: 0 and the maximum itself pass, while -1 or any value
            // above the maximum sets the error.
            if (enteredValue < minimumValue || enteredValue > maxValue)
            {
                e.IsValid = false;
                e.ErrorContent = global::Common.Properties.Resources.ErrorEnteredValueIsOutOfRange + " " + string.Format(global::Common.Properties.Resources.RangeOfSpeedLimit,minimumValue,maxValue);
            }
        }
  }
}
