/*
 * Code-behind for a Grid whose content is defined in its XAML and loaded by InitializeComponent.
 */
using System.Windows.Controls;
namespace V5Lite.Preferences
{
    /// <summary>
    /// インタラクション ロジック QualitySettingGrid.xaml
    /// </summary>
    public partial class QualitySettingGrid : Grid
    {
        public QualitySettingGrid()
        {
            InitializeComponent();
        }
    }
}
