/*
 * Grid layout for the simple multi-command message box, defined entirely in markup; the
 * constructor only loads that markup and adds no behavior.
 */
using System.Windows.Controls;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// SimpleMultiCommandMessageBoxGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class SimpleMultiCommandMessageBoxGrid : Grid
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SimpleMultiCommandMessageBoxGrid()
        {
            InitializeComponent();
        }
    }
}
