/*
 * Process-wide object cache over a MemoryCache, reached through GetSingleton. Every add, remove
 * and lookup takes the same static lock, and entries are stored with an absolute expiry of
 * DateTimeOffset.MaxValue, so they never expire by time. GetItem can also take an item out as it
 * reads it.
 */
using Common.Utilities;
using System;
using System.Runtime.Caching;

namespace Common.Cache
{
    public class CachingProvider : ICachingProvider
    {
        private static readonly object padlock = new object();

        private static CachingProvider singleton;

        private string LogPath = Environment.GetEnvironmentVariable("TEMP");

        protected MemoryCache cache = new MemoryCache("CachingProvider");

        private CachingProvider()
        {
        }

        public static CachingProvider GetSingleton()
        {
            return singleton ?? (singleton = new CachingProvider());
        }

        public void AddItem(string key, object value)
        {
            lock (padlock)
            {
                cache.Set(key, value, DateTimeOffset.MaxValue);
            }
        }

        public virtual void RemoveItem(string key)
        {
            lock (padlock)
            {
                cache.Remove(key);
            }
        }

        public object GetItem(string key, bool remove = false)
        {
            lock (padlock)
            {
                object result = cache[key];

                if (result != null)
                {
                    if (remove) cache.Remove(key);
                }
                else
                {
                    // On a miss the caller gets null, the remove flag has no effect, and a warning
                    // naming the key is logged.
                    Logger.GetLog.Invoke().Warn("Cache doesn't hit with key: " + key);
                }

                return result;
            }
        }
    }
}
