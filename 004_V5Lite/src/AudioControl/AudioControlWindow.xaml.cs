/*
 * Hosts the audio control view for a view model supplied by the caller. Closing the window only
 * deactivates that view model and hides the window, so the same instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using V5LiteCommon;
using V5LiteCommon.View;

namespace V5Lite.AudioControl
{
    public partial class AudioControlWindow : WindowBase
    {
        #region constructor

        public AudioControlWindow(AudioControlWindowVM vm)
        {
            // The view model is assigned before InitializeComponent so bindings resolve against it
            // as the markup loads, and a null argument is rejected at once.
            this.DataContext = vm ?? throw new ArgumentNullException(nameof(vm));
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// WindowのCloseイベントをキャンセルして、このWindowを非表示にする
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the window object alive, which is why it is hidden below instead of
            // closed.
            e.Cancel = true;

            if (this.DataContext is AudioControlWindowVM vm)
            {
                vm.Deactivate();
            }
            else
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, 
                    $"{nameof(AudioControlWindow)}#{nameof(Window_Closing)}() {nameof(DataContext)} is not {nameof(AudioControlWindowVM)}");
            }
            
            this.Visibility = Visibility.Hidden;
        }

        #endregion
    }
}
