/*
 * View model for the conference-phone drawer that dials out to an international number. It exposes
 * bindable visibility, brush, text and enable values for the view, plus commands the view invokes.
 * Permission streams from rxLibVM5 decide which call-out panel is visible. The country code list
 * is filled later, when the CountryCodesListUpdate notification answers the request sent by the
 * constructor. ExecuteCallOut passes the selected country and typed number to CallOutPhoneDevice;
 * a failed call puts the number field into its error state, which the PhoneNumber setter clears on
 * the next edit.
 */
using Reactive.Bindings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using Reactive.Bindings.Extensions;
using V5LiteCommon;
using V5Lite.Models;
using V5Lite.Properties;

namespace V5Lite
{
    //-------------------------------------------------------------------------
    //! 会議電話ドロワー[国際電話への発信]VM
    //-------------------------------------------------------------------------
    public class InviteFromPhoneCallGridVM : BindableBase
    {
        /// <summary>
        /// Supplies the permission streams, the country-code notification and request, and the
        /// AmplitudeManager used by ExecuteCallOut.
        /// </summary>
        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// Mirrors the call-out permission. The constructor's subscription sets CallOutVisibility
        /// and CallOutCantUseVisibility as opposites from it, and IsOutlookInstalled reports false
        /// while it is false.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsTeleConferenceCalloutEnabled { get; private set; }
        /// <summary>
        /// True when any of the free-dial, local or low call-in permissions is true; built in the
        /// constructor with CombineLatest.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsTeleConferenceCallinEnable { get; private set; }

        // Window
        private MainWindow mainWindow;

        // ViewModel
        private ConferenceParticipantMasterVM conferenceParticipantMasterVM;

        // Device
        private CallOutPhoneDevice callOutPhoneDevice;
        /// <summary>
        /// Called on every read of IsOutlookInstalled; this view model keeps no copy of the answer.
        /// </summary>
        private OutlookController outlookController;

        // 公開プロパティ
        #region CountryCodeList
        public ObservableCollection<CountryCode> CountryCodeList { get; set; }
        #endregion
        #region CountryCodeSelectedItem
        private CountryCode countryCodeSelectedItem;
        /// <summary>
        /// Set from the view or by OnCountryCodesListUpdate. ExecuteCallOut does nothing while it
        /// is null; otherwise it dials using this item's Number.
        /// </summary>
        public CountryCode CountryCodeSelectedItem
        {
            get { return countryCodeSelectedItem; }
            set { SetProperty(ref countryCodeSelectedItem, value); }
        }
        #endregion
        #region AddressAreaVisibility
        private Visibility addressAreaVisibility;
        public Visibility AddressAreaVisibility
        {
            get { return addressAreaVisibility; }
            private set { SetProperty(ref addressAreaVisibility, value); }
        }
        #endregion
        #region CallOutVisibility
        private Visibility callOutVisibility;
        public Visibility CallOutVisibility
        {
            get { return callOutVisibility; }
            private set { SetProperty(ref callOutVisibility, value); }
        }
        #endregion
        #region CallOutCantUseVisibility
        private Visibility callOutCantUseVisibility;
        public Visibility CallOutCantUseVisibility
        {
            get { return callOutCantUseVisibility; }
            set { SetProperty(ref callOutCantUseVisibility, value); }
        }
        #endregion
        #region PhoneNumber
        private string phoneNumber;
        /// <summary>
        /// Each assignment also recomputes whether the call-out button is enabled and clears any
        /// error styling left by a failed ExecuteCallOut, so the error shows only until the user
        /// edits the number.
        /// </summary>
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set 
            { 
                SetProperty(ref phoneNumber, value);
                // Only the exact empty string disables the button: "" disables it and "0312"
                // enables it.
                CallOutButtonIsEnabled = (phoneNumber == string.Empty) ? false : true;
                PhoneNumberBackground = new SolidColorBrush(Colors.White);
                PhoneNumberErrorVisibility = Visibility.Collapsed;
            }
        }
        #endregion
        #region CallOutButtonIsEnabled
        private bool callOutButtonIsEnabled;
        public bool CallOutButtonIsEnabled
        {
            get { return callOutButtonIsEnabled; }
            private set { SetProperty(ref callOutButtonIsEnabled, value); }
        }
        #endregion
        #region PhoneAddressBookButtonIsEnabled
        private bool phoneAddressBookButtonIsEnabled;
        /// <summary>
        /// The stored flag matters only when IsOutlookInstalled is true; otherwise the getter
        /// returns false whatever Initialize set.
        /// </summary>
        public bool PhoneAddressBookButtonIsEnabled
        {
            get {
                if (IsOutlookInstalled == false)
                {
                    return false;
                }
                return phoneAddressBookButtonIsEnabled; 
            }
            private set { SetProperty(ref phoneAddressBookButtonIsEnabled, value); }
        }
        #endregion
        /// <summary>
        /// Returns false without asking the Outlook controller while call-out permission is off;
        /// otherwise asks OutlookController on each read.
        /// </summary>
        public bool IsOutlookInstalled
        {
            get
            {
                if (IsTeleConferenceCalloutEnabled.Value == false)
                {
                    return false;
                }

                return outlookController.IsOutlookInstalled();
            }
        }
        #region UserNameBackground
        private Brush userNameBackground;
        public Brush UserNameBackground
        {
            get { return userNameBackground; }
            private set { SetProperty(ref userNameBackground, value); }
        }
        #endregion
        #region UserNameErrorMessage
        private string userNameErrorMessage;
        public string UserNameErrorMessage
        {
            get { return userNameErrorMessage; }
            private set { SetProperty(ref userNameErrorMessage, value); }
        }
        #endregion
        #region AddressBackground
        private Brush addressBackground;
        public Brush AddressBackground
        {
            get { return addressBackground; }
            private set { SetProperty(ref addressBackground, value); }
        }
        #endregion
        #region AddressErrorVisibility
        private Visibility addressErrorVisibility;
        public Visibility AddressErrorVisibility
        {
            get { return addressErrorVisibility; }
            private set { SetProperty(ref addressErrorVisibility, value); }
        }
        #endregion
        #region AddressErrorMessage
        private string addressErrorMessage;
        public string AddressErrorMessage
        {
            get { return addressErrorMessage; }
            private set { SetProperty(ref addressErrorMessage, value); }
        }
        #endregion
        #region MainVisibility
        private Visibility mainVisibility;
        public Visibility MainVisibility
        {
            get { return mainVisibility; }
            private set { SetProperty(ref mainVisibility, value); }
        }
        #endregion
        #region PhoneNumberBackground
        /// <summary>
        /// Starts white, the same non-error brush that the PhoneNumber setter restores.
        /// </summary>
        private Brush phoneNumberBackground = new SolidColorBrush(Colors.White);
        public Brush PhoneNumberBackground
        {
            get { return phoneNumberBackground; }
            private set { SetProperty(ref phoneNumberBackground, value); }
        }
        #endregion
        #region PhoneNumberErrorVisibility
        /// <summary>
        /// Starts collapsed; ExecuteCallOut is the only code here that makes it visible.
        /// </summary>
        private Visibility phoneNumberErrorVisibility = Visibility.Collapsed;
        public Visibility PhoneNumberErrorVisibility
        {
            get { return phoneNumberErrorVisibility; }
            set { SetProperty(ref phoneNumberErrorVisibility, value); }
        }
        #endregion

        // Command
        public ICommand CallOutCommand { get; set; }
        public ICommand OpenPhoneAddressBookCommand { get; set; }
        public ICommand ClosePhoneAddressBookCommand { get; set; }

        //-------------------------------------------------------------------------
        //! 会議電話ドロワー[国際電話への発信]VMを初期化する
        //-------------------------------------------------------------------------
        public InviteFromPhoneCallGridVM(RXLibVM5 rxLibVM5, MainWindow mainWindow, ConferenceParticipantMasterVM conferenceParticipantMasterVM, CallOutPhoneDevice callOutPhoneDevice, OutlookController outlookController)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] InviteFromPhoneCallGridVM()");

            this.rxLibVM5 = rxLibVM5;
            // Wraps the permission stream so IsOutlookInstalled can read its current value
            // synchronously.
            this.IsTeleConferenceCalloutEnabled = this.rxLibVM5.PermissionFeature.IsTeleConferenceCalloutEnabled.ToReadOnlyReactiveProperty();
            // Moves permission changes onto the UI dispatcher before the bound visibility
            // properties are set.
            this.IsTeleConferenceCalloutEnabled.ObserveOnUIDispatcher().Subscribe(x => 
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, $"  InviteFromPhoneCallGridVM IsTeleConferenceCalloutEnabled.Subscribe x : {x}");

                if (x)
                {
                    CallOutVisibility = Visibility.Visible;
                    CallOutCantUseVisibility = Visibility.Collapsed;
                }
                else
                {
                    CallOutVisibility = Visibility.Collapsed;
                    CallOutCantUseVisibility = Visibility.Visible;
                }
            });
            // CombineLatest emits only after all three permission streams have produced a value,
            // then re-evaluates the OR on every change. Until that first emission the property
            // holds false, the default for bool.
            this.IsTeleConferenceCallinEnable = rxLibVM5.PermissionFeature.IsTeleConferenceFreedialCallinEnabled.CombineLatest(
                                                rxLibVM5.PermissionFeature.IsTeleConferenceLocalCallinEnabled,
                                                rxLibVM5.PermissionFeature.IsTeleConferenceLowCallinEnabled,
                                                (a, b, c) => { return (a || b || c); }
                                                ).Do(x => { Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, $"  InviteFromPhoneCallGridVM IsTeleConferenceCallinEnable x : {x}");}).ToReadOnlyReactiveProperty();

            this.mainWindow = mainWindow;
            this.conferenceParticipantMasterVM = conferenceParticipantMasterVM;
            this.callOutPhoneDevice = callOutPhoneDevice;
            this.outlookController = outlookController;            

            // Command初期化
            this.CallOutCommand = new DelegateCommand(this.ExecuteCallOut);
            this.OpenPhoneAddressBookCommand = new DelegateCommand(this.OpenPhoneAddressBook);
            this.ClosePhoneAddressBookCommand = new DelegateCommand(this.ClosePhoneAddressBook);

            // イベント受信設定



            // 国際電話コード通知
            this.rxLibVM5.ConferenceFeature.CountryCodesListUpdate.ObserveOnUIDispatcher().Subscribe(this.OnCountryCodesListUpdate);

            // 国際電話リストを初期化
            this.CountryCodeList = new ObservableCollection<CountryCode>();

            // 国際電話コード取得開始
            this.rxLibVM5.V5Library.GetCountryCodesListRequest(V5LiteCommon.Properties.Resources.REQUEST_COUNTRY_CODE);

            // The subscription and the empty CountryCodeList are in place before the country-code
            // request above is sent, so the reply has a handler and a list to fill. Initialize
            // runs last and only enables the address-book flag.
            this.Initialize();

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] InviteFromPhoneCallGridVM()");
        }

        //-------------------------------------------------------------------------
        //! デストラクタ
        //-------------------------------------------------------------------------
        ~InviteFromPhoneCallGridVM()
        {
            // The finalizer only writes entry and exit log lines; it releases nothing.
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ~InviteFromPhoneCallGridVM()");
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ~InviteFromPhoneCallGridVM()");
        }

        //-------------------------------------------------------------------------
        //! 会議電話ドロワー[国際電話への発信]VMを初期化する
        //-------------------------------------------------------------------------
        public void Initialize()
        {
            this.PhoneAddressBookButtonIsEnabled = true;
        }

        //-------------------------------------------------------------------------
        //! 国際電話へ発信処理
        //-------------------------------------------------------------------------
        private void ExecuteCallOut(object obj)
        {
            // The event type is set before the null check, so it is recorded even when no country
            // is selected and nothing is dialed.
            rxLibVM5.AmplitudeManager.SetEventType("Invite - Call Phone [Drawer]");
            if (this.CountryCodeSelectedItem == null)
            {
                return;
            }
            // 国際電話情報
            if (this.callOutPhoneDevice.ExecuteCallOut("", this.CountryCodeSelectedItem.Number, this.PhoneNumber) == false)
            {
                // A false return from the device gives the number field the error brush and shows
                // its error text; the PhoneNumber setter resets both.
                PhoneNumberBackground = new SolidColorBrush(Color.FromRgb(0xff, 0xcc, 0xcc));
                PhoneNumberErrorVisibility = Visibility.Visible;
            }
        }

        //-------------------------------------------------------------------------
        //! 国際電話アドレス帳表示
        //-------------------------------------------------------------------------
        private void OpenPhoneAddressBook(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OpenPhoneAddressBook()");
            // Hides the main area and shows the address area; ClosePhoneAddressBook reverses
            // exactly these two properties.
            this.MainVisibility = Visibility.Collapsed;
            this.AddressAreaVisibility = Visibility.Visible;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OpenPhoneAddressBook");
        }

        //-------------------------------------------------------------------------
        //! 国際電話アドレス帳非表示
        //-------------------------------------------------------------------------
        private void ClosePhoneAddressBook(object obj)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ClosePhoneAddressBook()");
            this.MainVisibility = Visibility.Visible;
            this.AddressAreaVisibility = Visibility.Collapsed;

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ClosePhoneAddressBook");
        }

        /// <summary>
        /// Applies validation styling to the address field. True restores the white background and
        /// hides the error; false shows the error with the error brush.
        /// </summary>
        private void SetAddressProperty(bool hasNotError)
        {
            if (hasNotError)
            {
                this.AddressErrorVisibility = Visibility.Collapsed;
                this.AddressBackground = new SolidColorBrush(Colors.White);
            }
            else
            {
                this.AddressErrorVisibility = Visibility.Visible;
                this.AddressBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xff, 0xcc, 0xcc));
            }
        }

        //-------------------------------------------------------------------------
        //! 国際電話コードリストアップデート通知
        //-------------------------------------------------------------------------
        public void OnCountryCodesListUpdate(CountryCodesListUpdateArgs countryCodesListUpdateArgs)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] OnCountryCodesListUpdate");

            V5CountryCodeCli[] codes = countryCodesListUpdateArgs.Codes;
            // Entries are appended to the existing collection, which is not cleared first.
            for(int i = 0; i < codes.Count(); i ++)
            {
                // Display text joins name and code with a space; for example, name "Japan" and
                // code "81" give "Japan 81". The second argument carries the code alone, and
                // ExecuteCallOut later reads it back as Number.
                this.CountryCodeList.Add(new CountryCode(codes[i].Name + " " + codes[i].Code, codes[i].Code));
            }
            // A negative index leaves the current selection unchanged; a non-negative one selects
            // that position in CountryCodeList.
            int index = countryCodesListUpdateArgs.Index;
            if (index >= 0)
            {
                this.CountryCodeSelectedItem = this.CountryCodeList[index];
            }

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] OnCountryCodesListUpdate");
        }
    }
}
