/*
 * Debug-mode grid that binds to the ReconnectGridVM passed to its constructor, set as its
 * DataContext.
 */
using System.Windows.Controls;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// ReconnectGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class ReconnectGrid : Grid
    {
        public ReconnectGrid(ReconnectGridVM vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
