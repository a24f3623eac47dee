/*
 * Keeps the current picture for one conference participant, taken from the newest frame of an
 * attached video renderer or from a static image supplied through a download manager, whichever
 * arrived last. Callers build it from the participant's data, then attach a renderer and, for
 * other participants, a static-image handler; GetImage reads the picture, and the Render callback
 * is raised whenever it changes. One lock guards the picture, the renderer and the handler, and
 * renderer events do their work on the WPF dispatcher. Dispose unhooks the renderer and
 * static-image handler and releases the camera-mute properties.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;


using vrms5cli;
using System.Windows;
using System.Windows.Media;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// 参加者の画像の情報を保持するクラスです。
    /// </summary>
    public class ParticipantImage : IDisposable
    {
        /// <summary>
        /// Guards LastImage, VideoRenderer and StaticImageHandler. Monitor locks are re-entrant, so
        /// code already holding it can call DetachStaticImageHandle, RaiseRender or GetImage (for
        /// example from inside the Render callback) on the same thread without deadlocking.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// DisposableにAddする用
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #region public
        /// <summary>
        /// 参加者ID
        /// </summary>
        public string ParticipantId { get; private set; }
        /// <summary>
        /// 表示名
        /// </summary>
        public string DisplayName { get; private set; }
        /// <summary>
        /// カメラミュート
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsCameraMuted { get; private set; }
        /// <summary>
        /// 自分か
        /// </summary>
        public bool IsSelf { get; private set; }
        /// <summary>
        /// 描画時用
        /// </summary>
        public Action Render { get; set; }

        #endregion

        #region private

        /// <summary>
        /// RxLibVM5のインスタンス。ミュートの取得で利用
        /// </summary>
        private RXLibVM5 RXLibVM5 { get; set; }

        /// <summary>
        /// renderを保持する
        /// </summary>
        private IVideoRenderer VideoRenderer { get; set; }

        /// <summary>
        /// 参照渡し用
        /// </summary>
        private ImageSource LastImage { get; set; }

        /// <summary>
        /// デフォルト参照用
        /// </summary>
        private ParticipantStaticImageDownloadManager.StaticImageHandler StaticImageHandler { get; set; }

        #region 優先表示しない判定
        /// <summary>
        /// 優先表示しているものを判別する変数
        /// </summary>
        private ReactiveProperty<bool> IsParticipantStaticImageOnly { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5">ミュートになっているかを取得</param>
        /// <param name="participant">参加者情報</param>
        /// <exception cref="ArgumentNullException"></exception>
        public ParticipantImage(RXLibVM5 rxLibVM5, ParticipantItem participant)
        {
            // All four checks run before any field is set, so a rejected participant leaves no
            // subscription behind; the display name may be whitespace, but the ID may not.
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("ParticipantImage rxLibVM5 is null.");
            }

            if (participant == null)
            {
                throw new ArgumentNullException("ParticipantImage participant is null.");
            }

            if (string.IsNullOrEmpty(participant.DisplayName))
            {
                throw new ArgumentNullException("ParticipantImage participant#DisplayName is null or empty.");
            }

            if (string.IsNullOrWhiteSpace(participant.Id))
            {
                throw new ArgumentNullException("ParticipantImage participant#ID is null or empty or whitespace.");
            }

            RXLibVM5 = rxLibVM5;

            ParticipantId = participant.Id;
            DisplayName = participant.DisplayName;
            IsSelf = participant.IsSelf;

            // For the local user the flag reflects what the self view shows rather than the camera
            // alone; remote participants mirror their own IsCamMute stream.
            if (participant.IsSelf)
            {
                // CombineLatest produces nothing until each of the three settings has produced a
                // value, and after that it recomputes on a change to any one of them.
                IsCameraMuted = RXLibVM5.SettingsFeature.IsSetShowSelfView.CombineLatest(RXLibVM5.SettingsFeature.IsSetAlwaysShowSelfView, RXLibVM5.SettingsFeature.IsCameraMute, (isShowSelfView, isAlwaysShowSelfView, isCameraMute) =>
                {
                    // Priority order is self view hidden, then always-show, then the camera mute.
                    // Example: show=true, always=false, mute=true gives true; show=true,
                    // always=true, mute=true gives false.
                    if (!isShowSelfView) return true;
                    if (isAlwaysShowSelfView) return false;
                    return isCameraMute;
                }).ToReadOnlyReactiveProperty().AddTo(Disposable);
            }
            else
            {
                IsCameraMuted = participant.IsCamMute.ToReadOnlyReactiveProperty().AddTo(Disposable);
            }
            IsCameraMuted.Subscribe(muted => Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.VERBOSE, "ParticipantImage#IsCameraMuted changed : {0}", muted));

            #region 優先表示しない判定
            // Holds a reference to the feature's own property; it is not added to Disposable, so
            // disposing this object leaves it alive.
            IsParticipantStaticImageOnly = RXLibVM5.MassVideoLayoutFeature.IsParticipantStaticImageOnly;
            #endregion
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ParticipantImage()
        {
            // Called with false, so the finalizer skips all cleanup; event unhooking and
            // subscription disposal happen only through Dispose().
            Dispose(false);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// 実際の終了処理
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Detaching first unhooks OnUpdate so that no static image can set LastImage
                // during or after disposal. Renderer handlers are removed as well.
                DetachStaticImageHandle();
                // Taken after the handler is detached; once VideoRenderer is null under the lock,
                // a render callback still queued on the dispatcher finds no renderer and keeps the
                // current LastImage instead of pulling a frame.
                lock (lockObj)
                {
                    if (VideoRenderer != null)
                    {
                        RemoveVideoRendererEventHandlers(VideoRenderer);
                        VideoRenderer = null;
                    }
                }
                // ReactiveProperty(IsCameraMuted)の解放
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// 画像を取得
        /// </summary>
        /// <returns>レンダーから取得してきた画像</returns>
        public ImageSource GetImage()
        {
            // Returns null until a video frame or static image has arrived; after that it is
            // whichever of the two was stored most recently, and disposal does not clear it.
            lock (lockObj)
            {
                return LastImage;
            }
        }

        /// <summary>
        /// デフォルト画像ハンドラの初期化
        /// </summary>
        /// <param name="participantStaticImageDownloadManager">デフォルト画像ハンドラのマネージャーからデフォルト画像ハンドラの情報を取ってくる</param>
        public void AttachParticipantStaticImageDownloadManager(ParticipantStaticImageDownloadManager participantStaticImageDownloadManager)
        {
            if (participantStaticImageDownloadManager == null)
            {
                throw new ArgumentNullException("participantStaticImageDownloadManager is null.");
            }

            lock (lockObj)
            {
                // The local user never gets a static-image handler, so its picture comes only from
                // the renderer.
                if (IsSelf)
                {
                    return;
                }

                // The new handler is registered before the old one is detached and disposed, so
                // calling this again swaps handlers; the old handler's OnUpdate is removed first,
                // keeping its late updates out of LastImage.
                var newHandler = participantStaticImageDownloadManager.RegisterParticipant(ParticipantId);

                DetachStaticImageHandle();

                StaticImageHandler = newHandler;
                newHandler.OnUpdate += StaticImageHandler_OnUpdate;
            }
        }

        /// <summary>
        /// デフォルト画像ハンドラーの解除
        /// </summary>
        private void DetachStaticImageHandle()
        {
            lock (lockObj)
            {
                if (StaticImageHandler != null)
                {
                    // Unsubscribing before Dispose means anything the handler raises while
                    // disposing no longer reaches this object.
                    StaticImageHandler.OnUpdate -= StaticImageHandler_OnUpdate;
                    StaticImageHandler.Dispose();
                    StaticImageHandler = null;
                }
            }
        }

        /// <summary>
        /// レンダーのセット
        /// </summary>
        /// <param name="renderer">renderのデータ</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void AttachRenderer(IVideoRenderer renderer)
        {
            if (renderer == null)
            {
                throw new ArgumentNullException("renderer is null.");
            }

            lock (lockObj)
            {
                // Removing and then adding means attaching the same renderer twice still leaves
                // one subscription per event, and a replaced renderer stops feeding frames here.
                if (VideoRenderer != null)
                {
                    RemoveVideoRendererEventHandlers(VideoRenderer);
                }

                VideoRenderer = renderer;

                AddVideoRendererEventHandlers(VideoRenderer);
            }
        }
        /// <summary>
        /// VideoRendererのイベントハンドラを追加
        /// </summary>
        /// <param name="videoRenderer"></param>
        private void AddVideoRendererEventHandlers(IVideoRenderer videoRenderer)
        {
            videoRenderer.RenderEvent += VideoRenderer_RenderEvent;
            videoRenderer.DisposeEvent += VideoRenderer_DisposeEvent;
        }
        /// <summary>
        /// VideoRendererのイベントハンドラを削除
        /// </summary>
        /// <param name="videoRenderer"></param>
        private void RemoveVideoRendererEventHandlers(IVideoRenderer videoRenderer)
        {
            videoRenderer.RenderEvent -= VideoRenderer_RenderEvent;
            videoRenderer.DisposeEvent -= VideoRenderer_DisposeEvent;
        }

        /// <summary>
        /// レンダーが処理されたときのイベント
        /// </summary>
        private void VideoRenderer_RenderEvent()
        {
            // Whatever thread raises the event, BeginInvoke queues the work on the UI dispatcher
            // and returns at once. VideoRenderer is read when the queued work runs, so the frame
            // comes from whichever renderer is attached then, or from none.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                lock (lockObj)
                {
                    if (VideoRenderer != null)
                    {
                        // UIスレッドから呼ぶ
                        LastImage = VideoRenderer.getVideoFrame();
                    }

                    // The static-image handler is told about every rendered frame even when no
                    // renderer is attached any more, and Render is raised in every case while the
                    // lock is still held.
                    if (StaticImageHandler != null)
                    {
                        StaticImageHandler.NotifyVideoFrameRendered();
                    }

                    RaiseRender();
                }
            }));
        }

        /// <summary>
        /// レンダー破棄時のイベント
        /// </summary>
        private void VideoRenderer_DisposeEvent()
        {
            // The snapshot is taken when the event fires, before the queued callback runs, so the
            // later comparison can tell this renderer apart from one attached after it.
            IVideoRenderer disposedRenderer;
            lock (lockObj)
            {
                disposedRenderer = VideoRenderer;
            }
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                lock (lockObj)
                {
                    // Clears the renderer only if it is still the one that was current when the
                    // dispose event fired. A renderer attached in the meantime is left in place.
                    if (VideoRenderer != null && VideoRenderer == disposedRenderer)
                    {
                        RemoveVideoRendererEventHandlers(VideoRenderer);
                        VideoRenderer = null;
                    }
                }
            }));
        }

        /// <summary>
        /// 静的画像が入ってきたとき
        /// </summary>
        /// <param name="image">静的画像</param>
        private void StaticImageHandler_OnUpdate(System.Windows.Media.Imaging.BitmapImage image)
        {
            // There is no dispatcher hop here: LastImage is set and Render raised on whatever
            // thread the handler raises OnUpdate from.
            lock (lockObj)
            {
                LastImage = image;
                RaiseRender();
            }
        }

        /// <summary>
        /// 画面の再描画
        /// </summary>
        private void RaiseRender()
        {
            // Render is optional; with no callback set, image changes are visible only through
            // GetImage. Both callers hold lockObj while this runs.
            if (Render != null)
            {
                Render();
            }
        }
    }
}
