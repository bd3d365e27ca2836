/*
 * Dynamic grid whose inner keys are a T array held at data index 0 of the item, so they are stored
 * and loaded with it. Incoming keys arrive as objects and are unboxed one by one; any value that
 * is not a boxed T throws while the sequence is enumerated. Count and InnerKeys read the stored
 * array, with null read as empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class DynamicGSI<T, TR> : BaseDynamicGSI<T, TR>, IDynamicGSI
        where T : struct
        where TR : GridRowStorageItem
    {
        public void SetDynamicInnerKeys(IEnumerable<object> values)
        {
            DynamicInnerKeys = ConvertToT(values).ToArray();
        }

        public bool IsChangedDynamicInnerKeys(IEnumerable<object> values)
        {
            // The change check uses the index-0 data type's own comparison between the stored
            // array and the converted new one.
            return BaseDataTypes[0].IsObjectsChanged(DynamicInnerKeys,
                ConvertToT(values).ToArray());
        }

        private static IEnumerable<T> ConvertToT(IEnumerable<object> enumerable)
        {
            foreach (var obj in enumerable)
            {
                yield return (T)obj;
            }
        }

        /// <summary>
        /// Index 0 ties this property to the first data slot; the setter goes through SetObject, so
        /// a value that slot rejects is logged and ignored.
        /// </summary>
        [Data(Desc = "Dynamic inner keys", Index = 0)]
        protected T[] DynamicInnerKeys { get => Get<T[]>(0) ?? Array.Empty<T>(); private set => SetObject(value, 0); }
        public sealed override int Count => DynamicInnerKeys.Length;
        protected sealed override IEnumerable<T> InnerKeys => DynamicInnerKeys;
    }
}
