/*
 * Connects to the conference server through the base class and, when the server asks for
 * connection info, replies with the sharing-only form of that response. Start begins the
 * connection, and the message override then reacts to what the server sends.
 */
namespace V5LiteHelper
{
    /// <summary>
    /// ConferenceApplicationBase を使って画面共有専用の会議アプリケーションを実現する。
    /// </summary>
    public class SharingOnlyConferenceApplication : ConferenceApplicationBase
    {
        public void Start()
        {
            // 会議サーバへの接続を試行する。
            StartConference();
        }

        protected override void OnServerConnectionMessageReceived(V5LiteConnection.Messages.MessageBody messageBody)
        {
            // 会議サーバから受信したメッセージの種類を判別する。
            switch (messageBody.Type)
            {
                // 接続情報の要求を受信した場合は、
                // 会議サーバへ接続情報の応答を返す。
                case V5LiteConnection.Messages.MessageTypes.ConferenceConnectionInfoRequest:
                    SendMessage(V5LiteConnection.Messages.MessageBody.SharingOnlyConferenceConnectionInfoResponce(null));
                    break;

                // Every other message type is ignored, so no reply is sent.
                default:
                    break;
            }
        }
    }
}
