/*
 * Base view model for one video tile. It holds the renderer, bindable image, size, margin and
 * z-order values, display-name settings and an optional debug overlay. Subclasses push frames
 * through Render and call SetDebugInfo once per frame to show resolution and frames per second.
 * Dispose(true) disposes the reactive properties collected in Disposable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Subjects;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows;
using V5Lite.Models;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using V5Lite;
using vrms5cli;

namespace V5Lite
{
	public class VideoViewVM : BindableBase, IDisposable
	{
		/// <summary>
		/// ReactiveProperties created with AddTo are collected here and disposed together by
		/// Dispose(true).
		/// </summary>
		protected CompositeDisposable Disposable { get; } = new CompositeDisposable();

		private IVideoRenderer videoRenderer;

		private ImageSource videoImageSource;
		private double videoImageWidth;
		private double videoImageHeight;
		private double width;
		private double height;
		private Thickness margin;

		/// <summary>
		/// Fixed values that are exposed only through getters.
		/// </summary>
		private double displayNameHeight = 20;
		private double displayNameWidth;
		private double displayNameFontSize = 12;
		// 表示名表示
		public ReactiveProperty<string> DisplayName { get; private set; }
		/// <summary>
		/// Not created by the base constructors, so this and the flip, uniform and set-uniform
		/// properties stay null unless a subclass assigns them.
		/// </summary>
		public ReactiveProperty<bool> IsShowDisplayName { get; protected set; }
		public ReactiveProperty<bool> IsAutoHideDisplayName { get; protected set; }
		// 参加者映像左右反転
		public ReactiveProperty<bool> IsFlipSelfView { get; protected set; }
		// 参加者一覧で[すべて表示枠サイズ統一]が設定されている場合はtrue
		public ReactiveProperty<bool> IsParticipantViewUniform { get; protected set; }
		/// <summary>
		/// 表示名を強制で非表示にする場合は、trueを設定する。
		/// trueの場合は、IsShowDisplayNameに関わらず、常に非表示になる。
		/// </summary>
		public bool DisplayNameHideForce { get; set; } = false;
		// 全映像サイズを統一して表示する
		public ReactiveProperty<bool> IsSetUniform { get; protected set; }

		private bool showDebugInfo;
		private string debugInfo;
		private int zIndex;

		protected int FrameCount { get; set; }
		protected long PrevTime { get; set; }
		/// <summary>
		/// Never set in this class; SetDebugInfo reports whatever it holds.
		/// </summary>
		protected Size LastBitmapSize { get; set; }

		public double DisplayNameHeight
		{
			get { return this.displayNameHeight; }
		}

		public double DisplayNameWidth
		{
			get { return this.displayNameWidth; }
			set { this.SetProperty(ref this.displayNameWidth, value); }
		}

		public double DisplayNameFontSize
		{
			get { return this.displayNameFontSize; }
		}

		public bool ShowDebugInfo
		{
			get
			{
				return this.showDebugInfo;
			}
			protected set
			{
				this.SetProperty(ref this.showDebugInfo, value);
				// DebugInfoVisibility is computed from ShowDebugInfo, so its change notification
				// must be raised by hand.
				this.RaisePropertyChanged("DebugInfoVisibility");
			}
		}

		public Visibility DebugInfoVisibility
		{
			get 
			{
				if (this.ShowDebugInfo)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public string DebugInfo
		{
			get { return this.debugInfo; }
			set { this.SetProperty(ref this.debugInfo, value); }
		}

		public int ZIndex
		{
			get { return this.zIndex; }
			set { this.SetProperty(ref this.zIndex, value); }
		}

		public VideoViewVM()
		{
			this.IsAutoHideDisplayName = new ReactiveProperty<bool>(false).AddTo(this.Disposable);
			this.DisplayName = new ReactiveProperty<string>().AddTo(this.Disposable);

		}

		/// <summary>
		/// Chains to the parameterless constructor so that DisplayName and IsAutoHideDisplayName
		/// exist. A null renderer throws.
		/// </summary>
		public VideoViewVM(IVideoRenderer renderer, bool showDebugInfo) : this()
		{
			if (renderer == null)
			{
				throw new System.ArgumentNullException("renderer is null.");
			}

			this.Renderer = renderer;

			this.ShowDebugInfo = showDebugInfo;
		}

		~VideoViewVM()
		{
			// Dispose(false) does nothing, so the reactive properties are released only by an
			// explicit Dispose.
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
				this.Disposable.Dispose();
			}
		}

		public IVideoRenderer Renderer
		{
			get { return this.videoRenderer; }
			private set
			{
				this.videoRenderer = value;
			}
		}

		public ImageSource VideoImageSource
		{
			get { return this.videoImageSource; }
			set
			{
				this.SetProperty(ref this.videoImageSource, value);
			}
		}

		public double VideoImageWidth
		{
			get { return this.videoImageWidth; }
			set { this.SetProperty(ref this.videoImageWidth, value); }
		}

		public double VideoImageHeight
		{
			get { return this.videoImageHeight; }
			set { this.SetProperty(ref this.videoImageHeight, value); }
		}

		public double Width
		{
			get { return this.width; }
			set { this.SetProperty(ref this.width, value); }
		}

		public double Height
		{
			get { return this.height; }
			set { this.SetProperty(ref this.height, value); }
		}

		public Thickness Margin
		{
			get { return this.margin; }
			set { this.SetProperty(ref this.margin, value); }
		}

		protected void Render(ImageSource source, Size renderSize)
		{
			// Exceptions from the property setters, including binding updates, are logged rather
			// than passed to the caller.
			try
			{
				this.VideoImageSource = source;
				this.VideoImageWidth = renderSize.Width;
				this.VideoImageHeight = renderSize.Height;
			}
			catch (Exception e)
			{
				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Critical, "Renderring Error cause: {0}", e);
			}
		}

		protected void SetDebugInfo()
		{
			if (!this.ShowDebugInfo)
			{
				return;
			}

			this.FrameCount++;

			// Ticks / 10000 turns 100-nanosecond ticks into milliseconds. PrevTime starts at 0, so
			// the first call reports at once with FPS:1. After that, 30 calls within a second show
			// FPS:30, and the count then resets.
			if (DateTime.Now.Ticks / 10000 - this.PrevTime >= 1000)
			{
				this.DebugInfo = String.Format("{0} x {1}\r\n", LastBitmapSize.Width, LastBitmapSize.Height);
				this.DebugInfo += String.Format("FPS:{0}", this.FrameCount);

				this.FrameCount = default(int);
				this.PrevTime = DateTime.Now.Ticks / 10000;
			}
		}
	}
}
