/*
 * Builds a type's field descriptions by index: the attribute's Desc when set, otherwise the
 * property name; unused indexes stay null.
 */
using System.Collections.Generic;
using Sellerix.Extensions;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.StorageTypeCache
{
    internal class DescriptionStorageTypeCache : BaseStorageTypeCache<string>
    {
        internal static readonly DescriptionStorageTypeCache Instance = new DescriptionStorageTypeCache();
        protected override string[] GetElements(IList<CachedProperty<DataAttribute>> cachedProperties, int size)
        {
            var result = new string[size];

            foreach (var cachedProperty in cachedProperties)
            {
                var attribute = cachedProperty.AttributeT;
                // These slots line up with the data-type slots because both caches size and fill
                // their arrays from the same property list.
                result[attribute.Index] = string.IsNullOrEmpty(attribute.Desc)
                    ? cachedProperty.PropertyName
                    : attribute.Desc;
            }

            return result;
        }
    }
}
