/*
 * Exception types for web API calls. WebAPIBase2 wraps transport failures in
 * WebAPICommunicationException and response parsing failures in WebAPIResponseParseException. Both
 * derive from WebAPIException, so callers can catch either kind or both at once, and the original
 * exception is kept as InnerException.
 */
using System;

namespace V5LiteCommon.Network
{
    /// <summary>
    /// WebAPIの呼び出しで発生する例外の親クラス
    /// </summary>
    [Serializable]
    public class WebAPIException : Exception
    {
        public WebAPIException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Post/Get after communication exception.
    /// </summary>
    [Serializable]
    public class WebAPICommunicationException : WebAPIException
    {
        public WebAPICommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception threw of json library.
    /// </summary>
    [Serializable]
    public class WebAPIResponseParseException : WebAPIException
    {
        public WebAPIResponseParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
