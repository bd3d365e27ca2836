/*
 * Dynamic grid whose inner keys are a List of a struct key type, held at data index 0 with the
 * item. The constructor resolves the key's data type, which the Parse overloads use: to bytes,
 * from text through its custom parser, and from a long after splitting it into eight little-endian
 * bytes. Incoming object keys are cast into a new list; Count and InnerKeys read the stored list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sellerix.ByteParser;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class MultiKeyDynamicGSI<T, TR> : BaseDynamicGSI<T, TR>, IDynamicGSI
        where T : struct
        where TR : GridRowStorageItem
    {
        /// <summary>
        /// Set in this constructor, which runs before a subclass constructor body, so subclasses
        /// can read it there.
        /// </summary>
        protected readonly BaseDataType<T> BaseDataType;

        public void SetDynamicInnerKeys(IEnumerable<object> values)
        {
            DynamicInnerKeys = ConvertToT(values);
        }

        public bool IsChangedDynamicInnerKeys(IEnumerable<object> values)
        {
            return BaseDataTypes[0].IsObjectsChanged(DynamicInnerKeys, ConvertToT(values));
        }

        private static List<T> ConvertToT(IEnumerable<object> enumerable)
        {
            var result = new List<T>();

            foreach (var obj in enumerable)
            {
                result.Add((T)obj);
            }

            return result;
        }

        /// <summary>
        /// When the stored value is null, the getter returns a new empty list on each call, so
        /// items added to it are not kept; new keys are stored through the setter.
        /// </summary>
        [Data(Desc = "Dynamic inner keys", Index = 0)]
        protected List<T> DynamicInnerKeys { get => Get<List<T>>(0) ?? new List<T>(); private set => SetObject(value, 0); }
        public override int Count => DynamicInnerKeys.Count;
        protected override IEnumerable<T> InnerKeys => DynamicInnerKeys;

        protected MultiKeyDynamicGSI()
        {
            BaseDataType = BaseLibrary.GetValue<T>();
        }


        public override byte[] Parse(T innerKey)
        {
            return innerKey.ToBytes(BaseDataType);
        }

        public override T Parse(string innerKey)
        {
            return BaseDataType.CustomParse(innerKey);
        }

        public override T Parse(long innerKey)
        {
            return StorageKey.KeyToBytes(innerKey).ToDataType(BaseDataType);
        }
    }
}
