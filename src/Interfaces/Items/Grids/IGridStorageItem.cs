/*
 * A grid item exposes its own grid key and returns rows looked up by a long key.
 */
namespace Sellerix.Storage.Interfaces.Items.Grids
{
    public interface IGridStorageItem : IBaseStorageItem
    {
        IGridStorageKey GridSK { get; }

        IGridRowStorageItem Get(long key);
    }
}
