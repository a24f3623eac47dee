/*
 * Base for logger factories. The constructor gets a Config and an ILoggerManager from the
 * subclass, applies the config through Setup and keeps the manager for GetLogger. Those overrides
 * run before any subclass constructor body.
 */
namespace V5LiteCommon.Logging
{
    public abstract class AbstractLoggerFactory
    {
        protected ILoggerManager LoggerManager { get; private set; }

        public AbstractLoggerFactory()
        {
            var config = GetConfig();

            var loggerManager = GetLoggerManager();
            loggerManager.Setup(config);

            LoggerManager = loggerManager;
        }

        public ILogger GetLogger(string loggerName)
        {
            return LoggerManager.GetLogger(loggerName);
        }
        public abstract ILogger GetDefaultLogger();

        protected abstract Config GetConfig();
        protected abstract ILoggerManager GetLoggerManager();
    }
}
