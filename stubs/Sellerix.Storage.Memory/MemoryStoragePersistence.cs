// Stand-in for the application's database-backed IStoragePersistence: keeps bytes in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Sellerix.Storage.Interfaces.Items;

namespace Sellerix.Storage.Memory
{
    /// <summary>
    /// Bytes per key and item version; a storage version reads the highest item version not above it.
    /// </summary>
    public class MemoryStoragePersistence : IStoragePersistence
    {
        private readonly Dictionary<long, SortedDictionary<int, byte[]>> _items = new Dictionary<long, SortedDictionary<int, byte[]>>();

        public void Save(IStorageKey key, int storageItemVersion, byte[] bytes)
        {
            lock (_items)
            {
                if (!_items.TryGetValue(key.Key, out var versions))
                    _items[key.Key] = versions = new SortedDictionary<int, byte[]>();
                versions[storageItemVersion] = bytes;
            }
        }

        public void Remove(long key)
        {
            lock (_items)
                _items.Remove(key);
        }

        public void Clear()
        {
            lock (_items)
                _items.Clear();
        }

        [Obsolete]
        public int GetVersion()
        {
            lock (_items)
                return _items.Values.SelectMany(x => x.Keys).DefaultIfEmpty().Max();
        }

        public int GetVersion(IStorageKey key, int storageVersion)
        {
            lock (_items)
                return _items.TryGetValue(key.Key, out var versions)
                    ? versions.Keys.Where(x => x <= storageVersion).DefaultIfEmpty().Max()
                    : 0;
        }

        public IDictionary<IStorageKey, int> GetVersions(ISet<IStorageKey> keys, int storageVersion) => keys
            .Select(x => new { Key = x, Version = GetVersion(x, storageVersion) })
            .Where(x => x.Version != 0)
            .ToDictionary(x => x.Key, x => x.Version);

        public byte[] LoadKey(IStorageKey key, int storageItemVersion)
        {
            lock (_items)
                return _items.TryGetValue(key.Key, out var versions) && versions.TryGetValue(storageItemVersion, out var bytes) ? bytes : null;
        }

        public Dictionary<IStorageKey, byte[]> LoadKeys(IDictionary<IStorageKey, int> keyStorageItemVersions) => keyStorageItemVersions
            .Select(x => new { x.Key, Bytes = LoadKey(x.Key, x.Value) })
            .Where(x => x.Bytes != null)
            .ToDictionary(x => x.Key, x => x.Bytes);
    }
}
