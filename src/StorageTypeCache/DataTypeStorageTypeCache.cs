/*
 * Builds a type's ordered data-type list: each Data-attributed property's type is mapped through
 * the library to a data type stored at the attribute's index.
 */
using System;
using System.Collections.Generic;
using Sellerix.ByteParser;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Extensions;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.StorageTypeCache
{
    internal class DataTypeStorageTypeCache : BaseStorageTypeCache<BaseDataType>
    {
        internal static readonly DataTypeStorageTypeCache Instance = new DataTypeStorageTypeCache();
        protected override BaseDataType[] GetElements(IList<CachedProperty<DataAttribute>> cachedProperties, int size)
        {
            var result = new BaseDataType[size];

            foreach (var cachedProperty in cachedProperties)
            {
                var attribute = cachedProperty.AttributeT;
                var value = BaseLibrary.GetValue(cachedProperty.PropertyType);

                // Data types whose source type is a Nullable<> are not stored, leaving their slot
                // null; when two properties share an index, the later one enumerated wins.
                if (value.GetSourceType is { IsGenericType: false }
                    || value.GetSourceType.GetGenericTypeDefinition() != typeof(Nullable<>))
                {
                    result[attribute.Index] = value;
                }
            }

            return result;
        }
    }
}
