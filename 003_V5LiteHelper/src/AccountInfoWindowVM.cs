/*
 * Drives the login window. It exposes the user id, password and auto-login flag for binding, and
 * enables login only when both id and password are non-empty. On login it either opens the room
 * list or shows a localized error dialog chosen by the LoginResult. The window is closed by firing
 * OnClose once the room list feature reports a logged-in state. When opened from a DR entry point,
 * it also tries an automatic login once the DR mode switch has finished. Disposable owns every
 * subscription and is released in Dispose.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5LiteCommon.Logging;
using V5LiteHelper.DR;
using V5LiteHelper.Dialog;
using V5LiteHelper.RoomList;
using V5Lite;

namespace V5LiteHelper
{
	public class AccountInfoWindowVM : IDisposable
	{
		RoomListFeature roomListFeature;
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();
		public ReadOnlyReactiveProperty<bool> IsLogin { get; private set; }
		public ReactiveProperty<string> LoginId { get; private set; }
		public ReactiveProperty<string> Password { get; private set; }
		public ReadOnlyReactiveProperty<bool> IsLoginButtonEnable { get; private set; }
		public ReactiveProperty<bool> IsAutoLoginChecked { get; private set; }
		public ReactiveCommand LoginButtonCommand { get; private set; }
		public ReactiveCommand OnClose { get; private set; }
		public ReactiveCommand<DialogController.DialogRequest> OnShowDialog { get; private set; }
		public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>();
		public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>();
		public DRAwareSubVM DRAwareSubVM { get; private set; }

		public enum From
		{
			None,
			RoomListForDR,
			ContextMenuForDR
		}

		public AccountInfoWindowVM(RoomListFeature roomListFeature, ReactiveCommand openRoomListWindowCommand, DRAwareFeature drAwareFeature, From from)
		{
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] AccountInfoWindowVM");

			DRAwareSubVM = new DRAwareSubVM(drAwareFeature);

			OnClose = new ReactiveCommand();
			OnShowDialog = new ReactiveCommand<DialogController.DialogRequest>();
			this.roomListFeature = roomListFeature;
			// IsLogin mirrors LoginStatus. The next line turns each true value into OnClose, which
			// the window observes, so any transition to IsLoggedIn reported by the feature
			// dismisses this window.
			IsLogin = roomListFeature.LoginStatus.Select(x => x == LoginState.IsLoggedIn).ToReadOnlyReactiveProperty().AddTo(Disposable);
			IsLogin.Where(x => x == true).ObserveOnUIDispatcher().Subscribe(_ => OnClose.Execute()).AddTo(Disposable);
			
			// LoginId is seeded once with the feature's current user id; later changes to
			// CurrentUserId are not followed.
			LoginId = new ReactiveProperty<string>(roomListFeature.CurrentUserId.Value).AddTo(Disposable);
			Password = new ReactiveProperty<string>().AddTo(Disposable);

			// Example: id "u1" with a null or empty password gives false, and both non-empty gives
			// true. Password starts null, so the button starts disabled.
			IsLoginButtonEnable = Observable.CombineLatest(
														LoginId,
														Password,
														(id, pass) => ((!string.IsNullOrEmpty(id) && (!string.IsNullOrEmpty(pass))))
														).ToReadOnlyReactiveProperty().AddTo(Disposable);
			
			// 自動ログインチェック状態はデフォルトONとする
			IsAutoLoginChecked = new ReactiveProperty<bool>(true).AddTo(Disposable);

			LoginButtonCommand = new ReactiveCommand().AddTo(Disposable);
			// The handler is an async lambda, so Subscribe does not wait for it. Login receives
			// the id, password and auto-login flag as they are at click time.
			LoginButtonCommand.Subscribe(async _ =>
			{
				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  AccountInfoWindowVM LoginButtonCommand");
				LoginResult result = await roomListFeature.Login(LoginId.Value, Password.Value, IsAutoLoginChecked.Value);
				Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  roomListFeature.Login Result : {0} " , result);
				string dialogMessage = null;
				Action<DialogController.DialogResult> action = null;
				// Connect and name-resolution failures share one message. CancelDRAware leaves
				// dialogMessage null, so no dialog appears. Any result not listed falls to the
				// generic message.
				switch (result)
				{
					// Success opens the room list and returns before the dialog block below.
					case LoginResult.Success:
						openRoomListWindowCommand.Execute();
						return;
					case LoginResult.InvalidUserIdOrPasswordError:
						dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_MESSAGE_INVALID_ID_OR_PASSWORD;
						break;
					case LoginResult.CommunicationConnectError:
					case LoginResult.CommunicationNameResolutionError:
						dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_MESSAGE_COMM_CONNECT;
						break;
					case LoginResult.CommunicationTimeoutError:
						dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_MESSAGE_COMM_TIMEOUT;
						break;
					case LoginResult.CommunicationGenericError:
						dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_MESSAGE_COMM_GENERIC;
						break;
					case LoginResult.CancelDRAware:
						dialogMessage = null;
						break;
					default:
						dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_MESSAGE_GENERIC;
						break;
				}
				if (dialogMessage != null)
				{
					// The request carries a null onClose, so dismissing the dialog triggers
					// nothing further here.
					OnShowDialog.Execute(new DialogController.DialogRequest(
						message:dialogMessage,
						button1Label: V5LiteCommon.Properties.Resources.ROOM_LIST_LOGIN_ERROR_DIALOG_BUTTON,
						onClose: action
					));
				}
			}).AddTo(Disposable);

			// アイコンとウィンドウタイトル設定
			if (new LogSettingManager().GetLogLevel() == LogLevel.DEBUG)
			{
				// Under the DEBUG log level the window uses the debug icon and prefixes its title
				// with the debug-mode label.
				IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";
				WindowTitle.Value = V5LiteCommon.Properties.Resources.DEBUG_LOG_MODE + " " + WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_LOGIN);
			}
			else
			{
				IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5.ico";
				WindowTitle.Value = WindowTitleAdjuster.CreateWindowTitle(V5LiteCommon.Properties.Resources.LABEL_WINDOW_LOGIN);
			}

			// Only the two DR entry points attempt auto-login; From.None skips it.
			if (from == From.ContextMenuForDR || from == From.RoomListForDR)
			{
				// 必ずDR対応ダイアログの切り替え後に実行する（mode=RIGHTの時にDR対応ダイアログを表示してはいけない）
				drAwareFeature.IsSwitchingMode.Where(x => x == false).Take(1).Subscribe(async x =>
				{
					// The Where(false).Take(1) chain makes this run at most once, for the first
					// false value IsSwitchingMode emits after subscribing; the subscription then
					// completes.
					var result = await roomListFeature.TryAutoLoginWithRegisterOrCache();
					switch (result)
					{
						case TryAutoLoginResult.Success:
							openRoomListWindowCommand.Execute();
							break;

						case TryAutoLoginResult.Disabled:
						case TryAutoLoginResult.CancelDRAware:
							// 自動ログインに失敗したときだけ、ここにくる
							// 自動ログインの結果が無効(本当は無効ではないが、無効として扱っている)   または、「DRでキャンセル」の場合はダイアログ表示を行わない
							break;
						// Every other result goes to ShowDialog, which shows the single auto-login
						// error dialog.
						default:
							ShowDialog(result);
							break;
					}
				}).AddTo(Disposable);
			}
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] AccountInfoWindowVM");
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~AccountInfoWindowVM()
		{
			Dispose(false);
		}
		/// <summary>
		/// デストラクタ領域解放処理
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		/// <summary>
		/// The finalizer calls this with false, which releases nothing; subscriptions are torn down
		/// only by an explicit Dispose.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
			}
		}
	
		/// <summary>
		/// Maps an auto-login result to a dialog. CancelDRAware, Disabled and Success are skipped,
		/// and every other value shows the same message with one button. The request goes through
		/// OnShowDialog, so it appears only while the window is still subscribed.
		/// </summary>
		public void ShowDialog(TryAutoLoginResult result)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] AccountInfoWindowVM.ShowDialog result : {0}", result);
			switch(result)
			{
				case TryAutoLoginResult.CancelDRAware:
				case TryAutoLoginResult.Disabled:
				case TryAutoLoginResult.Success:
					// ダイアログ表示しない
					Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] AccountInfoWindowVM.ShowDialog : dialog skipped");
					return;
			}

			string dialogMessage = V5LiteCommon.Properties.Resources.ROOM_LIST_AUTO_LOGIN_ERROR_DIALOG_MESSAGE;
			Action<DialogController.DialogResult> action = null;
			OnShowDialog.Execute(new DialogController.DialogRequest(
				message: dialogMessage,
				button1Label: V5LiteCommon.Properties.Resources.ROOM_LIST_AUTO_LOGIN_ERROR_DIALOG_BUTTON,
				onClose: action
			)); 
			Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] AccountInfoWindowVM.ShowDialog : dialog shown");
		}
	}
}
