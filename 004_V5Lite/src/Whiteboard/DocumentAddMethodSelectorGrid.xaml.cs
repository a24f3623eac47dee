using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using V5Lite.Models;

namespace V5Lite.Whiteboard
{
    /// <summary>
    /// DocumentAddMethodSelectorGrid.xaml の相互作用ロジック。
    /// 資料追加ボタンで開き、選んだ追加方法を ShareWhiteBoardGridVM.AddDocumentRequestResult に渡す
    /// </summary>
    public partial class DocumentAddMethodSelectorGrid : Grid
    {
        public DocumentAddMethodSelectorGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The popup holding the grid closes first, so the file dialog that an upload opens is not under it.
        /// </summary>
        private void Choice_Click(object sender, RoutedEventArgs e)
        {
            if (Parent is Popup popup)
            {
                popup.IsOpen = false;
            }
            ((ShareWhiteBoardGridVM)DataContext).AddDocumentRequestResult.Value = (WhiteboardFeature.RequestResultType)((Button)sender).Tag;
        }
    }
}
