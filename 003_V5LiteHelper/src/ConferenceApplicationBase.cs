/*
 * Starts an external conference executable from the application's startup folder and links it to a
 * ServerConnection whose address is passed as the command-line argument. The connection's
 * lifecycle and message events are turned into this class's events. StartConference begins opening
 * the connection and launches the process at once, without waiting for the open to finish. Once
 * the connection opens, the open handlers are swapped for message and error handlers. Each
 * incoming message marks the app as connected and is routed to a dedicated event or to the virtual
 * hook for subclasses. Exit either kills the process or sends an exit order backed by a kill
 * timer, and OnProcessExited unhooks everything and raises Exited.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using V5LiteConnection;
using V5LiteConnection.Messages;
using V5LiteCommon;
using System.ServiceModel;

namespace V5LiteHelper
{
	public class ConferenceApplicationBase : IDisposable
	{

        public event Action<ConferenceApplicationBase> Started;
        public event Action<ConferenceApplicationBase> StartError;
        public event Action<ConferenceApplicationBase> Stoped;
        public event Action<ConferenceApplicationBase> StopError;
        public event Action<ConferenceApplicationBase> Exited;
        public event Action<ConferenceApplicationBase, MessageBody> SpecifiedBandWidthInfoReceived;
        public event Action<ConferenceApplicationBase, MessageBody> CannotChangeMaxNumberOfVideoReceived;
        public event Action<ConferenceApplicationBase, MessageBody> RejoinConferenceRequestReceived;
        public event Action<ConferenceApplicationBase, Exception> ConnectionError;
        public event Action<ConferenceApplicationBase, MessageBody> NoticeFirstWindowStarted;

        /// <summary>
        /// Passed to every Connection.SendMessage call; a send that exceeds it comes back through
        /// OnSendMessageTimeout.
        /// </summary>
        protected static readonly TimeSpan SEND_MESSAGE_TIMEOUT = TimeSpan.FromSeconds(1d);

        protected static readonly string CONFERENCE_APP_EXE_NAME = "EVSATOR_Meeting_5_Lite_Conference.exe";
        /// <summary>
        /// Combines the startup folder with the executable name, and GetFullPath normalises the
        /// result into an absolute path.
        /// </summary>
        protected static string FullPath
        {
            get
            {
                string baseDir = Application.StartupPath;
                return Path.GetFullPath(Path.Combine(baseDir, CONFERENCE_APP_EXE_NAME));
            }
        }

        private Process process;
		protected Process ConferenceProcess
        {
            get { return this.process; }
            set { this.process = value; }
        }

        private ServerConnection serverConnection;
        protected ServerConnection Connection
        {
            get { return serverConnection; }
            set { serverConnection = value; }
        }


        /// <summary>
        /// Set to true by the first message of any type received from the conference app, and not
        /// reset anywhere here; Exit sends an exit order only once it is set.
        /// </summary>
        private bool cconferenceAppConnected;
        protected bool CconferenceAppConnected
        {
            get { return this.cconferenceAppConnected; }
            set { this.cconferenceAppConnected = value; }
        }

        /// <summary>
        /// Dispose(false) does nothing here, because the timer is only disposed on the disposing
        /// branch.
        /// </summary>
        ~ConferenceApplicationBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Only disposes the exit timer when called through Dispose(); the field itself is left
		/// set, unlike DisposeExitTimer.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				if (this.exitTimer != null)
				{
					this.exitTimer.Dispose();
				}
			}
		}

		protected void StartConference()
		{
            // Each start uses a fresh GUID string as the connection id, so every launched process
            // gets its own connection.
            string id = Guid.NewGuid().ToString();
            Connection = new ServerConnection(id, Logging.Instance.Logger);
			// The open handlers are attached before BeginOpen, so they are in place however
			// quickly the open completes.
			this.Connection.OnOpened += OnServerConnectionOpened;
			this.Connection.OnOpenError += OnServerConnectionOpenError;
			this.Connection.OnOpenTimeout += OnServerConnectionOpenTimeout;
            Connection.BeginOpen();

            // The process is started while the connection is still opening, and its argument is
            // this connection's Address.
            InitializeConferenceProcess(this.Connection);
		}

        /// <summary>
        /// Closing only goes ahead when the connection is Opening or Opened; any other state, or no
        /// connection at all, raises StopError straight away.
        /// </summary>
        public void Stop()
        {
            if (Connection == null)
            {
                RaiseOnStopError();
                return;
            }

            if (Connection.State != CommunicationState.Opening && Connection.State != CommunicationState.Opened)
            {
                RaiseOnStopError();
                return;
            }

			// Message handlers are detached first, so no message is dispatched while the
			// connection closes.
			RemoveMessageDelegates();

            this.Connection.OnClosed += OnServerConnectionClosed;
            this.Connection.OnCloseError += OnServerConnectionCloseError;
            this.Connection.OnCloseTimeout += OnServerConnectionCloseTimeout;
            Connection.BeginClose();
        }

        /// <summary>
        /// False once ReleaseProcess has nulled the reference, even if the operating system process
        /// is still running.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                if (this.ConferenceProcess == null)
                {
                    return false;
                }
                return (!this.ConferenceProcess.HasExited);
            }
        }

        protected Process InitializeConferenceProcess(ServerConnection connection)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.FileName = FullPath;
			startInfo.Arguments = connection.Address;
			this.ConferenceProcess = Process.Start(startInfo);
            // Exited is only raised by Process when EnableRaisingEvents is true; OnProcessExited
            // relies on this event.
            ConferenceProcess.EnableRaisingEvents = true;
			ConferenceProcess.Exited += OnProcessExited;

			return ConferenceProcess;
		}

		/// <summary>
		/// Returns true when no process is alive, and false only when Process.Kill throws, after
		/// logging the exception. On success, Exited comes later from OnProcessExited, so callers
		/// raise Exited themselves only on a false result.
		/// </summary>
		public bool Kill()
		{
			if (!this.IsAlive)
			{
				return true;
			}

			bool result = false;
			try
			{
				ConferenceProcess.Kill();
				result = true;
			}
			catch (Exception e)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Error, "ConferenceApplication#KillProcess Failed : {0}", e);
			}

			return result;
		}

		/// <summary>
		/// A null message or a missing Connection throws. If the connection cannot send, the
		/// message is dropped without any error event.
		/// </summary>
		protected void SendMessage(MessageBody message)
		{
            if (message == null)
            {
                throw new ArgumentNullException("MessageBody is null.");
            }

			if (Connection == null)
			{
				throw new InvalidOperationException();
			}

            if (!Connection.CanSendMessage)
            {
                return;
            }

            Connection.SendMessage(SEND_MESSAGE_TIMEOUT, message);
		}

        /// <summary>
        /// These order wrappers all go through SendMessage, so they throw once Release has nulled
        /// Connection.
        /// </summary>
        public void ApplyBandWidthSettings()
        {
            SendMessage(MessageBody.ApplyBandWidthSettingsOrder());
        }

        public void ShowConnectionStatus()
        {
            SendMessage(MessageBody.ShowConnectionStatusOrder());
        }

        public void SendRejoinConferenceResponse()
        {
            SendMessage(MessageBody.RejoinConferenceResponse());
        }

		/// <summary>
		/// Releases and forgets the connection, then detaches from the process without killing it.
		/// </summary>
		public void Release()
		{
			if (Connection != null)
			{
				this.Connection.Release();
				this.Connection = null;
			}

			ReleaseProcess();
		}

		/// <summary>
		/// Unsubscribing Exited means a later exit of this process no longer reaches this instance,
		/// and IsAlive turns false.
		/// </summary>
		protected void ReleaseProcess()
		{
			if (ConferenceProcess != null)
			{
				this.ConferenceProcess.Exited -= OnProcessExited;
				this.ConferenceProcess = null;
			}
		}

		/// <summary>
		/// One-shot fallback timer that only Exit arms; it is cleared by the timer callback, by
		/// OnProcessExited, or by Dispose.
		/// </summary>
		private System.Threading.Timer exitTimer;

		/// <summary>
		/// If the app cannot take orders, meaning the connection cannot send or no message has
		/// arrived yet, the process is killed directly. Exited is raised here only when Kill fails.
		/// When Kill returns true because the process is already gone, nothing is raised here.
		/// </summary>
		public void Exit()
		{
            if (!(Connection.CanSendMessage && CconferenceAppConnected))
			{
                Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "Conference Application is not connected.");
                if (!Kill())
                {
                    RaiseExited();
                }
				return;
			}

            SendMessage(MessageBody.ExitOrder());

            // Fallback if the process ignores the exit order: after 30 seconds it is killed, and
            // Exited is raised here only when Kill fails; on success the Process.Exited handler
            // raises it. A normal exit disposes the timer in OnProcessExited first. The
            // timer fires once because the period is infinite.
            this.exitTimer = new System.Threading.Timer((state) =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Error, "Conference Application Exit Timeout.");
                    // Clearing the field first leaves nothing for OnProcessExited to dispose when
                    // the kill makes the process exit.
                    DisposeExitTimer();
                    if (!Kill())
                    {
                        RaiseExited();
                    }
                }, null, TimeSpan.FromSeconds(30), Timeout.InfiniteTimeSpan);
		}

        /// <summary>
        /// Can run on a thread-pool thread when it comes from Process.Exited or the timer callback.
        /// </summary>
        protected void RaiseExited()
        {
            if (Exited != null)
            {
                Exited(this);
            }
        }

        protected void DisposeExitTimer()
        {
            if (this.exitTimer != null)
            {
                this.exitTimer.Dispose();
                this.exitTimer = null;
            }
        }

        /// <summary>
        /// Message and error handlers are attached only after the open succeeds, and only then is
        /// Started raised.
        /// </summary>
        protected void OnServerConnectionOpened()
        {
            RemoveServerConnectionOpenDelegates();
            Connection.OnMessageReceived += OnServerConnectionMessageReceivedPreProcess;
            Connection.OnSendMessageError += OnSendMessageError;
            Connection.OnSendMessageTimeout += OnSendMessageTimeout;
            Connection.OnReceiveMessageError += OnReceiveMessageError;
            if (Started != null)
            {
                Started(this);
            }
        }

        /// <summary>
        /// The process started alongside the connection is not touched here; the manager's
        /// StartError handler kills it.
        /// </summary>
        protected void OnServerConnectionOpenError()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnServerConnectionOpenError");
            RemoveServerConnectionOpenDelegates();
            RaiseOnStartError();
        }

        protected void OnServerConnectionOpenTimeout()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnServerConnectionOpenTimeout");
            RemoveServerConnectionOpenDelegates();
            RaiseOnStartError();
        }

        private void RemoveServerConnectionOpenDelegates()
        {
            Connection.OnOpened -= OnServerConnectionOpened;
            Connection.OnOpenError -= OnServerConnectionOpenError;
            Connection.OnOpenTimeout -= OnServerConnectionOpenTimeout;
        }

        /// <summary>
        /// Any message, whatever its type, marks the app as connected before it is dispatched. Four
        /// types get their own events and every other type goes to the virtual hook.
        /// </summary>
        private void OnServerConnectionMessageReceivedPreProcess(MessageBody messageBody)
        {
            CconferenceAppConnected = true;

            switch (messageBody.Type)
            {
                case MessageTypes.SpecifiedBandWidthInfo:
                    RaiseSpecifiedBandWidthInfoReceived(messageBody);
                    break;
                case MessageTypes.CannotChangeMaxNumberOfVideo:
                    RaiseCannotChangeMaxNumberOfVideoReceived(messageBody);
                    break;
                case MessageTypes.RejoinConferenceRequest:
                    RaiseRejoinConferenceRequest(messageBody);
                    break;
                case MessageTypes.NoticeFirstWindowStarted:
                    RaiseNoticeFirstWindowStarted(messageBody);
                    break;
                default:
                    OnServerConnectionMessageReceived(messageBody);
                    break;
            }

        }


        private void RaiseSpecifiedBandWidthInfoReceived(MessageBody messageBody)
        {
            if (this.SpecifiedBandWidthInfoReceived != null)
            {
                this.SpecifiedBandWidthInfoReceived(this, messageBody);
            }
        }

        private void RaiseCannotChangeMaxNumberOfVideoReceived(MessageBody messageBody)
        {
            if (this.CannotChangeMaxNumberOfVideoReceived != null)
            {
                this.CannotChangeMaxNumberOfVideoReceived(this, messageBody);
            }
        }

        private void RaiseRejoinConferenceRequest(MessageBody messageBody)
        {
            if (RejoinConferenceRequestReceived != null)
            {
                RejoinConferenceRequestReceived(this, messageBody);
            }
        }

        private void RaiseNoticeFirstWindowStarted(MessageBody messageBody)
        {
            if (NoticeFirstWindowStarted != null)
            {
                NoticeFirstWindowStarted(this, messageBody);
            }
        }

        /// <summary>
        /// Empty in the base class; subclasses handle the message types that the pre-processor does
        /// not route.
        /// </summary>
        protected virtual void OnServerConnectionMessageReceived(MessageBody messageBody)
        {
        }

        /// <summary>
        /// Wraps the failure with the message text and raises ConnectionError, which makes the
        /// manager kill the process.
        /// </summary>
        protected void OnSendMessageError(Exception e, MessageBody messageBody)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnSendMessageError:{0}, {1}", e, messageBody);
            string message = string.Format("Send Message Error Message={0}", messageBody);
            RaiseConnectionError(new Exception(message, e));
        }

        /// <summary>
        /// Unlike the send-error path, a timeout is logged and thrown back into the
        /// ServerConnection code that raised the event, rather than being raised as
        /// ConnectionError.
        /// </summary>
        protected void OnSendMessageTimeout(MessageBody messageBody)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnSendMessageTimeout:{0}", messageBody);
            throw new Exception(string.Format("Send Message Timeout Message={0}", messageBody));
        }

        protected void OnReceiveMessageError(Exception e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnReceiveMessageError:{0}", e);
            RaiseConnectionError(e);
        }

        protected void RaiseConnectionError(Exception e)
        {
            if (this.ConnectionError != null)
            {
                ConnectionError(this, e);
            }
        }

        protected void RaiseOnStartError() {
            if (StartError != null) {
                StartError(this);
            }
        }

        /// <summary>
        /// Both close handlers and the close error/timeout handlers detach all three close
        /// delegates before reporting, so a later Stop can attach them again.
        /// </summary>
        protected void OnServerConnectionClosed()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "OnServerConnectionClosed");
            RemoveServerConnectionCloseDelegates();

            if (Stoped != null) {
                Stoped(this);
            }
        }

        protected void OnServerConnectionCloseError()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnServerConnectionCloseError");
            RemoveServerConnectionCloseDelegates();
            RaiseOnStopError();
        }

        protected void OnServerConnectionCloseTimeout()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Error, "OnServerConnectionCloseTimeout");
            RemoveServerConnectionCloseDelegates();
            RaiseOnStopError();
        }

        protected void RaiseOnStopError()
        {
            if (StopError != null) {
                StopError(this);
            }
        }

        private void RemoveServerConnectionCloseDelegates()
        {
            Connection.OnClosed -= OnServerConnectionClosed;
            Connection.OnCloseError -= OnServerConnectionCloseError;
            Connection.OnCloseTimeout -= OnServerConnectionCloseTimeout;
        }

        /// <summary>
        /// Handlers are removed first, then the process reference is dropped. The timer is disposed
        /// so the fallback kill cannot fire, and only then is Exited raised. The connection is left
        /// for the manager's Release.
        /// </summary>
        protected void OnProcessExited(object sender, EventArgs e)
        {
			RemoveMessageDelegates();
            ReleaseProcess();
			DisposeExitTimer();

			RaiseExited();
		}

        /// <summary>
        /// Checks for null because Release may already have cleared Connection by the time the
        /// process exits.
        /// </summary>
        private void RemoveMessageDelegates()
        {
            if (Connection != null)
            {
                Connection.OnMessageReceived -= OnServerConnectionMessageReceivedPreProcess;
                Connection.OnSendMessageError -= OnSendMessageError;
                Connection.OnSendMessageTimeout -= OnSendMessageTimeout;
                Connection.OnReceiveMessageError -= OnReceiveMessageError;
            }
        }

	}

}
