/*
 * Code-behind for the phone-invite grid. One button opens, or brings back, a single
 * PhoneNumberListWindow built from the library's EventSinkClis. Another builds a phone
 * address-list grid with its view model and places it in adressArea. The window field is cleared
 * by the window's Closed handler, so a later click creates a new window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using V5Lite.Models;
namespace V5Lite
{
	/// <summary>
	/// InviteFromPhoneCallGrid.xaml の相互作用ロジック
	/// </summary>
	public partial class InviteFromPhoneCallGrid : Grid
	{
		RXLibVM5 rxLibVM5;
		MainWindow mainWindow;
		CallOutPhoneDevice callOutPhoneDevice;
		OutlookController outlookController;
		/// <summary>
		/// Null while no list window is open. It is reset by PhoneNumberListWindowClosed.
		/// </summary>
		PhoneNumberListWindow phoneNumberListWindow;

		public InviteFromPhoneCallGrid(RXLibVM5 rxLibVM5, MainWindow mainWindow, CallOutPhoneDevice callOutPhoneDevice, OutlookController outlookController)
		{
			this.rxLibVM5 = rxLibVM5;
			this.mainWindow = mainWindow;
			this.callOutPhoneDevice = callOutPhoneDevice;
			this.outlookController = outlookController;

			InitializeComponent();
		}

		public void PhoneNumberListWindowClosed(object sender, EventArgs e)
		{
			this.phoneNumberListWindow = null;
		}

		private void PhoneNumberListButton_Click(Object sender, RoutedEventArgs e)
		{
			this.rxLibVM5.AmplitudeManager.SetEventType("Invite - Display Call List [Drawer]");

			this.mainWindow.CloseMenu();

			if (null == this.phoneNumberListWindow)
			{
				this.phoneNumberListWindow = new PhoneNumberListWindow(this.rxLibVM5.EventSinkClis);
				this.phoneNumberListWindow.DataContext = new PhoneNumberListWindowVM(this.rxLibVM5.EventSinkClis);
				// Without this handler the field would keep a closed window. WPF throws when Show
				// is called on a window that has been closed.
				this.phoneNumberListWindow.Closed += new System.EventHandler(PhoneNumberListWindowClosed);
			}

			// A window that is already open is reused. Activate brings it to the front.
			this.phoneNumberListWindow.Show();
			this.phoneNumberListWindow.Activate();
		}

		private void OpenPhoneAddressBook_Click(Object sender, RoutedEventArgs e)
		{
			this.rxLibVM5.AmplitudeManager.SetEventType("Invite - Search Call Number [Drawer]");

			// The cast throws if DataContext is some other type. A null DataContext makes the
			// click do nothing.
			InviteFromPhoneCallGridVM invitePhoneAddressbookGridVM = (InviteFromPhoneCallGridVM)this.DataContext;

			if (invitePhoneAddressbookGridVM != null)
			{
				PhoneAddressListGrid grid = new PhoneAddressListGrid(this.rxLibVM5, mainWindow, this.callOutPhoneDevice);

				// The grid's own ClosePhoneAddressBookCommand is handed down, so the address list
				// can close itself.
				PhoneAddressListGridVM vModel = new PhoneAddressListGridVM(this.rxLibVM5, mainWindow, invitePhoneAddressbookGridVM.ClosePhoneAddressBookCommand, this.callOutPhoneDevice, this.outlookController);

				vModel.LoadAddressItems();

				grid.DataContext = vModel;

				// The new grid takes the height this grid currently has; ActualHeight is 0 before
				// the first layout pass.
				grid.Height = this.ActualHeight;
				grid.MaxHeight = this.ActualHeight;
				this.adressArea.Child = grid;
			}
		}
	}
}
