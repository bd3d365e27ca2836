// Stand-in for the maker's Sellerix.Extensions library, which no registry serves.
using System;

namespace Sellerix.Extensions
{
    public static class EnumExt
    {
        public static T[] Elements<T>() where T : struct, Enum => (T[])Enum.GetValues(typeof(T));

        public static T ParseToEnum<T>(this string value) where T : struct, Enum => (T)Enum.Parse(typeof(T), value);
    }
}
