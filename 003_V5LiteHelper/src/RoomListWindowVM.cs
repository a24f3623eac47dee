/*
 * Keeps a window-bound list of rooms in step with what RoomListFeature publishes, sorted so that
 * bookmarked rooms come first and the rest keep the order the feature sent them in. The view model
 * turns on the feature's dynamic room list updates only while the window is shown and active and
 * no dialog or incident popup is open. It turns them off again when disposed. Load failures,
 * logouts and enter-room results become dialog or close requests through the OnShowDialog and
 * OnClose commands, which the view observes. Each nested RoomInfo keeps a reference back to the
 * view model so it can look up bookmarks, re-sort the list and ask the view to scroll, and
 * bookmark changes are saved through the feature's bookmark manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite;
using V5LiteCommon;
using V5LiteCommon.Logging;
using V5LiteCommon.Properties;
using V5LiteHelper.ConnectionCheck;
using V5LiteHelper.Dialog;
using V5LiteHelper.DR;
using V5LiteHelper.RoomList;
using static V5LiteCommon.VM5LoggingBase;

namespace V5LiteHelper
{
	/// <summary>
	/// RoomListWindowのViewModelクラス
	/// </summary>
	public class RoomListWindowVM : IDisposable
	{
		#region[定数定義]
		/// <summary>
		/// Caps how many of today's reservations UpdateInfo adds to a room's ReservationInfo
		/// collection; all of them are still counted for ReserveCountMessage, e.g. three
		/// reservations today give two items shown and a count of 3.
		/// </summary>
		private const int MAX_DISPLAY_RESERVASION_COUNT = 2;
		#endregion

		#region[メンバ変数宣言]
		/// <summary> RoomListFeature </summary>
		private RoomListFeature roomListFeature;
		/// <summary> RoomInfoリスト </summary>
		private List<RoomInfo> Rooms { get; set; }
		/// <summary> ブックマーク </summary>
		private RoomListBookmarks bookmarks;
		/// <summary> V-CUBEミーティング5ServerURL </summary>
		private readonly string serverURL;
		#endregion

		#region[プロパティ]
		/// <summary> ログイン中か </summary>
		public ReadOnlyReactiveProperty<bool> IsLogin { get; private set; }
		/// <summary> Iconのソース </summary>
		public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
		/// <summary> ウィンドウタイトル </summary>
		public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();
		/// <summary> RoomInfoリストのデータバインディング用プロパティ </summary>
		public ReactiveProperty<List<RoomInfo>> RxRooms { get; private set; }
		/// <summary> ルームリスト画面を閉じる操作 </summary>
		public ReactiveCommand OnClose { get; private set; }
		/// <summary> ルームリスト画面にダイアログ表示を促す操作 </summary>
		public ReactiveCommand<DialogController.DialogRequest> OnShowDialog { get; private set; }
		/// <summary> ウィンドウの表示状態 </summary>
		public ReactiveProperty<bool> IsWindowShown { get; private set; }
		/// <summary> ウィンドウがアクティブか </summary>
		public ReactiveProperty<bool> IsWindowActive { get; private set; }
		/// <summary> ダイアログ表示中か </summary>
		public ReactiveProperty<bool> IsDialogShown { get; private set; }
		/// <summary> ルームリスト画面の縦スクロール操作 </summary>
		public ReactiveCommand<RoomInfo> OnScrollTo { get; private set; }
		/// <summary> ルームリストのプログレスインジケータ表示状態 </summary>
		public ReactiveProperty<bool> IsProgressVisible { get; private set; }
		/// <summary> DR対応低レベルVM </summary>
		public DRAwareSubVM DRAwareSubVM { get; private set; }
		/// <summary> Subscriptionを格納したCompositeDisposableクラス </summary>
		private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();
		#endregion

		#region[処理]
		#region [コンストラクタ]
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="roomListFeature"></param>
		/// <param name="connectionCheckFeature"></param>
		public RoomListWindowVM(ConnectionCheckFeature connectionCheckFeature, RoomListFeature roomListFeature, DRAwareFeature drAwareFeature)
		{
			// 初期のログ出力
			Logging.Instance.Log(Level.DEBUG, "[In] RoomListWindowVM");

			// Created before the CombineLatest below, which subscribes to its
			// IsIncidentDetailPopupOpen.
			DRAwareSubVM = new DRAwareSubVM(drAwareFeature);

			// Read once at construction; a null URL is stored as an empty string.
			this.serverURL = roomListFeature.CurrentServerUrl.Value ?? string.Empty;

			//ブックマークの読み込み
			this.bookmarks = roomListFeature.RoomListBookmarksManager.LoadBookmarks();

			// Must be assigned before the CombineLatest subscription below, because that
			// subscription can call SetIsRoomListUpdateEnabled as soon as every source has a
			// value, and that method writes through this field.
			this.roomListFeature = roomListFeature;

			// 初期化
			IsProgressVisible = new ReactiveProperty<bool>(true, ReactivePropertyMode.RaiseLatestValueOnSubscribe);

			// The three window-state flags start false, so the combined update flag stays false
			// until the view reports the window as shown and active.
			IsWindowShown = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
			IsWindowActive = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
			IsDialogShown = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
			// Updates are enabled only when all four conditions hold, e.g. shown=true,
			// active=true, dialog=false, popup=false gives true, and opening any dialog turns it
			// back to false; CombineLatest emits nothing until each of the four sources has
			// produced a value.
			Observable.CombineLatest(IsWindowShown, IsWindowActive, IsDialogShown, DRAwareSubVM.IsIncidentDetailPopupOpen, (isWindowShown, isWindowActive, isDialogShown, isIncidentDetailPopupOpen) => isWindowShown && isWindowActive && !isDialogShown && !isIncidentDetailPopupOpen)
				.Subscribe(isRoomListUpdateEnabled => 
				{
					Logging.Instance.Log(Level.DEBUG, "  AccountInfoWindowVM SetIsRoomListUpdateEnabled {0}", isRoomListUpdateEnabled);
					SetIsRoomListUpdateEnabled(isRoomListUpdateEnabled);
				}).AddTo(Disposable);

			// These commands have no handlers in this class; executing them only notifies the
			// view's subscribers.
			OnClose = new ReactiveCommand();
			OnShowDialog = new ReactiveCommand<DialogController.DialogRequest>();
			OnScrollTo = new ReactiveCommand<RoomInfo>();

			// Maps the feature's login state to a bool that reads false until the state becomes
			// IsLoggedIn.
			IsLogin = roomListFeature.LoginStatus.Select(x => x == LoginState.IsLoggedIn).ToReadOnlyReactiveProperty(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
			IsLogin.Subscribe(x => 
			{
				Logging.Instance.Log(Level.DEBUG, "  AccountInfoWindowVM IsLogin {0}", x); 
			}).AddTo(Disposable);

			// ログアウトを監視
			roomListFeature.OnLoggedOut.Subscribe(reason =>
			{
				// Only these two logout reasons are acted on; any other reason leaves the window
				// open and raises nothing.
				switch (reason)
				{
				case LogoutReason.UserOperation:
					// ルームリスト画面を閉じる
					this.OnClose.Execute();
					break;

				// Closing is left to the AbortedForDR subscriber instead of OnClose; with no
				// handler attached the null-conditional call does nothing.
				case LogoutReason.DRAware:
					// DRの取り消しや他のフィーチャからの失敗
					this.AbortedForDR?.Invoke();
					break;
				}
			}).AddTo(Disposable);

			// Rooms and RxRooms start out sharing one empty list, but SortRooms later replaces
			// both with a new list, so no code should hold on to an older Rooms instance.
			Rooms = new List<RoomInfo>();
			RxRooms = new ReactiveProperty<List<RoomInfo>>(Rooms, ReactivePropertyMode.RaiseLatestValueOnSubscribe);

			// RoomListの読込み処理結果の監視
			roomListFeature.OnRoomListLoadFailed.ObserveOnUIDispatcher().Subscribe(loadResult =>
			{
				// dialogMessage stays null for results that need no dialog (Success and
				// CancelDRAware), and resultProc stays null when dismissing the dialog should not
				// close the room list.
				string dialogMessage = null;
				Action<DialogController.DialogResult> resultProc = null;
				switch (loadResult)
				{
					// Room-not-found and credential errors close the room list once the user
					// dismisses the dialog.
					case RoomListLoadResult.RoomNotFound:
						// 入室しようとしたルームが存在しない
						dialogMessage = Resources.ROOM_LIST_LOAD_ERROR_DIALOG_MESSAGE_ROOM_NOT_FOUND;
						resultProc = (dialogResult) => { this.OnClose.Execute(); };
						break;

					case RoomListLoadResult.InvalidUserIdOrPasswordError:
						// ユーザIDやパスワードが変更された
						dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_RELOGIN_INVAID_USR_ID_OR_PASSWORD;
						resultProc = (dialogResult) => { this.OnClose.Execute(); };
						break;

					// Connect and name-resolution failures share one message; none of the
					// communication errors attach a close action, so the window stays open.
					case RoomListLoadResult.CommunicationConnectError:
					case RoomListLoadResult.CommunicationNameResolutionError:
						// 指定ホストへの接続エラー
						dialogMessage = Resources.ROOM_LIST_LOAD_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
						break;

					case RoomListLoadResult.CommunicationTimeoutError:
						// タイムアウトエラー
						dialogMessage = Resources.ROOM_LIST_LOAD_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
						break;

					case RoomListLoadResult.CommunicationGenericError:
						// その他のエラー
						dialogMessage = Resources.ROOM_LIST_LOAD_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
						break;

					// DR対応
					case RoomListLoadResult.CancelDRAware:
						// No dialog is shown for this result.
						break;

					// Although default is written before Success, C# matches case labels by value
					// and not by position, so Success still takes its own branch; any unlisted
					// result shows the generic message and closes the window.
					default:
						// その他のエラー
						dialogMessage = Resources.ROOM_LIST_LOAD_ERROR_DIALOG_MESSAGE_GENERIC;
						resultProc = (dialogResult) => { this.OnClose.Execute(); };
						break;

					case RoomListLoadResult.Success:
						break;
				}
				// A dialog is requested only when one of the cases above set a message.
				if (dialogMessage != null)
				{
					this.OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_LIST_LOAD_ERROR_DIALOG_BUTTON, resultProc));
				}
			}).AddTo(Disposable);

			// Compares the incoming list with the current Rooms by ID; when the counts match and
			// every ID is found in both directions, the existing RoomInfo objects are updated in
			// place and keep their order and bindings, otherwise the list is rebuilt.
			roomListFeature.RoomList.Subscribe(x =>
			{
				Logging.Instance.Log(Level.DEBUG, "  AccountInfoWindowVM roomListFeature.RoomList {0}", x); 
				var today = DateTime.Today;
				bool isFound = false;

				// When both lists are empty neither loop runs and isFound stays false, so an empty
				// list is still "rebuilt": it is cleared, nothing is added, and SortRooms skips
				// bookmark cleanup because the count is 0.
				if (Rooms.Count() == x.Count())
				{
					foreach (var room in Rooms)
					{
						// The outer loop stops at the first current room that is missing from the
						// incoming list, leaving isFound false.
						isFound = false;
						foreach (var info in x)
						{
							if (string.Equals(room.RoomID.Value, info.ID.Value))
							{
								room.UpdateInfo(today, info);
								isFound = true;
								break;
							}
						}
						if (!isFound)
						{
							break;
						}
					}
					// The reverse pass catches IDs that are new in the incoming list, e.g. current
					// [A, A] and incoming [A, B]: the first pass finds A twice, the second fails
					// on B and forces a rebuild.
					if (isFound)
					{
						foreach (var info in x)
						{
							isFound = false;
							foreach (var room in Rooms)
							{
								if (string.Equals(room.RoomID.Value, info.ID.Value))
								{
									room.UpdateInfo(today, info);
									isFound = true;
									break;
								}
							}
							if (!isFound)
							{
								break;
							}
						}
					}
				}

				// The rebuild is queued on the UI dispatcher and uses the x and today captured
				// from this notification.
				if (!isFound)
				{
					// リストが異なる
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => 
					{
						Logging.Instance.Log(Level.DEBUG, "  RoomListWindowVM Rooms rebuild"); 
						Rooms.Clear();
						// Index records the order in which the feature sent the rooms;
						// CompareRoomInfo uses it as the tiebreaker, so rooms that are not
						// bookmarked keep that order.
						var index = 0;
						foreach (var info in x)
						{
							Rooms.Add(new RoomInfo(index, this, connectionCheckFeature, roomListFeature, today, info));
							++index;
						}
						// Passing true removes, and saves, bookmarks whose IDs are not among the
						// rebuilt rooms.
						SortRooms(true);
					}));
				}
			}).AddTo(Disposable);

			// ルームリストの初期取得が完了したか監視
			roomListFeature.IsInitialRoomListLoadFinished.Subscribe(x => 
			{
				// The progress indicator stays visible until the feature reports that the initial
				// load has finished.
				IsProgressVisible.Value = !x;
			}).AddTo(Disposable);

			// 管理者ログ取得設定 有効/無効 でウィンドウのアイコンを変更
			if (new LogSettingManager().GetLogLevel() == LogLevel.DEBUG)
			{
				// デバッグ用アイコン
				IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
				// タイトルに[Debugging Log Mode]を付与
				WindowTitle.Value = Resources.DEBUG_LOG_MODE + " " + WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_ROOM_LIST);
			}
			else
			{
				// When the configured log level is not DEBUG, the normal icon and the unprefixed
				// title are used.
				IconSource.Value = "/V5LiteCommon;component/assets/V-MTG5.ico";
				WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(Resources.LABEL_WINDOW_ROOM_LIST);
			}

			Logging.Instance.Log(Level.DEBUG, "[Out] RoomListWindowVM");
		}
		#endregion

		#region [Dispose処理]
		/// <summary>
		/// Finalizer
		/// </summary>
		~RoomListWindowVM()
		{
			// The finalizer passes false, so the subscriptions in Disposable are not disposed on
			// this path.
			Dispose(false);
		}

		/// <summary>
		/// Disposeメソッドの実装
		/// </summary>
		public void Dispose()
		{
			// Disposes the managed subscriptions, then suppresses finalization so Dispose does not
			// run a second time from the finalizer.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposeの実装
		/// </summary>
		/// <param name="diposing">フラグ</param>
		protected virtual void Dispose(bool diposing)
		{
			// 必ず動的更新をOFFにする
			SetIsRoomListUpdateEnabled(false);

			// Only an explicit Dispose releases the subscriptions; the dynamic update flag is
			// switched off on both paths.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}
		#endregion

		#region [ルーム一覧情報動的更新設定]
		/// <summary>
		/// ルーム一覧情報動的更新設定
		/// </summary>
		/// <param name="isEnabled">動的更新設定値</param>
		public void SetIsRoomListUpdateEnabled(bool isEnabled)
		{
			Logging.Instance.Log(Level.DEBUG, "[In] SetIsRoomListUpdateEnabled : isEnabled = {0}", isEnabled);
			// Both the window-state subscription and Dispose change the feature's update flag
			// through this method.
			roomListFeature.IsRoomListUpdateEnabled.Value = isEnabled;
			Logging.Instance.Log(Level.DEBUG, "[Out] SetIsRoomListUpdateEnabled");
		}
		#endregion

		#region [ルーム一覧並べ替え]
		/// <summary>
		/// ルーム情報の比較（ブックマーク済みを先頭、同じ場合は一覧表示順）
		/// </summary>
		/// <param name="left">比較対象1</param>
		/// <param name="right">比較対象2</param>
		/// <returns>比較結果</returns>
		private static int CompareRoomInfo(RoomInfo left, RoomInfo right)
		{
			// When both rooms have the same bookmark state, they are ordered by ascending Index,
			// e.g. Index 5 against Index 2 returns 3, so Index 2 comes first; otherwise the
			// bookmarked room returns -1 and sorts ahead.
			if (left.IsBookmarked.Value == right.IsBookmarked.Value)
			{
				return left.Index - right.Index;
			}
			if (left.IsBookmarked.Value)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// ルーム一覧の並べ替え
		/// </summary>
		/// <param name="withRemovingInvalidBookmarks">存在しないルームのブックマークを削除するか</param>
		private void SortRooms(bool withRemovingInvalidBookmarks)
		{
			// Sorts a copy and publishes it as a new list; List<T>.Sort is not stable, but the
			// Index tiebreak gives a fixed order as long as the indexes are distinct.
			var sortedRooms = new List<RoomInfo>(Rooms);
			sortedRooms.Sort(CompareRoomInfo);
			Rooms = sortedRooms;
			RxRooms.Value = Rooms;
			// With zero rooms the bookmark cleanup is skipped, so an empty list never causes
			// bookmarks to be removed here.
			if (withRemovingInvalidBookmarks && Rooms.Count > 0)
			{
				// Saves only when the cleanup reports that something was removed.
				if (bookmarks.RemoveAllInvalidBookmarks(Rooms.Select(x => x.Id)))
				{
					SaveBookmarks();
				}
			}
		}

		/// <summary>
		/// 指定ルームまでスクロール
		/// </summary>
		/// <param name="item">ルーム情報</param>
		private void ScrollTo(RoomInfo item)
		{
			// Asks the view to scroll to the item; BookmarkedButtonCommand calls this after a
			// bookmark is added so the room, which has moved, stays in view.
			OnScrollTo.Execute(item);
		}
		#endregion

		#region [ブックマーク操作]
		/// <summary>
		/// ブックマーク追加
		/// </summary>
		/// <param name="roomId">ルームID</param>
		/// <returns>更新されたか</returns>
		private bool AddBookmark(string roomId)
		{
			// The return value tells whether the bookmark set changed, and callers save only when
			// it is true.
			return bookmarks.Add(roomId);
		}

		/// <summary>
		/// ブックマーク削除
		/// </summary>
		/// <param name="roomId">ルームID</param>
		/// <returns>更新されたか</returns>
		private bool RemoveBookmark(string roomId)
		{
			// Returns whether the set changed; callers rely on this to skip saving when the ID was
			// not bookmarked.
			return bookmarks.Remove(roomId);
		}

		/// <summary>
		/// ブックマーク済みか
		/// </summary>
		/// <param name="roomId">ルームID</param>
		/// <returns>ブックマーク済みか</returns>
		private bool IsBookmarked(string roomId)
		{
			// RoomInfo reads this both when it is constructed and on each UpdateInfo.
			return bookmarks.Contains(roomId);
		}

		/// <summary>
		/// ブックマーク保存
		/// </summary>
		private void SaveBookmarks()
		{
			// Persists the whole bookmark set through the feature's manager.
			roomListFeature.RoomListBookmarksManager.SaveBookmarks(bookmarks);
		}
		#endregion
		#endregion

		/// <summary> DR に関して ルームリスト画面自体を閉じることを MainWindow に通知するイベント </summary>
		public event Action AbortedForDR;

		/// <summary>
		/// ルームリスト一覧情報取得
		/// </summary>
		public class RoomInfo : IDisposable
		{
			/// <summary> RoomListWindowVM </summary>
			private readonly RoomListWindowVM roomListWindowVM;
			/// <summary> 一覧表示順 </summary>
			public int Index { get; private set; }
			/// <summary> ルームID </summary>
			public string Id { get; private set; }
			/// <summary> ルーム一覧 現在選択中のルーム情報 </summary>
			public ReactiveProperty<bool> IsSelected { get; private set; }
			/// <summary> ルーム一覧 ルームID </summary>
			public ReadOnlyReactiveProperty<string> RoomID { get; private set; }
			/// <summary> ルーム一覧 ルーム名 </summary>
			public ReactiveProperty<string> Title { get; private set; }
			/// <summary> ルーム一覧 参加者名リスト </summary>
			public ReactiveProperty<string> ParticipantNames { get; private set; }
			/// <summary> ルーム一覧 予約情報 </summary>
			public System.Collections.ObjectModel.ObservableCollection<ReservationInfoItem> ReservationInfo { get; private set; }
			/// <summary> ルーム一覧 参加者数 </summary>
			public ReactiveProperty<int> ParticipantsCount { get; private set; }
			/// <summary> ルーム一覧 最大参加者数 </summary>
			public ReactiveProperty<int> MaxParticipants { get; private set; }
			/// <summary> ルーム一覧 ルーム入室ボタン表示状態 </summary>
			public ReactiveProperty<bool> IsEnterRoomButtonVisibled { get; private set; }
			/// <summary> ルーム一覧 ルーム状態表示状態 </summary>
			public ReactiveProperty<bool> RoomStatusVisibility { get; private set; }
			/// <summary> ルーム一覧 ルーム状態 背景色 </summary>
			public ReactiveProperty<System.Windows.Media.Brush> RoomStatusBackground { get; private set; }
			/// <summary> ルーム一覧 ルーム状態 文言 </summary>
			public ReactiveProperty<string> RoomStatusMessage { get; private set; }
			/// <summary> 予約情報の文言 </summary>
			public ReactiveProperty<string> ReserveCountMessage { get; private set; }
			/// <summary> ルーム一覧 予約有り </summary>
			public ReactiveProperty<bool> IsReserved { get; private set; }
			/// <summary> ルーム一覧 ブックマーク </summary>
			public ReactiveProperty<bool> IsBookmarked { get; private set; }
			/// <summary> ブックマークボタン クリック時 </summary>
			public ReactiveCommand BookmarkedButtonCommand { get; private set; }
			/// <summary> 入室ボタンクリック時 </summary>
			public ReactiveCommand EnterRoomButtonCommand { get; private set; }
			/// <summary> Subscriptionを格納したCompositeDisposableクラス </summary>
			private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();
			#region[処理]
			#region [コンストラクタ]
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="index">ルームリスト表示順</param>
			/// <param name="vm">RoomListWindowVMクラス</param>
			/// <param name="connectionCheckFeature">ConnectionCheckFeature</param>
			/// <param name="roomListFeature">RoomListFeature</param>
			/// <param name="today">今日の日付</param>
			/// <param name="info">ルーム一覧情報</param>
			public RoomInfo(int index, RoomListWindowVM vm, ConnectionCheckFeature connectionCheckFeature, RoomListFeature roomListFeature, DateTime today, RxRoom info)
			{
				// The back reference is used for bookmark lookups in the constructor and in
				// UpdateInfo.
				roomListWindowVM = vm;
				Index = index;
				// Id is a snapshot taken at construction and is the key used for bookmarks; RoomID
				// below keeps following info.ID and is used for matching and entering.
				Id = info.ID.Value;

				// Each reactive property is added to this item's Disposable, so Dispose releases
				// them together.
				IsSelected = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				RoomID = info.ID.ToReadOnlyReactiveProperty(null, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				Title = new ReactiveProperty<string>().AddTo(Disposable);
				ParticipantNames = new ReactiveProperty<string>().AddTo(Disposable);
				// A plain ObservableCollection that UpdateInfo clears and refills on the UI
				// dispatcher.
				ReservationInfo = new System.Collections.ObjectModel.ObservableCollection<ReservationInfoItem>();
				ParticipantsCount = new ReactiveProperty<int>(0, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				MaxParticipants = new ReactiveProperty<int>(0, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				RoomStatusMessage = new ReactiveProperty<string>().AddTo(Disposable);
				RoomStatusVisibility = new ReactiveProperty<bool>().AddTo(Disposable);
				RoomStatusBackground = new ReactiveProperty<System.Windows.Media.Brush>().AddTo(Disposable);
				IsEnterRoomButtonVisibled = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				// Starts as a count of 0 formatted into the resource text until the first
				// UpdateInfo runs.
				ReserveCountMessage = new ReactiveProperty<string>(string.Format(Resources.LABEL_RESERVE_COUNT, 0), ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				IsReserved = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(Disposable);
				// ルームID欄 ルーム入室ボタン クリック時
				EnterRoomButtonCommand = new ReactiveCommand().AddTo(Disposable);
				// The handler is async, so it returns at the EnterRoom await, and the result is
				// handled when that call completes.
				EnterRoomButtonCommand.Subscribe(async _ =>
				{
					Logging.Instance.Log(Level.DEBUG, "  RoomInfo EnterRoomButtonCommand");
					// 接続確認中なら接続確認中メッセージ表示
					if (connectionCheckFeature.IsChecking.Value)
					{
						// While a connection check is running, no entry is attempted and only an
						// informational dialog with no close action is shown.
						string dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_CHECKING_NOW;
						Action<DialogController.DialogResult> resultProc = null;
						vm.OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_BUTTON, resultProc));
					}
					// 接続確認中でなければ入室処理を行う
					else
					{
						// Enters the room using the current RoomID value, not the Id snapshot.
						var ret = await roomListFeature.EnterRoom(this.RoomID.Value);
						Logging.Instance.Log(Level.DEBUG, "  RoomInfo roomListFeature.EnterRoom Result : {0}", ret);
						// A successful entry closes the room list.
						if (ret == EnterRoomResult.Success)
						{
							// ルームに入室しておりルームリスト前画面を閉じる
							vm.OnClose.Execute();
						}
						else
						{
							string dialogMessage = null;
							Action<DialogController.DialogResult> resultProc = null;
							switch (ret)
							{
								// Busy and communication errors keep the window open; only
								// credential errors close it after the dialog is dismissed.
								case EnterRoomResult.Busy:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_BUSY;
									break;

								case EnterRoomResult.InvalidUserIdOrPasswordError:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_RELOGIN_INVAID_USR_ID_OR_PASSWORD;
									resultProc = (dialogResult) => { vm.OnClose.Execute(); };
									break;

								case EnterRoomResult.CommunicationConnectError:
								case EnterRoomResult.CommunicationNameResolutionError:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
									break;

								case EnterRoomResult.CommunicationTimeoutError:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
									break;

								case EnterRoomResult.CommunicationGenericError:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
									break;

								// DR対応
								case EnterRoomResult.CancelDRAware:
									// No dialog is shown for this result.
									break;

								// Unknown results show the generic message but, unlike the
								// load-failure default, keep the window open.
								default:
									dialogMessage = Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_MESSAGE_GENERIC;
									break;
							}
							if (dialogMessage != null)
							{
								vm.OnShowDialog.Execute(new DialogController.DialogRequest(dialogMessage, Resources.ROOM_LIST_ENTER_ROOM_ERROR_DIALOG_BUTTON, resultProc));
							}
						}
					}
				}).AddTo(Disposable);

				// The initial state comes from the view model's bookmark set; the command handler
				// below reads this value as the new state, so the view must update it before
				// executing the command.
				IsBookmarked = new ReactiveProperty<bool>(roomListWindowVM.IsBookmarked(Id), ReactivePropertyMode.RaiseLatestValueOnSubscribe);

				BookmarkedButtonCommand = new ReactiveCommand();
				// The order matters: re-sort first so the item moves to or from the top, then
				// update the bookmark set, scroll to the item when it was added, and save only if
				// the set changed; passing false skips the invalid-bookmark cleanup on a toggle.
				BookmarkedButtonCommand.ObserveOnUIDispatcher().Subscribe(_ =>
				{
					vm.SortRooms(false);
					bool isUpdated = false;
					if (this.IsBookmarked.Value)
					{
						isUpdated = vm.AddBookmark(this.Id);
						vm.ScrollTo(this);
					}
					else
					{
						isUpdated = vm.RemoveBookmark(this.Id);
					}
					if (isUpdated)
					{
						vm.SaveBookmarks();
					}
				}).AddTo(Disposable);

				// 各プロパティ初期化
				UpdateInfo(today, info);
			}
			#endregion

			#region [Dispose処理]
			/// <summary>
			/// Finalizer
			/// </summary>
			~RoomInfo()
			{
				// With false, Disposable is left untouched on the finalizer path.
				Dispose(false);
			}

			/// <summary>
			/// Disposeメソッドの実装
			/// </summary>
			public void Dispose()
			{
				// Releases every property and subscription held in Disposable.
				this.Dispose(true);
			}

			/// <summary>
			/// Disposeの実装
			/// </summary>
			/// <param name="diposing">フラグ</param>
			protected virtual void Dispose(bool diposing)
			{
				if (diposing)
				{ 
					this.Disposable.Dispose();
				}
			}
			#endregion

			#region [ルーム一覧情報更新処理]
			/// <summary>
			/// ルーム一覧情報更新
			/// </summary>
			/// <param name="today">今日の日付</param>
			/// <param name="info">ルーム一覧情報</param>
			public void UpdateInfo(DateTime today, RxRoom info)
			{
				// All updates are queued on the UI dispatcher, so this method returns before any
				// value changes; two calls queue two updates, which run in order.
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Title.Value = info.Name.Value;

					// 参加者名をカンマ区切りで結合
					if (info.Particiapnts.Value.Count > 0)
					{
						// Joins names with a comma and a space, e.g. two participants give "A, B";
						// an empty list shows the no-participants label instead.
						ParticipantNames.Value = string.Join(", ", info.Particiapnts.Value.Select(p => p.Name));
					}
					else
					{
						ParticipantNames.Value = Resources.LABEL_ROOM_NO_PARTICIPANTS;
					}

					// Only reservations that overlap [today, tomorrow) are kept, e.g. one ending
					// exactly at today 00:00 or starting exactly at tomorrow 00:00 is skipped.
					var tomorrow = today.AddDays(1);
					var reserveCount = 0;
					ReservationInfo.Clear();
					foreach (var reserve in info.Reservations.Value)
					{
						if (reserve.EndDateTime <= today
							|| reserve.StartDateTime >= tomorrow)
						{
							// 本日の予約外
							continue;
						}
						// Only the first two of today's reservations, in source order, become
						// items, but every one of them is counted.
						if (ReservationInfo.Count < MAX_DISPLAY_RESERVASION_COUNT)
						{
							// An end point outside today shows its date as well, e.g. a
							// reservation from yesterday 23:00 to today 10:00 shows "M/d 23:00"
							// and "10:00".
							string startDateTimeStr_1st = reserve.StartDateTime < today ? "M/d HH:mm" : "HH:mm";
							string endDateTimeStr_1st = reserve.EndDateTime >= tomorrow ? "M/d HH:mm" : "HH:mm";

							// The third argument uses zzz to format the end time's UTC offset as
							// signed hours and minutes inside "(GMT ...)".
							ReservationInfoItem addItem = new ReservationInfoItem(
								reserve.StartDateTime.ToString(startDateTimeStr_1st),
								reserve.EndDateTime.ToString(endDateTimeStr_1st),
								reserve.EndDateTime.ToString("'(GMT 'zzz')'"),
								reserve.Name);

							ReservationInfo.Add(addItem);
						}
						++reserveCount;
					}
					// The message uses the full count of today's reservations, not only the items
					// shown.
					ReserveCountMessage.Value = string.Format(Resources.LABEL_RESERVE_COUNT, reserveCount);

					// Participant counts are copied as they stand, with no checks between them.
					ParticipantsCount.Value = info.ParticipantCount.Value;
					MaxParticipants.Value = info.MaxParticipantCount.Value;

					// ルーム状態を取得
					switch (info.ReservationNoticeStatus.Value)
					{
						// Each of the three notice states shows a status label with its own
						// background brush; any other state hides the label and uses a brush with
						// alpha 0.
						case RxRoom.ReservationNoticeState.ComingSoon:
							RoomStatusMessage.Value = Resources.LABEL_ROOM_STATUS_SOON;
							RoomStatusVisibility.Value = true;
							RoomStatusBackground.Value = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(102, 159, 25));
							break;

						case RxRoom.ReservationNoticeState.Now:
							RoomStatusMessage.Value = Resources.LABEL_ROOM_STATUS_NOW;
							RoomStatusVisibility.Value = true;
							RoomStatusBackground.Value = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(211, 0, 4));
							break;

						case RxRoom.ReservationNoticeState.Extended:
							RoomStatusMessage.Value = Resources.LABEL_ROOM_STATUS_EXTENDED;
							RoomStatusVisibility.Value = true;
							RoomStatusBackground.Value = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 102, 95));
							break;

						default:
							RoomStatusMessage.Value = string.Empty;
							RoomStatusVisibility.Value = false;
							RoomStatusBackground.Value = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
							break;
					}

					// Follows the full count of today's reservations, so it stays true even when
					// the collection holds fewer items.
					IsReserved.Value = (reserveCount > 0);

					// Re-read on every refresh, so the flag follows changes to the view model's
					// bookmark set.
					IsBookmarked.Value = roomListWindowVM.IsBookmarked(this.Id);
				}));
			}
			#endregion
			#endregion

			/// <summary>
			/// 予約内容
			/// </summary>
			public class ReservationInfoItem
			{
				/// <summary> 開始時間 </summary>
				public string StartDateTime { get; private set; }
				/// <summary> 終了時間 </summary>
				public string EndDateTime { get; private set; }
				/// <summary> タイムゾーン </summary>
				public string TimeZone { get; private set; }
				/// <summary> 予約名 </summary>
				public string Name { get; private set; }

				#region[処理]
				#region[コンストラクタ]
				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="startDateTime">開始時間</param>
				/// <param name="endDateTime">終了時間</param>
				/// <param name="timeZone">タイムゾーン</param>
				/// <param name="name">予約名</param>
				public ReservationInfoItem(string startDateTime, string endDateTime, string timeZone, string name)
				{
					// Holds only preformatted strings; every value is set in the constructor and
					// cannot be changed afterwards.
					this.StartDateTime = startDateTime;
					this.EndDateTime = endDateTime;
					this.TimeZone = timeZone;
					this.Name = name;
				}
				#endregion
				#endregion

			}
		}
	}
}
