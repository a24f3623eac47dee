/*
 * Holds an ordered list of logging rules, each naming a logger, the Target it writes to and the
 * lowest LogLevel it passes. AddRule appends without checking for duplicates.
 */
using System.Collections.Generic;

namespace V5LiteCommon.Logging
{
    public class Config
    {
        /// <summary>
        /// A value type: reading an entry from Rules yields a copy, so editing that copy leaves the
        /// list unchanged.
        /// </summary>
        public struct LogRule
        {
            public string LoggerName;
            public Target Target;
            public LogLevel MinLevel;

            public LogRule(string loggerName, Target target, LogLevel minLevel)
            {
                LoggerName = loggerName;
                Target = target;
                MinLevel = minLevel;
            }
        }
        public List<LogRule> Rules { get; private set; }

        public Config()
        {
            Rules = new List<LogRule>();
        }

        public void AddRule(string loggerName, Target target, LogLevel minLevel)
        {
            Rules.Add(new LogRule(loggerName, target, minLevel));
        }
    }
}
