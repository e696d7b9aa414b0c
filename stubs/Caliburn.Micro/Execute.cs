// Stand-in for Caliburn.Micro: Execute, the UI-thread helper, written from this repository's callers.
using System;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Runs code on the UI thread. The bootstrapper stores the UI dispatcher; until then (and in
    /// tests, which have no WPF application) code runs at once on the calling thread.
    /// </summary>
    public static class Execute
    {
        private static Dispatcher dispatcher;

        /// <summary>
        /// Stores the dispatcher of the calling (UI) thread.
        /// </summary>
        public static void InitializeWithDispatcher()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; on the UI thread itself, or without a
        /// dispatcher, it runs at once.
        /// </summary>
        public static void OnUIThread(Action action)
        {
            Dispatcher uiDispatcher = dispatcher;
            if (uiDispatcher == null || uiDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // This overload exists in Mono's WindowsBase too (Invoke(Action) does not).
                uiDispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
    }
}
