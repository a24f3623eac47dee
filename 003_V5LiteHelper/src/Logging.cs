/*
 * Holds a single instance, created in the static constructor and exposed through Instance. The
 * private constructor prevents other instances and supplies the helper's logger factory.
 */
using V5LiteCommon.Logging.NLogLogger;
using V5LiteCommon.Logging;
using System.Windows;


namespace V5LiteHelper
{
    public sealed class Logging : V5LiteCommon.VM5LoggingBase
    {
        private static Logging singleton;
        static Logging()
        {
            singleton = new Logging();
        }
        private Logging() : base( new HelperLoggerFactory() )
        {
        }

        public static Logging Instance
        {
            get
            {
                return singleton;
            }
        }
    }
}
