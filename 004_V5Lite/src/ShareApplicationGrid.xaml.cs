using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// ShareApplicationGrid.xaml の相互作用ロジック(DataContext は ShareBaseGridVM が設定する)
    /// </summary>
    public partial class ShareApplicationGrid : Grid
    {
        public ShareApplicationGrid()
        {
            InitializeComponent();
        }
    }
}
