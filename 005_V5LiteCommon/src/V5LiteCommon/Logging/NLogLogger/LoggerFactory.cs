/*
 * Ties AbstractLoggerFactory to NLog by supplying an NLog-based LoggerManager.
 */
namespace V5LiteCommon.Logging.NLogLogger
{
    public abstract class LoggerFactory : AbstractLoggerFactory
    {
        protected override ILoggerManager GetLoggerManager()
        {
            return new LoggerManager();
        }
    }
}
