/*
 * Checks StorageInstance reads over the in-memory Store: single gets with caching, and default
 * items for missing or unloadable bytes. It also covers type checks, batch reads by key set,
 * preloading grids, and removal. Each test starts a new Store, and the last one drives the same
 * operations through the static Storage, setting its language, version and instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sellerix.Storage.Interfaces.Items;
using Sellerix.Storage.Items.Grids;
using Xunit;

namespace Sellerix.Storage.Tests
{
    public class StorageInstanceTests
    {
        private static readonly ProductGrid Grid = new ProductGrid();
        /// <summary>
        /// Inner keys 1 to 4 of ProductGrid; Salt is never saved here, so it always reads as a
        /// missing item.
        /// </summary>
        private static readonly StorageKey Tea = Grid.GetInnerStorageKey(1), Milk = Grid.GetInnerStorageKey(2), Salt = Grid.GetInnerStorageKey(3), Rice = Grid.GetInnerStorageKey(4);

        /// <summary>
        /// Builds the key set that GetAll and GetAllInner take.
        /// </summary>
        private static ISet<IStorageKey> Keys(params StorageKey[] keys) => new HashSet<IStorageKey>(keys);

        [Fact]
        public void GetLoadsAnItemAndCachesItPerVersion()
        {
            var store = new Store();
            store.Save<ProductRow>(Tea, 2, "Tea", 12, Color.Green, null);

            // The row is saved at version 2 and asked for at 3; the item reports its stored
            // Version, 2.
            var tea = store.Instance.Get<ProductRow>(Tea, 3);
            Assert.Equal(("Tea", 2), (tea.Name, tea.Version));
            Assert.Same(tea, store.Instance.Get<ProductRow>(Tea, 3));
            // The same object is expected for a later version, and even after persistence is
            // cleared, so these reads come from the cache.
            Assert.Same(tea, store.Instance.Get<ProductRow>(Tea, 5));
            store.Persistence.Clear();
            Assert.Same(tea, store.Instance.Get<ProductRow>(Tea, 5));
        }

        [Fact]
        public void NothingStoredGivesACachedDefaultAndFailedBytesAnUncachedOne()
        {
            var store = new Store();
            // With nothing stored, the default row has an empty Name and Version 0, and it is
            // cached.
            var none = store.Instance.Get<ProductRow>(Milk, 1);
            Assert.Equal(("", 0), (none.Name, none.Version));
            Assert.Same(none, store.Instance.Get<ProductRow>(Milk, 1));

            // Empty bytes fail to load, so a default is returned and the failure logged. That
            // default is not cached, so a later save at the same version is read.
            store.Persistence.Save(Tea, 1, Array.Empty<byte>());
            Assert.Equal("", store.Instance.Get<ProductRow>(Tea, 1).Name);
            Assert.Contains(store.Log.Messages, x => x.StartsWith("Storage.Get can't instantiate<ProductRow>"));
            store.Save<ProductRow>(Tea, 1, "Tea", 12, Color.Green, null);
            Assert.Equal("Tea", store.Instance.Get<ProductRow>(Tea, 1).Name);
        }

        [Fact]
        public void TypesThatAreNotConcreteItemsAreRefusedBeforeLoading()
        {
            // Persistence and cache are null: the type checks must throw before any loading, and
            // empty key sets must return empty without touching either.
            var instance = new StorageInstance(null, null, new Recorder());
            Assert.Throws<ArgumentException>(() => instance.Get(Tea, typeof(string), 1));
            Assert.Throws<ArgumentException>(() => instance.GetAll(Keys(Tea), typeof(GridRowStorageItem), 1));
            Assert.Empty(instance.GetAll(Keys(), typeof(ProductRow), 1));
            Assert.Empty(instance.GetAllInner<byte, ProductRow>(Keys(), 1));
        }

        [Fact]
        public void GetAllMixesCachedLoadedMissingAndFailedKeys()
        {
            var store = new Store();
            store.Save<ProductRow>(Tea, 1, "Tea", 12, Color.Green, null);
            store.Save<ProductRow>(Milk, 1, "Milk", 7, Color.Red, null);
            store.Persistence.Save(Rice, 1, Array.Empty<byte>());
            var tea = store.Instance.Get<ProductRow>(Tea, 1);

            // Tea comes from the cache and Milk is loaded. Salt has nothing stored and Rice's
            // empty bytes fail, so both give default rows.
            var all = store.Instance.GetAll(Keys(Tea, Milk, Salt, Rice), typeof(ProductRow), 1);
            Assert.Same(tea, all[Tea]);
            Assert.Equal(new[] { "Tea", "Milk", "", "" }, new[] { Tea, Milk, Salt, Rice }.Select(x => ((ProductRow)all[x]).Name));

            store.Save<ProductRow>(Rice, 1, "Rice", 3, Color.None, null);
            // GetAllInner keys its results by inner byte. Rice, now saved, is read even though its
            // earlier failed load was at the same version.
            var inner = store.Instance.GetAllInner<byte, ProductRow>(Keys(Tea, Salt, Rice), 1);
            Assert.Same(tea, inner[1]);
            Assert.Equal(("", "Rice"), (inner[3].Name, inner[4].Name));
        }

        [Fact]
        public void GetDefaultReturnsTheItemTheCacheKeeps()
        {
            var store = new Store();
            var first = store.Instance.GetDefault(Salt, typeof(ProductRow), 1);
            // A second GetDefault for the same key, type and version returns the same object.
            Assert.Same(first, store.Instance.GetDefault(Salt, typeof(ProductRow), 1));
        }

        [Fact]
        public void PreLoadGoesOnPastAGridTypeThatFails()
        {
            var store = new Store();
            store.SaveGrid<ProductGrid>(1, (byte)2);
            store.Save<ProductRow>(Tea, 1, "Tea", 12, Color.Green, null);

            // The string type fails and is logged as "Grid type=String". ProductGrid after it
            // still loads, and its row Tea is expected to be served after persistence is cleared.
            store.Instance.PreLoadGSI(new[] { typeof(string), typeof(ProductGrid) }, 1);
            store.Persistence.Clear();

            Assert.Equal("Tea", store.Instance.GetGrid<ProductGrid>(1).Values[1].Name);
            Assert.Contains(store.Log.Messages, x => x.Contains("Grid type=String"));
        }

        [Fact]
        public void RemoveAndClearDropCacheAndPersistence()
        {
            var store = new Store();
            store.Save<ProductRow>(Tea, 1, "Tea", 12, Color.Green, null);
            store.Save<ProductRow>(Milk, 1, "Milk", 7, Color.Red, null);
            store.Instance.Get<ProductRow>(Tea, 1);

            // Remove takes raw keys. Tea then reads as default even at version 2, while Milk still
            // loads; after Clear, Milk is gone from both cache and persistence.
            store.Instance.Remove(new[] { Tea.Key });
            Assert.Equal(("", "Milk"), (store.Instance.Get<ProductRow>(Tea, 2).Name, store.Instance.Get<ProductRow>(Milk, 2).Name));
            store.Instance.Clear();
            Assert.Equal("", store.Instance.Get<ProductRow>(Milk, 2).Name);
        }

        [Fact]
        public async Task StaticStorageServesTheInstanceItWasGiven()
        {
            var store = new Store();
            // With a null language, reading Storage.Language throws.
            Storage.Init(store.Instance, null);
            Assert.Throws<InvalidOperationException>(() => Storage.Language);
            Storage.Init(store.Persistence, store.Cache, store.Log, "RU");
            // The value set inside Task.Run is not seen here after the await; the asserted EN is
            // the assignment's own value.
            Assert.Equal("EN", await Task.Run(() => Storage.Language = "EN"));
            Assert.Equal("RU", Storage.Language);

            store.SaveGrid<ProductGrid>(1, (byte)2);
            store.Save<ProductRow>(Tea, 1, "Tea", 12, Color.Green, null);
            // Static calls that take no version use Storage.Version.
            Storage.Version = 1;
            Storage.PreLoadGSI(new[] { typeof(ProductGrid) });
            Assert.Equal("Tea", Storage.GetGrid<ProductGrid>().Get(1).Name);
            Assert.Equal(2, ((ProductGrid)Storage.GetGrid(typeof(ProductGrid), null)).Count);

            // Removing the grid's key leaves a grid with Count 0, and after Clear a read at
            // version 2 finds no Tea row.
            Storage.Remove(new[] { Grid.GridSK.Key });
            Assert.Equal(0, Storage.GetGrid<ProductGrid>().Count);
            Storage.Clear();
            Storage.Version = 2;
            Assert.Equal("", Storage.GetGrid<ProductGrid>().Get(1).Name);
        }
    }
}
