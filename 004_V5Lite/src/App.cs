/*
 * Runs one conference session of the desktop client, from launch to exit. It claims a named mutex
 * so that a second instance shuts down, and opens a ResidentApplicationProxy to the endpoint given
 * as the first argument. It then builds the native library wrapper, its event sinks and the main
 * and login windows. The proxy's connection info triggers JoinConference, which starts the
 * library, restores saved devices, shows the login window and begins a session; library events
 * then drive the login, join, leave and error handlers below. Because ShutdownMode is
 * OnExplicitShutdown, every way out ends in an explicit Shutdown, and m_isJoinedConference decides
 * how an exit order from the proxy is handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using V5DeviceTypeCli = vrms5cli.V5DeviceType_tag;

namespace V5Lite
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		/// <summary>
		/// Named system-wide mutex that allows one running instance. The doubled braces in the
		/// format string emit literal braces, so the name is the prefix followed by the assembly
		/// GUID in braces. It is created unowned during construction and claimed in
		/// Application_Startup. When another instance already owns it, the field is set to null,
		/// which lets Application_Exit tell the two cases apart.
		/// </summary>
		private System.Threading.Mutex m_singleBootMutex = new System.Threading.Mutex(false, string.Format("vrms.V5Lite.{{{0}}}", ApplicationGUID));
		/// <summary>
		/// Channel to the resident application. It is opened in Application_Startup, delivers the
		/// connection info and the exit and settings orders handled at the end of this class, and
		/// is released before Shutdown on the paths that end a session.
		/// </summary>
		private ResidentApplicationProxy m_residentApplication = new ResidentApplicationProxy();
		/// <summary>
		/// Win32 SendMessage, used by OnFloatingWindow to set the icons of a window that the
		/// library reports.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		// //声明Windows消息 
		const int WM_SETICON = 0x80;
		/// <summary>
		/// ICON_SMALL and ICON_BIG are the wParam values WM_SETICON takes to choose which of a
		/// window's two icons is replaced. OnFloatingWindow sends both with the same icon handle.
		/// </summary>
		const int ICON_SMALL = 0;
		const int ICON_BIG = 1;
		/// <summary>
		/// Holds the device names, mute states, server URL and bandwidth settings that this class
		/// reads and writes. One instance is created at startup and shared with both windows, the
		/// web proxy setup and the bandwidth applier.
		/// </summary>
		private PersistenceManager m_persistenceManager;
		private ScreenSaverStopper m_screenSaverStopper;
		/// <summary>
		/// Wrapper around the native conference library. It is constructed with the event sinks,
		/// started by StartLogic in JoinConference and stopped by StopLogic on each path that ends
		/// a session. The device queries used to save and restore settings also go through it.
		/// </summary>
		private libv5liteWrapper.LibV5Lite m_libV5Lite;
		private MainWindow m_mainWindow;
		private LoginWindow m_loginWindow;
		/// <summary>
		/// Null until the resident application orders the connection status to be shown. Each order
		/// builds a new window, and OnConferenceStatisticsNotice forwards statistics to whichever
		/// window was built last.
		/// </summary>
		private ConnectionStatusWindow m_connectionStatusWindow;
		private ChangeLayoutMode m_changeLayoutMode;
		private V5ChatEventSinkCli m_v5ChatEventSinkCli;
		private V5ConferenceEventSinkCli m_v5ConferenceEventSink;
		private V5DeviceEventSinkCli m_v5DeviceEventSink;
		private NoticePointerVM m_noticePointerVM;
		private DrawingPointerVM m_drawingPointerVM;
		private libv5liteWrapper.V5RemotePointer m_V5RemotePointer;
		/// <summary>
		/// Feature flags read from the library once at startup, before StartLogic, and handed to
		/// both windows.
		/// </summary>
		private libv5liteWrapper.FeatureFlags m_featurePermissions;
		/// <summary>
		/// Folder passed to StartLogic. It stays empty until the certificate work folder is set up
		/// during startup.
		/// </summary>
		private string m_vidyoRootCertWorkFolder = "";
		/// <summary>
		/// Set once the library reports a joined conference and never cleared. OnExitOrderReceived
		/// uses it to choose between leaving asynchronously and stopping at once.
		/// </summary>
		private bool m_isJoinedConference = false;

		/// <summary>
		/// Reads the GuidAttribute of the executing assembly. GetValue(0) needs the attribute to be
		/// present; without it the array is empty and the call throws. That would happen during
		/// field initialization, because the mutex name depends on this value.
		/// </summary>
		private static string ApplicationGUID
		{
			get
			{
				GuidAttribute guidAttribute = (GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0);
				return guidAttribute.Value.ToString();
			}
		}

		/// <summary>
		/// Startup handler, where the order of steps matters. The mutex is claimed before anything
		/// is opened, and the proxy is opened next. Then the exception handlers, persistence and
		/// explicit shutdown mode are set, the certificate folder is prepared, and the library is
		/// initialized before any sink or wrapper object is built. The windows come after the
		/// wrapper because they receive it, and the local HTTP server starts last.
		/// </summary>
		private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.INFO, "Startup Parameters: {0}", e.Args);

			// WaitOne with a zero timeout does not block; false means another process holds the
			// mutex. This instance then closes its handle, nulls the field and shuts down before
			// opening anything.
			if (!m_singleBootMutex.WaitOne(0, false))
			{
				m_singleBootMutex.Close();
				m_singleBootMutex = null;

				Shutdown();
				return;
			}

			// Needs at least one command-line argument, the endpoint address. With none, an
			// ArgumentException leaves this handler before the unhandled-exception handlers below
			// are attached.
			OpenResidentApplicationProxy(e);


			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------"); 
			Logging.Instance.Log(Logging.Level.INFO, " Application Start"); 
			Logging.Instance.Log(Logging.Level.INFO, " AppVer:{0}", System.Diagnostics.FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location).FileVersion ); 
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_Startup()");

			// From here on, exceptions on the UI thread and on other threads both lead to a log
			// entry, an error box, a dump and Shutdown.
			this.DispatcherUnhandledException += Application_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			m_persistenceManager = new PersistenceManager();
			// With explicit shutdown mode, closing the main or login window does not end the
			// process. Only the Shutdown calls in this class do, which is why each exit path makes
			// one.
			this.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

			PrepareVidyoCertFolder();

			// Static initialization with the log directory and level, done before the wrapper
			// instance below is constructed.
			libv5liteWrapper.LibV5Lite.Initalize(Logging.Instance.GetLibLogDir(), Logging.Instance.GetLibLogLevel());

			// All of the conference sink's handlers are attached before the sink is handed to the
			// library. Events raised as soon as the library holds the sink therefore already reach
			// these handlers.
			m_v5ConferenceEventSink = new V5ConferenceEventSinkCli();

			m_v5ConferenceEventSink.OnJoinedConferenceEvent += new Action(OnJoinedConference);
			m_v5ConferenceEventSink.OnJoinConferenceFailedEvent += new Action<V5ErrorInfoCli>(OnJoinConferenceFailed);
			m_v5ConferenceEventSink.OnSessionLinkedEvent += new Action<string, Dictionary<string, object>>(OnSessionLinked);
			m_v5ConferenceEventSink.OnBeginSessionFailedEvent += new Action<V5ErrorInfoCli>(OnBeginSessionFailed);
			m_v5ConferenceEventSink.OnVersionUnmatchedEvent += new Action<string>(OnVersionUnmatched);
			m_v5ConferenceEventSink.OnLeavedConferenceEvent += new Action<V5ErrorInfoCli>(OnLeavedConference);
			m_v5ConferenceEventSink.OnFloatingWindowEvent += new Action<IntPtr>(OnFloatingWindow);
			m_v5ConferenceEventSink.OnInviteMailIsSentEvent += new Action<V5ErrorInfoCli, string, string>(OnInviteMailIsSent);
			m_v5ConferenceEventSink.OnConferenceStatisticsNoticeEvent += new Action<V5ConferenceStatisticsAllInfoCli>(OnConferenceStatisticsNotice);
			m_v5ConferenceEventSink.OnRemoteSourceAddedEvent += new Action<V5RomoteSourceChangedCli>(OnRemoteSourceAdded);
			m_v5ConferenceEventSink.OnRemoteSourceRemoveEvent += new Action<V5RomoteSourceChangedCli > (OnRemoteSourceRemove);
			m_v5ConferenceEventSink.OnLibFatalErrorEvent += new Action<V5ErrorInfoCli>(OnLibFatalError);
			m_v5ConferenceEventSink.OnAsyncErrorEvent += new Action<V5ErrorInfoCli>(OnAsyncError);
			m_v5ConferenceEventSink.OnSharingWindowPointingApprovalEvent += new Action<libv5liteWrapper.V5RemoteDesktopInfo>(OnSharingWindowPointingApproval);
			m_v5ConferenceEventSink.OnSharingWindowPointingDisapprovalEvent += new Action<string>(OnSharingWindowPointingDisapproval);
			m_v5ConferenceEventSink.OnRemotePointerObjectAddedEvent += new Action<libv5liteWrapper.V5RemotePointer>(OnRemotePointerObjectAdded);
			m_v5ConferenceEventSink.OnAddShareEvent += new Action<string, bool>(OnAddShare);
            m_v5ConferenceEventSink.OnRemoveShareEvent += new Action<string, bool>(OnRemoveShare);

            // The chat and device sinks get no handlers in this class; they are only passed on to
            // the library and to the windows.
            m_v5ChatEventSinkCli = new V5ChatEventSinkCli();

			m_v5DeviceEventSink = new V5DeviceEventSinkCli();

			// The same three sink objects are gathered twice: EventSinkClis for the windows and
			// libv5liteWrapper.EventISinkClis for the library. The library therefore raises events
			// on the very sinks the windows subscribe to.
			EventSinkClis eventClis = new EventSinkClis()
			{
				v5ConferenceEventSinkCli = m_v5ConferenceEventSink,
				v5ChatEventSinkCli = m_v5ChatEventSinkCli,
				v5DeviceEventSinkCli = m_v5DeviceEventSink
			};

			libv5liteWrapper.EventISinkClis eventISinkClis = new libv5liteWrapper.EventISinkClis();
			eventISinkClis.iV5ConferenceEventSinkCli = m_v5ConferenceEventSink;
			eventISinkClis.iV5ChatEventSinkCli = m_v5ChatEventSinkCli;
			eventISinkClis.iV5DeviceEventSinkCli = m_v5DeviceEventSink;

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] new LibV5Lite(eventISinkClis)");
			// The wrapper instance exists only from here on. Every object built below receives it,
			// so none of them can be created earlier in this handler.
			m_libV5Lite = new libv5liteWrapper.LibV5Lite(eventISinkClis);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] new LibV5Lite(eventISinkClis)");

			m_noticePointerVM = new NoticePointerVM(m_libV5Lite);

			// ChangeLayoutMode wraps the same library instance and is shared with both windows.
			// This class updates it when another share starts or stops and when the saved camera
			// mute state is applied.
			m_changeLayoutMode = new ChangeLayoutMode( m_libV5Lite );

            m_featurePermissions = m_libV5Lite.FeaturePermissions;

			// The main window is built and shown at startup, before any conference is joined.
			// OnJoinedConference later brings it forward with ShowSpecially and Activate.
			m_mainWindow = new MainWindow( m_libV5Lite, eventClis, m_persistenceManager, m_changeLayoutMode, m_featurePermissions );

			// When the main window closes after a forced leave, the session ends through the same
			// path as a normal leave.
			m_mainWindow.OnClosingAfterForcedToLeaveConferenceEvent += new Action(OnClosingAfterForcedToLeaveConference);
			m_mainWindow.Show();

			// The login window is given this App instance as well as the shared objects. It is
			// initialized here but stays hidden until JoinConference calls showLoginWindow, which
			// initializes it again.
			m_loginWindow = new LoginWindow( this, m_libV5Lite, eventClis, m_persistenceManager, m_changeLayoutMode, m_featurePermissions );

			m_loginWindow.Initialize();

			// Every visibility change of the login window saves the current devices. Closing the
			// login window stops the library and ends the app.
			m_loginWindow.IsVisibleChanged += new DependencyPropertyChangedEventHandler(loginWindow_IsVisibleChanged);
			m_loginWindow.Closed += new EventHandler(loginWindow_Closed);

			// The stopper is started only once a conference is joined and stopped in
			// ExecuteWhenLeftConference.
			m_screenSaverStopper = new ScreenSaverStopper(30);

			// The HTTP server is started on this fixed port only after all windows exist.
			ushort port = 21920;
			m_libV5Lite.StartHTTPD(port);

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_Startup()");
		}

		/// <summary>
		/// Fires on both showing and hiding, so every visibility change saves the current camera,
		/// microphone and speaker. As a result, hideLoginWindow saves once itself and once more
		/// through this handler when the window was visible.
		/// </summary>
		private void loginWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] loginWindow_IsVisibleChanged()");

			DeviceSettingWriteRegistory();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] loginWindow_IsVisibleChanged()");
		}

		/// <summary>
		/// Closing the login window ends the process. The library is stopped first, then the proxy
		/// is released and the devices are saved, and Shutdown then leads to Application_Exit.
		/// </summary>
		private void loginWindow_Closed(object sender, EventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] loginWindow_Closed() sender:{0}, eventArgs:{1}", sender, e);

			m_libV5Lite.StopLogic();
			m_residentApplication.Release();
			DeviceSettingWriteRegistory();
			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] loginWindow_Closed()");
		}

		/// <summary>
		/// Resets the login window and puts it into its progress state before showing it;
		/// OnSessionLinked leaves that state once the session is linked. Initialize runs after Show
		/// and Activate, a second time after the call in Application_Startup.
		/// </summary>
		public void showLoginWindow()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] showLoginWindow()");

			m_loginWindow.Clear();
			m_loginWindow.EnterProgress(true);
			m_loginWindow.Show();
			m_loginWindow.Activate();
			m_loginWindow.Initialize();

			m_loginWindow.Visibility = Visibility.Visible;

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] showLoginWindow()");
		}

		/// <summary>
		/// Saves the devices and then hides the window rather than closing it. Closing would
		/// trigger loginWindow_Closed and shut the app down.
		/// </summary>
		public void hideLoginWindow()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] hideLoginWindow()");

			DeviceSettingWriteRegistory();

			m_loginWindow.Visibility = Visibility.Hidden;

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] hideLoginWindow()");
		}

		/// <summary>
		/// Builds a fresh status window on each call and replaces the field's previous reference.
		/// </summary>
		private void ShowConnectionInfoWindow()
		{
			m_connectionStatusWindow = new ConnectionStatusWindow(m_libV5Lite);
			m_connectionStatusWindow.Visibility = Visibility.Visible;

		}

		public void hideConnectionInfoWindow()
		{
		}

		/// <summary>
		/// Runs when the application exits. Once the mutex is held, it hides the login window,
		/// which saves the devices, and detaches both exception handlers. It then releases and
		/// closes the mutex and disposes the logger last, so the closing lines are still written.
		/// </summary>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
			//SingleInstanceを満たすためにMutex取れずに落ちる時があるので、
			//ReleaseMutex前にApplication_Exitが呼ばれる場合もチェックしておく
			if (m_singleBootMutex == null)
			{
				return;
			}

			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_Exit()");

			hideLoginWindow();
			
			this.DispatcherUnhandledException -= Application_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			m_singleBootMutex.ReleaseMutex();
			m_singleBootMutex.Close();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_Exit()");
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");
			Logging.Instance.Log(Logging.Level.INFO, " Application Finish");
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");

			Logging.Instance.Dispose();
		}

		/// <summary>
		/// Only logs; the session end is not cancelled.
		/// </summary>
		private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_SessionEnding()");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_SessionEnding()");
		}

		private void OnClosingAfterForcedToLeaveConference()
		{
			ExecuteWhenLeftConference();
		}

		/// <summary>
		/// Setting Handled keeps the dispatcher from rethrowing, so this handler alone decides the
		/// outcome: log, error box, full-memory dump, Shutdown. MessageBox.Show blocks, so the dump
		/// is written only after the user closes the box.
		/// </summary>
		private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_DispatcherUnhandledException()");

			e.Handled = true;

			ReportUnhandledException(e.Exception);

			string title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
			string message = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION;
			MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);


			//IOExceptionが発生した際にはDump出力できない模様、FileStreamを利用することで対応
			var dumpPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EVSATOR\\V5Lite\\Dump\\V5MTG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dmp";
			// The file name ends with the current time in yyyyMMdd_HHmmss form. FileMode.Create
			// replaces an existing file of the same name, so two dumps within one second keep only
			// the later one.
			using (var dumpStream = new System.IO.FileStream(dumpPath, System.IO.FileMode.Create,
													 System.IO.FileAccess.ReadWrite,
													 System.IO.FileShare.Write))
			{
				// The dump is written through the open stream's handle, with options for full
				// memory, handle data, unloaded modules, memory info and thread info.
				MiniDump.Write(dumpStream.SafeFileHandle,
									MiniDump.Option.WithFullMemory | MiniDump.Option.WithHandleData | MiniDump.Option.WithUnloadedModules |
				   MiniDump.Option.WithFullMemoryInfo | MiniDump.Option.WithThreadInfo);
			}

			// Shutdown raises Application_Exit, which saves the devices and releases the mutex
			// even after a crash.
			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_DispatcherUnhandledException()");
		}

		/// <summary>
		/// Handles exceptions from any thread of the domain, and repeats the dispatcher handler's
		/// box, dump and Shutdown steps. ExceptionObject is typed as object, so the cast yields
		/// null when it is not an Exception.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] CurrentDomain_UnhandledException()");

			ReportUnhandledException(e.ExceptionObject as Exception);

			string title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
			string message = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION;
			MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);

			//IOExceptionが発生した際にはDump出力できない模様、FileStreamを利用することで対応
			var dumpPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EVSATOR\\V5Lite\\Dump\\V5MTG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dmp";
			using (var dumpStream = new System.IO.FileStream(dumpPath, System.IO.FileMode.Create,
													 System.IO.FileAccess.ReadWrite,
													 System.IO.FileShare.Write))
			{
				MiniDump.Write(dumpStream.SafeFileHandle,
									MiniDump.Option.WithFullMemory | MiniDump.Option.WithHandleData | MiniDump.Option.WithUnloadedModules |
				   MiniDump.Option.WithFullMemoryInfo | MiniDump.Option.WithThreadInfo);
			}

			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] CurrentDomain_UnhandledException()");
		}

		/// <summary>
		/// Writes the exception's full text, including its stack trace, at ERROR level.
		/// </summary>
		private void ReportUnhandledException(Exception ex)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] ReportUnhandledException()");

			Logging.Instance.Log(Logging.Level.ERROR, ex.ToString());

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ReportUnhandledException()");
		}

		/// <summary>
		/// Called when the proxy delivers the token and server URL. It sizes the video area in
		/// device pixels, applies web proxy settings and starts the library on the main window's
		/// handle. It then restores saved devices, shows the login window in its progress state and
		/// begins the session; later library events such as OnSessionLinked or OnBeginSessionFailed
		/// continue the flow.
		/// </summary>
		private void JoinConference( string token, string v5LiteServerUrl)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnReceiveJoinConferenceRequest()");

			IntPtr handle = m_mainWindow.GetWindowHandleForVidyo();
			//wpfの場合はUI基準で考える
			System.Windows.Size size = m_mainWindow.GetVidyoArea();
			// WPF sizes are in device-independent units, and the composition target's scale
			// factors convert them to pixels. For example, a 640 by 360 area at a factor of 1.5
			// gives 960 by 540, and the int cast truncates any fraction. Without a presentation
			// source, the units are used unscaled.
			libv5liteWrapper.Rect viewRect = new libv5liteWrapper.Rect();
			viewRect.x = 0;
			viewRect.y = 0;
			System.Windows.PresentationSource pSource = System.Windows.PresentationSource.FromVisual(m_mainWindow);
			if (pSource != null && pSource.CompositionTarget != null)
			{
				viewRect.width = (int)(size.Width * pSource.CompositionTarget.TransformToDevice.M11);
				viewRect.height = (int)(size.Height * pSource.CompositionTarget.TransformToDevice.M22);
			}
			else
			{
				viewRect.width = (int)size.Width;
				viewRect.height = (int)size.Height;
			}

			// Web proxy settings are applied before StartLogic, through a new manager built from
			// the stored settings.
			WebProxyManager proxyManager = new WebProxyManager(m_libV5Lite, m_persistenceManager);
			proxyManager.Apply();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.StartLogic(handle, rect, null, m_vidyoRootCertWorkFolder)");
			// The library is started on the handle returned by the main window, with the computed
			// pixel rectangle and the certificate work folder prepared at startup.
			m_libV5Lite.StartLogic(handle, viewRect, null, m_vidyoRootCertWorkFolder);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.StartLogic(handle, rect, null, m_vidyoRootCertWorkFolder)");

			libv5liteWrapper.FeatureFlags featurePermissions = m_libV5Lite.FeaturePermissions;

			// Saved mute states and device choices are applied after StartLogic and before the
			// session begins.
			DeviceSettingReadRegistory();


			showLoginWindow();

			// Turns the server URL into the client API endpoint. That endpoint is passed to
			// BeginSession together with the token and this executable's file version.
			String evsatorPortalUrl = GetEvsatorPortalUrl(v5LiteServerUrl);

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.BeginSession(url, token, getVersionString())");
			m_libV5Lite.BeginSession(evsatorPortalUrl, token, getVersionString());
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.BeginSession(url, token, getVersionString())");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnReceiveJoinConferenceRequest()");
		}

		/// <summary>
		/// Returns the FileVersion of the running assembly's file, the same value logged at
		/// startup. It is sent to the server by BeginSession.
		/// </summary>
		string getVersionString()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] getVersionString()");
			System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] getVersionString()");

			return fileVersion.FileVersion;
		}

		/// <summary>
		/// Appends a slash only when it is missing, then the fixed API path, so "x" and "x/" both
		/// become "x/api/v5lite/client/". A null URL makes EndsWith throw.
		/// </summary>
		private string GetEvsatorPortalUrl(string serverUrl)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] GetEvsatorPortalUrl()");

			string evsatorServerUrl = serverUrl;
			if (!evsatorServerUrl.EndsWith("/")) evsatorServerUrl = evsatorServerUrl + "/";
			evsatorServerUrl = evsatorServerUrl + "api/v5lite/client/";

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GetEvsatorPortalUrl() evsatorServerUrl={0}", evsatorServerUrl);
			return evsatorServerUrl;
		}

		/// <summary>
		/// Fills in the display name, leaves the progress state entered by showLoginWindow and
		/// focuses the name input. It then passes the same name and parameters to both windows.
		/// </summary>
		private void OnSessionLinked(string displayName, Dictionary<string, object> param)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnSessionLinked()");

			m_loginWindow.DisplayName = displayName;
			m_loginWindow.EnterProgress(false);
			m_loginWindow.DisplayNameInput.Focus();

			m_loginWindow.OnSessionLinked(displayName, param);
			m_mainWindow.OnSessionLinked(displayName, param);

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnSessionLinked()");
		}

		/// <summary>
		/// Shows an error in the login window and ends the app once the box closes. The four
		/// session-info reasons get the conference-info message followed by the code line. Any
		/// other reason uses the failure label with the reason number and the status.
		/// </summary>
		private void OnBeginSessionFailed( V5ErrorInfoCli errorInfo )
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnBeginSessionFailed()");

			Logging.Instance.Log(Logging.Level.INFO, "OnBeginSessionFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

			// Status text is added only when the library sent one. errorInfoMsg joins the code
			// label and the status with a space, so without a status it ends in a trailing space.
			String status ="";
			if(!string.IsNullOrEmpty(errorInfo.status))
			    status = String.Format(V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status );

			String errorCode = String.Format( V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
			String errorInfoMsg = string.Format("{0} {1}", errorCode, status);

			String errorMsg = "";
			switch (errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_SESSION_INFO_CANT_GET:
				case vrms5cli.V5ErrorReason_tag.V5ER_SESSION_INFO_PARSE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_SESSION_INFO_SERVER_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_SESSION_INFO_URL_NOT_FOUND:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
					break;
				default:
					errorMsg = String.Format(V5Lite.Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
					errorMsg = String.Format("{0} {1}", errorMsg, status);
					break;
			}

			String title = V5Lite.Properties.Resources.LABEL_ERROR;
			Controls.IMessageBoxContext context = m_loginWindow.ShowMessageBox(errorMsg, title,
				Controls.Popups.Common.MessageBoxButtons.OK);

			// The shutdown is tied to the box's OnClosed event, not to a particular button.
			context.OnClosed += delegate (Controls.IPopupContext box)
			{
				ExecuteWhenJoinConferenceFailed();
			};

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnBeginSessionFailed()");
		}

		/// <summary>
		/// Shows the version the server requires and, like a begin-session failure, ends the app
		/// when the box closes.
		/// </summary>
		private void OnVersionUnmatched( string requireVersion )
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnVersionUnmatched()");

			Logging.Instance.Log(Logging.Level.INFO, "[In] OnVersionUnmatched() requireVersion={0}", requireVersion);

			String title = V5Lite.Properties.Resources.LABEL_ERROR;
			String message = String.Format( V5Lite.Properties.Resources.LABEL_REQUIRED_APP_VERSION, requireVersion );

			Controls.IMessageBoxContext context = m_loginWindow.ShowMessageBox(message, title,
				Controls.Popups.Common.MessageBoxButtons.OK);
			context.OnClosed += delegate (Controls.IPopupContext box)
			{
				ExecuteWhenJoinConferenceFailed();
			};
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnVersionUnmatched()");
		}

		/// <summary>
		/// Applies bandwidth settings, starts the screen-saver stopper, and switches the main
		/// window to its joined state and brings it forward. It then hides the login window.
		/// m_isJoinedConference is set last, after all of these steps.
		/// </summary>
		private void OnJoinedConference()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnJoinedConference()");

			// Bandwidth is applied only after the join succeeds, using the current persisted
			// settings.
			ApplyBandWidthSetting();

			m_screenSaverStopper.Start();

			m_mainWindow.JoinedConference();

			m_mainWindow.ShowSpecially();
			m_mainWindow.WindowState = System.Windows.WindowState.Normal;
			m_mainWindow.Activate();

			//joinに成功すると入室を阻害しないようにLoginWindowを抑止する
			hideLoginWindow();

			this.m_isJoinedConference = true;

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnJoinedConference()");
		}

		/// <summary>
		/// Maps each join failure to a message in the login window, with three outcomes. Most
		/// reasons show a box whose closing ends the app through ExecuteWhenJoinConferenceFailed.
		/// Name, URI and password reasons show a box or the password popup and keep the app
		/// running. The portal's own error code shows nothing and also leaves the app running.
		/// </summary>
		private void OnJoinConferenceFailed( V5ErrorInfoCli errorInfo )
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnJoinConferenceFailed()");

			Logging.Instance.Log(Logging.Level.INFO, "OnJoinConferenceFailed() category={0} reason={1}", errorInfo.category, errorInfo.reason);

			String status = "";
			if (!string.IsNullOrEmpty(errorInfo.status))
				status = String.Format(V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);

			String errorCode = String.Format(V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
			String errorInfoMsg = string.Format("{0} {1}", errorCode, status);

			String errorMsg = "";

			switch (errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_NOT_FOUND:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.LoginRequestFailed:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.LABEL_CONFERENCE_LOCK, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_GONE:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_EXPIRED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_GET_CONF_INFO, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_BUSY:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.LABEL_NO_VACANCY, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ENTERROOM_NG_SERVER_ERROR:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CONF_SVR_INTERNAL, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_RSVW_END:
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_LEAV_BY_CTRL:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CONF_ENDED_ALREADY, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_CANT_GET:
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_INFO_PARSE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_INFO_SERVER_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_LIBCONF_ADDRESS_CANT_GET:
				case vrms5cli.V5ErrorReason_tag.V5ER_LIBCONF_ADDRESS_INVALID:
				case vrms5cli.V5ErrorReason_tag.V5ER_LIBCONF_ADDRESS_SERVER_ERR:
				case vrms5cli.V5ErrorReason_tag.V5ER_ENTERCONF_SERVER_NOT_FOUND:
				case vrms5cli.V5ErrorReason_tag.V5ER_NEED_STUN:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.LoginRequestNameFailed:
					// failed is false here, so closing the box only clears the login window
					// instead of shutting down.
					var context = ShowEnterRoomErrorMessage(V5Lite.Properties.Resources.LABEL_ENTER_USER_NAME, false);
					context.OnClosed += delegate (Controls.IPopupContext box)
					{
						m_loginWindow.Clear();
					};
					break;

				case vrms5cli.V5ErrorReason_tag.LoginRequestUriFailed:
					var screenNameContext = ShowEnterRoomErrorMessage(V5Lite.Properties.Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED, false);
					screenNameContext.OnClosed += delegate (Controls.IPopupContext box)
					{
						m_loginWindow.Clear();
					};
					break;

				// The invalid-password box is shown only while the login window is not hidden, and
				// its OK opens the password popup. When the window is hidden, nothing is shown.
				case vrms5cli.V5ErrorReason_tag.LoginRequestNameUriFailed:
				case vrms5cli.V5ErrorReason_tag.LoginRequestPasswordFailed:
					if (m_loginWindow.Visibility != Visibility.Hidden)
					{
						ShowEnterRoomErrorMessage(V5Lite.Properties.Resources.LABEL_INVALID_PASSWORD, false).OnOkClick += m_loginWindow.ShowPasswordPopup;
					}
					//パスワード誤り時は、ビデオウインドウはブランクを表示するため、
					//ウインドウ非表示は行わない
					break;

				// These reasons open the password popup without a message. They return instead of
				// break, so the closing debug line is not logged.
				case vrms5cli.V5ErrorReason_tag.LoginRequestMcuFailed:
				case vrms5cli.V5ErrorReason_tag.LoginRequestPrivilegeFailed:
					if (m_loginWindow.Visibility != Visibility.Hidden)
					{
						m_loginWindow.ShowPasswordPopup();
					}
					//パスワード誤り時は、ビデオウインドウはブランクを表示するため、
					//ウインドウ非表示は行わない
					return;

				case vrms5cli.V5ErrorReason_tag.V5ER_VIEWSDK_CONF_ENTER_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_INIT_VIDYO_CONNECTOR_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_REG_LISTENER_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_INIT_VIDYO_ENDPOINT_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_DEVICE_SELECT_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_ROSTER_GET_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_ENDPOINT_NO_SEARCH_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_NETWORK_LOG_GET_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_INIT_LIB, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_CONF_OVER:
				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_PAR_OVER:
				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_USER_NOT_LOGIN:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_COMMUNICATE_STREAM_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.LoginRequestInternetConnectionFailed:
				    errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_LICENCE_AUTH, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_PORTAL_LOGIN_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_PORTAL_GET_SESSION_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_PORTAL_GET_SESSION_ERROR_NO_EVENT:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_CONNECT_CONF_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_PASRSE_PORTAL_URL_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_INVALID_CONF_ADDRESS, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;
				case vrms5cli.V5ErrorReason_tag.V5ER_AUTHENTICATE_PROXY_GET_DATA_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_INVALID_PROXY_INFO, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_INVALID_SERVER_CERT:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_CONNECT_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_INVALID_CONFSVR_ADDR:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_CONNECT_CONF_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_PROTOCOL_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_CONNECT_TIMEOUT_LONGTIME:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_TIMEOUT_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_LINK_DOWN:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_COMMUNICATE_CONF_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;
				case vrms5cli.V5ErrorReason_tag.V5ER_ENTERCONF_PARSE_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_TIMEOUT_SVR, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_DEVICE_CTRL_THREAD_CREATE_EVENT_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_DEVICE_CTRL_THREAD_CREATE_THREAD_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_INIT_PHYSICAL_DEVICES_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_INIT_PHYSICAL_DEVICES_COM_CREATEINSTANCE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_REGISTER_PHYSICAL_DEVICES_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_ADD_DEVICE_NOTIFICATION_FAILED:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_INIT_LIB, errorInfoMsg);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;

				// With no box, no shutdown is scheduled from this handler either.
				case vrms5cli.V5ErrorReason_tag.V5ER_PORTAL_GET_SESSION_ERROR_CODE:
					//ポータルで設定した固有のエラーの場合はメッセージ表示しない
					break;
				// Any unlisted reason shows the generic enter-room failure with the reason number
				// and the status, and ends the app when the box closes.
				default:
					errorMsg = String.Format(V5Lite.Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);
					errorMsg = String.Format("{0} {1}", errorMsg, status);
					ShowEnterRoomErrorMessage(errorMsg, true);
					break;
			}
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnJoinConferenceFailed()");
		}

		/// <summary>
		/// Shows an OK box titled with the error label in the login window. When failed is true,
		/// closing it ends the app; when false, the caller decides what closing does. The context
		/// is returned so that callers can attach handlers such as Clear or ShowPasswordPopup.
		/// </summary>
		public Controls.IMessageBoxContext ShowEnterRoomErrorMessage(string message, bool failed)
		{
			String title = V5Lite.Properties.Resources.LABEL_ERROR;
			Controls.IMessageBoxContext context = m_loginWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
			if (failed)
				context.OnClosed += delegate (Controls.IPopupContext box)
			{
				ExecuteWhenJoinConferenceFailed();
			};
			return context;
		}

		/// <summary>
		/// Ends the app after a failed join or session start. Hiding the login window saves the
		/// devices; then the library is stopped and the proxy released. The devices are saved again
		/// after the stop, and Shutdown runs last.
		/// </summary>
		private void ExecuteWhenJoinConferenceFailed()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] ExecuteWhenJoinConferenceFailed()");

			hideLoginWindow();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.StopLogic()");
			m_libV5Lite.StopLogic();
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.StopLogic()");
			m_residentApplication.Release();

			DeviceSettingWriteRegistory();

			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ExecuteWhenJoinConferenceFailed()");
		}

		/// <summary>
		/// A normal leave and the portal's own error code end the app at once. Every other reason
		/// first closes the main window's other UI windows and shows a box on the main window. The
		/// app then ends only from the box's OnOkClick, not from OnClosed as in the join-failure
		/// handlers.
		/// </summary>
		private void OnLeavedConference(V5ErrorInfoCli errorInfo)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnLeavedConference()");

			Logging.Instance.Log(Logging.Level.INFO, "OnLeavedConference() category={0} reason={1}", errorInfo.category, errorInfo.reason);

			String status = "";
			if (!string.IsNullOrEmpty(errorInfo.status))
				status = String.Format(V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);

			String errorCode = String.Format(V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
			String errorInfoMsg = string.Format("{0} {1}", errorCode, status);

			switch (errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_NORMAL:
				case vrms5cli.V5ErrorReason_tag.V5ER_PORTAL_GET_SESSION_ERROR_CODE:
					//会議から通常退室
					ExecuteWhenLeftConference();
					Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnLeavedConference() success");
					return;

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_NOT_FOUND://401
				case vrms5cli.V5ErrorReason_tag.LoginRequestFailed://403
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_GONE://404
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_BUSY://486
				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ENTERROOM_NG_SERVER_ERROR://500
				{
					m_mainWindow.CloseAllUiWindow();

					String title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
					String message = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_DISCONNECTED_CONF_SVR, errorInfoMsg);
					Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
					context.OnOkClick += delegate ()
					{
						ExecuteWhenLeftConference();
					};
					break;
				}

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ENTERROOM_NG_FORCED_OUT://604
				{
					Logging.Instance.Log(Logging.Level.INFO, "Forced to Exit....");
					m_mainWindow.CloseAllUiWindow();

					string title = V5Lite.Properties.Resources.LABEL_FORCE_EXIT;
					// The name in the message is read from the conference sink's
					// ParticipantWhoRejectedMe, not from errorInfo.
					string message = string.Format(V5Lite.Properties.Resources.LABEL_REJECTED_FORCE_EXIT, m_v5ConferenceEventSink.ParticipantWhoRejectedMe.displayName);
					Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
					context.OnOkClick += delegate ()
					{
						ExecuteWhenLeftConference();
					};
					break;
				}

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_ROOM_RSVW_END://600
				{
					m_mainWindow.CloseAllUiWindow();

					String title = V5Lite.Properties.Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
					String message = V5Lite.Properties.Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME;
					Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
					context.OnOkClick += delegate ()
					{
						ExecuteWhenLeftConference();
					};
					break;
				}

				case vrms5cli.V5ErrorReason_tag.V5ER_CONF_LEAV_BY_CTRL://603
				{
					m_mainWindow.CloseAllUiWindow();

					String title = V5Lite.Properties.Resources.LABEL_CONFERENCE_END_ALERT_TITLE;
					String message = V5Lite.Properties.Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL;
					Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
					context.OnOkClick += delegate ()
					{
						ExecuteWhenLeftConference();
					};
					break;
				}

				// License reasons report a stream-server disconnection, while the SSL group below
				// reports a conference-server one.
				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_CONF_OVER:
				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_PAR_OVER:
				case vrms5cli.V5ErrorReason_tag.V5ER_LICENSE_USER_NOT_LOGIN:
					{
						m_mainWindow.CloseAllUiWindow();

						String title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
						String message = string.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_DISCONNECTED_STREAM_SVR, errorInfoMsg);
						Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
						context.OnOkClick += delegate ()
						{
							ExecuteWhenLeftConference();
						};
						break;
					}
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_CONNECT_SKIP_STS_NONE:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_HANDSHAKE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_SEND_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_RECEIVE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_LINK_DOWN:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_SEND_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_RECEIVE_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_CLOSED_BY_PEER:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_WRITE_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_READ_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_SSL_SHUTDOWN_ERROR:
					{
						m_mainWindow.CloseAllUiWindow();

						String title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
						String message = string.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_DISCONNECTED_CONF_SVR, errorInfoMsg);
						Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
						context.OnOkClick += delegate ()
						{
							ExecuteWhenLeftConference();
						};
						break;
					}


				// Unknown reasons show the illegal-exit message with the reason number and the
				// status.
				default:
					{
						m_mainWindow.CloseAllUiWindow();

						String title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE;
						String message = String.Format(V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
						message = String.Format("{0} {1}", message, status);
						Controls.IMessageBoxContext context = m_mainWindow.ShowMessageBox(message, title, Controls.Popups.Common.MessageBoxButtons.OK);
						context.OnOkClick += delegate ()
						{
							ExecuteWhenLeftConference();
						};
						break;
					}
			}
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnLeavedConference()");

		}

		/// <summary>
		/// Fatal library errors are only formatted and logged at ERROR level with an
		/// "OnLibFatalError:" prefix. No box is shown and the app keeps running. Exception and
		/// unknown reasons use the internal-error text; anything else uses the illegal-exit text.
		/// </summary>
		private void OnLibFatalError(V5ErrorInfoCli errorInfo)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnLibFatalError()");

			Logging.Instance.Log(Logging.Level.INFO, "OnLibFatalError() category={0} reason={1}", errorInfo.category, errorInfo.reason);

			String status = "";
			if (!string.IsNullOrEmpty(errorInfo.status))
				status = String.Format(V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);

			String errorCode = String.Format(V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
			String errorInfoMsg = string.Format("{0} {1}", errorCode, status);

			//----- エラー解析処理 -----
			String errorMsg = "";

			switch (errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_EXCEPTION://71000
				case vrms5cli.V5ErrorReason_tag.V5ER_UNKNOWN://72000
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_APP_INTERNAL, errorInfoMsg);
					break;

				default:
					errorMsg = String.Format(V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
					errorMsg = String.Format("{0} {1}", errorMsg, status);
					break;
			}
			errorMsg = string.Format("OnLibFatalError:{0}", errorMsg);
			Logging.Instance.Log(Logging.Level.ERROR, errorMsg);

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnLibFatalError()");
		}

		/// <summary>
		/// Follows the same pattern for asynchronous errors. Device, mute, layout, sharing and
		/// permission reasons each map to their own text, and the result is only logged, with an
		/// "OnAsyncError:" prefix, without any box or shutdown.
		/// </summary>
		private void OnAsyncError(V5ErrorInfoCli errorInfo)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnAsyncError()");

			Logging.Instance.Log(Logging.Level.INFO, "OnAsyncError() category={0} reason={1}", errorInfo.category, errorInfo.reason);

			String status = "";
			if (!string.IsNullOrEmpty(errorInfo.status))
				status = String.Format(V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status);

			String errorCode = String.Format(V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
			String errorInfoMsg = string.Format("{0} {1}", errorCode, status);

			//----- エラー解析処理 -----
			String errorMsg = "";

			switch (errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_DEVICE_SELECT_EVENT_OVERRUN:
				case vrms5cli.V5ErrorReason_tag.V5ER_DEVICE_CHANGE_INTERNAL_FAULT:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_DEV_SELECT_INTERNAL, errorInfoMsg);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_MUTE_ON_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_MUTE_OFF_TIMEOUT:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_MUTE_CAMERA, errorInfoMsg);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_MIC_ON_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_MIC_OFF_TIMEOUT:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_MUTE_MIC, errorInfoMsg);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_SPEAKER_MUTE_ON_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_SPEAKER_MUTE_OFF_TIMEOUT:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_MUTE_SPEAKER, errorInfoMsg);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_WATCHING_THREAD_TERM_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_WATCHING_THREAD_TERM_UNKNOWN:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_STARTUP_THREAD_TERM_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_STARTUP_THREAD_TERM_UNKNOWN:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_CHANGE_THREAD_TERM_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_VIDEO_LAYOUT_CHANGE_THREAD_TERM_UNKNOWN:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CHANGE_VIDEO_INTERNAL, errorInfoMsg);
					break;

				case vrms5cli.V5ErrorReason_tag.V5ER_SHARING_WATCHING_THREAD_TERM_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_SHARING_WATCHING_THREAD_TERM_UNKNOWN:
				case vrms5cli.V5ErrorReason_tag.V5ER_SHARING_STARTUP_THREAD_TERM_TIMEOUT:
				case vrms5cli.V5ErrorReason_tag.V5ER_SHARING_STARTUP_THREAD_TERM_UNKNOWN:
				case vrms5cli.V5ErrorReason_tag.V5ER_SHARING_THREAD_ALREADY_RUNNING:
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_CANT_SHARE, errorInfoMsg);
					break;
				case vrms5cli.V5ErrorReason_tag.V5ER_NOT_ALLOWED://31080
				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_GET_HOSTINFO://31070
				case vrms5cli.V5ErrorReason_tag.V5ER_KICK_CONF_FAILED://31090
				case vrms5cli.V5ErrorReason_tag.V5ER_KICK_CONF_PARSE_FAILED://31100
					errorMsg = String.Format("{0}\n{1}", V5Lite.Properties.Resources.ERROR_NOT_ALLOWED, errorInfoMsg);
					break;

				default:
					errorMsg = String.Format(V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
					errorMsg = String.Format("{0} {1}", errorMsg, status);
					break;
			}
			errorMsg = string.Format("OnAsyncError:{0}", errorMsg);
			Logging.Instance.Log(Logging.Level.ERROR, errorMsg);

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnAsyncError()");
		}

		/// <summary>
		/// Stores the shared content's width and height, cast to unsigned, in the pointer view
		/// model before passing the window on to the main window.
		/// </summary>
		private void OnSharingWindowPointingApproval(libv5liteWrapper.V5RemoteDesktopInfo window)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnSharingWindowPointingApproval()");
			Logging.Instance.Log(Logging.Level.DEBUG, "  OnSharingWindowPointingApproval() width{0}, height{1}", window.Size.width, window.Size.height);
			m_noticePointerVM.SetShareContentSize((uint)window.Size.width, (uint)window.Size.height);
			m_mainWindow.OnSharingWindowPointingApproval(window);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnSharingWindowPointingApproval()");
		}

		private void OnSharingWindowPointingDisapproval(string uri)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnSharingWindowPointingDisapproval()");
			Logging.Instance.Log(Logging.Level.DEBUG, "  uri:{0}", uri);
			m_mainWindow.OnSharingWindowPointingDisapproval(uri);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnSharingWindowPointingDisapproval()");
		}

		/// <summary>
		/// Builds a DrawingPointerVM for the new pointer without keeping a reference to it in this
		/// class.
		/// </summary>
		private void OnRemotePointerObjectAdded(libv5liteWrapper.V5RemotePointer pointer)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnRemotePointerObjectAdded()");
			new DrawingPointerVM(pointer);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnRemotePointerObjectAdded()");
		}
		/// <summary>
		/// Reports the outcome of an invitation mail on the main window. On success, commas in the
		/// address list become newlines, so two comma-separated addresses show on two lines.
		/// Unknown reasons leave the title empty and show the illegal-exit text.
		/// </summary>
		private void OnInviteMailIsSent( V5ErrorInfoCli errorInfo, String status_, String mailAddress )
		{
			Logging.Instance.Log( Logging.Level.DEBUG, "[In] OnInviteMailIsSent()" );

			String status = "";
			if(!string.IsNullOrEmpty(errorInfo.status) )
			    status = String.Format( V5Lite.Properties.Resources.LABEL_STATUS_CODE, errorInfo.status );

			String errorCode = String.Format( V5Lite.Properties.Resources.LABEL_ERROR_CODE, (int)errorInfo.reason );
			String errorInfoMsg = string.Format( "{0} {1}", errorCode, status );

			String title = "";
			String message = "";
			switch(errorInfo.reason)
			{
				case vrms5cli.V5ErrorReason_tag.V5ER_MAIL_ADDRESS_URL_ENCODE_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_SEND_MAIL_MAIL_ADDRESS:
				{
					title = V5Lite.Properties.Resources.INVITE_ERROR_TITLE;
					message = string.Format("{0}\n{1}", V5Lite.Properties.Resources.INVITE_EMAIL_ADDRESS_IS_INVALID, errorInfoMsg);
					break;
				}

				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_SEND_MAIL_BAP_CALL:
				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_SEND_MAIL_BAP_FAILED:
				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_SEND_MAIL_SERVER_ERROR:
				case vrms5cli.V5ErrorReason_tag.V5ER_CANT_SEND_MAIL_PARSE_FAILED:
				{
					title = V5Lite.Properties.Resources.INVITE_ERROR_TITLE;
					message = string.Format("{0}\n{1}", V5Lite.Properties.Resources.INVITE_INTERNAL_SERVER_ERRORS, errorInfoMsg);
					break;
				}

				case vrms5cli.V5ErrorReason_tag.V5ER_SEND_MAIL_SUCCESS:
				{
					title = V5Lite.Properties.Resources.INVITE_SUCCESS_TITLE;
					message = string.Format(V5Lite.Properties.Resources.INVITE_SUCCESS, mailAddress.Replace(",", "\n"));
					break;
				}

				default:
				{
					message = String.Format( V5Lite.Properties.Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason );
					message = String.Format( "{0} {1}", message, status );
					break;
				}
			}
			// The box is shown on the main window with an OK button and no closing handler, so the
			// session continues whatever the outcome.
			m_mainWindow.ShowMessageBox( message, title, Controls.Popups.Common.MessageBoxButtons.OK );

			Logging.Instance.Log( Logging.Level.DEBUG, "[Out] OnInviteMailIsSent()" );
		}

		/// <summary>
		/// Forwards statistics to the status window. This relies on ShowConnectionInfoWindow having
		/// run, because m_connectionStatusWindow is assigned nowhere else.
		/// </summary>
		private void OnConferenceStatisticsNotice(V5ConferenceStatisticsAllInfoCli info)
		{

			V5ConferenceStatisticsCommunicationInfoCli comm = info.communicationInfo;
			m_connectionStatusWindow.updateStatus(info);

		}

		private void OnRemoteSourceAdded(V5RomoteSourceChangedCli info)
		{

		}

		private void OnRemoteSourceRemove(V5RomoteSourceChangedCli info)
		{

		}

		/// <summary>
		/// Sets both icons of the window that the library reports and records its handle in the
		/// pointer view model. It then attaches a hook for a real handle or removes the hook for
		/// IntPtr.Zero. The icon messages are sent even when the handle is zero.
		/// </summary>
		private void OnFloatingWindow(IntPtr hWnd)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnFloatingWindow()");

			System.Drawing.Icon icon = V5Lite.Properties.Resources.V_MTG5;
			SendMessage(hWnd, WM_SETICON, (IntPtr)ICON_SMALL, icon.Handle);
			SendMessage(hWnd, WM_SETICON, (IntPtr)ICON_BIG, icon.Handle);

			m_noticePointerVM.SetFloatingWindow(hWnd);

			if (hWnd != IntPtr.Zero)
			{
				m_noticePointerVM.AddHookHandler(hWnd);
			}
			else
			{
				m_noticePointerVM.RemoveHookHandler();
			}

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnFloatingWindow()");
		}
        /// <summary>
        /// When a share is added, the library starts watching that URI and the layout mode is
        /// marked as sharing. OnRemoveShare reverses both steps.
        /// </summary>
        private void OnAddShare(string uri,bool isSelfShare)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnAddShare()");

            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.StartWatchShared(uri)");
            m_libV5Lite.StartWatchShared(uri);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.StartWatchShared(uri)");

            this.m_changeLayoutMode.SetIsSharingOthre(true);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnAddShare()");
        }
        private void OnRemoveShare(string uri, bool isSelfShare)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnRemoveShare()");
            Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.StopWatchShared(uri)");
            m_libV5Lite.StopWatchShared(uri);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.StopWatchShared(uri)");

            this.m_changeLayoutMode.SetIsSharingOthre(false);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnRemoveShare()");
        }
        /// <summary>
        /// Common end of a session. The main window leaves its conference state, and the devices
        /// are saved while the library is still running. Then the library stops, the proxy is
        /// released, the screen-saver stopper stops and Shutdown runs.
        /// </summary>
        private void ExecuteWhenLeftConference()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] ExecuteWhenLeftConference()");

			m_mainWindow.LeavedConference();

			DeviceSettingWriteRegistory();

			m_libV5Lite.StopLogic();

			m_residentApplication.Release();

			m_screenSaverStopper.Stop();

			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ExecuteWhenLeftConference()");
		}

		/// <summary>
		/// Saves the current camera, microphone and speaker together with their mute states. For
		/// each kind it reads the device count and the current index. It saves only when at least
		/// one device exists, the count is not below the index, and the item lookup returns a
		/// device.
		/// </summary>
		private void DeviceSettingWriteRegistory()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] DeviceSettingWriteRegistory()");

			//カメラ
			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
			int device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
			int current_device_number = m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");

			// Example: a count of 3 with index 2 passes. A count of 0 never passes, so nothing is
			// saved for video on a machine without cameras.
			if (device_number >= 1 && device_number >= current_device_number)
			{
				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCameraItem({0})", current_device_number);
				V5DeviceNameCli device = m_libV5Lite.GetCameraItem(current_device_number);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCameraItem({0})", current_device_number);

				if (device != null)
				{
					// The mute state is saved only together with a device name, so both are left
					// unchanged when no device is found.
					m_persistenceManager.SetCameraState(m_libV5Lite.IsCameraMuted());
					m_persistenceManager.SetCameraDeviceName(device.name);
				}
			}

			//マイク
			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
			device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
			int current_device_number_ = m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");

			if (device_number >= 1 && device_number >= current_device_number_)
			{
				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetMicrophoneItem({0})", current_device_number_);
				V5DeviceNameCli device = m_libV5Lite.GetMicrophoneItem(current_device_number_);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetMicrophoneItem({0})", current_device_number_);

				if (device != null)
				{
					m_persistenceManager.SetMicrophoneState(m_libV5Lite.IsMicrophoneMuted());
					m_persistenceManager.SetMicrophoneDeviceName(device.name);
				}
			}

			//ヘッドホン
			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
			device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
			int current_device_number__ = m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT);
			Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCurrentDeviceNo(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");

			if (device_number >= 1 && device_number >= current_device_number__)
			{
				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetSpeakerItem({0})", current_device_number__);
				V5DeviceNameCli device = m_libV5Lite.GetSpeakerItem(current_device_number__);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetSpeakerItem({0})", current_device_number__);

				if (device != null)
				{
					m_persistenceManager.SetSpeakerState(m_libV5Lite.IsSpeakerMuted());
					m_persistenceManager.SetSpeakerDeviceName(device.name);
				}
			}

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] DeviceSettingWriteRegistory()");
		}

		/// <summary>
		/// Restores saved settings into the library before a session begins. For each device kind,
		/// a stored mute value, when present, is passed straight to the library's mute call. The
		/// stored name is then compared with each listed device in order, and the first match is
		/// selected through SetConf. When no listed device matches, SetConf is not called.
		/// </summary>
		private void DeviceSettingReadRegistory()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] DeviceSettingReadRegistory()");

			//カメラ
			{
				bool? is_camera_state = m_persistenceManager.IsCameraOn();

				if (is_camera_state != null)
				{
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.MuteCamera({0})", is_camera_state.Value);
					m_libV5Lite.MuteCamera(is_camera_state.Value);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.MuteCamera({0})", is_camera_state.Value);
					// Only the camera's state is also mirrored into the layout mode.
					m_changeLayoutMode.SetIsVideoMute(is_camera_state.Value);
				}

				Optional<string> device_name = m_persistenceManager.GetCameraDeviceName();

				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");
				int device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO)");

				for (int i = 0; i < device_number; i++)
				{
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetCameraItem({0})", i);
					V5DeviceNameCli device = m_libV5Lite.GetCameraItem(i);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetCameraItem({0})", i);

					if (device != null)
					{
						// Example: if the stored name equals the second of three listed cameras,
						// index 1 is selected and the loop stops.
						if (device_name.Equals(device.name))
						{
							Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", i);
							m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, i);
							Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_VIDEO, {0})", i);
							break;
						}
					}
				}
			}

			//マイク
			{
				bool? is_microphone_state = m_persistenceManager.IsMicrophoneOn();

				if (is_microphone_state != null)
				{
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.MuteMicrophone({0})", is_microphone_state.Value);
					m_libV5Lite.MuteMicrophone(is_microphone_state.Value);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.MuteMicrophone({0})", is_microphone_state.Value);
				}

				Optional<string> device_name = m_persistenceManager.GetMicrophoneDeviceName();

				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");
				int device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN)");

				for (int i = 0; i < device_number; i++)
				{
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetMicrophoneItem({0})", i);
					V5DeviceNameCli device = m_libV5Lite.GetMicrophoneItem(i);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetMicrophoneItem({0})", i);

					if (device != null)
					{
						if (device_name.Equals(device.name))
						{
							Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", i);
							m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, i);
							Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_IN, {0})", i);
							break;
						}
					}
				}
			}

			//ヘッドホン
			{
				bool? is_speaker_state = m_persistenceManager.IsSpeakerOn();

				if (is_speaker_state != null)
				{
					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.MuteSpeaker({0})", is_speaker_state.Value);
					m_libV5Lite.MuteSpeaker(is_speaker_state.Value);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.MuteSpeaker({0})", is_speaker_state.Value);
				}

				Optional<string> device_name = m_persistenceManager.GetSpeakerDeviceName();

				Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");
				int device_number = m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT);
				Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetDeviceNumber(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT)");

				for (int i = 0; i < device_number; i++)
				{

					Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.GetSpeakerItem({0})", i);
					V5DeviceNameCli device = m_libV5Lite.GetSpeakerItem(i);
					Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.GetSpeakerItem({0})", i);

					if (device != null)
					{
						if (device_name.Equals(device.name))
						{
							Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", i);
							m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, i);
							Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.SetConf(V5DeviceTypeCli.V5_DEVICE_TYPE_AUDIO_OUT, {0})", i);
							break;
						}
					}
				}
			}

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] DeviceSettingReadRegistory()");
		}

		/// <summary>
		/// Builds the certificate work folder path, with a trailing backslash, under
		/// LocalApplicationData, and creates the folder when it is missing. CreateDirectory also
		/// creates any missing parent folders.
		/// </summary>
		private void PrepareVidyoCertFolder()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] PrepareVidyoCertFolder()");

			String locarAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			m_vidyoRootCertWorkFolder = locarAppData + "\\EVSATOR\\V5Lite\\Data\\";
			if (!System.IO.Directory.Exists(m_vidyoRootCertWorkFolder))
			{
				System.IO.Directory.CreateDirectory(m_vidyoRootCertWorkFolder);
			}

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] PrepareVidyoCertFolder()");
		}

		/// <summary>
		/// Builds a new applier from the persisted settings on each call, so the latest stored
		/// values are used. It runs on join and on the proxy's order.
		/// </summary>
		private void ApplyBandWidthSetting()
		{
			Preferences.BandWidthApplyer bandWidthApplyer = new Preferences.BandWidthApplyer(this.m_persistenceManager, this.m_libV5Lite);
			bandWidthApplyer.Apply();
		}

		/// <summary>
		/// Opens the stored server URL with the default handler. An empty stored value opens a
		/// fixed default site instead, and when no URL is stored nothing is opened.
		/// </summary>
		public void accessForLoginSite()
		{
			Optional<string> serverURL = m_persistenceManager.GetServerURL();

			if (serverURL.HasValue)
			{
				if (serverURL.Value == "")
				{
					System.Diagnostics.Process.Start("https://meeting.example");
				}
				else
				{
					System.Diagnostics.Process.Start(serverURL.Value);
				}
			}
		}

		#region ResidentApplicationProxy Event
		/// <summary>
		/// The first command-line argument is the endpoint address. Both handlers are attached
		/// before Open, so they are in place if Open raises either event.
		/// </summary>
		private void OpenResidentApplicationProxy(System.Windows.StartupEventArgs e)
		{
			if (1 > e.Args.Length) { throw new ArgumentException("Endpoint Address Required."); }

			m_residentApplication.OpenError += OnResidentApplicationOpenError;
			m_residentApplication.Opened += OnResidentApplicationOpened;

			m_residentApplication.Open(e.Args[0]);
		}

		/// <summary>
		/// A failed open releases the proxy and ends the app; no session has started at this point.
		/// </summary>
		private void OnResidentApplicationOpenError()
		{
			m_residentApplication.Release();
			Shutdown();
		}

		/// <summary>
		/// Unsubscribes from Opened so that a repeated event does not attach the handlers twice. It
		/// then attaches the session handlers and asks for the connection info, whose answer
		/// arrives in OnConferenceConnectionInfoReceived.
		/// </summary>
		private void OnResidentApplicationOpened()
		{
			m_residentApplication.Opened -= OnResidentApplicationOpened;

			m_residentApplication.ConferenceConnectionInfoReceived += OnConferenceConnectionInfoReceived;
			m_residentApplication.ApplyBandWidthSettingsOrderReceived += OnApplyBandWidthSettingsOrderReceived;
			m_residentApplication.ShowConnectionStatusOrderReceived += OnShowConnectionStatusOrderReceived;
			m_residentApplication.ExitOrderReceived += OnExitOrderReceived;
			m_residentApplication.ConnectionError += OnResidentAppConnectionError;

			m_residentApplication.GetConferenceConnectionInfo();

		}
		/// <summary>
		/// Reapplies bandwidth from the persisted settings whenever the proxy orders it, even
		/// before a join.
		/// </summary>
		private void OnApplyBandWidthSettingsOrderReceived()
		{
			ApplyBandWidthSetting();
		}
		/// <summary>
		/// Entry into a session: the token and portal URI from the proxy go straight to
		/// JoinConference.
		/// </summary>
		private void OnConferenceConnectionInfoReceived(string token, string portalURI)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceConnectionInfoReceived Portal URI:{0}", portalURI);

			JoinConference(token, portalURI);
		}

		private void OnShowConnectionStatusOrderReceived()
		{
			this.ShowConnectionInfoWindow();
		}

		/// <summary>
		/// Before a join, the proxy is released, the library is stopped and the app ends at once.
		/// After a join, it only asks the library to leave asynchronously and does not shut down
		/// here.
		/// </summary>
		private void OnExitOrderReceived()
		{
			if(this.m_isJoinedConference)
			{
				this.m_libV5Lite.LeaveConferenceAsync();
			}
			else
			{
				this.m_residentApplication.Release();
				this.m_libV5Lite.StopLogic();
				this.Shutdown();
			}
		}

		/// <summary>
		/// A broken link to the resident application is logged as a warning, after which the proxy
		/// is released and the app ends.
		/// </summary>
		private void OnResidentAppConnectionError(Exception e)
		{
			Logging.Instance.Log(Logging.Level.WARNING, "OnResidentAppConnectionError: {0}", e);

			this.m_residentApplication.Release();
			Shutdown();
		}
		#endregion
	}
}
