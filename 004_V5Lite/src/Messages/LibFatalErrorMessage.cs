/*
 * Maps fatal library errors to a message body with an empty title. The two initialization reasons
 * in the table share one internal-error text, and any other reason falls back to the
 * irregular-exit text with the numeric reason and the status code.
 */
using System.Collections.Generic;

using V5LiteCommon.Properties;

namespace V5Lite.Messages
{
    class LibFatalErrorMessage : ErrorMessage
    {
        /// <summary>
        /// Joins the text and code information with a space, not a newline.
        /// </summary>
        private static readonly MessageFormatter APP_INTERNAL = new MessageFormatter("{0} {1}", Resources.ERROR_APP_INTERNAL);

        private static readonly Dictionary<vrms5cli.V5ErrorReason_tag, MessageFormatter> LibFatalErrorMessageTable = new Dictionary<vrms5cli.V5ErrorReason_tag, MessageFormatter>()
        {
            { vrms5cli.V5ErrorReason_tag.KV5ERR_LIB_INITIALIZED_ALREADY, APP_INTERNAL },
            { vrms5cli.V5ErrorReason_tag.KV5ERR_LIB_INVALID_INIT_PARAM, APP_INTERNAL },
        };

        /// <summary>
        /// 引数で指定したライブラリ通知情報（V5ErrorInfoCli）に応じたメッセージ情報を返します。
        /// </summary>
        /// <param name="errorInfo">ライブラリ通知情報</param>
        /// <returns>メッセージ情報</returns>
        public static MessageInfo GetMessageInfo(V5ErrorInfoCli errorInfo)
        {
            // ステータスコードの文字列を生成する
            Prepare(errorInfo);

            // No reason is short-circuited here, so even KV5OK or KV5ERR_Internal reach the
            // fallback and produce a non-empty message.
            if (LibFatalErrorMessageTable.ContainsKey(errorInfo.reason))
            {
                var msg = LibFatalErrorMessageTable[errorInfo.reason];
                return new MessageInfo(string.Empty, msg.FormatedMessage(CodeInfo));
            }

            // テーブルに定義がない場合は、共通エラーメッセージを返す
            var message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);

            return new MessageInfo(string.Empty, string.Format("{0} {1}", message, StatusCode));
        }
    }
}
