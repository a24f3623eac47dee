/*
 * Holds the view model for one whiteboard page shown in the fixed-size legacy view. The full
 * constructor reads the page's original size from PageEditorCli. It derives a scale from that size
 * and the model's ConvertWBPDFToBiggerBMPForLegacy flag. It pushes the scale and scaled size into
 * bindable properties and into the background and overlay view models it creates. A readiness flag
 * compares this page's number with the model's current page. The other two constructors only set a
 * page number, an empty size and a dark gray background, leaving background and canvases null.
 */
using libvm5wbWrapper;
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using V5LiteCommon;
using V5LiteCommon.Extensions;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// オリジナル教材表示のためのViewModelクラス
    /// </summary>
    public class LegacyWBPageVM : BindableBase , IDisposable
    {
        #region データバインド用プロパティ
        // データバインド変更時に生成されるイベント
        //  イベント内で生成。描画させたいプロパティに送る
        //  イベントは、プロパティをSetProperty<>するだけで発生
        public Size OriginalSize
        {
            get { return this.originalSize; }
            // SetProperty stores the value and raises change notification for binding; the other
            // bindable properties here work the same way.
            set { SetProperty(ref this.originalSize, value); }
        }
        public Size ActualSize
        {
            get { return this.actualSize; }
            // Follows UniformPageViewSize once the full constructor has run; EmptyWBPageVM also
            // writes it to copy another page's size.
            set { SetProperty(ref this.actualSize, value); }
        }
        public double ActualScale
        {
            get { return this.actualScale; }
            // Follows the fit ratio, so it is 1.0 for a page that fits the legacy view unless
            // enlargement is on.
            set { SetProperty(ref this.actualScale, value); }
        }
        public Color BackgroundColor
        {
            get { return this.backgroundColor; }
            set { SetProperty(ref this.backgroundColor, value); }
        }
        #endregion


        #region データバインド変更時に実態の値を保管するための変数実体
        private Size originalSize;
        private Size actualSize;
        private double actualScale;
        private Color backgroundColor;
        #endregion

        /// <summary>
        /// アノテーションのViewModel 生成を担うFactoryクラスのインスタンス
        /// </summary>
        private AnnotationVMFactory annotationVMFactory;

        /// <summary>
        /// ページ背景
        /// </summary>
        public Backgrounds Backgrounds { get; private set; }

        /// <summary>
        /// ページへの描画領域
        /// </summary>
        public DrawCanvasVM CanvasVM { get; private set; }



        /// <summary>
        /// ページへの小記用領域
        /// </summary>
        public OverlayCanvasVM OverlayCanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// ページへの小記用領域(一時オーバーレイ)
        /// </summary>
        public OverlayCanvasVM TempOverlayCanvasVM
        {
            get;
            private set;
        }

        /// <summary>
        /// 表示原本ページの準備の可否
        /// </summary>
        public ReadOnlyReactiveProperty<bool> NeedsToPrepare
        {
            // In the full constructor this is true when the model has a current page editor and
            // this page's number is not above the current page number. For example, with current
            // page 3, pages 2 and 3 read true and page 5 reads false. It stays null after the
            // other constructors.
            get;
            private set;
        }

        /// <summary>
        /// dispose済み
        /// </summary>
        bool disposed = false;


        /// <summary>
        /// Chains to the page-number constructor first, so no exists before the CombineLatest below
        /// reads it.
        /// </summary>
        public LegacyWBPageVM(int pageNo, PageEditorCli pageEditorCli, WhiteboardModel whiteboardModel) : this(pageNo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] LegacyWBPageVM.LegacyWBPageVM()");
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, " LegacyWBPageVM.LegacyWBPageVM() pageNo:{0}", pageNo);

            // Kept so Dispose can drop the reference; in this class it is read only during
            // construction.
            this.pageEditorCli = pageEditorCli;

           
            //ビュー生成に必要なFactoryを生成
            annotationVMFactory = new AnnotationVMFactory();

            //背景色は白
            BackgroundColor = System.Windows.Media.Colors.White;

            // 表示中のページ番号を基に準備の可否を判定

            NeedsToPrepare = new ReadOnlyReactiveProperty<bool>(

                whiteboardModel.CurrentPageEditorCli.CombineLatest(whiteboardModel.CurrentPageNo, no, (a, b, c) => { return (a != null && c <= b); })
               ).AddTo(Disposable);

            //変換される場合の教材サイズ変更に対応する向けに作られたフラグ
            ConvertWBPDFToBiggerBMPForLegacy = new ReadOnlyReactiveProperty<bool>(whiteboardModel.ConvertWBPDFToBiggerBMPForLegacy).AddTo(Disposable);

            // Set before the ratio pipeline below, whose lambdas read OriginalSize each time the
            // enlargement flag produces a value.
            OriginalSize = this.pageEditorCli.Size;
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, " LegacyWBPageVM.LegacyWBPageVM.OriginalSize:{0},{1}", OriginalSize.Width, OriginalSize.Height);

            //一様フィット表示にするための縮小倍率の計算
            this.RatioOfUniformFitSizeToOriginalSize = new ReactiveProperty<double>(
                ConvertWBPDFToBiggerBMPForLegacy.Select(x => CalcRatioOfUniformFitSizeToOriginalSize(OriginalSize, x))
                ).AddTo(Disposable);

            //投影サイズの計算
            this.UniformPageViewSize = RatioOfUniformFitSizeToOriginalSize.Select(x => OriginalSize.Multiply(x)).ToReadOnlyReactiveProperty().AddTo(Disposable);

            //ActualScale
            ActualScale = 1.0;
            // Each new ratio is copied into ActualScale so the view can bind a plain property; the
            // subscription lives in Disposable and ends on Dispose.
            RatioOfUniformFitSizeToOriginalSize.Subscribe(x => { ActualScale = x; Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, " LegacyWBPageVM.LegacyWBPageVM.ActualScale:{0}", ActualScale); }).AddTo(Disposable);

            //ActualSize
            ActualSize = originalSize;
            // ActualSize first gets the unscaled original size and then takes each scaled size;
            // for a page that fits without enlargement the ratio is 1.0 and both are equal.
            this.UniformPageViewSize.Subscribe(x => { ActualSize = x; Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, " LegacyWBPageVM.LegacyWBPageVM.ActualSize:{0},{1}", ActualSize.Width, ActualSize.Height); }).AddTo(Disposable);

            //背景
            this.Backgrounds = new Backgrounds(this.pageEditorCli.ID, this.pageEditorCli.BackgroundCanvas, this.pageEditorCli.Size, UniformPageViewSize, NeedsToPrepare);

            //ページへの描画領域
            this.CanvasVM = new DrawCanvasVM(this.pageEditorCli.Canvas, annotationVMFactory, true);

            //ページへの小記
            this.OverlayCanvasVM = new OverlayCanvasVM(
                this.pageEditorCli.OverlayCanvas,
                RatioOfUniformFitSizeToOriginalSize);

            //ページへの小記用領域(一時オーバーレイ)
            this.TempOverlayCanvasVM = new OverlayCanvasVM(
                this.pageEditorCli.OverlayTempCanvas,
                RatioOfUniformFitSizeToOriginalSize);

            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[Out] LegacyWBPageVM.LegacyWBPageVM()");
        }

        /// <summary>
        /// オブジェクト破棄予約用
        /// </summary>
        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// ページ番号を指定して生成
        /// </summary>
        /// <param name="pageNo">自分のページの番号</param>
        public LegacyWBPageVM(int pageNo)
        {
            // Disposable is created by its property initializer before any constructor body runs,
            // so AddTo works here and in the full constructor.
            this.no = new ReactiveProperty<int>(pageNo).AddTo(Disposable);

            this.ActualSize = new Size(0, 0);
            // Dark gray for a page without content; the full constructor replaces it with white.
            this.BackgroundColor = (Color)ColorConverter.ConvertFromString("#4D4D4D");
        }

        /// <summary>
        /// ページ番号なしで生成
        /// </summary>
        public LegacyWBPageVM()
            : this(-1)
        {
        }

        // デストラクタでの確実な開放
        #region DisposablePattern for class
        ~LegacyWBPageVM()
        {
            // With false nothing is released and disposed stays false.
            Dispose(false);
        }

        /// <summary>
        /// ファイナライザで実行した時は無効
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Set first, so a ratio recalculation triggered while children are being disposed
                // returns 1.0 instead of computing from the page size.
                this.disposed = true;

                this.pageEditorCli = null;

                if (this.Backgrounds != null)
                {
                    this.Backgrounds.Dispose();
                }
                if (CanvasVM != null)
                {
                    CanvasVM.Dispose();
                }

                if (OverlayCanvasVM != null)
                {
                    OverlayCanvasVM.Dispose();
                }

                if (TempOverlayCanvasVM != null)
                {
                    TempOverlayCanvasVM.Dispose();
                }

                // Subscriptions and reactive properties are released last, after the children that
                // were handed some of them.
                Disposable.Dispose();
            }

        }
        #endregion

        /// <summary>
        /// 原本表示領域の倍率計算
        /// </summary>
        private double CalcRatioOfUniformFitSizeToOriginalSize(Size originalSize, bool convertWBPDFToBiggerBMPForLegacy)
        {
            // After Dispose the ratio is fixed at 1.0.
            if (disposed)
                return 1.0;

            //原本が表示領域より大きくない場合
            if (originalSize.Width <= Constant.LegacyViewSize.Width &&
                originalSize.Height <= Constant.LegacyViewSize.Height)
            {
                // A page that fits the legacy view in both dimensions keeps ratio 1.0 unless the
                // enlargement flag is set; in that case it gets the same WBHelper uniform-fit rate
                // that a page larger in either dimension always gets.
                if (convertWBPDFToBiggerBMPForLegacy == true)
                {
                    return WBHelper.GetUniformRate(originalSize, Constant.LegacyViewSize);
                }

                return 1.0;
            }

            //計算結果を返す
            return WBHelper.GetUniformRate(originalSize, Constant.LegacyViewSize);
        }

        #region private

        /// <summary>
        /// Null after Dispose.
        /// </summary>
        private libvm5wbWrapper.PageEditorCli pageEditorCli = null;

        /// <summary>
        /// 原本表示領域の縮小倍率
        /// </summary>
        private ReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; set; }

        /// <summary>
        /// 原本表示領域のサイズ
        /// </summary>
        private ReadOnlyReactiveProperty<Size> UniformPageViewSize { get; set; }


        /// <summary>
        /// ページ
        /// </summary>
        private ReactiveProperty<int> no;

        /// <summary>
        /// 変換時に現在変換対象かのフラグ
        /// </summary>
        private ReadOnlyReactiveProperty<bool> ConvertWBPDFToBiggerBMPForLegacy { get; set; }

        #endregion
    }
}
