/*
 * Binds a storage key to one row of typed values and keeps two views of it, a byte array and an
 * object array decoded from it, both indexed by an ordered data-type list. The list comes from a
 * per-type cache built from the runtime type's Data-attributed properties. A public Init must run
 * first: it sets the key, then stores bytes (decoded into Data lazily), stores objects (encoded
 * into Bytes at once), or parses strings into both. Subclasses read through Get and GetObject,
 * which check index and type, and write through SetObject; GetBytes re-encodes Data after writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sellerix.ByteParser;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Storage.DataTypes;
using Sellerix.Storage.StorageTypeCache;

namespace Sellerix.Storage
{
    public abstract class DataTypesToBytesBinder
    {
        /// <summary>
        /// Reading this field never throws, unlike SK, so the log calls in Get and SetObject use it
        /// with a null check.
        /// </summary>
        public StorageKey _sk;
        public StorageKey SK
        {
            get
            {
                // SK stays null until one of the public Init overloads assigns it, so any use of
                // SK before that throws here.
                if (_sk == null)
                {
                    throw new InvalidOperationException("DataTypesToBytesBinder is not initialized! SK is null");
                }

                return _sk;
            }
            private set => _sk = value;
        }
        protected byte[] Bytes { get; set; }
        private object[] _data;
        /// <summary>
        /// самозагружаемый список значений
        /// </summary>
        public object[] Data { get => _data ?? (_data = GetData()); private set => _data = value; }

        /// <summary>
        /// Decodes Bytes by the data-type list; null Bytes decode as an empty byte array.
        /// </summary>
        private object[] GetData()
        {
            return ByteParser.Methods.ToObjects(BaseDataTypes, Bytes ?? Array.Empty<byte>());
        }

        /// <summary>
        /// Resolved from the runtime type, so each subclass gets its own property layout; instances
        /// of the same type get the array the cache holds for that type.
        /// </summary>
        public IList<BaseDataType> BaseDataTypes => _baseDataTypes ?? (_baseDataTypes = GetBaseDataTypes(GetType()));

        private IList<object> _defaultValues;

        private BaseDataType[] GetBaseDataTypes(Type type)
        {
            return DataTypeStorageTypeCache.Instance.Get(type);
        }

        /// <summary>
        /// Builds one default object per data type in index order and caches the list, so later
        /// calls return that same list instance.
        /// </summary>
        public IList<object> GetDefaultValues
        {
            get
            {
                if (_defaultValues != null)
                {
                    return _defaultValues;
                }

                _defaultValues = new List<object>(BaseDataTypes.Count);

                foreach (var dataType in BaseDataTypes)
                {
                    _defaultValues.Add(dataType.GetDefaultObject);
                }

                return _defaultValues;
            }
        }

        private IList<BaseDataType> _baseDataTypes;

        private int? _baseDataTypesSize;
        /// <summary>
        /// Sums each data type's Size once; its only use is deciding whether empty byte input is
        /// acceptable, e.g. a layout whose sizes sum to 0.
        /// </summary>
        private int BaseDataTypesSize
        {
            get
            {
                if (_baseDataTypesSize == null)
                {
                    var size = 0;
                    foreach (var dataType in BaseDataTypes)
                    {
                        size += dataType.Size;
                    }

                    _baseDataTypesSize = size;
                }
                return _baseDataTypesSize.Value;
            }
        }

        /// <summary>
        /// Null or empty bytes pass only when the total size is 0; otherwise this warns, returns
        /// false and leaves Bytes as they were.
        /// </summary>
        private bool Init(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                if (BaseDataTypesSize != 0)
                {
                    InternalLog.Log.Warn("DataTypesToBytesBinder.Init - BaseDataTypes.Count == 0");
                    return false;
                }

            // With zero size, null is stored as is, and GetData later treats it as empty.
            Bytes = bytes;

            return true;
        }

        public bool Init(StorageKey storageKey, byte[] bytes)
        {
            // The key is assigned before the bytes are checked, so a false result still leaves SK
            // set.
            SK = storageKey;
            return Init(bytes);
        }

        /// <summary>
        /// Null or empty data passes only when there are no data types; null is then stored as an
        /// empty array before encoding.
        /// </summary>
        private bool Init(object[] data)
        {
            if (data == null || data.Length == 0)
                if (BaseDataTypes.Count != 0)
                {
                    return false;
                }

            Data = data ?? Array.Empty<object>();
            // Encoding right away keeps Bytes matching the new Data.
            DataToBytes();
            return true;
        }

        public bool Init(StorageKey storageKey, object[] data)
        {
            SK = storageKey;
            return Init(data);
        }

        private void Init(string[] strings)
        {
            // The parser returns the decoded objects through the out argument, so both views come
            // from the same strings and there is no failure result.
            Bytes = ByteParser.Methods.ToByteArray(BaseDataTypes, strings, out var data);
            Data = data;
        }

        public void Init(StorageKey storageKey, string[] strings)
        {
            SK = storageKey;
            Init(strings);
        }

        [return: NotNull]
        protected object GetObject(int index)
        {
            // The index must fall inside both the type list and Data, since Data comes from
            // decoding or from the caller and its length is not tied to the list here.
            if (index < 0 || BaseDataTypes.Count <= index || Data.Length <= index)
            {
                throw new IndexOutOfRangeException($"Requested out of bounds storage index for key {SK}, at index {index}");
            }

            var value = Data[index];

            // Each slot's data type decides whether the stored value is acceptable; a failure
            // throws rather than returning a wrong value.
            if (!BaseDataTypes[index].Validate(value))
            {
                throw new InvalidOperationException($"Incorrect data type for key {SK}, at index {index}, requested type {value.GetType().Name}, desired type {BaseDataTypes[index].GetType().Name}.");
            }

            return value;
        }

        [return: NotNull]
        protected abstract string GetLocalized(byte index, int? storageItemVersion = null);

        [return: NotNull]
        protected T Get<T>(byte index)
        {
            var requestedType = typeof(T);

            // Localized-dictionary fields hold no text in Data; a string request is served by
            // GetLocalized instead.
            if (BaseDataTypes[index] is LocalizedDictionaryDataType)
            {
                if (requestedType == typeof(string))
                {
                    return (T)(object)GetLocalized(index);
                }

                InternalLog.Log.Info("DataTypesToBytesBinder.Get - Incorrect cast type for key {0}, at index {1}, cast type {2}, desired type {3}.",
                    _sk?.ToStringFull(), index, requestedType, typeof(string));
            }

            // A mismatched T is only logged at Info level; the cast below decides whether the read
            // succeeds.
            if (BaseDataTypes[index].GetSourceType != requestedType)
            {
                InternalLog.Log.Info("DataTypesToBytesBinder.Get - Incorrect cast type for key {0}, at index {1}, cast type {2}, desired type {3}.",
                    _sk?.ToStringFull(), index, requestedType, BaseDataTypes[index].GetType());
            }

            return (T)GetObject(index);
        }

        /// <summary>
        /// Out-of-range indexes and rejected values are logged and dropped without an exception. A
        /// successful write changes only Data, so Bytes stay as before until GetBytes or
        /// DataToBytes runs.
        /// </summary>
        protected void SetObject(object value, int index)
        {
            if (BaseDataTypes.Count <= index)
            {
                InternalLog.Log.Warn("DataTypesToBytesBinder.SetObject - Requested out of bounds storage index for key {0}, at index {1}, requested type {2}.",
                    _sk?.ToStringFull(), index, value.GetType().Name);
                return;
            }

            if (!BaseDataTypes[index].Validate(value))
            {
                InternalLog.Log.Warn("DataTypesToBytesBinder.SetObject - Incorrect storage type for key {0}, at index {1}, requested type {2}, desired type {3}.",
                    _sk?.ToStringFull(), index, value.GetType().Name, BaseDataTypes[index].GetType().Name);
                return;
            }

            Data[index] = value;
        }

        public bool IsObjectsChanged(object[] newObjects) => IsObjectsChanged(BaseDataTypes, Data, newObjects);

        /// <summary>
        /// Compares slot by slot with each data type's own comparison and stops at the first
        /// change; both arrays need at least as many entries as there are data types.
        /// </summary>
        private static bool IsObjectsChanged(IList<BaseDataType> dataTypes, object[] oldObjects, object[] newObjects)
        {
            for (var i = 0; i < dataTypes.Count; i++)
            {
                if (dataTypes[i].IsObjectsChanged(oldObjects[i], newObjects[i]))
                    return true;
            }

            return false;
        }

        protected void DataToBytes()
        {
            GetBytes();
        }

        public byte[] GetBytes()
        {
            // Re-encodes all of Data and keeps the result as the new Bytes.
            return Bytes = ByteParser.Methods.ToByteArray(BaseDataTypes, Data);
        }
    }
}
