/*
 * Closes registered popup areas when the mouse is pressed anywhere outside them in the given
 * window. Each area has a visual and a close action, plus an optional exempt visual such as its
 * toggle button. A press outside both unregisters the area and then runs its action.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace V5Lite
{
    /// <summary>
    /// 外側のクリックで閉じる表示領域
    /// </summary>
    public enum VisualCloseManageArea
    {
        PcWindowShare,
    }

    /// <summary>
    /// Popup表示中にPopup以外の領域をクリックした際に自動的に閉じる仕組み
    /// </summary>
    public class VisualCloseManagerWhenClickOutside
    {
        private Dictionary<VisualCloseManageArea, FrameworkElement> closeVisuals = new Dictionary<VisualCloseManageArea, FrameworkElement>();
        private Dictionary<VisualCloseManageArea, Action> closeActions = new Dictionary<VisualCloseManageArea, Action>();
        private Dictionary<VisualCloseManageArea, FrameworkElement> outOfCloseVisuals = new Dictionary<VisualCloseManageArea, FrameworkElement>();

        public VisualCloseManagerWhenClickOutside(Window window)
        {
            // PreviewMouseDown tunnels down from the window, so presses are seen even when a child
            // handles them.
            window.PreviewMouseDown += Window_PreviewMouseDown;
        }

        /// <summary>
        /// 表示中の領域と、外側のクリックで呼ぶ閉じる処理を登録する
        /// </summary>
        public void SetCloseVisual(VisualCloseManageArea area, FrameworkElement visual, Action close)
        {
            closeVisuals[area] = visual;
            closeActions[area] = close;
        }

        /// <summary>
        /// 閉じた領域の登録を外す
        /// </summary>
        public void RemoveCloseVisual(VisualCloseManageArea area)
        {
            // The exempt visual is kept, so it still applies if the area is registered again.
            closeVisuals.Remove(area);
            closeActions.Remove(area);
        }

        /// <summary>
        /// クリックしても閉じない要素(開閉ボタンなど)を登録する
        /// </summary>
        public void SetOutOfCloseVisual(VisualCloseManageArea area, FrameworkElement visual)
        {
            outOfCloseVisuals[area] = visual;
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(null);
            // Keys are copied because RemoveCloseVisual edits the dictionary inside the loop,
            // which would break a live enumeration.
            foreach (var area in new List<VisualCloseManageArea>(closeVisuals.Keys))
            {
                if (ViewHelperStatic.DoesContain(closeVisuals[area], p))
                {
                    continue;
                }
                FrameworkElement outOfClose;
                if (outOfCloseVisuals.TryGetValue(area, out outOfClose) && ViewHelperStatic.DoesContain(outOfClose, p))
                {
                    continue;
                }
                // The action is read before the entry is removed, and removal comes first, so a
                // close action that registers the area again is not undone.
                Action close = closeActions[area];
                RemoveCloseVisual(area);
                close();
            }
        }
    }
}
