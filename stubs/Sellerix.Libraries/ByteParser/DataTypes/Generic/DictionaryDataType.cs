// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
namespace Sellerix.ByteParser.DataTypes.Generic
{
    /// <summary>
    /// Base of the dictionary-valued types; a new value is an empty dictionary.
    /// </summary>
    public abstract class DictionaryDataType<T> : BaseDataType<T> where T : class, new()
    {
        public override object GetDefaultObject => new T();
    }
}
