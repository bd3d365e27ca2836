// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.Collections.Generic;

namespace Sellerix.ByteParser.DataTypes.Generic
{
    internal sealed class ArrayDataType<T> : CollectionDataType<T[], T>
    {
        protected override T[] Create(List<T> elements) => elements.ToArray();
    }
}
