/*
 * Adds a typed row lookup by TKey beside the untyped lookup by long.
 */
namespace Sellerix.Storage.Interfaces.Items.Grids
{
    public interface IGridStorageItem<TKey, TRow> : IGridStorageItem
    {
        TRow Get(TKey key);
    }
}
