/*
 * Checks the grid items over an in-memory Store: each test saves a grid record and its rows at a
 * version, rereads the grid through StorageInstance.GetGrid, and looks rows up by typed, string,
 * long and array keys. Static grids are saved with a count of keys, dynamic grids with the key
 * list itself, and the enum grid with neither. Count changes, key changes and byte round trips are
 * checked on grids built directly. The last test reads grids through GsiInstance and
 * GsiMappingService for a context's version.
 */
using System;
using System.Linq;
using Sellerix.Storage.Items;
using Sellerix.Storage.Items.Grids;
using Xunit;

namespace Sellerix.Storage.Tests
{
    public class GridTests
    {
        [Fact]
        public void GridIsFoundByItsType()
        {
            var store = new Store();
            // The grid record is saved with the single byte 3, which the test expects back as both
            // Count and LastKey. It reads the grid through the generic GetGrid and through the
            // Type-based overload with a null last argument.
            store.SaveGrid<ProductGrid>(1, (byte)3);

            Assert.Equal(3, store.Instance.GetGrid<ProductGrid>(1).Count);
            Assert.Equal(3, ((ProductGrid)store.Instance.GetGrid(typeof(ProductGrid), 1, null)).LastKey);
        }

        [Fact]
        public void StaticGridReadsItsRowsByEveryKindOfKey()
        {
            var store = new Store();
            var grid = store.SaveGrid<ProductGrid>(1, (byte)2);
            // Rows are saved under keys the grid itself builds from each inner key. The grid is
            // then reread from the store so that its rows are looked up through it.
            store.Save<ProductRow>(grid.GetInnerStorageKey(1), 1, "Tea", 12, Color.Green, null);
            store.Save<ProductRow>(grid.GetInnerStorageKey(2), 1, "Milk", 7, Color.Red, null);
            grid = store.Instance.GetGrid<ProductGrid>(1);

            Assert.Equal("Milk", grid.Get(2).Name);
            Assert.True(grid.TryGet(1, out var tea));
            Assert.Equal("Tea", tea.Name);
            Assert.Equal("Milk", grid.Get("2").Name);
            // Get with a long returns the base row type, hence the cast.
            Assert.Equal("Tea", ((ProductRow)grid.Get(1L)).Name);
            // The order of array lookups isn't relied on, so names are sorted before comparing.
            Assert.Equal(new[] { "Milk", "Tea" }, grid.Get(new byte[] { 1, 2 }).Select(x => x.Name).OrderBy(x => x));
            Assert.Equal(new[] { "Milk", "Tea" }, grid.Get(new[] { "1", "2" }).Select(x => x.Name).OrderBy(x => x));
            Assert.Equal(new[] { "Tea", "Milk" }, new byte[] { 1, 2 }.Select(x => grid.Values[x].Name));
            Assert.True(grid.TryGet(2, out _));

            // The grid was saved with 2, so key 3 lies outside it: TryGet fails and yields null,
            // while Get still returns a default row whose Name is empty.
            Assert.False(grid.ContainsInnerKey(3));
            Assert.False(grid.TryGet(3, out var missing));
            Assert.Null(missing);
            Assert.Equal("", grid.Get(3).Name);
        }

        [Fact]
        public void StaticGridCountChangesAtItsEnd()
        {
            var grid = new ProductGrid();
            grid.Init((StorageKey)grid.GridSK, new object[] { (byte)2 });
            // Worked count: 2 from Init, plus 3 from AddLast, less 1 from DeleteLast gives 4.
            grid.AddLast(3);
            grid.DeleteLast();
            Assert.Equal(4, grid.Count);
            // 4 − 5 would be −1; the reread grid is expected to hold 0 for both Count and LastKey
            // and to have no keys.
            grid.ChangeCount(-5);

            var read = new ProductGrid();
            read.Init((StorageKey)grid.GridSK, grid.GetBytes());
            Assert.Equal((0, 0), (read.Count, read.LastKey));
            Assert.Empty(read.Keys);
        }

        [Fact]
        public void StaticGridsOfOtherKeyTypes()
        {
            var store = new Store();
            // SaveRows gives the i-th key the value 100 + i, so key 2 of each grid holds 101.
            store.SaveRows(store.SaveGrid<ShortGrid>(1, (short)2), 1, (short)1, (short)2);
            store.SaveRows(store.SaveGrid<UShortGrid>(1, (ushort)2), 1, (ushort)1, (ushort)2);
            store.SaveRows(store.SaveGrid<PairGrid>(1, (byte)2), 1, ((byte)1, (byte)10), ((byte)2, (byte)20));

            var shorts = store.Instance.GetGrid<ShortGrid>(1);
            var ushorts = store.Instance.GetGrid<UShortGrid>(1);
            var pairs = store.Instance.GetGrid<PairGrid>(1);
            Assert.Equal(new short[] { 1, 2 }, shorts.Keys);
            Assert.Equal((101, 101), (shorts.Get("2").Value, ((Row<ShortGrid>)shorts.Get(2L)).Value));
            Assert.Equal((101, 101), (ushorts.Get("2").Value, ((Row<UShortGrid>)ushorts.Get(2L)).Value));
            Assert.Equal(new[] { ((byte)1, (byte)10), ((byte)2, (byte)20) }, pairs.Keys);
            // PairGrid builds its i-th key as (i, 10i), so key 2 is (2, 20). The long form 20 << 8
            // | 2 = 5122 is expected to reach the same row, with 2 in the low byte and 20 above
            // it.
            Assert.Equal((101, 101), (pairs.Get("(2, 20)").Value, ((Row<PairGrid>)pairs.Get(20 << 8 | 2)).Value));
        }

        [Fact]
        public void DynamicGridsKeepTheirKeysInTheRecord()
        {
            var store = new Store();
            // Dynamic grids are saved with their key lists rather than a count, and the rows for
            // each list hold 100, 101 and so on, in list order.
            store.SaveRows(store.SaveGrid<ByteDynamicGrid>(1, new byte[] { 4, 9 }), 1, (byte)4, (byte)9);
            store.SaveRows(store.SaveGrid<ShortDynamicGrid>(1, new short[] { 300 }), 1, (short)300);
            store.SaveRows(store.SaveGrid<UShortDynamicGrid>(1, new ushort[] { 300 }), 1, (ushort)300);
            store.SaveRows(store.SaveGrid<IntDynamicGrid>(1, new[] { 70000 }.ToList()), 1, 70000);
            store.SaveRows(store.SaveGrid<TupleGrid>(1, new[] { ((byte)1, (short)-2) }.ToList()), 1, ((byte)1, (short)-2));
            store.SaveRows(store.SaveGrid<PointGrid>(1, new[] { new PointDto { X = 3, Y = 4 } }.ToList()), 1, new PointDto { X = 3, Y = 4 });

            var bytes = store.Instance.GetGrid<ByteDynamicGrid>(1);
            // Keys are sorted because their order isn't relied on.
            Assert.Equal(new byte[] { 4, 9 }, bytes.Keys.OrderBy(x => x));
            Assert.Equal(101, bytes.Get(9).Value);
            Assert.Equal(100, store.Instance.GetGrid<ShortDynamicGrid>(1).Get("300").Value);
            Assert.Equal(100, ((Row<UShortDynamicGrid>)store.Instance.GetGrid<UShortDynamicGrid>(1).Get(300L)).Value);
            Assert.Equal(100, store.Instance.GetGrid<IntDynamicGrid>(1).Get("70000").Value);
            var tuples = store.Instance.GetGrid<TupleGrid>(1);
            // InnerGridPrimaryKeyLength is expected to be 2 for the (byte, short) tuple and for
            // the two-field PointDto, and 1 for byte keys.
            Assert.Equal((2, 100), (tuples.InnerGridPrimaryKeyLength, tuples.Get("(1, -2)").Value));
            var points = store.Instance.GetGrid<PointGrid>(1);
            Assert.Equal((2, 100), (points.InnerGridPrimaryKeyLength, points.Get(new PointDto { X = 3, Y = 4 }).Value));
            Assert.Equal(1, bytes.InnerGridPrimaryKeyLength);

            // IsChangedDynamicInnerKeys is false for the same key list; dropping 9 or changing a
            // point's Y counts as a change.
            Assert.False(bytes.IsChangedDynamicInnerKeys(new object[] { (byte)4, (byte)9 }));
            Assert.True(bytes.IsChangedDynamicInnerKeys(new object[] { (byte)4 }));
            Assert.True(points.IsChangedDynamicInnerKeys(new object[] { new PointDto { X = 3, Y = 5 } }));
            // After SetDynamicInnerKeys the grid's bytes carry the new list, as the reread shows,
            // and later comparisons use it too.
            bytes.SetDynamicInnerKeys(new object[] { (byte)5 });
            points.SetDynamicInnerKeys(new object[] { new PointDto { X = 1, Y = 1 } });
            var read = new ByteDynamicGrid();
            read.Init((StorageKey)read.GridSK, bytes.GetBytes());
            Assert.Equal(new byte[] { 5 }, read.Keys);
            Assert.False(points.IsChangedDynamicInnerKeys(new object[] { new PointDto { X = 1, Y = 1 } }));
        }

        [Fact]
        public void EnumGridHasARowPerValueLessItsExcludes()
        {
            var store = new Store();
            // ColorGrid excludes Color.None, so its keys are Red then Green, holding 100 and 101.
            store.SaveRows(store.SaveGrid<ColorGrid>(1), 1, Color.Red, Color.Green);
            var grid = store.Instance.GetGrid<ColorGrid>(1);

            Assert.Equal(new[] { Color.Red, Color.Green }, grid.Keys);
            Assert.Equal(101, grid.Get("Green").Value);
            // (long)Color.Red is 1, the enum's underlying value.
            Assert.Equal(100, ((Row<ColorGrid>)grid.Get((long)Color.Red)).Value);
        }

        [Fact]
        public void ConfigRowGivesBackTheValueStored()
        {
            var store = new Store();
            var grid = store.SaveGrid<ConfigGrid>(1, (byte)2);
            // Config rows take values of any type: a double at key 1 and a string at key 2.
            store.Save<StorageConfigGRSI>(grid.GetInnerStorageKey(1), 1, 2.5);
            store.Save<StorageConfigGRSI>(grid.GetInnerStorageKey(2), 1, "on");

            grid = store.Instance.GetGrid<ConfigGrid>(1);
            Assert.Equal((2.5, "on"), (grid.Get(1).Value, grid.Get(2).Value));
            // Key 3 is past the grid's count of 2 and is expected to yield a null Value.
            Assert.Null(grid.Get(3).Value);
        }

        [Fact]
        public void GsiInstanceReadsGridsForTheContext()
        {
            var store = new Store();
            var grid = store.SaveGrid<ProductGrid>(2, (byte)2);
            store.Save<ProductRow>(grid.GetInnerStorageKey(2), 2, "Milk", 7, Color.Red, null);
            var mapping = new GsiMappingService();
            // The context's BranchVersion 2 matches the version the grid and its row were saved
            // at.
            var gsi = new GsiInstance(store.Instance, mapping, new Context { BranchVersion = 2 });

            Assert.Equal(2, gsi.GetInstance<ProductGrid>().Count);
            Assert.Equal("Milk", gsi.GetValue<ProductGrid, byte, ProductRow>(2).Name);
            Assert.Equal("Milk", gsi.GetValue<ProductRow>(2).Name);
            // GetGsiType maps a row type back to its grid type; LocalizedSI, which no grid here
            // uses, is expected to throw exactly Exception.
            Assert.Equal(typeof(ColorGrid), mapping.GetGsiType(typeof(Row<ColorGrid>)));
            Assert.Throws<Exception>(() => mapping.GetGsiType(typeof(LocalizedSI)));
        }
    }
}
