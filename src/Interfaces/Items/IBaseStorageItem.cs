using Microsoft.Extensions.Logging;

namespace Sellerix.Storage.Interfaces.Items
{
    public interface IBaseStorageItem
    {
        /// <summary>
        /// Fills the item from its stored bytes; false when they do not fit its layout.
        /// </summary>
        bool Init(IStorageKey key, byte[] bytes, int storageItemVersion, IStorageItemInstance storage, ILogger log);

        /// <summary>
        /// Fills the item with its default values.
        /// </summary>
        void Init(IStorageKey key, int storageItemVersion, IStorageItemInstance storage, ILogger log);

        void PreLoad();
    }
}
