// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.IO;
using Sellerix.ByteParser.DataTypes;

namespace Sellerix.ByteParser
{
    public static class DataTypeExt
    {
        public static byte[] ToBytes<T>(this T value, BaseDataType<T> dataType) => Methods.ToByteArray(new BaseDataType[] { dataType }, new object[] { value });

        public static T ToDataType<T>(this byte[] bytes, BaseDataType<T> dataType)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                return (T)dataType.ToObject(reader);
            }
        }
    }
}
