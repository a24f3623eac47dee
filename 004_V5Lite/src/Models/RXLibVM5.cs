/*
 * Builds and holds every library object and feature object the application uses in a conference.
 * The constructor checks its argument and creates one set of event sinks. It initializes the
 * conference library and then the whiteboard library from log settings, creating each instance
 * right after its static initialization. It then builds the feature objects, most of which receive
 * this instance and some of which receive the shared sinks and the WPF dispatcher. The finalizer
 * shuts the whiteboard client library down, and a helper maps a log-level string onto the
 * whiteboard enum.
 */
using libv5liteWrapper;
using libvm5wbWrapper;
using System;
using System.Windows;
using V5Lite.Preferences;
using V5Lite.Whiteboard;
using static V5LiteCommon.VM5LoggingBase;
using vrms5cli;

namespace V5Lite.Models
{
    /// <summary>
    /// All properties have private setters and are assigned only in the constructor, so once
    /// construction succeeds each one is non-null and never replaced.
    /// </summary>
    public class RXLibVM5 : IRXLibVM5
	{
        /// <summary>
        /// Created in the constructor and also registered through
        /// AmplitudeEventSenderManager.SetAmplitudeManager, so other code reaches this same
        /// manager.
        /// </summary>
        public V5LiteCommon.Amplitude.AmplitudeManager AmplitudeManager { get; private set; }

		/// <summary>
		/// V5LiteライブラリクラスCLIライブラリクラスのプロパティです。
		/// </summary>
        public libv5liteWrapper.ILibV5Lite V5Library { get; private set; }

		/// <summary>
		/// WBライブラリCLIライブラリクラスのプロパティです。
		/// </summary>
        public libvm5wbWrapper.ILibWBClient V5WBLibrary { get; private set; }

		/// <summary>
		/// Whiteboardページのファイルダウンロード機能のプロパティです。
		/// </summary>
		public WBPageFileDownloader WBPageFileDownloader { get; private set; }

		/// <summary>
		/// 永続化機能管理クラスのプロパティです。
		/// </summary>
		public IPersistenceManager PersistenceManager { get; private set; }

        /// <summary>
        /// Holds the concrete sink objects; the same instances are also registered with the two
        /// wrapper libraries, so an event raised by a library arrives on the object exposed here.
        /// </summary>
        public EventSinkClis EventSinkClis { get; private set; }

		/// <summary>
		/// 録画機能クラスのプロパティです。
		/// </summary>
		public RecordingFeature RecordingFeature { get; private set; }

		/// <summary>
		/// 設定機能クラスのプロパティです。
		/// </summary>
		public SettingsFeature SettingsFeature { get; private set; }

		/// <summary>
		/// 操作権限機能クラスのプロパティです。
		/// </summary>
		public PermissionFeature PermissionFeature { get; private set; }

		/// <summary>
		/// 会議機能クラスのプロパティです。
		/// </summary>
		public ConferenceFeature ConferenceFeature { get; private set; }

        /// <summary>
        /// ポインタ機能クラスのプロパティです。
        /// </summary>
        public PointingFeature PointingFeature { get; private set; }

		/// <summary>
		/// 画面共有機能クラスのプロパティです。
		/// </summary>
		public SharingFeature SharingFeature { get; private set; }

		/// <summary>
		/// 音声翻訳機能クラスのプロパティです。
		/// </summary>
		public TranslationFeature TranslationFeature { get; private set; }

		/// <summary>
		/// アンケート機能クラスのプロパティです。
		/// </summary>
		public QuestionnaireFeature QuestionnaireFeature { get; private set; }

		/// <summary>
		/// ホワイトボード機能クラスのプロパティです。
		/// </summary>
		public WhiteboardFeature WhiteboardFeature { get; private set; }

		/// <summary>
		/// ホワイトボード設定管理機能クラスのプロパティです。
		/// </summary>
		public WhiteboardSettingFeature WhiteboardSettingFeature { get; private set; }

		/// <summary>
		/// 参加者機能クラスのプロパティです。
		/// </summary>
		public ParticipantFeature ParticipantFeature { get; private set; }

		/// <summary>
		/// 大規模会議用映像レイアウト機能クラスのプロパティです。
		/// </summary>
		public MassVideoLayoutFeature MassVideoLayoutFeature { get; private set; }

		/// <summary>
		/// オーバーレイカーソル送信機能クラスのプロパティです。
		/// </summary>
		public OverlayCursorFeature.SendOverlayCursorFeature SendOverlayCursorFeature { get; private set; }

		/// <summary>
		/// オーバーレイカーソル受信機能クラスのプロパティです。
		/// </summary>
		public OverlayCursorFeature.ReceiveOverlayCursorFeature ReceiveOverlayCursorFeature { get; private set; }

		/// <summary>
		/// 帯域設定機能クラスのプロパティです。
		/// </summary>
		public BandWidthFeature BandWidthFeature { get; private set; }

		/// <summary>
		/// ビデオ上限設定機能クラスのプロパティです。
		/// </summary>
		public VideoLimitationFeature VideoLimitationFeature { get; private set; }

		/// <summary>
		/// チャットクラスのプロパティです。
		/// </summary>
		public ChatFeature ChatFeature { get; private set; }

        /// <summary>
        /// フレーム割合制御機能クラスのプロパティです。
        /// </summary>
        public BandWidthExtensionFeature BandWidthExtensionFeature { get; private set; }

		/// <summary>
		/// 音声制御機能クラスのプロパティです。
		/// </summary>
		public AudioControl.AudioControlFeature AudioControlFeature { get; private set; }

		/// <summary>
		/// プラットフォーム障害情報を経由して接続障害の発生状況を監視する機能クラスのプロパティです。
		/// </summary>
		public V5LiteCommon.Models.IServiceStatusFeature ServiceStatusFeature { get; private set; }

		/// <summary>
		/// V5Library,WBLibraryのラッパークラス
		/// </summary>
		public RXLibVM5(PersistenceManager persistenceManager)
        {
			Logging.Instance.Log(Level.Debug, "[In] rxLibVM5()");

			// 引数チェック。
			if (persistenceManager == null)
			{
				// Nothing has been created yet when this throws, so a null argument leaves no
				// partly initialized libraries behind.
				throw new ArgumentNullException("persisteceManager is null.");
			}

            // The conference and device sinks take the current application's dispatcher, so the
            // constructor needs a running WPF Application; the other sinks are created without
            // one.
            V5ConferenceEventSinkCli conferenceEventSinkCli = new V5ConferenceEventSinkCli(Application.Current.Dispatcher);
            V5ChatEventSinkCli chatEventSinkCli = new V5ChatEventSinkCli();
            V5DeviceEventSinkCli deviceEventSinkCli = new V5DeviceEventSinkCli(Application.Current.Dispatcher);
			Translation.VM5VoiceTranslationEventSinkCli voiceTranlsationEventSinkCli = new Translation.VM5VoiceTranslationEventSinkCli();
            WBEventSinkCli wbEventSinkCli = new WBEventSinkCli();
            AudioControl.V5AudioEventSinkCli audioEventSinkCli = new AudioControl.V5AudioEventSinkCli();

            // Each of the six sinks is stored here and, below, handed to a library wrapper, which
            // makes the features and the libraries share one instance per event kind.
            this.EventSinkClis = new EventSinkClis();
            this.EventSinkClis.V5ConferenceEventSinkCli = conferenceEventSinkCli;
            this.EventSinkClis.V5ChatEventSinkCli = chatEventSinkCli;
            this.EventSinkClis.V5DeviceEventSinkCli = deviceEventSinkCli;
            this.EventSinkClis.VM5VoiceTranslationEventSinkCli = voiceTranlsationEventSinkCli;
            this.EventSinkClis.WBEventSinkCli = wbEventSinkCli;
            this.EventSinkClis.V5AudioEventSinkCli = audioEventSinkCli;

            // The conference library receives five sinks; the whiteboard sink is left out here and
            // goes to the whiteboard wrapper instead.
            libv5liteWrapper.EventISinkClis eventSinkClis = new libv5liteWrapper.EventISinkClis();
			eventSinkClis.iV5ConferenceEventSinkCli = conferenceEventSinkCli;
			eventSinkClis.iV5ChatEventSinkCli = chatEventSinkCli;
			eventSinkClis.iV5DeviceEventSinkCli = deviceEventSinkCli;
			eventSinkClis.iVM5VoiceTranslationEventSinkCli = voiceTranlsationEventSinkCli;
			eventSinkClis.iV5AudioEventSinkCli = audioEventSinkCli;

            // The whiteboard wrapper has its own sink container and receives only the whiteboard
            // sink.
            libvm5wbWrapper.EventISinkClis eventiSinkClis = new libvm5wbWrapper.EventISinkClis();
            eventiSinkClis.iWBEventSinkCli = wbEventSinkCli;

            //V5Libをmtg5フォーマットで出力する為の対応 Start
            LogSettingManager settings = new LogSettingManager();

            // A trailing backslash is added if missing, so the conference library always gets a
            // folder path that ends in a separator.
            var libLogFolderPath = PathTool.AppendBackSlashIfNotEndWith(settings.LIB_LOG_FILE_DIR);
            var vm5LibLogLevel = settings.GetLibVM5LogLevel();
            var vidyoLogLevel = settings.LIB_CONF_LOG_LEVEL_FOR_VIDYO;
            // The rotation counts come from settings and are cast to uint before being passed.
            var rotateConferenceCount = (uint)settings.LIB_CONF_ROTATE_CONFERENCE_COUNT;
            var rotateFileCount = (uint)settings.LIB_CONF_ROTATE_FILE_COUNT;
            // The size setting is multiplied by 1024 before the cast, so a setting of 10 arrives
            // as 10240.
            var rotateFileSize = (uint)(settings.LIB_CONF_ROTATE_FILE_SIZE * 1024);

            // Prepares the log folder before the library is initialized with that path.
            PathTool.PrepareFolder(libLogFolderPath);

            Logging.Instance.Log(Level.Debug, "[Call] LibV5Lite.Initalize()");
            // Static initialization of the conference library runs before its instance is created
            // on the next step; it also receives the crash dump folder, which the constants helper
            // creates if it is missing.
            LibV5Lite.Initialize(
                libLogFolderPath,
                vm5LibLogLevel,
                vidyoLogLevel,
                rotateConferenceCount,
                rotateFileCount,
                rotateFileSize, true, CustomConstants.GetCrashDumpFolderPathIfNotExistMake(), "http://crashreporter.example:1127/post");
            Logging.Instance.Log(Level.Debug, "[Return] LibV5Lite.Initalize()");

            // The instance is bound to the sink container built above.
            this.V5Library = new LibV5Lite(eventSinkClis);
            //V5Libをmtg5フォーマットで出力する為の対応 End

            LogSettingManager lsManager = new LogSettingManager();
            // A second settings object is read for the whiteboard library; its folder path is used
            // as stored, without the backslash step applied above.
            string wbLog = lsManager.LIB_WB_LOG_LEVEL;
            string logFilePath = lsManager.LIB_LOG_FILE_DIR;
            Logging.Instance.Log(Level.Debug, "[Call] LibWBClient.Initialize()");

            // Here the size setting is cast to uint and then multiplied by 1024, so a setting of 8
            // is passed as 8192; the level string is converted by getWhiteboardLogLevel.
            LibWBClient.Initialize(logFilePath, ((uint)lsManager.LIB_WB_ROTATE_FILE_SIZE * 1024), (uint)lsManager.LIB_WB_ROTATE_FILE_COUNT, getWhiteboardLogLevel(wbLog));
            Logging.Instance.Log(Level.Debug, "[Return] LibWBClient.Initialize()");
			// The downloader is given the conference library, so it has to be created after
			// V5Library is set.
			this.WBPageFileDownloader = new WBPageFileDownloader(this.V5Library);
			// The whiteboard client is constructed after its static Initialize call and takes the
			// downloader and the dispatcher.
			this.V5WBLibrary = new LibWBClient(eventiSinkClis, this.WBPageFileDownloader, Application.Current.Dispatcher);

			// Assigned before any feature is built, so features that receive this can already read
			// it.
			this.PersistenceManager = persistenceManager;

            AmplitudeManager = new V5LiteCommon.Amplitude.AmplitudeManager(Logging.Instance);
            V5LiteCommon.Amplitude.AmplitudeEventSenderManager.SetAmplitudeManager(AmplitudeManager);

            // 機能のインスタンス化
            this.RecordingFeature = new RecordingFeature(this);
			// The conference sink is shared by the settings, conference, translation and
			// questionnaire features, so all of them observe the same conference events.
			this.SettingsFeature = new SettingsFeature(this, this.PersistenceManager, conferenceEventSinkCli, Application.Current.Dispatcher);
			this.PermissionFeature = new PermissionFeature(this);
			this.ConferenceFeature = new ConferenceFeature(this, conferenceEventSinkCli, Application.Current.Dispatcher);
			this.PointingFeature = new PointingFeature(this);
			this.SharingFeature = new SharingFeature(Application.Current.Dispatcher, this);
			// Translation, questionnaire, mass layout, whiteboard setting and chat features are
			// built without this instance and depend only on what is passed to them.
			this.TranslationFeature = new TranslationFeature(conferenceEventSinkCli, Application.Current.Dispatcher);
			this.QuestionnaireFeature = new QuestionnaireFeature(conferenceEventSinkCli);
            this.WhiteboardSettingFeature = new WhiteboardSettingFeature(persistenceManager);
			this.WhiteboardFeature = new WhiteboardFeature(this);
			this.ParticipantFeature = new ParticipantFeature(this);
			this.MassVideoLayoutFeature = new MassVideoLayoutFeature();
			this.SendOverlayCursorFeature = new OverlayCursorFeature.SendOverlayCursorFeature(this);
			this.ReceiveOverlayCursorFeature = new OverlayCursorFeature.ReceiveOverlayCursorFeature(this);
			this.BandWidthFeature = new BandWidthFeature(this,persistenceManager);
			this.VideoLimitationFeature = new VideoLimitationFeature(this,persistenceManager);
            this.ChatFeature = new ChatFeature(chatEventSinkCli, Application.Current.Dispatcher);
            this.BandWidthExtensionFeature = new BandWidthExtensionFeature(this, persistenceManager);
			this.AudioControlFeature = new AudioControl.AudioControlFeature(this, audioEventSinkCli, Application.Current.Dispatcher);

			// プラットフォーム障害情報機能クラスのインスタンスを作成する。
			// 保存部, 監視部を引数に渡して、機能クラスを作成する。
			var serverPref = new ServerPreference(persistenceManager);
			// The server preference is loaded before it is handed to the service status feature.
			serverPref.Load();
			var netPref = new NetworkPreference(persistenceManager);
			// The status source reads its site address from the persistence manager and uses the
			// network preference.
			var netSource = new V5LiteCommon.Models.WebAPIBasedServiceStatusSource(persistenceManager.GetDRServiceStatusSiteAddress(), netPref, Logging.Instance);
			var fileStorage = new V5LiteCommon.Models.FileBasedIncidentInfoStorage(
				CustomConstants.GetServiceStatusesFolderPathIfNotExistMake(), Logging.Instance);
			// The status feature combines the loaded preference, the web source and the file
			// storage, whose folder is created if missing.
			this.ServiceStatusFeature = new V5LiteCommon.Models.ServiceStatusFeature(serverPref, netSource, fileStorage, persistenceManager, Logging.Instance);

			Logging.Instance.Log(Level.Debug, "[Out] rxLibVM5()");
		}

		/// <summary>
		/// Runs on the finalizer thread when the garbage collector collects this object and
		/// releases the whiteboard library that the constructor initialized.
		/// </summary>
		~RXLibVM5()
		{
			LibWBClient.Uninitialize();
		}

        /// <summary>
        /// Maps a log-level setting onto the whiteboard library's enum; the match ignores case.
        /// </summary>
        private static libvm5wbWrapper.WhiteboardLogLevel_tag getWhiteboardLogLevel(string value)
        {
            // A null value throws here, because ToLower is called on it.
            switch (value.ToLower())
            {
                case "trace":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelTrace;
                case "debug":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelDebug;

                case "info":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelInfo;

                // The word "warning" maps to Warn, and "critical" below maps to Fatal, so the
                // setting words differ from the enum names.
                case "warning":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelWarn;

                case "error":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelError;

                case "critical":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelFatal;

                case "off":
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelOff;

                // Any unrecognized string, including an empty one, turns whiteboard logging off,
                // the same as "off".
                default:
                    return WhiteboardLogLevel_tag.WhiteboardLogLevelOff;
            }
        }
    }
}
