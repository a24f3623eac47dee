/*
 * Code-behind for the desktop share page; it only loads the page's XAML.
 */
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// ShareDesktopGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class ShareDesktopGrid : Grid
    {
        public ShareDesktopGrid()
        {
            InitializeComponent();
        }
    }
}
