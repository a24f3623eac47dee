/*
 * Code-behind for an ItemsControl; the constructor only loads the XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using V5Lite.MassVideoLayout;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// VideoPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class VideoPanel : ItemsControl
    {
        public VideoPanel()
        {
            InitializeComponent();
        }
    }
}
