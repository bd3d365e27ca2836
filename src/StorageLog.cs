/*
 * Keeps a single shared logger for storage code; it must be set before first read, or the getter
 * throws.
 */
using System;
using Sellerix.Logger;

namespace Sellerix.Storage
{
    public static class StorageLog
    {
        private static ILog _logger;
        public static ILog Logger {
            get
            {
                if(_logger != null)
                {
                    return _logger;
                }
                throw new Exception("Log: Logger not set");
            }
            set
            {
                // Setting null makes later reads throw again.
                _logger = value;
            }
        }
    }
}
