/*
 * Turns a failure to begin a session into a MessageInfo titled with the error label. As in the
 * asynchronous case, Prepare refreshes the shared CodeInfo and StatusCode before they are read. A
 * reason in BeginSessionFailedMessageTable is formatted from CodeInfo. Any other reason gets the
 * enter-room failure text with its numeric code, followed by the status code.
 */
using System.Collections.Generic;
using V5LiteCommon.Properties;
using vrms5cli;

namespace V5Lite.Messages
{
    internal class BeginSessionFailedErrorMessage : ErrorMessage
    {
        /// <summary>
        /// The conference-info pattern separates its two parts with a line break; the port-limit
        /// pattern has a single placeholder.
        /// </summary>
        private static readonly MessageFormatter CANT_GET_CONF_INFO = new MessageFormatter("{0}\n{1}", Resources.ERROR_CANT_GET_CONF_INFO);
        private static readonly MessageFormatter PORT_LIMIT_OVER = new MessageFormatter("{0}", Resources.LABEL_ERROR_PORT_LIMIT_OVER);

        /// <summary>
        /// All four conference-info reasons share one formatter, so only the code inside CodeInfo
        /// distinguishes them.
        /// </summary>
        private static readonly Dictionary<V5ErrorReason_tag, MessageFormatter> BeginSessionFailedMessageTable =
            new Dictionary<V5ErrorReason_tag, MessageFormatter>()
            {
                {V5ErrorReason_tag.V5CONFERENCE_GET_CONF_INFO_INTERNAL, CANT_GET_CONF_INFO},
                {V5ErrorReason_tag.V5CONFERENCE_GET_CONF_INFO_INVALID_URL, CANT_GET_CONF_INFO},
                {V5ErrorReason_tag.V5CONFERENCE_GET_CONF_INFO_SVR_ERROR, CANT_GET_CONF_INFO},
                {V5ErrorReason_tag.V5CONFERENCE_GET_CONF_INFO_NETWORK_ERROR, CANT_GET_CONF_INFO},
                {V5ErrorReason_tag.V5ERROR_BM_CONFERENCE_PORT_XDD_LIMIT_OVER, PORT_LIMIT_OVER},
            };

        public static MessageInfo GetMessageInfo(V5ErrorInfoCli errorInfo)
        {
            V5ErrorReason_tag reason = errorInfo.reason;
            ErrorMessage.Prepare(errorInfo);

            if (BeginSessionFailedMessageTable.ContainsKey(reason))
            {
                MessageFormatter formatter = BeginSessionFailedMessageTable[reason];
                return new MessageInfo(Resources.LABEL_ERROR, formatter.FormatedMessage(new object[] { ErrorMessage.CodeInfo }));
            }

            // Unlisted reasons still get the error title, unlike the asynchronous fallback, which
            // leaves the title empty.
            string message = string.Format(Resources.LABEL_FAILED_ENTER_ROOM, (int)reason);
            return new MessageInfo(Resources.LABEL_ERROR, string.Format("{0} {1}", message, ErrorMessage.StatusCode));
        }
    }
}
