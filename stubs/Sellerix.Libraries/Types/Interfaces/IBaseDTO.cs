// Stand-in for the maker's Sellerix.Types library, which no registry serves.
namespace Sellerix.Types.Interfaces
{
    /// <summary>
    /// Marks a struct whose properties, in order, make up a composite key or value.
    /// </summary>
    public interface IBaseDTO
    {
    }
}
