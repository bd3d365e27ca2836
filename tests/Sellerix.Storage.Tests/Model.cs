/*
 * Defines the model the tests run against: a Color enum, ProductRow, a generic one-int Row, one
 * grid class per grid kind, a fixed storage context and a Recorder that keeps log text. Row fields
 * are declared by Data index, and each grid class has its own GridKey. Store wires in-memory
 * persistence and cache into a StorageInstance and sets the static Storage to it. It saves items
 * by building them from values and writing their bytes under a key and version.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Sellerix.Logger;
using Sellerix.Storage.Attributes;
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Items.Grids;
using Sellerix.Storage.Memory;
using Sellerix.Types.Interfaces;
using Xunit;

// Storage.Init and InternalLog.Init are static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sellerix.Storage.Tests
{
    public enum Color { None, Red, Green }

    /// <summary>
    /// Data Index values 0 to 3 fix the order in which Init's values and the bytes are read. Price
    /// has no Desc, yet RecordTests expects "Price" among the Descriptions.
    /// </summary>
    public class ProductRow : GridRowStorageItem
    {
        [Data(Desc = "Name", Index = 0)]
        public string Name => Get<string>(0);

        [Data(Index = 1)]
        public int Price => Get<int>(1);

        [Data(Desc = "Color", Index = 2)]
        public Color Color => Get<Color>(2);

        /// <summary>
        /// Index 3 holds per-language texts as a dictionary, while Title reads the same index as a
        /// string. RecordTests shows Title following Storage.Language.
        /// </summary>
        [Data(Desc = "Title", Index = 3)]
        protected Dictionary<string, string> LocalizedTitle { get; }

        public string Title => Get<string>(3);

        /// <summary>
        /// Exposes the base SetObject publicly so tests can call it.
        /// </summary>
        public new void SetObject(object value, int index) => base.SetObject(value, index);
    }

    /// <summary>
    /// One row type per grid type, as GsiMappingService needs.
    /// </summary>
    public class Row<TGrid> : GridRowStorageItem
    {
        /// <summary>
        /// SaveRows stores 100 + i at this index for the i-th key.
        /// </summary>
        [Data(Desc = "Value", Index = 0)]
        public int Value => Get<int>(0);
    }

    public struct PointDto : IBaseDTO
    {
        public byte X { get; set; }
        public byte Y { get; set; }
    }

    public class ProductGrid : ByteStaticGSI<ProductRow> { public override byte GridKey => 1; }
    public class ShortGrid : ShortStaticGSI<Row<ShortGrid>> { public override byte GridKey => 2; }
    public class UShortGrid : UShortStaticGSI<Row<UShortGrid>> { public override byte GridKey => 3; }

    public class PairGrid : MultiKeyStaticGSI<(byte, byte), Row<PairGrid>, byte>
    {
        public override byte GridKey => 4;
        /// <summary>
        /// For i = 2 this gives (2, 20), the key GridTests looks up.
        /// </summary>
        protected override (byte, byte) ConvertKey(int i) => ((byte)i, (byte)(i * 10));
        protected override byte Convert(int i) => (byte)i;
        protected override int Convert(byte i) => i;
    }

    public class ByteDynamicGrid : ByteDynamicGSI<Row<ByteDynamicGrid>> { public override byte GridKey => 5; }
    public class ShortDynamicGrid : ShortDynamicGSI<Row<ShortDynamicGrid>> { public override byte GridKey => 6; }
    public class UShortDynamicGrid : UShortDynamicGSI<Row<UShortDynamicGrid>> { public override byte GridKey => 7; }
    public class IntDynamicGrid : MultiKeyDynamicGSI<int, Row<IntDynamicGrid>> { public override byte GridKey => 8; }
    public class TupleGrid : TupleGSI<(byte, short), Row<TupleGrid>> { public override byte GridKey => 9; }
    public class PointGrid : DtoDynamicGSI<PointDto, Row<PointGrid>> { public override byte GridKey => 10; }

    public class ColorGrid : EnumKeyGSI<Color, Row<ColorGrid>>
    {
        public override byte GridKey => 11;
        /// <summary>
        /// None is left out, so the grid has rows for Red and Green only.
        /// </summary>
        protected override HashSet<Color> ExcludeInnerKeys => new HashSet<Color> { Color.None };
    }

    public class ConfigGrid : ByteStaticGSI<StorageConfigGRSI> { public override byte GridKey => 12; }

    public class Context : IStorageContext
    {
        public int BranchId => 1;
        /// <summary>
        /// GsiInstance reads grids at this version, so tests set it to the version they saved at.
        /// </summary>
        public int BranchVersion { get; set; }
        public string Language => "EN";
    }

    /// <summary>
    /// Keeps what the library logs, through an ILogger or an ILog.
    /// </summary>
    public class Recorder : ILogger<StorageInstance>, ILog
    {
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// No scopes are kept and every level is enabled, so both logging paths add each message to
        /// Messages.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;
        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Messages.Add(formatter(state, exception));
        public void Log(Sellerix.Logger.LogLevel level, string message) => Messages.Add(message);
    }

    /// <summary>
    /// The application's side: a StorageInstance over the in-memory persistence and cache, also
    /// behind the static Storage.
    /// </summary>
    public class Store
    {
        public MemoryStoragePersistence Persistence { get; } = new MemoryStoragePersistence();
        public MemoryStorageInstanceCache Cache { get; } = new MemoryStorageInstanceCache();
        public Recorder Log { get; } = new Recorder();
        public StorageInstance Instance { get; }

        public Store()
        {
            Instance = new StorageInstance(Persistence, Cache, Log);
            // Each new Store repoints the static Storage at its own instance, with language EN.
            Storage.Init(Instance, "EN");
        }

        public T Save<T>(StorageKey key, int version, params object[] data) where T : DataTypesToBytesBinder, new()
        {
            // The item is built from the given values and saved as its bytes, so later reads parse
            // the same byte format.
            var item = new T();
            item.Init(key, data);
            Persistence.Save(key, version, item.GetBytes());
            return item;
        }

        /// <summary>
        /// A fresh TGrid only supplies its GridSK, the key the grid record is stored under.
        /// </summary>
        public TGrid SaveGrid<TGrid>(int version, params object[] data) where TGrid : GridStorageItem, new()
            => Save<TGrid>((StorageKey)new TGrid().GridSK, version, data);

        /// <summary>
        /// A row of value-typed rows at each key, saved with the grid's own keys.
        /// </summary>
        public void SaveRows<TKey, TGrid>(TGrid grid, int version, params TKey[] keys) where TKey : struct where TGrid : GridStorageItem<TKey, Row<TGrid>>
        {
            // The i-th key gets the value 100 + i: 100 for the first, 101 for the second.
            for (var i = 0; i < keys.Length; i++)
                Save<Row<TGrid>>(grid.GetInnerStorageKey(keys[i]), version, 100 + i);
        }
    }
}
