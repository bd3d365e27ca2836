// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sellerix.ByteParser.DataTypes;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// Packs a record's fields, in layout order, into bytes and back; a null slot in the layout
    /// reads and writes nothing.
    /// </summary>
    public static class Methods
    {
        public static byte[] ToByteArray(IList<BaseDataType> types, object[] data)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                for (var i = 0; i < types.Count && i < data.Length; i++)
                {
                    types[i]?.ToByteArray(writer, data[i]);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads fields while the bytes left hold at least the next field's size, so a shorter,
        /// older record gives fewer values.
        /// </summary>
        public static object[] ToObjects(IList<BaseDataType> types, byte[] bytes)
        {
            var result = new List<object>(types.Count);
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                foreach (var type in types)
                {
                    if (type != null && reader.BaseStream.Length - reader.BaseStream.Position < type.Size)
                        break;

                    result.Add(type?.ToObject(reader));
                }
            }

            return result.ToArray();
        }

        public static byte[] ToByteArray(IList<BaseDataType> types, string[] values, out object[] data)
        {
            data = types.Select((type, i) => type?.ParseObject(values[i])).ToArray();
            return ToByteArray(types, data);
        }
    }
}
