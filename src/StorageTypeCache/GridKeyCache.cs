/*
 * Caches the grid storage key for each grid type, building one throwaway instance of a type the
 * first time its key is requested.
 */
using System;
using System.Collections.Concurrent;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.StorageTypeCache
{
    internal static class GridKeyCache
    {
        public static IGridStorageKey GetGridSKFromCache<TGSI>() where TGSI : IGridStorageItem
        {
            return GetGridSKFromCache(typeof(TGSI));
        }

        public static IGridStorageKey GetGridSKFromCache(Type t)
        {
            if (_gridKeyCache.TryGetValue(t, out var sk)) return sk;
            // Concurrent misses for one type can each construct an instance, and the indexer
            // assignment keeps whichever key is written last.
            var gsi = (IGridStorageItem)Activator.CreateInstance(t);
            return _gridKeyCache[t] = gsi.GridSK;
        }
        private static ConcurrentDictionary<Type, IGridStorageKey> _gridKeyCache = new ConcurrentDictionary<Type, IGridStorageKey>();
    }
}
