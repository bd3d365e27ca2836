namespace Sellerix.Storage.Interfaces.Items
{
    public interface IStorageKey
    {
        /// <summary>
        /// The key packed into a long; keys are equal when these are.
        /// </summary>
        long Key { get; }

        string ToStringFull();
    }
}
