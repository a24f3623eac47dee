/*
 * Wraps a WCF duplex-session channel listener built from a named-pipe binding and exposes its
 * asynchronous open, accept and close as events. A caller calls BeginOpen, then BeginAccept once
 * OnOpened fires, and ends with BeginClose or Release. Each Begin method hands the work to the WCF
 * listener with a callback, and that callback finishes the operation and raises the matching
 * success, timeout or error event. Every public method and callback takes the same lock and
 * returns early once Release has cleared the listener. With allowMultiChannel set, each accepted
 * channel starts the next accept; otherwise each BeginAccept yields at most one channel.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;
using V5LiteCommon.Logging;

namespace V5LiteConnection
{
    /// <summary>
    /// NamedPipe用チャネルリスナ
    /// </summary>
    public class ChannelListener
    {
        /// <summary>
        /// バインド情報
        /// </summary>
        private NetNamedPipeBinding binding;

        /// <summary>
        /// チャネルリスナ
        /// </summary>
        private IChannelListener<IDuplexSessionChannel> channelListener;

        /// <summary>
        /// オープン時のタイムアウト時間
        /// </summary>
        private TimeSpan openTimeout;

        /// <summary>
        /// 受信時のタイムアウト時間
        /// </summary>
        private TimeSpan acceptTimeout;

        /// <summary>
        /// 複数のチャネル同時接続を許可するかのフラグ
        /// </summary>
        private bool allowMultiChannel;

        /// <summary>
        /// オープン完了
        /// </summary>
        public event Action OnOpened;

        /// <summary>
        /// メッセージ受信完了
        /// </summary>
        public event Action<IDuplexSessionChannel> OnAccepted;

        /// <summary>
        /// オープン時のタイムアウト
        /// </summary>
        public event Action OnOpenTimeout;

        /// <summary>
        /// メッセージ受信時のタイムアウト
        /// </summary>
        public event Action OnAcceptTimeout;

        /// <summary>
        /// 例外エラー
        /// </summary>
        public event Action<Exception> OnError;

        /// <summary>
        /// クローズ完了
        /// </summary>
        public event Action OnClosed;

        /// <summary>
        /// クローズ時のタイムアウト
        /// </summary>
        public event Action OnCloseTimeout;

        /// <summary>
        /// ロガー
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// ロック用オブジェクト
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChannelListener(NetNamedPipeBinding binding, Uri baseUri, string relativeAddress,
            bool allowMultiChannel, ILogger logger)
        {
            // All arguments are checked before BuildChannelListener, so a missing address, binding
            // or logger fails here rather than inside WCF.
            if (baseUri == null)
            {
                throw new ArgumentException("baseUri is null." );
            }

            if (string.IsNullOrWhiteSpace(relativeAddress))
            {
                throw new ArgumentException("invalid relativeAddress." );
            }

            if (binding == null)
            {
                throw new ArgumentException("binding is null.");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }

            this.binding = binding;
            // The listener is only built here and stays in the Created state; nothing listens on
            // the pipe until BeginOpen. The empty parameter collection adds no binding parameters
            // beyond the binding itself.
            this.channelListener = this.binding.BuildChannelListener<IDuplexSessionChannel>(baseUri, relativeAddress, new BindingParameterCollection());
            this.allowMultiChannel = allowMultiChannel;
            this.Logger = logger;

            this.Logger.Debug("ChannelListener binding: {0}, baseUri: {1}, relativeAddress: {2}", binding, baseUri, relativeAddress);
        }

        /// <summary>
        /// 非同期オープンを開始する.
        /// </summary>
        /// <param name="openTimeout">オープンタイムアウト時間</param>
        public void BeginOpen(TimeSpan openTimeout)
        {
            Logger.Debug("ChannelListener#BeginOpen openTimeout: {0}", openTimeout);

            // The lock is a Monitor, which is reentrant, so a callback that completes on this same
            // thread can take it again without deadlocking.
            lock (lockObj)
            {
                // The timeout is stored even when the listener is null, and it is stored before
                // the call that uses it.
                this.openTimeout = openTimeout;

                if (channelListener == null)
                {
                    Logger.Debug("ChannelListener#BeginOpen channel listener is null.");
                    return;
                }

                try
                {
                    // Only exceptions thrown synchronously by BeginOpen are caught here; failures
                    // of the open itself surface later, when OpenCallback calls EndOpen.
                    channelListener.BeginOpen(this.openTimeout, new AsyncCallback(OpenCallback), null);
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#BeginOpen CommunicationException error: {0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelListener#BeginOpen Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
            }
        }

        /// <summary>
        /// 非同期受信を開始する.
        /// </summary>
        /// <param name="acceptTimeout">受信タイムアウト時間</param>
        public void BeginAccept(TimeSpan acceptTimeout)
        {
            Logger.Debug("ChannelListener#BeginAccept acceptTimeout: {0}", acceptTimeout);

            lock (lockObj)
            {
                // The accept timeout is kept in a field because AcceptChannelCallback reuses it
                // when it starts the next accept in multi-channel mode.
                this.acceptTimeout = acceptTimeout;

                if (channelListener == null)
                {
                    Logger.Debug("ChannelListener#BeginAccept channel listener is null.");
                    return;
                }

                try
                {
                    channelListener.BeginAcceptChannel(this.acceptTimeout, new AsyncCallback(AcceptChannelCallback), null);
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#BeginAccept CommunicationException error: {0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelListener#BeginAccept Timeout");
                    RaiseOnAcceptTimeoutEvent();
                }
            }
        }

        /// <summary>
        /// 非同期クローズを開始する.
        /// </summary>
        /// <param name="closeTimeout">クローズタイムアウト時間</param>
        public void BeginClose(TimeSpan closeTimeout)
        {
            Logger.Debug("ChannelListener#BeginClose closeTimeout: {0}", closeTimeout);

            lock (lockObj)
            {
                if (channelListener == null)
                {
                    Logger.Debug("ChannelListener#BeginClose channel listener is null.");
                    return;
                }

                try
                {
                    // Unlike open and accept, a synchronous close failure aborts the listener so
                    // it is not left half closed. CommunicationException and TimeoutException then
                    // become events, and any other exception is rethrown after the abort.
                    channelListener.BeginClose(closeTimeout, new AsyncCallback(CloseCallback), null);
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#BeginClose CommunicationException error: {0}", ce.Message);
                    channelListener.Abort();
                    RaiseOnErrorEvent(ce);
                }
                catch(TimeoutException)
                {
                    Logger.Warning("ChannelListener#BeginClose Timeout");
                    channelListener.Abort();
                    RaiseOnCloseTimeoutEvent();
                }
                catch
                {
                    channelListener.Abort();
                    throw;
                }
            }
        }

        /// <summary>
        /// リソースの解放.
        /// </summary>
        public void Release()
        {
            Logger.Debug("ChannelListener#Release");

            lock (lockObj)
            {
                if (channelListener == null)
                {
                    Logger.Debug("ChannelListener#Release channel listener is null.");
                    return;
                }

                // A listener that is already closing, closed or faulted is only dropped, because
                // WCF rejects Close on a faulted object and a Closing listener already has a close
                // in progress. Only a Created or Opened listener is closed here, synchronously and
                // with the binding's default close timeout.
                if (channelListener.State == CommunicationState.Closed ||
                    channelListener.State == CommunicationState.Closing ||
                    channelListener.State == CommunicationState.Faulted)
                {
                    // Clearing the field makes every later call, and every callback still pending,
                    // return early.
                    channelListener = null;
                    return;
                }
                channelListener.Close();
                channelListener = null;
            }
        }

        /// <summary>
        /// オープン完了コールバック
        /// </summary>
        /// <param name="ar">結果情報</param>
        private void OpenCallback(IAsyncResult ar)
        {
            Logger.Debug("ChannelListener#OpenCallback");

            lock (lockObj)
            {
                // The open can complete after Release has run; in that case the result is
                // discarded and no event is raised.
                if (channelListener == null)
                {
                    Logger.Debug("ChannelListener#OpenCallback channel listener is null.");
                    return;
                }

                try
                {
                    // EndOpen rethrows any failure of the asynchronous open, which the catch
                    // blocks below turn into OnError or OnOpenTimeout.
                    channelListener.EndOpen(ar);

                    // Events are raised while the lock is held, so a handler that calls back into
                    // this object runs inside the same lock.
                    if (OnOpened != null) { OnOpened(); }
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#OpenCallback CommunicationException error: {0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelListener#OpenCallback Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
            }
        }

        /// <summary>
        /// 受信完了コールバック
        /// </summary>
        /// <param name="ar">結果情報</param>
        private void AcceptChannelCallback(IAsyncResult ar)
        {
            Logger.Debug("ChannelListener#AcceptChannelCallback");

            lock (lockObj)
            {
                // A channel accepted after Release is dropped here without logging or raising an
                // event.
                if (channelListener == null)
                {
                    return;
                }

                try
                {
                    IDuplexSessionChannel channel = channelListener.EndAcceptChannel(ar);

                    // A null channel from EndAcceptChannel is reported through OnError, and no
                    // further accept is started.
                    if (channel == null)
                    {
                        Logger.Error("ChannelListener#AcceptChannelCallback Accepted Channel is null.");
                        RaiseOnErrorEvent(new InvalidOperationException("Accepted Channel is null."));
                        return;
                    }

                    // The next accept is started before OnAccepted is raised, so the listener
                    // keeps accepting even if a handler throws. In single-channel mode nothing is
                    // re-armed, and a caller must call BeginAccept again to take another client.
                    if (allowMultiChannel)
                    {
                        channelListener.BeginAcceptChannel(acceptTimeout, new AsyncCallback(AcceptChannelCallback), null);
                    }

                    // The accepted channel is handed over unopened, and the handler becomes
                    // responsible for opening and closing it.
                    if (OnAccepted != null) { OnAccepted(channel); }
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#AcceptChannelCallback CommunicationException error: {0}", ce.Message);
                    RaiseOnErrorEvent(ce);
                }
                catch (TimeoutException )
                {
                    Logger.Warning("ChannelListener#AcceptChannelCallback Timeout");
                    RaiseOnAcceptTimeoutEvent();
                }
            }
        }

        /// <summary>
        /// クローズ完了コールバック
        /// </summary>
        /// <param name="ar">結果情報</param>
        private void CloseCallback(IAsyncResult ar)
        {
            Logger.Debug("ChannelListener#CloseCallback");

            lock (lockObj)
            {
                try
                {
                    // Unlike the other callbacks, this one does not return when the listener is
                    // gone; it still raises OnClosed, so a close that finishes after Release still
                    // notifies.
                    if (channelListener != null)
                    {
                        channelListener.EndClose(ar);
                    }

                    if (OnClosed != null) { OnClosed(); }
                }
                catch (CommunicationException ce)
                {
                    Logger.Warning("ChannelListener#CloseCallback CommunicationException error:{0}", ce.Message);
                    if (channelListener != null)
                    {
                        channelListener.Abort();
                    }

                    RaiseOnErrorEvent(ce);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelListener#CloseCallback Timeout");
                    if (channelListener != null)
                    {
                        channelListener.Abort();
                    }

                    RaiseOnCloseTimeoutEvent();
                }
                catch (Exception )
                {
                    if (channelListener != null)
                    {
                        channelListener.Abort();
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// エラー発生イベントの発火.
        /// </summary>
        /// <param name="e">エラー</param>
        private void RaiseOnErrorEvent(Exception e)
        {
            // Every Raise helper runs only inside a caller that already holds the lock, and raises
            // nothing when there are no subscribers.
            if (OnError != null)
            {
                OnError(e);
            }
        }

        /// <summary>
        /// オープン時のタイムアウトを通知.
        /// </summary>
        private void RaiseOnOpenTimeoutEvent()
        {
            if (OnOpenTimeout != null)
            {
                OnOpenTimeout();
            }
        }

        /// <summary>
        /// 受信時のタイムアウトを通知.
        /// </summary>
        private void RaiseOnAcceptTimeoutEvent()
        {
            if (OnAcceptTimeout != null)
            {
                OnAcceptTimeout();
            }
        }

        /// <summary>
        /// クローズ時のタイムアウトを通知.
        /// </summary>
        private void RaiseOnCloseTimeoutEvent()
        {
            if (OnCloseTimeout != null)
            {
                OnCloseTimeout();
            }
        }
    }
}
