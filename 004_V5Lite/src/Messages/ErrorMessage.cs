/*
 * Builds the error-code and status-code strings shared by the message classes. Prepare stores them
 * in static properties that only it can set, so each call replaces the values left by the previous
 * call.
 */
using System;
using V5LiteCommon.Properties;

namespace V5Lite.Messages
{
    public class ErrorMessage
    {
        protected static string StatusCode { get; private set; }
        protected static string CodeInfo { get; private set; }

        protected static void Prepare(V5ErrorInfoCli errorInfo)
        {
            string status = String.Empty;

            if (!String.IsNullOrEmpty(errorInfo.status))
            {
                // An empty or null status leaves StatusCode empty rather than formatting the label
                // with nothing.
                status = string.Format(Resources.LABEL_STATUS_CODE, errorInfo.status);
            }

            ErrorMessage.StatusCode = status;

            string errorCode = string.Format(Resources.LABEL_ERROR_CODE, (int)errorInfo.reason);
            ErrorMessage.CodeInfo = string.Format("{0} {1}", errorCode, ErrorMessage.StatusCode);
        }
    }
}
