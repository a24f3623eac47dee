/*
 * Code-behind for a grid-based dialog view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5LiteHelper
{
    /// <summary>
    /// SingleButtonDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SingleButtonDialog : Grid
    {
        public SingleButtonDialog()
        {
            InitializeComponent();
        }
    }
}
