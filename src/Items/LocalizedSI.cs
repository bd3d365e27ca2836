/*
 * Stored localized text: one string field at index 0, read as empty when null.
 */
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.Items
{
    [Preserve]
    public class LocalizedSI : BaseStorageItem
    {
        [Data(Desc = "Text", Index = 0)]
        public string Text => Get<string>(0) ?? "";
    }
}
