using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using J2735;
using J2735.Models;
using J2735.Utilities;
using Map2x.ViewModels;
using Xunit;
using static Map2x.Tests.J2735.J2735Model;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// The program's tests share the configuration singleton, which other tests read from files,
    /// and those that run in a domain of their own (see <see cref="JobHelpers.InUserProfile"/>)
    /// set USERPROFILE for the whole process; so they run apart from, and after, the other tests.
    /// Running after them also matters under Mono: the program container's scan of every type
    /// leaves the editor's WPF-bound types unusable for the rest of the run.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ConfigurationCollection
    {
        public const string Name = "Map2X configuration";
    }

    /// <summary>
    /// What the job tests share: a temporary folder, a project built the way the editor builds
    /// one, a window manager that answers the dialogs as the user would, and the two ways a job
    /// is run where WPF is missing.
    /// </summary>
    internal static class JobHelpers
    {
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "map2x-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Writes the MAPEM of J2735Model's message "North" (intersection 3/17, lanes 1 and 2, one
        /// connection) into the folder and returns its path; more egress lanes, each connected
        /// from lane 1 with a trajectory, can be added.
        /// </summary>
        public static string WriteMapem(string folder, int extraConnections = 0)
        {
            var message = CreateProject(folder).MessageModels[0];
            var intersection = (IntersectionGeometry)message.Topologies[0];
            var ingress = intersection.LaneSet.BackArray[0];
            for (var i = 0; i < extraConnections; i++)
            {
                var egress = J2735Factory.CreateGenericLane((byte)(3 + i), false, true);
                egress.EgressApproach = 2;
                AddNodes(egress, new Point(400 + 300 * i, 500), new Point(400 + 300 * i, 2500));
                intersection.AddChild(egress);
                var connection = J2735Factory.CreateConnection(egress);
                connection.ConnectionID = (byte)(2 + i);
                connection.SignalGroup = 5;
                connection.connectingLane.maneuver = "010000000000";
                AddTrajectory(connection, new Point(500, -200), new Point(400 + 300 * i, 500));
                ingress.AddChild(connection);
            }
            message.ExportMAPEM(new ExportParameter { OutputPath = folder });
            return Path.Combine(folder, "North.mapem.xer");
        }

        /// <summary>
        /// A project view model named "P" in the folder, as a new project starts.
        /// </summary>
        public static ProjectViewModel NewProject(IEventAggregator events, string location, IWindowManager windowManager = null)
        {
            // As LoadUserConfigData leaves it at start.
            ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations ??= new List<RecentProjectLocation>();
            return new ProjectViewModel(events, windowManager)
            {
                ProjectName = "P", Location = location, ProjectFile = ProjectPathUtility.CreateProjectFilePath(location, "P")
            };
        }

        /// <summary>
        /// Runs a job whose path ends in a message box or the clipboard. Mono has neither
        /// PresentationFramework nor PresentationCore, so that last call fails there, after
        /// everything before it has run. Returns whether the job got that far.
        /// </summary>
        public static bool UpToMessageBox(Action job)
        {
            try
            {
                job();
                return false;
            }
            catch (FileNotFoundException e) when (e.Message.Contains("PresentationFramework") || e.Message.Contains("PresentationCore"))
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the job in an AppDomain of its own whose user folder (USERPROFILE) is
        /// "&lt;folder&gt;/user": there Map2X.config, the licence and the configuration singleton
        /// belong to the job, because ConfigConstants reads the user folder once per domain. The
        /// job is a lambda without captured variables; it gets the folder and the argument, and a
        /// failed assertion comes back as the exception's text.
        /// </summary>
        public static void InUserProfile(string folder, Action<string, string> job, string argument = null)
        {
            var previousProfile = Environment.GetEnvironmentVariable("USERPROFILE");
            Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(folder, "user"));
            var domain = AppDomain.CreateDomain("user profile", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                var failure = runner.Run(job, folder, argument);
                Assert.True(failure == null, failure);
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("USERPROFILE", previousProfile);
            }
        }

        public class Runner : MarshalByRefObject
        {
            public string Run(Action<string, string> job, string folder, string argument)
            {
                try
                {
                    // As LoadUserConfigData leaves it at start.
                    ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations ??= new List<RecentProjectLocation>();
                    job(folder, argument);
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }
        }

        /// <summary>
        /// Shows no window: each dialog shown is recorded and answered by the given action, as the
        /// user would answer it.
        /// </summary>
        public class DialogAnswers : IWindowManager
        {
            private readonly Action<object> answer;

            public DialogAnswers(Action<object> answer)
            {
                this.answer = answer;
            }

            public List<object> Shown { get; } = new List<object>();

            public bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
            {
                Shown.Add(rootModel);
                answer(rootModel);
                return true;
            }

            public void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
            {
                Shown.Add(rootModel);
            }
        }
    }
}
