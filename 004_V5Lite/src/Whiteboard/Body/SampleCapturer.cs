/*
 * Streams images of one WPF element as an external-application share while this client is the
 * sharer. When the document view model signals sharing with the legacy side, ShareExApplication is
 * called. When the sharing feature reports that the share has started, a DispatcherTimer starts,
 * and each tick renders the element and hands the bitmap to PutShareImage. Ticks send nothing
 * unless IsShareExApplicationSelf is true, and an Unshared event for the external-application type
 * stops the timer. Stop ends the share only when this client owns it.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using V5Lite.Models;
using V5LiteCommon;
using V5LiteCommon.Extensions;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 指定したコントロールのキャプチャ情報を送信するクラス。
    /// </summary>
    public class SampleCapturer : IDisposable
    {
        #region Member variables

        private FrameworkElement target = null;
        /// <summary>
        /// Created once in the constructor and never replaced; StartCapture and StopCapture only
        /// start and stop it.
        /// </summary>
        private DispatcherTimer captureTimer = null;

        #endregion

        #region Private properties

        private RXLibVM5 RXLibVM5 { get; set; }
        private FrameworkElement Target
        {
            get =>
                this.target;
            set =>
                this.target = value;
        }

        #endregion

        #region Private properties

        private ReadOnlyReactiveProperty<bool> CanPutImage { get; set; }

        #endregion

        #region Private properties

        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        #endregion
        /// <summary>
        /// SampleCapturer のインスタンスを生成します。
        /// </summary>
        public SampleCapturer(RXLibVM5 rxLibVM5, FrameworkElement target, int captureIntervalMSec, WBDocumentVM wbDocumentVM)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] SampleCapturer.SampleCapturer()");

            this.RXLibVM5 = rxLibVM5;
            this.Target = target;

            // A DispatcherTimer raises Tick on the dispatcher of the thread that creates it, so
            // captures run on that thread.
            this.captureTimer = new System.Windows.Threading.DispatcherTimer();
            // With a captureIntervalMSec of 200, the element is captured about five times a second
            // while the timer runs.
            this.captureTimer.Interval = TimeSpan.FromMilliseconds(captureIntervalMSec);
            this.captureTimer.Tick += this.TickTimer;

            // wbとレガシーのシェアリングが変わった時に、外部アプリケーションｔシェアを開始または終了する。
            wbDocumentVM.OnStartSharingWithLegacy += () =>
            {
                this.Start();
            };
            wbDocumentVM.OnStopSharingWithLegacy += () =>
            {
                this.Stop();
            };

            // RXLibVM5.SharingFeature.ShareExApplication()後にSharingFeature.ShareExApplicationStarted()が呼ばれる。
            this.RXLibVM5.SharingFeature.ShareExApplicationStarted += () =>
            {
                // The timer starts here rather than in Start, so no tick runs before the sharing
                // feature reports the share as started.
                this.StartCapture();
            };

            // Follows whether this client is the current external-application sharer; owned by
            // Disposable.
            this.CanPutImage = rxLibVM5.SharingFeature.IsShareExApplicationSelf.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            this.RXLibVM5.SharingFeature.Unshared += (sharingType) =>
            {
                // When another sharing type ends, the timer keeps running.
                if (sharingType == SharingFeatureBase.SharingType.ExApplication)
                {
                    this.StopCapture();
                }
            };

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] SampleCapturer.SampleCapturer()");
        }

        #region IDisposable

        ~SampleCapturer()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();
                // Stop reads the sharing feature's own property rather than CanPutImage, so it
                // still works after Disposable has released CanPutImage.
                this.Stop();
            }
        }

        #endregion

        /// <summary>
        /// 画像の送信を開始する。
        /// </summary>
        private void Start()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] SampleCapturer.Start()");

            this.RXLibVM5.SharingFeature.ShareExApplication(new System.Drawing.Size(4, 4));

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] SampleCapturer.Start()");
        }

        /// <summary>
        /// 画像の送信を終了する。
        /// </summary>
        public void Stop()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] SampleCapturer.Stop()");

            if (this.RXLibVM5.SharingFeature.IsShareExApplicationSelf.Value)
            {
                this.RXLibVM5.SharingFeature.Unshare();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] SampleCapturer.Stop()");
        }

        /// <summary>
        /// タイマの起動を開始する。
        /// </summary>
        private void StartCapture()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] SampleCapturer.StartCapturing()");

            if (this.captureTimer != null)
            {
                this.captureTimer.Start();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] SampleCapturer.StartCapturing()");
        }

        /// <summary>
        /// タイマの起動を終了する。
        /// </summary>
        private void StopCapture()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] SampleCapturer.StopCapturing()");

            if (this.captureTimer != null)
            {
                if (this.captureTimer.IsEnabled)
                {
                    this.captureTimer.Stop();
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] SampleCapturer.StopCapturing()");
        }

        /// <summary>
        /// 対象コントロールに対するキャプチャを定期的に実施します。
        /// </summary>
        private void TickTimer(object sender, EventArgs e)
        {
            // A tick while this client is not the sharer sends nothing, but the timer keeps
            // running.
            if (this.CanPutImage.Value)
            {
                var bitmap = this.Capture();

                // A failed capture skips only this tick.
                if (bitmap != null)
                {
                    this.RXLibVM5.SharingFeature.PutShareImage(bitmap);
                }
            }
        }

        /// <summary>
        /// キャプチャを実施する。
        /// </summary>
        private RenderTargetBitmap Capture()
        {
            if (this.Target == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warning, "  SampleCapturer Capture target is null");
                return null;
            }

            // Width and Height are NaN when they are not set explicitly, so only an element with a
            // fixed size is captured.
            if (double.IsNaN(this.Target.Width) || double.IsNaN(this.Target.Height))
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warning, "  SampleCapturer Capture target Width or Height is invarid");
                return null;
            }

            // A zero or negative actual size, as before layout, gives no bitmap.
            if ((this.Target.ActualWidth <= 0) || (this.Target.ActualHeight <= 0))
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warning, "  SampleCapturer Capture target ActualWidth or ActualHeight is invarid");
                return null;
            }

            RenderTargetBitmap bmp = null;

            try
            {
                // Any exception is logged with its type, the actual size and the stack trace, and
                // null is returned so the timer carries on.
                bmp = this.Target.ToBitmap(96, 96);
            }
            catch (Exception e)
            {
                bmp = null;

                Logging.Instance.Log(VM5LoggingBase.Level.Error, "  SampleCapturer.Capture() exception:{0}  width:{1} height:{2}", e.GetType(), this.Target.ActualWidth, this.Target.ActualHeight);
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "  {0}", e.StackTrace);
            }

            return bmp;
        }
    }
}
