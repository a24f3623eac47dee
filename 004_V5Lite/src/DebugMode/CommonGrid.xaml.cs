using System.Windows.Controls;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// CommonGrid.xaml の相互作用ロジック(DataContext は DebugWindowVM が設定する)
    /// </summary>
    public partial class CommonGrid : Grid
    {
        public CommonGrid()
        {
            InitializeComponent();
        }
    }
}
