/*
 * View model for a text box still being typed, kept in step with an EditableTextAnnotationCli. The
 * VM's X and Y follow the CLI only through OnMove, which runs on the dispatcher. Dragging sends
 * deltas to the CLI after scaling them back to original coordinates, and Loaded and MouseUp clamp
 * the CLI back into view. Title height, close-button width and border shrink as the page's
 * combined scale grows. Commit is enabled while Text is non-empty; it shifts the CLI past the
 * title bar, sends the text and commits, while Cancel only cancels the CLI.
 */
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using V5LiteCommon.Extensions;
using static V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 編集可能テキスト状態のVM。 確定前。
    /// 編集可能文字入力時に作成され、確定時に未編集テキストへ変換される。
    /// </summary>
    public class EditableTextAnnotationVM : DrawAnnotationVM
    {
        // タイトル領域(枠線の色が変わる部分)の高さ/px
        private const double DefaultTitleHeight = 16.0;

        // 閉じるボタン一つ分の幅/px
        private const double DefaultImageWidth = 20.0;

        // 枠線の太さ/px
        private const double DefaultBorderThickness = 1.0;

        // 見切れ判定に使う編集テキストの最小幅/px
        private const double DefaultMinWidth = 100.0;

        // 見切れ判定に使う編集テキストの最小高さ/px
        private const double DefaultMinHeight = 26.0;

        private double titleHeight;

        /// <summary>
        /// タイトル領域(枠線の色が変わる部分)の高さ/px
        /// </summary>
        public double TitleHeight
        {
            get { return titleHeight; }
            set { SetProperty(ref titleHeight, value); }
        }
        private double imageWidth;

        /// <summary>
        /// 閉じるボタン一つ分の幅/px
        /// </summary>
        public double ImageWidth
        {
            get { return imageWidth; }
            set { SetProperty(ref imageWidth, value); }
        }

        Thickness borderThickness;

        /// <summary>
        /// 枠線の太さ/px
        /// </summary>
        public Thickness BorderThickness
        {
            get { return borderThickness; }
            set { SetProperty(ref borderThickness, value); }
        }

        /// <summary>
        /// 入力された文字。
        /// </summary>
        public ReactiveProperty<string> Text
        {
            get; private set;
        }

        /// <summary>
        /// 送れない状態か?
        /// </summary>
        public ReadOnlyReactiveProperty<bool> CantFix
        {
            get; private set;
        }

        /// <summary>
        /// 取消。表示はするが、CLIに送らない。
        /// </summary>
        public ReactiveCommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// CLIに表示を送る。
        /// </summary>
        public ReactiveCommand CommitCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Owns the scale subscription, Text, CantFix and both commands, all released together in
        /// Dispose.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        private EditableTextAnnotationCli editableTextAnnotationCli;

        private WBViewHelper wbViewHelper;

        /// <summary>
        /// Stays zero-sized until SetOriginalUiSize is called; GetAdjustedLocation then treats the
        /// editor as having no width or height.
        /// </summary>
        private Size originalUiSize;

        /// <summary>
        /// Produces differences computed as v minus v0, seeded by Init on MouseDown.
        /// </summary>
        private DeltaGenerator<Point> uniformViewDragDelta = new DeltaGenerator<Point>(new Point(0, 0), (v, v0) => v.Subtract(v0));

        /// <summary>
        /// Started on MouseDown and stopped on MouseUp; MouseMove and MouseUp act only while
        /// IsAvailable reports true.
        /// </summary>
        private TransactionManager uniformViewMouseDrag = new TransactionManager();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="editableTextAnnotationCli">CLIのモデル</param>
        /// <param name="wbPageVM">WBPageVM</param>
        /// <param name="wbViewHelper">WBViewHelper</param>
        public EditableTextAnnotationVM(EditableTextAnnotationCli editableTextAnnotationCli, WBPageVM wbPageVM, WBViewHelper wbViewHelper)
        {
            this.editableTextAnnotationCli = editableTextAnnotationCli;
            // Detached again in Dispose.
            this.editableTextAnnotationCli.OnMove += OnMove;

            this.wbViewHelper = wbViewHelper;

            this.X = this.editableTextAnnotationCli.X;
            this.Y = this.editableTextAnnotationCli.Y;
            this.StrokeColor = this.editableTextAnnotationCli.Color;
            this.StrokeThickness = this.editableTextAnnotationCli.Weight;

            // タイトル領域(枠線の色が変わる部分)の高さ(titleHeight)と、閉じるボタンの幅(imageWidth)の算出
            // WBPageVM から元サイズとの拡大率を取得し、拡大率に基づく逆数値を title と image の各 default 値に乗じて算出。
            Observable.CombineLatest(
                wbPageVM.OriginalScale,
                wbPageVM.RatioOfUniformFitSizeToOriginalSize,
                (a, b) => a * b
            )
            .Subscribe(x =>
            {
                // x is OriginalScale times RatioOfUniformFitSizeToOriginalSize, so the sizes
                // shrink as the page grows: at x = 2, TitleHeight is 8, ImageWidth 10 and the
                // border 0.5.
                this.TitleHeight = DefaultTitleHeight / x;    // タイトル領域の高さ
                this.ImageWidth = DefaultImageWidth / x;      // 閉じるボタンの幅
                var borderThickness = DefaultBorderThickness / x;    // 枠線の太さ
                // Top thickness is 0, so only the left, right and bottom edges get a border.
                this.BorderThickness = new Thickness(borderThickness, 0, borderThickness, borderThickness);
                return;
            }).AddTo(Disposable);


            this.Text = new ReactiveProperty<string>().AddTo(Disposable);
            // True for the initial null value as well as for an empty string.
            this.CantFix = this.Text.Select(x => string.IsNullOrEmpty(x)).ToReadOnlyReactiveProperty().AddTo(Disposable);

            this.CancelCommand = new ReactiveCommand().AddTo(Disposable);
            this.CancelCommand.Subscribe(_ =>
            {
                this.Cancel();
            }).AddTo(Disposable);

            // Can execute only while Text is non-empty, which is the opposite of CantFix.
            this.CommitCommand = this.Text.Select(x => !string.IsNullOrEmpty(x)).ToReactiveCommand().AddTo(Disposable);
            this.CommitCommand.Subscribe(_ =>
            {
                this.Commit();
            }).AddTo(Disposable);
        }

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                // After the CLI reference is cleared, Cancel, Commit and MouseMove find it null
                // and return without acting.
                this.Disposable.Dispose();
                if (this.editableTextAnnotationCli != null)
                {
                    this.editableTextAnnotationCli.OnMove -= OnMove;
                    this.editableTextAnnotationCli = null;
                }
            }
            base.Dispose(diposing);
        }

        /// <summary>
        /// 編集テキスト追加開始時のキャンバスの座標をセットする。
        /// 確定時に編集テキストが見切れない位置へ再調整するために使用。
        /// </summary>
        /// <param name="originalUiSize"></param>
        public void SetOriginalUiSize(Size originalUiSize)
        {
            this.originalUiSize = originalUiSize;
        }

        /// <summary>
        /// Loaded時の処理。
        /// 確定時に編集テキストが見切れない位置へ再調整する。
        /// </summary>
        public void Loaded()
        {
            AjustLocation();
        }

        /// <summary>
        /// MouseDown時の処理。
        /// </summary>
        /// <param name="relativeActualPoint"></param>
        public void MouseDown(Point relativeActualPoint)
        {
            // Begins the drag and makes the press point the reference for the first delta.
            this.uniformViewMouseDrag.Start();
            this.uniformViewDragDelta.Init(relativeActualPoint);
        }

        public void MouseMove(Point relativeActualPoint)
        {
            if (!this.uniformViewMouseDrag.IsAvailable())
            {
                return;
            }

            var delta = this.uniformViewDragDelta.Set(relativeActualPoint);
            // A pointer that has not moved sends no MoveDelta to the CLI.
            if (delta.IsZero())
            {
                return;
            }

            // The delta is in displayed coordinates and GetOriginalPoint converts it to original
            // page scale. This VM's X and Y change only when the CLI reports back through OnMove.
            if (this.editableTextAnnotationCli == null)
            {
                return;
            }


            // CLIを左上から右下の向きで動かすため、MouseDown時の座標を始点にして移動した分を取得する。

            // 画面上の拡大表示サイズを差い引いた、オリジナルのサイズで表示。
            this.editableTextAnnotationCli.MoveDelta(this.wbViewHelper.Coordinate.GetOriginalPoint(delta));
        }

        public void MouseUp(Point relativeActualPoint)
        {
            if (!this.uniformViewMouseDrag.IsAvailable())
            {
                return;
            }
            this.uniformViewMouseDrag.Stop();
            // Once the drag ends, the box is pulled back inside the view.
            this.AjustLocation();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            if (this.editableTextAnnotationCli == null)
            {
                return;
            }
            // Only cancels the CLI; this VM is not disposed here.
            this.editableTextAnnotationCli.Cancel();
        }

        /// <summary>
        /// 確定
        /// </summary>
        private void Commit()
        {
            if (this.editableTextAnnotationCli == null)
            {
                return;
            }
            // クリック位置には、テキスト制御エリアのインライン表示されたタイトル欄が位置している。
            // CLIでのテキスト表示領域の左上にカーソルを位置づけするために、タイトルバーとテキストのMarginを調整が必要。

            // タイトルバーに、MarginLeft=2 のパディングが入っている。
            Point p = new Point(2, TitleHeight);
            // The CLI is first moved by (2, TitleHeight), then the text is set, then it is
            // committed; at a combined scale of 2 the shift is (2, 8).
            this.editableTextAnnotationCli.MoveDelta(p);
            this.editableTextAnnotationCli.SetText(Text.Value);

            this.editableTextAnnotationCli.Commit();
        }

        /// <summary>
        /// CLIが移動したら、合わせて移動する。
        /// </summary>
        /// <param name="cliLoc">移動後のCLIの座標</param>
        private void OnMove(Point cliLoc)
        {
            // Runs on the application dispatcher asynchronously. The IsDisposed check covers a
            // move that was queued before the VM was disposed.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.IsDisposed)
                {
                    return;
                }

                this.X = cliLoc.X;
                this.Y = cliLoc.Y;
            }));
        }

        private void AjustLocation()
        {
            // The clamp is computed from this VM's X and Y, but the delta is measured from the
            // CLI's position. For example, with the CLI at (-250, 40) clamped to (-200, 40), the
            // delta is (50, 0).
            var p = this.GetAdjustedLocation();

            // エディタは見切れないように位置調整する。
            Point delta = new Point(p.X - this.editableTextAnnotationCli.X, p.Y - this.editableTextAnnotationCli.Y);
            this.editableTextAnnotationCli.MoveDelta(delta);
        }

        /// <summary>
        /// テキストエディタの見切れないように位置を調整する。
        /// </summary>
        /// <remarks>
        ///  originalUiSizeは、編集テキスト追加開始時の大きさ。
        /// </remarks>
        /// <returns>見切れないように位置調整した座標</returns>
        private Point GetAdjustedLocation()
        {
            // mm is the view size in original coordinates, which is also the space that X and Y
            // are clamped in.
            double l, t, b;

            // XPSヴァージョンでは、Windowからはみ出さないように枠内に収めて表示する。
            // 大きく表示されている場合は、オリジナルのSizeで表示された場合の幅と比較して判定する。
            var mm = this.wbViewHelper.Coordinate.GetOriginalSize();

            // The left edge may go negative as long as DefaultMinWidth stays visible: a width of
            // 300 gives -200, and any width of 100 or less gives 0.
            var l1 = Math.Min(0, -this.originalUiSize.Width + DefaultMinWidth);
            // Right limit: keeps min(100, width) inside the view, so with a view width of 800 it
            // is 700 for a width of 300 and 740 for a width of 60.
            l = mm.Width - Math.Min(DefaultMinWidth, this.originalUiSize.Width);
            t = 0;
            // Top limit is 0; the bottom limit keeps min(26, height) inside the view.
            b = mm.Height - Math.Min(DefaultMinHeight, this.originalUiSize.Height);

            // With a view of 800x600, a size of 300x50 and a position of (750, -10), the result is
            // (min(max(-200, 750), 700), min(max(0, -10), 574)) = (700, 0).
            var newX = Math.Min(Math.Max(l1, this.X), l);
            var newY = Math.Min(Math.Max(t, this.Y), b);

            return new Point(newX, newY);
        }
    }
}
