/*
 * Dynamic grid keyed by a short: two bytes, low then high, so -2 becomes FE FF; text goes through
 * short.Parse and a long keeps its low 16 bits.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class ShortDynamicGSI<TR> : DynamicGSI<short, TR>
        where TR : GridRowStorageItem
    {
        public sealed override byte[] Parse(short innerKey)
        {
            return new[] { (byte)innerKey, (byte)(innerKey >> 8) };
        }

        public sealed override short Parse(string innerKey)
        {
            return short.Parse(innerKey);
        }

        public sealed override short Parse(long innerKey)
        {
            return (short)innerKey;
        }
    }
}
