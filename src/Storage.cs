/*
 * Keeps a process-wide static entry point to one storage item instance, plus ambient version and
 * language values that flow with each async call chain through AsyncLocal. Init must run before
 * any grid, remove, clear or preload call, because every static method forwards to the stored
 * instance, and reading it throws until it is set. The grid and preload methods pass the ambient
 * Version as the storage version. ObsoleteStorageContext exposes the same ambient values through
 * the context interface.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage
{
    [Obsolete]
    internal class ObsoleteStorageContext : IStorageContext
    {
        /// <summary>
        /// Only version and language are served, both read from the static Storage values; asking
        /// for the branch id throws.
        /// </summary>
        public int BranchId => throw new NotImplementedException();
        public int BranchVersion => Storage.Version;
        public string Language => Storage.Language;
    }
    
    public class Storage
    {
        private static IStorageItemInstance _storageInstance;
        private static IStorageItemInstance StorageInstance
        {
            // Throws until Init has assigned an instance, so static calls made before start-up
            // fail with this message.
            get => _storageInstance ?? throw new Exception("Storage: StorageInstance not set.");
            set => _storageInstance = value;
        }

        [Obsolete]
        private static readonly AsyncLocal<int> VersionAsyncLocal = new AsyncLocal<int>();
        
        [Obsolete]
        public static int Version { get => VersionAsyncLocal.Value; set => VersionAsyncLocal.Value = value; }
        
        private static readonly AsyncLocal<string> LanguageAsyncLocal = new AsyncLocal<string>();
        private static string _defaultLanguage;
        public static string Language
        {
            // The first read in a flow that has no language copies the default into that flow's
            // AsyncLocal, so later reads there skip the fallback; before Init has set a default
            // this throws InvalidOperationException.
            get => LanguageAsyncLocal.Value ?? (LanguageAsyncLocal.Value = _defaultLanguage ?? throw new InvalidOperationException("Default Language not set"));
            set => LanguageAsyncLocal.Value = value;
        }

        [Obsolete("Use method Init(IStorageItemInstance storageInstance, string defaultLanguage)")]
        public static void Init(IStoragePersistence persistence, IStorageInstanceCache instanceCache, ILogger<StorageInstance> log, string defaultLanguage = "EN")
            => Init(new StorageInstance(persistence, instanceCache, log), defaultLanguage);

        public static void Init(IStorageItemInstance storageInstance, string defaultLanguage = "EN")
        {
            StorageInstance = storageInstance;
            // Calling Init again replaces both the instance and the default language for all later
            // callers.
            _defaultLanguage = defaultLanguage;
        }
        
        [Obsolete("Use - 'IStorageItemInstance' object from DI with method 'GetGrid<T>(int storageVersion)'")]
        public static T GetGrid<T>() where T : IGridStorageItem
            => StorageInstance.GetGrid<T>(Version);

        [Obsolete("Use - 'IStorageItemInstance' object from DI with method 'GetGrid(Type t, int storageVersion, int? storageItemVersion)'")]
        public static IGridStorageItem GetGrid(Type t, int? storageItemVersion) 
            => StorageInstance.GetGrid(t, Version, storageItemVersion);

        [Obsolete("Use - 'IStorageItemInstance' object from DI with method 'Remove()'")]
        public static void Remove(IEnumerable<long> keys) => StorageInstance.Remove(keys);

        [Obsolete("Use - 'IStorageItemInstance' object from DI with method 'Clear()'")]
        public static void Clear() => StorageInstance.Clear();
        
        [Obsolete("Use - 'IStorageItemInstance' object from DI with method 'PreLoadGSI(IEnumerable<Type> gridTypes, int storageVersion)'")]
        public static void PreLoadGSI(IEnumerable<Type> gridTypes) => StorageInstance.PreLoadGSI(gridTypes, Version);
    }
}
