/*
 * Code-behind for a Grid whose content comes from its XAML markup; the constructor only loads that
 * markup.
 */
using System.Windows.Controls;
using System.Runtime.Versioning;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// DevicesGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class DevicesGrid : Grid
    {
        public DevicesGrid()
        {
            InitializeComponent();
        }
    }
}
