/*
 * Code-behind for the PIN entry window. It makes the injected view model the DataContext and shows
 * message boxes and a modal password popup through PopupView. It also lets the Return key in a
 * text box start the view model's entry command. A password confirmed in the popup closes the
 * popup first and is then passed to the view model's JoinConferenceWithPassword.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using V5LiteCommon.View;

using V5LiteCommon.Portal;
using V5LiteCommon;
using V5Lite.Controls;
using V5Lite.Controls.Popups;
using V5Lite.Controls.Popups.Common;
using V5Lite.Preferences;
using V5Lite.Portal.API;


namespace V5Lite.SharingOnlyMode
{
    /// <summary>
    /// EntryWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class EntryWindow : WindowBase
    {

        private EntryWindowVM entryWindowVM;


        /// <summary>
        /// DataContext is assigned before InitializeComponent, so bindings created while the XAML
        /// loads already see the view model.
        /// </summary>
        public EntryWindow(EntryWindowVM entryWindowVM): 
            base(Logging.Instance)
        {
            this.entryWindowVM = entryWindowVM;
            this.DataContext = entryWindowVM;
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the PopupView context so the caller can follow what happens to the message box
        /// after it is shown.
        /// </summary>
        public IMessageBoxContext ShowMessageBox(string message, string title = null, V5Lite.Controls.Popups.Common.MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] ShowMessageBox()");

            IMessageBoxContext context = this.PopupView.ShowMessage(message, title, buttons);

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] ShowMessageBox()");

            return context;
        }

        public void ShowPasswordPopup()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[In] ShowPasswordPopup()");

            PasswordPopup popup = new PasswordPopup();

            IPopupContext context = this.PopupView.ShowModal(popup);
            // The Execute handler closes the modal before handing the password to the view model,
            // so the popup is gone before the join starts.
            popup.Execute += (pass)=>{
                context.Close();
                entryWindowVM.JoinConferenceWithPassword(pass);
            };

            Logging.Instance.Log(VM5LoggingBase.Level.TRACE, "[Out] ShowPasswordPopup()");
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost is cleared once the window has loaded, so from then on it no longer stays
            // above other windows.
            this.Topmost = false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return works like the connect button: the command runs only when CanExecute passes,
            // which needs both PIN and display name to be non-blank.
            if (e.Key == Key.Return)
            {
                var command = this.entryWindowVM.EntryCommand;
                if (command != null)
                {
                    if (command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                }
            }
        }

    }
}
