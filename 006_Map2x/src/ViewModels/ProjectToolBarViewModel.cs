/*
 * Turns toolbar actions into event-aggregator messages. Each Execute method publishes its own
 * message type on the UI thread and leaves the work to subscribed handlers. The CanExecute
 * predicates judge availability from the ProjectVM and ProjectManagerVM properties, which must be
 * set from outside before they are queried, and every predicate needs a valid license. Help is the
 * one action handled here: it opens a language-specific PDF guide next to the executable.
 */
using Caliburn.Micro;
using Common;
using Common.Config;
using Common.ViewModels;
using Map2x.EventMessages;
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Map2x.ViewModels
{
    /// <summary>
    /// MEF exports this type with NonShared creation, so each import gets its own instance.
    /// </summary>
    [Export(typeof(ProjectToolBarViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProjectToolBarViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned from outside after construction; the predicates read its project name and
        /// whether a new project may be created.
        /// </summary>
        public ProjectViewModel ProjectVM { get; set; }
        public ProjectManagerViewModel ProjectManagerVM { get; set; }
        public ICommand NewProjectCommand { get; private set; }
        public ICommand OpenProjectCommand { get; private set; }
        public ICommand ExtractArchiveCommand { get; private set; }
        public ICommand SaveProjectCommand { get; private set; }
        public ICommand ArchiveProjectCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand ImportXerCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public ICommand CheckCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }

        /// <summary>
        /// MEF calls this constructor and supplies the aggregator, which the base class keeps.
        /// Because of the ?. operator, the Execute methods publish nothing when it is null.
        /// </summary>
        [ImportingConstructor]
        public ProjectToolBarViewModel(IEventAggregator events)
            : base(events)
        {
        }

        private void ExecuteExport()
        {
            events?.PublishOnUIThread(new ExportEventMessage());
        }

        private void ExecuteNewProject()
        {
            events?.PublishOnUIThread(new NewProjectEventMessage());
        }

        private void ExecuteOpenProject()
        {
            events?.PublishOnUIThread(new OpenProjectEventMessage());
        }

        private void ExecuteExtractArchive()
        {
            events?.PublishOnUIThread(new ExtractArchiveEventMessage());
        }

        private void ExecuteSaveProject()
        {
            events?.PublishOnUIThread(new SaveProjectEventMessage());
        }

        private void ExecuteArchiveProject()
        {
            events?.PublishOnUIThread(new ArchiveProjectEventMessage());
        }

        private void ExecuteCheck()
        {
            events?.PublishOnUIThread(new CheckProjectEventMessage());
        }

        private void ExecuteImportXer()
        {
            events?.PublishOnUIThread(new ImportXerEventMessage());
        }

        /// <summary>
        /// Export, Save and Check share one rule: a project is present with a non-null name and the
        /// license is valid.
        /// </summary>
        private bool CanExecuteExport()
        {
            return ProjectVM != null && ProjectVM.ProjectName != null && ProjectManagerVM.IsLicenseValid;
        }

        private bool CanExecuteNewProject()
        {
            return ProjectVM.CanCreateNewProject && ProjectManagerVM.IsLicenseValid;
        }

        private bool CanExecuteOpenProject()
        {
            return ProjectVM.CanCreateNewProject && ProjectManagerVM.IsLicenseValid;
        }

        private bool CanExecuteSaveProject()
        {
            return ProjectVM != null && ProjectVM.ProjectName != null && ProjectManagerVM.IsLicenseValid;
        }

        private bool CanExecuteCheck()
        {
            return ProjectVM != null && ProjectVM.ProjectName != null && ProjectManagerVM.IsLicenseValid;
        }


        /// <summary>
        /// Stricter than the other predicates: importing needs a named project and also permission
        /// to create a new project.
        /// </summary>
        private bool CanExecuteImportXer()
        {
            return ProjectVM != null && ProjectVM.CanCreateNewProject && ProjectVM.ProjectName != null && ProjectManagerVM.IsLicenseValid;
        }


        private bool CanExecuteArchiveProject()
        {
            return ProjectVM.CanCreateNewProject && ProjectManagerVM.IsLicenseValid;
        }

        private bool CanExecuteExtractArchive()
        {
            return ProjectVM.CanCreateNewProject && ProjectManagerVM.IsLicenseValid;
        }

        private void ExecuteHelp()
        {
            var executableLocation = Assembly.GetExecutingAssembly().Location;
            var parentPath = Path.GetDirectoryName(executableLocation);
            // The template keeps a literal "{0}" for the language, e.g.
            // "...\Help\Braberen_Traffic_Map2X_UserGuide_v1.3.0_{0}.pdf", which the next Format
            // fills with a tag such as "en-US".
            var fileTemplate = String.Format("{0}{1}.{2}", Path.Combine(parentPath, @"Help", @"Braberen_Traffic_Map2X_UserGuide_v1.3.0_"), "{0}", "pdf");
            string pdfFile = String.Format(fileTemplate, ConfigurationSet.GetInstance().GeneralConfig.Language);
            try
            {
                // The fallback only applies to non-English languages. With "de-DE" and no matching
                // file, the en-US guide is used instead. The English file is never checked, so if
                // it is missing, Process.Start throws and the catch handles it.
                if (!"en-US".Equals(ConfigurationSet.GetInstance().GeneralConfig.Language) && !File.Exists(pdfFile))
                {
                    pdfFile = String.Format(fileTemplate, "en-US");
                }
                // Starting a document path lets the shell open it with the program associated with
                // PDF files.
                System.Diagnostics.Process.Start(pdfFile);
            }
            catch
            {
                // Failures are logged with the path that was tried and are not rethrown, so a
                // missing guide does not end the caller.
                Logger.GetLog().Error("Cannot open help file: " + pdfFile);
            }
        }

        private void ExecuteSettings()
        {
            events?.PublishOnUIThread(new SettingEventMessage());
        }

        private void ExecuteAbout()
        {
            events?.PublishOnUIThread(new AboutEventMessage());
        }
        /// <summary>
        /// Unlike ExecuteOpenProject, this message carries the chosen file path and this instance
        /// as Source, so a handler can open that file directly.
        /// </summary>
        public void OpenSelectedProject(string projectFile)
        {
            events?.PublishOnUIThread(new OpenProjectEventMessage() { Source = this, location = projectFile });
        }
    }
}
