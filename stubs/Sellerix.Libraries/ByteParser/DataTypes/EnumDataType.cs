// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.IO;
using Sellerix.Extensions;

namespace Sellerix.ByteParser.DataTypes
{
    /// <summary>
    /// An enum, kept as its underlying integer.
    /// </summary>
    internal sealed class EnumDataType<T> : BaseDataType<T> where T : struct, Enum
    {
        private static readonly Type UnderlyingType = Enum.GetUnderlyingType(typeof(T));
        private readonly BaseDataType _underlying = BaseLibrary.GetValue(UnderlyingType);

        public override byte Size => _underlying.Size;

        public override void WriteData(BinaryWriter writer, T data) => _underlying.ToByteArray(writer, Convert.ChangeType(data, UnderlyingType));

        protected override T Read(BinaryReader reader) => (T)Enum.ToObject(typeof(T), _underlying.ToObject(reader));

        public override T CustomParse(string value) => value.ParseToEnum<T>();
    }
}
