/*
 * Backs a dial-out view for one address book entry. The constructor subscribes to country-code
 * list updates and then asks the library for the list. Each update fills CountryCodeList on the UI
 * dispatcher and preselects the reported entry. Picking one of the entry's phone numbers by index
 * copies that number into PhoneNumber and shows the information grid. Editing PhoneNumber enables
 * the call button and clears any error styling. CallOutCommand dials through the shared
 * CallOutPhoneDevice. If that call fails, the number field is tinted and the error is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using V5Lite.Models;
using V5LiteCommon;
using Reactive.Bindings.Extensions;

namespace V5Lite
{
	public class DialoutGridVM:BindableBase
    {

		private Visibility informationGridVisibility = Visibility.Collapsed;
		private RXLibVM5 rxLibVM5;
		private MainWindow mainWindow;

		private CallOutPhoneDevice callOutPhoneDevice;
		private String phoneNumber;
		/// <summary>
		/// -1 means no phone number of the address item is chosen; the setter treats any negative
		/// value this way.
		/// </summary>
		private int selectedAddressItemIndex = -1;

		private Brush phoneNumberBackground = new SolidColorBrush(Colors.White);
		private Visibility phoneNumberErrorVisibility = Visibility.Collapsed;

		private CountryCode countryCodeSelectedItem;
		private bool callOutButtonIsEnabled = false;

		public ICommand ThisClose
		{ get; set; }

		// コマンド：CallOut
		/// <summary>
		/// コマンド：CallOut を取得します。
		/// </summary>
		public ICommand CallOutCommand
		{ get; set; }

		public AddressItem SelectedAddressItem
		{ get; set; }

		/// <summary>
		/// CountryCodeList を取得または設定します。
		/// </summary>
		public ObservableCollection<CountryCode> CountryCodeList
		{ get; set; }

		// WPFプロパティ：PhoneNumber
		/// <summary>
		/// WPFプロパティ：PhoneNumber を取得または設定します。
		/// </summary>
		public String PhoneNumber
		{
			get { return phoneNumber; }
			set
			{
				SetProperty(ref phoneNumber, value, "PhoneNumber");

				// Only an exact empty string disables calling. Every edit also removes the failure
				// styling that ExcuteCallOut may have applied.
				CallOutButtonIsEnabled = phoneNumber != string.Empty ? true : false;
				PhoneNumberBackground = new SolidColorBrush(Colors.White);
				PhoneNumberErrorVisibility = Visibility.Collapsed;
			}
		}

		// WPFプロパティ：CountryCodeSelectedItem
		/// <summary>
		/// WPFプロパティ：CountryCodeSelectedItem を取得または設定します。
		/// </summary>
		public CountryCode CountryCodeSelectedItem
		{
			get { return countryCodeSelectedItem; }
			set
			{
				SetProperty(ref countryCodeSelectedItem, value, "CountryCodeSelectedItem");
			}
		}

		// WPFプロパティ：InformationGridVisibility
		/// <summary>
		/// WPFプロパティ：InformationGridVisibility を取得または設定します。
		/// </summary>
		public Visibility InformationGridVisibility
		{
			get { return informationGridVisibility; }
			set
			{
				SetProperty(ref informationGridVisibility, value, "InformationGridVisibility");
			}
		}

		// WPFプロパティ：CallOutButtonIsEnabled
		/// <summary>
		/// WPFプロパティ：CallOutButtonIsEnabled を取得または設定します。
		/// </summary>
		public bool CallOutButtonIsEnabled
		{
			get { return callOutButtonIsEnabled; }
			set
			{
				SetProperty(ref callOutButtonIsEnabled, value, "CallOutButtonIsEnabled");
			}
		}
		/// <summary>
		/// 選択された連絡先の番号インデックスを取得または設定します。
		/// </summary>
		public int SelectedAddressItemIndex
		{
			get {return selectedAddressItemIndex;}
			set
			{
				SetProperty(ref selectedAddressItemIndex, value, "SelectedAddressItemIndex");
				// Error styling is reset first, so switching numbers after a failed call leaves no
				// stale error.
				PhoneNumberBackground = new SolidColorBrush(Colors.White);
				PhoneNumberErrorVisibility = Visibility.Collapsed;

				if (selectedAddressItemIndex >= 0)
				{
					InformationGridVisibility = Visibility.Visible;
					// Setting PhoneNumber on the next line runs its own setter, which has the
					// final say. For example, if index 0 holds an empty Number, the button ends up
					// disabled.
					CallOutButtonIsEnabled = true;

					// Precondition: SelectedAddressItem is non-null and the index lies within its
					// PhoneNumbers.
					PhoneNumber = SelectedAddressItem.PhoneNumbers[selectedAddressItemIndex].Number;
				}
				else
				{
					// A negative index hides the details but keeps the last PhoneNumber value.
					InformationGridVisibility = Visibility.Collapsed;
					CallOutButtonIsEnabled = false;
				}
			}
		}

		/// <summary>
		/// PhoneNumberに付けられた背景を取得します
		/// </summary>
		public Brush PhoneNumberBackground
		{
			get {return phoneNumberBackground;}
			private set
			{
				SetProperty(ref phoneNumberBackground, value, "PhoneNumberBackground");
			}
		}

		/// <summary>
		/// PhoneNumberエラー表示を取得または設定します
		/// </summary>
		public Visibility PhoneNumberErrorVisibility
		{
			get {return phoneNumberErrorVisibility;}
			set
			{
				SetProperty(ref phoneNumberErrorVisibility, value, "PhoneNumberErrorVisibility");
			}
}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DialoutGridVM(RXLibVM5 rxLibVM5, MainWindow mainWindow, ICommand close, CallOutPhoneDevice callOutPhoneDevice, AddressItem selectedAddressItem)
		{
			this.rxLibVM5 = rxLibVM5;
			this.mainWindow = mainWindow;
			this.callOutPhoneDevice = callOutPhoneDevice;

			ThisClose = close;

			CallOutCommand = new DelegateCommand(ExcuteCallOut);

			SelectedAddressItem = selectedAddressItem;

			CountryCodeList = new ObservableCollection<CountryCode>();
			// The subscription is made before the request on the next line, so the reply cannot
			// arrive unobserved. ObserveOnUIDispatcher moves the handler onto the UI thread, since
			// it changes a bound ObservableCollection.
			rxLibVM5.ConferenceFeature.CountryCodesListUpdate.ObserveOnUIDispatcher().Subscribe(OnCountryCodesListUpdate);

			this.rxLibVM5.V5Library.GetCountryCodesListRequest(V5LiteCommon.Properties.Resources.REQUEST_COUNTRY_CODE);
		}

		/// <summary>
		/// 発信を実行します。失敗した場合はエラーを表示します。
		/// </summary>
		private void ExcuteCallOut(object obj)
		{
			// Nothing is dialled until a country code is selected; it stays null until an update
			// arrives with a non-negative Index.
			if (CountryCodeSelectedItem == null)
			{
				return;
			}
			// The device call returns false on failure, and only then is the field marked as an
			// error.
			if (!callOutPhoneDevice.ExecuteCallOut(SelectedAddressItem.Name, CountryCodeSelectedItem.Number, PhoneNumber))
			{
				PhoneNumberBackground = new SolidColorBrush(Color.FromRgb(255, 204, 204));
				PhoneNumberErrorVisibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// 国コード一覧の更新を受け取ります。
		/// </summary>
		public void OnCountryCodesListUpdate(CountryCodesListUpdateArgs countryCodeListUpdateArgs)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] OnCountryCodesListUpdate");

			V5CountryCodeCli[] codes = countryCodeListUpdateArgs.Codes;
			int selectedIndex;

			// Entries are appended without clearing the list, so every update adds to what
			// CountryCodeList already holds.
			for (int i = 0; i < codes.Count(); i++)
			{
				// The label shows name and code, while Number carries only the code. For example,
				// Name "Japan" and Code "81" give the label "Japan 81" and the number "81".
				CountryCodeList.Add(new CountryCode(codes[i].Name + " " + codes[i].Code, codes[i].Code));
			}

			selectedIndex = countryCodeListUpdateArgs.Index;
			// Index points into CountryCodeList, not into codes. A negative Index leaves the
			// current selection as it is.
			if (selectedIndex >= 0)
			{
				CountryCodeSelectedItem = CountryCodeList[selectedIndex];
			}

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] OnCountryCodesListUpdate");
		}

	}
}
