/*
 * Turns a failure reported while joining a conference into a dialog title and body. Each library
 * error reason maps through a static table to a formatter that puts a localized text first and,
 * for most entries, the code information from the ErrorMessage base on the next line. The
 * internal-error reason yields an empty message. For one server-ask reason, the status text picks
 * a more specific entry before the lookup. Reasons absent from the table get a generic text
 * carrying the numeric reason and the status code.
 */
using System;
using System.Collections.Generic;

using V5LiteCommon.Properties;

namespace V5Lite.Messages
{
    /// <summary>
    /// 会議接続時にエラーが発生した時の、エラーメッセージです。
    /// </summary>
    internal class JoinConferenceErrorMessage : ErrorMessage
    {
        /// <summary>
        /// Static readonly fields are initialized in textual order, so these formatters must stay
        /// above the table that refers to them; moved below it, the table would store null. A blank
        /// resource string makes a constructor throw, and a repeated key in the table initializer
        /// throws as well, either way as a TypeInitializationException on first use of the class.
        /// </summary>
        private static readonly MessageFormatter CANT_GET_CONF_INFO = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO);
        private static readonly MessageFormatter CONFERENCE_LOCK = new MessageFormatter("{0}\n{1}", Resources.LABEL_CONFERENCE_LOCK);
        private static readonly MessageFormatter NO_VACANCY = new MessageFormatter("{0}\n{1}", Resources.LABEL_NO_VACANCY);
        private static readonly MessageFormatter CONF_SVR_INTERNAL = new MessageFormatter("{0}\n{1}", Resources.ERROR_CONF_SVR_INTERNAL);
        private static readonly MessageFormatter CONF_ENDED_ALREADY = new MessageFormatter("{0}\n{1}", Resources.ERROR_CONF_ENDED_ALREADY);
        /// <summary>
        /// Many reasons share this one formatter instance, so changing its resource changes the
        /// text for every reason mapped to it.
        /// </summary>
        private static readonly MessageFormatter CANT_COMMUNICATE_CONF_SVR = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_COMMUNICATE_CONF_SVR);
        /// <summary>
        /// Entries with the plain {0} format show only the localized text; string.Format ignores
        /// the code information passed in later.
        /// </summary>
        private static readonly MessageFormatter ENTER_USER_NAME = new MessageFormatter("{0}", Resources.LABEL_ENTER_USER_NAME);
        private static readonly MessageFormatter INVALID_SCREEN_NAME_PROVIDED = new MessageFormatter("{0}", Resources.LABEL_JOIN_FAILED_ALERT_MESSAGE_REASON_INVALID_SCREEN_NAME_PROVIDED);
        private static readonly MessageFormatter INVALID_PASSWORD = new MessageFormatter("{0}", Resources.LABEL_INVALID_PASSWORD);
        private static readonly MessageFormatter CANT_INIT_LIB = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_INIT_LIB);
        private static readonly MessageFormatter CANT_COMMUNICATE_STREAM_SVR = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_COMMUNICATE_STREAM_SVR);
        private static readonly MessageFormatter LICENCE_AUTH = new MessageFormatter("{0}\n{1}", Resources.ERROR_LICENCE_AUTH);
        private static readonly MessageFormatter CANT_CONNECT_CONF_SVR = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_CONNECT_CONF_SVR);
        private static readonly MessageFormatter INVALID_CONF_ADDRESS = new MessageFormatter("{0}\n{1}", Resources.ERROR_INVALID_CONF_ADDRESS);
        private static readonly MessageFormatter INVALID_PROXY_INFO = new MessageFormatter("{0}\n{1}", Resources.ERROR_INVALID_PROXY_INFO);
        private static readonly MessageFormatter TIMEOUT_SVR = new MessageFormatter("{0}\n{1}", Resources.ERROR_TIMEOUT_SVR);
        private static readonly MessageFormatter PORT_LIMIT_OVER = new MessageFormatter("{0}", Resources.LABEL_ERROR_PORT_LIMIT_OVER);

        /// <summary>
        /// 会議接続時のエラー表示メッセージの辞書値
        /// KeyはErrorInfo.reasonの戻り値で判定している
        /// </summary>
        private static readonly Dictionary<vrms5cli.V5ErrorReason_tag, MessageFormatter> JoinConferenceFailedMessageTable = new Dictionary<vrms5cli.V5ErrorReason_tag, MessageFormatter>()
        {
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_NOT_FOUND, CANT_GET_CONF_INFO },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_ATTENDANT_LOCK, CONFERENCE_LOCK },                     // 会議にロックが掛かっている時
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_ALREADY_ENDED_OR_NOT_STARTED, CANT_GET_CONF_INFO },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_RECEPTION_NOT_STARTED, CANT_GET_CONF_INFO },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_LOCK, NO_VACANCY },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_INTRNAL, CONF_SVR_INTERNAL },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_OUT_OF_RESERVATION_TIME, CONF_ENDED_ALREADY },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_CONFERENCE_END, CONF_ENDED_ALREADY },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_COMM, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_OTHERCALLING, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASKCRYPT, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_ALREADY, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_BUSY, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_CANCEL, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX_PINNO, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX_NO_SCREEN_NAME, ENTER_USER_NAME },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX_INVALID_SCREEN_NAME, INVALID_SCREEN_NAME_PROVIDED },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX_INVALID_PASSWORD, INVALID_PASSWORD },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX_INVALID_PASSWORD2, INVALID_PASSWORD },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX, CANT_COMMUNICATE_CONF_SVR },

            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_NETWORK_ERROR ,CANT_COMMUNICATE_STREAM_SVR }, // ネットワークエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_REMOTE_SERVER_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // リモートサーバエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_CONNECTION_TIMEOUT_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // 接続待ちタイムアウトエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_IDLE_TIMEOUT_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // 切断待ちタイムアウトエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_INTERNAL_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // ストリームポータル内部エラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_INVALID_PARAM,CANT_COMMUNICATE_STREAM_SVR }, // 受信サーバパラメータエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // アプリケーションエラー
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_INVALID_PARAM,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_INVALID_TOKEN ,CANT_COMMUNICATE_STREAM_SVR }, // 無効なaccess_tokenを受信
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_EXPIRED_TOKEN ,CANT_COMMUNICATE_STREAM_SVR }, // 有効期限切れのaccess_tokenを受信
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_CONFLICT,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_LIMIT_CONF_COUNT,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_LIMIT_SESSION_COUNT,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_LIMIT_MEMBER_COUNT,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_LIMIT_CONF_SPEC,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_LIMIT_PC_COUNT,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_APP_SERVICE_UNAVAILABLE, CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_CONN_AUTH_ERROR,CANT_COMMUNICATE_STREAM_SVR }, // 認証失敗
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_CONN_TIMEOUT_ERROR,CANT_COMMUNICATE_STREAM_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_STREAM_SERVER_UNKNOWN_ERROR,CANT_COMMUNICATE_STREAM_SVR },

            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_CANT_CONNECT_SERVER, CANT_CONNECT_CONF_SVR },          // サーバーへの接続要求が失敗
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_CONNECT_REFUSED, CANT_CONNECT_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_CONNECT_RESET, CANT_CONNECT_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_INVALID_SERVER_ADDRESS, INVALID_CONF_ADDRESS },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_INVALID_PROXY_ADDRESS, INVALID_PROXY_INFO },           // プロキシ異常
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_PROXY_CONNECT_FAILED, CANT_CONNECT_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_PROXY_AUTH_FAILED, CANT_CONNECT_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_CONNECT_TIMEOUT, CANT_CONNECT_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_WSOCK_CONNECT_TIMEOUT, TIMEOUT_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_WSOCK_AUTH_TIMEOUT, TIMEOUT_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_NOT_FOUND_OU, CANT_COMMUNICATE_CONF_SVR },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_HTTP_CONNECT_TIMEOUT, TIMEOUT_SVR },

            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_FAILED, CANT_INIT_LIB },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_NOMEM, CANT_INIT_LIB },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_INVALID_PARAM, CANT_INIT_LIB },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_DEVICE_ERROR, CANT_INIT_LIB },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_NETWORK_ERROR, CANT_INIT_LIB },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_INIT_UNKNOWN, CANT_INIT_LIB },

            { vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_LIMIT_PORT_ERROR, PORT_LIMIT_OVER },
        };

        /// <summary>
        /// Shared instance with empty title and body, returned for internal errors; every such call
        /// gets the same object.
        /// </summary>
        private static MessageInfo emptyMessage = new MessageInfo(string.Empty, string.Empty);

        /// <summary>
        /// 引数で指定したエラーイベント通知情報（V5ErrorInfoCli）に応じたエラーメッセージを返します。
        /// </summary>
        /// <param name="errorInfo">エラーイベント通知情報</param>
        /// <returns>メッセージ情報</returns>
        public static MessageInfo GetMessageInfo(V5ErrorInfoCli errorInfo)
        {
            // Internal errors return before Prepare is called, so the base's code information is
            // not touched for them.
            var reason = errorInfo.reason;
            if (reason == vrms5cli.V5ErrorReason_tag.KV5ERR_Internal)
            {
                // The result is never null: an internal error gives the empty instance, so a
                // caller can test for empty text to decide whether to show anything.
                return emptyMessage;
            }

            // ステータスコードの文字列を生成する
            Prepare(errorInfo);

            // The remapped key is used only for the lookup. The fallback below formats
            // errorInfo.reason itself, which equals the key whenever the table has no entry,
            // because remapping happens only for KV5ERR_CALL_SVRASK_EX, and it and both of its
            // targets are table keys.
            reason = DetermineMessageTableKey(errorInfo);

            // ContainsKey followed by the indexer does two lookups; the shown code never modifies
            // the table after initialization, so the entry cannot disappear between them.
            if (JoinConferenceFailedMessageTable.ContainsKey(reason))
            {
                var msg = JoinConferenceFailedMessageTable[reason];
                // The title is the generic error label here and in the fallback. Example:
                // KV5ERR_CALL_COMM selects CANT_COMMUNICATE_CONF_SVR, whose format gives its
                // localized text, a newline, then CodeInfo.
                return new MessageInfo(Resources.LABEL_ERROR, msg.FormatedMessage(CodeInfo));
            }

            // テーブルに定義がない場合は、共通エラーメッセージを返す
            var message = string.Format(Resources.LABEL_FAILED_ENTER_ROOM, (int)errorInfo.reason);

            // The generic text receives the reason's integer value through its placeholder, and a
            // space and StatusCode are appended after it.
            return new MessageInfo(Resources.LABEL_ERROR, string.Format("{0} {1}", message, StatusCode));
        }

        /// <summary>
        /// ステータスを考慮して、メッセージテーブルの検索キーを決定します。
        /// </summary>
        /// <param name="errorInfo">エラーイベント通知情報</param>
        /// <returns>メッセージテーブルの検索キー</returns>
        private static vrms5cli.V5ErrorReason_tag DetermineMessageTableKey(V5ErrorInfoCli errorInfo)
        {
            // Only KV5ERR_CALL_SVRASK_EX is refined by status. Example: status "486" gives
            // KV5ERR_CALL_LOCK and so the no-vacancy text; "403" gives KV5ERR_RESV_ATTENDANT_LOCK
            // and the conference-lock text; any other status, null included, keeps the reason and
            // its server-communication text.
            var reason = errorInfo.reason;
            var status = errorInfo.status;
            if (reason == vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_SVRASK_EX)
            {
                // Calling Equals on the literal rather than on status keeps a null status from
                // throwing and compares the exact text without trimming.
                if ("486".Equals(status))
                {
                    reason = vrms5cli.V5ErrorReason_tag.KV5ERR_CALL_LOCK;
                }
                else if ("403".Equals(status))
                {
                    reason = vrms5cli.V5ErrorReason_tag.KV5ERR_RESV_ATTENDANT_LOCK;
                }
            }
            return reason;
        }
    }
}
