using System;
using vrms5tools;

namespace libv5litehttpdwrapper
{
    /// <summary>
    /// Result of starting the local web service; the two error values separate a failure on the
    /// IPv4 listener from one on the IPv6 listener.
    /// </summary>
    public enum V5HTTPDStart
    {
        OK,
        IPV4_ERROR,
        IPV6_ERROR
    }

    /// <summary>
    /// Callbacks the native service raises into managed code: a liveness check and a request to
    /// join a conference.
    /// </summary>
    public interface IV5HttpdEventSinkCli
    {
        uint OnAliveResponse();
        bool OnRequestJoinConfernce(JoinConferenceInfoCli joinConferenceInfo);
    };

    public class JoinConferenceInfoCli
    {
        public string token;
        public string portalURI;
        public string entryMethod;
        public string defaultDisplayName;
        public string password;
    }

    public class HttpdWrapper : IDisposable
    {
        /// <summary>
        /// Both handles are created empty on construction and released only by Dispose.
        /// </summary>
        private readonly RequestListenerHandle requestListener = new RequestListenerHandle();
        private readonly EventSinkHandle m_v5HttpdEventSink = new EventSinkHandle();
        private readonly HttpdService service;

        public HttpdWrapper(IV5HttpdEventSinkCli eventSink)
        {
            service = new HttpdService(eventSink);
        }

        /// <summary>
        /// Starts the local web service on the given port; join requests and alive checks go to the sink.
        /// </summary>
        public V5HTTPDStart HTTPDStart(int port)
        {
            return service.Start(port);
        }

        public void HTTPDStop()
        {
            service.Stop();
        }

        public void Reset()
        {
        }

        #region IDisposable Support
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releasing inside a finally block keeps a thread abort from interrupting the
                // cleanup halfway.
                try { } finally
                {
                    // The event sink is released before the listener, and the nested finally
                    // blocks still release the listener if releasing the sink throws.
                    service.Dispose();
                    try { m_v5HttpdEventSink.Dispose(); } finally {
                        try { requestListener.Dispose(); } finally
                        {
                        }
                    }
                }
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
