/*
 * Provides desktop, window and image sharing by adapting the library wrapper to the API
 * SharingFeatureBase expects, through the nested V5SharingAPI that forwards conference sharing
 * events, permission flags and share calls. The feature itself tracks whether a sharing-type video
 * renderer exists and exposes that as IsSharingApplicationOrDesktop, set when the renderer is
 * added and cleared when it disposes, both under one lock. It also watches conference
 * reconnection: while reconnecting and self-sharing are both true, it resets the sharing request,
 * unshares and raises the unshared notice on the UI dispatcher.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using libv5liteWrapper;
using V5LiteCommon;
using System.Windows;

namespace V5Lite.Models
{
	/// <summary>
	/// 資料共有に関する機能を提供する。
	/// </summary>
	public class SharingFeature : SharingFeatureBase
	{
		/// <summary>
		/// 実装に必要なAPIを定義する。
		/// </summary>
		private class V5SharingAPI : SharingFeatureBase.ISharingAPI
		{
			/// <summary>
			/// Every member below reads through this reference on each call rather than caching the
			/// sink or permission objects.
			/// </summary>
			private IRXLibVM5 rxLibVM5;

			public V5SharingAPI(IRXLibVM5 rxLibVM5) {
				this.rxLibVM5 = rxLibVM5;
			}

			/// <summary>
			/// ポインタ情報
			/// </summary>
			public IObservable<V5RemotePointer> RemotePointerObjectAdded {
				// The event and permission getters pass the wrapper's observables through with no
				// scheduling added, so callers receive notifications on whatever thread the sink
				// raises them.
				get { return rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.RemotePointerObjectAdded; }
			}
			/// <summary>
			/// 共有開始
			/// </summary>
			public IObservable<Vrms5.PublishSharingStateCli> StartSharing {
				get { return rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.StartSharing; }
			}
			/// <summary>
			/// 共有終了
			/// </summary>
			public IObservable<Vrms5.PublishSharingStateCli> StopSharing {
				get { return rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.StopSharing; }
			}
			/// <summary>
			/// Self参加者の共有状態の変化通知
			/// </summary>
			public IObservable<Vrms5.SharingStateCli> SelfSharingStateChanged {
				get { return rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.SelfSharingStateChanged; }
			}
			/// <summary>
			/// デスクトップ画面の共有機能の設定
			/// </summary>
			public ReactiveProperty<bool> IsSharingDesktopEnabled {
				get { return this.rxLibVM5.PermissionFeature.IsSharingDesktopEnabled; }
			}
			/// <summary>
			/// アプリケーションの共有機能の設定
			/// </summary>
			public ReactiveProperty<bool> IsSharingApplicationEnabled {
				get { return this.rxLibVM5.PermissionFeature.IsSharingApplicationEnabled; }
			}
			/// <summary>
			/// ホワイドボードの状態
			/// </summary>
			public ReactiveProperty<bool> IsWhiteboardSystemAvailabled {
				get { return this.rxLibVM5.PermissionFeature.IsWhiteboardSystemAvailabled; }
			}
			/// <summary>
			/// ポインター情報送信の状態
			/// </summary>
			public ReactiveProperty<bool> IsSharingOverlayCursorSendAvailable {
				get { return this.rxLibVM5.PermissionFeature.IsSharingOverlayCursorSendAvailable; }
			}

			/// <summary>
			/// 共有機能スイッチの切り替え
			/// </summary>
			public void ChangeSharingFunctionSwitch(bool value) {
				rxLibVM5.V5Library.VideoSubscriber.changeSharingFunctionSwitch(value);
			}
			/// <summary>
			/// 共有の解除
			/// </summary>
			public void Unshare() {
				rxLibVM5.V5Library.Unshare();
			}

			/// <summary>
			/// OS画面（ディスクトップ）の共有
			/// </summary>
			public void ShareSysDesktop(string desktopId, bool pointingState) {
				rxLibVM5.V5Library.ShareSysDesktop(desktopId, pointingState);
			}

			/// <summary>
			/// クライアントアプリケーションの共有
			/// </summary>
			public void ShareAppWindow(string windowId) {
				rxLibVM5.V5Library.ShareAppWindow(windowId);
			}

			/// <summary>
			/// OS画像データの共有
			/// </summary>
			public void ShareImageData(int width, int height) {
				rxLibVM5.V5Library.ShareImageData(width, height);
			}

			/// <summary>
			/// OS画像データの送信
			/// </summary>
			public unsafe void PutShareImage(byte[] data, int width, int height, int size) {
				// Pins the array so the native call gets a stable pointer to its first byte; a
				// null array throws NullReferenceException and an empty one throws
				// IndexOutOfRangeException before anything is sent, and size is passed on without
				// being checked against data.Length.
				fixed (byte* p = &data[0]) {
					rxLibVM5.V5Library.putShareImage( p, width, height, size );
				}
			}

			/// <summary>
			/// 共有開始を確認する
			/// </summary>
			public bool WillStartSharingRequest(WillStartSharingRequestObject request, vrms5cli.VM5WillSharingType_tag type, bool showCursor) {
				// Returns the library's answer unchanged; type selects which kind of share the
				// request concerns, and showCursor is passed only on the start side.
				return rxLibVM5.V5Library.WillStartSharingRequest(request, type, showCursor);
			}
			/// <summary>
			/// 共有終了を確認する
			/// </summary>
			public bool WillStopSharingRequest(WillStopSharingRequestObject request, vrms5cli.VM5WillSharingType_tag type) {
				return rxLibVM5.V5Library.WillStopSharingRequest(request, type);
			}

			/// <summary>
			/// OSにある窓、ディスクトップ画面のリストを取得する
			/// </summary>
			public V5WindowsAndDesktopsCli GetWindowsAndDesktops() {
				return rxLibVM5.V5Library.GetWindowsAndDesktops();
			}
		}

		#region Properties

		/// <summary>
		/// RXライブラリシステム
		/// </summary>
		private IRXLibVM5 RXLibVM5 { get; set; }
		
		/// <summary>
		/// PC画面共有状態
		/// </summary>
		public ReactiveProperty<bool> IsSharingApplicationOrDesktop { get; private set; }

		/// <summary>
		/// Guards pcWindowVideoRenderer and IsSharingApplicationOrDesktop; because the protected
		/// LockObj setter can swap it, both handlers lock whatever object LockObj holds at that
		/// moment.
		/// </summary>
		private object lockObj = new object();
		
		/// <summary>
		/// lock専用のオブジェクト
		/// </summary>
		protected object LockObj
		{
			get { return lockObj; }
			set { lockObj = value; }
		}
		
		/// <summary>
		/// 会議サーバー再接続のため画面共有を非共有にする必要があるか
		/// </summary>
		public IObservable<System.Reactive.Unit> UnshareRequiredByReconnectingConferenceServer { get; private set; }

		#endregion

		#region Private Field

		/// <summary>
		/// The current sharing renderer, or null when none is live; set in the added handler and
		/// cleared in the dispose handler.
		/// </summary>
		private vrms5cli.IVideoRenderer pcWindowVideoRenderer;

		#endregion Field

		/// <summary>
		/// 自動Disposeオブジェクト
		/// </summary>
		private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new CompositeDisposable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SharingFeature(Dispatcher uiDispatcher, IRXLibVM5 rxLibVM5)
			: base(uiDispatcher, new V5SharingAPI(rxLibVM5))
		{
			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] SharingFeature#SharingFeature");

			if(rxLibVM5 == null) {
				throw new ArgumentNullException("rxLibVM5 is null.");
			}

			this.RXLibVM5 = rxLibVM5;

			// Starts false; only the renderer handlers change it, and the composite disposes it
			// with this feature.
			IsSharingApplicationOrDesktop = new ReactiveProperty<bool>( false ).AddTo( this.Disposable );

			this.RXLibVM5.V5Library.VideoSubscriber.VideoRendererAddedEvent += VideoSubscriber_VideoRendererAddedEvent;

			// CombineLatest emits only after IsReconnecting and the inherited IsShareSomethingSelf
			// have each produced a value, then again whenever either changes: reconnect true with
			// shareSelf true gives true and passes as one Unit, while reconnect returning to false
			// gives false and is dropped. The chain is built per subscriber, so each Subscribe
			// starts its own combination and debug log.
			UnshareRequiredByReconnectingConferenceServer = this.RXLibVM5.ConferenceFeature.IsReconnecting
				.CombineLatest( IsShareSomethingSelf, ( reconnect, shareSelf ) =>  
					reconnect && shareSelf 
				)
				.Do( ( n ) => Logging.Instance.Log( VM5LoggingBase.Level.DEBUG,
				"SharingFeature Reconnecting to Conference Server needUnShare : {0}", n ) )
				.Where( needUnshare => needUnshare )
				.Select( _ => System.Reactive.Unit.Default )
				.ObserveOn( uiDispatcher );

			// This class subscribes once itself, so every true combination leads to
			// UnshareByReconnectConferenceServer on the UI thread.
			UnshareRequiredByReconnectingConferenceServer.Do( _ => Logging.Instance.Log( VM5LoggingBase.Level.DEBUG,
				"SharingFeature#UnshareRequiredByReconnectingConferenceServer" ) )
				.Subscribe( _ => UnshareByReconnectConferenceServer() );

			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] SharingFeature#SharingFeature");
		}

		/// <summary>
		/// 会議サーバー再接続による共有解除
		/// </summary>
		private void UnshareByReconnectConferenceServer() {
			Logging.Instance.Log( VM5LoggingBase.Level.DEBUG, "[In] SharingFeature#UnshareByReconnectConferenceServer" );
			// The type is read before the request reset and Unshare, and that value is what
			// RaiseUnshared receives afterwards.
			var sharingType = GetCurrentSharingType();
			Logging.Instance.Log( VM5LoggingBase.Level.DEBUG, "SharingFeature#UnshareByReconnectConferenceServer Current SharingType : {0}", sharingType );
			//共有要求情報をリセットする
			ClearSharingRequest();
			//共有解除
			RXLibVM5.V5Library.Unshare();
			//共有非表示
			RaiseUnshared( sharingType );
			Logging.Instance.Log( VM5LoggingBase.Level.DEBUG, "[Out] SharingFeature#UnshareByReconnectConferenceServer" );
		}

		protected override void Dispose( bool diposing ) {
			if(diposing) {
				// Disposes the composite, which holds IsSharingApplicationOrDesktop, then lets the
				// base class release its own resources.
				Disposable.Dispose();
			}
			base.Dispose( diposing );
		}

		/// <summary>
		/// 映像レンダラー追加時の処理
		/// </summary>
		/// <param name="renderer"></param>
		private void VideoSubscriber_VideoRendererAddedEvent( vrms5cli.IVideoRenderer renderer ) {
			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] SharingFeature#VideoSubscriber_VideoRendererAddedEvent");

			// Renderers of any other media type are ignored and leave the flag untouched.
			if( renderer.getMediaType() == vrms5cli.IVideoRenderer.MediaType.SHARING ) {
				lock( LockObj ) {
					if( pcWindowVideoRenderer != null ) {
						pcWindowVideoRenderer.DisposeEvent -= VideoRenderer_DisposeEvent;
					}
					renderer.DisposeEvent += VideoRenderer_DisposeEvent;
					// Only one renderer is held; a second sharing renderer replaces the first,
					// whose dispose handler is detached.
					pcWindowVideoRenderer = renderer;
					// Stays true across a replacement; it drops to false only when the renderer
					// currently held disposes.
					IsSharingApplicationOrDesktop.Value = true;
				}
			}

			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] SharingFeature#VideoSubscriber_VideoRendererAddedEvent");
		}

		/// <summary>
		/// 映像レンダラー破棄時の処理
		/// </summary>
		private void VideoRenderer_DisposeEvent() {
			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] SharingFeature#VideoRenderer_DisposeEvent");

			lock( LockObj ) {
				// Only the held renderer has this handler attached, so the field refers to the
				// renderer that just fired; clearing it under the lock keeps field and flag in
				// step with the added handler.
				pcWindowVideoRenderer.DisposeEvent -= VideoRenderer_DisposeEvent;
				pcWindowVideoRenderer = null;
				IsSharingApplicationOrDesktop.Value = false;
			}

			Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] SharingFeature#VideoRenderer_DisposeEvent");
		}
	}
}
