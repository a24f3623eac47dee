/*
 * A Grid with no code-behind logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace V5Lite.Controls
{

    public partial class SharingTargetList : Grid
    {

        public SharingTargetList()
        {
            this.InitializeComponent();
        }

    }

}
