/*
 * Internal contract for adding, removing and reading cached objects by string key.
 */
namespace Common.Cache
{
    internal interface ICachingProvider
    {
        void AddItem(string key,
            object value);
        void RemoveItem(string key);
        object GetItem(string key, bool remove);
    }
}
