/*
 * Code-behind for the recording popup: it mirrors VideoRecordingVM into one button's label and
 * enabled state, and turns a click into a start or stop request.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using libv5liteWrapper;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// 録画ボタンのポップアップ(録画していなければ開始、録画中なら停止)
    /// </summary>
    public partial class RecordingGrid : Grid
    {
        private GuiWindow m_guiWindow;
        private VideoRecordingVM m_videoRecordingVM;

        public RecordingGrid(GuiWindow guiWindow, LibV5Lite libV5Lite, EventSinkClis eventSinkClis, VideoRecordingVM videoRecordingVM)
        {
            InitializeComponent();
            m_guiWindow = guiWindow;
            m_videoRecordingVM = videoRecordingVM;
            // Any property change refreshes both the label and the enabled state; the call after
            // it sets them for the initial state.
            m_videoRecordingVM.PropertyChanged += (sender, e) => UpdateButton();
            UpdateButton();
        }

        private void UpdateButton()
        {
            RecordingButton.Content = m_videoRecordingVM.IsRecording ? Properties.Resources.LABEL_NAME_REC_STOP : Properties.Resources.LABEL_NAME_REC_START;
            RecordingButton.IsEnabled = m_videoRecordingVM.IsEnabled;
        }

        private void RecordingButton_Click(object sender, RoutedEventArgs e)
        {
            // Branches on the state last reported by the view model, not on the button's label.
            if (m_videoRecordingVM.IsRecording)
            {
                m_videoRecordingVM.StopRecording();
            }
            else
            {
                m_videoRecordingVM.StartRecording();
            }
            // 押したらポップアップを閉じる
            m_guiWindow.RecButton.IsChecked = false;
        }
    }
}
