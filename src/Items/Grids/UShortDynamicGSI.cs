/*
 * Dynamic grid keyed by a ushort: two bytes, low then high, so 0x1234 becomes 34 12; text goes
 * through ushort.Parse and a long keeps its low 16 bits.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class UShortDynamicGSI<TR> : DynamicGSI<ushort, TR>
        where TR : GridRowStorageItem
    {
        public sealed override byte[] Parse(ushort innerKey)
        {
            return new[] { (byte)innerKey, (byte)(innerKey >> 8) };
        }

        public sealed override ushort Parse(string innerKey)
        {
            return ushort.Parse(innerKey);
        }

        public sealed override ushort Parse(long innerKey)
        {
            return (ushort)innerKey;
        }
    }
}
