/*
 * Code-behind for the address list view. The constructor loads the XAML and sets the search box
 * placeholder from resources. When the view loads, it asks its TVAddressListGridVM data context to
 * request the address list. The entries arrive later through that view model's update
 * subscription, not from the Loaded call.
 */
using System.Windows;
using System.Windows.Controls;
using V5LiteCommon;
using V5LiteCommon.Properties;

namespace V5Lite
{
    /// <summary>
    /// TVAddressListGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class TVAddressListGrid : Grid
    {
        public TVAddressListGrid()
        {
            InitializeComponent();
            PlaceHolderBehavior.SetPlaceHolderText(addressSearchText, V5LiteCommon.Properties.Resources.ENTER_NAME);
        }

        public void TVAddressListGrid_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[In] TVAddressListGrid_Loaded()");
            TVAddressListGridVM model = (TVAddressListGridVM)this.DataContext;
            if (model != null)
            {
                model.LoadAddressItems();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Information,
                "[Out] TVAddressListGrid_Loaded()");
        }
    }
}
