using System;

namespace Sellerix.Storage
{
    /// <summary>
    /// Key that also carries a typed inner value, such as a grid row key.
    /// </summary>
    public abstract class StorageKey<T> : StorageKey
        where T : struct
    {
        public readonly T InnerKey;

        public sealed override object GetInnerKey
        {
            get
            {
                // A zero inner key is rejected: any value whose text parses as byte 0 throws,
                // enums and numbers alike.
                if (byte.TryParse(InnerKey.ToString(), out var value) && value == 0)
                {
                    throw new ArgumentException("Inner key can't be equal 0.");
                }

                return InnerKey;
            }
        }

        protected StorageKey(long key) : base(key)
        {
        }

        protected StorageKey(params byte[] bytes) : base(bytes)
        {
        }

        /// <summary>
        /// The inner key is kept alongside the byte form; it is not added to the bytes here.
        /// </summary>
        protected StorageKey(T innerKey, params byte[] bytes) : base(bytes)
        {
            InnerKey = innerKey;
        }

        protected StorageKey(StorageKey key, params byte[] bytes) : base(key, bytes)
        {
        }

        protected StorageKey(byte outerKey, params byte[] bytes) : base(outerKey, bytes)
        {
        }

        protected StorageKey(byte outerKey, T innerKey, params byte[] bytes) : base(outerKey, bytes)
        {
            InnerKey = innerKey;
        }
    }
}
