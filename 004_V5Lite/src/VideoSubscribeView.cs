/*
 * Receives the video renderers the SDK subscriber hands over and wraps each in a view model. It
 * keeps view models and renderers in one map that feeds the layout count, the occupant flag and
 * the self-view toggle. Participant renderers go into the map directly. Application renderers go
 * either into the main window layout or into a single separate window, depending on the current
 * status, and both paths run through the UI dispatcher. Removing an application view from the
 * layout moves the same renderer into the outside window, and closing that window by the user
 * moves it back. The outside window's handle is excluded from local screen sharing while it is
 * shown.
 */
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using vrms5cli;
using V5Lite.Models;
using V5Lite.MassVideoLayout;
using V5Lite;
using V5LiteCommon;
using V5LiteCommon.Util;

namespace V5Lite
{
	public class VideoSubscribeView
	{
		/// <summary>
		/// Raised after a view model is registered or unregistered and after the self-view layout
		/// flag is toggled; when raised from registration it runs while lockObject is held.
		/// </summary>
		public event Action VideoRegistrationChanged;

		private RXLibVM5 rxLibVM5;
		private MainWindow mainWindow;
		/// <summary>
		/// Layout rectangle sent to the SDK. Reset zeroes every field and then sets width and
		/// height; VideoAreaSizeChanged later overwrites only width and height.
		/// </summary>
		private V5VideoRectCli v5VideoRectCli;
		/// <summary>
		/// Maps each in-window view model to its renderer. The renderer shown in the outside window
		/// is not in this map, so it is never counted by LayoutedVideoCount or HasOccupant.
		/// </summary>
		private Dictionary<VideoViewVM, IVideoRenderer> inWindowVideoRenderers = new Dictionary<VideoViewVM, IVideoRenderer>();

		/// <summary>
		/// 同時にWindow外側に加工レイアウトキャンセラで表示できる共有アプリケーションは1つ。
		/// 複数共有されているアプリケーションをそのまま表示されると、その数だけWindow外側の映像を加工レイアウトキャンセラで表示しなければならない。
		/// </summary>
		private enum SharedApplicationVideoStatus
		{
			/// <summary>
			/// InLayout sends new application renderers to the main window layout; Outside sends
			/// them to the separate window.
			/// </summary>
			InLayout,
			Outside
		}

		/// <summary>
		/// Window外側に表示されている共有アプリケーションの状態。
		/// </summary>
		private class OutsideWindowContext
		{
			//////////////////////////////////////////////////////////////////////////////////////////
			// フィールド宣言
			//
			private IVideoRenderer renderer = null;
			private OutsideParticipantVideoWindow window = null;
			private OutsideParticipantVideoWindowVM vm = null;

			//////////////////////////////////////////////////////////////////////////////////////////
			// プロパティ
			//
			/// <summary>
			/// 映像レンダラ。
			/// </summary>
			public IVideoRenderer Renderer
			{
				get
				{
					return this.renderer;
				}
			}

			/// <summary>
			/// ウィンドウ。
			/// </summary>
			public OutsideParticipantVideoWindow Window
			{
				get
				{
					return this.window;
				}
			}

			/// <summary>
			/// ウィンドウのVM。
			/// </summary>
			public OutsideParticipantVideoWindowVM ViewModel
			{
				get
				{
					return this.vm;
				}
			}

			/// <summary>
			/// アクセス可能かどうか。
			/// </summary>
			public bool IsAvailable
			{
				get
				{
					// Available only when all three references are set, so after Release, or after
					// Update with any null, Left and Top return NaN.
					return this.renderer != null && this.window != null && this.vm != null;
				}
			}

			//////////////////////////////////////////////////////////////////////////////////////////
			// メソッド宣言
			//
			public void Update(IVideoRenderer renderer, OutsideParticipantVideoWindow window, OutsideParticipantVideoWindowVM vm)
			{
				this.renderer = renderer;
				this.window = window;
				this.vm = vm;
			}

			public void Release()
			{
				// Only clears the references. The caller must close the window and release the
				// renderer.
				this.Update(null, null, null);
			}

			/// <summary>
			/// このウィンドウの左上の画面座標。
			/// </summary>
			public double Left
			{
				get
				{
					if (!this.IsAvailable)
					{
						return Double.NaN;
					}
					return this.window.Left;
				}
			}

			/// <summary>
			/// このウィンドウの左上の画面座標。
			/// </summary>
			public double Top
			{
				get
				{
					if (!this.IsAvailable)
					{
						return Double.NaN;
					}
					return this.window.Top;
				}
			}
		}

		/// <summary>
		/// 共有アプリケーションの取り扱い
		/// </summary>
		private SharedApplicationVideoStatus applicationVideoStatus;
		/// <summary>
		/// （加工レイアウトキャンセラに表示されている場合の）Window外側に表示されている共有アプリケーションの状態
		/// </summary>
		private OutsideWindowContext currentOutsideWindowContext = new OutsideWindowContext();
		/// <summary>
		/// Position of the last outside window whose renderer was disposed. It is reused when no
		/// window is current, and NaN means there is none; a user close resets both values.
		/// </summary>
		private double lastOutsideWindowLeft = double.NaN;
		private double lastOutsideWindowTop = double.NaN;
		/// <summary>
		/// Window外側に表示している共有アプリケーションのWindowハンドル。
		/// ローカル画面共有から除外する必要がある。
		/// </summary>
		private IntPtr outsideWindowHandle = IntPtr.Zero;

		/// <summary>
		/// いずれかの映像レンダラが占有状態かどうか。
		/// </summary>
		public ReactiveProperty<bool> HasOccupant { get; set; }

		private PersistenceManager persistenceManager;

		/// <summary>
		/// Guards inWindowVideoRenderers, the outside window context and the status.
		/// </summary>
		private object lockObject = new object();

		/// <summary>
		/// Read once at construction and passed to every view model created here.
		/// </summary>
		private bool ShowDebugInfo { get; set; }

		private SelfImageUploader ImageUploader { get; set; }

		private SharedApplicationVideoStatus ApplicationVideoStatus
		{
			get { return applicationVideoStatus; }
			set
			{
				applicationVideoStatus = value;
			}
		}

		public VideoSubscribeView(RXLibVM5 rxLibVM5, MainWindow mainwindow, PersistenceManager persistenceManager)
		{
			this.rxLibVM5 = rxLibVM5;
			if (mainwindow == null)
			{
				throw new System.ArgumentNullException("mainwindow is null.");
			}

			if (persistenceManager == null)
			{
				throw new System.ArgumentNullException("persistenceManager is null.");
			}

			mainWindow = mainwindow;
			this.persistenceManager = persistenceManager;

			ShowDebugInfo = new LogSettingManager().SHOW_RAWFRAME_DEBUG_INFO;

			// Reset reads mainWindow.VideoAreaBase, so it must come after mainWindow is assigned.
			Reset();

			this.rxLibVM5.V5Library.VideoSubscriber.VideoRendererAddedEvent += VideoRendererAdded;

			ImageUploader = new SelfImageUploader(this.rxLibVM5, CustomConstants.MassVideoLayout.SELF_IMAGE_UPLOAD_SIZE, 
				CustomConstants.MassVideoLayout.SELF_IMAGE_UPLOAD_INTERVAL);

			this.HasOccupant = new ReactiveProperty<bool>();

			// A ReactiveProperty subscription delivers the current value at once. The map is still
			// empty at that point, so this first call does nothing.
			this.rxLibVM5.SettingsFeature.IsSetShowSelfView.Subscribe(this.ChangeSelfViewVisibility);
		}

		private void ChangeSelfViewVisibility(bool visible)
		{
			// Only the first self-view renderer found is toggled. The entry stays registered
			// either way; only its in-layout flag changes.
			var renderer = this.inWindowVideoRenderers.Values
				.FirstOrDefault(r => r.IsSelfView());

			if (renderer != null)
			{
				renderer.setInLayout(visible);
				this.RaiseVideoRegistrationChanged();
			}
		}

		/// <summary>
		/// 加工レイアウトに載っている映像の数。
		/// </summary>
		public int LayoutedVideoCount
		{
			get
			{
				// Counts only entries whose renderer is in the layout. For example, with three
				// participants and the self view hidden, the count is 2.
				lock (lockObject)
				{ return this.inWindowVideoRenderers.Where(paire => paire.Value.isInLayout()).Count(); }
			}
		}

		public void Reset()
		{
			// default() zeroes all fields. The uint cast truncates, so an ActualWidth of 640.7
			// becomes 640, and it gives 0 before WPF has laid out the area.
			this.v5VideoRectCli = default(V5VideoRectCli);
			this.v5VideoRectCli.width = (uint)this.mainWindow.VideoAreaBase.ActualWidth;
			this.v5VideoRectCli.height = (uint)this.mainWindow.VideoAreaBase.ActualHeight;

			this.rxLibVM5.V5Library.VideoSubscriber.setLayoutArea(this.v5VideoRectCli);
		}

		/// <summary>
		/// CallerMemberName fills callerName with the calling method's name, so the log shows which
		/// path released the renderer. A null renderer is ignored.
		/// </summary>
		static void DisposeVideoRenderer(IVideoRenderer renderer, [System.Runtime.CompilerServices.CallerMemberName] string callerName="Unknown Caller")
		{
			if (renderer != null)
			{
				renderer.Release();
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "{0} disposed a video renderer.", callerName);
			}
		}

		/// <summary>
		/// 取得したビデオストリームレンダラをキューに保存
		/// </summary>
		public void VideoRendererAdded(IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] VideoSubscribeView#VideoRendererAdded DisplayName : {0}, MediaType : {1}",
				renderer.getDisplayName(), renderer.getMediaType());

			// Every renderer from the SDK event enters here.
			this.AddParticipantVideo(renderer);

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] VideoSubscribeView#VideoRendererAdded");
		}

		private void AddParticipantVideo(IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] VideoSubscribeView#AddParticipantVideo DisplayName : {0}, MediaType : {1}",
				renderer.getDisplayName(), renderer.getMediaType());

			// Media types other than Participant and Application are ignored. Such a renderer is
			// neither registered nor released.
			switch (renderer.getMediaType())
			{
				case IVideoRenderer.MediaType.Participant:
					bool inLayout = true;
					// A participant is placed in the layout unless it is the self view and the
					// show-self-view setting is off.
					if (renderer.IsSelfView() && !this.rxLibVM5.SettingsFeature.IsSetShowSelfView.Value)
						inLayout = false;
					renderer.setInLayout(inLayout);

					var participantVM = new ParticipantVideoVM(this.rxLibVM5, renderer, this.mainWindow, this.ShowDebugInfo);
					this.RegisterInWindowVideoRenderer(participantVM, renderer);
					// ParticipantVideoDisposed later unsubscribes this handler and releases the
					// renderer.
					participantVM.Disposed += this.ParticipantVideoDisposed;

					// The self view feeds the image uploader only if mass video layout permission
					// is granted at the moment the renderer arrives.
					if (renderer.IsSelfView() &&
						this.rxLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled.Value)
					{
						Logging.Instance.Log(VM5LoggingBase.Level.Level1,
							"VideoSubscribeView#AddParticipantVideo attach renderer[{0}] to ImageUploader.",
							renderer.getDisplayName());

						this.ImageUploader.AttachRenderer(renderer);
					}
					break;

				case IVideoRenderer.MediaType.Application:
					this.AddApplicationVideo(renderer);
					break;

				default:
					break;
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] AddParticipantVideo");
		}

		/// <summary>
		/// 参加者による加工レイアウト場所占有映像がDispose状態になった
		/// </summary>
		void ParticipantVideoDisposed(ParticipantVideoVM disposedParticipantVideoVM)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] VideoSubscribeView#ParticipantVideoDisposed {0}", disposedParticipantVideoVM.DisplayName);

			lock (lockObject)
			{
				// The ContainsKey check makes a repeated Disposed for the same view model a no-op.
				// The renderer is read before UnregisterInWindowVideoRenderer removes the entry.
				if (this.inWindowVideoRenderers.ContainsKey(disposedParticipantVideoVM))
				{
					disposedParticipantVideoVM.Disposed -= ParticipantVideoDisposed;

					var renderer = this.inWindowVideoRenderers[disposedParticipantVideoVM];
					this.UnregisterInWindowVideoRenderer(disposedParticipantVideoVM);
					DisposeVideoRenderer(renderer);
				}
			}
			
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ParticipantVideoDisposed");
		}

		private void ApplicationVideoDisposed(ApplicationViewVM disposedApplicationVideoVM)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] VideoSubscribeView#ApplicationVideoDisposed : disposedApplicationVideoVM {0} {1}",
				disposedApplicationVideoVM.GetHashCode(), disposedApplicationVideoVM.DisplayName);

			lock (lockObject)
			{
				// Same sequence as for participants: unsubscribe, read the renderer, unregister,
				// release.
				if (this.inWindowVideoRenderers.ContainsKey(disposedApplicationVideoVM))
				{
					disposedApplicationVideoVM.Disposed -= ApplicationVideoDisposed;

					var renderer = this.inWindowVideoRenderers[disposedApplicationVideoVM];
					this.UnregisterInWindowVideoRenderer(disposedApplicationVideoVM);
					DisposeVideoRenderer(renderer);
				}
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ApplicationVideoDisposed");
		}

		private void ApplicationVideoRemovedFromLayoutTarget(ApplicationViewVM removedAppliationVideoVM)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] ApplicationVideoRemovedFromLayoutTarget");

			lock (lockObject)
			{
				// Unregisters without releasing the renderer, sets the status to Outside, and
				// re-adds the same renderer. AddApplicationVideo then schedules
				// AddOutsideApplicationVideo for it.
				if (this.inWindowVideoRenderers.ContainsKey(removedAppliationVideoVM))
				{
					removedAppliationVideoVM.Disposed -= ApplicationVideoDisposed;

					var renderer = this.inWindowVideoRenderers[removedAppliationVideoVM];
					this.UnregisterInWindowVideoRenderer(removedAppliationVideoVM);

					this.applicationVideoStatus = SharedApplicationVideoStatus.Outside;
					this.AddApplicationVideo(renderer);
				}
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] ApplicationVideoRemovedFromLayoutTarget");
		}

		/// <summary>
		/// 共有アプリケーション映像を画面に追加する。
		/// </summary>
		private void AddApplicationVideo(IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"VideoSubscribeView#AddApplicationVideo()  DisplayName : {0}, MediaType : {1}",
				renderer.getDisplayName(), renderer.getMediaType());

			// The status is read now, but the view is built later on the UI thread through
			// BeginInvoke. Callers that hold lockObject therefore return before the video is
			// added.
			if (this.ApplicationVideoStatus == SharedApplicationVideoStatus.Outside)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					AddOutsideApplicationVideo(renderer);
				}));
			}
			else
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					AddLayoutedApplicationVideo(renderer);
				}));
			}
		}

		private void AddLayoutedApplicationVideo(IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] VideoSubscribeView#AddLayoutedApplicationVideo : DisplayName : {0}, MediaType : {1}",
				this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName()), renderer.getMediaType());

			renderer.setInLayout(true);
			var vm = new ApplicationViewVM(this.rxLibVM5, renderer, this.mainWindow, this.ShowDebugInfo);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "ApplicationViewVM constructed : {0}", vm.GetHashCode());
			vm.RemovedFromLayoutTarget += this.ApplicationVideoRemovedFromLayoutTarget;
			vm.Disposed += this.ApplicationVideoDisposed;
			this.RegisterInWindowVideoRenderer(vm, renderer);

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] VideoSubscribeView#AddLayoutedApplicationVideo");
		}

		/// <summary>
		/// At most one outside window exists. The new window is created and shown first; then any
		/// previous window is detached, its sharing exclusion removed and it is closed. Its
		/// renderer is released before the context points at the new objects.
		/// </summary>
		private void AddOutsideApplicationVideo(IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,
				"[In] AddOutsideWindowVideo : {0}", 
				this.rxLibVM5.ConferenceFeature.DisplayNameConverter(renderer.getDisplayName()));

			lock (lockObject)
			{
				renderer.setInLayout(false);

				var windowRect = this.CalcWorkingAreaRect();
				var outsideWindow = new OutsideParticipantVideoWindow(this.rxLibVM5, windowRect);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "  windowRect.Height : {0}", windowRect.Height);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "  windowRect.Width : {0}", windowRect.Width);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "  outsideWindow.ActualHeight : {0}", outsideWindow.ActualHeight);
				Logging.Instance.Log(VM5LoggingBase.Level.Info, "  outsideWindow.ActualWidth : {0}", outsideWindow.ActualWidth);
				var outsideWindowVM = new OutsideParticipantVideoWindowVM(this.rxLibVM5, renderer, outsideWindow, this.ShowDebugInfo);

				// Initial position comes from the current window if there is one, otherwise from
				// the saved position, otherwise from the window's own placement within windowRect.
				if (this.currentOutsideWindowContext.IsAvailable)
				{
					outsideWindow.SetInitialLocation(this.currentOutsideWindowContext.Left, this.currentOutsideWindowContext.Top);
				}
				else if (!Double.IsNaN(this.lastOutsideWindowLeft) && !Double.IsNaN(this.lastOutsideWindowTop))
				{
					outsideWindow.SetInitialLocation(this.lastOutsideWindowLeft, this.lastOutsideWindowTop);
				}

				outsideWindow.DataContext = outsideWindowVM;
				outsideWindowVM.Closed += this.OutsideWindowClosed;
				outsideWindowVM.VideoRendererDisposed += this.OutSideWindowDisposed;
				outsideWindow.Show();

				if (this.currentOutsideWindowContext.IsAvailable)
				{
					// Handlers are detached before Close. Any Closed or VideoRendererDisposed
					// raised by closing the old window then cannot reach OutsideWindowClosed or
					// OutSideWindowDisposed and alter the new state.
					this.currentOutsideWindowContext.ViewModel.Closed -= this.OutsideWindowClosed;
					this.currentOutsideWindowContext.ViewModel.VideoRendererDisposed -= this.OutSideWindowDisposed;
					this.rxLibVM5.SharingFeature.RemoveSharingExclude(this.outsideWindowHandle);
					this.currentOutsideWindowContext.Window.Close();
				}

				// Read after Show, since WindowInteropHelper returns IntPtr.Zero until the native
				// window exists.
				this.outsideWindowHandle = new WindowInteropHelper(outsideWindow).Handle;
				// 外側の共有アプリケーションのウィンドウはローカル画面共有から除外する
				this.rxLibVM5.SharingFeature.AddSharingExclude(this.outsideWindowHandle);
				// Releases the renderer of the replaced window. When no window was current this is
				// null and is ignored.
				DisposeVideoRenderer(this.currentOutsideWindowContext.Renderer);
				this.currentOutsideWindowContext.Update(renderer, outsideWindow, outsideWindowVM);
			}
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] AddOutsideWindowVideo");
		}

		/// <summary>
		/// メインウィンドウがあるスクリーンの作業領域を論理座標で返す。
		/// </summary>
		private Rect CalcWorkingAreaRect()
		{
			// WorkingArea excludes the taskbar and is in device pixels for the monitor that holds
			// the main window. The transformer converts it to WPF units; at 150% scaling, a
			// 1920-pixel width becomes 1280.
			var workingArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(mainWindow).Handle).WorkingArea;

			var trans = new CoordinateTransformer(this.mainWindow);

			return trans.FromDevice(workingArea);
		}

		/// <summary>
		/// Window外側の映像ウィンドウが閉じられた。
		/// </summary>
		private void OutsideWindowClosed(OutsideParticipantVideoWindowVM closedOutsideVideoWindowVM)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info,"[In] OutsideWindowClosed");
			lock (lockObject)
			{
				// The status is set to InLayout first so that AddApplicationVideo routes the kept
				// renderer back to the layout. The renderer is reused, not released, and the saved
				// position is cleared.
				this.ApplicationVideoStatus = SharedApplicationVideoStatus.InLayout;
				if (this.currentOutsideWindowContext.IsAvailable)
				{
					this.AddApplicationVideo(this.currentOutsideWindowContext.Renderer);
					this.rxLibVM5.SharingFeature.RemoveSharingExclude(this.outsideWindowHandle);
					this.currentOutsideWindowContext.Release();
				}
				this.lastOutsideWindowLeft = Double.NaN;
				this.lastOutsideWindowTop = Double.NaN;
			}
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OutsideWindowClosed");
		}

		/// <summary>
		/// Window外側の映像がDispose状態になった。
		/// </summary>
		private void OutSideWindowDisposed(OutsideParticipantVideoWindowVM disposedOutsideVideoWindowVM)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OutSideWindowDisposed");
			lock (lockObject)
			{
				// The renderer is released and the window's position is remembered for the next
				// outside window. The window itself is not closed here.
				if (this.currentOutsideWindowContext.IsAvailable)
				{
					DisposeVideoRenderer(this.currentOutsideWindowContext.Renderer);
					this.lastOutsideWindowLeft = this.currentOutsideWindowContext.Left;
					this.lastOutsideWindowTop = this.currentOutsideWindowContext.Top;
					this.rxLibVM5.SharingFeature.RemoveSharingExclude(this.outsideWindowHandle);
					this.currentOutsideWindowContext.Release();
				}
			}
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OutSideWindowDisposed");
		}

		/// <summary>
		/// ビデオ描画エリアのサイズが変更された
		/// </summary>
		public void VideoAreaSizeChanged(uint width, uint height)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] VideoAreaSizeChanged");
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "  W:{0}, H:{1}", width, height);

			// SDK にサイズ変更を伝える
			this.v5VideoRectCli.width = width;
			this.v5VideoRectCli.height = height;

			this.rxLibVM5.V5Library.VideoSubscriber.setLayoutArea(v5VideoRectCli);

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] VideoAreaSizeChanged");
		}

		private void RegisterInWindowVideoRenderer(VideoViewVM vm, IVideoRenderer renderer)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] VideoSubscribeView#RegisterLayoutedVideoRenderer");

			lock (lockObject)
			{
				// Dictionary.Add throws ArgumentException if the same view model is registered
				// twice.
				renderer.OccupantChangedEvent += this.Renderer_OccupantChangedEvent;
				this.inWindowVideoRenderers.Add(vm, renderer);
				this.RaiseVideoRegistrationChanged();
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] VideoSubscribeView#RegisterLayoutedVideoRenderer");
		}

		private void Renderer_OccupantChangedEvent(bool isOccupant)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "VideoSubscribeView#Renderer_OccupantChangedEvent isOccupant : {0}",
				isOccupant);
			lock (this.lockObject)
			{
				// Recomputed over every registered renderer rather than taken from isOccupant. If
				// two renderers occupy and one releases, the event carries false but HasOccupant
				// stays true.
				this.HasOccupant.Value =
					this.inWindowVideoRenderers.Values.Any(renderer => renderer.IsOccupant());
			}
		}

		private void UnregisterInWindowVideoRenderer(VideoViewVM vm)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] VideoSubscribeView#UnregisterLayoutedVideoRenderer");

			lock (lockObject)
			{
				if (this.inWindowVideoRenderers.ContainsKey(vm))
				{
					vm.Renderer.OccupantChangedEvent -= this.Renderer_OccupantChangedEvent;
					this.inWindowVideoRenderers.Remove(vm);
					// Recomputed because the removed renderer may have been the only occupant.
					this.HasOccupant.Value =
						this.inWindowVideoRenderers.Values.Any(renderer => renderer.IsOccupant());
					this.RaiseVideoRegistrationChanged();
				}
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] VideoSubscribeView#UnregisterLayoutedVideoRenderer");
		}

		private void RaiseVideoRegistrationChanged()
		{
			if (this.VideoRegistrationChanged != null)
			{
				this.VideoRegistrationChanged();
			}
		}
	}
}
