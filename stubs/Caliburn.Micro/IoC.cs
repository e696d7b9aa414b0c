// Stand-in for Caliburn.Micro: IoC, the service locator the bootstrapper fills, written from this repository's callers.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    /// <summary>
    /// Service locator. The bootstrapper sets the three delegates to its GetInstance, GetAllInstances
    /// and BuildUp; until then a lookup throws.
    /// </summary>
    public static class IoC
    {
        public static Func<Type, string, object> GetInstance = (service, key) =>
            throw new InvalidOperationException("IoC is not initialized.");

        public static Func<Type, IEnumerable<object>> GetAllInstances = service =>
            throw new InvalidOperationException("IoC is not initialized.");

        public static Action<object> BuildUp = instance =>
            throw new InvalidOperationException("IoC is not initialized.");

        /// <summary>
        /// The instance of <typeparamref name="T"/> registered under the key (or under the type when the key is null).
        /// </summary>
        public static T Get<T>(string key = null)
        {
            return (T)GetInstance(typeof(T), key);
        }
    }
}
