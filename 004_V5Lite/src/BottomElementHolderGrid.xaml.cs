/*
 * Partial WPF grid whose constructor only loads its XAML layout, logging debug entries immediately
 * before and after InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
    public partial class BottomElementHolderGrid : Grid
    {
        public BottomElementHolderGrid()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] BottomElementHolderGrid()");
            InitializeComponent();
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] BottomElementHolderGrid()");
        }
    }
}
