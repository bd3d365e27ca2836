// Stand-in for the maker's Sellerix.Logger library, which no registry serves.
namespace Sellerix.Logger
{
    /// <summary>
    /// Receives the formatted messages of an <see cref="InternalLog"/>.
    /// </summary>
    public interface ILog
    {
        void Log(LogLevel level, string message);
    }
}
