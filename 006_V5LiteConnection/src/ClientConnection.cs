/*
 * Drives a client named-pipe connection through a two-stage open and close: first a
 * ChannelFactory, then a DuplexChannel built from the channel it produces. BeginOpen moves the
 * state from Created to Opening and opens the factory. OnFactoryOpened wraps and opens the
 * channel, and OnChannelOpened sets Opened, routes the channel's message events to the base-class
 * raisers and starts receiving. BeginClose sets Closing and tears down in reverse order, channel
 * first and then factory, ending in Closed. Every handler takes lockObj, unsubscribes itself and
 * drops its result when the state is no longer the one it expects, so late callbacks after a close
 * or failure have no effect.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using V5LiteCommon.Logging;
using V5LiteConnection.Messages;

namespace V5LiteConnection
{
    /// <summary>
    /// This class manages connection to the server ApplicationHost
    /// </summary>
    public class ClientConnection : ConnectionBase
    {
        /// <summary>
        /// The connection's own state machine, separate from the states of the WCF objects.
        /// BeginOpen only starts from Created and nothing sets Created again, so each instance can
        /// be opened once.
        /// </summary>
        private CommunicationState state;
        private EndpointAddress endpointAddress;
        /// <summary>
        /// Created in BeginOpen and cleared when the factory close finishes, times out or fails, or
        /// by Release.
        /// </summary>
        private ChannelFactory channelFactory = null;
        /// <summary>
        /// Set when the factory delivers a channel, and cleared when the channel close finishes,
        /// times out or fails, or by Release.
        /// </summary>
        private DuplexChannel channel = null;
        /// <summary>
        /// One reentrant lock guards the state and both references, so handlers raised
        /// synchronously on a thread that already holds it do not deadlock.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// When the connection is opened, this event will be raised.
        /// </summary>
        public event Action OnOpened;

        /// <summary>
        /// When the connection open is timeouted, this event will be raised.
        /// </summary>
        public event Action OnOpenTimeout;

        /// <summary>
        /// When the connection open is failed, this event will be raised.
        /// </summary>
        public event Action OnOpenError;

        /// <summary>
        /// When the connection is closed, this event will be raised.
        /// </summary>
        public event Action OnClosed;

        /// <summary>
        /// When the connection close is timeouted, this event will be raised.
        /// </summary>
        public event Action OnCloseTimeout;

        /// <summary>
        /// When the connection close is failed, this event will be raised.
        /// </summary>
        public event Action OnCloseError;

        /// <summary>
        /// Get state of this connection.
        /// </summary>
        public CommunicationState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Get or set timeout of Channel Opening process.
        /// </summary>
        public TimeSpan ChannelOpenTimeout
        {
            get
            {
                return channelOpenTimeout;
            }
            set
            {
                channelOpenTimeout = value;
            }
        }
        /// <summary>
        /// Each timeout defaults to ten seconds and is read when its step begins, so changing it
        /// after that step has started has no effect on that step.
        /// </summary>
        private TimeSpan channelOpenTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Get or set timeout of Factory Opening process.
        /// </summary>
        public TimeSpan FactoryOpenTimeout
        {
            get
            {
                return factoryOpenTimeout;
            }
            set
            {
                factoryOpenTimeout = value;
            }
        }
        private TimeSpan factoryOpenTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Get or set timeout of Channel Closing process.
        /// </summary>
        public TimeSpan ChannelCloseTimeout
        {
            get
            {
                return channelCloseTimeout;
            }
            set
            {
                channelCloseTimeout = value;
            }
        }
        private TimeSpan channelCloseTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Get or set timeout of Factory Closing process.
        /// </summary>
        public TimeSpan FactoryCloseTimeout
        {
            get
            {
                return factoryCloseTimeout;
            }
            set
            {
                factoryCloseTimeout = value;
            }
        }
        private TimeSpan factoryCloseTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Create instance of ClientConnection class
        /// </summary>
        /// <param name="endpoint">Service Endpoint</param>
        /// <param name="logger"></param>
        public ClientConnection(String endpoint, ILogger logger)
            : base(logger)
        {
            // The address is Consts.BaseAddress, a slash, then the given endpoint name; for
            // endpoint "Host" the address ends in "/Host".
            endpointAddress = new EndpointAddress($"{Consts.BaseAddress}/{endpoint}");
            this.state = CommunicationState.Created;

            Logger.Debug("ClientConnection endpoint: {0}", endpoint);
        }

        /// <summary>
        /// Start asynchronous communication.
        /// </summary>
        public override void BeginOpen()
        {
            Logger.Debug("ClientConnection#BeginOpen");

            lock (lockObj)
            {
                // A second call, or a call after a close or fault, returns without raising any
                // event.
                if (state != CommunicationState.Created)
                {
                    Logger.Debug("ClientConnection#BeginOpen state is not [Created]");
                    return;
                }

                state = CommunicationState.Opening;

                // Handlers are attached before BeginOpen because the factory may complete and
                // raise its events during that call.
                channelFactory = new ChannelFactory(Binding, endpointAddress, Logger);
                channelFactory.OnOpened += OnFactoryOpened;
                channelFactory.OnOpenTimeout += OnFactoryOpenTimeout;
                channelFactory.OnError += OnFactoryOpenError;
                channelFactory.BeginOpen(FactoryOpenTimeout);
            }
        }

        /// <summary>
        /// Finish asynchronous communication.
        /// </summary>
        public override void BeginClose()
        {
            Logger.Debug("ClientConnection#BeginClose");

            lock (lockObj)
            {
                // Closing from Opening is allowed; open handlers still pending then see Closing
                // and drop their result.
                if (state != CommunicationState.Opened
                    && state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#BeginClose connection is not opened.");
                    return;
                }

                state = CommunicationState.Closing;

                // A non-null channel means the factory already opened, so the channel is closed
                // first and its close handlers then close the factory; otherwise only the factory
                // needs closing.
                if (channel != null)
                {
                    CloseChannel(ChannelCloseTimeout);
                }
                else
                {
                    CloseFactory(FactoryCloseTimeout);
                }
            }
        }

        /// <summary>
        /// Send a message.
        /// </summary>
        /// <param name="sendTimeout">timeout</param>
        /// <param name="messageBody">MessageBody</param>
        public override void SendMessage(TimeSpan sendTimeout, MessageBody messageBody)
        {
            Logger.Debug("ClientConnection#SendMessage sendTimeout:{0}, Message Type:{1}", sendTimeout, messageBody.Type);

            lock (lockObj)
            {
                // Outside Opened the message is dropped with only a debug log; no send-error event
                // is raised.
                if (state != CommunicationState.Opened)
                {
                    Logger.Debug("ClientConnection#SendMessage state is not [Opened]");
                    return;
                }

                if (channel == null)
                {
                    Logger.Debug("ClientConnection#SendMessage channel is null.");
                    return;
                }

                // The outcome arrives later through the channel's sent, timeout and send-error
                // events, which are forwarded to the base-class events.
                channel.BeginSend(sendTimeout, Binding.MessageVersion, messageBody);
            }
        }

        /// <summary>
        /// Release channel and channelFactory.
        /// </summary>
        public override void Release()
        {
            Logger.Debug("ClientConnection#Release");

            lock (lockObj)
            {
                // Release tears down both objects synchronously in any state; it neither changes
                // the state nor raises any event.
                if (channelFactory != null)
                {
                    channelFactory.Release();
                    channelFactory = null;
                }

                if (channel != null)
                {
                    channel.Release();
                    channel = null;
                }
            }
        }

        /// <summary>
        /// The parameter is the raw WCF channel from the factory; the field of the same name holds
        /// its DuplexChannel wrapper.
        /// </summary>
        private void OnFactoryOpened(IDuplexSessionChannel channel)
        {
            Logger.Debug("ClientConnection#OnFactoryOpened");

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnOpen(channelFactory);

                // If BeginClose ran while the factory was opening, the delivered channel is
                // neither wrapped nor opened here.
                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnFactoryOpened state is not [Opening]");
                    return;
                }

                // Handlers are attached before BeginOpen, as for the factory, in case the channel
                // completes during the call.
                this.channel = new DuplexChannel(channel, Logger);
                this.channel.OnOpened += OnChannelOpened;
                this.channel.OnOpenTimeout += OnChannelOpenTimeout;
                this.channel.OnError += OnChannelOpenError;
                this.channel.BeginOpen(ChannelOpenTimeout);
            }
        }

        /// <summary>
        /// An open timeout at either stage ends in Closed, while an open error ends in Faulted;
        /// both leave the instance unable to reopen.
        /// </summary>
        private void OnFactoryOpenTimeout()
        {
            Logger.Warning("ClientConnection#OnFactoryOpenTimeout");

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnOpen(channelFactory);

                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnFactoryOpenTimeout state is not [Opening]");
                    return;
                }

                state = CommunicationState.Closed;

                if (OnOpenTimeout != null)
                {
                    OnOpenTimeout();
                }
            }
        }

        private void OnFactoryOpenError(Exception obj)
        {
            Logger.Warning("ClientConnection#OnFactoryOpenError error: {0}", obj);

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnOpen(channelFactory);

                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnFactoryOpenError state is not [Opening]");
                    return;
                }

                // BeginClose accepts only Opened or Opening, so after this only Release cleans up
                // the factory.
                state = CommunicationState.Faulted;

                if (OnOpenError != null)
                {
                    OnOpenError();
                }
            }
        }

        private void OnChannelOpened()
        {
            Logger.Debug("ClientConnection#OnChannelOpened");

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnOpen(channel);

                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnChannelOpened state is not [Opening]");
                    return;
                }

                // The state becomes Opened before receiving starts, so SendMessage is accepted
                // from this point.
                state = CommunicationState.Opened;

                if (channel != null)
                {
                    channel.OnMessageReceived += OnChannelMessageReceived;
                    channel.OnMessageSent += OnChannelMessageSent;
                    channel.OnSendMessageTimeout += OnChannelSendMessageTimeout;
                    channel.OnReceiveError += OnChannelReceiveError;
                    channel.OnSendError += OnChannelSendError;
                    // Receiving starts only after the message handlers are attached, so the first
                    // received message already has a subscriber.
                    channel.BeginReceive();
                }

                if (OnOpened != null)
                {
                    // Subscribers learn of the open after receiving has already begun, and they
                    // run inside the lock.
                    OnOpened();
                }
            }
        }

        private void OnChannelOpenTimeout()
        {
            Logger.Warning("ClientConnection#OnChannelOpenTimeout");

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnOpen(channel);

                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnChannelOpenTimeout state is not [Opening]");
                    return;
                }

                // Same outcome as a factory open timeout; the factory is not closed here.
                state = CommunicationState.Closed;

                if (OnOpenTimeout != null)
                {
                    OnOpenTimeout();
                }
            }
        }

        private void OnChannelOpenError(Exception obj)
        {
            Logger.Warning("ClientConnection#OnChannelOpenError error: {0}", obj);

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnOpen(channel);

                if (state != CommunicationState.Opening)
                {
                    Logger.Debug("ClientConnection#OnChannelOpenError state is not [Opening]");
                    return;
                }

                // The factory is not closed here; Release is left to do that.
                state = CommunicationState.Faulted;

                if (OnOpenError != null)
                {
                    OnOpenError();
                }
            }
        }

        /// <summary>
        /// Message handlers are swapped for close handlers before BeginClose. OnError is shared by
        /// open and close, so if the open is still pending an error can reach both
        /// OnChannelOpenError and OnChannelCloseError; the open handler drops it because the state
        /// is Closing.
        /// </summary>
        private void CloseChannel(TimeSpan channelCloseTimeout)
        {
            Logger.Debug("ClientConnection#CloseChannel channelCloseTimeout: {0}", channelCloseTimeout);

            lock (lockObj)
            {
                if (channel != null)
                {
                    channel.OnMessageReceived -= OnChannelMessageReceived;
                    channel.OnMessageSent -= OnChannelMessageSent;
                    channel.OnSendMessageTimeout -= OnChannelSendMessageTimeout;
                    channel.OnReceiveError -= OnChannelReceiveError;
                    channel.OnSendError -= OnChannelSendError;
                    channel.OnClosed += OnChannelClosed;
                    channel.OnCloseTimeout += OnChannelCloseTimeout;
                    channel.OnError += OnChannelCloseError;
                    channel.BeginClose(channelCloseTimeout);
                }
            }
        }

        private void OnChannelClosed()
        {
            Logger.Debug("ClientConnection#OnChannelClosed");

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnClose(channel);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnChannelClosed state is not [Closing]");
                    return;
                }

                // The wrapper is dropped without Release once closed, and the factory close
                // follows, which ends in Closed.
                channel = null;
                CloseFactory(factoryCloseTimeout);
            }
        }

        private void OnChannelCloseTimeout()
        {
            Logger.Warning("ClientConnection#OnChannelCloseTimeout");

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnClose(channel);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnChannelCloseTimeout state is not [Closing]");
                    return;
                }

                // After a channel close timeout the factory is still closed, so subscribers can
                // receive OnCloseTimeout and then OnClosed for the same close.
                channel = null;
                if (OnCloseTimeout != null)
                {
                    OnCloseTimeout();
                }
                CloseFactory(factoryCloseTimeout);
            }
        }

        private void OnChannelCloseError(Exception obj)
        {
            Logger.Warning("ClientConnection#OnChannelCloseError error: {0}", obj);

            lock (lockObj)
            {
                // Remove handler from channel
                RemoveChannelDelegatesOnClose(channel);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnChannelCloseError state is not [Closing]");
                    return;
                }

                // As with a timeout, OnCloseError is raised and the factory close then continues,
                // which may raise OnClosed or a second close event.
                channel = null;
                if (OnCloseError != null)
                {
                    OnCloseError();
                }
                CloseFactory(factoryCloseTimeout);
            }
        }

        /// <summary>
        /// The parameter shadows the field of the same name; callers pass either the property or
        /// the field, both of which hold the same value.
        /// </summary>
        private void CloseFactory(TimeSpan factoryCloseTimeout)
        {
            Logger.Debug("ClientConnection#CloseFactory factoryCloseTimeout: {0}", factoryCloseTimeout);

            lock (lockObj)
            {
                // With no factory, for example after Release, closing finishes at once: the state
                // becomes Closed and OnClosed is raised inside this call.
                if (channelFactory == null)
                {
                    Logger.Debug("ClientConnection#CloseFactory factory is null.");
                    state = CommunicationState.Closed;
                    if (OnClosed != null)
                    {
                        OnClosed();
                    }
                    return;
                }

                // The factory's OnError is shared with the open handlers; if the factory open is
                // still pending, a close error also reaches OnFactoryOpenError, which drops it
                // because the state is Closing.
                channelFactory.OnClosed += OnFactoryClosed;
                channelFactory.OnCloseTimeout += OnFactoryCloseTimeout;
                channelFactory.OnError += OnFactoryCloseError;
                channelFactory.BeginClose(factoryCloseTimeout);
            }
        }

        private void OnFactoryClosed()
        {
            Logger.Debug("ClientConnection#OnFactoryClosed");

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnClose(channelFactory);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnFactoryClosed state is not [Closing]");
                    return;
                }

                // Clearing the reference without Release leaves any further cleanup of the closed
                // factory to it alone.
                channelFactory = null;
                state = CommunicationState.Closed;
                if (OnClosed != null)
                {
                    OnClosed();
                }
            }
        }

        private void OnFactoryCloseTimeout()
        {
            Logger.Warning("ClientConnection#OnFactoryCloseTimeout");

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnClose(channelFactory);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnFactoryCloseTimeout state is not [Closing]");
                    return;
                }

                // A close timeout still ends in Closed but raises OnCloseTimeout instead of
                // OnClosed.
                channelFactory = null;
                state = CommunicationState.Closed;
                if (OnCloseTimeout != null)
                {
                    OnCloseTimeout();
                }
            }
        }

        private void OnFactoryCloseError(Exception obj)
        {
            Logger.Warning("ClientConnection#OnFactoryCloseError error: {0}", obj);

            lock (lockObj)
            {
                // Remove handler from factory
                RemoveFactoryDelegatesOnClose(channelFactory);

                if (state != CommunicationState.Closing)
                {
                    Logger.Debug("ClientConnection#OnFactoryCloseError state is not [Closing]");
                    return;
                }

                channelFactory = null;
                // A close error also ends in Closed, not Faulted, and raises OnCloseError.
                state = CommunicationState.Closed;
                if (OnCloseError != null)
                {
                    OnCloseError();
                }
            }
        }

        /// <summary>
        /// The message pass-through handlers do not take lockObj; they only log and forward to the
        /// matching base-class event.
        /// </summary>
        private void OnChannelMessageSent(MessageBody messageBody)
        {
            Logger.Debug("ClientConnection#OnChannelMessageSent Message Type: {0}", messageBody.Type);

            RaiseOnMessageSent(messageBody);
        }

        private void OnChannelSendMessageTimeout(MessageBody messageBody)
        {
            Logger.Debug("ClientConnection#OnChannelMessageSent Message Type: {0}", messageBody.Type);

            RaiseOnSendMessageTimeout(messageBody);
        }

        /// <summary>
        /// Both the exception and the message that failed are forwarded, so subscribers can tell
        /// which send failed.
        /// </summary>
        private void OnChannelSendError(Exception e, MessageBody messageBody)
        {
            Logger.Debug("ClientConnection#OnChannelSendError Message Type: {0}", messageBody.Type);

            RaiseOnSendMessageError(e, messageBody);
        }

        private void OnChannelMessageReceived(MessageBody messageBody)
        {
            Logger.Debug("ClientConnection#OnChannelMessageReceived Message Type: {0}", messageBody.Type);

            RaiseOnMessageReceived(messageBody);
        }

        /// <summary>
        /// Receive errors do not change the state; the connection stays Opened.
        /// </summary>
        private void OnChannelReceiveError(Exception e)
        {
            Logger.Debug("ClientConnection#OnChannelReceiveError error: {0}", e);

            RaiseOnReceiveMessageError(e);
        }

        /// <summary>
        /// Called first by each factory open handler, before the state check, so the handlers are
        /// detached even when the result is dropped. Removing a handler that is not attached leaves
        /// the event unchanged.
        /// </summary>
        private void RemoveFactoryDelegatesOnOpen(ChannelFactory channelFactory)
        {
            lock (lockObj)
            {
                if (channelFactory != null)
                {
                    channelFactory.OnOpened -= OnFactoryOpened;
                    channelFactory.OnOpenTimeout -= OnFactoryOpenTimeout;
                    channelFactory.OnError -= OnFactoryOpenError;
                }
            }
        }

        /// <summary>
        /// The close counterpart, called by each factory close handler before its state check.
        /// </summary>
        private void RemoveFactoryDelegatesOnClose(ChannelFactory channelFactory)
        {
            lock (lockObj)
            {
                if (channelFactory != null)
                {
                    channelFactory.OnClosed -= OnFactoryClosed;
                    channelFactory.OnCloseTimeout -= OnFactoryCloseTimeout;
                    channelFactory.OnError -= OnFactoryCloseError;
                }
            }
        }
        /// <summary>
        /// Detaches the channel open handlers before the state check, so only one open outcome is
        /// handled per channel.
        /// </summary>
        private void RemoveChannelDelegatesOnOpen(DuplexChannel channel)
        {
            lock (lockObj)
            {
                if (channel != null)
                {
                    channel.OnOpened -= OnChannelOpened;
                    channel.OnOpenTimeout -= OnChannelOpenTimeout;
                    channel.OnError -= OnChannelOpenError;
                }
            }
        }

        /// <summary>
        /// Detaches the channel close handlers, and the three close handlers call it before their
        /// state check.
        /// </summary>
        private void RemoveChannelDelegatesOnClose(DuplexChannel channel)
        {
            lock (lockObj)
            {
                if (channel != null)
                {
                    this.channel.OnClosed -= OnChannelClosed;
                    this.channel.OnCloseTimeout -= OnChannelCloseTimeout;
                    this.channel.OnError -= OnChannelCloseError;
                }
            }
        }
    }
}
