/*
 * Hit-tests a point in window coordinates against an element's rendered bounds.
 */
using System.Windows;

namespace V5Lite
{
    /// <summary>
    /// 画面要素の判定の共通処理
    /// </summary>
    public static class ViewHelperStatic
    {
        /// <summary>
        /// ウィンドウ座標の点が、表示中の要素の範囲内にあるか
        /// </summary>
        public static bool DoesContain(FrameworkElement element, Point p)
        {
            Window window = Window.GetWindow(element);
            if (window == null || !element.IsVisible)
            {
                return false;
            }
            // RenderSize is mapped into window space, and points on the edge count as inside; a
            // hidden or window-less element never matches.
            Rect bounds = element.TransformToAncestor(window).TransformBounds(new Rect(element.RenderSize));
            return bounds.Contains(p);
        }
    }
}
