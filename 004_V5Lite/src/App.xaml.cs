using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using V5Lite.Controllers;
using MessageBox = System.Windows.MessageBox;

namespace V5Lite
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		/// <summary>
		/// The name comes from the assembly GUID. The doubled braces in the format string are
		/// literal braces, so the GUID "1234" gives "vrms.V5Lite.{1234}". Every copy of this build
		/// shares one named mutex, and that is what enforces a single running instance.
		/// </summary>
		private System.Threading.Mutex m_singleBootMutex = new System.Threading.Mutex(false, string.Format("vrms.V5Lite.{{{0}}}", ApplicationGUID));
		private ResidentApplicationProxy m_residentApplication = new ResidentApplicationProxy();
		private PersistenceManager m_persistenceManager;
		/// <summary>
		/// The controller that the connection info chose: a normal meeting or sharing only. Null
		/// until the helper has sent the connection info.
		/// </summary>
		private Controller m_controller;
		/// <summary>
		/// Set by the controller's ControllerInitialized. The helper's orders reach the controller
		/// only after it, because before it the engine does not exist yet.
		/// </summary>
		private bool m_isControllerInitialized = false;

		/// <summary>
		/// The assembly must carry a GuidAttribute. If it does not, GetValue(0) throws while the
		/// mutex field is being initialized.
		/// </summary>
		private static string ApplicationGUID
		{
			get
			{
				GuidAttribute guidAttribute = (GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0);
				return guidAttribute.Value.ToString();
			}
		}


		private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
		{
			Logging.Instance.EnableLogging();
			Logging.Instance.Log(Logging.Level.INFO, "Startup Parameters: {0}", e.Args);

			// WaitOne(0) does not block. If another instance already owns the mutex, this one
			// closes it and sets the field to null before shutting down. Application_Exit checks
			// for that null so it never calls ReleaseMutex on a mutex it does not own.
			if (!m_singleBootMutex.WaitOne(0, false))
			{
				m_singleBootMutex.Close();
				m_singleBootMutex = null;

				Shutdown();
				return;
			}

			OpenResidentApplicationProxy(e);


			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------"); 
			Logging.Instance.Log(Logging.Level.INFO, " Application Start"); 
			Logging.Instance.Log(Logging.Level.INFO, " AppVer:{0}", System.Diagnostics.FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location).FileVersion ); 
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_Startup()");

			this.DispatcherUnhandledException += Application_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			V5LiteCommon.CrashReporter.AddCrashReportFeature(
				"http://crashreporter.example:1127/post_cs",
				Assembly.GetExecutingAssembly().GetName().Version,
				V5LiteCommon.CrashReporter.ApplicationType.Conference,
				Logging.Instance
			);
			V5LiteCommon.CrashReporter.SetLogDir(CustomConstants.GetCrashLogFolderPathIfNotExistMake());
			m_persistenceManager = new PersistenceManager();
			// With OnExplicitShutdown, closing a window never ends the process. Every exit path in
			// this class must call Shutdown itself, or the app stays alive with no window.
			this.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

			// The engine (its static Initialize included) is created by the controller's
			// RxLibVM5Creater once the helper has sent the connection info.

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_Startup()");
		}

		/// <summary>
		/// Wires the controller to the helper: what the controller raises is sent to the helper,
		/// and its exit ends the app. The engine is created on the UI thread once the controller's
		/// first windows are shown (a failure reaches the unhandled-exception handlers); the meeting
		/// starts once the controller reports that it is initialized.
		/// </summary>
		private void StartController(Controller controller)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] StartController()");

			m_controller = controller;
			m_controller.BandWidthSpecified += () => m_residentApplication.SendSpecifiedBandWidthInfo();
			m_controller.CannotChangeMaxNumberOfVideo += () => m_residentApplication.SendCannotChangeMaxNumberOfVideo();
			m_controller.RejoinConferenceRequestSending += (appMode, portalServerUrl, token, passwordInfo) =>
				m_residentApplication.SendRejoinConferenceRequest(appMode, portalServerUrl, token, passwordInfo);
			m_controller.NoticeFirstWindowStarted += () => m_residentApplication.SendNoticeFirstWindowStarted();
			m_controller.CrashReportCodeChangeRequested += (codeType, codeValue) => V5LiteCommon.CrashReporter.SetCrashReportCode(codeType, codeValue);
			m_controller.ControllerInitialized += OnControllerInitialized;
			m_controller.Exited += OnControllerExited;

			m_controller.Prepare();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] StartController()");
		}

		private void OnControllerInitialized()
		{
			m_isControllerInitialized = true;
			m_controller.Start();
		}

		/// <summary>
		/// The controller has left the meeting or stopped the engine: the helper is released and
		/// the app ends.
		/// </summary>
		private void OnControllerExited()
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] OnControllerExited()");

			// Exited can be raised from a worker thread (rejoin), so the shutdown runs on the UI
			// thread.
			this.Dispatcher.BeginInvoke((Action)delegate
			{
				m_residentApplication.Release();
				m_controller.Dispose();
				Shutdown();
			});

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OnControllerExited()");
		}

		/// <summary>
		/// A second instance has a null mutex and leaves through the early return, so it does no
		/// cleanup.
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

			this.DispatcherUnhandledException -= Application_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
			// ReleaseMutex throws unless the calling thread owns the mutex. Startup and Exit both
			// run on the dispatcher thread, which keeps that rule.
			m_singleBootMutex.ReleaseMutex();
			m_singleBootMutex.Close();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_Exit()");
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");
			Logging.Instance.Log(Logging.Level.INFO, " Application Finish");
			Logging.Instance.Log(Logging.Level.INFO, "--------------------------------------------------");

			// The logger is disposed last, and nothing may log after this point.
			Logging.Instance.Dispose();
		}

		/// <summary>
		/// Only logged. The session end is not cancelled, and no settings are saved here.
		/// </summary>
		private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_SessionEnding()");

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_SessionEnding()");
		}

		/// <summary>
		/// Setting Handled stops the dispatcher from rethrowing. The handler then logs, informs the
		/// user, writes a full-memory dump and shuts down.
		/// </summary>
		private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] Application_DispatcherUnhandledException()");

			e.Handled = true;

			ReportUnhandledException(e.Exception);

			string title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
			string message = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION;
			MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);


			//IOExceptionが発生した際にはDump出力できない模様、FileStreamを利用することで対応（MiniDump.Write内で対応済み）
			// The file is named V5MTG_yyyyMMdd_HHmmss.dmp in the Dump folder, which is created when missing.
			MiniDump.Write(CustomConstants.GetConferenceAppDumpOutputDirPathIfNotExistMake(), CustomConstants.ConferenceAppDumpFilePrefix,
									MiniDump.Option.WithFullMemory | MiniDump.Option.WithHandleData | MiniDump.Option.WithUnloadedModules |
				   MiniDump.Option.WithFullMemoryInfo | MiniDump.Option.WithThreadInfo);

			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] Application_DispatcherUnhandledException()");
		}

		/// <summary>
		/// An AppDomain unhandled exception cannot be cancelled, and the runtime may terminate the
		/// process after this returns. The dump is written before that happens.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] CurrentDomain_UnhandledException()");

			ReportUnhandledException(e.ExceptionObject as Exception);

			string title = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE;
			string message = V5Lite.Properties.Resources.LABEL_ILLEGAL_EXCEPTION;
			MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);

			//IOExceptionが発生した際にはDump出力できない模様、FileStreamを利用することで対応（MiniDump.Write内で対応済み）
			// Same dump path pattern as the dispatcher handler.
			MiniDump.Write(CustomConstants.GetConferenceAppDumpOutputDirPathIfNotExistMake(), CustomConstants.ConferenceAppDumpFilePrefix,
									MiniDump.Option.WithFullMemory | MiniDump.Option.WithHandleData | MiniDump.Option.WithUnloadedModules |
				   MiniDump.Option.WithFullMemoryInfo | MiniDump.Option.WithThreadInfo);

			Shutdown();

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] CurrentDomain_UnhandledException()");
		}

		private void ReportUnhandledException(Exception ex)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "[In] ReportUnhandledException()");

			Logging.Instance.Log(Logging.Level.ERROR, ex.ToString());

			Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ReportUnhandledException()");
		}

		#region ResidentApplicationProxy Event
		/// <summary>
		/// The first command-line argument is the helper's endpoint address. With no arguments, an
		/// ArgumentException is thrown. Both handlers are attached before Open, so no open result
		/// can arrive unobserved.
		/// </summary>
		private void OpenResidentApplicationProxy(System.Windows.StartupEventArgs e)
		{
			if (1 > e.Args.Length) { throw new ArgumentException("Endpoint Address Required."); }

			m_residentApplication.OpenError += OnResidentApplicationOpenError;
			m_residentApplication.Opened += OnResidentApplicationOpened;

			m_residentApplication.Open(e.Args[0]);
		}

		/// <summary>
		/// If the helper cannot be opened, the app has no token to join with, so it releases the
		/// proxy and exits.
		/// </summary>
		private void OnResidentApplicationOpenError()
		{
			m_residentApplication.Release();
			Shutdown();
		}

		/// <summary>
		/// Detaching Opened makes this run once. The order handlers are attached before the info
		/// request, so the reply reaches OnConferenceConnectionInfoReceived.
		/// </summary>
		private void OnResidentApplicationOpened()
		{
			m_residentApplication.Opened -= OnResidentApplicationOpened;

			m_residentApplication.ConferenceConnectionInfoReceived += OnConferenceConnectionInfoReceived;
			m_residentApplication.SharingConferenceConnectionInfoReceived += OnSharingConferenceConnectionInfoReceived;
			m_residentApplication.RejoinConferenceResponseReceived += OnRejoinConferenceResponseReceived;
			m_residentApplication.ApplyBandWidthSettingsOrderReceived += OnApplyBandWidthSettingsOrderReceived;
			m_residentApplication.ShowConnectionStatusOrderReceived += OnShowConnectionStatusOrderReceived;
			m_residentApplication.ExitOrderReceived += OnExitOrderReceived;
			m_residentApplication.ConnectionError += OnResidentAppConnectionError;

			// The reply to this request starts the join through
			// OnConferenceConnectionInfoReceived.
			m_residentApplication.GetConferenceConnectionInfo();

		}
		/// <summary>
		/// The helper's bandwidth preferences hold the bandwidth, the maximum number of videos, the
		/// bandwidth extension and the whiteboard options; all of them are applied again.
		/// </summary>
		private void OnApplyBandWidthSettingsOrderReceived()
		{
			if (!m_isControllerInitialized) { return; }

			m_controller.ApplyBandWidthSetting();
			m_controller.ApplyMaxNumberOfVideoSetting();
			m_controller.ApplyBandWidthExtensionSetting();
			m_controller.ApplyWhiteboardSetting();
		}
		/// <summary>
		/// The portal URI is expanded to the API path inside the controller's join.
		/// </summary>
		private void OnConferenceConnectionInfoReceived(ResidentApplicationProxy.ConferenceConnectionInfo info)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "OnConferenceConnectionInfoReceived Portal URI:{0}", info.PortalURI);

			StartController(new NormalController(m_persistenceManager, new RxLibVM5Creater(m_persistenceManager), info));
		}

		private void OnSharingConferenceConnectionInfoReceived(ResidentApplicationProxy.SharingConferenceConnectionInfo info)
		{
			Logging.Instance.Log(Logging.Level.DEBUG, "OnSharingConferenceConnectionInfoReceived Portal URI:{0}", info.PortalURI);

			StartController(new SharingOnlyController(m_persistenceManager, new RxLibVM5Creater(m_persistenceManager), info));
		}

		private void OnRejoinConferenceResponseReceived()
		{
			if (m_controller != null)
			{
				m_controller.NoticeResidentApplicationIsReadyToRejoin();
			}
		}

		private void OnShowConnectionStatusOrderReceived()
		{
			if (!m_isControllerInitialized) { return; }

			m_controller.ShowConnectionInfoWindow();
		}

		/// <summary>
		/// Once joined, the controller leaves asynchronously and the shutdown comes later through
		/// its Exited. Before joining, it stops the engine and raises Exited at once. Without a
		/// ready controller there is nothing to leave, so the app exits at once.
		/// </summary>
		private void OnExitOrderReceived()
		{
			if(this.m_isControllerInitialized)
			{
				this.m_controller.Stop();
			}
			else
			{
				this.m_residentApplication.Release();
				this.Shutdown();
			}
		}

		/// <summary>
		/// Losing the helper connection ends the app, whether or not a conference is joined.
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
