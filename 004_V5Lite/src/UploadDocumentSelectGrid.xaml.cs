/*
 * Code-behind for a grid whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace V5Lite
{
    /// <summary>
    /// UploadDocumentSelectGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class UploadDocumentSelectGrid : Grid
    {
        public UploadDocumentSelectGrid()
        {
            InitializeComponent();
        }
    }
}
