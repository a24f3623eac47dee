/*
 * Logging contract with four severity levels, each taking a format string and its arguments.
 */
namespace V5LiteCommon.Logging
{
    public interface ILogger
    {
        void Debug(string format, params object[] param);

        void Info(string format, params object[] param);

        void Warning(string format, params object[] param);

        void Error(string format, params object[] param);
    }
}
