/*
 * Provides a page background image rendered from a PDF, for the Legacy use type. Rendering is
 * driven by NeedsToPrepare, which turns true once the backgrounds report a PDF and the caller's
 * needsToPrepare flag is true. Each true value of NeedsToPrepare renders unless an image exists;
 * ChangePathCore releases the loaded document and image for a new path and renders again if
 * preparation is needed now. Prepare loads the PDF lazily and, on its first success, subscribes to
 * the uniform view size, so each size change sets imageSize and forces a new render.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows;
using V5Lite.Whiteboard.Body;
using V5LiteCommon.Util;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public class LegacyPdfBackgroundAnnotationVM : ABackgroundAnnotationVM
    {
        /// <summary>
        /// Size the bitmap is rendered at, set from UniformPageViewSize once Prepare first
        /// succeeds.
        /// </summary>
        private Size imageSize;
        private PdfDocument pdfDocument = null;
        /// <summary>
        /// Ensures only one size subscription across documents loaded for later paths.
        /// </summary>
        private bool sizeSubscribed = false;
        private ReadOnlyReactiveProperty<bool> NeedsToPrepare { get; set; }
        private ReadOnlyReactiveProperty<Size> UniformPageViewSize { get; set; }
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        #region Constructor, Destructor

        public LegacyPdfBackgroundAnnotationVM(string pageId, Size size, ReadOnlyReactiveProperty<Size> uniformPageViewSize, ReadOnlyReactiveProperty<bool> needsToPrepare, Backgrounds backgrounds)
            : base(UseType.Legacy, pageId, size)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] LegacyPdfBackgroundAnnotationVM.LegacyPdfBackgroundAnnotationVM()");

            // Only true values of IsPdf pass, so nothing is emitted until the backgrounds report a
            // PDF; after that the latest IsPdf value is true and the result follows
            // needsToPrepare.
            this.NeedsToPrepare = backgrounds.IsPdf.Where(x => x).CombineLatest(needsToPrepare, (a, b) => (a && b)).ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            // Each time preparation becomes needed, the page is rendered if it has no image yet.
            this.NeedsToPrepare.Where(x => x).Subscribe(_ => this.OnChangeToCurrentPage()).AddTo(this.Disposable);
            this.UniformPageViewSize = uniformPageViewSize.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] LegacyPdfBackgroundAnnotationVM.LegacyPdfBackgroundAnnotationVM()");
        }

        /// <summary>
        /// Releases the document and ends the size and NeedsToPrepare subscriptions before the base
        /// class disposes.
        /// </summary>
        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.pdfDocument != null)
                {
                    this.pdfDocument.Dispose();
                    this.pdfDocument = null;
                }

                this.Disposable.Dispose();
            }

            base.Dispose(diposing);
        }

        #endregion Constructor, Destructor

        protected override void ChangePathCore()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] LegacyPdfBackgroundAnnotationVM.ChangePathCore()");

            if (IsDisposed) { return; }

            if (string.IsNullOrEmpty(this.Path))
            {
                Logging.Instance.Log(VM5Logging.Level.Func, "[Out] LegacyPdfBackgroundAnnotationVM.ChangePathCore1()");
                return;
            }

            // A new path releases the loaded document and its image so the new PDF is loaded.
            if (this.pdfDocument != null)
            {
                this.pdfDocument.Dispose();
                this.pdfDocument = null;
                this.BackgroundImage = null;
            }

            // When preparation is not needed now, the new PDF is loaded later, on the next true
            // value of NeedsToPrepare.
            if (this.NeedsToPrepare.Value)
            {
                this.Refresh(false);
            }

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] LegacyPdfBackgroundAnnotationVM.ChangePathCore()");
        }

        private void Refresh(bool force)
        {
            if (IsDisposed) { return; }
            // Renders when force is true or when no image exists yet; with force false and an
            // image set, nothing happens.
            if (!(!force && (this.BackgroundImage != null)))
            {
                if (this.Prepare())
                {
                    // Rendering is queued on the UI dispatcher, so BackgroundImage is set on the
                    // UI thread and disposal between queueing and running is checked again. The
                    // document is taken now, as a path change may release it before this runs.
                    var document = this.pdfDocument;
                    Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                    {
                        if (IsDisposed) { return; }
                        this.BackgroundImage = await document.GetBitmapSourceAsync(this.imageSize);
                    }));
                }
            }
        }

        private void OnChangeToCurrentPage()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] LegacyPdfBackgroundAnnotationVM.OnChangeToCurrentPage()");

            if (IsDisposed) { return; }

            this.Refresh(false);

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] LegacyPdfBackgroundAnnotationVM.OnChangeToCurrentPage()");
        }

        /// <summary>
        /// Loads the PDF once per path and reuses it on later calls; returns false for an empty path, a
        /// failed load or a disposed instance, leaving pdfDocument null so a later call can try
        /// again.
        /// </summary>
        private bool Prepare()
        {
            if (IsDisposed) { return false; }

            if (string.IsNullOrEmpty(this.Path)) { return false; }

            if (this.pdfDocument != null) { return true; }

            this.pdfDocument = new PdfDocument(Logging.Instance);

            if (!this.pdfDocument.Load(this.Path))
            {
                Logging.Instance.Log(VM5Logging.Level.Error, "[out] LegacyPdfBackgroundAnnotationVM.ChangePathCore2() PdfDocument.Load() path:{0}", this.Path);
                // Clearing the failed document makes the next Prepare call load it again.
                this.pdfDocument = null;
                return false;
            }

            if (!this.sizeSubscribed)
            {
                this.sizeSubscribed = true;
                // Subscribing delivers the current size at once, so imageSize is set and a render
                // queued before Prepare returns.
                this.UniformPageViewSize.Subscribe(x =>
                {
                    this.imageSize = x;
                    this.Refresh(true);

                }).AddTo(this.Disposable);
            }

            return true;
        }
    }
}
