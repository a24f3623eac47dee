/*
 * Debug window that, on closing, disposes its DebugWindowVM so the device lists changed in the
 * debug tabs are put back.
 */
using System.Windows;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// デバッグウィンドウ.xaml の相互作用ロジック
    /// </summary>
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any other DataContext, or none, gives null and skips disposal.
            var vm = DataContext as DebugWindowVM;
            vm?.Dispose();
        }
    }
}
