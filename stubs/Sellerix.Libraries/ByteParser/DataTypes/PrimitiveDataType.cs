// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.IO;

namespace Sellerix.ByteParser.DataTypes
{
    /// <summary>
    /// A type that BinaryWriter and BinaryReader handle themselves (numbers, bool, string).
    /// </summary>
    internal sealed class PrimitiveDataType<T> : BaseDataType<T>
    {
        private readonly byte _size;
        private readonly T _default;
        private readonly Action<BinaryWriter, T> _write;
        private readonly Func<BinaryReader, T> _read;
        private readonly Func<string, T> _parse;

        public PrimitiveDataType(byte size, T defaultValue, Action<BinaryWriter, T> write, Func<BinaryReader, T> read, Func<string, T> parse)
        {
            _size = size;
            _default = defaultValue;
            _write = write;
            _read = read;
            _parse = parse;
        }

        public override byte Size => _size;

        public override object GetDefaultObject => _default;

        public override void WriteData(BinaryWriter writer, T data) => _write(writer, data);

        protected override T Read(BinaryReader reader) => _read(reader);

        public override T CustomParse(string value) => _parse(value);
    }
}
