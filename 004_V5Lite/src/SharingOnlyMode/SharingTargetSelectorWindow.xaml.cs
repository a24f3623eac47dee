/*
 * Code-behind that takes its view model as DataContext and reacts to two things. When the view
 * model reports that sharing failed to start, an error popup with only an OK button is shown.
 * Closing the window is always cancelled here and turned into a leave request on the view model.
 * If the library reports it is busy, a confirmation popup comes first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5LiteCommon;
using V5LiteCommon.View;

namespace V5Lite.SharingOnlyMode
{
    /// <summary>
    /// SharingTargetSelectorWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SharingTargetSelectorWindow : WindowBase
    {
        SharingTargetSelectorWindowVM vm;

        public SharingTargetSelectorWindow(SharingTargetSelectorWindowVM vm)
            : base(Logging.Instance)
        {
            this.vm = vm;
            // Assigned before InitializeComponent, so bindings created while the XAML loads
            // already see the view model.
            this.DataContext = vm;

            InitializeComponent();
            this.vm.SharingStartError += OnSharingStartError;
        }

        void OnSharingStartError()
        {
            // 会議接続中アプリケーション共有開始エラー発生時にエラーダイアログを表示する。
            ShowMessageBox(
                V5LiteCommon.Properties.Resources.ERROR_COULD_NOT_START_SHARING,
                buttons: MessageBoxButtons.OK);
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;     // 必ずこのタイミングでキャンセルしておかないとVideoRenderが破棄される前にウィンドウが閉じてしまい、API側がエラーとなる

            // When the library is busy, leaving waits for the user: OK calls LeaveConference,
            // while Cancel does nothing and the window stays open because the close was already
            // cancelled.
            if (this.vm.IsBusy)
            {
                string label = V5LiteCommon.Properties.Resources.LABEL_CONFIRMATION;
                string okLabel = V5LiteCommon.Properties.Resources.LABEL_CONFERENCE_EXIT;

                var context = PopupView.ShowMessage(okLabel, label, MessageBoxButtons.OKCancel);
                context.OkCommandLabel = V5LiteCommon.Properties.Resources.LABEL_MENU_EXIT;  // 日本語の場合「退出」、英語の場合は「EXIT」
                context.OnOkClick += () =>
                {
                    this.vm.LeaveConference();
                };
            }
            else
            {
                // When the library is not busy, the window leaves at once with no prompt; the
                // window itself is not closed here.
                this.vm.LeaveConference();
            }
        }

        /// <summary>
        /// メッセージボックス表示
        /// </summary>
        /// <param name="message">メッセージボックスの表示メッセージ</param>
        /// <param name="title">ポップアップのタイトル</param>
        /// <param name="buttons">表示するダイアログのボタン(デフォルトはOKのみ表示)</param>
        /// <returns></returns>
        public IMessageBoxContext ShowMessageBox(string message, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // Thin wrapper around PopupView.ShowMessage with debug logs on entry and exit. The
            // returned context lets callers attach button handlers, as Window_Closing does when it
            // calls PopupView directly.
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_DEBUG, "[In] ShowMessageBox()");
            var ctx = PopupView.ShowMessage(message, title, buttons);
            Logging.Instance.Log(VM5LoggingBase.Level.VM5_DEBUG, "[Out] ShowMessageBox()");
            return ctx;
        }
    }
}
