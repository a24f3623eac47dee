/*
 * Keeps one OverlayAnnotationVM for each pointer annotation that a canvas wrapper reports. Each
 * one is held in Pointers for binding and in a dictionary keyed by the wrapper annotation, so it
 * can be removed later. The canvas's add and remove events are queued onto the UI dispatcher, so
 * the collections change only on the UI thread, and the queued work checks the disposed flag
 * again. Both public constructors chain to the one-argument constructor to store the canvas. They
 * then run a shared core that builds the collections, lets an initializer choose where the view
 * properties come from, and hooks the events. Dispose unhooks the events and disposes every
 * pointer view model.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
	/// <summary>
	/// ページ全体における各アノテーションを操作する機能を持つviewModelクラス。
	/// </summary>
	public class OverlayCanvasVM : BindableBase, IDisposable
	{
		#region Member variables

		private bool disposed = false;

		/// <summary>
		/// Lets OnRemoveAnnotation find the view model of an annotation by the same wrapper object
		/// that was passed to OnAddAnnotation.
		/// </summary>
		private Dictionary<libvm5wbWrapper.IAnnotationCli, OverlayAnnotationVM> dict;
		private libvm5wbWrapper.ViewerCanvasCli canvasCli;

		#endregion

		#region Public properties

		public ObservableCollection<OverlayAnnotationVM> Pointers { get; set; }
		public ReactiveProperty<Point> OriginalClipPoint { get; private set; }
		public ReactiveProperty<double> OriginalScale { get; private set; }
		public ReactiveProperty<double> RatioOfUniformFitSizeToOriginalSize { get; private set; }

		#endregion

		#region Private properties

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		#endregion

		public OverlayCanvasVM(libvm5wbWrapper.ViewerCanvasCli canvasCli)
		{
			this.canvasCli = canvasCli;
		}

		/// <summary>
		/// OverlayCanvasVM のインスタンスを生成します。
		/// </summary>
		public OverlayCanvasVM(libvm5wbWrapper.ViewerCanvasCli canvasCli, WBPageVM wbPageVM) : this(canvasCli)
		{
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OverlayCanvasVM.OverlayCanvasVM()1");

			// Reuses the page's own properties, so pointer view models see the same clip point,
			// scale and ratio as the page they overlay.
			Action initializer = () =>
			{
				// These properties belong to wbPageVM, so they are not added to this Disposable and
				// disposing the overlay leaves the page's properties alive.
				this.OriginalClipPoint = wbPageVM.OriginalClipPoint;
				this.OriginalScale = wbPageVM.OriginalScale;
				this.RatioOfUniformFitSizeToOriginalSize = wbPageVM.RatioOfUniformFitSizeToOriginalSize;
			};

			OverlayCanvasVMCore(canvasCli, initializer);

			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OverlayCanvasVM.OverlayCanvasVM()1");
		}

		/// <summary>
		/// OverlayCanvasVM のインスタンスを生成します。
		/// </summary>
		public OverlayCanvasVM(libvm5wbWrapper.ViewerCanvasCli canvasCli, ReactiveProperty<double> ratioOfUniformFitSizeToOriginalSize) : this(canvasCli)
		{
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OverlayCanvasVM.OverlayCanvasVM()2");

			// Without a page, the clip point starts at (0, 0) and the scale at 1, and only the
			// ratio follows the given property; all three are owned by this instance and disposed
			// with it.
			Action initializer = () =>
			{
				this.OriginalClipPoint = new ReactiveProperty<Point>(new Point(0, 0)).AddTo(this.Disposable);
				this.OriginalScale = new ReactiveProperty<double>(1).AddTo(this.Disposable);
				this.RatioOfUniformFitSizeToOriginalSize = ratioOfUniformFitSizeToOriginalSize.ToReactiveProperty().AddTo(this.Disposable);
			};

			OverlayCanvasVMCore(canvasCli, initializer);

			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OverlayCanvasVM.OverlayCanvasVM()2");
		}

		private void OverlayCanvasVMCore(libvm5wbWrapper.ViewerCanvasCli canvasCli, Action initializer)
		{
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OverlayCanvasVM.OverlayCanvasVMCore()");

			if (this.disposed)
			{
				return;
			}

			this.Pointers = new ObservableCollection<OverlayAnnotationVM>();
			this.dict = new Dictionary<libvm5wbWrapper.IAnnotationCli, OverlayAnnotationVM>();

			// The initializer runs after the collections exist and before the canvas events are
			// hooked.
			if (initializer != null)
			{
				initializer();
			}

			// A null canvas leaves the overlay with empty collections that never change.
			if (canvasCli != null)
			{
				canvasCli.OnAddAnnotation += OnAddAnnotation;
				canvasCli.OnRemoveAnnotation += OnRemoveAnnotation;
			}

			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OverlayCanvasVM.OverlayCanvasVMCore()");
		}

		#region Destructor

		~OverlayCanvasVM()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// OverlayCanvasVM の解放処理を実施します。
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}

		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				// Set first so that callbacks already queued on the dispatcher return without
				// touching the collections.
				this.disposed = true;

				this.Disposable.Dispose();

				if (this.canvasCli != null)
				{
					canvasCli.OnAddAnnotation -= OnAddAnnotation;
					canvasCli.OnRemoveAnnotation -= OnRemoveAnnotation;

					this.canvasCli = null;
				}

				// Pointers itself is not cleared; only the view models in it are disposed.
				foreach (var item in this.Pointers)
				{
					item.Dispose();
				}

				this.dict.Clear();
			}
		}

		private void OnAddAnnotation(libvm5wbWrapper.IAnnotationCli annotationCli)
		{
			// BeginInvoke returns at once; the work runs later on the UI thread, in the order the
			// events were queued at this priority.
			App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OverlayCanvasVM.OnAddAnnotation()");

				if (annotationCli == null)
				{
					return;
				}

				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, " OnAddAnnotation() type:{0} id:{1}", annotationCli.GetType(), annotationCli.ID);

				if (this.disposed)
				{
					return;
				}

				// Only pointer annotations get a view model; other annotation types are ignored
				// here, and so they also find no entry on removal.
				if (annotationCli is libvm5wbWrapper.PointerAnnotationCli)
				{
					var newVM = new PointerAnnotationVM(annotationCli as libvm5wbWrapper.PointerAnnotationCli, this);

					this.Pointers.Add(newVM);

					// Each annotation is expected to arrive once, because Dictionary.Add throws
					// for a key that is already present.
					this.dict.Add(annotationCli, newVM);
				}

				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OverlayCanvasVM.OnAddAnnotation()");
			}));
		}

		private void OnRemoveAnnotation(libvm5wbWrapper.IAnnotationCli annotationCli)
		{
			App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OverlayCanvasVM.OnRemoveAnnotation()");

				if (annotationCli == null)
				{
					return;
				}

				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, " OnRemoveAnnotation() type:{0} id:{1}", annotationCli.GetType(), annotationCli.ID);

				if (this.disposed)
				{
					return;
				}

				if (annotationCli == null)
				{
					return;
				}

				// An annotation that was never added, such as a non-pointer one, is skipped.
				if (this.dict.ContainsKey(annotationCli))
				{
					var vm = this.dict[annotationCli];

					// The view model is disposed before it leaves Pointers and the dictionary.
					vm.Dispose();

					this.Pointers.Remove(vm);

					this.dict.Remove(annotationCli);
				}

				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OverlayCanvasVM.OnRemoveAnnotation()");
			}));
		}

		#endregion
	}
}
