/*
 * Runs a screen-sharing-only meeting session by driving three windows (entry, sharing target
 * selector, player) from events raised by the entry view model, the other two view models and the
 * conference library. The entry window starts a session; once the session links, the controller
 * joins with the saved display name, checks sharing permission and moves to target selection.
 * Choosing a target moves to the player state, and stopping the share moves back. Each state maps
 * through a fixed table to which windows are shown or hidden, and every exit path ends in Stop or
 * CleanupOnLeaved, which stop the library and raise Exited.
 */
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Interop;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Messages;
using V5Lite.Models;
using V5Lite.SharingOnlyMode;
using V5LiteCommon;
using V5LiteCommon.CrashReporter;
using vrms5cli;

namespace V5Lite
{
    internal class SharingOnlyController : Controller
    {
        /// <summary>
        /// Each state is a key of subWindowActivityTable; ChangeState has no case for a value
        /// missing from that table.
        /// </summary>
        private enum ApplicationStates
        {
            ENTRY = 0,
            SHARING_TARGET_SELECTING,
            SHARING,
            LEAVING
        }

        /// <summary>
        /// One subclass per window so that the table cannot put an activity meant for one window
        /// into the slot of another window.
        /// </summary>
        private class EntryWindowActivities : WindowActivities
        {
            /// <summary>
            /// ChangeEntryWindowActivate compares against these two instances by reference, so only
            /// these two objects mean anything to it.
            /// </summary>
            public static EntryWindowActivities DISACTIVE { get; set; } = new EntryWindowActivities(false);
            public static EntryWindowActivities ACTIVE { get; set; } = new EntryWindowActivities(true);

            private EntryWindowActivities(bool activity) : base(activity)
            {
            }
        }

        private class SharingTargetSelectorWindowActivities : WindowActivities
        {
            public static SharingTargetSelectorWindowActivities DISACTIVE { get; set; } = new SharingTargetSelectorWindowActivities(false);
            public static SharingTargetSelectorWindowActivities ACTIVE { get; set; } = new SharingTargetSelectorWindowActivities(true);

            private SharingTargetSelectorWindowActivities(bool activity) : base(activity)
            {
            }
        }

        private class PlayerWindowActivities : WindowActivities
        {
            public static PlayerWindowActivities DISACTIVE { get; set; } = new PlayerWindowActivities(false);
            public static PlayerWindowActivities ACTIVE { get; set; } = new PlayerWindowActivities(true);

            private PlayerWindowActivities(bool activity) : base(activity)
            {
            }
        }

        /// <summary>
        /// Private constructors in the subclasses mean that the only instances that exist are their
        /// static ACTIVE and DISACTIVE values.
        /// </summary>
        private abstract class WindowActivities
        {
            public bool Activity { get; private set; }

            protected WindowActivities(bool activity)
            {
                Activity = activity;
            }
        }

        /// <summary>
        /// Holds the wanted visibility of all three windows for one application state.
        /// </summary>
        private class SubWindowActivities
        {
            public EntryWindowActivities EntryWindowActivity { get; private set; }
            public SharingTargetSelectorWindowActivities SharingTargetSelectorWindowActivity { get; private set; }
            public PlayerWindowActivities PlayerWindowActivity { get; private set; }

            public SubWindowActivities(EntryWindowActivities entryWindowActivity, SharingTargetSelectorWindowActivities sharingTargetSelectorWindowActivity, PlayerWindowActivities playerWindowActivity)
            {
                EntryWindowActivity = entryWindowActivity;
                SharingTargetSelectorWindowActivity = sharingTargetSelectorWindowActivity;
                PlayerWindowActivity = playerWindowActivity;
            }
        }

        /// <summary>
        /// Join failures whose reason casts to this number are dropped by OnJoinConferenceFailed
        /// with no message and no change of state.
        /// </summary>
        private const int IgnoredJoinFailureReason = 60000;

        /// <summary>
        /// Caches the latest permission value from the library. OnJoinedConference reads it to
        /// decide whether this user may enter at all.
        /// </summary>
        public Reactive.Bindings.ReadOnlyReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }
        public Reactive.Bindings.ReadOnlyReactiveProperty<bool> IsSharingApplicationEnabled { get; private set; }
        private EntryWindow m_entryWindow;
        private EntryWindowVM m_entryWindowVM;
        private SharingTargetSelectorWindow m_sharingTargetSelectorWindow;
        private SharingTargetSelectorWindowVM m_sharingTargetSelectorWindowVM;
        private PlayerWindow m_playerWindow;
        private PlayerWindowVM m_playerWindowVM;
        /// <summary>
        /// Set only after a join passes the permission check. Stop reads it to choose between a
        /// conference leave and a purely local shutdown.
        /// </summary>
        private bool m_isJoinedConference;
        /// <summary>
        /// Filled by OnMeetingStarted and read later by OnSessionLinked when it joins, so it stays
        /// empty until a start has succeeded.
        /// </summary>
        private string m_displayName = string.Empty;
        /// <summary>
        /// Once set, nothing clears it, so Stop does its work at most once for each controller
        /// instance.
        /// </summary>
        private bool m_nowStopping;
        private object m_lockObject = new object();
        /// <summary>
        /// Makes sure the selector window handle is registered as a sharing exclusion only on its
        /// first activation.
        /// </summary>
        private bool sharingExcludeRegistered = false;
        /// <summary>
        /// Exactly one window is active per state, except LEAVING, which hides all three. For
        /// example, SHARING hides entry and selector and shows and activates the player.
        /// </summary>
        private Dictionary<ApplicationStates, SubWindowActivities> subWindowActivityTable = new Dictionary<ApplicationStates, SubWindowActivities>()
            {
                { ApplicationStates.ENTRY, new SubWindowActivities(EntryWindowActivities.ACTIVE, SharingTargetSelectorWindowActivities.DISACTIVE, PlayerWindowActivities.DISACTIVE) },
                { ApplicationStates.SHARING_TARGET_SELECTING, new SubWindowActivities(EntryWindowActivities.DISACTIVE, SharingTargetSelectorWindowActivities.ACTIVE, PlayerWindowActivities.DISACTIVE) },
                { ApplicationStates.SHARING, new SubWindowActivities(EntryWindowActivities.DISACTIVE, SharingTargetSelectorWindowActivities.DISACTIVE, PlayerWindowActivities.ACTIVE) },
                { ApplicationStates.LEAVING, new SubWindowActivities(EntryWindowActivities.DISACTIVE, SharingTargetSelectorWindowActivities.DISACTIVE, PlayerWindowActivities.DISACTIVE) }
            };

        public SharingOnlyController() : base()
        {
            // The library wrapper must exist before the subscriptions below, which read its
            // features.
            InitializeRXLibVM5();

            // RXLibVM5へイベントハンドラ登録
            var conferenceFeature = this.RXLibVM5.ConferenceFeature;

            // Each library event is moved to the UI dispatcher, because the handlers show message
            // boxes and show or hide windows.
            conferenceFeature.JoinedConference
                .ObserveOnUIDispatcher()
                .Subscribe(OnJoinedConference);
            conferenceFeature.JoinConferenceFailed
                .ObserveOnUIDispatcher()
                .Subscribe(OnJoinConferenceFailed);
            conferenceFeature.SessionLinked
                .ObserveOnUIDispatcher()
                .Subscribe(this.OnSessionLinked);
            conferenceFeature.BeginSessionFailed
                .ObserveOnUIDispatcher()
                .Subscribe(OnBeginSessionFailed);
            conferenceFeature.VersionUnmatched
                .ObserveOnUIDispatcher()
                .Subscribe(OnVersionUnmatched);
            conferenceFeature.LeftNormally
                .ObserveOnUIDispatcher()
                .Subscribe(this.LeftNormaly);
            conferenceFeature.LeftAbnormally
                .ObserveOnUIDispatcher()
                .Subscribe(this.LeftAbnormally);
            conferenceFeature.Rejected
                .ObserveOnUIDispatcher()
                .Subscribe(this.Rejected);
            conferenceFeature.LibFatalError
                .ObserveOnUIDispatcher()
                .Subscribe(OnLibFatalError);
            conferenceFeature.AsyncError
                .ObserveOnUIDispatcher()
                .Subscribe(OnAsyncError);
            RXLibVM5.SharingFeature.RemotePointerObjectAdded
                .ObserveOnUIDispatcher()
                .Subscribe(OnRemotePointerObjectAdded);
            // Fires whenever self-sharing becomes false, whatever ended it, and returns the UI to
            // target selection.
            RXLibVM5.SharingFeature.IsShareSomethingSelf
                .Where(x => x != true)
                .Subscribe(_ =>
                {
                    SelfSharingStopped();
                });

            this.IsSharingDesktopEnabled = RXLibVM5.PermissionFeature.IsSharingDesktopEnabled
                  .ToReadOnlyReactiveProperty();

            this.IsSharingApplicationEnabled = RXLibVM5.PermissionFeature.IsSharingApplicationEnabled
                  .ToReadOnlyReactiveProperty();

            // Camera, microphone and speaker are muted at construction, since this mode only
            // shares the screen.
            MuteDevices();

            // All three windows are built up front. The player window must exist before
            // OnMeetingStarted asks it for a draw handle.
            InitializeEntryWindow();
            InitializeSharingTargetSelectorWindow();
            InitializePlayerWindow();
        }

        /// <summary>
        /// Hooks the entry view model start events and shows the entry window. It needs the windows
        /// that the constructor created.
        /// </summary>
        public override void Start()
        {
            m_entryWindowVM.StartSuccessed += OnMeetingStarted;
            m_entryWindowVM.PinCodeReceived += OnPinCodeReceived;
            m_entryWindowVM.VolatileTokenReceived += OnVolatileTokenReceived;
            ChangeState(ApplicationStates.ENTRY);
        }

        /// <summary>
        /// The lock lets only the first caller through, even when a window close and a message box
        /// callback both call Stop.
        /// </summary>
        public override void Stop()
        {
            lock (m_lockObject)
            {
                if (m_nowStopping)
                {
                    return;
                }
                m_nowStopping = true;
            }

            // A joined, busy library is left asynchronously, and Exited then comes from
            // CleanupOnLeaved when a leave or reject handler runs. In every other case the library
            // is stopped locally and Exited is raised at once. For example, a user refused sharing
            // permission was never marked as joined and takes the local branch.
            if (m_isJoinedConference && RXLibVM5.V5Library.IsBusy())
            {
                // 会議から退出する。
                RXLibVM5.V5Library.LeaveConferenceAsync();
            }
            else
            {
                // ローカル完結の処理で退出する。
                RXLibVM5.V5Library.StopLogic();
                RaiseExited();
            }
        }

        public override void ApplyBandWidthSetting()
        {
            // The local bandwidth setting is applied only when the administrator has not fixed it.
            if (RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value == false)
            {
                // 帯域設定を適用する
                RXLibVM5.BandWidthFeature.Apply();
            }
        }

        public override void ApplyMaxNumberOfVideoSetting()
        {
            // The video count limit is skipped when mass video layout is permitted or contact
            // center mode is on.
            if (RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value == false
                && RXLibVM5.ConferenceFeature.IsContactCenterMode.Value == false)
            {
                // 音声のみモードに入るかどうかの判定に影響を与えるため、
                // 映像画素数設定はJoin後に行わなきゃいかん。
                RXLibVM5.VideoLimitationFeature.Apply();
            }
        }

        /// <summary>
        /// Sharing-only mode has no connection info window, so this override does nothing.
        /// </summary>
        public override void ShowConnectionInfoWindow()
        {
            // 特に処理なし
        }

        #region private メソッド
        private void MuteDevices()
        {
            RXLibVM5.V5Library.MuteCamera(true);
            // The log line names only the microphone mute, but the camera and speaker are muted as
            // well.
            Logging.Instance.Log(VM5LoggingBase.Level.TRANSLATION, "[translation][Non Error] SharingOnlyController::MuteDevices() V5Library.MuteMicrophone(true)");
            RXLibVM5.V5Library.MuteMicrophone(true);
            RXLibVM5.V5Library.MuteSpeaker(true);
        }

        private void InitializeEntryWindow()
        {
            m_entryWindowVM = new EntryWindowVM(this.RXLibVM5, this.PersistenceManager);
            m_entryWindow = new EntryWindow(m_entryWindowVM);
            // Closing the entry window ends the whole controller through Stop.
            m_entryWindow.Closed += EntryWindow_Closed;
            // PIN login and start errors let the user retry after a reset. An entry error instead
            // ends the session.
            m_entryWindowVM.PinLoginError += OnPinLoginError;
            m_entryWindowVM.StartError += OnStartError;
            m_entryWindowVM.EntryError += OnEntryError;
        }

        private void InitializeSharingTargetSelectorWindow()
        {
            m_sharingTargetSelectorWindowVM = new SharingTargetSelectorWindowVM(RXLibVM5);
            // Leaving from the selector goes through LeaveConference, the same path the player
            // window uses.
            m_sharingTargetSelectorWindowVM.Leaved += SharingTargetSelectorWindow_OnLeaved;
            m_sharingTargetSelectorWindowVM.SharingStarted += OnSharingStarted;
            m_sharingTargetSelectorWindow = new SharingTargetSelectorWindow(m_sharingTargetSelectorWindowVM);
        }

        private void InitializePlayerWindow()
        {
            m_playerWindowVM = new PlayerWindowVM(RXLibVM5);
            // Stopping from the player returns to target selection, while leaving ends the
            // session.
            m_playerWindowVM.Leaved += PlayerWindow_OnLeaved;
            m_playerWindowVM.SharingStopped += PlayerWindow_OnSharingStopped;
            m_playerWindow = new PlayerWindow(m_playerWindowVM);
        }

        private void EntryWindow_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(0, "[In] EntryWindow_Closed() sender:{0}, eventArgs:{1}", sender, e);
            this.Stop();
            Logging.Instance.Log(0, "[Out] EntryWindow_Closed()");
        }

        private void SharingTargetSelectorWindow_OnLeaved()
        {
            Logging.Instance.Log(0, "[In] OnSharingTargetSelectorWindowLeaved()");
            LeaveConference();
            Logging.Instance.Log(0, "[Out] OnSharingTargetSelectorWindowLeaved()");
        }

        private void PlayerWindow_OnLeaved()
        {
            Logging.Instance.Log(0, "[In] OnPlayerWindowLeaved()");
            LeaveConference();
            Logging.Instance.Log(0, "[Out] OnPlayerWindowLeaved()");
        }

        /// <summary>
        /// The state change comes first so that every window is hidden before Stop starts the leave
        /// or the local exit.
        /// </summary>
        private void LeaveConference()
        {
            ChangeState(ApplicationStates.LEAVING);
            Stop();
        }

        private void PlayerWindow_OnSharingStopped()
        {
            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);
        }

        /// <summary>
        /// All three windows are updated on every change, so a window left visible by the previous
        /// state is always hidden or shown again.
        /// </summary>
        private void ChangeState(ApplicationStates state)
        {
            var subWindowActivity = subWindowActivityTable[state];
            ChangeEntryWindowActivate(subWindowActivity.EntryWindowActivity);
            ChangeSharingTargetSelectorWindowActivity(subWindowActivity.SharingTargetSelectorWindowActivity);
            ChangePlayerWindowActivity(subWindowActivity.PlayerWindowActivity);
        }

        /// <summary>
        /// An activity is compared with the static instances by reference. ACTIVE shows and brings
        /// the window forward, and DISACTIVE hides it.
        /// </summary>
        private void ChangeEntryWindowActivate(EntryWindowActivities activity)
        {
            if (activity == EntryWindowActivities.ACTIVE)
            {
                m_entryWindow.Show();
                m_entryWindow.Activate();
            }
            else if (activity == EntryWindowActivities.DISACTIVE)
            {
                m_entryWindow.Hide();
            }
        }

        private void ChangeSharingTargetSelectorWindowActivity(SharingTargetSelectorWindowActivities activity)
        {
            if (activity == SharingTargetSelectorWindowActivities.ACTIVE)
            {
                m_sharingTargetSelectorWindow.Show();
                m_sharingTargetSelectorWindow.Activate();

                // This runs after Show, because WindowInteropHelper gives a real handle only once
                // the window has been created. Without the exclusion, the selector itself could
                // show up in the shared image.
                if (this.sharingExcludeRegistered == false)
                {
                    RXLibVM5.SharingFeature.AddSharingExclude(new WindowInteropHelper(m_sharingTargetSelectorWindow).Handle);
                    this.sharingExcludeRegistered = true;
                }

                // The share list is rebuilt every time the selector is activated, so windows
                // opened while sharing appear when the user comes back.
                m_sharingTargetSelectorWindowVM.UpdateShareList();
            }
            else if (activity == SharingTargetSelectorWindowActivities.DISACTIVE)
            {
                m_sharingTargetSelectorWindow.Hide();
            }
        }

        private void ChangePlayerWindowActivity(PlayerWindowActivities activity)
        {
            if (activity == PlayerWindowActivities.ACTIVE)
            {
                m_playerWindow.Show();
                m_playerWindow.Activate();
            }
            else if (activity == PlayerWindowActivities.DISACTIVE)
            {
                m_playerWindow.Hide();
            }
        }

        /// <summary>
        /// Passes the code to the crash reporter so that later crash reports carry the current PIN
        /// code.
        /// </summary>
        private void OnPinCodeReceived(string pinCode)
        {
            this.RaiseCrashReportCodeChangeRequested(CodeType.PinCode, pinCode);
        }

        private void OnVolatileTokenReceived(string token)
        {
            this.RaiseCrashReportCodeChangeRequested(CodeType.VolatileToken, token);
        }

        /// <summary>
        /// Order matters here. The display name is stored for OnSessionLinked, the proxy is applied
        /// before the library starts, and the sharing-only join extension is set before
        /// BeginSession, whose success arrives later as SessionLinked.
        /// </summary>
        private void OnMeetingStarted(EntryWindowVM.StartInfo startInfo)
        {
            m_displayName = startInfo.DisplayName;

            // The player window handle becomes the library draw target, so remote video and shares
            // render into that window.
            IntPtr vidyoDrawWndHdl = m_playerWindow.GetWindowHandleForVidyo();

            new WebProxyManager(RXLibVM5.V5Library, this.PersistenceManager).Apply();
            RXLibVM5.V5Library.StartLogic(vidyoDrawWndHdl, default(libv5liteWrapper.Rect), null, VidyoRootCertWorkFolder);

            RXLibVM5.V5Library.SetJoinConferenceExtention(V5JoinConferenceExtention_tag.V5JOIN_CONFERENCE_EXTENTION_SHARING_ONLY);
            RXLibVM5.V5Library.BeginSession(GetEvsatorPortalUrl(startInfo.PortalURL), startInfo.Token, GetVersionString(), RXLibVM5.PersistenceManager.GetUUID());
            ApplyBandWidthSetting();
            ApplyMaxNumberOfVideoSetting();
        }

        private void OnPinLoginError(string errorCode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "SharingOnlyController#OnPinLoginError errorCode : {0}", errorCode);
            MessageInfo messageInfo = PinLoginErrorMessage.GetErrorMessageInfo(errorCode);
            var messageBoxContext = m_entryWindow.ShowMessageBox(messageInfo.Message, messageInfo.Title, MessageBoxButtons.OK);
            // The entry view model is reset only after the user dismisses the message, so the
            // entry form returns after the error has been read.
            messageBoxContext.OnClosed += (IPopupContext context) =>
            {
                m_entryWindowVM.Reset();
            };
        }

        private void OnStartError(string errorCode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "SharingOnlyController#OnStartError errorCode : {0}", errorCode);
            var errorTitle = V5LiteCommon.Properties.Resources.LABEL_ERROR;
            var messageContext = m_entryWindow.ShowMessageBox(
                string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, errorCode), errorTitle, MessageBoxButtons.OK);
            messageContext.OnClosed += (IPopupContext context) =>
            {
                m_entryWindowVM.Reset();
            };
        }

        private void OnEntryError(Exception e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRANSLATION, "SharingOnlyController#OnEntryError : {0}", e);

            // エラーメッセージ表示して終了
            var messageContext = m_entryWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, V5LiteCommon.Properties.Resources.LABEL_ERROR, MessageBoxButtons.OK);
            // A communication failure with the conference server ends the controller once the
            // message is closed.
            messageContext.OnClosed += (IPopupContext context) =>
            {
                Stop();
            };
        }

        #region vm5イベント処理
        private void OnSessionLinked(SessionLinkedArgs args)
        {
            Logging.Instance.Log(0, "OnSessionLinked()");
            // The display name comes from OnMeetingStarted. The success or failure of this join
            // returns as JoinedConference or JoinConferenceFailed.
            RXLibVM5.ConferenceFeature.JoinConference(m_displayName, null, SharingFeatureBase.SharingAPIType.Old);
        }

        private void OnBeginSessionFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(0, "OnBeginSessionFailed()");
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OnBeginSessionFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            MessageInfo messageInfo = BeginSessionFailedErrorMessage.GetMessageInfo(errorInfo);
            var messageContext = m_entryWindow.ShowMessageBox(messageInfo.Message, messageInfo.Title, MessageBoxButtons.OK);
            // A session that failed to begin cannot be retried here, so the controller stops after
            // the message.
            messageContext.OnClosed += (IPopupContext context) =>
            {
                Stop();
            };
        }

        private void OnVersionUnmatched(string requireVersion)
        {
            Logging.Instance.Log(0, "[In] OnVersionUnmatched()");
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] OnVersionUnmatched() requireVersion={0}", requireVersion);

            var title = V5LiteCommon.Properties.Resources.LABEL_ERROR;
            var message = string.Format(V5LiteCommon.Properties.Resources.LABEL_REQUIRED_APP_VERSION, requireVersion);
            var messageContext = m_entryWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            // A version mismatch ends the controller once the user has seen the required version.
            messageContext.OnClosed += (IPopupContext context) =>
            {
                Stop();
            };
        }

        /// <summary>
        /// The join is rejected only when desktop and application sharing are both disabled. If
        /// either one is allowed, the user reaches target selection.
        /// </summary>
        private void OnJoinedConference(V5ConferenceInfoCli conferenceInfo)
        {
            // 権限があるかどうか"IsSharingDesktopEnabled"と"IsSharingApplicationEnabled"で判定する
            if (IsSharingDesktopEnabled.Value == false && IsSharingApplicationEnabled.Value == false)
            {
                // システムのシェア権限がなく、共有できない場合はエラーメッセージを出して退出する
                // エラーメッセージを表示し、離席する
                var messageContext = m_entryWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_MESSAGE, V5LiteCommon.Properties.Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_TITLE, MessageBoxButtons.OK);
                messageContext.OnClosed += (IPopupContext context) =>
                    {
                        // m_isJoinedConference is still false here, so Stop takes the local branch
                        // and raises Exited directly.
                        Stop();
                    };
                return;
            }

            m_isJoinedConference = true;

            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);
        }

        private void OnJoinConferenceFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OnJoinConferenceFailed() category={0} reason={1}",
                errorInfo.category, errorInfo.reason);

            // The check runs before the message lookup, so no message info is built for this
            // reason.
            if ((int)errorInfo.reason == IgnoredJoinFailureReason)
            {
                return;
            }

            var messageInfo = JoinConferenceErrorMessage.GetMessageInfo(errorInfo);

            // The reason decides the outcome. A wrong conference ID or guest PIN resets entry
            // after a message. A wrong or missing conference PIN reopens the password popup after
            // a message. Guest PIN B and host PIN failures reopen the popup with no message. Any
            // other reason shows a message and then stops.
            switch (errorInfo.reason)
            {
                // 会議コード、会議パスワード関連のエラーはコード入力画面に遷移する
                // (会議コード入力状態 or 会議パスワード入力状態)
                case V5ErrorReason_tag.V5ERRREASON_WRONG_CONFERENCE_ID:
                case V5ErrorReason_tag.V5ERRREASON_WRONG_GUEST_PIN:
                    // エラーメッセージ表示 → 会議コード入力
                    var messageContextWrongConfID = m_entryWindow.ShowMessageBox(messageInfo.Message, messageInfo.Title, MessageBoxButtons.OK);
                    messageContextWrongConfID.OnClosed += (IPopupContext context) =>
                    {
                        m_entryWindowVM.Reset();
                    };
                    break;
                // パスワードエラーはパスワード画面遷移中にしか発生しない
                case V5ErrorReason_tag.V5ERRREASON_WRONG_CONFERENCE_PIN:
                case V5ErrorReason_tag.V5ERRREASON_MISSING_CONFERENCE_PIN:
                    // If the entry window is hidden, the password step is not in progress, so the
                    // error is dropped without a message.
                    if (m_entryWindow.Visibility == System.Windows.Visibility.Hidden)
                    {
                        // なぜかパスワード画面に遷移中じゃないのにこのエラーが返ってきた場合は無視する。
                        break;
                    }

                    // エラーメッセージを表示し、パスワード画面を表示する
                    var messageConterxtWrongPassword = m_entryWindow.ShowMessageBox(messageInfo.Message, messageInfo.Title, MessageBoxButtons.OK);
                    messageConterxtWrongPassword.OnClosed += (IPopupContext context) =>
                    {
                        m_entryWindow.ShowPasswordPopup();
                    };
                    break;
                case V5ErrorReason_tag.V5ERRREASON_WRONG_GUEST_PIN_B:
                case V5ErrorReason_tag.V5ERRREASON_WRONG_HOST_PIN:
                    // ゲストPINによる認証が完了していない状態でロビーでの認証が失敗した場合の処理
                    if (m_entryWindow.Visibility != System.Windows.Visibility.Hidden)
                    {
                        // パスワード入力状態ならパスワード入力をし直させる
                        m_entryWindow.ShowPasswordPopup();
                    }
                    break;
                // 上記以降のエラーは会議接続中ではないのですべてタイトルとメッセージ表示で終了する
                default:
                    // エラーメッセージを表示して離席終了する
                    var messageContext = m_entryWindow.ShowMessageBox(messageInfo.Message, messageInfo.Title, MessageBoxButtons.OK);
                    messageContext.OnClosed += (IPopupContext context) =>
                    {
                        Stop();
                    };
                    break;
            }
        }

        private void OnSharingStarted()
        {
            // The player open and close toggle is cleared before the player window is shown for
            // the new share.
            m_playerWindowVM.IsOpenCloseButtonChecked = false;

            ChangeState(ApplicationStates.SHARING);
        }

        // インスタンス外からの共有停止の場合は、本処理実行
        private void SelfSharingStopped()
        {
            Logging.Instance.Log(0, "[In] SelfSharingStopped()");
            ChangeState(ApplicationStates.SHARING_TARGET_SELECTING);
            Logging.Instance.Log(0, "[Out] SelfSharingStopped()");
        }

        /// <summary>
        /// A normal leave needs no message and goes straight to cleanup and Exited.
        /// </summary>
        private void LeftNormaly(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(0, "LeftNormaly");
            this.CleanupOnLeaved();
        }

        private void LeftAbnormally(V5ErrorInfoCli errorInfo)
        {
            MessageInfo messageInfo = LeavedConferenceErrorMessage.GetMessageInfo(errorInfo);
            var title = messageInfo.Title;
            var message = messageInfo.Message;
            // The message is shown on the selector window, and cleanup waits until the user closes
            // it.
            var messageContext = m_sharingTargetSelectorWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            messageContext.OnClosed += (IPopupContext context) =>
            {
                CleanupOnLeaved();
            };
        }

        private void Rejected(RejectedArgs args)
        {
            var title = V5LiteCommon.Properties.Resources.LABEL_FORCE_EXIT;
            // The display name of whoever removed the user is passed through the conference
            // converter before it is formatted into the message.
            var rejecterName = RXLibVM5.ConferenceFeature.DisplayNameConverter(args.Rejecter.Value.displayName);
            var message = string.Format(V5LiteCommon.Properties.Resources.LABEL_REJECTED_FORCE_EXIT, rejecterName);
            var messageContext = m_sharingTargetSelectorWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            messageContext.OnClosed += (IPopupContext context) =>
            {
                CleanupOnLeaved();
            };
        }

        /// <summary>
        /// ID=20262の修正でSharingOnlyControllerもスクリーンセーバーストッパーを起動させているので、
        /// 終了時に止めるように修正
        /// </summary>
        private void CleanupOnLeaved()
        {
            // Stops the library, then the screen saver stopper, and raises Exited last, so
            // listeners see the controller exit only after both have stopped.
            RXLibVM5.V5Library.StopLogic();
            this.ScreenSaverStopper.Stop();
            RaiseExited();
        }

        /// <summary>
        /// Fatal library errors are only logged, with no message box and no Stop.
        /// </summary>
        private void OnLibFatalError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OnLibFatalError() category={0} reason={1}",
                errorInfo.category, errorInfo.reason);

            var messageInfo = LibFatalErrorMessage.GetMessageInfo(errorInfo);
            var consoleMessage = string.Format("OnLibFatalError:{0}", messageInfo.Message);
            Logging.Instance.Log(VM5LoggingBase.Level.TRANSLATION, consoleMessage);
            Logging.Instance.Log(0, "[Out] OnLibFatalError()");
        }

        /// <summary>
        /// Asynchronous errors are likewise only written to the log, and the UI state does not
        /// change.
        /// </summary>
        private void OnAsyncError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "OnAsyncError() category={0} reason={1}",
                errorInfo.category, errorInfo.reason);

            var messageInfo = AsyncErrorMessage.GetMessageInfo(errorInfo);
            var consoleMessage = string.Format("OnAsyncError:{0}", messageInfo.Message);
            Logging.Instance.Log(VM5LoggingBase.Level.TRANSLATION, consoleMessage);
        }

        /// <summary>
        /// Builds a DrawingPointerVM from the library and the new remote pointer. The handler keeps
        /// no reference to it.
        /// </summary>
        private void OnRemotePointerObjectAdded(libv5liteWrapper.V5RemotePointer pointer)
        {
            Logging.Instance.Log(0, "[In] OnRemotePointerObjectAdded()");

            DrawingPointerVM drawingPointerVM = new DrawingPointerVM(RXLibVM5, pointer);

            Logging.Instance.Log(0, "[Out] OnRemotePointerObjectAdded()");
        }
        #endregion
        #endregion
    }
}
