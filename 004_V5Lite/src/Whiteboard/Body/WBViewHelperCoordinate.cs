/*
 * Converts points between the whiteboard view's coordinates and the current page's original
 * coordinates. It tracks the view size, the current page's original size and its original scale as
 * reactive values. The uniform-fit ratio is recomputed whenever the page size or the view size
 * changes. ChangeViewSize and Clear drive the view size, while the Get methods read the latest
 * values synchronously.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    public class WBViewHelperCoordinate : IDisposable
    {
        //WhiteboardViewの座標系をオリジナルの座標系に変換してくれるクラス
        private ReactiveProperty<Size> WBViewSize { get; set; }     //すでにViewがすべて揃っているSize
        private ReadOnlyReactiveProperty<Size> CurrentPageOriginalSize { get; set; }    //表示しているPageのOriginalSize
        private ReadOnlyReactiveProperty<double> CurrentPageRelativeRateForUniformFit { get; set; }    //現在DocumentのCurrentPageRelativeRateForUniformFit

        public ReadOnlyReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; private set; }    //現在のViewの均一拡大を考慮したOriginalSizeとの比

        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();

        public WBViewHelperCoordinate(WBDocumentVM wbDocumentVM)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] Coordinate.Coordinate()");

            WBViewSize = new ReactiveProperty<Size>(new Size(0, 0), ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
            // Takes the page's OriginalSize value at the moment the page changes. Later changes to
            // that same page's OriginalSize are not followed.
            CurrentPageOriginalSize = wbDocumentVM.CurrentPageVM
                .Where(x => x != null)
                .Select(x => x.OriginalSize.Value)
                .ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            // Each new page replaces CurrentPageRelativeRateForUniformFit with a new property over
            // that page's OriginalScale. It stays null until the first non-null page, so the point
            // conversions need a page to be set first.
            wbDocumentVM.CurrentPageVM
                .Where(x => x != null)
                .Subscribe(x => CurrentPageRelativeRateForUniformFit = x.OriginalScale.ToReadOnlyReactiveProperty(0, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe))
                .AddTo(Disposable);
            // Recomputed via WBHelper.GetUniformRate whenever the page size or view size changes.
            // It has no value until both sources have emitted.
            RatioOfUniformFitSizeToOriginalSize = CurrentPageOriginalSize
                .CombineLatest(WBViewSize, (a, b) => WBHelper.GetUniformRate(a, b))
                .ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] Coordinate.Coordinate()");
        }

        ~WBViewHelperCoordinate()
        {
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
                Disposable.Dispose();
            }
        }

        public void Clear()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] Coordinate.Clear()");

            // Resetting to 0×0 pushes a new fit ratio through RatioOfUniformFitSizeToOriginalSize.
            WBViewSize.Value = new Size(0, 0);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] Coordinate.Clear()");
        }

        public void ChangeViewSize(Size newSize)
        {
            WBViewSize.Value = newSize;
        }

        /// <summary>
        /// Computes the fit ratio for any given page size against the current view size, without
        /// touching the reactive chain.
        /// </summary>
        public double GetRatioOfUniformFitSizeToOriginalSize(Size originalSize)
        {
            return WBHelper.GetUniformRate(originalSize, WBViewSize.Value);
        }

        public Point GetOriginalPoint(Point actualPoint)
        {
            double rate = GetRateFromActualToOriginal();
            return new Point(actualPoint.X * rate, actualPoint.Y * rate);
        }

        public Point GetActualPoint(Point originalPoint)
        {
            double rate = GetRateFromOriginalToActual();
            return new Point(originalPoint.X * rate, originalPoint.Y * rate);
        }

        /// <summary>
        /// The page size as drawn when fitted uniformly into the view. For example, a 1000×500 page
        /// at ratio 0.8 gives 800×400.
        /// </summary>
        public Size GetUniformViewSize()
        {
            return new Size()
            {
                Width = CurrentPageOriginalSize.Value.Width * RatioOfUniformFitSizeToOriginalSize.Value,
                Height = CurrentPageOriginalSize.Value.Height * RatioOfUniformFitSizeToOriginalSize.Value
            };
        }

        public Size GetOriginalSize()
        {
            return new Size(CurrentPageOriginalSize.Value.Width, CurrentPageOriginalSize.Value.Height);
        }

        /// <summary>
        /// Divides by the fit ratio times the page's original scale. Ratio 0.5 and scale 2 give a
        /// rate of 1, so points map unchanged. Ratio 0.5 and scale 1 give 2, doubling actual
        /// coordinates.
        /// </summary>
        double GetRateFromActualToOriginal()
        {
            return 1 / (RatioOfUniformFitSizeToOriginalSize.Value * CurrentPageRelativeRateForUniformFit.Value);
        }

        /// <summary>
        /// Exact inverse of GetRateFromActualToOriginal, so converting a point one way and then
        /// back returns the same point.
        /// </summary>
        double GetRateFromOriginalToActual()
        {
            return RatioOfUniformFitSizeToOriginalSize.Value * CurrentPageRelativeRateForUniformFit.Value;
        }
    }
}
