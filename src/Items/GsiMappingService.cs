/*
 * Scans every type in the assemblies loaded when the service is constructed and maps each grid row
 * item type to the concrete grid item type that uses it as a generic argument in its base chain.
 * GetGsiType answers lookups from that fixed map.
 */
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Interfaces.Items.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sellerix.Storage.Items
{
    public class GsiMappingService : IGsiMappingService
    {
        private readonly Dictionary<Type, Type> _grsiToGsiMap;

        public GsiMappingService()
        {
            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            // ToDictionary throws if two grid item types resolve to the same row type, so each row
            // type may appear in only one such class.
            _grsiToGsiMap = loadedAssemblies
                .SelectMany(x => x.GetTypes())
                .Where(IsGridStorageItem)
                .Select(x => new { GsiType = x, GrsiType = GetGrsiType(x) })
                .Where(x => x.GrsiType != null)
                .ToDictionary(x => x.GrsiType, x => x.GsiType);
        }

        public Type GetGsiType(Type grsiType)
        {
            if (!_grsiToGsiMap.TryGetValue(grsiType, out var gsiType))
            {
                throw new Exception($"Unknown GRSI of type {grsiType}");
            }

            return gsiType;
        }

        private static Type GetGrsiType(Type gsiType)
        {
            // Only concrete, non-generic classes are mapped.
            if (!gsiType.IsClass || gsiType.IsAbstract || gsiType.IsGenericType)
            {
                return null;
            }

            var type = gsiType;
            // Walks from the type itself up through its base types, and the first generic one with
            // a row item argument wins; for example, class A : Grid<RowX> yields RowX.
            do
            {
                if (type.IsGenericType && type.GenericTypeArguments.Any(IsGridRowStorageItem))
                {
                    return type.GenericTypeArguments.First(IsGridRowStorageItem);
                }

                type = type.BaseType!;
            } while (type != null);

            return null;
        }

        private static bool IsGridRowStorageItem(Type baseType) => baseType.GetInterfaces().Contains(typeof(IGridRowStorageItem));

        private static bool IsGridStorageItem(Type type) => type.GetInterfaces().Contains(typeof(IGridStorageItem));
    }
}
