/*
 * Abstract base for the application controller. The constructor creates the persistence store,
 * prepares the certificate work folder and the library log folder, initializes the native library
 * with log and crash-dump settings, and creates the screen-saver stopper. Subclasses implement
 * start, stop and the settings operations. Once Logging.Instance exists they call
 * InitializeRXLibVM5, and they notify subscribers of the four events through the protected Raise
 * helpers.
 */
using System;
using V5Lite.Models;
using VRMS;
using V5LiteCommon;
using V5LiteCommon.CrashReporter;
using vrms5liteBridgeLib;
using System.Windows;
using V5Lite;
using V5Lite.ViewModels;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Reflection;
using V5Lite.Views;

namespace V5Lite
{
    public abstract class Controller
    {
        /// <summary>
        /// Subscribers are invoked only through RaiseBandWidthSpecified; other classes can
        /// subscribe but cannot raise it.
        /// </summary>
        public event Action BandWidthSpecified; //RemoteParticipants用
        public event Action CannotChangeMaxNumberOfVideo; //ConnectionInfo.xaml用
        public event Action Exited;
        public event Action<CodeType, string> CrashReportCodeChangeRequested;

        /// <summary>
        /// Stays null until InitializeRXLibVM5 runs, so the RXLibVM5 property returns null before
        /// that call.
        /// </summary>
        private RXLibVM5 m_rxLibVM5;
        private ScreenSaverStopper m_screenSaverStopper;
        /// <summary>
        /// The empty default is replaced in the constructor by the folder path, and subclasses may
        /// replace it again through VidyoRootCertWorkFolder.
        /// </summary>
        private string m_vidyoRootCertWorkFolder = string.Empty;
        private PersistenceManager m_persistenceManager;

        public Controller()
        {
            // PersistenceManagerのインスタンス化を最初に行う。各主要クラスのコンストラクタで設定値を読み込むので。
            m_persistenceManager = new PersistenceManager();

            // Runs after the persistence store is created, and its result is what the
            // VidyoRootCertWorkFolder property returns unless a subclass sets a new value.
            m_vidyoRootCertWorkFolder = CustomConstants.GetVidyoCertFolderPathIfNotExistMake();

            LogSettingManager logSetting = new LogSettingManager();
            string libLogLevel = logSetting.LIB_LOG_LEVEL;
            // The directory is normalized to end in a backslash before the folder is prepared and
            // passed to the native initializer, so "C:\logs" and "C:\logs\" lead to the same
            // value.
            string libLogDir = PathTool.AppendBackSlashIfNotEndWith(logSetting.LIB_LOG_FILE_DIR);
            PathTool.PrepareFolder(libLogDir);//フォルダがなければ作成
            // log_level(libv5lite), log_file_path(libv5lite)をcppに渡す、initalize。cpp側のreloadLogConfigは呼ばない。
            libv5liteWrapper.LibV5Lite.Initalize(libLogDir, libLogLevel, CustomConstants.GetCrashDumpFolderPathIfNotExistMake(), "http://crash-reports.example:1127/post");

            // 画面スクリーンセーバー防止
            m_screenSaverStopper = new ScreenSaverStopper(30);  // NOTE: この時点ではLogging.Instanceはセットされていない。
        }

        public abstract void Start();
        public abstract void Stop();

        /// <summary>
        /// Bandwidthの値を変更し保存します。
        /// 変更した値をもとにレスポンシブの変更をすることが目的です。
        /// </summary>
        public abstract void ApplyBandWidthSetting();

        /// <summary>
        /// 最大Video参加人数の値を変更し保存します。
        /// 変更した値をもとにレスポンシブの変更をすることが目的です。
        /// </summary>
        public abstract void ApplyMaxNumberOfVideoSetting();

        public abstract void ShowConnectionInfoWindow();

        /// <summary>
        /// RXLibVM5を初期化する。
        /// </summary>
        protected void InitializeRXLibVM5()
        {
            // Needs Logging.Instance to be set, which the constructor notes it is not at
            // construction time, so subclasses must call this later rather than from their
            // constructors.
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] InitializeRXLibVM5()");
            // Reuses the same PersistenceManager as this controller, so both read and write one
            // settings store; a second call replaces the earlier instance.
            m_rxLibVM5 = new RXLibVM5(m_persistenceManager);
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] InitializeRXLibVM5()");
        }

        /// <summary>
        /// BandWidthが確定したイベントを通知する
        /// </summary>
        protected void RaiseBandWidthSpecified()
        {
            // The null check skips the call when nothing has subscribed, since invoking an event
            // with no handlers would throw NullReferenceException; the other Raise helpers follow
            // the same rule.
            if (BandWidthSpecified != null)
            {
                BandWidthSpecified();
            }
        }

        /// <summary>
        /// ビデオ参加ゲスト人数最大値が変更失敗したイベントを通知する
        /// </summary>
        protected void RaiseCannotChangeMaxNumberOfVideo()
        {
            if (CannotChangeMaxNumberOfVideo != null)
            {
                CannotChangeMaxNumberOfVideo();
            }
        }

        /// <summary>
        /// Exitedイベントを通知する。
        /// </summary>
        protected void RaiseExited()
        {
            if (Exited != null)
            {
                Exited();
            }
        }

        /// <summary>
        /// CrashReportCodeChangeRequestedイベントを通知する。
        /// </summary>
        /// <param name="codeType"></param>
        /// <param name="codeValue"></param>
        protected void RaiseCrashReportCodeChangeRequested(CodeType codeType, string codeValue)
        {
            if (CrashReportCodeChangeRequested != null)
            {
                CrashReportCodeChangeRequested(codeType, codeValue);
            }
        }

        /// <summary>
        /// バージョン番号を取得する。
        /// </summary>
        /// <returns>バージョン番号</returns>
        protected string GetVersionString()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] getVersionString()");
            // The version comes from the file version resource of the executing assembly's file on
            // disk, not from the assembly version, and can be null if that resource has no file
            // version.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string returnStr = info.FileVersion;
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] getVersionString({0})", returnStr);
            return returnStr;
        }

        /// <summary>
        /// EvsaTorPortalのURLを取得する。
        /// </summary>
        /// <param name="serverUrl">サーバー名</param>
        /// <returns>Vcubeポータル用URL</returns>
        protected string GetEvsatorPortalUrl(string serverUrl)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] GetEvsatorPortalUrl()");
            // Only logs around CustomConstants.GetPortalApiUrl; the URL is built entirely by that
            // call from serverUrl.
            string evsatorUrl = CustomConstants.GetPortalApiUrl(serverUrl);
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] GetEvsatorPortalUrl() evsatorServerUrl={0}", evsatorUrl);
            return evsatorUrl;
        }

        /// <summary>
        /// m_rxLibVM5のゲッター
        /// </summary>
        protected RXLibVM5 RXLibVM5
        {
            get
            {
                return m_rxLibVM5;
            }
        }
        /// <summary>
        /// The setter does no validation, so a subclass can point the folder anywhere, including a
        /// path that does not exist.
        /// </summary>
        protected string VidyoRootCertWorkFolder
        {
            set
            {
                m_vidyoRootCertWorkFolder = value;
            }
            get
            {
                return m_vidyoRootCertWorkFolder;
            }
        }

        /// <summary>
        /// 画面スクリーンセーバー防止用インスタンス
        /// </summary>
        protected ScreenSaverStopper ScreenSaverStopper
        {
            get
            {
                return m_screenSaverStopper;
            }
        }

        /// <summary>
        /// Exposes the instance created first in the constructor, the same one handed to RXLibVM5.
        /// </summary>
        protected PersistenceManager PersistenceManager
        {
            get
            {
                return m_persistenceManager;
            }
        }
    }
}
