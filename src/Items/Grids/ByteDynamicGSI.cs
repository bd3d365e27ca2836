/*
 * Dynamic grid keyed by one byte: its byte form is that byte, text goes through byte.Parse, and a
 * long keeps only its low byte.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class ByteDynamicGSI<TR> : DynamicGSI<byte, TR>
        where TR : GridRowStorageItem
    {
        public sealed override byte[] Parse(byte innerKey)
        {
            return new[] { innerKey };
        }

        public sealed override byte Parse(string innerKey)
        {
            return byte.Parse(innerKey);
        }

        public sealed override byte Parse(long innerKey)
        {
            return (byte)innerKey;
        }
    }
}
