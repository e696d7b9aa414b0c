using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;

namespace Common.Utilities
{
    public static class ContainerUtils
    {
        private static readonly Lazy<AggregateCatalog> ProgramParts = new Lazy<AggregateCatalog>(() =>
        {
            var folder = ApplicationPathUtility.GetApplicationFolder();
            return new AggregateCatalog(Directory.GetFiles(folder, "*.exe").Concat(Directory.GetFiles(folder, "*.dll"))
                .SelectMany(LoadableTypes).Select(type => new TypeCatalog(type)).Where(IsLoadablePart));
        });

        /// <summary>
        /// Creates a MEF container over the parts of the program's folder (its .exe and .dll files)
        /// with its own event aggregator and a window manager, so that each container (the program,
        /// each editor, each new dialog) has its own message bus. Types that cannot be loaded (for
        /// example views on a machine without WPF) are left out of the catalog, which is built once
        /// and shared by all containers.
        /// </summary>
        public static CompositionContainer CreateCompositionContainer()
        {
            var container = new CompositionContainer(ProgramParts.Value);

            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IWindowManager>(new WindowManager());
            container.Compose(batch);
            return container;
        }

        private static IEnumerable<Type> LoadableTypes(string file)
        {
            try
            {
                return Assembly.LoadFrom(file).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
            catch (Exception e) when (e is BadImageFormatException || e is FileLoadException)
            {
                return Enumerable.Empty<Type>();
            }
        }

        private static bool IsLoadablePart(TypeCatalog catalog)
        {
            try
            {
                return catalog.Parts.Any(part => part.ExportDefinitions.Count() + part.ImportDefinitions.Count() > 0);
            }
            catch (Exception e) when (e is TypeLoadException || e is IOException)
            {
                return false;
            }
        }
    }
}
