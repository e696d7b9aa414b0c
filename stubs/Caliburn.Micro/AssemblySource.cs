// Stand-in for Caliburn.Micro: AssemblySource, the assemblies searched for views, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Caliburn.Micro
{
    /// <summary>
    /// The assemblies in which views are looked up; the bootstrapper fills it from SelectAssemblies.
    /// </summary>
    public static class AssemblySource
    {
        public static readonly BindableCollection<Assembly> Instance = new BindableCollection<Assembly>();

        private static Dictionary<string, Type> typesByName;

        static AssemblySource()
        {
            Instance.CollectionChanged += (sender, e) => typesByName = null;
        }

        /// <summary>
        /// The exported type with the full name in one of the assemblies, or null.
        /// </summary>
        internal static Type FindType(string fullName)
        {
            Dictionary<string, Type> types = typesByName;
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Type type in Instance.ToList().SelectMany(GetExportedTypes))
                {
                    if (!types.ContainsKey(type.FullName))
                    {
                        types.Add(type.FullName, type);
                    }
                }
                typesByName = types;
            }
            types.TryGetValue(fullName, out Type found);
            return found;
        }

        private static IEnumerable<Type> GetExportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(type => type != null && type.IsPublic);
            }
        }
    }
}
