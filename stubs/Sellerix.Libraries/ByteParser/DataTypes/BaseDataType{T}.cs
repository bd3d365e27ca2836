// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.IO;

namespace Sellerix.ByteParser.DataTypes
{
    public abstract class BaseDataType<T> : BaseDataType
    {
        public override Type GetSourceType => typeof(T);

        public override object GetDefaultObject => default(T);

        public override bool Validate(object value) => value is T;

        public override bool IsObjectsChanged(object oldValue, object newValue) => !Equals(oldValue, newValue);

        public override void ToByteArray(BinaryWriter writer, object data) => WriteData(writer, (T)data);

        public override object ToObject(BinaryReader reader) => Read(reader);

        public abstract void WriteData(BinaryWriter writer, T data);

        protected abstract T Read(BinaryReader reader);

        /// <summary>
        /// Reads a value from its text form.
        /// </summary>
        public abstract T CustomParse(string value);

        internal override object ParseObject(string value) => CustomParse(value);
    }
}
