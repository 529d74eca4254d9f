/*
 * Keeps one shared logger, created when the class is first used, and maps each of the five levels
 * onto the matching log4net call on a logger named after this class.
 */
using log4net;

namespace BelsaTra.Utils
{
    public enum LogLevels
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }

    /// <summary>
    /// The library's log; it hands every line on to log4net, whose configuration is the program's.
    /// </summary>
    public class Logger
    {
        private static readonly Logger instance = new Logger();
        private readonly ILog log = LogManager.GetLogger(typeof(Logger));

        private Logger()
        {
        }

        public static Logger Instance()
        {
            return instance;
        }

        public void WriteLog(LogLevels level, string text)
        {
            // A value outside the five named levels matches no case, so its text is dropped
            // without being logged.
            switch (level)
            {
                case LogLevels.Debug:
                    log.Debug(text);
                    break;
                case LogLevels.Info:
                    log.Info(text);
                    break;
                case LogLevels.Warning:
                    // Warning goes to log4net's Warn.
                    log.Warn(text);
                    break;
                case LogLevels.Error:
                    log.Error(text);
                    break;
                case LogLevels.Fatal:
                    log.Fatal(text);
                    break;
            }
        }
    }
}
