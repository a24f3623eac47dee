using System;
using System.ServiceModel;
using V5LiteCommon.Logging;
using V5LiteConnection.Messages;

namespace V5LiteConnection
{
    /// <summary>
    /// This is a base class to manage lifespan of messages.
    /// </summary>
    public abstract class ConnectionBase
    {
        /// <summary>
        /// When a message is sent, this will raise.
        /// </summary>
        public event Action<MessageBody> OnMessageSent;

        /// <summary>
        /// When sending a message is timeout, this will raise.
        /// </summary>
        public event Action<MessageBody> OnSendMessageTimeout;

        /// <summary>
        /// When sending a message is failed, this will raise.
        /// </summary>
        public event Action<Exception, MessageBody> OnSendMessageError;

        /// <summary>
        /// When a message is received, this will raise.
        /// </summary>
        public event Action<MessageBody> OnMessageReceived;

        /// <summary>
        /// When receiving a message is failed, this will raise.
        /// </summary>
        public event Action<Exception> OnReceiveMessageError;
        
        /// <summary>
        /// Start asynchronous communication.
        /// </summary>
        public abstract void BeginOpen();

        /// <summary>
        /// Finish asynchronous communication.
        /// </summary>
        public abstract void BeginClose();

        /// <summary>
        /// Send a message.
        /// </summary>
        /// <param name="timeout">timeout</param>
        /// <param name="messageBody">MessageBody</param>
        public abstract void SendMessage(TimeSpan timeout, MessageBody messageBody);

        /// <summary>
        /// Release channel and channelFactory.
        /// </summary>
        public abstract void Release();

        /// <summary>
        /// Get Logger
        /// </summary>
        protected ILogger Logger { get; set; }

        /// <summary>
        /// Create instance of ConnectionBase class
        /// </summary>
        /// <param name="logger"></param>
        protected ConnectionBase(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }
            this.Logger = logger;

            // An infinite receive timeout keeps an idle session from being dropped while waiting
            // for the server's next message.
            this.binding = new NetNamedPipeBinding()
            {
                ReceiveTimeout = TimeSpan.MaxValue,
            };
        }

        /// <summary>
        /// Get Binding
        /// </summary>
        protected NetNamedPipeBinding Binding
        {
            get
            {
                return binding;
            }
        }
        private NetNamedPipeBinding binding;

        /// <summary>
        /// Raise OnMessageSent event.
        /// </summary>
        /// <param name="messageBody">Sent Message</param>
        protected void RaiseOnMessageSent(MessageBody messageBody)
        {
            if (OnMessageSent != null)
            {
                OnMessageSent(messageBody);
            }
        }

        /// <summary>
        /// Raise OnSendMessageTimeout event.
        /// </summary>
        /// <param name="messageBody">Send Timeouted Message</param>
        protected void RaiseOnSendMessageTimeout(MessageBody messageBody)
        {
            if (OnSendMessageTimeout != null)
            {
                OnSendMessageTimeout(messageBody);
            }
        }

        /// <summary>
        /// Raise OnSendMessageError event.
        /// </summary>
        /// <param name="e">Exception is occurred by sending.</param>
        /// <param name="messageBody">Send Failed Message</param>
        protected void RaiseOnSendMessageError(Exception e, MessageBody messageBody)
        {
            if (OnSendMessageError != null)
            {
                OnSendMessageError(e, messageBody);
            }
        }

        /// <summary>
        /// Raise OnReceiveMessageError event.
        /// </summary>
        /// <param name="e">Exception is occurred by receiving.</param>
        protected void RaiseOnReceiveMessageError(Exception e)
        {
            if (OnReceiveMessageError != null)
            {
                OnReceiveMessageError(e);
            }
        }

        /// <summary>
        /// Raise OnMessageReceived event.
        /// </summary>
        /// <param name="messageBody">Received Message</param>
        protected void RaiseOnMessageReceived(MessageBody messageBody)
        {
            if (OnMessageReceived != null)
            {
                OnMessageReceived(messageBody);
            }
        }
    }
}
