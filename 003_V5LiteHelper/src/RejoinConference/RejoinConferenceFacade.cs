/*
 * Wraps a RejoinConferenceFeature and shows a rejoining window on the WPF dispatcher while a
 * rejoin runs. Start, Stop and the Receive methods take one shared lock and forward to the
 * feature. Window creation and closing are posted with BeginInvoke, so they can run after the call
 * has returned. Every window close reaches OnRejoiningConferenceWindowClosed through the view
 * model's Closed command, and that handler cancels the rejoin if it is still running. A status
 * subscription closes the window whenever the feature leaves IsRunning.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using V5Lite;

namespace V5LiteHelper.RejoinConference
{
    public class RejoinConferenceFacade : IDisposable
    {
        // Rejoining in progress
        public ReadOnlyReactiveProperty<bool> IsRejoining { get; private set; }

        // Request to start the conference application
        public ReadOnlyReactiveProperty<RejoinConferenceInfo> StartConferenceApplicationRequest { get; private set; }

        private readonly RejoinConferenceFeature rejoinConferenceFeature;

        private CompositeDisposable disposable = new CompositeDisposable();

        private RejoiningConferenceWindow rejoiningConferenceWindow;

        private RejoiningConferenceWindowVM rejoiningConferenceWindowVM;

        private object lockObject = new object();

        public RejoinConferenceFacade(IPersistenceManager persistenceManager)
        {
            this.rejoinConferenceFeature = new RejoinConferenceFeature(persistenceManager);
            // Re-exposes the feature's values as read-only, so callers cannot set them; both
            // wrappers are disposed with this facade.
            this.IsRejoining = this.rejoinConferenceFeature.IsRejoining.ToReadOnlyReactiveProperty().AddTo(this.disposable);
            this.StartConferenceApplicationRequest = this.rejoinConferenceFeature.StartConferenceApplicationRequest.ToReadOnlyReactiveProperty().AddTo(this.disposable);
            // Status raises its current value on subscribe, so this runs at once with Initial; no
            // window exists yet, so nothing happens. Token regeneration can change Status away
            // from the UI thread, which is why the close is posted to the dispatcher.
            this.rejoinConferenceFeature.Status.Subscribe(status =>
            {
                if (status != RejoinConferenceFeature.RejoiningState.IsRunning)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action((() =>
                   {
                       if (this.rejoiningConferenceWindow != null)
                       {
                           this.rejoiningConferenceWindow.Close();
                       }
                   })));
                }

            }).AddTo(this.disposable);
        }
        /// <summary>
        /// The finalizer passes false, so it releases no managed members.
        /// </summary>
        ~RejoinConferenceFacade()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // The window's view model is disposed before the feature and this facade's own
                // subscriptions.
                if (this.rejoiningConferenceWindowVM != null)
                {
                    this.rejoiningConferenceWindowVM.Dispose();
                }
                if (this.rejoinConferenceFeature != null)
                {
                    this.rejoinConferenceFeature.Dispose();
                }
                this.disposable.Dispose();
            }
        }

        public void Start()
        {
            lock (this.lockObject)
            {
                this.rejoinConferenceFeature.Start();
            }
        }

        public void Stop()
        {
            lock (this.lockObject)
            {
                this.rejoinConferenceFeature.Stop();

                // Unlike the other close paths, this calls Close directly, so Stop has to run on
                // the UI thread. The resulting close handler's CancelRejoining does nothing,
                // because Stop has already reset the status to Initial.
                if (this.rejoiningConferenceWindow != null)
                {
                    this.rejoiningConferenceWindow.Close();
                }
            }
        }

        public bool ReceiveRejoinConferenceRequest(RejoinConferenceRequestInfo request)
        {
            lock (this.lockObject)
            {
                // Returns false without showing a window when a rejoin is already running.
                if (!this.rejoinConferenceFeature.StartRejoining(request))
                {
                    return false;
                }
                // True is returned before the window exists; it is built later on the UI thread.
                // The Closed subscription stays in this.disposable until the facade is disposed.
                Application.Current.Dispatcher.BeginInvoke(new Action((() =>
                {
                    this.rejoiningConferenceWindowVM = new RejoiningConferenceWindowVM();
                    this.rejoiningConferenceWindowVM.Closed.Subscribe(x => this.OnRejoiningConferenceWindowClosed()).AddTo(this.disposable);
                    this.rejoiningConferenceWindow = new RejoiningConferenceWindow(this.rejoiningConferenceWindowVM);
                    this.rejoiningConferenceWindow.Show();
                    this.rejoiningConferenceWindow.Activate();
                    // Show, Activate and then setting Normal bring the window forward and restore
                    // it if it is minimized.
                    this.rejoiningConferenceWindow.WindowState = WindowState.Normal;
                })));
                return true;
            }
        }

        /// <summary>
        /// Runs on the UI thread from the window's Closed event. Clearing both fields makes later
        /// close attempts skip the window. CancelRejoining only acts while the status is IsRunning,
        /// so a close that follows Completed or Aborted cancels nothing.
        /// </summary>
        private void OnRejoiningConferenceWindowClosed()
        {
            if (this.rejoiningConferenceWindow != null)
            {
                this.rejoiningConferenceWindow = null;
            }
            if (this.rejoiningConferenceWindowVM != null)
            {
                this.rejoiningConferenceWindowVM.Dispose();
                this.rejoiningConferenceWindowVM = null;
            }

            // Cancelation
            this.rejoinConferenceFeature.CancelRejoining();
        }

        public bool ReceiveFirstWindowStartedNotice()
        {
            lock (this.lockObject)
            {
                // If a rejoin is running, the window is closed while the status is still
                // IsRunning, so the close handler cancels the rejoin.
                if (!this.IsRejoining.Value)
                {
                    return false;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action((() =>
                {
                    if (this.rejoiningConferenceWindow != null)
                    {
                        this.rejoiningConferenceWindow.Close();
                    }
                })));
                return true;
            }
        }

        public bool ReceiveConferenceApplicationExited()
        {
            lock (this.lockObject)
            {
                // Reports false when no rejoin is running; otherwise it marks the previous
                // application as exited.
                return this.rejoinConferenceFeature.ReceiveConferenceApplicationExited();
            }
        }
    }
}
