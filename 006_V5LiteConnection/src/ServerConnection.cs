/*
 * Implements the server side of a single named-pipe connection as a state machine over the State
 * inherited from ServerConnectionBase. BeginOpen moves Created to Opening and chains three
 * asynchronous steps: open a ChannelListener, accept one client channel, then open that channel as
 * a DuplexChannel. Only when the last step completes does State become Opened, receiving start and
 * OnOpened fire; a timeout at any step ends in Closed, and an error in Faulted. BeginClose moves
 * to Closing and tears down in reverse order, closing the data channel if there is one and then
 * the listener. Each step subscribes handlers for its own outcomes; each handler unsubscribes them
 * and then checks State, so stale callbacks are ignored. All work is serialized on one lock.
 */
using System;
using V5LiteCommon.Logging;
using System.ServiceModel;
using System.ServiceModel.Channels;
using V5LiteConnection.Messages;

namespace V5LiteConnection
{
    /// <summary>
    /// サーバー側接続先.
    /// </summary>
    public class ServerConnection : ServerConnectionBase
    {
        /// <summary>
        /// チャネルリスナ
        /// </summary>
        private ChannelListener channelListener;

        /// <summary>
        /// データチャネル.
        /// </summary>
        private DuplexChannel channel;

        /// <summary>
        /// 接続オープン完了時に通知するデリゲート.
        /// </summary>
        public event Action OnOpened;

        /// <summary>
        /// 接続オープンタイムアウト時に通知するデリゲート.
        /// </summary>
        public event Action OnOpenTimeout;

        /// <summary>
        /// 接続オープンエラー発生時に通知するデリゲート.
        /// </summary>
        public event Action OnOpenError;

        /// <summary>
        /// 接続クローズ完了時に通知するデリゲート.
        /// </summary>
        public event Action OnClosed;

        /// <summary>
        /// 接続クローズタイムアウト時に通知するデリゲート.
        /// </summary>
        public event Action OnCloseTimeout;

        /// <summary>
        /// 接続クローズエラー発生時に通知するデリゲート.
        /// </summary>
        public event Action OnCloseError;

        /// <summary>
        /// ロック用オブジェクト.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="address">アドレス情報</param>
        /// <param name="logger">ロガー</param>
        public ServerConnection(string address, ILogger logger)
            : base(address, logger)
        {
            // Logger, Address, Binding and the timeout values used in this class come from
            // ServerConnectionBase.
            Logger.Debug("ServerConnection address: {0}", address);
        }

        /// <summary>
        /// 非同期オープンを開始する。
        /// </summary>
        public override void BeginOpen()
        {
            Logger.Debug("ServerConnection#BeginOpen");
            
            lock (lockObj)
            {
                // Only a connection still in Created can open. No shown path ever returns State to
                // Created, so each instance opens at most once.
                if (State != CommunicationState.Created)
                {
                    Logger.Debug("ServerConnection#BeginOpen state is not [Created]");
                    return;
                }

                State = CommunicationState.Opening;

                // Address becomes the relative address under Consts.BaseAddress. allowMultiChannel
                // is false, so the listener accepts exactly one client per BeginAccept.
                channelListener = new ChannelListener(Binding, new Uri(Consts.BaseAddress), Address, false, Logger);
                channelListener.OnOpened += OnListenerOpened;
                channelListener.OnOpenTimeout += OnListenerOpenTimeout;
                // OnAcceptError handles listener errors during both the open and accept phases.
                // Because it acts only while State is Opening, errors the listener raises during
                // close are handled by OnListenerCloseError instead.
                channelListener.OnError += OnAcceptError;
                channelListener.BeginOpen(ListenerOpenTimeout);
            }
        }

        /// <summary>
        /// 非同期クローズを開始する。
        /// </summary>
        public override void BeginClose()
        {
            Logger.Debug("ServerConnection#BeginClose");

            lock (lockObj)
            {
                // Closing is allowed from Opening as well, which cuts an open short: open-phase
                // callbacks still pending then see Closing and return without acting.
                if (State != CommunicationState.Opened && State != CommunicationState.Opening)
                {
                    Logger.Debug("ServerConnection#BeginClose connection is not opened.");
                    return;
                }
                State = CommunicationState.Closing;

                // When a client channel exists it is closed first, and OnChannelClosed or its
                // timeout and error variants then close the listener; otherwise the listener is
                // closed directly.
                if (channel != null)
                {
                    CloseChannel(ChannelCloseTimeout);
                }
                else
                {
                    CloseListener(ListenerCloseTimeout);
                }
            }
        }

        /// <summary>
        /// メッセージの送信.
        /// </summary>
        /// <param name="sendTimeout">送信タイムアウト時間</param>
        /// <param name="messageBody">送信メッセージ</param>
        public override void SendMessage(TimeSpan sendTimeout, MessageBody messageBody)
        {
            Logger.Debug("ServerConnection#SendMessage sesndTimeout:{0}, Message Type:{1}", sendTimeout, messageBody.Type);

            lock (lockObj)
            {
                // A send outside the Opened state is dropped with only a debug log, and no send
                // event or error is raised to the caller.
                if (State != CommunicationState.Opened)
                {
                    Logger.Debug("ServerConnection#SendMessage state is not [Opened]");
                    return;
                }

                if (channel == null)
                {
                    Logger.Debug("ServerConnection#SendMessage channel is null.");
                    return;
                }

                // The send completes asynchronously; its outcome comes back through
                // OnChannelMessageSent, OnChannelSendMessageTimeout or OnChannelSendError.
                channel.BeginSend(sendTimeout, Binding.MessageVersion, messageBody);
            }
        }

        /// <summary>
        /// リソースの解放.
        /// </summary>
        public override void Release()
        {
            Logger.Debug("ServerConnection#Release");

            // Release bypasses the Closing state, so callbacks from a close already in progress
            // find State Closed and return without raising further connection events.
            lock (lockObj)
            {
                if (channelListener != null)
                {
                    channelListener.Release();
                    channelListener = null;
                }

                if (channel != null)
                {
                    channel.Release();
                    channel = null;
                }

                // State is forced to Closed whatever it was before, including Faulted, which
                // BeginClose will not leave.
                State = CommunicationState.Closed;
            }
        }

        /// <summary>
        /// チャネルリスナオープン完了通知
        /// </summary>
        private void OnListenerOpened()
        {
            Logger.Debug("ServerConnection#OnListenerOpened");

            lock (lockObj)
            {
                // Handlers are removed before the state check, so each open outcome is handled
                // only once even when it is then ignored.
                RemoveListenerDelegatesOnOpen(channelListener);

                // If BeginClose ran while the listener was opening, State is Closing and the open
                // chain stops here instead of starting an accept.
                if (State != CommunicationState.Opening || channelListener == null)
                {
                    Logger.Debug("ServerConnection#OnListenerOpened state is not [Opening]");
                    return;
                }

                channelListener.OnAccepted += OnAccepted;
                channelListener.OnAcceptTimeout += OnAcceptTimeout;
                // AcceptChannelTimeout limits how long the server waits for a client to connect
                // before OnAcceptTimeout fires.
                channelListener.BeginAccept(AcceptChannelTimeout);
            }
        }

        /// <summary>
        /// データチャネル接続完了通知
        /// </summary>
        /// <param name="channel">データチャネル</param>
        private void OnAccepted(IDuplexSessionChannel channel)
        {
            Logger.Debug("ServerConnection#OnAccepted");

            lock (lockObj)
            {
                RemoveListenerDelegatesOnAccept(channelListener);

                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("ServerConnection#OnAccepted state is not [Opening]");
                    return;
                }

                // The raw WCF channel is wrapped and must finish its own open before messages can
                // flow; until then State stays Opening.
                this.channel = new DuplexChannel(channel, Logger);
                this.channel.OnOpened += OnChannelOpened;
                this.channel.OnOpenTimeout += OnChannelOpenTimeout;
                this.channel.OnError += OnChannelOpenError;
                this.channel.BeginOpen(ChannelOpenTimeout);
            }
        }

        /// <summary>
        /// リスナーオープンタイムアウト通知
        /// </summary>
        private void OnListenerOpenTimeout()
        {
            Logger.Warning("ServerConnection#OnListenerOpenTimeout");

            lock (lockObj)
            {
                RemoveListenerDelegatesOnOpen(channelListener);

                if (State != CommunicationState.Opening)
                {
                    Logger.Warning("ServerConnection#OnAcceptTimeout state is not [Opening]");
                    return;
                }

                // A listener open timeout ends in Closed rather than Faulted. The listener object
                // stays in its field, so Release is what discards it.
                State = CommunicationState.Closed;

                if (OnOpenTimeout != null) { OnOpenTimeout(); }
            }
        }

        /// <summary>
        /// データチャネル受信タイムアウト通知
        /// </summary>
        private void OnAcceptTimeout()
        {
            Logger.Warning("ServerConnection#OnAcceptTimeout");

            lock (lockObj)
            {
                RemoveListenerDelegatesOnAccept(channelListener);

                if (State != CommunicationState.Opening)
                {
                    Logger.Warning("ServerConnection#OnAcceptTimeout state is not [Opening]");
                    return;
                }

                State = CommunicationState.Closed;

                // A client that never connects is reported through the same OnOpenTimeout as the
                // other open-phase timeouts.
                if (OnOpenTimeout != null) { OnOpenTimeout(); }
            }
        }

        /// <summary>
        /// チャネルリスナのエラー通知
        /// </summary>
        /// <param name="obj">エラー情報</param>
        private void OnAcceptError(Exception obj)
        {
            Logger.Warning("ServerConnection#OnAcceptError error: {0}", obj);

            lock (lockObj)
            {
                RemoveListenerDelegatesOnAccept(channelListener);

                if (State != CommunicationState.Opening)
                {
                    Logger.Warning("ServerConnection#OnAcceptError state is not [Opening]");
                    return;
                }

                // Faulted is a dead end for BeginClose, which only acts from Opened or Opening, so
                // a faulted connection is cleaned up with Release.
                State = CommunicationState.Faulted;

                if (OnOpenError != null) { OnOpenError(); }
            }
        }

        /// <summary>
        /// データチャネルオープン完了通知
        /// </summary>
        private void OnChannelOpened()
        {
            Logger.Debug("ServerConnection#OnChannelOpened");

            lock (lockObj)
            {
                RemoveChannelDelegatesOnOpen(channel);

                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("ServerConnection#OnChannelOpened state is not [Opening]");
                    return;
                }

                // State becomes Opened before the message handlers are attached and OnOpened is
                // raised, so a handler that calls SendMessage right away is accepted.
                State = CommunicationState.Opened;

                if (channel != null)
                {
                    channel.OnMessageReceived += OnChannelMessageReceived;
                    channel.OnMessageSent += OnChannelMessageSent;
                    channel.OnSendMessageTimeout += OnChannelSendMessageTimeout;
                    channel.OnReceiveError += OnChannelReceiveError;
                    channel.OnSendError += OnChannelSendError;

                    // Receiving starts only after the traffic handlers are attached, so the first
                    // incoming message is not missed.
                    channel.BeginReceive();
                }

                if (OnOpened != null) { OnOpened(); }
            }
        }

        /// <summary>
        /// データチャネルオープンタイムアウト通知
        /// </summary>
        private void OnChannelOpenTimeout()
        {
            Logger.Warning("ServerConnection#OnChannelOpenTimeout");

            lock (lockObj)
            {
                RemoveChannelDelegatesOnOpen(channel);

                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("ServerConnection#OnChannelOpenTimeout state is not [Opening]");
                    return;
                }

                State = CommunicationState.Closed;

                if (OnOpenTimeout != null) { OnOpenTimeout(); }
            }
        }

        /// <summary>
        /// データチャネルオープンエラー通知
        /// </summary>
        /// <param name="obj">エラー情報</param>
        private void OnChannelOpenError(Exception obj)
        {
            Logger.Warning("ServerConnection#OnChannelOpenError error: {0}", obj);

            lock (lockObj)
            {
                RemoveChannelDelegatesOnOpen(channel);

                if (State != CommunicationState.Opening)
                {
                    Logger.Debug("ServerConnection#OnChannelOpenError state is not [Opening]");
                    return;
                }

                State = CommunicationState.Faulted;

                if (OnOpenError != null) { OnOpenError(); }
            }
        }

        /// <summary>
        /// 非同期クローズを開始する.（データチャネル）
        /// </summary>
        /// <param name="closeTimeout">クローズタイムアウト時間</param>
        private void CloseChannel(TimeSpan closeTimeout)
        {
            Logger.Debug("ServerConnection#CloseChannel closeTimeout: {0}", closeTimeout);

            lock (lockObj)
            {
                if (channel == null)
                {
                    Logger.Debug("ServerConnection#CloseChannel channel is null.");
                    return;
                }

                // Traffic handlers are removed before the close begins, so sends and receives that
                // finish during the close are not reported to the caller.
                channel.OnMessageReceived -= OnChannelMessageReceived;
                channel.OnMessageSent -= OnChannelMessageSent;
                channel.OnSendMessageTimeout -= OnChannelSendMessageTimeout;
                channel.OnReceiveError -= OnChannelReceiveError;
                channel.OnSendError -= OnChannelSendError;

                channel.OnClosed += OnChannelClosed;
                channel.OnCloseTimeout += OnChannelCloseTimeout;
                channel.OnError += OnChannelCloseError;

                // The outcome of the close arrives in OnChannelClosed, OnChannelCloseTimeout or
                // OnChannelCloseError, each of which then goes on to close the listener.
                channel.BeginClose(closeTimeout);
            }
        }

        /// <summary>
        /// データチャネルのクローズ完了通知
        /// </summary>
        private void OnChannelClosed()
        {
            Logger.Debug("ServerConnection#OnChannelClosed");

            lock (lockObj)
            {
                RemoveChannelDelegatesOnClose(channel);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnChannelClosed state is not [Closing]");
                    return;
                }

                // Clearing the field means a later Release does not touch the already closed
                // channel.
                channel = null;

                CloseListener(ListenerCloseTimeout);
            }
        }

        /// <summary>
        /// データチャネルのクローズタイムアウト通知
        /// </summary>
        private void OnChannelCloseTimeout()
        {
            Logger.Warning("ServerConnection#OnChannelCloseTimeout");

            lock (lockObj)
            {
                RemoveChannelDelegatesOnClose(channel);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnChannelCloseTimeout state is not [Closing]");
                    return;
                }

                channel = null;

                // A channel close timeout is reported, but teardown continues with the listener,
                // so the caller can receive OnCloseTimeout followed by a second close event from
                // the listener step.
                if (OnCloseTimeout != null) { OnCloseTimeout(); }

                CloseListener(ListenerCloseTimeout);
            }
        }

        /// <summary>
        /// データチャネルのクローズエラー通知
        /// </summary>
        /// <param name="obj">エラー情報</param>
        private void OnChannelCloseError(Exception obj)
        {
            Logger.Warning("ServerConnection#OnChannelCloseError error: {0}", obj);
            lock (lockObj)
            {
                RemoveChannelDelegatesOnClose(channel);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnChannelCloseError state is not [Closing]");
                    return;
                }

                channel = null;

                // As with a timeout, a channel close error is raised and teardown still continues
                // with the listener, so another close event may follow.
                if (OnCloseError != null) { OnCloseError(); }

                CloseListener(ListenerCloseTimeout);
            }
        }

        /// <summary>
        /// 非同期クローズを開始する.（チャネルリスナ）
        /// </summary>
        /// <param name="closeTimeout">クローズタイムアウト時間</param>
        private void CloseListener(TimeSpan closeTimeout)
        {
            Logger.Debug("ServerConnection#CloseListener closeTimeout: {0}", closeTimeout);

            lock (lockObj)
            {
                // With no listener left, the close finishes at once: State becomes Closed and
                // OnClosed fires synchronously within this call.
                if (channelListener == null)
                {
                    Logger.Debug("ServerConnection#CloseListener channel listener is null.");
                    State = CommunicationState.Closed;
                    if (OnClosed != null) { OnClosed(); }
                    return;
                }

                channelListener.OnClosed += OnListenerClosed;
                channelListener.OnCloseTimeout += OnListenerCloseTimeout;
                channelListener.OnError += OnListenerCloseError;

                // The listener's close result arrives in OnListenerClosed, OnListenerCloseTimeout
                // or OnListenerCloseError, each of which ends in Closed.
                channelListener.BeginClose(closeTimeout);
            }
        }

        /// <summary>
        /// チャネルリスナのクローズ完了通知
        /// </summary>
        private void OnListenerClosed()
        {
            Logger.Debug("ServerConnection#OnListenerClosed");

            lock (lockObj)
            {
                RemoveListenerDelegatesOnClose(channelListener);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnListenerClosed state is not [Closing]");
                    return;
                }

                // Clearing the listener and setting Closed completes the normal teardown, which
                // began in BeginClose.
                channelListener = null;
                State = CommunicationState.Closed;

                if (OnClosed != null) { OnClosed(); }
            }
        }

        /// <summary>
        /// チャネルリスナのクローズタイムアウト通知
        /// </summary>
        private void OnListenerCloseTimeout()
        {
            Logger.Warning("ServerConnection#OnListenerCloseTimeout");

            lock (lockObj)
            {
                RemoveListenerDelegatesOnClose(channelListener);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnListenerCloseTimeout state is not [Closing]");
                    return;
                }

                // A listener close timeout still ends in Closed, so the caller sees OnCloseTimeout
                // rather than OnClosed as the final event.
                channelListener = null;
                State = CommunicationState.Closed;

                if (OnCloseTimeout != null) { OnCloseTimeout(); }
            }
        }

        /// <summary>
        /// チャネルリスナのクローズエラー通知
        /// </summary>
        /// <param name="obj">エラー情報</param>
        private void OnListenerCloseError(Exception obj)
        {
            Logger.Warning("ServerConnection#OnListenerCloseError error: {0}", obj);

            lock (lockObj)
            {
                RemoveListenerDelegatesOnClose(channelListener);

                if (State != CommunicationState.Closing)
                {
                    Logger.Debug("ServerConnection#OnListenerCloseError state is not [Closing]");
                    return;
                }

                // A listener close error also ends in Closed rather than Faulted, and is reported
                // only through OnCloseError.
                channelListener = null;
                State = CommunicationState.Closed;

                if (OnCloseError != null) { OnCloseError(); }
            }
        }

        #region チャネルイベント発火
        /// <summary>
        /// メッセージ送信完了通知
        /// </summary>
        /// <param name="messageBody">送信完了メッセージ</param>
        private void OnChannelMessageSent(MessageBody messageBody)
        {
            // The traffic handlers below take no lock and check no state; they only log and
            // forward to the base class Raise methods.
            Logger.Debug("ServerConnection#OnChannelMessageSent Message: {0}", messageBody.Type);

            RaiseOnMessageSent(messageBody);
        }

        /// <summary>
        /// メッセージ送信タイムアウト通知
        /// </summary>
        /// <param name="messageBody">送信タイムアウトメッセージ</param>
        private void OnChannelSendMessageTimeout(MessageBody messageBody)
        {
            Logger.Warning("ServerConnection#OnChannelSendMessageTimeout Message: {0}", messageBody.Type);

            RaiseOnSendMessageTimeout(messageBody);
        }

        /// <summary>
        /// メッセージ送信エラー通知
        /// </summary>
        /// <param name="e">エラー</param>
        /// <param name="messageBody">送信情報を保持するメッセージ</param>
        private void OnChannelSendError(Exception e, MessageBody messageBody)
        {
            Logger.Warning("ServerConnection#OnChannelSendError Message: {0}, Error: {1}", messageBody.Type, e);

            RaiseOnSendMessageError(e, messageBody);
        }

        /// <summary>
        /// メッセージ受信完了通知
        /// </summary>
        /// <param name="messageBody">受信メッセージ</param>
        private void OnChannelMessageReceived(MessageBody messageBody)
        {
            Logger.Debug("ServerConnection#OnChannelSendError Message: {0}", messageBody.Type);

            RaiseOnMessageReceived(messageBody);
        }

        /// <summary>
        /// メッセージ受信エラー通知
        /// </summary>
        /// <param name="e">エラー情報</param>
        private void OnChannelReceiveError(Exception e)
        {
            Logger.Debug("ServerConnection#OnChannelReceiveError Error: {0}", e);

            RaiseOnReceiveMessageError(e);
        }

        #endregion

        #region Delegate解除メソッド

        /// <summary>
        /// チャネルリスナのディレゲート解除.（チャネルリスナのオープン通知＆受信タイムアウト通知）
        /// </summary>
        /// <param name="channelListener">チャネルリスナ</param>
        private void RemoveListenerDelegatesOnOpen(ChannelListener channelListener)
        {
            // The lock is reentrant, so these helpers work when called from handlers that already
            // hold it.
            lock (lockObj)
            {
                // The reference can already be null when a callback arrives after Release or after
                // teardown cleared the field, so unsubscribing is skipped in that case.
                if (channelListener != null)
                {
                    channelListener.OnOpened -= OnListenerOpened;
                    channelListener.OnOpenTimeout -= OnListenerOpenTimeout;
                }
            }
        }

        /// <summary>
        /// チャネルリスナのディレゲート解除.（チャネルリスナのデータ受信通知＆受信タイムアウト通知）
        /// </summary>
        /// <param name="channelListener">チャネルリスナ</param>
        private void RemoveListenerDelegatesOnAccept(ChannelListener channelListener)
        {
            lock (lockObj)
            {
                if (channelListener != null)
                {
                    channelListener.OnAccepted -= OnAccepted;
                    channelListener.OnAcceptTimeout -= OnAcceptTimeout;
                }
            }
        }

        /// <summary>
        /// データチャネルのディレゲート解除（オープンに関するもの）
        /// </summary>
        /// <param name="channel">データチャネル</param>
        private void RemoveChannelDelegatesOnOpen(DuplexChannel channel)
        {
            lock (lockObj)
            {
                // Unsubscribing a handler that is not attached has no effect in C#, so calling
                // this from every open outcome is harmless.
                if (channel != null)
                {
                    channel.OnOpened -= OnChannelOpened;
                    channel.OnOpenTimeout -= OnChannelOpenTimeout;
                    channel.OnError -= OnChannelOpenError;
                }
            }
        }

        /// <summary>
        /// データチャネルのディレゲート解除（クローズに関するもの）
        /// </summary>
        /// <param name="channel">データチャネル</param>
        private void RemoveChannelDelegatesOnClose(DuplexChannel channel)
        {
            lock (lockObj)
            {
                if (channel != null)
                {
                    channel.OnClosed -= OnChannelClosed;
                    channel.OnCloseTimeout -= OnChannelCloseTimeout;
                    channel.OnError -= OnChannelCloseError;
                }
            }
        }

        /// <summary>
        /// チャンネルリスナのディレゲート解除（クローズに関するもの）
        /// </summary>
        /// <param name="channelListener">チャンネルリスナ</param>
        private void RemoveListenerDelegatesOnClose(ChannelListener channelListener)
        {
            lock (lockObj)
            {
                // Unsubscribing here only stops the close-phase handlers; OnAcceptError stays
                // attached to the listener's OnError but does nothing outside Opening.
                if (channelListener != null)
                {
                    channelListener.OnClosed -= OnListenerClosed;
                    channelListener.OnCloseTimeout -= OnListenerCloseTimeout;
                    channelListener.OnError -= OnListenerCloseError;
                }
            }
        }

        #endregion
    }
}
