/*
 * Shows one notification at a time. Each call replaces the text and the icon's visibility, and
 * hiding collapses the grid and clears the text.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// 通知領域(最新の通知を表示する)
    /// </summary>
    public partial class NotificationGrid : Grid
    {
        public NotificationGrid()
        {
            InitializeComponent();
        }

        public void ShowNotification(string msg, bool showIcon)
        {
            NotificationText.Text = msg;
            // Collapsed, unlike Hidden, makes the icon take no layout space when it is not shown.
            NotificationIcon.Visibility = showIcon ? Visibility.Visible : Visibility.Collapsed;
            Visibility = Visibility.Visible;
        }

        public void HideNotification()
        {
            Visibility = Visibility.Collapsed;
            NotificationText.Text = "";
        }
    }
}
