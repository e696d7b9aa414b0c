/*
 * View model for the About dialog: it shows the build and revision of the executing assembly and
 * the license expiration warning read from ProjectManagerVM, asks for a license import by
 * publishing an event, and closes on OK.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;
using Caliburn.Micro;
using Common.EventMessages;
using Common.Properties;
using Common.ViewModels;
using Map2x.EventMessages;

namespace Map2x.ViewModels
{
    [Export(typeof(AboutViewModel))]
    public class AboutViewModel : DialogViewModel
    {
        public ProjectManagerViewModel ProjectManagerVM { get; set; }
        /// <summary>
        /// Read from ProjectManagerVM on every get, so ProjectManagerVM must be set before the view
        /// binds to this property.
        /// </summary>
        public string LicenseExpirationWarning => ProjectManagerVM.LicenseExpirationWarning;

        public ICommand ImportLicenseCommand { get; private set; }

        [ImportingConstructor]
        public AboutViewModel(IEventAggregator events) : base(events)
        {

        }

        public string Build
        {
            get
            {
                try
                {
                    return string.Format("Build: {0}-{1}",
                    Assembly.GetExecutingAssembly().GetName().Version.Build.ToString(),
                    Assembly.GetExecutingAssembly().GetName().Version.Revision);
                }
                catch(Exception)
                {
                    return string.Empty;
                }

            }
        }

        private void ExecuteImportLicense()
        {
            EventAggregator?.PublishOnUIThread(new ImportLicenseEventMessage());
            // Raised after publishing so the view reads the warning again from ProjectManagerVM
            // once the import request has gone out.
            NotifyOfPropertyChange(nameof(LicenseExpirationWarning));
        }

        public override void ExecuteOK()
        {
            TryClose();
        }
    }
}
