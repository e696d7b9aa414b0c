/*
 * Keeps the application to a single running instance. The first process owns a named mutex and
 * listens on a named auto-reset event. Any later process signals that event and shuts down. The
 * listener thread then asks the UI dispatcher to bring the project manager window to the front.
 */
using System;
using System.Threading;
using System.Windows;
using Map2x.Views;

namespace Map2x
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string UniqueEventName = "{54E76CFA-5171-4922-B16D-022ECF5AB3C5}";
        private const string UniqueMutexName = "{A05EBB87-3BB7-4E77-8834-F8129FF37BEA}";
        private EventWaitHandle eventWaitHandle;
        private Mutex mutex;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            bool aIsOwned;
            mutex = new Mutex(true, UniqueMutexName, out aIsOwned);
            eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, UniqueEventName);

            GC.KeepAlive(mutex);

            if (aIsOwned)
            {
                var t = new Thread(() =>
                {
                    // WaitOne blocks until another instance calls Set, and auto-reset clears the
                    // event so each signal wakes the loop once.
                    while (eventWaitHandle.WaitOne())
                    {
                        Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            foreach (System.Windows.Window window in Current.Windows)
                            {
                                if (window.GetType().Equals(typeof(ProjectManagerView))) ((ProjectManagerView)window).BringToForeground();
                            }
                        }));
                    }
                });

                // As a background thread, it does not keep the process alive after the application
                // shuts down.
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                eventWaitHandle.Set();
                Shutdown();
            }
        }
    }
}
