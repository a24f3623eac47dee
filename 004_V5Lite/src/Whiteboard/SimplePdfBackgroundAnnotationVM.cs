/*
 * Renders a PDF page as a background image at a size fixed at construction. Each path change loads
 * the file into a reused PdfDocument and queues rendering on the UI dispatcher, at that size
 * multiplied by WBViewHelper.GetDisplayScaleWithMax(). Only a path change starts rendering, and
 * the size never changes after construction.
 */
using System;
using System.Windows;
using V5Lite.Whiteboard.Body;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public class SimplePdfBackgroundAnnotationVM : ABackgroundAnnotationVM
    {
        private Size imageSize;
        private PdfDocument pdfDocument = null;

        public SimplePdfBackgroundAnnotationVM(UseType useType, string pageId, Size size, Size uniformPageViewSize)
            : base(useType, pageId, size)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimplePdfBackgroundAnnotationVM.SimplePdfBackgroundAnnotationVM()");

            // Kept for every later path change; nothing here updates it.
            this.imageSize = uniformPageViewSize;

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimplePdfBackgroundAnnotationVM.SimplePdfBackgroundAnnotationVM()");
        }

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.pdfDocument != null)
                {
                    this.pdfDocument.Dispose();
                    this.pdfDocument = null;
                }
            }

            base.Dispose(diposing);
        }

        protected override void ChangePathCore()
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimplePdfBackgroundAnnotationVM.ChangePathCore() type:{0}, pageId:{1}",
                this.UseType, this.PageId);

            if (IsDisposed) { return; }

            if (string.IsNullOrEmpty(this.Path))
            {
                Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimplePdfBackgroundAnnotationVM.ChangePathCore1()");
                return;
            }

            // One document object serves every path; Load is called again for each new path.
            if (this.pdfDocument == null)
            {
                this.pdfDocument = new PdfDocument(Logging.Instance);
            }

            // A failed load logs the path and returns, leaving BackgroundImage as it was.
            if (!this.pdfDocument.Load(this.Path))
            {
                Logging.Instance.Log(VM5Logging.Level.Error, "[out] SimplePdfBackgroundAnnotationVM.ChangePathCore2() path:{0}", this.Path);
                return;
            }

            // Rendering runs later on the UI thread, so disposal is checked again inside the
            // queued work.
            Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                if (IsDisposed) { return; }

                this.BackgroundImage = await this.pdfDocument.GetBitmapSourceAsync(this.imageSize.Multiply(WBViewHelper.GetDisplayScaleWithMax()));

                Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimplePdfBackgroundAnnotationVM.ChangePathCore3()");
            }));

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimplePdfBackgroundAnnotationVM.ChangePathCore()");
        }
    }
}
