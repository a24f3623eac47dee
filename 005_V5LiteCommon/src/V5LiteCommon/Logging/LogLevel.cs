/*
 * An enumeration-like class whose private constructor limits it to five shared instances, so
 * levels compare by reference and work as dictionary keys. Each array lists one level together
 * with every level above it; NONE appears in none of them.
 */
namespace V5LiteCommon.Logging
{
    public class LogLevel
    {
        public readonly static LogLevel DEBUG = new LogLevel(Levels.DEBUG);
        public readonly static LogLevel INFO = new LogLevel(Levels.INFO);
        public readonly static LogLevel WARNING = new LogLevel(Levels.WARNING);
        public readonly static LogLevel ERROR = new LogLevel(Levels.ERROR);
        public readonly static LogLevel NONE = new LogLevel(Levels.NONE);

        public readonly static LogLevel[] DEBUG_OR_GREATER_THAN = { DEBUG, INFO, WARNING, ERROR };
        public readonly static LogLevel[] INFO_OR_GREATER_THAN = { INFO, WARNING, ERROR };
        public readonly static LogLevel[] WARNING_OR_GREATER_THAN = { WARNING, ERROR };
        public readonly static LogLevel[] ERROR_OR_GREATER_THAN = { ERROR };

        private enum Levels { DEBUG, INFO, WARNING, ERROR, NONE }
        private Levels LevelValue { get; set; }

        private LogLevel(Levels level)
        {
            LevelValue = level;
        }

        public override string ToString()
        {
            return System.Enum.GetName(typeof(Levels), LevelValue);
        }

        /// <summary>
        /// Takes the first letter of the name: DEBUG gives "D", WARNING gives "W" and NONE gives
        /// "N".
        /// </summary>
        public string ShortName()
        {
            var levelName = ToString();
            return levelName.Substring(0, 1);
        }
    }
}
