// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.IO;

namespace Sellerix.ByteParser.DataTypes.Generic
{
    /// <summary>
    /// An untyped value: the name of its type (empty for null), then the value in that type's form.
    /// </summary>
    internal sealed class ObjectDataType : BaseDataType<object>
    {
        public override byte Size => 1;

        public override bool Validate(object value) => true;

        public override void WriteData(BinaryWriter writer, object data)
        {
            writer.Write(data == null ? string.Empty : data.GetType().AssemblyQualifiedName);
            if (data != null)
                BaseLibrary.GetValue(data.GetType()).ToByteArray(writer, data);
        }

        protected override object Read(BinaryReader reader)
        {
            var typeName = reader.ReadString();
            return typeName.Length == 0 ? null : BaseLibrary.GetValue(Type.GetType(typeName, true)).ToObject(reader);
        }

        public override object CustomParse(string value) => value;
    }
}
