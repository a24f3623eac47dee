using System.Windows.Controls;

namespace V5Lite.DebugMode
{
    /// <summary>
    /// EventsGrid.xaml の相互作用ロジック(DataContext は DebugWindowVM が設定する)
    /// </summary>
    public partial class EventsGrid : Grid
    {
        public EventsGrid()
        {
            InitializeComponent();
        }
    }
}
