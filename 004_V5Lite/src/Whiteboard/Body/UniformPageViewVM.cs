/*
 * Keeps Size equal to the page's original size scaled by its uniform-fit ratio, so a bound view
 * can show the page fitted uniformly. Both sources are combined, and any change to either one
 * recomputes Size and raises a change notification. The subscription is released through Dispose.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Reactive.Bindings.Extensions;
using V5Lite;
using V5LiteLog = V5LiteCommon.VM5LoggingBase;


namespace V5Lite.Whiteboard.Body
{
	public class UniformPageViewVM : BindableBase, IDisposable
	{
		private Size size;
		public Size Size
		{
			get
			{
				return this.size;
			}
			set
			{
				SetProperty(ref this.size, value);
			}
		}

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public UniformPageViewVM(WBPageVM wbPageVM)
		{
			{
				Logging.Instance.Log(V5LiteLog.Level.DEBUG,
					"[In] UniformPageViewVM.UniformPageViewVM()");

				// Each dimension is multiplied by the same ratio, so the aspect ratio is kept:
				// 1000x800 at ratio 0.5 gives 500x400.
				wbPageVM.OriginalSize
					.CombineLatest(wbPageVM.RatioOfUniformFitSizeToOriginalSize, (a, b) => new Size(a.Width * b, a.Height * b))
					.Subscribe(x => { this.Size = x; })
					.AddTo(Disposable);

				Logging.Instance.Log(V5LiteLog.Level.DEBUG,
					"[Out] UniformPageViewVM.UniformPageViewVM()");
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~UniformPageViewVM()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Only an explicit Dispose releases the subscription, because the finalizer passes false.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
			}
			return;
		}
	}
}
