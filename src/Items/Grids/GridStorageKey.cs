/*
 * Storage key for grids and their rows that keeps the typed inner key beside the packed bytes. The
 * four-argument constructor puts the outer grid byte first, then the given bytes, and records the
 * inner key length; the other constructors leave that length at 0.
 */
using System;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items.Grids
{
	public class GridStorageKey<T>: StorageKey<T>, IGridStorageKey
		where T : struct
	{
		public readonly byte GridPrimaryKeyLength;

		protected GridStorageKey() : base(Array.Empty<byte>()) { }
		protected GridStorageKey(params byte[] bytes) : base(bytes) { }

		public GridStorageKey(T innerKey, params byte[] bytes) : base(innerKey, bytes) { }

		public GridStorageKey(byte innerKeyLength, T innerKey, byte outerKey, params byte[] bytes) : base(outerKey, innerKey, bytes)
		{
			GridPrimaryKeyLength = innerKeyLength;
		}

		public override string ToViewString()
		{
			// The view text is the inner key alone, not the packed number.
			return $"{InnerKey}";
		}
	}
}
