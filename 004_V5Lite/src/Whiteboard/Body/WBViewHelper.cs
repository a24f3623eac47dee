/*
 * Groups a page coordinate converter and a view-mode menu controller built from the same document
 * view model, and measures the largest monitor scale.
 */
using System;
using V5LiteCommon;
using V5LiteCommon.PerMonitorDPI;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// WBの描画、座標変換（座標変換と通常モードメニューの表示制御をまとめる）
    /// </summary>
    public class WBViewHelper : IDisposable
    {
        /// <summary>
        /// 座標変換
        /// </summary>
        public WBViewHelperCoordinate Coordinate { get; private set; }

        /// <summary>
        /// 通常モードメニューの表示制御
        /// </summary>
        public WBViewHelperViewModeMenu ViewModeMenu { get; private set; }

        public WBViewHelper(WhiteboardModel whiteboardModel, WBDocumentVM wbDocumentVM)
        {
            Coordinate = new WBViewHelperCoordinate(wbDocumentVM);
            ViewModeMenu = new WBViewHelperViewModeMenu(whiteboardModel, wbDocumentVM);
        }

        public void Dispose()
        {
            Coordinate.Dispose();
            ViewModeMenu.Dispose();
        }

        /// <summary>
        /// 座標変換クリア
        /// </summary>
        public void Clear()
        {
            // Only the coordinate state is reset; the menu helper is untouched.
            Coordinate.Clear();
        }

        /// <summary>
        /// 接続されているモニターのうち最大の表示倍率（96dpi = 1）
        /// </summary>
        public static double GetDisplayScaleWithMax()
        {
            // Starting at 1.0 keeps the result at 1 or above, even with no screens or only low-DPI
            // ones.
            double scale = 1.0;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                var bounds = screen.Bounds;
                var rect = new Win32.RECT(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                var dpi = PerMonitorDPIService.GetDPIFromRect(rect);
                // Takes the larger of each monitor's X and Y DPI: monitors at 96 and 144 dpi give
                // max(1.0, 1.5) = 1.5.
                scale = Math.Max(scale, Math.Max(dpi.X, dpi.Y) / 96.0);
            }
            return scale;
        }
    }
}
