/*
 * Marks grid rows apart from other storage items and adds no members.
 */
namespace Sellerix.Storage.Interfaces.Items.Grids
{
    public interface IGridRowStorageItem : IBaseStorageItem
    {
    }
}
