/*
 * Holds the phone address book state behind PhoneAddressListGrid. AddressItem and PhoneNumber
 * model the entries, and PhoneAddressListGridVM loads them from an OutlookController on a
 * background task, filters them by search text, and switches between the progress, list and error
 * panels. LoadAddressItems clears the full list, fetches on a worker thread, stores the result in
 * AddressItemsAll and raises OnAddressListLoadedEvent, whose handler moves to the UI dispatcher to
 * choose which panel to show. AddressItemsAll holds every entry while AddressItems holds what the
 * list displays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace V5Lite
{
    public class AddressItemDataTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate OneLineDataTemplate { get; set; }
        public DataTemplate SeparatorLineDataTemplate { get; set; }

        /// <summary>
        /// Returns OneLineDataTemplate for every item, whatever its type or contents.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return OneLineDataTemplate;
        }
    }

    public class PhoneNumber
    {
        public string Label { get; set; }
        public string Number { get; set; }

        public PhoneNumber(string label, string number)
        {
            Label = label;
            Number = number;
        }
    }

    public class AddressItem
    {
        private string name;
        /// <summary>
        /// When the stored name is exactly the empty string, the first phone number stands in as
        /// the display name, so such an entry needs at least one PhoneNumber; a null name is
        /// returned as it is.
        /// </summary>
        public string Name
        {
            get
            {
                if(name == string.Empty)
                {
                    return PhoneNumbers[0].Number;
                }
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string Company { get; set; }
        public ObservableCollection<PhoneNumber> PhoneNumbers { get; set; }
        public AddressItem(string name, string company)
        {
            Name = name;
            Company = company;
            PhoneNumbers = new ObservableCollection<PhoneNumber>();
        }

        /// <summary>
        /// Matches only against Name, as a case-sensitive substring; an empty text matches every
        /// entry, because string.Contains with an empty string returns true.
        /// </summary>
        public bool Contains(string text)
        {
            if (Name.Contains(text))
            {
                return true;
            }
            return false;
        }
    }

    public class PhoneAddressListGridVM : BindableBase
    {
        private Models.RXLibVM5 rxLibVM5;
        private MainWindow mainWindow;
        private CallOutPhoneDevice callOutPhoneDevice;

        /// <summary>
        /// The MainVisibility and DialoutAreaVisibility pair is switched together by the
        /// code-behind and DialoutClose, and the three panel visibilities below are set together by
        /// the Show helpers.
        /// </summary>
        private Visibility mainVisibility;
        public Visibility MainVisibility
        {
            get { return this.mainVisibility; }
            set { SetProperty(ref this.mainVisibility, value); }
        }
        private Visibility dialoutAreaVisibility;
        public Visibility DialoutAreaVisibility
        {
            get { return this.dialoutAreaVisibility; }
            set { SetProperty(ref this.dialoutAreaVisibility, value); }
        }
        private Visibility progressGridVisibility;
        public Visibility ProgressGridVisibility
        {
            get { return this.progressGridVisibility; }
            set { SetProperty(ref this.progressGridVisibility, value); }
        }
        private Visibility addressListVisibility;
        public Visibility AddressListVisibility
        {
            get { return this.addressListVisibility; }
            set { SetProperty(ref this.addressListVisibility, value); }
        }
        private Visibility errorMessageGridVisibility;
        public Visibility ErrorMessageGridVisibility
        {
            get { return this.errorMessageGridVisibility; }
            set { SetProperty(ref this.errorMessageGridVisibility, value); }
        }
        private string addressListLoadErrorMessage;
        public string AddressListLoadErrorMessage
        {
            get { return this.addressListLoadErrorMessage; }
            set { SetProperty(ref this.addressListLoadErrorMessage, value); }
        }
        public event Action<bool> OnAddressListLoadedEvent;
        public ICommand ThisClose { get; set; }
        public ICommand DialoutCloseCommand { get; set; }
        private string searchText = string.Empty;
        /// <summary>
        /// Each assignment rebuilds AddressItems as a new collection of the entries in
        /// AddressItemsAll that contain the text; before AddressItemsAll exists, only the text is
        /// stored. Example: with entries named Alpha and Beta, typing "ph" leaves only Alpha.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                SetProperty(ref this.searchText, value);
                if (AddressItemsAll != null)
                {
                    IEnumerable<AddressItem> ai = AddressItemsAll.Where(x => x.Contains(value));
                    AddressItems = new ObservableCollection<AddressItem>(ai.ToList());
                }
            }
        }
        private ObservableCollection<AddressItem> addressItemsAll;
        public ObservableCollection<AddressItem> AddressItemsAll
        {
            get
            {
                return this.addressItemsAll;
            }
            // Assigning the full list also makes that same instance the displayed list, so any
            // current search filter is replaced by the unfiltered entries.
            set
            {
                SetProperty(ref this.addressItemsAll, value);
                AddressItems = this.addressItemsAll;
            }
        }
        private ObservableCollection<AddressItem> addressItems;
        public ObservableCollection<AddressItem> AddressItems
        {
            get
            {
                return this.addressItems;
            }
            set
            {
                SetProperty(ref this.addressItems, value);
            }
        }
        /// <summary>
        /// -1 means nothing is selected; DialoutClose returns it to this value.
        /// </summary>
        private int selectedAddressItemIndex = -1;
        public int SelectedAddressItemIndex
        {
            get
            {
                return this.selectedAddressItemIndex;
            }
            set
            {
                SetProperty(ref this.selectedAddressItemIndex, value);
            }
        }

        private OutlookController outlookController;

        public PhoneAddressListGridVM(Models.RXLibVM5 rxLibVM5, MainWindow mainWindow, ICommand close, CallOutPhoneDevice callOutPhoneDevice, OutlookController outlookController)
        {
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;
            this.callOutPhoneDevice = callOutPhoneDevice;
            this.outlookController = outlookController;

            // Subscribing the class's own handler means that raising the event from the loader
            // task always reaches OnAddressListLoaded.
            OnAddressListLoadedEvent += OnAddressListLoaded;

            ThisClose = close;
            DialoutCloseCommand = new DelegateCommand(DialoutClose);

            // The constructor starts in the progress state and assigns SearchText before
            // AddressItemsAll, so the filter step is skipped and the empty list then becomes the
            // displayed list.
            ShowProgressBar();

            SearchText = string.Empty;
            AddressItemsAll = new ObservableCollection<AddressItem>();
        }

        ~PhoneAddressListGridVM()
        {
            OnAddressListLoadedEvent -= OnAddressListLoaded;
        }

        private void DialoutClose(object obj)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] DialoutClose()");
            MainVisibility = Visibility.Visible;
            DialoutAreaVisibility = Visibility.Collapsed;
            SelectedAddressItemIndex = -1;
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] DialoutClose");
        }

        /// <summary>
        /// Clearing runs on the caller's thread before the task starts. The fetch and the
        /// assignment of AddressItemsAll run on a thread-pool thread, and completion is reported
        /// only through OnAddressListLoadedEvent. A null result from GetAddressItems reports false
        /// and leaves the cleared list in place.
        /// </summary>
        public void LoadAddressItems()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] LoadAddressItems()");
            AddressItemsAll.Clear();

            Task task = Task.Run(() =>
            {
                ObservableCollection<AddressItem> addressItems = this.outlookController.GetAddressItems();

                if (addressItems != null)
                {
                    AddressItemsAll = addressItems;
                    RaisePropertyChanged("addressList");

                    OnAddressListLoadedEvent(true);
                    return;
                }
                OnAddressListLoadedEvent(false);
            });
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] LoadAddressItems()");
        }

        /// <summary>
        /// Maps the outcome on the UI dispatcher: false shows the load-failure message, true with
        /// at least one entry shows the list, and true with zero entries shows the no-data message.
        /// The trace lines around it run before the queued work executes.
        /// </summary>
        private void OnAddressListLoaded(bool result)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] OnAddressListLoaded()");

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!result)
                {
                    AddressListLoadErrorMessage = V5LiteCommon.Properties.Resources.ADDRESS_LIST_LOAD_FAIL;
                    ShowErrorMessage();
                    return;
                }
                if (AddressItemsAll.Count > 0)
                {
                    ShowAddressList();
                    return;
                }
                AddressListLoadErrorMessage = V5LiteCommon.Properties.Resources.ADDRESS_LIST_NONE_DATA;
                ShowErrorMessage();
            }));

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] OnAddressListLoaded()");
        }

        /// <summary>
        /// Each of these three helpers makes exactly one of the progress, error and list panels
        /// visible and collapses the other two.
        /// </summary>
        private void ShowAddressList()
        {
            ProgressGridVisibility = Visibility.Collapsed;
            ErrorMessageGridVisibility = Visibility.Collapsed;
            AddressListVisibility = Visibility.Visible;
        }

        private void ShowProgressBar()
        {
            ProgressGridVisibility = Visibility.Visible;
            ErrorMessageGridVisibility = Visibility.Collapsed;
            AddressListVisibility = Visibility.Collapsed;
        }

        private void ShowErrorMessage()
        {
            ProgressGridVisibility = Visibility.Collapsed;
            ErrorMessageGridVisibility = Visibility.Visible;
            AddressListVisibility = Visibility.Collapsed;
        }
    }
}
