/*
 * Builds the helper process's logging configuration from the saved log settings. It creates one
 * rotating file target in the configured directory and registers it under the rule name that
 * GetDefaultLogger uses to look the logger up.
 */
using V5LiteCommon.Logging;
using V5LiteCommon.Logging.NLogLogger;
using V5Lite;

namespace V5LiteHelper
{
    public class HelperLoggerFactory : LoggerFactory
    {
        /// <summary>
        /// ログ設定からロガーの設定を生成する
        /// </summary>
        protected override Config GetConfig()
        {
            LogSettingManager logSettingManager = new LogSettingManager();
            string LOG_FILE_DIR = logSettingManager.LOG_FILE_DIR;

            // The directory is created before the target is built so that the log file path inside
            // it is usable.
            if( !System.IO.Directory.Exists( LOG_FILE_DIR ) )
            {
                System.IO.Directory.CreateDirectory( LOG_FILE_DIR );
            }
            string LOG_FILE_NAME = CustomConstants.GetHelperAppLogFilePath( logSettingManager.LOG_FILE_DIR );
            int ROTATE_FILE_COUNT = logSettingManager.ROTATE_FILE_COUNT;
            // The stored size is multiplied by 1024 before use, so a setting of 500 becomes
            // 512000.
            int ROTATE_FILE_SIZE = logSettingManager.ROTATE_FILE_SIZE * 1024;
            
            Config config = new Config();
            Target fileTarget = new FileTarget( LOG_FILE_NAME, ROTATE_FILE_COUNT, ROTATE_FILE_SIZE );
            config.AddRule( "v5LiteHelperLogger", fileTarget, logSettingManager.GetLogLevel() );

            return config;
        }

        /// <summary>
        /// デフォルトのロガーでログを出力したい場合はこのメソッドを呼び出す
        /// </summary>
        override public ILogger GetDefaultLogger()
        {
            return base.GetLogger( "v5LiteHelperLogger" );
        }
    }
}
