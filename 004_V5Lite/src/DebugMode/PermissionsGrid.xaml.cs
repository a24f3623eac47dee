using System.Windows.Controls;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// PermissionsGrid.xaml の相互作用ロジック(DataContext は DebugWindowVM が設定する)
    /// </summary>
    public partial class PermissionsGrid : Grid
    {
        public PermissionsGrid()
        {
            InitializeComponent();
        }
    }
}
