// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sellerix.ByteParser.DataTypes;
using Sellerix.ByteParser.DataTypes.Generic;
using Sellerix.ByteParser.DataTypes.Generic.DTO;
using Sellerix.Types.Interfaces;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// The data type of each field or key type, built once per type.
    /// </summary>
    public static class BaseLibrary
    {
        private static readonly ConcurrentDictionary<Type, BaseDataType> DataTypes = new ConcurrentDictionary<Type, BaseDataType>();

        static BaseLibrary()
        {
            var culture = CultureInfo.InvariantCulture;
            Add(new PrimitiveDataType<bool>(1, false, (w, v) => w.Write(v), r => r.ReadBoolean(), bool.Parse));
            Add(new PrimitiveDataType<byte>(1, 0, (w, v) => w.Write(v), r => r.ReadByte(), s => byte.Parse(s, culture)));
            Add(new PrimitiveDataType<short>(2, 0, (w, v) => w.Write(v), r => r.ReadInt16(), s => short.Parse(s, culture)));
            Add(new PrimitiveDataType<ushort>(2, 0, (w, v) => w.Write(v), r => r.ReadUInt16(), s => ushort.Parse(s, culture)));
            Add(new PrimitiveDataType<int>(4, 0, (w, v) => w.Write(v), r => r.ReadInt32(), s => int.Parse(s, culture)));
            Add(new PrimitiveDataType<long>(8, 0, (w, v) => w.Write(v), r => r.ReadInt64(), s => long.Parse(s, culture)));
            Add(new PrimitiveDataType<double>(8, 0, (w, v) => w.Write(v), r => r.ReadDouble(), s => double.Parse(s, culture)));
            Add(new PrimitiveDataType<string>(1, string.Empty, (w, v) => w.Write(v), r => r.ReadString(), s => s));
            Add(new ObjectDataType());
        }

        private static void Add(BaseDataType dataType) => DataTypes.TryAdd(dataType.GetSourceType, dataType);

        public static BaseDataType<T> GetValue<T>() => (BaseDataType<T>)GetValue(typeof(T));

        /// <summary>
        /// Enums, arrays, lists, nullables, value tuples and DTOs are built from their parts; any
        /// other type is served by a concrete BaseDataType of the loaded assemblies.
        /// </summary>
        public static BaseDataType GetValue(Type type)
        {
            if (DataTypes.TryGetValue(type, out var dataType))
                return dataType;

            var generic = GetGenericDataType(type);
            if (generic != null)
                return DataTypes.GetOrAdd(type, (BaseDataType)Activator.CreateInstance(generic));

            AddLoadedDataTypes();
            return DataTypes.TryGetValue(type, out dataType)
                ? dataType
                : throw new NotSupportedException($"No data type serves {type}.");
        }

        private static Type GetGenericDataType(Type type)
        {
            if (type.IsEnum)
                return typeof(EnumDataType<>).MakeGenericType(type);
            if (type.IsArray)
                return typeof(ArrayDataType<>).MakeGenericType(type.GetElementType());

            var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            if (definition == typeof(List<>))
                return typeof(ListDataType<>).MakeGenericType(type.GetGenericArguments());
            if (definition == typeof(Nullable<>))
                return typeof(NullableDataType<>).MakeGenericType(type.GetGenericArguments());
            if (type.IsValueType && (definition?.FullName?.StartsWith("System.ValueTuple`") == true || typeof(IBaseDTO).IsAssignableFrom(type)))
                return typeof(CompositeDataType<>).MakeGenericType(type);
            return null;
        }

        private static void AddLoadedDataTypes()
        {
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(x => x.GetTypes())
                .Where(x => typeof(BaseDataType).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters
                            && x.GetConstructor(Type.EmptyTypes) != null);

            foreach (var type in types)
            {
                Add((BaseDataType)Activator.CreateInstance(type));
            }
        }
    }
}
