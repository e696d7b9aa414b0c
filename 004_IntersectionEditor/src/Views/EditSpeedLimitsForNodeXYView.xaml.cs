/*
 * A window whose speed grid column rejects values outside a fixed range.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Grid;
using Common.Properties;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// EditSpeedLimitsForNodeXYView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditSpeedLimitsForNodeXYView : Window
    {
        public EditSpeedLimitsForNodeXYView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks each edited speed cell. Both bounds are inclusive, so 0 and 589.68 pass while
        /// -0.1 or 589.7 are marked invalid with the combined range message.
        /// </summary>
        private void SpeedColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            var value = Convert.ToDouble(e.Value);
            double minSpeedValue = 0;
            double maxSpeedValue = 589.6800000000001;
            if (value < minSpeedValue || value > maxSpeedValue)
            {
                e.IsValid = false;
                e.ErrorContent = Common.Properties.Resources.ErrorEnteredValueIsOutOfRange + " " + string.Format(Common.Properties.Resources.RangeOfSpeedLimit, minSpeedValue, maxSpeedValue);
            }
        }
    }
}
