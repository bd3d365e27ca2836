// Stand-in for the maker's Sellerix.Logger library, which no registry serves.
namespace Sellerix.Logger
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }
}
