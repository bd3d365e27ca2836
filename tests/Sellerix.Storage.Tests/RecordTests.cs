/*
 * Checks a single ProductRow under a fixed grid key: values written to bytes and read back, and
 * initialisation from text. It covers the descriptions, defaults and index map the Data fields
 * yield, plus SetObject and its logging. It also tests truncated bytes, localized titles read
 * through the Store, and how grid and localized keys lay out their bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Storage.DataTypes;
using Sellerix.Storage.Items;
using Sellerix.Storage.Items.Grids;
using Xunit;

namespace Sellerix.Storage.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Inner key 7 of ProductGrid; no grid record is saved for these tests.
        /// </summary>
        private static readonly GridStorageKey<byte> Key = new ProductGrid().GetInnerStorageKey(7);

        [Fact]
        public void FieldsRoundTripThroughBytes()
        {
            var written = new ProductRow();
            // null fills the Title slot.
            Assert.True(written.Init(Key, new object[] { "Tea", 12, Color.Green, null }));

            var read = new ProductRow();
            Assert.True(read.Init(Key, written.GetBytes()));

            Assert.Equal(("Tea", 12, Color.Green), (read.Name, read.Price, read.Color));
        }

        [Fact]
        public void FieldsInitFromTextAndDescribeThemselves()
        {
            var row = new ProductRow();
            // Values given as text are parsed per field: "12" to int, "Green" to Color and
            // "EN:Tea" to a language map.
            row.Init(Key, new[] { "Tea", "12", "Green", "EN:Tea" });

            Assert.Equal(("Tea", 12, Color.Green), (row.Name, row.Price, row.Color));
            Assert.Equal(new[] { "Name", "Price", "Color", "Title" }, row.Descriptions);
            Assert.Equal(new object[] { "", 0, Color.None, new Dictionary<string, string>() }, row.GetDefaultValues);
            // Price, at index 1, is the only int field, so the map holds {1: 12}.
            Assert.Equal(new Dictionary<byte, int> { [1] = 12 }, row.GetIndexes<BaseDataType<int>, int>());
            Assert.True(row.Validate(out var error));
            Assert.Null(error);
            var objects = row.Data.ToArray();
            Assert.False(row.IsObjectsChanged(objects));
            // IsObjectsChanged compares against Data, so changing Price to 13 makes it true.
            objects[1] = 13;
            Assert.True(row.IsObjectsChanged(objects));
        }

        [Fact]
        public void SetObjectChangesTheBytesAndLogsWhatItIgnores()
        {
            var log = new Recorder();
            InternalLog.Init(log);
            var row = new ProductRow();
            row.Init(Key, new object[] { "Tea", 12, Color.Green, null });

            row.SetObject(15, 1);
            row.SetObject("15", 1);
            // Index 9 has no field. Two of these three calls are expected to log a SetObject
            // message, and Price ends at 15.
            row.SetObject(15, 9);

            var read = new ProductRow();
            read.Init(Key, row.GetBytes());
            Assert.Equal(15, read.Price);
            Assert.Equal(2, log.Messages.Count(x => x.Contains("SetObject")));
            // InternalLog is static; resetting it keeps this Recorder from catching other tests'
            // logs.
            InternalLog.Init(null);
        }

        [Fact]
        public void ShortOrEmptyBytes()
        {
            var bytes = new ProductRow();
            bytes.Init(Key, new object[] { "Tea", 12, Color.Green, null });
            var older = new ProductRow();

            Assert.False(older.Init(Key, Array.Empty<byte>()));
            // Empty bytes fail Init, but a prefix holding only the first field succeeds. Name then
            // reads, Data has one value, and Price, at index 1, throws.
            Assert.True(older.Init(Key, bytes.GetBytes().Take(6).ToArray()));
            Assert.Equal("Tea", older.Name);
            Assert.Single(older.Data);
            Assert.Throws<IndexOutOfRangeException>(() => older.Price);
        }

        [Fact]
        public void LocalizedTextIsParsedAndReadInTheCurrentLanguage()
        {
            var type = new LocalizedDictionaryDataType();
            // Text before the first tag is dropped, and a value keeps its trailing space. A
            // repeated EN keeps the first value, and an empty RU value gives an empty string.
            Assert.Equal(new Dictionary<string, string> { ["EN"] = "Hello ", ["RU"] = "Привет" }, type.CustomParse("x EN:Hello RU:Привет"));
            Assert.Equal(new Dictionary<string, string> { ["EN"] = "a ", ["RU"] = "" }, type.CustomParse("EN:a EN:b RU:"));
            Assert.Throws<ArgumentNullException>(() => LocalizedSK.Create(Key, "", 3));

            var store = new Store();
            store.Save<ProductRow>(Key, 1, "Tea", 12, Color.Green, null);
            // Localized texts live in their own items, keyed from the row key, the language and 3.
            store.Save<LocalizedSI>(LocalizedSK.Create(Key, "EN", 3), 1, "Black tea");
            store.Save<LocalizedSI>(LocalizedSK.Create(Key, "RU", 3), 1, "Чёрный чай");
            var row = store.Instance.Get<ProductRow>(Key, 1);

            Assert.Equal("Black tea", row.Title);
            Assert.Equal("\"Name\" = Tea; \"Price\" = 12; \"Color\" = Green; \"Title\" = Black tea; ", row.ToString());
            // The same row object returns the other text after the language changes, so Title is
            // read at each access.
            Storage.Language = "RU";
            Assert.Equal("Чёрный чай", row.Title);
        }

        [Fact]
        public void KeysAreBuiltOnTheirParentsBytes()
        {
            var rowKey = new GridStorageKey<short>(1, 0x0102, 10, 0x02, 0x01);
            var localized = LocalizedSK.Create(rowKey, "EN", 3);

            // 0x01020A is 0x01, 0x02 and 10 (0x0A) from high byte to low; ToViewString and
            // GetInnerKey both give 0x0102, that is 258.
            Assert.Equal(0x01020A, rowKey.Key);
            // The localized key keeps the row key's bytes lowest and puts the language and 3 above
            // them.
            Assert.Equal(0x03_4E45_01020A, localized.Key);
            Assert.Equal("258", rowKey.ToViewString());
            Assert.Equal((short)258, rowKey.GetInnerKey);
            // Keys built from one value give no inner key and throw.
            Assert.Throws<ArgumentException>(() => new GridStorageKey<short>(0).GetInnerKey);
            Assert.Throws<ArgumentException>(() => new GridStorageKey<Color>(Color.None).GetInnerKey);
        }
    }
}
