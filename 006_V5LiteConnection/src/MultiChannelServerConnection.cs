/*
 * Runs a server endpoint that listens for incoming duplex session channels, keeps each accepted
 * channel in a set, sends every outgoing message to all of them and passes on what any of them
 * receives. One listener moves through open, accept and close phases. At each phase change the old
 * phase's callbacks are unsubscribed and the next phase's are subscribed, so the listener's shared
 * OnError event reaches only the current phase's handler. Handlers take lockObj and check State
 * first, so stale callbacks are logged and ignored; closing goes listener first, then channels,
 * and Closed fires once the set is empty.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using V5LiteCommon.Logging;
using V5LiteConnection.Messages;

namespace V5LiteConnection
{
    //外部通讯通道
    public class MultiChannelServerConnection : ServerConnectionBase
    {
        /// <summary>
        /// Set by BeginOpen and cleared to null once closing finishes or Release runs;
        /// CloseChannelListener treats null as "nothing left to close" and goes straight to the
        /// channels.
        /// </summary>
        private ChannelListener channelListener;
        /// <summary>
        /// Holds channels from the moment they are accepted, before their own open completes, so
        /// SendMessage and CloseChannels also reach channels that are still opening. Every failure
        /// path removes a channel through RemoveChannel.
        /// </summary>
        private HashSet<DuplexChannel> channels = new HashSet<DuplexChannel>();

        /// <summary>
        /// These events are raised while lockObj is held. Monitor locks are re-entrant, so a
        /// handler on the same thread can call back into this class without deadlocking.
        /// </summary>
        public event Action Opened;
        public event Action OpenError;
        public event Action OpenTimeout;
        public event Action<Exception> AcceptError;
        public event Action Closed;

        /// <summary>
        /// Guards State, channelListener and channels against listener and channel callbacks that
        /// may arrive on other threads.
        /// </summary>
        private object lockObj = new object();
        public MultiChannelServerConnection(string address, ILogger logger):base(address, logger)
        {
            Logger.Debug("MultiChannelServerConnection address: {0}", address);
            // Accept waits with no practical limit; if an accept timeout still arrives,
            // OnAcceptTimeout simply starts another accept.
            AcceptChannelTimeout = TimeSpan.MaxValue;
        }

        public override void BeginOpen()
        {
            Logger.Debug("MultiChannelServerConnection#BeginOpen");
            lock (lockObj)
            {
                // Only a fresh connection can open. After an open timeout (Closed) or open error
                // (Faulted), later calls return here, so a new instance is needed to retry.
                if (State != CommunicationState.Created)
                {
                    Logger.Debug("MultiChannelServerConnection#BeginOpen state is not [Created]");
                    return;
                }

                State = CommunicationState.Opening;
                channelListener = new ChannelListener(Binding, new Uri(Consts.BaseAddress), Address, true, Logger);
                // These three handlers stay subscribed only until the listener opens, times out or
                // fails; RemoveListenerDelegatesOnOpen detaches them in each case.
                channelListener.OnOpened += OnListenerOpened;
                channelListener.OnOpenTimeout += OnListenerOpenTimeout;
                channelListener.OnError += OnListenerOpenError;
                channelListener.BeginOpen(ListenerOpenTimeout);
            }
        }

        public override void BeginClose()
        {
            Logger.Debug("MultiChannelServerConnection#BeginClose");
            lock (lockObj)
            {
                // Closing is allowed while the listener is still opening as well as after it
                // opened; any other state makes the call a no-op.
                if (State != CommunicationState.Opened && State != CommunicationState.Opening)
                {
                    Logger.Debug("MultiChannelServerConnection#BeginClose connection is not opened.");
                    return;
                }

                State = CommunicationState.Closing;
                if (channelListener != null)
                {
                    // The channels are not closed here; CloseChannelListener starts them only
                    // after the listener reports closed, timed out or failed.
                    CloseChannelListener(ListenerCloseTimeout);
                }
            }
        }

        public override void SendMessage(TimeSpan timeout, MessageBody messageBody)
        {
            Logger.Debug("MultiChannelServerConnection#SendMessage sesndTimeout:{0}, Message Type:{1}", timeout, messageBody.Type);
            lock (lockObj)
            {
                // Sending before Opened or after closing starts drops the message silently; the
                // caller gets no error and no event.
                if (State != CommunicationState.Opened)
                {
                    Logger.Debug("ServerConnection#SendMessage state is not [Opened]");
                    return;
                }

                // Each channel sends on its own; a failure or timeout on one channel comes back
                // through OnChannelSendError or OnChannelSendMessageTimeout and removes only that
                // channel.
                foreach (var channel in channels)
                {
                    channel.BeginSend(timeout, Binding.MessageVersion, messageBody);
                }
            }
        }

        public override void Release()
        {
            Logger.Debug("MultiChannelServerConnection#Release");
            lock (lockObj)
            {
                if (channelListener != null)
                {
                    channelListener.Release();
                    channelListener = null;
                }

                // A copy is iterated because RemoveChannel removes from the set, and changing a
                // HashSet during its own foreach throws InvalidOperationException.
                foreach (var channel in new List<DuplexChannel>(channels))
                {
                    channel.Release();
                    RemoveChannel(channel);
                }

                // Release ends in Closed without raising Closed, unlike the asynchronous close
                // path.
                State = CommunicationState.Closed;
            }
        }

        private void OnListenerOpened()
        {
            Logger.Debug("MultiChannelServerConnection#OnListenerOpened");
            lock (lockObj)
            {
                // Guards against the open completing after BeginClose moved State to Closing or
                // Release moved it to Closed; such a late open is ignored.
                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("MultiChannelServerConnection#OnListenerOpened state is not [Opening]");
                    return;
                }

                State = CommunicationState.Opened;
                // The open-phase handlers must be removed before OnAcceptError is subscribed;
                // otherwise a later listener error would also run OnListenerOpenError.
                RemoveListenerDelegatesOnOpen(channelListener);
                if (Opened != null)
                {
                    Opened();
                }

                channelListener.OnAccepted += OnAccepted;
                channelListener.OnAcceptTimeout += OnAcceptTimeout;
                channelListener.OnError += OnAcceptError;
                // Accepts one channel per call. The accept loop continues because the listener
                // stays subscribed to OnAccepted, so each completed accept calls OnAccepted.
                channelListener.BeginAccept(AcceptChannelTimeout);
            }
        }

        private void OnListenerOpenTimeout()
        {
            Logger.Warning("MultiChannelServerConnection#OnListenerOpenTimeout");
            lock (lockObj)
            {
                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("MultiChannelServerConnection#OnListenerOpenTimeout state is not [Opening]");
                    return;
                }

                // State becomes Closed here, so a later BeginOpen returns early and BeginClose
                // also does nothing.
                RemoveListenerDelegatesOnOpen(channelListener);
                State = CommunicationState.Closed;
                if (OpenTimeout != null)
                {
                    OpenTimeout();
                }
            }
        }

        private void OnListenerOpenError(Exception obj)
        {
            Logger.Warning("MultiChannelServerConnection#OnListenerOpenError error: {0}", obj);
            lock (lockObj)
            {
                if (State != CommunicationState.Opening)
                {
                    Logger.Warning("ServerConnection#OnAcceptError state is not [Opening]");
                    return;
                }

                RemoveListenerDelegatesOnOpen(channelListener);
                // Faulted, unlike the Closed used for a timeout, records that opening failed with
                // an exception.
                State = CommunicationState.Faulted;
                if (OpenError != null)
                {
                    OpenError();
                }
            }
        }

        private void OnAccepted(IDuplexSessionChannel channel)
        {
            Logger.Debug("MultiChannelServerConnection#OnAccepted");
            lock (lockObj)
            {
                // Channels accepted after closing has begun are neither wrapped nor added, so
                // CloseChannels never has to wait for them.
                if (State != CommunicationState.Opened)
                {
                    Logger.Debug("MultiChannelServerConnection#OnAccepted state is not {Opened]");
                    return;
                }

                DuplexChannel vm5channel = new DuplexChannel(channel, Logger);
                channels.Add(vm5channel);
                // Each lambda captures this wrapper, so the handler knows which entry of the set
                // to open, use or remove.
                vm5channel.OnOpened += () => OnChannelOpened(vm5channel);
                vm5channel.OnOpenTimeout += () => OnChannelOpenTimeout(vm5channel);
                vm5channel.OnError += (e) => OnChannelOpenError(vm5channel, e);
                vm5channel.BeginOpen(ChannelOpenTimeout);
            }
        }

        private void OnAcceptTimeout()
        {
            Logger.Info("MultiChannelServerConnection#OnAcceptTimeout");
            lock (lockObj)
            {
                if (State != CommunicationState.Opened)
                {
                    Logger.Debug("MultiChannelServerConnection#OnAcceptTimeout state is not [Opened]");
                    return;
                }

                Logger.Debug("MultiChannelServerConnection#OnAcceptTimeout retry timeout: {0}", AcceptChannelTimeout);
                // Starts another accept with the same timeout, so a timeout keeps the server
                // accepting rather than stopping it.
                channelListener.BeginAccept(AcceptChannelTimeout);
            }
        }

        private void OnAcceptError(Exception reason)
        {
            Logger.Error("MultiChannelServerConnection#OnAcceptError");
            lock (lockObj)
            {
                if (State != CommunicationState.Opened)
                {
                    Logger.Debug("MultiChannelServerConnection#OnAcceptError state is not [Opened]");
                    return;
                }

                // The listener is released but the field keeps its reference and State stays
                // Opened; existing channels keep working and AcceptError lets the owner react.
                channelListener.Release();
                if (AcceptError != null)
                {
                    AcceptError(reason);
                }
            }
        }

        private void OnChannelOpened(DuplexChannel channel)
        {
            Logger.Debug("MultiChannelServerConnection#OnChannelOpened");
            lock (lockObj)
            {
                // The receive and send handlers are added only after the open succeeds, so a
                // channel that never opens never passes on messages or errors.
                if (channel == null)
                {
                    Logger.Warning("MultiChannelServerConnection#OnChannelOpened channel is null.");
                    return;
                }

                channel.OnMessageReceived += (message) => OnChannelMessageReceived(channel, message);
                channel.OnSendMessageTimeout += (message) => OnChannelSendMessageTimeout(channel, message);
                channel.OnReceiveError += (reason) => OnChannelReceiveError(channel, reason);
                channel.OnSendError += (reason, message) => OnChannelSendError(channel, reason, message);
                // Receiving continues per channel; each message arrives through
                // OnChannelMessageReceived below.
                channel.BeginReceive();
            }
        }

        private void OnChannelOpenTimeout(DuplexChannel channel)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelOpenTimeout");
            lock (lockObj)
            {
                // A channel that fails to open is released and dropped; no event is raised,
                // because the owner was never told about it.
                RemoveChannel(channel);
            }
        }

        private void OnChannelOpenError(DuplexChannel channel, Exception e)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelOpenError");
            lock (lockObj)
            {
                RemoveChannel(channel);
            }
        }

        private void OnChannelMessageReceived(DuplexChannel channel, MessageBody message)
        {
            Logger.Debug("MultiChannelServerConnection#OnChannelMessageReceived");
            lock (lockObj)
            {
                // A null message is handled as the end of that channel: it is released and
                // removed, and nothing is passed on.
                if (message == null)
                {
                    RemoveChannel(channel);
                    return;
                }

                RaiseOnMessageReceived(message);
            }
        }

        private void OnChannelReceiveError(DuplexChannel channel, Exception reason)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelReceiveError error:[{0}] {1}", reason, reason.Message);
            lock (lockObj)
            {
                // Only the failing channel is removed; the connection stays Opened and other
                // channels keep receiving.
                RemoveChannel(channel);
                RaiseOnReceiveMessageError(reason);
            }
        }

        private void OnChannelSendMessageTimeout(DuplexChannel channel, MessageBody message)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelSendMessageTimeout message type: {0}", message != null ? message.Type.ToString() : string.Empty);
            lock (lockObj)
            {
                RemoveChannel(channel);
                // The timed-out channel is dropped before the owner hears of it, so a resend
                // through SendMessage reaches only the remaining channels.
                RaiseOnSendMessageTimeout(message);
            }
        }

        private void OnChannelSendError(DuplexChannel channel, Exception reason, MessageBody message)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelSendError message type: {0}, reason [{1}] {2}",
                message != null ? message.Type.ToString() : string.Empty, reason, reason.Message);
            lock (lockObj)
            {
                RemoveChannel(channel);
                // As with timeouts, a send error costs only that channel; the message and reason
                // are passed on so the owner can react.
                RaiseOnSendMessageError(reason, message);
            }
        }

        private void CloseChannelListener(TimeSpan closeTimeout)
        {
            Logger.Debug("MultiChannelServerConnection#CloseChannelListener closeTimeout: {0}", closeTimeout);
            lock (lockObj)
            {
                // With no listener left, for example after a failed accept path cleared it,
                // closing skips straight to the channels.
                if (channelListener == null)
                {
                    Logger.Debug("MultiChannelServerConnection#CloseChannelListener channel listener is null.");
                    CloseChannels(ChannelCloseTimeout);
                    return;
                }

                // Accept-phase handlers are detached before OnListenerCloseError is attached, so a
                // listener error during closing runs only the close handler.
                channelListener.OnAccepted -= OnAccepted;
                channelListener.OnAcceptTimeout -= OnAcceptTimeout;
                channelListener.OnError -= OnAcceptError;
                channelListener.OnClosed += OnListenerClosed;
                channelListener.OnCloseTimeout += OnListenerCloseTimeout;
                channelListener.OnError += OnListenerCloseError;
                channelListener.BeginClose(closeTimeout);
            }
        }

        private void OnListenerClosed()
        {
            Logger.Debug("MultiChannelServerConnection#OnListenerClosed");
            lock (lockObj)
            {
                // The close handlers are detached even when State is no longer Closing, so a late
                // callback leaves no subscriptions behind.
                RemoveListenerDelegatesOnClose(channelListener);
                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("MultiChannelServerConnection#OnListenerClosed state is not [Closing]");
                    return;
                }

                // Clearing the field before closing channels makes any later CloseChannelListener
                // call go straight to CloseChannels.
                channelListener = null;
                CloseChannels(ChannelCloseTimeout);
            }
        }

        private void OnListenerCloseTimeout()
        {
            Logger.Debug("MultiChannelServerConnection#OnListenerCloseTimeout");
            lock (lockObj)
            {
                // Timing out on close is handled like a normal close: the listener is abandoned
                // and channel shutdown proceeds.
                RemoveListenerDelegatesOnClose(channelListener);
                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("MultiChannelServerConnection#OnListenerCloseTimeout state is not [Closing]");
                    return;
                }

                channelListener = null;
                CloseChannels(ChannelCloseTimeout);
            }
        }

        private void OnListenerCloseError(Exception error)
        {
            Logger.Debug("MultiChannelServerConnection#OnListenerCloseError error:[{0}] {1}", error, error.Message);
            lock (lockObj)
            {
                // A close error is handled the same way, so one failing listener cannot stop the
                // channels from closing.
                RemoveListenerDelegatesOnClose(channelListener);
                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("MultiChannelServerConnection#OnListenerCloseError state is not [Closing]");
                    return;
                }
                channelListener = null;
                CloseChannels(ChannelCloseTimeout);
            }
        }

        private void CloseChannels(TimeSpan closeTimeout)
        {
            Logger.Debug("MultiChannelServerConnection#CloseChannels closeTimeout: {0}", closeTimeout);
            lock (lockObj)
            {
                // With an empty set Closed is raised at once, because no channel callback would
                // ever raise it; the loop below then does nothing.
                if (channels.Count < 1)
                {
                    RaiseClosed();
                }

                // Each channel reports back through one of three handlers, and every handler
                // removes that channel; for example, with two channels Closed fires when the
                // second report brings Count to 0.
                foreach (var channel in channels)
                {
                    channel.OnClosed += () => OnChannelClosed(channel);
                    channel.OnCloseTimeout += () => OnChannelCloseTimeout(channel);
                    channel.OnError += (e) => OnChannelCloseError(channel, e);
                    channel.BeginClose(closeTimeout);
                }
            }
        }

        private void OnChannelClosed(DuplexChannel channel)
        {
            Logger.Debug("MultiChannelServerConnection#OnChannelClosed");
            lock (lockObj)
            {
                RemoveChannel(channel);
                // Closed, timed out or failed, each channel is removed, and whichever report
                // empties the set raises Closed exactly once for that batch.
                if (channels.Count < 1)
                {
                    RaiseClosed();
                }
            }
        }

        private void OnChannelCloseTimeout(DuplexChannel channel)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelCloseTimeout");
            lock (lockObj)
            {
                RemoveChannel(channel);
                if (channels.Count < 1)
                {
                    RaiseClosed();
                }
            }
        }

        private void OnChannelCloseError(DuplexChannel channel, Exception e)
        {
            Logger.Warning("MultiChannelServerConnection#OnChannelCloseError error: [{0}] {1}", e, e.Message);
            lock (lockObj)
            {
                RemoveChannel(channel);
                if (channels.Count < 1)
                {
                    RaiseClosed();
                }
            }
        }

        /// <summary>
        /// Raises Closed but does not change State.
        /// </summary>
        private void RaiseClosed()
        {
            if (Closed != null)
            {
                Closed();
            }
        }

        /// <summary>
        /// Null-tolerant; removing a channel already gone is harmless, since HashSet.Remove returns
        /// false, though Release is still called on it.
        /// </summary>
        private void RemoveChannel(DuplexChannel channel)
        {
            if (channel != null)
            {
                channel.Release();
                channels.Remove(channel);
            }
        }

        /// <summary>
        /// Takes the listener as a parameter and checks it for null, so callers can pass the field
        /// even after it was cleared.
        /// </summary>
        private void RemoveListenerDelegatesOnOpen(ChannelListener channelListener)
        {
            lock (lockObj)
            {
                if (channelListener != null)
                {
                    channelListener.OnOpened -= OnListenerOpened;
                    channelListener.OnOpenTimeout -= OnListenerOpenTimeout;
                    channelListener.OnError -= OnListenerOpenError;
                }
            }
        }

        /// <summary>
        /// The close-phase counterpart of RemoveListenerDelegatesOnOpen; called from every close
        /// outcome so that the listener's shared OnError event no longer reaches
        /// OnListenerCloseError.
        /// </summary>
        private void RemoveListenerDelegatesOnClose(ChannelListener channelListener)
        {
            lock (lockObj)
            {
                if (channelListener != null)
                {
                    channelListener.OnClosed -= OnListenerClosed;
                    channelListener.OnCloseTimeout -= OnListenerCloseTimeout;
                    channelListener.OnError -= OnListenerCloseError;
                }
            }
        }
    }
}
