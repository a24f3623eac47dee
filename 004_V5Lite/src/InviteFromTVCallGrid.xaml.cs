/*
 * Code-behind for the TV call invite grid. Two click handlers copy the H.323 or SIP call-in
 * address shown in their text boxes to the clipboard. A third handler builds the TV address list
 * inside the grid's address area. The constructor keeps the rxLibVM5 instance, the main window and
 * the CallOutLegacyDevice so that handler can pass them to the new list's view model.
 */
using System.Windows;
using System.Windows.Controls;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite
{
    /// <summary>
    /// InviteFromTVCallGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class InviteFromTVCallGrid : Grid
    {
        #region private field

        private RXLibVM5 rxLibVM5;
        private MainWindow mainWindow;
        CallOutLegacyDevice callOutLegacyDevice;

        #endregion

        #region public method

        public InviteFromTVCallGrid(RXLibVM5 rxLibVM5, MainWindow mainWindow, CallOutLegacyDevice callOutLegacyDevice)
        {
            InitializeComponent();

            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;
            this.callOutLegacyDevice = callOutLegacyDevice;
        }

        private void CopyH323CallInAddressToClip_Click(object sender, RoutedEventArgs e)
        {
            rxLibVM5.AmplitudeManager.SetEventType("Invite - Copy H323 [Drawer]");
            try
            {
                // クリップボードにコピーする
                System.Windows.Clipboard.SetData(System.Windows.DataFormats.Text, this.H323CallInAddress.Text);
            }
            catch (System.Runtime.InteropServices.COMException e_com)
            {
                // Clipboard.SetData throws COMException when the clipboard cannot be opened, for
                // example while another process holds it. The failure is logged and the copy is
                // skipped without telling the user.
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "CopyH323CallInAddressToClip:Clipboard.SetData() failed e_com={0}", e_com);
            }
        }

        private void CopySipCallInAddressToClip_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the H.323 handler, copying the SIP address text instead.
            rxLibVM5.AmplitudeManager.SetEventType("Invite - Copy SIP [Drawer]");
            try
            {
                // クリップボードにコピーする
                System.Windows.Clipboard.SetData(System.Windows.DataFormats.Text, this.SipCallInAddress.Text);
            }
            catch (System.Runtime.InteropServices.COMException e_com)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "CopySipCallInAddressToClip:Clipboard.SetData() failed e_com={0}", e_com);
            }
        }

        private void OpenTVAddressBook_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when the DataContext is null. Otherwise every click builds a fresh list
            // grid, which replaces whatever the address area held.
            var vm = (InviteFromTVCallGridVM)this.DataContext;
            if (vm != null)
            {
                TVAddressListGrid grid = new TVAddressListGrid();
                // The list's view model gets this drawer's CloseTVAddressBookCommand so the list
                // can close itself. The grid is fixed to this grid's current rendered height.
                grid.DataContext = new TVAddressListGridVM(this.rxLibVM5, this.mainWindow, vm.CloseTVAddressBookCommand, callOutLegacyDevice);
                grid.Height = this.ActualHeight;
                grid.MaxHeight = this.ActualHeight;
                this.adressArea.Child = grid;
            }
        }
        #endregion
    }
}
