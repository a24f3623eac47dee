/*
 * An ILogger whose four methods do nothing, so arguments are never formatted. It fills the place
 * where a logger is required but no output is wanted.
 */
namespace V5LiteCommon.Logging
{
    public class NullLogger : ILogger
    {
        public void Debug(string format, params object[] param)
        {
            ;
        }

        public void Info(string format, params object[] param)
        {
            ;
        }

        public void Warning(string format, params object[] param)
        {
            ;
        }

        public void Error(string format, params object[] param)
        {
            ;
        }
    }
}
