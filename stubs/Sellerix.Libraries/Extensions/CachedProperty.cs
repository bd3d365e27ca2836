// Stand-in for the maker's Sellerix.Extensions library, which no registry serves.
using System;
using System.Reflection;

namespace Sellerix.Extensions
{
    /// <summary>
    /// A property together with the attribute of type T that it carries.
    /// </summary>
    public class CachedProperty<T> where T : Attribute
    {
        public CachedProperty(PropertyInfo property, T attribute)
        {
            PropertyType = property.PropertyType;
            PropertyName = property.Name;
            AttributeT = attribute;
        }

        public T AttributeT { get; }

        public Type PropertyType { get; }

        public string PropertyName { get; }
    }
}
