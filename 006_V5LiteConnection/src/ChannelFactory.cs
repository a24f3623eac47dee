/*
 * Wraps a WCF duplex-session channel factory for a named-pipe binding and reports its asynchronous
 * open and close through events instead of return values. BeginOpen starts the factory opening.
 * When that completes, OpenCallback ends the open, creates one channel for the stored endpoint
 * address and hands it to OnOpened subscribers. BeginClose and CloseCallback do the same for
 * closing and raise OnClosed. Every public method and callback takes the same lock and checks the
 * factory field, which Release sets to null, so calls and callbacks after Release skip the
 * factory. Communication failures and timeouts are raised as OnError, OnOpenTimeout or
 * OnCloseTimeout instead of being thrown.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using V5LiteCommon.Logging;

namespace V5LiteConnection
{
    /// <summary>
    /// This class can initialize and open a channel
    /// </summary>
    public class ChannelFactory
    {
        /// <summary>
        /// Address handed to CreateChannel once the factory has finished opening; it is kept as
        /// given.
        /// </summary>
        private EndpointAddress endpointAddress;
        private NetNamedPipeBinding binding;
        /// <summary>
        /// Built once in the constructor and cleared only by Release; every method tests it for
        /// null under lockObj and does nothing when it is gone.
        /// </summary>
        private IChannelFactory<IDuplexSessionChannel> factory;
        /// <summary>
        /// Serializes the public methods with the completion callbacks. C# locks are reentrant, so
        /// a callback that completes synchronously on the thread already holding the lock inside
        /// BeginOpen or BeginClose does not deadlock.
        /// </summary>
        private object lockObj = new object();

        private ILogger Logger { get; set; }

        /// <summary>
        /// When channel is opened, this will raise.
        /// </summary>
        public event Action<IDuplexSessionChannel> OnOpened;

        /// <summary>
        /// When opening is timeout, this will raise.
        /// </summary>
        public event Action OnOpenTimeout;

        /// <summary>
        /// When channel is closed, this will raise.
        /// </summary>
        public event Action OnClosed;

        /// <summary>
        /// When closing is timeout, this will raise.
        /// </summary>
        public event Action OnCloseTimeout;

        /// <summary>
        /// When opening or closing is failed, this will raise.
        /// </summary>
        public event Action<Exception> OnError;

        /// <summary>
        /// Create instance of ChannelFactory class
        /// </summary>
        /// <param name="binding">Binding</param>
        /// <param name="endpointAddress">EndPointAddress</param>
        /// <param name="logger"></param>
        public ChannelFactory(NetNamedPipeBinding binding, EndpointAddress endpointAddress, ILogger logger)
        {
            // Only the binding and logger are checked; the endpoint address is stored as given.
            if (binding == null)
            {
                throw new ArgumentException("binding is null.");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger is null.");
            }

            this.binding = binding;
            this.endpointAddress = endpointAddress;
            // The factory is created here in the Created state with an empty binding-parameter
            // collection; nothing opens until BeginOpen is called.
            this.factory = this.binding.BuildChannelFactory<IDuplexSessionChannel>(new BindingParameterCollection());
            this.Logger = logger;

            Logger.Debug("ChannelFactory binding: {0}, endpointAddress: {1}", binding, endpointAddress);
        }

        /// <summary>
        /// Open a channel, and when the open is finished, OnOpened event will raise.
        /// </summary>
        /// <param name="openTimeout">Timeout</param>
        public void BeginOpen(TimeSpan openTimeout)
        {
            Logger.Debug("ChannelFactory#BeginOpen openTimeout: {0}", openTimeout);

            lock (lockObj)
            {
                // After Release the open is skipped with only a debug log and no event, so an
                // OnOpened subscriber is never called.
                if (factory == null)
                {
                    Logger.Debug("ChannelFactory#BeginOpen factory is null.");
                    return;
                }

                try
                {
                    // Completion runs OpenCallback; the async state is null because the callback
                    // reads the factory field. Only communication and timeout exceptions thrown
                    // here are turned into events; any other exception propagates to the caller.
                    factory.BeginOpen(openTimeout, OpenCallback, null);
                }
                catch (CommunicationException e)
                {
                    Logger.Warning("ChannelFactory#BeginOpen CommunicationException error: {0}", e.Message);
                    RaiseOnErrorEvent(e);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelFactory#BeginOpen Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
            }
        }

        /// <summary>
        /// Close a channel, and when the close is finished, OnClosed event will raise.
        /// </summary>
        /// <param name="closeTimeout">Timeout</param>
        public void BeginClose(TimeSpan closeTimeout)
        {
            Logger.Debug("ChannelFactory#BeginClose closeTimeout: {0}", closeTimeout);

            lock (lockObj)
            {
                if (factory == null)
                {
                    Logger.Debug("ChannelFactory#BeginClose factory is null.");
                    return;
                }

                try
                {
                    // Any synchronous failure aborts the factory before the event is raised or the
                    // exception is rethrown, so the factory is not left partly closed.
                    factory.BeginClose(closeTimeout, CloseCallback, null);
                }
                catch (CommunicationException e)
                {
                    Logger.Warning("ChannelFactory#BeginClose CommunicationException error:{0}", e.Message);
                    factory.Abort();
                    RaiseOnErrorEvent(e);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelFactory#BeginClose Timeout");
                    factory.Abort();
                    RaiseOnCloseTimeoutEvent();
                }
                catch
                {
                    factory.Abort();
                    throw;
                }
            }
        }

        /// <summary>
        /// Release ChannelFactory process.
        /// </summary>
        public void Release()
        {
            Logger.Debug("ChannelFactory#Release");

            lock (lockObj)
            {
                if (factory == null)
                {
                    Logger.Debug("ChannelFactory#Release factory is null.");
                    return;
                }

                // Close is called only when the factory is Created, Opening or Opened; it runs
                // synchronously here, while BeginClose is the asynchronous path.
                if (factory.State != CommunicationState.Closed
                    && factory.State != CommunicationState.Closing
                    && factory.State != CommunicationState.Faulted)
                {
                    factory.Close();
                }
                // Clearing the field makes any open or close callback still pending return without
                // touching the factory.
                factory = null;
            }
        }

        private void OpenCallback(IAsyncResult ar)
        {
            Logger.Debug("ChannelFactory#OpenCallback");

            lock (lockObj)
            {
                try
                {
                    // Release can run between BeginOpen and this callback; in that case the open
                    // result is dropped.
                    if (factory == null)
                    {
                        Logger.Debug("ChannelFactory#OpenCallback factory is null.");
                        return;
                    }

                    // EndOpen rethrows any failure of the asynchronous open, and the catch blocks
                    // below handle it.
                    factory.EndOpen(ar);
                    // The channel is created but not opened; opening it is left to the OnOpened
                    // subscriber.
                    IDuplexSessionChannel channel = factory.CreateChannel(endpointAddress);
                    if (channel == null)
                    {
                        Logger.Error("ChannelFactory#OpenCallback channel is null.");
                        RaiseOnErrorEvent(new InvalidOperationException("opened channel is null."));
                        return;
                    }
                    else
                    {
                        if (OnOpened != null)
                        {
                            // The handler runs inside the lock, so it can call back into this
                            // instance on the same thread, while other threads wait until it
                            // returns.
                            OnOpened(channel);
                        }
                    }
                }
                catch (CommunicationException e)
                {
                    Logger.Warning("ChannelFactory#OpenCallback CommunicationException error: {0}", e.Message);
                    RaiseOnErrorEvent(e);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelFactory#OpenCallback Timeout");
                    RaiseOnOpenTimeoutEvent();
                }
            }
        }

        private void CloseCallback(IAsyncResult ar)
        {
            Logger.Debug("ChannelFactory#CloseCallback");

            lock (lockObj)
            {
                try
                {
                    // With the factory already released, EndClose is skipped but OnClosed is still
                    // raised, so a close begun before Release still reports completion.
                    if (factory != null)
                    {
                        factory.EndClose(ar);
                    }

                    // Reached only if EndClose returned without throwing, so OnClosed never
                    // follows an error or timeout event for the same close.
                    if (OnClosed != null)
                    {
                        OnClosed();
                    }
                }
                catch (CommunicationException e)
                {
                    Logger.Warning("ChannelFactory#CloseCallback CommunicationException error: {0}", e.Message);
                    if (factory != null)
                    {
                        factory.Abort();
                    }
                    RaiseOnErrorEvent(e);
                }
                catch (TimeoutException)
                {
                    Logger.Warning("ChannelFactory#CloseCallback Timeout");
                    if (factory != null)
                    {
                        factory.Abort();
                    }
                    RaiseOnCloseTimeoutEvent();
                }
                catch (Exception)
                {
                    // Exceptions other than communication and timeout failures abort the factory
                    // and leave the callback uncaught.
                    if (factory != null)
                    {
                        factory.Abort();
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// With no subscriber the failure is only logged by the caller.
        /// </summary>
        private void RaiseOnErrorEvent(Exception ex)
        {
            if (OnError != null)
            {
                OnError(ex);
            }
        }

        private void RaiseOnOpenTimeoutEvent()
        {
            if (OnOpenTimeout != null)
            {
                OnOpenTimeout();
            }
        }

        private void RaiseOnCloseTimeoutEvent()
        {
            if (OnCloseTimeout != null)
            {
                OnCloseTimeout();
            }
        }
    }
}
