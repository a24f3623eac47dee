/*
 * View model for a whiteboard page preview built on a page editor from the whiteboard CLI. The
 * constructor reads the editor's page size, works out the scale and fitted size for the given
 * preview viewport, and builds Backgrounds and a DrawCanvasVM from the editor's background canvas
 * and canvas. Dispose() disposes both and drops the editor reference; the finalizer path releases
 * nothing.
 */
using System;
using System.Windows;
using V5Lite.Whiteboard.Body;
using V5LiteCommon.Extensions;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard
{
    public class SimpleWBPageVM : BindableBase, IDisposable
    {
        private Size originalSize;
        private Size actualSize;
        private double actualScale;
        private UseType useType;

        private libvm5wbWrapper.PageEditorCli pageEditorCli;
        private AnnotationVMFactory annotationVMFactory;

        /// <summary>
        /// ホワイトボードCLIで使用しているサイズ
        /// </summary>
        public Size OriginalSize
        {
            get { return this.originalSize; }
            set { this.SetProperty(ref this.originalSize, value); }
        }

        /// <summary>
        /// プレビュー画面のビューポートサイズ
        /// </summary>
        public Size ActualSize
        {
            get { return this.actualSize; }
            set { this.SetProperty(ref this.actualSize, value); }
        }

        /// <summary>
        /// プレビュー画面のビューポートサイズがCLIで使用しているサイズを基準にどのくらい拡大縮小されているか
        /// </summary>
        public double ActualScale
        {
            get { return this.actualScale; }
            set { this.SetProperty(ref this.actualScale, value); }
        }

        public Backgrounds Backgrounds { get; private set; }

        public DrawCanvasVM CanvasVM { get; private set; }

        public SimpleWBPageVM(UseType useType, libvm5wbWrapper.PageEditorCli pageEditorCli, Size previewViewSize)
        {
            Logging.Instance.Log(VM5Logging.Level.Func, "[In] SimpleWBPageVM.SimpleWBPageVM()");
            Logging.Instance.Log(VM5Logging.Level.Func, " SimpleWBPageVM.SimpleWBPageVM() type:{0}, pageId:{1}", useType, pageEditorCli.ID);

            this.useType = useType;
            this.pageEditorCli = pageEditorCli;
            this.annotationVMFactory = new AnnotationVMFactory();

            // Set first, since ActualScale and ActualSize are both derived from it.
            this.OriginalSize = this.pageEditorCli.Size;
            // Uses the editor's page size and the preview viewport passed to the constructor;
            // neither is read again later.
            this.ActualScale = WBHelper.GetUniformRate(this.OriginalSize, previewViewSize);
            this.ActualSize = WBHelper.GetUniformViewSize(this.OriginalSize, previewViewSize);  // UniformRateのプレビュー版

            // Given both the editor's page size and the fitted preview size.
            this.Backgrounds = new Backgrounds(
                this.useType,
                pageEditorCli.ID,
                this.pageEditorCli.BackgroundCanvas,
                this.pageEditorCli.Size,
                this.ActualSize
            );

            this.CanvasVM = new DrawCanvasVM(this.pageEditorCli.Canvas, this.annotationVMFactory, true);

            Logging.Instance.Log(VM5Logging.Level.Func, "[Out] SimpleWBPageVM.SimpleWBPageVM()");
        }

        ~SimpleWBPageVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Only the reference is dropped here; the editor itself is not disposed.
                this.pageEditorCli = null;

                if(this.Backgrounds != null)
                {
                    this.Backgrounds.Dispose();
                }

                if(this.CanvasVM != null)
                {
                    this.CanvasVM.Dispose();
                }
            }
        }
    }
}
