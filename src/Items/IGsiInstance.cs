using Sellerix.Storage.Items.Grids;

namespace Sellerix.Storage.Items
{
    public interface IGsiInstance
    {
        TGSI GetInstance<TGSI>()
            where TGSI : GridStorageItem;

        /// <summary>
        /// The key defaults to 1, which matches FirstKey for static grids.
        /// </summary>
        TGRSI GetValue<TGRSI>(int key = 1)
            where TGRSI : GridRowStorageItem;

        TGRSI GetValue<TGSI, TKey, TGRSI>(TKey key)
            where TGSI : GridStorageItem<TKey,TGRSI>
            where TKey : struct
            where TGRSI : GridRowStorageItem;
    }
}
