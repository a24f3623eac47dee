/*
 * Tracks whether the local user is remote-pointing on shared content and forwards pointer
 * positions to the V5 library. The constructor derives read-only state from the library's
 * permission flag and from PointingAuthorityOnSharedWindow events (allow flag and content size),
 * and combines the two flags into the button-enabled state. ChangePointingState toggles by sending
 * a begin or release request; a begin request sets IsPointingNow only when acknowledged, while a
 * release clears it at once. Losing permission, any new allow flag, or a reconnect while pointing
 * all clear the pointing state. NoticePointer fits the content size into the given image size and
 * sends the position only when it falls inside that area.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using V5Lite;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite.Models
{
	/// <summary>
	/// ポインティング機能モデル
	/// </summary>
	public class PointingFeature : IDisposable
	{
		/// <summary>
		/// V5ライブラリ
		/// </summary>
		private RXLibVM5 rxLibVM5;
		/// <summary>
		/// ポインティングしているかどうか
		/// </summary>
		public ReactiveProperty<bool> IsPointingNow { get; private set; }
		/// <summary>
		/// リモートポインティング状態かどうか
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsRemotePointingEnabled { get; private set; }
		/// <summary>
		/// リモートポインティングボタンが押せる状態かどうか
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsRemotePointingButtonEnabled { get; private set; }
		/// <summary>
		/// 共有情報が変わったときにポインティングが許可されているかを
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsAllowPointingThisShareing { get; private set; }
		/// <summary>
		/// 共有している情報にどの程度のサイズかを知らせる
		/// </summary>
		public ReadOnlyReactiveProperty<Size> ShareContentSize { get; private set; }


		/// <summary>
		/// Released by Dispose(true); only items attached here with AddTo are disposed through it.
		/// </summary>
		CompositeDisposable Disposable { get; } = new CompositeDisposable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rxLibVM5">V5ライブラリ</param>
		public PointingFeature(RXLibVM5 rxLibVM5)
		{
			Logging.Instance.Log(Level.DEBUG, "[In] PointingFeature");

			this.rxLibVM5 = rxLibVM5;

			// Starts false; only a begin acknowledgment sets it true, while EndPointing, a
			// negative acknowledgment or a new allow flag set it false.
			this.IsPointingNow =
				new ReactiveProperty<bool>(false)
				.AddTo(this.Disposable);

			this.IsRemotePointingEnabled =
				this.rxLibVM5.PermissionFeature.IsRemotePointingEnabled
				.ToReadOnlyReactiveProperty();
			this.IsRemotePointingEnabled
				.ObserveOnUIDispatcher()
				.Subscribe(x =>
				{
					Logging.Instance.Log(Level.DEBUG, "  PointingFeature IsRemotePointingEnabled.Subscribe x : {0}", x);
					// When permission turns false, a release request is sent even if not pointing,
					// because EndPointing does not check IsPointingNow.
					if (!x)
					{
						this.EndPointing();
					}
				});

			this.IsAllowPointingThisShareing =
				rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.PointingAuthorityOnSharedWindow
				.Select(x => x.IsAllow)
				.ToReadOnlyReactiveProperty();
			// Each published allow flag, true or false, clears IsPointingNow locally without
			// sending a release request to the library.
			this.IsAllowPointingThisShareing
				.ObserveOnUIDispatcher()
				.Subscribe(x =>
			{
				Logging.Instance.Log(Level.DEBUG, "  PointingFeature IsAllowPointingThisShareing : {0}", x);

				// 許可フラグが変わったときはポインティング状態を解除する。
				this.IsPointingNow.Value = false;
			});

			// 共有情報のサイズを取得してくる
			this.ShareContentSize =
				this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.PointingAuthorityOnSharedWindow
				.Select(x => x.Size)
				.ToReadOnlyReactiveProperty();
			this.ShareContentSize
				.Where(x=>true)
				.ObserveOnUIDispatcher()
				.Subscribe(x => Logging.Instance.Log(Level.DEBUG, "  NoticePointerVM ShareContentSize : {0}", x));

			// Enabled only when both permission and sharing allow are true; for example,
			// permission true with allow false gives false.
			this.IsRemotePointingButtonEnabled =
				Observable.CombineLatest(
					this.IsRemotePointingEnabled,
					this.IsAllowPointingThisShareing,
					(a, b) => a & b
				)
				.ToReadOnlyReactiveProperty();
			// 通信断の監視をしてポインティング状態ならポインティングを解除する
			this.rxLibVM5.ConferenceFeature.IsReconnecting.CombineLatest(this.IsPointingNow,
				(isReconnect, isPointing) => isReconnect && isPointing)
				.Where(x => x)
				.Do(_ => Logging.Instance.Log(Level.DEBUG, "PointingFeature rxLibVM5.ConferenceFeature.IsReconnecting = true"))
				.Subscribe(_ => this.EndPointing())
				.AddTo(Disposable);

			Logging.Instance.Log(Level.DEBUG, "[Out] PointingFeature");
		}
		/// <summary>
		/// デスクトラクタ
		/// </summary>
		~PointingFeature() => this.Dispose(false);
		/// <summary>
		/// リソース開放
		/// </summary>
		public void Dispose() => this.Dispose(true);
		/// <summary>
		/// リソース開放
		/// </summary>
		/// <param name="diposing">ユーザーコードからのリソース開放かどうか</param>
		protected virtual void Dispose(bool diposing)
		{
			// Managed subscriptions are released only on an explicit Dispose call; the finalizer
			// passes false and releases nothing.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}

		/// <summary>
		/// The choice rests only on the local flag: true releases, otherwise a begin request is
		/// sent and the flag stays false until its reply arrives.
		/// </summary>
		public void ChangePointingState()
		{
			if (this.IsPointingNow.Value)
			{
				this.EndPointing();
			}
			else
			{
				this.BeginPoiting();
			}
		}

		private void BeginPoiting()
		{
			Logging.Instance.Log(Level.DEBUG, "[In] BeginPoiting()");

			libv5liteWrapper.RequestRemotePointingObject beginPointing = new libv5liteWrapper.RequestRemotePointingObject();
			// Because the flag turns true only here, calling ChangePointingState again before the
			// reply sends a second begin request.
			beginPointing.OnAck += () =>
			{
				Logging.Instance.Log(Level.DEBUG, "  beginPointing.OnAck");
				this.IsPointingNow.Value = true;
			};
			beginPointing.OnNack += () =>
			{
				Logging.Instance.Log(Level.DEBUG, "  beginPointing.OnNack");
				this.IsPointingNow.Value = false;
			};

			this.rxLibVM5.V5Library.RequestRemotePointing(beginPointing);

			Logging.Instance.Log(Level.DEBUG, "[Out] BeginPoiting()");
		}

		private void EndPointing()
		{
			Logging.Instance.Log(Level.DEBUG, "[In] EndPointing()");

			libv5liteWrapper.ReleaseRemotePointingObject endPointing = new libv5liteWrapper.ReleaseRemotePointingObject();
			endPointing.OnAck += () =>
			{
				Logging.Instance.Log(Level.DEBUG, "  endPointing.OnAck");
			};
			endPointing.OnNack += () =>
			{
				// 共有中断は、いろんなタイミングで起こる。
				Logging.Instance.Log(Level.DEBUG, "  endPointing.OnNack");
			};

			this.rxLibVM5.V5Library.ReleaseRemotePointing(endPointing);
			// Cleared right after the release request is sent, without waiting for its reply; both
			// reply handlers only log.
			this.IsPointingNow.Value = false;
			Logging.Instance.Log(Level.DEBUG, "[Out] EndPointing()");
		}

		/// <summary>
		/// ポインター通知
		/// </summary>
		/// <param name="pointerPosition"></param>
		/// <param name="imageSize"></param>
		public void NoticePointer(Point pointerPosition, Size imageSize)
		{
			// Scale that fits the shared content into imageSize while keeping its aspect ratio;
			// for content 1920x1080 and image 960x720, s = min(0.5, 0.667) = 0.5, giving a fitted
			// area of 960x540.
			var s = Math.Min(imageSize.Width / this.ShareContentSize.Value.Width, imageSize.Height / this.ShareContentSize.Value.Height);
			int width = (int)(this.ShareContentSize.Value.Width * s);
			int height = (int)(this.ShareContentSize.Value.Height * s);

			int x = (int)pointerPosition.X;
			int y = (int)pointerPosition.Y;

			// Both edges are inclusive: with a 960x540 area, (960, 540) is sent, while (961, 10)
			// is dropped; the int casts truncate toward zero, so a coordinate of -0.5 becomes 0
			// and is accepted.
			if (x >= 0 && y >= 0 && x <= width && y <= height) // userControl内に位置している
			{
				libv5liteWrapper.RemotePointingObject _pointerParam = new libv5liteWrapper.RemotePointingObject();
				libv5liteWrapper.Position _position = new libv5liteWrapper.Position();
				_position.x = x;
				_position.y = y;
				libv5liteWrapper.Dimension _dimension = new libv5liteWrapper.Dimension();
				_dimension.height = height;
				_dimension.width = width;
				// The position is relative to the fitted area, whose size is sent with it.
				this.rxLibVM5.V5Library.RemotePointing(_pointerParam, _position, _dimension);
			}
		}
	}
}
