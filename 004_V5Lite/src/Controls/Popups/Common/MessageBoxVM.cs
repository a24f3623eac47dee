/*
 * Provides the view models for popup message boxes: message, title, whether Cancel shows, and
 * button labels that notify the view when changed. A press on OK or Cancel raises CloseAction
 * first and only then OkAction or CancelAction. This means the popup is already closed when the
 * caller reacts. MessageBoxVM2 adds an optional checkbox whose state is handed to OkAction.
 */
using System;
using Reactive.Bindings;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// Chooses the buttons: only OKCancel makes the Cancel button visible, and OK is always shown.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
    }

    /// <summary>
    /// PopupView のメッセージボックスのViewModel
    /// </summary>
    public class MessageBoxVM : BindableBase
    {
        /// <summary>
        /// Labels start from the shared resource texts and can be replaced after creation, for
        /// example with the name of the action OK will perform.
        /// </summary>
        private string okCommandLabel = V5LiteCommon.Properties.Resources.LABEL_OK;
        private string cancelCommandLabel = V5LiteCommon.Properties.Resources.LABEL_CANCEL;

        public string Message { get; private set; }
        public string Title { get; private set; }
        public bool IsCancelVisible { get; private set; }

        public string OkCommandLabel
        {
            get { return okCommandLabel; }
            set { SetProperty(ref okCommandLabel, value); }
        }

        public string CancelCommandLabel
        {
            get { return cancelCommandLabel; }
            set { SetProperty(ref cancelCommandLabel, value); }
        }

        public ReactiveCommand OkCommand { get; } = new ReactiveCommand();
        public ReactiveCommand CancelCommand { get; } = new ReactiveCommand();

        public event Action OkAction;
        public event Action CancelAction;
        public event Action CloseAction;

        public MessageBoxVM(string message, string title, MessageBoxButtons buttons)
        {
            Message = message;
            Title = title;
            IsCancelVisible = buttons == MessageBoxButtons.OKCancel;
            // ボタンは閉じてから押下を通知する
            OkCommand.Subscribe(_ => { CloseAction?.Invoke(); OkAction?.Invoke(); });
            // Each event is raised null-conditionally, so with no subscriber a press still does
            // whatever else is subscribed and nothing fails.
            CancelCommand.Subscribe(_ => { CloseAction?.Invoke(); CancelAction?.Invoke(); });
        }
    }

    /// <summary>
    /// オプションのチェックボックス付きメッセージボックスのViewModel
    /// </summary>
    public class MessageBoxVM2 : BindableBase
    {
        private string okCommandLabel = V5LiteCommon.Properties.Resources.LABEL_OK;
        private string cancelCommandLabel = V5LiteCommon.Properties.Resources.LABEL_CANCEL;

        public string Message { get; private set; }
        public string Title { get; private set; }
        public bool IsCancelVisible { get; private set; }
        public bool IsOptionCheckVisible { get; private set; }
        public ReactiveProperty<bool> IsOptionChecked { get; private set; }
        public string OptionCheckLabel { get; private set; }

        public string OkCommandLabel
        {
            get { return okCommandLabel; }
            set { SetProperty(ref okCommandLabel, value); }
        }

        public string CancelCommandLabel
        {
            get { return cancelCommandLabel; }
            set { SetProperty(ref cancelCommandLabel, value); }
        }

        public ReactiveCommand OkCommand { get; } = new ReactiveCommand();
        public ReactiveCommand CancelCommand { get; } = new ReactiveCommand();

        public event Action<bool> OkAction;
        public event Action CancelAction;
        public event Action CloseAction;

        public MessageBoxVM2(string message, string title, MessageBoxButtons buttons, bool isVisible, bool checkDefault, string optionCheckLabel)
        {
            Message = message;
            Title = title;
            IsCancelVisible = buttons == MessageBoxButtons.OKCancel;
            IsOptionCheckVisible = isVisible;
            // The checkbox starts from checkDefault even when isVisible is false, so a hidden
            // checkbox still reports checkDefault to OkAction.
            IsOptionChecked = new ReactiveProperty<bool>(checkDefault);
            OptionCheckLabel = optionCheckLabel;
            // The check state is read at the moment OK is pressed, not when the box is created.
            OkCommand.Subscribe(_ => { CloseAction?.Invoke(); OkAction?.Invoke(IsOptionChecked.Value); });
            CancelCommand.Subscribe(_ => { CloseAction?.Invoke(); CancelAction?.Invoke(); });
        }
    }
}
