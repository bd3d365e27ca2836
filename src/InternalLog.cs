/*
 * Shared logger for the storage library; Init hands it the host's logger.
 */
using Sellerix.Logger;

namespace Sellerix.Storage
{
	public static class InternalLog
	{
		public static void Init(ILog logger) => Log.Init(logger);
		internal static readonly Logger.InternalLog Log = new Logger.InternalLog("Sellerix.Storage");
	}
}
