/*
 * Marks a property as pointing at rows of another storage grid type, naming the row property to
 * display, which defaults to Name.
 */
using System;

namespace Sellerix.Storage.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RelatedGridAttribute : Attribute
    {
        public Type StorageGrid { get; set; }
        public string DisplayProperty { get; set; }

        public RelatedGridAttribute(Type storageGrid, string displayProperty = "Name")
        {
            StorageGrid = storageGrid;
            DisplayProperty = displayProperty;
        }
    }
}
