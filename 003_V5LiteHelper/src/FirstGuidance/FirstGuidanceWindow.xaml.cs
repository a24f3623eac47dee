/*
 * Code-behind for the help window. It binds the required view model as DataContext, loads the help
 * image when the window loads, and forwards clicks on the clickable area through
 * ClickableAreaClicked. Closing is cancelled and the window collapsed instead, so the same
 * instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using V5LiteCommon.Properties;

namespace V5LiteHelper.FirstGuidance
{
    /// <summary>
    /// ヘルプ画面のWindowクラス
    /// </summary>
    public partial class FirstGuidanceWindow : Window
    {
        /// <summary>
        /// クリッカブル領域がクリックされたときに呼ばれるイベント.
        /// </summary>
        public event System.Action ClickableAreaClicked;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vm">The <see cref="FirstGuidanceWindowVM"/>.</param>
        /// <exception cref="ArgumentNullException">When the parameter is null.</exception>
        public FirstGuidanceWindow(FirstGuidanceWindowVM vm)
        {
            if (vm == null)
            {
                throw new ArgumentNullException("vm is null.");
            }

            InitializeComponent();

            this.DataContext = vm;
        }

        /// <summary>
        /// Raises the event only when there is at least one subscriber.
        /// </summary>
        private void ClickableArea_OnClick(object sender, EventArgs e)
        {
            if (ClickableAreaClicked != null)
            {
                ClickableAreaClicked();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var bi = new BitmapImage();
            bi.BeginInit();
            // Builds a relative URI under /assets/ from the image name in the resources.
            bi.UriSource = new Uri("/assets/" + V5LiteCommon.Properties.Resources.IMAGE_HELP_GUIDANCE, UriKind.Relative);
            bi.EndInit();
            HelpImage.Source = bi;
        }

        // Avoid closing the window.
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Set to Visibility.Collapsed when Hide() is called.
            Visibility = Visibility.Collapsed;
            // Cancelling keeps the window object alive for reuse; only its visibility changes.
            e.Cancel = true;
        }
    }
}
