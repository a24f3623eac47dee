/*
 * Runs one conference session from a launch request to exit. It starts engine creation and shows
 * the entry window, and once the engine is ready it binds the engine to both windows and
 * subscribes to its conference events on the UI dispatcher. Start starts the engine logic,
 * restores or resets devices and begins a portal session; the linked session then either joins at
 * once or waits on the entry window, depending on the entry method. A successful join swaps the
 * entry window for the main window, while failures, leaves and rejections end in a message box
 * whose dismissal runs one of two shared exit paths. Device choices are written to persistence
 * whenever the entry window is hidden and on the exit paths, and error events are posted to the
 * portal with a timed wait before the resident application is told it may rejoin.
 */
using libv5liteWrapper;
using Reactive.Bindings.Extensions;
using static V5Lite.ResidentApplicationProxy;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using V5Lite;
using V5Lite.Controllers;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Layout;
using V5Lite.Models;
using V5Lite.Portal.API;
using V5Lite.Preferences;
using V5Lite.Translation;
using V5LiteCommon;
using static V5LiteCommon.CrashReporter;
using V5LiteCommon.Logging;
using V5LiteCommon.Properties;
using V5LiteCommon.Util;
using vrms5cli;
using MessageBox = System.Windows.MessageBox;

namespace V5Lite.Controllers
{
internal class NormalController : Controller
{
	/// <summary>
	/// Conference window. It is built hidden in the constructor and made visible only by
	/// OnJoinedConference. It also owns the message boxes shown during a conference: leave reasons,
	/// rejections and invite results.
	/// </summary>
	private MainWindow mainWindow;

	/// <summary>
	/// View model shared with the main window. It gets the engine in OnRXLibVM5Created before it
	/// becomes the window's DataContext, and OnSessionLinked sets its WindowTitle from the linked
	/// session's application name.
	/// </summary>
	private MainWindowVM mainWindowVM;

	/// <summary>
	/// Entry window, shown from construction and kept for the whole session. The join and exit
	/// paths hide it rather than close it, because closing it runs
	/// ConferenceRoomEnterWindow_Closed, which stops the controller.
	/// </summary>
	private ConferenceRoomEnterWindow conferenceRoomEnterWindow;

	/// <summary>
	/// Entry window view model. OnSessionLinked fills its DisplayName when the session uses the
	/// entry window path.
	/// </summary>
	private ConferenceRoomEnterWindowVM conferenceRoomEnterWindowVM;

	/// <summary>
	/// Created in OnRXLibVM5Created once the engine exists, passed to the main window, and
	/// refreshed at the end of every OnSessionLinked. It is assigned before the SessionLinked
	/// subscription is made in the same posted delegate, so it is set by the time that handler
	/// runs.
	/// </summary>
	private TranslationLanguageCodeMaster translationLanguageCodeMaster;

	/// <summary>
	/// Set to true only by OnJoinedConference. Stop uses it to choose between an asynchronous leave
	/// and stopping the engine logic directly.
	/// </summary>
	private bool isJoinedConference;

    /// <summary>
    /// How long NoticeStatus lets a status post run before its rejoin notice is dropped.
    /// </summary>
    private static readonly TimeSpan NOTICE_STATUS_WAIT_TIMEOUT = TimeSpan.FromSeconds(5);

	/// <summary>
	/// Launch parameters. The entry method chooses the path in most handlers, and the token, portal
	/// address, password and default display name feed the session and join calls.
	/// </summary>
	private ConferenceConnectionInfo conferenceConnectionInfo;

	/// <summary>
	/// Layout coordinator shared by the main window, its view model and the whiteboard model, so
	/// all three act on one layout state. This class disposes it.
	/// </summary>
	private Coordinator layoutCoordinator;

	/// <summary>
	/// At most one connection status window exists at a time. ShowConnectionInfoWindow closes the
	/// previous one before creating a new one.
	/// </summary>
	private ConnectionStatusWindow connectionStatusWindow;

	/// <summary>
	/// Display name from the most recent rejecter event. It is read only when a system reject ends
	/// the conference abnormally, and stays null until such an event arrives.
	/// </summary>
	private string lastRejecterName;

	/// <summary>
	/// Shared source for the NoticeStatus waits. NoticeStatus replaces it once it has been
	/// cancelled, and Dispose disposes the current one.
	/// </summary>
	private CancellationTokenSource noticeStatusWaitCancellationTokenSource = new CancellationTokenSource();

	/// <summary>
	/// The engine is created asynchronously. The entry window is shown before it is ready; both
	/// windows get their engine bindings later in OnRXLibVM5Created.
	/// </summary>
	public NormalController(PersistenceManager persistenceManager, RxLibVM5Creater rxLibVM5Creater, ConferenceConnectionInfo info)
		: base(persistenceManager, rxLibVM5Creater)
	{
		conferenceConnectionInfo = info;
		// Engine creation starts first, and its completion work is queued on the application
		// dispatcher by OnRXLibVM5Created. When this constructor runs on that dispatcher's thread,
		// the windows below therefore exist before that work can run.
		StartToCreateRXLibVM5();
		layoutCoordinator = new Coordinator();
		// The main window and its view model share one coordinator. The window is created but not
		// shown here.
		mainWindowVM = new MainWindowVM(layoutCoordinator);
		mainWindow = new MainWindow(layoutCoordinator, base.PersistenceManager);
		conferenceRoomEnterWindowVM = new ConferenceRoomEnterWindowVM();
		conferenceRoomEnterWindow = new ConferenceRoomEnterWindow(base.PersistenceManager);
		// The view model is bound before Initialize and Show, so the window already has its data
		// context the first time it is displayed.
		conferenceRoomEnterWindow.DataContext = conferenceRoomEnterWindowVM;
		conferenceRoomEnterWindow.Initialize();
		// When the user closes the entry window, the whole controller ends through
		// ConferenceRoomEnterWindow_Closed. Dispose removes this handler before disposing the
		// window.
		conferenceRoomEnterWindow.Closed += ConferenceRoomEnterWindow_Closed;
		conferenceRoomEnterWindow.Show();
		conferenceRoomEnterWindow.Activate();
	}

	/// <summary>
	/// Finalizer path. It passes false, so the windows, view models and token source are not
	/// touched here and only the base class gets the call.
	/// </summary>
	~NormalController()
	{
		Dispose(false);
	}

	/// <summary>
	/// Disposes the owned objects in a fixed order: entry view model, entry window, coordinator,
	/// main view model, main window, then the NoticeStatus token source. Each window's handler is
	/// removed before the window is disposed. The null checks let this run even if a field was
	/// never assigned.
	/// </summary>
	protected override void Dispose(bool diposing)
	{
		if (diposing)
		{
			if (conferenceRoomEnterWindowVM != null)
			{
				conferenceRoomEnterWindowVM.Dispose();
			}
			if (conferenceRoomEnterWindow != null)
			{
				// The exit has run: closing the windows at shutdown neither stops nor leaves again.
				conferenceRoomEnterWindow.Closed -= ConferenceRoomEnterWindow_Closed;
				conferenceRoomEnterWindow.Dispose();
			}
			if (layoutCoordinator != null)
			{
				layoutCoordinator.Dispose();
			}
			if (mainWindowVM != null)
			{
				mainWindowVM.Dispose();
			}
			if (mainWindow != null)
			{
				// This handler is added only in OnRXLibVM5Created. If the engine was never
				// created, removing a handler that was never added does nothing for a C# event.
				mainWindow.OnClosingAfterForcedToLeaveConferenceEvent -= OnClosingAfterForcedToLeaveConference;
				mainWindow.Dispose();
			}
			// Disposes the current source. Any earlier sources were already disposed by
			// NoticeStatus when it replaced them.
			noticeStatusWaitCancellationTokenSource.Dispose();
		}
		base.Dispose(diposing);
	}

	/// <summary>
	/// Runs when the entry window closes. Device choices are saved only when an engine exists to
	/// read them from. Stop then either leaves the conference or stops the engine logic and raises
	/// Exited.
	/// </summary>
	private void ConferenceRoomEnterWindow_Closed(object sender, EventArgs e)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ConferenceRoomEnterWindow_Closed() sender:{0}, eventArgs:{1}", sender, e);
		if (base.RXLibVM5 != null)
		{
			DeviceSettingWriteRegistory();
		}
		Stop();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ConferenceRoomEnterWindow_Closed()");
	}

	/// <summary>
	/// Called by the base once the engine exists. All binding work is posted to the application
	/// dispatcher, so the windows are touched on their own thread whichever thread calls this.
	/// RaiseControllerInitialized comes last, after every subscription and window binding is in
	/// place, so anything reacting to it sees a fully wired controller.
	/// </summary>
	protected override void OnRXLibVM5Created()
	{
		Application.Current.Dispatcher.BeginInvoke((Action)delegate
		{
			base.RXLibVM5.AmplitudeManager.SetUserId(conferenceConnectionInfo.EventDataUserId);
			translationLanguageCodeMaster = new TranslationLanguageCodeMaster(base.RXLibVM5);
			mainWindow.SetTranslationLanguageCodeMaster(translationLanguageCodeMaster);
			// Each ObserveOnUIDispatcher subscription delivers its events on the UI thread. The
			// handlers can therefore show windows and message boxes directly.
			base.RXLibVM5.ConferenceFeature.InviteMailIsSent.ObserveOnUIDispatcher().Subscribe(OnInviteMailIsSent);
			base.RXLibVM5.ConferenceFeature.LibFatalError.ObserveOnUIDispatcher().Subscribe(OnLibFatalError);
			base.RXLibVM5.ConferenceFeature.AsyncError.ObserveOnUIDispatcher().Subscribe(OnAsyncError);
			base.RXLibVM5.SharingFeature.RemotePointerObjectAdded.ObserveOnUIDispatcher().Subscribe(OnRemotePointerObjectAdded);
			// This one is not moved to the UI dispatcher, because the handler only stores the
			// display name. OnLeftAbnormally reads that name for a system reject.
			base.RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RejecterReceived.Subscribe(delegate(V5ParticipantCli x)
			{
				lastRejecterName = x.displayName;
			});
			ConferenceFeature conferenceFeature = base.RXLibVM5.ConferenceFeature;
			// Unwraps both payload values before the call. OnSessionLinked dereferences them
			// without null checks.
			conferenceFeature.SessionLinked.ObserveOnUIDispatcher().Subscribe(delegate(SessionLinkedArgs args)
			{
				OnSessionLinked(args.UserData.Value, args.AppData.Value);
			});
			conferenceFeature.VersionUnmatched.ObserveOnUIDispatcher().Subscribe(OnVersionUnmatched);
			conferenceFeature.BeginSessionFailed.ObserveOnUIDispatcher().Subscribe(OnBeginSessionFailed);
			conferenceFeature.JoinConferenceFailed.ObserveOnUIDispatcher().Subscribe(OnJoinConferenceFailed);
			// The join payload is ignored. OnJoinedConference reads what it needs from the
			// engine's own properties.
			conferenceFeature.JoinedConference.ObserveOnUIDispatcher().Subscribe(delegate
			{
				OnJoinedConference();
			});
			conferenceFeature.LeftNormally.ObserveOnUIDispatcher().Subscribe(OnLeftNormally);
			conferenceFeature.LeftAbnormally.ObserveOnUIDispatcher().Subscribe(OnLeftAbnormally);
			conferenceFeature.Rejected.ObserveOnUIDispatcher().Subscribe(OnRejected);
			conferenceFeature.LeavedConference.ObserveOnUIDispatcher().Subscribe(OnLeavedConference);
			conferenceFeature.ConferenceStatisticsNotice.ObserveOnUIDispatcher().Subscribe(OnConferenceStatisticsNotice);
			// Pairs each abnormal leave with the latest connection parameters. Under Rx
			// WithLatestFrom rules, a leave that arrives before any parameter value is dropped.
			// This subscription runs alongside OnLeftAbnormally on the same event and is not moved
			// to the UI dispatcher. A rejoin request goes out only when both the error info and
			// the parameters are non-null.
			conferenceFeature.LeftAbnormally.WithLatestFrom(conferenceFeature.ConnectionParam, (V5ErrorInfoCli errInfo, ILibV5Lite.ConnectionParam connectionParam) => new { ErrorInfo = errInfo, ConnectionParam = connectionParam }).Subscribe(x =>
			{
				if (x.ErrorInfo != null && x.ConnectionParam != null)
				{
					// The mode string is fixed for this controller. Portal address, token and
					// password come from the engine's latest connection parameters, not from the
					// launch info.
					SendRejoinConferenceRequestIfNeeded(x.ErrorInfo, "normal", x.ConnectionParam.PotalURL, x.ConnectionParam.Token, x.ConnectionParam.PasswordInfo);
				}
			});
			// The view model receives the engine before it becomes the DataContext, so the window
			// binds to a model that already has it.
			mainWindowVM.SetRx(base.RXLibVM5);
			mainWindow.DataContext = mainWindowVM;
			mainWindow.SetRX(base.RXLibVM5);
			// The leave on closing is joined once there is an engine to leave: a failed engine
			// creation ends through the crash handler's shutdown, which closes this window.
			mainWindow.OnClosingAfterForcedToLeaveConferenceEvent += OnClosingAfterForcedToLeaveConference;
			// The entry window and its model get the engine last. Until now the entry window,
			// shown since construction, had no engine bindings.
			conferenceRoomEnterWindowVM.SetRX(base.RXLibVM5);
			conferenceRoomEnterWindow.SetRX(base.RXLibVM5);
			// Keeps the main window out of screen sharing. Its handle is made here; the window is
			// not seen until the join shows it (ShowSpecially).
			base.RXLibVM5.SharingFeature.AddSharingExclude(new WindowInteropHelper(mainWindow).EnsureHandle());
			base.RXLibVM5.WhiteboardFeature.WhiteboardModel.SetLayoutCoordinator(layoutCoordinator);
			// Saves the device choices the engine starts with right away when the entry window is
			// skipped, so closing it early still leaves a stored state. Otherwise the stored
			// choices are kept so that the join can restore them.
			if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
			{
				DeviceSettingWriteRegistory();
			}
			// Raised only after all the steps above, including the device save for skip-entry
			// launches.
			RaiseControllerInitialized();
		});
	}

	/// <summary>
	/// Only announces that the first window is up. No engine work happens here, so it does not
	/// depend on engine creation having finished.
	/// </summary>
	public override void Prepare()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] Prepare");
		RaiseNoticeFirstWindowStarted();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] Prepare");
	}

	/// <summary>
	/// Requires the engine, because JoinConference dereferences RXLibVM5 throughout. The crash
	/// report code switches to the join stage with the launch token first. Started is raised once
	/// BeginSession has been called, not once the conference is joined.
	/// </summary>
	public override void Start()
	{
		RaiseCrashReportCodeChangeRequested(CodeType.JOIN_CONFERENCE_2, conferenceConnectionInfo.Token);
		JoinConference(conferenceConnectionInfo);
		RaiseStarted();
	}

	/// <summary>
	/// There are two ways out. When joined, only the asynchronous leave is requested and nothing is
	/// raised here; in this class Exited is otherwise raised by ExecuteWhenLeftConference, which
	/// the leave and rejection handlers run. When not joined, the engine logic is stopped directly
	/// if an engine exists, and Exited is raised at once, even when there is no engine.
	/// </summary>
	public override void Stop()
	{
		if (isJoinedConference)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.LeaveConferenceAsync");
			base.RXLibVM5.V5Library.LeaveConferenceAsync();
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.LeaveConferenceAsync");
		}
		else
		{
			if (base.RXLibVM5 != null)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.StopLogic");
				base.RXLibVM5.V5Library.StopLogic();
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.StopLogic");
			}
			RaiseExited();
		}
	}

	/// <summary>
	/// Posted to the dispatcher so the full exit path, including its window calls, runs on the UI
	/// thread whichever thread the base calls this from.
	/// </summary>
	protected override void StopForRejoining()
	{
		Application.Current.Dispatcher.BeginInvoke((Action)delegate
		{
			ExecuteWhenLeftConference();
		});
	}

	/// <summary>
	/// The user's bandwidth setting applies only when the conference has no administrator-set
	/// bandwidth. OnJoinedConference raises BandWidthSpecified in exactly the opposite case.
	/// </summary>
	public override void ApplyBandWidthSetting()
	{
		if (!base.RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value)
		{
			base.RXLibVM5.BandWidthFeature.Apply();
		}
	}

	/// <summary>
	/// The user's video limit is skipped when mass video layout is permitted or contact center mode
	/// is on. OnJoinedConference tests the negation of this condition, so with unchanged values a
	/// join does exactly one of Apply and RaiseCannotChangeMaxNumberOfVideo.
	/// </summary>
	public override void ApplyMaxNumberOfVideoSetting()
	{
		if (!base.RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value && !base.RXLibVM5.ConferenceFeature.IsContactCenterMode.Value)
		{
			base.RXLibVM5.VideoLimitationFeature.Apply();
		}
	}

	public override void ApplyBandWidthExtensionSetting()
	{
		base.RXLibVM5.BandWidthExtensionFeature.Apply();
	}

	/// <summary>
	/// Calls Load, where the three settings above call Apply. It runs on every join.
	/// </summary>
	public override void ApplyWhiteboardSetting()
	{
		base.RXLibVM5.WhiteboardSettingFeature.Load();
	}

	/// <summary>
	/// Replaces any open status window instead of reusing it. The new window's model is built on
	/// the engine library, and OnConferenceStatisticsNotice feeds statistics to whichever window is
	/// current.
	/// </summary>
	public override void ShowConnectionInfoWindow()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ShowConnectionInfoWindow()");
		if (connectionStatusWindow != null)
		{
			connectionStatusWindow.Close();
			connectionStatusWindow = null;
		}
		connectionStatusWindow = new ConnectionStatusWindow();
		connectionStatusWindow.DataContext = new ConnectionStatusWindowVM(base.RXLibVM5.V5Library);
		// Making the window visible displays it. It is not activated here.
		connectionStatusWindow.Visibility = Visibility.Visible;
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ShowConnectionInfoWindow()");
	}

	/// <summary>
	/// Feeds the open status window; ignored while none is open.
	/// </summary>
	private void OnConferenceStatisticsNotice(V5ConferenceStatisticsInfoCli info)
	{
		// The pattern match fails both when no window is open and when its DataContext is of
		// another type; in either case the statistics are dropped.
		if (connectionStatusWindow?.DataContext is ConnectionStatusWindowVM connectionStatusWindowVM)
		{
			connectionStatusWindowVM.UpdateStatus(info);
		}
	}

	/// <summary>
	/// Runs Initialize again before showing, so a window that was hidden earlier is reset the same
	/// way as at construction.
	/// </summary>
	private void ShowConferenceRoomEnterWindow()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ShowConferenceRoomEnterWindow()");
		conferenceRoomEnterWindow.Initialize();
		conferenceRoomEnterWindow.Show();
		conferenceRoomEnterWindow.Activate();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ShowConferenceRoomEnterWindow()");
	}

	/// <summary>
	/// Every hide saves the current device choices first. As a result, each join and exit path that
	/// hides the entry window also stores the devices.
	/// </summary>
	private void HideConferenceRoomEnterWindow()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] HideConferenceRoomEnterWindow()");
		DeviceSettingWriteRegistory();
		conferenceRoomEnterWindow.Hide();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] HideConferenceRoomEnterWindow()");
	}

	/// <summary>
	/// When the main window closes after a forced leave, the common exit path runs. The handler is
	/// added in OnRXLibVM5Created and removed in Dispose.
	/// </summary>
	private void OnClosingAfterForcedToLeaveConference()
	{
		ExecuteWhenLeftConference();
	}

	/// <summary>
	/// Starts the engine logic and asks the portal for a session. Proxy settings are applied to the
	/// engine libraries, the page downloader and analytics before StartLogic. Devices are then
	/// reset or restored, and BeginSession is sent; the session outcome arrives through the
	/// SessionLinked, BeginSessionFailed or VersionUnmatched subscriptions.
	/// </summary>
	private void JoinConference(ConferenceConnectionInfo info)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] JoinConference() token: {0}, ServerURL: {1}, EntryMethod: {2}", info.Token, info.PortalURI, info.EntryMethod);
		new WebProxyManager(base.RXLibVM5.V5Library, base.RXLibVM5.V5WBLibrary, base.RXLibVM5.WBPageFileDownloader, info.PortalURI, base.PersistenceManager, base.RXLibVM5.AmplitudeManager).Apply();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.StartLogic");
		// Called with a zero window handle and a default rectangle. Any nonzero return code counts
		// as failure.
		V5CODE_tag v5CODE_tag = base.RXLibVM5.V5Library.StartLogic(IntPtr.Zero, default(libv5liteWrapper.Rect), null, VidyoRootCertWorkFolder, "SOFTWARE\\EvsaTor\\vrms\\vrms5lite");
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.StartLogic");
		// A nonzero code is logged and an application shutdown is requested.
		if (v5CODE_tag != 0)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Error, "NormalController#JoinConference StartLogic failed. errorCode : {0}", v5CODE_tag);
			Application.Current.Shutdown();
		}
		// Skip-entry launches start with every device unmuted and set to the system default. The
		// entry window path restores the stored mute states and device names instead.
		if (info.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
		{
			InitializeDevices();
		}
		else
		{
			DeviceSettingReadRegistory();
		}
		// The launch portal address is mapped through the base's GetEvsatorPortalUrl before the
		// session request, and the application version string is sent with the token.
		string evsatorPortalUrl = GetEvsatorPortalUrl(info.PortalURI);
		base.RXLibVM5.ConferenceFeature.BeginSession(evsatorPortalUrl, info.Token, AppInfo.GetVersionString());
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] JoinConference()");
	}

	/// <summary>
	/// Handles camera, microphone and speaker in that order, unmuting each device before selecting
	/// its system default.
	/// </summary>
	private void InitializeDevices()
	{
		base.RXLibVM5.V5Library.MuteCamera(muted: false);
		base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
		Logging.Instance.Log(VM5LoggingBase.Level.Error, "[translation][Non Error] NormalController::InitializeDevices() V5Library.MuteMicrophone(false)");
		base.RXLibVM5.V5Library.MuteMicrophone(muted: false);
		Logging.Instance.Log(VM5LoggingBase.Level.Error, "[translation][Non Error] NormalController::InitializeDevices() V5Library.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
		base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
		base.RXLibVM5.V5Library.MuteSpeaker(muted: false);
		base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
	}

	/// <summary>
	/// Chooses the join path by entry method. Skip entry joins at once with the launch password
	/// hashed. Rejoin joins at once with the launch password info as given. The entry window path
	/// only prefills the display name and passes the session data to both windows, leaving the join
	/// to the user. A blank name ends the first path with a modal box and the join-failed exit, and
	/// the second with an entry window box. The title and language list are refreshed on every
	/// path.
	/// </summary>
	private void OnSessionLinked(V5WebAPIUserDataCli userData, V5WebAPIAppDataCli appData)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnSessionLinked()");
		// The portal's user name wins over the launch default. A null result means neither name is
		// usable.
		string displayName = PrepareDisplayName(userData.displayName, conferenceConnectionInfo.DefaultDisplayName);
		if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
		{
			if (string.IsNullOrWhiteSpace(displayName))
			{
				ShowEnterRoomErrorMessageBoxAndShutdown(Resources.LABEL_ENTER_USER_NAME, Resources.LABEL_ERROR);
			}
			else
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.ConferenceFeature.JoinConference");
				// The hash generator's result, not the plain launch password, is sent with the
				// join.
				base.RXLibVM5.ConferenceFeature.JoinConference(displayName, new HashGenerator(200, 500).Generate(conferenceConnectionInfo.Password), Models.SharingFeatureBase.SharingAPIType.Auto);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.ConferenceFeature.JoinConference");
				mainWindow.OnSessionLinked(userData, appData);
			}
		}
		else if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.Rejoin)
		{
			if (string.IsNullOrWhiteSpace(displayName))
			{
				// The join-failed exit runs only once the box is closed, so the entry window stays
				// up until the user dismisses it.
				conferenceRoomEnterWindow.ShowMessageBox(Resources.LABEL_ENTER_USER_NAME, Resources.LABEL_ERROR, MessageBoxButtons.OK).OnClosed += delegate
				{
					ExecuteWhenJoinConferenceFailed();
				};
			}
			else
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.ConferenceFeature.JoinConference");
				base.RXLibVM5.ConferenceFeature.JoinConference(displayName, conferenceConnectionInfo.PasswordInfo, Models.SharingFeatureBase.SharingAPIType.Auto);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.ConferenceFeature.JoinConference");
				mainWindow.OnSessionLinked(userData, appData);
			}
		}
		else
		{
			// Prefills the entry field. The user can still edit the name before joining from the
			// entry window.
			conferenceRoomEnterWindowVM.DisplayName.Value = displayName;
			conferenceRoomEnterWindow.OnSessionLinked(userData, appData);
			mainWindow.OnSessionLinked(userData, appData);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnSessionLinked()");
		}
		// An empty application name keeps the current title. In debug log mode the title is
		// prefixed: a name App becomes the debug-mode label, a space, then App.
		if (appData.applicationName != string.Empty)
		{
			LogSettingManager logSettingManager = new LogSettingManager();
			mainWindowVM.WindowTitle.Value = ((logSettingManager.GetLogLevel() == LogLevel.DEBUG) ? (Resources.DEBUG_LOG_MODE + " " + appData.applicationName) : appData.applicationName);
		}
		translationLanguageCodeMaster.Refresh();
	}

	/// <summary>
	/// Returns the first of the two names that has visible characters. For example, name "  " with
	/// default "Guest" gives "Guest", and name "Ann" gives "Ann" whatever the default. Two blank
	/// values give null, which callers treat as missing.
	/// </summary>
	private string PrepareDisplayName(string name, string defaultName)
	{
		if (!string.IsNullOrWhiteSpace(name))
		{
			return name;
		}
		if (!string.IsNullOrWhiteSpace(defaultName))
		{
			return defaultName;
		}
		return null;
	}

	/// <summary>
	/// Reports a failed portal session request. The status is posted to the portal first. The
	/// message then depends on the reason: the contract limit text, the cannot-get-conference-info
	/// text with codes for the four session request problems, or a generic failure carrying the
	/// numeric reason.
	/// </summary>
	private void OnBeginSessionFailed(V5ErrorInfoCli errorInfo)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnBeginSessionFailed()");
		Logging.Instance.Log(VM5LoggingBase.Level.Debug, "OnBeginSessionFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);
		NoticeStatus("onBeginSessionFailed", errorInfo);
		// The codes text is built as an example shows: with status "500" and reason 12, it is the
		// error-code label for 12, a space, then the status label for "500". With an empty status
		// the second part is empty, which leaves a trailing space.
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(errorInfo.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, errorInfo.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		string message = string.Empty;
		switch (errorInfo.reason)
		{
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_MAXIMUM_NUMBER_OF_CONTRACT_EXCESS:
			message = Resources.LABEL_ERROR_PORT_LIMIT_OVER;
			break;
		case V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_REQUEST_SEND_NG:
		case V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_DATA_PARSE_NG:
		case V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_NOT_FILLED_WITH_DATA:
		case V5ErrorReason_tag.V5_PORTAL_START_CONFERENCE_SESSION_HTTP_RESPONSE_RESULT_NG:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO, codesText);
			break;
		default:
			// The generic message formats the reason number into the resource and appends only the
			// status part, not the error-code label.
			message = string.Format(Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			break;
		}
		string caption = Resources.LABEL_ERROR;
		// Skip-entry launches get a standalone modal box followed by the join-failed exit.
		// Otherwise the box belongs to the entry window, and closing it runs the same exit.
		if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
		{
			ShowEnterRoomErrorMessageBoxAndShutdown(message, caption);
		}
		else
		{
			conferenceRoomEnterWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK).OnClosed += delegate
			{
				ExecuteWhenJoinConferenceFailed();
			};
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnBeginSessionFailed()");
	}

	/// <summary>
	/// Runs when the portal requires a different client version. The required version goes into the
	/// message, and the same two-way exit as a failed session follows.
	/// </summary>
	private void OnVersionUnmatched(string requireVersion)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnVersionUnmatched()");
		Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] OnVersionUnmatched() requireVersion={0}", requireVersion);
		string caption = Resources.LABEL_ERROR;
		string message = string.Format(Resources.LABEL_REQUIRED_APP_VERSION, requireVersion);
		if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
		{
			ShowEnterRoomErrorMessageBoxAndShutdown(message, caption);
		}
		else
		{
			conferenceRoomEnterWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK).OnClosed += delegate
			{
				ExecuteWhenJoinConferenceFailed();
			};
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnVersionUnmatched()");
	}

	/// <summary>
	/// Completes a join. Participants are logged, the four settings are applied, locked settings
	/// are announced, the screen saver stopper starts, and the main window is shown and activated
	/// before the entry window is hidden, which also saves devices. isJoinedConference is set last;
	/// from then on Stop leaves asynchronously.
	/// </summary>
	private void OnJoinedConference()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnJoinedConference()");
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "Current participants");
		foreach (ConferenceFeature.Participant value in base.RXLibVM5.ConferenceFeature.Participants.Value)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, value.ToString());
		}
		ApplyBandWidthSetting();
		ApplyMaxNumberOfVideoSetting();
		ApplyBandWidthExtensionSetting();
		ApplyWhiteboardSetting();
		if (base.RXLibVM5.ConferenceFeature.IsBandWidthSpecifiedByAdmin.Value)
		{
			RaiseBandWidthSpecified();
		}
		if (base.RXLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value || base.RXLibVM5.ConferenceFeature.IsContactCenterMode.Value)
		{
			RaiseCannotChangeMaxNumberOfVideo();
		}
		// Started here and stopped in ExecuteWhenLeftConference, so it covers the time spent in
		// the conference.
		base.ScreenSaverStopper.Start();
		mainWindow.JoinedConference();
		mainWindow.ShowSpecially();
		mainWindow.WindowState = WindowState.Normal;
		mainWindow.Activate();
		HideConferenceRoomEnterWindow();
		isJoinedConference = true;
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnJoinedConference()");
	}

	/// <summary>
	/// Shared tail of most join failure cases. Skip entry gets the modal box and the join-failed
	/// exit; otherwise the entry window shows the box, and closing it runs the same exit.
	/// </summary>
	private void ShowErrorOnjoinconferenceFailed(string errorMessage, string title)
	{
		if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
		{
			ShowEnterRoomErrorMessageBoxAndShutdown(errorMessage, title);
		}
		else
		{
			ShowEnterRoomErrorMessage(errorMessage);
		}
	}

	/// <summary>
	/// Maps each join failure reason to a message group and shows it through
	/// ShowErrorOnjoinconferenceFailed, which ends the session. On the entry window path, the name
	/// and password problems are the exceptions: their boxes do not end the session but let the
	/// user correct the input and try again. A success reason, if it arrives, shows nothing.
	/// </summary>
	private void OnJoinConferenceFailed(V5ErrorInfoCli errorInfo)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnJoinConferenceFailed()");
		Logging.Instance.Log(VM5LoggingBase.Level.Debug, "OnJoinConferenceFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);
		// The status is posted before any message is built, so the portal hears about the failure
		// whichever case follows.
		NoticeStatus("onJoinConferenceFailed", errorInfo);
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(errorInfo.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, errorInfo.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		string message = string.Empty;
		string reasonMessage = null;
		switch (errorInfo.reason)
		{
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_TOKEN_ERROR:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_CONFERENCE_LOCKED:
			message = string.Format("{0}\n{1}", Resources.LABEL_CONFERENCE_LOCK, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_NON_CONFERENCE_ID:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_PONG_TIMEOUT:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_NO_VACANCY:
			message = string.Format("{0}\n{1}", Resources.LABEL_NO_VACANCY, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_SERVER_ERROR:
			message = string.Format("{0}\n{1}", Resources.ERROR_CONF_SVR_INTERNAL, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_RESERVE_CONFERENCE_END:
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_FORCED_TERMINATION_CONFERENCE:
			message = string.Format("{0}\n{1}", Resources.ERROR_CONF_ENDED_ALREADY, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_REQUEST_SEND_NG:
		case V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_RESPONSE_DATA_PARSE_NG:
		case V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_RESPONSE_NOT_FILLED_WITH_DATA:
		case V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_RESPONSE_RESULT_NG:
		case V5ErrorReason_tag.V5_PORTAL_JOIN_CONF_HTTP_SENDASYNC_FUNCCALL_NG:
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_REQUEST_SEND_NG:
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_PARSE_NG:
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_NOT_FILLED_WITH_DATA:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		// Missing display name. On the entry window path the box is shown with failed set to
		// false, so closing it reopens name entry instead of exiting.
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_REQUIRED_DISPLAY_NAME:
		case V5ErrorReason_tag.V5_PORTAL_JOIN_TO_LOBBY_HTTP_RESPONSE_REQUIRED_DISPLAY_NAME:
			if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
			{
				ShowEnterRoomErrorMessageBoxAndShutdown(Resources.LABEL_ENTER_USER_NAME, Resources.LABEL_ERROR);
			}
			else
			{
				ShowEnterRoomErrorMessage(Resources.LABEL_ENTER_USER_NAME, failed: false).OnClosed += delegate
				{
					conferenceRoomEnterWindow.ReEnterDisplayName();
				};
			}
			break;
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_INVALID_DISPLAY_NAME:
			if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
			{
				ShowEnterRoomErrorMessageBoxAndShutdown(Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED, Resources.LABEL_ERROR);
			}
			else
			{
				ShowEnterRoomErrorMessage(Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED, failed: false).OnClosed += delegate
				{
					conferenceRoomEnterWindow.ReEnterDisplayName();
				};
			}
			break;
		// Password errors react to OK rather than to closing, and only while the entry window is
		// not hidden. When it is hidden, no message or popup appears and this handler does nothing
		// more.
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_INVALID_CONFERENCE_PW:
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_INVALID_DISPLAY_NAME_AND_CONFERENCE_PW:
			if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
			{
				ShowEnterRoomErrorMessageBoxAndShutdown(Resources.LABEL_INVALID_PASSWORD, Resources.LABEL_ERROR);
			}
			else if (conferenceRoomEnterWindow.Visibility != Visibility.Hidden)
			{
				ShowEnterRoomErrorMessage(Resources.LABEL_INVALID_PASSWORD, failed: false).OnOkClick += delegate
				{
					conferenceRoomEnterWindow.ShowPasswordPopup();
				};
			}
			break;
		// A required password is not shown as an error: the password popup opens directly.
		// Skip-entry launches cannot ask for one and end with the invalid-password message. The
		// return skips the closing log line.
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_REQUIRED_CONFERENCE_PW:
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_REQUIRED_DISPLAY_NAME_AND_CONFERENCE_PW:
			if (conferenceConnectionInfo.EntryMethod == ConferenceEntryMethod.SkipConferenceRoomEnterWindow)
			{
				ShowEnterRoomErrorMessageBoxAndShutdown(Resources.LABEL_INVALID_PASSWORD, Resources.LABEL_ERROR);
			}
			else if (conferenceRoomEnterWindow.Visibility != Visibility.Hidden)
			{
				conferenceRoomEnterWindow.ShowPasswordPopup();
			}
			return;
		// The portal's status string refines the message: "486" selects the no-vacancy text, "403"
		// the conference-locked text, and any other status the communication error.
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_HTTP_RESPONSE_RESULT_NG:
			reasonMessage = Resources.ERROR_CANT_COMMUNICATE_CONF_SVR;
			if ("486".Equals(errorInfo.status))
			{
				reasonMessage = Resources.LABEL_NO_VACANCY;
			}
			else if ("403".Equals(errorInfo.status))
			{
				reasonMessage = Resources.LABEL_CONFERENCE_LOCK;
			}
			message = string.Format("{0}\n{1}", reasonMessage, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_PORTAL_PREPARE_JOIN_CONF_MAXIMUM_NUMBER_OF_CONTRACT_EXCESS:
			message = Resources.LABEL_ERROR_PORT_LIMIT_OVER;
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		// All media connection failures share one message, and the codes text tells them apart.
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_GENERAL_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_CONNECTION_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_CONNECTION_LOST:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_CONNECTION_TIMEOUT:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_NO_RESPONSE:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_TERMINATED:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_INVALID_TOKEN:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_UNABLE_TO_CREATE_RESOURCE:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_NO_RESPONSE_FROM_RESOURCE:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_INVALID_RESOURCE_ID:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_RESOURCE_FULL:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_NOT_MEMBER:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_BANNED:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_NOT_ENABLED:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_MEDIA_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_MISC_LOCAL_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_MISC_REMOTE_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_REASON_MISC_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_VIDYO_CONNECT_API_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_CONNECT_FAILED_VIDYO_CONNECT_API_ERROR_BY_LOBBY:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_COMMUNICATE_STREAM_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CONNECT_PARAMETER_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_SOCKET_CONNECTION_NG:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_TO_CONFERENCE_SERVER_ALREADY_CONNECTED:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_CONNECT_CONF_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_SPECIFIED_CONNECTION_WORDS_NOT_WS_AND_NOT_WSS:
			message = string.Format("{0}\n{1}", Resources.ERROR_INVALID_CONF_ADDRESS, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_PROXY_DATA_SET_FAILED:
			message = string.Format("{0}\n{1}", Resources.ERROR_INVALID_PROXY_INFO, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CONNECT_UNKNOWN_ERR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CONNECT_FAILED:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CONNECTING_CLOSE_FAILED:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_CONNECT_CONF_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_ESTABLISHED_TIMEOUT_CONNECTION_CLOSE_FAILED:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CLOSE_CONNECTION_TO_ESTABLISHED_TIMEOUT:
			message = string.Format("{0}\n{1}", Resources.ERROR_TIMEOUT_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CLOSE_FROM_SERVER_REASON_UNKNOWN:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_TIMER_EVENT_TYPE_JOIN_CONFERENCE_SEQUENCE_TIMER_TIMEOUT:
			message = string.Format("{0}\n{1}", Resources.ERROR_TIMEOUT_SVR, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_CLIENT_LINKED_SESSION:
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_SIGNIN_TO_MEDIA_SERVER:
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_CONNECTING_TO_MEDIA_SERVER:
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_CONNECTING_TO_CONFERENCE_SERVER:
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_IN_CONFERENCE:
		case V5ErrorReason_tag.V5_INTERNAL_STATUS_CHANGE_FAILED_CLIENT_LINKED_SESSION_IN_REJECT_PREPARE_JOIN_CONFERENCE:
			message = string.Format("{0}\n{1}", Resources.ERROR_CANT_INIT_LIB, codesText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		// The default label comes before the success case in source order. C# switch matching does
		// not depend on label order, so the success reason still reaches its own empty case.
		default:
			message = string.Format(Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			ShowErrorOnjoinconferenceFailed(message, Resources.LABEL_ERROR);
			break;
		case V5ErrorReason_tag.V5_APP_LEAVE_CONFERENCE_REASON_SUCCESS:
			break;
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnJoinConferenceFailed()");
	}

	/// <summary>
	/// Shows an error box on the entry window and returns its context, so callers can attach their
	/// own handlers. With failed true, closing the box runs the join-failed exit; with false, the
	/// caller decides what closing means.
	/// </summary>
	private IMessageBoxContext ShowEnterRoomErrorMessage(string message, bool failed = true)
	{
		string caption = Resources.LABEL_ERROR;
		IMessageBoxContext messageBoxContext = conferenceRoomEnterWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK);
		if (failed)
		{
			messageBoxContext.OnClosed += delegate
			{
				ExecuteWhenJoinConferenceFailed();
			};
		}
		return messageBoxContext;
	}

	/// <summary>
	/// Uses two dispatcher hops. The first shows a blocking modal box on the UI thread. Once it is
	/// dismissed, the join-failed exit is queued at Background priority, so higher-priority pending
	/// work runs first, and it is skipped if the application is gone by then. No Shutdown is called
	/// here: the session ends through ExecuteWhenJoinConferenceFailed.
	/// </summary>
	private void ShowEnterRoomErrorMessageBoxAndShutdown(string message, string title)
	{
		Application.Current.Dispatcher.BeginInvoke((Action)delegate
		{
			MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
			// Inside the first delegate, CurrentDispatcher is the UI thread's dispatcher.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
			{
				if (Application.Current != null)
				{
					ExecuteWhenJoinConferenceFailed();
				}
			});
		});
	}

	/// <summary>
	/// Join-failed exit. It hides the entry window, which saves devices, saves them once more, then
	/// calls Stop. For a session that never joined, Stop stops the engine logic and raises Exited.
	/// </summary>
	private void ExecuteWhenJoinConferenceFailed()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ExecuteWhenJoinConferenceFailed()");
		HideConferenceRoomEnterWindow();
		DeviceSettingWriteRegistory();
		Stop();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ExecuteWhenJoinConferenceFailed()");
	}

	/// <summary>
	/// Normal leave. The exit path runs at once, with no message and no status post.
	/// </summary>
	private void OnLeftNormally(V5ErrorInfoCli leaveInfo)
	{
		ExecuteWhenLeftConference();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "OnLeaveNormally()");
	}

	/// <summary>
	/// For every reason, CloseAllUiWindow is called first, then a box on the main window runs the
	/// exit path when OK is clicked. The reason groups differ only in caption and text. The rejoin
	/// request for the same event is sent separately by the WithLatestFrom subscription in
	/// OnRXLibVM5Created.
	/// </summary>
	private void OnLeftAbnormally(V5ErrorInfoCli leaveInfo)
	{
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(leaveInfo.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, leaveInfo.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)leaveInfo.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		switch (leaveInfo.reason)
		{
		// A system reject shows a thank-you message to customers and a forced-exit message naming
		// the last rejecter to everyone else. That name is null if no rejecter event has arrived.
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_CONFERENCE_SYSTEM_REJECT:
		{
			mainWindow.CloseAllUiWindow();
			if (base.RXLibVM5.ConferenceFeature.IsCustomer.Value)
			{
				string caption3 = Resources.LABEL_ENDED;
				string message3 = string.Format(Resources.LABEL_THANKYOU_FOR_USING);
				mainWindow.ShowMessageBox(message3, caption3, MessageBoxButtons.OK).OnOkClick += delegate
				{
					ExecuteWhenLeftConference();
				};
			}
			else
			{
				string caption2 = Resources.LABEL_FORCE_EXIT;
				// The rejecter name is the latest one received from the event stream.
				string message2 = string.Format(Resources.LABEL_REJECTED_FORCE_EXIT, lastRejecterName);
				mainWindow.ShowMessageBox(message2, caption2, MessageBoxButtons.OK).OnOkClick += delegate
				{
					ExecuteWhenLeftConference();
				};
			}
			break;
		}
		// A supervisor reject uses an empty caption and a fixed message.
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_SUPERVISOR_REJECT:
		{
			mainWindow.CloseAllUiWindow();
			string caption5 = string.Empty;
			string message5 = string.Format(Resources.LABEL_ADVICEMENT_ENDED);
			mainWindow.ShowMessageBox(message5, caption5, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_RESERVE_CONFERENCE_END:
		{
			mainWindow.CloseAllUiWindow();
			string caption6 = Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
			string message6 = Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME;
			mainWindow.ShowMessageBox(message6, caption6, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_FORCED_TERMINATION_CONFERENCE:
		{
			mainWindow.CloseAllUiWindow();
			string caption7 = Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
			string message7 = Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL;
			mainWindow.ShowMessageBox(message7, caption7, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		// The server-side closes listed here all show the conference-server disconnect text with
		// the codes.
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_TOKEN_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_CONFERENCE_LOCKED:
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_NON_CONFERENCE_ID:
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_NO_VACANCY:
		case V5ErrorReason_tag.V5_CONFERENCE_CLOSE_FROM_SERVER_CLOSE_REASON_SERVER_ERROR:
		{
			mainWindow.CloseAllUiWindow();
			string caption4 = Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
			string message4 = string.Format("{0}\n{1}", Resources.ERROR_DISCONNECTED_CONF_SVR, codesText);
			mainWindow.ShowMessageBox(message4, caption4, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		// Media stream disconnects share one text, and the codes tell them apart.
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_GENERAL_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_DISCONNECTED:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_CONNECTION_LOST:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_CONNECTION_TIMEOUT:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_NO_RESPONSE:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_TERMINATED:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_MISC_LOCAL_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_MISC_REMOTE_ERROR:
		case V5ErrorReason_tag.V5_VIDYO_IO_DISCONNECT_REASON_MISC_ERROR:
		{
			mainWindow.CloseAllUiWindow();
			string caption3 = Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
			string message3 = string.Format("{0}\n{1}", Resources.ERROR_DISCONNECTED_STREAM_SVR, codesText);
			mainWindow.ShowMessageBox(message3, caption3, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		// Client-side conference connection failures show the same disconnect text as the server
		// closes above.
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_RECONNECTING_CLOSE_FAILED:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_ESTABLISHED_TIMEOUT_CONNECTION_CLOSE_FAILED_STATUS_RECONNECTING:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CLOSE_FROM_SERVER_TIMEOUT:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CLOSE_CONNECTION_TO_ESTABLISHED_TIMEOUT_RECONNECT:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_CLOSE_FROM_SERVER_REASON_UNKNOWN:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_EVENT_TYPE_SEND_MESSAGE_SENDING_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_EVENT_TYPE_REMOVE_FROM_CONFERENCE_SEND_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_EVENT_TYPE_REJECT_PARTICIPANT_SEND_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_EVENT_TYPE_LOCK_CONFERENCE_SENDING_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_EVENT_TYPE_UPDATE_CONFERENCE_NAME_SENDING_ERROR:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_RECONNECT_FAILED:
		{
			mainWindow.CloseAllUiWindow();
			string caption2 = Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
			string message2 = string.Format("{0}\n{1}", Resources.ERROR_DISCONNECTED_CONF_SVR, codesText);
			mainWindow.ShowMessageBox(message2, caption2, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		// Unknown reasons put the reason number into the illegal-exit message and add the status
		// part.
		default:
		{
			mainWindow.CloseAllUiWindow();
			string caption = Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
			string message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)leaveInfo.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			mainWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
			break;
		}
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "OnLeaveAbnormally()");
	}

	/// <summary>
	/// Shows the same two messages as a system reject in OnLeftAbnormally, but the rejecter name
	/// comes from this event instead of the stored field. Only the OK click runs the exit path.
	/// </summary>
	private void OnRejected(RejectedArgs rejectedArgs)
	{
		mainWindow.CloseAllUiWindow();
		if (base.RXLibVM5.ConferenceFeature.IsCustomer.Value)
		{
			string caption2 = Resources.LABEL_ENDED;
			string message2 = string.Format(Resources.LABEL_THANKYOU_FOR_USING);
			mainWindow.ShowMessageBox(message2, caption2, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
		}
		else
		{
			string caption = Resources.LABEL_FORCE_EXIT;
			string message = string.Format(Resources.LABEL_REJECTED_FORCE_EXIT, rejectedArgs.Rejecter.Value.displayName);
			mainWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK).OnOkClick += delegate
			{
				ExecuteWhenLeftConference();
			};
		}
	}

	/// <summary>
	/// Only posts the status to the portal. No window or exit work happens here.
	/// </summary>
	private void OnLeavedConference(V5ErrorInfoCli errorInfo)
	{
		NoticeStatus("onLeavedConference", errorInfo);
	}

	/// <summary>
	/// Posts the status and logs the built message at error level. This handler shows no box and
	/// starts no exit. The two status-change reasons get the internal error text with codes; any
	/// other reason gets the illegal-exit text with its number.
	/// </summary>
	private void OnLibFatalError(V5ErrorInfoCli errorInfo)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnLibFatalError()");
		Logging.Instance.Log(VM5LoggingBase.Level.Debug, "OnLibFatalError() category={0} reason={1}", errorInfo.category, errorInfo.reason);
		NoticeStatus("onLibFatalError", errorInfo);
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(errorInfo.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, errorInfo.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		string message = string.Empty;
		switch (errorInfo.reason)
		{
		case V5ErrorReason_tag.V5_FATAL_STATUS_CHANGE_FAILED_REJECT_BEGIN_SESSION:
		case V5ErrorReason_tag.V5_FATAL_STATUS_CHANGE_FAILED_VERSION_UNMUCHED:
			message = string.Format("{0} {1}", Resources.ERROR_APP_INTERNAL, codesText);
			break;
		default:
			message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			break;
		}
		message = string.Format("OnLibFatalError:{0}", message);
		Logging.Instance.Log(VM5LoggingBase.Level.Error, message);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnLibFatalError()");
	}

	/// <summary>
	/// Works like OnLibFatalError but with no status post. The reason is mapped to a device, mute,
	/// video, sharing or permission text, and the result is only logged.
	/// </summary>
	private void OnAsyncError(V5ErrorInfoCli errorInfo)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnAsyncError()");
		Logging.Instance.Log(VM5LoggingBase.Level.Debug, "OnAsyncError() category={0} reason={1}", errorInfo.category, errorInfo.reason);
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(errorInfo.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, errorInfo.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		string message = string.Empty;
		switch (errorInfo.reason)
		{
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_SELECT_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MICROPHONE_SELECT_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_SPEAKER_SELECT_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_DEV_SELECT_INTERNAL, codesText);
			break;
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_MUTE_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_UNMUTE_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_CANT_MUTE_CAMERA, codesText);
			break;
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MICROPHONE_MUTE_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MICROPHONE_UNMUTE_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_CANT_MUTE_MIC, codesText);
			break;
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_SPEAKER_MUTE_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_SPEAKER_UNMUTE_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_CANT_MUTE_SPEAKER, codesText);
			break;
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_RAW_FRAME_LISTEN_START_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_CAMERA_RAW_FRAME_LISTEN_STOP_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MONITOR_RAW_FRAME_LISTEN_START_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MONITOR_RAW_FRAME_LISTEN_STOP_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_WINDOW_SHARE_RAW_FRAME_LISTEN_START_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_WINDOW_SHARE_RAW_FRAME_LISTEN_STOP_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_REMOTE_CAMERA_RAW_FRAME_LISTEN_START_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_REMOTE_CAMERA_RAW_FRAME_LISTEN_STOP_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_REMOTE_WINDOW_SHARE_RAW_FRAME_LISTEN_START_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_REMOTE_WINDOW_SHARE_RAW_FRAME_LISTEN_STOP_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_CHANGE_VIDEO_INTERNAL, codesText);
			break;
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_MONITOR_SELECT_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_LOCAL_WINDOW_SHARE_SELECT_FAILED:
		case V5ErrorReason_tag.V5_VIDYO_IO_VIRTUAL_WINDOW_SHARE_SELECT_FAILED:
			message = string.Format("{0} {1}", Resources.ERROR_CANT_SHARE, codesText);
			break;
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_METHOD_NOT_ALLOWED_TO_REJECT_PARTICIPANT:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_METHOD_NOT_ALLOWED_TO_LOCK_CONFERENCE:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_METHOD_NOT_ALLOWED_TO_UPDATE_CONFERENCE_NAME:
		case V5ErrorReason_tag.V5_CONFERENCE_CLIENT_METHOD_NOT_ALLOWED_TO_UNKNOWN_EVENT:
			message = string.Format("{0} {1}", Resources.ERROR_NOT_ALLOWED, codesText);
			break;
		default:
			message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			break;
		}
		message = string.Format("OnAsyncError:{0}", message);
		Logging.Instance.Log(VM5LoggingBase.Level.Error, message);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnAsyncError()");
	}

	/// <summary>
	/// Builds a pointer view model for each added remote pointer. This class keeps no reference to
	/// it.
	/// </summary>
	private void OnRemotePointerObjectAdded(V5RemotePointer pointer)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnRemotePointerObjectAdded()");
		new DrawingPointerVM(base.RXLibVM5, pointer);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnRemotePointerObjectAdded()");
	}

	/// <summary>
	/// Shows the invite result on the main window: an address-or-send problem, a server problem, or
	/// success with the addresses listed. The status value is read and discarded.
	/// </summary>
	private void OnInviteMailIsSent(InviteMailIsSentArgs sentResult)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnInviteMailIsSent()");
		V5ErrorInfoCli result = sentResult.Result;
		_ = sentResult.Status;
		string mailAddress = sentResult.MailAddress;
		string statusCodeText = string.Empty;
		if (!string.IsNullOrEmpty(result.status))
		{
			statusCodeText = string.Format(Resources.LABEL_STATUS_CODE, result.status);
		}
		string errorCodeText = string.Format(Resources.LABEL_ERROR_CODE, (int)result.reason);
		string codesText = string.Format("{0} {1}", errorCodeText, statusCodeText);
		string caption = string.Empty;
		string message = string.Empty;
		switch (result.reason)
		{
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_REQUEST_SEND_NG:
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_RESPONSE_EMAIL_ADDRESS_EMPTY:
			caption = Resources.INVITE_ERROR_TITLE;
			message = string.Format("{0}\n{1}", Resources.INVITE_EMAIL_ADDRESS_IS_INVALID, codesText);
			break;
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_RESPONSE_DATA_PARSE_NG:
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_RESPONSE_NOT_FILLED_WITH_DATA:
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_RESPONSE_RESULT_NG:
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_HTTP_SENDASYNC_FUNCCALL_NG:
			caption = Resources.INVITE_ERROR_TITLE;
			message = string.Format("{0}\n{1}", Resources.INVITE_INTERNAL_SERVER_ERRORS, codesText);
			break;
		case V5ErrorReason_tag.V5_PORTAL_INVITE_MAIL_EMAIL_SEND_SUCCESS:
			caption = Resources.INVITE_SUCCESS_TITLE;
			// Comma-separated addresses are shown one per line: one,two becomes one, a line break,
			// then two.
			message = string.Format(Resources.INVITE_SUCCESS, mailAddress.Replace(",", "\n"));
			break;
		default:
			// Unknown reasons leave the caption empty and show the reason number with the status
			// part.
			message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)result.reason);
			message = string.Format("{0} {1}", message, statusCodeText);
			break;
		}
		mainWindow.ShowMessageBox(message, caption, MessageBoxButtons.OK);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnInviteMailIsSent()");
	}

	/// <summary>
	/// Common exit after a conference ends. The main window is told first, and devices are read and
	/// saved before StopLogic runs. The screen saver stopper is then released, the entry window
	/// hidden (which saves devices again), and Exited raised last, after everything else has
	/// stopped.
	/// </summary>
	private void ExecuteWhenLeftConference()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ExecuteWhenLeftConference()");
		mainWindow.LeavedConference();
		DeviceSettingWriteRegistory();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.StopLogic()");
		base.RXLibVM5.V5Library.StopLogic();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.StopLogic()");
		base.ScreenSaverStopper.Stop();
		HideConferenceRoomEnterWindow();
		RaiseExited();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ExecuteWhenLeftConference()");
	}

	/// <summary>
	/// Saves the mute state and current name of camera, microphone and speaker, in that order. A
	/// device whose current name is null is skipped entirely, so its earlier stored mute state and
	/// name stay. DeviceSettingReadRegistory reads these values back.
	/// </summary>
	private void DeviceSettingWriteRegistory()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] DeviceSettingWriteRegistory()");
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
		string currentDeviceName = base.RXLibVM5.V5Library.GetCurrentDeviceName(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO) camName : {0}", currentDeviceName);
		if (currentDeviceName != null)
		{
			// The mute state is written only together with a known device name, so the two stored
			// values always come from the same call.
			base.PersistenceManager.SetCameraMuteState(base.RXLibVM5.V5Library.IsCameraMuted());
			base.PersistenceManager.SetCameraDeviceName(currentDeviceName);
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
		string currentDeviceName2 = base.RXLibVM5.V5Library.GetCurrentDeviceName(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN) micName : {0}", currentDeviceName2);
		if (currentDeviceName2 != null)
		{
			base.PersistenceManager.SetMicrophoneMuteState(base.RXLibVM5.V5Library.IsMicrophoneMuted());
			base.PersistenceManager.SetMicrophoneDeviceName(currentDeviceName2);
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
		string currentDeviceName3 = base.RXLibVM5.V5Library.GetCurrentDeviceName(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetCurrentDeviceName(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT) spkName : {0}", currentDeviceName3);
		if (currentDeviceName3 != null)
		{
			base.PersistenceManager.SetSpeakerMuteState(base.RXLibVM5.V5Library.IsSpeakerMuted());
			base.PersistenceManager.SetSpeakerDeviceName(currentDeviceName3);
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] DeviceSettingWriteRegistory()");
	}

	/// <summary>
	/// For each of camera, microphone and speaker: applies the stored mute state, then selects the
	/// first listed device whose name equals the stored name exactly, or the system default when
	/// none matches. For example, a stored microphone named USB Mic with a list of Built-in and
	/// Headset selects the default. The mute state applies even when the device falls back.
	/// </summary>
	private void DeviceSettingReadRegistory()
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] DeviceSettingReadRegistory()");
		bool cameraMuteState = base.PersistenceManager.GetCameraMuteState();
		string cameraDeviceName = base.PersistenceManager.GetCameraDeviceName();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.MuteCamera({0})", cameraMuteState);
		base.RXLibVM5.V5Library.MuteCamera(cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.MuteCamera({0})", cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
		V5DeviceCli[] deviceList = base.RXLibVM5.V5Library.GetDeviceList(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
		// Stays true until the stored name is matched. The default is selected only while it stays
		// true, which includes an empty device list.
		bool flag = true;
		V5DeviceCli[] array = deviceList;
		foreach (V5DeviceCli v5DeviceCli in array)
		{
			// Exact, case-sensitive string equality. A stored null name matches no listed device
			// with a non-null name.
			if (v5DeviceCli.name == cameraDeviceName)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", v5DeviceCli.id);
				base.RXLibVM5.V5Library.SelectDevice(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO, v5DeviceCli.id);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", v5DeviceCli.id);
				flag = false;
				break;
			}
		}
		if (flag)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
			base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_VIDEO);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
		}
		// From here on, the camera-named variables hold the microphone's stored values.
		cameraMuteState = base.PersistenceManager.GetMicrophoneMuteState();
		cameraDeviceName = base.PersistenceManager.GetMicrophoneDeviceName();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] V5Library.MuteMicrophone({0})", cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Error, "[translation][Non Error] NormalController::DeviceSettingReadRegistory() V5Library.MuteMicrophone({0})", cameraMuteState);
		base.RXLibVM5.V5Library.MuteMicrophone(cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] V5Library.MuteMicrophone({0})", cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
		deviceList = base.RXLibVM5.V5Library.GetDeviceList(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
		flag = true;
		array = deviceList;
		foreach (V5DeviceCli v5DeviceCli2 in array)
		{
			if (v5DeviceCli2.name == cameraDeviceName)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", v5DeviceCli2.id);
				Logging.Instance.Log(VM5LoggingBase.Level.Error, "[translation][Non Error] NormalController::DeviceSettingReadRegistory() V5Library.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", v5DeviceCli2.id);
				base.RXLibVM5.V5Library.SelectDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN, v5DeviceCli2.id);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", v5DeviceCli2.id);
				flag = false;
				break;
			}
		}
		if (flag)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
			base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_IN);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
		}
		// From here on, they hold the speaker's stored values.
		cameraMuteState = base.PersistenceManager.GetSpeakerMuteState();
		cameraDeviceName = base.PersistenceManager.GetSpeakerDeviceName();
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] V5Library.MuteSpeaker({0})", cameraMuteState);
		base.RXLibVM5.V5Library.MuteSpeaker(cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] V5Library.MuteSpeaker({0})", cameraMuteState);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
		deviceList = base.RXLibVM5.V5Library.GetDeviceList(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] rxLibVM5.V5Library.GetDeviceList(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
		flag = true;
		array = deviceList;
		foreach (V5DeviceCli v5DeviceCli3 in array)
		{
			if (v5DeviceCli3.name == cameraDeviceName)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", v5DeviceCli3.id);
				base.RXLibVM5.V5Library.SelectDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT, v5DeviceCli3.id);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", v5DeviceCli3.id);
				flag = false;
				break;
			}
		}
		if (flag)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
			base.RXLibVM5.V5Library.SelectDefaultDevice(V5DeviceType_tag.V5_DEVICE_TYPE_AUDIO_OUT);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SelectDefaultDevice(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] DeviceSettingReadRegistory()");
	}

	/// <summary>
	/// True only when both strings are non-empty and equal. For example, (a, a) gives true, (a, b)
	/// false, (empty, empty) false and (null, a) false.
	/// </summary>
	private bool IsSameStringAndBothNotNullEmpty(string str1, string str2)
	{
		if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
		{
			return false;
		}
		return str1 == str2;
	}

	/// <summary>
	/// The portal address and token come from the engine's current connection parameters, not from
	/// the launch info. The persisted UUID identifies this client in the post.
	/// </summary>
	private void NoticeStatus(string eventType, V5ErrorInfoCli errorInfo)
	{
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] NoticeStatus");
		// Posts the event to the portal in the background and, once the post ends or the timeout
		// below fires, tells the resident application it may rejoin. The token source is shared
		// until its timeout has fired, and is then replaced, so later calls get a fresh token.
		Task<Client.NoticeStatusResult> task = new Client(base.RXLibVM5.V5Library.GetConnectionParam().PotalURL, new NetworkPreference(base.PersistenceManager)).NoticeStatus(base.RXLibVM5.V5Library.GetConnectionParam().Token, eventType, errorInfo, base.PersistenceManager.GetUUID(), isConnectionChecker: false);
		// A null task means nothing was posted, so no wait is set up and no rejoin notice follows.
		if (task != null)
		{
			// A continuation registered with an already cancelled token is cancelled at once, so a
			// cancelled source is replaced before its token is handed out.
			if (noticeStatusWaitCancellationTokenSource.IsCancellationRequested)
			{
				noticeStatusWaitCancellationTokenSource.Dispose();
				noticeStatusWaitCancellationTokenSource = new CancellationTokenSource();
			}
			CancellationToken ct = noticeStatusWaitCancellationTokenSource.Token;
			// The continuation runs only if the post finishes before the shared token is
			// cancelled. If the timeout fires first, the continuation is cancelled and the
			// resident application is not told it may rejoin.
			task.ContinueWith(delegate
			{
				NoticeConferenceApplicationIsReadyToRejoin();
			}, ct);
			// CancelAfter restarts the timer on the shared source, so all pending waits share the
			// newest deadline. For example, with posts at 0 s and 3 s, both wait until 8 s: the
			// first post still notifies if it finishes at 6 s, but not if it finishes at 9 s.
			noticeStatusWaitCancellationTokenSource.CancelAfter(NOTICE_STATUS_WAIT_TIMEOUT);
		}
		Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] NoticeStatus");
	}
}
}
