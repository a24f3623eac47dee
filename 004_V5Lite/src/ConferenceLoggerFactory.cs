/*
 * Builds the logging setup for the conference app and hands out its logger. GetConfig reads
 * LogSettingManager, creates the log directory if it is missing, and routes the logger named
 * "v5LiteConferenceAppLogger" to a rotating file target at the configured level. GetDefaultLogger
 * asks for that same name, so the two strings must stay equal.
 */
using System.IO;
using V5LiteCommon.Logging;
using V5LiteCommon.Logging.NLogLogger;

namespace V5Lite
{
    class ConferenceLoggerFactory : LoggerFactory
    {
        protected override Config GetConfig()
        {
            LogSettingManager settingManager = new LogSettingManager();
            string file_dir = settingManager.LOG_FILE_DIR;
            if (Directory.Exists(file_dir) == false)
            {
                Directory.CreateDirectory(file_dir);
            }
            string file_path = CustomConstants.GetConferenceAppLogFilePath(settingManager.LOG_FILE_DIR);
            int file_count = settingManager.ROTATE_FILE_COUNT;
            // The setting is multiplied by 1024 before it reaches FileTarget, so a setting of 512
            // becomes 524288.
            int file_size = settingManager.ROTATE_FILE_SIZE * 1024;

            Config config = new Config();
            Target target = new FileTarget(file_path, file_count, file_size);
            config.AddRule("v5LiteConferenceAppLogger", target, settingManager.GetLogLevel());

            return config;
        }

        public override ILogger GetDefaultLogger()
        {
            return GetLogger("v5LiteConferenceAppLogger");
        }
    }
}
