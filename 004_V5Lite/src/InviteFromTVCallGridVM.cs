/*
 * Backs the tab for bringing a TV-conference device into the meeting. It shows the conference's
 * H323 and SIP call-in addresses with copy buttons, and lets the user call out to an external
 * device by H323 or SIP. Permission flags from rxLibVM5.PermissionFeature become read-only
 * reactive properties, and one of them switches between the call-out area and a cannot-use
 * message. Choosing a protocol resets the input fields. CallOutCommand validates them, marking
 * empty fields in red, and only then passes address, SIP account and protocol to
 * CallOutLegacyDevice. The two address-book commands swap the main grid and the address-book area.
 */
using System;   
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Windows;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite
{
	/// <summary>
	/// InviteFromTVCallGridタブのビューモデル
	/// </summary>
	public class InviteFromTVCallGridVM : BindableBase
	{
		/// <summary>
		/// モデル
		/// </summary>
		private V5Lite.Models.RXLibVM5 rxLibVM5 = null;

		/// <summary>
		/// 参加者マスター
		/// </summary>
		private ConferenceParticipantMasterVM conferenceParticipantMasterVM = null;

		/// <summary>
		/// 外部拠点コールアウトビジネスロジック
		/// </summary>
		private CallOutLegacyDevice callOutLegacyDevice = null;

		/// <summary>
		/// 【表示用】TV会議連携機能の可／不可
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsTVConferenceCooperetionEnabled { get; private set; }

		/// <summary>
		/// 【表示用】外部拠点へのコールアウト機能の可／不可
		/// </summary>
		public ReadOnlyReactiveProperty<bool> IsLegacyDeviceCalloutEnabled { get; private set; }

		/// <summary>
		/// 【表示用】TV会議への出力コネクト機能メニューのアイコンのURL
		/// </summary>
		public string ConnectTvConferenceMenuIcon
		{
			get
			{
				// Recomputed on every read from the current permission value: false selects the
				// disabled icon and true the normal one.
				if (IsTVConferenceCooperetionEnabled.Value == false)
				{
					return "images/IconTVconference_disable.png";
				}
				else
				{
					return "images/IconTVconference.png";
				}
			}
		}

		/// <summary>
		/// 【表示用】H323アドレスが使えるか
		/// </summary>
		public bool H323CallInAddressIsEnabled
		{
			get { return h323CallInAddressIsEnabled; }
			private set
			{
				SetProperty(ref h323CallInAddressIsEnabled, value);
			}
		}
		private bool h323CallInAddressIsEnabled = default(bool);

		/// <summary>
		/// 【表示用】H323アドレスのコピーボタンのスタイル名
		/// </summary>
		public string CopyH323CallInAddressButtonStyleName
		{
			get
			{
				return this.copyH323CallInAddressButtonStyleName;
			}
			private set
			{
				SetProperty(ref this.copyH323CallInAddressButtonStyleName, value);
			}
		}
		private string copyH323CallInAddressButtonStyleName = default(string);

		/// <summary>
		/// 【表示用】H323アドレス
		/// </summary>
		public string H323CallInAddressText
		{
			get
			{
				// Reading this text also refreshes H323CallInAddressIsEnabled and the copy button
				// style, so those two change only when the view reads this property. A null or
				// empty address gives false and "GrayButton". Any other value, even a single
				// space, gives true and "BlueButton".
				if (string.IsNullOrEmpty(conferenceParticipantMasterVM.LegacyH323Address))
				{
					this.H323CallInAddressIsEnabled = false;
					this.CopyH323CallInAddressButtonStyleName = "GrayButton";
				}
				else
				{
					this.H323CallInAddressIsEnabled = true;
					this.CopyH323CallInAddressButtonStyleName = "BlueButton";
				}
				return conferenceParticipantMasterVM.LegacyH323Address;
			}
		}

		/// <summary>
		/// 【表示用】SIPアドレスが使えるか
		/// </summary>
		public bool SipCallInAddressIsEnabled
		{
			get { return sipCallInAddressIsEnabled; }
			private set
			{
				SetProperty(ref sipCallInAddressIsEnabled, value);
			}
		}
		private bool sipCallInAddressIsEnabled = default(bool);

		/// <summary>
		/// 【表示用】SIPアドレスのコピーボタンのスタイル名
		/// </summary>
		public string CopySipCallInAddressButtonStyleName
		{
			get
			{
				return this.copySipCallInAddressButtonStyleName;
			}
			private set
			{
				SetProperty(ref this.copySipCallInAddressButtonStyleName, value);
			}
		}
		private string copySipCallInAddressButtonStyleName = default(string);

		/// <summary>
		/// 【表示用】SIPアドレス
		/// </summary>
		public string SipCallInAddressText
		{
			get
			{
				// Same rule as the H323 text: a null or empty LegacySipAddress disables and grays
				// the copy button, any other value enables it in blue, and the address is returned
				// unchanged.
				if (string.IsNullOrEmpty(conferenceParticipantMasterVM.LegacySipAddress))
				{
					this.SipCallInAddressIsEnabled = false;
					this.CopySipCallInAddressButtonStyleName = "GrayButton";
				}
				else
				{
					this.SipCallInAddressIsEnabled = true;
					this.CopySipCallInAddressButtonStyleName = "BlueButton";
				}
				return conferenceParticipantMasterVM.LegacySipAddress;
			}
		}

		/// <summary>
		/// 【表示用】メイングリッド表示／非表示
		/// </summary>
		public Visibility MainVisibility
		{
			get
			{
				return this.mainVisibility;
			}
			private set
			{
				SetProperty(ref this.mainVisibility, value);
			}
		}
		/// <summary>
		/// default(Visibility) is Visible, so the main grid and the address-book area both start
		/// visible until OpenTVAddressBook or CloseTVAddressBook sets them.
		/// </summary>
		private Visibility mainVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】アドレス帳エリア表示／非表示
		/// </summary>
		public Visibility AddressAreaVisibility
		{
			get
			{
				return this.addressAreaVisibility;
			}
			private set
			{
				SetProperty(ref this.addressAreaVisibility, value);
			}
		}
		private Visibility addressAreaVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】外部拠点へのコールアウトボタンが使えるか
		/// </summary>
		public bool CallOutButtonIsEnabled
		{
			get { return this.callOutButtonIsEnabled; }
			private set { SetProperty(ref this.callOutButtonIsEnabled, value); }
		}
		/// <summary>
		/// Starts false; the Address setter keeps it in step with whether Address is empty.
		/// </summary>
		private bool callOutButtonIsEnabled = default(bool);

		/// <summary>
		/// 【表示用】外部拠点へのコールアウト可表示／不可表示
		/// </summary>
		public Visibility CallOutVisibility
		{
			get
			{
				return this.callOutVisibility;
			}
			private set
			{
				SetProperty(ref this.callOutVisibility, value);
			}
		}
		/// <summary>
		/// Like the other Visibility fields it starts as Visible; the permission subscription in
		/// the constructor sets it and CallOutCantUseVisibility to opposite values.
		/// </summary>
		private Visibility callOutVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】外部拠点へのコールアウト利用不可メッセージ表示／非表示
		/// </summary>
		public Visibility CallOutCantUseVisibility
		{
			get { return this.callOutCantUseVisibility; }
			private set { SetProperty(ref this.callOutCantUseVisibility, value); }
		}
		private Visibility callOutCantUseVisibility = default(Visibility);

		/// <summary>
		/// プロトコルリスト
		/// </summary>
		private List<CallOutLegacyDevice.ProtocolItem> protocolList = new List<CallOutLegacyDevice.ProtocolItem>();

		/// <summary>
		/// 【表示用】プロトコルリスト
		/// </summary>
		public List<CallOutLegacyDevice.ProtocolItem> ProtocolList
		{
			// Exposes the list itself, which the constructor fills once with two entries, H323
			// then SIP.
			get { return this.protocolList; }
		}

		/// <summary>
		/// 【表示用】プロトコルリスト選択アイテム
		/// </summary>
		public CallOutLegacyDevice.ProtocolItem ProtocolSelectedItem
		{
			get { return this.protocolSelectedItem; }
			set
			{
				// When SetProperty returns false the setter stops here, so the fields below are
				// reset only when the selection actually changes.
				if (SetProperty(ref this.protocolSelectedItem, value) == false)
				{
					return;
				}

				// Any protocol other than H323 takes the SIP branch. Both branches clear the
				// address. Only SIP shows the account field and clears it.
				if (this.protocolSelectedItem.Protocol == CallOutLegacyDevice.ProtocolValues.H323)
				{
					// プロトコルリストにてH323選択時
					this.UserNameVisibility = Visibility.Collapsed;
					this.InitAddress();
				}
				else
				{
					// プロトコルリストにてSIP選択時
					this.UserNameVisibility = Visibility.Visible;
					// The account is cleared and its error styling reset before the address, so
					// switching to SIP starts with both fields empty and no red background.
					this.InitSIPUserName();
					this.InitAddress();
				}
			}
		}
		private CallOutLegacyDevice.ProtocolItem protocolSelectedItem = default(CallOutLegacyDevice.ProtocolItem);

		/// <summary>
		/// 【表示用】アカウント欄の表示／非表示
		/// </summary>
		public Visibility UserNameVisibility
		{
			get
			{
				return this.userNameVisibility;
			}
			private set
			{
				SetProperty(ref this.userNameVisibility, value);
			}
		}
		private Visibility userNameVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】SIPアカウント欄
		/// </summary>
		public string SIPUserName
		{
			get
			{
				return this.sipUserName;
			}
			set
			{
				SetProperty(ref this.sipUserName, value);
			}
		}
		private string sipUserName = default(string);

		/// <summary>
		/// 【表示用】アカウント欄の背景色
		/// </summary>
		public Brush UserNameBackground
		{
			get
			{
				return this.userNameBackground;
			}
			private set
			{
				SetProperty(ref this.userNameBackground, value);
			}
		}
		private Brush userNameBackground = default(Brush);

		/// <summary>
		/// 【表示用】アカウントエラーメッセージの表示／非表示
		/// </summary>
		public Visibility UserNameErrorVisibility
		{
			get
			{
				return this.userNameErrorVisibility;
			}
			private set
			{
				SetProperty(ref this.userNameErrorVisibility, value);
			}
		}
		private Visibility userNameErrorVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】アカウントエラーメッセージ
		/// </summary>
		public string UserNameErrorMessage
		{
			get
			{
				return this.userNameErrorMessage;
			}
			private set
			{
				SetProperty(ref this.userNameErrorMessage, value);
			}
		}
		private string userNameErrorMessage = default(string);

		/// <summary>
		/// 【表示用】表示用アドレス欄
		/// </summary>
		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				SetProperty(ref this.address, value);
				// Runs even when SetProperty saw no change. An empty Address disables the call-out
				// button and any other text enables it; for example "" gives false and "abc" gives
				// true.
				this.CallOutButtonIsEnabled = (this.Address.ToString() != string.Empty) ? true : false;
			}
		}
		private string address = default(string);

		/// <summary>
		/// 【表示用】アドレス欄の背景色
		/// </summary>
		public Brush AddressBackground
		{
			get
			{
				return this.addressBackground;
			}
			private set
			{
				SetProperty(ref this.addressBackground, value);
			}
		}
		private Brush addressBackground = default(Brush);

		/// <summary>
		/// 【表示用】アドレスエラーメッセージの表示／非表示
		/// </summary>
		public Visibility AddressErrorVisibility
		{
			get
			{
				return this.addressErrorVisibility;
			}
			private set
			{
				SetProperty(ref this.addressErrorVisibility, value);
			}
		}
		private Visibility addressErrorVisibility = default(Visibility);

		/// <summary>
		/// 【表示用】アドレスエラーメッセージ
		/// </summary>
		public string AddressErrorMessage
		{
			get
			{
				return this.addressErrorMessage;
			}
			private set
			{
				SetProperty(ref this.addressErrorMessage, value);
			}
		}
		private string addressErrorMessage = default(string);

		/// <summary>
		/// 【表示用】外部拠点へのコールアウトボタン押下イベントに対するデリゲート
		/// </summary>
		public ICommand CallOutCommand { get; private set; } = default(ICommand);

		/// <summary>
		/// 【表示用】コネクト用アドレス帳画面表示ボタン押下イベントに対するデリゲート
		/// </summary>
		public ICommand OpenTVAddressBookCommand { get; set; } = default(ICommand);

		/// <summary>
		/// 【表示用】コネクト用アドレス帳画面を閉じるボタン押下イベントに対するデリゲート
		/// </summary>
		public ICommand CloseTVAddressBookCommand { get; set; } = default(ICommand);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rxLibVM5">モデル</param>
		public InviteFromTVCallGridVM(V5Lite.Models.RXLibVM5 rxLibVM5, ConferenceParticipantMasterVM conferenceParticipantMasterVM, CallOutLegacyDevice callOutLegacyDevice)
		{
			Logging.Instance.Log(Level.Info, "[In] InviteFromTVCallGridVM()");
			this.rxLibVM5 = rxLibVM5;
			this.conferenceParticipantMasterVM = conferenceParticipantMasterVM;
			// Starts false and, with DistinctUntilChanged, passes on a permission value only when
			// it differs from the previous one.
			this.IsTVConferenceCooperetionEnabled = this.rxLibVM5.PermissionFeature.IsTVConferenceCooperetionEnabled.ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged);
			this.IsLegacyDeviceCalloutEnabled = this.rxLibVM5.PermissionFeature.IsLegacyDeviceCalloutEnabled.ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged);
			// Moves each permission change onto the UI dispatcher and sets the two call-out
			// visibilities as a pair, so exactly one is Visible: true shows the call-out area,
			// false the cannot-use message.
			this.IsLegacyDeviceCalloutEnabled.ObserveOnUIDispatcher().Subscribe(x =>
			{
				Logging.Instance.Log(Level.Info, "  InviteFromTVCallGridVM IsLegacyDeviceCalloutEnabled.Subscribe x : {0}", x);
				if (x)
				{
					this.CallOutVisibility = Visibility.Visible;
					this.CallOutCantUseVisibility = Visibility.Collapsed;
				}
				else
				{
					this.CallOutVisibility = Visibility.Collapsed;
					this.CallOutCantUseVisibility = Visibility.Visible;
				}
			});
			this.callOutLegacyDevice = callOutLegacyDevice;

			// The three handlers ignore the command parameter.
			this.CallOutCommand = new DelegateCommand(ExecuteCallOut);
			this.OpenTVAddressBookCommand = new DelegateCommand(OpenTVAddressBook);
			this.CloseTVAddressBookCommand = new DelegateCommand(CloseTVAddressBook);

			// Clear followed by two Adds leaves exactly two entries, and their order makes H323
			// the first and therefore the initial protocol.
			protocolList.Clear();
			protocolList.Add(new CallOutLegacyDevice.ProtocolItem(V5LiteCommon.Properties.Resources.LABEL_H323, CallOutLegacyDevice.ProtocolValues.H323));
			protocolList.Add(new CallOutLegacyDevice.ProtocolItem(V5LiteCommon.Properties.Resources.LABEL_SIP, CallOutLegacyDevice.ProtocolValues.SIP));
			// Setting the property runs its setter. The H323 branch hides the account field and
			// clears the address, so the call-out button starts disabled.
			this.ProtocolSelectedItem = protocolList.First();
			this.UserNameVisibility = Visibility.Collapsed;

			this.InitAddress();

			Logging.Instance.Log(Level.Info, "[Out] InviteFromTVCallGridVM()");
		}

		/// <summary>
		/// 外部拠点へのコールアウトボタン押下イベントに対する処理
		/// </summary>
		/// <param name="obj"></param>
		private void ExecuteCallOut(Object obj)
		{
			// Amplitude イベント追加
			rxLibVM5.AmplitudeManager.SetEventType("Invite - Invite TV Meeting Device [Drawer]");

			// ValidateParameters returns true when a required field is empty and has already shown
			// the error, so in that case no call is placed.
			if (this.ValidateParameters())
			{
				return;
			}

			// The first argument is always passed as an empty string here; ValidateParameters
			// stops the call when a required field is empty.
			callOutLegacyDevice.ExecuteCallOut(
				string.Empty,
				this.Address,
				this.SIPUserName,
				this.ProtocolSelectedItem.Protocol);
		}

		/// <summary>
		/// コネクト用アドレス帳画面表示ボタン押下イベントに対する処理
		/// </summary>
		/// <param name="obj"></param>
		private void OpenTVAddressBook(Object obj)
		{
			Logging.Instance.Log(Level.Info, "[In] OpenTVAddressBook()");
			// Hides the main grid and shows the address book; CloseTVAddressBook does the reverse.
			this.MainVisibility = Visibility.Collapsed;
			this.AddressAreaVisibility = Visibility.Visible;
			Logging.Instance.Log(Level.Info, "[Out] OpenTVAddressBook");
		}

		/// <summary>
		/// コネクト用アドレス帳画面を閉じるボタン押下イベントに対する処理
		/// </summary>
		/// <param name="obj"></param>
		private void CloseTVAddressBook(Object obj)
		{
			Logging.Instance.Log(Level.Info, "[In] CloseTVAddressBook()");
			this.MainVisibility = Visibility.Visible;
			this.AddressAreaVisibility = Visibility.Collapsed;
			Logging.Instance.Log(Level.Info, "[Out] CloseTVAddressBook");
		}

		/// <summary>
		/// 外部拠点へのコールアウトボタン押下時のパラメータ入力チェック
		/// </summary>
		/// <returns></returns>
		private bool ValidateParameters()
		{
			// Both checks run before returning, so every empty field is marked in one pass instead
			// of stopping at the first. The account is checked only for SIP. Example: SIP with an
			// empty account and address "abc" turns the account red, clears the address error and
			// returns true.
			bool hasError = false;

			if (this.protocolSelectedItem.Protocol == CallOutLegacyDevice.ProtocolValues.SIP)
			{
				this.ValidateUserName(ref hasError);
			}

			this.ValidateAddress(ref hasError);

			return hasError;
		}

		/// <summary>
		/// コールアウトボタン押下時のアカウント欄パラメータ入力チェック
		/// </summary>
		/// <param name="hasError"></param>
		private void ValidateUserName(ref bool hasError)
		{
			// Only null or empty counts as missing; a value made of spaces passes.
			if (string.IsNullOrEmpty(this.SIPUserName))
			{
				this.UserNameErrorMessage = V5LiteCommon.Properties.Resources.LABEL_ENTER_USER_NAME;
				this.SetUserNameProperty(false);
				hasError = true;
			}
			else
			{
				this.SetUserNameProperty(true);
			}
		}

		/// <summary>
		/// コールアウトボタン押下時のアドレス欄パラメータ入力チェック
		/// </summary>
		/// <param name="hasError"></param>
		private void ValidateAddress(ref bool hasError)
		{
			// Same rule as the account: null or empty sets the address error message and red
			// styling and raises hasError; otherwise any earlier address error is cleared.
			if (string.IsNullOrEmpty(this.Address))
			{
				this.AddressErrorMessage = V5LiteCommon.Properties.Resources.LABEL_ENTER_IP_ADDRESS_OR_DOMAIN_NAME;
				this.SetAddressProperty(false);
				hasError = true;
			}
			else
			{
				this.SetAddressProperty(true);
			}
		}

		/// <summary>
		/// エラーの有無でアカウント欄のエラーメッセージ・背景色を切り替える
		/// </summary>
		/// <param name="hasNotError"></param>
		private void SetUserNameProperty(bool hasNotError)
		{

			// true hides the message and sets a white background; false shows it with the light
			// red (255, 204, 204) background. A new brush is created on every call, and the caller
			// sets the message text before a false call.
			if (hasNotError)
			{
				this.UserNameErrorVisibility = Visibility.Collapsed;
				this.UserNameBackground = new SolidColorBrush(Colors.White);
			}
			else
			{
				this.UserNameErrorVisibility = Visibility.Visible;
				this.UserNameBackground = new SolidColorBrush(Color.FromRgb(255, 204, 204));
			}
		}

		/// <summary>
		/// エラーの有無でアドレス欄のエラーメッセージ・背景色を切り替える
		/// </summary>
		/// <param name="hasNotError"></param>
		private void SetAddressProperty(bool hasNotError)
		{
			// Mirrors SetUserNameProperty for the address field, with the same white and light red
			// backgrounds.
			if (hasNotError)
			{
				this.AddressErrorVisibility = Visibility.Collapsed;
				this.AddressBackground = new SolidColorBrush(Colors.White);
			}
			else
			{
				this.AddressErrorVisibility = Visibility.Visible;
				this.AddressBackground = new SolidColorBrush(Color.FromRgb(255, 204, 204));
			}
		}

		/// <summary>
		/// SIPアカウントを初期化する
		/// </summary>
		private void InitSIPUserName()
		{
			// Clearing also hides any earlier account error, so a protocol switch never carries a
			// red account field over.
			this.SIPUserName = string.Empty;
			this.SetUserNameProperty(true);
		}

		/// <summary>
		/// アドレス欄を初期化する
		/// </summary>
		private void InitAddress()
		{
			// Setting Address to empty also disables the call-out button through the Address
			// setter, and then the address error message and red background are cleared.
			this.Address = string.Empty;
			this.SetAddressProperty(true);
		}
	}
}
