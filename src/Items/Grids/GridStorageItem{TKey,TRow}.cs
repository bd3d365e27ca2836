/*
 * Gives a grid of rows keyed by TKey on top of the untyped GridStorageItem base and its Storage.
 * The key set comes from the subclass's InnerKeys and is cached in Keys. Each key maps to a cached
 * GridStorageKey built from GridKey and the key's byte form from Parse, and InnerSKeys and
 * BaseInnerKeys hold those keys. Rows are read one at a time through Storage.Get, or all at once
 * by InitValues, which fills a typed map and a base map that later lookups prefer. Each lazy field
 * is set once by double-checked locking under its own lock object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sellerix.Extensions;
using Sellerix.Logger;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class GridStorageItem<TKey, TRow> : GridStorageItem, IGridStorageItem<TKey, TRow>
        where TKey : struct
        where TRow : GridRowStorageItem
    {
        /// <summary>
        /// Each lazy field has its own lock, so building one does not wait on building another.
        /// </summary>
        private readonly object _lockObjForKeys = new object();
        private readonly object _lockObjForInnerKeys = new object();
        private readonly object _lockObjForValues = new object();
        private readonly object _lockObjForInnerStorageKeyCache = new object();
        protected HashSet<TKey>? _keys;
        private HashSet<StorageKey>? _baseInnerKeys;
        private HashSet<StorageKey<TKey>>? _innerSKeys;
        private IDictionary<TKey, TRow>? _values;
        private IDictionary<StorageKey, GridRowStorageItem>? _baseValues;
        private Type? _valueType;
        private IDictionary<TKey, GridStorageKey<TKey>>? _innerStorageKeyCache;
        public abstract byte[] Parse(TKey innerKey);
        public abstract TKey Parse(string innerKey);
        public abstract TKey Parse(long innerKey);
        protected abstract IEnumerable<TKey> InnerKeys { get; }

        /// <summary>
        /// By default the count is the size of the cached key set; static grids override it with
        /// their stored count.
        /// </summary>
        public override int Count => Keys.Count;
        /// <summary>
        /// Passed as the first argument of every GridStorageKey this grid builds.
        /// </summary>
        public override byte InnerGridPrimaryKeyLength => 1;

        public virtual HashSet<TKey> Keys
        {
            get
            {
                // Double-checked: the unlocked test skips the lock once the set exists, and the
                // test inside the lock stops two threads that both saw null from building it
                // twice. The set is built once, so later changes in InnerKeys are not seen through
                // Keys.
                if (_keys == null)
                {
                    lock (_lockObjForKeys)
                    {
                        if (_keys == null)
                        {
                            // InnerKeys is used as the set itself when it already is a HashSet,
                            // copied when it is another sequence, and replaced by an empty set
                            // when null; static grids yield an iterator, so their keys are copied.
                            if (InnerKeys is HashSet<TKey> hashSetInnerKeys)
                            {
                                _keys = hashSetInnerKeys;
                            }
                            else if (InnerKeys != null)
                            {
                                _keys = new HashSet<TKey>(InnerKeys);
                            }
                            else
                            {
                                _keys = new HashSet<TKey>();
                            }
                        }
                    }
                }

                return _keys;
            }
        }

        public override HashSet<StorageKey> BaseInnerKeys
        {
            get
            {
                if (_baseInnerKeys != null)
                {
                    return _baseInnerKeys;
                }

                // InitInnerKeys fills both key sets together, so whichever property is read first
                // builds both.
                InitInnerKeys();
                return _baseInnerKeys;
            }
        }

        public HashSet<StorageKey<TKey>> InnerSKeys
        {
            get
            {
                if (_innerSKeys != null)
                {
                    return _innerSKeys;
                }

                InitInnerKeys();
                return _innerSKeys;
            }
        }

        [MemberNotNull(nameof(_innerSKeys))]
        [MemberNotNull(nameof(_baseInnerKeys))]
        private void InitInnerKeys()
        {
            // _baseInnerKeys is set last, so once it is set both sets are.
            if (_baseInnerKeys == null)
            {
                lock (_lockObjForInnerKeys)
                {
                    if (_baseInnerKeys == null)
                    {
                        // Each key of Keys becomes its cached GridStorageKey, so both sets hold
                        // the same key objects.
                        var innerSKeysEnumerable = InnerSKeysEnumerable();

                        if (innerSKeysEnumerable != null)
                        {
                            _innerSKeys = new HashSet<StorageKey<TKey>>(innerSKeysEnumerable);
                            // The base-typed copy lets callers that work with plain StorageKey use
                            // these keys without a cast.
                            _baseInnerKeys = new HashSet<StorageKey>(_innerSKeys);
                        }
                        else
                        {
                            _innerSKeys = new HashSet<StorageKey<TKey>>();
                            _baseInnerKeys = new HashSet<StorageKey>();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazy: GetInnerStorageKey runs for each key only as the HashSet constructor enumerates
        /// the sequence.
        /// </summary>
        private IEnumerable<StorageKey<TKey>> InnerSKeysEnumerable()
        {
            foreach (var key in Keys)
            {
                yield return GetInnerStorageKey(key);
            }
        }

        public IDictionary<TKey, TRow> Values
        {
            get
            {
                if (_values != null)
                {
                    return _values;
                }

                // The first read loads every row of the grid in one bulk call.
                InitValues();
                return _values;
            }
        }

        public override IDictionary<StorageKey, GridRowStorageItem> BaseValues
        {
            get
            {
                if (_baseValues != null)
                {
                    return _baseValues;
                }

                InitValues();
                return _baseValues;
            }
        }

        [MemberNotNull(nameof(_values))]
        [MemberNotNull(nameof(_baseValues))]
        public override void InitValues()
        {
            // The rows are loaded in one bulk read and kept from then on. Rows stored later are
            // not seen by Values. _baseValues is set last, so once it is set both maps are.
            if (_baseValues == null)
            {
                lock (_lockObjForValues)
                {
                    if (_baseValues == null)
                    {
                        // The bulk read asks for exactly the keys in BaseInnerKeys, so its result
                        // matches the grid's key set at that moment.
                        var allRows = GetAllRows(BaseInnerKeys);
                        if (allRows.Any())
                        {
                            // Each returned key must be a StorageKey<TKey> and each row a TRow, or
                            // the cast throws; the typed map is keyed by the inner key, the base
                            // map by the storage key itself.
                            _values = allRows.ToDictionary(
                                x => ((StorageKey<TKey>) x.Key).InnerKey,
                                x => (TRow) x.Value
                            );
                            _baseValues = allRows.ToDictionary(
                                x => (StorageKey) x.Key,
                                x => (GridRowStorageItem) x.Value
                            );
                        }
                        else
                        {
                            // An empty result still leaves both maps non-null, so later reads do
                            // not trigger another load.
                            _values = new Dictionary<TKey, TRow>();
                            _baseValues = new Dictionary<StorageKey, GridRowStorageItem>();
                        }
                    }
                }
            }
        }

        public sealed override StorageKey GetInnerStorageKey(string key) => GetStorageKey(key);
        public sealed override StorageKey GetInnerStorageKey(long key) => GetStorageKey(key);

        /// <summary>
        /// Computed once and cached; this is the type passed to GetDefault and GetAll.
        /// </summary>
        public override Type ValueType => _valueType ?? (_valueType = typeof(TRow));

        public bool ContainsInnerKey(TKey innerKey) => Keys.Contains(innerKey);

        public TRow Get(TKey key)
        {
            // A key outside Keys gets whatever Storage.GetDefault returns for its storage key, the
            // row type and Version, instead of a stored row.
            if (!ContainsInnerKey(key))
            {
                InternalLog.Log.ByLevel(LogLevel.Debug, "Grid '{0}' not contains key '{1}', return default.", GetType().Name, key);
                return (TRow) Storage.GetDefault(GetInnerStorageKey(key), ValueType, Version);
            }

            // The loaded map is consulted only after InitValues has run; before that each row is
            // read on its own. A key that is in Keys but missing from the map falls through to a
            // single-row read.
            if (_values != null)
            {
                if (Values.TryGetValue(key, out var value))
                {
                    return value;
                }

                InternalLog.Log.ByLevel(LogLevel.Debug, "Strange situation. Grid '{0}' not found in values by key '{1}'.", GetType().Name, key);
            }
            return GetRow(GetInnerStorageKey(key));
        }

        public bool TryGet(TKey key, [NotNullWhen(true)] out TRow? value)
        {
            // Unlike Get, an unknown key gives false rather than a default row.
            if (!ContainsInnerKey(key))
            {
                value = null;
                return false;
            }

            // Once rows are loaded, the map decides the result; otherwise true is returned with
            // whatever GetRow reads.
            if (_values != null)
            {
                return Values.TryGetValue(key, out value);
            }

            value = GetRow(GetInnerStorageKey(key));
            return true;
        }

        /// <summary>
        /// A long key is parsed to TKey first, so it takes the same checked path as Get(TKey).
        /// </summary>
        public override GridRowStorageItem Get(long key) => Get(Parse(key));
        protected override GridRowStorageItem Get(StorageKey key) => GetRow(key);

        /// <summary>
        /// A string key goes straight to storage, without the Keys check that Get(TKey) makes.
        /// </summary>
        public TRow Get(string key) => GetRow(GetStorageKey(key));

        private TRow GetRow(StorageKey key) => Storage.Get<TRow>(key, Version);

        /// <summary>
        /// The key set is copied into a set of IStorageKey, the type Storage.GetAll takes.
        /// </summary>
        private Dictionary<IStorageKey, IBaseStorageItem> GetAllRows(HashSet<StorageKey> keys) => Storage.GetAll(new HashSet<IStorageKey>(keys), ValueType, Version);

        private Dictionary<TKey, TRow> GetAllInnerRows(IEnumerable<StorageKey<TKey>> keys) => Storage.GetAllInner<TKey, TRow>(new HashSet<IStorageKey>(keys), Version);

        /// <summary>
        /// Equal keys map to the same cached GridStorageKey object, so a key repeated in the input
        /// enters the request set once.
        /// </summary>
        public IEnumerable<TRow> Get(IEnumerable<TKey> keys) => Storage.Get<TRow>(new HashSet<IStorageKey>(keys.Select(x => GetInnerStorageKey(x))), Version);
        public IEnumerable<TRow> Get(IEnumerable<string> keys) => Storage.Get<TRow>(new HashSet<IStorageKey>(keys.Select(x => GetStorageKey(x))), Version);

        public GridStorageKey<TKey> GetInnerStorageKey(TKey innerKey)
        {
            // The cache is created lazily under a lock; after that, a key that is not yet cached
            // is built and stored, and later calls for that key return the stored object.
            if (_innerStorageKeyCache == null)
            {
                lock (_lockObjForInnerStorageKeyCache)
                {
                    if (_innerStorageKeyCache == null)
                    {
                        _innerStorageKeyCache = new System.Collections.Concurrent.ConcurrentDictionary<TKey, GridStorageKey<TKey>>();
                    }
                }
            }

            if (!_innerStorageKeyCache.ContainsKey(innerKey))
            {
                _innerStorageKeyCache[innerKey] = CreateGridStorageKey(innerKey);
            }

            return _innerStorageKeyCache[innerKey];
        }

        /// <summary>
        /// Combines the key length 1, the inner key, GridKey and the key's byte form from Parse;
        /// for a ByteStaticGSI key 5, that byte form is {5}.
        /// </summary>
        private GridStorageKey<TKey> CreateGridStorageKey(TKey innerKey) => new GridStorageKey<TKey>(InnerGridPrimaryKeyLength, innerKey, GridKey, Parse(innerKey));

        /// <summary>
        /// Reads the grid's Data, loads all rows in bulk and then reads each row's Data; the
        /// discards keep only the side effects of the getters.
        /// </summary>
        public override void PreLoad()
        {
            _ = Data;
            InitValues();
            foreach (var row in Values)
            {
                _ = row.Value.Data;
            }
        }

        /// <summary>
        /// String and long keys are parsed to TKey first, so they share the cache with TKey keys.
        /// </summary>
        private GridStorageKey<TKey> GetStorageKey(string innerKey) => GetInnerStorageKey(Parse(innerKey));
        private GridStorageKey<TKey> GetStorageKey(long innerKey) => GetInnerStorageKey(Parse(innerKey));
    }
}
