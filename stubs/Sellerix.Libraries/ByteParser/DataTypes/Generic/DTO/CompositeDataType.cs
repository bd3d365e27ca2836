// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System.IO;
using System.Linq;
using System.Reflection;
using Sellerix.Types.Interfaces;

namespace Sellerix.ByteParser.DataTypes.Generic.DTO
{
    /// <summary>
    /// A value tuple's items or a DTO's properties, each in its own type's form, in order; the text
    /// form is the items separated by ',', as in "(1, 2)".
    /// </summary>
    internal sealed class CompositeDataType<T> : BaseDataType<T>, IBaseDTODataType where T : struct
    {
        private readonly MemberInfo[] _members = (typeof(IBaseDTO).IsAssignableFrom(typeof(T))
                ? typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                : (MemberInfo[])typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            .OrderBy(x => x.MetadataToken)
            .ToArray();

        private readonly BaseDataType[] _types;

        public CompositeDataType()
        {
            _types = _members.Select(x => BaseLibrary.GetValue(x is PropertyInfo p ? p.PropertyType : ((FieldInfo)x).FieldType)).ToArray();
        }

        public byte PropertiesCount => (byte)_members.Length;

        public override byte Size => (byte)_types.Sum(x => x.Size);

        public override void WriteData(BinaryWriter writer, T data)
        {
            for (var i = 0; i < _members.Length; i++)
            {
                _types[i].ToByteArray(writer, _members[i] is PropertyInfo p ? p.GetValue(data) : ((FieldInfo)_members[i]).GetValue(data));
            }
        }

        protected override T Read(BinaryReader reader) => Create(i => _types[i].ToObject(reader));

        public override T CustomParse(string value)
        {
            var items = value.Trim('(', ')').Split(',');
            return Create(i => _types[i].ParseObject(items[i].Trim()));
        }

        private T Create(System.Func<int, object> item)
        {
            object result = default(T);
            for (var i = 0; i < _members.Length; i++)
            {
                if (_members[i] is PropertyInfo p)
                    p.SetValue(result, item(i));
                else
                    ((FieldInfo)_members[i]).SetValue(result, item(i));
            }

            return (T)result;
        }
    }
}
