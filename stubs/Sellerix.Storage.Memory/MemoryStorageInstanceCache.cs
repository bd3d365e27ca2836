// Stand-in for the application's memory cache of loaded items.
using System.Collections.Concurrent;
using System.Linq;
using Sellerix.Storage.Interfaces.Items;

namespace Sellerix.Storage.Memory
{
    /// <summary>
    /// One item per key and item version; Add keeps the item that is already there.
    /// </summary>
    public class MemoryStorageInstanceCache : IStorageInstanceCache
    {
        private readonly ConcurrentDictionary<(long Key, int Version), IBaseStorageItem> _items = new ConcurrentDictionary<(long Key, int Version), IBaseStorageItem>();

        public bool TryGetInstance(IStorageKey key, int storageItemVersion, out IBaseStorageItem obj) =>
            _items.TryGetValue((key.Key, storageItemVersion), out obj);

        public T Add<T>(IStorageKey key, int storageItemVersion, T item) where T : IBaseStorageItem =>
            (T)_items.GetOrAdd((key.Key, storageItemVersion), item);

        public bool TryRemove(long key)
        {
            var removed = false;
            foreach (var item in _items.Keys.Where(x => x.Key == key))
            {
                removed |= _items.TryRemove(item, out _);
            }

            return removed;
        }

        public void Clear() => _items.Clear();
    }
}
