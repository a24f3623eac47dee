/*
 * Client-side bridge to the resident application. Open creates a ClientConnection and starts an
 * asynchronous open, and the open handlers then swap themselves out for the message and send-error
 * handlers. Incoming messages are routed by type to handlers that validate them, turn their
 * parameters into ConferenceConnectionInfo or SharingConferenceConnectionInfo where needed, and
 * raise the matching public event. Every public event is queued through the dispatcher captured at
 * construction rather than called on the connection's thread. Outgoing requests go through
 * SendMessage with a one-second timeout. Close detaches the message handlers and starts an
 * asynchronous close, and Release drops the connection so later sends throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using V5LiteConnection;
using V5LiteConnection.Messages;

namespace V5Lite
{
    /// <summary>
    /// 常駐アプリケーションとの実行プロセス間のProxyクラスです。
    /// </summary>
    class ResidentApplicationProxy
    {
        /// <summary>
        /// 会議への接続方法（常駐アプリケーションから受け取る entryMethod の文字列に対応）
        /// </summary>
        public enum ConferenceEntryMethod
        {
            ConferenceRoomEnterWindow,      ///< 入室画面を表示する（"https"|"http"|未指定）
            SkipConferenceRoomEnterWindow,  ///< 入室画面を表示せずに入室する（"conf"）
            Rejoin,                         ///< 再接続（"rejoin"）
        }

        /// <summary>
        /// 会議前接続情報
        /// </summary>
        public class ConferenceConnectionInfo
        {
            /// <summary>
            /// When built by ConferenceConnectionInfoResponceHandler, Token and PortalURI are never
            /// null; the other string properties and PasswordInfo can be null.
            /// </summary>
            public string Token { get; set; }
            public string PortalURI { get; set; }
            public ConferenceEntryMethod EntryMethod { get; set; }
            public string DefaultDisplayName { get; set; }
            public string Password { get; set; }
            public V5PasswdInfoCli PasswordInfo { get; set; }
            public string EventDataUserId { get; set; }
        }

        /// <summary>
        /// 共有専用モードの会議前接続情報
        /// </summary>
        public class SharingConferenceConnectionInfo
        {
            /// <summary>
            /// Unlike ConferenceConnectionInfo, no property here is checked when the message is
            /// parsed, so Token and PortalURI may also be null or empty.
            /// </summary>
            public string Token { get; set; }
            public string PortalURI { get; set; }
            public ConferenceEntryMethod EntryMethod { get; set; }
            public V5PasswdInfoCli PasswordInfo { get; set; }
            public string EventDataUserId { get; set; }
        }

        /// <summary>
        /// entryMethod の文字列を接続方法に変換します。
        /// </summary>
        public static ConferenceEntryMethod ToConferenceEntryMethod(string entryMethod)
        {
            // Matching is exact and case-sensitive: "conf" and "rejoin" pick their members, and
            // anything else, including null or "https", falls to ConferenceRoomEnterWindow.
            switch (entryMethod)
            {
                case "conf":
                    return ConferenceEntryMethod.SkipConferenceRoomEnterWindow;
                case "rejoin":
                    return ConferenceEntryMethod.Rejoin;
                default:
                    return ConferenceEntryMethod.ConferenceRoomEnterWindow;
            }
        }

        /// <summary>
        /// パスワードとハッシュ情報からパスワード情報を作ります。パスワードが無い場合はnullです。
        /// </summary>
        public static V5PasswdInfoCli ToPasswordInfo(string password, string passwordHashType, uint passwordHashCount, string passwordSalt)
        {
            // A null or empty password yields null whatever the hash values are;
            // SendRejoinConferenceRequest turns a null info back into an empty password.
            if (string.IsNullOrEmpty(password)) return null;

            V5PasswdInfoCli info = new V5PasswdInfoCli();
            info.passwd = password;
            // Only the exact string "sha1" selects SHA1, while "SHA1", null or any other value
            // becomes RAW; for example ("pw", "sha1", 1000, "s") gives SHA1 with count 1000 and
            // salt "s".
            info.hashType = (passwordHashType == "sha1") ? vrms5cli.V5HashType_tag.V5_HASH_TYPE_SHA1 : vrms5cli.V5HashType_tag.V5_HASH_TYPE_RAW;
            info.hashCount = passwordHashCount;
            info.salt = passwordSalt;
            return info;
        }

        private delegate void EventSendDelegate();

        /// <summary>
        /// Created by Open. Close keeps the reference and only Release clears it, after which
        /// SendMessage throws InvalidOperationException.
        /// </summary>
        private ClientConnection m_clientConnection = null;  ///< 常駐アプリケーションとのコネクション
        /// <summary>
        /// Events are raised on the thread that created the proxy (the UI thread in App).
        /// </summary>
        private readonly Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Applied to every outgoing message by SendMessage; a timeout the connection raises
        /// through OnSendMessageTimeout reaches subscribers as ConnectionError.
        /// </summary>
        private static readonly TimeSpan SEND_MESSAGE_TIMEOUT = TimeSpan.FromSeconds(1);  ///< 送信タイムアウト

        /// <summary>
        /// ResidentApplicationProxy.Openが成功した時に呼ばれます。
        /// </summary>
        public event Action Opened;

        /// <summary>
        /// ResidentApplicationProxy.Openが失敗した時に呼ばれます。
        /// </summary>
        public event Action OpenError;

        /// <summary>
        /// コネクション上で例外が発生した時に呼ばれます。
        /// </summary>
        public event Action<Exception> ConnectionError;

        /// <summary>
        /// ConferenceConnectionInforResponceの受信時に呼ばれます。
        /// </summary>
        public event Action<ConferenceConnectionInfo> ConferenceConnectionInfoReceived;

        /// <summary>
        /// SharingConferenceConnectionInfoResponceの受信時に呼ばれます。
        /// </summary>
        public event Action<SharingConferenceConnectionInfo> SharingConferenceConnectionInfoReceived;

        /// <summary>
        /// RejoinConferenceResponseの受信時に呼ばれます。
        /// </summary>
        public event Action RejoinConferenceResponseReceived;

        /// <summary>
        /// ApplyBandWidthSettingsOrderの受信時に呼ばれます。
        /// </summary>
        public event Action ApplyBandWidthSettingsOrderReceived;

        /// <summary>
        /// ShowConnectionStatusOrderの受信時に呼ばれます。
        /// </summary>
        public event Action ShowConnectionStatusOrderReceived;

        /// <summary>
        /// ExitOrderの受信時に呼ばれます。
        /// </summary>
        public event Action ExitOrderReceived;

        /// <summary>
        /// 常駐アプリケーションに接続を開始します。
        /// </summary>
        /// <param name="address">接続先アドレス</param>
        public void Open(String address)
        {
            // A null, empty or whitespace address is rejected before any connection is created.
            // Open handlers are attached before BeginOpen so that an open that completes quickly
            // still reaches them.
            if (String.IsNullOrWhiteSpace(address)) throw new ArgumentNullException("Address is Null.");

            m_clientConnection = new ClientConnection(address, Logging.Instance.Logger);
            AddClientConnectionOpenDelegates();
            m_clientConnection.BeginOpen();
        }

        /// <summary>
        /// 常駐アプリケーションとの接続を終了します。
        /// </summary>
        public void Close()
        {
            // Message handlers come off first so nothing received during the close is routed to
            // the public events.
            if (m_clientConnection != null) RemoveClientConnectionMessageDelegates();

            if (m_clientConnection != null)
            {
                // Only an opened or still-opening connection is closed; in any other state nothing
                // starts and no close handlers are attached. The connection object itself is kept
                // until Release.
                if (m_clientConnection.State == System.ServiceModel.CommunicationState.Opened ||
                    m_clientConnection.State == System.ServiceModel.CommunicationState.Opening)
                {
                    AddClientConnectionCloseDelegates();
                    m_clientConnection.BeginClose();
                }
            }
        }

        /// <summary>
        /// 会議前接続情報の取得を要求するメッセージを送信します。
        /// </summary>
        public void GetConferenceConnectionInfo()
        {
            // These request and notice senders all go through SendMessage, so each throws
            // InvalidOperationException before Open or after Release.
            SendMessage(MessageBody.ConferenceConnectionInfoRequest());
        }

        /// <summary>
        /// 帯域幅が管理者に指定されていることを通知します。
        /// </summary>
        public void SendSpecifiedBandWidthInfo()
        {
            SendMessage(MessageBody.SpecifiedBandWidthInfo());
        }

        /// <summary>
        /// ビデオ最大表示数が変更できないことを通知します。
        /// </summary>
        public void SendCannotChangeMaxNumberOfVideo()
        {
            SendMessage(MessageBody.CannotChangeMaxNumberOfVideo());
        }

        /// <summary>
        /// 会議への再接続を要求します。
        /// </summary>
        public void SendRejoinConferenceRequest(string appMode, string portalServerUrl, string token, V5PasswdInfoCli passwordInfo)
        {
            // A null passwordInfo sends an empty password, hash type "raw", an empty salt and
            // count 0; otherwise hashType is "sha1" only for SHA1, the reverse of the mapping in
            // ToPasswordInfo.
            string passwd = (passwordInfo != null) ? passwordInfo.passwd : string.Empty;
            string hashType = (passwordInfo != null && passwordInfo.hashType == vrms5cli.V5HashType_tag.V5_HASH_TYPE_SHA1) ? "sha1" : "raw";
            string salt = (passwordInfo != null) ? passwordInfo.salt : string.Empty;
            uint hashCount = (passwordInfo != null) ? passwordInfo.hashCount : 0;
            SendMessage(MessageBody.RejoinConferenceRequest(appMode, portalServerUrl, token, passwd, hashType, salt, hashCount));
        }

        /// <summary>
        /// 最初の画面が表示されたことを通知します。
        /// </summary>
        public void SendNoticeFirstWindowStarted()
        {
            SendMessage(MessageBody.NoticeFirstWindowStarted());
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Release()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "ResidentApplicationProxy#Release()");

            if (m_clientConnection != null)
            {
                // After this the proxy holds no connection, so later sends throw
                // InvalidOperationException and Close does nothing.
                m_clientConnection.Release();
                m_clientConnection = null;
            }
        }

        /// <summary>
        /// メッセージを送信します。
        /// </summary>
        /// <param name="messageBody">メッセージ</param>
        private void SendMessage(MessageBody messageBody)
        {
            // Both checks throw on the caller's thread before anything is sent; failures the
            // connection reports afterwards arrive through OnClientConnectionSendMessageError or
            // OnClientConnectionSendMessageTimeout.
            if (messageBody == null) throw new ArgumentNullException();
            if (m_clientConnection == null) throw new InvalidOperationException();

            m_clientConnection.SendMessage(SEND_MESSAGE_TIMEOUT, messageBody);
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのオープンに成功した時に呼ばれます。
        ///  </summary>
        private void OnClientConnectionOpened()
        {
            // Removing the open handlers first means a later open error or timeout from this
            // connection no longer reaches the proxy. Message handlers are attached before Opened
            // is queued, so a message arriving right after the open is routed rather than dropped.
            RemoveClientConnectionOpenDelegates();
            AddClientConnectionMessageDelegates();
            RaiseOpened();
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのオープンに失敗した時に呼ばれます。
        /// </summary>
        private void OnClientConnectionOpenError()
        {
            RemoveClientConnectionOpenDelegates();
            RaiseOpenError();
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのオープンがタイムアウトした時に呼ばれます。
        /// </summary>
        private void OnClientConnectionOpenTimeout()
        {
            // A timeout is reported exactly like an open error, so OpenError subscribers cannot
            // tell the two apart.
            RemoveClientConnectionOpenDelegates();
            RaiseOpenError();
        }

        /// <summary>
        /// 常駐アプリケーションからのメッセージ受信に成功した時に呼ばれます。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        internal void OnClientConnectionMessageReceived(MessageBody messageBody)
        {
            // Types not listed below are ignored without any event. Exceptions thrown by the
            // handlers, such as a missing token, propagate out of this method.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnClientConnectionMessageReceived : {0}", messageBody.Type);

            switch (messageBody.Type)
            {
                case MessageTypes.ConferenceConnectionInfoResponce:
                    ConferenceConnectionInfoResponceHandler(messageBody);
                    break;
                case MessageTypes.SharingConferenceConnectionInfoResponce:
                    SharingConferenceConnectionInfoResponceHandler(messageBody);
                    break;
                case MessageTypes.RejoinConferenceResponse:
                    RejoinConferenceResponseHandler(messageBody);
                    break;
                case MessageTypes.ApplyBandWidthSettingsOrder:
                    ApplyBandWidthSettingsOrderHandler(messageBody);
                    break;
                case MessageTypes.ShowConnectionStatusOrder:
                    ShowConnectionStatusOrderHandler(messageBody);
                    break;
                case MessageTypes.ExitOrder:
                    ExitOrderHandler(messageBody);
                    break;
            }
        }

        /// <summary>
        /// 会議前接続情報の受信を処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void ConferenceConnectionInfoResponceHandler(MessageBody messageBody)
        {
            ValidateMessageBody(messageBody, MessageTypes.ConferenceConnectionInfoResponce);

            // Parameterのチェック
            Dictionary<String, Object> parameter = messageBody.Parameters;

            // Both keys must be present, or ArgumentException is thrown; a key that is present but
            // does not hold a string throws CommunicationException below instead.
            if (!parameter.ContainsKey(MessageParameterKeys.TOKEN) || !parameter.ContainsKey(MessageParameterKeys.PORTAL_URI))
            {
                throw new ArgumentException("ConferenceConnectionInfoResponce requires token and portalURI.");
            }

            String token = parameter[MessageParameterKeys.TOKEN] as String;
            String portalURI = parameter[MessageParameterKeys.PORTAL_URI] as String;

            if (token == null || portalURI == null) throw new System.ServiceModel.CommunicationException();

            // The optional values are read with as String, so a non-string value becomes null, and
            // a null entry method maps to ConferenceRoomEnterWindow.
            ConferenceConnectionInfo info = new ConferenceConnectionInfo()
            {
                Token = token,
                PortalURI = portalURI,
                EntryMethod = ToConferenceEntryMethod(messageBody.GetParameter(MessageParameterKeys.ENTRY_METHOD) as String),
                DefaultDisplayName = messageBody.GetParameter(MessageParameterKeys.DEFAULT_DISPLAY_NAME) as String,
                Password = messageBody.GetParameter(MessageParameterKeys.PASSWORD) as String,
                PasswordInfo = ToPasswordInfo(messageBody),
                EventDataUserId = messageBody.GetParameter(MessageParameterKeys.EVENT_DATA_USER_ID) as String,
            };

            EventSendDelegate del = null;
            // If no handler is subscribed when the message arrives, the parsed info is discarded
            // and is not replayed to later subscribers.
            if (ConferenceConnectionInfoReceived != null)
            {
                // The lambda captures the info, so the UI thread later receives the values read
                // here.
                if (del == null) del = () => ConferenceConnectionInfoReceived(info);
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// 共有専用モードの会議前接続情報の受信を処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void SharingConferenceConnectionInfoResponceHandler(MessageBody messageBody)
        {
            // Validation only checks the message type; missing values do not throw here, unlike in
            // the conference handler.
            ValidateMessageBody(messageBody, MessageTypes.SharingConferenceConnectionInfoResponce);

            // A first start carries empty token and URI; the entry window then logs in by PIN.
            SharingConferenceConnectionInfo info = new SharingConferenceConnectionInfo()
            {
                Token = messageBody.GetParameter(MessageParameterKeys.TOKEN) as String,
                PortalURI = messageBody.GetParameter(MessageParameterKeys.PORTAL_URI) as String,
                EntryMethod = ToConferenceEntryMethod(messageBody.GetParameter(MessageParameterKeys.ENTRY_METHOD) as String),
                PasswordInfo = ToPasswordInfo(messageBody),
                EventDataUserId = messageBody.GetParameter(MessageParameterKeys.EVENT_DATA_USER_ID) as String,
            };

            EventSendDelegate del = null;
            if (SharingConferenceConnectionInfoReceived != null)
            {
                if (del == null) del = () => SharingConferenceConnectionInfoReceived(info);
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// 再接続要求への応答を処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void RejoinConferenceResponseHandler(MessageBody messageBody)
        {
            // The response carries nothing the proxy reads; only its arrival is passed on.
            ValidateMessageBody(messageBody, MessageTypes.RejoinConferenceResponse);

            EventSendDelegate del = null;
            if (RejoinConferenceResponseReceived != null)
            {
                if (del == null) del = () => RejoinConferenceResponseReceived();
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// メッセージのパスワードとハッシュ情報からパスワード情報を作ります。
        /// </summary>
        private static V5PasswdInfoCli ToPasswordInfo(MessageBody messageBody)
        {
            // The hash count is used only when it is boxed as uint; an int, long or string value
            // falls back to 0, so for example a boxed int 1000 gives 0.
            object hashCount = messageBody.GetParameter(MessageParameterKeys.PASSWORD_HASH_COUNT);
            return ToPasswordInfo(
                messageBody.GetParameter(MessageParameterKeys.PASSWORD) as String,
                messageBody.GetParameter(MessageParameterKeys.PASSWORD_HASH_TYPE) as String,
                (hashCount is uint) ? (uint)hashCount : 0,
                messageBody.GetParameter(MessageParameterKeys.PASSWORD_SALT) as String);
        }

        /// <summary>
        /// 帯域幅制限の適応指示を受信したイベントを処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void ApplyBandWidthSettingsOrderHandler(MessageBody messageBody)
        {
            // This order carries no data the proxy reads; only the event is queued.
            ValidateMessageBody(messageBody, MessageTypes.ApplyBandWidthSettingsOrder);

            EventSendDelegate del = null;
            if (ApplyBandWidthSettingsOrderReceived != null)
            {
                if (del == null) del = () => ApplyBandWidthSettingsOrderReceived();
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// 接続品質確認画面表示命令を受信したイベントを処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void ShowConnectionStatusOrderHandler(MessageBody messageBody)
        {
            // Only the arrival of the order is passed on; the event carries no data.
            ValidateMessageBody(messageBody, MessageTypes.ShowConnectionStatusOrder);

            EventSendDelegate del = null;
            if (ShowConnectionStatusOrderReceived != null)
            {
                if (del == null) del = () => ShowConnectionStatusOrderReceived();
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// 終了命令を受信したイベントを処理します。
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        private void ExitOrderHandler(MessageBody messageBody)
        {
            // An exit order is queued like any other event, so it runs after handlers already
            // posted to the dispatcher.
            ValidateMessageBody(messageBody, MessageTypes.ExitOrder);

            EventSendDelegate del = null;
            if (ExitOrderReceived != null)
            {
                if (del == null) del = () => ExitOrderReceived();
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// MessageBodyが正当かどうかを確認します。
        /// </summary>
        /// <param name="messageBody">メッセージ本体</param>
        /// <param name="expectedType">期待しているメッセージの種類</param>
        /// <returns>検証結果</returns>
        /// <exception cref="ArgumentNullException">引数がNull</exception>
        /// <exception cref="ArgumentException">messageBodyのTypeが想定外</exception>
        private bool ValidateMessageBody(MessageBody messageBody, MessageTypes expectedType)
        {
            // The bool result is always true, because failure is signalled only by these
            // exceptions; every caller here ignores the return value.
            if (messageBody == null) throw new ArgumentNullException("MessageBody is null.");
            if (messageBody.Type != expectedType) throw new ArgumentException(String.Format("Invalid Message Type. Expected:{0}", expectedType));

            return true;
        }

        /// <summary>
        /// 指定したデリゲートを呼び出す。
        /// ここでのデリゲートは非同期受信スレッドから呼ばれるため外部へイベント通知する際は本関数を用いて通知する。
        /// </summary>
        /// <param name="del">呼び出すデリゲート</param>
        private void BeginInvoke(EventSendDelegate del)
        {
            // Queued at normal priority and returns at once, so handlers run later on the UI
            // thread in the order they were posted.
            m_dispatcher.BeginInvoke(DispatcherPriority.Normal, del);
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションでメッセージ受信の例外が発生した時に呼ばれます。
        /// </summary>
        /// <param name="e">例外</param>
        private void OnClientConnectionReceiveMessageError(Exception e)
        {
            // Receive errors are forwarded unchanged, while the send failures below are wrapped in
            // a new Exception whose text names the failed message.
            Logging.Instance.Log(Logging.Level.DEBUG, "OnClientConnectionReceiveMessageError:{0}", e);
            RaiseConnectionError(e);
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションでのメッセージの送信でエラーが発生した時に呼ばれます。
        /// </summary>
        /// <param name="e">エラー</param>
        /// <param name="messageBody">エラーの原因となったメッセージ</param>
        private void OnClientConnectionSendMessageError(Exception e, MessageBody messageBody)
        {
            Logging.Instance.Log(Logging.Level.WARNING, "OnClientConnectionSendMessageError:{0}, {1}", e, messageBody);
            String message = String.Format("Send Message Error. Message={0}", messageBody);
            // The original exception becomes InnerException, and the text embeds messageBody's
            // string form, so ConnectionError subscribers get both.
            RaiseConnectionError(new Exception(message, e));
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションでのメッセージの送信がタイムアウトした時に呼ばれます。
        /// </summary>
        /// <param name="messageBody">タイムアウトしたメッセージ</param>
        private void OnClientConnectionSendMessageTimeout(MessageBody messageBody)
        {
            Logging.Instance.Log(Logging.Level.WARNING, "OnClientConnectionSendMessageTimeout:{0}", messageBody);
            String message = String.Format("Send Message Timeout. Message={0}", messageBody);
            // A timeout has no underlying exception, so the new Exception carries only the text.
            RaiseConnectionError(new Exception(message));
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのクローズに成功した時に呼ばれます。
        /// </summary>
        private void OnClientConnectionClosed()
        {
            // 特に必要な処理はなし
            Logging.Instance.Log(Logging.Level.DEBUG, "ClientConnectionClosed");
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのクローズが失敗時に呼ばれます。
        /// </summary>
        private void OnClientConnectionCloseError()
        {
            // Close failures and close timeouts also surface through ConnectionError, the same
            // event used for send and receive failures.
            Logging.Instance.Log(Logging.Level.WARNING, "OnClientConnectionCloseError");
            RaiseConnectionError(new Exception("Connection Close Error."));
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのクローズがタイムアウトした時に呼ばれます。
        /// </summary>
        private void OnClientConnectionCloseTimeout()
        {
            Logging.Instance.Log(Logging.Level.WARNING, "OnClientConnectionCloseTimeout");
            RaiseConnectionError(new Exception("Connection Close Timeout."));
        }

        /// <summary>
        /// 外部にエラーイベントを発生させます。
        /// </summary>
        private void RaiseConnectionError(Exception e)
        {
            // Like every Raise method, this checks for subscribers when the error occurs and
            // queues the call; with none subscribed the error is dropped.
            EventSendDelegate del = null;

            if (ConnectionError != null)
            {
                if (del == null) del = () => ConnectionError(e);
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// コネクションオープン用ハンドラを追加する
        /// </summary>
        private void AddClientConnectionOpenDelegates()
        {
            // Method groups are used, so -= in the matching Remove method finds and detaches these
            // same handlers.
            m_clientConnection.OnOpened += OnClientConnectionOpened;
            m_clientConnection.OnOpenError += OnClientConnectionOpenError;
            m_clientConnection.OnOpenTimeout += OnClientConnectionOpenTimeout;
        }

        /// <summary>
        /// コネクションオープン用ハンドラを削除する
        /// </summary>
        private void RemoveClientConnectionOpenDelegates()
        {
            m_clientConnection.OnOpened -= OnClientConnectionOpened;
            m_clientConnection.OnOpenError -= OnClientConnectionOpenError;
            m_clientConnection.OnOpenTimeout -= OnClientConnectionOpenTimeout;
        }

        /// <summary>
        /// コネクションクローズ用ハンドラを追加する
        /// </summary>
        private void AddClientConnectionCloseDelegates()
        {
            // Attached only by Close, just before BeginClose.
            m_clientConnection.OnClosed += OnClientConnectionClosed;
            m_clientConnection.OnCloseError += OnClientConnectionCloseError;
            m_clientConnection.OnCloseTimeout += OnClientConnectionCloseTimeout;
        }

        /// <summary>
        /// コネクションクローズ用ハンドラを削除する
        /// </summary>
        private void RemoveClientConnectionCloseDelegates()
        {
            m_clientConnection.OnClosed -= OnClientConnectionClosed;
            m_clientConnection.OnCloseError -= OnClientConnectionCloseError;
            m_clientConnection.OnCloseTimeout -= OnClientConnectionCloseTimeout;
        }

        /// <summary>
        /// メッセージ受信用ハンドラを追加する
        /// </summary>
        private void AddClientConnectionMessageDelegates()
        {
            // Attached only after a successful open and detached by Close; these four handlers
            // carry all of the proxy's incoming traffic and send failures.
            m_clientConnection.OnMessageReceived += OnClientConnectionMessageReceived;
            m_clientConnection.OnReceiveMessageError += OnClientConnectionReceiveMessageError;
            m_clientConnection.OnSendMessageError += OnClientConnectionSendMessageError;
            m_clientConnection.OnSendMessageTimeout += OnClientConnectionSendMessageTimeout;
        }

        /// <summary>
        /// メッセージ受信用ハンドラを削除する
        /// </summary>
        private void RemoveClientConnectionMessageDelegates()
        {
            m_clientConnection.OnMessageReceived -= OnClientConnectionMessageReceived;
            m_clientConnection.OnReceiveMessageError -= OnClientConnectionReceiveMessageError;
            m_clientConnection.OnSendMessageError -= OnClientConnectionSendMessageError;
            m_clientConnection.OnSendMessageTimeout -= OnClientConnectionSendMessageTimeout;
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのオープンに成功した時を外部へ通知する
        /// </summary>
        private void RaiseOpened()
        {
            // Opened is queued, not called, so subscribers run on the dispatcher's thread after
            // OnClientConnectionOpened returns.
            EventSendDelegate del = null;

            if (Opened != null)
            {
                if (del == null) del = () => Opened();
                BeginInvoke(del);
            }
        }

        /// <summary>
        /// 常駐アプリケーションとのコネクションのオープンに失敗した時を外部へ通知する
        /// </summary>
        private void RaiseOpenError()
        {
            // Both an open error and an open timeout end here.
            EventSendDelegate del = null;

            if (OpenError != null)
            {
                if (del == null) del = () => OpenError();
                BeginInvoke(del);
            }
        }
    }
}
