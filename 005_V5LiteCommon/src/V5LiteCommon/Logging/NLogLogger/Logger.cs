/*
 * Adapts an NLog logger to ILogger. Each call builds one line holding the local time, the level
 * letter, the process id, the managed and native thread ids and the message, then hands it to NLog
 * at the matching level. The finalizer flushes NLog's global LogManager.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace V5LiteCommon.Logging.NLogLogger
{
    public class Logger : ILogger
    {
        private NLog.Logger LoggerImpl { get; set; }

        public Logger(NLog.Logger logger)
        {
            LoggerImpl = logger;
        }

        ~Logger()
        {
            NLog.LogManager.Flush();
        }

        /// <summary>
        /// OutputLog message format like this.
        /// Time [Level] ProcessId ThreadIdOfCSharp ThreadIdOfWinApi Message
        /// </summary>
        private string GetFormattedMessage(LogLevel level, string format, params object[] param)
        {
            var time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
            var levelName = level.ShortName();
            var procId = Process.GetCurrentProcess().Id.ToString();
            var threadId = Thread.CurrentThread.ManagedThreadId.ToString();
            var winapiThreadId = Win32.GetCurrentThreadId();

            var message = format;

            // Without arguments the format is logged verbatim, so a message containing braces such
            // as "{x}" cannot throw.
            if (param.Length > 0)
            {
                // format invalid.
                message = format + "[Invalid Log Format]";

                // If string.Format throws FormatException, the marked fallback set just above is
                // kept. For example, Debug("a {1}", 5) logs "a {1}[Invalid Log Format]".
                try
                {
                    message = string.Format(format, param);
                }
                catch (FormatException)
                {
                    // can not be invalid format.
                }
            }

            // Fields are space-separated: time, bracketed level letter, process id, managed thread
            // id, native thread id, then the message.
            return string.Format("{0} [{1}] {2} {3} {4} {5}", time, levelName, procId, threadId, winapiThreadId, message);
        }

        /// <summary>
        /// The line is built before NLog sees it, so formatting happens even when NLog then filters
        /// the level out.
        /// </summary>
        public void Debug(string format, params object[] param)
        {
            LoggerImpl.Debug(GetFormattedMessage(LogLevel.DEBUG, format, param));
        }

        public void Info(string format, params object[] param)
        {
            LoggerImpl.Info(GetFormattedMessage(LogLevel.INFO, format, param));
        }

        public void Warning(string format, params object[] param)
        {
            LoggerImpl.Warn(GetFormattedMessage(LogLevel.WARNING, format, param));
        }

        public void Error(string format, params object[] param)
        {
            LoggerImpl.Error(GetFormattedMessage(LogLevel.ERROR, format, param));
        }
    }
}
