// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.Collections.Generic;

namespace Sellerix.ByteParser.DataTypes.Generic
{
    internal sealed class ListDataType<T> : CollectionDataType<List<T>, T>
    {
        protected override List<T> Create(List<T> elements) => elements;
    }
}
