/*
 * Renders a clipped region of a PDF into an image through a deferred, timer-driven step. Create
 * builds the generator and loads the file, and returns null if loading fails. Generate hands view
 * info to an EventSkipTimer set to the given interval. Its callback, DelayExecute, computes the
 * output size and clip rectangle, renders asynchronously, records the info it used and raises
 * OnGenerated. GetChangingInfo compares a newer view state with that recorded info, so a caller
 * can scale and shift the last image until a new one arrives.
 */
using System;
using System.Windows;
using System.Windows.Media;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// PDFから画像を生成
    /// </summary>
    public class ImageFromPdfGenerator : IDisposable
    {
        #region Properties/Fields

        /// <summary>
        /// Set as the first step of Dispose(true). Generate and DelayExecute check it so that no
        /// render starts once pdfDocument has been nulled.
        /// </summary>
        private bool disposed;

        private Size size;
        private PdfDocument pdfDocument;
        private EventSkipTimer<ImageGenerateInfo> timer;

        /// <summary>
        /// Info of the image last delivered. It is replaced only after a render completes, and
        /// GetChangingInfo measures against it.
        /// </summary>
        private ImageGenerateInfo generatedInfo;

        /// <summary>
        /// The constructor's callback is kept so that Dispose can unsubscribe exactly that handler
        /// from OnGenerated.
        /// </summary>
        private Action<ImageSource> onGenerated;
        public event Action<ImageSource> OnGenerated;

        #endregion

        #region Methods(Support)

        /// <summary>
        /// ファクトリー
        /// </summary>
        /// <param name="path">PDFのパス</param>
        /// <param name="size">サイズ</param>
        /// <param name="generateTimerMs">画像生成するタイミングの間隔</param>
        /// <param name="onGenerated">画像生成時に呼ばれるコールバック</param>
        /// <returns></returns>
        public static ImageFromPdfGenerator Create(string path, Size size, uint generateTimerMs, Action<ImageSource> onGenerated)
        {
            var generator = new ImageFromPdfGenerator(size, generateTimerMs, onGenerated);

            // A failed load disposes the half-built generator and returns null, so callers must
            // null-check the result.
            if (!generator.Load(path))
            {
                generator.Dispose();
                generator = null;
            }

            return generator;
        }

        /// <summary>
        /// Extra multiplier on the rendered pixel size, 1 until SetDisplayScale changes it.
        /// DelayExecute reads it when it runs, so only renders that start after the change use the
        /// new value.
        /// </summary>
        private double displayScale = 1;

        #endregion

        #region Methods(public)

        public ImageFromPdfGenerator(Size size, uint generateTimerMs, Action<ImageSource> onGenerated)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] ImageFromPdfGenerator.ImageFromPdfGenerator()");

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "ImageFromPdfGenerator({0}, {1})", size, generateTimerMs);

            this.size = size;
            this.onGenerated = onGenerated;

            if (onGenerated != null)
            {
                this.OnGenerated += onGenerated;
            }

            pdfDocument = new PdfDocument(Logging.Instance);
            timer = new EventSkipTimer<ImageGenerateInfo>(generateTimerMs, DelayExecute);
            generatedInfo = new ImageGenerateInfo(
                new Point(0, 0),
                1,
                0);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] ImageFromPdfGenerator.ImageFromPdfGenerator()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ImageFromPdfGenerator()
        {
            Dispose(false);
        }

        /// <summary>
        /// ディスポーサブルインターフェイス
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// ディスポーサブルな実装
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                disposed = true;

                if (this.onGenerated != null)
                {
                    this.OnGenerated -= this.onGenerated;
                }

                // The timer is stopped before the document is disposed and nulled. Any
                // DelayExecute that still starts returns early on the disposed flag.
                timer.Stop();

                pdfDocument.Dispose();
                pdfDocument = null;
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="path">PDFのパス</param>
        /// <returns></returns>
        public bool Load(string path)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[in] ImageFromPdfGenerator.Load() path:{0}", path);

            if (string.IsNullOrEmpty(path))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "[out] ImageFromPdfGenerator.Load1() path is null or empty");

                return false;
            }

            if (!pdfDocument.Load(path))
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Error, "[out] ImageFromPdfGenerator.Load2() Can't load path:{0}", path);

                return false;
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[out] ImageFromPdfGenerator.Load()");

            return true;
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="imageGenerateInfo">画像生成情報</param>
        public void Generate(ImageGenerateInfo imageGenerateInfo)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "ImageFromPdfGenerator#Generate");
            
            if (disposed)
            {
                return;
            }

            timer.Execute(imageGenerateInfo);
        }

        /// <summary>
        /// 画像変更情報を取得
        /// </summary>
        /// <param name="realWorldViewInfo"></param>
        /// <returns></returns>
        public ChangingInfo GetChangingInfo(ImageGenerateInfo realWorldViewInfo)
        {
            // The offset is the clip-point shift from the rendered image to the new view, negated
            // and converted to screen units by scale times fit ratio. Example: rendered clip
            // (10,0), new clip (30,0), scale 2, ratio 0.5 gives (20,0) times -1, which is (-20,0).
            // ScaleRatio is the new scale divided by the rendered scale.
            var actualOffset = realWorldViewInfo.ClipPoint.Subtract(generatedInfo.ClipPoint).Multiply(-realWorldViewInfo.Scale * realWorldViewInfo.RatioOfUniformFitSizeToOriginalSize);

            return new ChangingInfo()
            {
                ScaleRatio = realWorldViewInfo.Scale / generatedInfo.Scale,
                ActualOffset = actualOffset
            };
        }

        /// <summary>
        /// Display中のScale
        /// </summary>
        /// <param name="displayScale"></param>
        public void SetDisplayScale(double displayScale)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "ImageFromPdfGenerator#SetDisplayScale:{0}", displayScale);

            this.displayScale = displayScale;
        }

        #endregion

        #region Methods(private)

        /// <summary>
        /// 遅延実行
        /// </summary>
        /// <param name="info"></param>
        private async void DelayExecute(ImageGenerateInfo info)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "ImageFromPdfGenerator#DelayExecute");

            if (disposed)
            {
                return;
            }

            // Output pixel size is the base size times the fit ratio and display scale. For
            // example, 800×600 with ratio 0.5 and display scale 2 stays 800×600.
            var actualSize = size.Multiply(info.RatioOfUniformFitSizeToOriginalSize * displayScale);
            // Clip rectangle in page coordinates, which shrinks as scale grows. At scale 2, an
            // 800×600 base clips a 400×300 region starting at ClipPoint.
            var clipRect = new Rect(info.ClipPoint.X, info.ClipPoint.Y, size.Width / info.Scale, size.Height / info.Scale);
            var result = await pdfDocument.GetBitmapSourceAsync(actualSize, clipRect);

            // Updated only after the awaited render, so GetChangingInfo keeps comparing against
            // the image on screen until the new image is handed out.
            this.generatedInfo = info;
            if (this.OnGenerated != null)
            {
                this.OnGenerated(result);
            }
        }
        #endregion
    }
}
