/*
 * Loads storage items by key, builds them with their parameterless constructor, fills them from
 * persisted bytes, and keeps every cached object in an instance cache keyed by key and version.
 * Get checks the cache under the storage version first. It then resolves the item version from
 * persistence and checks again under that version. GetAll and GetAllInner fetch all versions, and
 * then all byte values, in one persistence call each. Keys with no stored data, or whose data
 * fails to initialize, get a default instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.Interfaces.Items.Grids;
using Sellerix.Storage.StorageTypeCache;

namespace Sellerix.Storage
{
    public class StorageInstance : IStorageItemInstance
    {
        private readonly IStoragePersistence _persistence;
        private readonly IStorageInstanceCache _instanceCache;
        private readonly ILogger<StorageInstance> _log;

        public StorageInstance(IStoragePersistence persistence, IStorageInstanceCache instanceCache, ILogger<StorageInstance> log)
        {
            _persistence = persistence;
            _instanceCache = instanceCache;
            _log = log;
        }

        public string Language
        {
            get => Storage.Language;
        }

        public T GetGrid<T>(int storageVersion) where T : IGridStorageItem
        {
            // The grid key comes from a per-type cache, so the grid type is normally constructed
            // only once to learn its key.
            var key = GridKeyCache.GetGridSKFromCache<T>();
            return this.Get<T>(key, storageVersion);
        }

        public IGridStorageItem GetGrid(Type t, int storageVersion, int? storageItemVersion)
        {
            var key = GridKeyCache.GetGridSKFromCache(t);
            return (IGridStorageItem) Get(key, t, storageVersion, storageItemVersion);
        }

        public T Get<T>(IStorageKey key, int storageVersion, int? storageItemVersion = null) where T: IBaseStorageItem
        {
            return (T) Get(key, typeof(T), storageVersion, storageItemVersion);
        }

        public IBaseStorageItem Get(IStorageKey key, Type t, int storageVersion, int? storageItemVersion = null)
        {
            CheckType(t, "Get");
            // A hit under the storage version returns at once, without asking persistence for the
            // item version.
            if (_instanceCache.TryGetInstance(key, storageVersion, out var instance)) return instance;
            
            IBaseStorageItem gridVersionInstance;
            
            // Null or 0 means unspecified, and the item version is then read from persistence;
            // below, a resolved 0 means nothing is stored.
            if (storageItemVersion == null || storageItemVersion == 0)
                storageItemVersion = _persistence.GetVersion(key, storageVersion);

            // Another storage version may already have loaded the same item version. Example: item
            // version 7 was cached via storage version 3, and a request for storage version 4 that
            // resolves to 7 reuses that object and adds a (key, 4) entry.
            if (_instanceCache.TryGetInstance(key, storageItemVersion.Value, out gridVersionInstance))
            {
                _instanceCache.Add(key, storageVersion, gridVersionInstance);
                return gridVersionInstance;
            }

            if (_log.IsEnabled(LogLevel.Debug))
                _log.LogDebug("Storage Get instantiate: {0}, storageItemVersion = {1}, storageVersion = {2}", 
                    key.ToStringFull(), 
                    storageItemVersion, 
                    storageVersion);
            
            // Needs a public parameterless constructor; CheckType has already rejected abstract
            // types and types not implementing IBaseStorageItem.
            var newInstance = (IBaseStorageItem)Activator.CreateInstance(t);
            
            if (storageItemVersion != 0)
            {
                byte[] value = _persistence.LoadKey(key, storageItemVersion.Value);
                
                if (newInstance.Init(key, value, storageItemVersion.Value, this, _log))
                {
                    _instanceCache.Add(key, storageItemVersion.Value, newInstance);
                    _instanceCache.Add(key, storageVersion, newInstance);
                    return newInstance;
                }
                _log.LogError("Storage.Get can't instantiate<{0}>: key = '{1}', storageItemVersion = {2}, value = [{3}].", 
                    t.Name, 
                    key.ToStringFull(),
                    storageItemVersion, value);
            }

            // Here the item version is 0 when nothing is stored, or the persisted version when
            // initializing from bytes failed.
            newInstance.Init(key, storageItemVersion.Value, this, _log);
            
            // Only the nothing-stored default is cached; a default built after a failed byte Init
            // is returned uncached, so the next call tries the load again.
            if (storageItemVersion == 0)
            {
                _instanceCache.Add(key, storageItemVersion.Value, newInstance);
                _instanceCache.Add(key, storageVersion, newInstance);
                return newInstance;
            }

            return newInstance;
        }

        public IBaseStorageItem GetDefault(IStorageKey key, Type t, int storageVersion)
        {
            var newInstance = (IBaseStorageItem)Activator.CreateInstance(t);
            newInstance.Init(key, storageVersion, this, _log);
            // Persistence is not consulted; the value returned by the cache's Add is what the
            // caller gets.
            return _instanceCache.Add(key, storageVersion, newInstance);
        }

        public IEnumerable<T> Get<T>(ISet<IStorageKey> keys, int storageVersion) where T: IBaseStorageItem
        {
            return GetAll(keys, typeof(T), storageVersion).Select(x => (T)x.Value);
        }

        public Dictionary<IStorageKey, IBaseStorageItem> GetAll(ISet<IStorageKey> keys, Type t, int storageVersion)
        {
            CheckType(t, "GetAll");
            Dictionary<IStorageKey, IBaseStorageItem> instances = new Dictionary<IStorageKey, IBaseStorageItem>();
            if (keys.Count == 0) return instances;
            
            // Keys missing from this result skip both the cache pass and the byte load, and they
            // end up with a default instance.
            IDictionary<IStorageKey, int> versions = _persistence.GetVersions(keys, storageVersion);
            
            // From the cache
            foreach (var key in keys)
                if (versions.TryGetValue(key, out var vs))
                    if (_instanceCache.TryGetInstance(key, vs, out var instance))
                    {
                        instances.Add(key, instance);
                        // Removing a cache hit from versions keeps it out of the LoadKeys request
                        // below.
                        versions.Remove(key);
                    }

            ISet<IStorageKey> remaining = new HashSet<IStorageKey>(keys.Except(instances.Keys));
            if (remaining.Count <= 0) return instances;

            foreach (KeyValuePair<IStorageKey, byte[]> item in _persistence.LoadKeys(versions))
            {
                var newInstance = (IBaseStorageItem)Activator.CreateInstance(t);
                IStorageKey key = item.Key;
                // Entries whose item version is 0, or that are absent from versions, are skipped
                // here and handled by the default loop.
                if (versions.TryGetValue(key, out var vs))
                if (vs != 0)
                {
                    if (_log.IsEnabled(LogLevel.Debug))
                        _log.LogDebug("Storage Get instantiate: {0}, storageItemVersion = {1}, storageVersion = {2}", 
                            key.ToStringFull(),
                            vs,
                            storageVersion);
                    
                    var value = item.Value;
                
                    if (newInstance.Init(key, value, vs, this, _log))
                    {
                        // Only successfully initialized items are stored, under their item version
                        // rather than the storage version.
                        instances.Add(key, _instanceCache.Add(key, vs, newInstance));
                        continue;
                    }
                    
                    // This object is discarded; its key stays out of instances, so the loop below
                    // gives it a new default instance.
                    newInstance.Init(key, vs, this, _log);
                    
                    _log.LogError("Storage.GetAll can't instantiate<{3}>: {0}, storageItemVersion = {1}, value = [{2}].", 
                        key.ToStringFull(),
                        vs, 
                        value,
                        t.Name);
                }
            }

            // Example: keys A, B and C, with A cached, B loaded and C at version 0. Remaining is
            // {B, C} before this line and {C} after it, so only C gets a default.
            remaining.ExceptWith(instances.Keys);
            foreach (var key in remaining)
            {
                if (_log.IsEnabled(LogLevel.Debug))
                    _log.LogDebug("Storage Get instantiate: {0}, storageItemVersion = {1}, storageVersion = {2}", 
                        key.ToStringFull(),
                        0,
                        storageVersion);
                
                var newInstance = (IBaseStorageItem)Activator.CreateInstance(t);
                newInstance.Init(key, storageVersion, this, _log);
                // Defaults are initialized with the storage version but cached under version 0.
                instances.Add(key, _instanceCache.Add(key, 0, newInstance));
            }
            
            return instances;
        }
        
        /// <summary>
        /// Works like GetAll, but keys results by each key's inner key. Every key must implement
        /// IStorageKey&lt;TKey&gt;, or the cast throws InvalidCastException. Two keys with the same
        /// inner key make Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<TKey, T> GetAllInner<TKey, T>(ISet<IStorageKey> keys, int storageVersion) where TKey: struct where T: IBaseStorageItem
        {
            var t = typeof(T);
            CheckType(t, $"GetAllInner<{typeof(TKey)}, {typeof(T)}>");
            Dictionary<TKey, T> instances = new Dictionary<TKey, T>();
            if (keys.Count == 0) return instances;
            
            IDictionary<IStorageKey, int> versions = _persistence.GetVersions(keys, storageVersion);
            // Served keys are tracked here because instances is keyed by inner keys and cannot be
            // subtracted from the key set directly.
            IList<IStorageKey> alreadyLoaded = new List<IStorageKey>();
            
            // From the cache
            foreach (var key in keys)
                if (versions.TryGetValue(key, out var vs))
                    if (_instanceCache.TryGetInstance(key, vs, out var instance))
                    {
                        instances.Add(((IStorageKey<TKey>)key).InnerKey, (T)instance);
                        versions.Remove(key);
                        alreadyLoaded.Add(key);
                    }

            ISet<IStorageKey> remaining = new HashSet<IStorageKey>(keys.Except(alreadyLoaded));
            // Cleared once remaining is built, so it then collects only the keys loaded from bytes
            // in the next loop.
            alreadyLoaded.Clear();
            if (remaining.Count <= 0) return instances;

            foreach (KeyValuePair<IStorageKey, byte[]> item in _persistence.LoadKeys(versions))
            {
                var newInstance = (T)Activator.CreateInstance(t);
                IStorageKey key = item.Key;
                if (versions.TryGetValue(key, out var vs))
                    if (vs != 0)
                    {
                        if (_log.IsEnabled(LogLevel.Debug))
                            _log.LogDebug("Storage Get instantiate: {0}, storageItemVersion = {1}, storageVersion = {2}", 
                                key.ToStringFull(),
                                vs,
                                storageVersion);
                    
                        var value = item.Value;
                
                        if (newInstance.Init(key, value, vs, this, _log))
                        {
                            instances.Add(((IStorageKey<TKey>)key).InnerKey, _instanceCache.Add(key, vs, newInstance));
                            alreadyLoaded.Add(key);
                            continue;
                        }
                    
                        newInstance.Init(key, vs, this, _log);
                    
                        _log.LogError("Storage.GetAll can't instantiate<{3}>: {0}, storageItemVersion = {1}, value = [{2}].", 
                            key.ToStringFull(),
                            vs, 
                            value,
                            t.Name);
                    }
            }

            remaining.ExceptWith(alreadyLoaded);
            foreach (var key in remaining)
            {
                if (_log.IsEnabled(LogLevel.Debug))
                    _log.LogDebug("Storage Get instantiate: {0}, storageItemVersion = {1}, storageVersion = {2}", 
                        key.ToStringFull(),
                        0,
                        storageVersion);

                T newInstance = (T)Activator.CreateInstance(t);
                newInstance.Init(key, storageVersion, this, _log);
                instances.Add(((IStorageKey<TKey>)key).InnerKey, _instanceCache.Add(key, 0, newInstance));
            }
            
            return instances;
        }
        
        public void PreLoadGSI(IEnumerable<Type> gridTypes, int storageVersion)
        {
            // Grids load in parallel, and a failure for one type is logged without stopping the
            // others. The call returns only after every type has finished.
            Parallel.ForEach(gridTypes, type => 
            {
                try
                {
                    // A null item version makes Get resolve it from persistence before PreLoad
                    // runs on the grid.
                    GetGrid(type, storageVersion, null).PreLoad();
                }
                catch (Exception e)
                {
                    _log.LogError("Storage.PreLoad parallel task failed. Grid type={0}. Exception: {1}", type.Name, e);
                }
            });
        }
        
        
        private static bool CheckType(Type t, string methodName)
        {
            if (!typeof(IBaseStorageItem).IsAssignableFrom(t))
                throw new ArgumentException("Type - " + t.Name + " must inherit from 'IBaseStorageItem'.", nameof(t));

            if (t.IsAbstract)
                throw new ArgumentException("Type - " + t.Name + " can't be abstract.", nameof(t));
            return true;
        }
        
        public void Remove(IEnumerable<long> keys)
        {
            foreach (var key in keys)
            {
                // Each key leaves the cache before persistence; these keys are long values, unlike
                // the IStorageKey objects used by the load methods.
                _instanceCache.TryRemove(key);
                _persistence.Remove(key);
            }
        }
        
        public void Clear()
        {
            _instanceCache.Clear();
            _persistence.Clear();
        }

        public void Set(IDictionary<long, byte[]> updated, int storageVersion) => throw new NotImplementedException();
    }
}
