/*
 * Marks the keys that grids use and adds nothing to IStorageKey.
 */
namespace Sellerix.Storage.Interfaces.Items.Grids
{
    public interface IGridStorageKey : IStorageKey
    {
    }
}
