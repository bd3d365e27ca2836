/*
 * Static grid whose key type also serves as its count type, so key indexes convert with the same
 * Convert used for the count.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class StaticGSI<TKey, TGridRowStorageItem> : BaseStaticGSI<TKey, TGridRowStorageItem, TKey>
        where TKey : struct
        where TGridRowStorageItem : GridRowStorageItem
    {
        protected sealed override TKey ConvertKey(int i) => Convert(i);
    }
}
