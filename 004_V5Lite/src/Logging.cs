namespace V5Lite
{
    /// <summary>
    /// The conference app's logging: the common base with the conference logger factory.
    /// </summary>
    public sealed class Logging : V5LiteCommon.VM5LoggingBase
    {
        private static Logging singleton;

        static Logging()
        {
            singleton = new Logging();
        }

        private Logging() : base(new ConferenceLoggerFactory())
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
