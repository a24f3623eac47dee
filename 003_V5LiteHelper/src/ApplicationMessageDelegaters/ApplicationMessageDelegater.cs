/*
 * Sends one request message to another application over a V5LiteConnection.ClientConnection and
 * reports the outcome through two parameterless events. Each derived delegater checks its info,
 * stores it, subscribes to the connection's open events and calls BeginOpen. When the connection
 * reports it is open, the delegater subscribes to the send events and sends a single request with
 * a ten-second timeout. Delegated fires when the message is reported sent. DelegationFailed fires
 * on invalid input, on an open timeout or error, or on a send timeout or error. Each instance
 * builds its own connection in the base constructor.
 */
using System;

namespace V5LiteHelper.ApplicationMessageDelegaters
{
    public class ApplicationMessageDelegaterBase
    {
        /// <summary>
        /// On invalid input this is raised synchronously inside the calling method, before it
        /// returns, so handlers must be attached before the call to see that case.
        /// </summary>
        public event Action DelegationFailed;
        /// <summary>
        /// Raised from the connection's OnMessageSent callback, so it reports only that the request
        /// went out, not how the receiver handled it.
        /// </summary>
        public event Action Delegated;

        protected V5LiteConnection.ClientConnection Connection { get; set; }

        public ApplicationMessageDelegaterBase()
        {
            // Built from Util.ApplicationGUID and the shared logger once per delegater, so
            // separate delegaters never share a connection.
            Connection = new V5LiteConnection.ClientConnection(Util.ApplicationGUID, Logging.Instance.Logger);
        }

        /// <summary>
        /// Does nothing when no handler is attached, so raising an event without listeners is
        /// harmless.
        /// </summary>
        protected void RaiseDelegated()
        {
            if (Delegated != null)
            {
                Delegated();
            }
        }

        protected void RaiseDelegationFailed()
        {
            if (DelegationFailed != null)
            {
                DelegationFailed();
            }
        }
    }

    public class JoinConferenceDelegater:ApplicationMessageDelegaterBase
    {
        private JoinConferenceInfo JoinConferenceInfo { get; set; }

        public JoinConferenceDelegater()
        {
        }

        public void JoinConference (JoinConferenceInfo joinConferenceInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "JoinConferenceDelegater#JoinConference {0}", joinConferenceInfo);

            // Null, empty or whitespace-only Token or PortalURI fails here, before any connection
            // is opened.
            if ( string.IsNullOrWhiteSpace(joinConferenceInfo.Token) || string.IsNullOrWhiteSpace(joinConferenceInfo.PortalURI))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "JoinConferenceDelegater#JoinConference Invalid token or portal uri.");
                RaiseDelegationFailed();
                return;
            }

            JoinConferenceInfo = joinConferenceInfo;
            // The open handlers are subscribed before BeginOpen so that an open result reported at
            // once is not missed.
            Connection.OnOpenTimeout += () => { RaiseDelegationFailed(); };
            Connection.OnOpenError += () => { RaiseDelegationFailed(); }; 
            Connection.OnOpened += Connection_OnOpened;
            Connection.BeginOpen();
        }

        /// <summary>
        /// The callback takes no arguments, so the request data comes from the property stored
        /// before BeginOpen.
        /// </summary>
        private void Connection_OnOpened()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBUG, "JoinConferenceDelegater#Connection_OnOpened");
            // The send handlers are attached only after the connection opens and before
            // SendMessage, so they see this request's result.
            Connection.OnMessageSent += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegated(); };
            Connection.OnSendMessageTimeout += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };
            Connection.OnSendMessageError += (System.Exception e, V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };

            JoinConferenceInfo joinConferenceInfo = this.JoinConferenceInfo;
            // If no send result arrives within ten seconds, OnSendMessageTimeout fires and the
            // lambda above turns it into DelegationFailed.
            Connection.SendMessage(TimeSpan.FromSeconds(10), V5LiteConnection.Messages.MessageBody.StartConferenceRequest(
                joinConferenceInfo.Token,
                joinConferenceInfo.PortalURI,
                joinConferenceInfo.EntryMethod,
                joinConferenceInfo.DefaultDisplayName,
                joinConferenceInfo.Password));
        }
    }

    public class StartCheckDelegater:ApplicationMessageDelegaterBase
    {
        private StartCheckInfo startCheckInfo;

        public StartCheckDelegater()
        {
        }

        public void StartCheck(StartCheckInfo startCheckInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "StartCheckDelegater#StartCheck");

            // A start check needs a non-blank Token and ConferenceURI; PortalURI is not used here.
            if( string.IsNullOrWhiteSpace(startCheckInfo.Token) || string.IsNullOrWhiteSpace(startCheckInfo.ConferenceURI))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "StartCheckDelegater#StartCheck Invalid token or conference uri.");
                RaiseDelegationFailed();
                return;
            }

            this.startCheckInfo = startCheckInfo;
            Connection.OnOpenTimeout += () => { RaiseDelegationFailed(); };
            Connection.OnOpenError += () => { RaiseDelegationFailed(); };
            Connection.OnOpened += Connection_OnOpened;
            Connection.BeginOpen();
        }

        private void Connection_OnOpened()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "StartCheckDelegater#Connection_OnOpened ConferenceURI:{0}", startCheckInfo.ConferenceURI);
            Connection.OnMessageSent += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegated(); };
            Connection.OnSendMessageTimeout += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };
            Connection.OnSendMessageError += (System.Exception e, V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };
            // The request carries only the token and the conference URI, under the same ten-second
            // limit as the join request.
            Connection.SendMessage(TimeSpan.FromSeconds(10), V5LiteConnection.Messages.MessageBody.StartCheckRequest(
                startCheckInfo.Token,
                startCheckInfo.ConferenceURI));
        }
    }

    public class TerminateAppDelegater: ApplicationMessageDelegaterBase
    {
        private TerminateAppInfo terminateAppInfo;
        public TerminateAppDelegater()
        {
        }
        public void TerminateApp(TerminateAppInfo terminateAppInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "TerminateAppDelegater#TerminateApp");

            // Only AppName is required, and the whitespace-only rule applies to it as well.
            if( string.IsNullOrWhiteSpace(terminateAppInfo.AppName))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "TerminateAppDelegater#TerminateApp Invalid applcation name.");
                RaiseDelegationFailed();
                return;
            }

            this.terminateAppInfo = terminateAppInfo;
            Connection.OnOpenTimeout += () => { RaiseDelegationFailed(); };
            Connection.OnOpenError += () => { RaiseDelegationFailed(); };
            Connection.OnOpened += Connection_OnOpened;
            Connection.BeginOpen();
        }

        private void Connection_OnOpened()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.INFO, "TerminateAppDelegater#Connection_OnOpened AppName:{0}", terminateAppInfo.AppName);
            Connection.OnMessageSent += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegated(); };
            Connection.OnSendMessageTimeout += (V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };
            Connection.OnSendMessageError += (System.Exception e, V5LiteConnection.Messages.MessageBody msg) => { RaiseDelegationFailed(); };
            // The single-field request is sent only after the handlers above are attached.
            Connection.SendMessage(TimeSpan.FromSeconds(10), V5LiteConnection.Messages.MessageBody.TerminateAppRequest(
                terminateAppInfo.AppName));
        }
    }
}
