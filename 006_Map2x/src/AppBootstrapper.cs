using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Common;
using Common.Ini;
using IntersectionEditor;
using Map2x.ViewModels;
using System;
using DevExpress.Xpf.Core;
using Common.Properties;
using System.IO;
using Common.Config;
using Common.Utilities;
using DevExpress.Utils.Localization;
using System.Configuration;
using System.Windows.Interactivity;
using Common.KeyBindings;
using System.Collections.Generic;
using System.Windows.Input;
using GuiLabs.Undo;

namespace Map2x
{
    /// <summary>
    /// Caliburn bootstrapper backed by a MEF container. Views and view models are found only in the
    /// assemblies listed in assembliesForCaliburn.
    /// </summary>
    public class AppBootstrapper : BootstrapperBase
    {
        private CompositionContainer compositionContainer;
        private Dictionary<string, Assembly> nameToAssemblyDict;
        private readonly string[] assembliesForCaliburn = { "Map2X.exe", "Common.dll", "IntersectionEditor.dll" };
        private const string M2X = "Map2X.exe";
        private const string COMMON = "Common.dll";
        private const string INTERSECTION = "IntersectionEditor.dll";

        static AppBootstrapper()
        {
            Common.Logger.GetLog = () => log4net.LogManager.GetLogger("Application");

            ApplicationThemeHelper.ApplicationThemeName = "Office2016White";
        }

        /// <summary>
        /// Constructor of AppBootstrapper class, call Initialize().
        /// </summary>
        public AppBootstrapper() : base(true)
        {
            // Initialize makes Caliburn call SelectAssemblies and Configure, so nameToAssemblyDict
            // and the container exist before OnStartup.
            Initialize();
        }

        protected override void OnStartup(object sender, StartupEventArgs eventArgs)
        {
            // Runs first because it sets the UI thread culture, which the licence message and
            // every window then use.
            LoadUserConfigData();

            string arguments = string.Join(", ", Environment.GetCommandLineArgs());
            Common.Logger.GetLog().Info("Starting up with arguments: " + arguments);

            NotifyUserAboutLicenseExpiration();

            StartProgram();
        }

        /// <summary>
        /// Start the program
        /// </summary>
        protected void StartProgram()
        {
            var splash = compositionContainer.GetExportedValue<SplashScreenViewModel>();
            IWindowManager windowManager = IoC.Get<IWindowManager>();
            // Created on the UI thread, so RunWorkerCompleted is posted back to it and cannot run
            // before this method has shown the splash screen.
            var worker = new System.ComponentModel.BackgroundWorker();

            //worker job
            worker.DoWork += (s, e) =>
            {
                XtraLocalizer<DXMessageBoxStringId>.SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<
                        DXMessageBoxStringId>(new M2XMessageBoxLocalizer()));

                // Looked up by file name, so the key must match an entry in assembliesForCaliburn.
                ActionManager.RegisterGetActionMessageAssembly(nameToAssemblyDict[INTERSECTION]);

                try
                {
                    // A missing or non-numeric value throws here and leaves ExpirationCheckTimespan
                    // at its current value.
                    ProjectManagerViewModel.ExpirationCheckTimespan = int.Parse(ConfigurationManager.AppSettings["ExpirationCheckTimespan"]);
                }
                catch
                {
                    //keep default
                }
            };

            //show main window when worker's job complete
            worker.RunWorkerCompleted += (s, e) =>
            {
                //show window after everything is loaded
                DisplayRootViewFor<ProjectManagerViewModel>();

                //close splash screen after main window is open
                splash.TryClose();
            };


            //last to start the worker since bakground worker main function will be called immediatly after fire
            worker.RunWorkerAsync();

            // Splash window with no border, no taskbar button and transparency allowed. The window
            // manager applies these to the window's properties by name.
            dynamic settings = new System.Dynamic.ExpandoObject();
            settings.WindowStyle = WindowStyle.None;
            settings.ShowInTaskbar = false;
            settings.AllowsTransparency = true;
            windowManager.ShowWindow(splash, null, settings);

            Common.Logger.GetLog().Info("Map2X started!");
        }

        protected void SetRuntimeCulture(string name)
        {
            // Only de-DE is recognised. Any other name, including null or empty, falls back to
            // en-US.
            var cultureInfo = "de-DE".Equals(name) ? CultureInfo.GetCultureInfo(name) : CultureInfo.GetCultureInfo("en-US");

            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Map2X use manunal DLL loading, created composition container will search all exsiting DLL under
        /// program file folder automatically. Caliburn conventions depend on type information (Name, and 
        /// its Full Name space) and also it needs to know where it should look for the views.
        /// So for have conventions working properly we need to tell which assmemblies will have this type
        /// information.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Files are loaded from the entry executable's folder, not the working directory. A
            // missing file throws.
            var localLocation = Assembly.GetEntryAssembly().Location;
            var localDir = Path.GetDirectoryName(localLocation);

            nameToAssemblyDict = new Dictionary<string, Assembly>();

            foreach (var assemblyName in assembliesForCaliburn)
            {
                nameToAssemblyDict[assemblyName] = Assembly.LoadFrom(localDir + "\\" + assemblyName);
            }
            return nameToAssemblyDict.Values;
        }

        protected override void Configure()
        {
            //create composition container which will create all exportable type value
            compositionContainer = ContainerUtils.CreateCompositionContainer();

            // global settings scheme sufix for function ConfigureTypeMappings
            TypeMappingConfiguration typeMappingConfiguration = new TypeMappingConfiguration()
            {
                DefaultSubNamespaceForViews = "Views",
                DefaultSubNamespaceForViewModels = "ViewModels"
            };

            //set convention of model and view binding for every view model and view with sufix
            ViewLocator.ConfigureTypeMappings(typeMappingConfiguration);
            ViewModelLocator.ConfigureTypeMappings(typeMappingConfiguration);

            //extend the view locator
            ExtendViewLocator();

            //extend the trigger parser
            CreateTriggerParser();
        }

        /// <summary>
        /// Adds keyboard triggers to Caliburn's message syntax. Brackets are removed and the text
        /// is split on whitespace. "[Key Enter]" gives a KeyTrigger for Enter. A "Gesture" entry
        /// keeps only the first key and modifiers of the gesture's first sequence. Any other text
        /// goes to the default parser unchanged.
        /// </summary>
        private static void CreateTriggerParser()
        {
            var defaultCreateTrigger = Caliburn.Micro.Parser.CreateTrigger;
            Caliburn.Micro.Parser.CreateTrigger = (target, triggerText) =>
            {
                if (triggerText == null)
                {
                    return defaultCreateTrigger(target, null);
                }
                else
                {
                    var triggerDetail = triggerText.Replace("[", string.Empty).Replace("]", string.Empty);
                    var splits = triggerDetail.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    switch (splits[0])
                    {
                        case "Key":
                            var key1 = (Key)Enum.Parse(typeof(Key), splits[1], true);
                            return new KeyTrigger { Key = key1 };
                        case "Gesture":
                            var converter = new MultiKeyGestureConverter();
                            var gesture = (MultiKeyGesture)converter.ConvertFrom(splits[1]);
                            var key = gesture.KeySequences[0].Keys[0];
                            var modifier = gesture.KeySequences[0].Modifiers;
                            return new KeyTrigger { Modifiers = modifier, Key = key };
                    }
                    return defaultCreateTrigger(target, triggerText);
                }
            };
        }

        /// <summary>
        /// An empty key falls back to the type's MEF contract name. If there are several exports,
        /// the first is returned. If there are none, an exception is thrown.
        /// </summary>
        protected override object GetInstance(Type serviceType, string key)
        {
            var contract = key;
            if (string.IsNullOrEmpty(key))
            {
                contract = AttributedModelServices.GetContractName(serviceType);
            }
            var exports = compositionContainer.GetExportedValues<object>(contract);

            if (exports.Any())
                return exports.First();

            throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return compositionContainer.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
        }

        protected override void BuildUp(object instance)
        {
            AttributedModelServices.SatisfyImportsOnce(compositionContainer, instance);
        }

        protected override void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled is not set here, so WPF's default handling still follows once the error box
            // is closed.
            base.OnUnhandledException(sender, e);

            Logger.GetLog?.Invoke().Error(e.Exception.Message, e.Exception);

            MessageBoxUtility.ShowError(e.Exception.Message);
        }

        #region private method

        /// <summary>
        /// Extend the original view locator's locate for model type function 
        /// Search a concrete view for a viewmodel
        /// viewmodel + context(such as viewmode name/ string variable) + subnamespace
        /// eg. MessageExplorerViewModelIntersectionChooser,
        /// eg. PatchPropertyEditorModelPhaseChooser,
        /// </summary>
        private void ExtendViewLocator()
        {
            // When the default lookup fails, Caliburn returns a TextBlock saying "Cannot find
            // view". With a context, the view type name is then rebuilt. For example,
            // Map2x.ViewModels.PatchViewModel with context "PhaseChooser" becomes
            // Map2x.Views.PhaseChooser, because the type name is removed and every "Model" is
            // dropped.
            var originalLocateFunc = ViewLocator.LocateForModelType;
            ViewLocator.LocateForModelType = (modelType, displayLocation, context) =>
            {
                var element = originalLocateFunc(modelType, displayLocation, context);
                if (element is TextBlock)
                {
                    var viewInstanceText = element as TextBlock;
                    if (viewInstanceText.Text != null && viewInstanceText.Text.Contains("Cannot find view") && context != null)
                    {
                        var viewTypeName = modelType.FullName.Replace(modelType.Name, "")
                                                .Replace("Model", string.Empty) + context;
                        var viewType = AssemblySource.Instance
                            .SelectMany(assmebly => assmebly.GetExportedTypes(), (assmebly, type) => new { assmebly, type })
                            .Where(b => b.type.FullName == viewTypeName).Select(b => b.type).FirstOrDefault();
                        if (viewType != null)
                        {
                            return ViewLocator.GetOrCreateViewType(viewType);
                        }
                    }
                }
                return element;
            };
        }

        /// <summary>
        /// Load self config file to configuration set and set runtime language
        /// </summary>
        private void LoadUserConfigData()
        {
            // On first run the in-memory configuration is written out, so the read below finds a
            // file.
            if (!File.Exists(ConfigConstants.CONFIG_PATH))
            {
                ConfigurationSet.GetInstance().WriteConfigFile(ConfigConstants.CONFIG_PATH);
            }

            ConfigurationSet.GetInstance().ReadConfigFile(ConfigConstants.CONFIG_PATH);
            // A first-run file has no recent-projects list; an empty one can be read at start and
            // receives the first opened project.
            ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations ??= new List<Common.Attributes.RecentProjectLocation>();

            SetRuntimeCulture(ConfigurationSet.GetInstance().GeneralConfig.Language);
        }

        /// <summary>
        /// Notify user about his license expiration
        /// <list type="bullet">
        /// <item>once when license will expire in more than one month but less than three months</item>
        /// </list>
        /// </summary>
        private void NotifyUserAboutLicenseExpiration()
        {
            try
            {
                // Nothing has loaded the licence yet at start-up, so it is loaded here first. The
                // licence date must be in yyyy-MM-dd form. Any failure here is logged, and no
                // warning is shown.
                LicenseManager.VerifyLicense();
                DateTime expirationDate = DateTime.ParseExact(LicenseManager.GetExpirationDate(null), "yyyy-MM-dd", null);
                // The warning period runs from three months before expiry to one month before it,
                // with both ends excluded. In the last month nothing is shown.
                DateTime oneMonthFromNow = expirationDate.AddMonths(-3);
                DateTime oneMonthFromExpire = expirationDate.AddMonths(-1);

                // Version with frequency: once a month when 3 months from expiration
                if (oneMonthFromNow < DateTime.Today && DateTime.Today < oneMonthFromExpire)
                {
                    // A stored date inside the current period means the warning was already shown.
                    // With no stored date, or one from an earlier period, it is shown again.
                    bool isShownRecently = ConfigurationSet.GetInstance().GeneralConfig.NotifiedAboutExpirationOnDate != null
                        && oneMonthFromNow < DateTime.ParseExact(ConfigurationSet.GetInstance().GeneralConfig.NotifiedAboutExpirationOnDate, "yyyy-MM-dd", null)
                            && DateTime.ParseExact(ConfigurationSet.GetInstance().GeneralConfig.NotifiedAboutExpirationOnDate, "yyyy-MM-dd", null) < oneMonthFromExpire;

                    if (!isShownRecently)
                    {
                        MessageBoxUtility.ShowInfo(string.Format(Resources.LicenseExpirationWarningOnce, expirationDate.ToShortDateString()));
                        // Saved at once so later starts within the same period stay silent.
                        ConfigurationSet.GetInstance().GeneralConfig.NotifiedAboutExpirationOnDate = DateTime.Today.ToString("yyyy-MM-dd");
                        ConfigurationSet.GetInstance().WriteConfigFile(ConfigConstants.CONFIG_PATH);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.GetLog?.Invoke().Error(ex.Message, ex);
            }
        }
        #endregion
    }
}
