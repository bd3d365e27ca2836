using System;

namespace Sellerix.Storage.Attributes
{
    /// <summary>
    /// Атрибут PropertyInfo, указывает на порядковый номер свойства.
    /// </summary>
    public sealed class DataAttribute : Attribute
    {
        /// <summary>
        /// Desc is required by design but not enforced by the type. The property initializer leaves
        /// it null when the attribute is used without setting it.
        /// </summary>
        public string Desc { get; set; } = null!;
        /// <summary>
        /// Index is the position of the property's data in the row, as read by Get and SetObject.
        /// </summary>
        public byte Index { get; set; }

        public DataAttribute()
        {
        }

        public DataAttribute(string desc, byte index)
        {
            Desc = desc;
            Index = index;
        }
    }
}
