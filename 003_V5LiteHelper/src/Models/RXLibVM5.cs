/*
 * Builds and owns the conference library instance. The constructor creates one conference event
 * sink on the WPF dispatcher and ensures the certificate folder exists. It reads log settings,
 * prepares the log folder and hands the same sink to both a public wrapper and the library. It
 * then runs the library's static initialization with crash dump settings and finally creates the
 * conference feature. Only an explicit Dispose releases the sink.
 */
using System;
using libv5liteWrapper;
using vrms5cli;
using V5Lite;
using V5Lite.Models;
using V5Lite.Models.OverlayCursorFeature;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows;

namespace V5LiteHelper.Models
{
	/// <summary>
	/// EVSATOR Meeting SDK で使う便利なメソッド集
	/// </summary>
	public class RXLibVM5 : IRXLibVM5, IDisposable
	{
		/// <summary>
		/// Vidyo ログファイルのプレフィックス
		/// </summary>
		private const string VIDYO_LOG_PREFIX = "V5LiteHelper_";

		/// <summary>
		/// libV5LiteStarterのインスタンスをセットする。
		/// </summary>
		public ILibV5Lite V5Library { get; private set; }

		/// <summary>
		/// 各種設定 保存/読み込みクラス
		/// </summary>
		private PersistenceManager persistenceManager;
		/// <summary>
		/// 各種設定 保存/読み込みクラス
		/// </summary>
		public IPersistenceManager PersistenceManager { get { return this.persistenceManager; } }

		/// <summary>
		/// イベント通知 構造体
		/// </summary>
		private EventSinkClis eventSinkClis;
		/// <summary>
		/// イベント通知 構造体
		/// </summary>
		public EventSinkClis EventSinkClis { get { return this.eventSinkClis; } }

		/// <summary>
		/// 会議内での操作周りの機能
		/// </summary>
		public ConferenceFeature ConferenceFeature { get; private set; }

		/// <summary>
		/// 会議イベントのリスナー
		/// </summary>
		V5ConferenceEventSinkCli v5ConferenceEventSinkCli;

		/// <summary>
		/// overlayメッセージ 送信機能
		/// </summary>
		public SendOverlayCursorFeature SendOverlayCursorFeature { get; private set; }
		/// <summary>
		/// overlayメッセージ 受信機能
		/// </summary>
		public ReceiveOverlayCursorFeature ReceiveOverlayCursorFeature { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="persistenceManager"></param>
		public RXLibVM5(PersistenceManager persistenceManager)
		{
            // Application.Current must be non-null, so this type can only be constructed inside a
            // running WPF application; the sink marshals events through its dispatcher.
            v5ConferenceEventSinkCli = new V5ConferenceEventSinkCli(Application.Current.Dispatcher);

            CustomConstants.GetVidyoCertFolderPathIfNotExistMake();

            var logSettingManager = new LogSettingManager();
			var logFileFolder = PathTool.AppendBackSlashIfNotEndWith(logSettingManager.LIB_LOG_FILE_DIR);
			var libLogLevel = logSettingManager.GetLibVM5LogLevel();
			var libConfLogLevel = logSettingManager.LIB_CONF_LOG_LEVEL_FOR_VIDYO;
			var confRotateCount = (uint)logSettingManager.LIB_CONF_ROTATE_CONFERENCE_COUNT;
			var confRotateFileCount = (uint)logSettingManager.LIB_CONF_ROTATE_FILE_COUNT;
			// Scaled by 1024 for the KB-named argument, e.g. a setting of 5 becomes 5120.
			var confRotateFileSizeKB = (uint)(logSettingManager.LIB_CONF_ROTATE_FILE_SIZE * 1024);

			PathTool.PrepareFolder(logFileFolder);

			// The same sink instance is stored here and in the library's sink set below, so
			// library events and this class's consumers share one listener.
			this.eventSinkClis = new Models.EventSinkClis();
			this.eventSinkClis.V5ConferenceEventSinkCli = v5ConferenceEventSinkCli;

			EventISinkClis eventISinkClis = new EventISinkClis();
			eventISinkClis.iV5ConferenceEventSinkCli = v5ConferenceEventSinkCli;

			this.V5Library = new LibV5Lite(eventISinkClis);

			// The log file prefix is set on the instance before the static Initialize call, which
			// receives the folder, log levels and rotation limits gathered above.
			V5Library.LogBaseFileNameChange(VIDYO_LOG_PREFIX);
			LibV5Lite.Initialize(logFileFolder, libLogLevel, libConfLogLevel, confRotateCount, confRotateFileCount, confRotateFileSizeKB,
				true, CustomConstants.GetCrashDumpFolderPathIfNotExistMake(), "http://crashreporter.example:1127/post");

			this.persistenceManager = persistenceManager;
			// Created last because it receives this fully initialized object together with the
			// shared sink and the dispatcher.
			this.ConferenceFeature = new ConferenceFeature(this, this.v5ConferenceEventSinkCli, Application.Current.Dispatcher);
        }

		/// <summary>
		/// The finalizer path passes false, which releases nothing.
		/// </summary>
		~RXLibVM5()
		{
			Dispose(false);
		}

		#region IDisposable Support

		/// <summary>
		/// リソース解放
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool diposing)
		{
			// Only the managed path disposes the sink.
			if(diposing)
			{
				if(this.v5ConferenceEventSinkCli != null)
				{
					this.v5ConferenceEventSinkCli.Dispose();
				}
			}
		}

		/// <summary>
		/// リソース解放
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion

	}
}
