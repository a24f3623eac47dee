/*
 * Code-behind for an inform bar control; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace V5LiteCommon.DR
{
    /// <summary>
    /// UsingDRInformBar.xaml の相互作用ロジック
    /// </summary>
    public partial class UsingDRInformBar : UserControl
    {
        public UsingDRInformBar()
        {
            InitializeComponent();
        }
    }
}
