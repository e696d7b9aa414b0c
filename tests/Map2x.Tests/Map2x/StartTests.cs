using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using Common.EventMessages;
using Common.Utilities;
using Common.ViewModels;
using J2735.Utilities;
using Map2x.EventMessages;
using Map2x.ViewModels;
using Xunit;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// The start of the program as far as it runs without WPF: the view models of the program's
    /// container. (AppBootstrapper itself cannot load without WPF.)
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class StartTests
    {
        /// <summary>
        /// The project manager's parts come from one container and talk through its one aggregator:
        /// the explorer adds the first message of a new project, the project writes it, the info
        /// list shows the progress and the export dialog follows the loaded project.
        /// </summary>
        [Fact]
        public void ViewModelsOfOneContainerShareItsAggregator()
        {
            var folder = Path.Combine(Path.GetTempPath(), "map2x-" + Guid.NewGuid().ToString("N"));
            // As LoadUserConfigData leaves it at start.
            ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations ??= new List<RecentProjectLocation>();
            var container = ContainerUtils.CreateCompositionContainer();
            var projectFile = ProjectPathUtility.CreateProjectFilePath(folder, "P");
            try
            {
                var events = container.GetExportedValue<IEventAggregator>();
                var explorer = container.GetExportedValue<MessageExplorerViewModel>();
                var export = container.GetExportedValue<ExportViewModel>();
                var infoList = container.GetExportedValue<InfoListViewModel>();
                Assert.All(new BaseViewModel[] { explorer, export, infoList }, vm => Assert.Same(events, vm.EventAggregator));

                // Built as the container builds it; MEF cannot read this part under Mono, because
                // OwnerWindow is a WPF window and its settings import shows WPF colours.
                var project = new ProjectViewModel(events, container.GetExportedValue<IWindowManager>())
                {
                    ProjectName = "P", Location = folder, ProjectFile = projectFile
                };
                explorer.ProjectVM = project;
                export.ProjectVM = project;
                explorer.AddMessageCommand.Execute(null);
                project.Write();
                events.PublishOnUIThread(new ProjectLoadedEventMessage(project.ProjectFile));

                var message = Assert.Single(project.MessageViewModels);
                Assert.True(File.Exists(project.ProjectFile));
                Assert.True(File.Exists(message.FilePath));
                Assert.Contains(infoList.Infos, info => info.Message == "Project is saved");
                Assert.Equal(folder + @"\Export", export.Location);
            }
            finally
            {
                container.Dispose();
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                // Outside the folder where '\' is no path separator.
                if (File.Exists(projectFile)) File.Delete(projectFile);
            }
        }
    }
}
