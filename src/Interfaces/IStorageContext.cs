namespace Sellerix.Storage.Interfaces
{
    /// <summary>
    /// The branch and language that the current request reads storage in.
    /// </summary>
    public interface IStorageContext
    {
        int BranchId { get; }
        int BranchVersion { get; }
        string Language { get; }
    }
}
