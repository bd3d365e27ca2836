/*
 * Static grid keyed and counted by ushort: each key is stored as two bytes, and string keys are
 * parsed with UInt16.Parse.
 */
using System;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class UShortStaticGSI<TR> : StaticGSI<ushort, TR>
        where TR : GridRowStorageItem
    {
        protected sealed override int Convert(ushort i) => i;
        protected sealed override ushort Convert(int i) => (ushort) i;

        /// <summary>
        /// Low byte first, so key 513 gives {1, 2}.
        /// </summary>
        public sealed override byte[] Parse(ushort innerKey) => new[] {(byte) innerKey, (byte) (innerKey >> 8)};
        public sealed override ushort Parse(string innerKey) => UInt16.Parse(innerKey);
        public sealed override ushort Parse(long innerKey) => (ushort) innerKey;
    }
}
