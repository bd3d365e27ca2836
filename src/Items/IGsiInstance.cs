/*
 * Declares lookups of a grid instance by its type and of a grid row by key, either an int key
 * defaulting to 1 or a typed struct key.
 */
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items
{
    public interface IGsiInstance
    {
        TGSI GetInstance<TGSI>()
            where TGSI : IGridStorageItem;

        TGRSI GetValue<TGRSI>(int key = 1)
            where TGRSI : IGridRowStorageItem;

        TGRSI GetValue<TGSI, TKey, TGRSI>(TKey key)
            where TGSI : IGridStorageItem<TKey,TGRSI>
            where TKey : struct
            where TGRSI : IGridRowStorageItem;
    }
}
