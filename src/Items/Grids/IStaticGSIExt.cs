/*
 * Shorthands for ChangeCount that add or delete one key, or a byte count of keys, at the end of
 * the range.
 */
namespace Sellerix.Storage.Items.Grids
{
    public static class IStaticGSIExt
    {
        public static void DeleteLast(this IStaticGSI gsi) => gsi.ChangeCount(-1);

        /// <summary>
        /// Negating the byte gives a negative int, so DeleteLast(gsi, 3) calls ChangeCount(-3).
        /// </summary>
        public static void DeleteLast(this IStaticGSI gsi, byte count) => gsi.ChangeCount(-1 * count);

        public static void AddLast(this IStaticGSI gsi) => gsi.ChangeCount(1);

        public static void AddLast(this IStaticGSI gsi, byte count) => gsi.ChangeCount(count);
    }
}
