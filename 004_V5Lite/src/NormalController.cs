/*
 * Drives one conference run from session start to exit. The constructor subscribes UI-thread
 * handlers to the library's conference, sharing and error streams, and builds the main window and
 * the room entry window; Start then begins the session, and the handlers react to each stage as
 * its events arrive. The entry method in the connection info splits most stages in two. One path
 * joins at once with a prepared name and, on error, shows a blocking message box and shuts down.
 * The other path fills in the entry window and shows errors inside it. Failed starts end in
 * ExecuteWhenJoinConferenceFailed and leaves after a join end in ExecuteWhenLeftConference; both
 * store camera, microphone and speaker choices by device name so a later run can find them again.
 */
using System;
using System.Linq;
using V5Lite;
using V5Lite.Models;
using V5Lite.Multiview;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using VidyoV5.Config;
using VidyoV5;
using vrms5cli;
using libv5wb;
using libv5liteWrapper;
using V5Lite.Ime;
using V5Lite.Translation;
using V5Lite.Portal.API;
using V5Lite.Preferences;
using System.Net.Http;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.Windows;
using V5LiteCommon;
using V5Lite.Controls.Popups.Common;
using System.Windows.Interop;
using V5Lite.Controls;
using V5Lite.Layout;
using System.Security.Cryptography;
using System.Runtime.Remoting.Messaging;
using System.Windows.Threading;
using Microsoft.CSharp.RuntimeBinder;
using V5LiteCommon.AvatarImage;
using V5LiteRXConnection;
using System.ServiceModel;
using System.Windows.Media.Animation;
using NamedPipeWrapper;
using System.Management;
using V5Lite.Preference;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using V5Lite.Reception;


namespace V5Lite
{
    /// <summary>
    /// The Controller overrides are the only public members. The private methods below are reached
    /// from Start, from the constructor's subscriptions and from window events, and all of them run
    /// on the UI thread.
    /// </summary>
    class NormalController : Controller
    {
        MainWindow m_mainWindow;
        /// <summary>
        /// Kept so that OnSessionLinked can replace the window title with the application name from
        /// the session's app data.
        /// </summary>
        MainWindowVM m_mainWindowVM;
        /// <summary>
        /// Created once in the constructor and reused for the whole run. Hiding leaves the window
        /// alive, and ShowConferenceRoomEnterWindow shows it again. Only its Closed event ends the
        /// run directly, through Stop.
        /// </summary>
        ConferenceRoomEnterWindow m_ConferenceRoomEnterWindow;
        ConferenceRoomEnterWindowVM m_ConferenceRoomEnterWindowVM;
        V5ChatEventSinkCli m_v5ChatEventSinkCli;
        V5DeviceEventSinkCli m_v5DeviceEventSink;
        VM5VoiceTranslationEventSinkCli m_vm5VoiceTranslationEventSinkCli;
        /// <summary>
        /// Built once against the library. OnSessionLinked refreshes it each time a session is
        /// linked, so its language codes follow the current session.
        /// </summary>
        TranslationLanguageCodeMaster m_translationLanguageCodeMaster;
        /// <summary>
        /// Set to true only in OnJoinedConference. Stop reads it to choose between an asynchronous
        /// leave (joined) and stopping the library logic at once (not joined).
        /// </summary>
        bool m_isJoinedConference = false;
        /// <summary>
        /// Supplied by the caller and read throughout. EntryMethod picks the skip path in nearly
        /// every handler, and PortalURI, Token, Password and DefaultDisplayName feed the session
        /// start and the join.
        /// </summary>
        ResidentApplicationProxy.ConferenceConnectionInfo m_conferenceConnectionInfo;
        /// <summary>
        /// At most one status window is tracked. ShowConnectionInfoWindow closes any previous one
        /// before making a new one.
        /// </summary>
        ConnectionStatusWindow m_connectionStatusWindow;
        /// <summary>
        /// Overwritten by every RejecterReceived event and read by the forced-leave branch of
        /// OnLeftAbnormally. It stays null until the first such event arrives.
        /// </summary>
        string m_lastRejecterDisplayName;

        /// <summary>
        /// Wires everything without starting the session itself. BeginSession is only called from
        /// Start, so every subscription below is already in place before the first session event
        /// can arrive.
        /// </summary>
        public NormalController(ResidentApplicationProxy.ConferenceConnectionInfo info)
            : base()
        {
            // Must run first, because every following statement reads RXLibVM5 or one of its
            // features.
            InitializeRXLibVM5();
            m_conferenceConnectionInfo = info;
            // Every subscription goes through ObserveOnUIDispatcher. The handlers therefore run on
            // the WPF UI thread and can create, show and hide windows without dispatching on their
            // own.
            RXLibVM5.ConferenceFeature.InviteMailIsSent.ObserveOnUIDispatcher()
                .Subscribe(OnInviteMailIsSent);
            RXLibVM5.ConferenceFeature.LibFatalError.ObserveOnUIDispatcher()
                .Subscribe(OnLibFatalError);
            RXLibVM5.ConferenceFeature.AsyncError.ObserveOnUIDispatcher()
                .Subscribe(OnAsyncError);
            // This subscription only remembers the rejecter's display name. The forced-leave
            // branch of OnLeftAbnormally formats it into its message later.
            RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RejecterReceived.ObserveOnUIDispatcher()
                .Subscribe(x => m_lastRejecterDisplayName = x.displayName);
            {
                // The surrounding braces only limit the scope of the local feature variable.
                var sharingFeature = RXLibVM5.SharingFeature;
                sharingFeature.RemotePointerObjectAdded.ObserveOnUIDispatcher()
                    .Subscribe(OnRemotePointerObjectAdded);
            }
            {
                var confFeature = RXLibVM5.ConferenceFeature;
                // The session arguments carry their payloads in Value properties. They are
                // unwrapped here so that OnSessionLinked receives the plain user and app data.
                confFeature.SessionLinked.ObserveOnUIDispatcher()
                    .Subscribe(args => OnSessionLinked(args.UserData.Value, args.AppData.Value));
                confFeature.VersionUnmatched.ObserveOnUIDispatcher()
                    .Subscribe(OnVersionUnmatched);
                // A failed session start, a version mismatch and a failed join all end the run
                // unless the join handler treats the reason as recoverable.
                confFeature.BeginSessionFailed.ObserveOnUIDispatcher()
                    .Subscribe(OnBeginSessionFailed);
                confFeature.JoinConferenceFailed.ObserveOnUIDispatcher()
                    .Subscribe(OnJoinConferenceFailed);
                // The JoinedConference payload is discarded. OnJoinedConference reads the
                // participants and flags it needs directly from the conference feature.
                confFeature.JoinedConference.ObserveOnUIDispatcher()
                    .Subscribe(__ => OnJoinedConference());
                // A normal leave, an abnormal leave and a rejection all reach
                // ExecuteWhenLeftConference: a normal leave at once, the other two after the user
                // presses OK on a message box.
                confFeature.LeftNormally.ObserveOnUIDispatcher()
                    .Subscribe(OnLeftNormally);
                confFeature.LeftAbnormally.ObserveOnUIDispatcher()
                    .Subscribe(OnLeftAbnormally);

                confFeature.Rejected.ObserveOnUIDispatcher()
                    .Subscribe(OnRejected);
                // Kept separate from the left events above. Its handler only reports the leave to
                // the portal and changes no UI.
                confFeature.LeavedConference.ObserveOnUIDispatcher()
                    .Subscribe(OnLeavedConference);
            }
            m_v5ChatEventSinkCli = new V5ChatEventSinkCli();
            // Unlike the other two sinks, this one is given the application's UI dispatcher.
            m_v5DeviceEventSink = new V5DeviceEventSinkCli(System.Windows.Application.Current.Dispatcher);
            m_vm5VoiceTranslationEventSinkCli = new VM5VoiceTranslationEventSinkCli();

            m_translationLanguageCodeMaster = new TranslationLanguageCodeMaster(RXLibVM5);

            // One coordinator instance is shared by the main window view model, the main window
            // and the whiteboard model set up at the end of the constructor.
            Coordinator coordinator = new Coordinator();

            m_mainWindowVM = new MainWindowVM(RXLibVM5, coordinator);
            m_mainWindow = new MainWindow(RXLibVM5, m_mainWindowVM, coordinator, PersistenceManager, m_translationLanguageCodeMaster);
            // Lets the main window end the run through the same exit path as a normal leave.
            m_mainWindow.OnClosingAfterForcedToLeaveConferenceEvent += OnClosingAfterForcedToLeaveConference;
            // The main window is shown before its handle is read for the sharing exclusion below.
            // WindowInteropHelper.Handle stays zero until the window's native source exists, which
            // Show creates.
            m_mainWindow.Show();

            
            
            // The entry window is built here but not shown. JoinConference shows it later unless
            // the entry method skips it.
            m_ConferenceRoomEnterWindow = new ConferenceRoomEnterWindow(RXLibVM5, PersistenceManager);
            m_ConferenceRoomEnterWindowVM = new ConferenceRoomEnterWindowVM(RXLibVM5);
            m_ConferenceRoomEnterWindow.DataContext = m_ConferenceRoomEnterWindowVM;
            m_ConferenceRoomEnterWindow.Initialize();

            // Both handlers store the device state. The Closed handler also calls Stop, so closing
            // the entry window ends the run.
            m_ConferenceRoomEnterWindow.IsVisibleChanged += ConferenceRoomEnterWindow_IsVisibleChanged;
            m_ConferenceRoomEnterWindow.Closed += ConferenceRoomEnterWindow_Closed;

            // Registers the main window's native handle as an exclusion, so the main window itself
            // does not appear in screen-sharing output.
            RXLibVM5.SharingFeature.AddSharingExclude((new WindowInteropHelper(m_mainWindow)).Handle);
            // Gives the whiteboard model the same layout coordinator that the main window and its
            // view model use.
            RXLibVM5.WhiteboardFeature.WhiteboardModel.SetLayoutCoordinator(coordinator);
        }
        /// <summary>
        /// Switches crash reports to this mode's code, carrying the session token, before any join
        /// work starts. It then runs the join sequence, which returns once BeginSession has been
        /// issued; the outcome arrives later through the session handlers.
        /// </summary>
        public override void Start()
        {
            RaiseCrashReportCodeChangeRequested(V5LiteCommon.CrashReporter.CodeType.RX005, m_conferenceConnectionInfo.Token);
            JoinConference(m_conferenceConnectionInfo);
        }
        /// <summary>
        /// Two exit paths, depending on whether OnJoinedConference has run. Once joined, only the
        /// asynchronous leave is requested and the method returns without raising Exited; in this
        /// class, Exited after a join is raised by ExecuteWhenLeftConference. Before a join, the
        /// library logic is stopped at once and Exited is raised here.
        /// </summary>
        public override void Stop()
        {
            if (m_isJoinedConference)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.LeaveConferenceAsync");
                RXLibVM5.V5Library.LeaveConferenceAsync();
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.LeaveConferenceAsync");
                return;
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.StopLogic");
            RXLibVM5.V5Library.StopLogic();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.StopLogic");
            // Reached only on the not-joined path.
            RaiseExited();
        }
        /// <summary>
        /// Skipped when the administrator has fixed the bandwidth. In that state OnJoinedConference
        /// raises BandWidthSpecified instead, so for a given flag value exactly one of the two
        /// happens.
        /// </summary>
        public override void ApplyBandWidthSetting()
        {
            if (RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value == false)
            {
                RXLibVM5.BandWidthFeature.Apply();
            }
        }
        /// <summary>
        /// The user's video limit is applied only when mass video layout permission and
        /// contact-center mode are both false. This is the exact negation of the condition that
        /// raises CannotChangeMaxNumberOfVideo in OnJoinedConference. With both false the limit is
        /// applied; if either is true, the notification fires instead.
        /// </summary>
        public override void ApplyMaxNumberOfVideoSetting()
        {
            if ((RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value == false) &&
                (RXLibVM5.ConferenceFeature.IsContactCenterMode.Value == false))
            {
                RXLibVM5.VideoLimitationFeature.Apply();
            }
        }

        /// <summary>
        /// Replaces rather than reuses. An open status window is closed and dropped, then a fresh
        /// one with a new view model over the library is made visible.
        /// </summary>
        public override void ShowConnectionInfoWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] ShowConnectionInfoWindow()");

            if (m_connectionStatusWindow != null)
            {
                m_connectionStatusWindow.Close();
                m_connectionStatusWindow = null;
            }
            m_connectionStatusWindow = new ConnectionStatusWindow();
            m_connectionStatusWindow.DataContext = new ConnectionStatusWindowVM(RXLibVM5.V5Library);
            m_connectionStatusWindow.Visibility = Visibility.Visible;

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ShowConnectionInfoWindow()");
        }


        /// <summary>
        /// WPF raises IsVisibleChanged on both transitions. Device state is therefore written both
        /// when the entry window appears and when it is hidden, including the hide done by
        /// HideConferenceRoomEnterWindow.
        /// </summary>
        void ConferenceRoomEnterWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[In] ConferenceRoomEnterWindow_IsVisibleChanged()");

            //ミュート状態を永続化する
            this.DeviceSettingWriteRegistory();

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ConferenceRoomEnterWindow_IsVisibleChanged()");
        }

        /// <summary>
        /// The state is stored before Stop, which stops the library logic when no join has happened
        /// yet.
        /// </summary>
        void ConferenceRoomEnterWindow_Closed(object sender, EventArgs e)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[In] ConferenceRoomEnterWindow_Closed() sender:{0}, eventArgs:{1}", sender, e);

            //ミュート状態を永続化する
            this.DeviceSettingWriteRegistory();
            Stop();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ConferenceRoomEnterWindow_Closed()");
        }

        /// <summary>
        /// Initialize runs again before every show, as it did once in the constructor. Activate
        /// then brings the window to the foreground.
        /// </summary>
        void ShowConferenceRoomEnterWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] ShowConferenceRoomEnterWindow()");

            m_ConferenceRoomEnterWindow.Initialize();
            m_ConferenceRoomEnterWindow.Show();
            m_ConferenceRoomEnterWindow.Activate();

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ShowConferenceRoomEnterWindow()");
        }

        /// <summary>
        /// The window is set to Hidden rather than closed. It stays reusable, and its Closed
        /// handler, which would call Stop, does not run. Hiding a visible window also raises
        /// IsVisibleChanged, which writes the device state once more.
        /// </summary>
        void HideConferenceRoomEnterWindow()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] HideConferenceRoomEnterWindow()");

            //ミュート状態を永続化する
            this.DeviceSettingWriteRegistory();

            m_ConferenceRoomEnterWindow.Visibility = System.Windows.Visibility.Hidden;

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] HideConferenceRoomEnterWindow()");
        }

        /// <summary>
        /// Raised by the main window. Takes the same exit path as a normal leave.
        /// </summary>
        void OnClosingAfterForcedToLeaveConference()
        {
            ExecuteWhenLeftConference();
        }

        /// <summary>
        /// Runs in a fixed order: proxy settings first, then the library logic is started, then
        /// devices are prepared for the chosen entry method, and only then is the session begun.
        /// The outcome comes back through OnSessionLinked, OnVersionUnmatched or
        /// OnBeginSessionFailed.
        /// </summary>
        void JoinConference(ResidentApplicationProxy.ConferenceConnectionInfo info)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] JoinConference() ServerURL: {0}, EntryMethod: {1}", info.PortalURI, info.EntryMethod);
            var webProxyManager = new Preferences.WebProxyManager(RXLibVM5.V5Library, RXLibVM5.V5WBLibrary, RXLibVM5.WBPageFileDownloader, PersistenceManager);
            // The proxy manager is given the conference library, the whiteboard library and the
            // page downloader. All three get the same proxy settings before StartLogic and
            // BeginSession run.
            webProxyManager.Apply();

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.StartLogic");
            RXLibVM5.V5Library.StartLogic(IntPtr.Zero, new libv5liteWrapper.Rect(), null, VidyoRootCertWorkFolder, "SOFTWARE\\EvsaTor\\vrms\\vrms5lite");
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.StartLogic");

            // The skip path ignores saved settings: it unmutes everything and takes the first
            // device of each kind. The other path restores the saved mute states and devices by
            // name, then shows the entry window.
            if (info.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
            {
                InitializeDevices();
            }
            else
            {
                DeviceSettingReadRegistory();
                ShowConferenceRoomEnterWindow();
            }

            // Derives the session URL from the PortalURI in the connection info.
            string portalURL = GetEvsatorPortalUrl(info.PortalURI);

            // Sends the version string with the session request. A version the session does not
            // accept comes back through OnVersionUnmatched.
            RXLibVM5.ConferenceFeature.BeginSession(portalURL, info.Token, GetVersionString());

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] JoinConference()");
        }

        /// <summary>
        /// Used only on the skip path. Each kind is unmuted, and device 0 is selected only when the
        /// library reports at least one device of that kind. With zero cameras, for example, the
        /// camera is unmuted but SetConf is never called for video.
        /// </summary>
        void InitializeDevices()
        {
            RXLibVM5.V5Library.MuteCamera(false);
            if (RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO) > 0)
            {
                RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO, 0);
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, "[translation][Non Error] NormalController::InitializeDevices() V5Library.MuteMicrophone(false)");
            // The microphone step is also logged at the translation level.
            RXLibVM5.V5Library.MuteMicrophone(false);
            if (RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN) > 0)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, "[translation][Non Error] NormalController::InitializeDevices() V5Library.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", 0);
                RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN, 0);
            }

            RXLibVM5.V5Library.MuteSpeaker(false);
            if (RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT) > 0)
            {
                RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT, 0);
            }
        }

        /// <summary>
        /// In skip mode this is where the join happens, using the prepared name and the hashed
        /// password. Otherwise the entry window is primed and the join starts from there. On every
        /// path the title update and the language-code refresh at the end still run, even after an
        /// empty-name error.
        /// </summary>
        void OnSessionLinked(V5WebAPIUserDataCli userData, V5WebAPIAppDataCli appData)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[In] OnSessionLinked()");

            // The portal's name is used if present, otherwise the default from the connection
            // info. The result is null when both are blank.
            string displayName = PrepareDisplayName(userData.displayName, m_conferenceConnectionInfo.DefaultDisplayName);
            if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
            {
                // In skip mode there is no window in which to ask for a name, so a blank name ends
                // the run with an error box.
                if (string.IsNullOrWhiteSpace(displayName))
                {
                    ShowEnterRoomErrorMessageBoxAndShutdown(V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                }
                else
                {
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Call] RXLibVM5.ConferenceFeature.JoinConference");
                    // The password from the connection info is passed through HashGenerator before
                    // it is sent. The join result comes back through OnJoinedConference or
                    // OnJoinConferenceFailed.
                    RXLibVM5.ConferenceFeature.JoinConference(displayName, (new HashGenerator(200, 500)).Generate(m_conferenceConnectionInfo.Password), Models.SharingFeatureBase.SharingAPIType.Auto);
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Return] RXLibVM5.ConferenceFeature.JoinConference");
                    m_mainWindow.OnSessionLinked(userData, appData);
                }
            }
            else
            {
                // This can assign null when neither source has a usable name.
                m_ConferenceRoomEnterWindowVM.DisplayName.Value = displayName;
                m_ConferenceRoomEnterWindow.OnSessionLinked(userData, appData);
                m_mainWindow.OnSessionLinked(userData, appData);
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[Out] OnSessionLinked()");
            }

            // An empty application name leaves the current window title unchanged.
            if (appData.applicationName != string.Empty)
            {
                this.m_mainWindowVM.WindowTitle = appData.applicationName;
            }
            this.m_translationLanguageCodeMaster.Refresh();

        }

        /// <summary>
        /// Returns the first of the two names that is not null, empty or whitespace. Example: name
        /// " " with default "Room A" gives "Room A"; name "Desk" gives "Desk" whatever the default
        /// is; two blanks give null.
        /// </summary>
        string PrepareDisplayName(string name, string defaultName)
        {
            if (string.IsNullOrWhiteSpace(name) == false)
            {
                return name;
            }
            else if (string.IsNullOrWhiteSpace(defaultName) == false)
            {
                return defaultName;
            }
            return null;
        }
        /// <summary>
        /// Reports the failure to the portal, then builds a user message. In skip mode it shows a
        /// blocking box and ends the run. Otherwise it shows the message in the entry window and
        /// ends the run when that box closes.
        /// </summary>
        void OnBeginSessionFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnBeginSessionFailed()");

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "OnBeginSessionFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            // The portal client is built from the connection parameters held by the library, not
            // from the connection info. The event name and the persisted UUID identify the report.
            var portalClient = new V5Lite.Portal.API.Client(RXLibVM5.V5Library.GetConnectionParam().PotalURL, new NetworkPreference(PersistenceManager));
            portalClient.NoticeStatus(RXLibVM5.V5Library.GetConnectionParam().Token, "onBeginSessionFailed", errorInfo, this.PersistenceManager.GetUUID());

            // Builds the same message parts as the other error handlers: an optional status text
            // and an error-code text joined by a space. With an empty status, statusMsg stays
            // empty and errorInfoMsg is the code text followed by a trailing space.
            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(errorInfo.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            string msg = string.Empty;
            // Produces one of three message shapes: the port-limit text alone, the conference-info
            // text with the code details on a second line, or the generic failure text carrying
            // the numeric reason plus the status.
            switch (errorInfo.reason)
            {
                case V5ErrorReason_tag.V5_REASON_SVC_LOCAL_PORT_LIMIT_OVER: // 13100:ポート上限値超過
                    {
                        msg = V5LiteCommon.Properties.Resources.LABEL_ERROR_PORT_LIMIT_OVER;
                    }
                    break;
                case (V5ErrorReason_tag)14000:        // 14000
                case (V5ErrorReason_tag)14010:        // 14010
                case (V5ErrorReason_tag)14020:        // 14020
                case (V5ErrorReason_tag)14030:        // 14030
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
                    }
                    break;
                default:
                    {
                        // The numeric reason is placed into the resource text, and the status text
                        // follows after a space.
                        msg = string.Format(V5LiteCommon.Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
                        msg = string.Format("{0} {1}", msg, statusMsg);
                    }
                    break;
            }
            string title = V5LiteCommon.Properties.Resources.LABEL_ERROR;

            // The run ends on both branches. They differ only in where the message appears and in
            // what triggers the shutdown.
            if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
            {
                ShowEnterRoomErrorMessageBoxAndShutdown(msg, title);
            }
            else
            {
                // ExecuteWhenJoinConferenceFailed is attached to OnClosed, so the run ends when
                // the box closes.
                var messageBox = m_ConferenceRoomEnterWindow.ShowMessageBox(msg, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
                messageBox.OnClosed += __ => ExecuteWhenJoinConferenceFailed();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnBeginSessionFailed()");
        }
        /// <summary>
        /// Handles the session's report that this application version is not accepted. The required
        /// version is shown, and the run ends in the same two ways as for a failed session start.
        /// </summary>
        void OnVersionUnmatched(string requireVersion)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnVersionUnmatched()");

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "[In] OnVersionUnmatched() requireVersion={0}", requireVersion);
            
            string title = V5LiteCommon.Properties.Resources.LABEL_ERROR;
            string msg = string.Format(V5LiteCommon.Properties.Resources.LABEL_REQUIRED_APP_VERSION, requireVersion);

            if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
            {
                ShowEnterRoomErrorMessageBoxAndShutdown(msg, title);
            }
            else
            {
                var messageBox = m_ConferenceRoomEnterWindow.ShowMessageBox(msg, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
                messageBox.OnClosed += __ => ExecuteWhenJoinConferenceFailed();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnVersionUnmatched()");
        }

        /// <summary>
        /// Marks the move into the conference. Settings are applied or their lock is announced, the
        /// screen saver stopper starts, the main window takes focus and the entry window is hidden.
        /// The joined flag is set last, so Stop only switches to the asynchronous leave after all
        /// of this has run.
        /// </summary>
        void OnJoinedConference()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnJoinedConference()");
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "Current Participants");
            // Only logs the participant list present at join time.
            foreach (var paritipant in RXLibVM5.ConferenceFeature.Participants.Value)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, paritipant.ToString());
            }

            // These two calls and the two checks below complement each other. For bandwidth and
            // for the video limit, each state leads either to applying the user setting or to
            // raising the matching notification, never both.
            ApplyBandWidthSetting();
            ApplyMaxNumberOfVideoSetting();

            if (RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value)
            {
                RaiseBandWidthSpecified();
            }

            if (RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value == true ||
                RXLibVM5.ConferenceFeature.IsContactCenterMode.Value == true)
            {
                RaiseCannotChangeMaxNumberOfVideo();
            }

            // Paired with ScreenSaverStopper.Stop in ExecuteWhenLeftConference.
            ScreenSaverStopper.Start();

            m_mainWindow.JoinedConference();
            // The main window is shown, set back to normal size and activated, so it comes to the
            // front as the entry window goes away.
            m_mainWindow.ShowSpecially();
            m_mainWindow.WindowState = WindowState.Normal;
            m_mainWindow.Activate();

            // Hiding also stores the device state through HideConferenceRoomEnterWindow.
            HideConferenceRoomEnterWindow();
            m_isJoinedConference = true;
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnJoinedConference()");
        }

        /// <summary>
        /// Reports the failure to the portal, then sorts the reason into one of three outcomes.
        /// Most reasons are fatal: a message is shown and the run ends. Name and password reasons
        /// are recoverable: the session stays open so the user can retry. The already-joined reason
        /// gets no reaction. Skip mode has no entry window to retry in, so even recoverable reasons
        /// end the run there.
        /// </summary>
        void OnJoinConferenceFailed(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnJoinConferenceFailed()");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "OnJoinConferenceFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            // The portal report is sent before the reason is examined, so every failure is
            // reported, including recoverable ones and the already-joined reason.
            var portalClient = new V5Lite.Portal.API.Client(RXLibVM5.V5Library.GetConnectionParam().PotalURL, new NetworkPreference(PersistenceManager));
            portalClient.NoticeStatus(RXLibVM5.V5Library.GetConnectionParam().Token, "onJoinConferenceFailed", errorInfo, this.PersistenceManager.GetUUID());

            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(errorInfo.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            string msg = string.Empty;
            switch (errorInfo.reason)
            {
                // The fatal cases share one pattern. In skip mode the blocking box ends the run;
                // otherwise ShowEnterRoomErrorMessage is called with failed set to true, so
                // ExecuteWhenJoinConferenceFailed runs when the box closes. Only the resource text
                // chosen for msg changes from case to case.
                case V5ErrorReason_tag.V5_REASON_SVC_AUTHENTICATE_FAILED: // 401:認証エラー
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_CONFERENCE_LOCKED:               // 403:ビデオ会議がロックされている
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_LOCK, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_AUTHENTICATE_FAILED_PRIVATE:     // 404:ビデオ会議IDが不正
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_AUTHENTICATE_FAILED_TEMPORARY:  // 410:一時入室ゲストユーザ不正
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_UNAVAILABLE:                     // 486:満席	
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.LABEL_NO_VACANCY, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_INTERNAL_SERVER:                 // 500:Conference サーバ内ユーザエラー
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CONF_SVR_INTERNAL, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                // Both of these reasons share the already-ended text.
                case V5ErrorReason_tag.V5_REASON_SVC_SESSION_TIME_EXPIRED:            // 600:終了済み
                case V5ErrorReason_tag.V5_REASON_SVC_SESSION_ENDED_TEMPORARY:         // 603:一時入室期限切れ
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CONF_ENDED_ALREADY, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_CLOUD_IDTOKEN_URL_CONNECT_IMPOSSIBLE:  // 11100:サーバ接続不能		
                case V5ErrorReason_tag.V5_REASON_CLOUD_IDTOKEN_URL_RESPONDSE_FAILED:  // 11110:リクエスト失敗		
                case V5ErrorReason_tag.V5_REASON_CLOUD_IDTOKEN_URL_RESPONDSE_MISSMATCH:  // 11120:レスポンス不正		
                case V5ErrorReason_tag.V5_REASON_CLOUD_IDTOKEN_URL_PARAM_INVALID:  // 11130:トークン不正		
                case V5ErrorReason_tag.V5_REASON_CLOUD_IDTOKEN_URL_TOKEN_INVALID:  // 11140:校正済みトークン不正		
                case V5ErrorReason_tag.V5_REASON_SVC_INVALID_REQUEST:  // 13000:サーバ内ネットワークエラー	
                case V5ErrorReason_tag.V5_REASON_SVC_NETWORK_TSVC:  // 13010:request_tsvc 不正	
                case V5ErrorReason_tag.V5_REASON_SVC_NETWORK_IMVSIMID:  // 13020:request_imvsimid 不正
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                // Display-name rejections keep the session open. Failed is false, so nothing ends
                // the run, and closing the box returns the user to name entry so the join can be
                // tried again.
                case V5ErrorReason_tag.V5_REASON_SVC_BAD_DISPLAY_NAME:                // 13030
                case (V5ErrorReason_tag)19130:        // 19130
                    {
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            var message = ShowEnterRoomErrorMessage(V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME, false);
                            message.OnClosed += __ => m_ConferenceRoomEnterWindow.ReEnterDisplayName();
                        }
                    }
                    break;
                // Same recovery as above, with a different text for names the server rejects as
                // invalid.
                case V5ErrorReason_tag.V5_REASON_SVC_INVALID_DISPLAY_NAME:             // 13060
                    {
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(V5LiteCommon.Properties.Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            var message = ShowEnterRoomErrorMessage(V5LiteCommon.Properties.Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED, false);
                            message.OnClosed += __ => m_ConferenceRoomEnterWindow.ReEnterDisplayName();
                        }
                    }
                    break;
                // Nothing is shown while the entry window is hidden. Otherwise the password popup
                // is reopened from the box's OK-click handler rather than from its close.
                case V5ErrorReason_tag.V5_REASON_SVC_BAD_CONFERENCE_PASSWORD_INPUT:    // 13070
                case (V5ErrorReason_tag)13080:        // 13080
                    {
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(V5LiteCommon.Properties.Resources.LABEL_INVALID_PASSWORD, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            if (m_ConferenceRoomEnterWindow.Visibility != Visibility.Hidden)
                            {
                                var message = ShowEnterRoomErrorMessage(V5LiteCommon.Properties.Resources.LABEL_INVALID_PASSWORD, false);
                                message.OnOkClick += new Action(m_ConferenceRoomEnterWindow.ShowPasswordPopup);
                            }
                        }
                    }
                    break;
                // The password popup opens straight away, with no message box. It too is skipped
                // while the entry window is hidden.
                case V5ErrorReason_tag.V5_REASON_SVC_INVALID_CONFERENCE_PASSWORD:      // 13040 13050
                case V5ErrorReason_tag.V5_REASON_SVC_PASSWORD_TIMEOUT:
                    {
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(V5LiteCommon.Properties.Resources.LABEL_INVALID_PASSWORD, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            if (m_ConferenceRoomEnterWindow.Visibility != Visibility.Hidden)
                            {
                                m_ConferenceRoomEnterWindow.ShowPasswordPopup();
                            }
                        }
                    }
                    // Returns instead of breaking, so the closing log line at the end of the
                    // method is skipped for these reasons.
                    return;
                case V5ErrorReason_tag.V5_REASON_SVC_CAPACITY_EXCEEDED:               // 13090
                    {
                        msg = msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_LOCAL_PORT_LIMIT_OVER: // 13100:ポート上限値超過
                    {
                        msg = V5LiteCommon.Properties.Resources.LABEL_ERROR_PORT_LIMIT_OVER;
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_URL_INVALID: // 21000:内部処理の不備
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_URL_FAILED:
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_BAD_RESPONSE:
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_INVALID_DATA:
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_BAD_PROXY:
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_USER_CANCEL: // 21300
                case V5ErrorReason_tag.V5_REASON_BACKEND_SERVER_REGISTRY_FAILED: // 22100
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_INIT_LIB, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_URL_INVALID:              // 23600:検索サーバ URL がおかしい
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_CONNECT_FAILED:           // 23700:検索サーバ 接続失敗
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_CONNECT_REPLY_BAD:        // 23800:検索サーバ 応答エラー
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_STREAM_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_LICENSE_ERROR:            // 23900:ライセンス認証エラー
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_LICENCE_AUTH, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_URL_INVALID: // 31000:MCUサーバへ接続できない(MCU サーバ内部処理不正)
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INVALID_TICKET:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_UNAUTHORIZED:
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_CONNECT_CONF_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INVALID_ADDRESS:             // 31030:会議サーバへ接続できない(MCU 不正指摘)
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_INVALID_CONF_ADDRESS, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INVALID_PROXY:               // 31040:会議サーバへ接続できない(proxy 関係の情報)
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_INVALID_PROXY_INFO, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_BUSY:                        // 31050:会議サーバへ接続に失敗しました
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_BAD_RESPONSE:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_REFUSED:                     // 31110
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_CONNECT_CONF_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_JOIN_FAILED_PRIVATE:         // 31130:入室サブ処理に失敗
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_JOIN_FAILED_TEMPORARY:       // 31160:一時入室ゲストユーザ入室サブ処理に失敗
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_TIMEOUT_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_HTTP_DOWNLOAD_FAILED:        // 31180:サーバへの通信に失敗
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case (V5ErrorReason_tag)41000:// 41000
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_TIMEOUT_SVR, errorInfoMsg);   
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_NO_SOLUTION:                 // 51000:会議サーバ内処理不正
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_MEDIA_NOT_SUPPORTED:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_BAD_REQUEST:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_MCUCOMMOND_FAILED:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_REGISTRY_FAILED:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_MCUCOMMOND_INVALID_RESPONCE:
                    {
                        msg = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_CANT_INIT_LIB, errorInfoMsg);
                        if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                        {
                            ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                        }
                        else
                        {
                            ShowEnterRoomErrorMessage(msg, true);
                        }
                    }
                    break;
                // No message is shown and the run continues for this reason.
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_ALREADY_JOIN:                // 60000
                    break;
                // Reasons not listed above are treated as fatal and use the generic failure text
                // with the numeric reason and the status. Example: reason 99999 with an empty
                // status gives the formatted failure text followed by one space.
                default:
                    msg = string.Format(V5LiteCommon.Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
                    msg = string.Format("{0} {1}", msg, statusMsg);
                    if (m_conferenceConnectionInfo.EntryMethod == ResidentApplicationProxy.ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
                    {
                        ShowEnterRoomErrorMessageBoxAndShutdown(msg, V5LiteCommon.Properties.Resources.LABEL_ERROR);
                    }
                    else
                    {
                        ShowEnterRoomErrorMessage(msg, true);
                    }
                    break;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnJoinConferenceFailed()");
        }

        /// <summary>
        /// Shows the message in the entry window under the error title and returns the box so
        /// callers can attach their own handlers. With failed true, closing the box ends the run
        /// through ExecuteWhenJoinConferenceFailed; with false, the caller decides what happens
        /// next.
        /// </summary>
        V5Lite.Controls.IMessageBoxContext ShowEnterRoomErrorMessage(string message, bool failed)
        {
            string title = V5LiteCommon.Properties.Resources.LABEL_ERROR;
            var messageBox = m_ConferenceRoomEnterWindow.ShowMessageBox(message, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
            if (failed)
            {
                messageBox.OnClosed += __ => ExecuteWhenJoinConferenceFailed();
            }
            return messageBox;
        }

        /// <summary>
        /// Used on the skip path, where no entry window is visible. A standard blocking MessageBox
        /// is shown from a dispatcher callback, and the shutdown is queued separately once the box
        /// returns.
        /// </summary>
        void ShowEnterRoomErrorMessageBoxAndShutdown(string message, string title)
        {
            // 入室処理でエラーがあった場合、V5Lib().StopLogic()の中でBeginInvokeで呼ばれており、
            // その中で実行しないとV5Lib().StopLogic()の呼出しで一緒にMessageBox.Show()も止まってしまう
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
                // Background priority places the shutdown behind the dispatcher's pending
                // higher-priority work. The Application.Current check skips the shutdown when the
                // application is already gone.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    //MessageBox.Show内でUIスレッドが解放されアプリ終了してしまう可能性がある。そのため次の処理をUIスレッドで実行されるように予約
                    if (Application.Current != null)
                    {
                        ExecuteWhenJoinConferenceFailed();
                    }
                }));
            }));
        }

        /// <summary>
        /// Shared end of failed session starts, version mismatches and fatal join failures. The
        /// entry window is hidden and the device state stored, then Stop ends the run; while the
        /// joined flag is still false, Stop stops the library logic and raises Exited.
        /// </summary>
        void ExecuteWhenJoinConferenceFailed()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] ExecuteWhenJoinConferenceFailed()");
            HideConferenceRoomEnterWindow();
            //ミュート状態を永続化する
            this.DeviceSettingWriteRegistory();
            Stop();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ExecuteWhenJoinConferenceFailed()");
        }

        /// <summary>
        /// A normal leave needs no message, so the run ends at once.
        /// </summary>
        void OnLeftNormally(V5ErrorInfoCli leaveInfo)
        {
            ExecuteWhenLeftConference();
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "OnLeaveNormally()");
        }

        /// <summary>
        /// Each branch first closes all UI windows of the main window, then shows one message box
        /// whose OK click ends the run through ExecuteWhenLeftConference. Only the title and the
        /// text depend on the reason.
        /// </summary>
        void OnLeftAbnormally(V5ErrorInfoCli leaveInfo)
        {
            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(leaveInfo.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, leaveInfo.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)leaveInfo.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            switch (leaveInfo.reason)
            {
                // Customers see a neutral ended message. Other users see who forced them out,
                // using the name last received from RejecterReceived. If no rejecter arrived, that
                // argument is null and string.Format renders it as empty text.
                case V5ErrorReason_tag.V5_REASON_SVC_FORCED_LEAVE: // 604:アクティブタイムアウトによる強制退室
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title;
                        string message;
                        if (RXLibVM5.ConferenceFeature.IsCustomer.Value == true)
                        {
                            title = V5LiteCommon.Properties.Resources.LABEL_ENDED;
                            message = string.Format(V5LiteCommon.Properties.Resources.LABEL_THANKYOU_FOR_USING);
                        }
                        else
                        {
                            title = V5LiteCommon.Properties.Resources.LABEL_FORCE_EXIT;
                            message = string.Format(V5LiteCommon.Properties.Resources.LABEL_REJECTED_FORCE_EXIT, m_lastRejecterDisplayName);
                        }
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                // The title is left empty for this reason.
                case V5ErrorReason_tag.V5_REASON_SVC_ADVICEMENT_EXPIRED: // 605:一時入室期限切れによる強制退席 
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = string.Empty;
                        string message = string.Format(V5LiteCommon.Properties.Resources.LABEL_ADVICEMENT_ENDED);
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_CONFERENCE_EXPIRED: // 600:ビデオ会議終了時刻到達
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
                        string message = V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME;
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_FORCED_LEAVE_NOTIFY: // 603:終了通知による強制退室
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
                        string message = V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL;
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                // These server-side reasons show the disconnection text with the code details on a
                // second line.
                case V5ErrorReason_tag.V5_REASON_SVC_AUTHENTICATE_FAILED: // 401
                case V5ErrorReason_tag.V5_REASON_SVC_CONFERENCE_LOCKED: // 403
                case V5ErrorReason_tag.V5_REASON_SVC_AUTHENTICATE_FAILED_PRIVATE: // 404
                case V5ErrorReason_tag.V5_REASON_SVC_UNAVAILABLE: // 486
                case V5ErrorReason_tag.V5_REASON_SVC_INTERNAL_SERVER: // 500
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
                        string message = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_DISCONNECTED_CONF_SVR, errorInfoMsg);
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                // Same layout, with the stream-server disconnection text.
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_URL_INVALID: // 23600
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_CONNECT_FAILED: // 23700
                case V5ErrorReason_tag.V5_REASON_STREAM_SERVER_CONNECT_REPLY_BAD: // 23800
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
                        string message = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_DISCONNECTED_STREAM_SVR, errorInfoMsg);
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_OPERATION_FAILED: // 31120
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_HTTP_SESSION_TERMINATED: // 31140
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_JOIN_FAILED: // 31150
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INVALID_USERDATA:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INVALID_TICKETDATA:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_USER_USERDATA:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_USERTICKET_TYPE: // 31200
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_NO_ROOM:
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_DISCONNECTED: // 31220
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_RECONNECT_TIMEOUT: // 31230
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_NG_RESPONSE: // 31240
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
                        string message = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.ERROR_DISCONNECTED_CONF_SVR, errorInfoMsg);
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
                // Reasons not listed above show the generic illegal-exit text with the numeric
                // reason and the status. Example: reason 12345 with an empty status gives that
                // text followed by one space.
                default:
                    {
                        m_mainWindow.CloseAllUiWindow();
                        string title = V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
                        string message = string.Format(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)leaveInfo.reason);
                        message = string.Format("{0} {1}", message, statusMsg);
                        var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        messageBox.OnOkClick += () => ExecuteWhenLeftConference();
                    }
                    break;
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "OnLeaveAbnormally()");
        }

        /// <summary>
        /// Chooses the message the same way as the forced-leave branch of OnLeftAbnormally, but
        /// takes the rejecter's name from the event instead of the stored field. The run ends when
        /// OK is clicked.
        /// </summary>
        void OnRejected(RejectedArgs rejectedArgs)
        {
            m_mainWindow.CloseAllUiWindow();
            string title;
            string message;
            if (RXLibVM5.ConferenceFeature.IsCustomer.Value == true)
            {
                title = V5LiteCommon.Properties.Resources.LABEL_ENDED;
                message = string.Format(V5LiteCommon.Properties.Resources.LABEL_THANKYOU_FOR_USING);
            }
            else
            {
                title = V5LiteCommon.Properties.Resources.LABEL_FORCE_EXIT;
                message = string.Format(V5LiteCommon.Properties.Resources.LABEL_REJECTED_FORCE_EXIT, rejectedArgs.Rejecter.Value.displayName);
            }
            var messageBox = m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
            messageBox.OnOkClick += () => ExecuteWhenLeftConference();
        }

        /// <summary>
        /// Only tells the portal that the conference was left. Windows and exit are handled by the
        /// left and rejected handlers.
        /// </summary>
        void OnLeavedConference(V5ErrorInfoCli errorInfo)
        {
            var portalClient = new V5Lite.Portal.API.Client(RXLibVM5.V5Library.GetConnectionParam().PotalURL, new NetworkPreference(PersistenceManager));
            portalClient.NoticeStatus(RXLibVM5.V5Library.GetConnectionParam().Token, "onLeavedConference", errorInfo, this.PersistenceManager.GetUUID());
        }

        /// <summary>
        /// Reports the error to the portal and writes a prefixed message to the log at the
        /// translation level. It shows no UI and does not end the run.
        /// </summary>
        void OnLibFatalError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Method, "[In] OnLibFatalError()");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "OnLibFatalError() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            var portalClient = new V5Lite.Portal.API.Client(RXLibVM5.V5Library.GetConnectionParam().PotalURL, new NetworkPreference(PersistenceManager));
            portalClient.NoticeStatus(RXLibVM5.V5Library.GetConnectionParam().Token, "onLibFatalError", errorInfo, this.PersistenceManager.GetUUID());

            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(errorInfo.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            string msg = string.Empty;
            // Two reasons get the internal-error text with the code details. Every other reason
            // gets the illegal-exit text with the number and the status.
            switch (errorInfo.reason)
            {
                case (V5ErrorReason_tag)71000: // 71000:Vidyoライブラリ内部エラー
                case (V5ErrorReason_tag)72000: // 72000:Vidyoライブラリ内部エラー
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_APP_INTERNAL, errorInfoMsg);  
                    }
                    break;
                default:
                    {
                        msg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
                        msg = string.Format("{0} {1}", msg, statusMsg);
                    }
                    break;
            }
            // The prefix marks where the log line came from. Example: a built message M becomes
            // "OnLibFatalError:M".
            msg = string.Format("OnLibFatalError:{0}", msg);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, msg);

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnLibFatalError()");
        }

        /// <summary>
        /// Builds and logs a message like OnLibFatalError but sends no portal report. Only one
        /// reason also informs the user, and none of the reasons ends the run.
        /// </summary>
        void OnAsyncError(V5ErrorInfoCli errorInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnAsyncError()");
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "OnAsyncError() category={0} reason={1}", errorInfo.category, errorInfo.reason);

            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(errorInfo.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            string msg = string.Empty;
            switch (errorInfo.reason)
            {
                // The only case that shows UI: an error box in the main window with no follow-up
                // action. Its text is still logged below along with the code details.
                case (V5ErrorReason_tag)24500:   // 24500
                    {
                        string title = V5LiteCommon.Properties.Resources.INVITE_ERROR_TITLE;
                        string message = V5LiteCommon.Properties.Resources.OTHER_APP_USING_CAMERA_MESSAGE;

                        m_mainWindow.ShowMessageBox(message, title, MessageBoxButtons.OK);
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.OTHER_APP_USING_CAMERA_MESSAGE, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_LIB_INTERNAL: // 21500:デバイスが見つからない
                case V5ErrorReason_tag.V5_REASON_LIB_NODEVICE: // 21600:デバイス指定指示不正
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_DEV_SELECT_INTERNAL, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_CAMERA_MUTE_FAILED: // 21800:カメラミュート指示不正
                case V5ErrorReason_tag.V5_REASON_VIDEO_CAMERA_MUTE_FAILED: // 22200
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_CANT_MUTE_CAMERA, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_MIC_MUTE_FAILED: // 21900:マイクミュート指示不正
                case V5ErrorReason_tag.V5_REASON_VIDEO_MIC_MUTE_FAILED: // 22300
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_CANT_MUTE_MIC, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_SPEAKER_MUTE_FAILED: // 22000:スピーカミュート指示不正
                case V5ErrorReason_tag.V5_REASON_VIDEO_SPEAKER_MUTE_FAILED: // 22400
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_CANT_MUTE_SPEAKER, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_MULTI_VIDEO_CONFIG_FAILED: // 22500:映像数変更不正
                case V5ErrorReason_tag.V5_REASON_SVC_VIDEO_SIZE_CONFIG_FAILED: // 22600 映像サイズ変更不正
                case V5ErrorReason_tag.V5_REASON_VIDEO_MULTI_VIDEO_CONFIG_FAILED: // 22700
                case V5ErrorReason_tag.V5_REASON_VIDEO_HD_VIDEO_CONFIG_FAILED: // 22800
                case V5ErrorReason_tag.V5_REASON_VIDEO_HIGH_VIDEO_CONFIG_FAILED: // 22900
                case V5ErrorReason_tag.V5_REASON_VIDEO_LOW_VIDEO_CONFIG_FAILED: // 23000
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_CHANGE_VIDEO_INTERNAL, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_VIDEO_START_SHARING_FAILED: // 23100
                case V5ErrorReason_tag.V5_REASON_VIDEO_CANCEL_SHARING_FAILED: // 23200
                case V5ErrorReason_tag.V5_REASON_VIDEO_SEND_CONTENT_MARKER_FAILED: // 23300
                case V5ErrorReason_tag.V5_REASON_VIDEO_PRESENTER_CONTROL_FAILED: // 23400
                case V5ErrorReason_tag.V5_REASON_VIDEO_PRESENTER_CONTROL_FAILED_CONTENT: // 23500
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_CANT_SHARE, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INTERNAL_CONTROL: // 31070
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INTERNAL_CONTROL_INVALID: // 31080
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_INTERNAL_CONTROL_MYSELF: // 31090
                case V5ErrorReason_tag.V5_REASON_MCU_SERVER_NEED_PERMISSION: // 31100
                    {
                        msg = string.Format("{0} {1}", V5LiteCommon.Properties.Resources.ERROR_NOT_ALLOWED, errorInfoMsg);
                    }
                    break;
                // Reasons not listed above are logged with the illegal-exit text, the numeric
                // reason and the status.
                default:
                    {
                        msg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
                        msg = string.Format("{0} {1}", msg, statusMsg);
                    }
                    break;
            }
            msg = string.Format("OnAsyncError:{0}", msg);

            // Every case, including the one that shows a box, ends with this prefixed log line.
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, msg);

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnAsyncError()");
        }

        /// <summary>
        /// Creates a drawing pointer view model for each remote pointer the sharing feature adds.
        /// This method keeps no reference to it.
        /// </summary>
        void OnRemotePointerObjectAdded(V5RemotePointer pointer)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnRemotePointerObjectAdded()");
            new DrawingPointerVM(RXLibVM5, pointer);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnRemotePointerObjectAdded()");
        }

        /// <summary>
        /// Turns the mail result into one message box in the main window, for success as well as
        /// for failure. The run continues in both cases.
        /// </summary>
        void OnInviteMailIsSent(InviteMailIsSentArgs sentResult)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] OnInviteMailIsSent()");
            V5ErrorInfoCli result = sentResult.Result;
            bool status = sentResult.Status;
            string mailAddress = sentResult.MailAddress;

            string statusMsg = string.Empty;
            if (string.IsNullOrEmpty(result.status) == false)
            {
                statusMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_STATUS_CODE, result.status);
            }
            string errorCodeMsg = string.Format(V5LiteCommon.Properties.Resources.LABEL_ERROR_CODE, (int)result.reason);
            string errorInfoMsg = string.Format("{0} {1}", errorCodeMsg, statusMsg);

            // The title stays empty for reasons not listed below, so the default box has no title.
            string title = string.Empty;
            string message = string.Empty;
            switch (result.reason)
            {
                case (V5ErrorReason_tag)12030: // 12030
                case V5ErrorReason_tag.V5_REASON_SVC_MAIL_INVALID_ADRESS: // 12000
                    {
                        title = V5LiteCommon.Properties.Resources.INVITE_ERROR_TITLE;
                        message = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.INVITE_EMAIL_ADDRESS_IS_INVALID, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_MAIL_INTERNAL: // 12010:サーバ接続障害エラー
                case V5ErrorReason_tag.V5_REASON_SVC_MAIL_SEND_FAILED: // 12020:送信失敗エラー
                case V5ErrorReason_tag.V5_REASON_SVC_MAIL_SMTP: // 12040:smtp障害
                case (V5ErrorReason_tag)12050: // 12050
                    {
                        title = V5LiteCommon.Properties.Resources.INVITE_ERROR_TITLE;
                        message = string.Format("{0}\n{1}", V5LiteCommon.Properties.Resources.INVITE_INTERNAL_SERVER_ERRORS, errorInfoMsg);
                    }
                    break;
                case V5ErrorReason_tag.V5_REASON_SVC_MAIL_SEND_SUCCESS: // 12060
                    {
                        title = V5LiteCommon.Properties.Resources.INVITE_SUCCESS_TITLE;
                        // Comma-separated addresses are put one per line. Example: first,second
                        // becomes first and second on separate lines inside the success text.
                        message = string.Format(V5LiteCommon.Properties.Resources.INVITE_SUCCESS, mailAddress.Replace(",", "\n"));
                    }
                    break;
                default:
                    {
                        message = string.Format(V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)result.reason);
                        message = string.Format("{0} {1}", message, statusMsg);
                    }
                    break;
            }
            // Shown for every reason, with no handler attached.
            m_mainWindow.ShowMessageBox(message, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] OnInviteMailIsSent()");
        }

        /// <summary>
        /// Single exit point after a join. The main window is told the conference was left, the
        /// device state is stored while the library logic still runs, the logic is stopped, the
        /// screen saver stopper ends, the entry window is hidden, and Exited is raised last.
        /// </summary>
        void ExecuteWhenLeftConference()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] ExecuteWhenLeftConference()");
            m_mainWindow.LeavedConference();
            //ミュート状態を永続化する
            this.DeviceSettingWriteRegistory();
            // StopLogic comes after the device state has been read and stored from the library.
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.StopLogic()");
            RXLibVM5.V5Library.StopLogic();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.StopLogic()");
            // Ends the stopper started in OnJoinedConference.
            ScreenSaverStopper.Stop();

            HideConferenceRoomEnterWindow();
            RaiseExited();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] ExecuteWhenLeftConference()");
        }

        /// <summary>
        /// For camera, microphone and speaker in turn, stores the mute state and the current
        /// device's name in the persistence manager. Names rather than indexes are stored, so
        /// DeviceSettingReadRegistory can find the same device even if the device order changes. A
        /// kind is skipped when its guard fails or the library returns no item, which leaves the
        /// earlier saved values in place.
        /// </summary>
        void DeviceSettingWriteRegistory()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] DeviceSettingWriteRegistory()");

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            var cameraDeviceCount = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            var currnetCameraID = RXLibVM5.V5Library.GetCurrentDeviceNo(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            // Proceeds only when at least one camera exists and the current device number is not
            // above the count. Example: a count of 3 with current 1 reads camera 1; a count of 0
            // skips the camera.
            if (1 <= cameraDeviceCount && cameraDeviceCount >= currnetCameraID)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetCameraItem({0})", currnetCameraID);
                var cameraDevice = RXLibVM5.V5Library.GetCameraItem(currnetCameraID);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetCameraItem({0})", currnetCameraID);
                if (cameraDevice != null)
                {
                    // The mute state and the name are written together, and only when the device
                    // item exists.
                    this.PersistenceManager.SetCameraMuteState(RXLibVM5.V5Library.IsCameraMuted());
                    this.PersistenceManager.SetCameraDeviceName(cameraDevice.name);
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            var micDeviceCount = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            var currnetMicID = RXLibVM5.V5Library.GetCurrentDeviceNo(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            // Same guard and the same paired write as for the camera.
            if (1 <= micDeviceCount && micDeviceCount >= currnetMicID)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetMicrophoneItem({0})", currnetMicID);
                var micDevice = RXLibVM5.V5Library.GetMicrophoneItem(currnetMicID);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetMicrophoneItem({0})", currnetMicID);
                if (micDevice != null)
                {
                    this.PersistenceManager.SetMicrophoneMuteState(RXLibVM5.V5Library.IsMicrophoneMuted());
                    this.PersistenceManager.SetMicrophoneDeviceName(micDevice.name);
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            var speakerDeviceCount = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            var currnetSpeakerID = RXLibVM5.V5Library.GetCurrentDeviceNo(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            // Same guard and the same paired write again, for the speaker.
            if (1 <= speakerDeviceCount && speakerDeviceCount >= currnetSpeakerID)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetSpeakerItem({0})", currnetSpeakerID);
                var speakerDevice = RXLibVM5.V5Library.GetSpeakerItem(currnetSpeakerID);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetSpeakerItem({0})", currnetSpeakerID);
                if (speakerDevice != null)
                {
                    this.PersistenceManager.SetSpeakerMuteState(RXLibVM5.V5Library.IsSpeakerMuted());
                    this.PersistenceManager.SetSpeakerDeviceName(speakerDevice.name);
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] DeviceSettingWriteRegistory()");
        }

        /// <summary>
        /// Restores what DeviceSettingWriteRegistory saved. For each kind, the mute state is
        /// applied first. The devices are then scanned in order, and the first one whose name
        /// equals the saved name is selected with SetConf. If none matches, the library's current
        /// selection is left as it is.
        /// </summary>
        void DeviceSettingReadRegistory()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[In] DeviceSettingReadRegistory()");
            // One counter reused for all three device kinds.
            int deviceCnt;
            // The saved mute state is applied even when the saved device is no longer present.
            bool isCameraMuted = this.PersistenceManager.GetCameraMuteState();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.MuteCamera({0})", isCameraMuted);
            RXLibVM5.V5Library.MuteCamera(isCameraMuted);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.MuteCamera({0})", isCameraMuted);
            string cameraDeviceName = this.PersistenceManager.GetCameraDeviceName();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            deviceCnt = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
            // Example: saved name "USB Cam" with cameras "Built-in" and "USB Cam" selects index 1
            // and stops. An empty saved name never matches, so no camera is selected.
            for (int index = 0; index < deviceCnt; index++)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] RXLibVM5.V5Library.GetCameraItem({0})", index);
                var cameraItem = RXLibVM5.V5Library.GetCameraItem(index);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] RXLibVM5.V5Library.GetCameraItem({0})", index);
                // Null items are skipped and the scan continues.
                if (cameraItem != null && IsSameStringAndBothNotNullEmpty(cameraItem.name, cameraDeviceName))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", index);
                    RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO, index);
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", index);
                    break;
                }
            }
            // The microphone is restored in the same steps as the camera. Its mute and selection
            // calls are also logged at the translation level.
            bool isMicMuted = this.PersistenceManager.GetMicrophoneMuteState();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.MuteMicrophone({0})", isMicMuted);
            #region DEBUG_LOG_Translation 
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, "[translation][Non Error] NormalController::DeviceSettingReadRegistory() V5Library.MuteMicrophone({0})", isMicMuted);
            #endregion DEBUG_LOG_Translation 
            RXLibVM5.V5Library.MuteMicrophone(isMicMuted);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.MuteMicrophone({0})", isMicMuted);
            string micDeviceName = this.PersistenceManager.GetMicrophoneDeviceName();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            deviceCnt = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
            for (int index = 0; index < deviceCnt; index++)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.GetMicrophoneItem({0})", index);
                var microphoneItem = RXLibVM5.V5Library.GetMicrophoneItem(index);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.GetMicrophoneItem({0})", index);
                if (microphoneItem != null && IsSameStringAndBothNotNullEmpty(microphoneItem.name, micDeviceName))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", index);
                    #region DEBUG_LOG_Translation 
                    Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Translation, "[translation][Non Error] NormalController::DeviceSettingReadRegistory() V5Library.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", index);
                    #endregion DEBUG_LOG_Translation 
                    RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN, index);
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", index);
                    break;
                }
            }
            // The speaker is restored in the same steps again.
            bool isSpeakerMuted = this.PersistenceManager.GetSpeakerMuteState();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.MuteSpeaker({0})", isSpeakerMuted);
            RXLibVM5.V5Library.MuteSpeaker(isSpeakerMuted);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.MuteSpeaker({0})", isSpeakerMuted);
            string speakerDeviceName = this.PersistenceManager.GetSpeakerDeviceName();
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            deviceCnt = RXLibVM5.V5Library.GetDeviceNumber(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] V5Library.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
            for (int index = 0; index < deviceCnt; index++)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] V5Library.GetSpeakerItem({0})", index);
                var speakerItem = RXLibVM5.V5Library.GetSpeakerItem(index);
                Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] m_libV5Lite.GetSpeakerItem({0})", index);
                if (speakerItem != null && IsSameStringAndBothNotNullEmpty(speakerItem.name, speakerDeviceName))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", index);
                    RXLibVM5.V5Library.SetConf(vrms5cli.V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT, index);
                    Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", index);
                    break;
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Method, "[Out] DeviceSettingReadRegistory()");
        }

        /// <summary>
        /// Name comparison used when restoring devices. Null or empty on either side counts as no
        /// match, so a missing saved name never selects a device. Otherwise the comparison is exact
        /// and case-sensitive.
        /// </summary>
        bool IsSameStringAndBothNotNullEmpty(string str1, string str2)
        {
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return false;
            }
            return str1 == str2;
        }
    }
}
