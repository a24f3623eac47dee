/*
 * Routes leveled log calls to a logger from a factory supplied by the derived class. Calls are
 * dropped by a null logger before EnableLogging and again after Dispose, which also flushes and
 * shuts down NLog.
 */
using System;
using V5LiteCommon.Logging;

namespace V5LiteCommon
{
    /// <summary>
    /// アプリケーションログの共通処理。派生クラス(各アプリのLogging)がロガーファクトリを渡す。
    /// EnableLogging を呼ぶまではログを出力しない。
    /// </summary>
    public abstract class VM5LoggingBase : IDisposable
    {
        /// <summary>
        /// ログレベル。呼び出し側の表記ゆれは同じ値の別名として持つ。
        /// </summary>
        public enum Level
        {
            NONE,
            ERROR,
            WARNING,
            INFO,
            DEBUG,

            /// <summary>
            /// Each alias shares the numeric value of its base level, so the switch in Log handles
            /// every alias: Trace equals DEBUG and Critical equals ERROR.
            /// </summary>
            Error = ERROR, LogLevelError = ERROR, Critical = ERROR, FATAL = ERROR, VM5_ERROR = ERROR,
            Warning = WARNING, Warn = WARNING, WARN = WARNING,
            Info = INFO, INFORMATION = INFO, Information = INFO, LOG_INFO = INFO, InfoHigh = INFO, LogLevelInfo = INFO, I = INFO,
            VM5_INFO = INFO, Translation = INFO, TRANSLATION = INFO, TRANSLATE_START = INFO,
            Debug = DEBUG, DEBG = DEBUG, L_DEBUG = DEBUG, LogLevelDebug = DEBUG, V5DEBUG = DEBUG, VM5_DEBUG = DEBUG, LOG_DEV = DEBUG,
            TRACE = DEBUG, Trace = DEBUG, Method = DEBUG, Here = DEBUG, In = DEBUG, InOut = DEBUG, Func = DEBUG, NORMAL = DEBUG,
            Verbose = DEBUG, VERBOSE = DEBUG, LEVEL_VERBOSE = DEBUG, Level1 = DEBUG, TraceSystem = DEBUG,
        }

        private AbstractLoggerFactory LoggerFactory { get; set; }

        /// <summary>
        /// 既定のロガー(EnableLogging前は何も出力しない)
        /// </summary>
        public ILogger Logger { get; private set; } = new NullLogger();

        protected VM5LoggingBase(AbstractLoggerFactory loggerFactory)
        {
            LoggerFactory = loggerFactory;
        }

        /// <summary>
        /// ログ出力を有効にする
        /// </summary>
        public void EnableLogging()
        {
            // Each call assigns the factory's default logger afresh.
            Logger = LoggerFactory.GetDefaultLogger();
        }

        public void Log(Level level, string format, params object[] args)
        {
            switch (level)
            {
                case Level.ERROR:
                    Logger.Error(format, args);
                    break;
                case Level.WARNING:
                    Logger.Warning(format, args);
                    break;
                case Level.INFO:
                    Logger.Info(format, args);
                    break;
                case Level.DEBUG:
                    Logger.Debug(format, args);
                    break;
                // NONE, or any value outside the defined levels, writes nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// 溜まったログを書き出してログ出力を終える
        /// </summary>
        public void Dispose()
        {
            // The null logger goes in first, so later Log calls are dropped rather than sent to a
            // logger after NLog shuts down.
            Logger = new NullLogger();
            // Flush writes pending entries before Shutdown closes NLog's targets.
            NLog.LogManager.Flush();
            NLog.LogManager.Shutdown();
        }
    }
}
