/*
 * Code-behind for a debug window; it assigns a new DebugWindowVM as the DataContext before
 * InitializeComponent loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5LiteHelper.DebugMode
{
    /// <summary>
    /// DebugWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            this.DataContext = new DebugWindowVM();
            InitializeComponent();
        }
    }
}
