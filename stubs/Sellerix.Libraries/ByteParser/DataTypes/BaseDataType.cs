// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.IO;

namespace Sellerix.ByteParser.DataTypes
{
    /// <summary>
    /// Reads and writes the values of one field type in binary form.
    /// </summary>
    public abstract class BaseDataType
    {
        /// <summary>
        /// The fewest bytes a value takes: the width of a fixed type, the length prefix of a
        /// variable one.
        /// </summary>
        public abstract byte Size { get; }

        public abstract Type GetSourceType { get; }

        public abstract object GetDefaultObject { get; }

        public abstract bool Validate(object value);

        public abstract bool IsObjectsChanged(object oldValue, object newValue);

        public abstract void ToByteArray(BinaryWriter writer, object data);

        public abstract object ToObject(BinaryReader reader);

        internal abstract object ParseObject(string value);
    }
}
