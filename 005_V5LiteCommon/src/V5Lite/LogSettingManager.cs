/*
 * Reads a key=value log configuration file into typed properties, supplying a default for each key
 * that is missing or unparsable, and writes the properties back. Creating a LogSettingManager
 * builds the nested LogSettingFileManager through a field initializer, which parses the file
 * before the constructor's Load copies the values out. Callers then change properties and call
 * Save, which rewrites the whole file and replaces the in-memory dictionary. GetLogLevel and
 * GetLibVM5LogLevel translate the stored level strings into LogLevel and vrms5cli.V5LogLevel
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using V5LiteCommon.Logging;

namespace V5Lite
{
    /// <summary>
    /// ログ設定ファイルの表現と、操作の実装クラス
    /// </summary>
    public class LogSettingManager
    {
        #region Public Constants
        // ログ関連
        /// <summary>
        /// デフォルトのログレベル
        /// </summary>
        public const string DEFAULT_LOG_LEVEL = "INFO";

        /// <summary>
        /// デフォルトの最大ロールオーバー数
        /// </summary>
        public const int DEFAULT_ROTATE_FILE_COUNT = 10;

        /// <summary>
        /// デフォルトの最大保持容量
        /// 単位 MB
        /// </summary>
        public const int DEFAULT_ROTATE_FILE_SIZE = 500;

        /// <summary>
        /// ライブラリログ (White Board)用
        /// デフォルトの最大保持容量
        /// 単位 MB
        /// </summary>
        public const int DEFAULT_LIB_WB_ROTATE_FILE_SIZE = 500;

        /// <summary>
        /// ライブラリログ (White Board)用
        /// デフォルトの最大ロールオーバー数
        /// </summary>
        public const int DEFAULT_LIB_WB_ROTATE_FILE_COUNT = 10;

        /// <summary>
        /// ライブラリログ (White Board)用
        /// デフォルトのログレベル
        /// </summary>
        public const string DEFAULT_LIB_WB_LOG_LEVEL = "INFO";

        /// <summary>
        /// ライブラリログ (会議)用
        /// デフォルトの出力レベル (EVSATOR)
        /// </summary>
        public const string DEFAULT_LIB_CONF_LOG_LEVEL_FOR_EVSATOR = "INFO";

        /// <summary>
        /// ライブラリログ (会議)用
        /// デフォルトの出力レベル (VIDYO)
        /// </summary>
        public const string DEFAULT_LIB_CONF_LOG_LEVEL_FOR_VIDYO = "error warning@VidyoClient warning@VidyoConnector warning@LmiCsConnMgr warning@LmiPortalSession warning@LmiCsEmcp";

        /// <summary>
        /// ライブラリログ (会議)用
        /// デフォルトの最大ロールオーバー数 (保持する、会議ログ単位)
        /// </summary>
        public const int DEFAULT_LIB_CONF_ROTATE_CONFERENCE_COUNT = 10;

        /// <summary>
        /// ライブラリログ (会議)用
        /// デフォルトの最大ロールオーバー数 (１ログファイル当たり)
        /// </summary>
        public const int DEFAULT_LIB_CONF_ROTATE_FILE_COUNT = 10;

        /// <summary>
        /// ライブラリログ (会議)用
        /// デフォルトの最大保持容量
        /// 単位 MB
        /// </summary>
        public const int DEFAULT_LIB_CONF_ROTATE_FILE_SIZE = 500;
        #endregion

        #region Private Constants
        // ログ関連
        private const string LOG_FILE_DIR_Key = "LOG_FILE_DIR";
        /// <summary>
        /// These strings are the exact key text left of '=' in the file; dictionary lookups on them
        /// are case-sensitive.
        /// </summary>
        private const string LOG_LEVEL_Key = "LOG_LEVEL";
        private const string ROTATE_FILE_COUNT_Key = "ROTATE_FILE_COUNT";
        private const string ROTATE_FILE_SIZE_Key = "ROTATE_FILE_SIZE";

        // ライブラリログ関連
        private const string LIB_LOG_FILE_DIR_Key = "LIB_LOG_FILE_DIR";
        private const string LIB_LOG_LEVEL_Key = "LIB_LOG_LEVEL";
        private const string SHOW_RAWFRAME_DEBUG_INFO_Key = "SHOW_RAWFRAME_DEBUG_INFO";

        // ライブラリログ (White Board)関連
        private const string LIB_WB_ROTATE_FILE_SIZE_Key = "LIB_WB_ROTATE_FILE_SIZE";
        private const string LIB_WB_ROTATE_FILE_COUNT_Key = "LIB_WB_ROTATE_FILE_COUNT";
        private const string LIB_WB_LOG_LEVEL_Key = "LIB_WB_LOG_LEVEL";

        // ライブラリログ (会議)関連
        private const string LIB_CONF_LOG_LEVEL_FOR_EVSATOR_key = "LIB_CONF_LOG_LEVEL_1";
        /// <summary>
        /// The two conference level properties are stored under numbered keys, so their file keys
        /// differ from their property names: the first uses LIB_CONF_LOG_LEVEL_1 and the second
        /// LIB_CONF_LOG_LEVEL_2.
        /// </summary>
        private const string LIB_CONF_LOG_LEVEL_FOR_VIDYO_key = "LIB_CONF_LOG_LEVEL_2";
        private const string LIB_CONF_ROTATE_CONFERENCE_COUNT_key = "LIB_CONF_ROTATE_CONFERENCE_COUNT";
        private const string LIB_CONF_ROTATE_FILE_COUNT_key = "LIB_CONF_ROTATE_FILE_COUNT";
        private const string LIB_CONF_ROTATE_FILE_SIZE_key = "LIB_CONF_ROTATE_FILE_SIZE";

        #endregion

        #region Public Properties
        // ログ関連
        /// <summary>
        /// アプリケーションログ格納フォルダ
        /// </summary>
        public string LOG_FILE_DIR { get; set; }

        /// <summary>
        /// ログ出力レベル
        /// ログレベル
        /// OFF
        /// FATAL ERROR WARNING, INFO, DEBUG, ALL
        /// 重要度順に記載
        /// </summary>
        public string LOG_LEVEL { get; set; }

        /// <summary>
        /// ログの最大ロールオーバー数
        /// </summary>
        public int ROTATE_FILE_COUNT { get; set; }

        /// <summary>
        /// ログの最大保持容量
        /// 単位 MB
        /// </summary>
        public int ROTATE_FILE_SIZE { get; set; }

        // ライブラリログ関連
        /// <summary>
        /// ライブラリログ格納フォルダ
        /// </summary>
        public string LIB_LOG_FILE_DIR { get; set; }

        /// <summary>
        /// ホワイトボード用ログの最大ロールオーバー数
        /// </summary>
        public int LIB_WB_ROTATE_FILE_COUNT { get; set; }

        /// <summary>
        /// ホワイトボード用ログの最大保持容量
        /// 単位 MB
        /// </summary>
        public int LIB_WB_ROTATE_FILE_SIZE { get; set; }

        /// <summary>
        /// ホワイトボード用ログのログ出力レベル
        /// DEBUG
        /// INFO
        /// WARN
        /// ERROR
        /// FATAL
        /// OFF
        /// </summary>
        public string LIB_WB_LOG_LEVEL { get; set; }

        /// <summary>
        /// ライブラリ(WhiteBoard)ログに、RawFrame関連のデバッグログを出力するか
        /// </summary>
        public bool SHOW_RAWFRAME_DEBUG_INFO { get; set; }

        /// <summary>
        /// 会議ログ (EVSATOR)に出力するのログレベル
        /// </summary>
        public string LIB_CONF_LOG_LEVEL_FOR_EVSATOR { get; set; }

        /// <summary>
        /// 会議ログ (VIDYO)に出力するのログレベル
        /// </summary>
        public string LIB_CONF_LOG_LEVEL_FOR_VIDYO { get; set; }

        /// <summary>
        /// 会議ログ (VIDYO)の最大ロールオーバー数 (保持する、会議ログ単位)
        /// </summary>
        public int LIB_CONF_ROTATE_CONFERENCE_COUNT { get; set; }

        /// <summary>
        /// 会議ログ (VIDYO)の最大ロールオーバー数 (１ログファイル当たり)
        /// </summary>
        public int LIB_CONF_ROTATE_FILE_COUNT { get; set; }

        /// <summary>
        /// 会議ログ (VIDYO)の最大ファイルサイズ
        /// 単位 MB
        /// </summary>
        public int LIB_CONF_ROTATE_FILE_SIZE { get; set; }

        #endregion

        /// <summary>
        /// Initialised before the constructor body runs, so the file is already parsed when Load is
        /// called. The object is never replaced; only its dictionary is.
        /// </summary>
        private readonly LogSettingFileManager manager = new LogSettingFileManager();

        #region Constructor
        /// <summary>
        /// ログ設定ファイルを読みこんで、インスタンスを生成する
        /// </summary>
        public LogSettingManager()
        {
            // Properties are filled once, at construction, so later edits to the file are not seen
            // by an existing instance.
            Load();
        }
        #endregion

        /// <summary>
        /// ログ設定ファイルを読みこむ
        /// </summary>
        private void Load()
        {
            // The default log folders are requested with a trailing backslash, while a value read
            // from the file is used exactly as written, with or without one.
            LOG_FILE_DIR = GetStringValue(LOG_FILE_DIR_Key, CustomConstants.GetDefaultLogFolderPath(true));
            LOG_LEVEL = GetStringValue(LOG_LEVEL_Key, DEFAULT_LOG_LEVEL);
            // GetIntValue applies no range check, so a file value of 0 or -1 is accepted as is;
            // only text that int.Parse rejects falls back to the default.
            ROTATE_FILE_COUNT = GetIntValue(ROTATE_FILE_COUNT_Key, DEFAULT_ROTATE_FILE_COUNT);
            ROTATE_FILE_SIZE = GetIntValue(ROTATE_FILE_SIZE_Key, DEFAULT_ROTATE_FILE_SIZE);
            LIB_LOG_FILE_DIR = GetStringValue(LIB_LOG_FILE_DIR_Key, CustomConstants.GetDefaultLibLogFolderPath(true));
            // Missing text or text that is not a boolean gives false.
            SHOW_RAWFRAME_DEBUG_INFO = GetBoolValue(SHOW_RAWFRAME_DEBUG_INFO_Key, false);

            LIB_WB_ROTATE_FILE_SIZE = GetIntValue(LIB_WB_ROTATE_FILE_SIZE_Key, DEFAULT_LIB_WB_ROTATE_FILE_SIZE);
            LIB_WB_ROTATE_FILE_COUNT = GetIntValue(LIB_WB_ROTATE_FILE_COUNT_Key, DEFAULT_LIB_WB_ROTATE_FILE_COUNT);
            LIB_WB_LOG_LEVEL = GetStringValue(LIB_WB_LOG_LEVEL_Key, DEFAULT_LIB_WB_LOG_LEVEL);

            LIB_CONF_LOG_LEVEL_FOR_EVSATOR = GetStringValue(LIB_CONF_LOG_LEVEL_FOR_EVSATOR_key, DEFAULT_LIB_CONF_LOG_LEVEL_FOR_EVSATOR);
            LIB_CONF_LOG_LEVEL_FOR_VIDYO = GetStringValue(LIB_CONF_LOG_LEVEL_FOR_VIDYO_key, DEFAULT_LIB_CONF_LOG_LEVEL_FOR_VIDYO);
            LIB_CONF_ROTATE_CONFERENCE_COUNT = GetIntValue(LIB_CONF_ROTATE_CONFERENCE_COUNT_key, DEFAULT_LIB_CONF_ROTATE_CONFERENCE_COUNT);
            LIB_CONF_ROTATE_FILE_COUNT = GetIntValue(LIB_CONF_ROTATE_FILE_COUNT_key, DEFAULT_LIB_CONF_ROTATE_FILE_COUNT);
            LIB_CONF_ROTATE_FILE_SIZE = GetIntValue(LIB_CONF_ROTATE_FILE_SIZE_key, DEFAULT_LIB_CONF_ROTATE_FILE_SIZE);
        }

        /// <summary>
        /// プロパティに設定されている値でログ設定ファイルに保存する
        /// </summary>
        public void Save()
        {
            // Only these fourteen keys are written, so any other keys and any // comment lines in
            // the existing file are lost when Save rewrites it.
            var newLogSettings = new Dictionary<string, string>();
            // LOG_FILE_DIR, LOG_LEVEL and LIB_LOG_FILE_DIR go in as they are. A null value is
            // written as KEY= and, because loading skips empty values, reads back as the default
            // next time.
            newLogSettings.Add(LOG_FILE_DIR_Key, LOG_FILE_DIR);
            newLogSettings.Add(LOG_LEVEL_Key, LOG_LEVEL);
            newLogSettings.Add(ROTATE_FILE_COUNT_Key, ROTATE_FILE_COUNT.ToString());
            newLogSettings.Add(ROTATE_FILE_SIZE_Key, ROTATE_FILE_SIZE.ToString());
            newLogSettings.Add(LIB_LOG_FILE_DIR_Key, LIB_LOG_FILE_DIR);
            // bool.ToString writes True or False, which Boolean.TryParse in GetBoolValue reads
            // back.
            newLogSettings.Add(SHOW_RAWFRAME_DEBUG_INFO_Key, SHOW_RAWFRAME_DEBUG_INFO.ToString());
            newLogSettings.Add(LIB_WB_ROTATE_FILE_SIZE_Key, LIB_WB_ROTATE_FILE_SIZE.ToString());
            newLogSettings.Add(LIB_WB_ROTATE_FILE_COUNT_Key, LIB_WB_ROTATE_FILE_COUNT.ToString());
            // ToString is called on these string properties, so each must be non-null here;
            // otherwise a NullReferenceException stops Save before the file is opened.
            newLogSettings.Add(LIB_WB_LOG_LEVEL_Key, LIB_WB_LOG_LEVEL.ToString());
            newLogSettings.Add(LIB_CONF_LOG_LEVEL_FOR_EVSATOR_key, LIB_CONF_LOG_LEVEL_FOR_EVSATOR.ToString());
            newLogSettings.Add(LIB_CONF_LOG_LEVEL_FOR_VIDYO_key, LIB_CONF_LOG_LEVEL_FOR_VIDYO.ToString());
            newLogSettings.Add(LIB_CONF_ROTATE_CONFERENCE_COUNT_key, LIB_CONF_ROTATE_CONFERENCE_COUNT.ToString());
            newLogSettings.Add(LIB_CONF_ROTATE_FILE_COUNT_key, LIB_CONF_ROTATE_FILE_COUNT.ToString());
            newLogSettings.Add(LIB_CONF_ROTATE_FILE_SIZE_key, LIB_CONF_ROTATE_FILE_SIZE.ToString());

            manager.Save(newLogSettings);
        }

        /// <summary>
        /// 自身の状態からLibV5が理解できるログレベルを返す
        /// </summary>
        /// <returns></returns>
        public LogLevel GetLogLevel()
        {
            // The match is exact and case-sensitive: OFF, FATAL, ALL, WARN, lowercase text and
            // null all map to LogLevel.NONE.
            switch (LOG_LEVEL)
            {
                case "INFO":
                    return LogLevel.INFO;
                case "WARNING":
                    return LogLevel.WARNING;
                case "ERROR":
                    return LogLevel.ERROR;
                case "DEBUG":
                    return LogLevel.DEBUG;
                default:
                    return LogLevel.NONE;
            }
        }

        /// <summary>
        /// 自身の状態からV5CLIが理解できるライブラリログレベルを返す
        /// </summary>
        /// <returns></returns>
        public vrms5cli.V5LogLevel GetLibVM5LogLevel()
        {
            // Only the level stored under LIB_CONF_LOG_LEVEL_1 is read; the second conference
            // level and the whiteboard level play no part here.
            switch (LIB_CONF_LOG_LEVEL_FOR_EVSATOR)
            {
                // OFF and FATAL both map to V5_LOGLEVEL_NONE, as does any text not listed; the
                // default INFO maps to V5_LOGLEVEL_INFO.
                case "OFF":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_NONE;
                case "FATAL":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_NONE;
                case "ERROR":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_ERROR; ;
                case "WARNING":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_WARNING;
                case "INFO":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_INFO;
                case "DEBUG":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_DEBUG;
                case "SENT":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_SENT;
                case "RECEIVED":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_RECEIVED;
                case "ENTER":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_ENTER;
                case "LEAVE":
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_LEAVE;
                default:
                    return vrms5cli.V5LogLevel.V5_LOGLEVEL_NONE;
            }
        }

        /// <summary>
        /// A key absent from the file gives the default. A key that is present always has non-empty
        /// text, because the file loader skips empty values.
        /// </summary>
        private string GetStringValue(string key, string defaultValue)
        {
            var value = manager.GetValue(key);
            if(value == null)
            {
                return defaultValue;
            }
            return value;
        }

        private int GetIntValue(string key, int defaultValue)
        {
            var value = manager.GetValue(key);
            if(value == null)
            {
                return defaultValue;
            }

            // Starting from the default means a parse failure leaves the default in place.
            // Example: ROTATE_FILE_SIZE=500MB fails int.Parse and yields 500, while
            // ROTATE_FILE_SIZE=20 yields 20.
            var result = defaultValue;
            try
            {
                 // Overflowing text such as 99999999999 also throws here and is swallowed by the
                 // empty catch, so it yields the default as well.
                 result = int.Parse(value);
            }
            catch (Exception)
            {
            }
            return result;
        }

        private bool GetBoolValue(string key, bool defaultValue)
        {
            var value = manager.GetValue(key);
            if (value == null)
            {
                return defaultValue;
            }
            bool tmp;
            // TryParse ignores case and surrounding whitespace, so true, TRUE and True all parse;
            // text such as 1 or yes falls back to the default.
            if (Boolean.TryParse(value, out tmp))
            {
                return tmp;
            }
            return defaultValue;
        }

        /// <summary>
        /// ログ設定ファイルを操作する
        /// </summary>
        private class LogSettingFileManager
        {
            /// <summary>
            /// Holds the trimmed key/value pairs from the file. Save swaps in the dictionary it is
            /// given rather than copying it.
            /// </summary>
            private Dictionary<string, string> logSettings = new Dictionary<string, string>();

            public LogSettingFileManager()
            {
                Load();
            }

            /// <summary>
            /// ログ設定ファイルを読み込む
            /// </summary>
            private void Load()
            {
                // Uses the path that does not create the folder. If the file is missing, the
                // dictionary stays empty and every GetValue returns null.
                string logSettingFilePath = CustomConstants.GetConfigFilePath();
                if (File.Exists(logSettingFilePath))
                {
                    StreamReader sr = new StreamReader(logSettingFilePath, Encoding.Default);
                    // Peek returns -1 at the end of the stream, which ends the loop after the last
                    // line.
                    while (sr.Peek() >= 0)
                    {
                        string input = sr.ReadLine();
                        input = input.Trim();

                        // Lines starting with "//" are comments. A blank line or a line without
                        // '=' splits into one element and is skipped.
                        if (!input.StartsWith("//"))
                        {
                            // Only the first two pieces are used, so text after a second '=' is
                            // dropped. Example: A=b=c stores key A with value b.
                            string[] tempDef = input.Split('=');
                            // The emptiness test runs before the pieces are trimmed, but after the
                            // whole line is trimmed. So A= and =b are skipped, while A = b stores
                            // A and b.
                            if (tempDef.Length > 1 && tempDef[0] != String.Empty && tempDef[1] != String.Empty)
                            {
                                // Dictionary.Add throws ArgumentException on a repeated key, so a
                                // file that lists the same key twice makes the LogSettingManager
                                // constructor throw.
                                logSettings.Add(tempDef[0].Trim(), tempDef[1].Trim());
                            }
                        }
                    }
                    sr.Close();
                }
            }

            /// <summary>
            /// ログ設定ファイルを保存する
            /// </summary>
            public void Save(Dictionary<string, string> newLogSettings)
            {
                // false means overwrite, so the file is truncated and rewritten. The config folder
                // is created first if needed.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(
                        CustomConstants.GetConfigFilePathIfFolderNotExistMake(), false, System.Text.Encoding.GetEncoding("utf-8"));

                foreach (string key in newLogSettings.Keys)
                {
                    sw.Write(key + "=" + newLogSettings[key] + sw.NewLine);
                }
                sw.Close();

                // Replacing the dictionary keeps GetValue consistent with what was just written,
                // without reading the file again.
                logSettings = newLogSettings;
            }

            public string GetValue(string key)
            {
                // A null or empty key returns null, the same as a missing key, which the typed
                // getters turn into their defaults.
                if (string.IsNullOrEmpty(key))
                {
                    return null;
                }
                string value = null;
                if (logSettings.ContainsKey(key))
                {
                    value = logSettings[key];
                }
                return value;
            }
        }
    }
}
