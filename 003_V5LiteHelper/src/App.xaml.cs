/*
 * Runs a resident WPF helper that keeps one instance per machine through a named mutex and serves
 * as the hub between the tray menu, local request servers and the conference application. A second
 * process never starts features: it forwards its first argument (terminate, check, or join) to the
 * running instance through a delegater and then shuts down. The first instance builds the
 * service-status, rejoin, room-list, PIN-join, guidance, update and preference parts, wires the
 * tray icon and two request servers, and then acts on its own argument. EntryRoomSeqenceCounter is
 * the shared state: conference starts raise it, exits lower it, and together with the rejoin flag
 * it enables or disables tray items. Sub-windows are created on demand, held in fields and cleared
 * in their Closed handlers, so the next open builds a new one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Diagnostics;
using libv5litehttpdwrapper;
using System.Runtime.InteropServices;
using System.Net;
using V5Lite;
using V5LiteCommon.Models;
using V5LiteCommon.Amplitude;
using Reactive.Bindings.Extensions;
using System.Reflection;
using V5LiteCommon.Logging;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using V5LiteHelper.CustomScheme;
using V5LiteCommon;

namespace V5LiteHelper
{
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Named mutex shared by every process of this app. Only the process whose WaitOne(0)
        /// succeeds in Application_Startup owns it; a secondary process closes it and sets it to
        /// null, which Application_Exit reads as the sign that no teardown is due.
        /// </summary>
        private Mutex singleBootMutex = new Mutex(false,
            string.Format("vrms.V5Lite.{{{0}}}", Util.ApplicationGUID));
        private V5Lite.PersistenceManager persistenceManager;
        private TaskTrayIconComponent taskTrayIconComponent;
        private V5HttpdEventSinkCli httpdEventSinkCli;
        private HttpdWrapper httpdWrapper;
        private V5LiteHelper.Preferences.PreferencesWindow preferencesWindow;
        private ConferenceApplicationsManager conferenceApplicationManager;
        private V5Lite.Updater updater;
        private V5LiteHelper.Preferences.PreferencesWindowVM preferencesWindowVM;
        private PrimelyHelperServer primelyHelperServer;

        private DebugModeWindow debugModeWindow;
        private V5LiteHelper.ConnectionCheck.ConnectionCheckFeature connectionCheckFeature;
        private ConnectionCheckWindow connectionCheckWindow;
        private V5LiteHelper.RoomList.RoomListFeature roomListFeature;
        private V5LiteCommon.Amplitude.AmplitudeManager amplitudeManager;
        private V5LiteHelper.PinCodeJoin.PinCodeJoinFeature pinCodeLoginFeature;
        private V5LiteHelper.RejoinConference.RejoinConferenceFacade rejoinConferenceFacade;
        /// <summary>
        /// Read in Application_Exit; when true the executable is started again after the mutex has
        /// been released.
        /// </summary>
        private bool isPerformRestart;
        private IServiceStatusFeature serviceStatusFeature;
        private V5LiteHelper.DR.DRAwareFeature drAwareFeature;
        private AccountInfoWindow accountInfoWindow;
        private AccountInfoWindowVM accountInfoWindowVM;
        private RoomListWindow roomListWindow;
        private RoomListWindowVM roomListWindowVM;
        private PinCodeInputWindow pinCodeInputWindow;
        private RoomInfoWindow roomInfoWindow;
        // RoomInfoWindowが閉じたあとにPIN入力Windowを開くかどうか
        private bool willOpenPinCodeInputWindowAfterClosingRoomInfoWindow = false;

        private AppInfoWindow appInfoWindow;

        private V5LiteHelper.ApplicationMessageDelegaters.JoinConferenceDelegater joinConferenceDelegater;
        private V5LiteHelper.ApplicationMessageDelegaters.StartCheckDelegater startCheckDelegater;
        private V5LiteHelper.ApplicationMessageDelegaters.TerminateAppDelegater terminateAppDelegater;

        /// <summary>
        /// Set only in the first instance during startup. It is the same property object handed to
        /// ConferenceApplicationStarter through SetRX, so increments made there and here land on
        /// one value.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<int> EntryRoomSeqenceCounter { get; private set; }
        /// <summary>
        /// Both commands are executed by view models (AccountInfoVM, AccountInfoWindowVM); their
        /// subscriptions in startup post the work through Dispatcher.BeginInvoke, so the window
        /// opens on the UI thread even when the command fires elsewhere.
        /// </summary>
        public Reactive.Bindings.ReactiveCommand OpenLoginWindowCommand { get; private set; }
        public Reactive.Bindings.ReactiveCommand OpenRoomListWindowCommand { get; private set; }
        private V5LiteHelper.Models.IGuidanceFeature GuidanceFeature { get; set; }
        /// <summary>
        /// Public so another window holding a reference to App can ask for a restart on exit.
        /// </summary>
        public bool IsPerformRestart
        {
            get { return isPerformRestart; }
            set { isPerformRestart = value; }
        }

        /// <summary>
        /// Passed as update intervals to RoomListFeature and PinCodeJoinFeature respectively; both
        /// are 15 seconds.
        /// </summary>
        private static readonly TimeSpan ROOM_LIST_UPDATE_INTERVAL = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan ROOM_INFO_UPDATE_INTERVAL = TimeSpan.FromSeconds(15);

        /// <summary>
        /// C# では using したRosource管理ができないのでDisposableに纏めてDisposeしやすくする
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// アプリケーションのメインに相当する処理。
        /// </summary>
        void Application_Startup(object sender, StartupEventArgs e)
        {
            // Logging is enabled first, so even a secondary process that exits right away leaves
            // its arguments and its chosen branch in the log.
            Logging.Instance.EnableLogging();
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "[In] Application_Startup()");

            //.NET Framework4.6より前はデフォルトで有効になっていないので明示的にTLS1.2を指定する
            System.Net.ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls12;
            // Logs the value now in effect, after only TLS 1.2 was assigned above.
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "  Security Protocol Types: {0}", System.Net.ServicePointManager.SecurityProtocol);

            // Each argument is logged on its own line; only e.Args[0] is acted on anywhere below.
            foreach (var arg in e.Args)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  Arg {0}", arg);
            }

            // Built here because both the secondary path (desktop shortcut) and the full startup
            // read preferences through it.
            if (persistenceManager == null)
            {
                persistenceManager = new V5Lite.PersistenceManager();
            }

            // The desktop-shortcut argument opens the stored server URL in the default handler
            // before the single-instance check, so it happens in a first and in a secondary
            // process alike. A failing Process.Start is logged and startup carries on.
            if (e.Args.Length > 0 && e.Args[0].Contains("shortcut=desktop"))
            {
                V5Lite.Preferences.ServerPreference sp =
                    new V5Lite.Preferences.ServerPreference(this.persistenceManager);
                sp.Load();
                string url = sp.ServerURL;
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "  Run browser with : {0}", url);
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "  Process.Start Exception : {0}", ex);
                }
            }

            // A timeout of zero makes WaitOne return at once: true when this process now owns the
            // mutex, false when another process holds it.
            var isFirstApp = this.singleBootMutex.WaitOne(0, false);
            if (!isFirstApp)
            {
                // Closing and nulling the mutex here is what makes Application_Exit return early
                // for this process, so it neither releases a mutex it does not own nor touches
                // features it never built.
                this.singleBootMutex.Close();
                this.singleBootMutex = null;
                // The first argument is matched by substring, in this order: "terminateApp=", then
                // "type=check", then anything else as a join request. An argument containing both
                // "terminateApp=" and "type=check" takes the terminate branch.
                if (e.Args.Length > 0)
                {
                    if (e.Args[0].Contains("terminateApp="))
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Start termination of app by custom URL schema.");
                        // Each Delegate* method ends this process from its Delegated or
                        // DelegationFailed callback, so the secondary process stays up until the
                        // delegater reports back.
                        this.DelegateApplicationTerminateApp(e.Args[0]);
                    }
                    else if (e.Args[0].Contains("type=check"))
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Start check of the application will be delegated.");
                        this.DelegateApplicationStartCheck(e.Args[0]);
                    }
                    else
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Start application by custom URL schema.");
                        this.DelegateJoinConference(e.Args[0]);
                    }
                }
                else
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  Args none");
                    // With no arguments a second launch just exits, leaving the running instance
                    // as it is.
                    this.Shutdown();
                }
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "[Out] Application_Startup()");
                // Returning here skips every handler registration and feature below; nothing else
                // in this process needs to be torn down.
                return;
            }

            // Set up before the unhandled-exception handlers are attached. TryCrash is called with
            // a named point here and again at the very end of startup.
            V5LiteCommon.IntentionalCrash.Initialize(
                V5LiteCommon.IntentionalCrash.ApplicationType.HELPER_APP,
                persistenceManager,
                Logging.Instance
            );
            V5LiteCommon.IntentionalCrash.TryCrash(
                "Common_AppStart_Before_Dispatch_Unhandled_Exception"
            );

            // 通話アプリではCrashReporterを必要としないため登録機構になっているが、V5Liteは必要なので直で追加
            DispatcherUnhandledException +=
                new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
            // Both handlers log the exception, show an error box, write a dump and call Shutdown;
            // they are removed again in Application_Exit.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Registers crash reporting for the helper application type with the running
            // assembly's version and the shared logger; the log folder is set right after.
            V5LiteCommon.CrashReporter.AddCrashReportFeature(
                "http://crashreporter.example:1127/post_cs",
                Assembly.GetExecutingAssembly().GetName().Version,
                V5LiteCommon.CrashReporter.ApplicationType.HELPER_APP,
                Logging.Instance
            );
            V5LiteCommon.CrashReporter.SetLogDir(V5Lite.CustomConstants.GetCrashLogFolderPathIfNotExistMake());
            // Starts at 0. DistinctUntilChanged suppresses notifications when the value is set to
            // what it already holds, and RaiseLatestValueOnSubscribe gives each new subscriber
            // (the debug log and canUseLibvm5 below) the current value at once.
            this.EntryRoomSeqenceCounter = new Reactive.Bindings.ReactiveProperty<int>(0, Reactive.Bindings.ReactivePropertyMode.DistinctUntilChanged | Reactive.Bindings.ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // AddTo puts both commands into Disposable, which Application_Exit and Dispose
            // release.
            this.OpenLoginWindowCommand = new Reactive.Bindings.ReactiveCommand().AddTo(this.Disposable);
            this.OpenLoginWindowCommand.Subscribe(_ => Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                this.OpenAccountInfoWindow(AccountInfoWindowVM.From.None);
            })));
            this.OpenRoomListWindowCommand = new Reactive.Bindings.ReactiveCommand().AddTo(this.Disposable);
            this.OpenRoomListWindowCommand.Subscribe(_ => Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                this.OpenRoomListWindow();
            })));

            // zh-TW
            if (System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 1028)
            {
                // Only for culture LCID 1028 does the UI culture follow the current culture; for
                // every other culture the UI culture stays as the thread had it.
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }

            //ログ出力
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "--------------------------------------------------");
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, " Helper Application Start");
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, " AppVer:{0}", System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "--------------------------------------------------");
            // Writes one test line at each of the levels NONE, WARNING, INFORMATION and DEBUG
            // after the version banner.
            Logging.Instance.Log(VM5LoggingBase.Level.NONE, "Test Message [NONE] (Application Start)");
            Logging.Instance.Log(VM5LoggingBase.Level.WARNING, "Test Message [WARNING] (Application Start)");
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Test Message [INFO] (Application Start)");
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "Test Message [DEBUG] (Application Start)");

            //AmplitudeManagerをシングルトンで保持する
            amplitudeManager = new AmplitudeManager(Logging.Instance);
            // The one manager instance is registered statically here and also handed to
            // ConferenceApplicationsManager, RoomListFeature and WebProxyManager, so all events go
            // through it.
            AmplitudeEventSenderManager.SetAmplitudeManager(amplitudeManager);

            V5Lite.Preferences.ServerPreference serverPreference
                = new V5Lite.Preferences.ServerPreference(persistenceManager);
            // Loaded once for the service-status chain; later readers such as OpenLoginSite and
            // ApplyProxySetting build and load their own ServerPreference to see the latest saved
            // values.
            serverPreference.Load();
            V5Lite.Preferences.NetworkPreference networkPreference
                = new V5Lite.Preferences.NetworkPreference(persistenceManager);
            networkPreference.Load();

            // The status source queries the address from persistenceManager using the loaded
            // network preference, results are kept in files under the service-statuses folder, and
            // ServiceStatusFeature combines both with the server preference.
            var drInfoSource = new V5LiteCommon.Models.WebAPIBasedServiceStatusSource(
                persistenceManager.GetDRServiceStatusSiteAddress(), networkPreference, Logging.Instance
            );
            var drInfoStorage = new V5LiteCommon.Models.FileBasedIncidentInfoStorage(
                V5Lite.CustomConstants.GetServiceStatusesFolderPathIfNotExistMake(), Logging.Instance
            );
            this.serviceStatusFeature = new V5LiteCommon.Models.ServiceStatusFeature(
                serverPreference, drInfoSource, drInfoStorage, persistenceManager, Logging.Instance
            );

            // DRAwareFeature wraps the status feature and is passed to the PIN-join, room-list,
            // account and room-info view models; those windows call CheckServiceStatusAsync again
            // once they are loaded.
            this.drAwareFeature = new V5LiteHelper.DR.DRAwareFeature(this.persistenceManager, this.serviceStatusFeature);

            // 会議アプリ
            conferenceApplicationManager = new ConferenceApplicationsManager(amplitudeManager);
            // StartExit detaches three of these handlers (first-window, rejoin request, exited)
            // before asking the manager to exit; the two bandwidth handlers stay attached.
            conferenceApplicationManager.SpecifiedBandWidthInfoReceived += this.OnSpecifiedBandWidthInfoReceived;
            conferenceApplicationManager.CannotChangeMaxNumberOfVideoReceived += this.OnCannotChangeMaxNumberOfVideoReceived;
            conferenceApplicationManager.RejoinConferenceRequestReceived += this.OnConferenceApplicationRejoinConferenceRequestReceived;
            conferenceApplicationManager.NoticeFirstWindowStarted += this.OnConferenceApplicationNoticeFirstWindowStarted;
            conferenceApplicationManager.ConferenceApplicationExited += this.OnConferenceApplicationExited;
            conferenceApplicationManager.StartUp();

            // 再入室
            this.rejoinConferenceFacade = new V5LiteHelper.RejoinConference.RejoinConferenceFacade(this.persistenceManager);
            // Null requests are dropped. For each non-null request the counter is raised before
            // RejoinConference is called, so the tray items are switched off before the conference
            // application starts.
            this.rejoinConferenceFacade.StartConferenceApplicationRequest
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // Each start of a conference application raises this counter, and
                    // OnConferenceApplicationExited lowers it. Rejoin, sharing, connection check,
                    // custom-scheme starts and HTTP or helper-server joins all follow this pairing.
                    ++EntryRoomSeqenceCounter.Value;  // OnConferenceApplicationExitedで減らす
                    this.conferenceApplicationManager.RejoinConference(x);
                })
                .AddTo(Disposable);
            // Started after the subscription above is attached.
            this.rejoinConferenceFacade.Start();

            // The starter shares this manager and rejoin facade with App; after SetRX it also
            // shares the counter, so joins started from the room-list and PIN features raise the
            // same value.
            var conferenceApplicationStarter = new ConferenceApplicationStarter(this.conferenceApplicationManager, this.rejoinConferenceFacade);
            conferenceApplicationStarter.SetRX(this.EntryRoomSeqenceCounter);

            this.connectionCheckFeature = new V5LiteHelper.ConnectionCheck.ConnectionCheckFeature(this.persistenceManager);
            this.pinCodeLoginFeature = new V5LiteHelper.PinCodeJoin.PinCodeJoinFeature(this.persistenceManager, conferenceApplicationStarter, ROOM_INFO_UPDATE_INTERVAL, this.drAwareFeature);
            this.roomListFeature = new V5LiteHelper.RoomList.RoomListFeature(this.persistenceManager, conferenceApplicationStarter, ROOM_LIST_UPDATE_INTERVAL, this.drAwareFeature, this.amplitudeManager);
            // Each user name emitted by the room-list feature is pushed into the PIN-join feature;
            // the subscription is released with Disposable.
            this.roomListFeature.CurrentUserName.Subscribe(x => this.pinCodeLoginFeature.SetCurrentUserName(x))
                .AddTo(this.Disposable);
            // Stopped again in Application_Exit.
            this.roomListFeature.Start();

            // ガイダンス
            this.GuidanceFeature = new V5LiteHelper.Models.GuidanceFeature(persistenceManager);

            //通知エリア作成
            SetupTaskTrayIcon(GuidanceFeature);

            //初回起動時ガイダンス起動
            if (persistenceManager.GetShowFirstGuidance())
            {
                // The flag is cleared right after the window is opened, so the guidance opens at
                // startup on the first run only, whether or not the user finishes it.
                OpenFirstGuidance();
                persistenceManager.SetShowFirstGuidance(false);
            }

            //アップデーター作成
            updater = new V5Lite.Updater(persistenceManager, 180, 3600);

            //アップデート通知
            var updateNotification = persistenceManager.GetUpdateNotification();
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "UpdateNotification:{0}", updateNotification);
            // When notification is off, the updater exists but its timer is not started and
            // OnUpdateExist is not attached; the tray "update" item still reaches StartUpdate.
            if (updateNotification)
            {
                updater.ExistUpdateEvent += OnUpdateExist;
                updater.StartTimer();

                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "UpdateNotification started");
            }

            //環境設定画面初期化
            InisializePreferenceWindow();

            //HTTPサーバー作成
            httpdEventSinkCli = new V5HttpdEventSinkCli(this.conferenceApplicationManager);
            // Join requests arriving at the HTTP daemon go to OnReceiveJoinConferenceRequest,
            // which applies the same CanStartNewConference gate as the helper-server path.
            httpdEventSinkCli.OnReceiveJoinConferenceRequest += OnReceiveJoinConferenceRequest;
            httpdWrapper = new HttpdWrapper(httpdEventSinkCli);
            // The daemon is stopped with HTTPDStop in Application_Exit and disposed in Dispose.
            httpdWrapper.HTTPDStart(21920);

            //カスタムスキーマをレジストリに登録
            Registry.Register();

            //間接起動用サーバー作成
            this.StartPrimelyHelperServer(Logging.Instance.Logger);

            //設定特別対応
            if (e.Args.Length > 0)
            {
                // The first instance handles its own argument after every service is up. Unlike
                // the secondary branch, only "terminateApp=helper" exits here; any other
                // "terminateApp=" value falls through to the check or join branches.
                var FirstCommandString = e.Args[0];

                if (FirstCommandString.Contains("terminateApp=helper"))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"args contains \"terminateApp=helper\"");
                    // StartExit hides sub-windows and asks the conference manager to exit; the
                    // actual Shutdown comes from its CanExit callback.
                    this.StartExit();
                }
                else if (e.Args[0].Contains("type=check"))
                {
                    // Sends the check result directly instead of delegating, since this process is
                    // the running instance.
                    this.SendClientAppCheckResult(Parser.ParseToStartCheckInfo(e.Args[0]));
                }
                else
                {
                    // The return value is ignored; a blank or unparsable argument simply starts
                    // nothing.
                    this.StartConferenceByCustomScheme(e.Args[0]);
                }
            }

            // デバッグログ用
            this.EntryRoomSeqenceCounter.Subscribe(x => Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "  EntryRoomSeqenceCounter : {0}", x));

            // タスクトレイメニューの有効状態用
            var canUseLibvm5 =
                this.rejoinConferenceFacade.IsRejoining
                .CombineLatest(this.EntryRoomSeqenceCounter, (isRejoining, counter) =>
                    !isRejoining && counter <= 0
                );

            // canUseLibvm5 is true when no rejoin is running and the counter is 0 or less.
            // Example: one conference running gives counter 1, so false and both tray items are
            // disabled; its exit drops the counter to 0 and, with no rejoin, they are enabled
            // again. ObserveOnUIDispatcher keeps the tray calls on the UI thread.
            canUseLibvm5
                .ObserveOnUIDispatcher()
                .Where(x => !x)
                .Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.ERROR, $"  canUseLibvm5 set Task Tray Menu Disable");
                    this.taskTrayIconComponent.SetStartSharingEnabled(false);
                    this.taskTrayIconComponent.SetConnectionCheckEnabled(false);
                });
            // The enabling half of the pair above; the two Where filters split the same stream so
            // exactly one branch runs for each emitted value.
            canUseLibvm5
                .ObserveOnUIDispatcher()
                .Where(x => x)
                .Subscribe(x =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.ERROR, $"  canUseLibvm5 set Task Tray Menu Enable");
                    this.taskTrayIconComponent.SetStartSharingEnabled(true);
                    this.taskTrayIconComponent.SetConnectionCheckEnabled(true);
                });

            //プロキシ設定
            this.ApplyProxySetting();

            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "[Out] Application_Startup()");
            // Second named crash point, reached only after every startup step above has finished.
            V5LiteCommon.IntentionalCrash.TryCrash(
                "Common_AppStart_After"
            );
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        /// <summary>
        /// Each member is disposed when non-null; windows and view models are already null when
        /// their Closed handlers have run. The CompositeDisposable is released last, after the
        /// individual components.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.drAwareFeature?.Dispose();
                this.rejoinConferenceFacade?.Dispose();
                this.roomListFeature?.Dispose();
                this.updater?.Dispose();
                this.httpdWrapper?.Dispose();
                this.taskTrayIconComponent?.Dispose();
                this.accountInfoWindowVM?.Dispose();
                this.accountInfoWindow?.Dispose();
                this.roomListWindowVM?.Dispose();
                this.roomListWindow?.Dispose();
                this.roomListWindow?.Dispose();
                this.pinCodeInputWindow?.Dispose();
                this.roomInfoWindow?.Dispose();
                this.singleBootMutex?.Dispose();
                this.connectionCheckFeature?.Dispose();
                
                this.Disposable.Dispose();
            }
        }

        /// <summary>
        /// Builds the preferences view models and the window once; the window is not shown here but
        /// reused by OnPreferenceClicked and closed in Application_Exit.
        /// </summary>
        private void InisializePreferenceWindow()
        {
            var serverPreferenceVM = new V5LiteHelper.Preferences.ServerPreferenceVM(persistenceManager);
            var networkPreferenceVM = new V5LiteHelper.Preferences.NetworkPreferenceVM(persistenceManager);
            var bandWidthPreferenceTabVM = new V5LiteHelper.Preferences.BandWidthPreferenceTabVM(persistenceManager);
            // AccountInfoVM receives OpenLoginWindowCommand so the account tab in preferences can
            // open the account window through App.
            var accountInfoVM = new AccountInfoVM(this.roomListFeature, this.OpenLoginWindowCommand);
            bandWidthPreferenceTabVM.PreferenceSaved += this.OnBandWidthPreferenceSaved;
            preferencesWindowVM = new V5LiteHelper.Preferences.PreferencesWindowVM(
                serverPreferenceVM, networkPreferenceVM, bandWidthPreferenceTabVM, accountInfoVM);
            // Whenever PreTabIsEnabled turns false, the bandwidth tab is disabled through
            // OnPreBandWidthTabDisabled.
            bandWidthPreferenceTabVM.PreTabIsEnabled
                .Where(x => !x)
                .Subscribe(_ =>
                {
                    this.OnPreBandWidthTabDisabled();
                });
            // A server URL change may close the room-info window and reopen PIN input; a network
            // change reapplies the proxy. Both handlers post to the dispatcher.
            preferencesWindowVM.ServerURLChanged += OnServerURLChanged;
            preferencesWindowVM.NetworkPreferenceChanged += this.OnNetworkPreferenceChanged;
            preferencesWindow = new V5LiteHelper.Preferences.PreferencesWindow();
            preferencesWindow.DataContext = preferencesWindowVM;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null feature; startup passes the GuidanceFeature it
        /// created just before.
        /// </summary>
        private void SetupTaskTrayIcon(V5LiteHelper.Models.IGuidanceFeature guidanceFeature)
        {
            if (guidanceFeature == null)
            {
                throw new ArgumentNullException("guidanceFeature is null.");
            }

            taskTrayIconComponent = new TaskTrayIconComponent(this.roomListFeature);

            // FAQ and quick manual visibility both follow the single IsFAQAndQuickManualEnabled
            // flag.
            taskTrayIconComponent.SetFAQVisibility(guidanceFeature.IsFAQAndQuickManualEnabled);
            taskTrayIconComponent.SetQuickManualVisibility(guidanceFeature.IsFAQAndQuickManualEnabled);
            taskTrayIconComponent.StartSharingClicked += this.OnStartSharingClicked;
            taskTrayIconComponent.ConnectionCheckClicked += this.OnConnectionCheckClicked;
            taskTrayIconComponent.PreferenceClicked += this.OnPreferenceClicked;
            taskTrayIconComponent.UpdateClicked += this.OnUpdateClicked;
            taskTrayIconComponent.WebSiteClicked += this.OnWebSiteClicked;
            taskTrayIconComponent.ExitClicked += this.OnExitClicked;
            taskTrayIconComponent.UpdateNotifyClicked += this.OnUpdateNotifyClicked;
            taskTrayIconComponent.FAQClicked += this.OnFAQClicked;
            taskTrayIconComponent.QuickManualClicked += this.QuickManualClicked;
            taskTrayIconComponent.EnterGuidanceClicked += this.OnEnterGuidanceClicked;
            taskTrayIconComponent.AppInfoClicked += this.OnAppInfoClicked;
            // The handler awaits OnRoomListClicked, so auto-login runs before any window is
            // chosen.
            taskTrayIconComponent.EnterConferenceRoomClicked += async () => await this.OnRoomListClicked();
            taskTrayIconComponent.EnterWithPinCodeClicked += () => this.OnEnterWithPinCodeClicked();
            taskTrayIconComponent.DebugModeClicked += this.OnDebugModeClicked;
        }

        private void OnStartSharingClicked()
        {
            // Raised before StartSharingOnly, in the same way as every other conference start, so
            // the tray items go off before sharing begins.
            ++EntryRoomSeqenceCounter.Value;
            conferenceApplicationManager.StartSharingOnly();
        }

        private void OnConnectionCheckClicked()
        {
            // Each tray action records its event type on amplitudeManager before doing its work.
            amplitudeManager.SetEventType("Setting - Check Connection [ResidentApp]");

            // Raised on every click; the Closed handler below lowers it once the connection-check
            // window closes.
            ++EntryRoomSeqenceCounter.Value;

            // While this field is non-null, CanStartNewConference rejects new conference requests.
            if (connectionCheckWindow == null)
            {
                connectionCheckWindow = new ConnectionCheckWindow();

                var connectionCheckWindowVM = new ConnectionCheckWindowVM(connectionCheckFeature);
                connectionCheckWindow.DataContext = connectionCheckWindowVM;
                // The subscription is added to App's Disposable, not to the view model, so it is
                // released at application exit.
                connectionCheckWindowVM.CloseCommand
                    .Subscribe(_ =>
                    {
                        if (this.connectionCheckWindow != null)
                        {
                            this.connectionCheckWindow.Close();
                        }
                    })
                    .AddTo(this.Disposable);

                // Disposes the view model, clears the field so the next click builds a new window,
                // and lowers the counter raised above.
                connectionCheckWindow.Closed += (object e, EventArgs s) =>
                {
                    connectionCheckWindowVM.Dispose();
                    connectionCheckWindow = null;
                    --EntryRoomSeqenceCounter.Value;
                };
            }

            // Show makes the window visible, Activate brings it to the front, and setting Normal
            // restores it if minimized; the same three steps are used for every window here.
            connectionCheckWindow.Show();
            connectionCheckWindow.Activate();
            connectionCheckWindow.WindowState = WindowState.Normal;
        }

        private void OnPreferenceClicked()
        {
            // Reloads every tab from persistence so the window shows the stored values each time
            // it opens.
            preferencesWindowVM.LoadAllPreference();
            preferencesWindow.Show();
            preferencesWindow.Activate();
            preferencesWindow.WindowState = WindowState.Normal;
        }

        private void OnUpdateClicked()
        {
            amplitudeManager.SetEventType("Setting - Check Version [ResidentApp]");

            StartUpdate();
        }

        /// <summary>
        /// アップデート通知によるメニュークリック処理
        /// </summary>
        private void OnUpdateNotifyClicked()
        {
            // The prompt's default button is No (Button2), so only an explicit Yes starts the
            // update.
            if (this.QuestionUpdateUser())
            {
                this.StartUpdate();
            }
        }

        private void OnEnterGuidanceClicked()
        {
            amplitudeManager.SetEventType("Other - Help 3Step [ResidentApp]");

            OpenFirstGuidance();
        }

        private void OnFAQClicked()
        {
            amplitudeManager.SetEventType("Other - Help FAQ [ResidentApp]");

            GuidanceFeature.OpenFAQ();
        }

        private void QuickManualClicked()
        {
            amplitudeManager.SetEventType("Other - Help QM [ResidentApp]");

            GuidanceFeature.OpenQuickManual();
        }

        /// <summary>
        /// Success and AlreadyLoggedIn open the room list; Disabled opens the account window
        /// plainly; CancelDRAware opens it marked as coming from the context menu for DR; every
        /// other result opens it with that result shown as an initial error dialog.
        /// </summary>
        private async Task OnRoomListClicked()
        {
            V5LiteHelper.RoomList.TryAutoLoginResult tryAutoLoginResult = await this.roomListFeature.TryAutoLogin();
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  Application_Startup roomListFeature.TryAutoLogin Result : {0} ", tryAutoLoginResult);
            switch (tryAutoLoginResult)
            {
                case V5LiteHelper.RoomList.TryAutoLoginResult.Success:
                case V5LiteHelper.RoomList.TryAutoLoginResult.AlreadyLoggedIn:
                    this.amplitudeManager.SetEventType("Other - Login [ResidentApp]");

                    this.OpenRoomListWindow();
                    break;
                case V5LiteHelper.RoomList.TryAutoLoginResult.Disabled:
                    this.OpenAccountInfoWindow(AccountInfoWindowVM.From.None);
                    break;
                case V5LiteHelper.RoomList.TryAutoLoginResult.CancelDRAware:
                    this.OpenAccountInfoWindow(AccountInfoWindowVM.From.ContextMenuForDR);
                    break;
                default:
                    this.OpenAccountInfoWindow(AccountInfoWindowVM.From.None, tryAutoLoginResult);
                    break;
            }
        }

        private void OnEnterWithPinCodeClicked()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] App.OnEnterWithPinCodeClicked()");

            this.OpenPinCodeInput();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Enter] App.OnEnterWithPinCodeClicked()");
        }

        private void OnAppInfoClicked()
        {
            amplitudeManager.SetEventType("Information - About MTG5 [ResidentApp]");

            OpenAppInfo();
        }

        private void OnWebSiteClicked()
        {
            amplitudeManager.SetEventType("Other - Access the Portal [ResidentApp]");

            OpenLoginSite();
        }

        /// <summary>
        /// Detaches the first-window, rejoin and exited handlers so those events no longer reach
        /// App during shutdown; the counter is therefore no longer lowered. Shutdown runs from the
        /// CanExit callback, not from here.
        /// </summary>
        public void StartExit()
        {
            HiddenSubWindows();
            conferenceApplicationManager.NoticeFirstWindowStarted -= this.OnConferenceApplicationNoticeFirstWindowStarted;
            conferenceApplicationManager.RejoinConferenceRequestReceived -= this.OnConferenceApplicationRejoinConferenceRequestReceived;
            conferenceApplicationManager.ConferenceApplicationExited -= this.OnConferenceApplicationExited;
            conferenceApplicationManager.CanExit += () => { Shutdown(); };
            conferenceApplicationManager.Exit();
        }

        private void OnExitClicked()
        {
            StartExit();
        }

        /// <summary>
        /// デバッグモード呼び出し時の呼び出し
        /// </summary>
        private void OnDebugModeClicked()
        {
            OpenDebugMode();
        }

        /// <summary>
        /// Request handlers are attached only once Started fires. StartError shuts the app down on
        /// the UI thread.
        /// </summary>
        private void StartPrimelyHelperServer(ILogger logger)
        {
            this.primelyHelperServer = new PrimelyHelperServer(logger);
            this.primelyHelperServer.Started += () =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "PrimelyHelperServer started.");
                this.primelyHelperServer.StartConferenceRequestReceived += this.PrimelyHelperServer_StartConferenceRequestReceived;
                this.primelyHelperServer.StartCheckRequestReceived += this.PrimelyHelperServer_StartCheckRequestReceived;
                this.primelyHelperServer.TerminateAppRequestReceived += this.PrimelyHelperServer_TerminateAppRequestReceived;
            };
            this.primelyHelperServer.StartError += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "PrimelyHelperServer error.");
                    Shutdown();
                }));
            };
            this.primelyHelperServer.Start();
        }

        private void PrimelyHelperServer_StartCheckRequestReceived(StartCheckInfo startCheckInfo)
        {
            // Check requests from the helper server skip the conference gate; only
            // SendClientAppCheckResult's own token and URI checks apply.
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "App#primelyHelperServer_StartCheckRequestReceived, {0}", startCheckInfo.ToString());

            this.SendClientAppCheckResult(startCheckInfo);
        }

        /// <summary>
        /// コンファレンスアプリを動かせるか
        /// </summary>
        private bool CanStartNewConference()
        {
            // Three checks in order: the manager is busy, a connection-check window is open, or a
            // rejoin is running; any one returns false. Unlike
            // ConferenceApplicationStarter.CanStartNewConference, this one ignores the counter.
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] CanStartNewConference");

            if (this.conferenceApplicationManager.IsBusy)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Conference has been already started.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] CanStartNewConference");
                return false;
            }

            if (this.connectionCheckWindow != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Connection checking now.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] CanStartNewConference");
                return false;
            }

            if (this.rejoinConferenceFacade.IsRejoining.Value)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Rejoining now.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] CanStartNewConference");
                return false;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] CanStartNewConference");
            return true;
        }

        private void PrimelyHelperServer_StartConferenceRequestReceived(JoinConferenceInfo joinConferenceInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] PrimelyHelperServer_StartConferenceRequestReceived");

            // A refused request is only logged; the requester is not told.
            if (!this.CanStartNewConference())
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Cannot start new conference.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PrimelyHelperServer_StartConferenceRequestReceived");
                return;
            }

            // Raised after the gate and before the start, matched by the decrement in
            // OnConferenceApplicationExited.
            ++EntryRoomSeqenceCounter.Value;

            this.conferenceApplicationManager.StartNewConference(joinConferenceInfo);

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] PrimelyHelperServer_StartConferenceRequestReceived");
        }

        private void PrimelyHelperServer_TerminateAppRequestReceived(TerminateAppInfo terminateAppInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "App#primelyHelperServer_TerminateAppRequestReceived, {0}", terminateAppInfo.ToString());

            // Only AppName "helper" leads to exit; any other name is logged and ignored.
            if (terminateAppInfo.AppName == "helper")
            {
                StartExit();
            }
        }

        private void StartUpdate()
        {
            // Returns without effect when the updater has not been created yet.
            if (updater == null)
            {
                return;
            }

            // While an update runs, a second request shows a warning box instead of starting
            // another.
            if (updater.IsUpdating())
            {
                ShowUpdatingWarning();
            }
            else
            {
                updater.StartUpdate();
            }
        }

        private void ShowUpdatingWarning()
        {
            string message = V5LiteCommon.Properties.Resources.LABEL_UPDATE_UPDATING;
            string title = V5LiteCommon.Properties.Resources.LABEL_UPDATE_WARNING;
            // Uses the Windows Forms message box with an exclamation icon and a single OK button.
            System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// アップデート通知時
        /// </summary>
        private void OnUpdateExist()
        {
            // Called from the updater's ExistUpdateEvent, attached only when update notification
            // is on.
            taskTrayIconComponent.NotifyUpdate();
        }

        /// <summary>
        /// ユーザーにアップデートの実行を問いかける
        /// </summary>
        private bool QuestionUpdateUser()
        {
            string message = V5LiteCommon.Properties.Resources.LABEL_UPDATE_TO_NEW_VERSION;
            string title = V5LiteCommon.Properties.Resources.LABEL_V5_LITE;
            if (System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collapses the windows without closing them; Application_Exit closes them later.
        /// </summary>
        private void HiddenSubWindows()
        {
            if (preferencesWindow != null)
            {
                preferencesWindow.Visibility = Visibility.Collapsed;
            }

            if (this.FirstGuidanceWindow != null)
            {
                this.FirstGuidanceWindow.Visibility = Visibility.Collapsed;
            }
        }

        private void OnReceiveJoinConferenceRequest(JoinConferenceInfoCli joinConferenceInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OnReceiveJoinConferenceRequest");
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Receive JoinConferenceRequest");

            if (!this.CanStartNewConference())
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Cannot start new conference.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OnReceiveJoinConferenceRequest");
                return;
            }

            ++EntryRoomSeqenceCounter.Value;

            // Copies token, portal URI, entry method, default display name and password from the
            // daemon's request object into a JoinConferenceInfo.
            var jci = new JoinConferenceInfo(
                            joinConferenceInfo.token,
                            joinConferenceInfo.portalURI,
                            joinConferenceInfo.entryMethod,
                            joinConferenceInfo.defaultDisplayName,
                            joinConferenceInfo.password);
            conferenceApplicationManager.StartNewConference(jci);

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OnReceiveJoinConferenceRequest");
        }

        /// <summary>
        /// WebApiからの帯域変更可否情報を受信
        /// </summary>
        /// <param name="messageBody"></param>
        private void OnSpecifiedBandWidthInfoReceived(V5LiteConnection.Messages.MessageBody messageBody)
        {
            // The event may arrive off the UI thread, so the view-model change is posted to the
            // dispatcher. The setting stays disabled until OnConferenceApplicationExited turns it
            // back on.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.preferencesWindowVM.BandWidthPreferenceVM.BandWidthSettingIsEnabled.Value = false;
            }));
        }

        /// <summary>
        /// WebApiからの最大画像受信可否情報を受信
        /// </summary>
        /// <param name="messageBody"></param>
        private void OnCannotChangeMaxNumberOfVideoReceived(V5LiteConnection.Messages.MessageBody messageBody)
        {
            // Same pattern for the max-number-of-video setting, also re-enabled on conference
            // exit.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.preferencesWindowVM.BandWidthPreferenceVM.MaxNumberOfVideoIsEnabled.Value = false;
            }));
        }

        /// <summary>
        /// 入室アプリからの再入室リクエスト
        /// </summary>
        private void OnConferenceApplicationRejoinConferenceRequestReceived(V5LiteConnection.Messages.MessageBody messageBody)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OnConferenceApplicationRejoinConferenceRequestReceived");

            // The facade receives the request before the response goes back to the conference
            // application.
            var rejoinConferenceRequestInfo = new V5LiteHelper.RejoinConference.RejoinConferenceRequestInfo(messageBody);
            this.rejoinConferenceFacade.ReceiveRejoinConferenceRequest(rejoinConferenceRequestInfo);
            this.conferenceApplicationManager.SendRejoinConferenceResponse();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceApplicationRejoinConferenceRequestReceived");
            return;
        }

        /// <summary>
        /// HelperプロセスのAPIで入室された場合に実行される
        /// </summary>
        private void OnConferenceApplicationNoticeFirstWindowStarted()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OnConferenceApplicationNoticeFirstWindowStarted");
            // Passed to the rejoin facade.
            this.rejoinConferenceFacade.ReceiveFirstWindowStartedNotice();
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OnConferenceApplicationNoticeFirstWindowStarted");
            return;
        }

        private void OnPreBandWidthTabDisabled()
        {
            // Moves the selection to tab 0 before disabling the bandwidth tab, so the disabled tab
            // is not left selected.
            this.preferencesWindowVM.SelectedIndex.Value = 0;
            this.preferencesWindowVM.BandWidthPreferenceVM.TabIsEnabled.Value = false;
        }

        /// <summary>
        /// 入室された会議アプリが終了した場合に実行される
        /// </summary>
        private void OnConferenceApplicationExited(ConferenceApplicationBase obj)
        {
            // On the UI thread: re-enables all three bandwidth controls, tells the rejoin facade,
            // then lowers the counter. Example: counter 1 with no rejoin goes to 0, and
            // canUseLibvm5 turns the tray items back on.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.preferencesWindowVM.BandWidthPreferenceVM.BandWidthSettingIsEnabled.Value = true;
                this.preferencesWindowVM.BandWidthPreferenceVM.MaxNumberOfVideoIsEnabled.Value = true;
                this.preferencesWindowVM.BandWidthPreferenceVM.TabIsEnabled.Value = true;
                this.rejoinConferenceFacade.ReceiveConferenceApplicationExited();
                --EntryRoomSeqenceCounter.Value;
            }));
        }

        /// <summary>
        /// 帯域設定が保存されたら実行される
        /// </summary>
        private void OnBandWidthPreferenceSaved()
        {
            // Each save pushes the new bandwidth settings to the conference manager.
            this.conferenceApplicationManager.ApplyBandWidthSettings();
        }

        /// <summary>
        /// ポータルサイトをブラウザで開く
        /// </summary>
        private void OpenLoginSite()
        {
            // Reloads the preference each time so the latest saved URL is used.
            var preference = new V5Lite.Preferences.ServerPreference(this.persistenceManager);
            preference.Load();
            var url = preference.ServerURL;

            // Only an absolute URL with http or https is opened; other schemes are dropped without
            // a log line, while a parse failure is logged as a warning.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    try
                    {
                        Process.Start(uri.AbsoluteUri);
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.WARNING, " OpenLoginSite System.ComponentModel.Win32Exception {0}", e);
                    }
                }
            }
            else
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARNING, "Server URL Parsing Error:{0}", url);
            }
        }

        /// <summary>
        /// Created on first use and reused afterwards; nothing here sets it back to null after the
        /// window closes.
        /// </summary>
        private V5LiteHelper.FirstGuidance.FirstGuidanceWindow FirstGuidanceWindow
        {
            get;
            set;
        }

        private void OpenFirstGuidance()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OpenFirstGuidance()");

            if (this.FirstGuidanceWindow == null)
            {
                this.FirstGuidanceWindow = new V5LiteHelper.FirstGuidance.FirstGuidanceWindow(
                    new V5LiteHelper.FirstGuidance.FirstGuidanceWindowVM(this.GuidanceFeature)
                );
                this.FirstGuidanceWindow.ClickableAreaClicked
                    += this.OnFirstGuidanceWindowClickableAreaClicked;
            }
            this.FirstGuidanceWindow.Show();
            this.FirstGuidanceWindow.Activate();
            this.FirstGuidanceWindow.WindowState = WindowState.Normal;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenFirstGuidance()");
        }

        /// <summary>
        /// アカウント情報ウインドウを開く
        /// アカウント情報ウインドウはAppのフィールドで保持されていない場合のみ新しく開くが、
        /// ウインドウ自身の表示状態を変更する。
        /// </summary>
        /// <param name="from">どこから呼び出されたか</param>
        /// <param name="initialError">開いたときに表示するエラー</param>
        private void OpenAccountInfoWindow(AccountInfoWindowVM.From from, V5LiteHelper.RoomList.TryAutoLoginResult? initialError = null)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, $"[In] OpenAccountInfoWindow()");

            // A new window is built only when none is held, so the from argument takes effect only
            // then. The Closed handler disposes window and view model and clears both fields, so
            // the next call builds again.
            if (this.accountInfoWindow == null)
            {
                accountInfoWindowVM = new AccountInfoWindowVM(this.roomListFeature, this.OpenRoomListWindowCommand, this.drAwareFeature, from);
                this.accountInfoWindow = new AccountInfoWindow(accountInfoWindowVM);
                // DR対応機能が取得結果を待たずに開くため、ウインドウ表示後に再取得させる
                this.accountInfoWindow.Loaded += async (object e, RoutedEventArgs s) =>
                {
                    // Refreshes the service status once the window has loaded.
                    await this.drAwareFeature.CheckServiceStatusAsync();
                };
                this.accountInfoWindow.Closed += (object e, EventArgs s) =>
                {
                    this.accountInfoWindow.Dispose();
                    this.accountInfoWindow = null;
                    this.accountInfoWindowVM.Dispose();
                    this.accountInfoWindowVM = null;
                };
            }

            this.accountInfoWindow.Show();
            this.accountInfoWindow.Activate();
            this.accountInfoWindow.WindowState = WindowState.Normal;
            // The initial error dialog is shown whenever an error is given, even if the window
            // already existed.
            if (initialError.HasValue)
            {
                accountInfoWindowVM.ShowDialog(initialError.Value);
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenAccountInfoWindow()");
        }

        /// <summary>
        /// 会議一覧ウインドウを開く
        /// 会議一覧ウインドウはAppのフィールドで保持されていない場合のみ新しく開かれるが、
        /// ウインドウ自身の表示状態を変更する。
        /// </summary>
        private void OpenRoomListWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OpenRoomListWindow()");

            // The Closed handler disposes and clears window and view model, so a later call builds
            // a fresh pair.
            if (this.roomListWindow == null)
            {
                this.roomListWindowVM = new RoomListWindowVM(this.connectionCheckFeature, this.roomListFeature, this.drAwareFeature);
                this.roomListWindow = new RoomListWindow(this.roomListWindowVM);
                // On a DR abort, on the UI thread, the user is logged out, the account window
                // opens marked as from the room list, and the room list closes last.
                this.roomListWindowVM.AbortedForDR += () =>
                {
                    this.Dispatcher.BeginInvoke((Action)(async () =>
                    {
                        await roomListFeature.Logout(false);
                        this.OpenAccountInfoWindow(AccountInfoWindowVM.From.RoomListForDR);
                        if (this.roomListWindow != null)
                        {
                            this.roomListWindow.Close();
                        }
                    }));
                };
                this.roomListWindow.Closed += (object e, EventArgs s) =>
                {
                    this.roomListWindow.Dispose();
                    this.roomListWindow = null;
                    this.roomListWindowVM.Dispose();
                    this.roomListWindowVM = null;
                };
            }

            this.roomListWindow.Show();
            this.roomListWindow.Activate();
            this.roomListWindow.WindowState = WindowState.Normal;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenRoomListWindow()");
        }

        /// <summary>
        /// PIN CODE 入力ウインドウを開く
        /// PIN CODE 入力ウインドウはAppのフィールドで保持されていない場合のみ新しく開かれるが、
        /// ウインドウ自身の表示状態を変更する。
        /// </summary>
        private void OpenPinCodeInput()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] App.OpenPincCodeInput()");

            // PIN入力画面が開いているなら：PIN入力画面にフォーカス
            if (this.pinCodeInputWindow != null)
            {
                // Priority: an open PIN window is focused; otherwise an open room-info window is
                // focused instead; only when neither exists is a new PIN window built. This keeps
                // at most one of the two open.
                this.pinCodeInputWindow.Show();
                this.pinCodeInputWindow.Activate();
                this.pinCodeInputWindow.WindowState = WindowState.Normal;
            }
            else if (this.roomInfoWindow != null)
            {
                this.roomInfoWindow.Show();
                this.roomInfoWindow.Activate();
                this.roomInfoWindow.WindowState = WindowState.Normal;
            }
            else
            {
                var pinCodeInputWindowVM = new PinCodeInputWindowVM(this.pinCodeLoginFeature, drAwareFeature);
                this.pinCodeInputWindow = new PinCodeInputWindow(pinCodeInputWindowVM);
                // Disposes the view model and the window and clears the field, so the next call
                // builds a new one.
                this.pinCodeInputWindow.Closed += (object e, EventArgs s) =>
                {
                    pinCodeInputWindowVM.Dispose();
                    this.pinCodeInputWindow.Dispose();
                    this.pinCodeInputWindow = null;
                };
                // DR対応機能が取得結果を待たずに開くため、ウインドウ表示後に再取得させる
                this.pinCodeInputWindow.Loaded += async (object e, RoutedEventArgs s) =>
                {
                    // Refreshes the service status after load, as the account window does.
                    await drAwareFeature.CheckServiceStatusAsync();
                };

                // The room-info window is opened before the PIN window closes, so roomInfoWindow
                // is already set when the PIN field is cleared. The subscription is added to App's
                // Disposable and outlives the window.
                pinCodeInputWindowVM.OnLoggedIn
                    .ObserveOnUIDispatcher()
                    .Subscribe(session =>
                    {
                        this.OpenRoomInfo(session);
                        this.pinCodeInputWindow.Close();
                    }).AddTo(Disposable);

                this.pinCodeInputWindow.Show();
                this.pinCodeInputWindow.Activate();
                this.pinCodeInputWindow.WindowState = WindowState.Normal;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] App.OpenPincCodeInput()");
        }

        /// <summary>
        /// PIN CODE 情報ウインドウを開く
        /// PIN CODE情報ウインドウはAppのフィールドで保持されていない場合のみ新しく開かれるが、
        /// ウインドウ自身の表示状態を変更する。
        /// </summary>
        private void OpenRoomInfo(V5LiteHelper.PinCodeJoin.PinCodeJoinSession sesson)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] App.OpenRoomInfo()");

            // When a room-info window exists, it is only focused; the passed session is not used.
            if (this.roomInfoWindow != null)
            {
                this.roomInfoWindow.Show();
                this.roomInfoWindow.Activate();
                this.roomInfoWindow.WindowState = WindowState.Normal;
            }
            else
            {
                var roomInfoWindowVM = new RoomInfoWindowVM(sesson, this.connectionCheckFeature, this.drAwareFeature);
                this.roomInfoWindow = new RoomInfoWindow(roomInfoWindowVM);
                // After close, the view model logs out and is disposed, the field is cleared, and
                // if the flag is set it is reset before the PIN input is opened again.
                this.roomInfoWindow.Closed += async (object e, EventArgs s) =>
                {
                    await roomInfoWindowVM.Logout();
                    roomInfoWindowVM.Dispose();
                    this.roomInfoWindow.Dispose();
                    this.roomInfoWindow = null;
                    if (this.willOpenPinCodeInputWindowAfterClosingRoomInfoWindow)
                    {
                        this.willOpenPinCodeInputWindowAfterClosingRoomInfoWindow = false;
                        this.OpenPinCodeInput();
                    }
                };
                // A DR abort sets the flag and closes the window, so closing leads back to PIN
                // entry.
                roomInfoWindowVM.AbortedForDR += () =>
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.willOpenPinCodeInputWindowAfterClosingRoomInfoWindow = true;
                        if (this.roomInfoWindow != null)
                        {
                            this.roomInfoWindow.Close();
                        }
                    }));
                };
                this.roomInfoWindow.Show();
                this.roomInfoWindow.Activate();
                this.roomInfoWindow.WindowState = WindowState.Normal;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] App.OpenRoomInfo()");
        }

        private void OnServerURLChanged()
        {
            // Does nothing when no room-info window is open.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (this.roomInfoWindow != null)
                {
                    // RoomInfoWindowが閉じたあとにPIN入力画面を開く（HTTP非同期処理の流れで、同時には開けないためこのようにした）
                    this.willOpenPinCodeInputWindowAfterClosingRoomInfoWindow = true;
                    this.roomInfoWindow.Close();
                }
            }));
        }

        private void ApplyProxySetting()
        {
            V5Lite.Preferences.ServerPreference serverPreference
                = new V5Lite.Preferences.ServerPreference(persistenceManager);
            serverPreference.Load();

            // Reads the current server URL and applies the proxy through WebProxyManager; called
            // at startup and on every network preference change.
            var webProxyManager = new WebProxyManager(amplitudeManager, serverPreference.ServerURL, this.persistenceManager);
            webProxyManager.Apply();
        }

        private void OnNetworkPreferenceChanged()
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.ApplyProxySetting();
            }));
        }

        /// <summary>
        /// アプリ情報ウィンドウを表示する
        /// </summary>
        private void OpenAppInfo()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OpenAppInfo()");

            if (this.appInfoWindow == null)
            {
                // Built once and never cleared here; the view model receives App itself.
                this.appInfoWindow = new AppInfoWindow();

                this.appInfoWindow.DataContext = new AppInfoWindowVM(this);
            }

            this.appInfoWindow.Show();
            this.appInfoWindow.Activate();
            this.appInfoWindow.WindowState = WindowState.Normal;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenAppInfo()");
        }

        /// <summary>
        /// デバッグ用ウインドウを開く
        /// デバッグ用ウインドウはAppのフィールドで保持されていない場合のみ新しく開かれるが、
        /// ウインドウ自身の表示状態を変更する。
        /// </summary>
        private void OpenDebugMode()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OpenDebugMode()");

            if (this.debugModeWindow == null)
            {
                // The window gets App so it can use IsPerformRestart; its Closed handler clears
                // the field so the next click builds a new one.
                this.debugModeWindow = new DebugModeWindow(this);
                this.debugModeWindow.Closed += (object e, EventArgs s) =>
                {
                    this.debugModeWindow = null;
                };
            }

            this.debugModeWindow.Show();
            this.debugModeWindow.Activate();
            this.debugModeWindow.WindowState = WindowState.Normal;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenDebugMode()");
        }

        /// <summary>
        /// クリック可能領域がクリックされた
        /// </summary>
        private void OnFirstGuidanceWindowClickableAreaClicked()
        {
            // Clicking the guidance's clickable area opens the portal in the browser.
            this.OpenLoginSite();
        }

        /// <summary>
        /// アプリケーション終了
        /// </summary>
        void Application_Exit(object sender, ExitEventArgs e)
        {
            // A null mutex marks a secondary process, for which none of the features below were
            // created.
            if (this.singleBootMutex == null)
            {
                return;
            }

            // Stops rejoin, room-list updates and the HTTP daemon and removes the tray icon before
            // windows close.
            this.rejoinConferenceFacade?.Stop();
            this.roomListFeature?.Stop();
            this.httpdWrapper?.HTTPDStop();
            this.taskTrayIconComponent?.Dispose();

            if (this.preferencesWindowVM != null)
            {
                this.preferencesWindowVM.BandWidthPreferenceVM.PreferenceSaved -= this.OnBandWidthPreferenceSaved;
            }

            if (this.preferencesWindow != null)
            {
                preferencesWindow.Close();
                preferencesWindow = null;
            }

            if (this.FirstGuidanceWindow != null)
            {
                this.FirstGuidanceWindow.ClickableAreaClicked
                    -= this.OnFirstGuidanceWindowClickableAreaClicked;
                this.FirstGuidanceWindow.Close();
                this.preferencesWindow = null;
            }

            // When the conference application is still alive, its exited handler is removed and it
            // is asked to exit, with Shutdown queued on CanExit.
            if (this.conferenceApplicationManager.IsAlive)
            {
                conferenceApplicationManager.ConferenceApplicationExited -= this.OnConferenceApplicationExited;
                conferenceApplicationManager.CanExit += () => { Shutdown(); };
                conferenceApplicationManager.Exit();
            }

            // Released and closed before any restart, so a restarted process can win the WaitOne
            // in its own startup.
            this.singleBootMutex.ReleaseMutex();
            this.singleBootMutex.Close();

            // Removing with a new delegate works because delegate equality compares target and
            // method.
            DispatcherUnhandledException -=
                new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException -=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            if (this.IsPerformRestart)
            {
                //デバッグ機能を介して処理を終了した場合は自身を再起動する。
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "Restart by debug mode");
                // Starts the executable again, after the mutex has been released above.
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);
            }

            this.Disposable.Dispose();
        }

        /// <summary>
        /// ここに該当する例外が検知された場合には問題のある挙動を起こした可能性がある。
        /// なので、注意喚起し、例外を報告した上で、WERのダンプを残し、アプリケーションを終了する。
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] Application_DispatcherUnhandledException()");

            // Handled is set first so WPF does not apply its default termination; then the
            // exception is logged, an error box shown, a dump written and Shutdown called.
            e.Handled = true;  //このメソッドの中で正常処理したので、e.Handled = trueとする
            ReportUnhandledException(e.Exception);
            string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
            MessageBox.Show(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION, title, MessageBoxButton.OK, MessageBoxImage.Error);
            WriteDump();
            Shutdown();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] Application_DispatcherUnhandledException()");
        }

        /// <summary>
        /// ここに該当する例外が検知された場合には問題のある挙動を起こした可能性がある。
        /// なので、注意喚起し、例外を報告した上で、WERのダンプを残し、アプリケーションを終了する。
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] CurrentDomain_UnhandledException()");

            // Non-UI-thread exceptions follow the same steps; this event has no Handled flag, and
            // ExceptionObject is cast with as.
            ReportUnhandledException(e.ExceptionObject as Exception);
            string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
            MessageBox.Show(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION, title, MessageBoxButton.OK, MessageBoxImage.Error);
            WriteDump();
            Shutdown();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] CurrentDomain_UnhandledException()");
        }

        /// <summary>
        /// 例外のダンプを書き出す
        /// </summary>
        private void WriteDump()
        {
            // The dump goes to the helper dump folder with the given file prefix and combines full
            // memory, handle data, unloaded modules, full memory info and thread info.
            MiniDump.Write(
                V5Lite.CustomConstants.GetHelperAppDumpOutputDirPathIfNotExistMake(),
                "V5MTGHelper_",
                MiniDump.Option.WithFullMemory |
                MiniDump.Option.WithHandleData |
                MiniDump.Option.WithUnloadedModules |
                MiniDump.Option.WithFullMemoryInfo |
                MiniDump.Option.WithThreadInfo
            );
        }

        /// <summary>
        /// 予期せぬ例外を報告する。
        /// </summary>
        /// <param name="ex"></param>
        private void ReportUnhandledException(Exception ex)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ReportUnhandledException()");

            // Logs the whole exception text, including its stack trace, at ERROR level.
            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, ex.ToString());

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ReportUnhandledException()");
        }

        /// <summary>
        /// カスタムスキーマで会議室を起動する
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>スキーマによる起動を試みたらtrue</returns>
        private bool StartConferenceByCustomScheme(string arg)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] App#StartConferenceByCustomScheme({0})", arg);
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  Parameter:{0}", arg);

            // Returns false for a blank argument, for a parsed result missing token or portal URI,
            // or when the gate refuses; the counter is raised only in the true path.
            if (String.IsNullOrWhiteSpace(arg))
            {
                return false;
            }

            var joinConferenceInfo = Parser.ParseToJoinConferenceInfo(arg);
            if (String.IsNullOrWhiteSpace(joinConferenceInfo.Token) || String.IsNullOrWhiteSpace(joinConferenceInfo.PortalURI))
            {
                return false;
            }

            if (!CanStartNewConference())
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "Cannot start new conference.");
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] App#StartConferenceByCustomScheme()");
                return false;
            }

            ++EntryRoomSeqenceCounter.Value;  // OnConferenceApplicationExitedで減らす
            this.conferenceApplicationManager.StartNewConference(joinConferenceInfo);

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] App#StartConferenceByCustomScheme()");
            return true;
        }

        /// <summary>
        /// クライアントアプリのチェック結果を送信する
        /// </summary>
        /// <param name="startCheckInfo"></param>
        /// <returns>送信を開始したらtrue</returns>
        private bool SendClientAppCheckResult(StartCheckInfo startCheckInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.SendClientAppCheckResult)} {{0}}", startCheckInfo.ToString());
            // Both token and conference URI must be non-blank. True means the Meeting was started,
            // not that a result was delivered; the Meeting object is not kept.
            if (String.IsNullOrWhiteSpace(startCheckInfo.Token) || String.IsNullOrWhiteSpace(startCheckInfo.ConferenceURI))
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARNING, $"App#{nameof(this.SendClientAppCheckResult)} Token or ConferenceURI is empty.");
                return false;
            }
            var meeting = new V5LiteHelper.Conference.API.Meeting(
                startCheckInfo.ConferenceURI,
                startCheckInfo.Token,
                new V5Lite.Preferences.NetworkPreference(this.persistenceManager)
            );
            meeting.Start();
            return true;
        }

        private void DelegateJoinConference(string p)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateJoinConference)} parameter:{{0}}", p);

            // Each call replaces the stored delegater. Success and failure both shut this
            // secondary process down on the UI thread; only the log level differs.
            this.joinConferenceDelegater = new V5LiteHelper.ApplicationMessageDelegaters.JoinConferenceDelegater();
            this.joinConferenceDelegater.DelegationFailed += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.WARNING, $"App#{nameof(this.DelegateJoinConference)} Delegation Failed.");
                    Shutdown();
                }));
            };
            this.joinConferenceDelegater.Delegated += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateJoinConference)} Delegated.");
                    Shutdown();
                }));
            };
            this.joinConferenceDelegater.JoinConference(Parser.ParseToJoinConferenceInfo(p));
        }

        private void DelegateApplicationStartCheck(string p)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateApplicationStartCheck)} parameter:{{0}}", p);

            // Same flow as DelegateJoinConference, carrying a parsed StartCheckInfo.
            this.startCheckDelegater = new V5LiteHelper.ApplicationMessageDelegaters.StartCheckDelegater();
            this.startCheckDelegater.DelegationFailed += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.WARNING, $"App#{nameof(this.DelegateApplicationStartCheck)} Delegation Failed.");
                    Shutdown();
                }));
            };
            this.startCheckDelegater.Delegated += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateApplicationStartCheck)} Delegated.");
                    Shutdown();
                }));
            };
            this.startCheckDelegater.StartCheck(Parser.ParseToStartCheckInfo(p));
        }

        private void DelegateApplicationTerminateApp(string p)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateApplicationTerminateApp)} parameter:{{0}}", p);

            // Same flow again, carrying a parsed TerminateAppInfo.
            this.terminateAppDelegater = new V5LiteHelper.ApplicationMessageDelegaters.TerminateAppDelegater();
            this.terminateAppDelegater.DelegationFailed += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.WARNING, $"App#{nameof(this.DelegateApplicationTerminateApp)} Delegation Failed.");
                    Shutdown();
                }));
            };
            this.terminateAppDelegater.Delegated += () =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, $"App#{nameof(this.DelegateApplicationTerminateApp)} Delegated.");
                    Shutdown();
                }));
            };
            this.terminateAppDelegater.TerminateApp(Parser.ParseToTerminateAppInfo(p));
        }

        /// <summary>
        /// 再入室アプリのプロセス起動処理
        /// </summary>
        private class ConferenceApplicationStarter : IConferenceApplicationStarter, IDisposable
        {
            /// <summary>
            /// Starter handed to the room-list and PIN-join features; it starts conferences through
            /// the shared manager and, once SetRX has run, raises the shared counter. The property
            /// stays null until then, and the checks below skip it when null.
            /// </summary>
            public Reactive.Bindings.ReactiveProperty<int> EntryRoomSeqenceCounter { get; private set; }

            private ConferenceApplicationsManager conferenceApplicationsManager;
            private V5LiteHelper.RejoinConference.RejoinConferenceFacade rejoinConferenceFacade;

            /// <summary>
            /// C# では using したRosource管理ができないのでDisposableに纏めてDisposeしやすくする
            /// </summary>
            private CompositeDisposable Disposable { get; } = new CompositeDisposable();

            internal ConferenceApplicationStarter(
                ConferenceApplicationsManager conferenceApplicationsManager,
                V5LiteHelper.RejoinConference.RejoinConferenceFacade rejoinConferenceFeature)
            {
                this.conferenceApplicationsManager = conferenceApplicationsManager;
                this.rejoinConferenceFacade = rejoinConferenceFeature;
            }

            /// <summary>
            /// Dispose(false) does nothing, so the finalizer never touches Disposable.
            /// </summary>
            ~ConferenceApplicationStarter()
            {
                // ファイナライザから呼ばれる場合はthis.Disposableを触らないようfalse 
                this.Dispose(false);
            }

            public void Dispose()
            {
                this.Dispose(true);
            }
            protected virtual void Dispose(bool diposing)
            {
                if (diposing)
                {
                    // Also disposes the counter added in SetRX, which is App's own property.
                    this.Disposable.Dispose();
                }
            }

            public bool CanStartNewConference()
            {
                if (this.conferenceApplicationsManager.IsBusy)
                {
                    return false;
                }

                // The limit is greater than 1: a value of 1 passes and 2 returns false. A null
                // counter skips this check.
                if (this.EntryRoomSeqenceCounter != null && this.EntryRoomSeqenceCounter.Value > 1)
                {
                    return false;
                }

                if (this.rejoinConferenceFacade.IsRejoining.Value)
                {
                    return false;
                }

                return true;
            }

            public void StartNewConference(string portalURI, string token, string displayName)
            {
                // Built from token and portal URI with the display name set afterwards; the
                // counter is raised before the start so it pairs with the exit decrement.
                JoinConferenceInfo jci = new JoinConferenceInfo(token, portalURI);
                jci.DefaultDisplayName = displayName;
                if (this.EntryRoomSeqenceCounter != null)
                {
                    ++this.EntryRoomSeqenceCounter.Value;
                }
                this.conferenceApplicationsManager.StartNewConference(jci);
            }

            /// <summary>
            /// Stores App's counter and adds it to this starter's Disposable, so disposing the
            /// starter would dispose the shared property too.
            /// </summary>
            public void SetRX(Reactive.Bindings.ReactiveProperty<int> entryRoomSeqenceCounter)
            {
                // 入室しっぱなしの会議の数
                this.EntryRoomSeqenceCounter = entryRoomSeqenceCounter
                    .AddTo(this.Disposable);
            }
        }
    }
}
