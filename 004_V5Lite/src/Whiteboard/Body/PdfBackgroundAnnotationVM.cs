/*
 * Shows a PDF page as a whiteboard background by asking an ImageFromPdfGenerator for images that
 * match the page's clip point, scale and fit ratio. Changes to those values run Refresh while the
 * backgrounds report a PDF. The page becoming current, a new path, or a change of the
 * display-scale flag run RefreshByMyself instead, which uses a ratio computed from this
 * background's own size. Both paths go through Prepare, which creates the generator for the
 * current path when it is first needed. The generator returns images through OnGenerated, which
 * updates ChangingInfo and then BackgroundImage.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using V5LiteCommon;
using V5LiteCommon.Extensions;
using V5Lite.Models;
namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// Result of the generator's GetChangingInfo for a requested view, exposed through the
    /// ChangingInfo property.
    /// </summary>
    public struct ChangingInfo
    {
        public double ScaleRatio { get; set; }
        public Point ActualOffset { get; set; }
    }

    /// <summary>
    /// The view parameters an image is generated for: clip point, scale and fit ratio.
    /// </summary>
    public struct ImageGenerateInfo
    {
        public Point ClipPoint;
        public double Scale;
        public double RatioOfUniformFitSizeToOriginalSize;

        public ImageGenerateInfo(Point clipPoint, double scale, double ratioOfUniformFitSizeToOriginalSize)
        {
            this.ClipPoint = clipPoint;
            this.Scale = scale;
            this.RatioOfUniformFitSizeToOriginalSize = ratioOfUniformFitSizeToOriginalSize;
        }
    }

    /// <summary>
    /// Pdf背景オブジェクト専用のviewModelクラス。
    /// </summary>
    public class PdfBackgroundAnnotationVM : ABackgroundAnnotationVM
    {
        #region Member variables

        private ChangingInfo changingInfo;
        private WBViewHelper wbViewHelper;
        private ImageFromPdfGenerator imageGenerator;
        /// <summary>
        /// Keeps Prepare from subscribing to the display-scale flag more than once across several
        /// generators.
        /// </summary>
        private bool displayScaleSubscribed = false;
        #endregion

        #region Public properties

        public ChangingInfo ChangingInfo
        {
            get { return this.changingInfo; }
            set { SetProperty(ref this.changingInfo, value); }
        }

        #endregion

        #region Private properties

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        private ReadOnlyReactiveProperty<Point> OriginalClipPoint { get; set; }
        private ReadOnlyReactiveProperty<double> OriginalScale { get; set; }
        private ReadOnlyReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; set; }
        private ReadOnlyReactiveProperty<bool> NeedsToPrepare { get; set; }
        private ReadOnlyReactiveProperty<bool> ConvertWBPDFToMonitorScaledBMPForMyself { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// PdfBackgroundAnnotationVM のインスタンスを生成します。
        /// </summary>
        public PdfBackgroundAnnotationVM(UseType useType, string pageId, Size size, WBViewHelper wbViewHelper, WBPageVM wbPageVM,
                                         Backgrounds backgrounds, ReadOnlyReactiveProperty<bool> convertWBPDFToMonitorScaledBMPForMyself) : base(useType, pageId, size)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] PdfBackgroundAnnotationVM.PdfBackgroundAnnotationVM()");

            this.wbViewHelper = wbViewHelper;
            this.ChangingInfo = new ChangingInfo { ScaleRatio = 1, ActualOffset = new Point(0, 0) };

            // Read-only copies owned by this instance; RefreshChangingInfo and RefreshByMyself
            // read their current values.
            this.OriginalClipPoint = wbPageVM.OriginalClipPoint.ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            this.OriginalScale = wbPageVM.OriginalScale.ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            this.RatioOfUniformFitSizeToOriginalSize = wbPageVM.RatioOfUniformFitSizeToOriginalSize.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            // IsPdf values are filtered to true, so nothing runs until the backgrounds first
            // report a PDF, and later false values leave the last combination in place. A ratio of
            // zero or less is dropped, so the previous positive ratio keeps being used.
            backgrounds.IsPdf.Where(x => x).CombineLatest(this.OriginalClipPoint, this.OriginalScale, this.RatioOfUniformFitSizeToOriginalSize.Where(x=>x>0),
                (a,b,c,d)=> new ImageGenerateInfo(b,c,d)).Subscribe(Refresh).AddTo(this.Disposable);

            // 使用されているWB-PDF背景のみ更新する
            this.NeedsToPrepare = backgrounds.IsPdf.Where(x => x).CombineLatest(wbPageVM.NeedsToPrepare, (a, b) => b).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            // Each true value calls OnChangeToCurrentPage; values arrive only after IsPdf has been
            // true once.
            this.NeedsToPrepare.Where(x => x).Subscribe(_ => OnChangeToCurrentPage()).AddTo(this.Disposable);

            this.ConvertWBPDFToMonitorScaledBMPForMyself = convertWBPDFToMonitorScaledBMPForMyself.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] PdfBackgroundAnnotationVM.PdfBackgroundAnnotationVM()");
        }

        #endregion
        #region IDisposable

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.Disposable.Dispose();

                // Detached before disposal so the generator's callback no longer reaches this
                // instance.
                if (this.imageGenerator != null)
                {
                    this.imageGenerator.OnGenerated -= OnGenerated;
                    this.imageGenerator.Dispose();
                    this.imageGenerator = null;
                }

                if (this.wbViewHelper != null)
                {
                    this.wbViewHelper = null;
                }
            }

            base.Dispose(diposing);
        }

        #endregion

        #region Protected methods

        protected override void ChangePathCore()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] PdfBackgroundAnnotationVM.ChangePathCore() type:{0}, pageId:{1}", UseType, this.PageId);

            if (this.IsDisposed)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Path))
            {
                Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] PdfBackgroundAnnotationVM.ChangePathCore1()");
                return;
            }

            // A new path releases the generator of the previous PDF and its image, so the new
            // PDF is loaded.
            if (this.imageGenerator != null)
            {
                this.imageGenerator.OnGenerated -= OnGenerated;
                this.imageGenerator.Dispose();
                this.imageGenerator = null;
                this.BackgroundImage = null;
            }

            // NeedsToPrepare stays false until IsPdf has been true and the page has reported a
            // value; a path set earlier then waits for OnChangeToCurrentPage, which finds no image
            // and generates one.
            if (this.NeedsToPrepare.Value)
            {
                this.RefreshByMyself();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] PdfBackgroundAnnotationVM.ChangePathCore()");
        }

        #endregion

        #region Private methods

        private void Refresh(ImageGenerateInfo imageGenerateInfo)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (this.Prepare() == false)
            {
                return;
            }

            // ChangingInfo is recomputed from the mirrored properties before the new image is
            // requested.
            this.RefreshChangingInfo();

            this.imageGenerator.Generate(imageGenerateInfo);
        }

        private void RefreshByMyself()
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (this.Prepare() == false)
            {
                return;
            }

            // 現在のWB-PDFを表示する場合のイメージを生成する
            double ratioOfUniformFitSizeToOriginalSize = wbViewHelper.Coordinate.GetRatioOfUniformFitSizeToOriginalSize(this.Size);

            // The ratio comes from the helper's coordinate for this background's Size rather than
            // from the page's ratio property, so an image can be made without the Refresh stream
            // having fired.
            var imageGenerateInfo = new ImageGenerateInfo(
                this.OriginalClipPoint.Value,
                this.OriginalScale.Value, ratioOfUniformFitSizeToOriginalSize);

            this.imageGenerator.Generate(imageGenerateInfo);
        }

        private void OnChangeToCurrentPage()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] PdfBackgroundAnnotationVM.OnChangeToCurrentPage()");

            if (this.IsDisposed)
            {
                return;
            }

            // Generates only while no image is held, as after a path change clears it, so a page
            // that becomes current again keeps its existing image.
            if (this.BackgroundImage == null)
            {
                this.RefreshByMyself();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] PdfBackgroundAnnotationVM.OnChangeToCurrentPage()");
        }

        /// <summary>
        /// Creates the generator lazily, once per path, when a path is set. It returns false while
        /// there is no path or the generator cannot be created.
        /// </summary>
        private bool Prepare()
        {
            if (this.IsDisposed)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Path))
            {
                return false;
            }

            if (this.imageGenerator != null)
            {
                return true;
            }

            // Create can return null; Prepare then returns false, and every later call tries
            // Create again.
            this.imageGenerator = ImageFromPdfGenerator.Create(this.Path, this.Size, 300, this.OnGenerated);

            if(this.imageGenerator != null)
            {
                // The display scale is GetDisplayScaleWithMax while the flag is true, otherwise 1.
                this.imageGenerator.SetDisplayScale(ConvertWBPDFToMonitorScaledBMPForMyself.Value ? WBViewHelper.GetDisplayScaleWithMax() : 1);
            }

            // キャプチャ共有開始した時は、モニタサイズに合わせた背景に更新する
            // Subscribed once; a generator made again for a new path is served by the same one.
            if (!this.displayScaleSubscribed)
            {
                this.displayScaleSubscribed = true;
                // The read-only property replays its current value on subscribe. The first
                // successful Prepare therefore sets the scale again and runs RefreshByMyself once
                // right away, and later flag changes regenerate the image at the new scale.
                ConvertWBPDFToMonitorScaledBMPForMyself.Subscribe((convertWBPDFToMonitorScaledBMPForMyself) =>
                {
                    if (this.imageGenerator == null)
                    {
                        return;
                    }

                    this.imageGenerator.SetDisplayScale(convertWBPDFToMonitorScaledBMPForMyself ? WBViewHelper.GetDisplayScaleWithMax() : 1);

                    RefreshByMyself();
                }
                ).AddTo(this.Disposable);
            }

            if (this.imageGenerator == null)
            {
                return false;
            }

            return true;
        }

        private void OnGenerated(System.Windows.Media.ImageSource imageSource)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Results are dropped while no generator is held, such as after Dispose or between a
            // path change and the next Prepare.
            if (this.imageGenerator == null)
            {
                return;
            }

            // ChangingInfo is updated for the view parameters that are current when the image
            // arrives, before the image is assigned.
            RefreshChangingInfo();

            this.BackgroundImage = imageSource;
        }

        private void RefreshChangingInfo()
        {
            if (this.IsDisposed)
            {
                return;
            }
            var imageGenerateInfo = new ImageGenerateInfo(this.OriginalClipPoint.Value,
                this.OriginalScale.Value, this.RatioOfUniformFitSizeToOriginalSize.Value);

            // Needs a generator; each caller reaches this only after Prepare succeeded, or after
            // OnGenerated has checked that the generator is not null.
            this.ChangingInfo = this.imageGenerator.GetChangingInfo(imageGenerateInfo);
        }

        #endregion
    }
}
