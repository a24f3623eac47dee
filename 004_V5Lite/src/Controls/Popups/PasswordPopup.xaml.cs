/*
 * Shows a password box and a confirm button, and hands the typed password to any subscriber of
 * Execute. The password can be sent by the button or by pressing Return while the box is not
 * empty, and both paths go through executePassword. The text-change handler keeps the button
 * disabled, with its disabled style, whenever the box is empty.
 */
using System;

using System.Windows;
using System.Windows.Controls;


namespace V5Lite.Controls.Popups
{
    /// <summary>
    /// PasswordPopup.xaml の相互作用ロジック
    /// </summary>
    public partial class PasswordPopup : UserControl
    {
        /// <summary>
        /// Raised with the current password text. With no subscriber, the popup sends nothing.
        /// </summary>
        public event Action<string> Execute;

        /*------------------------------------------------------------
         * public 
         ------------------------------------------------------------*/

        public PasswordPopup()
        {
            InitializeComponent();
        }


        /*------------------------------------------------------------
         * private 
         ------------------------------------------------------------*/

        private void executePassword()
        {
            if (Execute != null)
                Execute(password.Password);
        }

        /// <summary>
        /// There is no empty check here because PasswordTextChangeHandler enables the button only
        /// while the box holds text.
        /// </summary>
        public void executeButton_click(object sender, RoutedEventArgs e)
        {
            executePassword();
        }
        private void PasswordKeyDownHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // 入力が改行
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // パスワードが空
                if (password.Password == "")
                {
                }
                else
                {
                    // Return on an empty box is ignored, so Enter never sends an empty string.
                    executePassword();
                }
            }

        }

        private void PasswordTextChangeHandler(object sender, RoutedEventArgs e)
        {
            // Style and IsEnabled change only when the box goes between empty and non-empty, so
            // extra keystrokes do not look up the style resource again.
            if (password.Password == "")
            {
                // テキストが入力されていない
                if (ButtonPassword.IsEnabled == true)
                {
                    ButtonPassword.Style = Application.Current.FindResource("PopupYesButtonDisable") as Style;
                    ButtonPassword.IsEnabled = false;
                }
            }
            else
            {
                // テキストが入力されている
                if (ButtonPassword.IsEnabled == false)
                {
                    ButtonPassword.Style = Application.Current.FindResource("PopupYesButtonStyle") as Style;
                    ButtonPassword.IsEnabled = true;
                }
            }
        }
    }
}
