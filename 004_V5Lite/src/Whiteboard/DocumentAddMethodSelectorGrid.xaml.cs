using System.Windows.Controls;

namespace V5Lite.Whiteboard
{
    /// <summary>
    /// DocumentAddMethodSelectorGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class DocumentAddMethodSelectorGrid : Grid
    {
        /// <summary>
        /// Generated component initialisation only; the grid has no logic of its own.
        /// </summary>
        public DocumentAddMethodSelectorGrid()
        {
            InitializeComponent();
        }
    }
}
