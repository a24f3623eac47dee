/*
 * Wraps a MultiChannelServerConnection, built from Util.ApplicationGUID and the logger, and turns
 * what it reports into this class's own events. The constructor only creates the connection. Start
 * attaches three open-outcome handlers and calls BeginOpen. The first outcome to arrive detaches
 * all three, and only a successful open subscribes the message handler. Each received message is
 * routed by its Type to a handler that reads string parameters, drops the request if a required
 * one is missing, and queues the matching request event on the WPF dispatcher.
 */
using System;
using System.IO.Pipes;
using V5LiteCommon;
using V5LiteCommon.Logging;
using V5LiteConnection;
using V5LiteConnection.Messages;

namespace V5LiteHelper
{
    /// <summary>
    /// PrimelyHelperServer
    /// </summary>
    public class PrimelyHelperServer
    {
        /// <summary>
        /// PrimelyHelperServer起動完了イベント
        /// </summary>
        public event Action Started;

        /// <summary>
        /// PrimelyHelperServer起動タイムアウトイベント
        /// </summary>
        public event Action StartTimeout;

        /// <summary>
        /// PrimelyHelperServer起動エラーイベント
        /// </summary>
        public event Action StartError;

        /// <summary>
        /// 会議入室リクエスト受信イベント
        /// </summary>
        public event Action<JoinConferenceInfo> StartConferenceRequestReceived;

        /// <summary>
        /// スタートチェックリクエスト受信イベント
        /// </summary>
        public event Action<StartCheckInfo> StartCheckRequestReceived;

        /// <summary>
        /// アプリケーション終了リクエスト受信イベント
        /// </summary>
        public event Action<TerminateAppInfo> TerminateAppRequestReceived;

        /// <summary>
        /// MultiChannelServerConnection
        /// </summary>
        private MultiChannelServerConnection Connection { get; set; }

        /// <summary>
        /// Logger
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logger"></param>
        public PrimelyHelperServer(ILogger logger)
        {
            // Every handler writes through Logger, and the same instance is handed to the
            // connection, so a null logger is rejected before anything else is built.
            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }
            this.Logger = logger;

            // The connection is only created here. Nothing is opened and no handler is attached
            // until Start is called.
            Connection = new MultiChannelServerConnection(Util.ApplicationGUID, logger);
        }

        /// <summary>
        /// PrimelyHelperServer起動開始
        /// </summary>
        public void Start()
        {
            Logger.Debug("PrimelyHelperServer#Start");

            // The handlers are attached before BeginOpen, so an outcome the connection raises
            // during or right after that call still reaches this class.
            Connection.Opened += Connection_Opened;
            Connection.OpenTimeout += Connection_OpenTimeout;
            Connection.OpenError += Connection_OpenError;

            Connection.BeginOpen();
        }

        /// <summary>
        /// Connection Open完了後の処理
        /// </summary>
        private void Connection_Opened()
        {
            Logger.Debug("PrimelyHelperServer#Connection_Opened");
            // All three open handlers are detached as soon as one outcome arrives. A later timeout
            // or error from the same connection then no longer reaches this class, so it cannot
            // raise StartTimeout or StartError after Started.
            RemeveConnectionDelegatesOnStart();

            // Messages are listened to only after a successful open. After a timeout or an error,
            // no request event is ever raised.
            Connection.OnMessageReceived += Connection_OnMessageReceived;

            // Started is raised directly on the thread that raised Opened. It is not queued on the
            // dispatcher the way the request events are.
            if (Started != null)
            {
                Started();
            }
        }

        /// <summary>
        /// Connection Openタイムアウト後の処理
        /// </summary>
        private void Connection_OpenTimeout()
        {
            Logger.Debug("PrimelyHelperServer#Connection_OpenTimeout");
            // Detaching happens here as well, so a late Opened after a timeout cannot subscribe
            // the message handler or raise Started.
            RemeveConnectionDelegatesOnStart();

            if (StartTimeout != null)
            {
                StartTimeout();
            }
        }

        /// <summary>
        /// Connection Openエラー後の処理
        /// </summary>
        private void Connection_OpenError()
        {
            Logger.Debug("PrimelyHelperServer#Connection_OpenError");
            RemeveConnectionDelegatesOnStart();

            if (StartError != null)
            {
                StartError();
            }
        }

        /// <summary>
        /// Connectionメッセージ受信イベントハンドラ
        /// </summary>
        /// <param name="message"></param>
        private void Connection_OnMessageReceived(MessageBody message)
        {
            Logger.Debug("PrimelyHelperServer#Connection_OnMessageReceived");

            // メッセージが不正な場合は処理中断
            if (message == null)
            {
                // A null message is dropped with only the debug line above written to the log.
                return;
            }

            // メッセージ種別に応じたメッセージ受信リクエストを発生
            switch (message.Type)
            {
                //会議入室
                case MessageTypes.StartConferenceRequest:
                    StartConferenceRequestHandler(message);
                    break;

                //スタートチェック
                case MessageTypes.StartCheckRequest:
                    StartCheckRequestHandler(message);
                    break;

                //アプリケーション終了
                case MessageTypes.TerminateAppRequest:
                    TerminateAppRequestHandler(message);
                    break;

                // Any message type other than the three request types is ignored without logging.
                default:
                    break;
            }
        }

        /// <summary>
        /// 入室リクエスト受信イベントの発生
        /// </summary>
        /// <param name="requestMessage"></param>
        private void StartConferenceRequestHandler(MessageBody requestMessage)
        {
            // メッセージからToken、PORTALURIを取得
            string token = requestMessage.GetParameter(MessageParameterKeys.TOKEN) as string;
            // `as string` gives null both when a parameter is absent and when it is not a string.
            // Either case for token or portal URI aborts the request.
            string portalURI = requestMessage.GetParameter(MessageParameterKeys.PORTAL_URI) as string;

            // Tokenが取得できない場合は処理を中断
            if (token == null || portalURI == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "PrimelyHelperServer#StartConferenceRequestHandler token or portalURI is null.");
                return;
            }

            //起動オプションから情報を取得
            string entryMethod = requestMessage.GetParameter(MessageParameterKeys.ENTRY_METHOD) as string;
            // These three parameters are optional. Any that is missing or not a string becomes
            // String.Empty in JoinConferenceInfo, so subscribers never see null for them.
            string defaultDisplayName = requestMessage.GetParameter(MessageParameterKeys.DEFAULT_DISPLAY_NAME) as string;
            string password = requestMessage.GetParameter(MessageParameterKeys.PASSWORD) as string;

            JoinConferenceInfo info = new JoinConferenceInfo()
            {
                Token = token,
                PortalURI = portalURI,
                EntryMethod = (entryMethod != null) ? entryMethod : String.Empty,
                DefaultDisplayName = (defaultDisplayName != null) ? defaultDisplayName : String.Empty,
                Password = (password != null) ? password : String.Empty,
            };

            if (StartConferenceRequestReceived != null)
            {
                // BeginInvoke queues the raise on the application's UI dispatcher and returns at
                // once. Subscribers therefore run on the UI thread, after this handler has already
                // returned to the connection.
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    StartConferenceRequestReceived(info);
                }));
            }
        }

        /// <summary>
        /// スタートチェックリクエスト受信イベントの発生
        /// </summary>
        /// <param name="requestMessage"></param>
        private void StartCheckRequestHandler(MessageBody requestMessage)
        {
            // Every start-check request is logged at WARN level, before validation.
            Logging.Instance.Log(VM5LoggingBase.Level.WARN, "PrimelyHelperServer#StartCheckRequestHandler");

            // メッセージからToken、ConferenceURIを取得
            string token = requestMessage.GetParameter(MessageParameterKeys.TOKEN) as string;
            // Both token and conference URI must be present strings, or the request is dropped and
            // an error is logged.
            string conferenceURI = requestMessage.GetParameter(MessageParameterKeys.CONFERENCE_URI) as string;

            // TokenやConferenceURIが不正な場合は処理中断
            if (token == null || conferenceURI == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "PrimelyHelperServer#StartCheckRequestHandler token or conferenceURI is null.");
                return;
            }

            if (StartCheckRequestReceived != null)
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // StartCheckInfo is built inside the queued action, so it is created on the UI
                    // thread just before the event is raised.
                    StartCheckRequestReceived(new StartCheckInfo(token, conferenceURI));
                }));
            }
        }

        /// <summary>
        /// アプリケーション終了リクエスト受信イベントの発生
        /// </summary>
        /// <param name="requestMessage"></param>
        private void TerminateAppRequestHandler(MessageBody requestMessage)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.WARN, "PrimelyHelperServer#TerminateAppRequestHandler");

            //リクエストメッセージからアプリケーション名を取得
            string appName = requestMessage.GetParameter(MessageParameterKeys.APP_NAME) as string;

            // アプリケーション名が不正時は処理中断
            if (appName == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "PrimelyHelperServer#TerminateAppRequestHandler token or conferenceURI is null.");
                return;
            }

            // The application name is the only parameter checked. It reaches subscribers as the
            // single value inside TerminateAppInfo.
            if (TerminateAppRequestReceived != null)
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TerminateAppRequestReceived(new TerminateAppInfo(appName));
                }));
            }
        }

        /// <summary>
        /// Serverの起動時に追加されたConnectionのイベントをクリア
        /// </summary>
        private void RemeveConnectionDelegatesOnStart()
        {
            // デリゲート削除
            Connection.Opened -= Connection_Opened;
            // Timeout, error and success all call this method, so whichever one fires first leaves
            // no open handler attached.
            Connection.OpenTimeout -= Connection_OpenTimeout;
            Connection.OpenError -= Connection_OpenError;
        }
    }
}
