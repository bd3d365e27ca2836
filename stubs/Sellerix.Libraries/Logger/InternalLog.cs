// Stand-in for the maker's Sellerix.Logger library, which no registry serves.
namespace Sellerix.Logger
{
    /// <summary>
    /// A library's own log: formats each message and forwards it to the <see cref="ILog"/> given to
    /// Init; before Init, messages are dropped.
    /// </summary>
    public class InternalLog
    {
        private ILog _log;

        public string Name { get; }

        public InternalLog(string name)
        {
            Name = name;
        }

        public void Init(ILog log) => _log = log;

        public void Info(string format, params object[] args) => ByLevel(LogLevel.Info, format, args);

        public void Warn(string format, params object[] args) => ByLevel(LogLevel.Warn, format, args);

        public void ByLevel(LogLevel level, string format, params object[] args)
        {
            _log?.Log(level, $"{Name}: {(args.Length == 0 ? format : string.Format(format, args))}");
        }
    }
}
