/*
 * Grid base that reports itself dynamic; the flag is sealed, so subclasses can't turn it off.
 */
namespace Sellerix.Storage.Items.Grids
{
    public abstract class BaseDynamicGSI<T, TR> : GridStorageItem<T, TR>
        where T : struct
        where TR : GridRowStorageItem
    {
        public sealed override bool IsDynamic => true;
    }
}
