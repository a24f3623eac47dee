/*
 * Checks for and launches application updates by running an updater executable in the
 * application's startup folder. A timer started by StartTimer periodically runs it in check-only
 * mode, reads its exit code, and raises ExistUpdateEvent when an update is reported. StartUpdate
 * runs it in full mode and keeps the Process, so IsUpdating can suppress checks while that run is
 * active. Both runs pass the server URL from PersistenceManager and proxy switches rebuilt from
 * the stored network preferences on every call.
 */
using System;
using System.Diagnostics;

using System.Threading;
using V5LiteCommon.Network;

namespace V5Lite
{
	public class Updater : IDisposable
	{
		/// <summary>
		/// Holds proxy settings and renders them as updater command-line switches; the result is
		/// empty when the proxy is off or the host or port is missing.
		/// </summary>
		public struct WyProxyInfo
		{
			private bool useProxy;
			private string host;
			private string port;
			private bool usePassword;
			private string userName;
			private string password;
			public WyProxyInfo(bool useProxy, string host, string port, bool usePassword, string userName, string password)
			{
				this.useProxy = useProxy;
				this.host = host;
				this.port = port;
				this.usePassword = usePassword;
				this.userName = userName;
				this.password = password;
			}
			public string GetProxyCommandArgument()
			{
				//プロキシを使わない or  host/port 未設定なら空文字を返却
				if (!useProxy)
					return string.Empty;
				if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
					return string.Empty;
				if (host.EndsWith("/"))
				{
					host = host.Substring(0, host.Length - 1);
				}

				// プロキシ指定
				string proxyUri = string.Format("http://{0}:{1}/", host, port);
				string proxyArg = string.Format("-proxy:\"{0}\"", proxyUri);
				// プロキシのユーザ名とパスワード指定
				string proxyUserArg = string.Empty;
				string proxyPassArg = string.Empty;
				if (usePassword)
				{
					// Null credentials become empty strings, so the switches are still emitted as
					// -proxyu:"" and -proxyp:"".
					if (userName == null)
						userName = string.Empty;
					if (password == null)
						password = string.Empty;
					proxyUserArg = string.Format("-proxyu:\"{0}\"", EscapeQuotedArgument(userName));
					proxyPassArg = string.Format("-proxyp:\"{0}\"", EscapeQuotedArgument(password));
				}

				string args = string.Format("{0} {1}", proxyArg, proxyUserArg);
				V5LiteHelper.Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] GetProxyCommandArgument()");
				V5LiteHelper.Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  proxyArg={0}", args);
				// The logged string leaves out the password switch. The returned string has all
				// three parts, with trailing spaces when credentials are off.
				return string.Format("{0} {1} {2}", proxyArg, proxyUserArg, proxyPassArg);
			}

			// 引用符で囲むコマンドライン引数の値をエスケープ
			static string EscapeQuotedArgument(string value)
			{
				// Backslashes before a quote are doubled and the quote is escaped, so a"b becomes
				// a\"b and a\"b becomes a\\\"b. Trailing backslashes are doubled so they do not
				// escape the closing quote, so ab\ becomes ab\\.
				string escaped = System.Text.RegularExpressions.Regex.Replace(value, @"(\\*)""", "$1$1\\\"");
				return System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)$", "$1$1");
			}
		}

		PersistenceManager persistenceManager = null;

		Process updaterProcess = null;

		System.Threading.Timer timer = null;
		public event Action ExistUpdateEvent;

		/// <summary>
		/// These are defaults only; the constructor always overwrites both from its arguments.
		/// </summary>
		int updateCheckTimerIntervalSecond = 3600;
		int updateCheckTimerDueTimeSecond = 180;

		/// <summary>
		/// Guards updaterProcess between StartUpdate and IsUpdating, which may run on different
		/// threads.
		/// </summary>
		object lockForUpdater = new object();
		public Updater(PersistenceManager persistenceManager, int updateCheckTimerDueTimeSecond, int updateCheckTimerIntervalSecond)
		{
			this.persistenceManager = persistenceManager;
			this.updateCheckTimerDueTimeSecond = updateCheckTimerDueTimeSecond;
			this.updateCheckTimerIntervalSecond = updateCheckTimerIntervalSecond;
		}

		~Updater()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
		}
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				if (timer != null)
				{
					timer.Dispose();
				}

				// Disposing the Process releases its handle only; an updater that is still running
				// keeps running.
				if (updaterProcess != null)
				{
					updaterProcess.Dispose();
				}
			}
		}
		public void StartTimer()
		{
			// Seconds become milliseconds in int arithmetic, so a due time of 180 gives 180000 ms,
			// and values above about 2147483 seconds overflow. The first check fires after dueTime
			// and then once every interval.
			int dueTime = 1000 * updateCheckTimerDueTimeSecond;
			int intervalTime = 1000 * updateCheckTimerIntervalSecond;
			timer = new Timer(this.TimerCallback, null, dueTime, intervalTime);
		}
		void TimerCallback(object o)
		{
			// Runs on a thread-pool thread, so ExistUpdateEvent handlers are invoked off the UI
			// thread.
			if (ExistsUpdate() && ExistUpdateEvent != null)
			{
				ExistUpdateEvent();
			}
		}

		bool ExistsUpdate()
		{
			// Skipped while a full update run is still active.
			if (IsUpdating())
			{
				return false;
			}

			bool isExistUpdate = false;

			// Check-only switches. The code treats exit code 2 as an available update, and any
			// other code or any failure to start as no update.
			string updaterArg = string.Format("{0} -updatepath=\"{1}\" /quickcheck /justcheck /noerr", GetProxyCommandArgument(), GetUpdateHost());
			string updaterFilePath = System.Windows.Forms.Application.StartupPath + "\\EVSATOR_Meeting_5_Lite_Updater.exe";
			Process updater = new Process();
			updater.StartInfo.FileName = updaterFilePath;
			updater.StartInfo.Arguments = updaterArg;
			try
			{
				updater.Start();		 // アプリケーション起動
				// Blocks the calling timer thread until the check finishes.
				updater.WaitForExit();	 // アプリケーション終了待ち

				isExistUpdate = (updater.ExitCode == 2);
			}
			catch(System.Exception)
			{
			}
			return isExistUpdate;
		}

		public bool StartUpdate()
		{
			lock(lockForUpdater)
			{
				bool processStarted = false;
				// WyUpdate起動
				string updaterArg = string.Format("{0} -updatepath=\"{1}\"", GetProxyCommandArgument(), GetUpdateHost());
				string updaterFilePath = System.Windows.Forms.Application.StartupPath + "\\EVSATOR_Meeting_5_Lite_Updater.exe";
				// The new Process replaces any previous one, so IsUpdating and Dispose track only
				// the latest run.
				updaterProcess = new Process();
				updaterProcess.StartInfo.FileName = updaterFilePath;
				updaterProcess.StartInfo.Arguments = updaterArg;
				updaterProcess.EnableRaisingEvents = true;
				try
				{
					updaterProcess.Start();		 // アプリケーション起動
					processStarted = true;
				}
				catch(System.ComponentModel.Win32Exception)
				{
				}
				catch(System.Exception)
				{
				}
				// Start failures, such as a missing executable, are swallowed and reported as
				// false.
				return processStarted;
			}
		}
		public bool IsUpdating()
		{
			lock(lockForUpdater)
			{
				if (updaterProcess == null)
				{
					return false;
				}
				// True until the launched updater exits; false before any StartUpdate.
				return !updaterProcess.HasExited;
			}
		}


		string GetUpdateHost()
		{
			// 更新確認先URL取得
			var url = persistenceManager.GetServerURL();

			return url;
		}

		string GetProxyCommandArgument()
		{
			return GetWyUpdateInfo().GetProxyCommandArgument();
		}

		WyProxyInfo GetWyUpdateInfo()
		{
			// プロキシ設定取得
			var networkPref = new V5Lite.Preferences.NetworkPreference(persistenceManager);
			// Preferences are loaded fresh on each call, so proxy edits apply to the next check or
			// update.
			networkPref.Load();

			var settings = Proxy.GetNormalizedProxySettings(networkPref.ServerURL, networkPref);

			string hostName = settings.ProxyInfo.Host;
			string hostPort = settings.ProxyInfo.Port;
			bool   usePw    = settings.UsePasswordAuthentication;
			string userName = null;
			string password = null;
			// Credentials are copied only when password authentication is on; otherwise they stay
			// null and WyProxyInfo emits no credential switches.
			if (usePw)
			{
				userName = settings.UserId;
				password = settings.Password;
			}
			return new WyProxyInfo(networkPref.UseProxySetting,hostName, hostPort, usePw, userName, password);
		}
	}
}
