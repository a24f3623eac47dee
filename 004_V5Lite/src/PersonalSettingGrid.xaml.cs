/*
 * Builds the personal settings grid from its markup, then sets the supplied view model as its data
 * context once InitializeComponent has created the elements.
 */
using System.Windows;
using System.Windows.Controls;
using Level = V5LiteCommon.VM5LoggingBase.Level;

namespace V5Lite
{
    public partial class PersonalSettingGrid
    {
        public PersonalSettingGrid(PersonalSettingGridVM vm)
        {
            Logging.Instance.Log(Level.InOut, "[In] PersonalSettingGrid()");
            this.InitializeComponent();
            this.DataContext = vm;
            Logging.Instance.Log(Level.InOut, "[Out] PersonalSettingGrid()");
        }
    }
}
