/*
 * Base for one row of a grid; it adds no members to the stored-item base.
 */
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class GridRowStorageItem : BaseStorageItem, IGridRowStorageItem
    {
    }
}
