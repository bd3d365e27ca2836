/*
 * Static grid keyed and counted by byte: a key's byte form is the single byte itself, and string
 * and long keys convert by Byte.Parse and a cast.
 */
using System;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class ByteStaticGSI<TR> : StaticGSI<byte, TR>
        where TR : GridRowStorageItem
    {
        protected sealed override int Convert(byte i) => i;
        protected sealed override byte Convert(int i) => (byte) i;

        public sealed override byte[] Parse(byte innerKey) => new[] {innerKey};
        public sealed override byte Parse(string innerKey) => Byte.Parse(innerKey);
        public sealed override byte Parse(long innerKey) => (byte) innerKey;
    }
}
