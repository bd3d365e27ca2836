/*
 * Grid row that holds a single untyped value, read from data index 0.
 */
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.Items.Grids
{
    public class StorageConfigGRSI : GridRowStorageItem
    {
        [Data(Desc = "value", Index = 0)]
        public object? Value => Get<object>(0);
    }
}
