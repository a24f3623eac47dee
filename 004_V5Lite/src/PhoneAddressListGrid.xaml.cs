/*
 * Code-behind for the address list panel. On load it asks its view model to fetch entries, and
 * when the user picks an entry it hides the list and places a new DialoutGrid for that entry into
 * dialoutArea. The RXLibVM5, MainWindow and CallOutPhoneDevice passed in are only stored here so
 * they can be handed to each DialoutGridVM.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// PhoneAddressListGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class PhoneAddressListGrid : Grid
    {
        private Models.RXLibVM5 rxLibVM5;
        private MainWindow mainWindow;
        private CallOutPhoneDevice callOutPhoneDevice;

        public PhoneAddressListGrid(Models.RXLibVM5 rxLibVM5, MainWindow mainWindow, CallOutPhoneDevice callOutPhoneDevice)
        {
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;
            this.callOutPhoneDevice = callOutPhoneDevice;

            // InitializeComponent must run before the placeholder is set, because
            // addressSearchText is created by it.
            InitializeComponent();
            PlaceHolderBehavior.SetPlaceHolderText(addressSearchText, V5LiteCommon.Properties.Resources.ENTER_NAME_OR_ADDRESS);
        }

        /// <summary>
        /// Runs on every Loaded event, so each time the panel is shown the address list is cleared
        /// and fetched again. The direct cast expects DataContext to be either a
        /// PhoneAddressListGridVM or null.
        /// </summary>
        public void PhoneAddressListGrid_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] PhoneAddressListGrid_Loaded()");
            var vm = (PhoneAddressListGridVM)this.DataContext;
            if (vm != null)
            {
                vm.LoadAddressItems();
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] PhoneAddressListGrid_Loaded()");
        }

        private void PhoneAddressList_Selected(object sender, SelectionChangedEventArgs e)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] PhoneAddressList_Selected()");
            var vm = (PhoneAddressListGridVM)this.DataContext;
            // An index of -1 means no selection, which is also the value DialoutClose writes back,
            // so this guard keeps that reset from opening another dial-out view.
            if (vm != null && vm.SelectedAddressItemIndex >= 0)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "  SelectedAddressItemIndex:{0}", vm.SelectedAddressItemIndex);
                vm.MainVisibility = Visibility.Collapsed;
                vm.DialoutAreaVisibility = Visibility.Visible;

                // The index refers to AddressItems, the search-filtered list, not AddressItemsAll.
                // Passing DialoutCloseCommand lets the dial-out view restore the list when it
                // closes, and its height is pinned to this grid's current ActualHeight.
                AddressItem ai = vm.AddressItems[vm.SelectedAddressItemIndex];
                DialoutGrid dialoutGrid = new DialoutGrid();
                dialoutGrid.DataContext = new DialoutGridVM(rxLibVM5, mainWindow, vm.DialoutCloseCommand, this.callOutPhoneDevice, ai);
                dialoutGrid.Height = this.ActualHeight;
                dialoutGrid.MaxHeight = this.ActualHeight;
                dialoutArea.Child = dialoutGrid;
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] PhoneAddressList_Selected()");
        }
    }
}
