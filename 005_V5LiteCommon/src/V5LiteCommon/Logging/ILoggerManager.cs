/*
 * Configures logging from a Config and hands out loggers by name.
 */
namespace V5LiteCommon.Logging
{
    public interface ILoggerManager
    {
        void Setup(Config config);

        ILogger GetLogger(string loggerName);
    }
}
