/*
 * Static grid keyed and counted by short: each key is stored as two bytes, and string keys are
 * parsed with Int16.Parse.
 */
using System;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class ShortStaticGSI<TR> : StaticGSI<short, TR>
        where TR : GridRowStorageItem
    {
        protected sealed override int Convert(short i) => i;
        protected sealed override short Convert(int i) => (short) i;

        /// <summary>
        /// Low byte first, so key 258 gives {2, 1}.
        /// </summary>
        public sealed override byte[] Parse(short innerKey) => new[] { (byte) innerKey, (byte) (innerKey >> 8) };
        public sealed override short Parse(string innerKey) => Int16.Parse(innerKey);
        public sealed override short Parse(long innerKey) => (short) innerKey;
    }
}
