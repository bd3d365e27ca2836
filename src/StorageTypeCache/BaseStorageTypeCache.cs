/*
 * Per-type cache of arrays built from a type's Data-attributed properties, one slot for each index
 * from 0 to the highest index used. Create finds that highest index and asks the subclass for
 * max+1 slots, so indexes 0, 2 and 5 give six slots with 1, 3 and 4 left at their default. A type
 * with no such properties gets an empty array.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Sellerix.Extensions;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.StorageTypeCache
{
    internal abstract class BaseStorageTypeCache<T>
    {
        private readonly ConcurrentDictionary<Type, T[]> _cache = new ConcurrentDictionary<Type, T[]>();

        public T[] Get(Type type)
        {
            // Lookup and insert are separate calls, so concurrent first requests for a type may
            // each build an array, and the later assignment replaces the earlier one in the cache.
            if (_cache.ContainsKey(type)) return _cache[type];

            var value = Create(type);
            _cache[type] = value;

            return value;
        }

        private T[] Create(Type type)
        {
            var properties = type.GetCachedProperties<DataAttribute>();

            byte? maxIndex = null;

            foreach (var property in properties)
            {
                var attributeT = property.AttributeT;
                if (!maxIndex.HasValue || maxIndex.Value < attributeT.Index)
                {
                    maxIndex = attributeT.Index;
                }
            }

            if (!maxIndex.HasValue)
            {
                return Array.Empty<T>();
            }

            return GetElements(properties, maxIndex.Value + 1);
        }

        protected abstract T[] GetElements(IList<CachedProperty<DataAttribute>> cachedProperties, int size);
    }
}
