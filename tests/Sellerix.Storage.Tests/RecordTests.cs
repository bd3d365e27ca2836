using Sellerix.Storage.Attributes;
using Sellerix.Storage.Items;
using Sellerix.Storage.Items.Grids;
using Xunit;

namespace Sellerix.Storage.Tests
{
    public enum Color { None, Red, Green }

    public class ProductRow : GridRowStorageItem
    {
        [Data(Desc = "Name", Index = 0)]
        public string Name => Get<string>(0);

        [Data(Index = 1)]
        public int Price { get => Get<int>(1); set => SetObject(value, 1); }

        [Data(Desc = "Color", Index = 2)]
        public Color Color => Get<Color>(2);
    }

    public class RecordTests
    {
        [Fact]
        public void FieldsRoundTripThroughBytes()
        {
            var key = new GridStorageKey<byte>(1, 7);
            var written = new ProductRow();
            Assert.True(written.Init(key, new object[] { "Tea", 12, Color.Green }));

            var read = new ProductRow();
            Assert.True(read.Init(key, written.GetBytes()));

            Assert.Equal(("Tea", 12, Color.Green), (read.Name, read.Price, read.Color));
        }
    }
}
