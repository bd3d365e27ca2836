/*
 * Resolves grid storage items and their rows through an injected item instance, reading the branch
 * version from the injected storage context so callers never pass a version themselves.
 */
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items
{
    public class GsiInstance : IGsiInstance
    {
        private readonly IStorageItemInstance _storageItemInstance;
        private readonly IGsiMappingService _gsiMappingService;
        private readonly IStorageContext _storageContext;

        public GsiInstance(IStorageItemInstance storageItemInstance, IGsiMappingService gsiMappingService, IStorageContext storageContext)
        {
            _storageItemInstance = storageItemInstance;
            _gsiMappingService = gsiMappingService;
            _storageContext = storageContext;
        }

        public TGSI GetInstance<TGSI>() where TGSI : IGridStorageItem
        {
            return _storageItemInstance.GetGrid<TGSI>(_storageContext.BranchVersion);
        }

        [System.Obsolete("Please use override method 'GetValue<TGSI, TKey, TGRSI>(TKey key)'")]
        public TGRSI GetValue<TGRSI>(int key = 1) where TGRSI : IGridRowStorageItem
        {
            var gsiType = _gsiMappingService.GetGsiType(typeof(TGRSI));
            // The grid type comes from the row type through the mapping service; `default` for the
            // nullable item-version parameter is null, and the row returned by Get is cast to
            // TGRSI.
            return (TGRSI) _storageItemInstance.GetGrid(gsiType, _storageContext.BranchVersion, default).Get(key);
        }

        public TGRSI GetValue<TGSI, TKey, TGRSI>(TKey key) 
            where TGSI : IGridStorageItem<TKey, TGRSI>
            where TKey : struct
            where TGRSI : IGridRowStorageItem
        {
            // In the typed path the grid's own Get already returns TGRSI, so neither a mapping
            // lookup nor a cast is needed.
            return GetInstance<TGSI>().Get(key);
        }
    }
}
