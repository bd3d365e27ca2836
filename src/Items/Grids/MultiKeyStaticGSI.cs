/*
 * Static grid for any struct key type, converting keys through the data type that BaseLibrary
 * supplies for TKey rather than through fixed casts.
 */
using Sellerix.ByteParser;
using Sellerix.ByteParser.DataTypes;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class MultiKeyStaticGSI<TKey, TGridRowStorageItem, TCount> : BaseStaticGSI<TKey, TGridRowStorageItem, TCount>
        where TKey : struct
        where TGridRowStorageItem : GridRowStorageItem
        where TCount : struct
    {
        protected readonly BaseDataType<TKey> BaseDataType;

        protected MultiKeyStaticGSI()
        {
            // Looked up once per instance; the null-forgiving operator assumes BaseLibrary has a
            // data type for TKey.
            BaseDataType = BaseLibrary.GetValue<TKey>()!;
        }

        public override byte[] Parse(TKey innerKey) => innerKey.ToBytes(BaseDataType);
        public override TKey Parse(string innerKey) => BaseDataType.CustomParse(innerKey);
        /// <summary>
        /// The long is turned into bytes by StorageKey.KeyToBytes, and those bytes are read back as
        /// TKey by the same data type.
        /// </summary>
        public override TKey Parse(long innerKey) => StorageKey.KeyToBytes(innerKey).ToDataType(BaseDataType);
    }
}
