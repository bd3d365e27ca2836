// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.IO;

namespace Sellerix.ByteParser.DataTypes.Generic
{
    /// <summary>
    /// A flag, then the value when there is one; an empty text is no value.
    /// </summary>
    internal sealed class NullableDataType<T> : BaseDataType<T?> where T : struct
    {
        private readonly BaseDataType<T> _value = BaseLibrary.GetValue<T>();

        public override byte Size => sizeof(bool);

        public override void WriteData(BinaryWriter writer, T? data)
        {
            writer.Write(data.HasValue);
            if (data.HasValue)
                _value.WriteData(writer, data.Value);
        }

        protected override T? Read(BinaryReader reader) => reader.ReadBoolean() ? (T)_value.ToObject(reader) : (T?)null;

        public override T? CustomParse(string value) => string.IsNullOrEmpty(value) ? (T?)null : _value.CustomParse(value);
    }
}
