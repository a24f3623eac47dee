/*
 * Drives one scroll bar, horizontal or vertical, for a page shown at a zoom rate relative to its
 * uniform fit. The bar shows only when that rate exceeds about 1. A change in page size or rate
 * recomputes the range, steps, thumb size and position together. A clip-point change alone moves
 * only Value. The directionSelector picks X or Y from every point, so one class serves both axes.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite;
using V5LiteLog = V5LiteCommon.VM5LoggingBase;

namespace V5Lite.Whiteboard.Body
{
	public class UniformPageScrollBarVM : IDisposable
	{
		public ReactiveProperty<bool> IsVisible { get; private set; }
		public ReactiveProperty<double> Value { get; private set; }
		public ReactiveProperty<double> Minimum { get; private set; }
		public ReactiveProperty<double> Maximum { get; private set; }
		public ReactiveProperty<double> ViewportSize { get; private set; }
		public ReactiveProperty<double> SmallChange { get; private set; }
		public ReactiveProperty<double> LargeChange { get; private set; }

		/// <summary>
		/// This is applied both to the current clip point and to the maximum clip point, so Value
		/// and Maximum always come from the same axis.
		/// </summary>
		private Func<Point, double> directionSelector;

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="wbPageVM"></param>
		/// <param name="directionSelector">Select any one either from Point.X or Point.Y</param>
		public UniformPageScrollBarVM(WBPageVM wbPageVM, Func<Point, double> directionSelector) : this()
		{
			{
				// The chained parameterless constructor has already created IsVisible, so it
				// exists before the OriginalScale subscription can call ChangeIsVisible.
				Logging.Instance.Log(V5LiteLog.Level.DEBUG,
					"[In] UniformPageScrollBarVM.UniformPageScrollBarVM()");

				this.directionSelector = directionSelector;
				this.Value = new ReactiveProperty<double>(0.0).AddTo(Disposable);
				this.Minimum = new ReactiveProperty<double>(0.0).AddTo(Disposable);
				this.Maximum = new ReactiveProperty<double>(0.0).AddTo(Disposable);
				this.ViewportSize = new ReactiveProperty<double>(0.0).AddTo(Disposable);
				this.SmallChange = new ReactiveProperty<double>(0.0).AddTo(Disposable);
				this.LargeChange = new ReactiveProperty<double>(0.0).AddTo(Disposable);

				// A clip-point change updates only Value and leaves the range as it was.
				wbPageVM.OriginalClipPoint
					.Subscribe(x => ChangeValue(x))
					.AddTo(Disposable);

				wbPageVM.OriginalScale
					.Subscribe(x => ChangeIsVisible(x))
					.AddTo(Disposable);

				// CombineLatest fires once both page size and scale have values, and again
				// whenever either changes. ChangeAll then reads the clip point and scale current
				// at that moment.
				wbPageVM.OriginalSize
					.CombineLatest(wbPageVM.OriginalScale, (a, b) => GetMaxOriginalClipPoint(a, b))
					.Subscribe(x => { ChangeAll(x, wbPageVM.OriginalClipPoint.Value, wbPageVM.OriginalScale.Value); })
					.AddTo(Disposable);

				Logging.Instance.Log(V5LiteLog.Level.DEBUG,
					"[Out] UniformPageScrollBarVM.UniformPageScrollBarVM()");
			}
		}

		/// <summary>
		/// When used alone, this creates only IsVisible, which stays false, and leaves the range
		/// properties null.
		/// </summary>
		public UniformPageScrollBarVM()
		{
			this.IsVisible = new ReactiveProperty<bool>(false).AddTo(Disposable);
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~UniformPageScrollBarVM()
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
			return;
		}

		/// <summary>
		/// Since the scroll bar should not be shown when content size smaller than collapse size, having control of visibility is needed.
		/// </summary>
		/// <param name="relativeRateForUniformFit"></param>
		private void ChangeIsVisible(double relativeRateForUniformFit)
		{
			Logging.Instance.Log(V5LiteLog.Level.DEBUG,
				"[In] UniformPageScrollBarVM.ChangeIsVisible()");

			// 1.01 leaves room for a small calculation error
			IsVisible.Value = (relativeRateForUniformFit > 1.01) ? true : false;

			Logging.Instance.Log(V5LiteLog.Level.DEBUG,
				"[Out] UniformPageScrollBarVM.ChangeIsVisible()");
		}

		private void ChangeValue(Point originalClipPoint)
		{
			this.Value.Value = this.directionSelector(originalClipPoint);
		}

		/// <summary>
		/// There is critical problem in scroll bar, e.g. unexpected moving for latest Maximum, therefore change all(All from must be latest)
		/// </summary>
		/// <param name="maxOriginalClipPoint"></param>
		/// <param name="originalClipPoint"></param>
		/// <param name="relativeRateForUniformFit"></param>
		private void ChangeAll(Point maxOriginalClipPoint, Point originalClipPoint, double relativeRateForUniformFit)
		{
			Logging.Instance.Log(V5LiteLog.Level.DEBUG,
				"[In] UniformPageScrollBarVM.ChangeAll()");

			// max is the furthest the clip point can move along this axis at the current rate.
			double max = this.directionSelector(maxOriginalClipPoint);
			double value = this.directionSelector(originalClipPoint);

			double ratio = 1.0/relativeRateForUniformFit;

			this.Minimum.Value = 0.0;
			// Maximum is rounded up, so the thumb can reach the largest clip position even when
			// max is fractional.
			this.Maximum.Value = Math.Ceiling(max);
			// The steps scale with the range: a max of 500 gives a small change of 5 and a large
			// change of 50.
			this.SmallChange.Value = max / 100.0;
			this.LargeChange.Value = max / 10.0;
			// For a 1000 wide page at rate 2, max is 500, ratio is 0.5 and ViewportSize is 500.
			this.ViewportSize.Value = (ratio == 1.0) ? 0.0 : (this.Maximum.Value - this.Minimum.Value) * ratio / (1 - ratio);
			// Value is set last, after the new Maximum, so it is not clamped against a stale
			// range.
			this.Value.Value = value;

			Logging.Instance.Log(V5LiteLog.Level.DEBUG,
				"[Out] UniformPageScrollBarVM.ChangeAll()");
		}

		private Point GetMaxOriginalClipPoint(Size originalPageSize, double relativeRateForUniformFit)
		{
			// At rate r only 1/r of the page is visible, so the clip point can move over the
			// remaining 1 - 1/r. A 1000x800 page at rate 2 gives (500, 400), and at rate 1 it
			// gives (0, 0).
			Point maxOriginalClipPoint = new Point
			{
				X = originalPageSize.Width * (1.0 - 1.0 / relativeRateForUniformFit),
				Y = originalPageSize.Height * (1.0 - 1.0 / relativeRateForUniformFit)
			};
			return maxOriginalClipPoint;
		}
	}
}
