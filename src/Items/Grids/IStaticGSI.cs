/*
 * Declares a signed change to a static grid's key count.
 */
namespace Sellerix.Storage.Items.Grids
{
    public interface IStaticGSI
    {
        void ChangeCount(int value);
    }
}
