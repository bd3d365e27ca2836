/*
 * Dynamic grid keyed by a tuple struct; its inner key length is the tuple's generic argument
 * count, 2 for a pair.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class TupleGSI<T, TR> : MultiKeyDynamicGSI<T, TR>
        where T : struct
        where TR : GridRowStorageItem
    {
        public sealed override byte InnerGridPrimaryKeyLength { get; }

        protected TupleGSI()
        {
            InnerGridPrimaryKeyLength = (byte)typeof(T).GetGenericArguments().Length;
        }
    }
}
