/*
 * Turns PIN-login error codes into a title and message pair for display. Four known codes map to
 * fixed resource texts in a static table. Any other non-blank code gets the generic error title
 * with the code formatted into the generic message, and a blank code throws.
 */
using System;
using System.Collections.Generic;

using V5Lite.Messages;
using Resources = V5LiteCommon.Properties.Resources;

namespace V5Lite.SharingOnlyMode
{
    class PinLoginErrorMessage
    {
        // エラーコードリストに定義された値以外は、ディスクリプトの仕様外としてすべて予期せぬエラーとして扱う

        // 無効なPIN
        // 主催者プロフィールが存在しない
        private static readonly string ERROR_CODE_INVALID = "100";

        // 未開始の会議
        private static readonly string ERROR_CODE_OUT_TIME = "901";

        // サーバへの接続が一定以上の件数になったとき
        private static readonly string ERROR_CODE_LIMIT = "902";

        // 拠点IP制限エラー
        private static readonly string ERROR_CODE_IP = "701";

        /// <summary>
        /// Keys are exact code strings, so lookups are case- and whitespace-sensitive: " 100" does
        /// not match "100" and falls through to the generic message. Known codes return the same
        /// shared MessageInfo instance each time.
        /// </summary>
        private static readonly Dictionary<string, MessageInfo> ErrorMessageInfoTable = new Dictionary<string,MessageInfo>(){
            {
                ERROR_CODE_INVALID,
                new MessageInfo(Resources.SHARING_PIN_CODE_INVALID_ERROR_TITLE, Resources.SHARING_PIN_CODE_INVALID_ERROR_MESSAGE)
            },
            {
                ERROR_CODE_OUT_TIME,
                new MessageInfo(Resources.SHARING_MEETING_HAS_NOT_STARTED_ERROR_TITLE, Resources.SHARING_MEETING_HAS_NOT_STARTED_ERROR_MESSAGE)
            },
            {
                ERROR_CODE_LIMIT,
                new MessageInfo(Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_TITLE, Resources.SHARING_CANNOT_ENTER_MEETING_ERROR_MESSAGE)
            },
            {
                ERROR_CODE_IP,
                new MessageInfo(Resources.SHARING_ENVIRONMENT_IS_LIMITED_ERROR_TITLE, Resources.SHARING_ENVIRONMENT_IS_LIMITED_ERROR_MESSAGE)
            }
        };


        /// <summary>
        /// Example: "901" returns the meeting-not-started pair, while "555" returns LABEL_ERROR as
        /// title and LABEL_ERROR_CODE formatted with "555". Null, empty or whitespace input throws
        /// ArgumentException.
        /// </summary>
        public static MessageInfo GetErrorMessageInfo(string errorCode)
        {

            if(string.IsNullOrWhiteSpace(errorCode))
            {
                throw new ArgumentException("errorCode is null or empty or white space.");
            }

            if (ErrorMessageInfoTable.ContainsKey(errorCode))
            {
                return ErrorMessageInfoTable[errorCode];
            }
            else
            {
                var title = Resources.LABEL_ERROR;
                // The unknown code is inserted into the resource format string, and a new
                // MessageInfo is created on each call.
                var message = string.Format(Resources.LABEL_ERROR_CODE, errorCode);

                return new MessageInfo(title, message);
            }
        }

    }
}
