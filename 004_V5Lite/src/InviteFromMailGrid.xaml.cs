/*
 * Code-behind for a grid where the user types invite mail addresses. The text-change handler
 * switches the send button between a gray disabled style and a blue enabled style. The click
 * handler turns the typed text into one comma-separated string and sets an event type on
 * AmplitudeManager. It then passes the string to the library's SendInviteMail and closes the main
 * window's menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using V5LiteCommon;
using System.Text.RegularExpressions;

using V5Lite.Models;

namespace V5Lite
{
	/// <summary>
	/// InviteFromMailGrid.xaml の相互作用ロジック
	/// </summary>
	public partial class InviteFromMailGrid : Grid
	{
		MainWindow mainWindow;
		RXLibVM5 rxLibVM5;

		public InviteFromMailGrid(MainWindow mainWindow, RXLibVM5 rxLibVM5)
		{
			InitializeComponent();

			// The grid is its own DataContext, so bindings in its XAML resolve against this
			// instance.
			this.DataContext = this;
			PlaceHolderBehavior.SetPlaceHolderText(InputMailAddr, V5LiteCommon.Properties.Resources.LABEL_ENTER_MAIL_ADDRESS);
			this.mainWindow = mainWindow;
			this.rxLibVM5 = rxLibVM5;
		}

		private void SendMailButton_Click(object sender, RoutedEventArgs e)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] SendMailButton_Click()");

			String mail_addr = InputMailAddr.Text;
			// "\r\n" is replaced before the single characters, and runs of commas are collapsed
			// next. For example, "a@x\r\n\r\nb@y" becomes "a@x,,b@y" and then "a@x,b@y". Tabs are
			// then removed, while spaces and any leading or trailing comma stay.
			mail_addr = mail_addr.Replace("\r\n", ",");
			mail_addr = mail_addr.Replace("\r", ",");
			mail_addr = mail_addr.Replace("\n", ",");
			mail_addr = Regex.Replace(mail_addr, ",+", ",");
			mail_addr = mail_addr.Replace("\t", String.Empty);

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "SendMailButton_Click: MailAddr={0}", mail_addr);

			this.rxLibVM5.AmplitudeManager.SetEventType("Invite - Send Invite Mail [Drawer]");

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Call] libV5Lite.SendInviteMail(InputMailAddr.Text))");
			this.rxLibVM5.V5Library.SendInviteMail(mail_addr);
			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Return] libV5Lite.SendInviteMail(InputMailAddr.Text)");

			this.mainWindow.CloseMenu();

			Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] SendMailButton_Click()");
		}

		private void InputMailTextChangeHandler(object sender, TextChangedEventArgs e)
		{
			if (InputMailAddr.Text == String.Empty)
			{
				// The IsEnabled checks mean the style is looked up and swapped only when the state
				// actually changes, not on every keystroke.
				if (ButtonInvideMail.IsEnabled == true)
				{
					ButtonInvideMail.Style = System.Windows.Application.Current.FindResource("GrayButton") as System.Windows.Style;
					ButtonInvideMail.IsEnabled = false;
				}
			}
			else
			{
				if (ButtonInvideMail.IsEnabled == false)
				{
					ButtonInvideMail.Style = System.Windows.Application.Current.FindResource("BlueButton") as System.Windows.Style;
					ButtonInvideMail.IsEnabled = true;
				}
			}
		}
	}

}
