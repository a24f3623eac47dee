/*
 * Hosts one participant's video tile and opens its context menu on right-click. The click does
 * nothing unless the permission feature allows image-frame right-clicks; otherwise it goes to the
 * ParticipantVideoVM set as DataContext.
 */
using Level = V5LiteCommon.VM5LoggingBase.Level;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;

namespace V5Lite
{
    public partial class ParticipantViewGrid
    {
        private V5Lite.Models.RXLibVM5 rxLibVM5;

        public ParticipantViewGrid(V5Lite.Models.RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;
            this.InitializeComponent();
        }

        private void ParticipantVideoParent_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Logging.Instance.Log(Level.InOut, "[In] ParticipantVideoParent_MouseRightButtonDown()");
            if (rxLibVM5.PermissionFeature.IsImageFrameRightClickAvailable.Value == false)
            {
                return;
            }
            // The direct cast throws if DataContext is some other type. A null DataContext passes
            // the cast and is stopped by the next check.
            ParticipantVideoVM vm = (ParticipantVideoVM)this.DataContext;
            if (vm == null) return;
            vm.ShowContextMenu();
            Logging.Instance.Log(Level.InOut, "[Out] ParticipantVideoParent_MouseRightButtonDown()");
        }
    }
}
