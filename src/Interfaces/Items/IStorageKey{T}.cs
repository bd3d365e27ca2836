/*
 * A storage key that also exposes a typed InnerKey beside its long Key.
 */
namespace Sellerix.Storage.Interfaces.Items
{
    public interface IStorageKey<T> : IStorageKey
    {
        T InnerKey { get; }
    }
}
