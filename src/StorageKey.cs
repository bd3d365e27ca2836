using System;
using System.Linq;
using Sellerix.Storage.Interfaces.Items;

namespace Sellerix.Storage
{
    /// <summary>
    /// Key of a stored item: up to 8 bytes, packed little-endian into a long by which keys are
    /// compared.
    /// </summary>
    public abstract class StorageKey : IStorageKey
    {
        private readonly byte[] _bytes;

        public long Key { get; }

        /// <summary>
        /// The key's bytes are its little-endian bytes up to the last one that is not 0.
        /// </summary>
        protected StorageKey(long key) : this(Enumerable.Reverse(KeyToBytes(key)).SkipWhile(x => x == 0).Reverse().ToArray())
        {
        }

        protected StorageKey(params byte[] bytes)
        {
            if (bytes.Length > 8)
                throw new ArgumentException($"A key can't be packed from {bytes.Length} bytes, 8 at most.", nameof(bytes));

            long key = 0;
            for (var i = 0; i < bytes.Length; i++)
            {
                key |= (long)bytes[i] << (8 * i);
            }

            _bytes = bytes;
            Key = key;
        }

        protected StorageKey(StorageKey key, params byte[] bytes) : this(key._bytes.Concat(bytes).ToArray())
        {
        }

        protected StorageKey(byte outerKey, params byte[] bytes) : this(new[] { outerKey }.Concat(bytes).ToArray())
        {
        }

        public static byte[] KeyToBytes(long key)
        {
            var bytes = new byte[8];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(key >> (8 * i));
            }

            return bytes;
        }

        /// <summary>
        /// A plain key has no inner key.
        /// </summary>
        public virtual object GetInnerKey => null;

        public virtual string ToViewString() => Key.ToString();

        public string ToStringFull() => $"{GetType().Name} {Key} [{BitConverter.ToString(_bytes)}]";

        public override bool Equals(object obj) => obj is IStorageKey other && other.Key == Key;

        public override int GetHashCode() => Key.GetHashCode();
    }

    /// <summary>
    /// Key that also carries a typed inner value, such as a grid row key.
    /// </summary>
    public abstract class StorageKey<T> : StorageKey, IStorageKey<T>
        where T : struct
    {
        public readonly T InnerKey;
        T IStorageKey<T>.InnerKey => InnerKey;

        public sealed override object GetInnerKey
        {
            get
            {
                // A zero inner key is rejected: any value whose text parses as byte 0 throws,
                // an enum by its number, not its name.
                if (byte.TryParse(InnerKey is Enum e ? e.ToString("D") : InnerKey.ToString(), out var value) && value == 0)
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
