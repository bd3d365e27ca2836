/*
 * Declares a cache of storage items looked up by storage key and item version, removable by
 * numeric key.
 */
using Sellerix.Storage.Interfaces.Items;
using System.Diagnostics.CodeAnalysis;

namespace Sellerix.Storage
{
    public interface IStorageInstanceCache
    {
        /// <summary>
        /// When this returns true, obj is non-null.
        /// </summary>
        bool TryGetInstance(IStorageKey key, int storageItemVersion, [NotNullWhen(true)] out IBaseStorageItem? obj);

        T Add<T>(IStorageKey key, int storageItemVersion, T item) where T : IBaseStorageItem;

        bool TryRemove(long key);

        void Clear();
    }
}
