/*
 * Runs a two-stage connection check and reports the outcome through reactive commands. Execute
 * first asks the portal's connection-check API on a separate task. On an OK result it starts the
 * library logic and begins a session with the returned token. The constructor's subscriptions then
 * join a test conference once the session is linked, leave it once joined, and fire Success once
 * it has been left. Failures stop the logic and clear IsChecking, and session or join failures are
 * also reported to the portal through NoticeStatus.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using libv5liteWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteHelper.Models;
using V5LiteHelper.Portal.API;

namespace V5LiteHelper.ConnectionCheck
{
	public class ConnectionCheckFeature : IDisposable
	{
		/// <summary>
		/// Appended to ServerURL only for the clients that send NoticeStatus; the connection-check
		/// client gets the bare ServerURL.
		/// </summary>
		private const string API_BASE_PATH = "/api/v5lite/client/";

		private PersistenceManager persistenceManager;
		private RXLibVM5 rxLibVM5;

		//----------------------------------------
		#region Private Class
		private class PortalResult
		{
			/// <summary>
			/// Compared with the result field of the portal response; only SUCCESS is tested, so
			/// any other value counts as not successful.
			/// </summary>
			public const string SUCCESS = "OK";
			public const string FAIL = "ERROR";
		}

		private class PortalErrorCode
		{
			/// <summary>
			/// Matched against detail.status of a non-OK response to pick ServerBusy over
			/// ConnectionFailed.
			/// </summary>
			public const string SERVER_BUSY = "101";
		}
		#endregion

		//----------------------------------------
		#region Properties
		public ReactiveProperty<Uri> LinkURL { get; private set; }

		/// 接続チェック結果のポータルAPI判定結果を示す代用プロパティです。
		public ReactiveProperty<bool> PortalResultSuccess { get; private set; }
		/// <summary>
		/// Holds detail.status of the last portal response, on success too, and is emptied when
		/// Execute catches an exception.
		/// </summary>
		public ReactiveProperty<string> ErrorCode { get; private set; }
		public ReactiveCommand ConnectionFailed { get; private set; }
		public ReactiveCommand NetworkError { get; private set; }
		public ReactiveCommand ServerBusy { get; private set; }

		public ReactiveProperty<bool> IsChecking { get; private set; }
		public ReactiveCommand Success { get; set; }

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		#endregion



		//----------------------------------------
		#region GoF Instrument
		#region Constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConnectionCheckFeature( PersistenceManager persistenceManager )
		{
			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[In] ConnectionCheckFeature" );
			this.persistenceManager = persistenceManager;
			this.rxLibVM5 = new RXLibVM5( this.persistenceManager );

			// DistinctUntilChanged keeps a false written while already false from notifying again;
			// RaiseLatestValueOnSubscribe gives late subscribers the current state.
			this.IsChecking = new ReactiveProperty<bool>( false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe );
			this.LinkURL = new ReactiveProperty<Uri>();
			this.PortalResultSuccess = new ReactiveProperty<bool>();
            this.ErrorCode = new ReactiveProperty<string>();

			this.ConnectionFailed = new ReactiveCommand();
			this.NetworkError = new ReactiveCommand();
			this.ServerBusy = new ReactiveCommand();

			// 接続チェックオールOKのコマンド
			this.Success = new ReactiveCommand();

			// 入室完了時の処理
			this.rxLibVM5.ConferenceFeature.SessionLinked
				.Subscribe( x =>
			{
				Logging.Instance.Log(
					VM5LoggingBase.Level.DEBUG, "  ConnectionCheckWindowVM SessionLinked" );
				this.rxLibVM5.ConferenceFeature.JoinConference( "Win Connection Test", new HashGenerator( 200, 500 ).Generate( string.Empty ) );
			}).AddTo( this.Disposable );
			
			// 入室失敗時の処理
			this.rxLibVM5.ConferenceFeature.BeginSessionFailed
				.Subscribe( x =>
			{
				Logging.Instance.Log(
					VM5LoggingBase.Level.DEBUG, "  ConnectionCheckWindowVM BeginSessionFailed reason:{0}", x.reason );
				// The failure is signalled first, then the logic stops and IsChecking clears, and
				// last the portal is told the event name, the payload x and the device UUID.
				this.ConnectionFailed.Execute();

				this.rxLibVM5.V5Library.StopLogic();
				this.IsChecking.Value = false;

				// Server settings are loaded again here, so the notice goes to the URL saved at
				// the time of the failure.
				var preference = new ServerPreference( this.persistenceManager );
				preference.Load();
				V5Lite.Portal.API.Client portalAPI = new V5Lite.Portal.API.Client(preference.ServerURL + API_BASE_PATH, new NetworkPreference( this.persistenceManager ));
				portalAPI.NoticeStatus( string.Empty, "onBeginSessionFailed", x, this.persistenceManager.GetUUID(), true );
			}).AddTo( this.Disposable );

			// 入室処理成功時
			this.rxLibVM5.ConferenceFeature.JoinedConference
				.Subscribe( x =>
			{
				Logging.Instance.Log(
					VM5LoggingBase.Level.DEBUG, "  ConnectionCheckWindowVM JoinedConference" );
				// Leaving straight after the join completes the round trip; Success waits for
				// LeavedConference.
				this.rxLibVM5.V5Library.LeaveConferenceAsync();
			}).AddTo( this.Disposable );

			// 入室処理失敗時
			this.rxLibVM5.ConferenceFeature.JoinConferenceFailed
				.Subscribe( x =>
			{
				Logging.Instance.Log(
					VM5LoggingBase.Level.DEBUG, "  ConnectionCheckWindowVM JoinConferenceFailed" );
				this.ConnectionFailed.Execute();

				this.rxLibVM5.V5Library.StopLogic();
				this.IsChecking.Value = false;

				var preference = new ServerPreference( this.persistenceManager );
				preference.Load();
				V5Lite.Portal.API.Client portalAPI = new V5Lite.Portal.API.Client(preference.ServerURL + API_BASE_PATH, new NetworkPreference( this.persistenceManager ));
				portalAPI.NoticeStatus( string.Empty, "onJoinConferenceFailed", x, this.persistenceManager.GetUUID(), true );
			}).AddTo( this.Disposable );

			// 退室処理成功時
			this.rxLibVM5.ConferenceFeature.LeavedConference
				.Subscribe( x =>
			{
				Logging.Instance.Log(
					VM5LoggingBase.Level.DEBUG, "  ConnectionCheckWindowVM LeavedConference" );
				// Success fires only here, so a check passes only after it has both joined and
				// left a conference.
				this.Success.Execute();

				this.rxLibVM5.V5Library.StopLogic();
				this.IsChecking.Value = false;

			}).AddTo( this.Disposable );

			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[Out] ConnectionCheckFeature" );
		}
		#endregion

		#region Disposable
		~ConnectionCheckFeature()
		{
			// The finalizer passes false, which releases nothing; only an explicit Dispose frees
			// the library wrapper and subscriptions.
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		protected virtual void Dispose( Boolean diposing )
		{
			if( diposing )
			{
				if( this.rxLibVM5 != null )
				{
					this.rxLibVM5.Dispose();
				}
				this.Disposable.Dispose();
			}
		}
		#endregion
		#endregion

 		//----------------------------------------
		#region Methods

		#region Public Methods
		public void Execute()
		{
        	Logging.Instance.Log (
        		VM5LoggingBase.Level.DEBUG, "[In] ConnectionCheckFeature Execute");
        	// Set on the caller's thread before the task starts, so bindings show the check as
        	// running at once.
        	this.IsChecking.Value = true;

			// Execute returns once this task is started, without waiting for the check.
			Task feature =
				new Task ( () => 
			{
				// The executing assembly's file version becomes the appVersion given to
				// BeginSession.
				string version = 
					FileVersionInfo.GetVersionInfo ( Assembly.GetExecutingAssembly().Location).FileVersion;
				this.PortalResultSuccess.Value = false;

				try 
				{
					Task<Portal.API.Client.ConnectionCheckResult> task =
						this.CheckWithPortalAPI ( version, 5000 );
					// Wait blocks the task until the portal call ends; a failed call throws here
					// and ends in the catch below as NetworkError.
					task.Wait ();
					this.PortalResultSuccess.Value = 
						string.Equals ( task.Result.result, PortalResult.SUCCESS );
					this.ErrorCode.Value = task.Result.detail.status;

					var preference = new ServerPreference( this.persistenceManager );
					preference.Load();
	
					// On success IsChecking stays true; the constructor's subscriptions clear it
					// when the room check ends.
					if ( this.PortalResultSuccess.Value )
					{
						this.CheckWithEnteringRoom(
							CustomConstants.GetPortalApiUrl( preference.ServerURL ),
							task.Result.token,
							version);
					}
					else if ( task.Result.detail.status == PortalErrorCode.SERVER_BUSY )
					{
						// A busy server is both signalled and reported to the portal with its
						// status code and the UUID.
						this.ServerBusy.Execute ();
						V5Lite.Portal.API.Client portalAPI = new V5Lite.Portal.API.Client(preference.ServerURL + API_BASE_PATH, new NetworkPreference( this.persistenceManager ));
						portalAPI.NoticeStatus( "action_connection_checker", task.Result.detail.status, this.persistenceManager.GetUUID());
					}
					else 
					{
						this.ConnectionFailed.Execute();
					}

					if ( !this.PortalResultSuccess.Value )
					{
						this.IsChecking.Value = false;
					}

					Uri uri;
					if ( Uri.TryCreate ( task.Result.faqAddress, UriKind.Absolute, out uri ) )
					{ 
						if ( uri.Scheme == "http" || uri.Scheme == "https" )
						{
							this.LinkURL.Value = uri; 
						}
					}
					else
					{
						Logging.Instance.Log(
							VM5LoggingBase.Level.WARN, "ConnectionCheck Invalid Address:{0}", task.Result.faqAddress);
					}
				} 
				catch ( Exception e ) 
				{
					// Any exception in the steps above clears ErrorCode and reports NetworkError
					// rather than ConnectionFailed.
					this.ErrorCode.Value = string.Empty;
					Logging.Instance.Log (
						VM5LoggingBase.Level.WARN, "  ConnectionCheckFeature Execute Exception {0}", e );
					this.NetworkError.Execute();
					this.IsChecking.Value = false;
				}
			} );
			feature.Start ();
        }

		public void Abort()
		{
			// No command fires here, and a portal call still running in Execute goes on and can
			// still fire one.
			this.rxLibVM5.V5Library.StopLogic();
			this.IsChecking.Value = false;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// PortalAPI's connectionCheck
		/// </summary>
		/// <param name="version"></param>
		/// <param name="timeout"></param>
		/// <returns></returns>
		private async Task<Portal.API.Client.ConnectionCheckResult> 
			CheckWithPortalAPI (string version, ulong timeout = 5000)
		{
			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[In] CheckWithPortalAPI" );
			// Settings are read fresh each call; the client is asked to check with the device UUID
			// and the given timeout.
			NetworkPreference networkPreference = new NetworkPreference ( this.persistenceManager );
			var serverPreference = new ServerPreference( this.persistenceManager );
			serverPreference.Load();
			Client portal = new Client ( serverPreference.ServerURL, networkPreference );

			var result =
				await portal.ConnectionCheck (
					this.persistenceManager.GetUUID (),
					timeout);
			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[Out] CheckWithPortalAPI" );
			return result;
		}

		private void
			CheckWithEnteringRoom(
				string portalURL, 
				string token, 
				string appVersion )
		{
			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[In] CheckWithEnteringRoom" );
			var preference = new ServerPreference( this.persistenceManager );
			preference.Load();
			// Proxy settings are applied before StartLogic and BeginSession, so both run with them
			// in place.
			var webProxyManager = new WebProxyManager( this.rxLibVM5.V5Library, preference.ServerURL, this.persistenceManager);
			webProxyManager.Apply();

			Logging.Instance.Log (
				VM5LoggingBase.Level.DEBUG, "[Call] rxLibVM5.V5Library.StartLogic");
			// StartLogic gets no display handle, an empty rectangle and no log file name, plus a
			// certificate folder and a registry folder string.
			var ret =
				rxLibVM5.V5Library.StartLogic (
					IntPtr.Zero,		// Display
					new Rect (), 		// Display Size
					null, 				// Log szFileName
					V5Lite.CustomConstants.GetVidyoCertFolderPathIfNotExistMake(),	// VidyoClientConfig szConfigFolder
					@"SOFTWARE\EvsaTor\vrms\vrms5lite" // VidyoClientConfig szRegystryFolder
					);
			Logging.Instance.Log (
				VM5LoggingBase.Level.DEBUG, "[Return] rxLibVM5.V5Library.StartLogic result:{0}", ret);

			Logging.Instance.Log (
				VM5LoggingBase.Level.DEBUG, "[Call] BeginSession portalURL:{0}, appVersion:{1}", portalURL, appVersion);
			// Both return values are only logged; the session outcome arrives through the
			// ConferenceFeature events subscribed in the constructor.
			ret =
				rxLibVM5.ConferenceFeature.BeginSession ( 
					portalURL, 
					token, 
					appVersion );
			Logging.Instance.Log (
				VM5LoggingBase.Level.DEBUG, "[Retrun] BeginSession result:{0}", ret);
			Logging.Instance.Log(
				VM5LoggingBase.Level.DEBUG, "[Out] CheckWithEnteringRoom" );
		}
		#endregion
		#endregion
	}
}
