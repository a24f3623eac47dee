/*
 * View model that links the RXLibVM5 library object to a SharedVideoViewVM that displays the video
 * the subscriber renders. The constructor sends a layout rectangle to the video subscriber and
 * hooks the renderer-added, unshared and unshare-error events. Dispose(true) unhooks those same
 * handlers and releases the reactive subscriptions. The stop command asks the sharing feature to
 * unshare, and the outcome comes back through the event handlers, which re-raise it as
 * SharingStopped or SharingStopError only for desktop or application sharing. Leaving is signalled
 * through Leaved, posted to the UI dispatcher.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using V5Lite.Models;
using V5LiteCommon;
using vrms5cli;

namespace V5Lite.SharingOnlyMode
{
    public class PlayerWindowVM : BindableBase, IDisposable
    {
        /// <summary>
        /// Layout rectangle for the video subscriber; it is created zeroed in the constructor and
        /// changed in place by UpdateVideoRect before each setLayoutArea call.
        /// </summary>
        V5VideoRectCli v5VideoRectCli;

        private RXLibVM5 RXLibVM5 { get; set; }

        public event Action Leaved;

        public event Action SharingStopped;

        public event Action SharingStopError;

        public ICommand StopCommand { get; set; }

        bool isOpenCloseButtonChecked;
        public bool IsOpenCloseButtonChecked
        {
            get
            {
                return this.isOpenCloseButtonChecked;
            }
            set
            {
                this.SetProperty(ref this.isOpenCloseButtonChecked, value);
                // Toggling the button also drives the grid: true gives Visible and false gives
                // Collapsed. This setter is the only place in the class that writes
                // SharedImageGridVisibility.
                this.SharedImageGridVisibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        Visibility sharedImageGridVisibility;
        public Visibility SharedImageGridVisibility
        {
            get
            {
                return this.sharedImageGridVisibility;
            }
            private set
            {
                this.SetProperty(ref this.sharedImageGridVisibility, value);
            }
        }

        /// <summary>
        /// Read live from the library on every access with no change notification, so bindings to
        /// it do not refresh on their own.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return RXLibVM5.V5Library.IsBusy();
            }
        }

        public ReadOnlyReactiveProperty<bool> IsUsingDRInformBarVisible { get; private set; }

        public PlayerWindowVM(RXLibVM5 rxLibVM5)
        {
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("rxLibVM5 is null.");
            }

            RXLibVM5 = rxLibVM5;

            v5VideoRectCli = new V5VideoRectCli();

            // 裏で録画するための領域を設定
            // サーバーサイドで設定する不具合があるため、Start前にもう一度明示的に行っておく必要がある
            RXLibVM5.V5Library.VideoSubscriber.setLayoutArea(v5VideoRectCli);

            // Needed even though the field already holds false: the setter body still runs and
            // collapses the grid, whose backing field would otherwise keep its default of Visible,
            // the first Visibility value.
            IsOpenCloseButtonChecked = false;

            StopCommand = new DelegateCommand(StopSharing);

            // The view model must exist before the renderer-added handler is hooked two lines
            // below, because that handler forwards straight into it.
            VideoViewVM = new SharedVideoViewVM();
            UpdateVideoRect(0, 0);
            RXLibVM5.V5Library.VideoSubscriber.VideoRendererAddedEvent += VideoRendererAdded;
            RXLibVM5.SharingFeature.Unshared += SharingFeature_Unshared;
            RXLibVM5.SharingFeature.UnshareError += SharingFeature_UnshareError;

            // 会議から退出時、このプロパティに紐づくコントロールのみ有効が解除されていなかったので個別にIsEnabledの有効制御を行っています。
            this.IsWindowEnabled = this.RXLibVM5.ConferenceFeature.IsReconnecting
                                    .Select(x => !x)
                                    .ToReadOnlyReactiveProperty()
                                    .AddTo(Disposable);

            // The library's property instance is used directly, so this VM does not dispose it;
            // only IsWindowEnabled goes into Disposable.
            this.IsUsingDRInformBarVisible = this.RXLibVM5.ConferenceFeature.IsDRMode;
        }

        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ReadOnlyReactiveProperty<bool> IsWindowEnabled { get; private set; }

        public SharedVideoViewVM VideoViewVM
        {
            get
            {
                return videoViewVM;
            }
            private set
            {
                this.SetProperty(ref videoViewVM, value);
            }
        }

        SharedVideoViewVM videoViewVM;

        ~PlayerWindowVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The managed subscriptions in Disposable and the library event handlers are released,
        /// and only through Dispose(). The finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                RXLibVM5.V5Library.VideoSubscriber.VideoRendererAddedEvent -= VideoRendererAdded;
                RXLibVM5.SharingFeature.Unshared -= SharingFeature_Unshared;
                RXLibVM5.SharingFeature.UnshareError -= SharingFeature_UnshareError;
                this.Disposable.Dispose();
            }
        }

        /// <summary>
        /// Writes the new size into the same rectangle object and sends it again. For example,
        /// UpdateVideoRect(1280, 720) sets width 1280 and height 720 and then calls setLayoutArea;
        /// the constructor calls it with 0, 0.
        /// </summary>
        public void UpdateVideoRect(uint width, uint height)
        {
            v5VideoRectCli.width = width;
            v5VideoRectCli.height = height;
            // サーバーサイドで更新していない場合でも録画Rectは再設定してあげないとNGだった
            RXLibVM5.V5Library.VideoSubscriber.setLayoutArea(v5VideoRectCli);
        }

        /// <summary>
        /// Each renderer the subscriber reports is passed on, and SharedVideoViewVM releases the
        /// one it held before.
        /// </summary>
        private void VideoRendererAdded(IVideoRenderer renderer)
        {
            this.VideoViewVM.UpdateRenderer(renderer);
        }

        /// <summary>
        /// Raises Leaved asynchronously on the UI dispatcher, so handlers run after the caller
        /// returns and on the UI thread.
        /// </summary>
        public void LeaveConference()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Leaved != null)
                {
                    Leaved();
                }
            }));
        }

        /// <summary>
        /// Only requests unsharing; SharingStopped or SharingStopError is raised later from the
        /// Unshared and UnshareError handlers.
        /// </summary>
        void StopSharing(object obj)
        {
            RXLibVM5.SharingFeature.Unshare();
        }

        void SharingFeature_Unshared(SharingFeatureBase.SharingType selfSharingType)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_INFO, "PlayerWindowVM SharingFeature.Unshare succeeded.");

            // Other sharing types are logged but not forwarded, so listeners hear only about
            // desktop or application sharing ending.
            if (selfSharingType == SharingFeatureBase.SharingType.Desktop ||
                selfSharingType == SharingFeatureBase.SharingType.Application)
            {
                RaiseSharingStopped();
            }
        }

        void SharingFeature_UnshareError(SharingFeatureBase.SharingType selfSharingType)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_ERROR, "PlayerWindowVM SharingFeature.Unshare failed.");

            // Same filter as the success path: only desktop and application failures reach
            // SharingStopError.
            if (selfSharingType == SharingFeatureBase.SharingType.Desktop ||
                selfSharingType == SharingFeatureBase.SharingType.Application)
            {
                RaiseSharingStopError();
            }
        }

        /// <summary>
        /// The null check skips raising when nobody has subscribed.
        /// </summary>
        private void RaiseSharingStopped()
        {
            if (SharingStopped != null)
            {
                SharingStopped();
            }
        }

        private void RaiseSharingStopError()
        {
            if (SharingStopError != null)
            {
                SharingStopError();
            }
        }
    }
}
