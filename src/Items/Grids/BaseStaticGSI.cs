/*
 * Grid whose keys are not stored one by one but form a contiguous range starting at FirstKey, with
 * only the key count kept at data index 0. Count, LastKey and InnerKeys are all derived from that
 * count, and ChangeCount rewrites it.
 */
using System;
using System.Collections.Generic;
using Sellerix.Storage.Attributes;

namespace Sellerix.Storage.Items.Grids
{
    public abstract class BaseStaticGSI<TKey, TGridRowStorageItem, TCount> : GridStorageItem<TKey, TGridRowStorageItem>, IStaticGSI
        where TKey : struct
        where TGridRowStorageItem : GridRowStorageItem
        where TCount : struct
    {
        protected abstract TKey ConvertKey(int i);
        protected abstract TCount Convert(int i);
        protected abstract int Convert(TCount i);

        [Data(Desc = "Inner keys count", Index = 0)]
        protected TCount InnerKeysCount
        {
            get => Get<TCount>(0);
            private set => SetObject(value, 0);
        }

        public sealed override bool IsStatic => true;
        public virtual int FirstKey => 1;
        /// <summary>
        /// With FirstKey 1 and Count 3, LastKey is 3 and InnerKeys yields 1, 2, 3; with Count 0,
        /// LastKey is 0 and the range is empty.
        /// </summary>
        public int LastKey => FirstKey + Count - 1;

        public override int Count => Convert(InnerKeysCount);

        protected override IEnumerable<TKey> InnerKeys
        {
            get
            {
                for (var i = FirstKey; i <= LastKey; i++)
                {
                    yield return ConvertKey(i);
                }
            }
        }

        /// <summary>
        /// Clamped at zero: with Count 3, ChangeCount(-5) computes Math.Max(0, -2) and stores 0.
        /// </summary>
        public void ChangeCount(int value) => InnerKeysCount = Convert(Math.Max(0, Count + value));
    }
}
