/*
 * A view model that shows one renderer's video as a positioned tile in the main window's video
 * area and tears that tile down when the renderer goes away. The constructor reads the renderer's
 * rectangle and then defers building the grid view to the UI dispatcher. It subscribes to the
 * renderer's dispose, move and render events. Those handlers also marshal their work onto the UI
 * thread, so renderer callbacks may arrive on any thread. Overlay cursor state is derived from the
 * pointing feature's streams combined with the measured image size.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using V5Lite.Models;
using VM5LoggingBase = V5LiteCommon.VM5LoggingBase;

namespace V5Lite
{
    //アプリケーションレイアウト用ビデオ画面
    public class ApplicationViewVM : SharingVideoViewVM
    {
        //アプリケーションレイアウト用ビデオ画面処理のdisposable
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        //RXLibVM5
        private RXLibVM5 rxLibVM5;

        //リモートポインティングを利用中か
        public ReadOnlyReactiveProperty<bool> IsPointingNow { get; private set; }

        //リモートポインティングボタンの有効・無効
        public ReadOnlyReactiveProperty<bool> IsRemotePointingButtonEnabled { get; private set; }

        //リモートポインティングに関するコマンド
        public ReactiveCommand RemotePointingCommand { get; private set; }

        //メインウィンドウ
        MainWindow mainwindow;

        //ビデオ画像のデータ
        public ReactiveProperty<Size> ActualVideoImageSize { get; set; }

        //参加者レイアウトの各構成要素
        private ApplicationViewGrid participantViewGrid;

        //画面枠パラメータ
        private Rect videoRect;

        //ダブルクリックコマンド
        private ICommand doubleClickCommand;

        //カーソルオーバーレイ位置
        public ReadOnlyReactiveProperty<Point> OverlayCursorPosition { get; private set; }

        //カーソルオーバーレイ表示状態
        public ReadOnlyReactiveProperty<bool> IsOverlayCursorVisible { get; private set; }

        //DisposeEventハンドルが完了したかどうか
        private bool isDisposeEventHandled;

        //ダブルクリックコマンド
        public ICommand DoubleClickCommand
        {
            // Stays null unless the renderer's media type is CONTENT, so only content tiles react
            // to a double click.
            get
            {
                return doubleClickCommand;
            }
        }

        //コンテンツ画面が欠損したときに発生させるイベント
        public event Action<ApplicationViewVM> RemovedFromLayoutTarget;

        //廃棄したことを通知するイベント
        public event Action<ApplicationViewVM> Disposed;

        public ApplicationViewVM(RXLibVM5 rxLibVM5, vrms5cli.IVideoRenderer renderer, MainWindow mainWindow, bool showDebugInfo) : base(renderer, showDebugInfo)
        {
            this.rxLibVM5 = rxLibVM5;

            videoRect = renderer.getPosition();

            mainwindow = mainWindow;

            // Starts at 0x0, so the overlay cursor stays hidden until the first frame sets a real
            // size.
            ActualVideoImageSize = new ReactiveProperty<Size>(new Size(0, 0)).AddTo(Disposable);

            //リモートポインティングに関するイベントが発生したらLog出力
            IsPointingNow = this.rxLibVM5.PointingFeature.IsPointingNow.ToReadOnlyReactiveProperty();
            IsRemotePointingButtonEnabled = this.rxLibVM5.PointingFeature.IsRemotePointingButtonEnabled.ToReadOnlyReactiveProperty();
            RemotePointingCommand = new ReactiveCommand();
            RemotePointingCommand.ObserveOnUIDispatcher().Subscribe(
                (_)=> {
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  ChangePointingOnOffCommandVM RemotePointingCommand.Subscribe");
                    rxLibVM5.PointingFeature.ChangePointingState();
                });

            //iOSからのリクエストを受けて、レイアウトするとき
            ZIndex = renderer.isTopMost() ? 10 : 0;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ApplicationVideoVM");
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  DisplayName:{0}", DisplayName.Value);
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  W:{0}, H:{1}, X:{2}, Y:{3}", videoRect.Width, videoRect.Height, videoRect.X, videoRect.Y);

            //コンテンツウィンドウのダブルクリックオプションが入っていれば
            if (renderer.getMediaType() == vrms5cli.IVideoRenderer.MediaType.CONTENT)
            {
                doubleClickCommand = new DelegateCommand(RemoveFromLayoutTarget);
            }

            IsShowDisplayName = Observable.CombineLatest(IsAutoHideDisplayName, rxLibVM5.SettingsFeature.IsShowParticipantName, (a, b) => a && b).ToReactiveProperty().AddTo(Disposable);

            // This uses Normal dispatcher priority, so it runs before the Background-priority
            // render queued below. Width and Height are therefore set before RenderEvent copies
            // them into LastBitmapSize.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                DisplayName.Value = renderer.getDisplayName();
                Width = videoRect.Width;
                Height = videoRect.Height;
                Margin = new Thickness { Left = videoRect.X, Top = videoRect.Y, Right = 0, Bottom = 0 };
                participantViewGrid = new ApplicationViewGrid(this.rxLibVM5);
                DisplayNameWidth = videoRect.Width;
                // Display names may auto-hide only when the tile area is at least 30000, e.g.
                // 200x150 qualifies and 200x149 does not.
                IsAutoHideDisplayName.Value = videoRect.Width * videoRect.Height >= 30000;
                participantViewGrid.DataContext = this;
                mainwindow.videoArea.Children.Add(participantViewGrid);

                //すでに表示していて、アプリケーションレイアウトになる場合、DispatchOnUIを挟んでDisposeEventハンドルするのが
                //正しい。BeginInvokeで表示処理を投げた場合、そのタイミングですでにrendererのDisposeができてしまい、Renderer
                //からは表示処理が完了できない
                if (Renderer.IsDisposed())
                {
                    DisposeEvent();
                }
            }));

            Renderer.DisposeEvent += DisposeEvent;
            Renderer.MoveEvent += MoveEvent;
            Renderer.RenderEvent += RenderEvent;
            // This queues one render right away, so a frame that is already available shows
            // without waiting for the next RenderEvent.
            RenderEvent();//レンダラが生成された時点で、1回レンダリングしておく

            //リモートポインティングオーバーレイの参照位置が仮想位置になったときViewの移動でおかしなことがあったため
            IsOverlayCursorVisible = rxLibVM5.ReceiveOverlayCursorFeature.IsVisible.CombineLatest(ActualVideoImageSize, (a, b) => a && b.Width > 0 && b.Height > 0).ToReadOnlyReactiveProperty().AddTo(Disposable);

            //リモートポインティングオーバーレイの参照位置が仮想位置になるため
            OverlayCursorPosition = rxLibVM5.ReceiveOverlayCursorFeature.Position.CombineLatest(ActualVideoImageSize, (a, b) => new Point(a.X * b.Width, a.Y * b.Height)).ToReadOnlyReactiveProperty().AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ApplicationVideoVM");
        }

        /// <summary>
        /// This can be reached both from the renderer event and from the constructor's deferred
        /// check. The real work is queued to the UI thread and guarded by isDisposeEventHandled, so
        /// it runs at most once.
        /// </summary>
        public void DisposeEvent()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ApplicationViewVM#DisposeEvent");
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (isDisposeEventHandled)
                {
                    return;
                }
                
                // Handlers are detached first so that no later move or render callback touches the
                // grid being removed.
                Renderer.DisposeEvent -= DisposeEvent;
                Renderer.MoveEvent -= MoveEvent;
                Renderer.RenderEvent -= RenderEvent;

                mainwindow.videoArea.Children.Remove(participantViewGrid);

                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ApplicationViewVM#DisposeEvent Grid Removed.");

                // Listeners get the Disposed event while the grid still holds its DataContext, and
                // before the subscriptions are disposed.
                if (Disposed != null)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ApplicationViewVM raise Disposed Event : {0}", GetHashCode());
                    Disposed(this);
                }

                participantViewGrid.Dispose();
                participantViewGrid.DataContext = null;
                Disposable.Dispose();

                isDisposeEventHandled = true;
            }));

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ApplicationViewVM#DisposeEvent");
        }

        /// <summary>
        /// CompositeDisposable ignores a second Dispose, so calling this after DisposeEvent has
        /// already disposed it is harmless.
        /// </summary>
        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
            base.Dispose(diposing);
        }

        //カメラの移動イベントに対する処理
        public void MoveEvent(Rect rect)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] MoveEvent");
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  displayName:{0}", DisplayName.Value);
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, " W:{0}, H:{1}, X:{2}, Y:{3}", rect.Width, rect.Height, rect.X, rect.Y);
            videoRect = rect;

            // These are computed on the calling thread, before the UI update is queued.
            double bmpWidth;
            double bmpHeight;

            // Before the first frame, LastBitmapSize is empty and the new rectangle is used.
            // Afterwards it holds the view size captured at the last render, so the image size
            // follows the previous layout until the next frame arrives.
            if (LastBitmapSize.IsEmpty)
            {
                bmpWidth = videoRect.Width;
                bmpHeight = videoRect.Height;
            }
            else
            {
                bmpWidth = LastBitmapSize.Width;
                bmpHeight = LastBitmapSize.Height;
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Width = rect.Width;
                Height = rect.Height;
                Margin = new Thickness
                {
                    Left = rect.X,
                    Top = rect.Y,
                    Right = 0,
                    Bottom = 0
                };
                VideoImageWidth = bmpWidth;
                VideoImageHeight = bmpHeight;
                DisplayNameWidth = videoRect.Width;
                IsAutoHideDisplayName.Value = videoRect.Width * videoRect.Height >= 30000;
            }));
        }

        public void RenderEvent()
        {
            // Background priority lets pending layout and input work run before frames are pulled.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                var bmp = Renderer.getVideoFrame();

                // With no frame, the loading indicator stays visible and the sizes are left
                // unchanged.
                if (bmp == null)
                {
                    return;
                }

                if (LoadingProgressVisibility != Visibility.Collapsed)
                {
                    LoadingProgressVisibility = Visibility.Collapsed;
                }

                //iOS対応に伴い、短辺がアプリケーションレイアウト要素よりも大きい場合は短辺をトリムすることになった。
                //これに対応するため、Viewで保持している幅と高さの情報をRenderEventで保持するよう変更を行った。
                LastBitmapSize = new Size(Width, Height);

                SetDebugInfo();

                Render(bmp, LastBitmapSize);
                
                // This fits the frame's aspect ratio into the tile. The result drives the overlay
                // cursor's visibility and position.
                ActualVideoImageSize.Value = GetActualSize(new Size(bmp.Width, bmp.Height), LastBitmapSize);
            }));
        }

        //垂直水平方向背いずれかにおいて枠に合わせてリサイズされたときの実サイズを表すアスペクト比を計算する
        private Size GetActualSize(Size sourceImageSize, Size viewSize)
        {
            // The image is fitted to the view width first. If the resulting height fits, that is
            // the answer. For example, 1920x1080 in 800x600 gives 1080*800/1920 = 450, so the size
            // is 800x450.
            double actualWidth = viewSize.Width;
            double actualHeight = (sourceImageSize.Height * viewSize.Width) / sourceImageSize.Width;

            if(actualHeight <= viewSize.Height)
            {
                return new Size(actualWidth, actualHeight);
            }

            // Otherwise the height is the limit. For example, 1920x1080 in 800x300 gives
            // 1920*300/1080, about 533.3, so the size is 533.3x300.
            actualHeight = viewSize.Height;
            actualWidth = (sourceImageSize.Width * viewSize.Height) / sourceImageSize.Height;

            return new Size(actualWidth, actualHeight);
        }

        //コンテンツ画像はダブルクリックでA/Bレイアウトに戻すことができる
        private void RemoveFromLayoutTarget(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] RemoveFromLayoutTarget");
            //IF Pop-outがNGの時戻さない
            if (!rxLibVM5.PermissionFeature.IsSharingFramePopOutAvailable.Value)
            {
                return;
            }
            // Only the grid is removed from the visual tree. Renderer subscriptions and
            // disposables are left as they are, and RemovedFromLayoutTarget listeners decide what
            // happens next.
            mainwindow.videoArea.Children.Remove(participantViewGrid);
            if (RemovedFromLayoutTarget != null)
            {
                RemovedFromLayoutTarget(this);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] RemoveFromLayoutTarget");
        }
    }
}
