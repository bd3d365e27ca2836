/*
 * Declares persistence operations for stored items: removing and clearing, reading versions per
 * key under a storage version, and loading stored bytes.
 */
using Sellerix.Storage.Interfaces.Items;
using System.Collections.Generic;

namespace Sellerix.Storage
{
    public interface IStoragePersistence
    {
        void Remove(long key);

        void Clear();

        /// <summary>
        /// Marked obsolete; the overload below reads a version for one key.
        /// </summary>
        [System.Obsolete]
        int GetVersion();

        int GetVersion(IStorageKey key, int storageVersion);

        IDictionary<IStorageKey, int> GetVersions(ISet<IStorageKey> keys, int storageVersion);

        byte[] LoadKey(IStorageKey key, int storageItemVersion);

        /// <summary>
        /// Takes each key paired with its item version.
        /// </summary>
        Dictionary<IStorageKey, byte[]> LoadKeys(IDictionary<IStorageKey, int> keyStorageItemVersions);
    }
}
