/*
 * Builds the title and body shown when the conference ends or the connection drops, keyed by the
 * library's error reason. Unlike the join messages, each entry carries its own title: the two
 * end-of-conference reasons use the conference-end title, while server and stream disconnections
 * use the irregular-exit title. Success and internal-error reasons produce an empty message, and
 * unlisted reasons get a generic text with the numeric reason and the status code.
 */
using System.Collections.Generic;

using V5LiteCommon.Properties;

namespace V5Lite.Messages
{
    /// <summary>
    /// 会議退室時にエラーが発生した時の、エラーメッセージです。
    /// </summary>
    public class LeavedConferenceErrorMessage : ErrorMessage
    {
        /// <summary>
        /// Shared empty instance for reasons that need no dialog.
        /// </summary>
        private static MessageInfo emptyMessage = new MessageInfo(string.Empty, string.Empty);
        /// <summary>
        /// Pairs a title with its formatter so one table lookup yields both; as a struct it is
        /// copied on each read from the dictionary, which does no harm because the shown code sets
        /// its fields only in the constructor.
        /// </summary>
        private struct TitleAndFormatter
        {
            public string Title;
            public MessageFormatter Formatter;

            public TitleAndFormatter(string title, MessageFormatter formatter)
            {
                Title = title;
                Formatter = formatter;
            }
        }

        /// <summary>
        /// Declared above the dictionary because static fields initialize in textual order; moved
        /// below it, the table would hold default structs with null Title and Formatter.
        /// </summary>
        private static readonly TitleAndFormatter OUT_OF_RESERVATION_TIME = new TitleAndFormatter(
            Resources.LABEL_CONFERENCE_END_ALERT_TITLE, new MessageFormatter("{0}", Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_OUT_OF_RESERVATION_TIME));
        private static readonly TitleAndFormatter BY_CONTROL = new TitleAndFormatter(
            Resources.LABEL_CONFERENCE_END_ALERT_TITLE, new MessageFormatter("{0}", Resources.LABEL_CONFERENCE_END_ALERT_MESSAGE_BY_CONTROL));
        /// <summary>
        /// The two disconnection entries use a two-placeholder format so code information follows
        /// on a new line, while the two end-of-conference entries show only their text.
        /// </summary>
        private static readonly TitleAndFormatter DISCONNECTED_CONF_SVR = new TitleAndFormatter(
            Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE, new MessageFormatter("{0}\n{1}", Resources.ERROR_DISCONNECTED_CONF_SVR));
        private static readonly TitleAndFormatter DISCONNECTED_STREAM_SVR = new TitleAndFormatter(
            Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE, new MessageFormatter("{0}\n{1}", Resources.ERROR_DISCONNECTED_STREAM_SVR));

        private static readonly Dictionary<vrms5cli.V5ErrorReason_tag, TitleAndFormatter> LeaveConferenceErrorMessage = new Dictionary<vrms5cli.V5ErrorReason_tag, TitleAndFormatter>()
        {
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_OUT_OF_RESERVATION_TIME, OUT_OF_RESERVATION_TIME },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_CONFERENCE_END, BY_CONTROL },                          // 会議終了

            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_NOT_FOUND, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_ATTENDANT_LOCK, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_ALREADY_ENDED_OR_NOT_STARTED, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_LOCK, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_INTRNAL, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_OUT_OF_LICENCE, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_CONNECTION_TIMEOUT,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_LOGOUT_TIMEOUT, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_INTERNAL_ERROR,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_NOT_FOUND_OU, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_INVALID_ARG,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_INVALID_HARD_ID,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_VCMC_CLOSED, DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_VCMC_ERROR,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_MSGSTORE_FULL,DISCONNECTED_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VV2RCV_ERES_INVALID_VERSION, DISCONNECTED_CONF_SVR },

            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH, DISCONNECTED_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_NETWORK_ERROR, DISCONNECTED_STREAM_SVR },  // ネットワークエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_REMOTE_ERROR, DISCONNECTED_STREAM_SVR },  // リモートサーバエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_CONNECT_TIMEOUT, DISCONNECTED_STREAM_SVR },// 接続待ちタイムアウトエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_IDLE_TIMEOUT, DISCONNECTED_STREAM_SVR },   // 切断待ちタイムアウトエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_INTERNAL_ERROR, DISCONNECTED_STREAM_SVR }, // ストリームポータル内部エラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_INVALID_PARAM, DISCONNECTED_STREAM_SVR },  // 受信サーバパラメータエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_ABORT, DISCONNECTED_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_VCMC_HARD_FINISH_UNKNOWN, DISCONNECTED_STREAM_SVR },
        };

        /// <summary>
        /// 引数で指定したエラーイベント通知情報（V5ErrorInfoCli）に応じたエラーメッセージを返します。
        /// </summary>
        /// <param name="errorInfo">エラーイベント通知情報</param>
        /// <returns>メッセージ情報</returns>
        public static MessageInfo GetMessageInfo(V5ErrorInfoCli errorInfo)
        {
            var reason = errorInfo.reason;
            // KV5OK is also treated as no error here, which the join handler does not do; Prepare
            // is not called in either case.
            if (reason == vrms5cli.V5ErrorReason_tag.KV5OK || reason == vrms5cli.V5ErrorReason_tag.KV5ERR_Internal)
            {
                return emptyMessage;
            }

            // ステータスコードの文字列を生成する
            Prepare(errorInfo);

            // The reason is looked up as received, with no status-based remapping. Example:
            // KV5ERR_VCMC_HARD_FINISH_ABORT gives the irregular-exit title with the
            // stream-disconnect text, a newline and CodeInfo.
            if (LeaveConferenceErrorMessage.ContainsKey(reason))
            {
                var item = LeaveConferenceErrorMessage[reason];
                return new MessageInfo(item.Title, item.Formatter.FormatedMessage(CodeInfo));
            }

            // テーブルに定義がない場合は、共通エラーメッセージを返す
            var message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);

            // The fallback keeps the irregular-exit title and fills the generic text's placeholder
            // with the reason's integer value, followed by a space and StatusCode.
            return new MessageInfo(Resources.LABEL_ILLEGAL_EXIT_ALERT_TITLE, string.Format("{0} {1}", message, StatusCode));
        }
    }
}
