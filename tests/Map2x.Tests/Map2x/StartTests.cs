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
    /// The start of the program as far as it runs without WPF: the first-run configuration and the
    /// view models of the program's container.
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class StartTests
    {
        /// <summary>
        /// AppBootstrapper's own type cannot load without WPF (its base class overrides take WPF
        /// event arguments), so this replays its LoadUserConfigData steps: with the user folder
        /// pointing at a fresh folder, the first start writes Map2X.config there and reads it
        /// back; the language chosen in the settings is what the next start reads, and the
        /// bootstrapper sets the culture from it. Each start runs in its own AppDomain, because
        /// ConfigConstants reads the user folder once and the configuration is a singleton.
        /// </summary>
        [Fact]
        public void FirstStartWritesTheConfigurationIntoAFreshFolderAndTheNextReadsTheChosenLanguage()
        {
            var folder = Path.Combine(Path.GetTempPath(), "map2x-" + Guid.NewGuid().ToString("N"));
            var previousProfile = Environment.GetEnvironmentVariable("USERPROFILE");
            try
            {
                Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(folder, "user"));

                var first = Start(chooseGerman: true);
                var second = Start(chooseGerman: false);

                Assert.StartsWith(folder, first.ConfigPath);
                Assert.Equal(new[] { true, false }, new[] { first.Written, second.Written });
                Assert.True(File.Exists(first.ConfigPath));
                Assert.Equal(new[] { "en-US", "de-DE" }, new[] { first.Language, second.Language });
            }
            finally
            {
                Environment.SetEnvironmentVariable("USERPROFILE", previousProfile);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        private static StartResult Start(bool chooseGerman)
        {
            var domain = AppDomain.CreateDomain("start", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var runner = (StartRunner)domain.CreateInstanceAndUnwrap(typeof(StartRunner).Assembly.FullName, typeof(StartRunner).FullName);
                return runner.Start(chooseGerman);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Serializable]
        public class StartResult
        {
            public string ConfigPath;
            public bool Written;
            public string Language;
        }

        public class StartRunner : MarshalByRefObject
        {
            public StartResult Start(bool chooseGerman)
            {
                var config = ConfigurationSet.GetInstance();
                var result = new StartResult { ConfigPath = ConfigConstants.CONFIG_PATH };

                // AppBootstrapper.LoadUserConfigData
                if (!File.Exists(ConfigConstants.CONFIG_PATH))
                {
                    config.WriteConfigFile(ConfigConstants.CONFIG_PATH);
                    result.Written = true;
                }
                config.ReadConfigFile(ConfigConstants.CONFIG_PATH);
                result.Language = config.GeneralConfig.Language;

                if (chooseGerman)
                {
                    // The settings dialog's language row, then its OK.
                    new ConfigurationViewModel(null).CurrentLanguage = LanguageType.German;
                    config.WriteConfigFile(ConfigConstants.CONFIG_PATH);
                }
                return result;
            }
        }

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
