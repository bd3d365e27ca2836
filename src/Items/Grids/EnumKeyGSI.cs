/*
 * Grid keyed by every value of an enum, minus an optional exclusion set. The key set is built once
 * and cached in _keys; string keys parse to the enum, while byte and long forms go through the
 * enum's data type resolved in the constructor.
 */
using System;
using System.Collections.Generic;
using Sellerix.ByteParser;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Extensions;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class EnumKeyGSI<TKey, TRow> : GridStorageItem<TKey, TRow>
        where TKey : struct, Enum
        where TRow : GridRowStorageItem
    {
        private readonly BaseDataType<TKey> _baseDataType;

        /// <summary>
        /// Null means no exclusions, so every enum element becomes a key.
        /// </summary>
        protected virtual HashSet<TKey> ExcludeInnerKeys => null;
        
        protected EnumKeyGSI()
        {
            _baseDataType = BaseLibrary.GetValue<TKey>();
        }
        
        protected override IEnumerable<TKey> InnerKeys
        {
            get
            {
                if (_keys != null)
                    return _keys;
                
                var excludes = ExcludeInnerKeys;
                var elements = EnumExt.Elements<TKey>();

                if (excludes == null)
                    return _keys = new HashSet<TKey>(elements);

                // The array is sized assuming each excluded value appears exactly once among the
                // elements; example: 5 elements and 2 exclusions give 3 slots, filled in order by
                // z.
                var result = new TKey[elements.Length - excludes.Count];

                for (int i = 0, z = 0; i < elements.Length; i++)
                {
                    var element = elements[i];

                    if (!excludes.Contains(element))
                        result[z++] = element;
                }

                return _keys = new HashSet<TKey>(result);
            }
        }

        public sealed override TKey Parse(string innerKey)
        {
            return innerKey.ParseToEnum<TKey>();
        }

        public override byte[] Parse(TKey innerKey)
        {
            return innerKey.ToBytes(_baseDataType);
        }

        public override TKey Parse(long innerKey)
        {
            // The long is split into eight little-endian bytes, which the enum's data type
            // decodes.
            return StorageKey.KeyToBytes(innerKey).ToDataType(_baseDataType);
        }
    }
}
