/*
 * Shows one single-button dialog at a time inside a caller-supplied Border and reports when it
 * opens and closes. TryShowDialog builds a SingleButtonDialog whose view model gets a
 * ReactiveCommand. That command's subscription in CreateGrid detaches the dialog and runs the
 * request's callback, then the controller-wide callback. DetachDialog is the single place that
 * empties the Border and drops the dialog, so closing by the button and closing by Dispose end in
 * the same state. After Dispose the target area is null, and TryShowDialog refuses every later
 * request.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Controls;
using Reactive.Bindings;
using System.Windows;
using V5LiteCommon;

namespace V5LiteHelper.Dialog
{
    public class DialogController : IDisposable
    {
        public enum DialogResult
        {
            Button1,
        }

        public class DialogRequest
        {
            internal string Message { get; private set; }
            internal string Button1Label { get; private set; }

            internal Action<DialogResult> OnClose { get; private set; }

            /// <summary>
            /// A null onClose is replaced by a no-op, so CreateGrid can invoke OnClose without a
            /// null check.
            /// </summary>
            public DialogRequest(string message, string button1Label, Action<DialogResult> onClose = null)
            {
                Message = message;
                Button1Label = button1Label;

                if (onClose != null)
                {
                    OnClose = onClose;
                }
                else
                {
                    OnClose = result =>
                    {
                        // nop
                    };
                }
            }
        }

        private Border TargetArea { get; set; }

        private SingleButtonDialog DialogGrid { get; set; }

        private Action OnShowDialog { get; set; }
        private Action<DialogResult> OnCloseDialog { get; set; }

        /// <summary>
        /// Nothing is shown here; the Border stays as it is until TryShowDialog succeeds.
        /// </summary>
        public DialogController(Border targetArea, Action onShowDialog, Action<DialogResult> onCloseDialog)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] DialogController");

            TargetArea = targetArea;

            OnShowDialog = onShowDialog;
            OnCloseDialog = onCloseDialog;

            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] DialogController");
        }

        ~DialogController()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With diposing true, an open dialog is first closed by running its view model's button
        /// command, then DetachDialog runs again for the case where the dialog was removed by other
        /// means. Finally the Border and both callbacks are released.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] Dispose {0}", diposing);

            if (diposing)
            {

                // ダイアログを閉じて
                if (DialogGrid != null)
                {
                    var vm = DialogGrid.DataContext as SingleButtonDialogVM;
                    if (vm != null)
                    {
                        vm.ButtonCommand.Execute();
                    }
                }

                // それ以外からの操作でダイアログが閉じられた場合でもここでdialogが消される。
                DetachDialog();

                TargetArea = null;
                OnShowDialog = null;
                OnCloseDialog = null;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] Dispose");
        }

        public bool TryShowDialog(DialogRequest dialogRequest)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] TryShowDialog");

            try
            {
                // Refuses when this controller already shows a dialog, when the target area has
                // been released by Dispose, or when the Border already holds some other child. In
                // each case it returns false and changes nothing.
                if (DialogGrid != null || TargetArea == null || TargetArea.Child != null)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "TryShowDialog dialog has already been shown ");
                    return false;
                }

                // The dialog is built first, then made visible and attached, and OnShowDialog runs
                // only after it is on screen.
                DialogGrid = CreateGrid(dialogRequest.Message, dialogRequest.Button1Label, dialogRequest.OnClose);

                TargetArea.Visibility = Visibility.Visible;
                TargetArea.Child = DialogGrid;

                if (OnShowDialog != null)
                {
                    OnShowDialog();
                }

                return true;
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] TryShowDialog");
            }
        }

        private SingleButtonDialog CreateGrid(string message, string buttonLabel, Action<DialogResult> onClose)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] CreateGrid");

            var dialogGrid = new SingleButtonDialog();

            // The command is created here and handed to the view model, so whatever in the dialog
            // executes it closes the dialog through the subscription below.
            var closeCommand = new ReactiveCommand();
            dialogGrid.DataContext = new SingleButtonDialogVM(message, buttonLabel, closeCommand);

            // The dialog is detached before any callback runs, so a callback that calls
            // TryShowDialog finds the area free. The per-request callback runs before the
            // controller-wide one, and both receive Button1, the enum's only value.
            closeCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "  DialogController CreateGrid closeCommand message {0}", message);

                // ダイアログが自らを閉じようとしたときにはここで消す(勝手に消える時は来ない想定)
                DetachDialog();

                // 結果を通知とともに画面を閉じる
                onClose(DialogResult.Button1);

                if (OnCloseDialog != null)
                {
                    OnCloseDialog(DialogResult.Button1);
                }
            });

            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] CreateGrid");
            return dialogGrid;
        }

        /// <summary>
        /// Safe to call repeatedly: every step is guarded by a null check. Clearing the DataContext
        /// cuts the dialog off from its view model before the reference is dropped.
        /// </summary>
        private void DetachDialog()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[In] DetachDialog");

            if (TargetArea != null)
            {
                TargetArea.Visibility = Visibility.Collapsed;
                TargetArea.Child = null;
            }

            if (DialogGrid != null)
            {
                DialogGrid.DataContext = null;
                DialogGrid = null;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Verbose, "[Out] DetachDialog");
        }
    }
}
