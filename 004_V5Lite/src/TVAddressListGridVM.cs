/*
 * Backs the address list screen. LoadAddressItems sends the list request.
 * OnVideoAddressListUpdate, which runs on the UI dispatcher, rebuilds AddressItemsAll from the
 * received array with a separator item between entries. AddressItems is what the view shows:
 * either AddressItemsAll itself or a filtered copy made by the SearchText setter. Selecting a row
 * enables the call button through SelectedAddressItemIndex, and CallOutCommand hands the selected
 * row to CallOutLegacyDevice. Assigning AddressItemsAll resets AddressItems to the full list, so
 * the order of assignments in the constructor and in the update handler matters.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Vrms5;
using V5Lite.Models;
using V5LiteCommon.Properties;
using System.Windows;
using Xceed.Wpf.Toolkit;
using V5LiteCommon;
using System;
using Reactive.Bindings.Extensions;
using Reactive.Bindings;

namespace V5Lite
{
    public class TVAddressListGridVM : BindableBase
    {
        private RXLibVM5 rxLibVM5;
        private MainWindow mainWindow;

        // 自身の画面を閉じるコマンド
        public ICommand ThisClose { get; set; }
        // 発信を実行するコマンド
        public ICommand CallOutCommand { get; set; }

        // 検索テキスト
        private string searchText = string.Empty;

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                SetProperty(ref searchText, value);

                // During construction SearchText is set before AddressItemsAll exists, so that
                // first assignment only stores the text and skips filtering.
                if (AddressItemsAll != null)
                {
                    // 検索実行
                     var filtered = from x in AddressItemsAll
                                   where x.Contains(value)
                                    select x;
                    // Filtering builds a new collection, so OnVideoAddressListUpdate filters
                    // again after it rebuilds AddressItemsAll; an empty text shows the full list
                    // itself.
                    AddressItems = value == string.Empty ? AddressItemsAll : new ObservableCollection<AddressItem>(filtered.ToList());
                }
            }
        }
        // 受信した全アドレス項目
        private ObservableCollection<AddressItem> addressItemsAll;
        public ObservableCollection<AddressItem> AddressItemsAll
        {
            get
            {
                return addressItemsAll;
            }
            set
            {
                SetProperty(ref addressItemsAll, value);
                // Any assignment here shows the whole list and drops an active filter until
                // SearchText is set again.
                AddressItems = addressItemsAll;
            }
        }

        private ObservableCollection<AddressItem> addressItems;
        /// <summary>
        /// The collection the view displays and the one SelectedAddressItemIndex refers to. After a
        /// non-empty search it is a separate collection from AddressItemsAll.
        /// </summary>
        public ObservableCollection<AddressItem> AddressItems
        {
            get
            {
                return addressItems;
            }
            set
            {
                SetProperty(ref addressItems, value);
            }
        }

        // [宛先一覧]-[電話]-[発信]ボタンのEnableアクセッサ
        private bool callButtonEnable = false;

        public bool CallButtonEnable
        {
            get
            {
                return callButtonEnable;
            }
            set
            {
                SetProperty(ref callButtonEnable, value);
                RaisePropertyChanged("callButton");
            }
        }

        // [サーバ登録済みの宛先]-[AddressItemの選択状態]
        // -1で未選択状態
        private int selectedAddressItemIndex = -1;
        public int SelectedAddressItemIndex
        {
            get
            {
                return selectedAddressItemIndex;
            }
            set
            {
                // Any index of 0 or more enables the call button; -1 disables it.
                SetProperty(ref selectedAddressItemIndex, value);

                // 選択状態の場合のみ発信ボタンをEnable
                CallButtonEnable = selectedAddressItemIndex >= 0 ? true : false;
            }
        }


        // コンストラクタ
        public TVAddressListGridVM(RXLibVM5 rxLibVM5, MainWindow mainWindow, ICommand close, CallOutLegacyDevice callOutLegacyDevice)
        {
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;
            this.callOutLegacyDevice = callOutLegacyDevice;

            ThisClose = close;

            // 画面の発信ボタンのコマンドを登録
            // 発信ボタンを押すとExecuteCallOutが実行される
            CallOutCommand = new DelegateCommand(ExecuteCallOut);

            // アドレスリスト受信通知の登録
            rxLibVM5.ConferenceFeature.VideoAddressListUpdate.ObserveOnUIDispatcher().Subscribe(OnVideoAddressListUpdate);

            // 検索テキスト初期化
            SearchText = String.Empty;
            // 発信ボタン初期化
            CallButtonEnable = false;

            // アドレスリスト項目生成
            AddressItemsAll = new ObservableCollection<AddressItem>();
        }

        private CallOutLegacyDevice callOutLegacyDevice;

        /// <summary>
        /// Reads the row from AddressItems, which may be filtered, so the index must refer to that
        /// collection and not AddressItemsAll. It depends on the call button being enabled only
        /// when the index is 0 or more.
        /// </summary>
        private void ExecuteCallOut(object obj)
        {
            // SIP,H323いずれかの発信
            callOutLegacyDevice.ExecuteCallOut(
                AddressItems[SelectedAddressItemIndex].UserName,
                AddressItems[SelectedAddressItemIndex].Address,
                AddressItems[SelectedAddressItemIndex].SIPUserName,
                AddressItems[SelectedAddressItemIndex].Type);
        }

        public void LoadAddressItems()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[In] LoadAddressItems()");
            // Requests the list sorted by name in ascending order. The return value is not used;
            // AddressItemsAll is filled only by OnVideoAddressListUpdate through the constructor's
            // subscription.
            rxLibVM5.V5Library.getVideoAddressListRequest("name", "asc");
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[Out] LoadAddressItems()");
        }


        // 通知受信メソッド
        // SIP全件アドレスリスト受信通知　のイベントハンドラ
        // アドレス一覧リストコントロールの更新
        public void OnVideoAddressListUpdate(V5VideoAddressCli[] address)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[In] OnVideoAddressListUpdate()");

            // The list is rebuilt in place. The separator test below depends on this Clear,
            // because it uses Count to spot the first entry. A filtered AddressItems is filtered
            // again at the end.
            AddressItemsAll.Clear();

            // With n addresses the list ends up with 2n - 1 items. For example, A, B, C become A,
            // separator, B, separator, C. An empty array leaves the list empty.
            for (int i = 0; i < address.Count(); i++)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "--------------------");
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "  AddressId:{0}",
                    address[i].AddressId);
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "  Name:{0}",
                    address[i].Name);
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "  IpAddres:{0}s",
                    address[i].IpAddress);
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "  Protocol:{0}",
                    address[i].Protocol);
                Logging.Instance.Log(VM5LoggingBase.Level.Information,
                    "  SipUserName:{0}",
                    address[i].SipUserName);
                // 最初のアドレス情報以外は区切り線を追加
                if(AddressItemsAll.Count != 0)
                {
                    AddressItemsAll.Add(new AddressItem());
                }
                // SIPの場合はSIPアイコン設定
                // SIPはH323が非対応の端末かつH323の番号がない場合
                string icon;
                string iconSelected;
                string sipUserName;
                // 表示の為のクラスの為Valuesを使用
                CallOutLegacyDevice.ProtocolValues type;
                // Only the exact string "SIP" takes this branch. Any other protocol value,
                // including an empty one, is treated as H323 and gets an empty SIP user name.
                if (address[i].Protocol == "SIP")
                {
                    icon = @"images\IconSIP.png";
                    iconSelected = @"images\IconSIP_selected.png";
                    // SIPは実際にSIPで使用する番号
                    sipUserName = address[i].SipUserName;
                    type = CallOutLegacyDevice.ProtocolValues.SIP;

                }
                else
                {
                    icon = @"images\IconH323.png";
                    iconSelected = @"images\IconH323_selected.png";
                    sipUserName = string.Empty;
                    type = CallOutLegacyDevice.ProtocolValues.H323;
                }
                // アドレス情報登録
                AddressItemsAll.Add(new AddressItem(icon, iconSelected, address[i].Name, address[i].IpAddress, sipUserName, type));
            }
            // Needed when a search is active. In that case AddressItems is a separate filtered
            // collection that did not see the Clear and Add calls above, so reassigning the stored
            // text runs the setter on the rebuilt list. With empty text, AddressItems is already
            // AddressItemsAll.
            SearchText = searchText;
            RaisePropertyChanged("addressList");
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[Out] OnVideoAddressListUpdate()");
        }

        // アドレスリストの１項目分を表すクラス
        public class AddressItem
        {
            public string NormalIconSource { get; set; }
            public string SelectedIconSource { get; set; }

            public CallOutLegacyDevice.ProtocolValues Type { get; set; }
            public string UserName { get; set; }
            public string Address { get; set; }
            // [Options]-[Network]-[Legacy H323/SIP Network]-[Use SIP User Name:]をTRUEにした際に使用される番号
            public string SIPUserName { get; set; }

            /// <summary>
            /// Set only by the constructors. The six-argument one makes a clickable entry; the
            /// parameterless one makes a non-clickable separator with empty strings.
            /// </summary>
            public bool IsSeparator { get; set; }

            // ハイライトをつけるかどうかのフラグ
            public bool IsClickable { get; set; }

            public AddressItem(string normalIconSource,
                               string selectedIconSource,
                               string name,
                               string address,
                               string sipUserName,
                               CallOutLegacyDevice.ProtocolValues type)
            {
                this.NormalIconSource = normalIconSource;
                this.SelectedIconSource = selectedIconSource;
                this.Type = type;
                this.UserName = name;
                this.SIPUserName = sipUserName;
                this.Address = address;
                this.IsSeparator = false;
                this.IsClickable = true;
            }

            // 線引き用
            public AddressItem()
            {
                // アイコン・ユーザ名・アドレスは表示されないがnullチェックがないため念の為空文字をセットしておく
                this.NormalIconSource = string.Empty;
                this.SelectedIconSource = string.Empty;
                this.UserName = string.Empty;
                this.Address = string.Empty;
                this.SIPUserName = string.Empty; 
                this.Type = CallOutLegacyDevice.ProtocolValues.H323;
                this.IsSeparator = true;
                this.IsClickable = false;
            }

            /// <summary>
            /// Matching is case-sensitive, so "Tok" finds "Tokyo" but "tok" does not. Because
            /// Address is searched too, part of an address finds an entry whose name differs.
            /// Separators never match non-empty text, since their fields are empty.
            /// </summary>
            public bool Contains(string text)
            {
                // 表示用のUsernameとパラメータ用Addressどちらでも検索対象に
                if (UserName.Contains(text) ||
                    Address.Contains(text))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
