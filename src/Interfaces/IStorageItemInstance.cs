/*
 * Declares what storage items are handed in IBaseStorageItem.Init, so that one item can read
 * others. It offers single, batch and grid lookups, each taking a storage version, and some also
 * take an optional item version. Further calls preload whole grid types and drop, clear or replace
 * loaded entries, keyed by long.
 */
using System;
using System.Collections.Generic;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Interfaces
{
    /// <summary>
    /// Loads storage items by key and version.
    /// </summary>
    public interface IStorageItemInstance
    {
        string Language { get; }

        T GetGrid<T>(int storageVersion) where T : IGridStorageItem;

        IGridStorageItem GetGrid(Type t, int storageVersion, int? storageItemVersion);

        T Get<T>(IStorageKey key, int storageVersion, int? storageItemVersion = null) where T : IBaseStorageItem;

        IBaseStorageItem Get(IStorageKey key, Type t, int storageVersion, int? storageItemVersion = null);

        IBaseStorageItem GetDefault(IStorageKey key, Type t, int storageVersion);

        IEnumerable<T> Get<T>(ISet<IStorageKey> keys, int storageVersion) where T : IBaseStorageItem;

        Dictionary<IStorageKey, IBaseStorageItem> GetAll(ISet<IStorageKey> keys, Type t, int storageVersion);

        /// <summary>
        /// Unlike GetAll, the result is keyed by a struct TKey rather than by IStorageKey.
        /// </summary>
        Dictionary<TKey, T> GetAllInner<TKey, T>(ISet<IStorageKey> keys, int storageVersion) where TKey : struct where T : IBaseStorageItem;

        void PreLoadGSI(IEnumerable<Type> gridTypes, int storageVersion);

        void Remove(IEnumerable<long> keys);

        void Clear();

        void Set(IDictionary<long, byte[]> updated, int storageVersion);
    }
}
