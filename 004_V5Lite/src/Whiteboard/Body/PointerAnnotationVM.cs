/*
 * Places a pointer annotation on the overlay canvas. The constructor mirrors three overlay values
 * as read-only reactive properties, sets the position from the pointer's initial point and then
 * follows OnMove. Each point is turned into overlay-relative coordinates in RelativeActualX and
 * RelativeActualY on the dispatcher. Dispose unsubscribes from the pointer and releases the
 * property subscriptions.
 */
#region Using Directives

using System.Reactive.Disposables;
using System.Windows;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using V5LiteCommon.Extensions;

using libvm5wbWrapper;

#endregion

namespace V5Lite.Whiteboard.Body
{
    public class PointerAnnotationVM : OverlayAnnotationVM
    {
        private PointerAnnotationCli pointerAnnotationCli;

        // 注釈モデルがOverlayCanvasに配置されている時点の原点座標
        private ReadOnlyReactiveProperty<Point> OriginalClipPoint { get; set; }

        // 注釈モデルがOverlayCanvasに配置されている時点のスケール
        private ReadOnlyReactiveProperty<double> OriginalScale { get; set; }

        // オリジナルのサイズから現在のサイズへの比率
        private ReadOnlyReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public PointerAnnotationVM(PointerAnnotationCli pointerAnnotationCli, OverlayCanvasVM overlayCanvasVM)
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] PointerAnnotationVM.PointerAnnotationVM()");

            this.pointerAnnotationCli = pointerAnnotationCli;

            // Each conversion subscribes to the overlay property and keeps its latest value, so
            // OnMoved can read Value directly. The subscriptions are collected in Disposable.
            OriginalClipPoint = overlayCanvasVM.OriginalClipPoint.ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            OriginalScale = overlayCanvasVM.OriginalScale.ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            RatioOfUniformFitSizeToOriginalSize = overlayCanvasVM.RatioOfUniformFitSizeToOriginalSize.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            // The initial point also goes through the dispatcher, so the first position is written
            // after the constructor returns, using the overlay values current at that time.
            this.OnMoved(this.pointerAnnotationCli.InitialPoint);

            this.pointerAnnotationCli.OnMove += this.OnMoved;

            Logging.Instance.Log(Logging.Level.Info, "[Out] PointerAnnotationVM.PointerAnnotationVM()");
        }

        protected override void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (pointerAnnotationCli != null)
                {
                    // Detaching the handler stops further moves from queueing updates, and setting
                    // the field to null makes a repeated Dispose skip this block.
                    pointerAnnotationCli.OnMove -= this.OnMoved;
                    pointerAnnotationCli = null;
                }

                Disposable.Dispose();
            }
            // The base call sets IsDisposed, which updates that are already queued check before
            // they write the position.
            base.Dispose(diposing);
        }

        private void OnMoved(Point point)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Dispose can run before a queued move is processed, and then the update is
                // dropped.
                if (IsDisposed)
                {
                    return;
                }

                // The offset point is scaled by one factor, the product of OriginalScale and
                // RatioOfUniformFitSizeToOriginalSize. For example, a scale of 2 and a ratio of
                // 0.5 give a factor of 1, which keeps the offset size.
                var adjustedPoint = point.Subtract(OriginalClipPoint.Value).Multiply(OriginalScale.Value * RatioOfUniformFitSizeToOriginalSize.Value);
                RelativeActualX = adjustedPoint.X;
                RelativeActualY = adjustedPoint.Y;
            }));
        }
    }
}
