// Stand-in for the maker's Sellerix.Extensions library, which no registry serves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sellerix.Extensions
{
    public static class TypeExt
    {
        private static class Cache<T> where T : Attribute
        {
            public static readonly ConcurrentDictionary<Type, IList<CachedProperty<T>>> Properties =
                new ConcurrentDictionary<Type, IList<CachedProperty<T>>>();
        }

        /// <summary>
        /// The instance properties, public and non-public, inherited ones included, that carry a
        /// T attribute; built once per type.
        /// </summary>
        public static IList<CachedProperty<T>> GetCachedProperties<T>(this Type type) where T : Attribute
        {
            return Cache<T>.Properties.GetOrAdd(type, t => t
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(p => new { Property = p, Attribute = p.GetCustomAttribute<T>() })
                .Where(x => x.Attribute != null)
                .Select(x => new CachedProperty<T>(x.Property, x.Attribute))
                .ToList());
        }
    }
}
