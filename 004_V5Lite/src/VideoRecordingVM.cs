/*
 * Sends recording start and stop requests to the engine and reports a rejection as a message box
 * on the GUI window. IsRecording is changed only from outside, and IsEnabled holds the recording
 * permission bit, read once at construction.
 */
using System;
using System.Windows.Threading;
using libv5liteWrapper;
using vrms5cli;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// ビデオ録画ボタンのVM(録画中表示と録画の開始・停止)
    /// </summary>
    public class VideoRecordingVM : BindableBase
    {
        private LibV5Lite libV5Lite;
        private GuiWindow guiWindow;

        private bool isRecording;
        public bool IsRecording
        {
            get { return isRecording; }
            set { SetProperty(ref isRecording, value); }
        }

        /// <summary>
        /// 録画の権限があるか
        /// </summary>
        public bool IsEnabled { get; private set; }

        public VideoRecordingVM(LibV5Lite libV5Lite, GuiWindow guiWindow, EventSinkClis eventSinkClis, FeatureFlags permissions)
        {
            this.libV5Lite = libV5Lite;
            this.guiWindow = guiWindow;
            IsEnabled = permissions[V5ConferencePermissionIndex.V5_PERMISSION_BIT_IDX_RECORDING_CONFERENCE];
        }

        /// <summary>
        /// 録画開始を要求する(開始は会議状態の更新で IsRecording に反映される)
        /// </summary>
        public void StartRecording()
        {
            var request = new StartRecordRequest();
            // The handler is attached before the request is sent; the reason is ignored and a
            // fixed message is shown.
            request.OnNack += reason => ShowError(Properties.Resources.LABEL_NAME_REC_START_FAIL);
            libV5Lite.RequestStartRecord(request);
        }

        /// <summary>
        /// 録画停止を要求する
        /// </summary>
        public void StopRecording()
        {
            var request = new StopRecordRequest();
            request.OnNack += reason => ShowError(Properties.Resources.LABEL_NAME_REC_STOP_FAIL);
            libV5Lite.StopRecord(request);
        }

        private void ShowError(string message)
        {
            // BeginInvoke queues the message box on the window's dispatcher thread, whichever
            // thread raised OnNack, and returns without waiting.
            guiWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => guiWindow.ShowMessageBox(message)));
        }
    }
}
