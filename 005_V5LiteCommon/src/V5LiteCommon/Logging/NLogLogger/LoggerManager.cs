using NLog.Config;
using NLog.Targets;
using System.Collections.Generic;
using System.IO;
using NLog.Targets.Wrappers;

namespace V5LiteCommon.Logging.NLogLogger
{
    public class LoggerManager : ILoggerManager
    {
        private Dictionary<LogLevel, NLog.LogLevel> logLevelTable =
            new Dictionary<LogLevel, NLog.LogLevel>()
            {
                { LogLevel.DEBUG,   NLog.LogLevel.Debug },
                { LogLevel.INFO,    NLog.LogLevel.Info },
                { LogLevel.WARNING, NLog.LogLevel.Warn },
                { LogLevel.ERROR,   NLog.LogLevel.Error },
                { LogLevel.NONE,    NLog.LogLevel.Off },
            };

        ///<summary>
        /// Setup to NLog.
        ///</summary>
        public void Setup(Config loggerConfig)
        {
            var loggingConfig = new LoggingConfiguration();

            loggerConfig.Rules.ForEach(rule =>
            {
                // If minimum treated level is "NONE", no need to setting.
                if (rule.MinLevel == LogLevel.NONE)
                {
                    return;
                }

                // Target to log.
                var target = BuildNLogTarget(rule.Target);

                // Treated log level.
                var logLevel = ToNLogLogLevel(rule.MinLevel);

                // Target wrapped by 'AsyncTargetWrapper'.
                var asyncTarget = new AsyncTargetWrapper(target);

                // Logging rule based configuration.
                var loggingRule = new LoggingRule(rule.LoggerName, logLevel, asyncTarget);

                // Log rule.
                loggingConfig.LoggingRules.Add(loggingRule);
            });

            // Reflect config.
            NLog.LogManager.Configuration = loggingConfig;
        }

        ///<summary>
        /// Get logger.
        /// Logging by only use NLog like this.
        ///   logger.Debug("message: {0}", 1);
        /// And not use NLog's information like this.
        ///   ${longdate} ${level:upperCase=true} ${message}
        /// Because cannot obtains thread id, process id and obtained logging thread's id of Win32API.
        ///</summary>
        public ILogger GetLogger(string loggerName)
        {
            var nlog = NLog.LogManager.GetLogger(loggerName);
            return new Logger(nlog);
        }

        private NLog.Targets.Target BuildNLogTarget(Target target)
        {
            if (target is FileTarget)
            {
                var fileTarget = target as FileTarget;

                return new NLog.Targets.FileTarget()
                {
                    FileName = fileTarget.OutputPath,

                    Layout = "${message}",

                    ArchiveAboveSize = fileTarget.RotateThresholdSize,
                    MaxArchiveFiles = fileTarget.MaxArchives,

                    // For example,
                    //   fileName="${windows-special-folder:ApplicationData}/nlog/packages/logs/application-${shortdate}.{#}.log" 
                    //   archiveNumbering = "Date"
                    //   archiveEvery="Day"
                    //   archiveDateFormat="yyyyMMdd"
                    //   maxArchiveFiles="5"
                    ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.Rolling,
                    ArchiveFileName = Path.Combine(Path.GetDirectoryName(fileTarget.OutputPath), Path.GetFileNameWithoutExtension(fileTarget.OutputPath)) 
                        + "-{#}" + Path.GetExtension(fileTarget.OutputPath),
                };
            }

            return new NLog.Targets.NullTarget();
        }

        /// <summary>
        /// Unknown levels map to Off, so the rule logs nothing instead of throwing.
        /// </summary>
        private NLog.LogLevel ToNLogLogLevel(LogLevel level)
        {
            if (logLevelTable.ContainsKey(level))
            {
                return logLevelTable[level];
            }
            else
            {
                return NLog.LogLevel.Off;
            }
        }
    }
}
