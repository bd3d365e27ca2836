/*
 * Base for grid items: a grid has its own byte key, a row count, and rows addressed by inner
 * storage keys that subclasses build from string or long input. Lookup by long turns the number
 * into an inner key and then calls the protected key lookup; the interface Get forwards to the
 * public one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sellerix.Storage.Interfaces.Items.Grids;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class GridStorageItem : BaseStorageItem, IGridStorageItem
    {
        public abstract byte GridKey { get; }

        /// <summary>
        /// The grid's own key is its GridKey byte alone.
        /// </summary>
        public IGridStorageKey GridSK => new GridStorageKey<byte>(GridKey, GridKey);

        public abstract int Count { get; }

        public abstract Type ValueType { get; }

        public abstract StorageKey GetInnerStorageKey(string key);
        public abstract StorageKey GetInnerStorageKey(long key);

        public abstract byte InnerGridPrimaryKeyLength { get; }

        public abstract HashSet<StorageKey> BaseInnerKeys { get; }
        public abstract IDictionary<StorageKey, GridRowStorageItem> BaseValues { get; }

        public virtual bool IsDynamic => false;
        public virtual bool IsStatic => false;

        public string DocName { get; set; }

        public virtual GridRowStorageItem Get(long key)
        {
            // The long only becomes a row key through the subclass's GetInnerStorageKey, so its
            // meaning depends on the concrete grid.
            return Get(GetInnerStorageKey(key));
        }

        IGridRowStorageItem IGridStorageItem.Get(long key) => Get(key);

        protected abstract GridRowStorageItem Get(StorageKey key);

        public abstract void InitValues();
        /// <summary>
        /// Redeclared abstract, so concrete grids must supply their own PreLoad rather than inherit
        /// the one that only decodes Data.
        /// </summary>
        public abstract override void PreLoad();
    }
}
