// Stand-in for the maker's Sellerix.ByteParser library, which no registry serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sellerix.ByteParser.DataTypes.Generic
{
    /// <summary>
    /// A count, then each element in order; the text form separates elements with ';'.
    /// </summary>
    internal abstract class CollectionDataType<TCollection, TElement> : BaseDataType<TCollection>
        where TCollection : class, IList<TElement>
    {
        private readonly BaseDataType<TElement> _element = BaseLibrary.GetValue<TElement>();

        public override byte Size => sizeof(int);

        public override object GetDefaultObject => Create(new List<TElement>());

        protected abstract TCollection Create(List<TElement> elements);

        public override bool IsObjectsChanged(object oldValue, object newValue)
        {
            if (!(oldValue is TCollection oldElements) || !(newValue is TCollection newElements))
                return !Equals(oldValue, newValue);

            if (oldElements.Count != newElements.Count)
                return true;

            for (var i = 0; i < oldElements.Count; i++)
            {
                if (_element.IsObjectsChanged(oldElements[i], newElements[i]))
                    return true;
            }

            return false;
        }

        public override void WriteData(BinaryWriter writer, TCollection data)
        {
            writer.Write(data.Count);
            foreach (var element in data)
            {
                _element.WriteData(writer, element);
            }
        }

        protected override TCollection Read(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            var elements = new List<TElement>(count);
            for (var i = 0; i < count; i++)
            {
                elements.Add((TElement)_element.ToObject(reader));
            }

            return Create(elements);
        }

        public override TCollection CustomParse(string value) => Create(value
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => _element.CustomParse(x.Trim()))
            .ToList());
    }
}
