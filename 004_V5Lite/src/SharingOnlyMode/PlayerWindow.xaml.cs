/*
 * Code-behind for the small player window shown while sharing. It binds the view model and shows a
 * modal error when the view model reports that sharing could not be stopped. A close request never
 * closes the window directly: it leads to LeaveConference, after a confirmation while the view
 * model is busy. On load the window is placed near the top-right corner of the primary screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using V5LiteCommon.View;
using System.ComponentModel;
using V5Lite.Controls.Popups;
using V5LiteCommon;
using System.Windows.Forms;
using V5Lite.Controls.Popups.Common;

namespace V5Lite.SharingOnlyMode
{
    /// <summary>
    /// PlayerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PlayerWindow : WindowBase
    {
        private PlayerWindowVM vm;


        public PlayerWindow(PlayerWindowVM vm) :
            base(Logging.Instance)
        {
            this.vm = vm;
            this.DataContext = this.vm;
            // Subscribed before InitializeComponent, so the handler is in place as soon as the
            // window exists.
            this.vm.SharingStopError += this.OnSharingStopError;
            this.InitializeComponent();
        }

        /// <summary>
        /// The dialog is owned by this window and shown modally, so the window waits until OK is
        /// pressed.
        /// </summary>
        private void OnSharingStopError()
        {
            ConfirmationMessageBoxWindow window = ConfirmationMessageBoxWindow.ShowMessageBox(
                V5LiteCommon.Properties.Resources.ERROR_COULD_NOT_STOP_SHARING,
                string.Empty,
                V5Lite.Controls.Popups.Common.MessageBoxButtons.OK);
            window.Owner = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.WindowContext.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_OK;
            window.ShowDialog();
        }

        /// <summary>
        /// The close request is always cancelled. When busy, leaving happens only if the user
        /// confirms with the exit button. Cancel does nothing further, and the window stays open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;


            if (vm.IsBusy)
            {
                e.Cancel = true;

                String title = V5LiteCommon.Properties.Resources.LABEL_CONFIRMATION;
                var window = ConfirmationMessageBoxWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_EXIT, title, V5Lite.Controls.Popups.Common.MessageBoxButtons.OKCancel);
                window.Owner = this;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.WindowContext.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_MENU_EXIT;

                window.WindowContext.OnOkClick += ()=>{
                    this.vm.LeaveConference();
                };

                window.ShowDialog();
            }
            else
            {
                this.vm.LeaveConference();
            }


        }

        /// <summary>
        /// Screen bounds are in device pixels, while Left, Top and ActualWidth are in WPF units, so
        /// the M11 and M22 scale factors convert between them. Example: Left 0, working width 1920,
        /// scale 1.5, ActualWidth 300 gives 1920/1.5 − 300 = 980, so Left is 970 and Top is 10.
        /// Without a presentation source, the unscaled values are used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Screen primary = Screen.PrimaryScreen;
            double rightEdgePosition = primary.Bounds.Left + primary.WorkingArea.Width;
            double topEdgePosition = primary.Bounds.Top;
            double dx = rightEdgePosition - this.ActualWidth;
            double dy = topEdgePosition;

            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                dx = rightEdgePosition / source.CompositionTarget.TransformToDevice.M11 - this.ActualWidth;
                dy = topEdgePosition / source.CompositionTarget.TransformToDevice.M22; 
            }

            this.Left = dx - 10;
            this.Top = dy + 10;
            this.vm.UpdateVideoRect(171, 100);
        }

    }
}
