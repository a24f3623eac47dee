/*
 * Wraps a WCF IDuplexSessionChannel that is still in the Created state and turns its asynchronous
 * open, close, send and receive operations into events for the owner. Each public Begin method and
 * most callbacks take lockObj, check that the channel has not been released, start the WCF
 * operation, and map TimeoutException and CommunicationException to the matching event. The
 * expected order is BeginOpen, then BeginReceive once OnOpened fires, then any number of BeginSend
 * calls. Each received message reposts the receive, so one BeginReceive keeps a receive loop
 * going. Release closes or aborts the channel and clears the field, after which every method only
 * logs and returns.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using V5LiteCommon.Logging;
using V5LiteConnection.Messages;

namespace V5LiteConnection
{
    /// <summary>
    /// Events are raised on the calling thread and often inside lockObj. Because a C# lock is
    /// reentrant, a handler may call back into this class on the same thread, while other threads
    /// wait until it returns.
    /// </summary>
    public class DuplexChannel
    {
        // =====================================================================
        // EVENT
        // =====================================================================
        public event Action OnOpened;

        /// <summary>
        /// Raised both when channel.BeginOpen throws at once and when EndOpen throws later in
        /// OpenCallback.
        /// </summary>
        public event Action OnOpenTimeout;
        
        /// <summary>
        /// Carries a CommunicationException from the open or close path; on the close path the
        /// channel has already been aborted when it fires.
        /// </summary>
        public event Action<Exception> OnError;

        public event Action OnClosed;

        /// <summary>
        /// Fired after the channel has been aborted, from BeginClose or from CloseCallback.
        /// </summary>
        public event Action OnCloseTimeout;

        /// <summary>
        /// The argument is the same MessageBody instance given to BeginSend, carried through the
        /// async state to SendCallback.
        /// </summary>
        public event Action<MessageBody> OnMessageSent;

        /// <summary>
        /// Raised when channel.BeginSend throws a TimeoutException, or when the send times out as it
        /// completes in SendCallback.
        /// </summary>
        public event Action<MessageBody> OnSendMessageTimeout;

        /// <summary>
        /// The next receive is posted only after the handlers return, so messages reach handlers
        /// one at a time and in order.
        /// </summary>
        public event Action<MessageBody> OnMessageReceived;

        /// <summary>
        /// After this fires the receive loop has stopped, including the case where a null message
        /// produces a CommunicationException here.
        /// </summary>
        public event Action<Exception> OnReceiveError;

        /// <summary>
        /// Raised with the MessageBody whose send failed, from BeginSend or SendCallback.
        /// </summary>
        public event Action<Exception, MessageBody> OnSendError;

        // =====================================================================
        // PROPERTY
        // =====================================================================     

        /// <summary>
        /// logger
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// lockObj
        /// </summary>
        private Object lockObj = new Object();

        /// <summary>
        /// channnel
        /// </summary>
        IDuplexSessionChannel channel;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="channel">チャネル</param>
        /// <param name="logger">ロガー</param>
        public DuplexChannel(IDuplexSessionChannel channel, ILogger logger)
        {
            if (channel == null)
            {
                throw new ArgumentException("Channel is null.");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }

            // Requiring Created means the open is always started through BeginOpen on this
            // wrapper, so its callback and events cover the whole lifetime.
            if (channel.State != CommunicationState.Created)
            {
                throw new InvalidOperationException("Channel State is not [Created].");
            }

            this.channel = channel;
            Logger = logger;
            Logger.Debug("DuplexChannel channel: {0}", channel);
        }

        /// <summary>
        /// 接続の確立を開始します．
        /// </summary>
        public void BeginOpen(TimeSpan openTimeout)
        {
            Logger.Debug("DuplexChannel#BeginOpen openTimeout: {0}", openTimeout);
            // Every entry point repeats the same lock-and-null check, so calls made after Release
            // are no-ops.
            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("DuplexChannel#BeginOpen channel is null.");
                    return;
                }

                try
                {
                    // The timeout bounds the whole open; the result arrives in OpenCallback,
                    // possibly on another thread. Exceptions other than the two caught here
                    // propagate to the caller.
                    channel.BeginOpen(openTimeout, OpenCallback, null);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("DuplexChannel#BeginOpen Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("DuplexChannel#BeginOpen CommunicationException error:{0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
            }
        }

        /// <summary>
        /// 接続の終了を開始します．
        /// </summary>
        public void BeginClose(TimeSpan closeTimeout)
        {
            Logger.Debug("DuplexChannel#BeginClose closeTimeout: {0}", closeTimeout);
            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("DuplexChannel#BeginClose channel is null.");
                    return;
                }

                try
                {
                    // Both handled failures abort the channel before raising the event, so it
                    // never stays half-closed, and any other exception also aborts and is then
                    // rethrown. The field is not cleared here, so Release is still needed to make
                    // the wrapper inert.
                    channel.BeginClose(closeTimeout, CloseCallback, null);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("DuplexChannel#BeginClose Timeout");
                    channel.Abort();
                    RaiseOnCloseTimeoutEvent();
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("DuplexChannel#BeginClose CommunicationException error: {0}", ce.Message);
                    channel.Abort();
                    RaiseOnErrorEvent(ce);
                }
                catch (Exception)
                {
                    channel.Abort();
                    throw;
                }
            }
        }

        /// <summary>
        /// メッセージの送信を開始します．
        /// </summary>
        public void BeginSend(TimeSpan sendTimeout, MessageVersion version, MessageBody messageBody)
        {
            // messageBody is dereferenced in this log call before any check, so it must not be
            // null.
            Logger.Debug("DuplexChannel#BeginSend sendTimeout: {0}, version: {1}, messageBody: {2}", sendTimeout, version, messageBody.Type);
            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("DuplexChannel#BeginSend channel is null.");
                    return;
                }

                // The body is serialized under the action "send"; a receiver built on this class
                // reads it back with GetBody<MessageBody> in ReceiveCallback.
                var message = Message.CreateMessage(version, "send", messageBody);

                try
                {
                    // Passing messageBody as the async state is how SendCallback knows which body
                    // to report.
                    channel.BeginSend(message, sendTimeout, SendCallback, messageBody);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("DuplexChannel#BeginSend Timeout");
                    // A synchronous timeout is reported through the same event as a timeout found
                    // in SendCallback, so handlers need no separate path.
                    if (OnSendMessageTimeout != null)
                    {
                        OnSendMessageTimeout(messageBody);
                    }
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("DuplexChannel#BeginSend CommunicationException error: {0}", ce.Message);
                    RaiseSendErrorEvent(ce, messageBody);
                }
            }
        }

        /// <summary>
        /// メッセージの受信を開始します．
        /// </summary>
        public void BeginReceive()
        {
            Logger.Debug("DuplexChannel#BeginReceive");
            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("DuplexChannel#BeginReceive channel is null.");
                    return;
                }

                try
                {
                    // No timeout is passed, so the channel's own receive timeout applies.
                    // Completion goes to ReceiveCallback, which reposts itself.
                    channel.BeginReceive(ReceiveCallback, null);
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("DuplexChannel#BeginReceive CommunicationException error: {0}", ce.Message);
                    RaiseReceiveErrorEvent(ce);
                }
            }
        }

        /// <summary>
        /// Closes the channel synchronously and then detaches it for good; pending callbacks that
        /// run later find the field null.
        /// </summary>
        public void Release()
        {
            Logger.Debug("DuplexChannel#Release");
            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("DuplexChannel#Release channel is null.");
                    return;
                }

                try
                {
                    // Close is skipped for Closed, Closing and Faulted, because WCF throws when
                    // closing a faulted object and there is nothing left to close in the other two
                    // states.
                    if (channel.State != CommunicationState.Closed &&
                        channel.State != CommunicationState.Closing &&
                        channel.State != CommunicationState.Faulted
                        )
                    {
                        channel.Close();
                        Logger.Info("DuplexChannel#Release() Channel closed.");
                    }
                }
                catch (Exception e)
                {
                    Logger.Warning("DuplexChannel#Release Exception : {0}", e.Message);
                    // Any failure during Close falls back to Abort, so the channel is released
                    // even when a graceful close fails.
                    channel.Abort();
                }
                finally
                {
                    // Runs on every path, so after Release each Begin method logs and returns and
                    // each callback skips its End call.
                    channel = null;
                }
            }
        }

        /// <summary>
        /// 接続の確立を行ったときのコールバック
        /// </summary>
        void OpenCallback(IAsyncResult ar)
        {
            Logger.Debug("DuplexChannel#OpenCallback");
            lock (lockObj)
            {
                try
                {
                    if (channel != null)
                    {
                        // EndOpen rethrows any failure of the asynchronous open, which the catch
                        // blocks below turn into events.
                        channel.EndOpen(ar);
                    }

                    if (OnOpened != null)
                    {
                        OnOpened();
                    }
                }
                catch (TimeoutException)
                {
                    Logger.Warning("DuplexChannel#OpenCallback Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("DuplexChannel#OpenCallback CommunicationException error: {0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
            }
        }

        /// <summary>
        /// 接続の終了を行ったときのコールバック
        /// </summary>
        void CloseCallback(IAsyncResult ar)
        {
            Logger.Debug("DuplexChannel#CloseCallback");
            lock (lockObj)
            {
                try
                {
                    if (channel != null)
                    {
                        channel.EndClose(ar);
                    }

                    if (OnClosed != null)
                    {
                        OnClosed();
                    }
                }
                catch (TimeoutException)
                {
                    // A close that times out is aborted so that the underlying session is torn
                    // down.
                    Logger.Debug("DuplexChannel#CloseCallback Timeout");
                    if (channel != null)
                    {
                        channel.Abort();
                    }
                    RaiseOnCloseTimeoutEvent();
                }
                catch (CommunicationException ce)
                {
                    Logger.Debug("DuplexChannel#CloseCallback CommunicationException error: {0}", ce.Message);
                    if (channel != null)
                    {
                        channel.Abort();
                    }
                    RaiseOnErrorEvent(ce);
                }
                catch (Exception)
                {
                    if (channel != null)
                    {
                        channel.Abort();
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// メッセージを送信を行ったときのコールバック
        /// </summary>
        void SendCallback(IAsyncResult ar)
        {
            Logger.Debug("DuplexChannel#SendCallback");
            // The async state is the MessageBody passed in BeginSend; the as cast gives null for
            // any other object.
            var messageBody = ar.AsyncState as MessageBody;
            // This callback does not take lockObj. Copying the field into a local makes the null
            // check and EndSend use the same reference even if Release clears the field in
            // between.
            var sendChannel = channel;
            try
            {
                if (sendChannel != null)
                {
                    sendChannel.EndSend(ar);
                }
            }
            catch (TimeoutException)
            {
                Logger.Warning("DuplexChannel#SendCallback Timeout");
                if (OnSendMessageTimeout != null)
                {
                    OnSendMessageTimeout(messageBody);
                }
                // Returning here and after the send error means OnMessageSent fires only when
                // EndSend succeeded or the channel was already released.
                return;
            }
            catch (CommunicationException ce)
            {
                Logger.Warning("DuplexChannel#SendCallback CommunicationException error: {0}", ce.Message);
                RaiseSendErrorEvent(ce, messageBody);
                return;
            }

            if (OnMessageSent != null)
            {
                OnMessageSent(messageBody);
            }
        }

        /// <summary>
        /// メッセージを受信を行ったときのコールバック
        /// </summary>
        void ReceiveCallback(IAsyncResult ar)
        {
            Logger.Debug("DuplexChannel#ReceiveCallback");
            lock (lockObj)
            {
                // After Release, or once the channel has left Opened, the callback returns without
                // EndReceive or any event, so the receive loop ends silently.
                if (channel == null || channel.State != CommunicationState.Opened)
                {
                    return;
                }

                try
                {
                    Logger.Debug("  channel.State : {0}", channel.State);
                    // EndReceive blocks for nothing here; it collects the result of the receive
                    // posted earlier and throws if that receive failed or timed out.
                    Message message = channel.EndReceive(ar);

                    // A null message means the remote side closed its session, so this side closes
                    // too, the receive loop ends and the owner hears of it as a receive error.
                    if (message == null)
                    {
                        Logger.Warning("  Message is null.");
                        if (channel.State != CommunicationState.Closed &&
                            channel.State != CommunicationState.Closing &&
                            channel.State != CommunicationState.Faulted
                         )
                        {
                            // The close is synchronous and runs under lockObj, so other callers
                            // wait until it finishes.
                            channel.Close();
                        }
                        RaiseReceiveErrorEvent(new CommunicationException("The remote side closed the session."));
                        return;
                    }

                    MessageBody messageBody;
                    try
                    {
                        // A body that does not deserialize as MessageBody is dropped, and the
                        // next receive is posted so the receive loop continues.
                        messageBody = message.GetBody<MessageBody>();

                    }
                    catch (SerializationException e)
                    {
                        Logger.Warning("DuplexChannel#ReceiveCallback invalid message. error: {0}", e.Message);
                        // Reposting before returning keeps the loop alive after an unreadable
                        // message; without it no further messages would be received.
                        channel.BeginReceive(ReceiveCallback, null);
                        return;
                    }

                    Logger.Debug("Received Message: {0}", messageBody);
                    if (OnMessageReceived != null)
                    {
                        OnMessageReceived(messageBody);
                    }

                    // If a handler throws, the exception leaves this callback before this line, so
                    // handlers must not throw or the loop stops.
                    channel.BeginReceive(ReceiveCallback, null);
                }
                catch (CommunicationException ce)
                {
                    // Covers failures of EndReceive and of reposting; the loop is not restarted,
                    // so the owner must call BeginReceive again or Release.
                    Logger.Error("DuplexChannel#ReceiveCallback CommunicationException error: {0}", ce.Message);
                    RaiseReceiveErrorEvent(ce);
                }
                catch (TimeoutException te)
                {
                    Logger.Error("DuplexChannel#ReceiveCallback Timeout");
                    RaiseReceiveErrorEvent(te);
                }
            }
        }

        /// <summary>
        /// Each Raise helper invokes its event only when at least one handler is attached and runs
        /// on the caller's thread, inside lockObj whenever the caller holds it.
        /// </summary>
        void RaiseSendErrorEvent(Exception ex, MessageBody messageBody)
        {
            if (OnSendError != null)
            {
                OnSendError(ex, messageBody);
            }
        }

        void RaiseReceiveErrorEvent(Exception e)
        {
            if (OnReceiveError != null)
            {
                OnReceiveError(e);
            }
        }

        void RaiseOnErrorEvent(Exception e)
        {
            if (OnError != null)
            {
                OnError(e);
            }
        }

        void RaiseOnOpenTimeoutEvent()
        {
            if (OnOpenTimeout != null)
            {
                OnOpenTimeout();
            }
        }

        void RaiseOnCloseTimeoutEvent()
        {
            if (OnCloseTimeout != null)
            {
                OnCloseTimeout();
            }
        }
    }
}
