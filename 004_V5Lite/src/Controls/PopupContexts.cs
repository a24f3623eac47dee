/*
 * Defines the handles a shown popup returns: close it and learn when it closed, plus, for message
 * boxes, button events and labels. The second box variant passes the option check state to OK.
 * PopupGroup tracks open popups so they can all be closed at once.
 */
using System;
using System.Collections.Generic;

namespace V5Lite.Controls
{
    /// <summary>
    /// PopupView が表示したポップアップの操作口
    /// </summary>
    public interface IPopupContext
    {
        event Action<IPopupContext> OnClosed;
        void Close();
    }

    /// <summary>
    /// メッセージボックスの操作口
    /// </summary>
    public interface IMessageBoxContext : IPopupContext
    {
        event Action OnOkClick;
        event Action OnCancelClick;
        string OkCommandLabel { get; set; }
        string CancelCommandLabel { get; set; }
    }

    /// <summary>
    /// オプションのチェックボックス付きメッセージボックスの操作口
    /// </summary>
    public interface IMessageBoxContext2 : IPopupContext
    {
        event Action<bool> OnOkClick;
        event Action OnCancelClick;
        string OkCommandLabel { get; set; }
        string CancelCommandLabel { get; set; }
    }

    /// <summary>
    /// 表示中のポップアップをまとめて閉じるためのグループ
    /// </summary>
    public class PopupGroup
    {
        private List<IPopupContext> contexts = new List<IPopupContext>();

        public void Add(IPopupContext context)
        {
            contexts.Add(context);
            // Each popup removes itself from the list when it closes, so the list keeps only open
            // ones.
            context.OnClosed += c => contexts.Remove(c);
        }

        public void Close()
        {
            // Iterates a copy, because a close that raises OnClosed removes its entry from the
            // list while the loop runs.
            foreach (var context in contexts.ToArray())
            {
                context.Close();
            }
        }
    }
}
