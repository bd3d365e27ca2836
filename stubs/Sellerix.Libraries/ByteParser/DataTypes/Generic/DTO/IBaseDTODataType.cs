// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
namespace Sellerix.ByteParser.DataTypes.Generic.DTO
{
    public interface IBaseDTODataType
    {
        byte PropertiesCount { get; }
    }
}
