// Stand-in for Caliburn.Micro: BootstrapperBase, written from this repository's callers (006_Map2x AppBootstrapper).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Starts the framework. Initialize stores the UI dispatcher (for PublishOnUIThread), adds
    /// SelectAssemblies to AssemblySource, hooks the application's Startup and unhandled-exception
    /// events (when useApplication), calls Configure and points IoC at GetInstance,
    /// GetAllInstances and BuildUp.
    /// </summary>
    public class BootstrapperBase
    {
        private readonly bool useApplication;
        private bool isInitialized;

        protected BootstrapperBase(bool useApplication = true)
        {
            this.useApplication = useApplication;
        }

        protected Application Application { get; private set; }

        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;

            Execute.InitializeWithDispatcher();
            AssemblySource.Instance.AddRange(SelectAssemblies());

            if (useApplication)
            {
                Application = Application.Current;
                if (Application != null)
                {
                    Application.Startup += OnStartup;
                    Application.DispatcherUnhandledException += OnUnhandledException;
                }
            }

            Configure();
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;
        }

        protected virtual IEnumerable<Assembly> SelectAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Shows the view model of type TViewModel (from IoC) as the application's main window.
        /// </summary>
        protected void DisplayRootViewFor<TViewModel>(IDictionary<string, object> settings = null)
        {
            object viewModel = IoC.GetInstance(typeof(TViewModel), null);
            IoC.Get<IWindowManager>().ShowWindow(viewModel, null, settings);
            if (Application != null && (viewModel as ViewAware)?.GetView() is Window window)
            {
                Application.MainWindow = window;
            }
        }
    }
}
