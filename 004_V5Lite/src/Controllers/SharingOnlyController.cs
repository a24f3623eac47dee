/*
 * Runs a sharing-only conference session, in which the user joins only to share a desktop or
 * application. When the library view model is ready, OnRXLibVM5Created subscribes to the
 * conference, sharing and permission streams on the UI thread, mutes camera, microphone and
 * speaker, and builds the entry, target-selector and player windows. Start then shows the entry
 * window; its StartSuccessed event runs StartLogic and BeginSession, SessionLinked leads to
 * JoinConference, and a permitted join moves to target selection. ChangeState looks up
 * subWindowActivityTable to decide which window is shown. Leaving ends in Stop or CleanupOnLeaved,
 * which both raise Exited; Start relies on the windows built in OnRXLibVM5Created.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Messages;
using V5Lite.Models;
using V5Lite.SharingOnlyMode;
using static V5LiteCommon.CrashReporter;
using V5LiteCommon.Models;
using V5LiteCommon.Util;
using V5LiteConnection;

namespace V5Lite.Controllers
{
    class SharingOnlyController : Controller
    {
        /// <summary>
        /// Assigned only inside the dispatcher callback of OnRXLibVM5Created, so it is null before
        /// that runs; OnJoinedConference reads both permission properties and refuses to continue
        /// when both are false.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }

        public ReadOnlyReactiveProperty<bool> IsSharingApplicationEnabled { get; private set; }

        #region private メンバ変数

        /// <summary>
        /// Guards the test-and-set of nowStopping in Stop, so that of several concurrent Stop calls
        /// only the first continues past the lock.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Each value is a key of subWindowActivityTable; LEAVING is the one state that hides all
        /// three windows.
        /// </summary>
        private enum ApplicationStates
        {
            ENTRY,
            SHARING_TARGET_SELECTING,
            SHARING,
            LEAVING
        }

        /// <summary>
        /// Typed on/off flags for one window each. Every subclass exposes exactly two instances,
        /// and the ChangeXxx methods compare them by reference (no Equals override), so the table
        /// and the checks depend on sharing those same instances.
        /// </summary>
        private abstract class WindowActivities
        {
            public bool Activity { get; private set; }
            protected WindowActivities(bool activity)
            {
                this.Activity = activity;
            }
        }

        private class EntryWindowActivities : WindowActivities
        {
            private EntryWindowActivities(bool activity) : base(activity) { }
            public static EntryWindowActivities DISACTIVE { get; set; } = new EntryWindowActivities(false);
            public static EntryWindowActivities ACTIVE { get; set; } = new EntryWindowActivities(true);
        }

        private class SharingTargetSelectorWindowActivities : WindowActivities
        {
            private SharingTargetSelectorWindowActivities(bool activity) : base(activity) { }
            public static SharingTargetSelectorWindowActivities DISACTIVE { get; set; } = new SharingTargetSelectorWindowActivities(false);
            public static SharingTargetSelectorWindowActivities ACTIVE { get; set; } = new SharingTargetSelectorWindowActivities(true);
        }

        private class PlayerWindowActivities : WindowActivities
        {
            private PlayerWindowActivities(bool activity) : base(activity) { }
            public static PlayerWindowActivities DISACTIVE { get; set; } = new PlayerWindowActivities(false);
            public static PlayerWindowActivities ACTIVE { get; set; } = new PlayerWindowActivities(true);
        }

        /// <summary>
        /// One row of subWindowActivityTable: the wanted visibility of each of the three windows
        /// for a single application state.
        /// </summary>
        private class SubWindowActivities
        {
            public EntryWindowActivities EntryWindowActivity { get; private set; }
            public SharingTargetSelectorWindowActivities SharingTargetSelectorWindowActivity { get; private set; }
            public PlayerWindowActivities PlayerWindowActivity { get; private set; }

            public SubWindowActivities(EntryWindowActivities entryWindowActivity, SharingTargetSelectorWindowActivities sharingTargetSelectorWindowActivity, PlayerWindowActivities playerWindowActivity)
            {
                this.EntryWindowActivity = entryWindowActivity;
                this.SharingTargetSelectorWindowActivity = sharingTargetSelectorWindowActivity;
                this.PlayerWindowActivity = playerWindowActivity;
            }
        }

        /// <summary>
        /// Every ApplicationStates value has a row, so the indexer in ChangeState finds a match for
        /// each defined state; for example SHARING hides the entry and selector windows and shows
        /// the player.
        /// </summary>
        private Dictionary<ApplicationStates, SubWindowActivities> subWindowActivityTable
            = new Dictionary<ApplicationStates, SubWindowActivities>
            {
                {
                    ApplicationStates.ENTRY,
                    new SubWindowActivities(
                        EntryWindowActivities.ACTIVE,
                        SharingTargetSelectorWindowActivities.DISACTIVE,
                        PlayerWindowActivities.DISACTIVE)
                },
                {
                    ApplicationStates.SHARING_TARGET_SELECTING,
                    new SubWindowActivities(
                        EntryWindowActivities.DISACTIVE,
                        SharingTargetSelectorWindowActivities.ACTIVE,
                        PlayerWindowActivities.DISACTIVE)
                },
                {
                    ApplicationStates.SHARING,
                    new SubWindowActivities(
                        EntryWindowActivities.DISACTIVE,
                        SharingTargetSelectorWindowActivities.DISACTIVE,
                        PlayerWindowActivities.ACTIVE)
                },
                {
                    ApplicationStates.LEAVING,
                    new SubWindowActivities(
                        EntryWindowActivities.DISACTIVE,
                        SharingTargetSelectorWindowActivities.DISACTIVE,
                        PlayerWindowActivities.DISACTIVE)
                },
            };

        /// <summary>
        /// Comes from StartInfo in OnMeetingStarted or, when rejoining, from the session's user
        /// data in OnSessionLinked; it is the name passed to JoinConference.
        /// </summary>
        private string displayName = string.Empty;

        /// <summary>
        /// Set to true only in OnJoinedConference after the sharing-permission check; Stop reads it
        /// to choose between leaving the conference asynchronously and stopping the library at
        /// once.
        /// </summary>
        private bool isJoinedConference;

        /// <summary>
        /// Supplies the analytics user id, the entry method (Rejoin or not), and the portal URI,
        /// token and password info used for a rejoin.
        /// </summary>
        private ResidentApplicationProxy.SharingConferenceConnectionInfo sharingConferenceConnectionInfo;

        /// <summary>
        /// Once true, every later Stop call returns at once; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool nowStopping;

        /// <summary>
        /// Makes the selector window's handle go into the sharing exclude list only once, on the
        /// window's first activation.
        /// </summary>
        private bool sharingExcludeRegistered;

        /// <summary>
        /// The windows and their view models are created in OnRXLibVM5Created and stay null until
        /// then.
        /// </summary>
        private EntryWindow entryWindow;
        private EntryWindowVM entryWindowVM;
        private SharingTargetSelectorWindow sharingTargetSelectorWindow;
        private SharingTargetSelectorWindowVM sharingTargetSelectorWindowVM;
        private PlayerWindow playerWindow;
        private PlayerWindowVM playerWindowVM;

        #endregion メンバ変数

        #region public メソッド

        /// <summary>
        /// Stores the connection info first, because OnRXLibVM5Created and later handlers read it
        /// once the library view model has been created.
        /// </summary>
        public SharingOnlyController(
            PersistenceManager persistenceManager
            , RxLibVM5Creater rxLibVM5Creater
            , ResidentApplicationProxy.SharingConferenceConnectionInfo info)
            : base(persistenceManager, rxLibVM5Creater)
        {

            this.sharingConferenceConnectionInfo = info;

            StartToCreateRXLibVM5();
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips the view-model disposal and only passes through to
        /// the base class.
        /// </summary>
        ~SharingOnlyController()
        {
            Dispose(false);
        }

        #endregion public メソッド

        #region protected メソッド

        /// <summary>
        /// With diposing true, each of the three view models is disposed if it was created; the
        /// null checks cover a controller disposed before OnRXLibVM5Created ran.
        /// </summary>
        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.sharingTargetSelectorWindowVM != null)
                {
                    this.sharingTargetSelectorWindowVM.Dispose();
                }
                if (this.playerWindowVM != null)
                {
                    this.playerWindowVM.Dispose();
                }
                if (this.entryWindowVM != null)
                {
                    this.entryWindowVM.Dispose();
                }
            }

            base.Dispose(diposing);
        }

        protected override void OnRXLibVM5Created()
        {
            // Work is posted to the UI dispatcher because it creates WPF windows; each stream
            // below also uses ObserveOnUIDispatcher so its handler runs on the UI thread, where
            // the windows are touched.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The analytics user id is set before any subscription, so events raised by the
                // handlers below carry it.
                RXLibVM5.AmplitudeManager.SetUserId(this.sharingConferenceConnectionInfo.EventDataUserId);

                var conferenceFeature = RXLibVM5.ConferenceFeature;

                conferenceFeature.JoinedConference
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnJoinedConference);
                conferenceFeature.JoinConferenceFailed
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnJoinConferenceFailed);
                conferenceFeature.SessionLinked
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnSessionLinked);
                conferenceFeature.BeginSessionFailed
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnBeginSessionFailed);
                conferenceFeature.VersionUnmatched
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnVersionUnmatched);
                conferenceFeature.LeftNormally
                    .ObserveOnUIDispatcher()
                    .Subscribe(LeftNormaly);
                conferenceFeature.LeftAbnormally
                    .ObserveOnUIDispatcher()
                    .Subscribe(LeftAbnormally);
                conferenceFeature.Rejected
                    .ObserveOnUIDispatcher()
                    .Subscribe(Rejected);
                conferenceFeature.LibFatalError
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnLibFatalError);
                conferenceFeature.AsyncError
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnAsyncError);

                // Pairs each abnormal leave with the latest connection parameters to ask for a
                // rejoin. It has no ObserveOnUIDispatcher, so it runs on the thread that raises
                // the event, and WithLatestFrom drops a leave that arrives before ConnectionParam
                // has produced any value.
                conferenceFeature.LeftAbnormally
                    .WithLatestFrom(conferenceFeature.ConnectionParam, (errInfo, connectionParam) => {
                        return new { ErrorInfo = errInfo, ConnectionParam = connectionParam };
                    })
                    .Subscribe(x => {
                        if (x.ErrorInfo == null || x.ConnectionParam == null) return;
                        this.SendRejoinConferenceRequestIfNeeded(x.ErrorInfo, "sharingOnly", x.ConnectionParam.PotalURL, x.ConnectionParam.Token, x.ConnectionParam.PasswordInfo);
                    });

                // A further subscriber to the same abnormal-leave stream; it signals rejoin
                // readiness on the UI thread, apart from the dialog that the LeftAbnormally
                // handler shows.
                conferenceFeature.LeftAbnormally
                    .ObserveOnUIDispatcher()
                    .Subscribe(_ =>
                    {
                        this.NoticeConferenceApplicationIsReadyToRejoin();
                    });


                var sharingFeature = RXLibVM5.SharingFeature;

                sharingFeature.RemotePointerObjectAdded
                    .ObserveOnUIDispatcher()
                    .Subscribe(OnRemotePointerObjectAdded);

                // When the user's own sharing ends, for whatever reason, the UI falls back to
                // target selection rather than leaving. Skip(1) drops the current value that the
                // property hands at once, before the windows exist.
                sharingFeature.IsShareSomethingSelf
                    .Skip(1)
                    .Where(x => !x)
                    .ObserveOnUIDispatcher()
                    .Subscribe(_ =>
                    {
                        this.SelfSharingStopped();
                    });

                // Wrapping the permission streams as read-only reactive properties lets
                // OnJoinedConference read the latest values synchronously through Value.
                this.IsSharingDesktopEnabled = RXLibVM5.PermissionFeature.IsSharingDesktopEnabled
                    .ToReadOnlyReactiveProperty();

                this.IsSharingApplicationEnabled = RXLibVM5.PermissionFeature.IsSharingApplicationEnabled
                    .ToReadOnlyReactiveProperty();

                // Camera, microphone and speaker are muted before any window exists, so the
                // session never starts with them active.
                MuteDevices();

                // All three windows must exist before ChangeState or StopForRejoining can switch
                // states, because the ChangeXxx methods dereference every window.
                InitializeEntryWindow();
                InitializeSharingTargetSelectorWindow();
                InitializePlayerWindow();

                // Raised last, inside the dispatcher callback, so listeners see a controller whose
                // windows and properties are all set.
                RaiseControllerInitialized();
            }));

        }

        /// <summary>
        /// Only logs entry and exit; there is no preparation step in this mode.
        /// </summary>
        public override void Prepare()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] Prepare");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Prepare");
        }

        /// <summary>
        /// Entry-window success events are hooked here, while its error events are hooked in
        /// InitializeEntryWindow. The switch to ENTRY waits for the headline awaits, so the entry
        /// window appears only after the service status has been fetched; on a rejoin the entry
        /// view model is first put into rejoin display with the portal URI and token.
        /// </summary>
        public override async void Start()
        {
            entryWindowVM.StartSuccessed += OnMeetingStarted;
            entryWindowVM.PinCodeReceived += OnPinCodeReceived;
            entryWindowVM.VolatileTokenReceived += OnVolatileTokenReceived;

            // A null headline skips both the local incident update and the headline display.
            var headline = await RXLibVM5.ServiceStatusFeature.GetHeadline();

            if (headline != null)
            {
                await RXLibVM5.ServiceStatusFeature.UpdateLocalIncidents(headline);
                this.entryWindowVM.UpdateServiceStatusHeadline(headline);
            }

            if (this.sharingConferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.Rejoin)
            {
                entryWindowVM.ShowAsRejoining(
                    this.sharingConferenceConnectionInfo.PortalURI,
                    this.sharingConferenceConnectionInfo.Token,
                    null);
            }

            ChangeState(ApplicationStates.ENTRY);

            RaiseStarted();
            RaiseNoticeFirstWindowStarted();
        }

        /// <summary>
        /// When joined and the library is busy, it only starts LeaveConferenceAsync and returns
        /// without raising Exited. The leave then arrives as LeftNormally or LeftAbnormally, whose
        /// handlers reach CleanupOnLeaved, which stops the library logic and raises Exited.
        /// Otherwise it stops the library logic and raises Exited directly.
        /// </summary>
        public override void Stop()
        {
            lock (lockObject)
            {
                if (this.nowStopping)
                    return;

                this.nowStopping = true;
            }

            if (this.isJoinedConference &&
                RXLibVM5.V5Library.IsBusy())
            {
                RXLibVM5.V5Library.LeaveConferenceAsync();
                return;
            }

            RXLibVM5.V5Library.StopLogic();

            RaiseExited();
        }

        /// <summary>
        /// The switch to LEAVING happens only when all three windows exist, because ChangeState
        /// dereferences each one; RXLibVM5 can still be null if creation has not finished. This
        /// path ignores nowStopping and raises Exited in every case.
        /// </summary>
        protected override void StopForRejoining()
        {
            if (this.entryWindow != null && this.sharingTargetSelectorWindow != null && this.playerWindow != null)
            {
                this.ChangeState(ApplicationStates.LEAVING);
            }
            
            if (RXLibVM5 != null)
            {
                RXLibVM5.V5Library.StopLogic();
            }

            RaiseExited();
        }

        /// <summary>
        /// A bandwidth set by an administrator takes precedence: the local bandwidth setting is
        /// applied only when IsBandWidthSpecifiedByAdmin is false.
        /// </summary>
        public override void ApplyBandWidthSetting()
        {
            if (RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value == false)
            {
                RXLibVM5.BandWidthFeature.Apply();
            }

        }

        /// <summary>
        /// The video-count limit is applied only when neither the mass video layout permission nor
        /// contact center mode is active; if either is true, nothing is applied.
        /// </summary>
        public override void ApplyMaxNumberOfVideoSetting()
        {
            if (RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value == false
                && RXLibVM5.ConferenceFeature.IsContactCenterMode.Value == false)
            {
                RXLibVM5.VideoLimitationFeature.Apply();
            }
        }

        public override void ApplyBandWidthExtensionSetting()
        {
            RXLibVM5.BandWidthExtensionFeature.Apply();
        }

        public override void ApplyWhiteboardSetting()
        {
            RXLibVM5.WhiteboardSettingFeature.Load();
        }

        /// <summary>
        /// Intentionally empty: this controller has no connection info window.
        /// </summary>
        public override void ShowConnectionInfoWindow()
        {
        }

        #endregion protected メソッド

        #region private メソッド

        /// <summary>
        /// Logs before the microphone mute, then mutes all three devices; each mute call passes
        /// true.
        /// </summary>
        void MuteDevices()
        {
            RXLibVM5.V5Library.MuteCamera(true);
            Logging.Instance.Log(Logging.Level.ERROR, "[translation][Non Error] SharingOnlyController::MuteDevices() V5Library.MuteMicrophone(true)");
            RXLibVM5.V5Library.MuteMicrophone(true);
            RXLibVM5.V5Library.MuteSpeaker(true);
        }

        /// <summary>
        /// Closing the entry window calls Stop, which is how the controller ends before a
        /// conference has been joined. The error events are hooked here; StartSuccessed and the
        /// code events are hooked in Start.
        /// </summary>
        void InitializeEntryWindow()
        {
            this.entryWindowVM = new EntryWindowVM(RXLibVM5, this.PersistenceManager);
            this.entryWindow = new EntryWindow(this.entryWindowVM);
            this.entryWindow.Closed += EntryWindow_Closed;
            this.entryWindowVM.PinLoginError += OnPinLoginError;
            this.entryWindowVM.StartError += OnStartError;
            this.entryWindowVM.EntryError += OnEntryError;
        }

        /// <summary>
        /// The view model is created and hooked before the window is constructed around it; Leaved
        /// leads to leaving the conference and SharingStarted switches to the SHARING state.
        /// </summary>
        void InitializeSharingTargetSelectorWindow()
        {
            this.sharingTargetSelectorWindowVM = new SharingTargetSelectorWindowVM(RXLibVM5);
            this.sharingTargetSelectorWindowVM.Leaved += SharingTargetSelectorWindow_OnLeaved;
            this.sharingTargetSelectorWindowVM.SharingStarted += OnSharingStarted;
            this.sharingTargetSelectorWindow = new SharingTargetSelectorWindow(this.sharingTargetSelectorWindowVM);
        }

        /// <summary>
        /// Leaved ends the conference, while SharingStopped only returns to target selection, as
        /// PlayerWindow_OnSharingStopped shows.
        /// </summary>
        void InitializePlayerWindow()
        {
            this.playerWindowVM = new PlayerWindowVM(RXLibVM5);
            this.playerWindowVM.Leaved += PlayerWindow_OnLeaved;
            this.playerWindowVM.SharingStopped += PlayerWindow_OnSharingStopped;
            this.playerWindow = new PlayerWindow(this.playerWindowVM);
        }

        void EntryWindow_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] EntryWindow_Closed() sender:{0}, eventArgs:{1}", sender, e);
            Stop();
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] EntryWindow_Closed()");
        }

        /// <summary>
        /// Leaving from the selector and leaving from the player take the same path,
        /// LeaveConference.
        /// </summary>
        void SharingTargetSelectorWindow_OnLeaved()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnSharingTargetSelectorWindowLeaved()");
            LeaveConference();
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnSharingTargetSelectorWindowLeaved()");
        }

        void PlayerWindow_OnLeaved()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnPlayerWindowLeaved()");
            LeaveConference();
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnPlayerWindowLeaved()");
        }

        /// <summary>
        /// Hides every window first, then calls Stop; when joined and the library is busy, Stop
        /// turns this into an asynchronous leave whose completion raises Exited.
        /// </summary>
        void LeaveConference()
        {
            ChangeState(ApplicationStates.LEAVING);
            Stop();
        }

        /// <summary>
        /// Stopping the share from the player does not leave the conference; it returns to target
        /// selection, which refreshes the share list.
        /// </summary>
        void PlayerWindow_OnSharingStopped()
        {
            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);
        }

        /// <summary>
        /// Applies the table row in the order entry, selector, player. For example,
        /// SHARING_TARGET_SELECTING hides the entry window, shows and activates the selector and
        /// refreshes its list, then hides the player.
        /// </summary>
        void ChangeState(ApplicationStates state)
        {
            var activities = this.subWindowActivityTable[state];
            ChangeEntryWindowActivate(activities.EntryWindowActivity);
            ChangeSharingTargetSelectorWindowActivity(activities.SharingTargetSelectorWindowActivity);
            ChangePlayerWindowActivity(activities.PlayerWindowActivity);
        }

        /// <summary>
        /// ACTIVE shows and activates the window, DISACTIVE hides it; because the comparison is by
        /// reference, any other instance changes nothing.
        /// </summary>
        void ChangeEntryWindowActivate(EntryWindowActivities activity)
        {
            if (activity == EntryWindowActivities.ACTIVE)
            {
                this.entryWindow.Show();
                this.entryWindow.Activate();
                return;
            }

            if (activity == EntryWindowActivities.DISACTIVE)
            {
                this.entryWindow.Hide();
            }
        }

        /// <summary>
        /// The handle is read after Show because WindowInteropHelper.Handle is zero until the
        /// window's native window exists. Registering it once keeps the selector out of what is
        /// shared, and the share list is refreshed on every activation, including each return from
        /// sharing.
        /// </summary>
        void ChangeSharingTargetSelectorWindowActivity(SharingTargetSelectorWindowActivities activity)
        {
            if (activity == SharingTargetSelectorWindowActivities.ACTIVE)
            {
                this.sharingTargetSelectorWindow.Show();
                this.sharingTargetSelectorWindow.Activate();
                if (this.sharingExcludeRegistered == false)
                {
                    var windowInteropHelper = new WindowInteropHelper(this.sharingTargetSelectorWindow);
                    RXLibVM5.SharingFeature.AddSharingExclude(windowInteropHelper.Handle);
                    this.sharingExcludeRegistered = true;
                }
                //sharingTargetSelectorWindowVMにてUpdateShareListを実行
                this.sharingTargetSelectorWindowVM.UpdateShareList();
                return;
            }

            if (activity == SharingTargetSelectorWindowActivities.DISACTIVE)
            {
                this.sharingTargetSelectorWindow.Hide();
            }
        }

        void ChangePlayerWindowActivity(PlayerWindowActivities activity)
        {
            if (activity == PlayerWindowActivities.ACTIVE)
            {
                this.playerWindow.Show();
                this.playerWindow.Activate();
                return;
            }

            if (activity == PlayerWindowActivities.DISACTIVE)
            {
                this.playerWindow.Hide();
            }
        }

        /// <summary>
        /// Forwards the received code, tagged as an encrypted PIN, to the crash-report code change
        /// request; the volatile-token handler below does the same with its own code type.
        /// </summary>
        private void OnPinCodeReceived(string pinCode)
        {
            RaiseCrashReportCodeChangeRequested(CodeType.EncryptedPin, pinCode);
        }

        private void OnVolatileTokenReceived(string token)
        {
            RaiseCrashReportCodeChangeRequested(CodeType.VolatileToken, token);
        }

        #region EntryWindowVMイベントハンドラー

        /// <summary>
        /// Runs the start sequence in order: web proxy settings, StartLogic, join extension,
        /// BeginSession, then the four Apply methods. The proxy is applied before the library
        /// starts, and the display name is stored for use when SessionLinked triggers
        /// JoinConference.
        /// </summary>
        void OnMeetingStarted(EntryWindowVM.StartInfo startInfo)
        {
            this.displayName = startInfo.DisplayName;

            //WebProxy設定
            new WebProxyManager(RXLibVM5.V5Library, startInfo.PortalURL, PersistenceManager, RXLibVM5.AmplitudeManager).Apply();

            //StartLogic
            var result = RXLibVM5.V5Library.StartLogic(IntPtr.Zero, default(libv5liteWrapper.Rect), null, VidyoRootCertWorkFolder, "SOFTWARE\\EvsaTor\\vrms\\vrms5lite");
            // A StartLogic result other than V5OK is logged and the application is asked to shut
            // down.
            if (result != vrms5cli.V5CODE_tag.V5OK)
            {
                Logging.Instance.Log(Logging.Level.ERROR, "SharingOnlyController#OnMeetingStarted StartLogic failed. errorCode : {0}", result);
                Application.Current.Shutdown();
            }
            // The join-conference extension is set on the library before BeginSession starts the
            // session.
            RXLibVM5.V5Library.SetJoinConferenceExtention(vrms5cli.V5JoinConferenceExtention_tag.V5JOINCONFERENCEEXTENTION_CONFPOTOKEN);

            // The portal URL passes through GetEvsatorPortalUrl before BeginSession. The session
            // result arrives later as SessionLinked or BeginSessionFailed.
            RXLibVM5.V5Library.BeginSession(GetEvsatorPortalUrl(startInfo.PortalURL), startInfo.Token, AppInfo.GetVersionString(), RXLibVM5.PersistenceManager.GetUUID());

            // The settings are applied after BeginSession; each Apply method checks its own
            // conditions, so some of them may apply nothing.
            ApplyBandWidthSetting();
            ApplyMaxNumberOfVideoSetting();
            ApplyBandWidthExtensionSetting();
            ApplyWhiteboardSetting();
        }

        /// <summary>
        /// PinLoginErrorMessage maps the error code to the dialog's title and text, and the entry
        /// form is reset so that the user can try again.
        /// </summary>
        void OnPinLoginError(string errorCode)
        {
            Logging.Instance.Log(Logging.Level.WARN, "SharingOnlyController#OnPinLoginError errorCode : {0}", errorCode);

            var message = PinLoginErrorMessage.GetErrorMessageInfo(errorCode);
            //ピン番号でのログイン失敗時のダイアログOKボタンとログイン画面リセット処理
            var context = this.entryWindow.ShowMessageBox(message.Message, message.Title, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                this.entryWindowVM.Reset();
            };
        }

        /// <summary>
        /// Unlike OnEntryError, this keeps the controller running: closing the dialog only resets
        /// the entry form, with the error code formatted into the message.
        /// </summary>
        void OnStartError(string errorCode)
        {
            Logging.Instance.Log(Logging.Level.WARN, "SharingOnlyController#OnStartError errorCode : {0}", errorCode);
            //エラーダイアログのOKボタンを押されたらログイン画面リセット
            var context = this.entryWindow.ShowMessageBox(String.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, errorCode), V5LiteCommon.Properties.Resources.LABEL_ERROR, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                this.entryWindowVM.Reset();
            };
        }
        /// <summary>
        /// The exception is only logged; the user sees a generic communication error, and closing
        /// that dialog stops the controller.
        /// </summary>
        private void OnEntryError(Exception e)
        {
            Logging.Instance.Log(Logging.Level.ERROR, "SharingOnlyController#OnEntryError : {0}", e);
            // 会議への参加時にエラーが発生した場合の処理
            var context = this.entryWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, V5LiteCommon.Properties.Resources.LABEL_ERROR, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                //OKボタンを押されたら会議を終了させる
                this.Stop();
            };
        }
        #endregion

        #region RxLibVM5イベントハンドラー

        /// <summary>
        /// On a rejoin the entry form was not used, so the display name comes from the session's
        /// user data and the stored password info is passed. An empty name shows a dialog and skips
        /// the join entirely; otherwise the name from OnMeetingStarted is used with a null
        /// password.
        /// </summary>
        void OnSessionLinked(SessionLinkedArgs args)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "OnSessionLinked()");

            if (this.sharingConferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.Rejoin)
            {
                this.displayName = args.UserData.Value.displayName;
                if (string.IsNullOrEmpty(this.displayName))
                {
                    var context = this.entryWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME, V5LiteCommon.Properties.Resources.LABEL_ERROR, MessageBoxButtons.OK);
                    context.OnClosed += (IPopupContext popupContext) =>
                    {
                        //OKボタンを押されたら会議を終了させる
                        this.Stop();
                    };
                    return;
                }

                RXLibVM5.ConferenceFeature.JoinConference(this.displayName, this.sharingConferenceConnectionInfo.PasswordInfo, SharingFeatureBase.SharingAPIType.Old);
            }
            else {
                RXLibVM5.ConferenceFeature.JoinConference(this.displayName, null, SharingFeatureBase.SharingAPIType.Old);
            }
        }

        /// <summary>
        /// BeginSessionFailedErrorMessage turns the error into a title and text; closing the dialog
        /// stops the controller, so there is no retry from this point.
        /// </summary>
        void OnBeginSessionFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "OnBeginSessionFailed()");
            Logging.Instance.Log(Logging.Level.WARN, "OnBeginSessionFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            var message = BeginSessionFailedErrorMessage.GetMessageInfo(errorInfo);
            var context = this.entryWindow.ShowMessageBox(message.Message, message.Title, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                Stop();
            };
        }

        /// <summary>
        /// The required version reported by the server is formatted into the dialog, and closing it
        /// calls Stop.
        /// </summary>
        void OnVersionUnmatched(string requireVersion)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnVersionUnmatched()");
            Logging.Instance.Log(Logging.Level.WARN, "[In] OnVersionUnmatched() requireVersion={0}", requireVersion);

            var title = V5LiteCommon.Properties.Resources.LABEL_ERROR;
            var message = String.Format(V5LiteCommon.Properties.Resources.LABEL_REQUIRED_APP_VERSION, requireVersion);
            //バージョンの違いによるダイアログ終了時に会議を終了させる
            var context = this.entryWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                Stop();
            };
        }

        /// <summary>
        /// If neither desktop nor application sharing is permitted, the join is not used: a dialog
        /// shows and Stop runs when it closes. isJoinedConference then stays false, so Stop stops
        /// the library directly instead of calling LeaveConferenceAsync.
        /// </summary>
        void OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {

            if (!IsSharingDesktopEnabled.Value && !IsSharingApplicationEnabled.Value)
            {
                var context = this.entryWindow.ShowMessageBox(
                    V5LiteCommon.Properties.Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_MESSAGE,
                    V5LiteCommon.Properties.Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_TITLE,
                    MessageBoxButtons.OK
                );
                context.OnClosed += (IPopupContext popupContext) =>
                {
                    //OKボタンを押されたら会議を終了させる
                    this.Stop();
                };
                return;
            }

            this.isJoinedConference = true;
            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);

        }

        /// <summary>
        /// CONF_NOT_FOUND returns silently with no dialog. PIN incorrect or expired resets the
        /// form; a PIN join that needs a passcode shows a dialog and then the password popup; a
        /// wrong passcode shows the popup at once; any other reason shows a dialog and then Stop.
        /// </summary>
        void OnJoinConferenceFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(Logging.Level.WARN, "OnJoinConferenceFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            if (errorInfo.reason == vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_CONF_NOT_FOUND)
            {
                return;
            } 

            var message = JoinConferenceErrorMessage.GetMessageInfo(errorInfo);

            switch (errorInfo.reason)
            {
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_PORTALAPI_PIN_INCORRECT:
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_PORTALAPI_PIN_EXPIRED:
                    var context = this.entryWindow.ShowMessageBox(message.Message, message.Title, MessageBoxButtons.OK);
                    context.OnClosed += (IPopupContext popupContext) =>
                    {
                        //OKを押すとログイン画面をリセット
                        this.entryWindowVM.Reset();
                    };
                    break;
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_PORTALAPI_PIN_JOIN_REQUIRED_INVALID_PASSCODE:
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_PORTALAPI_PIN_JOIN_REQUIRED_ILLEGALLY_CODE:
                    // The passcode dialogs appear only while the entry window is not hidden, so
                    // nothing is shown once the UI has moved past the ENTRY state.
                    if (this.entryWindow.Visibility != Visibility.Hidden)
                    {
                        // This reuses the context variable declared in the first case, since all
                        // sections of a C# switch share one scope.
                        context = this.entryWindow.ShowMessageBox(message.Message, message.Title, MessageBoxButtons.OK);
                        context.OnClosed += (IPopupContext popupContext) =>
                        {
                            //OKを押すとパスコード入力ポップアップを表示
                            this.entryWindow.ShowPasswordPopup();
                        };
                    }
                    break;
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_PASSCODE_INCORRECT:
                case vrms5cli.V5ErrorReason_tag.V5ERROR_REASON_CONFERENCE_PASSCODE_INCORRECT:
                    {
                        //パスコードポップアップ<PasswordInputPopup>表示
                        if (this.entryWindow.Visibility != Visibility.Hidden)
                        {
                            this.entryWindow.ShowPasswordPopup();
                        }
                    }
                    break;
                default:
                    {
                        //その他のエラー
                        //エラーメッセージをダイアログで表示し、OKが押されたら会議終了
                        context = this.entryWindow.ShowMessageBox(message.Message, message.Title, MessageBoxButtons.OK);
                        context.OnClosed += (IPopupContext popupContext) =>
                        {
                            this.Stop();
                        };
                        break;
                    }
            }

        }

        /// <summary>
        /// The player's open/close toggle is reset to unchecked before the player is shown, so each
        /// share starts in the same player layout.
        /// </summary>
        void OnSharingStarted()
        {
            this.playerWindowVM.IsOpenCloseButtonChecked = false;
            ChangeState(ApplicationStates.SHARING);
        }

        /// <summary>
        /// Raised when the user's own sharing ends; going back to SHARING_TARGET_SELECTING shows
        /// the selector and refreshes its share list.
        /// </summary>
        void SelfSharingStopped()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] SelfSharingStopped()");
            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] SelfSharingStopped()");
        }

        /// <summary>
        /// A normal leave shows no dialog and goes straight to cleanup; errorInfo is only received
        /// here.
        /// </summary>
        void LeftNormaly(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "LeftNormaly");

            CleanupOnLeaved();
        }

        /// <summary>
        /// The dialog is placed on the selector window, because the entry window is hidden once the
        /// user has joined. Cleanup waits for OK, while the rejoin request and the rejoin-ready
        /// notice come from separate subscriptions in OnRXLibVM5Created.
        /// </summary>
        void LeftAbnormally(V5ErrorInfoCli errorInfo)
        {
            var message = LeavedConferenceErrorMessage.GetMessageInfo(errorInfo);
            var title = message.Title;

            var context = this.sharingTargetSelectorWindow.ShowMessageBox(message.Message, title, MessageBoxButtons.OK);
            //OKボタンを押されたら会議終了する
            context.OnClosed += (IPopupContext popupContext) =>
            {
                CleanupOnLeaved();
            };
        }

        /// <summary>
        /// The rejecter's display name is passed through the conference feature's
        /// DisplayNameConverter before being formatted into the forced-exit message; cleanup runs
        /// after OK.
        /// </summary>
        void Rejected(RejectedArgs args)
        {
            var title = V5LiteCommon.Properties.Resources.LABEL_FORCE_EXIT;
            var rejecter = RXLibVM5.ConferenceFeature.DisplayNameConverter(args.Rejecter.Value.displayName);
            var message = string.Format(V5LiteCommon.Properties.Resources.LABEL_REJECTED_FORCE_EXIT, rejecter);
            var context = this.sharingTargetSelectorWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            context.OnClosed += (IPopupContext popupContext) =>
            {
                //OKボタンを押されたら会議終了する
                CleanupOnLeaved();
            };
        }

        /// <summary>
        /// Shared end point for normal leave, abnormal leave and rejection: it stops the library
        /// logic, stops the screen saver stopper and raises Exited, without reading or setting
        /// nowStopping.
        /// </summary>
        void CleanupOnLeaved()
        {
            RXLibVM5.V5Library.StopLogic();
            this.ScreenSaverStopper.Stop();

            RaiseExited();
        }

        /// <summary>
        /// Only logs, once with category and reason and once with the mapped message; it changes no
        /// window and does not stop the controller.
        /// </summary>
        void OnLibFatalError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(Logging.Level.WARN, "OnLibFatalError() category={0} reason={1}", errorInfo.category, errorInfo.reason);
            var message = LibFatalErrorMessage.GetMessageInfo(errorInfo);
            var errmsg = string.Format("OnLibFatalError:{0}", message.Message);
            Logging.Instance.Log(Logging.Level.ERROR, errmsg);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnLibFatalError()");
        }

        /// <summary>
        /// Like OnLibFatalError, this only logs the mapped message and has no effect on state or
        /// windows.
        /// </summary>
        void OnAsyncError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(Logging.Level.WARN, "OnAsyncError() category={0} reason={1}", errorInfo.category, errorInfo.reason);
            var message = AsyncErrorMessage.GetMessageInfo(errorInfo);
            var errmsg = string.Format("OnAsyncError:{0}", message.Message);
            Logging.Instance.Log(Logging.Level.ERROR, errmsg);
        }

        /// <summary>
        /// The DrawingPointerVM is created for each new remote pointer, and this class keeps no
        /// reference to it.
        /// </summary>
        void OnRemotePointerObjectAdded(libv5liteWrapper.V5RemotePointer pointer)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnRemotePointerObjectAdded()");

            new DrawingPointerVM(RXLibVM5, pointer);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnRemotePointerObjectAdded()");
        }

        #endregion

        #endregion
    }
}
