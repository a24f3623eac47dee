/*
 * Code-behind for a WPF Grid whose layout lives in XAML; the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// DialoutGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class DialoutGrid : Grid
    {
        public DialoutGrid()
        {
            InitializeComponent();
        }
    }
}
