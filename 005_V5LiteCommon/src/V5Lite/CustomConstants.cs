/*
 * Holds the fixed names, folder locations, defaults and feature flags shared by the helper and
 * conference applications, and builds full paths from them. Each folder path is
 * LocalApplicationData joined with a relative constant through PathTool. The methods whose names
 * end in IfNotExistMake or IfFolderNotExistMake also create the folder before returning.
 * GetPortalServerUrl undoes GetPortalApiUrl, so a portal base URL can be turned into the API URL
 * and recovered again. The nested structs only group constants by area and carry no behavior.
 */
using System;
using System.Net;
using System.Windows;
using V5LiteCommon.Logging;

namespace V5Lite
{
    /// <summary>
    /// Has no mutable state. Each path method re-reads LocalApplicationData on every call, so
    /// results follow the current user profile, and only the make variants touch the file system.
    /// </summary>
    public static class CustomConstants
	{
        /// <summary>
        /// OpenAPI Portalの相対URL
        /// </summary>
        private const string RelativePortalApiPath = "api/v5lite/client";

        /// <summary>
        /// LogSetting.conf関連
        /// レジストリに保存するときのキー
        /// </summary>
        public const string RegistryParentKey = @"SOFTWARE\EvsaTor\vrms\vrms5lite";

        /// <summary>
        /// ConferenceApp.exeのファイル名
        /// </summary>
        public const string ConferenceAppExeName = "EVSATOR_Meeting_5_Lite_Conference.exe";

        /// <summary>
        /// Updater.exeのファイル名
        /// </summary>
        public const string UpdaterAppExeName = "EVSATOR_Meeting_5_Lite_Updater.exe";

        /// <summary>
        /// アプリケーション内で通信を行う際に使用するセキュリティ プロトコルの種類
        /// </summary>
        public const SecurityProtocolType SecurityProtocolTypes = SecurityProtocolType.Tls12;

        /// <summary>
        /// OpenAPIPortalの会議室一覧取得APIのリクエストタイムアウト
        /// </summary>
        public const uint CONFERENCE_ROOM_LIST_REQUEST_TIMEOUT = 30 * 1000;

        /// <summary>
        /// 本アプリケーションで必要なファイルを格納するフォルダへの相対パス
        /// </summary>
        const String RelativeBaseFolder = @"EVSATOR\V5Lite";

        /// <summary>
        /// OpenAPIPortalのApiKey
        /// </summary>
        public const string PortalApiKey = "YOUR_PORTAL_API_KEY";

        /// <summary>
        /// 会議アプリケーションのログ出力に使用するロガー名
        /// </summary>
        public const string ConferenceAppLoggerName = "v5LiteConferenceAppLogger";

        /// <summary>
        /// EVSATOR マルチ会議 Liteの常駐アプリケーションのログ出力に使用するロガー名
        /// </summary>
        public const string HelperLoggerName = "v5LiteHelperLogger";

        /// <summary>
        /// ログ格納フォルダへの相対パス
        /// </summary>
        const String RelativeLogFolderPath = @"EVSATOR\V5Lite\Log";

        /// <summary>
        /// EVSATOR マルチ会議 Liteの常駐アプリケーションのログファイル名
        /// </summary>
        const String HelperAppLogFileName = @"v5LiteHelper.log";

        /// <summary>
        /// 会議アプリケーションのログファイル名
        /// </summary>
        const String ConferenceAppLogFileName = @"v5Lite.log";

        /// <summary>
        /// ライブラリログ格納フォルダへの相対パス
        /// </summary>
        const String RelativeLibLogFolderPath = @"EVSATOR\V5Lite\Log";

        /// <summary>
        /// V-CUBE証明書格納フォルダへの相対パス
        /// </summary>
        const String RelativeVidyoCertFolderPath = @"EVSATOR\V5Lite\Data";

        /// <summary>
        /// 設定ファイル格納フォルダへの相対パス
        /// </summary>
        const String RelativeConfigFolderPath = @"EVSATOR\V5Lite\Config";

        /// <summary>
        /// 設定ファイル名 (ローカル)
        /// </summary>
        const String ConfigFileName = "LogSetting.conf";

		/// <summary>
		/// ダンプ格納フォルダへの相対パス
		/// </summary>
		const String RelativeDumpFolderPath = @"EVSATOR\V5Lite\Dump";

        /// <summary>
        /// EVSATOR マルチ会議 Liteの常駐アプリケーションのダンプファイル名のPrefix
        /// </summary>
        public const string HelperAppDumpFilePrefix = @"V5MTGHelper_";

        /// <summary>
        /// 会議アプリケーションのダンプファイル名のPrefix
        /// </summary>
        public const string ConferenceAppDumpFilePrefix = @"V5MTG_";

        /// <summary>
        /// ダンプファイルの拡張子
        /// </summary>
        public const string DumpFileExt = "dmp";

        /// <summary>
        /// 保持するダンプファイルの数(固定値)
        /// </summary>
        public const int NumOfDumpFilesToKeep = 5;

        /// <summary>
        /// クラッシュログ格納フォルダへの相対パス
        /// </summary>
        const String RelativeCrashlogFolderPath = @"EVSATOR\V5Lite\crashlogs";

        /// <summary>
        /// クラッシュダンプ格納フォルダへの相対パス
        /// </summary>
        const String RelativeCrashdumpFolderPath = @"EVSATOR\V5Lite\crashdumps";

        /// <summary>
        /// ライブラリのWork格納フォルダへの相対パス
        /// </summary>
        const String RelativeWorkFolderPath = @"EVSATOR\V5Lite\Work";

        /// <summary>
        /// ライブラリのWork格納フォルダへの相対パス
        /// </summary>
        const String RelativeWhiteboardWorkFolderPath = @"EVSATOR\V5Lite\Work\Whiteboard";

        /// <summary>
        /// ライブラリのサービスステータス格納フォルダへの相対パス
        /// </summary>
        const String RelativeServiceStatusesFolderPath = @"EVSATOR\V5Lite\ServiceStatuses";

        /// <summary>
        /// OpenAPIPortalのベースURLから、OpenAPIのURLを作成する
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        public static String GetPortalApiUrl(String serverUrl)
        {
            // A null server URL is treated as empty rather than passed on, because
            // PathTool.GetUrlPath returns null for a null base. With empty input the result is the
            // root-relative path "/" + RelativePortalApiPath + "/".
            if (serverUrl == null)
            {
                serverUrl = String.Empty;
            }
            // The last argument forces a trailing slash. Example: "X" and "X/" both give "X/" +
            // RelativePortalApiPath + "/", since GetUrlPath drops one trailing slash from the base
            // and one leading or trailing slash from the relative path.
            return PathTool.GetUrlPath(serverUrl, RelativePortalApiPath, true);
        }

        /// <summary>
        /// OpenAPIPortalのAPIURLからベースURLを切り出す
        /// </summary>
        /// <param name="portalApiUrl"></param>
        /// <returns></returns>
        public static String GetPortalServerUrl(String portalApiUrl)
        {
            // Null has no base to recover, so it yields null, the same result as a URL that does
            // not end with the API path.
            if (portalApiUrl == null)
            {
                return null;
            }
            // AsXXX URLの末尾に/がついていなかった場合付けなおす
            if (!portalApiUrl.EndsWith(@"/"))
            {
                // Normalising to a trailing slash lets both the slashed and the unslashed form of
                // the API URL pass the suffix check below.
                portalApiUrl += @"/";
            }
            String suffix = RelativePortalApiPath;
            // portalApiUrlの末尾には/がついているのでsuffixにも付け直す
            if (!suffix.EndsWith(@"/"))
            {
                // RelativePortalApiPath has no trailing slash, so this always runs; the suffix
                // becomes the API path plus "/" so it lines up with the normalised URL.
                suffix += @"/";
            }
            // EndsWith here is case-sensitive, so a URL with a different API path, trailing query
            // text or different letter case returns null.
            if (!portalApiUrl.EndsWith(suffix))
            {
                return null;
            }
            // Cutting the suffix keeps the slash in front of it. Example: "X/" +
            // RelativePortalApiPath gets "/" appended, the suffix of that length is removed and
            // "X/" is returned, so a round trip through GetPortalApiUrl ends with a trailing
            // slash.
            return portalApiUrl.Substring(0, portalApiUrl.Length - suffix.Length);
        }

        /// <summary>
        /// 本アプリケーションログファイルのフルパスを返す
        /// </summary>
        /// <param name="baseFolder">ログ格納フォルダ</param>
        /// <returns>本アプリケーションログファイルのフルパス</returns>
        public static String GetHelperAppLogFilePathIfFolderNotExistUseDefaultFolder(String baseFolder)
        {
            // Only null or empty triggers the default. A non-empty folder is used as given even if
            // it does not exist on disk, and nothing is created.
            if(string.IsNullOrEmpty(baseFolder))
            {
                // false asks for no trailing backslash; GetFilePath would strip a single one
                // anyway before joining.
                baseFolder = GetDefaultLogFolderPath(false);
            }
            // The result is the folder and the helper log file name joined by exactly one
            // backslash.
            return PathTool.GetFilePath(baseFolder, HelperAppLogFileName);
        }

        /// <summary>
        /// Unlike the method above, no default folder is substituted. Null becomes empty, which
        /// yields a root-relative path made of a backslash followed by the file name.
        /// </summary>
        public static String GetHelperAppLogFilePath(String baseFolder)
        {
            var path = baseFolder;
            if (path == null)
            {
                path = String.Empty;
            }
            return PathTool.GetFilePath(path, HelperAppLogFileName);
        }

        /// <summary>
        /// 会議アプリケーションログファイルのフルパスを返す
        /// </summary>
        /// <param name="baseFolder">ログ格納フォルダ</param>
        /// <returns>会議アプリケーションログファイルのフルパス</returns>
        public static String GetConferenceAppLogFilePathIfFolderNotExistUseDefaultFolder(String baseFolder)
        {
            if(string.IsNullOrEmpty(baseFolder))
            {
                baseFolder = GetDefaultLogFolderPath(false);
            }
            return PathTool.GetFilePath(baseFolder, ConferenceAppLogFileName);
        }

        /// <summary>
        /// Same as GetHelperAppLogFilePath but with the conference log file name; null or empty
        /// gives a path starting with a backslash rather than the default log folder.
        /// </summary>
        public static String GetConferenceAppLogFilePath(String baseFolder)
        {
            var path = baseFolder;
            if (path == null)
            {
                path = String.Empty;
            }
            return PathTool.GetFilePath(path, ConferenceAppLogFileName);
        }

        /// <summary>
        /// デフォルトのログ格納フォルダのフルパスを返す
        /// </summary>
        /// <param name="endWithSlash"></param>
        /// <returns></returns>
        public static String GetDefaultLogFolderPath(bool endWithSlash)
		{
			// endWithSlash controls only the trailing backslash. LogSettingManager passes true
			// when it uses this as the default LOG_FILE_DIR.
			return PathTool.GetFolderPath(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				RelativeLogFolderPath,
				endWithSlash
			);
		}

        /// <summary>
        /// RelativeLibLogFolderPath has the same value as RelativeLogFolderPath, so library logs
        /// default to the same folder as the application logs.
        /// </summary>
        public static String GetDefaultLibLogFolderPath(bool endWithSlash)
        {
            return PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeLibLogFolderPath,
                    endWithSlash
                );
        }

        /// <summary>
        /// V-CUBE証明書格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetVidyoCertFolderPathIfNotExistMake()
        {
            // This is the only make variant built with a trailing backslash, so the returned path
            // ends in one.
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeVidyoCertFolderPath,
                    true
                );

            // PrepareFolder creates the folder and any missing parents and leaves an existing
            // folder alone; failures such as denied access surface as exceptions from
            // Directory.CreateDirectory.
            PathTool.PrepareFolder(path);

            return path;
        }


        /// <summary>
        /// ローカル設定ファイルのフルパスを返す
        /// </summary>
        /// <returns></returns>
        public static String GetConfigFilePath()
        {
            // No folder is created here. LogSettingFileManager reads through this path and only
            // checks File.Exists, so a missing folder just means every setting takes its default.
            var folder = PathTool.GetFolderPath(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RelativeConfigFolderPath,
                false
            );
            return PathTool.GetFilePath(folder, ConfigFileName);
        }

        /// <summary>
        /// Same path as GetConfigFilePath, but the folder is created first so that the StreamWriter
        /// in LogSettingFileManager.Save can open the file.
        /// </summary>
        public static String GetConfigFilePathIfFolderNotExistMake()
        {
            var folder = PathTool.GetFolderPath(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RelativeConfigFolderPath,
                false
            );

            PathTool.PrepareFolder(folder);

            return PathTool.GetFilePath(folder, ConfigFileName);
        }

		/// <summary>
		/// EVSATOR マルチ会議 Liteの常駐アプリケーションのクラッシュ時のmini dumpファイル出力先のディレクトリのフルパスを返す
		/// </summary>
		/// <returns>ダンプファイル出力先のフルパス</returns>
		public static String GetHelperAppDumpOutputDirPathIfNotExistMake()
		{
            // Helper and conference dumps share this one folder. They are told apart only by
            // HelperAppDumpFilePrefix and ConferenceAppDumpFilePrefix, which MiniDump uses both to
            // name new files and to choose which old dumps to delete.
            var path = PathTool.GetFolderPath(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RelativeDumpFolderPath,
                false
            );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// 会議アプリケーションのクラッシュ時のmini dumpファイル出力先のディレクトリのフルパスを返す
        /// </summary>
        /// <returns>会議アプリケーションのダンプファイル出力先のフルパス</returns>
        public static String GetConferenceAppDumpOutputDirPathIfNotExistMake()
        {
            // Returns the same folder as the helper variant, so MiniDump.Write must be given the
            // conference prefix to keep each application's dump rotation separate.
            var path = PathTool.GetFolderPath(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                RelativeDumpFolderPath,
                false
            );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// クラッシュログ格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetCrashLogFolderPathIfNotExistMake()
        {
            // Crash logs and crash dumps each get their own folder, separate from
            // RelativeDumpFolderPath.
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeCrashlogFolderPath,
                    false
                );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// クラッシュダンプ格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetCrashDumpFolderPathIfNotExistMake()
        {
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeCrashdumpFolderPath,
                    false
                );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// ライブラリのWork格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetWorkFolderPathIfNotExistMake()
        {
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeWorkFolderPath,
                    false
                );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// ライブラリのWork格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetWhiteboardWorkFolderPathIfNotExistMake()
        {
            // The whiteboard folder sits inside the Work folder. CreateDirectory also creates Work
            // if it is missing, so this does not depend on GetWorkFolderPathIfNotExistMake having
            // run first.
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeWhiteboardWorkFolderPath,
                    false
                );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// ライブラリのサービスステータス格納フォルダのフルパスを返す
        /// 格納フォルダがなければ作成する
        /// </summary>
        /// <returns></returns>
        public static String GetServiceStatusesFolderPathIfNotExistMake()
        {
            // Returned without a trailing backslash, like the crash, dump and work folders; join
            // file names to it with PathTool.GetFilePath rather than plain concatenation.
            var path = PathTool.GetFolderPath(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    RelativeServiceStatusesFolderPath,
                    false
                );

            PathTool.PrepareFolder(path);

            return path;
        }

        /// <summary>
        /// 大量ユーザ挙動変更仕様関連
        /// </summary>
        public struct MassVideoLayout
        {
            /// <summary>
            /// カメラ静止画圧縮時の品質 (1-100)
            /// </summary>
            public const int JPEG_QUALITY_LEVEL = 30;

            /// <summary>
            /// 大量ユーザ挙動モードに遷移する、参加者数の境界値
            /// </summary>
            public const uint THRESHOLD_PARTICIPANT_COUNT = 17;

            /// <summary>
            /// アップロードする自拍用静止画のサイズ
            /// </summary>
            public static readonly Size SELF_IMAGE_UPLOAD_SIZE = new Size(160, 120);

            /// <summary>
            /// 自拍用静止画のアップロードの間隔
            /// </summary>
            public static readonly TimeSpan SELF_IMAGE_UPLOAD_INTERVAL = TimeSpan.FromSeconds(3.0);
        }

        /// <summary>
        /// クラッシュを収集するための定数
        /// </summary>
        public struct CrashReporter
		{
			/// <summary>
			/// Libのクラッシュに対するレポートURL
			/// </summary>
			public const String LibReportURL = @"http://crashreporter.example:1127/post";

			/// <summary>
			/// アプリ自体のクラッシュに対するレポート
			/// </summary>
			public const String AppReportURL = @"http://crashreporter.example:1127/post_cs";

            /// <summary>
            /// 常駐アプリケーションのAPI Key
            /// </summary>
            public const String HelperAppApiKey = "YOUR_HELPER_APP_API_KEY";

            /// <summary>
            /// 会議アプリケーションのAPI Key
            /// </summary>
            public const String ConferenceAppApiKey = "YOUR_CONFERENCE_APP_API_KEY";
        }

		/// <summary>
		/// カスタム URIScheme の定数
		/// </summary>
		public struct CustomURLScheme
		{
			/// <summary>
			/// スキーム名
			/// </summary>
			public const String SCHEME = "mtg5-helper";

			/// <summary>
			/// クエリのキー名
			/// 冗長になるので省略語を使用している。
			/// </summary>
			public struct QueryKeys
			{
				/// <summary>
				/// トークン
				/// </summary>
				public const String TOKEN = "token";
				/// <summary>
				/// ポータルURI
				/// </summary>
				public const String PORTAL_URI = "portalURI";
				/// <summary>
				/// 会議URI
				/// </summary>
				public const String CONFERENCE_URI = "conferenceURI";
				/// <summary>
				/// 入室方法
				/// </summary>
				public const String ENTRY_METHOD = "entryMethod";
				/// <summary>
				/// ゲストの表示名
				/// </summary>
				public const String DEFAULT_DISPLAY_NAME = "defaultDisplayName";
                /// <summary>
                /// 常駐アプリケーションを終了させるか
                /// </summary>
                public const String TERMINATE_APP = "terminateApp";
            }
		}

        /// <summary>
        /// DRFeature仕様に関するデフォルト値
        /// </summary>
        public struct DRFeatureDefautValues
        {
            /// <summary>
            /// DR機能ONデフォルト値
            /// </summary>
            public const bool EnableDRFeature = true;
            /// <summary>
            /// DR接続先PortalデフォルトURL
            /// </summary>
            public const string DRTargetPortalAddress = "https://portal.example";
            /// <summary>
            /// 障害情報誘導先デフォルトURL
            /// </summary>
            public const string DRServiceStatusSiteAddress = "https://status.example";
        }

        /// <summary>
        /// デフォルト値のための定数
        /// </summary>
        public struct DefaultValues
        {
            /// <summary>
            /// 常駐アプリケーションのデフォルトのポータルURLとしての使用あり
            /// Portal Switching関連以外でデフォルトURLの表示に使用している場合は、基盤OpenAPIと合わせる必要あり
            /// </summary>
            public const String DefaultServerURL = @"https://portal.example";

            /// <summary>
            /// TCP通信の受付のデフォルトポート
            /// </summary>
            public const UInt16 HTTPDListeningPort = 21920;

            /// <summary>
            /// ローカルの常駐アプリケーションとのサーバ接続の初期値
            /// </summary>
            public const Boolean UseTcp = false;

            /// <summary>
            /// プロクシを利用するかの初期値
            /// </summary>
            public const Boolean UseWebProxy = false;

            /// <summary>
            /// SSLでプロクシを利用するかの初期値
            /// </summary>
            public const Boolean UseWebProxySecure = false;

            /// <summary>
            /// プロクシ認証を利用するかの初期値
            /// </summary>
            public const Boolean UsePasswordAuthentication = false;
        }

        /// <summary>
        /// 機能フラグ
        /// </summary>
        public struct Feature
        {
            /// <summary>
            /// ホスト、ゲストともに初回利用ガイダンス表示機能を発動させる場合は、 `true`にする。
            /// </summary>
            public const Boolean ShowFirstGuidanceFeature = true;

            /// <summary>
            /// クラッシュ収集を行う場合は `true` にする。
            /// </summary>
            public const bool UseCrashReporterFeature = true;

            /// <summary>
            /// VYPP-11935
            /// Amplitude解析を使用する場合は、`true`にする。
            /// </summary>
            public const Boolean UseAmplitudeFeature = true;

            /// <summary>
            /// VYWPF-50:デスクトップショートカットをダブルクリックしたときにPortalHPを起動するようにする
            /// 常駐アプリケーションのスキーマがデスクトップを起動するスキーマではなく、PortalHPを起動するスキーマであるかを表す
            /// </summary>
            public const Boolean ShowPortalHPWhenDoubleClickDesktopShortcutFeature = true;

            /// <summary>
            /// Flash版の`joinconference`APIへのリクエストを有効にするかどうか
            /// </summary>
            public const Boolean UseJoinConferenceWithFlashFeature = true;

            /// <summary>
            /// アップデータが公開ページの更新をチェックする機能を有効にするかどうか
            /// </summary>
            public const Boolean CheckExistUpdateFeature = true;
            /// <summary>
            /// ポータルから会議を開始する機能を有効にするかどうか
            /// </summary>
            public const bool StartConferenceFromResidentAppFeature = true;
        }
	}
}
