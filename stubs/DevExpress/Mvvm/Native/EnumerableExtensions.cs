// Stand-in for DevExpress.Mvvm.Native: the ForEach extension, written from this repository's callers.
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs <paramref name="action"/> on every element, in order (ExportViewModel walks the
        /// project's messages this way).
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
