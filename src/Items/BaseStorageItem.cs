/*
 * Base for stored items, adding a version, field descriptions and a link to the loading instance
 * on top of the byte/object binding. An item is initialized from bytes or from its type's
 * defaults, and the version is recorded afterwards. Localized fields are resolved by a separate
 * LocalizedSI lookup keyed by this item's key, a language code and the field index. ToString lists
 * each described field with its value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Sellerix.Storage.DataTypes;
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.StorageTypeCache;

namespace Sellerix.Storage.Items
{
    public abstract class BaseStorageItem : DataTypesToBytesBinder, IBaseStorageItem
    {
        private string[] _description;

        /// <summary>
        /// One text per data index, taken from the attribute's Desc or the property name by the
        /// description cache.
        /// </summary>
        public string[] Descriptions => _description ?? (_description = DescriptionStorageTypeCache.Instance.Get(GetType()));

        public int Version { get; private set; }

        public virtual bool NotSync => false;

        /// <summary>
        /// The instance that loaded this item, which also loads its localized texts and rows.
        /// </summary>
        public IStorageItemInstance Storage { get; private set; }

        /// <summary>
        /// Storage is assigned before Init so it is already set when Init runs; the cast to
        /// StorageKey throws for any other IStorageKey implementation.
        /// </summary>
        public bool Init(IStorageKey key, byte[] bytes, int storageItemVersion, IStorageItemInstance storage, ILogger log)
        {
            Storage = storage;
            return Init((StorageKey)key, bytes, storageItemVersion);
        }

        public void Init(IStorageKey key, int storageItemVersion, IStorageItemInstance storage, ILogger log)
        {
            Storage = storage;
            // Starts the item from each data type's default value, encoded to bytes at once; the
            // Init result is discarded here.
            Init((StorageKey)key, GetDefaultValues.ToArray(), storageItemVersion);
        }

        /// <summary>
        /// Forces the lazy decode of Data now instead of on first read.
        /// </summary>
        public virtual void PreLoad() => _ = Data;

        public bool Init(StorageKey storageKey, byte[] bytes, int storageItemVersion)
        {
            var result = Init(storageKey, bytes);
            // Version is recorded even when Init returned false.
            Version = storageItemVersion;
            return result;
        }

        public bool Init(StorageKey storageKey, object[] data, int storageItemVersion)
        {
            var result = Init(storageKey, data);
            Version = storageItemVersion;
            return result;
        }

        protected override string GetLocalized(byte index, int? storageItemVersion = null)
            => GetLocalized(index, Storage.Language, storageItemVersion);

        /// <summary>
        /// Non-localized fields give an empty string. Localized ones look up a LocalizedSI under
        /// this key plus the language code and index, passing this item's Version and the requested
        /// version; a null result also gives an empty string.
        /// </summary>
        protected string GetLocalized(byte index, string langCode, int? storageItemVersion = null)
        {
            if (!(BaseDataTypes[index] is LocalizedDictionaryDataType))
            {
                return string.Empty;
            }

            var result = Storage.Get<LocalizedSI>(LocalizedSK.Create(SK, langCode, index), Version, storageItemVersion);

            return result != null ? result.Text : string.Empty;
        }

        public virtual bool Validate(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Collects the values of every field whose data type is T, keyed by its byte index.
        /// </summary>
        public Dictionary<byte, T1> GetIndexes<T, T1>()
            where T : ByteParser.DataTypes.BaseDataType<T1>
        {
            var result = new Dictionary<byte, T1>();

            for (byte i = 0; i < BaseDataTypes.Count; i++)
            {
                if (BaseDataTypes[i] is T)
                {
                    result.Add(i, (T1)GetObject(i));
                }
            }

            return result;
        }

        public override string ToString()
        {
            var result = new StringBuilder();

            // Descriptions has as many entries as BaseDataTypes, since both caches size their
            // arrays from the same properties.
            for (var i = 0; i < Descriptions.Length; i++)
            {
                var value = BaseDataTypes[i] is LocalizedDictionaryDataType
                    ? GetLocalized((byte)i)
                    : GetObject(i);
                result.AppendFormat("\"{0}\" = {1}; ", Descriptions[i], value);
            }

            return result.ToString();
        }
    }
}
