/*
 * Keeps the chat list shown on screen and its unread count. Messages from the chat feature are
 * added to ChatMessages; a message from someone else counts as unread only while the chat panel is
 * hidden, and each new message scrolls the list when a scroll command has been set. Sending uses
 * the input text and then clears it, and the send command is disabled while the text is blank.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows.Input;
using Reactive.Bindings;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// チャット欄のViewModel(受信は ChatFeature、送信は SendChatMessage)
    /// </summary>
    public class ChatMessageVM : BindableBase
    {
        private RXLibVM5 rxLibVM5;
        private int unreadMessage;
        private bool isChatVisible;

        public ObservableCollection<ChatMessageItem> ChatMessages { get; } = new ObservableCollection<ChatMessageItem>();

        public ReactiveProperty<string> InputMessage { get; } = new ReactiveProperty<string>(string.Empty);

        public ReactiveCommand SendChatMessageCommand { get; private set; }

        /// <summary>
        /// 末尾までスクロールするコマンド(ChatGrid が持つものを設定する)
        /// </summary>
        public ICommand ScrollUpCompletelyCommand { get; set; }

        /// <summary>
        /// 未読メッセージ数(チャット欄を表示したら0にする)。変更は "UnreadMessages" で通知する
        /// </summary>
        public int UnreadMessage
        {
            get { return unreadMessage; }
            set { SetProperty(ref unreadMessage, value, "UnreadMessages"); }
        }

        /// <summary>
        /// チャット欄の表示中は未読を数えない(表示したら0にする)
        /// </summary>
        public bool IsChatVisible
        {
            get { return isChatVisible; }
            // Showing the chat resets the count to zero, while hiding it leaves the count as it
            // is.
            set { isChatVisible = value; if (value) { UnreadMessage = 0; } }
        }

        /// <summary>
        /// 送信文字数の超過
        /// </summary>
        public event Action TextChatSoManyCharactersError;

        public ChatMessageVM(RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;
            // Messages are added as the chat feature delivers them.
            rxLibVM5.ChatFeature.ChatMessageAdded.Subscribe(OnChatMessageAdded);

            // 空白だけのメッセージは送らない
            SendChatMessageCommand = InputMessage.Select(text => !string.IsNullOrWhiteSpace(text)).ToReactiveCommand();
            // The text is sent first and then cleared; clearing it disables the command again
            // through the whitespace check.
            SendChatMessageCommand.Subscribe(_ =>
            {
                rxLibVM5.V5Library.SendChatMessage(InputMessage.Value);
                InputMessage.Value = string.Empty;
            });
        }

        private void OnChatMessageAdded(V5ChatMessageCli message)
        {
            ChatMessages.Add(new ChatMessageItem(message));
            // For example, a message from someone else arriving while the chat is hidden raises
            // the count by one, but a message you sent, or any message arriving while the chat is
            // shown, leaves the count unchanged.
            if (!message.isSelfMessage && !IsChatVisible)
            {
                UnreadMessage++;
            }
            // The scroll command is optional: it runs only if the view has set it and it can
            // execute right now.
            if (ScrollUpCompletelyCommand != null && ScrollUpCompletelyCommand.CanExecute(null))
            {
                ScrollUpCompletelyCommand.Execute(null);
            }
        }

        public void ClearChatMessage()
        {
            // Empties the list and resets the unread count together, so no stale count is left for
            // messages that are gone.
            ChatMessages.Clear();
            UnreadMessage = 0;
        }

        /// <summary>
        /// 表示用のチャットメッセージ(バインディングのためにプロパティで持つ)
        /// </summary>
        public class ChatMessageItem
        {
            public string DisplayName { get; private set; }
            public string Text { get; private set; }

            /// <summary>
            /// Copies the display name and text into properties that bindings can read.
            /// </summary>
            public ChatMessageItem(V5ChatMessageCli message)
            {
                DisplayName = message.displayName;
                Text = message.text;
            }
        }
    }
}
