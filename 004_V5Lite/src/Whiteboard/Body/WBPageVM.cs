/*
 * Wraps one engine page editor as the view-model tree for normal page display. The constructor
 * copies the engine's size, scale and scroll position into reactive properties and hooks the
 * engine's scale and transform events to keep them current. It then builds the child view models,
 * each of which receives this page. NeedsToPrepare combines the model's current page editor and
 * page number with this page's number. Dispose unhooks the engine events first, then disposes
 * every child and the reactive properties.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// WBの1ページを通常表示するためのViewModel（一様表示、スクロールバー、背景、描画領域、小記用領域、互換用ページ）
    /// </summary>
    public class WBPageVM : INormalWBPageVM, IDisposable
    {
        public UniformPageViewVM UniformPageViewVM { get; private set; }
        public PageContentVM PageContentVM { get; private set; }
        public UniformPageScrollBarVM HorizontalScrollBarVM { get; private set; }
        public UniformPageScrollBarVM VerticalScrollBarVM { get; private set; }
        public Backgrounds Backgrounds { get; private set; }
        public DrawCanvasVM CanvasVM { get; private set; }
        public DrawCanvasVM TempCanvasVM { get; private set; }
        public OverlayCanvasVM OverlayCanvasVM { get; private set; }
        public OverlayCanvasVM TempOverlayCanvasVM { get; private set; }
        public LegacyWBPageVM LegacyWBPageVM { get; private set; }

        /// <summary>
        /// ページ番号（0始まり）
        /// </summary>
        public ReactiveProperty<int> No { get; private set; }

        /// <summary>
        /// 元のサイズ
        /// </summary>
        public ReactiveProperty<Size> OriginalSize { get; private set; }

        /// <summary>
        /// 元のスケール情報（エンジンの拡大率）
        /// </summary>
        public ReactiveProperty<double> OriginalScale { get; private set; }

        /// <summary>
        /// 表示している左上の位置（元座標）
        /// </summary>
        public ReactiveProperty<Point> OriginalClipPoint { get; private set; }

        /// <summary>
        /// 一様フィット表示のための元サイズに対する倍率
        /// </summary>
        public ReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; private set; }

        /// <summary>
        /// 表示原本ページの準備の可否
        /// </summary>
        public ReadOnlyReactiveProperty<bool> NeedsToPrepare { get; private set; }

        /// <summary>
        /// Cleared on Dispose, so a second Dispose skips the unhook.
        /// </summary>
        private PageEditorCli pageEditorCli;
        private WhiteboardModel whiteboardModel;

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public WBPageVM(UseType useType, int no, PageEditorCli pageEditorCli, WBViewHelper wbViewHelper, WhiteboardModel whiteboardModel)
        {
            Logging.Instance.Log(Logging.Level.Trace, "[In] WBPageVM.WBPageVM() no:{0}", no);

            this.pageEditorCli = pageEditorCli;
            this.whiteboardModel = whiteboardModel;

            No = new ReactiveProperty<int>(no).AddTo(Disposable);
            OriginalSize = new ReactiveProperty<Size>(pageEditorCli.Size).AddTo(Disposable);
            OriginalScale = new ReactiveProperty<double>(pageEditorCli.Scale).AddTo(Disposable);
            // エンジンのLocationはビュー内のページ原点の位置なので、表示左上のページ座標はその反対
            OriginalClipPoint = new ReactiveProperty<Point>(new Point(-pageEditorCli.Location.X, -pageEditorCli.Location.Y)).AddTo(Disposable);
            RatioOfUniformFitSizeToOriginalSize = new ReactiveProperty<double>(wbViewHelper.Coordinate.GetRatioOfUniformFitSizeToOriginalSize(pageEditorCli.Size)).AddTo(Disposable);
            // True while a current page editor exists and this page's number is at or below the
            // current page: with current page 3, page 2 gives true and page 5 gives false.
            // CombineLatest emits nothing until all three sources have produced a value.
            NeedsToPrepare = whiteboardModel.CurrentPageEditorCli
                .CombineLatest(whiteboardModel.CurrentPageNo, No, (a, b, c) => a != null && c <= b)
                .ToReadOnlyReactiveProperty()
                .AddTo(Disposable);

            // エンジンの拡大率・表示位置の変化を反映
            pageEditorCli.OnChangeScale += OnChangeScale;
            pageEditorCli.OnChangeTransform += OnChangeTransform;

            // Built after the properties above, since each child is handed this page.
            UniformPageViewVM = new UniformPageViewVM(this);
            PageContentVM = new PageContentVM(this);
            // Each scroll bar is given a selector that picks its axis from a Point.
            HorizontalScrollBarVM = new UniformPageScrollBarVM(this, p => p.X);
            VerticalScrollBarVM = new UniformPageScrollBarVM(this, p => p.Y);
            Backgrounds = new Backgrounds(useType, pageEditorCli.ID, pageEditorCli.BackgroundCanvas, pageEditorCli.Size, wbViewHelper, this, whiteboardModel.ConvertWBPDFToMonitorScaledBMPForMyself);
            // One factory is shared by both drawing canvases.
            var annotationVMFactory = new EditableAnnotationVMFactory(this, wbViewHelper);
            CanvasVM = new DrawCanvasVM(pageEditorCli.Canvas, annotationVMFactory);
            TempCanvasVM = new DrawCanvasVM(pageEditorCli.TempCanvas, annotationVMFactory);
            OverlayCanvasVM = new OverlayCanvasVM(pageEditorCli.OverlayCanvas, this);
            TempOverlayCanvasVM = new OverlayCanvasVM(pageEditorCli.OverlayTempCanvas, this);
            LegacyWBPageVM = new LegacyWBPageVM(no, pageEditorCli, whiteboardModel);

            Logging.Instance.Log(Logging.Level.Trace, "[Out] WBPageVM.WBPageVM()");
        }

        ~WBPageVM()
        {
            // Finalization passes false, which releases nothing.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Events are removed before the children are disposed, so engine callbacks no
                // longer reach this page.
                if (pageEditorCli != null)
                {
                    pageEditorCli.OnChangeScale -= OnChangeScale;
                    pageEditorCli.OnChangeTransform -= OnChangeTransform;
                    pageEditorCli = null;
                }
                UniformPageViewVM?.Dispose();
                PageContentVM?.Dispose();
                HorizontalScrollBarVM?.Dispose();
                VerticalScrollBarVM?.Dispose();
                Backgrounds?.Dispose();
                CanvasVM?.Dispose();
                TempCanvasVM?.Dispose();
                OverlayCanvasVM?.Dispose();
                TempOverlayCanvasVM?.Dispose();
                LegacyWBPageVM?.Dispose();
                // Disposing the composite ends every AddTo-registered property, including
                // NeedsToPrepare's subscription.
                Disposable.Dispose();
            }
        }

        public bool IsEmpty()
        {
            // Unconditionally false for this page type.
            return false;
        }

        public void ChangeRatioOfUniformFitSizeToOriginalSize(double ratio)
        {
            // ReactiveProperty by default notifies only when the value differs, so setting the
            // same ratio again triggers nothing.
            RatioOfUniformFitSizeToOriginalSize.Value = ratio;
        }

        private void OnChangeScale(double scale)
        {
            // Read null-conditionally because Dispose clears the field.
            var pageId = pageEditorCli?.ID;
            OriginalScale.Value = scale;
            // 表示中ページであればズーム段階も合わせる
            whiteboardModel.SetRate(scale, pageId);
        }

        private void OnChangeTransform(Point point)
        {
            // Same negation as in the constructor: engine location (-120,-40) gives clip point
            // (120,40).
            OriginalClipPoint.Value = new Point(-point.X, -point.Y);
        }
    }
}
