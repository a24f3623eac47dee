/*
 * Drives one conference application instance through a small state machine whose transitions are
 * guarded by lockObj. Start moves Mode from Initial to Starting. If a start method then runs while
 * Mode is still Starting, its message is wrapped in sendMessageAction and Mode becomes Sending;
 * the next ConferenceConnectionInfoRequest from the server sends it. If that request arrives
 * first, Mode becomes Started and a later start method sends at once. Both paths end in Sent, and
 * nothing in this class sets Mode back to Initial.
 */
using V5LiteConnection.Messages;

namespace V5LiteHelper
{
    /// <summary>
    /// 会議アプリケーションの管理
    /// </summary>
    public class ConferenceApplication : ConferenceApplicationBase
    {
        /// <summary>
        /// States in order: Initial; Starting after Start; Started once the application has
        /// requested its connection info; Sending while a message waits for that request; Sent
        /// after delivery.
        /// </summary>
        public enum ConferenceApplicationMode
        {
            Initial,
            Starting,
            Started,
            Sending,
            Sent,
        }

        /// <summary>
        /// Holds the deferred send built in the Sending state. Its body checks Mode again, so
        /// invoking it after the message has gone out sends nothing.
        /// </summary>
        private System.Action sendMessageAction;

        /// <summary>
        /// Only this class can change Mode; IsReady and IsAwake, together with the base class's
        /// IsAlive, are derived from it.
        /// </summary>
        public ConferenceApplicationMode Mode { get; private set; }

        private readonly object lockObj = new object();

        /// <summary>
        /// 初期化
        /// </summary>
        public ConferenceApplication()
        {
            Mode = ConferenceApplicationMode.Initial;
        }

        /// <summary>
        /// 会議中か否か
        /// </summary>
        protected bool IsInConference =>
            Mode == ConferenceApplicationMode.Sending ||
            Mode == ConferenceApplicationMode.Sent;

        /// <summary>
        /// 再利用可能状態か否か
        /// </summary>
        public bool IsReady => IsAlive && !IsInConference;

        /// <summary>
        /// 生存中かつ会議中か否か
        /// </summary>
        public bool IsAwake => IsAlive && IsInConference;

        /// <summary>
        /// アプリケーションの開始
        /// </summary>
        public bool Start()
        {
            // Start and the message handler run under this same lock, so their Mode changes cannot
            // interleave.
            lock (lockObj)
            {
                // 再利用可能状態でない場合は無視
                if (Mode != ConferenceApplicationMode.Initial)
                {
                    // A second call, or any call after the conference began, returns false without
                    // starting anything. With no reset to Initial, Start succeeds at most once per
                    // instance.
                    return false;
                }

                // アプリケーションを開始する
                StartConference();

                // 会議アプリケーション起動中
                Mode = ConferenceApplicationMode.Starting;

                return true;
            }
        }

        /// <summary>
        /// 会議の開始
        /// </summary>
        /// <param name="conferenceConnectionInfoResponseMessage"></param>
        /// <returns>
        /// 開始に成功した場合はtrue、失敗した場合はfalse
        /// </returns>
        private bool StartConference(MessageBody conferenceConnectionInfoResponseMessage)
        {
            // Returns false in Initial (Start not yet called), in Sending and in Sent. A second
            // message therefore never replaces the queued one, and at most one message is sent per
            // instance.
            lock (lockObj)
            {
                if (Mode == ConferenceApplicationMode.Starting)
                {
                    // 会議アプリケーションを起動している場合は情報を送信できる状態になるまで待機
                    // 送信メソッドを格納する
                    sendMessageAction = delegate ()
                    {
                        // Runs later from the request handler while that handler holds lockObj.
                        // Once Mode is Sent, this check turns any further invocation into a no-op.
                        if (Mode == ConferenceApplicationMode.Sending)
                        {
                            SendMessage(conferenceConnectionInfoResponseMessage);
                            Mode = ConferenceApplicationMode.Sent;
                        }
                    };

                    // 送信状態にする
                    Mode = ConferenceApplicationMode.Sending;
                }
                else if (Mode == ConferenceApplicationMode.Started)
                {
                    // 会議アプリケーションが起動している場合は直ちに情報を送信する
                    SendMessage(conferenceConnectionInfoResponseMessage);

                    // 送信済み状態にする
                    Mode = ConferenceApplicationMode.Sent;
                }
                else
                {
                    // 会議中の場合や不正な状態の場合は無視
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 通常の利用で会議の開始
        /// </summary>
        public bool StartNormalConference(JoinConferenceInfo joinConferenceInfo, string eventDataUserId)
        {
            string token = joinConferenceInfo.Token;
            string portalURI = joinConferenceInfo.PortalURI;

            // A blank or whitespace-only token or portal URI throws before any state change, so
            // Mode stays as it was.
            if (string.IsNullOrWhiteSpace(token)) throw new System.ArgumentException("token is null.");
            if (string.IsNullOrWhiteSpace(portalURI)) throw new System.ArgumentException("portalURI is null.");

            return StartConference(MessageBody.ConferenceConnectionInfoResponce(token, portalURI, joinConferenceInfo.EntryMethod, joinConferenceInfo.DefaultDisplayName, joinConferenceInfo.Password, eventDataUserId));
        }

        /// <summary>
        /// 共有アプリ利用の場合に会議の開始
        /// </summary>
        public bool StartSharingOnlyConference(string eventDataUserId)
        {
            return StartConference(MessageBody.SharingOnlyConferenceConnectionInfoResponce(eventDataUserId));
        }

        /// <summary>
        /// 会議への再接続
        /// </summary>
        public bool RejoinConference(RejoinConferenceInfo rejoinConferenceInfo, string eventDataUserId)
        {
            MessageBody messageBody;

            // Only the exact, case-sensitive strings normal and sharingOnly are accepted. Both
            // build a message with entry method rejoin and the stored password hash fields; any
            // other value throws before Mode is touched.
            switch (rejoinConferenceInfo.AppMode)
            {
                case "normal":
                    // The normal rejoin passes an empty display name; the sharing-only variant
                    // takes no display name argument.
                    messageBody = MessageBody.ConferenceConnectionInfoResponce(rejoinConferenceInfo.Token, rejoinConferenceInfo.PortalUrl, "rejoin",
                        string.Empty, rejoinConferenceInfo.Password, rejoinConferenceInfo.PasswordHashType, rejoinConferenceInfo.PasswordHashCount, rejoinConferenceInfo.PasswordSalt, eventDataUserId);
                    break;
                case "sharingOnly":
                    messageBody = MessageBody.SharingOnlyConferenceConnectionInfoResponce(rejoinConferenceInfo.Token, rejoinConferenceInfo.PortalUrl, "rejoin",
                        rejoinConferenceInfo.Password, rejoinConferenceInfo.PasswordHashType, rejoinConferenceInfo.PasswordHashCount, rejoinConferenceInfo.PasswordSalt, eventDataUserId);
                    break;
                default:
                    throw new System.ArgumentException("Unknown AppMode");
            }

            return StartConference(messageBody);
        }

        /// <summary>
        /// サーバのメッセージを受信する際のイベントハンドラ
        /// </summary>
        /// <param name="messageBody">受信したメッセージ</param>
        protected override void OnServerConnectionMessageReceived(V5LiteConnection.Messages.MessageBody messageBody)
        {
            // Only ConferenceConnectionInfoRequest is handled; other message types fall through
            // and change nothing.
            switch (messageBody.Type)
            {
                // メッセージ受信要求に対する応答
                case V5LiteConnection.Messages.MessageTypes.ConferenceConnectionInfoRequest:
                    // In Initial, Started or Sent a request changes nothing, so repeated requests
                    // after delivery are harmless.
                    lock (lockObj)
                    {
                        // The first request only marks the app as started; a request that
                        // arrives in Sending instead releases the queued message.
                        if (Mode == ConferenceApplicationMode.Starting)
                        {
                            // 会議アプリケーションの起動が完了した状態に遷移させる
                            Mode = ConferenceApplicationMode.Started;
                        }
                        else if (Mode == ConferenceApplicationMode.Sending)
                        {
                            // 送信できる状態になるまで待機していた場合は送信メソッドを実行する
                            sendMessageAction?.Invoke();
                        }
                    }
                    break;
            }
        }
    }
}
