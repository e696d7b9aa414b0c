using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Caliburn.Micro;

namespace Common.Utilities
{
    public static class ContainerUtils
    {
        /// <summary>
        /// Creates a MEF container over the parts of the program's folder (its .exe and .dll files)
        /// with its own event aggregator and a window manager, so that each container (the program,
        /// each editor, each new dialog) has its own message bus.
        /// </summary>
        public static CompositionContainer CreateCompositionContainer()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var catalog = new AggregateCatalog(new DirectoryCatalog(folder, "*.exe"), new DirectoryCatalog(folder, "*.dll"));
            var container = new CompositionContainer(catalog);

            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IWindowManager>(new WindowManager());
            container.Compose(batch);
            return container;
        }
    }
}
